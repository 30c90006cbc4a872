// Stand-in for the platform's OpenGL widget toolkit: panels of buttons, drawn with GL and
// worked from the keyboard.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RedFiveLabs.Mobile.OpenGL.Content;

namespace RedFiveLabs.Mobile.OpenGL.GUI
{
    public class GUI
    {
        static GUI instance;

        public static GUI Instance
        {
            get
            {
                if (instance == null) instance = new GUI();
                return instance;
            }
        }

        public int ScreenWidth, ScreenHeight;
        public GLFont DefaultFont;
        public Button FocusedWidget;
        List<Panel> panels = new List<Panel>();

        public void Add(Panel panel)
        {
            panels.Add(panel);
        }

        /// <summary>
        /// Draws each panel and its buttons, the focused one in yellow; leaves texturing and
        /// blending off.
        /// </summary>
        public void Draw()
        {
            GL.Enable(GL.GL_BLEND);
            GL.BlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);
            foreach (Panel panel in panels)
            {
                GL.Disable(GL.GL_TEXTURE_2D);
                float[] color = panel.BackgroundColor;
                GL.Color4f(color[0], color[1], color[2], color[3]);
                GL.VertexPointer(2, GL.GL_FLOAT, 0, new float[] {
                    panel.X, panel.Y,
                    panel.X + panel.Width, panel.Y,
                    panel.X, panel.Y + panel.Height,
                    panel.X + panel.Width, panel.Y + panel.Height });
                GL.DrawArrays(GL.GL_TRIANGLE_STRIP, 0, 4);

                GL.Enable(GL.GL_TEXTURE_2D);
                foreach (Button button in panel.Children)
                {
                    if (button == FocusedWidget) GL.Color4f(1, 1, 0, 1);
                    else GL.Color4f(1, 1, 1, 1);
                    DefaultFont.DrawString(panel.X + button.X, panel.Y + button.Y, button.FontScale, button.Text);
                }
            }
            GL.Disable(GL.GL_BLEND);
            GL.Disable(GL.GL_TEXTURE_2D);
        }

        public void Tick()
        {
            // Buttons have no animation to advance.
        }

        /// <summary>
        /// Takes a Keys value: Up and Down move the focus to the previous or next Tab in the
        /// focused button's panel, Enter clicks the focused button.
        /// </summary>
        public void KeyPressed(int key)
        {
            if (FocusedWidget == null) return;
            if ((Keys)key == Keys.Enter)
            {
                FocusedWidget.Click();
                return;
            }
            int tab = FocusedWidget.Tab;
            if ((Keys)key == Keys.Up) tab--;
            else if ((Keys)key == Keys.Down) tab++;
            Button next = FocusedWidget.Parent.Children.Find(button => button.Tab == tab);
            if (next != null) FocusedWidget = next;
        }
    }

    public class Panel
    {
        public float X, Y, Width, Height;
        public float[] BackgroundColor;
        public List<Button> Children = new List<Button>();
    }

    public class Button
    {
        public float X, Y, FontScale;
        public string Text;
        public int Tab;
        public event EventHandler clickedEvent;
        public readonly Panel Parent;

        public Button(Panel parent)
        {
            Parent = parent;
        }

        internal void Click()
        {
            if (clickedEvent != null) clickedEvent(this, EventArgs.Empty);
        }
    }
}
