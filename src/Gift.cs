/*
 * Moving gift object that takes its own collision bit at type initialization, and Racket folds
 * that bit into its mask.
 */
namespace BlockBuster
{
    public class Gift : MovingObject
    {
        public static readonly ulong GIFT_COLLISION_MASK = CollisionDetection.GetUniqueCollisionMask();

        public Gift(MatrixCoords position, MatrixCoords moveStep) : base(position, moveStep)
        {
        }
    }
}
