using System;
using System.IO;
using System.Windows.Forms;

namespace LOLReplay
{
    internal class ReplayReader
    {
        /// <summary>
        /// After a compressed file is loaded, this reads the unpacked .tmp file rather than the
        /// original replay.
        /// </summary>
        public BinaryReader reader;
        public string secretString;
        public int version;
        public string gameVersion;
        /// <summary>
        /// Set when loading cannot continue; the other fields may then be unset.
        /// </summary>
        public bool error;

        public static BinaryReader OpenReplayFile(ref string replayFilename)
        {
            BinaryReader r;
            try
            {
                FileInfo f = new FileInfo(replayFilename);
                if (f.IsReadOnly)
                {
                    f.IsReadOnly = false;
                }
                // File.Open with FileMode.Open needs write access by default, which is why the
                // read-only flag is cleared first.
                r = new BinaryReader(System.IO.File.Open(replayFilename, FileMode.Open));
            }
            catch
            {
                try
                {
                    // try replacing \Documents\ with \My Documents\ and try again, just in case...
                    replayFilename = replayFilename.Replace(@"\Documents\", @"\My Documents\");
                    replayFilename = replayFilename.Replace(@"/Documents/", @"/My Documents/");
                    FileInfo f = new FileInfo(replayFilename);
                    if (f.IsReadOnly)
                    {
                        f.IsReadOnly = false;
                    }
                    r = new BinaryReader(System.IO.File.Open(replayFilename, FileMode.Open));
                }
                catch (System.Exception es)
                {
                    Utils.Logger.Log(es.ToString());
                    return null;
                }
            }

            return r;
        }

        public ReplayReader(string replayFilename)
        {
            try
            {
                // OpenReplayFile reports failure by returning null rather than throwing, so the
                // check below handles most failures.
                this.reader = OpenReplayFile(ref replayFilename);
            }
            catch
            {
                try
                {
                    // try replacing \Documents\ with \My Documents\ and try again, just in case...
                    replayFilename = replayFilename.Replace(@"\Documents\", @"\My Documents\");
                    replayFilename = replayFilename.Replace(@"/Documents/", @"/My Documents/");
                    this.reader = new BinaryReader(System.IO.File.Open(replayFilename, FileMode.Open));
                }
                catch
                {
                    MessageBox.Show("Unable to load replay file: " + replayFilename);
                    this.error = true;
                    return;
                }
            }

            if (this.reader == null)
            {
                MessageBox.Show("Unable to open replay file: " + replayFilename);
                this.error = true;
                return;
            }
        

            // The first Int32 is the format version; a value above 100 marks a compressed body,
            // e.g. 103 means compressed format 3.
            version = this.reader.ReadInt32();

            bool compressed = false;

            if (this.version > 100)
            {
                compressed = true;
                this.version -= 100;
            }

            if (version > 4)
            {
                // put up a message since we can't understand this file yet.
                MessageBox.Show("This replay was made with a newer version of LOLReplay\nPlease visit www.download-site.example to download the latest version.");
            }


            Utils.LogData.Read(this.reader, this.version);

            if (compressed)
            {
                if (version == 2)
                {
                    // old compression - first there's the fileLength, and then a dummy (always 0).
                    this.reader.ReadInt32(); /* file length */
                    this.reader.ReadInt32(); /* 0? */
                }

                // create output file:
                string fullDataFileName = replayFilename + ".tmp";
                System.IO.FileStream outFileStream =
                    new System.IO.FileStream(fullDataFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // Everything after the log data and, for format 2, the two extra Int32 fields is
                // fed to the LZMA unpacker, so those reads must come first.
                bool success = SevenZip.LZMA.UnZip(this.reader.BaseStream, outFileStream);
                if (success == false)
                {
                    // On OK, reading goes on against whatever was written to the .tmp file, which
                    // may be partial.
                    DialogResult d = MessageBox.Show("Error unpacking replay file:\n" + replayFilename + "\nContinue anyway?", "Error unpacking", MessageBoxButtons.OKCancel);
                    if (d != DialogResult.OK)
                    {
                        this.reader.Close();
                        outFileStream.Close();
                        this.error = true;
                        return;
                    }
                }

                // close this reader (don't need the data stream open anymore).
                this.reader.Close();
                outFileStream.Close();

                // and open a reader on the uncompressed data (*.tmp)
                this.reader = new BinaryReader(System.IO.File.Open(fullDataFileName, FileMode.Open));

                // try to get a gameVersion out - might fail depending on version.
                try
                {
                    // BinaryReader.ReadString expects a 7-bit encoded length prefix; if the
                    // leading Int32 is absent, its bytes are taken as string data, which is why
                    // the length check below can catch it.
                    this.reader.ReadInt32(); /* version */
                    this.gameVersion = this.reader.ReadString();

                    // if game version looks wrong, read again from the start without the leading version field (some old files)
                    if (this.gameVersion.Length > 10)
                    {
                        this.reader.Close();
                        this.reader = new BinaryReader(System.IO.File.Open(fullDataFileName, FileMode.Open));
                        this.gameVersion = this.reader.ReadString();
                    }
                }
                catch
                {
                    // if reading this fails, just keep going anyway...
                }
            }
            else
            {
                // read game version from the uncompressed data
                if (version > 2)
                {
                    // Uncompressed files of format 3 and above carry an extra Int32 before the
                    // game version; format 2 and below start directly with the string.
                    this.reader.ReadInt32(); /* version field - not used */
                }
                this.gameVersion = this.reader.ReadString();
            }

            // Extract some data from the header, from the "secret" string
            try
            {
                string header = this.reader.ReadString();

                int pos = header.IndexOf(' ');
                // The secret string is everything after the second space. If the header has fewer
                // than two spaces, the first IndexOf returns -1, the second search starts at 0,
                // and pos can end up at 0 or 1 instead of failing.
                pos = header.IndexOf(' ', pos + 1) + 1;

                this.secretString = header.Substring(pos, header.Length - pos);
            }
            catch (Exception e)
            {
                Utils.Logger.ExceptionReport("Error reading game parameters:\n" + e.ToString());
                this.error = true;
            }
        }


        public void Close()
        {
            // The reader is null when opening failed.
            if (this.reader != null)
            {
                this.reader.Close();
            }
        }
    }
}
