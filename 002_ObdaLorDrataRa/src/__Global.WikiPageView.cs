/*
 * Renders the wiki page screens. It builds the article bar of star, new, view, edit, history and
 * info links; wraps article and non-article bodies in the page's template and the wiki stylesheet;
 * and writes the hidden textarea the rich editor reads. It also handles revision diffs,
 * plugin-supplied info blocks, the reply to an à la carte upload, and the lists of linked pages
 * and cases. Most methods write HTML straight to Response, while CreateArticleBarLinks captures
 * ArticleBarLink output as strings through Response.PictureOf. The methods read request state held
 * on the partial class (pg, sCommand, g_ixWikiPage, g_ixTemplate, errMain), so that state must
 * already be set for the request.
 */
using System;
using System.DirectoryServices;
using System.Text.RegularExpressions;

using WRuntimeM = Wasabi.Runtime;

using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.Plugins;
using ObdaLor.DrataRa.Plugins.Interfaces;




namespace ObdaLor.DrataRa
{
internal partial class __Global : WRuntimeM::GlobalBase
{

	/// <summary>
	/// Display strings for the bar and page titles; the FB_WIKI_*_TITLE ones are passed to Swap1
	/// together with the page's headline.
	/// </summary>
	public string FB_DRAFT;
	public string FB_HISTORY;
	public string FB_INFO;
	public string FB_NEW;
	public string FB_RSS_WIKI_TITLE;
	public string FB_VIEW;
	public string FB_WIKI_DIFF_TITLE;
	public string FB_WIKI_HISTORY_TITLE;
	public string FB_WIKI_INFO_TITLE;

