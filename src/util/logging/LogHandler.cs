/*
 * Formats a log line with thread, level and message, optionally followed by an exception and its
 * innermost cause, and writes it through Debug.WriteLine under a category name. All four public
 * overloads funnel into one locked method, so lines from different threads are built and written
 * one at a time.
 */
using System;
using System.Diagnostics;

namespace com.daltenor.util.logging
{

    public class LogHandler
    {

        /// <summary>
        /// Read once when the type initializes; used as the category whenever no logger name is
        /// given.
        /// </summary>
        private static System.String appName = System.AppDomain.CurrentDomain.FriendlyName;

        public static void log(LogLevel logLevel, String message)
        {
            doLogging(null, logLevel, message, null);
        }

        public static void log(LogLevel logLevel, String message, Exception e)
        {
            doLogging(null, logLevel, message, e);
        }

        public static void log(String loggerName, LogLevel logLevel, String message)
        {
            doLogging(loggerName, logLevel, message, null);
        }

        public static void log(String loggerName, LogLevel logLevel, String message, Exception e)
        {
            doLogging(loggerName, logLevel, message, e);
        }

        private static void doLogging(String loggerName, LogLevel logLevel, String message, Exception e)
        {
            lock (typeof(LogHandler)){
                //get the name of the current thread
                String threadName;

                String name = loggerName;

                // Unnamed threads get a name such as "Thread-7" built from the managed thread id.
                threadName = System.Threading.Thread.CurrentThread.Name;

                // get thread-id if no thread name is avaiable
                if (threadName == null) {
                    threadName = "Thread-" + System.Threading.Thread.CurrentThread.ManagedThreadId;
                }

                // use the default logger if no name was given
                if (loggerName == null)
                {
                    name = appName;
                }

                // log-output to the debug listeners
                System.Text.StringBuilder b = new System.Text.StringBuilder();

                // Produces [thread][level]>message<, e.g. [Thread-7][...]>started< with the
                // level's ToString in the middle.
                b.AppendFormat(System.Globalization.DateTimeFormatInfo.CurrentInfo, "[{0}][{1}]>{2}<", threadName, logLevel.ToString(), message);

                if (e != null) {
                    Type cls = e.GetType();
                    b.AppendFormat(System.Globalization.DateTimeFormatInfo.CurrentInfo,
                        "\n{0}.{1}: {2}\n{3}",
                        cls.Namespace,
                        cls.Name,
                        e.Message,
                        e.StackTrace);
                    // GetBaseException returns the innermost exception; only it is printed as the
                    // cause, skipping any in between, and nothing is added when e has no inner
                    // exception.
                    Exception cause = e.GetBaseException();
                    if ((cause != null) && (cause != e)) {
                        Type rc = cause.GetType();
                        b.AppendFormat(System.Globalization.DateTimeFormatInfo.CurrentInfo,
                            "\nCaused by:\n{0}.{1}: {2}\n{3}",
                            rc.Namespace,
                            rc.Name,
                            cause.Message,
                            cause.StackTrace);
                    }
                }

                // Debug.WriteLine only runs in builds that define DEBUG, sending the text to the
                // trace listeners with name as category.
                Debug.WriteLine(b.ToString(), name);
            }
        }
    }
}
