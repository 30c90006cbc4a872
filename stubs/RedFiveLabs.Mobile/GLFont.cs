// Stand-in for the platform's bitmap font. It draws nothing yet.
using System.IO;

namespace RedFiveLabs.Mobile.OpenGL.Content
{
    public class GLFont
    {
        public static GLFont GLFontCreate(Stream stream)
        {
            return new GLFont();
        }

        public void DrawString(float x, float y, float scale, string text) { }
    }
}
