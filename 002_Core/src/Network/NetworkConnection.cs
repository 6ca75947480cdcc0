/*
 * Three connection states: none, metered (usage-charged) or non-metered.
 */
namespace Core.Network
{
    public enum NetworkConnection
    {
        None,
        Metered,
        NonMetered
    }
}
