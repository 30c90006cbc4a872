/*
 * Runs a paddle-and-blocks game in a maximized Windows Forms window, drawn with OpenGL through
 * EGL. Main shows the form and calls Run. Run binds EGL to the window, shows a loading screen, and
 * loads sound, the font and the menu. It then lays out random blocks and a ball, and loops through
 * timing, ticking, drawing, overlays, the optional menu, window events and a buffer swap. Key
 * handlers and menu buttons reach the loop only through shared flags: running ends it, guiOpen
 * shows the menu and takes the keys, and static flags on Ball and Block change game behaviour.
 */
#region Using Directives

using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;

using RedFiveLabs.Mobile;
using RedFiveLabs.Mobile.Audio;
using RedFiveLabs.Mobile.OpenGL;
using RedFiveLabs.Mobile.OpenGL.Content;
using RedFiveLabs.Mobile.OpenGL.GUI;
using Button = RedFiveLabs.Mobile.OpenGL.GUI.Button;

#endregion

namespace PaddleGame {
    public class GameForm : Form {
        /// <summary>
        /// Loop flag for Run: set true just before the loop starts, cleared by Quit or by closing
        /// the window.
        /// </summary>
        bool running = false;
        
        private RedFiveLabs.Mobile.OpenGL.GUI.Panel mainPanel;
        
        /// <summary>
        /// While true, the menu is drawn each frame, keys go to the GUI instead of the paddle, and
        /// key releases are ignored.
        /// </summary>
        private bool guiOpen = false;
        /// <summary>
        /// Frame rate of the last loop pass, drawn by DrawOverlays on the next pass.
        /// </summary>
        private int fps = 0;
        /// <summary>
        /// Created in Run after the loading screen, so they stay null until then.
        /// </summary>
        public static SoundMixer soundMixer;
        public static Vibration vibration;
        
        /// <summary>
        /// Font for the overlays and the menu. It must exist before SetupGUI, which makes it the
        /// GUI default.
        /// </summary>
        public GLFont font;
        
        /// <summary>
        /// Neither mainMusic nor mainPanel is read after setup, but mainPanel keeps the panel
        /// handed to the GUI.
        /// </summary>
        private SoundSample mainMusic;
        private SoundPlayer player;
        
        /// <summary>
        /// Read from EGL in Run before ShowLoadingScreen prints them, so they are only set once
        /// SetupOpenGL has succeeded.
        /// </summary>
        private string openGLVendor;
        private string openGLVersion;
        
        // OpenGL specific items
        private int display;
        private int surface;
        private int context;
        
        public GameForm() {
            
        }
        
        /// <summary>
        /// The form must be shown before Run so that its window handle exists for the EGL surface.
        /// Run blocks until Quit is chosen or the window is closed.
        /// </summary>
        static void Main() {
            GameForm mainForm = new GameForm();
            mainForm.Show();
            // Maximizing and removing the menu bar come before Run, so Width and Height already
            // hold the final size when Run reads them for the surface, viewport and block layout.
            mainForm.WindowState = FormWindowState.Maximized;
            mainForm.Menu = null;
            mainForm.Run();
        }
        
        protected override void OnClosed(EventArgs e) {
            // Closing the window ends the loop as Quit does.
            running = false;
            // Running is cleared before the base call. A close seen inside Application.DoEvents
            // lets the current frame finish, and then the loop ends.
            base.OnClosed(e);
        }
        
        protected override void OnKeyUp(KeyEventArgs e) {
            // Releases are ignored while the menu is open, so a paddle direction held when the
            // menu opened stays set until a release arrives after it closes.
            if (guiOpen) return;
            
            // Only Left and Right releases zero the paddle direction, so releasing any other key
            // keeps the paddle moving.
            if ((e.KeyData == Keys.Right)||(e.KeyData == Keys.Left))
                Paddle.Instance.direction = 0;
        }
        
        protected override void OnKeyDown(KeyEventArgs e) {
            
            // The Alt keys open and close the menu and pause or resume the ball together with it.
            // A desktop keyboard reports either Alt key as Menu.
            if ((e.KeyCode == Keys.LMenu)||(e.KeyCode == Keys.RMenu)||(e.KeyCode == Keys.Menu)) {
                // Opening pauses the ball and closing unpauses it, so Ball.pause tracks guiOpen
                // through this key.
                guiOpen = !guiOpen;
                Ball.pause = guiOpen;
                return;
            } else if (guiOpen) {
                // KeyData, which includes modifier bits, is passed to the GUI as a raw int.
                GUI.Instance.KeyPressed((int)e.KeyData);
                return;
            }
            
            // Any non-menu key resumes play. This is how the ball restarts after the Return
            // button, which closes the menu but leaves Ball.pause set.
            Ball.pause = false;
            
            Paddle.Instance.HandleKey(e);
        }
        