	/// <summary>
	/// Returns rendered links keyed "star", "new", "view", "edit", "history" and "info". A template
	/// edit or template diff gets at most "edit" and "history". Every other page, a wiki page, can
	/// get any of the six. fDraftAvailable marks the edit link as having a draft.
	/// </summary>
	internal WRuntimeM::WasabiDictionary<string> CreateArticleBarLinks(bool fDraftAvailable)
	{
		WRuntimeM::WasabiDictionary<string> mapRet = new WRuntimeM::WasabiDictionary<string>();
		int nId = 0;
		string sUrlBase = null;
		IDiffable oDiffable = null;
		// On template pages the bar refers to the current template. Otherwise it refers to the
		// current wiki page, and each case yields its own URL base and diffable object.
		bool fIsTemplateEdit = pg == "pgEditTemplate" || pg == "pgTemplateDiff";
		if (fIsTemplateEdit)
		{
			nId = g_ixTemplate;
			sUrlBase = "default.asp?pg=pgEditTemplate&amp;ixTemplate=" + nId;
			oDiffable = new CTemplate(nId);
		}
		else
		{
			nId = g_ixWikiPage;
			sUrlBase = "default.asp?pg=pgWiki&amp;ixWikiPage=" + nId;
			oDiffable = LoadWikiPage(nId);
		}

		// Every link below appends only its command name to this base, for example
		// "...ixWikiPage=5&amp;command=edit".
		sUrlBase += "&amp;command=";

		// An item that did not load, or that the user cannot write, gets an empty map, so no bar
		// links are shown.
		if (oDiffable.fLoaded && oDiffable.CanWrite())
		{
			string sEditUrl = sUrlBase + "edit";
			string sInfoUrl = sUrlBase + "info";
			string sHistoryUrl = sUrlBase + "history";

			bool fDiffing = pg == "pgWikiDiff" || pg == "pgTemplateDiff";
			// View is selected only when no other command is active and no nRevision is in the
			// request. While an old revision is shown, the view link stays a live link back to the
			// page.
			bool fViewMode = !fDiffing && !(sCommand == "edit") && !(sCommand == "history") && !(sCommand == "info") && Wasabi.Runtime.Strings.Len(Request["nRevision"]) == 0;
			bool fEditMode = !fDiffing && (sCommand == "edit" || (fIsTemplateEdit && IsNothingOrEmpty(sCommand))); // a blank sCommand counts as edit for template edits
			bool fHistoryMode = !fDiffing && sCommand == "history";
			bool fInfoMode = !fDiffing && sCommand == "info";

			if (!fIsTemplateEdit)
			{
				if (IsAnyUser())
				{
					// The favourite star is added only when IsAnyUser is true.
					mapRet["star"] = Response.PictureOf<string, int, string, bool?, string>(FavoriteToggleIcon, SEARCH_TYPE_WIKIPAGE, nId, null, null, "star");
				}

				// This link passes fJSOnly true, so ArticleBarLink gives it a no-op href and
				// script fills in the real URL.
				mapRet["new"] = Response.PictureOf<string, string, string, string, bool, bool?, string>(ArticleBarLink, "idNewArticle", "default.asp?" + EncodedProtectedUrlPre("preWikiNewPage") + "&amp;ixWikiPageParent=" + g_ixWikiPage + "&amp;ixWiki=" + oDiffable.ixParent, FB_NEW, NewIconOnly(""), false, true, null); 

				// From revision 2 on, the page's own URL is used. Otherwise an explicit view
				// command is built, for example nId 5 gives
				// "default.asp?pg=pgWiki&amp;command=view&amp;ixWikiPage=5".
				string sViewUrl = oDiffable.nRevision > 1 ? oDiffable.URL() : ("default.asp?pg=pgWiki&amp;command=view&amp;ixWikiPage=" + nId);

				mapRet["view"] = Response.PictureOf<string, string, string, string, bool, bool?, string>(ArticleBarLink, "idViewArticle", sViewUrl, FB_VIEW, ViewIconOnly(""), fViewMode, null, null);
			}

			// The draft class and the red draft note are added only when a draft exists and the
			// page is not already in edit mode.
			string sEditClass = (fDraftAvailable && sCommand != "edit") ? "articleBarDraftLink" : "";
			string sEditLink = Response.PictureOf<string, string, string, string, bool, bool?, string>(ArticleBarLink, "idEditArticle", sEditUrl, FB_EDIT, EditIconOnly(""), fEditMode, null, sEditClass);
			if (fDraftAvailable && sCommand != "edit")
			{
				sEditLink += "<span style=\"color:red\">&nbsp;(" + FB_DRAFT + ")</span>";
			}
			mapRet["edit"] = sEditLink;

			// Templates always get a history link. Wiki pages lose it when HideHistoryPage reports
			// the changes plugin as active.
			if (fIsTemplateEdit || !HideHistoryPage())
			{
				mapRet["history"] = Response.PictureOf<string, string, string, string, bool, bool?, string>(ArticleBarLink, "idViewHistory", sHistoryUrl, FB_HISTORY, HistoryIconOnly(""), fHistoryMode, null, null);
			}

			// Info appears only for wiki pages, and only when at least one info-display plugin is
			// registered.
			if (!fIsTemplateEdit && this.UseInfoPage())
			{
				mapRet["info"] = Response.PictureOf<string, string, string, string, bool, bool?, string>(ArticleBarLink, "idViewInfo", sInfoUrl, FB_INFO, InfoIconOnly(""), fInfoMode, null, null);
			}
		}
		return mapRet;
	}

	internal bool UseInfoPage()
	{
		bool result = false;

		// True when the plugin cache returns at least one plugin for the info-display interface.
		result = this.PluginCache().PluginsForInterface("IPluginWikiPageInfoDisplay").Length > 0;

		return result;
	}

	internal bool HideHistoryPage()
	{
		bool result = false;
		CPlugin wikiInfoPlugin = null;

		wikiInfoPlugin = this.PluginCache().PluginById("wikiinfochanges@obdalor.com");
		// True only when the plugin with this id is found, enabled and reports that it works.
		// ShowWikiInfo lists the same id in its preferred order.
		result = wikiInfoPlugin != null && wikiInfoPlugin.fEnabled && wikiInfoPlugin.Works();

		return result;
	}



