using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaddleGame;
using RedFiveLabs.Mobile.OpenGL.GUI;
using Xunit;

namespace Tests
{
    public class PaddleGameTests
    {
        [Fact]
        public void AltOpensTheMenuWhereUpDownAndEnterWork()
        {
            Game.Reset();
            Program.Run(typeof(GameForm),
                form => Game.Key(form, Keys.Menu),
                form =>
                {
                    Assert.True(Ball.pause);
                    // The panel is blue, blended over the black screen.
                    Assert.Equal(Color.FromArgb(0, 0, 178).ToArgb(), Program.Capture(form).At(200, 160));
                    Assert.Equal("Return", GUI.Instance.FocusedWidget.Text);
                    Game.Key(form, Keys.Down, Keys.Down, Keys.Up);
                    Assert.Equal("Quit", GUI.Instance.FocusedWidget.Text);
                    Game.Key(form, Keys.Menu);
                },
                form =>
                {
                    Assert.False(Ball.pause);
                    Assert.Equal(Color.Black.ToArgb(), Program.Capture(form).At(200, 160));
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
                return BlockManager.Instance.blocks.Cast<Block>().Count(block => screen.At(block.x + 20, block.y + 5) != Color.Black.ToArgb());
            };
            Program.Run(typeof(GameForm),
                form =>
                {
                    Assert.True(shown(form) > BlockManager.Instance.blocks.Count / 2);
                    Game.Key(form, Keys.Menu, Keys.Down, Keys.Down, Keys.Down, Keys.Enter, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
                },
                form =>
                {
                    Assert.Equal(0, shown(form));
                    Game.Key(form, Keys.Menu, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                },
                form =>
                {
                    Assert.True(shown(form) > BlockManager.Instance.blocks.Count / 2);
                    Game.Key(form, Keys.Up, Keys.Up, Keys.Enter);
                });
        }
    }
}
