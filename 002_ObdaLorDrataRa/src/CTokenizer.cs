using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Match = System.Text.RegularExpressions.Match;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Splits a text into the tokens the Bayesian learner counts (CBug.Train, CDiscussTopic.Train).
	/// GetTokenBag starts a new bag; the Add* methods put more clues into the same bag.
	/// </summary>
	internal class CTokenizer
	{
		private static readonly Regex reWord = new Regex(@"[\w$'-]+", RegexOptions.Compiled);
		private static readonly Regex reTag = new Regex(@"<[^>]*>", RegexOptions.Compiled);
		private static readonly Regex reHref = new Regex(@"<a\s[^>]*href\s*=\s*[""']?([^""'\s>]*)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private CTokenBag tokenBag = new CTokenBag();

		/// <summary>
		/// The words of s; mails and posts are html, so their links count as clues and their tags
		/// are left out.
		/// </summary>
		internal CTokenBag GetTokenBag(string s, DocType nType)
		{
			tokenBag = new CTokenBag();
			s = s ?? "";
			if (nType != DocType.Text)
			{
				AddLinkTokens(s);
				s = System.Web.HttpUtility.HtmlDecode(reTag.Replace(s, " "));
			}
			AddNonHTMLTokens(s, "");
			return tokenBag;
		}

		/// <summary>Each word of s, as "PREFIX:word" when a prefix is given.</summary>
		internal void AddNonHTMLTokens(string s, string sPrefix)
		{
			string sLead = Strings.Len(sPrefix) > 0 ? sPrefix + ":" : "";
			string sWord;
			foreach (Match m in reWord.Matches(s ?? ""))
			{
				sWord = m.Value.Trim('\'', '-');
				if (sWord.Length > 0) tokenBag.Add(sLead + sWord);
			}
		}

		/// <summary>The host and the words of the address of every link in sHtml.</summary>
		internal void AddLinkTokens(string sHtml)
		{
			System.Uri uri;
			foreach (Match m in reHref.Matches(sHtml ?? ""))
			{
				if (System.Uri.TryCreate(m.Groups[1].Value, System.UriKind.Absolute, out uri) && uri.Host.Length > 0)
				{
					tokenBag.Add("URLHOST:" + uri.Host.ToLowerInvariant());
				}
				AddNonHTMLTokens(m.Groups[1].Value, "URL");
			}
		}
	}

	internal partial class __Global
	{
		internal void CTokenizer_was()
		{
		}
	}
}
