/*
 * A short-lived particle burst that moves, fades and removes itself over time. The constructor
 * scatters particles from one point with random values and one shared color. Each Tick moves the
 * particles by their velocity scaled by GameObjectManager.TimeFraction, damps that velocity and
 * lowers alpha. Once the lifetime has passed, Tick queues the explosion's removal from
 * BulletManager, which holds it. Draw renders every particle as a textured quad.
 */
using System;
using RedFiveLabs.Mobile.OpenGL;
using RedFiveLabs.Mobile.Audio;

namespace PaddleGame
{
	public delegate void TickDelegate();
	
	public class Explosion : GameObject
	{
		private int maxLife = 0;
		private Particle[] particles;
		private float fade = 0.0f;
		private int startTicks = -1;

		static Random random;

		static SoundSample explosionSound;

        static Explosion()
        {
            random = new Random();
        }

        public Explosion(float x, float y, int numParticles, int maxLife, float[] color)
		{
			this.x = x;
			this.y = y;
			this.maxLife = maxLife;
						
			particles = new Particle[numParticles];
			for(int i = 0; i < numParticles; ++i)
			{
				particles[i] = new Particle(x, y, (int)(random.NextDouble()*30.0d), (float)(random.NextDouble() * 50.0d), (float)(random.NextDouble() * 360));
				particles[i].color[0] = color[0];
				particles[i].color[1] = color[1];
				particles[i].color[2] = color[2];
				particles[i].fade = (float)random.NextDouble();
			}

			// Alpha drops by one over maxLife time units: with maxLife 1000, fade is 0.001, so a
			// TimeDiff of 50 takes 0.05 off alpha.
			fade = 1.0f/maxLife;
			startTicks = Environment.TickCount;
		}

		public static void Setup()
		{
			
		}

		public override void Tick()
		{
			for(int i = 0; i < particles.Length; ++i)
			{
				particles[i].x -= particles[i].xVel * GameObjectManager.TimeFraction;
				particles[i].y -= particles[i].yVel * GameObjectManager.TimeFraction;
				// Damping is applied once per call and is not scaled by time, so higher frame
				// rates slow the particles sooner.
				particles[i].xVel *= 0.98f;
				particles[i].yVel *= 0.98f;
				particles[i].color[3] -= fade * GameObjectManager.TimeDiff;
			}

			if(GameObjectManager.CurrentTick > (startTicks + maxLife))
				BulletManager.Instance.Remove(this);
		}

		public override void Draw()
		{
			GL.Enable(GL.TEXTURE_2D);
			GL.Enable(GL.BLEND);
			GL.ShadeModel(GL.FLAT);
			// Source color weighted by its alpha is added to what is already drawn, so overlapping
			// particles brighten.
			GL.BlendFunc(GL.SRC_ALPHA, GL.ONE);
			GL.BindTexture(GL.TEXTURE_2D, Particle.particleTexture.TextureID);
			GL.TexEnvf(GL.TEXTURE_ENV, GL.TEXTURE_ENV_MODE, GL.MODULATE);
			GL.TexCoordPointer(2, GL.FLOAT, 0, Particle.texCoords);
			GL.VertexPointer(2, GL.FLOAT, 0, Particle.vertices);

			// Loop through all
			foreach(Particle particle in particles)
			{
				GL.PushMatrix();
				GL.Translatef(particle.x, particle.y, 0.0f);
				GL.Scalef(particle.size, particle.size, 0.0f);
				GL.Color4f(particle.color[0], particle.color[1], particle.color[2], particle.color[3]);
		
				GL.DrawArrays(GL.TRIANGLE_STRIP, 0, 4);
				GL.PopMatrix();
			}

			// Turning these states off again keeps later draws free of blending and texturing.
			GL.Disable(GL.BLEND);
			GL.Disable(GL.TEXTURE_2D);

		}
	}
}
