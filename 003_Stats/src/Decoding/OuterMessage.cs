namespace Stats.Decoding
{
    /// <summary>
    /// One deciphered message of a packet, before it is interpreted.
    /// </summary>
    public class OuterMessage
    {
        public MessageType MessType { get; protected set; }
        public byte[] Data { get; protected set; }

        public OuterMessage(MessageType type, byte[] data)
        {
            MessType = type;
            Data = data;
        }
    }
}
