/*
 * Base for messages about one acting entity. It records the entity and timestamp, reports that
 * entity as the only one involved unless a subclass overrides EntityIDs, and renders the raw
 * payload as hex.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public abstract class ActionMessage : LolMessage
    {
        public UInt32 ActiveEntityID { get; protected set; }
        protected Byte[] ByteData { get; set; }

        public override IEnumerable<uint> EntityIDs
        {
            get { return new List<uint>() { ActiveEntityID }; }
        }

        public ActionMessage(float ts, UInt32 activeEntID)
            : base(ts)
        {
            this.ActiveEntityID = activeEntID;
        }

        public override string DebugString()
        {
            return "";
        }

        public override string ByteString()
        {
            // Subclasses that never assign ByteData get an empty string here.
            if (ByteData != null)
                return BitConverter.ToString(ByteData).Replace("-", "");

            return "";
        }
    }
}
