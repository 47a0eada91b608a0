using System.Collections.Generic;
using System.IO;

namespace Utils
{
    /// <summary>
    /// The settings file: plain key=value lines. A missing file means defaults (no options).
    /// </summary>
    public class Config
    {
        internal static string path;
        internal static Dictionary<string, string> options = new Dictionary<string, string>();

        public static void Read(string path)
        {
            Config.path = path;
            options = new Dictionary<string, string>();
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    options[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        // Without a prior Read there is no file, so options then live in memory only.
        internal static void Save()
        {
            if (path == null)
                return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in options)
                lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(path, lines);
        }
    }
}