	/// <summary>
	/// Writes an icon anchor (id plus "_icon") and a text anchor (id), both pointing at sUrl. When
	/// fSelected is true, no anchors are written: the icon appears bare and the text is in strong
	/// tags, so the current mode is not clickable. sClass goes only on the text anchor.
	/// </summary>
	[Wasabi.Runtime.Picture]
	internal void ArticleBarLink(string sId, string sUrl, string sText, string sIcon, bool fSelected, bool? fJSOnly = null, string sClass = null)
	{
		string sHrefDirect;

		if (fJSOnly == null)
		{
			fJSOnly = false;
		}
		if (null == sClass)
		{
			sClass = "";
		}

		sHrefDirect = "";
		// With fJSOnly the href is a no-op until the script below restores the real URL, so links
		// without script do nothing; the real URL has "&amp;" turned into "&" because it goes into
		// a script string, not an attribute.
		if (fJSOnly.Value)
		{
			// In Javascript we want to use & in place of the html encoded variant, &amp;
			sHrefDirect = WRuntimeM::Strings.Replace(sUrl, "&amp;", "&");
			sUrl = "javascript: void 0;";
		}
		if (!fSelected)
		{
			Response.Write("<a class=\"articleBarIconLink\" ");
			Response.Write(NoFollow());
			Response.Write(" href=\"");
			Response.Write(sUrl);
			Response.Write("\" id=\"");
			Response.Write(sId);
			Response.Write("_icon\">");
		}
		Response.Write(sIcon);
		if (!fSelected)
		{
			Response.Write("</a>");
		}

		if (!fSelected)
		{
			Response.Write("<a class=\"articleBarTextLink ");
			Response.Write(sClass);
			Response.Write("\" ");
			Response.Write(NoFollow());
			Response.Write(" href=\"");
			Response.Write(sUrl);
			Response.Write("\" id=\"");
			Response.Write(sId);
			Response.Write("\">");
		}
		else
		{
			Response.Write("<strong>");
		}
		Response.Write(sText);
		if (!fSelected)
		{
			Response.Write("</a>");
		}
		else
		{
			Response.Write("</strong>");
		}

		// The fix-up script runs only for unselected links, because selected ones have no anchors
		// to update. Each element is checked before its href is set.
		if (fJSOnly.Value && !fSelected)
		{
			Response.Write("<script>");
			Response.Write("var elLink1 = elById(\"");
			Response.Write(sId);
			Response.Write("_icon\");");
			Response.Write("var elLink2 = elById(\"");
			Response.Write(sId);
			Response.Write("\");");
			Response.Write("if (elLink1) elLink1.href = \"");
			Response.Write(sHrefDirect);
			Response.Write("\";");
			Response.Write("if (elLink2) elLink2.href = \"");
			Response.Write(sHrefDirect);
			Response.Write("\";");
			Response.Write("</script>");
		}
	}

	internal void WikiUploadFrame()
	{
		// The second argument is true only for IE6 over SSL.
		UploadFrame("iframeUploader", IsIE6() && IsSSL());
	}

	/// <summary>
	/// The view is recorded before rendering. An article still on revision 1 or lower is passed to
	/// the template as unwritten.
	/// </summary>
	internal void ViewArticleWikiPage(CWikiPage wikiPage, int? nRevision = null)
	{
		if (nRevision == null)
		{
			nRevision = -1;
		}

		wikiPage.RecordView();

		String sContents = "<div class=\"article-content\">" + wikiPage.BodyForView + "</div>";

		WrapWithTemplate(wikiPage, sContents, WikiRenderType.View, wikiPage.nRevision <= 1);
	}

