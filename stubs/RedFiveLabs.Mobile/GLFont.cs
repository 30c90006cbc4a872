// Stand-in for the platform's bitmap font. A .glf file here names an installed font, a family
// on its first line and a FontStyle on its second; its printable ASCII glyphs are rendered once
// with System.Drawing into a texture that DrawString draws from.
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

namespace RedFiveLabs.Mobile.OpenGL.Content
{
    public class GLFont
    {
        const int First = 32, Count = 95, Columns = 16, Cell = 32, AtlasWidth = 512, AtlasHeight = 256;

        Texture texture;
        // Each glyph's advance, as a part of the cell height.
        float[] widths = new float[Count];

        public static GLFont GLFontCreate(Stream stream)
        {
            string[] lines = new StreamReader(stream).ReadToEnd().Split('\n');
            FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), lines[1].Trim());
            GLFont glFont = new GLFont();
            // The em is sized so that a cell holds a capital letter and a descender.
            using (Font font = new Font(lines[0].Trim(), Cell / 0.97f, style, GraphicsUnit.Pixel))
            using (Bitmap atlas = new Bitmap(AtlasWidth, AtlasHeight))
            using (Graphics graphics = Graphics.FromImage(atlas))
            using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                FontFamily family = font.FontFamily;
                float ascent = font.Size * family.GetCellAscent(style) / family.GetEmHeight(style);
                float capital = font.Size * 0.73f;
                for (int c = 0; c < Count; c++)
                {
                    string glyph = ((char)(First + c)).ToString();
                    Rectangle cell = new Rectangle(c % Columns * Cell, c / Columns * Cell, Cell, Cell);
                    graphics.SetClip(cell);
                    graphics.DrawString(glyph, font, Brushes.White, cell.X, cell.Y + capital - ascent, format);
                    glFont.widths[c] = Math.Min(graphics.MeasureString(glyph, font, PointF.Empty, format).Width, Cell) / Cell;
                }
                // White everywhere, so the current colour shows through the glyph's coverage.
                byte[] pixels = new byte[AtlasWidth * AtlasHeight * 4];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = i % 4 < 3 ? (byte)255 : atlas.GetPixel(i / 4 % AtlasWidth, i / 4 / AtlasWidth).A;
                glFont.texture = Texture.Upload(AtlasWidth, AtlasHeight, GL.GL_RGBA, pixels);
            }
            return glFont;
        }

        /// <summary>
        /// Draws text scale pixels high with (x, y) as its lower left corner, in the current colour.
        /// </summary>
        public void DrawString(float x, float y, float scale, string text)
        {
            float[] vertices = new float[text.Length * 12], texCoords = new float[text.Length * 12];
            for (int i = 0; i < text.Length; i++)
            {
                int c = text[i] - First;
                if (c < 0 || c >= Count) c = '?' - First;
                float u = c % Columns * (float)Cell / AtlasWidth, v = c / Columns * (float)Cell / AtlasHeight;
                Quad(vertices, i, x, y, x + widths[c] * scale, y + scale);
                // Bitmap rows run downwards, so the glyph's bottom is the cell's larger v.
                Quad(texCoords, i, u, v + (float)Cell / AtlasHeight, u + widths[c] * Cell / AtlasWidth, v);
                x += widths[c] * scale;
            }
            GL.BindTexture(GL.GL_TEXTURE_2D, texture.TextureID);
            GL.TexCoordPointer(2, GL.GL_FLOAT, 0, texCoords);
            GL.VertexPointer(2, GL.GL_FLOAT, 0, vertices);
            GL.DrawArrays(GL.GL_TRIANGLES, 0, text.Length * 6);
        }

        // Two triangles from corner (x0, y0) to corner (x1, y1).
        static void Quad(float[] array, int index, float x0, float y0, float x1, float y1)
        {
            float[] corners = { x0, y0, x1, y0, x0, y1, x1, y0, x1, y1, x0, y1 };
            corners.CopyTo(array, index * 12);
        }
    }
}
