/*
 * Keeps a message whose layout is not decoded: the opcode and raw bytes are stored as they are and
 * only printed back as hex.
 */
using System;
using System.Collections.Generic;

namespace Stats.Messages
{
    public class UnparsedActionMessage : ActionMessage
    {
        public byte[] Data
        {
            get;
            protected set;
        }

        public int Opcode
        {
            get;
            protected set;
        }

        public override IEnumerable<uint> EntityIDs
        {
            // Returns a fresh empty list on every read, since no IDs are decoded from the bytes.
            get { return new List<uint>(); }
        }
        
        public UnparsedActionMessage(float ts, uint activeEntID, int opcode, byte[] data) : base(ts, activeEntID)
        {
            Data = data;
            ByteData = data;
            Opcode = opcode;
        }

        public override string DebugString()
        {
            // Example: timestamp 12, opcode 7 and bytes 01 0A give "(12) 7 010A ".
            return String.Format("({0}) {1} {2} ", Timestamp, Opcode, BitConverter.ToString(Data).Replace("-", ""));
        }

        public override string ByteString()
        {
            return BitConverter.ToString(Data).Replace("-", "");
        }
    }
}
