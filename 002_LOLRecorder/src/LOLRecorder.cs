/*
 * Starts the recorder as a single instance: a named mutex detects an already running copy, whose
 * window is brought to the front instead. Otherwise it fixes the culture, hooks exception logging,
 * reads the config from the user's documents folder, creates the main form and starts packet
 * logging. A hand-written message loop then pumps messages, updates the form and moves pending log
 * text into the log box until the form closes, after which packet logging ends.
 */
using System;
using System.Threading;
using Utils;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace LOLRecorder
{
    public class LOLRecorder
    {
        public const int ERROR_ALREADY_EXISTS = 183;
        public const int SHOWDEFAULT = 10;

        [DllImport("user32.dll")]
        public static extern int WaitMessage();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateMutex(
            IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int cmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        static MainForm mainForm = null;
        static string configFilePath = "config.txt";

        [STAThread]
        public static void Main(string[] args)
        {
            // CreateMutex returns a handle even when the name already exists, so only the last
            // Win32 error tells a second copy apart; that is why SetLastError is set on the
            // import.
            IntPtr mutex = CreateMutex(IntPtr.Zero, false, "LOLREPLAY");
            if (mutex != IntPtr.Zero)
            {
                int error = Marshal.GetLastWin32Error();
                if (error == ERROR_ALREADY_EXISTS)
                {
                    // The running copy's window is found by its exact caption, so this string must
                    // match that window's title.
                    IntPtr hWnd = FindWindow(null, "LOLReplay - " + MainForm.versionNumber);
                    ShowWindow(hWnd, SHOWDEFAULT);
                    SetForegroundWindow(hWnd);
                    return;
                }
            }

            // Invariant culture keeps number and date formatting the same whatever the user's
            // locale is.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;

            // Add the event handlers for unhandled and UI thread exceptions.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Logger.UnhandledExceptionHandler);
            Application.ThreadException += new ThreadExceptionEventHandler(Logger.ThreadExceptionHandler);

            String appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            appDataPath = Path.Combine(appDataPath, "LOLReplay\\config.txt");
            Config.Read(appDataPath);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            mainForm = new MainForm();
            Logger.SetLogString = true;
            Logger.Log("League of Legends  -  Replay Recorder");
            Logger.Log("Replays will be automatically recorded");

            PacketLogger.Init(mainForm);

            while (!mainForm.Closed)
            {
                // WaitMessage blocks until a message arrives, so the loop idles instead of
                // spinning.
                if (WaitMessage() > 0)
                {
                    Application.DoEvents();
                }
                mainForm.Update();
                if (Logger.logString.Length > 0)
                {
                    // The pending log text is cleared after appending so the same text is not
                    // appended twice.
                    mainForm.logBox.Text += Logger.logString;
                    Logger.logString = "";
                }
            }

            PacketLogger.End();
        }
    }
}
