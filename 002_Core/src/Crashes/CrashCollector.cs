/*
 * Persists caught exceptions as groups of files in a platform storage, one group per crash, and
 * later lists, reads back or deletes those groups for a sender. Init creates the single shared
 * instance, hands it to the sender's Configure and throws if called a second time. Collect writes
 * the stack trace first, then platform info, an optional description, the user id and the contact,
 * each guarded so that one failed part is raised through InternalExceptionOccured instead of
 * thrown. GetCrash rebuilds a Crash from the files sharing an id, and DeleteCrash removes all five
 * files.
 */
using System;
using System.IO;

namespace Core.Crashes
{
    public class CrashCollector
    {
        /// <summary>
        /// Only stack trace files match, so a crash is listed only if its stack trace file was
        /// written.
        /// </summary>
        private const string StackTraceFilePattern = "*.stacktrace";
        private const string PlatformInfoFileFormat = "{0}.platforminfo";
        private const string UserFileFormat = "{0}.user";
        private const string ContactFileFormat = "{0}.contact";
        protected const string StackTraceFileFormat = "{0}.stacktrace";
        protected const string DescriptionFileFormat = "{0}.description";

        private readonly IPlatformInfoWriter _platformInfoWriter;
        protected readonly IPlatformStorage Storage;

        private string _userId;
        private string _contact;


        /// <summary>
        /// The no-op default handler means raising never meets a null delegate; every error caught
        /// in this class is reported here instead of being thrown.
        /// </summary>
        public event Action<Exception> InternalExceptionOccured = a => { };

        /// <summary>
        /// Stays null until Init runs; Current exposes it.
        /// </summary>
        protected static CrashCollector _current;

        protected CrashCollector(IPlatformStorage storage, IPlatformInfoWriter platformInfoWriter)
        {
            Storage = storage;
            _platformInfoWriter = platformInfoWriter;
        }

        public static CrashCollector Current => _current;

        private ICrashSender _sender;
        public ICrashSender Sender => _sender;

        public void SetSender(ICrashSender sender)
        {
            _sender = sender;
        }

        public static CrashCollector Init(IPlatformStorage storage, IPlatformInfoWriter platformInfoWriter, ICrashSender sender)
        {
            if (_current != null)
            {
                throw new InvalidOperationException("CrashCollector already initialized.");
            }

            _current = new CrashCollector(storage, platformInfoWriter);

            // Configure sees the new instance before the sender is stored in Sender.
            sender.Configure(_current);
            _current._sender = sender;

            return _current;
        }

        protected ExceptionWriter ExceptionWriter = new ExceptionWriter();
        /// <summary>
        /// When null, Collect writes no description file at all.
        /// </summary>
        protected Func<Exception, string> DescriptionLoader;

        public CrashCollector SetExceptionWriter(ExceptionWriter exceptionWriter)
        {
            ExceptionWriter = exceptionWriter;

            return this;
        }

        public CrashCollector SetDescriptionLoader(Func<Exception, string> descriptionLoader)
        {
            DescriptionLoader = descriptionLoader;

            return this;
        }

        #region APIs

        /// <summary>
        /// The stored user id and contact are stamped onto every crash collected afterwards.
        /// </summary>
        public CrashCollector SetContactInfo(string userId, string contact)
        {
            _userId = userId;
            _contact = contact;

            return this;
        }

        public CrashCollector SetUserId(string userId)
        {
            _userId = userId;

            return this;
        }

        public void Collect(Exception e)
        {
            try
            {
                // A fresh GUID per call means the same exception collected twice yields two
                // separate groups, named like "{guid}.stacktrace" and "{guid}.user".
                var id = Guid.NewGuid();

                // Not wrapped in its own try: if the stack trace cannot be written, the outer
                // catch skips every remaining file of the group.
                using (Stream stream = Storage.OpenWrite(string.Format(StackTraceFileFormat, id)))
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    ExceptionWriter.Write(e, sw);
                }

                // A failed platform info write is reported but the remaining files are still
                // written.
                try
                {
                    using (Stream stream = Storage.OpenWrite(string.Format(PlatformInfoFileFormat, id)))
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        _platformInfoWriter.Write(sw);
                    }
                }
                catch (Exception ex)
                {
                    OnInternalExceptionOccured(ex);
                }

