/*
 * Contract for getting the iOS vendor identifier used in registration.
 */
namespace ColorGarden.Communication.Authentication.Ios
{
    public interface IVendorIdProvider
    {
        string GetVendorIdentifier();
    }
}
