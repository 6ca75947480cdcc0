/*
 * Implements the crash library's storage, sender and platform-info interfaces for examples.
 * Crashes live as files in one folder, the sender moves each stored crash into an in-memory list
 * and deletes it, and the writer describes the OS and the runtime. Configure must run before Send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.Crashes;

namespace Core.Example
{
    // Crash files in one folder; a crash id is a file name without its extension.
    public class FolderStorage : IPlatformStorage
    {
        private readonly string _folder;

        public FolderStorage(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// When set, every OpenRead or OpenWrite throws IOException instead of touching the disk.
        /// </summary>
        public bool FailReads;
        public bool FailWrites;

        public bool Exists(string fileName) => File.Exists(Path.Combine(_folder, fileName));
        public Stream OpenRead(string fileName) => FailReads ? throw new IOException("read failed") : File.OpenRead(Path.Combine(_folder, fileName));
        public Stream OpenWrite(string fileName) => FailWrites ? throw new IOException("write failed") : File.Create(Path.Combine(_folder, fileName));
        /// <summary>
        /// Full paths are reduced to bare names without extensions, so "a1.txt" is listed as "a1".
        /// A null pattern matches every file.
        /// </summary>
        public string[] GetFileNames(string fileNamePattern = null) => Directory.GetFiles(_folder, fileNamePattern ?? "*").Select(Path.GetFileNameWithoutExtension).ToArray();

        public bool Delete(string fileName)
        {
            if (!Exists(fileName))
                return false;
            File.Delete(Path.Combine(_folder, fileName));
            return true;
        }
    }

    // "Sends" by keeping each crash in a list, then deletes it from storage.
    public class ListCrashSender : ICrashSender
    {
        private CrashCollector _collector;

        public List<Crash> Sent { get; } = new List<Crash>();

        /// <summary>
        /// Each event starts with an empty handler, so Send can raise it without a null check.
        /// </summary>
        public event Action<string> CrashSending = id => { };
        public event Action<string> CrashSent = id => { };
        public event Action<string, Exception> CrashSendFailed = (id, e) => { };

        public ICrashSender Configure(CrashCollector crashCollector)
        {
            _collector = crashCollector;
            return this;
        }

        public Task<int> Send()
        {
            // The ids are read once before the loop, so the returned count is the number present
            // at the start. Send is not async, so an exception from GetCrash or DeleteCrash leaves
            // Send directly instead of faulting the task.
            var ids = _collector.GetCrashIds();
            foreach (var id in ids)
            {
                CrashSending(id);
                Sent.Add(_collector.GetCrash(id));
                _collector.DeleteCrash(id);
                CrashSent(id);
            }
            return Task.FromResult(ids.Length);
        }
    }

    public class PlatformInfoWriter : IPlatformInfoWriter
    {
        public void Write(TextWriter w) => w.Write($"{Environment.OSVersion}, .NET {Environment.Version}");
    }
}
