using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Utils
{
    /// <summary>
    /// Log lines go to the trace output; while SetLogString is true they are also collected in
    /// logString for the recorder's log box.
    /// </summary>
    public class Logger
    {
        public static bool SetLogString = false;
        public static string logString = "";

        public static void Log(string line)
        {
            Trace.WriteLine(line);
            if (SetLogString)
                logString += line + "\r\n";
        }

        public static void ExceptionReport(string message)
        {
            Log(message);
            MessageBox.Show(message, "Error");
        }

        public static void ExceptionReport(string message, Exception e)
        {
            ExceptionReport(message + "\n" + e);
        }

        public static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionReport("Unhandled exception:\n" + e.ExceptionObject);
        }

        public static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionReport("Unhandled thread exception", e.Exception);
        }
    }
}
