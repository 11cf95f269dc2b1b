// Stand-in for the maker's Communication library: the delivery methods of the birthing simulator (the values named
// by its callers: portableWall, portable, wall, tablet).
namespace Communication
{
    public enum DeliveryMethodEnum
    {
        PortableWall,
        Portable,
        Wall,
        Tablet
    }
}
