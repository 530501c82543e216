using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		public string FB_ALL_LICENSES_USED, FB_SUPPORT_CONTRACT_MESSAGE, FB_SUPPORT_CONTRACT_MESSAGE_PAST;

		// Short URL codes read by GetArgsForShortUrl, beside PGX_SAVE_FILTER ("FS"); their values
		// can't be worked out from the code, so these are plain two-letter codes of the same kind.
		public const string PGX_LOAD_FILTER = "FL";
		public const string PGX_VIEW_CASE = "CV";

		// Pairs {function, wrapper name} written by GenJsFxnMap, declared as their siblings in
		// __Global.ListToolbar.cs are.
		public string[] JS_DOPOPUPCLICK;
		public string[] JS_HANDLEFILTERCHANGECLICK;
		public string[] JS_TOGGLEFILTERREFINE;
		public string[] JS_GIVETEXTBOXFOCUS;
		public string[] JS_GRIDCONTROL_TOGGLECOLUMN;
		public string[] JS_ISKEY;
		public string[] JS_FLIPCHECKBOX;
		public string[] JS_KEYMANAGER_BROWSEGRIDROWS;
		public string[] JS_SELECTIONMANAGER_GRIDGROUPERCLICK;
		public string[] JS_SELECTIONMANAGER_DOSELECTGROUP;
		public string[] JS_MOUSEDOWNCOLHEADER;
		public string[] JS_MOUSEMOVECOLHEADER;
		public string[] JS_DBLCLICKCOLHEADER;
		public string[] JS_MOUSEDOWNGRIDROW;
		public string[] JS_MOUSEOVERGRIDROW;
		public string[] JS_MOUSEOUTGRIDROW;
		public string[] JS_MOUSEUPGRIDROW;
		public string[] JS_DBLCLICKGRIDROW;
		public string[] JS_SELECTIONMANAGER_LASTCLICKFROMCHECKBOX;
		public string[] JS_KEYPRESSGRIDCHECKBOX;
		public string[] JS_MOUSEOVERCASEID;
		public string[] JS_MOUSEOUTCASEID;
		public string[] JS_FAVORITESICONS_REGISTER;
		public string[] JS_FAVORITESICONS_TOGGLE;
		public string[] JS_SELECTIONMANAGER_BLOCKCLICK;

		/// <summary>The number of elements of rg; 0 for none.</summary>
		internal static int getCount(Array rg)
		{
			return rg == null ? 0 : rg.Length;
		}

		/// <summary>
		/// The feed of a discussion group (RawDiscussRSS), kept in the fragment cache per language
		/// and group until a topic, group or person changes.
		/// </summary>
		[Picture()]
		internal void DiscussRSS(int ixDiscussGroup)
		{
			object vFragment = null;
			string sCacheKey = null;
			if (g_oFragmentCache == null)
			{
				vFragment = Response.PictureOf<int>(RawDiscussRSS, ixDiscussGroup);
			}
			else
			{
				sCacheKey = MD5Hash(FB_LANGUAGE + ":" + ixDiscussGroup);
				if (!g_oFragmentCache.Retrieve("DiscussRSS", sCacheKey, ref vFragment, 2, false))
				{
					vFragment = Response.PictureOf<int>(RawDiscussRSS, ixDiscussGroup);
					g_oFragmentCache.Store("DiscussRSS", sCacheKey, vFragment, "DiscussTopic, DiscussGroup, Person", 2, false);
				}
			}
			Response.Write(Conversion.CStr(vFragment));
		}

		/// <summary>The help menu of the bar: the links of the help page in its popup.</summary>
		internal void NavBarHelpMenu()
		{
			PopupBegin("helpPopup", true, null);
			NavMenuLink("http://dratara.stackexchange.com/questions/tagged/documentation", FB_DRATARA_HELP);
			NavMenuLink("http://www.obdalor.com", FB_ON_THE_WEB);
			NavMenuLink("http://dratara.stackexchange.com", FB_FB_DISCUSSION_GROUP);
			NavMenuLink("default.asp?pg=pgUpdates", FB_CHECK_FOR_UPDATES);
			NavMenuLink("default.asp?pg=pgAbout", FB_ABOUT);
			PopupEnd("helpPopup", true, null);
		}

		/// <summary>The filters menu: the user's filters, the shared ones and the inbox.</summary>
		internal void NavBarFilterMenu()
		{
			PopupBegin("filterPopup", true, null);
			RawMainMenuListFiltersOldVersion();
			PopupEnd("filterPopup", true, null);
		}

		/// <summary>The schedules menu: the milestones of each project the user can read.</summary>
		internal void NavBarSchedulesMenu()
		{
			RecordSet rs = new CProjectList().ListNow();
			PopupBegin("projectPopup", true, null);
			while (!rs.EOF)
			{
				NavMenuLink("default.asp?pg=pgListFixFors&ixProject=" + NullToZero(rs["ixProject"]), UnicodeClean(NullToBlank(rs["sProject"])));
				rs.MoveNext();
			}
			NavMenuLink("default.asp?pg=pgProjects", FB_MENU_REPORTS);
			PopupEnd("projectPopup", true, null);
			CloseRS(ref rs);
		}

		/// <summary>The discussion menu: the groups the user can read.</summary>
		internal void NavBarDiscussMenu()
		{
			PopupBegin("discussPopup", true, null);
			Response.Write("<ul>");
			MainMenuDiscuss(null);
			Response.Write("</ul>");
			PopupEnd("discussPopup", true, null);
		}

		/// <summary>The wiki menu: the wikis the user can read.</summary>
		internal void NavBarWikiMenu()
		{
			PopupBegin("wikiPopup", true, null);
			Response.Write("<ul>");
			MainMenuWiki();
			Response.Write("</ul>");
			PopupEnd("wikiPopup", true, null);
		}

		/// <summary>The starred menu, filled in on the client (pgFavoritesPopup) when it opens.</summary>
		internal void NavBarFavoritesMenu()
		{
			PopupBegin("favoritesPopup", true, null);
			Response.Write("&nbsp;" + FB_LOADING + "&nbsp;");
			PopupEnd("favoritesPopup", true, null);
		}

		/// <summary>Tells an administrator that more people use the site than the licences cover.</summary>
		internal void NavBarTooManyUsers()
		{
			Response.Write("<div class=\"navBarMessage\">" + FB_ALL_LICENSES_USED + " " + InsertURL(FB_PURCHASE_MORE_LICENSES, "default.asp?pg=pgRedirectToSupportContract") + "</div>");
		}

		/// <summary>
		/// Tells an administrator that the support contract has ended or ends soon, until he
		/// dismisses the message for that date (preDismissContractMessage).
		/// </summary>
		internal void SupportContractMessage()
		{
			string sExpires = getAppVar("dtSupportContractExpires");
			System.DateTime dtExpires;
			if (IsNothingOrEmpty(sExpires) || sExpires == GetMe().sContractSeen || !System.DateTime.TryParse(sExpires, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtExpires))
				return;
			// How long before the end the message shows can't be worked out from the code: one month.
			if (dtExpires > Dates.UTCNow().AddDays(30))
				return;
			Response.Write("<div class=\"navBarMessage\">" + (dtExpires < Dates.UTCNow() ? FB_SUPPORT_CONTRACT_MESSAGE_PAST : FB_SUPPORT_CONTRACT_MESSAGE)
				+ " <a href=\"default.asp?" + EncodedProtectedUrlPre("preDismissContractMessage") + "\">[x]</a></div>");
		}

		/// <summary>
		/// Tells an administrator of each newer version of DrataRa or Kiln, until he dismisses the
		/// message for those versions (preDismissVersionMessage).
		/// </summary>
		internal void NewVersionMessage()
		{
			CPerson me = GetMe();
			bool fDrataRa = IsNewVersionAvailable(Apps().DrataRa) && me.sVersionSeen != getAppVar("sLatestVersion");
			bool fKiln = IsNewVersionAvailable(Apps().Kiln) && me.sVersionSeenKiln != getAppVar("sLatestVersionKiln");
			if (!fDrataRa && !fKiln)
				return;
			Response.Write("<div class=\"navBarMessage\">");
			if (fDrataRa) Response.Write(InsertURL(Swap1(FB_NEW_VERSION_MESSAGE, Apps().DrataRa.BrandName), UpgradeUrl()) + " ");
			if (fKiln) Response.Write(InsertURL(Swap1(FB_NEW_VERSION_MESSAGE, Apps().Kiln.BrandName), UpgradeUrl()) + " ");
			Response.Write("<a href=\"default.asp?" + EncodedProtectedUrlPre("preDismissVersionMessage") + "\">[x]</a></div>");
		}

		/// <summary>The settings menu: the user's own options and tools.</summary>
		[Picture()]
		internal void SettingsMenuContents()
		{
			NavMenuLink("default.asp?pg=pgEditPerson&ixPerson=" + GetPersonID(), FB_OPTIONS);
			NavMenuLink("default.asp?pg=pgSnippets", Strings.Replace(Strings.Replace(FB_AND_SNIPPETS, "[", "", null, null, null), "]", "", null, null, null));
			NavMenuLink("default.asp?pg=pgWorkingSchedule", FB_WORKING_SCHEDULE);
		}

		/// <summary>The administration menu: the old main menu's administration links.</summary>
		[Picture()]
		internal void AdminMenuContents(bool fPlatformChrome)
		{
			if (fPlatformChrome)
				NavMainLinksPlatform();
			else
				MainMenuAdminOldVersion();
		}

		/// <summary>The extras menu (and pgExtras): tools to download, release notes, plugin links.</summary>
		[Picture()]
		internal void ExtrasContent(bool? fPopup = null)
		{
			Response.Write(InsertURL(FB_CAPTURE_SCREENSHOTS, "default.asp?pg=pgScreenshotDownload") + "<br />");
			Response.Write(InsertURL("[" + FB_RELEASE_NOTES + "]", "default.asp?pg=pgListReleaseNotes") + "<br />");
			PluginExtrasMenuLinks();
		}

		/// <summary>The refine popups of the list, for the page to put in place.</summary>
		internal void RefineFilterPopupsAlaCarte()
		{
			XMLCDataElement("sHTML_refineFilterPopups", Response.PictureOf(RefineFilterPopups));
		}

		/// <summary>
		/// The columns the grid can show, each with a checkbox ticked when it is one of the user's
		/// current columns.
		/// </summary>
		[Picture()]
		internal void DlgColumnPopup(string sId)
		{
			System.Collections.Generic.List<int> rgiShown = new System.Collections.Generic.List<int>();
			foreach (CGridColumn col in CGridColumnList.ListAsArray(GetPersonID(), false))
				rgiShown.Add(col.iType);
			Response.Write("<div id=\"" + HtmlAttributeEncode(sId) + "_list\">");
			foreach (GridColumnType t in Enum.GetValues(typeof(GridColumnType)))
			{
				if (t == GridColumnType.None || t == GridColumnType.Plugin)
					continue;
				string sIdCol = sId + "_" + (int)t;
				Response.Write("<nobr><input type=\"checkbox\" id=\"" + HtmlAttributeEncode(sIdCol) + "\" value=\"" + (int)t + "\" " + CheckedIfTrue(rgiShown.Contains((int)t)) + " />");
				Response.Write("<label for=\"" + HtmlAttributeEncode(sIdCol) + "\">" + UnicodeClean(new CGridColumn((int)t).sTitle) + "</label></nobr><br />");
			}
			Response.Write("</div>");
		}

		/// <summary>The box of the grid to give the ticked cases one estimate (preEnterEstimate).</summary>
		[Picture()]
		internal void GridEstimateBoxContent()
		{
			Response.Write("<form id=\"idGridEstimateForm\" method=\"post\" action=\"default.asp\">" + ProtectedFormPre("preEnterEstimate"));
			Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgList\" /><input type=\"hidden\" name=\"ixBug\" value=\"\" />");
			Response.Write(FB_ESTIMATE + ": <input type=\"text\" name=\"hrsCurrEst\" class=\"dlgText\" size=\"8\" />");
			Response.Write("<input type=\"submit\" class=\"dlgButton\" value=\"" + HtmlAttributeEncode(FB_OK) + "\" /></form>");
		}

		/// <summary>The script of the estimate box: the ticked cases go with the estimate (as ixBug, read into sBugs).</summary>
		[Picture()]
		internal void GridEstimateBoxJS()
		{
			Response.Write("$('#idGridEstimateForm').unbind('submit.gridEstimate').bind('submit.gridEstimate', function () {\r\n"
				+ "\t$(this).find('input[name=ixBug]').val($('input[name=ixBug]:checked').map(function () { return this.value; }).get().join(','));\r\n"
				+ "});");
		}

		/// <summary>
		/// The body of msg: with fPlainText an HTML body loses its markup; with fHtml text is made
		/// HTML (escaped, line breaks kept), so an HTML body asked for as HTML stays as it is.
		/// </summary>
		internal string GetMessageTextByMsg(Wasabi.Mail.Message msg, bool fPlainText, bool fHtml)
		{
			if (msg == null) return "";
			if (msg.HasHtmlBody && !fPlainText) return msg.Body;
			string s = msg.HasHtmlBody ? System.Web.HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(msg.Body, "<[^>]*>", "")) : msg.Body;
			return fHtml ? UnicodeClean(s).Replace("\r\n", "<br>").Replace("\n", "<br>") : s;
		}

		/// <summary>
		/// The "duplicate of" row of the case sBugs names (none for several cases): the original
		/// case, linked when the user can read it.
		/// </summary>
		[Picture()]
		internal void BugViewDuplicatesOfRow(WasabiDictionary<string> oViewMap, string sBugs, bool? fJSOnly = null)
		{
			CBug oOriginal = new CBug();
			int ixOriginal = OurIsNumeric(sBugs) ? CDuplicates.GetOriginal(Conversion.CLng(sBugs)) : 0;
			bool fLoaded = ixOriginal > 0 && oOriginal.Load(Conversion.CStr(ixOriginal)) && oOriginal.CanRead();
			BugViewDuplicatesOfRowDraw(oViewMap, oOriginal, ixOriginal, fLoaded, oOriginal.ixBugEventLatest, oOriginal.ixBugEventLastView, true, fJSOnly == true);
		}

		/// <summary>
		/// The user's last nLimit searches under the search box sIdInput, each a link that runs it
		/// again.
		/// </summary>
		internal void SearchHistory(string sIdInput, int nLimit)
		{
			string[] rgs = new CSearchLog(null, null).GetRecentSearches(nLimit);
			if (rgs.Length == 0) return;
			PopupBegin(sIdInput + "History", true, null);
			foreach (string s in rgs)
				NavMenuLink("default.asp?pre=preMultiSearch&pg=pgList&searchFor=" + Url.UrlEncode(s), UnicodeClean(s));
			PopupEnd(sIdInput + "History", true, null);
		}
	}
}
