using System.Globalization;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The helpers the code calls on values as methods ("...".Inf(...), o.CLng()); each does
	/// what the helper of the same name does.
	/// </summary>
	internal static class StringExtensions
	{
		/// <summary>
		/// string.Format with the invariant culture, for markup and messages of the program.
		/// </summary>
		internal static string Inf(this string sFormat, params object[] rgArgs)
		{
			return string.Format(CultureInfo.InvariantCulture, sFormat, rgArgs);
		}

		internal static string Frmt(this string sFormat, params object[] rgArgs)
		{
			return Wasabi.Runtime.Strings.FormatString(sFormat, rgArgs);
		}

		internal static string FormatString(this string sFormat, params object[] rgArgs)
		{
			return Wasabi.Runtime.Strings.FormatString(sFormat, rgArgs);
		}

		internal static bool IsNothingOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		internal static string AppendColon(this string s)
		{
			return ObdaLor.Core.Strings.AppendColon(s);
		}

		internal static string HtmlAttributeEncode(this string s)
		{
			return __Global.__Current.HtmlAttributeEncode(s);
		}

		internal static string UnicodeClean(this string s)
		{
			return __Global.__Current.UnicodeClean(s);
		}

		internal static string sIif(this bool f, string sTrue, string sFalse)
		{
			return f ? sTrue : sFalse;
		}

		internal static int CLng(this object o)
		{
			return Wasabi.Runtime.Conversion.CLng(o);
		}
	}
}
