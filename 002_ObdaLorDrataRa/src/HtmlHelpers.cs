using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		// ------------------------------------------------------------------
		// Tags and dictionaries
		// ------------------------------------------------------------------

		/// <summary>
		/// &lt;sTag attributes&gt;sContent&lt;/sTag&gt;, or &lt;sTag attributes /&gt; with no content.
		/// </summary>
		[Picture]
		internal void RenderTag(string sTag, WasabiDictionary<string> dictAttrs, string sContent = null)
		{
			Response.Write("<" + sTag);
			RenderAttributes(dictAttrs);
			Response.Write(sContent == null ? " />" : ">" + sContent + "</" + sTag + ">");
		}

		/// <summary>
		/// The attributes name="value" (encoded), each after a space; those without a value are
		/// left out.
		/// </summary>
		[Picture]
		internal void RenderAttributes(WasabiDictionary<string> dictAttrs)
		{
			if (dictAttrs == null) return;
			foreach (string sName in dictAttrs.Keys())
			{
				string sValue = dictAttrs[sName];
				if (sValue != null) Response.Write(" " + sName + "=\"" + HtmlAttributeEncode(sValue) + "\"");
			}
		}

		internal WasabiDictionary<string> DictionaryFromIDictionary(IDictionary dict)
		{
			WasabiDictionary<string> dictRet = new WasabiDictionary<string>();
			if (dict != null) foreach (DictionaryEntry e in dict) dictRet[Conversion.CStr(e.Key)] = e.Value == null ? null : Conversion.CStr(e.Value);
			return dictRet;
		}

		internal Hashtable CopyIDictionary(IDictionary dict)
		{
			return dict == null ? new Hashtable() : new Hashtable(dict);
		}

		/// <summary>
		/// The dictionary as a script object literal: {'key' : value, ...}.
		/// </summary>
		internal string SerializeIDictionary(IDictionary dict)
		{
			StringBuilder sb = new StringBuilder("{");
			if (dict != null)
			{
				foreach (DictionaryEntry e in dict)
				{
					if (sb.Length > 1) sb.Append(", ");
					sb.Append("'" + SingleQuoteForJavascript(e.Key) + "' : " + EscapeForSerialization(e.Value));
				}
			}
			return sb.Append("}").ToString();
		}

		/// <summary>
		/// The current row of rs, column name to value.
		/// </summary>
		internal Hashtable DictFromRS(Wasabi.Runtime.ADO.RecordSet rs)
		{
			Hashtable dict = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (Wasabi.Runtime.ADO.Field fld in rs.Fields) dict[fld.Name] = fld.Value;
			return dict;
		}

		/// <summary>
		/// sTemplate with each {name} replaced by the value of name in dict; a name with no value
		/// (missing, null or empty) becomes empty.
		/// </summary>
		internal string ReplacePlaceholdersFromDict(string sTemplate, WasabiDictionary<string> dict)
		{
			Function<string, bool> fnNotMissing = new Lambda_ReplacePlaceholdersFromDict_143().__Create(this);
			return Regex.Replace(sTemplate ?? "", "\\{([A-Za-z_][A-Za-z0-9_]*)\\}", m =>
			{
				string sName = m.Groups[1].Value;
				return dict != null && dict.Exists(sName) && fnNotMissing(dict[sName]) ? dict[sName] : "";
			});
		}

		// ------------------------------------------------------------------
		// Page parts
		// ------------------------------------------------------------------

		/// <summary>
		/// The row of an empty list: one cell over cCols columns.
		/// </summary>
		internal void EmptyRow(int cCols)
		{
			Response.Write("<tr " + ZebraClass() + "><td colspan=\"" + cCols + "\">&nbsp;</td></tr>");
		}

		/// <summary>
		/// The box a list the keyboard moves through is in; EndKBGridSpan closes it.
		/// </summary>
		internal void StartKBGridSpan()
		{
			Response.Write("<span class=\"kbGrid\">");
		}

		internal void EndKBGridSpan()
		{
			Response.Write("</span>");
		}

		/// <summary>
		/// Fields a person never sees or fills in: a form that comes back with them filled was
		/// sent by a program (IsHoneyPotEmpty).
		/// </summary>
		internal void HoneyPotFields()
		{
			Response.Write("<div style=\"position:absolute; left:-5000px; top:-5000px;\"><input type=\"text\" name=\"sHoneyPot\" value=\"\" tabindex=\"-1\" autocomplete=\"off\" /></div>");
		}

		internal bool IsHoneyPotEmpty()
		{
			return IsNothingOrEmpty(Request["sHoneyPot"]);
		}

		/// <summary>
		/// Pages are not kept by browsers and proxies: they expire at once.
		/// </summary>
		internal int GetExpiration()
		{
			return -1;
		}

		/// <summary>
		/// Sets a cookie the next request shows back, so a page can tell whether the browser keeps
		/// cookies.
		/// </summary>
		internal void SetCookieTest()
		{
			SetResponseCookie("fbcookie_test", "1");
		}

		/// <summary>
		/// Sends sContent (a script with fJS, a style sheet with fCss, XML with fXml), compressed
		/// with deflate when the browser takes it.
		/// </summary>
		internal void SendDeflated(string sContent, bool? fJS = null, bool? fCss = null, bool? fXml = null)
		{
			HttpContext context = HttpContext.Current;
			string sAccept = Request.ServerVariables["HTTP_ACCEPT_ENCODING"] ?? "";
			if (fJS.GetValueOrDefault()) Response.ContentType = "text/javascript;charset=utf-8";
			if (fCss.GetValueOrDefault()) Response.ContentType = "text/css;charset=utf-8";
			if (fXml.GetValueOrDefault()) Response.ContentType = "text/xml;charset=utf-8";
			if (context != null && sAccept.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				context.Response.AppendHeader("Content-Encoding", "deflate");
				context.Response.Filter = new DeflateStream(context.Response.Filter, CompressionMode.Compress);
			}
			Response.Write(sContent);
		}

		/// <summary>
		/// Writes the file at sPath (a plugin's static file).
		/// </summary>
		internal void SendFileAbsolutePath(string sPath)
		{
			Response.Write(File.ReadAllText(sPath));
		}

		internal string CombinePathList(string[] rgsPath)
		{
			Function<string, string, string> fn = new Lambda_CombinePathList_144().__Create(this);
			string sPath = "";
			foreach (string s in rgsPath) sPath = sPath.Length == 0 ? s : fn(sPath, s);
			return sPath;
		}

		/// <summary>
		/// A value the site keeps between requests (ASP.NET application state).
		/// </summary>
		internal string getAppVar(string sName)
		{
			return Conversion.CStr(Application[sName]);
		}

		internal void setAppVar(string sName, object oValue)
		{
			Application.Lock();
			try
			{
				Application[sName] = oValue;
			}
			finally
			{
				Application.UnLock();
			}
		}

		// ------------------------------------------------------------------
		// Uploads
		// ------------------------------------------------------------------

		/// <summary>
		/// The file types the site serves as they are unless set otherwise (sSafeExtList).
		/// </summary>
		public string g_SAFE_FILE_TYPES = "bmp,csv,doc,docx,gif,jpeg,jpg,log,pdf,png,ppt,pptx,rtf,txt,xls,xlsx,xml,zip";

		/// <summary>
		/// Whether a file sent by the public has a type of the site's safe list
		/// (sSafeExtList: extensions separated by commas, semicolons or spaces).
		/// </summary>
		internal bool TrustFromPublic(string sFile)
		{
			string sExt = Path.GetExtension(sFile ?? "").TrimStart('.');
			if (sExt.Length == 0) return false;
			foreach (string s in (g_config.sSafeExtList ?? "").Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (string.Equals(s.Trim().TrimStart('*').TrimStart('.'), sExt, StringComparison.OrdinalIgnoreCase)) return true;
			}
			return false;
		}

		/// <summary>
		/// The name an untrusted file is kept under, so that it is never served as its type.
		/// </summary>
		internal string AppendUnsafe(string sFile)
		{
			return sFile + ".unsafe";
		}

		/// <summary>
		/// The content type of a file by its extension (application/octet-stream when unknown).
		/// </summary>
		internal string GetMimeType(string sFileName)
		{
			return MimeMapping.GetMimeMapping(sFileName ?? "");
		}

		/// <summary>
		/// Whether a download of this type is shown in the browser (pictures, plain text, PDF)
		/// rather than saved; pages and scripts never are.
		/// </summary>
		internal bool ContentTypeIsInline(string sContentType)
		{
			string s = (sContentType ?? "").ToLowerInvariant();
			if (s.StartsWith("image/")) return !s.StartsWith("image/svg");
			return s.StartsWith("text/plain") || s.StartsWith("application/pdf");
		}

		/// <summary>
		/// The size in bytes of attachment ixAttachment (sFileName and ixBugEvent name it as the
		/// case shows it); 0 when it is not there.
		/// </summary>
		internal int GetFileSize(string sFileName, int ixBugEvent, int ixAttachment)
		{
			CCmd cmd = GetCmd("SELECT " + (g_fMySQL ? "LENGTH" : "DATALENGTH") + "(sData) FROM Attachment WHERE ixAttachment = ?", "I");
			cmd.SetParam(1, ixAttachment);
			return NullToZero(cmd.ExecuteScalarDef(0));
		}

		// ------------------------------------------------------------------
		// The person signed in and passwords
		// ------------------------------------------------------------------

		/// <summary>
		/// The sColumn of the row of sTable whose sKeyColumn is ix, as stored (not translated);
		/// "" when there is none. The names are the callers' own words, never a request's.
		/// </summary>
		internal string LookupEnglish(string sTable, string sColumn, string sKeyColumn, int ix)
		{
			CCmd cmd = GetCmd("SELECT " + sColumn + " FROM " + sTable + " WHERE " + sKeyColumn + " = ?", "I");
			cmd.SetParam(1, ix);
			return NullToBlank(cmd.ExecuteScalarDef(""));
		}

		/// <summary>
		/// s as a value in an LDAP search filter: * ( ) \ and NUL as \2a \28 \29 \5c \00.
		/// </summary>
		internal string LdapFilterEscape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in s ?? "")
			{
				switch (ch)
				{
					case '*': sb.Append("\\2a"); break;
					case '(': sb.Append("\\28"); break;
					case ')': sb.Append("\\29"); break;
					case '\\': sb.Append("\\5c"); break;
					case '\0': sb.Append("\\00"); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}

		internal string LdapEscape(string s)
		{
			return LdapFilterEscape(s);
		}

		/// <summary>
		/// The key that, typed before a snippet's name, puts the snippet in: the person's own,
		/// "`" when nobody is signed in.
		/// </summary>
		internal string GetSnippetKey()
		{
			CPerson me = GetPersonID() > 0 ? GetMe() : null;
			return me == null || IsNothingOrEmpty(me.sSnippetKey) ? "`" : me.sSnippetKey;
		}

		/// <summary>
		/// GetSnippetKey inside a single-quoted script string.
		/// </summary>
		internal string GetSnippetKeyForJS()
		{
			return SingleQuoteForJavascript(GetSnippetKey());
		}

		internal string GetFullName()
		{
			CPerson me = GetPersonID() > 0 ? GetMe() : null;
			return me == null ? "" : me.sFullName;
		}

		internal string GetEmail()
		{
			CPerson me = GetPersonID() > 0 ? GetMe() : null;
			return me == null ? "" : me.sEmail;
		}

		/// <summary>
		/// The name the menus show for the person signed in.
		/// </summary>
		internal string GetUsername()
		{
			return GetFullName();
		}

		/// <summary>
		/// How many characters of salt start a stored password of version sPasswordVersion.
		/// </summary>
		internal int SaltLength(string sPasswordVersion)
		{
			return 6;
		}

		/// <summary>
		/// The stored form of a password: the salt, then the base-64 SHA-256 of salt and
		/// password (50 characters, the width of Person.sPassword).
		/// </summary>
		internal string EncryptPassword(string sPassword, string sPasswordVersion, string sSalt)
		{
			sSalt = sSalt ?? "";
			using (SHA256 sha = SHA256.Create())
			{
				return sSalt + Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(sSalt + (sPassword ?? ""))));
			}
		}
	}
}
