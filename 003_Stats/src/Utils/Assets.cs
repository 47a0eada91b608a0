using System.Drawing;
using System.IO;

namespace Utils
{
    public class Assets
    {
        /// <summary>
        /// The champion icon from "assets/&lt;name&gt;.png" beside Stats.dll; no art ships, so a
        /// missing file gives a blank 64x64 placeholder.
        /// </summary>
        public static Image GetIcon(string name)
        {
            string dir = Path.GetDirectoryName(typeof(Assets).Assembly.Location);
            string file = Path.Combine(Path.Combine(dir, "assets"), name + ".png");
            if (File.Exists(file))
                return new Bitmap(file);
            return new Bitmap(64, 64);
        }
    }
}
