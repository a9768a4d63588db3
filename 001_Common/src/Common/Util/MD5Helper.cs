/*
 * Computes MD5 digests of a value with a key appended, either as the raw 16 bytes or as a
 * 32-character lowercase hex string.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Common.Util
{
    /// <summary>
    /// MD5Helper
    /// </summary>
    public class MD5Helper
    {
        public static byte[] GetBytes(string value, string key)
        {
            var md5 = MD5.Create();
            // The key is appended to the value before UTF-8 encoding, so ("ab", "c") and ("a",
            // "bc") hash the same; a null key acts as an empty string.
            var bs = Encoding.UTF8.GetBytes(value + key);
            var md5b = md5.ComputeHash(bs);
            md5.Clear();
            return md5b;
        }

        public static string GetString(string value, string key)
        {
            byte[] md5b = GetBytes(value, key);
            StringBuilder sb = new StringBuilder();
            foreach (var o in md5b)
            {
                // "x2" writes each byte as two lowercase hex digits, e.g. 10 becomes 0a.
                sb.Append(o.ToString("x2"));
            }
            return sb.ToString();
        }


        /// <summary>
        /// Formats an existing digest the same way GetString does.
        /// </summary>
        public static string ToString(byte[] md5b)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var o in md5b)
            {
                sb.Append(o.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
