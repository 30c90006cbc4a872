/*
 * Runs the sample GL form through Program.Run and checks it by screen pixels: two white shapes
 * either side of a black centre, the EGL failure text in a message box, and shutdown by the q key
 * or by closing the window.
 */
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
                form =>
                {
                    Bitmap screen = Program.Capture(form);
                    int w = screen.Width, h = screen.Height;
                    // Perspective puts x = -1.5 and 1.5 at z = -10 about 0.27 of half the width either
                    // side of the centre.
                    Assert.Equal(Color.White.ToArgb(), screen.At(w / 2 - w * 27 / 200, h / 2 - h / 20));
                    // With w = 640 the offset is 86, so the checks fall at x = 234 and x = 406,
                    // and the left one is also h / 20 below the middle.
                    Assert.Equal(Color.White.ToArgb(), screen.At(w / 2 + w * 27 / 200, h / 2));
                    Assert.Equal(Color.Black.ToArgb(), screen.At(w / 2, h / 2));
                    Assert.Equal(Color.Black.ToArgb(), screen.At(w / 10, h / 10));
                },
                form => Program.Call(form, "OnKeyPress", new KeyPressEventArgs('q')));
        }

        [Fact]
        public void FailedEglSetupShowsTheErrorAndRunReturns()
        {
            // The q key press comes as the last step, because Run fails if Main keeps running
            // after it.
            Program.Run(typeof(Example1Form),
                // EGL refuses a second surface on a window that has one.
                form => Assert.Contains("eglCreateWindowSurface, EGL_BAD_ALLOC", Program.Messages(() => Program.Call(form, "Run"))),
                form => Program.Call(form, "OnKeyPress", new KeyPressEventArgs('q')));
        }

        [Fact]
        public void ClosingTheWindowEndsTheProgram()
        {
            Program.Run(typeof(Example1Form), form => form.Close());
        }
    }
}
