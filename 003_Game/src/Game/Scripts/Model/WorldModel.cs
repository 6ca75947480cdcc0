/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace Game.Scripts.Model
{
    public class WorldModel
    {
        public WorldModel()
        {
            
        }
    }
}
