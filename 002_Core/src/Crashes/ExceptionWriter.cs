/*
 * Renders an exception as text: a type-and-message line, its stack trace, then its inner
 * exceptions as "Caused by" entries, or for an AggregateException each aggregated entry with its
 * own inner chain. Subclasses can change the placeholders, the depth cap and the message and stack
 * trace hooks, which only receive non-empty text. ExceptionWriterExtensions.Format captures the
 * same output as a string.
 */
using System;
using System.IO;
using System.Text;

namespace Core.Crashes
{
    public class ExceptionWriter
    {
        /// <summary>
        /// The maximum depth of the inner exception recursion.
        /// </summary>
        protected virtual int InnerExceptionMaxDepth => 5;

        protected virtual string NoMessage => "No reason";

        protected virtual string NoStackTrace => "  at unknown location";


        public void Write(Exception e, TextWriter w)
        {
            // Basic info
            w.WriteLine("{0}: {1}", e.GetType(), FormatMessageInternal(e.Message));
            w.WriteLine(FormatStackTraceInternal(e.StackTrace));

            // Aggregated Exceptions
            if (e is AggregateException agg)
            {
                // The aggregate's own InnerException chain is not walked; each entry in
                // InnerExceptions gets a blank line, its index, its trace and then its inner
                // chain.
                for (int i = 0; i < agg.InnerExceptions.Count; i++)
                {
                    Exception inner = agg.InnerExceptions[i];

                    w.WriteLine();
                    w.WriteLine("Aggregated Exception [{0}]: {1}: {2}", i, inner.GetType(), FormatMessageInternal(inner.Message));
                    w.WriteLine(FormatStackTraceInternal(inner.StackTrace));

                    WriteInnerExceptions(inner, w);
                }
            }
            else
            {
                WriteInnerExceptions(e, w);
            }
        }

        protected virtual string FormatStackTrace(string stackTrace)
        {
            return stackTrace;
        }

        protected virtual string FormatMessage(string message)
        {
            return message;
        }

        private void WriteInnerExceptions(Exception e, TextWriter w)
        {
            // Inner Exceptions
            int depth = 0;
            // Counting starts at e.InnerException, so with the default cap of 5 a chain of seven
            // inner exceptions prints only the first five.
            for (Exception current = e.InnerException; current != null && depth < InnerExceptionMaxDepth; depth++, current = current.InnerException)
            {
                w.WriteLine("Caused by: {0}: {1}", current.GetType(), FormatMessageInternal(current.Message));
                w.WriteLine(FormatStackTraceInternal(current.StackTrace));
            }
        }

        /// <summary>
        /// Null or empty messages become NoMessage without calling the FormatMessage hook.
        /// </summary>
        private string FormatMessageInternal(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                return FormatMessage(message);
            }

            return NoMessage;
        }

        private string FormatStackTraceInternal(string stackTrace)
        {
            if (!string.IsNullOrEmpty(stackTrace))
            {
                return FormatStackTrace(stackTrace);
            }

            return NoStackTrace;
        }
    }

    public static class ExceptionWriterExtensions
    {
        public static string Format(this ExceptionWriter writer, Exception e)
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                writer.Write(e, sw);
            }

            return sb.ToString();
        }
    }
}
