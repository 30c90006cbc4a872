/*
 * Keeps the single paddle on the bottom row and moves it either by key-driven speed in Tick or by
 * tilt from an acceleration sensor, when one can be created. Keys set direction, which Tick turns
 * into movement and clamps to the screen. Sensor readings instead set x directly to a smoothed
 * position and zero direction. The paddle spans y 0..paddleHeight, which Ball uses as its hit
 * band.
 */
using System;
using RedFiveLabs.Mobile.OpenGL;
using RedFiveLabs.Mobile.Sensor;
namespace PaddleGame
{
    public class Paddle : GameObject
    {
        public int score = 0;
        public float direction = 0;
        public float paddleWidth = 50;		/* Width of the paddle */
        public float paddleHeight = 10;		/* Height of the paddle */

        /// <summary>
        /// Fixed 50 by 10 rectangle; it does not follow paddleWidth or paddleHeight if those
        /// change.
        /// </summary>
        static float[] paddle = new float[] {0, 0,
                                             50, 0,
                                             0, 10,
                                             50, 10};
        /// <summary>
        /// Number of recent sensor positions averaged in a ring buffer.
        /// </summary>
        private const int numAccValues = 5;
        private float[] texCoords = new float[]{0, 1,       0, 0,      1, 1,       1, 0};
        AccelerationSensor sensor;
        private float[] lastAccValues = new float[numAccValues];
        private int lastAccValueIndex = 0;

        /* We implement Singleton pattern
         * since we need one instance
         */
        private Paddle() 
        {
            collision = true;

            /* Register with GameObjectManager */
            GameObjectManager.AddObject(this);

            /* Setup sensor, if available */
            try
            {
                // If the sensor cannot be created, the paddle is driven by keys alone.
                sensor = new AccelerationSensor();
                sensor.AccelerationChanged += new AccelerationSensorEventHandler(sensor_AccelerationChanged);
            }
            catch (Exception) { sensor = null; }

        }

        private static Paddle instance;

        public static Paddle Instance
        {
            get
            {
                if (instance == null) instance = new Paddle();
                return instance;
            }
        }

        /// <summary>
        /// Handle key
        /// </summary>
        public void HandleKey(System.Windows.Forms.KeyEventArgs e)
        {
            // These compare KeyCode with combined flag values and nudge direction by 0.5; the
            // arrow keys set it outright.
            if (e.KeyCode == (System.Windows.Forms.Keys.F1 | System.Windows.Forms.Keys.F17)) direction -= 0.5f;
            if (e.KeyCode == (System.Windows.Forms.Keys.Divide | System.Windows.Forms.Keys.F17)) direction += 0.5f;
            if (e.KeyData == System.Windows.Forms.Keys.Right) direction = 1;
            if (e.KeyData == System.Windows.Forms.Keys.Left) direction = -1;
        }
        
        /* Tick method */
        public override void Tick()
        {
            // direction persists between ticks, so the paddle keeps moving until it reaches an
            // edge, which zeroes it.
            x += direction * GameObjectManager.TimeFraction * 100;

            if (x < 0)
            {
                x = 0;
                direction = 0;
            }

            if (x > GameObjectManager.ScreenWidth - paddleWidth)
            {
                x = GameObjectManager.ScreenWidth - paddleWidth;
                direction = 0;
            }
        }

        /// <summary>
        /// Draws the paddle to the scene
        /// </summary>
        public override void Draw()
        {
            GL.PushMatrix();
            GL.VertexPointer(2, GL.GL_FLOAT, 0, paddle);
            GL.LoadIdentity();
            GL.Translatef(x, 0, 0);
            GL.Color4f(1, 0, 0, 1);
            GL.DrawArrays(GL.GL_TRIANGLE_STRIP, 0, 4);
            GL.PopMatrix();
            GL.DisableClientState(GL.GL_NORMAL_ARRAY);
        }

        private void sensor_AccelerationChanged(object sender, AccelerationSensorEventArgs e)
        {
            if (Ball.pause) return;

            float len = (float)Math.Sqrt(e.X * e.X + e.Y * e.Y + e.Z * e.Z);
            if (len == 0) return;

            direction = 0;
            float maxWidth = GameObjectManager.ScreenWidth - paddleWidth;
            // Example with ScreenWidth 240: maxWidth is 190; -Y/len of 0 gives 95 (centre), 0.25
            // gives 142.5, and 0.5 or more is clamped to 190.
            float cur = maxWidth * -e.Y / len + maxWidth / 2;
            cur = Math.Min(Math.Max(cur, 0), maxWidth);

            // The buffer starts as zeros, so a first reading of 95 averages to 19 and the paddle
            // slides in over five readings.
            lastAccValues[lastAccValueIndex++] = cur;
            if (lastAccValueIndex >= numAccValues) lastAccValueIndex = 0;
            cur = 0;
            for (int i = numAccValues - 1; i >= 0; i--)
            {
                cur += lastAccValues[i] / numAccValues;
            }
            x = cur;
        }
    }
}
