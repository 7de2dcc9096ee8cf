using System;
using Componax.ExtensionMethods;

namespace VelteVo.EwayAPI
{
	public static class EwayExtensions
	{
		/// <summary>
		/// If str is not null or empty will trim string and return the first maxChars characters of this string.
		/// </summary>
		/// <param name="str">The string to cut to maximum length.</param>
		/// <param name="maxChars">The maximum number of characters in the result string.</param>
		/// <returns></returns>
		public static string LimitChars(this string str, int maxChars)
		{
			if(string.IsNullOrEmpty(str)) {
				return string.Empty;
			}
			// Trimming before the length check means maxChars counts trimmed characters.
			str = str.Trim();
			// Whitespace-only input also returns empty.
			if(string.IsNullOrEmpty(str)) {
				return string.Empty;
			}

			// A negative maxChars makes Substring throw ArgumentOutOfRangeException; zero yields
			// empty.
			if(str.Length > maxChars) {
				return str.Substring(0, maxChars);
			}

			return str;
		}
	}
}
