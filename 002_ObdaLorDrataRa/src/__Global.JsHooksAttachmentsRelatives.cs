using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		public string FB_WIKI_VIEW, FB_NO_ACTIVE_VIEW, FB_FILTER_RESULTS, FB_SHOW_INCOMPLETE_PAGES, FB_PREVIOUS_PAGE, FB_NEXT_PAGE, FB_PAGE_STATUS;

		// -------------------------------------------------------------
		// Client script hooks
		// -------------------------------------------------------------

		/// <summary>
		/// {function, wrapper}: the script function a hook calls and the short global name
		/// GenJsFxnMap defines for it, the function's name with its dots as underscores.
		/// </summary>
		private static string[] JsFxnPair(string sFxn)
		{
			return new string[] { sFxn, "_" + sFxn.Replace(".", "_") };
		}

		/// <summary>The JS_ hooks the pages write (JsFxn) and GenJsFxnMap defines; set by PackagedJS_was.</summary>
		internal void SetJsFxnMap()
		{
			JS_THEMGR_HIDEALLPOPUPS = JsFxnPair("theMgr.hideAllPopups");
			JS_CANCEL = JsFxnPair("cancel");
			JS_HANDLEFILTERSAVEASKEYDOWN = JsFxnPair("handleFilterSaveAsKeydown");
			JS_HANDLEFILTERSAVEASCLICK = JsFxnPair("handleFilterSaveAsClick");
			JS_REPAIRFOCUS = JsFxnPair("repairFocus");
			JS_DOPOPUPCLICK = JsFxnPair("doPopupClick");
			JS_HANDLEFILTERCHANGEKEYDOWN = JsFxnPair("handleFilterChangeKeydown");
			JS_HANDLEFILTERCHANGECLICK = JsFxnPair("handleFilterChangeClick");
			JS_TOGGLEFILTERREFINE = JsFxnPair("toggleFilterRefine");
			JS_GIVETEXTBOXFOCUS = JsFxnPair("giveTextboxFocus");
			JS_GRIDCONTROL_TOGGLECOLUMN = JsFxnPair("GridControl.toggleColumn");
			JS_ISKEY = JsFxnPair("isKey");
			JS_FLIPCHECKBOX = JsFxnPair("flipCheckbox");
			JS_KEYMANAGER_BROWSEGRIDROWS = JsFxnPair("KeyManager.browseGridRows");
			JS_SELECTIONMANAGER_GRIDGROUPERCLICK = JsFxnPair("SelectionManager.gridGrouperClick");
			JS_SELECTIONMANAGER_DOSELECTGROUP = JsFxnPair("SelectionManager.doSelectGroup");
			JS_MOUSEDOWNCOLHEADER = JsFxnPair("mousedownColHeader");
			JS_MOUSEMOVECOLHEADER = JsFxnPair("mousemoveColHeader");
			JS_DBLCLICKCOLHEADER = JsFxnPair("dblclickColHeader");
			JS_MOUSEDOWNGRIDROW = JsFxnPair("mousedownGridRow");
			JS_MOUSEOVERGRIDROW = JsFxnPair("mouseoverGridRow");
			JS_MOUSEOUTGRIDROW = JsFxnPair("mouseoutGridRow");
			JS_MOUSEUPGRIDROW = JsFxnPair("mouseupGridRow");
			JS_DBLCLICKGRIDROW = JsFxnPair("dblclickGridRow");
			JS_SELECTIONMANAGER_LASTCLICKFROMCHECKBOX = JsFxnPair("SelectionManager.lastClickFromCheckbox");
			JS_KEYPRESSGRIDCHECKBOX = JsFxnPair("keypressGridCheckbox");
			JS_MOUSEOVERCASEID = JsFxnPair("mouseoverCaseId");
			JS_MOUSEOUTCASEID = JsFxnPair("mouseoutCaseId");
			JS_FAVORITESICONS_REGISTER = JsFxnPair("FavoritesIcons.register");
			JS_FAVORITESICONS_TOGGLE = JsFxnPair("FavoritesIcons.toggle");
			JS_SELECTIONMANAGER_BLOCKCLICK = JsFxnPair("SelectionManager.blockClick");
			JS_GRIDCONTROL_ENABLECOLLINKS = JsFxnPair("GridControl.enableColLinks");
		}

		// -------------------------------------------------------------
		// Attachments of case events
		// -------------------------------------------------------------

		/// <summary>The address attachment ixAttachment of event ixBugEvent downloads from.</summary>
		internal string BugEventAttachmentURL(int ixBugEvent, int ixAttachment, string sFileName, string sTicket)
		{
			return "default.asp?pg=pgDownload&amp;pgType=pgFile&amp;ixBugEvent=" + ixBugEvent + "&amp;ixAttachment=" + ixAttachment + "&amp;sTicket=" + sTicket + "&amp;sFileName=" + FBUrlPathEncode(sFileName);
		}

		/// <summary>
		/// Calls subLive for each attachment of ev still there and subDeleted for each deleted one
		/// (fFileStatus 1), in attachment order.
		/// </summary>
		internal void ForEachBugEventAttachment(CBugEvent ev, Sub<CBugEvent, int, string, bool> subLive, Sub<CBugEvent, int, string, bool> subDeleted)
		{
			RecordSet rs = new CAttachmentList().ListNow(ev.ixBugEvent);
			while (!rs.EOF)
			{
				if (NullToZero(rs["fFileStatus"]) == 0)
					subLive(ev, NullToZero(rs["ixAttachment"]), NullToBlank(rs["sFilename"].Value), false);
				else
					subDeleted(ev, NullToZero(rs["ixAttachment"]), NullToBlank(rs["sFilename"].Value), true);
				rs.MoveNext();
			}
			CloseRS(ref rs);
		}

		/// <summary>Whether an attachment is shown in the case as a picture.</summary>
		internal bool InlineAttachment(string sFileName)
		{
			string sType = GetMimeType(sFileName);
			return sType.StartsWith("image/") && ContentTypeIsInline(sType);
		}

		internal void ShowAttachmentWarning()
		{
			Response.Write("<p class=\"bugWeeComment\">" + FB_ATTACHMENT_WARNING + "</p>");
		}

		/// <summary>The note that a file from mail was renamed (AppendUnsafe) so it is not opened as its type.</summary>
		internal void ExtensionAddedMsg(string sFileName)
		{
			if (Strings.Right(sFileName ?? "", Strings.Len(AppendUnsafe(""))) == AppendUnsafe(""))
				Response.Write(" <span class=\"bugWeeComment\">" + FB_EXTENSION_ADDED_MSG + "</span>");
		}

		/// <summary>The link to the list of the case's family (the outline: search axis).</summary>
		internal void OutlineLink(int ixBug)
		{
			Response.Write("<a href=\"" + PermalinkUrlSearch("outline:" + ixBug) + "\">");
			OutlineIcon();
			Response.Write("&nbsp;" + FB_CASE_OUTLINE + "</a>");
		}

		// -------------------------------------------------------------
		// The case list the case was opened from (previous / next)
		// -------------------------------------------------------------

		private int[] g_rgixRelativeList;

		/// <summary>The cases of the user's current list, in its order (only cases have one).</summary>
		private int[] RelativeList(string sType)
		{
			CFilter filter;
			if (sType != SEARCH_TYPE_BUG) return new int[0];
			if (g_rgixRelativeList == null)
			{
				filter = GetMyFilter();
				g_rgixRelativeList = filter == null ? new int[0] : CActiveRecord.ListIds(filter.GetBugsQuery(true, true, false), "Bug");
			}
			return g_rgixRelativeList;
		}

		internal bool IsInRelativeList(string sType, int ix)
		{
			return Array.IndexOf(RelativeList(sType), ix) >= 0;
		}

		/// <summary>The case before (viewPrevious) or after (viewNext) sBugs in the list; sBugs itself at an end.</summary>
		internal int RelativeBug(string sBugs, string sCommand)
		{
			int[] rg = RelativeList(SEARCH_TYPE_BUG);
			int i = Array.IndexOf(rg, Conversion.CLng(sBugs));
			int j = sCommand == "viewPrevious" ? i - 1 : i + 1;
			return i >= 0 && j >= 0 && j < rg.Length ? rg[j] : Conversion.CLng(sBugs);
		}

		internal string GetRelativeBugURL(string sBugs, string sCommand)
		{
			return "default.asp?" + RelativeBug(sBugs, sCommand);
		}

		/// <summary>The cases goToRelativeBug opens, by command, so it need not ask the server.</summary>
		internal void MakeClientInfoAvailableForRelativeList(string sBugs)
		{
			Response.Write("<script type=\"text/javascript\">var goRelativeList = {ixBug: " + Conversion.CLng(sBugs) + ", viewPrevious: " + RelativeBug(sBugs, "viewPrevious") + ", viewNext: " + RelativeBug(sBugs, "viewNext") + "};</script>");
		}
	}
}
