/*
 * Starts the given delegate on a new background thread, which does not block process exit.
 */
using System.Threading;

namespace Utils
{
    public class WinUtils
    {
        public static void RunThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
