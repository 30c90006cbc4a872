/*
 * Stores a particle's position, size, colour and fade values, and splits a speed and angle into x
 * and y velocity; Draw and Tick contain no code.
 */
using System;
using System.Reflection;
using RedFiveLabs.Mobile.OpenGL;
using RedFiveLabs.Mobile.OpenGL.Content;

namespace PaddleGame
{
    public class Particle : GameObject
    {
        public static Texture particleTexture = null;
        public int lifeTicks = 5000;
        public float velocity, xVel = 0, yVel = 0;
        public float fade = 0;
        public int size = 0; // standard size
        public float[] color = new float[]{ 1, 1, 1, 1 };

        static Particle()
        {
            // Loads the particle texture from an embedded resource when the type is first used.
            if (particleTexture == null) particleTexture = Texture.LoadTextureRGB(Assembly.GetExecutingAssembly().GetManifestResourceStream("PaddleGame.Resources.particle.bmp"));
        }

        /// <summary>
        /// Centred on the origin, unlike Ball's 0..1 square.
        /// </summary>
        public static float[] vertices = new float[] {
		  -0.5f, -0.5f, /* Vertex 1 (X, Y) */
		   0.5f, -0.5f, /* Vertex 2 (X, Y) */
	      -0.5f,  0.5f, /* Vertex 3 (X, Y) */

		   0.5f,  0.5f  /* Vertex 4 (X, Y) */
	                      };
        public static float[] texCoords = new float[] { 
                        0, 0, 
                       1, 0, 
                       0, 1, 
                       1, 1 };

        public Particle(float x, float y, int size, float velocity, float angle)
        {
            this.x = x;
            this.y = y;
            this.velocity = velocity;
            this.zRotation = angle;
            this.size = size;

            // The angle is in degrees, converted to radians by pi/180. Velocity 2 at angle 0 gives
            // xVel 0 and yVel 2; at angle 90 it gives xVel -2 and yVel about 0.
            xVel = (float)Math.Sin(-this.zRotation * 0.0174532925) * velocity;
            yVel = (float)Math.Cos(-this.zRotation * 0.0174532925) * velocity;
        }

        public override void Draw()
        {
        }

        public override void Tick()
        {
        }
    }
}
