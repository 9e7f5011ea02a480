/*
 * Static block that also implements IDropper and otherwise behaves as a plain StaticObject.
 */
using System;

namespace BlockBuster
{
    public class GiftBlock : StaticObject, IDropper
    {
        public GiftBlock(MatrixCoords position) : base(position)
        {
        }

        public GameObject DropObject()
        {
            throw new NotImplementedException();
        }
    }
}
