/*
 * Defines the decoded message model. Every message carries a timestamp, a list of entity ids and
 * two string renderings. UnparsedMessage keeps raw bytes, SummonerNameMessage reads an account id
 * and name at fixed offsets, and ChatMessage reads a player number, an all-chat flag and the text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Stats.Decoding;

namespace Stats.Messages
{
    public abstract class LolMessage
    {
        /// <summary>
        /// Each subclass shown here returns an empty list.
        /// </summary>
        public abstract IEnumerable<uint> EntityIDs { get; }

        public abstract string DebugString();
        public abstract string ByteString();

        float _ts;

        public float Timestamp
        {
            get { return _ts; }
            set { _ts = value; }
        }
        
        public LolMessage(float ts)
        {
            _ts = ts;
        }
    }

    public class UnparsedMessage : LolMessage
    {
        public byte[] Data { get; set; }

        public UnparsedMessage(float ts, byte[] bytes)
            : base(ts)
        {
            Data = bytes;
        }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                return new List<uint>() {};
            }
        }

        public override string DebugString()
        {
            // Bytes are shown as uppercase hex with no separators; {0x0A, 0xFF} becomes "0AFF".
            return String.Format("{0} - Unparsed message - {1}", Timestamp, BitConverter.ToString(Data).Replace("-", ""));
        }

        public override string ByteString()
        {
            return BitConverter.ToString(Data).Replace("-", "");
        }
    }

    public class SummonerNameMessage : LolMessage
    {
        public int AccountID { get; protected set; }
        public string SummonerName { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get { return new List<uint>(); }
        }

        /// <summary>
        /// The account id is read at offset 8 and the name from offset 24. Any read failure is
        /// rethrown as MessageDecodeException with the raw data and an empty message list.
        /// </summary>
        public SummonerNameMessage(float ts, byte[] data)
            : base(ts)
        {
            try
            {
                AccountID = data.GetInt32(8);
                SummonerName = data.GetString(24);
            } catch(Exception e) 
            {
                // Rethrow exception with more info
                throw new MessageDecodeException("Incorrectly formatted SummonerNameMessage", e, data, new List<LolMessage>());
            }
        }

        public override string ByteString()
        {
            return "";
        }

        public override string DebugString()
        {
            return "";
        }
    }

    public class ChatMessage : LolMessage
    {
        protected byte[] Data { get; set; }

        public int PlayerNumber { get; protected set; }
        public bool IsAllMessage { get; protected set; }
        public string ChatText { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get { return new List<uint>(); }
        }

        public override string DebugString()
        {
            return BitConverter.ToString(Data).Replace("-", "");
        }

        public override string ByteString()
        {
            return "";
        }

        public ChatMessage(float ts, byte[] data) : base(ts)
        {
            Data = data;
            PlayerNumber = data.GetInt32(0);
            // A zero at byte 4 marks an all-chat message; any other value clears the flag.
            IsAllMessage = data[4] == 0;

            // Text starts at offset 12, so a payload of 12 bytes or fewer gives empty text instead
            // of a read error.
            if (data.Length > 12) 
                ChatText = data.GetString(12);
            else
                ChatText = "";
        }
    }
}
