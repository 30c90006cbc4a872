/*
 * Lazily created single holder of the wall blocks. Add and Remove only queue changes. Tick applies
 * queued adds, then removes, then ticks every block, so callers looping over blocks, such as
 * Ball's collision scan, never see it change mid-loop. Because adds run first, a block both added
 * and removed before one Tick ends up absent.
 */
using System.Collections.Generic;
using System.Collections;

using RedFiveLabs.Mobile.OpenGL;
namespace PaddleGame
{
    public class BlockManager
    {
        private static BlockManager instance;

        public ArrayList blocks = new ArrayList();
        ArrayList addList = new ArrayList();
        ArrayList removeList = new ArrayList();
       
        private BlockManager()
        {}

        public static BlockManager Instance
        {
            get
            {
                if (instance == null) instance = new BlockManager();
                return instance;
            }
        }

        public void Tick()
        {
            // Add & Remove Blocks
            for (int i = 0; i < addList.Count; i++) blocks.Add(addList[i]);
            addList.Clear();
            for (int i = 0; i < removeList.Count; i++) blocks.Remove(removeList[i]);
            removeList.Clear();
            for (int i = 0; i < blocks.Count; i++) ((GameObject)blocks[i]).Tick();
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
            // Bound once for all blocks, since Block.Draw sets no vertex pointer.
            GL.VertexPointer(2, GL.GL_FLOAT, 0, Block.verticesLoop);
            for (int i = 0; i < blocks.Count; i++) ((GameObject)blocks[i]).Draw();
        }
    }
}
