namespace Stats.DataModel
{
    /// <summary>
    /// Four bytes of unknown type, read both as a float and as an int.
    /// </summary>
    public class UnknownStatValue
    {
        public float FloatValue { get; protected set; }
        public int IntValue { get; protected set; }

        public UnknownStatValue(float floatValue, int intValue)
        {
            FloatValue = floatValue;
            IntValue = intValue;
        }

        public override string ToString()
        {
            return FloatValue + "/" + IntValue;
        }
    }
}
