using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The frame of a page: the HTML head and the navigation bar before what the page writes,
	/// the end of the document after it.
	/// </summary>
	internal class CChrome
	{
		// The pages that answer with something other than an HTML page (feeds, files, plugin
		// output, graph variables, answers to scripts), which the frame must not wrap.
		private static readonly string[] rgsPgNoChrome = { "pgRss", "pgDownload", "pgPluginRaw", "pgPluginBinary", "pgPluginStatic", "pgTextToImage", "pgGraphVars",
			"pgIsNewVersionAvailable", "pgGetPersonID", "pgGetPersonIDNormalUser", "pgGetPluginID", "pgGetSupportContractState" };

		private __Global g
		{
			get { return __Global.__Current; }
		}

		/// <summary>
		/// Whether the page of this request is shown in the frame: not for the partial (a la
		/// carte) answers that scripts ask for, nor for the pages above.
		/// </summary>
		internal bool ShouldShow()
		{
			return !g.fAlaCarte && System.Array.IndexOf(rgsPgNoChrome, g.pg) < 0;
		}

		[Picture]
		internal void WrapWithChrome(string sHtml)
		{
			Wrap(sHtml, g.pg == "pgWiki" || g.pg == "pgWikiDiff");
		}

		/// <summary>
		/// The frame of a wiki page (g_ixWikiPage) whatever the page asked for, as plugins
		/// showing wiki content ask for it.
		/// </summary>
		[Picture]
		internal void WrapWithWikiChrome(string sHtml)
		{
			Wrap(sHtml, true);
		}

		// The title is the product's unless the page is of a wiki, a discussion group or a wiki
		// view, which name it; a wiki page gets its article bar (and its draft shown) when it
		// has one, and robots may follow its links.
		private void Wrap(string sHtml, bool fWiki)
		{
			string sTitle = g.FB_DRATARA;
			bool fArticleBar = false;
			bool fDraft = false;
			if (fWiki)
			{
				fArticleBar = g.WikiGetMetaInfo(g.pg, g.g_ixWikiPage, ref sTitle, ref fDraft);
			}
			else if (g.pg == "pgWikiIndex")
			{
				CWikiViewIndex.GetPageTitle(ref sTitle);
			}
			else if (g.pg != null && (g.pg.StartsWith("pgDiscuss") || g.pg == "pgSearchDiscussGroup"))
			{
				g.DiscussGetTitle(g.pg, g.ixDiscussGroup, g.ixDiscussTopicParent, ref sTitle);
			}
			g.HtmlHeader(sTitle, !fWiki, "");
			if (g.Apps().Platform.IsPgPlatformChrome(g.pg))
			{
				g.PlatformNavBar();
			}
			else
			{
				g.NavBar(fArticleBar, fDraft);
			}
			g.Response.Write(sHtml);
			g.HtmlFooter();
		}
	}

	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The keys a person may choose to type before a snippet's name (each one a character
		/// that may stand in an id, as the options page writes them).
		/// </summary>
		internal const string SNIPPET_KEYS = "`~!@#$%^*\\";

		private CChrome g_chrome;

		internal CChrome Chrome()
		{
			if (g_chrome == null) g_chrome = new CChrome();
			return g_chrome;
		}

		/// <summary>
		/// The stylesheets of a page: the site's (styles.asp; with fForceMediaPrint its print
		/// layout applies on screen too), the plugins', then sExtraCSS.
		/// </summary>
		[Picture]
		internal void LoadStyles(string sExtraCSS, bool? fForceMediaPrint)
		{
			Response.Write("<link type=\"text/css\" rel=\"stylesheet\" href=\"styles.asp?" + (fForceMediaPrint.GetValueOrDefault() ? "fForceMediaPrint=1&amp;" : "") + JS_VERSION + "\" />");
			PluginCSSTags();
			if (!IsNothingOrEmpty(sExtraCSS))
			{
				Response.Write("<style type=\"text/css\">" + sExtraCSS + "</style>");
			}
		}

		/// <summary>
		/// A priority as users see it, its number and name: "3 – Must Fix" (plain text).
		/// </summary>
		internal string PriorityDisplay(int ixPriority, string sPriority)
		{
			return ixPriority + " \u2013 " + sPriority;
		}

		/// <summary>
		/// The sort of the list being drawn, which the column headings show (GetSortState).
		/// </summary>
		internal CFilterSort SortState;

		// The layout DiscussLayoutBegin opened, for DiscussLayoutEnd to close.
		private CDiscussLayout g_discussLayout;

		/// <summary>
		/// Opens the page of a discussion group in the site's discussion layout (the styles and
		/// the top of the appearance settings, the group's side bar, then the main column under
		/// the group's name, tag line and feed link);
		/// false, with nothing written, when the group cannot be read. DiscussLayoutEnd closes it.
		/// </summary>
		internal bool DiscussLayoutBegin(int ixDiscussGroup, int? ixDiscussTopic = null)
		{
			CDiscussGroup dg = GetReadonlyDiscussGroup(ixDiscussGroup);
			if (dg == null || !dg.IsReadable())
			{
				return false;
			}
			g_discussLayout = new CDiscussLayout();
			g_discussLayout.Load();
			if (!IsNothingOrEmpty(g_discussLayout.sStylesCSS))
			{
				Response.Write("<style type=\"text/css\">" + g_discussLayout.sStylesCSS + "</style>");
			}
			Response.Write(g_discussLayout.sTopHTML);
			Response.Write("<table cellspacing=\"0\" cellpadding=\"0\"><tr><td class=\"discussSideBar\" valign=\"top\" style=\"width:" + g_discussLayout.cPixelsLeftSidebar + "px\">" + dg.sSidebarHTML + "</td>");
			Response.Write("<td valign=\"top\" style=\"width:" + g_discussLayout.cPixelsMain + "px\"><div class=\"discuss\">");
			Response.Write("<span class=\"rss\"><a href=\"default.asp?pg=pgRss&amp;ixDiscussGroup=" + ixDiscussGroup + "\"><img src=\"" + StaticContentUrl("images/rss.gif") + "\" alt=\"\" border=\"0\" /> <span>" + FB_RSS + "</span></a></span>");
			Response.Write("<h1 class=\"discuss\"><a href=\"default.asp?pg=pgDiscussTopics&amp;ixDiscussGroup=" + ixDiscussGroup + "\">" + UnicodeClean(dg.sFullName) + "</a></h1>");
			Response.Write("<p class=\"discuss\">" + dg.sTagLineHTML + "</p></div>");
			return true;
		}

		internal void DiscussLayoutEnd()
		{
			Response.Write("</td></tr></table>");
			if (g_discussLayout != null)
			{
				Response.Write(g_discussLayout.sBottomHTML);
				g_discussLayout = null;
			}
		}

		/// <summary>
		/// One post of a thread. The first (sHeadline still null) puts the thread's headline above
		/// it and sets sHeadline. A post that is spam or not yet decided is struck out or greyed;
		/// the group's moderators get the link that deletes or restores it, and in review mode
		/// the post under review (ixDiscussTopicToReview) is framed with the choices that file it
		/// and go on to the next one. dtLastPost becomes the post's date.
		/// </summary>
		internal void ShowSingleComment(CDiscussTopic d, CPerson p, int ixDiscussGroup, int ixDiscussTopicParent, bool fReviewMode, int ixDiscussTopicToReview, ref string sHeadline, ref System.DateTime dtLastPost)
		{
			string sState = d.nSpamState == SpamState.Spam ? "Spam" : d.nSpamState == SpamState.Undecided ? "Undecided" : "";
			bool fReview = fReviewMode && d.ixDiscussTopic == ixDiscussTopicToReview;
			string sUrlDelete;

			dtLastPost = d.dt;
			if (sHeadline == null)
			{
				sHeadline = d.sHeadline;
				Response.Write("<h3 class=\"discuss" + sState + "\">" + UnicodeClean(d.sHeadline) + "</h3>");
			}
			Response.Write("<a name=\"discussTopic" + d.ixDiscussTopic + "\"></a>");
			if (fReview)
			{
				Response.Write("<div class=\"discussReview\">");
			}
			Response.Write("<div class=\"discussBody" + sState + "\">" + TranslateTextIntoLinksImpl(0, StripBelow32(d.sPost), IsNormalUser(), false, false, IsNormalUser(), -1) + "</div>");
			Response.Write("<div class=\"discussSign\">" + (IsNothingOrEmpty(d.sURL) || !IsLikelyURL(d.sURL) ? UnicodeClean(d.sFullName) : "<a href=\"" + HtmlAttributeEncode(GetCompleteURL(d.sURL)) + "\" rel=\"nofollow\">" + UnicodeClean(d.sFullName) + "</a>")
				+ " &nbsp; " + CTZsDateTimeFromUTC(d.dt) + "</div>");
			// A post that holds its author's address can be answered privately (pgComposeEmailReply).
			if (WellFormedEmail(d.sEmail))
			{
				Response.Write("<div class=\"discussReply\"><a href=\"default.asp?pg=pgComposeEmailReply&amp;ixDiscussGroup=" + ixDiscussGroup + "&amp;ixDiscussTopicParent=" + ixDiscussTopicParent
					+ "&amp;ixDiscussTopic=" + d.ixDiscussTopic + "\">" + FB_REPLY + "</a></div>");
			}
			if (IsDiscussGroupAdmin(ixDiscussGroup))
			{
				Response.Write("<div class=\"discussAdmin\">");
				if (fReview)
				{
					Response.Write("<a href=\"" + HtmlAttributeEncode(GetMoveAndReviewURL(ixDiscussGroup, IntRequest("ixAreaReview"), d.ixDiscussTopic, 1)) + "\" class=\"skinnyButton\">" + FB_SPAM + "</a> ");
					Response.Write("<a href=\"" + HtmlAttributeEncode(GetMoveAndReviewURL(ixDiscussGroup, IntRequest("ixAreaReview"), d.ixDiscussTopic, 0)) + "\" class=\"skinnyButton\">" + FB_POST + "</a>");
				}
				else
				{
					sUrlDelete = "default.asp?" + ProtectedURLPre("preDiscussDelete") + "&pg=pgDiscussThread&ixDiscussGroup=" + ixDiscussGroup + "&ixDiscussTopicParent=" + ixDiscussTopicParent
						+ "&ixDiscussTopic=" + d.ixDiscussTopic + "&fDeleted=" + (d.nSpamState == SpamState.Spam ? 0 : 1) + GetSTopicFocus(d.ixDiscussTopic);
					Response.Write("<a href=\"" + HtmlAttributeEncode(sUrlDelete) + "\">" + (d.nSpamState == SpamState.Spam ? FB_UNDELETE : FB_DELETE) + "</a>");
					// The post becomes a new case (pgEditBug fills it from ixDiscussTopic).
					Response.Write(" <a href=\"default.asp?pg=pgEditBug&amp;command=new&amp;ixDiscussTopic=" + d.ixDiscussTopic + "\">" + FB_NEW_BUG + "</a>");
				}
				Response.Write("</div>");
			}
			if (fReview)
			{
				Response.Write("</div>");
			}
		}

		/// <summary>
		/// The address of the styles of wiki ixWiki's template (styles.asp, WikiStyles); with
		/// fRewrite the rules are made to apply within the wiki's part of the page, without for
		/// a frame of their own such as the editor's.
		/// </summary>
		internal string WikiStylesheetUrl(int ixWiki, bool fRewrite)
		{
			CWiki wiki = new CWiki();
			int ixTemplate = wiki.Load(ixWiki) ? wiki.ixTemplate : 1;
			return "styles.asp?ixTemplate=" + ixTemplate + "&fRewrite=" + IntFromBool(fRewrite) + "&" + JS_VERSION;
		}

		/// <summary>
		/// The stylesheet of the template of wiki ixWiki, for the wiki content of the page.
		/// </summary>
		[Picture]
		internal void ShowWikiStyleSheet(int ixWiki, bool fArticlePage, bool fEditing, bool fUnwrittenArticle, bool? fRewrite = null)
		{
			Response.Write("<link type=\"text/css\" rel=\"stylesheet\" href=\"" + HtmlAttributeEncode(WikiStylesheetUrl(ixWiki, fRewrite.GetValueOrDefault(true))) + "\" />");
		}
	}
}
