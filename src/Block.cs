/*
 * Plain block that keeps StaticObject's mask, 'B' visual and destroy-on-collision response.
 */
namespace BlockBuster
{
    public class Block : StaticObject
    {
        public Block()
        {
        }

        public Block(MatrixCoords position) : base(position)
        {
        }
    }
}
