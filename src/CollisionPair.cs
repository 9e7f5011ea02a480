/*
 * Records two game objects found to collide and, for moving collisions, the cells where they meet.
 * Equality and hash use only the objects' positions and ignore order, so a HashSet treats (A, B)
 * and (B, A), or other objects at the same two positions, as one pair.
 */
using System;
using System.Collections.Generic;

namespace BlockBuster
{
    public class CollisionPair
    {
        private GameObject objA;
        private GameObject objB;
        private List<MatrixCoords> collisionCoords;

        public CollisionPair(GameObject objA, GameObject objB, List<MatrixCoords> collisionCoords = null)
        {
            this.ObjA = objA;
            this.ObjB = objB;
            this.CollisionCoords = collisionCoords;
        }

        public GameObject ObjA { get => objA; set => objA = value; }
        public GameObject ObjB { get => objB; set => objB = value; }
        public List<MatrixCoords> CollisionCoords { get => collisionCoords; private set => collisionCoords = value; }

        /// <summary>
        /// Addition is order-independent to match Equals: positions (1,2) and (3,4) hash to 9 + 25
        /// = 34 either way.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ObjA.Position.GetHashCode() + this.ObjB.Position.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            CollisionPair otherPair = obj as CollisionPair;

            return ((this.ObjA.Position.Equals(otherPair.ObjA.Position))
                        && (this.ObjB.Position.Equals(otherPair.ObjB.Position)))
                        || ((this.ObjA.Position.Equals(otherPair.ObjB.Position))
                        && (this.ObjB.Position.Equals(otherPair.ObjA.Position)));
        }

        /// <summary>
        /// Nonzero exactly when the two masks share a bit.
        /// </summary>
        public ulong GetCollisionCode()
        {
            return this.ObjA.GetCollisionMask() & this.ObjB.GetCollisionMask();
        }
    }
}
