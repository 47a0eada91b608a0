using System;
using System.Collections.Generic;
using Stats.Messages;

namespace Stats.Decoding
{
    /// <summary>
    /// A packet could not be split completely; SuccessfulMessages holds the outer messages split
    /// before the failure (empty, never null).
    /// </summary>
    public class PacketDecodeException : Exception
    {
        public new byte[] Data { get; protected set; }
        public int Offset { get; protected set; }
        public IEnumerable<OuterMessage> SuccessfulMessages { get; protected set; }

        public PacketDecodeException(string message, Exception inner, byte[] data, int offset, IEnumerable<OuterMessage> successfulMessages)
            : base(message, inner)
        {
            Data = data;
            Offset = offset;
            SuccessfulMessages = successfulMessages ?? new List<OuterMessage>();
        }
    }

    /// <summary>
    /// A message could not be decoded; SuccessfulMessages holds the messages decoded before it
    /// (empty, never null).
    /// </summary>
    public class MessageDecodeException : Exception
    {
        public new byte[] Data { get; protected set; }
        public IEnumerable<LolMessage> SuccessfulMessages { get; protected set; }

        public MessageDecodeException(string message, Exception inner, byte[] data, IEnumerable<LolMessage> successfulMessages)
            : base(message, inner)
        {
            Data = data;
            SuccessfulMessages = successfulMessages ?? new List<LolMessage>();
        }
    }
}
