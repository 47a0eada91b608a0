using System;
using System.Runtime.InteropServices;

namespace Utils
{
    public class WINAPI
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteFile(string name);

        /// <summary>
        /// Clears Windows' downloaded-file mark (the Zone.Identifier stream); where that call is
        /// missing (not Windows) there is nothing to do.
        /// </summary>
        public static void UnblockFile(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            try
            {
                DeleteFile(path + ":Zone.Identifier");
            }
            catch { }
        }
    }
}
