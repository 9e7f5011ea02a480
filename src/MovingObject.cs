/*
 * Base for objects that advance by MoveStep on each Update and bounce when told of a collision.
 * Move shifts Position and saves the old cell in LastPosition. HandleCollisionResponse rewrites
 * MoveStep, so the new direction applies on the next Update.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public abstract class MovingObject : GameObject, IMovable
    {
        private MatrixCoords lastPosition;
        private MatrixCoords moveStep;

        public MovingObject()
        {

        }

        public MovingObject(MatrixCoords position, MatrixCoords moveStep)
        {
            this.Position = position;
            this.MoveStep = moveStep;
        }

        public MatrixCoords MoveStep
        {
            get => moveStep;
            set => moveStep = value;
        }

        /// <summary>
        /// Readable only after Move with a nonzero step or ChangePosition has stored a value; like
        /// Position, it copies in and out.
        /// </summary>
        public MatrixCoords LastPosition
        {
            get
            {
                return new MatrixCoords(this.lastPosition.Row, this.lastPosition.Col);
            }
            protected set
            {
                this.lastPosition = new MatrixCoords(value.Row, value.Col);
            }
        }

        public virtual void Move()
        {
            // A zero step leaves both Position and LastPosition untouched.
            if (!(this.MoveStep.Col == 0 && this.MoveStep.Row == 0))
            {
                this.LastPosition = this.Position;
                this.Position += this.MoveStep;
            }
        }

        /// <summary>
        /// Rows decrease upward, so a negative row step means moving up.
        /// </summary>
        public bool IsMovingUp()
        {
            return this.MoveStep.Row < 0;
        }

        public bool IsMovingDown()
        {
            return this.MoveStep.Row > 0;
        }

        public bool IsMovingLeft()
        {
            return this.MoveStep.Col < 0;
        }

        public bool IsMovingRight()
        {
            return this.MoveStep.Col > 0;
        }

        public void ChangePosition (MatrixCoords newPosition)
        {
            this.LastPosition = this.Position;
            this.Position = newPosition;
        }

        /// <summary>
        /// Copies the step and clamps each component to -1..1: (3,-2) becomes (1,-1).
        /// </summary>
        public void ChangeMoveStep (MatrixCoords newMoveStep)
        {
            this.MoveStep = new MatrixCoords(newMoveStep.Row, newMoveStep.Col);
            if (this.MoveStep.Row < -1)
            {
                this.MoveStep.Row = -1;
            }
            if (this.MoveStep.Row > 1)
            {
                this.MoveStep.Row = 1;
            }

            if (this.MoveStep.Col < -1)
            {
                this.MoveStep.Col = -1;
            }
            if (this.MoveStep.Col > 1)
            {
                this.MoveStep.Col = 1;
            }
        }

        /// <summary>
        /// Reflects the step off each collision cell in turn. delta is the cell's offset from
        /// Position, and the step loses twice that. Ball at (5,5) with step (-1,1) hit at (4,5):
        /// delta is (-1,0), and the step becomes (1,1). A further hit at (5,6) gives delta (0,1),
        /// and the step becomes (1,-1).
        /// </summary>
        public override void HandleCollisionResponse(GameObject collidedWith, ICollection<MatrixCoords> collisionCoords)
        {
            foreach (MatrixCoords collision in collisionCoords)
            {
                MatrixCoords delta = collision - this.Position;
                this.ChangeMoveStep(this.MoveStep - delta - delta);
            }

            // The object bounces off here; moving is left to Update
        }

        public override ICollection<GameObject> Update()
        {
            this.Move();
            return null;
        }
    }
}
