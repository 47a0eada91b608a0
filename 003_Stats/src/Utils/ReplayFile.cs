using System;
using System.IO;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Utils
{
    /// <summary>
    /// A replay file of any format, opened through Utils.ReplayReader.
    /// </summary>
    public class ReplayFile
    {
        private string path;

        /// <summary>The unified game version, e.g. "1.0.0.135".</summary>
        public string clientVersion;

        /// <summary>The Blowfish key from the command line, base64.</summary>
        public string encryptionKey;

        public ReplayFile(string path)
        {
            this.path = path;
            var reader = OpenReader();
            clientVersion = reader.gameVersion;
            encryptionKey = reader.EncryptionKey();
            reader.Close();
        }

        /// <summary>
        /// A reader positioned at the first packet record.
        /// </summary>
        internal global::Utils.ReplayReader OpenReader()
        {
            var reader = new global::Utils.ReplayReader(path, true, false, false, false);
            if (reader.error)
            {
                reader.Close();
                throw new IOException("Unable to read replay file: " + path);
            }
            return reader;
        }

        /// <summary>
        /// Every packet of the replay decoded into messages, by a decoder for this replay's
        /// version.
        /// </summary>
        public LolMessageDump GetMessages(bool debug)
        {
            return new LolMessageDump(new MessageStream(this, new ReplayDecoder(this, debug)));
        }
    }
}
