/*
 * Keeps the player-prefs key it was constructed with in a readonly field.
 */
namespace Assets.Core.JellyTools.External_Utils.PlayerPrefs
{
    public class BooleanPlayerPrefField
    {
        private readonly string _key;

        public BooleanPlayerPrefField(string key)
        {
            _key = key;
        }
    }
}
