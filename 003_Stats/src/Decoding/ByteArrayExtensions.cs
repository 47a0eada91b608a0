using System;
using System.Text;

namespace Stats.Decoding
{
    /// <summary>
    /// Little-endian reads from message bytes. Reading past the end throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static class ByteArrayExtensions
    {
        private static void Check(byte[] data, int offset, int size)
        {
            if (offset < 0 || size < 0 || offset + size > data.Length)
                throw new ArgumentOutOfRangeException("offset", String.Format("{0} bytes at {1} past the end of {2} bytes", size, offset, data.Length));
        }

        public static Int16 GetInt16(this byte[] data, int offset)
        {
            Check(data, offset, 2);
            return BitConverter.ToInt16(data, offset);
        }

        public static UInt16 GetUInt16(this byte[] data, int offset)
        {
            Check(data, offset, 2);
            return BitConverter.ToUInt16(data, offset);
        }

        public static Int32 GetInt32(this byte[] data, int offset)
        {
            Check(data, offset, 4);
            return BitConverter.ToInt32(data, offset);
        }

        public static UInt32 GetUInt32(this byte[] data, int offset)
        {
            Check(data, offset, 4);
            return BitConverter.ToUInt32(data, offset);
        }

        public static float GetFloat(this byte[] data, int offset)
        {
            Check(data, offset, 4);
            return BitConverter.ToSingle(data, offset);
        }

        /// <summary>
        /// A NUL-terminated UTF-8 string from offset; without a NUL it runs to the end.
        /// </summary>
        public static string GetString(this byte[] data, int offset)
        {
            Check(data, offset, 0);
            int end = Array.IndexOf(data, (byte)0, offset);
            if (end < 0)
                end = data.Length;
            return Encoding.UTF8.GetString(data, offset, end - offset);
        }

        /// <summary>
        /// The bytes from start up to end, end excluded.
        /// </summary>
        public static byte[] GetSlice(this byte[] data, int start, int end)
        {
            Check(data, start, end - start);
            byte[] slice = new byte[end - start];
            Array.Copy(data, start, slice, 0, slice.Length);
            return slice;
        }

        /// <summary>
        /// Three floats stored as X, Z, Y (12 bytes).
        /// </summary>
        public static Coordinate GetCoordinate(this byte[] data, int offset)
        {
            Check(data, offset, 12);
            return new Coordinate() { X = data.GetFloat(offset), Z = data.GetFloat(offset + 4), Y = data.GetFloat(offset + 8) };
        }
    }
}
