/*
 * Represents a message kind that carries no payload, tagged with its opcode and a name given by
 * the caller. The constructor itself is the check: a non-empty payload raises a decode error
 * instead of producing an object, so every instance that exists had empty data.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    /// <summary>
    /// A message that we expect to be null to indicate the game is doing something.
    /// </summary>
    public class NullActionMessage : ActionMessage
    {
        /// <summary>
        /// The opcode of this particular message.
        /// </summary>
        public int Opcode
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the name of this time of message
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// Create a new null action message.  If the data passed in is not zero length, throw an exception.
        /// </summary>
        /// <param name="ts">Timestamp of message</param>
        /// <param name="activeEntID">The server ID of the entity that is sending this message</param>
        /// <param name="data">The binary data that is supposed to be null.  We're double checking it here</param>
        /// <param name="opcode">The opcode that was sent to create this message</param>
        /// <param name="name">The "Name" of this message</param>
        /// <exception cref="Stats.Decoding.MessageDecodeException">Thrown if the incoming data is not length 0</exception>
        public NullActionMessage(float ts, uint activeEntID, byte[] data, int opcode, string name) : base(ts, activeEntID)
        {
            // An empty array passes. A null array throws NullReferenceException on this read, so
            // callers must pass at least an empty array. Name and Opcode are set only once the
            // check has passed.
            if (data.Length > 0)
            {
                throw new MessageDecodeException("Message that is supposed to be null has data", null, data, null); 
            }
            Name = name;
            Opcode = opcode;
        }
    }
}
