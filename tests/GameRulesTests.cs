/*
 * Checks the game's rules by building balls, blocks and the paddle directly and ticking them by
 * hand. Each test first calls Game.Play, which gives a fresh 240 by 320 board with 5 px steps.
 * Results come from public fields, from private ones through Program.Get, and from the vibration
 * and mixer lines that Game.Devices catches. The assertions show that a block joins or leaves
 * BlockManager's list only when the manager ticks, so that Tick is called after blocks are made or
 * hit. Keys go to GameForm's handlers, and tilt readings go straight to the paddle's sensor
 * through Read.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PaddleGame;
using RedFiveLabs.Mobile.Sensor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's rules through its own classes, in Game.Play's setting.
    /// </summary>
    public class GameRulesTests
    {
        [Fact]
        public void BallBouncesOffTheTopAndSideWalls()
        {
            Game.Play();
            // Two px under the top, a 5 px step would reach 313, but the ball is expected to stop
            // at 310 (320 less 10) with its vertical velocity turned back.
            Ball ball = new Ball(100, 308, 10, 1, 1);
            ball.Tick();
            Assert.Equal(new float[] { 100, 310 }, new[] { ball.x, ball.y });
            Assert.Equal(new float[] { 1, -1 }, Game.Velocity(ball));
            ball.Tick();
            Assert.Equal(new float[] { 105, 305 }, new[] { ball.x, ball.y });

            // From 228, a 5 px step passes 230 (240 less 10), so the horizontal velocity is
            // expected to flip.
            ball.x = 228;
            ball.Tick();
            Assert.Equal(new float[] { -1, -1 }, Game.Velocity(ball));
            // From 3, a leftward step would pass 0, so the horizontal velocity flips back.
            ball.x = 3;
            ball.Tick();
            Assert.Equal(new float[] { 1, -1 }, Game.Velocity(ball));
        }

        [Fact]
        public void PaddleSendsTheBallBackAndItsEndsSendItThatWay()
        {
            Game.Play();
            Paddle.Instance.x = 100;
            // With the paddle at 100, a ball at 120 keeps its incoming horizontal direction, one
            // at 95 goes left and one at 145 goes right. Every hit must also ask for a 100 ms
            // vibration.
            Func<float, int, float[]> hit = (x, xVel) =>
            {
                Ball ball = new Ball(x, 12, 10, xVel, -1);
                Assert.Contains("Vibration: 100 ms at intensity 30", Game.Devices(ball.Tick));
                return Game.Velocity(ball);
            };
            Assert.Equal(new float[] { -1, 1 }, hit(120, -1));
            Assert.Equal(new float[] { -1, 1 }, hit(95, 1));
            Assert.Equal(new float[] { 1, 1 }, hit(145, -1));
        }

        [Fact]
        public void BlockHitRemovesItScoresSoundsAndExplodes()
        {
            Game.Play();
            Block above = new Block(100, 200), beside = new Block(150, 180);
            // The manager ticks after the blocks are made and before the ball moves.
            BlockManager.Instance.Tick();
            Ball ball = new Ball(105, 187, 10, 0, 1);

            string sounds = Game.Devices(ball.Tick);
            Assert.Equal(new float[] { 0, -1 }, Game.Velocity(ball));
            // The hit block stays listed until the manager's next Tick.
            Assert.Contains(above, BlockManager.Instance.blocks.Cast<Block>());
            BlockManager.Instance.Tick();
            Assert.DoesNotContain(above, BlockManager.Instance.blocks.Cast<Block>());

            // Heading right from 137, the ball meets the side of the block at 150, so only its
            // horizontal velocity flips. Two hits make a score of 2, with their sounds on mixer
            // channels 0 and 1 in turn.
            ball.x = 137;
            Program.Set(ball, "xVel", 1f);
            sounds += Game.Devices(ball.Tick);
            Assert.Equal(new float[] { -1, -1 }, Game.Velocity(ball));
            Assert.Equal(2, Paddle.Instance.score);
            Assert.Matches("channel 0 .*\n.*channel 1 ", sounds);

            BulletManager.Instance.Tick();
            ArrayList bullets = (ArrayList)Program.Get(BulletManager.Instance, "bullets");
            Explosion[] explosions = bullets.Cast<Explosion>().ToArray();
            // Each hit leaves an Explosion 20 px right of its block's x, and its particles take
            // the block's colour apart from alpha.
            Assert.Equal(new[] { above.x + 20, beside.x + 20 }, explosions.Select(explosion => explosion.x));
            Particle particle = ((Particle[])Program.Get(explosions[1], "particles"))[0];
            Assert.Equal(beside.color.Take(3), particle.color.Take(3));
            // With the game clock just over a second ahead, the explosion list is expected to be
            // empty after two Ticks.
            GameObjectManager.CurrentTick = Environment.TickCount + 1001;
            BulletManager.Instance.Tick();
            BulletManager.Instance.Tick();
            Assert.Empty(bullets);
        }

        [Fact]
        public void MissCentresBallAndPaddlePausesAndCostsTen()
        {
            Game.Play();
            Paddle.Instance.score = 5;
            // Heading down at height 12, the ball misses. It is expected back at 120 (half of 240)
            // at height 145, the paddle centred at 95, the game paused, and 10 points taken, so 5
            // becomes -5.
            Ball ball = new Ball(200, 12, 10, -1, -1);
            ball.Tick();
            Assert.Equal(new float[] { 120, 145, 95 }, new[] { ball.x, ball.y, Paddle.Instance.x });
            Assert.Equal(new float[] { 1, -1 }, Game.Velocity(ball));
            Assert.True(Ball.pause);
            Assert.Equal(-5, Paddle.Instance.score);
        }

        [Fact]
        public void NewWallIsBuiltInTheUpperHalfOnceNoBlockIsLeftAndTheBallIsBack()
        {
            Game.Play();
            Paddle.Instance.x = 100;
            // With no blocks made, the wall stays empty until the ball comes back off the paddle
            // at height 12.
            Ball ball = new Ball(120, 100, 10, 1, -1);
            ball.Tick();
            BlockManager.Instance.Tick();
            Assert.Empty(BlockManager.Instance.blocks);

            ball.y = 12;
            ball.Tick();
            BlockManager.Instance.Tick();
            Assert.NotEmpty(BlockManager.Instance.blocks);
            // Every block must fit within the 240 px width and between y 160 (half of 320) and the
            // top.
            Assert.All(BlockManager.Instance.blocks.Cast<Block>(), block =>
            {
                Assert.InRange(block.x, 0, 240 - Block.blockWidth);
                Assert.InRange(block.y, 160, 320 - Block.blockHeight);
            });

            // A second return while blocks remain must not add another wall.
            int count = BlockManager.Instance.blocks.Count;
            ball.y = 12;
            ball.Tick();
            BlockManager.Instance.Tick();
            Assert.Equal(count, BlockManager.Instance.blocks.Count);
        }

        [Fact]
        public void ToggledCollisionLetsTheBallPassThroughBlocks()
        {
            Game.Play();
            Ball.doCollision = false;
            Block block = new Block(100, 200);
            BlockManager.Instance.Tick();
            Ball ball = new Ball(105, 187, 10, 0, 1);
            // Six 5 px steps take the ball from 187 to 217, through the block at 200, which stays
            // and scores nothing.
            for (int i = 0; i < 6; i++) ball.Tick();
            BlockManager.Instance.Tick();
            Assert.Equal(217, ball.y);
            Assert.Contains(block, BlockManager.Instance.blocks.Cast<Block>());
            Assert.Equal(0, Paddle.Instance.score);
        }

        [Fact]
        public void ArrowKeysMoveAndStopThePaddleWhichStopsAtTheEdges()
        {
            Game.Play();
            Paddle paddle = Paddle.Instance;
            GameForm form = new GameForm();
            Action<string, Keys> key = (handler, keys) => Program.Call(form, handler, new KeyEventArgs(keys));

            // A Right press unpauses the game and sets direction 1. Releasing Left stops the
            // paddle even while it moves right.
            Ball.pause = true;
            key("OnKeyDown", Keys.Right);
            Assert.False(Ball.pause);
            Assert.Equal(1, paddle.direction);
            key("OnKeyUp", Keys.Left);
            Assert.Equal(0, paddle.direction);
            key("OnKeyDown", Keys.Left);
            // As the form reads these combined key codes, the first raises the leftward direction
            // to 1.5 and the second brings it back to 1.
            key("OnKeyDown", Keys.F1 | Keys.F17);
            Assert.Equal(-1.5f, paddle.direction);
            key("OnKeyDown", Keys.Divide | Keys.F17);
            Assert.Equal(-1, paddle.direction);

            // Leftward from 3, the paddle stops at 0 with direction 0. Rightward from 187, it
            // stops at 190, 50 px short of 240.
            paddle.x = 3;
            paddle.Tick();
            Assert.Equal(new float[] { 0, 0 }, new[] { paddle.x, paddle.direction });
            key("OnKeyDown", Keys.Right);
            paddle.x = 187;
            paddle.Tick();
            Assert.Equal(new float[] { 190, 0 }, new[] { paddle.x, paddle.direction });
        }

        [Fact]
        public void TiltPlacesThePaddleAtTheMeanOfTheLastFiveReadingsWhileInPlay()
        {
            Game.Play();
            Paddle paddle = Paddle.Instance;
            AccelerationSensor sensor = (AccelerationSensor)Program.Get(paddle, "sensor");
            // This is the expected place for a reading with x 0 and z 9: y -2 gives about 136.2,
            // and y 2 about 53.8.
            Func<float, float> place = y => 95 - 190 * y / (float)Math.Sqrt(y * y + 81);

            // Four readings fill four of five slots, and the empty fifth counts as 0, giving about
            // 109.0. After a fifth -2 reading, the all-zero one is skipped, leaving 136.2.
            sensor.Read(new StringReader("0 -2 9\n0 -2 9\n0 -2 9\n0 -2 9\n"));
            Assert.Equal(place(-2) * 4 / 5, paddle.x, 3);
            sensor.Read(new StringReader("0 -2 9\n0 0 0\n"));
            Assert.Equal(place(-2), paddle.x, 3);
            // A reading taken while paused is dropped. After unpausing, a y 2 reading pushes out
            // the oldest, giving (4 × 136.2 + 53.8) / 5, about 119.7.
            Ball.pause = true;
            sensor.Read(new StringReader("0 2 9\n"));
            Assert.Equal(place(-2), paddle.x, 3);
            Ball.pause = false;
            sensor.Read(new StringReader("0 2 9\n"));
            Assert.Equal((place(-2) * 4 + place(2)) / 5, paddle.x, 3);
        }
    }
}
