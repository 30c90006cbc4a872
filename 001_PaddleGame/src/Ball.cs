/*
 * Moves a textured square ball, bounces it off the screen edges, the paddle and the blocks, and
 * scores hits and misses. Each Tick scales the velocity by GameObjectManager.TimeFraction and
 * tests the proposed move. On any bounce it flips one velocity component and returns without
 * moving that tick. Block hits only queue removal through BlockManager, so the loop over
 * BlockManager.Instance.blocks is not changed while it runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using RedFiveLabs.Mobile.OpenGL;
using RedFiveLabs.Mobile.OpenGL.Content;
using System.IO;
using RedFiveLabs.Mobile.Audio;

namespace PaddleGame
{
    public class Ball : GameObject
    {
        /// <summary>
        /// Shared by all balls and starts true, so nothing moves until other code clears it; a miss
        /// sets it again, and Paddle ignores the sensor while it is set.
        /// </summary>
        public static bool pause = true;
        public static bool doCollision = true;

        public static Texture ballTexture = null;
        /// <summary>
        /// Unit square from 0 to 1; Draw scales it by size, so the ball spans x..x+size, the same
        /// box the collision tests use.
        /// </summary>
        public static float[] vertices = new float[] {
		  0.0f, 0.0f, /* Vertex 1 (X, Y) */
		  1.0f, 0.0f, /* Vertex 2 (X, Y) */
	      0.0f, 1.0f, /* Vertex 3 (X, Y) */

		  1.0f, 1.0f  /* Vertex 4 (X, Y) */
	                      };
        public static float[] texCoords = new float[] { 
                        0, 0, 
                       1, 0, 
                       0, 1, 
                       1, 1 };

        public static SoundSample collisionSound;

        float xVel = 0, yVel = 0;

        Random random = new Random();

        int size;
        public float[] color = new float[]{ 1, 1, 1, 1 };

        /// <summary>
        /// Runs once before the first Ball is used, loading the texture and hit sound from embedded
        /// resources.
        /// </summary>
        static Ball()
        {
            ballTexture = Texture.LoadTextureRGB(Assembly.GetExecutingAssembly().GetManifestResourceStream("PaddleGame.Resources.ball.bmp"));
            
            Stream shootWaveFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("PaddleGame.Resources.shoot.wav");
            collisionSound = WavLoader.Load(shootWaveFile);
            shootWaveFile.Close();
        }

        float yDelta=0;
        float xDelta = 0;

        public Ball(float x, float y, int size, int xVel, int yVel)
        {
            this.x = x;
            this.y = y;
            this.xVel = xVel;
            this.yVel = yVel;
            this.size = size;

            GameObjectManager.AddObject(this);
        }

        /// <summary>
        /// Stays true only when a block scan found no blocks; the wall is then refilled the next
        /// time the ball reaches paddle level.
        /// </summary>
        bool rebuildWall = false;


        /// <summary>
        /// Alternates between 0 and 1 so consecutive hit sounds go to different mixer channels.
        /// </summary>
        int nextSoundChannel = 0;

        public override void Tick()
        {
            if (pause)
                return;

            // With yVel -1 and TimeFraction 0.02, yDelta = -1 * 0.02 * 100 = -2 pixels this tick.
            yDelta = yVel * GameObjectManager.TimeFraction * 100;
            xDelta = xVel * GameObjectManager.TimeFraction * 100;

            // Top edge: clamp to ScreenHeight - size and reverse.
            if (y + yDelta > GameObjectManager.ScreenHeight - size)
            {
                yVel *= -1;
                y = (GameObjectManager.ScreenHeight - size);
                return;
            }

            if (x + xDelta < 0)
            {
                xVel *= -1;
                return;
            }

            if (x + xDelta > GameObjectManager.ScreenWidth - size)
            {
                xVel *= -1;
                return;
            }

            // The paddle occupies y from 0 to paddleHeight, so a move into that band is either a
            // paddle hit or a miss; this is checked before any block.
            if (y + yDelta <= Paddle.Instance.paddleHeight)
            {
                if (x + size > Paddle.Instance.x && x < Paddle.Instance.x + Paddle.Instance.paddleWidth)
                {
                    /* Vibrate */
                    GameForm.vibration.Start(100, 30);

                    // A ball overhanging the paddle's left end is sent left and one overhanging
                    // the right end is sent right; otherwise only the vertical direction reverses.
                    if (x < Paddle.Instance.x)
                    {
                        yVel *= -1;
                        if (xVel > 0)
                            xVel *= -1;
                    }
                    else if (x + size > Paddle.Instance.x + Paddle.Instance.paddleWidth)
                    {
                        yVel *= -1;
                        if (xVel < 0)
                            xVel *= -1;
                    }
                    else
                    {
                        yVel *= -1;
                    }
                }
                else
                {
                    // Miss: recentre ball and paddle, reset velocity, pause, and take 10 points.
                    x = GameObjectManager.ScreenWidth / 2;
                    y = GameObjectManager.ScreenHeight / 2 - size - 5;
                    Paddle.Instance.x = GameObjectManager.ScreenWidth / 2 - Paddle.Instance.paddleWidth / 2;
                    
                    xVel = 1;
                    yVel = -1;
                    
                    pause = true;
                    Paddle.Instance.score -= 10;
                }

                // Runs after a hit or a miss, once the previous scan saw no blocks.
                if (rebuildWall)
                {
                    GameForm.RandomMap();
                    rebuildWall = false;
                }

                return;

            }

            if (doCollision)
            {
                // The first loop pass clears it, so it remains true only when blocks is empty.
                rebuildWall = true;
                foreach (Block block in BlockManager.Instance.blocks)
                {
                    rebuildWall = false;
                    // The horizontal test moves only x; a hit reverses xVel.
                    if ((x + xDelta + size > block.x) && (x + xDelta < block.x + Block.blockWidth)
                        && (y + size > block.y) && (y < block.y + Block.blockHeight))
                    {
                        GameForm.soundMixer.Play(collisionSound, nextSoundChannel, 44100, 32);
                        if (nextSoundChannel == 0)
                            nextSoundChannel = 1;
                        else
                            nextSoundChannel = 0;
                        BlockManager.Instance.Remove(block);
                        BulletManager.Instance.Add(new Explosion(block.x + Block.blockWidth / 2, block.y + Block.blockHeight / 2, 10, 1000, block.color));
                        xVel *= -1;
                        Paddle.Instance.score++;
                        return;
                    }
                    // The vertical test moves only y; a hit reverses yVel. Returning after the
                    // first hit limits each tick to one block.
                    if ((x + size > block.x) && (x < block.x + Block.blockWidth)
                        && (y + yDelta + size > block.y) && (y + yDelta < block.y + Block.blockHeight))
                    {
                        GameForm.soundMixer.Play(collisionSound, nextSoundChannel, 44100, 32);
                        if (nextSoundChannel == 0)
                            nextSoundChannel = 1;
                        else
                            nextSoundChannel = 0;
                        BlockManager.Instance.Remove(block);
                        BulletManager.Instance.Add(new Explosion(block.x + Block.blockWidth / 2, block.y + Block.blockHeight / 2, 10, 1000, block.color));
                        Paddle.Instance.score++;
                        yVel *= -1;
                        return;
                    }
                }
            }

            x = x + xDelta;
            y = y + yDelta;
        }

        public override void Draw()
        {
            GL.Enable(GL.GL_TEXTURE_2D);

            GL.Enable(GL.GL_BLEND);
            // Additive blending; GL_MODULATE below tints the texture by color.
            GL.BlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE);

            GL.BindTexture(GL.GL_TEXTURE_2D, ballTexture.TextureID);
            GL.TexEnvf(GL.GL_TEXTURE_ENV, GL.GL_TEXTURE_ENV_MODE, GL.GL_MODULATE);
            GL.TexCoordPointer(2, GL.GL_FLOAT, 0, Ball.texCoords);
            GL.VertexPointer(2, GL.GL_FLOAT, 0, Ball.vertices);

            GL.PushMatrix();
            GL.Translatef(x, y, 0);
            GL.Scalef(size, size, 0);
            GL.Color4f(color[0], color[1], color[2], color[3]);
            GL.DrawArrays(GL.GL_TRIANGLE_STRIP, 0, 4);
            GL.PopMatrix();

            GL.Disable(GL.GL_BLEND);
            GL.Disable(GL.GL_TEXTURE_2D);
        }
    }
}