        // This is the main program loop
        public void Run() {
            // Without an EGL surface nothing can be drawn, so Run returns at once and Main ends.
            if (SetupOpenGL() == false) {
                return;
            }
            
            openGLVendor = EGL.QueryString(display, (int)RedFiveLabs.Mobile.OpenGL.Attributes.QUERY_STRING_VENDOR);
            openGLVersion = EGL.QueryString(display, (int)RedFiveLabs.Mobile.OpenGL.Attributes.QUERY_STRING_VERSION);

            // The loading frame is shown before sound, fonts and blocks are created, so it stays
            // on screen while they load.
            ShowLoadingScreen();
            
            Explosion.Setup();
            vibration = new Vibration();
            soundMixer = new SoundMixer();
            soundMixer.Resume();
            bool musicStarted = false;

            // Music is optional. If the file is absent, player stays null and the loop never
            // starts music.
            if (File.Exists("c:\\Data\\RedFiveLabs\\Apps\\deviatn.mid"))
                player = new SoundPlayer("c:\\Data\\RedFiveLabs\\Apps\\deviatn.mid");
            
            Utility.KeySoundsEnabled = false;

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PaddleGame.Resources.ultrabold.glf");
            
            font = GLFont.GLFontCreate(stream);
            // GLFontCreate has finished reading the stream by this point, so the resource can be
            // closed straight away.
            stream.Close();

            SetupGUI();

            // Screen size must be in GameObjectManager before RandomMap and the paddle placement
            // below, because both read it.
            GameObjectManager.ScreenWidth = Width;
            GameObjectManager.ScreenHeight = Height;

            RandomMap();
            new Ball(Width / 2, Height / 2 - 15, 10, 1, -1);
            
            // Centres the paddle: with a width of 240 and a paddleWidth of 40, x = 120 - 20 = 100.
            Paddle.Instance.x = GameObjectManager.ScreenWidth / 2 - Paddle.Instance.paddleWidth / 2.0f;
            
            GL.ClearColor(0.0f, 0.0f, 0.0f, 1.0f);
            GL.ViewPort(0, 0, Width, Height);

            int prevTicks = Environment.TickCount, curTicks = 0;
            
            running = true;

            // ShowLoadingScreen left a projection with a depth range of -20 to 20. This resets it
            // to a pixel-sized projection with its origin at the bottom left and a depth range of
            // -1 to 1.
            GL.MatrixMode(Matrix.PROJECTION);
            GL.LoadIdentity();
            GL.Orthof(0, Width, 0, Height, -1.0f, 1.0f);
            GL.MatrixMode(Matrix.MODELVIEW);
            
            GL.Disable(Attributes.DEPTH_TEST);
            
            while (running) {
                curTicks = Environment.TickCount;
                // DrawOverlays leaves texturing off at its end, but it is also disabled here so
                // the world is drawn untextured whatever state the previous frame left.
                GL.Disable(Attributes.TEXTURE_2D);
                
                // Music load is polled each frame until it completes, then played once.
                // musicStarted stops any replay.
                if (musicStarted == false) {
                    if (player != null) {
                        if (player.IsLoadCompleted) {
                            player.Play();
                            musicStarted = true;
                        }
                    }
                }
                

                // Tick
                GameObjectManager.TimeDiff = curTicks - prevTicks;
                // Elapsed milliseconds as a fraction of a second, such as 16 ms becoming 0.016,
                // for per-second movement.
                GameObjectManager.TimeFraction = GameObjectManager.TimeDiff / 1000.0f;
                GameObjectManager.CurrentTick = curTicks;
                prevTicks = curTicks;

                GL.Clear(Attributes.COLOR_BUFFER_BIT);
                
                // All objects tick before any are drawn, so each frame shows the state after this
                // frame's updates.
                GameObjectManager.TickAll();
                BulletManager.Instance.Tick();
                BlockManager.Instance.Tick();
                
                GameObjectManager.DrawAll();
                BulletManager.Instance.Draw();
                BlockManager.Instance.Draw();

                // Overlays come after the world, and the menu comes after the overlays, so each
                // layer is drawn on top of the one before.
                DrawOverlays();
                
                if (guiOpen) {
                    GUI.Instance.Draw();
                    GUI.Instance.Tick();
                }
                
                // Process WinForm events
                Application.DoEvents();
                
                // Reset screensaver inactivity timer
                Utility.ResetInactivityTime();
                
                // Swap buffers (draw frame)
                EGL.SwapBuffers(display, surface);
                // Measures only this frame's own work, from curTicks to after the swap. A 25 ms
                // frame gives 40, and Math.Max turns a 0 ms frame into 1000 instead of dividing by
                // zero.
                fps = (int)(1000.0 / Math.Max(1, Environment.TickCount - curTicks));
            }
            
            // Key sounds are turned off for the game and only turned back on here, after the loop
            // ends normally.
            Utility.KeySoundsEnabled = true;
        }
        
