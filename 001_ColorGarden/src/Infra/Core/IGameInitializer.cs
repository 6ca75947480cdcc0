/*
 * Entry point for game start-up, invoked by GameInitializerStarter's Start.
 */
namespace Infra.Core
{
    public interface IGameInitializer
    {
        void Run();
    }
}
