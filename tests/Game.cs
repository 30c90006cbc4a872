using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaddleGame;

namespace Tests
{
    /// <summary>
    /// PaddleGame keeps its objects in statics and singletons that outlive a run: each test starts
    /// from none of them, as the program does.
    /// </summary>
    static class Game
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        public static void Reset()
        {
            foreach (string list in new[] { "Objects", "addList", "removeList" })
                ((ArrayList)typeof(GameObjectManager).GetField(list, Any).GetValue(null)).Clear();
            foreach (Type type in new[] { typeof(BlockManager), typeof(BulletManager), typeof(Paddle), typeof(RedFiveLabs.Mobile.OpenGL.GUI.GUI) })
                type.GetField("instance", Any).SetValue(null, null);
            Ball.pause = true;
            Ball.doCollision = true;
            Block.doDraw = true;
        }

        /// <summary>
        /// In play on a 240 by 320 screen where a tick of 50 ms moves the ball 5 px along each axis.
        /// </summary>
        public static void Play()
        {
            Reset();
            Ball.pause = false;
            GameObjectManager.ScreenWidth = 240;
            GameObjectManager.ScreenHeight = 320;
            GameObjectManager.TimeDiff = 50;
            GameObjectManager.TimeFraction = 0.05f;
            GameForm.soundMixer = new RedFiveLabs.Mobile.Audio.SoundMixer();
            GameForm.vibration = new RedFiveLabs.Mobile.Vibration();
        }

        /// <summary>
        /// What the devices were asked to do while the action ran.
        /// </summary>
        public static string Devices(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        public static float[] Velocity(Ball ball)
        {
            return new[] { "xVel", "yVel" }.Select(name => (float)Program.Get(ball, name)).ToArray();
        }

        public static void Quit(Form form)
        {
            Key(form, Keys.Menu, Keys.Down, Keys.Enter);
        }

        public static void Key(Form form, params Keys[] keys)
        {
            foreach (Keys key in keys)
                Program.Call(form, "OnKeyDown", new KeyEventArgs(key));
        }
    }
}
