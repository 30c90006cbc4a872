/*
 * Stores one 40-by-10 wall block with a random colour and draws it as a filled rectangle plus an
 * outline, using the vertex array that BlockManager.Draw binds.
 */
using System;
using RedFiveLabs.Mobile.OpenGL;

namespace PaddleGame
{
    public class Block : GameObject
    {
        /// <summary>
        /// Ball's collision boxes and the vertex array both use these sizes.
        /// </summary>
        public const float blockWidth = 40, blockHeight = 10;
        public static bool doDraw = true;

        public static float[] verticesLoop = new float[] {
		  0, 0, 
		  blockWidth, 0,
	      blockWidth, blockHeight, 
		  0, blockHeight
            };

        public float[] color = new float[] { 1, 1, 1, 1 };

        static Random random = new Random();

        public Block(float x, float y)
        {
            this.x = x;
            this.y = y;
            color[0] = (float)random.NextDouble();
            color[1] = (float)random.NextDouble();
            color[2] = (float)random.NextDouble();

            // The block joins BlockManager.blocks only at the next BlockManager.Tick.
            BlockManager.Instance.Add(this);
        }

        public override void Tick()
        {
        }

        public override void Draw()
        {
            if (!doDraw) return;

            GL.Translatef(x, y, 0);
            GL.Color4f(color[0], color[1], color[2], 1);
            GL.DrawArrays(GL.GL_TRIANGLE_FAN, 0, 4);
            GL.DrawArrays(GL.GL_LINE_LOOP, 0, 4);
            // Resets the matrix instead of popping it, so the next block's translate starts from
            // identity.
            GL.LoadIdentity();
        }
    }
}
