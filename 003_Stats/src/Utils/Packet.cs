/*
 * Holds one recorded packet read from a binary stream, can dump it to the trace output, and can
 * send its payload over UDP. The reader constructor must start exactly at a record boundary,
 * because it consumes the whole record, including a trailing byte.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Diagnostics;

namespace Utils
{
    public class Packet
    {
        public float time;
        public int length;
        public byte[] bytes;
        public int type = 1;

        public Packet() { }

        /// <summary>
        /// Reads in stream order: an Int32 type only if readType is set (otherwise 1), a Single
        /// time, an Int32 length, that many payload bytes, then one extra byte that is discarded.
        /// </summary>
        public Packet(BinaryReader file, bool readType)
        {
            if (readType)
                type = file.ReadInt32();
            else
                type = 1;

            time = file.ReadSingle();
            length = file.ReadInt32();

            bytes = file.ReadBytes(length);
            file.ReadByte();
        }

        public void Print()
        {
            Trace.WriteLine("Sending packet");

            // Time is taken as milliseconds from DateTime.MinValue, so only the time of day
            // prints; for example, 61500 gives 00:01:01.
            Trace.WriteLine(DateTime.MinValue.AddMilliseconds(time).ToString("HH:mm:ss"));

            int n = 0;
            foreach (byte b in bytes)
            {
                // The pre-increment makes the 17th byte start a new line, so each line holds 16
                // hex pairs.
                if (++n > 16)
                {
                    n = 1;
                    Trace.Write("\n");
                }
                Trace.Write(b.ToString("X2") + " ");
            }
            Trace.Write("\n");
        }

        public int Send(UdpClient client, IPEndPoint addr)
        {
            // Sends the whole array, not the length field, and returns the count that UdpClient
            // reports as sent.
            return client.Send(bytes, bytes.Length, addr);
        }
    }
}
