/*
 * Declares an empty static class with no members.
 */
namespace Infra.Utils
{
    public static class InfraLogger
    {
    }
}
