using System;
using System.Globalization;
using System.Text;

namespace ObdaLor.Utilities
{
	/// <summary>
	/// String helpers shared by the licensing part and DrataRa: a time of day in a locale's format,
	/// text escaped for a JavaScript string literal, and random unique ids.
	/// </summary>
	public class StringUtil
	{
		/// <summary>
		/// A new random id of 40 lowercase hex letters and digits; longer than the 32 digits that
		/// the licensing code puts over its end.
		/// </summary>
		public string UniqueId()
		{
			return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>
		/// The time of day of dt (a date or a date string) in the short time format of the locale
		/// named by sLocale (the current culture when it is empty).
		/// </summary>
		public static string GetTimeFormat(object dt, string sLocale)
		{
			CultureInfo ci = string.IsNullOrEmpty(sLocale) ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(sLocale);
			System.DateTime d = dt is System.DateTime ? (System.DateTime)dt : System.DateTime.Parse(Convert.ToString(dt, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			return d.ToString(ci.DateTimeFormat.ShortTimePattern, ci);
		}

		/// <summary>
		/// s escaped to stand between quotes in JavaScript: backslashes, both quotes, control
		/// characters and "&lt;/" (so it cannot end a script block).
		/// </summary>
		public static string JSStringEncode(string s)
		{
			if (s == null)
				return "";
			StringBuilder sb = new StringBuilder(s.Length + 16);
			foreach (char ch in s)
			{
				switch (ch)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '/': sb.Append(sb.Length > 0 && sb[sb.Length - 1] == '<' ? "\\/" : "/"); break;
					default:
						if (ch < ' ')
							sb.AppendFormat("\\u{0:x4}", (int)ch);
						else
							sb.Append(ch);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
