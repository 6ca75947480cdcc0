/*
 * Declares a parameterless asynchronous registration call yielding a RegistrationResponse.
 */
using System.Threading.Tasks;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IStandaloneRegistrationServiceApi
    {
        Task<RegistrationResponse> Register();
    }
}
