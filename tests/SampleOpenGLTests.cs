using System.Drawing;
using System.Windows.Forms;
using Sample.OpenGL;
using Xunit;

namespace Tests
{
    public class SampleOpenGLTests
    {
        [Fact]
        public void DrawsTriangleAndSquareUntilAKeyIsTyped()
        {
            Program.Run(typeof(Example1Form),
                form => { },
                form =>
                {
                    int w = form.ClientSize.Width, h = form.ClientSize.Height;
                    // Perspective puts x = -1.5 and 1.5 at z = -10 about 0.27 of half the width either
                    // side of the centre.
                    Assert.Equal(Color.White.ToArgb(), Program.Pixel(form, w / 2 - w * 27 / 200, h / 2 - h / 20).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), Program.Pixel(form, w / 2 + w * 27 / 200, h / 2).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), Program.Pixel(form, w / 2, h / 2).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), Program.Pixel(form, w / 10, h / 10).ToArgb());
                },
                form => Program.Call(form, "OnKeyPress", new KeyPressEventArgs('q')));
        }
    }
}
