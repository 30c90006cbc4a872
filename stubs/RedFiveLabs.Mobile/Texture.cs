// Stand-in for the platform's texture loader: System.Drawing decodes the bitmap and GL takes it.
using System.Drawing;
using System.IO;

namespace RedFiveLabs.Mobile.OpenGL.Content
{
    public class Texture
    {
        public int TextureID;

        public static Texture LoadTextureRGB(Stream stream)
        {
            using (Bitmap bitmap = new Bitmap(stream))
            {
                byte[] pixels = new byte[bitmap.Width * bitmap.Height * 3];
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        Color color = bitmap.GetPixel(x, y);
                        int i = (y * bitmap.Width + x) * 3;
                        pixels[i] = color.R;
                        pixels[i + 1] = color.G;
                        pixels[i + 2] = color.B;
                    }
                return Upload(bitmap.Width, bitmap.Height, GL.GL_RGB, pixels);
            }
        }

        internal static Texture Upload(int width, int height, int format, byte[] pixels)
        {
            int[] name = new int[1];
            GL.GenTextures(1, name);
            GL.BindTexture(GL.GL_TEXTURE_2D, name[0]);
            // Text and the ball are drawn smaller than their bitmaps, so GL makes mipmaps.
            GL.TexParameterf(GL.GL_TEXTURE_2D, GL.GL_GENERATE_MIPMAP, 1);
            GL.TexParameterf(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MIN_FILTER, GL.GL_LINEAR_MIPMAP_LINEAR);
            GL.PixelStorei(GL.GL_UNPACK_ALIGNMENT, 1);
            GL.TexImage2D(GL.GL_TEXTURE_2D, 0, format, width, height, 0, format, GL.GL_UNSIGNED_BYTE, pixels);
            return new Texture { TextureID = name[0] };
        }
    }
}
