/*
 * Draws a triangle and a square with OpenGL ES inside a full-screen Windows Forms window, using
 * EGL to bind GL rendering to the form. Run first calls SetupOpenGL, which fills the display,
 * context and surface fields, in that order, that the render loop later needs. Run then sets up
 * the viewport and projection and keeps calling Draw, flushing, swapping buffers and pumping
 * window messages. The loop stops when a key press or a close sets running to false.
 */
using System;
using System.Windows.Forms;
using RedFiveLabs.Mobile.OpenGL;
using System.Reflection;

namespace Sample.OpenGL
{
    public class Example1Form : Form
    {
        /// <summary>
        /// Each frame resets the modelview matrix to identity first, so the translations never pile
        /// up from one frame to the next.
        /// </summary>
        private void Draw()
        {
            // Clears the buffers selected by the two OR-ed bits before anything is drawn, so the
            // previous frame's pixels do not remain.
            GL.Clear(0x00000100 | 0x00004000);
            GL.LoadIdentity();
            // Moves the triangle 1.5 units left and 10 units away from the viewer, which puts it
            // inside the 0.1 to 100 depth range set in Run.
            GL.Translatef(-1.5f, 0f, -10f);
            GL.VertexPointer(3, GL.GL_FLOAT, 0, triangleVertices);
            GL.DrawArrays(GL.GL_TRIANGLES, 0, 3);

            // This translation adds to the current matrix, so the square lands at x = -1.5 + 3 =
            // 1.5, at the same depth as the triangle.
            GL.Translatef(3f, 0f, 0f);
            GL.VertexPointer(3, GL.GL_FLOAT, 0, quadVertices);
            // The four vertices go top-left, top-right, bottom-left, bottom-right, so the strip's
            // triangles (0,1,2) and (1,2,3) together fill the square.
            GL.DrawArrays(GL.GL_TRIANGLE_STRIP, 0, 4);
        }

        /// <summary>
        /// Nine floats are read three at a time as x, y, z, which gives the three corners drawn by
        /// DrawArrays with count 3.
        /// </summary>
        public float[] triangleVertices = new float[] { 0.0f, 1.0f, 0.0f, -1.0f, -1.0f, 0.0f, 1.0f, -1.0f, 0.0f };
        public float[] quadVertices = new float[] { -1.0f, 1.0f, 0.0f, 1.0f, 1.0f, 0.0f, -1.0f, -1.0f, 0.0f, 1.0f, -1.0f, 0.0f };

        /// <summary>
        /// EGL handles filled in by SetupOpenGL, where a zero value means that step failed; the
        /// render loop passes display and surface to SwapBuffers.
        /// </summary>
        private int display;
        private int surface;
        private int context;
        private bool running = true;

        private static void Main()
        {
            Example1Form form = new Example1Form();
            form.WindowState = FormWindowState.Maximized;
            form.Menu = null;
            form.Show();
            // Show comes first so the window exists and is visible before SetupOpenGL binds a
            // surface to its handle. Run blocks until a key is pressed or the window is closed, then
            // Main returns.
            form.Run();
        }

        /// <summary>
        /// Any key ends the render loop, and base.OnKeyPress is not called.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            running = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing the window stops the loop too, which would otherwise draw on a destroyed window.
            running = false;
            base.OnClosed(e);
        }

