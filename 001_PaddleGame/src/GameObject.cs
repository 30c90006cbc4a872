namespace PaddleGame
{
    /// <summary>
    /// Base for everything ticked and drawn. Ball, Paddle and Block use x, y as the lower-left
    /// corner of their box; Particle centres its quad there.
    /// </summary>
    public abstract class GameObject
    {
        public int health = 100;		/* Percent */
        public int energy = 100;		/* Percent */
        public float xRotation;			/* X rotation */
        public float yRotation;			/* Y rotation */
        public float zRotation;			/* Z rotation */
        public float x;				/* X Coordinate */
        public float y;				/* Y Coordinate */
        public float z;				/* Z Coordinate */
        public bool collision;			/* Do this object have colission? */
        public int radius;			/* Radius of projection */
        public GameObject parent = null;		/* Parent */

        public abstract void Draw();
        public abstract void Tick();
    }
}