        /// <summary>
        /// Fills the upper half of the screen with a grid of 42 by 12 pixel cells, skipping each
        /// cell with probability 0.2. For a 240 by 320 screen there are floor(240 / 42) = 5 columns
        /// and floor((320 - 40) / 2 / 12) = 11 rows. The offset is 120 - 5 * 42 / 2 = 15, so blocks
        /// sit at x = 15, 57, ... and y = 160, 172, and so on.
        /// </summary>
        public static void RandomMap() {
            Random random = new Random();
            int gameWidth = (int)Math.Floor(GameObjectManager.ScreenWidth / 42.0f);
            int gameHeight = (int)Math.Floor((GameObjectManager.ScreenHeight - 40.0f) / 2.0 / 12.0);
            
            
            int offset = (int)(GameObjectManager.ScreenWidth / 2 - gameWidth * 42.0f / 2.0f);
            
            for (int x = 0; x < gameWidth; x++) {
                for (int y = 0; y < gameHeight; y++) {
                    if (random.NextDouble() < 0.2) continue;
                    
                    new Block(x * 42 + offset,
                              y * 12 + GameObjectManager.ScreenHeight / 2);
                }
            }
        }

        #region OpenGL methods
        private void ShowLoadingScreen() {
            // The loading screen uses its own font, separate from the game font that Run loads
            // later into the font field.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PaddleGame.Resources.terminal.glf");
            var font = GLFont.GLFontCreate(stream);
            stream.Close();
            
            GL.Enable(Attributes.TEXTURE_2D);
            GL.MatrixMode(Matrix.PROJECTION);
            GL.LoadIdentity();

            // Sets up a pixel projection and alpha blending for the text. Run sets its own
            // projection afterwards.
            GL.Orthof(0, Width, 0, Height, -20, 20);

            GL.MatrixMode(Matrix.MODELVIEW);

            GL.Enable(Attributes.BLEND);
            GL.BlendFunc(Attributes.SRC_ALPHA, Attributes.ONE_MINUS_SRC_ALPHA);

            GL.ClearColor(0.0f, 0.0f, 0.0f, 1.0f);
            GL.Clear(Attributes.COLOR_BUFFER_BIT);

            GL.Color4f(1.0f, 1.0f, 1.0f, 1.0f);
            font.DrawString(10, Height - 10, 8, "Loading ...");
            font.DrawString(10, 42, 8, "GL Information:");
            // The vendor and version strings are drawn near the bottom left, under the heading
            // placed at y = 42.
            font.DrawString(10, 28, 8, openGLVendor);
            font.DrawString(10, 14, 8, openGLVersion);

            GL.Disable(Attributes.BLEND);

            // Swap buffers (draw frame)
            EGL.SwapBuffers(display, surface);
        }
        
