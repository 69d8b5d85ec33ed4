/*
 * Holds a rectangle in shorts, a Mapping rotation and a separate virtual width and height.
 */
namespace model3d
{
    internal struct Layout
    {
        public short X;
        public short Y;
        public short Width;
        public short Height;
        public Mapping Mapping;
        public short VirtualWidth;
        public short VirtualHeight;     
    }
}
