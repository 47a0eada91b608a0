using System.Text.RegularExpressions;

namespace Utils
{
    public class LOLUtils
    {
        public static string GetOption(string name, string defaultValue)
        {
            string value;
            return Config.options.TryGetValue(name, out value) ? value : defaultValue;
        }

        public static void SetOption(string name, string value)
        {
            Config.options[name] = value;
            Config.Save();
        }

        /// <summary>
        /// The dotted a.b.c.d number in a game-version string, e.g. "Version 1.0.0.131 [PUBLIC]"
        /// gives "1.0.0.131"; a string without one is returned as it is.
        /// </summary>
        public static string UnifyVersion(string version)
        {
            Match m = Regex.Match(version, @"\d+(\.\d+){3}");
            return m.Success ? m.Value : version;
        }

        /// <summary>
        /// The client version stored under "versions/" + hash, "0.0.0.0" when none is. Only the
        /// stored options are looked at; refresh has nothing else to ask here.
        /// </summary>
        public static string GetVersionFromHash(string hash, bool refresh)
        {
            return GetOption("versions/" + hash, "0.0.0.0");
        }
    }
}