        private void SetupGUI() {
            GUI.Instance.ScreenHeight = Height;
            GUI.Instance.ScreenWidth = Width;
            GUI.Instance.DefaultFont = font;
            
            // A translucent blue panel (alpha 0.7) holding four buttons. Their Y values step down
            // by 20 from 90 to 30, and their Tab order runs from 0 to 3.
            mainPanel = new RedFiveLabs.Mobile.OpenGL.GUI.Panel {
                X = 20,
                Y = 150,
                Width = 200,
                Height = 110,

                BackgroundColor = new float[4] { 0, 0, 1.0f, 0.7f }
            };

            Button returnItem = new Button(mainPanel);
            {
                returnItem.X = 20;
                returnItem.Y = 90;
                returnItem.FontScale = 8;
                returnItem.Text = "Return";
                returnItem.Tab = 0;
                returnItem.clickedEvent += this.returnItem_clickedEvent;
            }
            
            mainPanel.Children.Add(returnItem);
            
            Button quitMenuItem = new Button(mainPanel);
            {
                quitMenuItem.X = 20;
                quitMenuItem.Y = 70;
                quitMenuItem.FontScale = 8;
                quitMenuItem.Text = "Quit";
                quitMenuItem.Tab = 1;
                quitMenuItem.clickedEvent += new EventHandler(quitMenuItemPressed);
            }
            
            mainPanel.Children.Add(quitMenuItem);

            Button collisionItem = new Button(mainPanel);
            {
                collisionItem.X = 20;
                collisionItem.Y = 50;
                collisionItem.FontScale = 8;
                collisionItem.Text = "Toggle Collision";
                collisionItem.Tab = 2;
                collisionItem.clickedEvent += this.collisionItem_clickedEvent;
            }
            
            mainPanel.Children.Add(collisionItem);
            
            Button drawItem = new Button(mainPanel);
            {
                drawItem.X = 20;
                drawItem.Y = 30;
                drawItem.FontScale = 8;
                drawItem.Text = "Toggle Draw";
                drawItem.Tab = 3;
                drawItem.clickedEvent += this.drawItem_clickedEvent;
            }
            
            mainPanel.Children.Add(drawItem);
            
            GUI.Instance.Add(mainPanel);

            // Focus starts on Return, so opening the menu and confirming at once simply closes it.
            GUI.Instance.FocusedWidget = returnItem;
        }
        
        private void collisionItem_clickedEvent(object sender, EventArgs e) {
            Ball.doCollision = !Ball.doCollision;
        }

        private void drawItem_clickedEvent(object sender, EventArgs e) {
            Block.doDraw = !Block.doDraw;
        }

        private void returnItem_clickedEvent(object sender, EventArgs e) {
            // Closes the menu but leaves Ball.pause set, so the ball waits for the next game key
            // in OnKeyDown.
            guiOpen = false;
        }
        
        private void quitMenuItemPressed(object sender, EventArgs e) {
            guiOpen = false;
            // Running is cleared here, and the loop stops after the frame in which the button was
            // handled.
            running = false;
        }

        // overlays 2D info like score and current fps
        private void DrawOverlays() {
            GL.Enable(Attributes.TEXTURE_2D);
            // Resets the modelview matrix so the text is placed in screen pixels, whatever
            // transforms the game objects left behind.
            GL.LoadIdentity();
            GL.Enable(Attributes.BLEND);
            GL.BlendFunc(Attributes.SRC_ALPHA, Attributes.ONE_MINUS_SRC_ALPHA);
            
            GL.Color4f(1.0f, 0.0f, 0.0f, 1.0f);
            
            font.DrawString(Width - 80, Height - 10, 8, fps + " fps");
            
            // The prompt is drawn while the ball is paused. Its position matches the ball's start
            // at the centre, 15 pixels below the middle.
            if (Ball.pause) {
                GL.Color4f(0.0f, 0.5f, 1.0f, 1.0f);
                font.DrawString(Width / 2 - 8, Height / 2 - 15, 10, "GO!");
            }

            GL.Color4f(0.0f, 0.5f, 1.0f, 1.0f);
            font.DrawString(5, Height - 10, 8, Paddle.Instance.score.ToString());
            
            // Blending and texturing are switched off again so the next frame's world drawing
            // starts untextured and opaque.
            GL.Disable(Attributes.BLEND);
            GL.Disable(Attributes.TEXTURE_2D);
        }

