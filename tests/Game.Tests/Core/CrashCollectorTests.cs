/*
 * Tests for the crash collector, each against a fresh temporary folder. The tests cover crashes
 * collected directly and through an ExceptionReporter, and listing, reading, deleting and sending
 * stored crashes. They also check that storage failures go to InternalExceptionOccured instead of
 * being thrown. xUnit makes a new class instance for each test, so each test gets its own folder,
 * and Dispose deletes that folder recursively afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Core.Crashes;
using Xunit;
using Core.Example;

namespace CoreTests
{
    public class CrashCollectorTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("core-tests-crashes").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Builds an AppException that was really thrown and that wraps a thrown IOException, so
        /// both exceptions carry stack traces. The tests look for the outer message on the first
        /// line and a Caused by line for the inner one.
        /// </summary>
        private static Exception Thrown()
        {
            try
            {
                try
                {
                    throw new IOException("disk full");
                }
                catch (IOException e)
                {
                    throw new AppException("save failed", e);
                }
            }
            catch (AppException e)
            {
                return e;
            }
        }

        [Fact]
        public async Task CollectsListsReadsDeletesAndSendsCrashes()
        {
            var sender = new ListCrashSender();
            var collector = CrashCollector.Init(new FolderStorage(_folder), new PlatformInfo(), sender).SetContactInfo("user-1", "ann@example.org");
            collector.Collect(Thrown());
            var reporter = new ExceptionReporter();
            collector.SubscribeOnReporter(reporter);
            // The same reporter is subscribed twice, yet the test expects only two ids: one from
            // Collect and one from the single report.
            collector.SubscribeOnReporter(reporter);
            reporter.ReportException(new InvalidOperationException("reported"));
            var ids = collector.GetCrashIds();
            Assert.Equal(2, ids.Length);
            // The test expects four files per stored crash in this setup, where the description
            // test below expects three for one crash.
            Assert.Equal(8, Directory.GetFiles(_folder).Length);
            var crashes = ids.Select(collector.GetCrash).ToArray();
            // The test relies on no order of ids, so the first trace lines are sorted before they
            // are compared.
            Assert.Equal(new[] { "Core.AppException: save failed", "System.InvalidOperationException: reported" }, crashes.Select(c => c.StackTrace.Split('\n')[0].Trim()).OrderBy(t => t));
            // Either crash will do, since both get the same platform text and contact info. No
            // description loader was set, so Description stays null.
            var crash = crashes[0];
            Assert.Equal("test platform", crash.PlatformInfo);
            Assert.Equal("user-1", crash.UserId);
            Assert.Equal("ann@example.org", crash.Contact);
            Assert.Null(crash.Description);
            collector.DeleteCrash(ids[0]);
            Assert.Equal(new[] { ids[1] }, collector.GetCrashIds());
            // Send is expected to deliver only the one crash left and remove it from storage,
            // leaving the folder empty.
            Assert.Equal(1, await collector.Sender.Send());
            Assert.Empty(collector.GetCrashIds());
            Assert.Empty(Directory.GetFiles(_folder));
            Assert.Equal(crashes[1].StackTrace, sender.Sent.Single().StackTrace);
        }

        [Fact]
        public void WritesTheTraceWithItsCauseAndTheDescription()
        {
            // The loader gives every crash the same description, which is stored and read back
            // with it; no contact info is set, so UserId is null.
            var collector = new LocalCollector(new FolderStorage(_folder)).SetDescriptionLoader(e => "while saving");
            collector.Collect(Thrown());
            var crash = collector.GetCrash(collector.GetCrashIds().Single());
            Assert.StartsWith("Core.AppException: save failed", crash.StackTrace);
            Assert.Contains("Caused by: System.IO.IOException: disk full", crash.StackTrace);
            Assert.Equal("while saving", crash.Description);
            Assert.Null(crash.UserId);
            Assert.Equal(3, Directory.GetFiles(_folder).Length);
        }

        [Fact]
        public void StorageFailuresAreReportedNotThrown()
        {
            var storage = new FolderStorage(_folder);
            var collector = new LocalCollector(storage);
            var internalErrors = new List<Exception>();
            collector.InternalExceptionOccured += internalErrors.Add;
            collector.Collect(Thrown());
            var id = collector.GetCrashIds().Single();
            // With reads failing, GetCrash gives null instead of throwing, and the unreadable
            // crash is expected to be gone from the folder.
            storage.FailReads = true;
            Assert.Null(collector.GetCrash(id));
            Assert.Empty(Directory.GetFiles(_folder));
            storage.FailWrites = true;
            collector.Collect(Thrown());
            // One internal error comes from the failed read and one from the failed write, and
            // both are the storage's IOExceptions.
            Assert.Equal(2, internalErrors.Count);
            Assert.All(internalErrors, e => Assert.IsType<IOException>(e));
        }

        /// <summary>
        /// Reaches CrashCollector's constructor directly, without Init, a sender or contact info.
        /// </summary>
        private class LocalCollector : CrashCollector
        {
            public LocalCollector(IPlatformStorage storage) : base(storage, new PlatformInfo())
            {
            }
        }

        private class PlatformInfo : IPlatformInfoWriter
        {
            public void Write(TextWriter w) => w.Write("test platform");
        }
    }
}
