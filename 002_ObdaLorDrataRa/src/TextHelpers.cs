using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// Whether s is a list of whole numbers separated by commas ("12,7,30"), so each piece can
		/// go into SQL or CLng as it is. Blanks are not.
		/// </summary>
		internal bool IsNumberList(string s)
		{
			return s != null && Regex.IsMatch(s, "^\\s*[0-9]+\\s*(,\\s*[0-9]+\\s*)*$");
		}

		/// <summary>
		/// The whole numbers of a comma-separated list; null when it has none.
		/// </summary>
		internal int[] SplitInt(string s)
		{
			List<int> list = new List<int>();
			int n;
			foreach (string sPart in (s ?? "").Split(','))
			{
				if (int.TryParse(sPart.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) list.Add(n);
			}
			return list.Count == 0 ? null : list.ToArray();
		}

		/// <summary>
		/// How many cases a comma-separated list of case numbers names.
		/// </summary>
		internal int BugCount(string sBugs)
		{
			int c = 0;
			foreach (string s in (sBugs ?? "").Split(','))
			{
				if (s.Trim().Length > 0) c++;
			}
			return c;
		}

		/// <summary>
		/// How many items a comma-separated list has ("" has none).
		/// </summary>
		internal int ItemCount(string sList)
		{
			return IsNothingOrEmpty(sList) ? 0 : sList.Split(',').Length;
		}

		/// <summary>
		/// Whether the comma-separated id list sList (as the SQLUsers* functions give) holds n.
		/// </summary>
		internal bool StringContainsInt(string sList, int n)
		{
			int[] rgn = SplitInt(sList);
			return rgn != null && Array.IndexOf(rgn, n) >= 0;
		}

		internal int BitAnd(int n1, int n2)
		{
			return n1 & n2;
		}

		/// <summary>
		/// s inside a quoted SQL text literal: each single quote doubled.
		/// </summary>
		internal string DoubleQuote(string s)
		{
			return (s ?? "").Replace("'", "''");
		}

		/// <summary>
		/// s as a LIKE pattern that matches only s itself: the wildcard characters are escaped in
		/// the way of the database in use.
		/// </summary>
		internal string EncodeForLike(string s)
		{
			s = s ?? "";
			if (g_fMySQL) return s.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
			return s.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
		}

		/// <summary>
		/// The parts of sTags between the separators, trimmed when fTrim; empty parts are dropped.
		/// </summary>
		internal string[] SplitTags(string sTags, string sSeparator, bool fTrim)
		{
			List<string> list = new List<string>();
			foreach (string s in (sTags ?? "").Split(new string[] { sSeparator }, StringSplitOptions.None))
			{
				string sTag = fTrim ? s.Trim() : s;
				if (sTag.Trim().Length > 0) list.Add(sTag);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Tags as people type them: separated by commas.
		/// </summary>
		internal string[] SplitTagsThunk(string s)
		{
			return SplitTags(s, ",", true);
		}

		internal int sizeOfMatches(Wasabi.Runtime.MatchCollection matches)
		{
			return matches == null ? 0 : matches.Count;
		}

		internal void WriteStripBelow32(string s)
		{
			Response.Write(StripBelow32(s));
		}

		internal string RemoveCharsFromString(string s, char[] rgch)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in s ?? "")
			{
				if (Array.IndexOf(rgch, ch) < 0) sb.Append(ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The line breaks of s as &lt;br /&gt;.
		/// </summary>
		internal string sCrToBr(string s)
		{
			return Regex.Replace(s ?? "", "\r\n|\r|\n", "<br />");
		}

		/// <summary>
		/// The line breaks and tabs of s as spaces; with fCollapse, runs of spaces as one.
		/// </summary>
		internal string sCrToNormalSpace(string s, bool? fCollapse = null)
		{
			s = Regex.Replace(s ?? "", "\r\n|[\r\n\t]", " ");
			return fCollapse.GetValueOrDefault() ? Regex.Replace(s, " {2,}", " ") : s;
		}

		/// <summary>
		/// s, or a space that keeps an empty table cell its height.
		/// </summary>
		internal string sOrSpace(string s)
		{
			return IsNothingOrEmpty(s) ? "&nbsp;" : s;
		}

		/// <summary>
		/// s without white space (and non-breaking spaces) at either end.
		/// </summary>
		internal string SuperTrim(string s)
		{
			return Regex.Replace(s ?? "", "^(\\s|&nbsp;|\u00a0)+|(\\s|&nbsp;|\u00a0)+$", "");
		}

		internal bool IsInt(object o)
		{
			int n;
			return int.TryParse(SFromObject(o).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
		}

		internal string URLEncode(string s)
		{
			return HttpUtility.UrlEncode(s ?? "");
		}

		private static readonly Random s_rnd = new Random();

		/// <summary>
		/// A random whole number from nLow to nHigh.
		/// </summary>
		internal int GetRnd(int nLow, int nHigh)
		{
			lock (s_rnd)
			{
				return s_rnd.Next(nLow, nHigh + 1);
			}
		}

		/// <summary>
		/// The network an address belongs to, for telling posters apart: the first three parts of
		/// an IPv4 address, the first four groups of an IPv6 one.
		/// </summary>
		internal string GetIPSubNet(string sIP)
		{
			string[] rgs;
			sIP = sIP ?? "";
			if (sIP.Contains(":"))
			{
				rgs = sIP.Split(':');
				return string.Join(":", rgs, 0, Math.Min(4, rgs.Length));
			}
			rgs = sIP.Split('.');
			return rgs.Length < 4 ? sIP : string.Join(".", rgs, 0, 3);
		}

		/// <summary>
		/// The bare address of "Name &lt;a@b.c&gt;" (or of a bare address); "" without one.
		/// </summary>
		internal string ExtractEmail(string s)
		{
			Match m = Regex.Match(s ?? "", "[^\\s<>\"',;]+@[^\\s<>\"',;]+");
			return m.Success ? m.Value : "";
		}

		/// <summary>
		/// "Full Name" &lt;address&gt;, or the bare address without a name.
		/// </summary>
		internal string FormatEmailAddress(string sFullName, string sEmail)
		{
			if (IsNothingOrEmpty(sFullName)) return sEmail ?? "";
			return "\"" + sFullName.Replace("\"", "'") + "\" <" + sEmail + ">";
		}

		/// <summary>
		/// The name part of "Full Name" &lt;address&gt;; the address when there is no name.
		/// </summary>
		internal string GetFriendlyFromFull(string sFrom)
		{
			int ich;
			string sName;
			sFrom = sFrom ?? "";
			ich = sFrom.IndexOf('<');
			if (ich < 0) return sFrom.Trim();
			sName = sFrom.Substring(0, ich).Trim().Trim('"', '\'').Trim();
			return sName.Length > 0 ? sName : ExtractEmail(sFrom);
		}

		/// <summary>
		/// Compares dotted version numbers part by part as numbers: -1, 0 or 1 as s1 is lower,
		/// the same or higher ("6.1.10" is above "6.1.9"; a missing part counts 0).
		/// </summary>
		internal int VersionCompare(string s1, string s2)
		{
			string[] rgs1 = (s1 ?? "").Split('.');
			string[] rgs2 = (s2 ?? "").Split('.');
			for (int i = 0; i < Math.Max(rgs1.Length, rgs2.Length); i++)
			{
				long n1 = VersionPart(rgs1, i);
				long n2 = VersionPart(rgs2, i);
				if (n1 != n2) return n1 < n2 ? -1 : 1;
			}
			return 0;
		}

		private static long VersionPart(string[] rgs, int i)
		{
			long n;
			if (i >= rgs.Length) return 0;
			Match m = Regex.Match(rgs[i], "^\\s*[0-9]+");
			return m.Success && long.TryParse(m.Value.Trim(), out n) ? n : 0;
		}

		/// <summary>
		/// Whether s starts with a scheme ("http:", "mailto:"...).
		/// </summary>
		internal bool StartsWithProtocol(string s)
		{
			return s != null && Regex.IsMatch(s.Trim(), "^[A-Za-z][A-Za-z0-9+.-]+:");
		}

		/// <summary>
		/// Whether a link typed in a wiki page is an address on the web rather than a page name:
		/// it has a scheme, starts with "www." or is a host name ("example.com", "example.com/x").
		/// </summary>
		internal bool IsLikelyURL(string s)
		{
			return StartsWithProtocol(s) || (s ?? "").Trim().StartsWith("www.", StringComparison.OrdinalIgnoreCase)
				|| Regex.IsMatch((s ?? "").Trim(), "^([A-Za-z0-9-]+\\.)+[A-Za-z]{2,6}(:[0-9]+)?(/\\S*)?$");
		}

		/// <summary>
		/// s as a full address: as it is with a scheme, a host name ("www...") on http; a link into
		/// this site ("default.asp?1") stays as it is (see TestWikiLinker).
		/// </summary>
		internal string GetCompleteURL(string s)
		{
			s = (s ?? "").Trim();
			if (StartsWithProtocol(s)) return s;
			if (IsLikelyURL(s)) return "http://" + s;
			return s;
		}

		/// <summary>
		/// A new id no other visitor has (32 hex digits).
		/// </summary>
		internal string VeryUniqueID()
		{
			return Guid.NewGuid().ToString("N");
		}

		private static uint[] s_rgCrcTable;

		/// <summary>
		/// The CRC-32 of the UTF-8 bytes of s (as a signed number), the checksum of the
		/// installation's files.
		/// </summary>
		internal int GetCRC(string s)
		{
			uint crc = 0xFFFFFFFF;
			if (s_rgCrcTable == null)
			{
				uint[] rg = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					rg[n] = c;
				}
				s_rgCrcTable = rg;
			}
			foreach (byte b in Encoding.UTF8.GetBytes(s ?? "")) crc = s_rgCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return unchecked((int)(crc ^ 0xFFFFFFFF));
		}

		/// <summary>
		/// A new global, case-blind regular expression for sPattern.
		/// </summary>
		internal Wasabi.Runtime.RegExp GetREGlobalIgnoreCaseCopy(string sPattern)
		{
			Wasabi.Runtime.RegExp re = new Wasabi.Runtime.RegExp();
			re.Pattern = sPattern;
			re.Global = true;
			re.IgnoreCase = true;
			return re;
		}
	}
}
