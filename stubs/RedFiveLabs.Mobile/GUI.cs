// Stand-in for the platform's OpenGL widget toolkit. It draws nothing yet.
using System;
using System.Collections.Generic;
using RedFiveLabs.Mobile.OpenGL.Content;

namespace RedFiveLabs.Mobile.OpenGL.GUI
{
    public class GUI
    {
        static GUI instance;
        public static GUI Instance { get { if (instance == null) instance = new GUI(); return instance; } }

        public int ScreenWidth, ScreenHeight;
        public GLFont DefaultFont;
        public Button FocusedWidget;

        public void Add(Panel panel) { }
        public void Draw() { }
        public void Tick() { }
        public void KeyPressed(int key) { }
    }

    public class Panel
    {
        public float X, Y, Width, Height;
        public float[] BackgroundColor;
        public List<Button> Children = new List<Button>();
    }

    public class Button
    {
        public Button(Panel parent) { }
        public float X, Y, FontScale;
        public string Text;
        public int Tab;
        public event EventHandler clickedEvent;
    }
}
