/*
 * String constants naming log groups.
 */
namespace Infra.Logging
{
    public class LogGroups
    {
        public const string Initialization = "Initialization";
        public const string Authentification = "Authentification";
    }
}