        // Does the setup for creating an OpenGL context
        public bool SetupOpenGL() {
            int err = 0;
            
            display = EGL.GetDisplay(0);
            
            if (display == 0) {
                return false;
            }
            
            int major = 0;
            int minor = 0;
            
            if(EGL.Initialize(display, ref major, ref minor) == 0)
            {
                MessageBox.Show("Initialize failed");
                return false;
            }
            
            // Attribute and value pairs requesting a buffer size of 0 and a depth size of 15,
            // followed by the list's closing entry. Only one matching config is asked for.
            int[] attribs = {
              (int)RedFiveLabs.Mobile.OpenGL.Attributes.BUFFER_SIZE,  0,
              (int)RedFiveLabs.Mobile.OpenGL.Attributes.DEPTH_SIZE,   15,
              12344
           };
            
            int config = 0, num_config = 0;
            
            if (EGL.ChooseConfig(display, attribs, ref config, 1, ref num_config) == 0) {
                err = EGL.GetError();
                
                if (err == 12296) MessageBox.Show("EGL_BAD_DISPLAY: Display is not an EGL display connection", "ChooseConfig");
                if (err == 12292) MessageBox.Show("EGL_BAD_ATTRIBUTE: attribute_list contains an invalid frame buffer configuration attribute or an attribute value that is unrecognized or out of range.", "ChooseConfig");
                if (err == 12289) MessageBox.Show("EGL_NOT_INITIALIZED: display has not been initialized.", "ChooseConfig");
                if (err == 12300) MessageBox.Show("EGL_BAD_PARAMETER: num_config is NULL", "ChooseConfig");
                return false;
            }
            
            context = EGL.CreateContext(display, config, 0, null);
            
            if (context == 0) {
                err = EGL.GetError();

                if (err == 12296) MessageBox.Show("eglCreateContext, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (err == 12289) MessageBox.Show("eglCreateContext, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (err == 12293) MessageBox.Show("eglCreateContext, EGL_BAD_CONFIG: config is not an EGL frame buffer configuration.");
                if (err == 12294) MessageBox.Show("eglCreateContext, EGL_BAD_CONTEXT: share_context is not an EGL rendering context and is not EGL_NO_CONTEXT.");
                if (err == 12292) MessageBox.Show("eglCreateContext, EGL_BAD_ATTRIBUTE: attribute_list contains an invalid context attribute configuration attribute or an attribute value that is unrecognized or out of range.");
                if (err == 12291) MessageBox.Show("eglCreateContext, EGL_BAD_ALLOC: is generated if there are not enough resources to allocate the new context.");
                return false;
            }

            // The surface needs a real window, which is why Main calls Show before Run.
            if (Handle == IntPtr.Zero) {
                MessageBox.Show("We cant find the window handle of the form");
                return false;
            }

            surface = EGL.CreateWindowSurface(display, config, Handle, null);

            if (surface == 0) {
                err = EGL.GetError();

                if (err == 12296) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (err == 12289) MessageBox.Show("eglCreateWindowSurface, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (err == 12293) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_CONFIG: config is not an EGL frame buffer configuration.");
                if (err == 12299) MessageBox.Show("eglCreateWindowSurface, BAD_NATIVE_WINDOW: native_window is not a valid native window.");
                if (err == 12292) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_ATTRIBUTE: attrib_list contains an invalid window attribute or if an attribute value is not recognized or is out of range");
                if (err == 12291) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_ALLOC: is generated if there are not enough resources to allocate the new surface.");
                if (err == 12297) MessageBox.Show("eglCreateWindowSurface, EGL_BAD_MATCH: attributes of native_window do not correspond to config or if config does not support rendering to windows (the EGL_SURFACE_TYPE attribute does not contain EGL_WINDOW_BIT).");
                return false;
            }

            // The same surface is used for both drawing and reading. Once this succeeds, the GL
            // calls in Run go to this window.
            if (EGL.MakeCurrent(display, surface, surface, context) == 0) {
                err = EGL.GetError();
               
                if (err == 12296) MessageBox.Show("eglMakeCurrent, EGL_BAD_DISPLAY: Display is not an EGL display connection");
                if (err == 12289) MessageBox.Show("eglMakeCurrent, EGL_NOT_INITIALIZED: display has not been initialized.");
                if (err == 12301) MessageBox.Show("eglMakeCurrent, EGL_BAD_SURFACE: draw or read is not an EGL surface.");
                if (err == 12297) MessageBox.Show("eglMakeCurrent, EGL_BAD_MATCH: draw or read are not compatible with context, or if context is set to EGL_NO_CONTEXT and draw or read are not set to EGL_NO_SURFACE, or if draw or read are set to EGL_NO_SURFACE and context is not set to EGL_NO_CONTEXT.");
                if (err == 12290) MessageBox.Show("eglMakeCurrent, EGL_BAD_ACCESS: context is current to some other thread.");
                if (err == 12298) MessageBox.Show("eglMakeCurrent, EGL_BAD_NATIVE_PIXMAP: a native pixmap underlying either draw or read is no longer valid.");
                if (err == 12299) MessageBox.Show("eglMakeCurrent, EGL_BAD_NATIVE_WINDOW: a native window underlying either draw or read is no longer valid.");
                if (err == 12295) MessageBox.Show("eglMakeCurrent, EGL_BAD_CURRENT_SURFACE: the previous context has unflushed commands and the previous surface is no longer valid.");
                if (err == 12291) MessageBox.Show("eglMakeCurrent, EGL_BAD_ALLOC: allocation of ancillary buffers for draw or read were delayed until eglMakeCurrent is called, and there are not enough resources to allocate them.");
                return false;
            }

            return true;
        }
        
        protected override void Dispose(bool disposing) {
            base.Dispose (disposing);
        }
        #endregion

    }
}
