/*
 * Base for one-cell objects that do not move. Each occupies and draws the cell at its Position as
 * 'B' unless overridden. All of them share one collision bit, taken when the type initializes.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public abstract class StaticObject : GameObject
    {
        public static readonly ulong STATIC_OBJECT_COLLISION_MASK = CollisionDetection.GetUniqueCollisionMask();
        public const char STATIC_OBJECT_VISUAL_CHARACTER = 'B';

        /// <summary>
        /// Keeps the (0,0) position set by GameObject.
        /// </summary>
        public StaticObject()
        {
        }

        public StaticObject (MatrixCoords position)
        {
            this.Position = position;
        }

        public override ulong GetCollisionMask()
        {
            return StaticObject.STATIC_OBJECT_COLLISION_MASK;
        }

        /// <summary>
        /// Builds a new list with a fresh copy of the cell on each call.
        /// </summary>
        public override List<MatrixCoords> GetCollisionPositions()
        {
            List<MatrixCoords> collisionCoords = new List<MatrixCoords>();

            collisionCoords.Add(new MatrixCoords(this.Position.Row, this.Position.Col));

            return collisionCoords;
        }

        public override List<Visual> GetVisuals()
        {
            return new List<Visual>
            {
                new Visual(new MatrixCoords(Position.Row, Position.Col), STATIC_OBJECT_VISUAL_CHARACTER),
            };
        }
    }
}
