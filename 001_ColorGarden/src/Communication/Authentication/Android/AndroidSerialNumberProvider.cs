/*
 * Supplies the serialNumber field of Android registration requests; this implementation reads
 * nothing from the device and returns an empty string.
 */
using XLog;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidSerialNumberProvider : IAndroidSerialNumberProvider
    {
        private readonly Logger Logger = LogManager.Default.GetLogger(nameof(AndroidSerialNumberProvider));

        public string GetSerialNumber()
        {
            return string.Empty;
        }
    }

    public interface IAndroidSerialNumberProvider
    {
        string GetSerialNumber();
    }
}
