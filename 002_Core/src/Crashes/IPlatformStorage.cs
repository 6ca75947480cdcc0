/*
 * Name-based file storage that CrashCollector uses to write, list, read and delete crash files;
 * GetFileNames takes a wildcard pattern.
 */
using System.IO;

namespace Core.Crashes
{
    public interface IPlatformStorage
    {
        bool Exists(string fileName);
        Stream OpenRead(string fileName);
        Stream OpenWrite(string fileName);
        string[] GetFileNames(string fileNamePattern = null);
        bool Delete(string fileName);
    }
}
