/*
 * Opens a replay file, reads its leading Int32 format number, and picks one of three load paths.
 * Values above 255 are read through LRFile, whose stream data is written to a ".tmp" copy. Values
 * from 101 to 255 are shifted down by 100 and the rest of the file is LZMA-unpacked into a ".tmp"
 * file. Lower values are read in place, after an optional copy to ".tmp". Each path leaves the
 * reader just before a length-prefixed command line string, which ReadCommandLineString splits
 * into ip, port and secretString; AccountID and EncryptionKey cut secretString further. Several
 * failures set the public error flag instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SevenZip;
using System.Drawing.Imaging;
using LRF;

namespace Utils
{	public class ReplayReader{
		public BinaryReader reader;
		public String secretString;
		public int version;  //Version of the replay file format
		public String gameVersion;
		public String tempFilename;
		public String ip;
		public int port;
		public uint timestamp;
        public LogData logData = null;
        public LRFile lrf = null;
        public bool spectator = false;
        public bool error = false;

        /// <summary>
        /// Strips the dots and parses the rest, so "4.12" gives 412; a null or non-numeric
        /// gameVersion makes Replace or Parse throw, and the catch turns that into 0.
        /// </summary>
        public int GameVersionInt  { get { int i; try{i = int.Parse(gameVersion.Replace(".", ""));} catch { return 0; } return i; } }

        /// <summary>
        /// Clears read-only and calls WINAPI.UnblockFile before opening. On any exception it
        /// retries once with the Documents folder rewritten, and returns null if that fails too.
        /// The path is passed by ref so the caller keeps the rewritten name for later FileInfo,
        /// LRFile and temp-file use.
        /// </summary>
        public static BinaryReader OpenReplayFile(ref String replayFilename){
            try
            {
                FileInfo finfo = new FileInfo(replayFilename);
                //Make sure not read-only
                if (finfo.IsReadOnly) finfo.IsReadOnly = false;
                WINAPI.UnblockFile(replayFilename);
                return new BinaryReader(File.Open(replayFilename, FileMode.Open)); //Open the file for binary reading
            }
            catch {
                try
                {
                    //Fix possibility that old format paths were stored
                    replayFilename = replayFilename.Replace(@"\Documents\", @"\My Documents\");
                    replayFilename = replayFilename.Replace("/Documents/", "/My Documents/");
                    FileInfo finfo = new FileInfo(replayFilename);
                    if (finfo.IsReadOnly) finfo.IsReadOnly = false;
                    return new BinaryReader(File.Open(replayFilename, FileMode.Open)); //Open the file for binary reading
                }
                catch {
                    return null;
                }
            }
        }

		//Return first 4 bytes of a replay file, used to check version number quickly
		public static Int32 ReadVersionNumber(String replayFilename){
			//Open the file
            BinaryReader reader = OpenReplayFile(ref replayFilename);
            // A file that cannot be opened reports 0 here.
            if (reader == null) return 0;
			try
			{
				return reader.ReadInt32();
			}
			finally
			{
				// Runs even when the file is shorter than 4 bytes and ReadInt32 throws, so the
				// handle is released before the exception leaves.
				reader.Close();
			}
		}


        //Used when replay file was loaded from server (already decompressed and saved to a temp file)
        //  reader is an open stream to that temp file and already open
        //  (reader) contains unpacked replay data
        public ReplayReader(BinaryReader reader){
            // Only stores the stream; version, gameVersion, timestamp and the command line fields
            // keep their defaults until ReadCommandLineString or other code fills them.
            this.reader = reader;
        }

        /// <summary>
        /// Defaults: open the stream, no temp resave, no hash check, dialogs allowed.
        /// </summary>
        public ReplayReader(String replayFilename) : this(replayFilename, true, false, false)
        {
        }

        public ReplayReader(String replayFilename, bool openReplayStream) : this(replayFilename, openReplayStream, false, false)
        {
        }

        public ReplayReader(String replayFilename, bool openReplayStream, bool resaveTempFile, bool verify) : this(replayFilename, openReplayStream, resaveTempFile, verify, true)
        {
        }

        public ReplayReader(String replayFilename, bool openReplayStream, bool resaveTempFile, bool verify, bool prompt)
        {
            // replayFilename may come back rewritten, so every later use of it refers to the path
            // that actually opened.
            reader = OpenReplayFile(ref replayFilename);
            if (reader == null)
            {
                Logger.Log("Error opening replay: " + replayFilename);
                if (openReplayStream) {
                    // The dialog needs both openReplayStream and prompt; a log-only load fails
                    // silently apart from the log line.
                    if (prompt) MessageBox.Show(String.Format(Localization.GetLocString("UnableToLoadReplayMessage", "Unable to load replay file: {0}"), replayFilename));
                }
                error = true;
                return;
            }

            // Starts as the current time so the timestamp below still has a value if FileInfo
            // throws or reports an out-of-range write time; the timestamp is whole seconds since
            // the Unix epoch in UTC, cast to uint.
            DateTime timestampDateTime = DateTime.Now;
            try
            {
                //Load file timestamp
                FileInfo finfo = new FileInfo(replayFilename);
                timestampDateTime = finfo.LastWriteTime;
                if (timestampDateTime == DateTime.MaxValue || timestampDateTime == DateTime.MinValue)
                {
                    Logger.Log("Invalid LastWriteTime for " + replayFilename);
                    timestampDateTime = DateTime.Now;
                }
            }
            catch (Exception e){
                Logger.Log("Error accessing replay fileinfo\n" + e.ToString());
            }

            //Calculate the timestamp value as it would be on Riot's servers (UTC)
            timestamp = (uint)((timestampDateTime.ToUniversalTime() - (new DateTime(1970, 1, 1, 0, 0, 0, 0))).TotalSeconds);

            // Picks the load path: above 255 is an LRFile, 101 to 255 is an LZMA-packed file with
            // 100 added to the real number, anything lower is read directly.
            version = reader.ReadInt32();   //External Version number
            gameVersion = null;   //Game version number (needs to be filled in later)

            //Check if this is a new style .lrf file
            bool unpacked = false;
            if (version > 255)
            {
                //It is, load it as such
                reader.Close();
                lrf = new LRFile();
                // The reader is closed first because LRFile opens the file by its name on its own.
                lrf.open(replayFilename);

                if (verify && lrf.clientHash != null && lrf.clientHash != "")
                {
                    string hashver = LOLUtils.GetVersionFromHash(lrf.clientHash, false);
                    if (hashver != "0.0.0.0" && hashver != lrf.clientVersion)
                    {
                        if (MessageBox.Show("This replay appears to be saved incorrectly,\nWould you like to attempt to fix it? (" + lrf.clientVersion + " -> " + hashver + ")", "Fix replay?", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            lrf.clientVersion = hashver;
                            lrf.save(); //resave the file
                        }
                    }
                }

                gameVersion = lrf.clientVersion;
                logData = new LogData();
                logData.Init(lrf);

                // The reader is already closed here but still referenced, so Close will call Close
                // on it again.
                if (!openReplayStream) //Skip creating the stream
                    return;

                tempFilename = replayFilename + ".tmp";
                // The stream data written here is reopened below through the unpacked branch.
                lrf.saveStreamData(tempFilename);

                unpacked = true;
            }
            else
            {
                //Check if this is a very old .rfs file
                bool oldrfs = false;
                // For example a stored 102 sets oldrfs and continues with version 2.
                if (version > 100)
                {
                    oldrfs = true;
                    version = version - 100;
                }

                //Let the user know they need to update soon
                if (version > 4)
                    MessageBox.Show("This replay was made with a newer version of LOLReplay\nPlease visit www.downloads.example to download the latest version.");

                //Load log file data
                logData = LogData.Read(reader, version);
                // An empty hero list is only logged; error stays false.
                if (logData.heros.Count == 0)
                    Logger.Log("Invalid log data for: " + replayFilename);

                if (!openReplayStream)//Only load log data
                {
                    // Nulling the reader lets Close skip it; ip, port and secretString stay unset
                    // on this path.
                    reader.Close();
                    reader = null;
                    return;
                }

                if (oldrfs) //Old style .rfs, needs lzma decompression
                {
                    //Decompress the remaining .rfs file

                    if (version == 2)
                    {
                        //Junk bytes
                        reader.ReadInt32();
                        // Version 2 packed files hold eight bytes before the compressed data,
                        // which these two reads skip.
                        reader.ReadInt32();
                    }

                    tempFilename = replayFilename + ".tmp";
                    FileStream targetStream = new FileStream(tempFilename, FileMode.Create, FileAccess.Write);
                    // Unpacks from the reader's current position to the end into the temp file; a
                    // false result means the unpack failed.
                    if (!LZMA.UnZip(reader.BaseStream, targetStream))
                    {
                        //Error unpacking file
                        if (prompt)
                        {
                            // Without prompt the load continues after a failed unpack, using
                            // whatever reached the temp file.
                            DialogResult dr = MessageBox.Show("Error unpacking replay file:\n" + replayFilename + "\nContinue anyway?", "Error unpacking", MessageBoxButtons.OKCancel);
                            // On cancel, tempFilename may hold partial data.
                            if (dr != DialogResult.OK)
                            {
                                reader.Close();
                                targetStream.Close();
                                error = true;
                                return;
                            }
                        }
                    }
                    // Both streams are closed before the temp file is reopened read-only below.
                    reader.Close();
                    targetStream.Close();
                    unpacked = true;
                }
                else
                {
                    // Unpacked files are read in place, so tempFilename names the original and the
                    // reader stays on it.
                    tempFilename = replayFilename;
                    if (version > 2)
                        reader.ReadInt32(); //an int (usually 1) probably an options bitmask

                    //Always create a separate copy in case the original file changes
                    if (resaveTempFile)
                    {

                        // Saved so the copy starts at the version string and the reader can return
                        // here afterwards; the copy therefore holds the version string and command
                        // line too.
                        long start = reader.BaseStream.Position;

                        tempFilename = replayFilename + ".tmp";
                        FileStream targetStream = new FileStream(tempFilename, FileMode.Create, FileAccess.Write);

                        int buffSize = 65536;
                        int lastRead = -1;

                        byte[] buffer = new byte[buffSize];
                        // Copies in 64 KB blocks until Read returns 0 at end of stream.
                        while ((lastRead = reader.Read(buffer, 0, buffSize)) > 0)
                        {
                            targetStream.Write(buffer, 0, lastRead);
                        }

                        targetStream.Flush();
                        targetStream.Close();
                        // Rewinds to the saved position so the version string read below comes
                        // from the original file.
                        reader.BaseStream.Seek(start, SeekOrigin.Begin);
                    }

                    //read version information
                    if (gameVersion == null)
                        gameVersion = reader.ReadString();
                    else
                        reader.ReadString();
                }
            }

            // Set by the LRFile and packed paths; their temp files start with an Int32, then the
            // version string, then the command line.
            if (unpacked)
            {
                //Open the tempFile as a replayFile, to continue
                reader = new BinaryReader(File.Open(tempFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)); //Open the file for binary reading
                //read version information
                try
                {
                    // Skips the leading Int32 of the temp file.
                    reader.ReadInt32();
                    String test = reader.ReadString();
                    // A version string longer than 10 characters is treated as a bad read; the
                    // file is reopened and read from offset 0 with no Int32 skipped.
                    if (test.Length > 10)
                    {
                        //Reopen the temp file differently (in ReadWrite mode)
                        //  Resolves an intermittent bug that cannot be replicated reliably
                        reader.Close();
                        reader = new BinaryReader(File.Open(tempFilename, FileMode.Open));
                        test = reader.ReadString(); //Try again
                    }
                    // A version already taken from the LRFile wins over the one in the temp file.
                    if (gameVersion == null) gameVersion = test;
                }
                catch { /*Ignore corruption here */ }
            }

            //Parse the command line
            try
            {
                // Any exception here or in the command line parse sets error; prompt chooses
                // between an exception report and a log entry.
                gameVersion = LOLUtils.UnifyVersion(gameVersion);
                ReadCommandLineString();
            }
            catch (Exception e)
            {
                if (prompt) Logger.ExceptionReport("Error reading game parameters", e);
                else Logger.Log("Error reading game parameters for " + replayFilename + ":\n" + e.ToString());
                error = true;
            }
        }

        /// <summary>
        /// Expects "ip port secret" or "spectator ip secret". For example "h 5100 K 42" gives ip
        /// "h", port 5100 and secretString "K 42".
        /// </summary>
        public void ReadCommandLineString()
        {
            String command = reader.ReadString();
            int lastIndex = command.IndexOf(' ');
            // With no space, error is set and ip keeps its previous value, while parsing below
            // continues with an index of -1.
            if (lastIndex < 0)
            {
                Logger.Log("Replay is corrupt - Invalid command line");
                error = true;
            }
            else
            {
                ip = command.Substring(0, lastIndex);
            }
            if (ip == "spectator")
            {
                spectator = true;
                // For "spectator h K 42 9" the second space is at 11, so ip becomes "h" and
                // secretString below becomes "K 42 9".
                int newlastIndex = command.IndexOf(' ', lastIndex + 1);
                ip = command.Substring(lastIndex + 1, newlastIndex - lastIndex - 1);
                lastIndex = newlastIndex;
            }
            // One past the space that ends the port, or 0 when there is no further space.
            int next = command.IndexOf(' ', lastIndex + 1) + 1;
            if (!spectator)
            {
                try
                {
                    String pstr = command.Substring(lastIndex, next - lastIndex).Trim();
                    // A port that fails to parse is only logged, so port keeps its previous value.
                    port = Int32.Parse(pstr);
                }
                catch (Exception e)
                {
                    Logger.Log("Error parsing port:\n" + e.ToString());
                }
                secretString = command.Substring(next, command.Length - next);
            }
            else
            {
                //spectators may not have a port number
                secretString = command.Substring(lastIndex, command.Length - lastIndex).Trim();
            }
        }


        public void Close()
        {
            // Null after the log-only path of the packed and unpacked formats.
            if (reader != null)
                reader.Close();
        }


        /// <summary>
        /// Takes the text after the first space of secretString; for spectators it stops at the
        /// second space. "K 42" gives "42", and "K 42 9" also gives "42". A failed parse returns
        /// "-1".
        /// </summary>
        public String AccountID()
        {
            try
            {
                int spstr = secretString.IndexOf(' ');
                int spstrend = secretString.Length;
                if (spectator)
                    spstrend = secretString.IndexOf(' ', spstr + 1);
                return secretString.Substring(spstr, spstrend - spstr).Trim();
            }
            catch
            {
                Logger.Log("Unable to parse account id from game parameters");
                return "-1";
            }
        }


        /// <summary>
        /// Takes the text before the first space, so "K 42" gives "K"; with no space IndexOf
        /// returns -1, Substring throws, and null is returned.
        /// </summary>
        public String EncryptionKey()
        {
            try
            {
                int spstr = secretString.IndexOf(' ');
                return secretString.Substring(0, spstr).Trim();
            }
            catch
            {
                Logger.Log("Unable to parse encryption key from game parameters");
                return null;
            }
        }
	}
}
