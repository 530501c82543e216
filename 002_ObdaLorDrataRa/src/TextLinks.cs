using System;
using System.Text;
using System.Text.RegularExpressions;
using Wasabi.Runtime.Functional;
using Match = System.Text.RegularExpressions.Match;

namespace ObdaLor.DrataRa
{
	// Turning the case numbers, wiki page numbers, addresses and mail addresses in the text of
	// cases and posts into links.
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		// The characters a reference may follow; after any other ("/", "=", a letter...) it is
		// part of something else and stays text.
		private const string REPLACE_X_OK = " \t\r\n\u00a0(>[{,;:.!?\"'*-";

		private static readonly Regex s_reTag = new Regex("<[^>]*>");
		// An address ends at white space, a quote or an escaped bracket (&lt; &gt; &quot;).
		private static readonly Regex s_reURL = new Regex("\\b(?:(?:https?|ftp)://|www\\.)(?:(?!&lt;|&gt;|&quot;)[^\\s<>\"'])+", RegexOptions.IgnoreCase);
		private static readonly Regex s_reEmail = new Regex("\\b[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\\.[A-Za-z]{2,}\\b");

		/// <summary>
		/// The attributes that show the case's summary while the mouse is over a link to it.
		/// </summary>
		internal string CaseIdHoverJS(string sBug)
		{
			return "onmouseover=\"return caseIdMouseOver(event, " + sBug + ");\" onmouseout=\"return caseIdMouseOut(event);\"";
		}

		/// <summary>
		/// Whether "case 12" is no reference after all: number 0, or a number going on as a
		/// decimal or version ("Case 1.5").
		/// </summary>
		internal bool IsCaseLinkFalsePositive(Match match, int ixBug)
		{
			string s = match.Result("$_");
			int ichAfter = match.Index + match.Length;
			if (ixBug <= 0) return true;
			return ichAfter + 1 < s.Length && (s[ichAfter] == '.' || s[ichAfter] == ',') && char.IsDigit(s[ichAfter + 1]);
		}

