/*
 * Runs the game host inside the test process and drives it like a console user. The constructor
 * loads the host into a collectible load context from the host's folder and sets two static seams
 * in that context's assemblies. It then redirects the process console and starts Main on its own
 * thread. Send queues command lines that the host reads through LineReader. Each line the host
 * writes goes through LineWriter into a full transcript and into a channel that WaitFor, Show and
 * ShowWhen consume in order. Dispose ends the input, waits for the host and puts the console back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using GameHostTests;
using Xunit;

namespace StoreTests
{
    /// <summary>
    /// Tests in this collection never run in parallel with other tests. This matters because
    /// InProcessGame swaps the process-wide Console streams.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class InProcess
    {
        public const string Name = "in-process game";
    }

    // The built host run in this test's process, in a load context of its own (the game keeps static state),
    // so that test code can set the billing and rewarded-video seams; typed commands go to its input, its console is read line by line.
    public sealed class InProcessGame : IDisposable
    {
        /// <summary>
        /// Commands from Send, taken one per ReadLine by the host; CompleteAdding in Dispose makes
        /// ReadLine return null.
        /// </summary>
        private readonly BlockingCollection<string> _input = new BlockingCollection<string>();
        /// <summary>
        /// Every output line, consumed by WaitFor: a line read there is gone, so later waits see
        /// only the lines after it.
        /// </summary>
        private readonly Channel<string> _lines = Channel.CreateUnbounded<string>();
        /// <summary>
        /// Whole transcript for Output and for timeout messages; it is never consumed.
        /// </summary>
        private readonly StringBuilder _output = new StringBuilder();
        /// <summary>
        /// The console streams as they were before the constructor swaps them, restored by Dispose.
        /// </summary>
        private readonly TextReader _in = Console.In;
        private readonly TextWriter _out = Console.Out;
        private readonly TextWriter _error = Console.Error;
        private readonly Context _context;
        private readonly Thread _thread;
        /// <summary>
        /// Counter that makes each Show fence line unique.
        /// </summary>
        private int _marks;

        private InProcessGame(string serverUrl, string prefsFile, bool paid, bool videosSkipped)
        {
            var host = GameHost.HostDll();
            _context = new Context(Path.GetDirectoryName(host));
            var billing = _context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Purchasing.CodelessIAPStoreListener");
            // The field is set on the type loaded in this context, so it is the static the host
            // sees, and it is set before the thread starts.
            billing.GetField("Paid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, paid);
            var videos = _context.LoadFromAssemblyName(new AssemblyName("Sdk")).GetType("IronSourceEvents");
            videos.GetField("Skipped", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, videosSkipped);
            var main = _context.LoadFromAssemblyPath(host).GetType("Host.Program").GetMethod("Main");
            // Standard output and standard error share this writer, so both land in one ordered
            // stream.
            var output = new LineWriter(line =>
            {
                _output.AppendLine(line);
                _lines.Writer.TryWrite(line);
            });
            Console.SetIn(new LineReader(_input));
            Console.SetOut(output);
            Console.SetError(output);
            // Main gets the same --server and --prefs arguments a command line would pass.
            _thread = new Thread(() => main.Invoke(null, new object[] { new[] { "--server", serverUrl, "--prefs", prefsFile } }));
            _thread.Start();
        }

        public string Output => _output.ToString();

        public static InProcessGame Start(string serverUrl, string prefsFile, bool paid, bool videosSkipped = false)
        {
            return new InProcessGame(serverUrl, prefsFile, paid, videosSkipped);
        }

        /// <summary>
        /// Each command is one input line, read by the host in the order given.
        /// </summary>
        public void Send(params string[] commands)
        {
            foreach (var command in commands)
            {
                _input.Add(command);
            }
        }

        /// <summary>
        /// Returns the first unread line containing text and drops the lines before it; WaitFor("")
        /// returns the next line, whatever it is. After 60 seconds without a match it throws
        /// TimeoutException with the whole output.
        /// </summary>
        public async Task<string> WaitFor(string text)
        {
            using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            try
            {
                while (true)
                {
                    var line = await _lines.Reader.ReadAsync(cancel.Token);
                    if (line.Contains(text))
                    {
                        return line;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException($"No line with '{text}' came. Output:\n{_output}");
            }
        }

        // The lines `show filter` prints.
        public async Task<List<string>> Show(string filter)
        {
            // The fence is itself a show command, for example "show #1" on the first call; its
            // echo "> show #1" marks where the requested listing ended.
            var mark = "show #" + ++_marks;
            Send("show " + filter, mark);
            // Skips stale lines up to the echo of this show; with an empty filter the echo is ">
            // show" after Trim.
            await WaitFor(("> show " + filter).Trim());
            var lines = new List<string>();
            // Collects every line until the fence's echo, which is compared whole.
            for (string line; (line = await WaitFor("")) != "> " + mark;)
            {
                lines.Add(line);
            }
            return lines;
        }

        // Shows again, a quarter second apart, until a shown line contains the text.
        public async Task<List<string>> ShowWhen(string filter, string text)
        {
            // The deadline is checked before each Show, so at least one listing is taken. After a
            // miss, the for step sends "wait 0.25".
            for (var end = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < end; Send("wait 0.25"))
            {
                var lines = await Show(filter);
                if (lines.Exists(l => l.Contains(text)))
                {
                    return lines;
                }
            }
            throw new TimeoutException($"'show {filter}' never showed '{text}'. Output:\n{_output}");
        }

        public void Dispose()
        {
            // Ends the host's input so its ReadLine returns null.
            _input.CompleteAdding();
            // Waits at most 30 seconds; the console is restored and the context unloaded even if
            // the host thread is still running.
            _thread.Join(TimeSpan.FromSeconds(30));
            Console.SetIn(_in);
            Console.SetOut(_out);
            Console.SetError(_error);
            _context.Unload();
        }

        private sealed class Context : AssemblyLoadContext
        {
            private readonly string _folder;

            /// <summary>
            /// Collectible, so Unload in Dispose can release it.
            /// </summary>
            public Context(string folder) : base(isCollectible: true)
            {
                _folder = folder;
            }

            /// <summary>
            /// Resolves each dependency to a dll of the same name in the host folder. Returning
            /// null leaves the name to the default context, as happens for framework assemblies.
            /// </summary>
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(_folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        private sealed class LineReader : TextReader
        {
            private readonly BlockingCollection<string> _lines;

            public LineReader(BlockingCollection<string> lines)
            {
                _lines = lines;
            }

            public override string ReadLine()
            {
                // Blocks until a command comes; returns null once adding is completed and the
                // queue is empty.
                return _lines.TryTake(out var line, Timeout.Infinite) ? line : null;
            }
        }

        private sealed class LineWriter : TextWriter
        {
            private readonly StringBuilder _line = new StringBuilder();
            private readonly Action<string> _receive;

            public LineWriter(Action<string> receive)
            {
                _receive = receive;
            }

            public override Encoding Encoding => Encoding.UTF8;

            /// <summary>
            /// The only Write override; TextWriter's other Write methods reach it one character at
            /// a time. A '\n' ends a line and a trailing '\r' is dropped, so "a\r\n" delivers "a".
            /// Text after the last newline is held until another newline comes.
            /// </summary>
            public override void Write(char value)
            {
                if (value != '\n')
                {
                    _line.Append(value);
                    return;
                }
                _receive(_line.ToString().TrimEnd('\r'));
                _line.Clear();
            }
        }
    }
}
