using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	///<summary>
	///This class is the Wasabi Runtime representation of scope global. It contains all
	///global members including pages and non-page compiled functions.
	///</summary>
	#pragma warning disable 436 // disable "Type conflicts with inherited member" warning
	#pragma warning disable 1591 // disable "no documentation warnings"
	internal partial class __Global : GlobalBase
	#pragma warning restore 436
	#pragma warning restore 1591
	{
		// Non-Page level code

		///<summary>
		///Display the 'from' row using the coresponding row source.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewFromRow(string sCommand, string sCustomerEmail, int ixMailbox)
		{
			RecordSet rsMailboxList = default(RecordSet);
			CPerson oMe = default(CPerson);
			string sMyEmail = null;
			string sFormattedMe = null;
			string sFormattedMailbox = null;
			string sLastMailbox = null;
			bool fFound = false;
			string sSelected = null;
			Response.Write("<div class=\"emailHeaderName\"><label for=\"sFrom\">");
			Response.Write(FB_FROM);
			Response.Write(":</label></div>");
			Response.Write("<div class=\"emailHeaderValue\"><select name=\"sFrom\" id=\"sFrom\" class=\"bugEditing\" ");
			Response.Write(GetTabIndex(ObdaLor.DrataRa.UI.TabIndexArea.BugTextbox));
			Response.Write(" >");
			rsMailboxList = BugViewFromRowSource();
			oMe = GetMe();
			sMyEmail = "";
			if (ixMailbox == 0)
			{
				sMyEmail = oMe.sFrom;
				// if new email, use default From found in account.
			}
			fFound = false;
			if (Strings.Len(GlobalRequest("sFrom")) > 0)
			{
				fFound = true;
			}
			while (!(rsMailboxList.EOF))
			{
				if (!(sLastMailbox == Conversion.CStr(rsMailboxList["sEmail"].Value))
					|| ixMailbox == Conversion.CLng(rsMailboxList["ixMailbox"].Value))
				{
					if (GetSecurityToken().Assert(ACLSection.Project, Conversion.CLng(rsMailboxList["ixProject"].Value), 2)
						|| ixMailbox == Conversion.CLng(rsMailboxList["ixMailbox"].Value))
					{
						sFormattedMailbox = FormatEmailAddress(Conversion.CStr(rsMailboxList["sFullName"].Value), 
							Conversion.CStr(rsMailboxList["sEmail"].Value));
						sFormattedMe = FormatEmailAddress(oMe.sFullName, 
							Conversion.CStr(rsMailboxList["sEmail"].Value));
						// add option for only "From: address" from the inbox displayed.
						Response.Write("<option value=\"");
						Response.Write(UnicodeClean(sFormattedMailbox));
						Response.Write("\" ");
						if (fFound)
						{
							// if sFrom filter exists, use it
							Response.Write(SelectedIfSame(GlobalRequest("sFrom"), sFormattedMailbox));
						}
						else
						{
							sSelected = SelectedIfSame(sMyEmail, sFormattedMailbox);
							if (IsNothingOrEmpty(sSelected))
							{
								// if no match, default to the mailbox you are creating the new bug in
								sSelected = SelectedIfSame(Conversion.CStr(rsMailboxList["ixMailbox"].Value), Conversion.CStr(ixMailbox));
							}
							Response.Write(sSelected);
						}

						Response.Write(">");
						Response.Write(UnicodeClean(sFormattedMailbox));
						Response.Write("</option>");
						// add option for "my name" <myemailstring>, if needed.
						if (!(sFormattedMailbox == sFormattedMe))
						{
							Response.Write("<option value=\"");
							Response.Write(UnicodeClean(sFormattedMe));
							Response.Write("\" ");
							if (fFound)
							{
								Response.Write(SelectedIfSame(GlobalRequest("sFrom"), sFormattedMe));
							}
							else
							{
								Response.Write(SelectedIfSame(sMyEmail, sFormattedMe));
							}

							Response.Write(">");
							Response.Write(UnicodeClean(sFormattedMe));
							Response.Write("</option>");
						}

						sLastMailbox = Conversion.CStr(rsMailboxList["sEmail"].Value);
						// don't want to show this email twice.
					}

				}

				rsMailboxList.MoveNext();
			}

			CloseRS(ref rsMailboxList);
			if (sCommand == "forward")
			{
				Response.Write("<option value=\"");
				Response.Write(UnicodeClean(sCustomerEmail));
				Response.Write("\">");
				Response.Write(UnicodeClean(FB_CORRESPONDENT + " (" + sCustomerEmail + ")"));
				Response.Write("</option>");

			}

			Response.Write("</select><script>DLCL();</script></div>");
		}

		internal RecordSet BugViewFromRowSource()
		{
			CMailboxList oMailboxList = null;
			RecordSet rsMailboxList = null;
			oMailboxList = new CMailboxList();
			rsMailboxList = oMailboxList.ListNow();
			return rsMailboxList;
		}

		///<summary>
		///Display a row of the view-level email form (to, cc, bcc, subject)
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewEmailRow(string sCommand, string sName, string sFieldName, 
			string sDefaultValue, bool? fEnabled = null)
		{
			string sTextBoxStyle = null;
			if (!fEnabled.HasValue){ fEnabled = true; }

			if (Strings.Len(GlobalRequest(sFieldName)) > 0)
			{
				sDefaultValue = GlobalRequest(sFieldName);
			}

			sTextBoxStyle = "class=\"bugEditing dlgText\" " + GetTabIndex(ObdaLor.DrataRa.UI.TabIndexArea.BugTextbox) + " value=\"" + UnicodeClean(sDefaultValue) + "\"";
			Response.Write("<div class=\"emailHeaderName\"><label for=\"" + UnicodeClean(sFieldName) + "\">" + sName + ":</label></div>");
			Response.Write("<div class=\"emailHeaderValue\">");
			if (sFieldName == "sTo" || sFieldName == "sCC" || sFieldName == "sBCC")
			{
				DlgAddressBookTextBox(sFieldName, sTextBoxStyle, true);
			}
			else
			{
				Response.Write("<div class=\"wideInputWrapper\"><span><input type=\"text\" name=\"" + UnicodeClean(sFieldName) + "\" id=\"" + UnicodeClean(sFieldName) + "\" class=\"bugEditing dlgText\" " + GetTabIndex(ObdaLor.DrataRa.UI.TabIndexArea.BugTextbox) + " value=\"" + UnicodeClean(sDefaultValue) + "\"" + (fEnabled.GetValueOrDefault() ? "" : "disabled=\"true\"") + " /></span></div>");
			}

			Response.Write("</div>");
		}

		///<summary>
		///Displays toggle, attachment and filter(hides reply and forward) buttons for a bug.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewActionButtons(string sCommand, WasabiDictionary<string> oViewMap, bool fMultipleBugs, 
			string sBugs, CBug oBug, bool bCanWriteAllBugs, string sLocation)
		{
			goBug = oBug;
			// Display a favorite toggle for single bug views
			if (BugCount(sBugs) == 1 && Information.IsNumeric(sBugs) && !(sCommand == "view")
				&& IsNormalUser() 
			)
			{
				Response.Write("<div class=\"nextprev\">");
				FavoriteToggleIcon(SEARCH_TYPE_BUG, Conversion.CLng(sBugs), null, null, "star" + nIif(sLocation == "Top", 0, 1));
				Response.Write("</div>");
			}

			if (BugCount(sBugs) == 1 && Information.IsNumeric(sBugs) 
				&& sCommand == "view" 
				&& IsNormalUser() 
			)
			{
				Response.Write("<div class=\"nextprev\">");
				FavoriteToggleIcon(SEARCH_TYPE_BUG, Conversion.CLng(sBugs), null, null, "star" + nIif(sLocation == "Top", 0, 1));
				Response.Write("&nbsp;");
				if (IsInRelativeList(SEARCH_TYPE_BUG, Conversion.CLng(sBugs)))
				{
					Response.Write("<a href=\"default.asp?pg=pgEditBug&amp;command=viewPrevious&amp;ixBug=" + sBugs + "\" id=\"viewPrevious" + sLocation + "\" class=\"nextPrev\" onclick=\"return goToRelativeBug('" + sBugs + "', 'viewPrevious');\" title=\"" + FB_PREVIOUS_BUG_TIP + "\"><img src=\"" + StaticContentUrl("images/leftArrow.gif") + "\" border=\"0\" alt=\"\" /></a>");

					Response.Write("<a href=\"default.asp?pg=pgEditBug&amp;command=viewNext&amp;ixBug=" + sBugs + "\" id=\"viewNext" + sLocation + "\" class=\"nextPrev\" onclick=\"return goToRelativeBug('" + sBugs + "', 'viewNext');\" title=\"" + FB_NEXT_BUG_TIP + "\"><img src=\"" + StaticContentUrl("images/rightArrow.gif") + "\" border=\"0\" alt=\"\" /></a>");
				}

				// go ahead and load the relative list on the client
				MakeClientInfoAvailableForRelativeList(sBugs);
				Response.Write("&nbsp;");
				Response.Write("</div>");
			}

			Response.Write("<div class=\"buttons\">");
			if (oViewMap["actionButtons"] == "View" && bCanWriteAllBugs)
			{
				BugViewActionButtonsContent(sBugs, oBug.fOpen, oBug.ixStatus, 
					nIif(sLocation == "Top", 0, 1));
			}
			else
			{
				Response.Write("&nbsp;");
				// hack to create empty row
			}

			Response.Write("</div>");
		}

		///<summary>
		///Displays the basic editing tools for a bug
		///This includes the save action button and any url commands that may be neccisary.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewEditButtons(string sCommand, WasabiDictionary<string> oViewMap, 
			bool fMultipleBugs, string sLocation, bool fRecurseChildrenCheckbox)
		{
			string sJSAction = null;
			string sJSCancel = null;
			string sValueOfSubmitButton = null;
			if (!(goBug.IsEditable)) {

	Response.Write("&nbsp;");
	return;
}
			sJSAction = "return clickBugSubmit(event, this.form, " 
				+ IntFromBool(
                    !fMultipleBugs && !QueryPageNew(sCommand)
                    ) 
				+ ", this.value, true);";
			sJSCancel = "return clickBugSubmit(event, this.form, " 
				+ IntFromBool(
                    !fMultipleBugs && !QueryPageNew(sCommand)
                    ) 
				+ ", this.value, false);";

			sValueOfSubmitButton = oViewMap["submitButtons"];
			if (sValueOfSubmitButton == "Email")
			{
				BugViewEditButton("Button_SendAndCloseEmail" + sLocation, UnicodeClean(FB_SEND_CLOSE + (fRecurseChildrenCheckbox ? "*" : "")), sJSAction);
				BugViewEditButton("Button_SendEmail" + sLocation, FB_SEND, sJSAction);
				BugViewEditButton("Button_CancelEmail" + sLocation, FB_CANCEL, sJSCancel);

			}
			else if (sValueOfSubmitButton == "Edit")
			{
				BugViewEditButton("Button_OKEdit" + sLocation, FB_OK, sJSAction);
				BugViewEditButton("Button_CancelEdit" + sLocation, FB_CANCEL, sJSCancel);

			}
			else if (sValueOfSubmitButton == "Resolve")
			{
				BugViewEditButton("Button_ResolveAndClose" + sLocation, UnicodeClean(FB_RESOLVE_CLOSE), sJSAction, 
					false);
				BugViewEditButton("Button_Resolve" + sLocation, FB_RESOLVE, sJSAction);
				BugViewEditButton("Button_CancelResolve" + sLocation, FB_CANCEL, sJSCancel);
			}


			Response.Write("<script language=\"JavaScript\" type=\"text/javascript\">$(document).ready(function(){ $(\"form[name=formWithProject] :submit\").attr(\"disabled\", false); });</script>");
		}

		///<summary>
		///Displays a single edit button on the bug view.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewEditButton(string sID, string sValue, string sClickJS, bool? fVisible = null)
		{
			bool fExtraWideButton = false;
			if (!fVisible.HasValue){ fVisible = true; }

			fExtraWideButton = Strings.Len(sValue) > 9;
			Response.Write("<input class=\"actionButton2 dlgButton" 
				+ sIif(fExtraWideButton, " dlgButtonWide", "") + "\" " 
				+ (fVisible.GetValueOrDefault() ? "" : "style=\"display: none\" disabled=\"1\"") 
				+ "  type=\"submit\" id=\"" + sID + "\" name=\"OK\" value=\"" + sValue + "\" " 
				+ GetTabIndex(ObdaLor.DrataRa.UI.TabIndexArea.BugTextbox) + " onClick=\"" + sClickJS + "\"/>");
		}

		///<summary>
		///Displays the set of action buttons possible for a bug. 
		///the fOpen boolean indicate the bug's open state.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewActionButtonsContent(string sBugs, bool fOpen, int ixStatus, int iOrdinal)
		{
			string sOpenPrefix = null;
			int ixBugEventLatest = 0;
			bool bCanSendEmail = false;
			bool bIsEmail = false;
			bool bOriginalInquiry = false;
			string[] sParts = null;
			bool bMultiBugEdit = false;
			CBug oSelectedBug = null;
			sOpenPrefix = "default.asp?pg=pgEditBug&amp;ixBug=" + sBugs + "&amp;command=";
			ixBugEventLatest = goBug.ixBugEventLatest;
			bCanSendEmail = CanSendEmail();
			bIsEmail = goBug.IsEmail();
			bOriginalInquiry = goBug.ixCategory == 3 
				&& goBug.IsOriginalInquiry();
			sParts = Strings.Split(sBugs, ",");
			bMultiBugEdit = BugCount(sBugs) > 1;
			oSelectedBug = goBug;

			if (fOpen)
			{
				if (bOriginalInquiry)
				{
					BugViewActionButton("spam", FB_SPAM, sBugs, ixBugEventLatest, iOrdinal, true, true);
				}

				BugViewActionButton("edit", FB_EDIT, sBugs, ixBugEventLatest, iOrdinal, true, true);
				BugViewAssignButton(sBugs, ixBugEventLatest, iOrdinal);
				if (bCanSendEmail)
				{
					if (bIsEmail && oSelectedBug != null)
					{
						BugViewActionButton("reply", FB_REPLY, sBugs, ixBugEventLatest, iOrdinal, true, oSelectedBug.ixPersonAssignedTo == GetPersonID(), fAllowClientSideUpdate: false);
					}

					if ((!bMultiBugEdit && bIsEmail)
						&& oSelectedBug != null)
					{
						BugViewActionButton("forward", FB_FORWARD, sBugs, ixBugEventLatest, iOrdinal, true, true);
					}
					else
					{
						BugViewActionButton("email", FB_EMAIL, sBugs, ixBugEventLatest, iOrdinal, true, true);
					}
				}

				BugViewActionButton("resolve", FB_RESOLVE, sBugs, ixBugEventLatest, iOrdinal, true, true);
				if (IsResolvedStatus(ixStatus) || ixStatus == 0)
				{
					BugViewActionButton("reactivate", FB_REACTIVATE, sBugs, ixBugEventLatest, iOrdinal, true, true);
					BugViewActionButton("close", FB_CLOSE, sBugs, ixBugEventLatest, iOrdinal, true, true);
				}

			}
			else
			{
				BugViewActionButton("editClosed", FB_EDIT, sBugs, ixBugEventLatest, iOrdinal, true, true);
				BugViewActionButton("reopen", FB_REOPEN, sBugs, ixBugEventLatest, iOrdinal, true, true);
			}
		}

		///<summary>
		///Displays a single action button for the bug view.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewActionButton(string sName, string sText, string sBugs, int ixBugEventLatest, 
			int iOrdinal, bool bEnabled, bool bTabJS, int? ixBugEvent = int.MinValue, bool? fSingleLinkOnly = null, 
			bool? fAllowClientSideUpdate = null)
		{
			string sURL = null;
			string sClickJS = null;
			string sMouseOverJS = null;
			if (!ixBugEvent.HasValue){ ixBugEvent = int.MinValue; }
			if (!fSingleLinkOnly.HasValue){ fSingleLinkOnly = false; }
			if (!fAllowClientSideUpdate.HasValue){ fAllowClientSideUpdate = true; }

			sURL = "default.asp?pg=pgEditBug&amp;ixBug=" + UnicodeClean(sBugs) + "&amp;command=" + sName;
			if (Strings.Len(Conversion.CStr(ixBugEventLatest)) > 0)
			{
				sURL += "&amp;ixBugEventLatest=" + ixBugEventLatest;
			}

			sClickJS = "return true;";
			sMouseOverJS = "return true;";
			if (bTabJS)
			{
				sClickJS = "return TabManager.clickChangeView(event, '" + sName + "');";
			}
			else
			{
				sClickJS = "clickReply('" + sBugs + "', " + GetPersonID() + " ); return TabManager.clickChangeView(event, '" + sName + "');";
			}

			if (Strings.InStr(sName, "spam") != 0)
			{
				sURL = "default.asp?pre=preSpam&amp;ixBug=" + UnicodeClean(sBugs) + "&amp;";
				sClickJS = "document.body.style.cursor='wait';document.bugform.pre.value='preSpam';document.bugform.submit();return false;";
			}
			else if (Strings.InStr(sName, "assign") != 0)
			{
				sClickJS = "return showAssignSpan(this, event);";
				sMouseOverJS = "";
			}

			if (ixBugEvent != int.MinValue)
			{
				sURL += "&amp;ixBugEvent=" + ixBugEvent;
				sClickJS = "return true;";
			}

			if (!(fAllowClientSideUpdate.GetValueOrDefault()))
			{
				sClickJS = "";
			}

			if (!fSingleLinkOnly.GetValueOrDefault())
			{
				Response.Write("&nbsp;");
			}

			Response.Write("<a class=\"actionButton2 icon\" ");
			Response.Write(AttrIfNotBlank("onclick", sClickJS));
			Response.Write(" href=\"");
			Response.Write(sURL);
			Response.Write("\" onmouseover=\"");
			Response.Write(sMouseOverJS);
			Response.Write(" return true;\" onmouseout=\"return true;\" >");
			ActionButtonImg(sName);
			if (fSingleLinkOnly.GetValueOrDefault())
			{
				Response.Write("&nbsp;");
			}
			else
			{
				Response.Write("</a><a class=\"actionButton2\" ");
				Response.Write(AttrIfNotBlank("onclick", sClickJS));
				Response.Write(" href=\"");
				Response.Write(sURL);
				Response.Write("\" id=\"" + sName + iOrdinal + "\" command=\"" + sName + "\" onmouseover=\"");
				Response.Write(sMouseOverJS);
				Response.Write(" return true;\" onmouseout=\"return true;\" >");
			}

			Response.Write(sText);
			Response.Write("</a>");
		}

		///<summary>
		///Display a single action button for the assign for the bug view.
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void BugViewAssignButton(string sBugs, int ixBugEventLatest, int iOrdinal)
		{
			BugViewActionButton("assign", FB_ASSIGN, sBugs, ixBugEventLatest, iOrdinal, true, true);
			Response.Write("<span id=\"spanTo_" + ("assign" + iOrdinal) + "\" "
				+ "style=\"display:none;\"></span>");
		}

		///<summary>
		///Displays the minimum fields needed to represent a bug in javascript
		///when a popup we want to minimize content. 
		///</summary>
		internal  void IdAndTitleMini(int sBugs, string sTitle, int nOccurrences)
		{
			Response.Write("\r\n" + "\t<tr>\r\n" + "\t\t<td colspan=\"3\">\r\n" + "\t\t\t<div class=\"headline-inverse\" style=\"overflow:hidden;\">\r\n" + "\t\t\t\t\t<a href=\"default.asp?"
				+ sBugs + "\"\r\n" + "\t\t\t\t\tclass=\"headline-inverse\"\r\n" + "\t\t\t\t\ttitle=\""
				+ Swap1(FB_PERMALINK, Conversion.CStr(sBugs)) + "\">\r\n" + "\t\t\t\t\t" + sBugs + "</a>:&nbsp;"
				+ UnicodeClean(sTitle) + "\r\n" + "\t\t\t\t");
			if (Information.IsNumeric(nOccurrences))
			{
				Response.Write("\r\n" + "\t\t\t\t\t");
				if (Conversion.CLng(nOccurrences) > 0)
				{
					Response.Write("\r\n" + "\t\t\t\t\t\t<span class=\"bugOccurrences\"><font class=\"inverse\">"
						+ Swap1(FB_OCCURRENCES, Conversion.CStr(Conversion.CLng(nOccurrences) + 1)) + "</font></span>\r\n" + "\t\t\t\t\t");
				}

				Response.Write("\r\n" + "\t\t\t\t");
			}

			Response.Write("\r\n" + "\t\t\t</div>\r\n" + "\t\t</td>\r\n" + "\t</tr>\r\n");
		}

		///<summary>
		///Displays the minimum fields needed to represent project & area of a bug in javascript
		///when a popup we want to minimize content. 
		///</summary>
		internal  void ProjectAndAreaMini(string sProject, string sArea)
		{
			Response.Write("\r\n" + "\t<tr>\r\n" + "\t\t<td colspan=\"3\">\r\n" + "\t\t\t<div id=\"idAreaProject\">\r\n"
				+ "\t\t\t\t<font class=\"inverse\">\r\n" + "\t\t\t\t" + UnicodeClean(sProject) + "\r\n" + "\t\t\t\t&#8211;\r\n" + "\t\t\t\t"
				+ UnicodeClean(sArea) + "\r\n" + "\t\t\t\t</font>\r\n" + "\t\t\t</div>\r\n" + "\t\t</td>\r\n" + "\t</tr>\r\n");
		}

		///<summary>
		///Displays the "assigned to" person for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void AssignedToRowMini(int ixPersonAssignedTo)
		{
			BugDetailBegin("middle", FB_ASSIGNED_TO, "ixPersonAssignedTo", "");
			BugDetailTextBegin();
			Response.Write(GetPersonName(ixPersonAssignedTo));
			BugDetailTextEnd();
			BugDetailEndMini();

		}

		///<summary>
		///Displays the category for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void CategoryRowMini(int ixCategory)
		{
			BugDetailBegin("middle", FB_CATEGORY, "ixCategory", "");
			BugDetailTextBegin();
			CategoryIcon(ixCategory, "leftalign");
			Response.Write("&nbsp;" + UnicodeClean(CategoryName(ixCategory)));
			BugDetailTextEnd();
			BugDetailEndMini();
		}

		///<summary>
		///Displays the status for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void StatusRowMini(int sBugs, int ixStatus, bool fOpen)
		{
			BugDetailBegin("middle", FB_STATUS, "ixStatus", "");
			BugDetailText(StatusName(ixStatus, !fOpen));
			BugDetailEndMini();
		}

		///<summary>
		///Displays the priority for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void PriorityRowMini(string sPriority, int ixPriority)
		{
			BugDetailBegin("middle", FB_PRIORITY, "ixPriority", "");
			BugDetailTextWithHtml("", UnicodeClean(PriorityDisplay(ixPriority, sPriority)), false);
			BugDetailEndMini();
		}

		///<summary>
		///Displays the fixfor version for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void FixForRowMini(string sFixFor, System.DateTime dt)
		{
			BugDetailBegin("middle", FB_FIX_FOR, "ixFixFor", "");
			BugDetailText(CTZFixForVersionFromUTC(sFixFor, dt));
			BugDetailEndMini();
		}

		///<summary>
		///Displays the forwarding attachment using linked images for a bug in javascript
		///used for minimized cases. 
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void ShowForwardingInline(CBugEvent be, int ixAttachment, string sFileName, bool fDeleted)
		{
			string sLink = null;
			sLink = BugEventAttachmentURL(be.ixBugEvent, ixAttachment, sFileName, sTicket);
			Response.Write("<div class=\"attachmentBlock\"><a href=\"" + sLink 
				+ "\" title=\"" + FB_CLICK_FOR_FULL + "\"><img src=\"" + sLink 
				+ "\" border=\"0\" inline=\"yes\" /></a> ");
			ShowForwardingDeleteIcon(ixAttachment);
			Response.Write("</div>");
		}

		///<summary>
		///Displays the forwarding attachment for a bug in javascript
		///used for minimized cases. 
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void ShowForwardingAtt(CBugEvent be, int ixAttachment, string sFileName, bool fDeleted)
		{
			string sLink = null;
			sLink = BugEventAttachmentURL(be.ixBugEvent, ixAttachment, sFileName, sTicket);
			Response.Write("<div class=\"attachmentBlock\"><a href=\"" + sLink + "\">" 
				+ UnicodeClean(sFileName) + "</a> ");
			ShowForwardingDeleteIcon(ixAttachment);
			Response.Write("</div>");
		}

		///<summary>
		///Displays the forwarding delete toggle [X] of <source email> 
		///for a forwarded email attachment
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void ShowForwardingDeleteIcon(int ixAttachment)
		{
			DeleteIconJS("javascript:void 0;", "document.getElementById('omitAtt').value+='|" 
				+ Conversion.CStr(ixAttachment) + "'; parentNode.parentNode.removeChild(this.parentNode);");
		}

		///<summary>
		///Displays the iframe for the drop region
		///that takes attachments.
		///</summary>
		internal  void FileAttachFrame()
		{
			Response.Write("<iframe name=\"attachFrame\"");
			Response.Write("src=\"attach.asp?lang=");
			Response.Write(FB_LANGUAGE);
			Response.Write("&amp;");
			Response.Write(JS_VERSION);
			Response.Write("\" ");
			Response.Write("height=\"0px\" width=\"0px\" ");
			Response.Write("frameborder=\"0\" hspace=\"0\" vspace=\"0\" ");
			Response.Write("class=\"noborder\" scrolling=\"no\" ");
			Response.Write("marginwidth=0 marginheight=0 ");
			Response.Write("style=\"position:relative; overflow:hidden;\" noresize>");
			Response.Write("</iframe>");
		}

		///<summary>
		///Displays a single file input control for attaching files to a bug
		///</summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		internal  void FileInput(bool? fInputsOnly = null)
		{
			if (!fInputsOnly.HasValue) {fInputsOnly = false;}

			Response.Write("<input type=\"hidden\" name=\"nFileCount\" value=\"1\" id=\"nFileCount\" />");
			Response.Write("<input type=\"hidden\" name=\"fIEFileBrowse\" value=\"0\" id=\"fIEFileBrowse\" />");
			if (!(fInputsOnly.GetValueOrDefault())){
				Response.Write("<div id=\"idDropAttachments\" style=\"display:none;\">");
				Response.Write("<span class=\"addAttachments\">" + FB_DROP_TO_ATTACH + "</span>");
				Response.Write("</div>");
				Response.Write("<div class=\"attachmentBlock\" id=\"files_list\"></div>");
				Response.Write("<div style=\"height:0px; width:0px; overflow:hidden; position:relative;\">");
			}
			Response.Write("<input type=\"file\" name=\"File1\" id=\"File1\" size=\"40\" onkeypress=\"if (!event.ctrlKey && getKeyCode(event) == 13 && !window.ie && !window.opera) { return cancel(event); }\" tabindex=\"-1\" />");
			if (!(fInputsOnly.GetValueOrDefault())) {
				Response.Write("</div>");
			}
		}

		///<summary>
		///Displays a row of the table for the correspondent's other email addresses.
		///</summary>
		internal  void OtherCustomerCasesRowMini(string sEmail)
		{
			string sDesiredEmail = null;
			if (Strings.Len(sEmail) == 0) {
				return;
			}
			sDesiredEmail = ExtractEmail(sEmail);
			if (Strings.Len(sDesiredEmail) == 0) {
				return;
			}
			BugDetailBegin("middle", FB_CORRESPONDENT, "", "");
			BugDetailText(sEmail);
			BugDetailEndMini();
		}

		///<summary>
		///Displays information (such as categories, priority, etc) for a bug in javascript
		///used for minimized cases. 
		///</summary>
		internal  void BugDetailsAlaCarte(string sixBug)
		{
			int ixBug = 0;
			CBug oBug = null;
			CPerson oMe = null;
			if (!Information.IsNumeric(sixBug)) {
				return;
			}
			ixBug = Conversion.CLng(sixBug);
			oBug = new CBug();
			if (!oBug.LoadNonEditable(Conversion.CStr(ixBug))) {
				return;
			}
			XMLElement("ixBug", Conversion.CStr(ixBug));
			oMe = GetMe();
			if (!(oMe.ixPerson > 0)) {
				return;
			}
			// We can't actually tell if this person can edit the bug
			// This is for display only and the server enforces edit.
			if (!(oMe.CanRead(ACLSection.Project, oBug.ixProject)))
			{
				return;
			}
			XMLCDataStart("sHTML");
			IdPopupDetails(oBug);
			XMLCDataStop("sHTML");

		}

		/// <summary>
		/// project global variable pg.
		/// This is a global variable used to differentiate escaped page contexts.
		/// </summary>
		public string pg;
		public string FB_ASSIGNED_TO;
		public string FB_CATEGORY;
		public string FB_CLICK_FOR_FULL;
		public string FB_CORRESPONDENT;
		public string FB_DROP_TO_ATTACH;
		public string FB_FIX_FOR;
		public string FB_FORWARD;
		public string FB_NEXT_BUG_TIP;
		public string FB_PERMALINK;
		public string FB_PREVIOUS_BUG_TIP;
		public string FB_PRIORITY;
		public string FB_RESOLVE_CLOSE;
		public string FB_SEND;
		public string FB_SEND_CLOSE;
		/// <summary>
		/// Constant representing search type.
		/// </summary>
		[global::Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const string SEARCH_TYPE_BUG = "Bug";
	}
}
