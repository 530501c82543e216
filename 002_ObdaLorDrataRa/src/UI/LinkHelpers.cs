using System.Text;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	// Links to cases, wiki pages and discussions coloured by what the user has seen of them,
	// the favorites list, and the tags of a case or page.
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The class of a link to a case, from our record of what the user has seen: "vb" once he
		/// has seen its latest event, "uvb" before (styles.asp colours both, whatever the
		/// browser's history says).
		/// </summary>
		internal string GetBugLinkClass(int ixBugEventLatest, int ixBugEventLastView)
		{
			return ixBugEventLastView > 0 && ixBugEventLastView >= ixBugEventLatest ? "vb" : "uvb";
		}

		/// <summary>
		/// As GetBugLinkClass for a wiki page (its revisions); with no view on record, "uvd",
		/// which leaves the colour to the browser's history.
		/// </summary>
		internal string GetWikiLinkClass(int ixRevisionLatest, int ixRevisionLastView)
		{
			return ixRevisionLastView > 0 ? GetBugLinkClass(ixRevisionLatest, ixRevisionLastView) : "uvd";
		}

		/// <summary>
		/// As GetWikiLinkClass for a discussion (its latest reply).
		/// </summary>
		internal string GetDiscussLinkClass(int ixDiscussTopicLatest, int ixDiscussTopicLastView)
		{
			return ixDiscussTopicLastView > 0 ? GetBugLinkClass(ixDiscussTopicLatest, ixDiscussTopicLastView) : "uvd";
		}

		/// <summary>
		/// A link (sURL) to case ixBug around sHtml, with the attributes sParams, coloured by
		/// GetBugLinkClass, and (unless fCaseIdHover is false) the case's summary shown while
		/// the mouse is over it.
		/// </summary>
		internal string BugLinkWithProperties(string sURL, int ixBug, string sHtml, string sParams, int ixBugEventLatest, int ixBugEventLastView, bool? fCaseIdHover = null)
		{
			return "<a href=\"" + sURL + "\" class=\"" + GetBugLinkClass(ixBugEventLatest, ixBugEventLastView) + "\" " + (sParams ?? "")
				+ (fCaseIdHover.GetValueOrDefault(true) ? " " + CaseIdHoverJS(Conversion.CStr(ixBug)) : "") + ">" + sHtml + "</a>";
		}

		/// <summary>
		/// A link (sURL) to a discussion named sHeadline, in the classes sClass (its spam state)
		/// and GetDiscussLinkClass.
		/// </summary>
		internal string DiscussTopicLinkWithClass(string sURL, string sHeadline, string sClass, int ixDiscussTopicLatest, int ixDiscussTopicLastView)
		{
			return "<a href=\"" + HtmlAttributeEncode(sURL) + "\" class=\"" + HtmlAttributeEncode(sClass) + " " + GetDiscussLinkClass(ixDiscussTopicLatest, ixDiscussTopicLastView) + "\">" + UnicodeClean(sHeadline) + "</a>";
		}

		/// <summary>
		/// Whether the item is a favorite of the user, for the script of its star (1 or 0).
		/// </summary>
		internal void IsFavoriteAlaCarte(string sType, int ixItem)
		{
			XMLElement("fFavorite", Conversion.CStr(IntFromBool(IsFavorite(sType, ixItem))));
		}

		/// <summary>
		/// A link to wiki page ixWikiPage named sText, coloured by GetWikiLinkClass.
		/// </summary>
		internal string WikiPageLink(int ixWikiPage, string sText, int ixRevision, int ixRevisionLastView)
		{
			return "<a href=\"" + HtmlAttributeEncode(Url.WikiPageViewUrl(ixWikiPage)) + "\" class=\"" + GetWikiLinkClass(ixRevision, ixRevisionLastView) + "\">" + UnicodeClean(sText) + "</a>";
		}

		/// <summary>
		/// The favorites (starred) list of the person signed in; 0 while he has none.
		/// </summary>
		internal int GetixDocListFavorites()
		{
			CCmd cmd;
			if (GetPersonID() <= 0) return 0;
			cmd = GetCmd("SELECT MIN(ixDocList) FROM DocList WHERE ixPerson = ? AND fFavorites = 1", "I");
			cmd.SetParam(1, GetPersonID());
			return cmd.ExecuteScalarInt32(0);
		}

		internal int CountFavorites()
		{
			CCmd cmd;
			int ixDocList = GetixDocListFavorites();
			if (ixDocList <= 0) return 0;
			cmd = GetCmd("SELECT COUNT(*) FROM DocListItem WHERE ixDocList = ?", "I");
			cmd.SetParam(1, ixDocList);
			return cmd.ExecuteScalarInt32(0);
		}

		/// <summary>
		/// "axis:value", the value quoted as the search query parser writes it back.
		/// </summary>
		internal string BuildAxis(string sAxis, string sValue)
		{
			string sQuoted;
			if (Strings.InStr(sValue, "\"") == 0)
			{
				sQuoted = "\"" + sValue + "\"";
			}
			else if (Strings.InStr(sValue, "'") == 0)
			{
				sQuoted = "'" + sValue + "'";
			}
			else
			{
				sQuoted = "\"" + sValue.Replace("\"", "\\\"") + "\"";
			}
			return sAxis + ":" + sQuoted;
		}

		/// <summary>
		/// The tags of a case or wiki page. Read only (fReadOnly), each is a link to the search
		/// for it (in wiki ixWiki when given), side by side or (fHorizontal false) one a line,
		/// or only its name when fLinks is false. Otherwise the field sTags (id sId) holds them
		/// separated by commas, as TagsRequest reads them; sInputAttrs go into it; fShowLabel
		/// false leaves out its label.
		/// </summary>
		[Picture]
		internal void TagWidget(string[] rgsTags, bool fReadOnly, bool? fHorizontal = null, bool? fLinks = null, string sInputAttrs = null, string sId = null, int? ixWiki = null, bool? fShowLabel = null)
		{
			StringBuilder sb = new StringBuilder();
			rgsTags = rgsTags ?? new string[0];
			if (fReadOnly)
			{
				foreach (string sTag in rgsTags)
				{
					if (sb.Length > 0) sb.Append(fHorizontal.GetValueOrDefault(true) ? ", " : "<br />");
					sb.Append(fLinks.GetValueOrDefault(true) ? "<a class=\"tag\" href=\"" + HtmlAttributeEncode(TagSearchUrl(sTag, ixWiki)) + "\">" + UnicodeClean(sTag) + "</a>" : UnicodeClean(sTag));
				}
				Response.Write("<span class=\"tags\">" + sb.ToString() + "</span>");
				return;
			}
			sId = IsNothingOrEmpty(sId) ? "sTags" : sId;
			if (fShowLabel.GetValueOrDefault(true))
			{
				Response.Write("<label for=\"" + HtmlAttributeEncode(sId) + "\">" + FB_TAGS + "</label> ");
			}
			Response.Write("<input type=\"text\" name=\"sTags\" id=\"" + HtmlAttributeEncode(sId) + "\" class=\"dlgText\" autocomplete=\"off\" title=\"" + HtmlAttributeEncode(FB_EXPLAIN_TAGS)
				+ "\" value=\"" + HtmlAttributeEncode(string.Join(", ", rgsTags)) + "\" " + (sInputAttrs ?? "") + " />");
		}

		// The search for the items tagged sTag: the pages of wiki ixWiki, else the case list.
		private string TagSearchUrl(string sTag, int? ixWiki)
		{
			string sSearch = Url.UrlEncode(BuildAxis(FB_SEARCH_AXIS_TAG, sTag));
			if (ixWiki.HasValue && ixWiki.Value > 0)
			{
				return "default.asp?pg=pgSearchWiki&ixWiki=" + ixWiki.Value + "&sSearchFor=" + sSearch;
			}
			return "default.asp?pre=preMultiSearch&pg=pgList&search=2&searchFor=" + sSearch;
		}
	}
}