        private void Run()
        {
            // If any EGL step fails, a message has already been shown and Run returns without
            // drawing.
            if (SetupOpenGL()) {
                // The vertex array state has to be on for the arrays given to VertexPointer in
                // Draw to be used.
                GL.EnableClientState(GL.GL_VERTEX_ARRAY);
                // The viewport and aspect ratio use the form size measured once, before the loop
                // starts.
                GL.ViewPort(0, 0, Width, Height);
                GL.MatrixMode(Matrix.PROJECTION);
                GL.LoadIdentity();
                // The aspect ratio is width over height as a float; for example, a 480 by 640
                // window gives 0.75.
                GLU.Perspective(45.0f, (float)Width / Height, 0.1f, 100.0f);
                // MODELVIEW is switched back on, so the LoadIdentity and Translatef calls in Draw
                // move the shapes and leave the projection as it is.
                GL.MatrixMode(Matrix.MODELVIEW);
                while (running == true) {
                    Draw();
                    GL.Flush();
                    EGL.SwapBuffers(display, surface);
                    // Handles pending window messages, which is the only way OnKeyPress or
                    // OnClosed can run and set running to false while this loop keeps the thread
                    // busy.
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Each step uses the result of the step before it. When a step fails, EGL.GetError is
        /// read, any code listed here is shown in a message box, and the method returns false.
        /// Unlisted codes return false with no message.
        /// </summary>
        public bool SetupOpenGL()
        {
            var error = 0;
            display = EGL.GetDisplay(0);
            if (display == 0) {
                MessageBox.Show("Could not get an opengl display");
                return false;
            }
            var major_num = 0;
            var minor_num = 0;
            var r = EGL.Initialize(display, ref major_num, ref minor_num);
            if (r == 0) {
                error = EGL.GetError();
                if (error == 0x3008) MessageBox.Show("EGL_BAD_DISPLAY: display is not an EGL display connection.");
                if (error == 0x3001) MessageBox.Show("EGL_NOT_INITIALIZED: display cannot be initialized");
                return false;
            }
            // The entries are name/value pairs: a buffer size of 0 and a depth size of 16 bits,
            // followed by one more value that has no pair.
            int[] config_attr = new int[] { (int)Attributes.BUFFER_SIZE, 0, (int)Attributes.DEPTH_SIZE, 16, 0x3038 };
            
            var config = 0;
            var num_configs = 0;
            // Asks for at most one matching configuration, which is written into config;
            // num_configs receives how many matched.
            r = EGL.ChooseConfig(display, config_attr, ref config, 1, ref num_configs);
            if (r == 0) {
                error = EGL.GetError();
                if (error == 0x3008) MessageBox.Show("EGL_BAD_DISPLAY: Display is not an EGL display connection", "ChooseConfig");
                if (error == 0x3004) MessageBox.Show("EGL_BAD_ATTRIBUTE: attribute_list contains an invalid frame buffer configuration attribute or an attribute value that is unrecognized or out of range.", "ChooseConfig");
                if (error == 0x3001) MessageBox.Show("EGL_NOT_INITIALIZED: display has not been initialized.", "ChooseConfig");
                if (error == 0x300C) MessageBox.Show("EGL_BAD_PARAMETER: num_config is NULL", "ChooseConfig");
                return false;
            }

            // Passes 0 as the share context and null as the attribute list.
            context = EGL.CreateContext(display, config, 0, null);
            if (context == 0) {
                error = EGL.GetError();
                if (error == 0x3008) MessageBox.Show("eglCreateContext, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (error == 0x3001) MessageBox.Show("eglCreateContext, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (error == 0x3005) MessageBox.Show("eglCreateContext, EGL_BAD_CONFIG: config is not an EGL frame buffer configuration.");
                if (error == 0x3006) MessageBox.Show("eglCreateContext, EGL_BAD_CONTEXT: share_context is not an EGL rendering context and is not EGL_NO_CONTEXT.");
                if (error == 0x3004) MessageBox.Show("eglCreateContext, EGL_BAD_ATTRIBUTE: attribute_list contains an invalid context attribute configuration attribute or an attribute value that is unrecognized or out of range.");
                if (error == 0x3003) MessageBox.Show("eglCreateContext, EGL_BAD_ALLOC: is generated if there are not enough resources to allocate the new context.");
                return false;
            }

            // Reads the form's Handle property through reflection; reading Control.Handle creates
            // the native window if it does not exist yet.
            var window = GetIntPtr(this, "Handle");
            if (window == IntPtr.Zero)
            {
                MessageBox.Show("We cant find the window handle of the form");
                return false;
            }
            surface = EGL.CreateWindowSurface(display, config, window, null);
            if (surface == 0) {
                error = EGL.GetError();
                if (error == 0x3008) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (error == 0x3001) MessageBox.Show("eglCreateWindowSurface, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (error == 0x3005) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_CONFIG: config is not an EGL frame buffer configuration.");
                if (error == 0x300B) MessageBox.Show("eglCreateWindowSurface, BAD_NATIVE_WINDOW: native_window is not a valid native window.");
                if (error == 0x3004) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_ATTRIBUTE: attrib_list contains an invalid window attribute or if an attribute value is not recognized or is out of range");
                if (error == 0x3003) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_ALLOC: is generated if there are not enough resources to allocate the new surface.");
                if (error == 0x3009) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_MATCH: attributes of native_window do not correspond to config or if config does not support rendering to windows (the EGL_SURFACE_TYPE attribute does not contain EGL_WINDOW_BIT).");
                return false;
            }
            // The same surface is bound for both drawing and reading, and this makes the context
            // current for GL calls on this thread.
            r = EGL.MakeCurrent(display, surface, surface, context);
            if (r == 0) {
                error = EGL.GetError();
                if (error == 0x3008) MessageBox.Show("eglMakeCurrent, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (error == 0x3001) MessageBox.Show("eglMakeCurrent, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (error == 0x300D) MessageBox.Show("eglMakeCurrent, EGL_BAD_SURFACE: draw or read is not an EGL surface.");
                if (error == 0x3009) MessageBox.Show("eglMakeCurrent, EGL_BAD_MATCH: draw or read are not compatible with context, or if context is set to EGL_NO_CONTEXT and draw or read are not set to EGL_NO_SURFACE, or if draw or read are set to EGL_NO_SURFACE and context is not set to EGL_NO_CONTEXT.");
                if (error == 0x3002) MessageBox.Show("eglMakeCurrent, EGL_BAD_ACCESS: context is current to some other thread.");
                if (error == 0x300A) MessageBox.Show("eglMakeCurrent, EGL_BAD_NATIVE_PIXMAP: a native pixmap underlying either draw or read is no longer valid.");
                if (error == 0x300B) MessageBox.Show("eglMakeCurrent, EGL_BAD_NATIVE_WINDOW: a native window underlying either draw or read is no longer valid.");
                if (error == 0x3007) MessageBox.Show("eglMakeCurrent, EGL_BAD_CURRENT_SURFACE: the previous context has unflushed commands and the previous surface is no longer valid.");
                if (error == 0x3003) MessageBox.Show("eglMakeCurrent, EGL_BAD_ALLOC: allocation of ancillary buffers for draw or read were delayed until eglMakeCurrent is called, and there are not enough resources to allocate them.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns IntPtr.Zero only when no public property has that name. A property whose value
        /// is not an IntPtr makes the unboxing cast throw InvalidCastException.
        /// </summary>
        private IntPtr GetIntPtr(object obj, string propertyName)
        {
            PropertyInfo prop = obj.GetType().GetProperty(propertyName);
            if (prop == null) return IntPtr.Zero;
            return (IntPtr)prop.GetValue(obj, new object[0]);
        }

        private void InitializeComponent()
        {
        }
    }
}
