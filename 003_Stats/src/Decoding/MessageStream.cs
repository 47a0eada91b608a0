using System;
using System.Collections.Generic;
using System.IO;
using Stats.Messages;
using Stats.Utils;

namespace Stats.Decoding
{
    /// <summary>
    /// Reads a replay's packet records one by one and hands out their decoded messages; null after
    /// the last. The record type is read for .lrf streams and format 4 (plain or .rfs); a record
    /// cut short at the end of the file ends the stream.
    /// </summary>
    public class MessageStream
    {
        private global::Utils.ReplayReader reader;
        private Decoder decoder;
        private bool readType;
        private Queue<LolMessage> pending = new Queue<LolMessage>();

        internal MessageStream(ReplayFile file, Decoder decoder)
        {
            reader = file.OpenReader();
            this.decoder = decoder;
            readType = reader.lrf != null || reader.version >= 4;
        }

        public LolMessage GetNextMessage()
        {
            while (pending.Count == 0)
            {
                if (reader == null)
                    return null;

                global::Utils.Packet packet;
                try
                {
                    packet = new global::Utils.Packet(reader.reader, readType);
                }
                catch (EndOfStreamException)
                {
                    reader.Close();
                    reader = null;
                    return null;
                }

                // A packet too short for its header is skipped.
                try
                {
                    foreach (LolMessage msg in decoder.DecodePacket(packet.time / 1000f, packet.bytes))
                        pending.Enqueue(msg);
                }
                catch (Exception ex)
                {
                    decoder.DecodingExceptions.Add(ex);
                }
            }
            return pending.Dequeue();
        }
    }
}
