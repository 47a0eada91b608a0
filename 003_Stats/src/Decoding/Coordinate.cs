namespace Stats.Decoding
{
    /// <summary>
    /// A map position.
    /// </summary>
    public class Coordinate
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        /// <summary>Marks a position that a message does not carry.</summary>
        public static readonly Coordinate Unknown = new Coordinate() { X = float.NaN, Y = float.NaN, Z = float.NaN };

        /// <summary>The map origin, from which packed positions are counted.</summary>
        public static readonly Coordinate Origin = new Coordinate();
    }
}
