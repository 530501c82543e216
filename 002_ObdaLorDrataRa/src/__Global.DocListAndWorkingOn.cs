/*
 * Renders the HTML for a reorderable favorites list and for the "working on" case menu, writing
 * straight to Response. DocListToolbar and DocListMoveActions emit per-row move links and drag
 * attributes that call the client-side FavoritesList script. WorkingOnMenu and WorkingOnMenuPage
 * build the menu through WorkingOnMenuContents, which puts together the this-case link, the
 * case-number form, the recent and schedule expanders, starred favorites and a view-case link. The
 * record-set loops capture each link as a string with Response.PictureOf and pass the count and
 * joined markup to WorkingOnExpander, which picks the layout. The AlaCarte methods wrap these same
 * renderers in XML CDATA sections, and fAsPage is passed down to choose full-page or popup markup.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Error=Wasabi.Runtime.Error;
namespace ObdaLor.DrataRa {
	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		/// <summary>
		/// Display strings written into the markup; FB_WORKING_ON, FB_SELECTED_CASE,
		/// FB_THIS_CASE_WITH_TITLE and FB_VIEW_CASE are passed to Swap1 with a case number or
		/// "number title" text.
		/// </summary>
		public string FB_AFTERHOURS_WARNING;
		public string FB_DOWN;
		public string FB_EDIT_TIMESHEET;
		public string FB_NOTHING;
		public string FB_RECENTLY_WORKED_ON;
		public string FB_SCHEDULE_ITEMS;
		public string FB_SELECTED_CASE;
		public string FB_THIS_CASE_WITH_TITLE;
		public string FB_UP;
		public string FB_VIEW_CASE;
		public string FB_WORK_ON_CASE_NUMBER;
		public string FB_WORKING_ON;
		public string FB_WORKING_ON_LABEL;
		public string FB_WORKING_ON_TITLE;
		/// <summary>
		/// When fNoJS is set, writes Up and Down cells whose href goes to default.asp with a pre
		/// action from EncodedProtectedUrlPre plus list, type and item ids, and whose onclick calls
		/// FavoritesList.change. It then writes the 6px spacer cell whatever the flag.
		/// </summary>
		internal void DocListToolbar(bool fNoJS, string sType, int ixItem, int ixDocList, int nPos, [Optional]string sIdPrefix)
		{
			// Defaulting to empty lets the id attributes below be left out instead of being
			// written as "_spacer" and "_updown".
			if (sIdPrefix == null)
			{
				sIdPrefix = "";
			}
			if (fNoJS)
			{
				// Both links put ixDocList, sType and ixItem in the query string, but nPos goes
				// only into the script call and never into the URL.
				Response.Write("\r\n\t\t\t<td>\r\n\t\t\t\t<a href=\"default.asp?");
				Response.Write(EncodedProtectedUrlPre("preDocListMoveUp"));
				Response.Write("&amp;ixDocList=");
				Response.Write(ixDocList);
				Response.Write("&amp;sType=");
				Response.Write(sType);
				Response.Write("&amp;ixItem=");
				Response.Write(ixItem);
				Response.Write("&amp;pg=pgFavorites\" onclick=\"return FavoritesList.change('MoveUp', ");
				Response.Write(ixDocList);
				Response.Write(", '");
				Response.Write(sType);
				Response.Write("', ");
				Response.Write(ixItem);
				Response.Write(", ");
				Response.Write(nPos);
				Response.Write(");\">");
				Response.Write(FB_UP);
				Response.Write("</a>\r\n\t\t\t</td>\r\n\t\t\t<td>\r\n\t\t\t\t<a href=\"default.asp?");
				Response.Write(EncodedProtectedUrlPre("preDocListMoveDown"));
				Response.Write("&amp;ixDocList=");
				Response.Write(ixDocList);
				Response.Write("&amp;sType=");
				Response.Write(sType);
				Response.Write("&amp;ixItem=");
				Response.Write(ixItem);
				Response.Write("&amp;pg=pgFavorites\" onclick=\"return FavoritesList.change('MoveDown', ");
				Response.Write(ixDocList);
				Response.Write(", '");
				Response.Write(sType);
				Response.Write("', ");
				Response.Write(ixItem);
				Response.Write(", ");
				Response.Write(nPos);
				Response.Write(");\">");
				Response.Write(FB_DOWN);
				Response.Write("</a>\r\n\t\t\t</td>\r\n\t\t");
			}
			// The spacer and the hidden updown image share the same 6px width, so the cell keeps
			// its size whichever image shows.
			Response.Write("\r\n\t\t\t<td style=\"width: ");
			Response.Write(6);
			Response.Write("px\">\r\n\t\t\t<img class=\"noborder\" ");
			// With prefix "fav" the tag gets id='fav_spacer'. With no prefix, no id attribute is
			// written.
			Response.Write(sIif(!(sIdPrefix == ""), "id='" + sIdPrefix + "_spacer'", ""));
			Response.Write(" name=\"spacer\" src=\"");
			Response.Write(StaticContentUrl("images/spacer.gif"));
			Response.Write("\" style=\"height: ");
			Response.Write(15);
			Response.Write("px; width: ");
			Response.Write(6);
			Response.Write("px\">\r\n\t\t\t<img class=\"noborder\" ");
			Response.Write(sIif(!(sIdPrefix == ""), "id='" + sIdPrefix + "_updown'", ""));
			Response.Write(" name=\"updown\" style=\"display: none\" src=\"");
			Response.Write(StaticContentUrl("images/upDown.gif"));
			Response.Write("\" border=\"0\" />\r\n\t\t\t</td>\r\n\t");
		}
		/// <summary>
		/// Returns a string of attributes for a row tag, not a whole element. For sType "Bug", ix
		/// 12, ixDocList 3 and nPos 2, it returns pos="2", the three cancelled drag handlers, the
		/// hover handlers, and onmousedown="FavoritesList.startDrag(this, 3, 'Bug', 12, 2);".
		/// </summary>
		internal string DocListMoveActions(string sType, int ix, int ixDocList, int nPos)
		{
			var sMoveActions = default(string);
			var sPos = default(string);
			var sDrag = default(string);
			var sDrop = default(string);
			var sDragend = default(string);
			var sMouseOver = default(string);
			var sMouseOut = default(string);
			var sMouseDown = default(string);
			sPos = "pos=\"" + nPos + "\"";
			// Returning false from ondrag, ondragstart and ondragend cancels the browser's native
			// drag, so only the mousedown-driven FavoritesList drag takes effect.
			sDrag = "ondrag=\"return false;\"";
			sDrop = "ondragstart=\"return false;\"";
			sDragend = "ondragend=\"return false;\"";
			// The toolbar is shown or hidden only when internalRowEvent returns false for the
			// event.
			sMouseOver = "onmouseover=\"if(!internalRowEvent(event)) FavoritesList.showToolbar(this); return true;\"";
			sMouseOut = "onmouseout=\"if(!internalRowEvent(event)) FavoritesList.hideToolbar(this); return true;\"";
			sMouseDown = "onmousedown=\"FavoritesList.startDrag(this, " + ixDocList + ", '" + sType + "', " + ix + ", " + nPos + ");\"";
			sMoveActions = "" + sPos + " " + sDrag + " " + sDrop + " " + sDragend + " " + sMouseOver + " " + sMouseOut + " " + sMouseDown + "";
			return sMoveActions;
		}
		/// <summary>
		/// Each renderer writes straight to Response, so every XMLCDataStart/Stop pair must enclose
		/// exactly one renderer to name its section. The popup and all-favorites sections are
		/// always written; the page and working-on sections are written only when their flags are
		/// set.
		/// </summary>
		internal void FavoritesPopupAlaCarte(bool fPgFavorites, bool fWorkingOnFavorites)
		{
			if (fPgFavorites)
			{
				XMLCDataStart("sHTML_pgFavorites");
				FavoritesPageContents();
				XMLCDataStop("sHTML_pgFavorites");
			}
			XMLCDataStart("sHTML_favoritesPopup");
			FavoritesPopupContent();
			XMLCDataStop("sHTML_favoritesPopup");
			XMLCDataStart("sAllFavorites");
			AllFavorites();
			XMLCDataStop("sAllFavorites");
			if (fWorkingOnFavorites)
			{
				XMLCDataStart("sHTML_workingOnFavorites");
				// Passing null lets WorkingOnFavoritesContents fall back to popup markup.
				WorkingOnFavoritesContents(null);
				XMLCDataStop("sHTML_workingOnFavorites");
			}
		}
		internal void editDocList_was()
		{
		}
		/// <summary>
		/// Uses the class-level sBugs, not a parameter, both to pick the case link's target and to
		/// set the script variable g_ixBugSelectedInit. The estimate and after-hours popups are
		/// written into hidden divs.
		/// </summary>
		internal void WorkingOnMenu()
		{
			Response.Write("<span id=\"Working_On\">");
			WorkingOnLink(GetMe().ixBugWorkingOn, IxBugFromSBugs(sBugs));
			Response.Write("</span>");
			Response.Write("<div style=\"display:none\" id=\"idEnterEstimateDiv\">");
			EnterEstimatePopup();
			Response.Write("</div>");
			Response.Write("<div style=\"display:none\" id=\"idAfterHoursDiv\">");
			AfterHoursPopup();
			Response.Write("</div>");
			Response.Write("<script type=\"text/javascript\">var g_ixBugSelectedInit = ");
			Response.Write(IxBugFromSBugs(sBugs));
			Response.Write(";</script>");
		}
		/// <summary>
		/// This parameter hides the class-level sBugs used by WorkingOnMenu. The headline shows
		/// FB_WORKING_ON with the current case number when that number is positive, and the plain
		/// label otherwise.
		/// </summary>
		internal void WorkingOnMenuPage([Optional]string sBugs)
		{
			if (sBugs == null)
			{
				sBugs = "";
			}
			Response.Write("\r\n\t<div style=\"width:40em;\">\r\n\t\t<p class=\"headline\">");
			Response.Write((GetMe().ixBugWorkingOn > 0)
? Swap1(FB_WORKING_ON, Conversion.CStr(GetMe().ixBugWorkingOn))
: FB_WORKING_ON_LABEL);
			Response.Write("</p>\r\n\t\t");
			WorkingOnMenuContents(IxBugFromSBugs(sBugs), true, null);
			Response.Write("\r\n\t</div>\r\n");
		}
		[Picture]
		internal void WorkingOnMenuContents([Optional]int? ixBugThis, [Optional]bool? fAsPage, [Optional]bool? fSelected)
		{
			if (!ixBugThis.HasValue)
			{
				ixBugThis = 0;
			}
			if (!fAsPage.HasValue)
			{
				fAsPage = false;
			}
			if (!fSelected.HasValue)
			{
				fSelected = false;
			}
			Response.Write("\r\n\t<table class=\"noBorder\"> <tr> <td>\r\n\t<div>\r\n\t\t<span id=\"idThisCaseSpan\">\r\n\t\t\t");
			ThisCaseLink(ixBugThis.Value, fSelected);
			Response.Write("\r\n\t\t</span>\r\n\r\n\t\t");
			// On a page the prompt is plain text and its form is visible. In the popup the prompt
			// is a link that reveals the form, which starts hidden.
			if (fAsPage.Value)
			{
				Response.Write("\r\n\t\t\t");
				Response.Write(FB_WORK_ON_CASE_NUMBER);
				Response.Write("\r\n\t\t");
			}
			else
			{
				Response.Write("\r\n\t\t\t<a href=\"\" onclick=\"clickWorkOnOther();return false;\">");
				Response.Write(FB_WORK_ON_CASE_NUMBER);
				Response.Write("</a>\r\n\t\t");
			}
			Response.Write("\r\n\t\t<div id=\"idWorkOnOtherDiv\" ");
			Response.Write(sIif(fAsPage.Value, "", "style=\"display:none;\""));
			Response.Write(">");
			WorkOnCaseIdForm(fAsPage);
			// Without script, the href sends preWorkOn with ixBug=0. With script, onclick switches
			// to case 0 in place and returns false, so the href is not followed.
			Response.Write("</div>\r\n\r\n\t\t<a href=\"default.asp?pre=preWorkOn&amp;ixBug=0\" onclick=\"resetWorkingOnMenu(); changeIxWorkingOn(0); return false\">");
			Response.Write(FB_NOTHING);
			Response.Write("</a>\r\n\t\t");
			// Each expander gets a query delegate that takes the person id, so fetching, looping
			// and closing stay in one place.
			WorkingOnExpanderFromRS(FB_RECENTLY_WORKED_ON, "idWorkingOnRecent", new Function<int, RecordSet>(GetRecentlyWorkedOnRS), fAsPage.Value);
			Response.Write("\r\n\t\t");
			WorkingOnExpanderFromRS(FB_SCHEDULE_ITEMS, "idWorkingOnScheduleItem", new Function<int, RecordSet>(GetScheduleItemsRS), fAsPage.Value);
			Response.Write("\r\n\t\t<span id=\"idWorkOnFavorites\">");
			WorkingOnFavoritesContents(fAsPage);
			Response.Write("</span>\r\n\t\t<span id=\"idWorkOnError\" class=\"errorLabel\" style=\"display: none; margin-left:15px;\"></span>\r\n\t\t<span id=\"idViewCaseLinkSpan\">");
			ViewCaseLink(GetMe().ixBugWorkingOn);
			Response.Write("</span>\r\n\t\t<hr />\r\n\t\t<a href=\"default.asp?pg=pgTimesheet\" onclick=\"return doPopupClick() && ClockPopup.show();\">");
			Response.Write(FB_EDIT_TIMESHEET);
			Response.Write("</a>\r\n\t</div>\r\n\t</td> </tr> </table>\r\n");
		}
		internal void WorkOnCaseIdForm([Optional]bool? fAsPage)
		{
			var sKeydownCall = default(string);
			if (!fAsPage.HasValue)
			{
				fAsPage = true;
			}
			Response.Write("\r\n\t");
			if (fAsPage.Value)
			{
				Response.Write("\r\n\t<form action=\"default.asp\" class=\"noborder\">\r\n\t");
			}
			Response.Write("\r\n\t\t<input type=\"hidden\" name=\"pre\" value=\"preWorkOn\">");
			// handleKeydown gets a submit callback and a callback that hides the popup through
			// FancyPopupManager.
			sKeydownCall = "onKeyPress=\"return handleKeydown(this, event, false,\tfunction() { handleWorkOnOtherSubmit(); return false; }, function() { FancyPopupManager.hide(); return false; });\"";
			DlgBugSearchTextBox("idWorkOnOtherInput", "ixBug", "", "maxlength=\"20\" " + sKeydownCall + "", "navbarEdit dlgText");
			Response.Write("<input type=\"submit\"\r\n\t\t\tclass=\"navbarButton\" \r\n\t\t\tstyle=\"border: 1px solid #7F7F7F;\"\r\n\t\t\tvalue=\"");
			Response.Write(FB_OK);
			Response.Write("\"\r\n\t\t\tonclick=\"return handleWorkOnOtherSubmit();\"\r\n\t\t\tonKeyPress=\"return handleKeydown(this, event, true,\r\n\t\t\t\t\t\tfunction() { handleWorkOnOtherSubmit(); }, \r\n\t\t\t\t\t\tfunction() { FancyPopupManager.hide(); return false; });\"\r\n\t\t\tID=\"idWorkOnOtherOK\" />\r\n\t");
			if (fAsPage.Value)
			{
				Response.Write("\r\n\t</form>\r\n\t");
			}
			Response.Write("\r\n");
		}
		internal void WorkingOnFavoritesContents([Optional]bool? fAsPage)
		{
			var oError = new Error();
			var ixDocListFavorites = 0;
			var objList = default(CDocList);
			var objCase = default(RecordSet);
			var fWeOpenedRS = false;
			var arrItems = default(ArrayList);
			try
			{
				if (!fAsPage.HasValue)
				{
					fAsPage = false;
				}
				ixDocListFavorites = GetixDocListFavorites();
				objList = new CDocList(null, null);
				objCase = objList.ListItems(ixDocListFavorites, null);
				// The flag is set only after ListItems returns, so the finally block closes the
				// record set only if it was actually obtained.
				fWeOpenedRS = true;
				arrItems = new ArrayList();
				while (!objCase.EOF)
				{
					if ((string)objCase["sType"].Value == SEARCH_TYPE_BUG)
					{
						// NullToBlank turns a missing title into blank, so item 42 with no title
						// shows as "42 ".
						arrItems.Add(WorkOnCaseLinkIndented((int)objCase["ixItem"].Value, (int)objCase["ixItem"].Value + " " + NullToBlank(objCase["sBugTitle"]), fAsPage));
					}
					objCase.MoveNext();
				}
				WorkingOnExpander(FB_STARRED, "idWorkingOnStarred", arrItems.Count, Strings.Join(arrItems, ""), fAsPage.Value);
			}
			finally
			{
				if (fWeOpenedRS)
				{
					CloseRS(ref objCase);
				}
			}
		}
		internal void WorkingOnExpanderFromRS(string sTitle, string sId, Function<int, RecordSet> fxGetRS, bool fAsPage)
		{
			var oError = new Error();
			var objRS = default(RecordSet);
			var fWeOpenedRS = false;
			var nRecords = default(int);
			var sWorkOnLinks = default(string);
			try
			{
				objRS = fxGetRS.Invoke(GetPersonID());
				fWeOpenedRS = true;
				nRecords = 0;
				sWorkOnLinks = "";
				if (objRS != null)
				{
					while (!objRS.EOF)
					{
						nRecords = nRecords + 1;
						sWorkOnLinks = sWorkOnLinks + WorkOnCaseFromRS(objRS, fAsPage);
						objRS.MoveNext();
					}
				}
				WorkingOnExpander(sTitle, sId, nRecords, sWorkOnLinks, fAsPage);
			}
			finally
			{
				if (fWeOpenedRS)
				{
					CloseRS(ref objRS);
				}
			}
		}
		internal void WorkingOnExpander(string sTitle, string sId, int c, string sHTML, bool fAsPage)
		{
			var fCollapse = default(bool);
			if (c < 1)
			{
			}
			else if (fAsPage)
			{
				Response.Write("\r\n\t\t<div>");
				Response.Write(sTitle);
				Response.Write("</div>\r\n\t\t");
				Response.Write(sHTML);
				Response.Write("\r\n\t");
			}
			else
			{
				fCollapse = c > 5;
				Response.Write("\r\n\t\t<a href=\"default.asp?pg=pgWorkingOnMenu\" onclick=\"toggleWorkingOnCollapsible('");
				Response.Write(sId);
				Response.Write("'); return false;\">");
				PlusMinusIcon(fCollapse, sId + "Icon");
				Response.Write("&nbsp;");
				Response.Write(sTitle);
				Response.Write("</a>\r\n\t\t<span id=\"");
				Response.Write(sId);
				Response.Write("\" style=\"");
				Response.Write(sIif(fCollapse, "display:none", ""));
				Response.Write(";\">\r\n\t\t\t");
				Response.Write(sHTML);
				Response.Write("\r\n\t\t</span>\r\n\t\t");
			}
		}
		internal RecordSet GetRecentlyWorkedOnRS(int ixPerson)
		{
			var objCmd = default(CCmd);
			var rs = default(RecordSet);
			objCmd = GetCmd(InsertQueryLimits(" SELECT Bug.ixBug, sTitle, MAX(TimeInterval.dtStart) FROM (TimeInterval INNER JOIN Bug ON Bug.ixBug = TimeInterval.ixBug) WHERE TimeInterval.ixPerson = ? AND Bug.ixBug <> (SELECT ixBugWorkingOn FROM Person WHERE ixPerson = ?) GROUP BY Bug.ixBug, Bug.sTitle ORDER BY Max(TimeInterval.dtStart) DESC ", 3), "II");
			objCmd.SetParam(1, ixPerson);
			objCmd.SetParam(2, ixPerson);
			rs = objCmd.Execute(null);
			return rs;
		}
		internal string WorkOnCaseFromRS(RecordSet rs, [Optional]bool? fAsPage)
		{
			var result = default(string);
			if (!fAsPage.HasValue)
			{
				fAsPage = false;
			}
			// A row with ixBug 17 and sTitle "Login fails" yields the text "17 Login fails".
			result = WorkOnCaseLinkIndented((int)rs["ixBug"].Value, (int)rs["ixBug"].Value + " " + (string)rs["sTitle"].Value, fAsPage);
			return result;
		}
		internal string WorkOnCaseLinkIndented(int ixBug, string s, [Optional]bool? fAsPage)
		{
			var result = default(string);
			if (!fAsPage.HasValue)
			{
				fAsPage = false;
			}
			result = Response.PictureOf<int, string, string, bool?>(new Sub<int, string, string, bool?>(WorkOnCaseLink), ixBug, s, "padding-left:20px", fAsPage);
			return result;
		}
		[Picture]
		internal void WorkOnCaseLink(int ixBug, string s, [Optional]string sStyle, [Optional]bool? fAsPage)
		{
			if (sStyle == null)
			{
				sStyle = "";
			}
			if (!fAsPage.HasValue)
			{
				fAsPage = false;
			}
			Response.Write("<nobr><a href=\"default.asp?pre=preWorkOn&amp;pg=pgEditBug&amp;command=view&amp;ixBug=");
			Response.Write(ixBug);
			Response.Write("\"\r\n\t\tonmouseoverOld=\"mouseoverCaseId(");
			Response.Write(ixBug);
			Response.Write(", this);\" \r\n\t\tonmouseover=\"mouseoverCaseId(");
			Response.Write(ixBug);
			Response.Write(", this);\"\r\n\t\tonmouseout=\"mouseoutCaseId();\"\r\n\t\tonclick=\"resetWorkingOnMenu(); changeIxWorkingOn(");
			Response.Write(ixBug);
			Response.Write("); return false;\"\r\n\t\t");
			Response.Write(AttrIfNotBlank("style", sStyle));
			Response.Write(">");
			Response.Write(UnicodeClean(ObdaLor.Core.Strings.QuickSnip(s, 60)));
			Response.Write("&nbsp;&nbsp;</a></nobr>");
		}
		internal void ThisCaseLinkAlaCarte(int ixBug, [Optional]bool? fSelected)
		{
			if (!fSelected.HasValue)
			{
				fSelected = false;
			}
			AlaCarteStart(null);
			if (Information.IsNumeric(ixBug))
			{
				XMLElement("ixBugSelected", Conversion.CStr(ixBug));
				XMLElement("fSelected", Conversion.CStr(fSelected.Value));
				XMLCDataStart("sHTMLWorkOnThis");
				ThisCaseLink(Conversion.CLng(ixBug), fSelected);
				XMLCDataStop("sHTMLWorkOnThis");
			}
			AlaCarteStop(null);
		}
		internal void ThisCaseLink(int ixBug, [Optional]bool? fSelected)
		{
			var nCanWork = default(int);
			var oBug = default(CBug);
			if (!fSelected.HasValue)
			{
				fSelected = false;
			}
			nCanWork = CanWorkOn(GetPersonID(), ixBug);
			if ((1 == nCanWork || -3 == nCanWork) && GetMe().ixBugWorkingOn != ixBug)
			{
				oBug = new CBug();
				oBug.LoadNonEditable(Conversion.CStr(ixBug));
				WorkOnCaseLink(oBug.ixBug, Swap1(sIif(fSelected.Value, FB_SELECTED_CASE, FB_THIS_CASE_WITH_TITLE), oBug.ixBug + " " + oBug.sTitle), null, null);
			}
		}
		internal void ViewCaseLink(int ixBugWorkingOn)
		{
			var oBug = default(CBug);
			if (ixBugWorkingOn != 0)
			{
				oBug = new CBug();
				if (oBug.LoadNonEditable(Conversion.CStr(ixBugWorkingOn)))
				{
					Response.Write("<hr /><nobr> <a href=\"default.asp?");
					Response.Write(ixBugWorkingOn);
					Response.Write("\"\r\n\t\t\t\t\tonmouseoverOld=\"mouseoverCaseId(");
					Response.Write(ixBugWorkingOn);
					Response.Write(", this);\"\r\n\t\t\t\t\tonmouseover=\"mouseoverCaseId(");
					Response.Write(ixBugWorkingOn);
					Response.Write(", this);\"\r\n\t\t\t\t\tonmouseout=\"mouseoutCaseId();\"\r\n\t\t\t\t\tonclick=\"return doPopupClick()\">");
					Response.Write(UnicodeClean(ObdaLor.Core.Strings.QuickSnip(Swap1(FB_VIEW_CASE, oBug.ixBug + " " + oBug.sTitle), 60)));
					Response.Write("&nbsp;&nbsp;</a></nobr>");
				}
			}
		}
		internal void WorkingOnLink(int ixBugWorkingOn, [Optional]int? ixBugThis)
		{
			var fSuccess = default(bool);
			var oBug = default(CBug);
			if (!ixBugThis.HasValue)
			{
				ixBugThis = 0;
			}
			fSuccess = false;
			if (Conversion.CLng(ixBugWorkingOn) > 0)
			{
				oBug = new CBug();
				fSuccess = oBug.LoadNonEditable(Conversion.CStr(ixBugWorkingOn));
			}
			if (fSuccess)
			{
				Response.Write("<a id=\"Menu_Working_On\" class=\"navlink menu\" ");
				Response.Write("href=\"default.asp?pg=pgWorkingOnMenu&amp;ixBug=");
				Response.Write(ixBugThis.Value);
				Response.Write("\" ");
				Response.Write("title=\"");
				Response.Write(FB_WORKING_ON_TITLE);
				Response.Write("\" ");
				Response.Write("onclick=\"javascript: return showWorkingOnPopup(this);\" ");
				Response.Write("onmouseover=\"mouseoverCaseId(");
				Response.Write(ixBugWorkingOn);
				Response.Write(", this);\" ");
				Response.Write("onmouseout=\"mouseoutCaseId();\">");
				Response.Write(Swap1(FB_WORKING_ON, Conversion.CStr(ixBugWorkingOn)));
				Response.Write("</a>");
			}
			else
			{
				Response.Write("<a id=\"Menu_Working_On\" class=\"navlink menu\" ");
				Response.Write("href=\"default.asp?pg=pgWorkingOnMenu\" ");
				Response.Write("title=\"");
				Response.Write(FB_WORKING_ON_TITLE);
				Response.Write("\" ");
				Response.Write("onclick=\"javascript: return showWorkingOnPopup(this)\">");
				Response.Write(FB_WORKING_ON_LABEL);
				Response.Write("</a>");
			}
		}
		internal void AfterHoursPopup()
		{
			Response.Write("\r\n\t<p class=\"headline\" id=\"idAfterHoursTitle\"></p>\r\n\t<form name=\"\" action=\"javascript: AfterHoursPopup.submit();\" method=\"get\" ID=\"idAfterHoursForm\">\r\n\t\t<input type=\"hidden\" id=\"idIxBug\" name=\"ixBug\" value=\"0\" />\r\n\t\t");
			Response.Write(FB_AFTERHOURS_WARNING);
			Response.Write("\r\n\t\t<br />\r\n\t\t<br />\r\n\t\t<div style=\"text-align: center;\">\r\n\t\t\t<input type=\"submit\" cHotKey=\"o\" class=\"dlgButton\" value=\"");
			Response.Write(FB_YES);
			Response.Write("\" autocomplete=\"off\" id=\"idAfterHoursOk\"\r\n\t\t\t\t\tonclick=\"AfterHoursPopup.submit(); return false;\"\r\n\t\t\t\t\tonKeyPress=\"return handleKeydown(this, event, true,\r\n\t\t\t\t\t\t\t\tfunction() { AfterHoursPopup.submit(); return false; }, \r\n\t\t\t\t\t\t\t\tfunction() { FancyPopupManager.hide(); return false; });\"\r\n\t\t\t\t\t/>\t\t\t\t\t\r\n\t\t\t<input type=\"submit\" cHotKey=\"c\" class=\"dlgButton\" value=\"");
			Response.Write(FB_NO);
			Response.Write("\" autocomplete=\"off\" id=\"idAfterHoursCancel\"\r\n\t\t\t\t\tonclick=\"AfterHoursPopup.cancel(); return false;\"\r\n\t\t\t\t\tonKeyPress=\"return handleKeydown(this, event, true,\r\n\t\t\t\t\t\t\t\tfunction() { AfterHoursPopup.cancel(); return false; },\r\n\t\t\t\t\t\t\t\tfunction() { FancyPopupManager.hide(); return false; });\"\r\n\t\t\t\t\t/>\r\n\t\t</div>\r\n\t</form>\r\n");
		}
	}
}
