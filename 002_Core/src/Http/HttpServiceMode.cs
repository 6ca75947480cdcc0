/*
 * Global switch for sequential requests, off by default; as a mutable static field, any code can
 * change it.
 */
namespace Core.Http
{
    public static class HttpServiceMode
    {
        public static bool SequencialRequests = false;
    }
}
