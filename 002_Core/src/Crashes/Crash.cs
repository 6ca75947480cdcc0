/*
 * Plain data for one crash report, including platform, trace, description and user contact.
 */
namespace Core.Crashes
{
    public class Crash
    {
        public string PlatformInfo;
        public string StackTrace;
        public string Description;
        public string UserId;
        public string Contact;
    }
}
