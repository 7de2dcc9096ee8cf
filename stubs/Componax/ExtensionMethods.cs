// Stand-in for the outside Componax utility library (also named Melvimex): the extension methods VelteVo calls.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Xml.Serialization;

namespace Componax.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string HtmlEncode(this string value)
        {
            return WebUtility.HtmlEncode(value);
        }

        public static string IfNullOrEmpty(this string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>AES encryption with a key derived from the password and salt; the result is Base64.</summary>
        public static string Encrypt(this string data, string password, string salt)
        {
            using (var aes = CreateAes(password, salt))
            using (var encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(this string data, string password, string salt)
        {
            using (var aes = CreateAes(password, salt))
            using (var decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(data);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(string password, string salt)
        {
            var bytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 1000);
            var aes = Aes.Create();
            aes.Key = bytes.GetBytes(32);
            aes.IV = bytes.GetBytes(16);
            return aes;
        }
    }

    public static class ObjectExtensions
    {
        public static string ToXml(this object value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T ToObjectFromXml<T>(this string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        /// <summary>"Name: value" for each readable public property of simple type, for logs.</summary>
        public static string ToPropertiesString(this object value)
        {
            if (value == null) return "null";
            return string.Join(", ", value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType))
                .Select(p => p.Name + ": " + p.GetValue(value, null)));
        }

        public static void CopyPropertiesFrom(this object target, object source, params string[] excluded)
        {
            CopyPropertiesFrom(target, source, false, excluded);
        }

        /// <summary>Copies the public properties of the source onto the target, all but the excluded; references and collections only when deep.</summary>
        public static void CopyPropertiesFrom(this object target, object source, bool deep, params string[] excluded)
        {
            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                    || excluded.Contains(property.Name) || !(deep || IsSimple(property.PropertyType)))
                    continue;
                var from = source.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (from != null && from.CanRead && property.PropertyType.IsAssignableFrom(from.PropertyType))
                    property.SetValue(target, from.GetValue(source, null), null);
            }
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(Guid);
        }
    }

    public static class DateTimeExtensions
    {
        public static DateTime GetEndOfDay(this DateTime value)
        {
            return value.Date.AddDays(1).AddTicks(-1);
        }
    }

    public static class EnumExtensions
    {
        /// <summary>The Description attribute of the first member with this value, else its name.</summary>
        public static string Description(this Enum value)
        {
            var attribute = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => Equals(f.GetValue(null), value))
                .Select(f => f.GetCustomAttribute<DescriptionAttribute>())
                .FirstOrDefault(a => a != null);
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
