/*
 * A static registry of the main game objects, ticked and drawn each frame, plus shared timing and
 * screen values that objects read during Tick, as Explosion reads TimeFraction and TimeDiff.
 * AddObject and RemoveObject only queue changes, which TickAll applies before updating.
 */
using System.Collections;
using System.Windows.Forms;
using RedFiveLabs.Mobile;
using RedFiveLabs.Mobile.Audio;
using RedFiveLabs.Mobile.OpenGL;

namespace PaddleGame
{
	public class GameObjectManager
	{
		public static ArrayList  Objects = new ArrayList();
		public static int CurrentTick;
		public static int TimeDiff;
		public static float TimeFraction;
		public static int ScreenWidth;
		public static int ScreenHeight;
		private static ArrayList removeList = new ArrayList();
		private static ArrayList addList = new ArrayList();

		public static void RemoveObject(GameObject obj)
		{
			removeList.Add(obj);
		}

		public static void AddObject(GameObject obj)
		{
            addList.Add(obj);
		}

		/// <summary>
		/// Unlike BulletManager, removes run before adds, so an object queued both ways in one
		/// frame stays in the list.
		/// </summary>
		public static void TickAll()
		{
			// Remove all
			for(int i = 0; i < removeList.Count; ++i)
				Objects.Remove(removeList[i]);

			removeList.Clear();
			
			// Add new objects to stack
			for(int i = 0; i < addList.Count; ++i)
				Objects.Add(addList[i]);

			addList.Clear();

			// Tick all objects
			for(int i = 0; i < Objects.Count; ++i)
				((GameObject)Objects[i]).Tick();

		}

		public static void DrawAll()
		{
			// Draw all objects
			for(int i = 0; i < Objects.Count; ++i)
				((GameObject)Objects[i]).Draw();
		}
	}
}
