/*
 * String helpers for display text: one shortens a string at a word boundary with an ellipsis, the
 * other normalises a label ending in a colon.
 */
using System;
using System.Web;
using Wasabi.Runtime;
using ObdaLor.DrataRa;
using ObdaLor.Utilities;
using ObdaLor.Core;

namespace ObdaLor.Core
{
	[ExecuteAnywhere()]
	public class Strings
	{
		#region Private constructor
		private Strings()
		{
		}
		#endregion
	
		#region Public methods
		[ExecuteAnywhere()]
		public static string QuickSnip(string s, int cMaxLength)
		{
			Wasabi.Runtime.Functional.Function<string, int, bool> fnIxWhiteSpace;
			int ixLast;
			string sRes;

			sRes = Wasabi.Runtime.Strings.Left(s, cMaxLength);
			// Strings that fit within cMaxLength are returned unchanged, with no ellipsis.
			if (Wasabi.Runtime.Strings.Len(s) > cMaxLength)
			{
				// A position counts as a break if it holds a space or ends a complete "&nbsp;"
				// entity, so an entity inside the kept text is never split.
				fnIxWhiteSpace = delegate(string sTest, int ixTest) { return Wasabi.Runtime.Strings.Mid(sTest, ixTest, 1) == " " || (ixTest > 5 && Wasabi.Runtime.Strings.Mid(sTest, ixTest - 5, 6) == "&nbsp;"); };
				ixLast = Wasabi.Runtime.Strings.Len(sRes);
				// Scans back for the last break. "hello world foo" with 8 keeps "hello wo", stops
				// at the space in position 6 and returns "hello ...". With no break the scan stops
				// at 1, leaving one character plus "...".
				while (ixLast > 1 && !fnIxWhiteSpace(sRes, ixLast))
				{
					ixLast--;
				}
				sRes = Wasabi.Runtime.Strings.Left(sRes, ixLast) + "...";
			}
			return sRes;
		}

		/// <summary>
		/// Returns the trimmed string with a colon at the end, unless it is empty or already ends with one.
		/// </summary>
		public static string AppendColon(string s)
		{
			string sRes;

			s = Wasabi.Runtime.Strings.Trim(s);
			// Whitespace-only input trims to empty and is returned without a colon.
			if (!__Global.__Current.IsNothingOrEmpty(s) && !__Global.__Current.EndsWith(s, ":"))
			{
				s += ":";
			}
			sRes = s;
			return sRes;
		}

		#endregion
	}
}
