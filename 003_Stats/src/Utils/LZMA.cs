using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public class LZMA
    {
        /// <summary>
        /// Unpacks LZMA-alone data (5 property bytes, Int64 unpacked size, -1 when unknown, then
        /// the packed stream) from the current position to the end; false on failure.
        /// </summary>
        public static bool UnZip(Stream input, Stream output)
        {
            try
            {
                byte[] props = new byte[5];
                if (input.Read(props, 0, 5) != 5)
                    return false;
                byte[] size = new byte[8];
                if (input.Read(size, 0, 8) != 8)
                    return false;
                long outSize = BitConverter.ToInt64(size, 0);
                long inSize = input.Length - input.Position;
                new LzmaStream(props, input, inSize, outSize).CopyTo(output);
                return true;
            }
            catch (Exception e)
            {
                Utils.Logger.Log("Error unpacking LZMA data:\n" + e);
                return false;
            }
        }
    }
}