                if (DescriptionLoader != null)
                {
                    // If the loader throws, description stays null and WriteContentSafe writes
                    // nothing for it.
                    string description = null;

                    try
                    {
                        description = DescriptionLoader.Invoke(e);
                    }
                    catch (Exception ex)
                    {
                        OnInternalExceptionOccured(ex);
                    }

                    WriteContentSafe(string.Format(DescriptionFileFormat, id), description);
                }

                // Null or empty values produce no file, so GetCrash then returns null for that
                // property.
                WriteContentSafe(string.Format(UserFileFormat, id), _userId);
                WriteContentSafe(string.Format(ContactFileFormat, id), _contact);
            }
            catch (Exception ex)
            {
                OnInternalExceptionOccured(ex);
            }
        }


        public string[] GetCrashIds()
        {
            return Storage.GetFileNames(StackTraceFilePattern);
        }

        /// <summary>
        /// The deletes run in order inside one try, so if one throws, the later files are left and
        /// the error is reported; Delete's bool result is ignored.
        /// </summary>
        public void DeleteCrash(string crashId)
        {
            var stackTraceFileName = string.Format(StackTraceFileFormat, crashId);
            var descriptionFileName = string.Format(DescriptionFileFormat, crashId);
            var userFileName = string.Format(UserFileFormat, crashId);
            var contactFileName = string.Format(ContactFileFormat, crashId);
            var platformInfoFileName = string.Format(PlatformInfoFileFormat, crashId);

            try
            {
                Storage.Delete(stackTraceFileName);
                Storage.Delete(descriptionFileName);
                Storage.Delete(userFileName);
                Storage.Delete(contactFileName);
                Storage.Delete(platformInfoFileName);
            }
            catch (Exception e)
            {
                OnInternalExceptionOccured(e);
            }
        }

        /// <summary>
        /// Missing files give null properties rather than errors; a read failure of platform info
        /// or stack trace reports the error, deletes the whole crash and returns null.
        /// </summary>
        public Crash GetCrash(string crashId)
        {
            var platformInfoFileName = string.Format(PlatformInfoFileFormat, crashId);
            var stackTraceFileName = string.Format(StackTraceFileFormat, crashId);
            var descriptionFileName = string.Format(DescriptionFileFormat, crashId);
            var userFileName = string.Format(UserFileFormat, crashId);
            var contactFileName = string.Format(ContactFileFormat, crashId);

            try
            {
                return new Crash
                    {
                        PlatformInfo = ReadFileContent(platformInfoFileName),
                        StackTrace = ReadFileContent(stackTraceFileName),
                        Description = ReadFileContentSafe(descriptionFileName),
                        UserId = ReadFileContentSafe(userFileName),
                        Contact = ReadFileContentSafe(contactFileName)
                    };
            }
            catch (Exception e)
            {
                OnInternalExceptionOccured(e);

                DeleteCrash(crashId);

                return null;
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one Collect handler on the reporter however often
        /// this is called.
        /// </summary>
        public void SubscribeOnReporter(IExceptionReporter reporter)
        {
            reporter.ExceptionReporting -= Collect;
            reporter.ExceptionReporting += Collect;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Null or empty content is skipped, so no empty files are created.
        /// </summary>
        protected void WriteContentSafe(string fileName, string content)
        {
            try
            {
                if (!string.IsNullOrEmpty(content))
                {
                    using (Stream stream = Storage.OpenWrite(fileName))
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(content);
                    }
                }
            }
            catch (Exception e)
            {
                OnInternalExceptionOccured(e);
            }
        }

        /// <summary>
        /// Returns null for a missing file; read errors propagate to the caller.
        /// </summary>
        private string ReadFileContent(string fileName)
        {
            if (Storage.Exists(fileName))
            {
                using (Stream stream = Storage.OpenRead(fileName))
                using (StreamReader sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }

            return null;
        }

        /// <summary>
        /// Same as ReadFileContent, but a read error is reported and yields null.
        /// </summary>
        private string ReadFileContentSafe(string fileName)
        {
            try
            {
                return ReadFileContent(fileName);
            }
            catch (Exception e)
            {
                OnInternalExceptionOccured(e);

                return null;
            }
        }

        protected void OnInternalExceptionOccured(Exception e)
        {
            InternalExceptionOccured(e);
        }

        #endregion
    }
}
