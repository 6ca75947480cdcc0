/*
 * Mutable integer x, y and z triple that TileState stores for blocks and decorations.
 */
namespace ColorGarden
{
    public class Coords3D
    {
        public int x, y, z;
    }
}