		/// <summary>
		/// Replaces each srePattern followed by a number in sText, where fxnIsOk allows it, by
		/// fxnReplacePattern's replacement ($1 the text before the number, $2 the number).
		/// </summary>
		internal string ReplaceSectionString(string srePattern, string sText, Function<Match, int, bool> fxnIsOk, Function<int, string> fxnReplacePattern)
		{
			Function<Match, string> fxn;
			if (string.IsNullOrEmpty(sText)) return sText ?? "";
			fxn = new Lambda_ReplaceSectionString_137().__Create(this, REPLACE_X_OK, sText, fxnIsOk, srePattern, fxnReplacePattern, RegexOptions.IgnoreCase);
			return Regex.Replace(sText, srePattern + "([0-9]+)\\b", m => fxn(m), RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Links "case 12", "bug 12"... to the cases the user may read.
		/// </summary>
		internal string ReplaceBugString(string s)
		{
			CBug oBug = new CBug();
			// FB_CASE may be one of the fixed words ("Case" in English): each pattern runs once, or
			// its second run would link the text of the links made by the first.
			foreach (string sPattern in System.Linq.Enumerable.Distinct(CBugRelationList.RG_BUG_PATTERN()))
			{
				s = ReplaceSectionString(sPattern, s, new Lambda_ReplaceBugString_140().__Create(this, oBug), new Lambda_ReplaceBugString_141().__Create(this));
			}
			return s;
		}

		/// <summary>
		/// Links "W12", "article 12"... to the wiki pages the user may read.
		/// </summary>
		internal string ReplaceWikiString(string s)
		{
			CWikiPage oWikiPage = new CWikiPage();
			foreach (string sPattern in CBugRelationList.RG_WIKI_PATTERN())
			{
				s = ReplaceSectionString(sPattern, s, new Lambda_ReplaceWikiString_138().__Create(this, oWikiPage), new Lambda_ReplaceWikiString_139().__Create(this));
			}
			return s;
		}

		/// <summary>
		/// The links of a case's text (HTML): case and wiki references, addresses and mail
		/// addresses.
		/// </summary>
		internal string TranslateTextIntoLinks(string sText, int ixBug)
		{
			return TranslateTextIntoLinksImpl(0, sText, IsNormalUser(), false, true, IsNormalUser(), ixBug);
		}

		/// <summary>
		/// The links of a mail's body. Unless fShowQuoted, the quoted part of the mail (from its
		/// first line starting with "&gt;") is left out for a link that fetches it.
		/// </summary>
		internal string TranslateTextIntoLinksEmail(int ixBugEvent, string sBodyHTML, bool fShowQuoted, int ixBug)
		{
			return TranslateTextIntoLinksImpl(ixBugEvent, sBodyHTML, IsNormalUser(), true, fShowQuoted, IsNormalUser(), ixBug);
		}

		/// <summary>
		/// Links in the text outside tags and existing links: case references with fCaseLinks,
		/// wiki references with fWikiLinks, addresses and mail addresses always. A mail (fEmail)
		/// loses its quoted part unless fShowQuoted (TranslateTextIntoLinksEmail).
		/// </summary>
		internal string TranslateTextIntoLinksImpl(int ixBugEvent, string sText, bool fCaseLinks, bool fEmail, bool fShowQuoted, bool fWikiLinks, int ixBug)
		{
			StringBuilder sb = new StringBuilder();
			int ich = 0;
			int cAnchorDepth = 0;
			string sQuoted = "";
			sText = sText ?? "";
			if (fEmail && !fShowQuoted)
			{
				Match m = Regex.Match(sText, "(^|\\n|<br\\s*/?>)\\s*(&gt;|>)", RegexOptions.IgnoreCase);
				if (m.Success && m.Index > 0)
				{
					sQuoted = "<div class=\"quotedText\" ixBugEvent=\"" + ixBugEvent + "\"><a href=\"#\" onclick=\"return showQuotedText(this, " + ixBugEvent + ");\">" + FB_SHOW_QUOTED_TEXT + "</a></div>";
					sText = sText.Substring(0, m.Index);
				}
			}
			foreach (Match mTag in s_reTag.Matches(sText))
			{
				sb.Append(cAnchorDepth > 0 ? sText.Substring(ich, mTag.Index - ich) : LinksInText(sText.Substring(ich, mTag.Index - ich), fCaseLinks, fWikiLinks));
				sb.Append(mTag.Value);
				if (Regex.IsMatch(mTag.Value, "^<a[\\s>]", RegexOptions.IgnoreCase)) cAnchorDepth++;
				else if (Regex.IsMatch(mTag.Value, "^</a\\s*>", RegexOptions.IgnoreCase) && cAnchorDepth > 0) cAnchorDepth--;
				ich = mTag.Index + mTag.Length;
			}
			sb.Append(cAnchorDepth > 0 ? sText.Substring(ich) : LinksInText(sText.Substring(ich), fCaseLinks, fWikiLinks));
			return sb.ToString().Replace("<fb:x>", "").Replace("</fb:x>", "") + sQuoted;
		}

		// The links of a piece of text that holds no tags. Wiki references go first: their link
		// text is marked (fb:x) so the case patterns leave it alone.
		private string LinksInText(string s, bool fCaseLinks, bool fWikiLinks)
		{
			if (s.Length == 0) return s;
			s = s_reURL.Replace(s, m => URLLink(m.Value));
			s = s_reEmail.Replace(s, m => IsInsideMarked(s, m.Index) ? m.Value : "<a href=\"mailto:" + m.Value + "\"><fb:x>" + m.Value + "</fb:x></a>");
			if (fWikiLinks) s = ReplaceWikiString(s);
			if (fCaseLinks) s = ReplaceBugString(s);
			return s;
		}

		// The link of an address found in text; punctuation that ends the sentence stays after it.
		private static string URLLink(string sURL)
		{
			string sAfter = "";
			while (sURL.Length > 0 && ".,;:!?)".IndexOf(sURL[sURL.Length - 1]) >= 0 && !sURL.EndsWith("&amp;"))
			{
				sAfter = sURL[sURL.Length - 1] + sAfter;
				sURL = sURL.Substring(0, sURL.Length - 1);
			}
			return "<a href=\"" + (sURL.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" : "") + sURL + "\" target=\"_blank\"><fb:x>" + sURL + "</fb:x></a>" + sAfter;
		}

		// Whether position ich of s lies in a link made above (inside <a ...> or <fb:x>...</fb:x>).
		private static bool IsInsideMarked(string s, int ich)
		{
			int ichOpen = s.LastIndexOf("<a ", ich, StringComparison.Ordinal);
			return ichOpen >= 0 && s.IndexOf("</a>", ichOpen, StringComparison.Ordinal) > ich;
		}
	}
}
