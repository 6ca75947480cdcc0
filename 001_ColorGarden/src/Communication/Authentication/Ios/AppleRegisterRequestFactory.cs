/*
 * Assembles the body of an iOS registration request: a new random GUID on each call, the vendor
 * identifier and the advertising id, tagged with the client type "ios".
 */
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;
using System;

namespace ColorGarden.Communication.Authentication.Ios
{
    public class AppleRegisterRequestFactory
    {
        private readonly IAdvertisingIdProviderService _advertisingIdProviderService;
        private readonly IVendorIdProvider _vendorIdProvider;

        public AppleRegisterRequestFactory(IAdvertisingIdProviderService advertisingIdProviderService,
            IVendorIdProvider vendorIdProvider)
        {
            _advertisingIdProviderService = advertisingIdProviderService;
            _vendorIdProvider = vendorIdProvider;
        }

        public AppleUserRegistrationRequest Create()
        {
            return new AppleUserRegistrationRequest
            {
                guid = Guid.NewGuid().ToString(),
                idForVendor = _vendorIdProvider.GetVendorIdentifier(),
                idForAdvertiser = _advertisingIdProviderService.GetAdvertisingId(),
                clientTypeName = "ios"
            };
        }
    }
}
