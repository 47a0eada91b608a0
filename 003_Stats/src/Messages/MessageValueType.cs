// <summary>
//   Defines the MessageValueType type.
// </summary>
namespace Stats.Messages
{
    /// <summary>
    /// Message Value Types.
    /// </summary>
    public enum MessageValueType
    {
        /// <summary>
        /// Float.
        /// </summary>
        FLOAT = 0,
        
        /// <summary>
        /// Int.
        /// </summary>
        INT = 1,
        
        /// <summary>
        /// Short.
        /// </summary>
        SHORT = 2,
        
        /// <summary>
        /// Byte.
        /// </summary>
        BYTE = 3,
        
        /// <summary>
        /// U Int.
        /// </summary>
        UINT = 4,
        
        /// <summary>
        /// U Short.
        /// </summary>
        USHORT = 5,
        
        /// <summary>
        /// ID Values.
        /// </summary>
        ENTID = 6,
        
        /// <summary>
        /// Coordinates.
        /// </summary>
        COORDINATE = 7,
        
        /// <summary>
        /// Unknown.
        /// </summary>
        UNK = -1
    }
}
