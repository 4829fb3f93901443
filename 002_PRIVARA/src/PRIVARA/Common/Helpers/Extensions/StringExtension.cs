/*
 * Adds a string extension that returns its UTF-8 bytes; a null string makes the encoder throw.
 */
using System.Text;

namespace PRIVARA.Common.Helpers.Extensions
{
    public static class StringExtension
    {
        public static byte[] GetBytes(this string str) {
            var encoding = new UTF8Encoding();
            return encoding.GetBytes(str);
        }
    }
}