	/// <summary>
	/// Builds the body in one of three ways. Search mode lists all articles when errQuery is empty,
	/// or shows errQuery as the message otherwise, and sets the headline to FB_SEARCH. A supplied
	/// sBody fills the template, with sHeadline overriding the headline only when non-empty. With
	/// neither, the template fills from the page alone.
	/// </summary>
	internal void ViewNonArticleWikiPage(CWikiPage oWikiPage, bool? fSearchResults = null, string errQuery = null, string sHeadline = null, string sBody = null)
	{
		String sContents = "";
		CTemplate oNavTemplate = new CTemplate();
		oNavTemplate.Load(oWikiPage.ixTemplate);
		if (fSearchResults == null)
		{
			fSearchResults = false;
		}
		if (null == errQuery)
		{
			errQuery = "";
		}
		if (null == sHeadline)
		{
			sHeadline = null;
		}
		if (null == sBody)
		{
			sBody = null;
		}

		if (fSearchResults.Value)
		{

			if (WRuntimeM::Strings.Len(errQuery) == 0)
			{
				//list all if search is empty
				sBody = Response.PictureOf<CWikiPage>(CWikiEditor.ShowArticleList, oWikiPage);
			}
			else
			{
				sBody = "<p><span class='color01'>" + errQuery + "</span></p>";
			}


			// This overwrites the headline on the passed page object itself, not on a copy.
			oWikiPage.sHeadline = FB_SEARCH;

			sContents = oNavTemplate.FillWith(oWikiPage, true, sBody);
		}
		else
		{
			if (sBody != null)
			{
				if (!IsNothingOrEmpty(sHeadline))
				{
					oWikiPage.sHeadline = sHeadline;
				}

				sContents = oNavTemplate.FillWith(oWikiPage, false, sBody);
			}
			else
			{
				sContents = oNavTemplate.FillWith(oWikiPage);
			}
		}

		// Non-article pages are never flagged as article or unwritten pages for the stylesheet.
		this.WrapWithWikiStylesheet(oWikiPage, sContents, false, false);
	}


	/// <summary>
	/// Closes whatever div the caller has open, writes the stylesheet and content inside a
	/// contentWikiView div, then opens mainAreaContinued. The surrounding markup must therefore
	/// have a div open before the call and must close one after it.
	/// </summary>
	internal void WrapWithWikiStylesheet(CWikiPage oWikiPage, string sContent, bool fArticlePage, bool fUnwrittenArticle)
	{
		Response.Write("</div><div class=\"contentWikiView\">");
		ShowWikiStyleSheet(oWikiPage.ixWiki, fArticlePage, false, fUnwrittenArticle);

		Response.Write(sContent);

		Response.Write("</div><div id=\"mainAreaContinued\">");
	}

	internal void WrapWithTemplate(CWikiPage oWikiPage, string sContent, WikiRenderType nRenderType, bool fUnwrittenArticle)
	{
		//template updating
		CTemplate oNavTemplate = new CTemplate();
		oNavTemplate.Load(oWikiPage.ixTemplate);

		// Every render type except NonArticle counts as an article page for the stylesheet.
		WrapWithWikiStylesheet(oWikiPage, oNavTemplate.FillWith(oWikiPage, null, sContent, nRenderType), nRenderType != WikiRenderType.NonArticle, fUnwrittenArticle);
	}

	/// <summary>
	/// In edit mode, the headline is written into the value attribute of a text input, and the
	/// closing quote and tag come after it. Otherwise it goes inside an inline h1, with an RSS icon
	/// first when showing history.
	/// </summary>
	internal void DoWikiHeadline(String sHeadline, int ixWikiPage, String sCommand)
	{
		if (sCommand == "edit")
		{
			Response.Write("<input type=\"text\" size=\"30\" maxlength=\"128\" class=\"wikiHeadlineEditable " + DlgEditBorderClass(errName) + "\" autocomplete=\"off\" name=\"sHeadline\" id=\"sHeadline\" value=\"");
		}
		else
		{
			Response.Write("<h1 style=\"display:inline;\">");

			if (sCommand == "history")
			{
				this.RSSTextIcon("rss.asp?ixWikiPage=" + ixWikiPage, FB_RSS_WIKI_TITLE, "align=\"right\"");
			}
		}

		Response.Write(UnicodeClean(sHeadline));

		if (sCommand == "edit")
		{
			Response.Write("\" />");
		}
		else
		{
			Response.Write("</h1>");
		}
	}

