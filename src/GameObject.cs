/*
 * Base for everything on the board: a position, a destroyed flag, and default collision and
 * drawing hooks that subclasses override. By default an object collides with nothing, occupies one
 * cell, draws nothing and destroys itself when told of a collision.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public abstract class GameObject : ICollidable, IRenderable
    {
        private MatrixCoords position;
        private bool isDestroyed;

        /// <summary>
        /// Both accessors copy because MatrixCoords is mutable, so changing a returned value or an
        /// assigned one does not move the object.
        /// </summary>
        public MatrixCoords Position
        {
            get
            {
                return new MatrixCoords(this.position.Row, this.position.Col);
            }
            protected set
            {
                this.position = new MatrixCoords(value.Row, value.Col);
            }
        }

        protected GameObject()
        {
            this.Position = new MatrixCoords(0, 0);
            this.isDestroyed = false;
        }

        public virtual ICollection<GameObject> Update()
        {
            return null;
        }

        /// <summary>
        /// Marks this object as destroyed
        /// </summary>
        /// <returns>null</returns>
        public virtual ICollection<GameObject> Destroy()
        {
            this.isDestroyed = true;

            return null;
        }

        public virtual ulong GetCollisionMask()
        {
            return CollisionDetection.GetMaskCollideWithNone();
        }

        public virtual List<MatrixCoords> GetCollisionPositions()
        {
            List<MatrixCoords>  collisionPositions = new List<MatrixCoords>();

            collisionPositions.Add(this.Position);

            return collisionPositions;
        }

        public virtual List<Visual> GetVisuals()
        {
            return null;
        }

        public virtual void HandleCollisionResponse(GameObject collidedWith, ICollection<MatrixCoords> collisionCoords)
        {
            this.Destroy();
        }

        /// <summary>
        /// Once the flag is set, nothing here clears it.
        /// </summary>
        public bool IsDestroyed()
        {
            return this.isDestroyed;
        }
    }
}
