using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The body of the case view/edit form (RenderEntireBug): the top bar, the side bar of fields
	/// and the edit box, each field drawn in the mode the field map (CreateFieldMap) gives it.
	/// </summary>
	internal partial class __Global
	{
		/// <summary>Whether mode sMode of the field map draws an input (any mode but View and None).</summary>
		private bool BugViewFieldEditable(string sMode)
		{
			return sMode != "View" && sMode != "None" && !IsNothingOrEmpty(sMode);
		}

		/// <summary>
		/// The top of the case: its number and title, its project and area, the discussion group
		/// it came from, its check-ins, and what plugins add on top.
		/// </summary>
		[Picture]
		internal void BugViewTopBar(string sCommand, bool fMultipleBugs, string sBugs, WasabiDictionary<string> dicts, CBug c, Function<string> fxHTMLPluginTop)
		{
			Response.Write("<div id=\"idAndTitle\">");
			if (BugViewFieldEditable(dicts["idAndTitle"]) && !fMultipleBugs)
			{
				if (c.ixBug > 0) Response.Write("<span class=\"bugNumber\">" + c.ixBug + "</span>: ");
				Response.Write("<input type=\"text\" name=\"sTitle\" id=\"idBugTitleEdit\" class=\"bugEditing dlgText\" title=\"" + GetTip(sCommand, "idBugTitleEdit") + "\" value=\""
					+ UnicodeClean(c.sTitle) + "\" " + GetTabIndex(UI.TabIndexArea.BugTop) + GetExtraAttributes("idBugTitleEdit") + " />");
			}
			else if (fMultipleBugs)
			{
				Response.Write(UnicodeClean(sBugs));
				// A bulk edit posts the "various" marker as the title; saving puts each case's own title in its place.
				if (BugViewFieldEditable(dicts["idAndTitle"])) Response.Write(UI.Forms.HiddenInput("sTitle", FB_VARIOUS));
			}
			else if (c.ixBug > 0)
			{
				Response.Write("<a href=\"default.asp?" + c.ixBug + "\" title=\"" + Swap1(FB_PERMALINK, Conversion.CStr(c.ixBug)) + "\">" + c.ixBug + "</a>: " + UnicodeClean(c.sTitle));
			}
			Response.Write("</div><div id=\"projectAndArea\">");
			if (BugViewFieldEditable(dicts["projectAndArea"]))
			{
				DlgListOfProjects(ACLPermission.Write, c.ixProject, false, "", fMultipleBugs, "bugEditing", -1);
				DlgListOfAreas(c.ixProject, c.ixArea, false, "", fMultipleBugs, "bugEditing", -1, false);
			}
			else if (!fMultipleBugs)
			{
				Response.Write(UnicodeClean(c.sProject) + " &#8211; " + UnicodeClean(c.sArea));
			}
			Response.Write("</div>");
			if (!fMultipleBugs)
			{
				BugViewDiscussGroupInfo(c.ixDiscussTopic);
				if (dicts["cvs"] == "View") BugViewCVSInfo(sCommand, sBugs);
			}
			if (fxHTMLPluginTop != null) Response.Write(fxHTMLPluginTop());
		}

		/// <summary>
		/// The side bar of the case: its fields (each an input in edit modes), what plugins add, and
		/// the plugins' links.
		/// </summary>
		[Picture]
		internal void BugViewSideBar(string sCommand, bool fMultipleBugs, string sBugs, WasabiDictionary<string> dicts, CBug c, Function<string> fxHTMLPluginLeft, Function<string> fxHTMLPluginLink)
		{
			string sTab = GetTabIndex(UI.TabIndexArea.BugLeft);
			if (dicts["fixFor"] != "None")
				BugViewFieldExplicit("ixFixFor", "", FB_FIX_FOR, "", BugViewFieldEditable(dicts["fixFor"])
					? Response.PictureOf(delegate { DlgListOfFixFors(c.ixFixFor, "", fMultipleBugs, false, c.ixProject, "bugEditing", -1, sTab); })
					: UnicodeClean(c.sFixFor));
			if (dicts["personAssignedTo"] != "None")
				BugViewFieldExplicit("ixPersonAssignedTo", "", FB_ASSIGNED_TO, "", BugViewFieldEditable(dicts["personAssignedTo"])
					? Response.PictureOf(delegate { DlgListOfNames("ixPersonAssignedTo", c.ixPersonAssignedTo, "", fMultipleBugs, false, true, false, "bugEditing", -1, "", sTab); })
					: UnicodeClean(GetPersonName(c.ixPersonAssignedTo)));
			if (dicts["status"] != "None")
				BugViewFieldExplicit("ixStatus", "", FB_STATUS, "", BugViewFieldEditable(dicts["status"])
					? Response.PictureOf(delegate { DlgListOfStatuses(c.ixStatus, "", fMultipleBugs, dicts["status"] == "Resolve", dicts["status"] == "Active", false, "bugEditing", -1, sTab); })
					: UnicodeClean(StatusName(c.ixStatus, !c.fOpen)));
			if (!fMultipleBugs && dicts["duplicatesOf"] != "None")
			{
				// The duplicate names its original; the original lists its duplicates.
				BugViewDuplicatesOfRow(dicts, sBugs);
				string sDupes = "";
				RecordSet rsDupes = CDuplicates.ListDuplicates(Conversion.CStr(c.ixBug));
				for (; !rsDupes.EOF; rsDupes.MoveNext())
					sDupes += (sDupes == "" ? "" : ", ") + BugLink("default.asp?" + NullToZero(rsDupes["ixBugDupe"]), NullToZero(rsDupes["ixBugDupe"]), Conversion.CStr(NullToZero(rsDupes["ixBugDupe"])), NullToZero(rsDupes["ixBugEventLatest"]), NullToZero(rsDupes["ixBugEventLastView"]), null);
				CloseRS(ref rsDupes);
				BugViewFieldExplicit("ixBugDupes", "", FB_DUPLICATES, "", sDupes);
			}
			if (dicts["category"] != "None")
				BugViewFieldExplicit("ixCategory", "", FB_CATEGORY, "", BugViewFieldEditable(dicts["category"])
					? Response.PictureOf(delegate { BugViewCategoryList(c.ixCategory, fMultipleBugs, sTab); })
					: Response.PictureOf(delegate { CategoryIcon(c.ixCategory, "leftalign"); Response.Write("&nbsp;" + UnicodeClean(CategoryName(c.ixCategory))); }));
			if (dicts["parent"] != "None")
				BugViewFieldExplicit("ixBugParent", "", FB_PARENT_CASE, "", BugViewFieldEditable(dicts["parent"])
					? "<input type=\"text\" name=\"ixBugParent\" id=\"ixBugParent\" class=\"bugEditing dlgText\" value=\"" + (c.ixBugParent > 0 ? Conversion.CStr(c.ixBugParent) : c.ixBugParent < 0 ? FB_VARIOUS : "") + "\" " + sTab + " />"
					: c.ixBugParent > 0 ? "<a href=\"default.asp?" + c.ixBugParent + "\">" + c.ixBugParent + "</a>" : "");
			if (!fMultipleBugs && dicts["children"] != "None")
			{
				// The subcases: their numbers in the input, comma-separated, or links to them.
				string sChildren = "", sChildLinks = "";
				foreach (int ix in c.ixBug > 0 ? c.ChildIds(c.ixBug) : new int[0])
				{
					sChildren += (sChildren == "" ? "" : ", ") + ix;
					sChildLinks += (sChildLinks == "" ? "" : ", ") + "<a href=\"default.asp?" + ix + "\">" + ix + "</a>";
				}
				BugViewFieldExplicit("ixBugChildren", "", FB_SUBCASES, "", BugViewFieldEditable(dicts["children"])
					? "<input type=\"text\" name=\"ixBugChildren\" id=\"ixBugChildren\" class=\"bugEditing dlgText\" value=\"" + sChildren + "\" " + sTab + " />"
					: sChildLinks);
			}
			if (dicts["priority"] != "None")
				BugViewFieldExplicit("ixPriority", "", FB_PRIORITY, "", BugViewFieldEditable(dicts["priority"])
					? Response.PictureOf(delegate { DlgListOfPriorities(c.ixPriority, "", fMultipleBugs, "bugEditing", -1, "", sTab); })
					: UnicodeClean(PriorityDisplay(c.ixPriority, c.sPriority)));
			if (dicts["dueDate"] != "None")
				BugViewFieldExplicit("sDueDate", "", FB_DUE, "", Response.PictureOf(delegate { BugViewDueDateInfo(dicts["dueDate"], c.dtDue); }));
			if (dicts["estimate"] != "None" && !fMultipleBugs) BugViewEstimateRow(dicts["estimate"], c, sBugs);
			// The two extra fields, under the names the site gives them; a hidden one keeps its value.
			if (!g_config.fCustom1Visible) Response.Write(UI.Forms.HiddenInput("sVersion", c.sVersion));
			if (!g_config.fCustom2Visible) Response.Write(UI.Forms.HiddenInput("sComputer", c.sComputer));
			if (dicts["custom1"] != "None" && g_config.fCustom1Visible)
				BugViewFieldExplicit("sVersion", "", UnicodeClean(g_config.sCustom1), "", BugViewFieldEditable(dicts["custom1"])
					? "<input type=\"text\" name=\"sVersion\" id=\"sVersion\" class=\"bugEditing dlgText\" value=\"" + UnicodeClean(c.sVersion) + "\" " + sTab + GetExtraAttributes("sVersion") + " />"
					: UnicodeClean(c.sVersion));
			if (dicts["custom2"] != "None" && g_config.fCustom2Visible)
				BugViewFieldExplicit("sComputer", "", UnicodeClean(g_config.sCustom2), "", BugViewFieldEditable(dicts["custom2"])
					? "<input type=\"text\" name=\"sComputer\" id=\"sComputer\" class=\"bugEditing dlgText\" value=\"" + UnicodeClean(c.sComputer) + "\" " + sTab + GetExtraAttributes("sComputer") + " />"
					: UnicodeClean(c.sComputer));
			if (dicts["tags"] != "None")
				BugViewFieldExplicit("sTags", "", FB_TAGS, "", Response.PictureOf(delegate { BugViewTagsRow(dicts["tags"], sBugs, c); }));
			if (dicts["sCustomerEmail"] != "None")
				BugViewFieldExplicit("sCustomerEmail", "", FB_CORRESPONDENT, "", BugViewFieldEditable(dicts["sCustomerEmail"])
					? "<input type=\"text\" name=\"sCustomerEmail\" id=\"sCustomerEmail\" class=\"bugEditing dlgText\" value=\"" + UnicodeClean(c.sCustomerEmail) + "\" " + sTab + " />"
					: UnicodeClean(c.sCustomerEmail));
			// A case that crash reports made: how often they came, its message and whether it takes more.
			BugViewBugScoutInfo(BugViewFieldEditable(dicts["sCustomerEmail"]) ? "Edit" : "View", sBugs);
			if (fxHTMLPluginLeft != null) Response.Write(fxHTMLPluginLeft());
			if (fxHTMLPluginLink != null) Response.Write(fxHTMLPluginLink());
		}

		/// <summary>The category drop list of the side bar.</summary>
		private void BugViewCategoryList(int ixCategory, bool fNoChange, string sTabIndex)
		{
			RecordSet rs = DlgListOfCategoriesSource(false);
			DlgSelectBegin("ixCategory", "ixCategory", "Category", "bugEditing", -1, "", sTabIndex, false);
			if (fNoChange) DlgSelectOption(-1, ixCategory, FB_NO_CHANGE);
			while (!rs.EOF)
			{
				DlgSelectOption(NullToZero(rs["ixCategory"]), ixCategory, UnicodeClean(NullToBlank(rs["sCategory"])));
				rs.MoveNext();
			}
			CloseRS(ref rs);
			DlgSelectEnd();
		}

		/// <summary>
		/// The edit box of the case: the mail headers when the command sends mail, the text of the
		/// new event, the files to attach (those of the forwarded event first) and the OK/Cancel
		/// buttons. Nothing is drawn where the command adds no event.
		/// </summary>
		[Picture]
		internal void BugViewEditableBugEvent(string sCommand, bool fMultipleBugs, string sBugs, WasabiDictionary<string> dicts, CBug c, string sDefaultText, int ixScreenshot,
			int ixBugEvent, string sMiniGridId, string sContainerId)
		{
			if (dicts["sEvent"] == "None") return;
			if (dicts["fromRow"] != "None")
			{
				BugViewFromRow(sCommand, c.sCustomerEmail, c.ixMailbox);
				BugViewEmailRow(sCommand, FB_TO, "sTo", sCommand == "reply" ? c.sCustomerEmail : "");
				BugViewEmailRow(sCommand, FB_CC, "sCC", "");
				BugViewEmailRow(sCommand, FB_BCC, "sBCC", "");
				BugViewEmailRow(sCommand, FB_SUBJECT, "sSubject", c.sTitle);
			}
			Response.Write("<textarea name=\"sEvent\" id=\"sEventEdit\" class=\"bug bugEditing\" rows=\"12\" cols=\"80\" wrap=\"virtual\" title=\"" + GetTip(sCommand, "sEventEdit") + "\" "
				+ GetTabIndex(UI.TabIndexArea.BugTextbox) + ">" + UnicodeCleanTextArea(sDefaultText) + "</textarea>");
			if (sCommand == "forward" && !fMultipleBugs)
			{
				CBugEvent be = new CBugEvent();
				int ixForward = ixBugEvent != int.MinValue ? ixBugEvent : c.ixBugEventLatest;
				Response.Write("<input type=\"hidden\" name=\"ixBugEventAttachment\" value=\"" + ixForward + "\" /><input type=\"hidden\" id=\"omitAtt\" name=\"omitAtt\" value=\"\" />");
				if (be.Load(ixForward)) ForEachBugEventAttachment(be, delegate(CBugEvent ev, int ix, string sFile, bool fDel) { if (InlineAttachment(sFile)) ShowForwardingInline(ev, ix, sFile, fDel); else ShowForwardingAtt(ev, ix, sFile, fDel); }, delegate { });
			}
			if (dicts["sFile"] != "None") FileInput();
			Response.Write("<div class=\"buttonbar\">");
			BugViewEditButtons(sCommand, dicts, fMultipleBugs, "", false);
			Response.Write("</div>");
		}

		/// <summary>
		/// The "more" menu of the email actions of case c: reply and forward, for a case that came
		/// by email when the user may send mail.
		/// </summary>
		internal void EmailActionsMorePopup(CBug c)
		{
			if (c.ixBug <= 0 || !c.IsEmail() || IsPublic(GetMe()) || !CanSendEmail()) return;
			PopupBegin("idEmailActionsMore", true, "emailActionsMore");
			NavMenuLink("default.asp?pg=pgEditBug&amp;ixBug=" + c.ixBug + "&amp;command=reply", FB_REPLY);
			NavMenuLink("default.asp?pg=pgEditBug&amp;ixBug=" + c.ixBug + "&amp;command=forward", FB_FORWARD);
			PopupEnd("idEmailActionsMore", true, "emailActionsMore");
		}

		/// <summary>
		/// Loads the user's snippets (snippetJSData.asp) into the case page; the address changes
		/// with the user and with every change of snippets, so the long-cached copy stays current.
		/// </summary>
		internal void SnippetJS(CBug c)
		{
			Response.Write("<script language=\"JavaScript\" type=\"text/javascript\" src=\"snippetJSData.asp?ixPerson=" + GetPersonID()
				+ "&amp;dt=" + g_config.dtLastSnippetChange.Ticks + "&amp;" + JS_VERSION + "\"></script>");
		}

		/// <summary>
		/// The script data the case page needs after the form: the scout data of the cases
		/// (goScout) and the tab index counters, so client code numbers on from them.
		/// </summary>
		internal void OutputBugJavascript(string sBugs)
		{
			string sScout = Response.PictureOf<string, string, bool?>(BugViewBugScoutInfo, "Edit", sBugs, true);
			Response.Write("<script language=\"JavaScript\" type=\"text/javascript\">var goScout = " + (Strings.Len(sScout) > 0 ? sScout : "null") + "; " + DefineTabIndex() + "</script>");
		}

		/// <summary>
		/// The release notes link of case sBugs: the edit icon opening the release notes pane
		/// (EditableReleaseNotePane) with its notes, for a user who may edit the case's project.
		/// sLabel, when given, follows the icon; fAlaCarte leaves out the span the page replaces.
		/// </summary>
		internal void BugViewReleaseNotesLink(string sBugs, string sLabel, bool fAlaCarte)
		{
			CBug cCase = new CBug();
			if (!OurIsNumeric(sBugs) || !cCase.Load(sBugs) || !GetSecurityToken().Assert(ACLSection.Project, cCase.ixProject, Permission.Write)) return;
			string jsIn = "[{'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : " + cCase.ixBug + "}, {'sId' : 'pgToEdit', 'sTag' : 'input', 'value' : 'pgAlaCarteReleaseNote'}, {'sId' : 'sContainerId', 'sTag' : 'input', 'value' : 'containerNote" + cCase.ixBug
				+ "'}, {'sId' : 'sReleaseNotesToEdit', 'sTag' : 'textarea', 'value' : '" + SingleQuoteForJavascript(UnicodeCleanTextArea(cCase.GetReleaseNotes())) + "'}, {'sId' : 'ixCase', 'sTag' : 'span', 'value' : '" + cCase.ixBug
				+ "'}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + SingleQuoteForJavascript(UnicodeClean(cCase.sTitle)) + "'}]";
			if (!fAlaCarte) Response.Write("<span id=\"containerNote" + cCase.ixBug + "Link\">");
			EditIconJS("default.asp?pg=pgEditReleaseNotes&amp;pgBack=pgListReleaseNotes&amp;ixBug=" + cCase.ixBug, ShowEditPaneJS("ReleaseNotes", jsIn));
			if (!IsNothingOrEmpty(sLabel)) Response.Write("&nbsp;" + sLabel);
			if (!fAlaCarte) Response.Write("</span>");
		}
	}
}
