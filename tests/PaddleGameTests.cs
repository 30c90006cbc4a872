/*
 * Drives the paddle game through Program.Run. Each test resets the shared game state, then gives
 * Run a chain of steps, one per timer tick, that capture the window, check pixels and static game
 * objects, and send keys. Pixel positions go through At, so y counts up from the bottom edge. Run
 * fails when the program outlives its steps, so each test's last step must end the game, by
 * Game.Quit, closing the form or a menu choice.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PaddleGame;
using RedFiveLabs.Mobile.OpenGL.GUI;
using Xunit;

namespace Tests
{
    public class PaddleGameTests
    {
        [Fact]
        public void StartShowsTheWallAboveThePaddleAndBallBelowAndGo()
        {
            Game.Reset();
            Program.Run(typeof(GameForm),
                // Ball's texture was made in the GL context of the first test that used Ball.
                form => typeof(Ball).TypeInitializer.Invoke(null, null),
                form =>
                {
                    Bitmap screen = Program.Capture(form);
                    int w = screen.Width, h = screen.Height;
                    // At counts y from the bottom, so this reads the centre column 5 pixels above
                    // the bottom edge, and the next check reads just under the middle: with h =
                    // 480 that is row 225.
                    Assert.Equal(Color.Red.ToArgb(), screen.At(w / 2, 5));
                    Assert.Equal(Color.White.ToArgb(), screen.At(w / 2 + 1, h / 2 - 15));
                    Assert.NotEmpty(BlockManager.Instance.blocks);
                    // Block y values use the same bottom-up count, so every block must sit in the
                    // upper half: with h = 480, y runs from 240 to 480.
                    Assert.All(BlockManager.Instance.blocks.Cast<Block>(), block => Assert.InRange(block.y, h / 2, h));
                    // "GO!" left of the ball, the score top left.
                    Assert.Contains(Enumerable.Range(w / 2 - 8, 8), x => screen.At(x, h / 2 - 10) != Color.Black.ToArgb());
                    Assert.Contains(Enumerable.Range(0, 20), x => screen.At(x, h - 6) != Color.Black.ToArgb());
                    Game.Quit(form);
                });
        }

        [Fact]
        public void MusicPlaysOnceWhenItsFileExists()
        {
            Game.Reset();
            const string music = "c:\\Data\\RedFiveLabs\\Apps\\deviatn.mid";
            // A 100-byte zero-filled file is written at the path under test, and the test never
            // reads its contents.
            File.WriteAllBytes(music, new byte[100]);
            try
            {
                string output = Game.Devices(() => Program.Run(typeof(GameForm), form => { }, Game.Quit));
                // Single demands exactly one match over the whole run, so a second play fails as
                // surely as none.
                Assert.Single(Regex.Matches(output, "SoundPlayer: plays"));
            }
            finally
            {
                // Deleted even on failure, so later tests start without the file.
                File.Delete(music);
            }
        }

        [Fact]
        public void FailedEglSetupShowsTheErrorAndRunReturns()
        {
            Game.Reset();
            Program.Run(typeof(GameForm),
                // EGL refuses a second surface on a window that has one.
                form => Assert.Contains("eglCreateWindowSurface, EGL_BAD_ALLOC", Program.Messages(() => Program.Call(form, "Run"))),
                Game.Quit);
        }

        [Fact]
        public void ClosingTheWindowEndsTheGame()
        {
            Game.Reset();
            // The only step closes the window, and Main must then return by itself, since a
            // further tick with an empty queue throws.
            Program.Run(typeof(GameForm), form => form.Close());
        }

        [Fact]
        public void AltOpensTheMenuWhereUpDownAndEnterWork()
        {
            Game.Reset();
            Program.Run(typeof(GameForm),
                form => Game.Key(form, Keys.Space, Keys.Menu),
                form =>
                {
                    Assert.True(Ball.pause);
                    // The panel is blue, blended over the black screen.
                    Assert.Equal(Color.FromArgb(0, 0, 178).ToArgb(), Program.Capture(form).At(200, 160));
                    Assert.Equal("Return", GUI.Instance.FocusedWidget.Text);
                    // Down, Down, Up moves focus from Return to Quit, and the last step relies on
                    // that.
                    Game.Key(form, Keys.Down, Keys.Down, Keys.Up);
                    Assert.Equal("Quit", GUI.Instance.FocusedWidget.Text);
                    Game.Key(form, Keys.Menu);
                },
                form =>
                {
                    Assert.False(Ball.pause);
                    Assert.Equal(Color.Black.ToArgb(), Program.Capture(form).At(200, 160));
                    // As the last step, this Alt, Enter must stop the program, and focus was left
                    // on Quit before the menu closed.
                    Game.Key(form, Keys.Menu, Keys.Enter);
                });
        }

        [Fact]
        public void ToggleDrawHidesTheWallAndShowsItAgain()
        {
            Game.Reset();
            Func<Form, int> shown = form =>
            {
                Bitmap screen = Program.Capture(form);
                // Samples each block 20 pixels right of and 5 up from its x, y, in the bottom-up
                // coordinates of At, and counts the points that are not black.
                return BlockManager.Instance.blocks.Cast<Block>().Count(block => screen.At(block.x + 20, block.y + 5) != Color.Black.ToArgb());
            };
            Program.Run(typeof(GameForm),
                form =>
                {
                    // More than half of the blocks must show, not all of them: with 40 blocks at
                    // least 21.
                    Assert.True(shown(form) > BlockManager.Instance.blocks.Count / 2);
                    // Opens the menu, moves down three and selects, then moves up three and
                    // selects again, after which the next step expects no block drawn.
                    Game.Key(form, Keys.Menu, Keys.Down, Keys.Down, Keys.Down, Keys.Enter, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
                },
                form =>
                {
                    Assert.Equal(0, shown(form));
                    // Repeats the three-down selection, which the next step expects to bring the
                    // wall back.
                    Game.Key(form, Keys.Menu, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                },
                form =>
                {
                    Assert.True(shown(form) > BlockManager.Instance.blocks.Count / 2);
                    // Up twice and Enter from where the focus was left has to end the game, as Run
                    // requires after the last step.
                    Game.Key(form, Keys.Up, Keys.Up, Keys.Enter);
                });
        }
    }
}
