/*
 * Keeps one lazily created, shared list of game objects that is ticked and drawn as a group. Add
 * and Remove only queue objects, and Tick applies the queues before updating, so an object may
 * remove itself mid-loop, as Explosion does.
 */
using System.Collections;

namespace PaddleGame
{
	public class BulletManager
	{
		ArrayList bullets = new ArrayList();
		ArrayList addList = new ArrayList();
		ArrayList removeList = new ArrayList();

		private static BulletManager instance = null;
		
		private BulletManager()
		{
		}

		public static BulletManager Instance 
		{
			get
			{
				if (instance == null) instance = new BulletManager();
				return instance;
			}
		}

		public void Tick()
		{
			for(int i = 0; i < addList.Count; ++i)
				bullets.Add(addList[i]);

			addList.Clear();

			// Adds are applied before removes, so an object queued both ways in one frame is never
			// ticked.
			for(int i = 0; i < removeList.Count; ++i)
				bullets.Remove(removeList[i]);

			removeList.Clear();
	
			// Update all bullets
			for(int i = 0; i < bullets.Count; ++i)
				((GameObject)bullets[i]).Tick();
		}

		public void Add(GameObject gameObject)
		{
			addList.Add(gameObject);
		}
		
		public void Remove(GameObject gameObject)
		{
			removeList.Add(gameObject);
		}

		public void Draw()
		{
			// Draw all bullets
			for(int i = 0; i < bullets.Count; ++i)
				((GameObject)bullets[i]).Draw();
		}
	}
}
