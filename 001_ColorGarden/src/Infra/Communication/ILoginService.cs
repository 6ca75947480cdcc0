/*
 * Runs authentication asynchronously and yields a bool result.
 */
using System.Threading.Tasks;

namespace Infra.Communication
{
    public interface ILoginService
    {
        Task<bool> Authenticate();
    }
}
