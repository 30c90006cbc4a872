// Stand-in for the platform's EGL binding: each call hands on to Mesa's libEGL.so.1.
// The programs keep EGL handles in ints while Mesa's are pointers, so the ints index a table.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RedFiveLabs.Mobile.OpenGL
{
    public static class EGL
    {
        const string Lib = "libEGL.so.1";

        // Handle 0 is EGL's null handle (EGL_NO_DISPLAY, EGL_NO_CONTEXT, ...).
        static readonly List<IntPtr> handles = new List<IntPtr> { IntPtr.Zero };

        [DllImport(Lib)] static extern IntPtr eglGetDisplay(IntPtr displayId);
        [DllImport(Lib)] static extern int eglInitialize(IntPtr display, ref int major, ref int minor);
        [DllImport(Lib)] static extern int eglChooseConfig(IntPtr display, int[] attribList, ref IntPtr config, int configSize, ref int numConfig);
        [DllImport(Lib)] static extern IntPtr eglCreateContext(IntPtr display, IntPtr config, IntPtr shareContext, int[] attribList);
        [DllImport(Lib)] static extern IntPtr eglCreateWindowSurface(IntPtr display, IntPtr config, IntPtr window, int[] attribList);
        [DllImport(Lib)] static extern int eglMakeCurrent(IntPtr display, IntPtr draw, IntPtr read, IntPtr context);
        [DllImport(Lib)] static extern int eglSwapBuffers(IntPtr display, IntPtr surface);
        [DllImport(Lib)] static extern IntPtr eglQueryString(IntPtr display, int name);
        [DllImport(Lib, EntryPoint = "eglGetError")] public static extern int GetError();

        static int Handle(IntPtr pointer)
        {
            int handle = handles.IndexOf(pointer);
            if (handle < 0)
            {
                handle = handles.Count;
                handles.Add(pointer);
            }
            return handle;
        }

        public static int GetDisplay(int displayId)
        {
            return Handle(eglGetDisplay((IntPtr)displayId));
        }

        public static int Initialize(int display, ref int major, ref int minor)
        {
            return eglInitialize(handles[display], ref major, ref minor);
        }

        public static int ChooseConfig(int display, int[] attribList, ref int config, int configSize, ref int numConfig)
        {
            IntPtr found = IntPtr.Zero;
            int result = eglChooseConfig(handles[display], attribList, ref found, configSize, ref numConfig);
            config = Handle(found);
            return result;
        }

        public static int CreateContext(int display, int config, int shareContext, int[] attribList)
        {
            return Handle(eglCreateContext(handles[display], handles[config], handles[shareContext], attribList));
        }

        public static int CreateWindowSurface(int display, int config, IntPtr window, int[] attribList)
        {
            // On the device a form that GL draws into is the whole screen, with no frame; a desktop
            // window manager maximises it later and frames it, while the programs read its size now.
            Form form = Control.FromHandle(window) as Form;
            if (form != null)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.PrimaryScreen.Bounds;
                // Sends the new size to the X server, so that the surface starts at it.
                Application.DoEvents();
                window = form.Handle;
            }
            return Handle(eglCreateWindowSurface(handles[display], handles[config], window, attribList));
        }

        public static int MakeCurrent(int display, int draw, int read, int context)
        {
            return eglMakeCurrent(handles[display], handles[draw], handles[read], handles[context]);
        }

        public static int SwapBuffers(int display, int surface)
        {
            return eglSwapBuffers(handles[display], handles[surface]);
        }

        public static string QueryString(int display, int name)
        {
            return Marshal.PtrToStringAnsi(eglQueryString(handles[display], name));
        }
    }
}
