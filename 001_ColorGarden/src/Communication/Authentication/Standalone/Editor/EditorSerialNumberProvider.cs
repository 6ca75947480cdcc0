/*
 * Like AndroidSerialNumberProvider, this always returns an empty string for the registration
 * serialNumber field.
 */
using ColorGarden.Communication.Authentication.Android;

namespace ColorGarden.Communication.Authentication.Standalone.Editor
{
    public class EditorSerialNumberProvider : IAndroidSerialNumberProvider
    {
        public string GetSerialNumber()
        {
            return string.Empty;
        }
    }
}
