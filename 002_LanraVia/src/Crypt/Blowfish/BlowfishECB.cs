using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace LanraVia.Crypt.Blowfish
{
    /// <summary>
    /// Blowfish in ECB mode over UTF-8 text; the text is padded with zero bytes to whole blocks and
    /// the padding is cut off again after decrypting.
    /// </summary>
    public static class BlowfishECB
    {
        public static byte[] EncryptQuick(string key, string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? "");
            var padded = new byte[(data.Length + 7) / 8 * 8];
            Array.Copy(data, padded, data.Length);
            return Run(true, key, padded);
        }

        public static string DecryptQuickToString(string key, byte[] data)
        {
            if (data == null || data.Length == 0) return "";
            var plain = Run(false, key, data);
            int len = plain.Length;
            while (len > 0 && plain[len - 1] == 0) len--;
            return Encoding.UTF8.GetString(plain, 0, len);
        }

        private static byte[] Run(bool encrypt, string key, byte[] data)
        {
            var engine = new BlowfishEngine();
            engine.Init(encrypt, new KeyParameter(Encoding.UTF8.GetBytes(key)));
            var result = new byte[data.Length - data.Length % 8];
            for (int i = 0; i < result.Length; i += 8)
                engine.ProcessBlock(data, i, result, i);
            return result;
        }
    }
}
