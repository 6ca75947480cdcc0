/*
 * Mutable integer x and y pair that TileState uses for tile coordinates.
 */
namespace ColorGarden
{
    public class Coords2D
    {
        public int x, y;
    }
}
