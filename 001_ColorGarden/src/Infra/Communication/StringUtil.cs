/*
 * Forwards to string.IsNullOrEmpty, so null and zero-length strings both count as empty.
 */
namespace Infra.Communication
{
    public static class StringUtil
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
