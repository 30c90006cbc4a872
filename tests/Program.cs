using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The programs share one display and static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a program's own Main; a timer that its frame loop serves hands each step its form.
    /// </summary>
    static class Program
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static void Run(Type formType, params Action<Form>[] steps)
        {
            // The first tick comes before the first frame is shown, so it only waits.
            Queue<Action<Form>> queue = new Queue<Action<Form>>(new Action<Form>[] { shown => { } }.Concat(steps));
            Exception failure = null;
            Form form = null;
            bool busy = false;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // A form once found stays, so a step may close it.
                form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType() == formType) ?? form;
                // A step that lets events through must not start the next step inside itself.
                if (form == null || failure != null || busy) return;
                busy = true;
                try
                {
                    if (queue.Count == 0) throw new Exception("the program still runs after its last step");
                    queue.Dequeue()(form);
                }
                catch (Exception e)
                {
                    failure = e;
                    Set(form, "running", false);
                }
                busy = false;
            };
            timer.Start();
            formType.GetMethod("Main", Any).Invoke(null, null);
            timer.Dispose();
            if (form != null) form.Close();
            if (failure != null) throw failure;
            Assert.Empty(queue);
        }

        /// <summary>
        /// Runs the action, closing each message box that it shows, and returns their texts.
        /// </summary>
        public static string Messages(Action action)
        {
            string messages = "";
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    messages += box.GetType().GetField("msgbox_text", Any).GetValue(box) + "\n";
                    box.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return messages;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        public static object Get(object target, string field)
        {
            return target.GetType().GetField(field, Any).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        /// <summary>
        /// What the X server shows of the form's client area.
        /// </summary>
        public static Bitmap Capture(Form form)
        {
            Bitmap bitmap = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, bitmap.Size);
            return bitmap;
        }

        /// <summary>
        /// The colour at a point with y counted from the bottom, as GL counts it.
        /// </summary>
        public static int At(this Bitmap bitmap, float x, float y)
        {
            return bitmap.GetPixel((int)x, bitmap.Height - 1 - (int)y).ToArgb();
        }
    }
}
