/*
 * A one-cell moving object drawn as 'o' that moves and bounces by the MovingObject rules.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public class Ball : MovingObject
    {
        /// <summary>
        /// Sharing the StaticObject bit and every bit of the racket mask lets a ball meet blocks
        /// and the racket.
        /// </summary>
        public static readonly ulong BALL_COLLISION_MASK = StaticObject.STATIC_OBJECT_COLLISION_MASK | Racket.RACKET_COLLISION_MASK;
        public const char BALL_VISUAL_CHARACTER = 'o';

        public Ball(MatrixCoords position, MatrixCoords moveStep) : base(position, moveStep)
        {
        }

        public override ulong GetCollisionMask()
        {
            return Ball.BALL_COLLISION_MASK;
        }

        public override List<Visual> GetVisuals()
        {
            return new List<Visual>()
            {
                new Visual(new MatrixCoords(Position.Row, Position.Col), BALL_VISUAL_CHARACTER),
            };
        }
    }
}
