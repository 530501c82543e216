using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// What a search shows besides the case list: the wiki and discussion hits, the search tips
	/// and the notice that results are incomplete.
	/// </summary>
	internal partial class __Global : GlobalBase
	{
		public string FB_SEARCH_RESULTS_INCOMPLETE, FB_SEARCH_TIPS, FB_SEARCH_TIPS_ADVANCED_INTRO, FB_SEARCH_TIPS_ADVANCED_TITLE;
		public string FB_SEARCH_TYPE_DISCUSSTOPIC, FB_SEARCH_TYPE_DISCUSSTOPIC_ALL, FB_SEARCH_TYPE_WIKIPAGE, FB_SEARCH_TYPE_WIKIPAGE_ALL;

		/// <summary>
		/// The wiki pages (sType SEARCH_TYPE_WIKIPAGE) or discussion topics the current search
		/// finds, at most oDetails.nSearchLimitOther of them, as a list of links (with a preview
		/// of each page outside grid view) and a link to all of them when there are more. The
		/// number shown goes to oDetails.cWikiResults or cDiscussResults; nothing is written
		/// when there is none.
		/// </summary>
		[Picture]
		internal void ShowGenericSearchDetails(string sType, bool fGridView, ListDetails oDetails)
		{
			bool fWiki = sType == SEARCH_TYPE_WIKIPAGE;
			CSortReducingHits hits = (CSortReducingHits)GetSearchHits(oDetails.nSearchLimitOther, 0, false, sType);
			CHitCount hitcount = hits.CountFast;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int c = 0;
			foreach (string sIx in hits.GetIndexListAsString().Split(','))
			{
				int ix = Conversion.CLng(sIx);
				if (ix <= 0) continue;
				if (fWiki)
				{
					CWikiPage page = new CWikiPage();
					if (!page.Load(ix, false, false, true)) continue;
					sb.Append("<li>").Append(page.GetWikiPageLinkHtml());
					if (!fGridView) sb.Append("<br /><span class=\"searchPreview\">").Append(page.GetBodyPreviewHtml()).Append("</span>");
					sb.Append("</li>");
				}
				else
				{
					CDiscussTopic topic = new CDiscussTopic();
					if (!topic.Load(ix)) continue;
					sb.Append("<li><a href=\"").Append(HtmlAttributeEncode(GetThreadURL(GetReadonlyDiscussGroup(topic.ixDiscussGroup), topic)))
						.Append("\">").Append(UnicodeClean(topic.sHeadline)).Append("</a></li>");
				}
				c++;
			}
			if (fWiki) oDetails.cWikiResults = c;
			else oDetails.cDiscussResults = c;
			if (c == 0) return;
			Response.Write("<div class=\"searchResultsOther\"><h3>" + (fWiki ? FB_SEARCH_TYPE_WIKIPAGE : FB_SEARCH_TYPE_DISCUSSTOPIC) + "</h3><ul>");
			Response.Write(sb.ToString());
			Response.Write("</ul>");
			// The link searches again for this type alone, which shows three times as many.
			if (hitcount.c > c || !hitcount.fExact)
			{
				Response.Write("<p>" + InsertURL(Swap1(fWiki ? FB_SEARCH_TYPE_WIKIPAGE_ALL : FB_SEARCH_TYPE_DISCUSSTOPIC_ALL, Conversion.CStr(hitcount.c)),
					"default.asp?pg=pgList" + SearchStringImpl(0, fWiki ? " type:wiki" : " type:discuss")) + "</p>");
			}
			Response.Write("</div>");
		}

		/// <summary>
		/// Shown under a search that found nothing: how to search, and a link to the help on the
		/// advanced search syntax.
		/// </summary>
		internal void ShowSearchTips()
		{
			Response.Write("<div class=\"searchTips\"><p>" + FB_SEARCH_TIPS + "</p>");
			Response.Write("<p><b>" + FB_SEARCH_TIPS_ADVANCED_TITLE + "</b> " + InsertURL(FB_SEARCH_TIPS_ADVANCED_INTRO, "default.asp?pg=pgSearchHelp") + "</p></div>");
		}

		/// <summary>
		/// The notice that the search index is incomplete. While a list is being gathered
		/// (g_fSkipIncompleteError) the first call only marks it (g_fPrintedIncompleteError), and
		/// ShowDetails prints it above the results.
		/// </summary>
		internal void PrintIncompleteError()
		{
			if (g_fSkipIncompleteError && !g_fPrintedIncompleteError)
			{
				g_fPrintedIncompleteError = true;
				return;
			}
			Response.Write("<p class=\"searchIncomplete\">" + FB_SEARCH_RESULTS_INCOMPLETE + "</p>");
		}
	}
}
