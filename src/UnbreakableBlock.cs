/*
 * Static block drawn as '#' that ignores every collision reported to it, so it stays on the board.
 */
using System.Collections.Generic;

namespace BlockBuster
{
    public class UnbreakableBlock : StaticObject
    {
        /// <summary>
        /// Gets the StaticObject bit through the Ball mask along with the racket bits, so it can
        /// meet balls, rackets and other static objects.
        /// </summary>
        public static readonly ulong UNBREAKABLE_BLOCK_COLLISION_MASK = Racket.RACKET_COLLISION_MASK | Ball.BALL_COLLISION_MASK;
        public const char UNBREAKABLE_BLOCK_VISUAL_CHARACTER = '#';

        public UnbreakableBlock(MatrixCoords position) : base(position)
        {
        }

        public override ulong GetCollisionMask()
        {
            return UnbreakableBlock.UNBREAKABLE_BLOCK_COLLISION_MASK;
        }

        public override List<Visual> GetVisuals()
        {
            return new List<Visual>
            {
                new Visual(new MatrixCoords(Position.Row, Position.Col), UNBREAKABLE_BLOCK_VISUAL_CHARACTER),
            };
        }

        public override void HandleCollisionResponse(GameObject collidedWith, ICollection<MatrixCoords> collisionCoords)
        {
            // Unbreakable blocks are never destroyed
        }
    }
}
