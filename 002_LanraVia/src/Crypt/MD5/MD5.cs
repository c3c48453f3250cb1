using System.Text;

namespace LanraVia.Crypt.MD5
{
    /// <summary>
    /// MD5 hash of a text as hex digits.
    /// </summary>
    public static class MD5
    {
        public static string GetHashString(string text)
        {
            var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