	internal void DoWikiEditable(CWikiPage oWikiPage)
	{
		WRuntimeM::RegExp Regex = new WRuntimeM::RegExp(null);
		String sBody;

		// The textarea is hidden; the editor script loaded below works from its contents.
		Response.Write("<textarea" + " id=\"sBody\" name=\"sBody\" " + "style=\"visibility:hidden;\">");

		Regex.Pattern = "<\\s*/\\s*textarea";
		Regex.IgnoreCase = true;
		Regex.Global = true;


		sBody = oWikiPage.BodyForEdit;
		// Ampersands are escaped first, so that the browser's one decoding of the textarea gives
		// the body back; "a&b" becomes "a&amp;b".
		sBody = WRuntimeM::Strings.Replace(sBody, "&", "&amp;");

		// The textarea body is cut short by any closing textarea tag, so such tags are escaped
		// after the ampersands, case-insensitively and with whitespace allowed, as in "< / TEXTAREA";
		// each is written as "&lt;/textarea", which reaches the editor as "</textarea".
		sBody = Regex.Replace(sBody, "&lt;/textarea");

		Response.Write(sBody);


		Response.Write("</textarea>");

		// The editor script is served from the static content URL.
		Response.Write("<script" + " type=\"text/javascript\"" + " src=\"" + StaticContentUrl("ckeditor/ckeditor.js?20101026095705") + "\"" + "></script>");
		// The edit form (WikiBegin) ends here; files for the page go up through iframeUploader.
		Response.Write("<input type=\"submit\" class=\"dlgButton\" value=\"" + FB_SAVE + "\" /></form><form method=\"post\" action=\"default.asp\" enctype=\"multipart/form-data\" target=\"iframeUploader\">"
			+ ProtectedFormPre("preWikiUpload") + "<input type=\"hidden\" name=\"ixWiki\" value=\"" + oWikiPage.ixWiki + "\" /><input type=\"hidden\" name=\"ixWikiPage\" value=\"" + oWikiPage.ixWikiPage
			+ "\" /><input type=\"hidden\" name=\"fAlaCarte\" value=\"1\" /><input type=\"file\" name=\"File1\" /> <input type=\"submit\" class=\"dlgButton\" value=\"" + FB_ATTACH_FILE + "\" /></form>");

	}

	[Wasabi.Runtime.Picture]
	internal void DoWikiHistory(CWikiPage oWikiPage)
	{
		ShowHistoryOf(oWikiPage, true);
	}


	/// <summary>
	/// A first revision below 1, or revision 1 paired with a negative second revision, falls back
	/// to the normal page request for sCommand. For example, (1, -1) falls back, while (2, -1)
	/// shows a source diff. That diff is shown only if the page loads and is writable; otherwise
	/// the main menu is shown.
	/// </summary>
	internal void ShowWikiDiff(int ixWikiPage, int nRevision1, int nRevision2)
	{
		if (nRevision1 < 1 || (nRevision1 == 1 && nRevision2 < 0))
		{
			this.HandleWikiPageRequest(sCommand);

		}
		else
		{
			CWikiPage oWikiPage = new CWikiPage(ixWikiPage);
			if (oWikiPage.fLoaded && oWikiPage.CanWrite())
			{
				this.ShowSourceDiff(ixWikiPage, nRevision1, nRevision2, true);
			}
			else
			{
				this.MainMenu();
			}
		}
	}


	/// <summary>
	/// Sorts the info plugins by CPluginArrange using the preferred order, then collects each
	/// plugin's blocks for a proxy of the page. A null result is skipped. A plugin that throws is
	/// recorded in PluginErrors and the remaining plugins still run. All collected blocks are
	/// rendered once at the end.
	/// </summary>
	[Wasabi.Runtime.Picture]
	internal void ShowWikiInfo(CWikiPage oWikiPage)
	{
		CPluginArrange pluginArrange;
		CPlugin[] plugins;
		bool fHasPluginsForInterface;
		CWikiPageInfoBlockList blockList;
		CPlugin plugin;
		ObdaLor.DrataRa.Plugins.Interfaces.IPluginWikiPageInfoDisplay pluginObject;
		CWikiPageInfoBlock[] blocks;

		String[] preferringOrder = { "wikiinfodetails@obdalor.com", "wikiinfochanges@obdalor.com", "wikiinfolinks@obdalor.com" };
		pluginArrange = new CPluginArrange(preferringOrder);

		plugins = this.PluginCache().PluginsForInterface("IPluginWikiPageInfoDisplay");

		fHasPluginsForInterface = true;
		Array.Sort(plugins, pluginArrange);

		blockList = new CWikiPageInfoBlockList();
		foreach (CPlugin pTemp in plugins)
		{
			plugin = pTemp;
			pluginObject = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginWikiPageInfoDisplay)plugin.Instance;
			try
			{
				blocks = pluginObject.WikiPageInfoDisplay(CWikiPage.WrapWithProxy(oWikiPage));

				if (blocks != null)
				{
					blockList.Add(blocks);
				}
			}
			catch (System.Exception exc)
			{
				ObdaLor.DrataRa.UI.PluginErrors.Add(exc, plugin);
			}
		}

