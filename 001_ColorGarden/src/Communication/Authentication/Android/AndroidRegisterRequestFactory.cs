/*
 * Assembles the body of an Android registration request from the device id, serial number and
 * advertising id providers, plus a new random GUID on each Create call.
 */
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;
using System;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidRegisterRequestFactory
    {
        private readonly IAndroidDeviceIdProvider _androidDeviceIdProvider;
        private readonly IAndroidSerialNumberProvider _androidSerialNumberProvider;
        private IAdvertisingIdProviderService _advertisingIdProviderService;

        public AndroidRegisterRequestFactory(IAdvertisingIdProviderService advertisingIdProviderService,
            IAndroidDeviceIdProvider androidDeviceIdProvider,
            IAndroidSerialNumberProvider androidSerialNumberProvider)
        {
            _advertisingIdProviderService = advertisingIdProviderService;
            _androidDeviceIdProvider = androidDeviceIdProvider;
            _androidSerialNumberProvider = androidSerialNumberProvider;
        }

        public AndroidRegistrationRequest Create()
        {
            // The advertising id is whatever AdvertisingIdProviderService currently holds: null
            // before its Initialize has run, or an empty string if the fetch failed.
            return new AndroidRegistrationRequest
            {
                guid = Guid.NewGuid().ToString(),
                androidId = _androidDeviceIdProvider.GetAndroidId(),
                serialNumber = _androidSerialNumberProvider.GetSerialNumber(),
                clientTypeName = "android-google",
                idForAdvertiser = _advertisingIdProviderService.GetAdvertisingId()
            };
        }
    }
}
