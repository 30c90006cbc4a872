using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaddleGame;

namespace Tests
{
    /// <summary>
    /// PaddleGame keeps its objects in statics and singletons that outlive a run: each test starts
    /// from none of them.
    /// </summary>
    static class Game
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        public static void Reset()
        {
            foreach (string list in new[] { "Objects", "addList", "removeList" })
                ((ArrayList)typeof(GameObjectManager).GetField(list, Any).GetValue(null)).Clear();
            foreach (System.Type type in new[] { typeof(BlockManager), typeof(BulletManager), typeof(Paddle), typeof(RedFiveLabs.Mobile.OpenGL.GUI.GUI) })
                type.GetField("instance", Any).SetValue(null, null);
            Ball.pause = false;
            Ball.doCollision = true;
            Block.doDraw = true;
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
        public static string Devices(System.Action action)
        {
            System.IO.TextWriter console = System.Console.Out;
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.Console.SetOut(output);
            try { action(); }
            finally { System.Console.SetOut(console); }
            return output.ToString();
        }

        public static float[] Velocity(Ball ball)
        {
            return new[] { "xVel", "yVel" }.Select(name => (float)typeof(Ball).GetField(name, Any | BindingFlags.Instance).GetValue(ball)).ToArray();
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
