/*
 * Supplies the device identifier for Android registration: it reads Unity's
 * SystemInfo.deviceUniqueIdentifier once at construction and returns that cached value on every
 * call.
 */
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidDeviceIdProvider : IAndroidDeviceIdProvider
    {
        private readonly string _deviceId;

        public AndroidDeviceIdProvider()
        {
            _deviceId = SystemInfo.deviceUniqueIdentifier;
        }

        public string GetAndroidId()
        {
            return _deviceId;
        }
    }

    public interface IAndroidDeviceIdProvider
    {
        string GetAndroidId();
    }
}