		Response.Write(blockList.RenderHtml());

	}

	/// <summary>
	/// Answers an upload with a CDATA section. It writes sError when errMain is set. Otherwise it
	/// writes sHTML holding an img tag or a download link. If the attachment fails to load, nothing
	/// is written.
	/// </summary>
	internal void ShowUploadedWikiElementAlaCarte(int ixResult, bool fPicture)
	{
		CAttachment oAttachment;
		string sLink;
		string sTarget;

		if (Wasabi.Runtime.Strings.Len(errMain) > 0)
		{
			XMLCDataStart("sError");
			Response.Write(errMain);
			XMLCDataStop("sError");
		}
		else if (OurIsNumeric(ixResult))
		{
			oAttachment = new CAttachment();
			if (oAttachment.Load(ixResult))
			{
				XMLCDataStart("sHTML");
				sLink = ("default.asp?pg=pgDownload&amp;pgType=pgWikiAttachment&amp;ixAttachment=" + ixResult
				   + "&amp;sFileName=" + FBUrlPathEncode(oAttachment.sFileName));
				if (fPicture)
				{
					Response.Write("<img" + " src=\"" + sLink + "\" border=\"0\" inline=\"yes\" />");
				}
				else
				{
					sTarget = "";
					// Inline and text attachments open in a new window; other types use the
					// default target.
					if (InlineAttachment(oAttachment.sFileName) || TextAttachment(oAttachment.sFileName))
					{
						sTarget = "target=\"_blank\"";
					}
					Response.Write("<a" + " class=\"fb_attachment\" href=\"" + sLink + "\" " + sTarget + ">");
					Response.Write(UnicodeClean(oAttachment.sFileName));
					Response.Write("</a>");
				}
				XMLCDataStop("sHTML");
			}
		}
	}

	/// <summary>
	/// sTitleOut and fDraftOut change only when the page loads. A page the user cannot read gets
	/// the generic title and no bar. The title depends on the diff page or on the history or info
	/// command, then passes through FormatWikiTitle. The pg parameter is used here, while sCommand
	/// comes from request state.
	/// </summary>
	internal bool WikiGetMetaInfo(string pg, int ixWikiPage, ref string sTitleOut, ref bool fDraftOut)
	{
		//	Return True if it has an article bar
		//	Modify sTitleOut if the page can be viewed

		CWikiPage oWikiPage;
		CTemplate oTemplate;
		bool fHasArticleBar;

		fHasArticleBar = false;
		oWikiPage = LoadWikiPage(ixWikiPage);

		if (oWikiPage.fLoaded)
		{
			if (oWikiPage.CanRead())
			{
				if (pg == "pgWikiDiff")
				{
					sTitleOut = Swap1(FB_WIKI_DIFF_TITLE, oWikiPage.PrettyHeadline);
				}
				else if (sCommand == "history")
				{
					sTitleOut = Swap1(FB_WIKI_HISTORY_TITLE, oWikiPage.PrettyHeadline);
				}
				else if (sCommand == "info")
				{
					sTitleOut = Swap1(FB_WIKI_INFO_TITLE, oWikiPage.PrettyHeadline);
				}
				else
				{
					sTitleOut = oWikiPage.PrettyHeadline;
				}

				fDraftOut = oWikiPage.HasDraft();

				sTitleOut = FormatWikiTitle(sTitleOut);

				// let's check if this page has an article bar
				oTemplate = new CTemplate();
				oTemplate.Load(oWikiPage.ixTemplate);
				// A bar is shown when the template asks for one or on a diff. For edit, it is
				// shown only when the template is not read-only. Any non-null command other than
				// view, info or history also gets one, so "foo" returns true.
				if (oTemplate.fShowArticleBar || pg == "pgWikiDiff")
				{
					fHasArticleBar = true;
				}
				else if (sCommand == "edit")
				{
					if (!(oTemplate.fReadOnly))
					{
						fHasArticleBar = true;
					}
				}
				else if ((sCommand != null) && sCommand != "view" && sCommand != "info" && sCommand != "history") // unknown command
				{
					fHasArticleBar = true;
				}
			}
			else
			{
				sTitleOut = FB_DRATARA;
			}
		}
		// else doesn't exist - error page later
		return fHasArticleBar;
	}

