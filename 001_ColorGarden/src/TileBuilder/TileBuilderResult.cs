/*
 * Empty result that the tile builder passes to Complete when its session ends.
 */
namespace ColorGarden.TileBuilder
{
    public class TileBuilderResult
    {
    }
}
