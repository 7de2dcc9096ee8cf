// Stand-in for the outside Componax utility library: the password and XML helpers VelteVo calls.
using Componax.ExtensionMethods;
using System.Security.Cryptography;
using System.Text;

namespace Componax.Utils
{
    public static class PasswordHelper
    {
        private const string AlphaNumeric = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private const string PasswordChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!#$%&*+-=?@";

        public static string GenerateAlphaNumericCode(int length)
        {
            return Generate(AlphaNumeric, length);
        }

        public static string GeneratePassword(int length)
        {
            return Generate(PasswordChars, length);
        }

        private static string Generate(string chars, int length)
        {
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            var code = new StringBuilder(length);
            foreach (var b in bytes)
                code.Append(chars[b % chars.Length]);
            return code.ToString();
        }
    }

    public static class Utils
    {
        public static string ObjectToXML(object value)
        {
            return value.ToXml();
        }
    }
}
