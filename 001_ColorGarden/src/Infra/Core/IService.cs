/*
 * Service with async initialization that receives a stop token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Infra.Core
{
    public interface IService
    {
        Task Initialize(CancellationToken stopToken);
    }
}
