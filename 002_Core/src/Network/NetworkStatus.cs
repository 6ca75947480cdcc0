/*
 * Network availability states; Unknown is first, so it is the default value.
 */
namespace Core.Network
{
    public enum NetworkStatus
    {
        Unknown,
        Offline,
        Online
    }
}
