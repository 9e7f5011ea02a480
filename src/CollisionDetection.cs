/*
 * Gives each kind of game object a one-bit collision mask and finds which objects will meet on
 * their next move. Masks are bits in a ulong, and two objects can collide only when their masks
 * share a bit, so a type that ORs other types' masks into its own can meet all of them.
 * GetCollisionPairs is the entry point: it checks moving objects against each other, then against
 * static ones, trying straight (row-only or column-only) probes before a diagonal probe. It
 * gathers hits in a HashSet of CollisionPair. The mask list is shared static state, filled as game
 * types initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BlockBuster
{
    public static class CollisionDetection
    {
        private const int MAX_COLLISION_MASKS_COUNT = 64; // bits in ulong
        private const int DEFAULT_COLLISION_MASK_INDEX = 0;
        private const ulong MASK_COLLIDE_WITH_ALL = ulong.MaxValue;
        private const ulong MASK_COLLIDE_WITH_NONE = 0;

        /// <summary>
        /// Index i holds 1UL &lt;&lt; i and index 0 is the default mask, so the list length is also
        /// the next free bit number.
        /// </summary>
        private static List<ulong> collisionMasks;

        /// <summary>
        /// Runs before any member here is used, so the default entry exists before another type's
        /// static field first calls GetUniqueCollisionMask.
        /// </summary>
        static CollisionDetection()
        {
            if (collisionMasks == null)
            {
                collisionMasks = new List<ulong>();

                collisionMasks.Add(1 << DEFAULT_COLLISION_MASK_INDEX);
            }
        }

        /// <summary>
        /// Hands out bits in order: with only the default present, the first call returns 2, then
        /// 4, then 8. Bit 0 is already taken, so at most 63 unique masks exist and the next request
        /// throws.
        /// </summary>
        private static ulong GenerateNextCollisionMask()
        {
            if (collisionMasks.Count == MAX_COLLISION_MASKS_COUNT)
            {
                throw new InvalidOperationException("Maximum number of collision masks (64) reached, no next collision mask is available");
            }

            ulong collisionMask = 1UL << collisionMasks.Count;

            collisionMasks.Add(collisionMask);

            return collisionMask;
        }

        /// <summary>
        /// Counts the default mask too, so it is one more than the number of unique masks handed
        /// out.
        /// </summary>
        public static int GetCollisionMasksCount ()
        {
            return CollisionDetection.collisionMasks.Count;
        }

        public static ulong GetDefaultCollisionMask()
        {
            return CollisionDetection.collisionMasks[DEFAULT_COLLISION_MASK_INDEX];
        }

        public static ulong GetUniqueCollisionMask()
        {
            return CollisionDetection.GenerateNextCollisionMask();
        }

        public static ulong GetMaskCollideWithAll()
        {
            return MASK_COLLIDE_WITH_ALL;
        }

        public static ulong GetMaskCollideWithNone()
        {
            return MASK_COLLIDE_WITH_NONE;
        }

        /// <summary>
        /// Example: 0b0110 and 0b0100 share bit 2 and may collide, while 0b0110 and 0b1000 share no
        /// bit.
        /// </summary>
        public static bool IsCollisionPossible (ulong objACollisionMask, ulong objBCollisionMask)
        {
            return (objACollisionMask & objBCollisionMask) != 0;
        }

        /// <summary>
        /// Predicts a hit from moving one cell along a single axis. For each current collision cell
        /// of the moving object it probes that cell shifted by the row part of MoveStep and by the
        /// column part, then records every probe equal to one of otherObj's cells. Example: a ball
        /// at (5,5) with step (-1,1) probes (4,5) and (5,6), so a block at (4,5) gives true with
        /// [(4,5)]. collisionCoords is always assigned, and it is empty when the masks share no
        /// bit.
        /// </summary>
        public static bool OnStraightCollisionCourse (MovingObject movingObj, GameObject otherObj, out List<MatrixCoords> collisionCoords)
        {
            if ((movingObj.GetCollisionMask() & otherObj.GetCollisionMask()) != 0)
            {
                collisionCoords = new List<MatrixCoords>();

                bool isCollisionPossible = false;

                MatrixCoords movingObjMoveStep = movingObj.MoveStep;

                ICollection<MatrixCoords> otherObjCollisionPositions = otherObj.GetCollisionPositions();
                ICollection<MatrixCoords> movingObjCurrentCollisionPositions = movingObj.GetCollisionPositions();

                // Each collision position of the moving object is shifted by the vertical
                // and by the horizontal part of its move step
                List<MatrixCoords> movingObjCollisionPositions = new List<MatrixCoords>();
                foreach (MatrixCoords currMovingObjCollisionPosition in movingObjCurrentCollisionPositions)
                {
                    movingObjCollisionPositions.Add(currMovingObjCollisionPosition + new MatrixCoords(movingObjMoveStep.Row, 0));
                    movingObjCollisionPositions.Add(currMovingObjCollisionPosition + new MatrixCoords(0, movingObjMoveStep.Col));
                }

                // Every match is collected instead of returning at the first, and
                // MovingObject.HandleCollisionResponse applies one bounce per collected cell.
                foreach (MatrixCoords movingObjCollisionPosition in movingObjCollisionPositions)
                {
                    foreach (MatrixCoords otherObjCollisionPosition in otherObjCollisionPositions)
                    {
                        if (movingObjCollisionPosition.Equals(otherObjCollisionPosition))
                        {
                            collisionCoords.Add(movingObjCollisionPosition);

                            isCollisionPossible = true;
                        }
                    }
                }

                return isCollisionPossible;
            }
            else
            {
                collisionCoords = new List<MatrixCoords>();

                return false;
            }
        }

        /// <summary>
        /// Probes only the single cell Position + MoveStep and ignores the moving object's other
        /// collision cells. Example: a ball at (5,5) with step (-1,1) probes (4,6), so a block at
        /// (4,6) is found even though neither straight probe touches it.
        /// </summary>
        public static bool OnDiagonalCollisionCourse(MovingObject movingObj, GameObject otherObj, out List<MatrixCoords> collisionCoords)
        {
            if ((movingObj.GetCollisionMask() & otherObj.GetCollisionMask()) != 0)
            {
                collisionCoords = new List<MatrixCoords>();

                bool isCollisionPossible = false;

                MatrixCoords movingObjPos = movingObj.Position;
                MatrixCoords movingObjMoveStep = movingObj.MoveStep;

                ICollection<MatrixCoords> otherObjCollisionPositions = otherObj.GetCollisionPositions();

                List<MatrixCoords> movingObjCollisionPositions = new List<MatrixCoords>();

                movingObjCollisionPositions.Add(new MatrixCoords(movingObjPos.Row + movingObjMoveStep.Row, movingObjPos.Col + movingObjMoveStep.Col));

                foreach (MatrixCoords movingObjCollisionPosition in movingObjCollisionPositions)
                {
                    foreach (MatrixCoords otherObjCollisionPosition in otherObjCollisionPositions)
                    {
                        if (movingObjCollisionPosition.Equals(otherObjCollisionPosition))
                        {
                            collisionCoords.Add(movingObjCollisionPosition);

                            isCollisionPossible = true;
                        }
                    }
                }

                return isCollisionPossible;
            }
            else
            {
                collisionCoords = new List<MatrixCoords>();

                return false;
            }
        }

        /// <summary>
        /// Tests current overlap rather than a future move: true as soon as any cell of objA equals
        /// any cell of objB and their masks share a bit.
        /// </summary>
        public static bool AreColliding(GameObject objA, GameObject objB)
        {
            if ((objA.GetCollisionMask() & objB.GetCollisionMask()) != 0)
            {
                ICollection<MatrixCoords> objACollisionPositions = objA.GetCollisionPositions();
                ICollection<MatrixCoords> objBCollisionPositions = objB.GetCollisionPositions();

                foreach (MatrixCoords aMatrixCoord in objACollisionPositions)
                {
                    foreach (MatrixCoords bMatrixCoord in objBCollisionPositions)
                    {
                        if (aMatrixCoord.Equals(bMatrixCoord))
                        {
                            return true;
                        }
                    }
                }
            }

            // else - collision not possible
            return false;
        }

        /// <summary>
        /// CollisionPair.Equals compares the two objects' positions in either order. A pair found
        /// again, with its roles swapped or in the later pass, is therefore dropped and keeps the
        /// cells of the first one added. Moving-moving pairs are gathered first, so they win such
        /// ties.
        /// </summary>
        public static List<CollisionPair> GetCollisionPairs(ICollection<MovingObject> movingObjects, ICollection<StaticObject> staticObjects)
        {
            HashSet<CollisionPair> collisionPairs = new HashSet<CollisionPair>();

            // Moving objects with each other
            GetMovingObjectsCollisionPairs(movingObjects, collisionPairs);

            // Moving objects with static objects
            GetMovingWithStaticObjectsCollisionPairs(movingObjects, staticObjects, collisionPairs);

            // The list order follows HashSet enumeration, which is not tied to the order in which
            // pairs were found.
            return collisionPairs.ToList<CollisionPair>();
        }

        /// <summary>
        /// Reports every two distinct static objects that overlap now. Self-pairs are skipped by
        /// enumeration index, not by reference. Both orders are found and collapse to one pair in
        /// the set, with no collision cells.
        /// </summary>
        private static void GetStaticObjectsCollisionPairs(ICollection<StaticObject> staticObjects, HashSet<CollisionPair> collisionPairs)
        {
            int stI = 0;
            foreach (StaticObject firstStaticObj in staticObjects)
            {
                int scStI = 0;
                foreach (StaticObject secondStaticObj in staticObjects)
                {
                    if (
                        stI != scStI &&
                        AreColliding(firstStaticObj, secondStaticObj)
                    )
                    {
                        collisionPairs.Add(new CollisionPair(firstStaticObj, secondStaticObj, null));
                    }

                    scStI++;
                }

                stI++;
            }
        }

        /// <summary>
        /// The first pass tries straight probes for every moving-static combination. The second
        /// tries the diagonal probe only for moving objects that got no straight hit against any
        /// static object, so a ball striking a block face is not also paired with a corner block.
        /// </summary>
        private static void GetMovingWithStaticObjectsCollisionPairs(
            ICollection<MovingObject> movingObjects,
            ICollection<StaticObject> staticObjects,
            HashSet<CollisionPair> collisionPairs)
        {
            // Marks moving objects that already have a straight collision
            List<MatrixCoords> collisionCoords;
            bool[] isStraightCollisionAchieved = new bool[movingObjects.Count];

            // mvI ties each flag to an object only because both passes enumerate movingObjects in
            // the same order, so the collection must not change between them.
            int mvI = 0;
            foreach (MovingObject movingObj in movingObjects)
            {
                foreach (StaticObject staticObj in staticObjects)
                {
                    if (OnStraightCollisionCourse(movingObj, staticObj, out collisionCoords))
                    {
                        collisionPairs.Add(new CollisionPair(movingObj, staticObj, collisionCoords));

                        isStraightCollisionAchieved[mvI] = true;
                    }
                }

                mvI++;
            }

            // Reset so the second pass reads the flags in the same order they were written.
            mvI = 0;
            foreach (MovingObject movingObj in movingObjects)
            {
                foreach (StaticObject staticObj in staticObjects)
                {
                    // Diagonal collisions are checked only without a straight one
                    if (
                        !isStraightCollisionAchieved[mvI] &&
                        OnDiagonalCollisionCourse(movingObj, staticObj, out collisionCoords)
                    )
                    {
                        collisionPairs.Add(new CollisionPair(movingObj, staticObj, collisionCoords));
                    }
                }

                mvI++;
            }
        }

        /// <summary>
        /// Tests each unordered pair of distinct moving objects four times per pass: both
        /// directions, in both loop orders. Every hit is stored as (first, second), and the set
        /// keeps one. In the diagonal pass, each direction is skipped when its moving object
        /// already has a straight hit against another moving object.
        /// </summary>
        private static void GetMovingObjectsCollisionPairs(ICollection<MovingObject> movingObjects, HashSet<CollisionPair> collisionPairs)
        {
            // Marks moving objects that already have a straight collision
            bool[] isStraightCollisionAchieved = new bool[movingObjects.Count];
            List<MatrixCoords> collisionCoords;

            int mvI = 0;
            foreach (MovingObject firstMovingObj in movingObjects)
            {
                int scMvI = 0;
                foreach (MovingObject secondMovingObj in movingObjects)
                {
                    if (
                        mvI != scMvI &&
                        OnStraightCollisionCourse(firstMovingObj, secondMovingObj, out collisionCoords)
                    )
                    {
                        collisionPairs.Add(new CollisionPair(firstMovingObj, secondMovingObj, collisionCoords));

                        isStraightCollisionAchieved[mvI] = true;
                    }

                    if (
                        mvI != scMvI &&
                        OnStraightCollisionCourse(secondMovingObj, firstMovingObj, out collisionCoords)
                    )
                    {
                        // The swapped check still stores (first, second). The flag goes to
                        // secondMovingObj, whose move produced the hit.
                        collisionPairs.Add(new CollisionPair(firstMovingObj, secondMovingObj, collisionCoords));

                        isStraightCollisionAchieved[scMvI] = true;
                    }

                    scMvI++;
                }

                mvI++;
            }

            mvI = 0;
            foreach (MovingObject firstMovingObj in movingObjects)
            {
                int scMvI = 0;
                foreach (MovingObject secondMovingObj in movingObjects)
                {
                    // Diagonal collisions are checked only without a straight one
                    if (
                        !isStraightCollisionAchieved[mvI] &&
                        mvI != scMvI &&
                        OnDiagonalCollisionCourse(firstMovingObj, secondMovingObj, out collisionCoords)
                    )
                    {
                        collisionPairs.Add(new CollisionPair(firstMovingObj, secondMovingObj, collisionCoords));
                    }
                    // Same check with the roles of the objects swapped
                    if (
                        !isStraightCollisionAchieved[scMvI] &&
                        mvI != scMvI &&
                        OnDiagonalCollisionCourse(secondMovingObj, firstMovingObj, out collisionCoords)
                    )
                    {
                        collisionPairs.Add(new CollisionPair(firstMovingObj, secondMovingObj, collisionCoords));
                    }

                    scMvI++;
                }

                mvI++;
            }
        }
    }
}