	[Wasabi.Runtime.Picture]
	internal void ShowInboundWikiPagesAndCases(CWikiPage oWikiPage)
	{
		// Nothing is written for a page that did not load or that the user cannot read.
		if (!oWikiPage.fLoaded || !oWikiPage.CanRead())
		{
			return;
		}
		ShowWikiPagesAndCases("inbound_links", oWikiPage.ListInboundWikiPages(true), oWikiPage.ListInboundCases(true));
	}

	[Wasabi.Runtime.Picture]
	internal void ShowOutboundWikiPagesAndCases(CWikiPage oWikiPage)
	{
		if (!oWikiPage.fLoaded || !oWikiPage.CanRead())
		{
			return;
		}
		ShowWikiPagesAndCases("outbound_links", oWikiPage.ListOutboundWikiPages(true), oWikiPage.ListOutboundCases(true));
	}

	/// <summary>
	/// A query runs only for a non-empty id array, where UBound is not below 0. The ids are joined
	/// into an IN clause, so {3, 7} gives "WikiPage.ixWikiPage IN (3,7)". Pages are written first
	/// and then cases, each followed by a space, inside one span.
	/// </summary>
	internal void ShowWikiPagesAndCases(string sClass, int[] rgixWikiPage, int[] rgixBug)
	{
		CWikiPage[] wikiPages;
		CWikiPageQuery wikiQuery;
		CBug[] cases;
		CBugQuery caseQuery;

		wikiPages = new CWikiPage[0];
		if (!(WRuntimeM::Information.UBound(rgixWikiPage) < 0))
		{
			wikiQuery = new CWikiPageQuery();
			wikiQuery.AddWhere("WikiPage.ixWikiPage IN (" + WRuntimeM::Strings.Join(rgixWikiPage, ",") + ")");
			wikiPages = wikiQuery.ListUnsafe();
		}

		cases = new CBug[0];
		if (!(WRuntimeM::Information.UBound(rgixBug) < 0))
		{
			caseQuery = new CBugQuery();
			caseQuery.AddWhere("Bug.ixBug IN (" + WRuntimeM::Strings.Join(rgixBug, ",") + ")");
			cases = caseQuery.ListUnsafe();
		}

		Response.Write("<span class=\"" + sClass + "\">");
		foreach (CWikiPage pageTemp in wikiPages)
		{
			CWikiPage page = pageTemp;
			Response.Write("<a");
			Response.Write(" class=\"" + HtmlAttributeEncode(page.LinkClass) + "\"");
			Response.Write(" href=\"" + HtmlAttributeEncode(page.URL()) + "\">");
			Response.Write(UnicodeClean(page.sHeadline));
			Response.Write("</a> ");
		}
		foreach (CBug caseTemp in cases)
		{
			CBug oBugCur = caseTemp;
			Response.Write(this.BugLinkFromBug(oBugCur, FB_CASE + " " + oBugCur.ixBug + ": " + UnicodeClean(oBugCur.sTitle)));
			Response.Write(" ");
		}
		Response.Write("</span>");
	}

	/// <summary>
	/// Appends " - " and FB_DRATARA only when IsAnyUser is true; otherwise the title is returned
	/// unchanged.
	/// </summary>
	[WRuntimeM::ExecuteAnywhere]
	internal string FormatWikiTitle(string sTitle)
	{
		string sRet;
		if (IsAnyUser())
		{
			sRet = sTitle + " - " + FB_DRATARA;
		}
		else
		{
			sRet = sTitle;
		}
		return sRet;
	}

	internal void editWikiPage_was()
	{
	}
}
}
