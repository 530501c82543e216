using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VB = Microsoft.VisualBasic;

namespace Wasabi.Runtime {
	/// <summary>
	/// <para>VBScript's string functions. Positions are 1-based and a null string counts as "".</para>
	/// </summary>
	[Global]
	public static class Strings {
		public const string vbCr = "\r";
		public const string vbLf = "\n";
		public const string vbCrLf = "\r\n";
		public const string vbTab = "\t";

		[AlsoExistsOnClient]
		public static int Len(string s) {
			return s == null ? 0 : s.Length;
		}

		/// <summary>
		/// The length of n as text; 0 for int.MinValue, the number a missing request value reads as.
		/// </summary>
		public static int Len(int n) {
			return n == int.MinValue ? 0 : Len(Conversion.CStr(n));
		}

		/// <summary>The length of exp as text; 0 for Nothing.</summary>
		public static int Len(object exp) {
			return exp == null ? 0 : Len(Conversion.CStr(exp));
		}

		[AlsoExistsOnClient]
		public static string Left(string s, int length) {
			return VB.Strings.Left(s, length);
		}

		[AlsoExistsOnClient]
		public static string Right(string s, int length) {
			return VB.Strings.Right(s, length);
		}

		[AlsoExistsOnClient]
		public static string Mid(string s, int start, [Optional] int? length) {
			return length == null ? VB.Strings.Mid(s, start) : VB.Strings.Mid(s, start, length.Value);
		}

		public static string Mid(string s, object start, object length) {
			return Mid(s, Conversion.CLng(start), length == null ? (int?)null : Conversion.CLng(length));
		}

		/// <summary>
		/// The character at 1-based position ix.
		/// </summary>
		public static char CharAt(string s, int ix) {
			return s[ix - 1];
		}

		[AlsoExistsOnClient]
		public static string Trim(string s) {
			return VB.Strings.Trim(s);
		}

		[AlsoExistsOnClient]
		public static string LCase(string s) {
			return s == null ? "" : s.ToLower();
		}

		[AlsoExistsOnClient]
		public static string UCase(string s) {
			return s == null ? "" : s.ToUpper();
		}

		public static string Chr(int code) {
			return VB.Strings.Chr(code).ToString();
		}

		public static string ChrW(int code) {
			return VB.Strings.ChrW(code).ToString();
		}

		public static int Asc(string s) {
			return VB.Strings.Asc(s);
		}

		/// <summary>
		/// n copies of the first character of c.
		/// </summary>
		public static string String(int n, string c) {
			return new string(c[0], n);
		}

		/// <summary>
		/// 1-based position of find in s, 0 when absent. compare 1 ignores case.
		/// </summary>
		[AlsoExistsOnClient]
		public static int InStr(string s, string find, object compare = null) {
			return InStr(1, s, find, compare);
		}

		public static int InStr(int start, string s, string find, object compare = null) {
			return VB.Strings.InStr(start, s, find, CompareMethod(compare));
		}

		public static int InStrRev(string s, string find) {
			return VB.Strings.InStrRev(s, find);
		}

		/// <summary>
		/// Replaces find with replaceWith from 1-based start, at most count times (-1: all); only the
		/// part from start on is returned, as in VBScript.
		/// </summary>
		[AlsoExistsOnClient]
		public static string Replace(string s, string find, string replaceWith, object start = null, object count = null, object compare = null) {
			if (string.IsNullOrEmpty(s))
				return "";
			return VB.Strings.Replace(s, find ?? "", replaceWith ?? "", start == null ? 1 : Conversion.CLng(start), count == null ? -1 : Conversion.CLng(count), CompareMethod(compare)) ?? "";
		}

		[AlsoExistsOnClient]
		public static string[] Split(string s, [Optional] string delimiter, [Optional] int? limit, [Optional] int? compare) {
			if (string.IsNullOrEmpty(s))
				return new string[0];
			return VB.Strings.Split(s, delimiter ?? " ", limit ?? -1, CompareMethod(compare));
		}

		[AlsoExistsOnClient]
		public static string Join(IEnumerable list, [Optional] string delimiter) {
			StringBuilder sb = new StringBuilder();
			bool fFirst = true;
			foreach (object o in list) {
				if (!fFirst)
					sb.Append(delimiter ?? " ");
				sb.Append(Conversion.CStr(o));
				fFirst = false;
			}
			return sb.ToString();
		}

		/// <summary>
		/// -1, 0 or 1 as a sorts before, equal to or after b; compare 1 ignores case.
		/// </summary>
		public static int StrComp(string a, string b, [Optional] int? compare) {
			return VB.Strings.StrComp(a, b, CompareMethod(compare));
		}

		/// <summary>
		/// string.Format with the current culture.
		/// </summary>
		public static string FormatString(string format, params object[] args) {
			return string.Format(format, args);
		}

		/// <summary>
		/// The name of the culture dates and numbers are shown in, for example "en-US".
		/// </summary>
		public static string GetLocale() {
			return Thread.CurrentThread.CurrentCulture.Name;
		}

		public static void SetLocale(string sLocale) {
			Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(sLocale);
		}

		/// <summary>
		/// Null when plain ASCII will do, else UTF-8.
		/// </summary>
		public static Encoding GetBestEncoding(string s) {
			foreach (char c in s ?? "") {
				if (c > 127)
					return Encoding.UTF8;
			}
			return null;
		}

		/// <summary>
		/// Reads the stream from its current position to the end.
		/// </summary>
		public static string FromStream(Stream stream, Encoding encoding) {
			return new StreamReader(stream, encoding).ReadToEnd();
		}

		private static VB.CompareMethod CompareMethod(object compare) {
			return compare != null && Conversion.CLng(compare) == 1 ? VB.CompareMethod.Text : VB.CompareMethod.Binary;
		}
	}
}
