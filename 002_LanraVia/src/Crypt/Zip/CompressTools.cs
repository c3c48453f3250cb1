using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LanraVia.Crypt.Zip
{
    /// <summary>
    /// Packs a text small for storing in a setting: gzip, then base64.
    /// </summary>
    public static class CompressTools
    {
        public static string ZipAsBase64(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    gz.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string UnzipFromBase64(string base64)
        {
            using (var ms = new MemoryStream(Convert.FromBase64String(base64)))
            using (var gz = new GZipStream(ms, CompressionMode.Decompress))
            using (var reader = new StreamReader(gz, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
