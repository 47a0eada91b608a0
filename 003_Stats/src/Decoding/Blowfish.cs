using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Stats.Decoding
{
    /// <summary>
    /// Blowfish in ECB mode over 8-byte blocks, handed on to BouncyCastle's BlowfishEngine.
    /// </summary>
    public class Blowfish
    {
        private BlowfishEngine engine;

        public Blowfish(byte[] key)
        {
            engine = new BlowfishEngine();
            engine.Init(false, new KeyParameter(key));
        }

        /// <summary>
        /// Deciphers the first length bytes of data in place (length a multiple of 8).
        /// </summary>
        public void Decipher(byte[] data, int length)
        {
            for (int i = 0; i + 8 <= length; i += 8)
                engine.ProcessBlock(data, i, data, i);
        }
    }
}
