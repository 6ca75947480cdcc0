/*
 * Inherits AndroidDeviceIdProvider unchanged, so it also reads SystemInfo.deviceUniqueIdentifier.
 */
using ColorGarden.Communication.Authentication.Android;

namespace ColorGarden.Communication.Authentication.Standalone.Editor
{
    public class EditorDeviceIdProvider : AndroidDeviceIdProvider
    {
    }
}
