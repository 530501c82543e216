using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		public int g_ZebraStripe;

		/// <summary>
		/// The value of a recordset field, or the object itself.
		/// </summary>
		private static object ValueOf(object o)
		{
			Wasabi.Runtime.ADO.Field fld = o as Wasabi.Runtime.ADO.Field;
			return fld == null ? o : fld.Value;
		}

		private static bool IsNull(object o)
		{
			return o == null || o is DBNull;
		}

		private static string SFromObject(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? "" : Convert.ToString(o, CultureInfo.CurrentCulture);
		}

		internal int NullToZero(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? 0 : Convert.ToInt32(o, CultureInfo.CurrentCulture);
		}

		internal int NullToNegativeOne(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? -1 : Convert.ToInt32(o, CultureInfo.CurrentCulture);
		}

		internal string NullToBlank(object o)
		{
			return SFromObject(o);
		}

		internal object NullToNothing(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? null : o;
		}

		internal System.DateTime NullToInvalidDate(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? Wasabi.Runtime.Information.vbInvalidDate : Convert.ToDateTime(o, CultureInfo.CurrentCulture);
		}

		internal double NullToZeroDbl(object o)
		{
			o = ValueOf(o);
			return IsNull(o) ? 0 : Convert.ToDouble(o, CultureInfo.CurrentCulture);
		}

		internal bool NullToBool(object o)
		{
			o = ValueOf(o);
			return !IsNull(o) && Convert.ToBoolean(o, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A whole number from any value, 0 when it is none.
		/// </summary>
		internal int SafeCLng(object o)
		{
			int n;
			return int.TryParse(SFromObject(o).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		internal string UrlEncode(object o)
		{
			return HttpUtility.UrlEncode(SFromObject(o));
		}

		/// <summary>
		/// s with the characters XML does not allow taken out.
		/// </summary>
		internal string SafeForXML(string s)
		{
			return StripBelow32Static(s);
		}

		// The browser as its User-Agent names it.
		private string UserAgent()
		{
			return Request.ServerVariables["HTTP_USER_AGENT"] ?? "";
		}

		internal bool IsIE()
		{
			return UserAgent().Contains("MSIE ");
		}

		internal bool IsIE6()
		{
			return UserAgent().Contains("MSIE 6.");
		}

		internal bool IsIE8()
		{
			return UserAgent().Contains("MSIE 8.");
		}

		internal bool IsWebKit()
		{
			return UserAgent().Contains("WebKit");
		}

		internal bool IsNothingOrEmpty(object o)
		{
			return SFromObject(o).Length == 0;
		}

		/// <summary>
		/// A whole or decimal number in the invariant or the user's notation; blanks are not.
		/// </summary>
		internal bool OurIsNumeric(object o)
		{
			double d;
			string s = SFromObject(o).Trim();
			return s.Length > 0 && (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d));
		}

		internal int IntFromBool(bool f)
		{
			return f ? 1 : 0;
		}

		internal string SerializeBool(bool f)
		{
			return f ? "true" : "false";
		}

		/// <summary>
		/// The MD5 digest of the UTF-8 bytes of s, as 32 lower-case hex digits.
		/// </summary>
		internal string MD5Hash(string s)
		{
			using (MD5 md5 = MD5.Create())
			{
				return HexFromBytes(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
			}
		}

		internal string HexFromBytes(byte[] rgb)
		{
			StringBuilder sb = new StringBuilder();
			if (rgb != null) foreach (byte b in rgb) sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		internal string sIif(bool f, string sTrue, string sFalse = "")
		{
			return f ? sTrue : sFalse;
		}

		internal int nIif(bool f, int nTrue, int? nFalse = null)
		{
			return f ? nTrue : nFalse.GetValueOrDefault();
		}

		internal System.DateTime dtIif(bool f, System.DateTime dtTrue, System.DateTime dtFalse)
		{
			return f ? dtTrue : dtFalse;
		}

		/// <summary>
		/// Puts the values in place of %1, %2 ... in s (the FB_ texts mark their blanks so), in
		/// one pass: a value holding "%2" stays as it is.
		/// </summary>
		internal string SwapN(string s, params object[] rgo)
		{
			if (s == null) return null;
			return Regex.Replace(s, "%([1-9][0-9]?)", m => int.Parse(m.Groups[1].Value) <= rgo.Length ? SFromObject(rgo[int.Parse(m.Groups[1].Value) - 1]) : m.Value);
		}

		internal string Swap1(string s, object o1)
		{
			return SwapN(s, o1);
		}

		internal string Swap2(string s, object o1, object o2)
		{
			return SwapN(s, o1, o2);
		}

		internal string Swap3(string s, object o1, object o2, object o3)
		{
			return SwapN(s, o1, o2, o3);
		}

		internal string Swap4(string s, object o1, object o2, object o3, object o4)
		{
			return SwapN(s, o1, o2, o3, o4);
		}

		internal string SelectedIfSame(object o1, object o2)
		{
			return SelectedIfTrue(SFromObject(o1) == SFromObject(o2));
		}

		internal string SelectedIfTrue(bool f)
		{
			return f ? "selected" : "";
		}

		internal string CheckedIfTrue(bool f)
		{
			return f ? "checked" : "";
		}

		internal string CheckedIfFalse(bool f)
		{
			return CheckedIfTrue(!f);
		}

		internal string CheckedIfEquals(object o1, object o2)
		{
			return CheckedIfTrue(SFromObject(o1) == SFromObject(o2));
		}

		internal string CheckedIfContains(string[] rgs, string s)
		{
			return CheckedIfTrue(rgs != null && Array.IndexOf(rgs, s) >= 0);
		}

		/// <summary>
		/// The class attribute of the next table row: "row1" and "row2" by turns, with sClass.
		/// </summary>
		internal string ZebraClass(string sClass = null)
		{
			g_ZebraStripe = 1 - g_ZebraStripe;
			return "class=\"row" + (2 - g_ZebraStripe) + (IsNothingOrEmpty(sClass) ? "" : " " + sClass) + "\"";
		}

		internal string ZebraFooterClass()
		{
			return "footer";
		}

		/// <summary>
		/// s as HTML text: markup characters encoded and control characters other than tab and
		/// line breaks dropped.
		/// </summary>
		internal string UnicodeClean(object o)
		{
			return HttpUtility.HtmlEncode(StripBelow32(SFromObject(o), true));
		}

		/// <summary>
		/// As UnicodeClean, after the line break a textarea drops at its start.
		/// </summary>
		internal string UnicodeCleanTextArea(object o)
		{
			return "\r\n" + UnicodeClean(o);
		}

		internal string UnicodeCleanCrToSpace(object o)
		{
			return UnicodeClean(SFromObject(o).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' '));
		}

		internal string StripBelow32(string s, bool fKeepBreaks = false)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in s ?? "")
			{
				if (ch >= ' ' || (fKeepBreaks && (ch == '\t' || ch == '\r' || ch == '\n'))) sb.Append(ch);
			}
			return sb.ToString();
		}

		internal string HtmlAttributeEncode(object o)
		{
			return HttpUtility.HtmlAttributeEncode(SFromObject(o));
		}

		internal string NoBreakString(string s)
		{
			return "<nobr>" + s + "</nobr>";
		}

		internal string EncXML(object o)
		{
			return SecurityElementEscape(SFromObject(o));
		}

		internal string EncXMLAttribute(object o)
		{
			return SecurityElementEscape(SFromObject(o));
		}

		private static string SecurityElementEscape(string s)
		{
			return System.Security.SecurityElement.Escape(StripBelow32Static(s));
		}

		private static string StripBelow32Static(string s)
		{
			return Regex.Replace(s ?? "", "[\\x00-\\x08\\x0B\\x0C\\x0E-\\x1F]", "");
		}

		/// <summary>
		/// s as the body of a JavaScript string in single quotes.
		/// </summary>
		internal string SingleQuoteForJavascript(object o)
		{
			return HttpUtility.JavaScriptStringEncode(SFromObject(o));
		}

		/// <summary>
		/// s escaped for the inside of a JavaScript string literal in double quotes (the caller
		/// writes the quotes).
		/// </summary>
		internal string QuoteForJavaScript(object o)
		{
			return HttpUtility.JavaScriptStringEncode(SFromObject(o));
		}

		/// <summary>
		/// A value as a JavaScript literal: strings quoted, numbers and booleans bare, dates as
		/// Date objects, nothing and invalid dates as null, lists as arrays, and an
		/// IJSSerializable as the literal its Serialize writes.
		/// </summary>
		internal string EscapeForSerialization(object o)
		{
			o = ValueOf(o);
			if (IsNull(o)) return "null";
			if (o is bool) return SerializeBool((bool)o);
			if (o is System.DateTime)
			{
				System.DateTime dt = (System.DateTime)o;
				if (dt == Wasabi.Runtime.Information.vbInvalidDate) return "null";
				return "new Date(" + (long)(dt - new System.DateTime(1970, 1, 1)).TotalMilliseconds + ")";
			}
			if (o is int || o is long || o is short || o is byte || o is double || o is float || o is decimal)
				return Convert.ToString(o, CultureInfo.InvariantCulture);
			if (o is IJSSerializable) return Response.PictureOf(((IJSSerializable)o).Serialize);
			if (o is IEnumerable && !(o is string))
			{
				StringBuilder sb = new StringBuilder();
				foreach (object oItem in (IEnumerable)o) sb.Append(sb.Length == 0 ? "" : ",").Append(EscapeForSerialization(oItem));
				return "[" + sb + "]";
			}
			return "\"" + QuoteForJavaScript(o) + "\"";
		}

		/// <summary>
		/// A value as the element &lt;sName&gt;value&lt;/sName&gt;: text escaped, dates in ISO form,
		/// booleans as 1/0, nothing as an empty element.
		/// </summary>
		internal string XmlEscapeForSerialization(string sName, object o, string[] rgFieldNames = null)
		{
			return "<" + sName + ">" + XmlEscapeForSerializationValue(o) + "</" + sName + ">";
		}

		internal string XmlEscapeForSerializationValue(object o)
		{
			o = ValueOf(o);
			if (IsNull(o)) return "";
			if (o is bool) return ((bool)o) ? "1" : "0";
			if (o is System.DateTime)
			{
				System.DateTime dt = (System.DateTime)o;
				return dt == Wasabi.Runtime.Information.vbInvalidDate ? "" : dt.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
			return SecurityElementEscape(Convert.ToString(o, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A list as &lt;sName sAttrs&gt; with one &lt;item&gt; a value.
		/// </summary>
		internal string XmlEscapeForSerializationArray(string sName, string sAttrs, IEnumerable rg, string[] rgFieldNames = null)
		{
			StringBuilder sb = new StringBuilder("<" + sName + (IsNothingOrEmpty(sAttrs) ? "" : " " + sAttrs) + ">");
			if (rg != null) foreach (object o in rg) sb.Append(XmlEscapeForSerialization("item", o));
			return sb.Append("</" + sName + ">").ToString();
		}

		/// <summary>
		/// s with its first [bracketed] part (or all of it, with no brackets) made a link whose
		/// a tag carries sAttrs.
		/// </summary>
		private string InsertLink(string s, string sAttrs)
		{
			int ichOpen, ichClose;
			s = s ?? "";
			ichOpen = s.IndexOf('[');
			ichClose = ichOpen < 0 ? -1 : s.IndexOf(']', ichOpen);
			if (ichClose < 0) return "<a " + sAttrs + ">" + s + "</a>";
			return s.Substring(0, ichOpen) + "<a " + sAttrs + ">" + s.Substring(ichOpen + 1, ichClose - ichOpen - 1) + "</a>" + s.Substring(ichClose + 1);
		}

		internal string InsertURL(string s, string sURL)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\"");
		}

		internal string InsertPropURL(string s, string sURL, string sProps)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\" " + sProps);
		}

		internal string InsertIDURL(string s, string sURL, string sId)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\" id=\"" + HtmlAttributeEncode(sId) + "\"");
		}

		internal string InsertIDStyleURL(string s, string sURL, string sId, string sStyle)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\" id=\"" + HtmlAttributeEncode(sId) + "\" style=\"" + HtmlAttributeEncode(sStyle) + "\"");
		}

		/// <summary>
		/// A link with the script attributes sJSAttrs ("onclick=\"...\"", as HelpJS gives); sURL
		/// stays the address to open without script.
		/// </summary>
		internal string InsertJSURL(string s, string sURL, string sJSAttrs)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\" " + sJSAttrs);
		}

		internal string InsertJsClassURL(string s, string sURL, string sJsAttrs, string sClass)
		{
			return InsertLink(s, "href=\"" + HtmlAttributeEncode(sURL) + "\" " + sJsAttrs + " class=\"" + HtmlAttributeEncode(sClass) + "\"");
		}

		/// <summary>
		/// s with the [ ] link marks taken out.
		/// </summary>
		internal string RemoveInsertUrl(string s)
		{
			return (s ?? "").Replace("[", "").Replace("]", "");
		}

		/// <summary>
		/// A well-formed mail address: one @, a name before it and a dotted domain after it.
		/// </summary>
		internal bool WellFormedEmail(string s)
		{
			return s != null && Regex.IsMatch(s.Trim(), "^[^@\\s<>\"]+@[^@\\s<>\"]+\\.[^@\\s<>\".]+$");
		}

		internal Wasabi.Runtime.Match GetMatchAt(int i, Wasabi.Runtime.MatchCollection matches)
		{
			return matches[i];
		}

		internal string GetSubMatchAt(int i, Wasabi.Runtime.Match match)
		{
			return match.SubMatches[i];
		}

		internal string Pluralize(int n, string sOne, string sMany)
		{
			return n + " " + (n == 1 ? sOne : sMany);
		}

		// The protected pre= actions: the action's name goes with the token ActionToken makes
		// for it, which CheckRequestToken checks before the action runs.
		internal string ProtectedURLPre(string sPre)
		{
			return "pre=" + HttpUtility.UrlEncode(sPre) + "&" + ACTION_TOKEN_NAME + "=" + HttpUtility.UrlEncode(ActionToken(sPre));
		}

		internal string EncodedProtectedUrlPre(string sPre)
		{
			return HttpUtility.HtmlAttributeEncode(ProtectedURLPre(sPre));
		}

		internal string ProtectedFormPre(string sPre)
		{
			return "<input type=\"hidden\" name=\"pre\" value=\"" + HtmlAttributeEncode(sPre) + "\" />"
				+ "<input type=\"hidden\" name=\"" + ACTION_TOKEN_NAME + "\" value=\"" + HtmlAttributeEncode(ActionToken(sPre)) + "\" />";
		}

		/// <summary>
		/// The token that lets the person signed in run sAction: a digest of the site's secret,
		/// the person and the action.
		/// </summary>
		internal string ActionToken(string sAction)
		{
			return ActionTokenWithSecret(g_config.sSiteSecret, sAction);
		}

		private string ActionTokenWithSecret(string sSecret, string sAction)
		{
			return MD5Hash(sSecret + ":" + GetPersonID() + ":" + sAction);
		}

		/// <summary>
		/// Whether sToken is the token of sAction, under the site's secret or the one before it.
		/// </summary>
		internal bool CheckToken(string sAction, string sToken)
		{
			if (IsNothingOrEmpty(sToken)) return false;
			return sToken == ActionTokenWithSecret(g_config.sSiteSecret, sAction)
				|| (!IsNothingOrEmpty(g_config.sSiteSecretOld) && sToken == ActionTokenWithSecret(g_config.sSiteSecretOld, sAction));
		}

		/// <summary>
		/// Whether the request may run sAction: always when the site does not protect actions, the
		/// request names no action or the pages send sAction without a token, else only with its token.
		/// </summary>
		internal bool CheckRequestToken(string sAction)
		{
			if (!g_config.fProtectActions || IsNothingOrEmpty(sAction) || Array.IndexOf(s_rgsPreWithoutToken, sAction) >= 0) return true;
			return CheckToken(sAction, Request[ACTION_TOKEN_NAME]);
		}
	}
}
