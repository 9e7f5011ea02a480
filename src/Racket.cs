/*
 * Horizontal paddle spanning Radius cells on each side of its Position, on one row. It starts
 * still and moves one cell at a time through MoveLeft, MoveRight or a step consumed by Move. Its
 * step is zeroed after each move and each collision.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public class Racket : MovingObject
    {
        /// <summary>
        /// Its own new bit plus the gift bit, so it can meet objects whose masks carry either one.
        /// </summary>
        public static readonly ulong RACKET_COLLISION_MASK = CollisionDetection.GetUniqueCollisionMask() | Gift.GIFT_COLLISION_MASK;
        public const char RACKET_VISUAL_CHARACTER = '=';

        private int radius;

        public int Radius
        {
            get => radius;
            private set => radius = value;
        }

        public Racket(MatrixCoords position, int radius) : base(position, new MatrixCoords(0, 0))
        {
            this.Radius = radius;
        }

        public override List<Visual> GetVisuals()
        {
            List<Visual> visuals = new List<Visual>();

            // Radius 2 at column 10 covers columns 8 to 12, five cells; a negative radius gives
            // none.
            for (int col = this.Position.Col - this.Radius; col <= this.Position.Col + this.Radius; col++)
            {
                visuals.Add(new Visual(new MatrixCoords(this.Position.Row, col), RACKET_VISUAL_CHARACTER));
            }

            return visuals;
        }

        public override ulong GetCollisionMask()
        {
            return Racket.RACKET_COLLISION_MASK;
        }

        public override List<MatrixCoords> GetCollisionPositions()
        {
            List<MatrixCoords> collisionPositions = new List<MatrixCoords>();

            for (int col = this.Position.Col - this.Radius; col <= this.Position.Col + this.Radius; col++)
            {
                collisionPositions.Add(new MatrixCoords(this.Position.Row, col));
            }

            return collisionPositions;
        }

        /// <summary>
        /// Goes through ChangePosition, so LastPosition is recorded without touching MoveStep.
        /// </summary>
        public void MoveLeft()
        {
            this.ChangePosition(new MatrixCoords(Position.Row, Position.Col - 1));
        }

        public void MoveRight()
        {
            this.ChangePosition(new MatrixCoords(Position.Row, Position.Col + 1));
        }

        public override void Move()
        {
            base.Move();
            // The racket stops after each move
            this.MoveStep = new MatrixCoords(0, 0);
        }

        public override void HandleCollisionResponse(GameObject collidedWith, ICollection<MatrixCoords> collisionCoords)
        {
            // The base bounce may leave a nonzero step, so it is zeroed afterward.
            base.HandleCollisionResponse(collidedWith, collisionCoords);

            this.MoveStep = new MatrixCoords(0, 0);
        }
    }
}
