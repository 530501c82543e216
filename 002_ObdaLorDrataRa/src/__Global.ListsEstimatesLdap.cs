using System.Collections;
using System.DirectoryServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Phases of a request (RawRunDrataRa)
		// -------------------------------------------------------------

		/// <summary>
		/// Notes the entry (i = 0) or exit (i = 1) of a phase in the request trace, with the pre
		/// and pg it was called with and the ones in force now.
		/// </summary>
		internal void LogPhase(int i, string sLabel, string sPre, string sPg, string sPreNow, string sPgNow)
		{
			Trace.Write("DrataRa", sLabel + " " + i + " pre=" + sPre + " pg=" + sPg + " (now pre=" + sPreNow + " pg=" + sPgNow + ")");
		}

		/// <summary>
		/// The step between the pre and the page phase. No work of its own is known for it: the
		/// pre phase and ClearMe leave everything the page needs.
		/// </summary>
		internal void BetweenPhases()
		{
		}

		// -------------------------------------------------------------
		// Submitting a case (SubmitBug)
		// -------------------------------------------------------------

		/// <summary>
		/// The file of screenshot ixScreenshot in the upload folder. The name the screenshot
		/// upload gives its files is not in the code; "Screenshot&lt;n&gt;.png" is the plainest.
		/// </summary>
		internal string FileNameFromIxScreenshot(int ixScreenshot)
		{
			return CombinePathList(new string[] { GetTempUploadDirectory(true), "Screenshot" + ixScreenshot + ".png" });
		}

		/// <summary>
		/// The values the mail fields of a reply, forward or e-mail of cCase take from the case
		/// (sCC, sSubject, sMessageId), by the mode mapFields gives each field: a reply answers
		/// the last mail (cBugEvent) with its copies, a forward passes it on, a new mail takes
		/// the case title.
		/// </summary>
		internal WasabiDictionary<string> GetEmailFields(string sCommand, WasabiDictionary<string> mapFields, CBug cCase, CBugEvent cBugEvent)
		{
			WasabiDictionary<string> map = new WasabiDictionary<string>();
			bool fEvent = cBugEvent != null && cBugEvent.ParseEmail();
			string sMode = mapFields["sSubject"];

			map["sCC"] = "";
			map["sMessageId"] = "";
			map["sSubject"] = cCase.sTitle;
			if (fEvent && sMode == "Reply")
			{
				map["sCC"] = cBugEvent.sCC;
				map["sMessageId"] = cBugEvent.sMessageId;
				map["sSubject"] = FB_RE + ": " + cBugEvent.sSubject;
			}
			else if (fEvent && sMode == "Forward")
			{
				map["sSubject"] = FB_FW + ": " + cBugEvent.sSubject;
			}
			return map;
		}

		/// <summary>
		/// The body of one mail of a bulk reply: the text typed, with the placeholders filled for
		/// cCase and {sender} for the address it goes out from.
		/// </summary>
		internal string BulkEmailUnescapedBody(string sEvent, CBug cCase, string sFrom)
		{
			return Strings.Replace(ReplacePlaceHolders(sEvent, cCase.sTicket, cCase.ixBug, cCase.sCustomerEmail, cCase.sTitle), "{sender}", sFrom ?? "");
		}

		/// <summary>
		/// sText with {case} (the case number), {url} (the address the customer reads the case
		/// at, sTicket being the ticket or the case number), {email} and {title} filled.
		/// </summary>
		internal string ReplacePlaceHolders(string sText, string sTicket, int ixBug, string sEmail, string sTitle)
		{
			string s = Strings.Replace(sText ?? "", "{case}", Conversion.CStr(ixBug));
			s = Strings.Replace(s, "{url}", GetURLPrefix() + "/default.asp?" + sTicket);
			s = Strings.Replace(s, "{email}", sEmail ?? "");
			return Strings.Replace(s, "{title}", sTitle ?? "");
		}

		/// <summary>
		/// The saved list search of the kind sType, as the arguments that replay it
		/// (preMultiSearch); empty when the list shows no search. Only cases have a list filter.
		/// </summary>
		internal string GetRelativeListSearchParams(string sType)
		{
			CFilter filter = sType == SEARCH_TYPE_BUG ? GetMyFilter() : null;
			if (filter == null || Strings.Len(filter.sSearchFor) == 0)
			{
				return "";
			}
			return "&search=2&searchFor=" + UrlEncode(filter.sSearchFor);
		}

		// -------------------------------------------------------------
		// Favorites popup
		// -------------------------------------------------------------

		/// <summary>
		/// The items the user unstarred in the popup, kept on show until it is drawn again: they
		/// leave the favorites list now, before the popup lists it (pairs of type and id).
		/// </summary>
		internal void FillDictRemoveLater(string[] rgsTypes, string[] rgsItems)
		{
			int ixDocList = GetixDocListFavorites();
			for (int i = 0; ixDocList > 0 && i < rgsTypes.Length && i < rgsItems.Length; i++)
			{
				if (Information.IsNumeric(rgsItems[i]))
				{
					DocListRemove(ixDocList, rgsTypes[i], Conversion.CLng(rgsItems[i]));
				}
			}
		}

		// -------------------------------------------------------------
		// Lists
		// -------------------------------------------------------------

		internal string GridContentProject(bool fMarkup, string sProject)
		{
			return fMarkup ? UnicodeClean(sProject) : sProject;
		}

		/// <summary>
		/// The bulk actions a listed case allows, one bit each as GridActionButtons reads them:
		/// 1 edit, 2 assign, 4 resolve, 8 reactivate, 16 close, 32 reopen, 64 spam, 128 move,
		/// 256 mark viewed, 1024 reply. A case the user cannot write (or fReadOnly) allows only
		/// marking it viewed.
		/// </summary>
		internal int GetActionBits(Hashtable data, bool fReadOnly)
		{
			CProject project = GetProject(Conversion.NullToZero(data["ixProject"]));
			bool fOpen = Conversion.NullToZero(data["fOpen"]) != 0;
			bool fResolved = Conversion.NullToZero(data["fResolved"]) != 0;
			int bits = 256;
			if (fReadOnly || project == null || !project.CanWriteBugs())
			{
				return bits;
			}
			if (!fOpen)
			{
				return bits + 32;
			}
			bits += 1 + 2 + 128 + (fResolved ? 8 + 16 : 4);
			if (Conversion.NullToZero(data["ixMailbox"]) > 0)
			{
				bits += 64 + 1024;
			}
			return bits;
		}

		/// <summary>
		/// What the list shows (filter or search, and the view): the page keeps it to tell a list
		/// it already has from a new one.
		/// </summary>
		internal string GetListSignature(bool fGridView)
		{
			CFilter filter = GetMyFilter();
			return MD5Hash(filter.AsText(true) + "|" + filter.sSearchFor + "|" + fGridView);
		}

		internal void ListSignature(bool fGridView)
		{
			Response.Write("<input type=\"hidden\" id=\"idListSignature\" value=\"" + HtmlAttributeEncode(GetListSignature(fGridView)) + "\" />");
		}

		/// <summary>
		/// Where the list was scrolled to, kept by the page script in this field across reloads.
		/// </summary>
		internal void ListScrollState()
		{
			Response.Write("<input type=\"hidden\" id=\"idListScrollState\" name=\"sListScrollState\" value=\"" + HtmlAttributeEncode(Request["sListScrollState"] ?? "") + "\" />");
		}

		/// <summary>
		/// The popups that refine the filter; their content is loaded on the client
		/// (RefineFilterPopupsAlaCarte).
		/// </summary>
		internal void RefineFilterPopups()
		{
			PopupBegin("refineFilterPopup", true, "popFilterOpt");
			Response.Write(FB_LOADING);
			PopupEnd("refineFilterPopup", true, null);
		}

		/// <summary>
		/// The speedy-entry row of the grid for the case sBugs, with the columns sColTypes names
		/// (grid column types, comma-separated); plugin columns (sIxPlugins) stay empty here.
		/// </summary>
		internal void AlaCarteGridRow(string sBugs, string sColTypes, string sIxPlugins)
		{
			int ixBug = IxBugFromSBugs(sBugs);
			CCmd cmd = GetCmd("SELECT Bug.*, Project.sProject, Area.sArea, Person.sFullName AS sPersonAssignedTo, Status.sStatus, Priority.sPriority, FixFor.sFixFor, Category.sCategory"
				+ " FROM Bug INNER JOIN Project ON Project.ixProject = Bug.ixProject INNER JOIN Area ON Area.ixArea = Bug.ixArea"
				+ " INNER JOIN Person ON Person.ixPerson = Bug.ixPersonAssignedTo INNER JOIN Status ON Status.ixStatus = Bug.ixStatus"
				+ " INNER JOIN Priority ON Priority.ixPriority = Bug.ixPriority INNER JOIN FixFor ON FixFor.ixFixFor = Bug.ixFixFor"
				+ " INNER JOIN Category ON Category.ixCategory = Bug.ixCategory WHERE Bug.ixBug = ?", "I");
			RecordSet rs;
			CBugOutlineNode node;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			cmd.SetParam(1, ixBug);
			rs = cmd.Execute();
			try
			{
				if (rs.EOF || !GetCProject(NullToZero(rs["ixProject"])).CanRead())
				{
					AlaCarteError(FB_INVALID_CASE);
					return;
				}
				node = new CBugOutlineNode(ixBug, 0, rs);
				sb.Append("<td class=\"bulk\"><input type=\"checkbox\" name=\"ixBug\" value=\"" + ixBug + "\" /></td>");
				foreach (string sType in Strings.Split(sColTypes ?? "", ","))
				{
					sb.Append("<td>" + (Information.IsNumeric(sType) ? CListView.Cell(new CGridColumn(Conversion.CLng(sType)), node) : "") + "</td>");
				}
			}
			finally
			{
				CloseRS(ref rs);
			}
			XMLElement("ixBug", Conversion.CStr(ixBug));
			XMLCDataElement("sHTML", sb.ToString());
		}

		// -------------------------------------------------------------
		// Mini reports (the side column of the list view)
		// -------------------------------------------------------------

		/// <summary>
		/// One mini report: the open cases the user can see counted by the name sNameSql gives,
		/// each a search for its cases along sAxis. fBox wraps it in the box the page redraws it
		/// into (pgMiniReport sends the content only).
		/// </summary>
		private void MiniReport(int nType, string sTitle, string sAxis, string sNameSql, string sJoin, bool? fBox)
		{
			string sProjects = SQLUsersProjects(ACLPermission.Read);
			CCmd cmd = GetCmd("SELECT " + sNameSql + " AS sName, COUNT(*) AS c FROM Bug " + sJoin + " WHERE Bug.fOpen = 1 AND Bug.ixProject IN (" + sProjects + ") GROUP BY " + sNameSql + " ORDER BY COUNT(*) DESC", "");
			RecordSet rs = cmd.Execute();
			if (fBox == true)
			{
				Response.Write("<div class=\"miniReport\" id=\"idMiniReport" + nType + "\">");
			}
			Response.Write("<div class=\"headline\">" + sTitle + "</div><table class=\"miniReport\">");
			try
			{
				if (rs.EOF)
				{
					Response.Write("<tr><td>" + FB_NONE + "</td></tr>");
				}
				while (!rs.EOF)
				{
					Response.Write("<tr><td><a href=\"default.asp?pre=preMultiSearch&amp;pg=pgList&amp;search=2&amp;searchFor=" + HtmlAttributeEncode(UrlEncode(BuildAxis(sAxis, NullToBlank(rs["sName"])))) + "\">"
						+ UnicodeClean(NullToBlank(rs["sName"])) + "</a></td><td align=\"right\">" + NullToZero(rs["c"]) + "</td></tr>");
					rs.MoveNext();
				}
			}
			finally
			{
				CloseRS(ref rs);
			}
			Response.Write("</table>");
			if (fBox == true)
			{
				Response.Write("</div>");
			}
		}

		internal void MiniReportProject(bool? fBox = null)
		{
			MiniReport(1, FB_PROJECT, FB_SEARCH_AXIS_PROJECT, "Project.sProject", "INNER JOIN Project ON Project.ixProject = Bug.ixProject", fBox);
		}

		internal void MiniReportFixFor(bool? fBox = null)
		{
			MiniReport(2, FB_FIX_FOR, FB_SEARCH_AXIS_FIXFOR, "FixFor.sFixFor", "INNER JOIN FixFor ON FixFor.ixFixFor = Bug.ixFixFor", fBox);
		}

		internal void MiniReportPriority(bool? fBox = null)
		{
			MiniReport(3, FB_PRIORITY, FB_SEARCH_AXIS_PRIORITY, "Priority.sPriority", "INNER JOIN Priority ON Priority.ixPriority = Bug.ixPriority", fBox);
		}

		internal void MiniReportAssignedTo(bool? fBox = null)
		{
			MiniReport(4, FB_ASSIGNED_TO, FB_SEARCH_AXIS_ASSIGNEDTO, "Person.sFullName", "INNER JOIN Person ON Person.ixPerson = Bug.ixPersonAssignedTo", fBox);
		}

		/// <summary>
		/// The picture closing the column of mini reports.
		/// </summary>
		internal void MiniReportCuteAnimals()
		{
			Response.Write("<div class=\"miniReportCuteAnimals\"><img src=\"" + StaticContentUrl("images/cuteanimals.gif") + "\" alt=\"\" /></div>");
		}

		/// <summary>One mini report by nType (1 project, 2 milestone, 3 priority, 4 assignee).</summary>
		internal void ShowMiniReport(int nType)
		{
			switch (nType)
			{
				case 1: MiniReportProject(false); break;
				case 2: MiniReportFixFor(false); break;
				case 3: MiniReportPriority(false); break;
				case 4: MiniReportAssignedTo(false); break;
			}
		}

		// -------------------------------------------------------------
		// Menus shown as pages
		// -------------------------------------------------------------

		internal void ShowSettings()
		{
			Response.Write("<p class=\"headline\">" + FB_SETTINGS + "</p>");
			SettingsMenuContents();
		}

		internal void ShowAdminSettings()
		{
			Response.Write("<p class=\"headline\">" + FB_ADMIN + "</p>");
			AdminMenuContents(false);
		}

		internal void ShowAlaCarteWorkingMenu(string sBugs, bool fSelected)
		{
			AlaCarteStart();
			XMLCDataElement("sHTML_workingOnPopup", Response.PictureOf<int?, bool?, bool?>(WorkingOnMenuContents, IxBugFromSBugs(sBugs), false, fSelected));
			AlaCarteStop();
		}

		/// <summary>The case ixPerson works on, and the working-on link for it.</summary>
		internal void WorkingOnXML(int ixPerson)
		{
			CPerson person = new CPerson();
			int ixBugWorkingOn = person.Load(ixPerson) ? person.ixBugWorkingOn : 0;
			XMLElement("ixBugWorkingOn", Conversion.CStr(ixBugWorkingOn));
			XMLCDataElement("sHTML_workingOn", Response.PictureOf<int, int?>(WorkingOnLink, ixBugWorkingOn, IxBugFromSBugs(sBugs)));
		}

		// -------------------------------------------------------------
		// Estimates and elapsed time of a case
		// -------------------------------------------------------------

		/// <summary>
		/// The answer to an estimate typed (preEnterEstimate): the error, or how much the
		/// estimates changed and the case's estimate block drawn again.
		/// </summary>
		internal void AlaCarteEstimate(string sBugs, string errMain, double hrsCurrentChange, double hrsRemainingChange)
		{
			CBug bug = new CBug();
			if (Strings.Len(errMain) > 0)
			{
				AlaCarteError(errMain);
				return;
			}
			AlaCarteStart();
			XMLElement("hrsCurrentChange", Conversion.CStr(hrsCurrentChange));
			XMLElement("hrsRemainingChange", Conversion.CStr(hrsRemainingChange));
			if (BugCount(sBugs) == 1 && bug.Load(sBugs))
			{
				XMLCDataElement("sHTML", Response.PictureOf<string, CBug, string>(BugViewEstimateRow, "View", bug, sBugs));
			}
			AlaCarteStop();
		}

		/// <summary>
		/// The case sBugs and each of its subcases (any depth) with the hours of sType
		/// (original, current, elapsed or remaining), and their total.
		/// </summary>
		internal void EstimateBreakdownContent(string sBugs)
		{
			string sType = Request["sType"] ?? "current";
			Queue queue = new Queue();
			Hashtable setSeen = new Hashtable();
			CBug bug;
			CCmd cmd;
			RecordSet rs;
			double hrs, hrsTotal = 0;
			queue.Enqueue(IxBugFromSBugs(sBugs));
			Response.Write("<table class=\"estimateBreakdown\">");
			while (queue.Count > 0)
			{
				int ix = (int)queue.Dequeue();
				bug = new CBug();
				if (setSeen.ContainsKey(ix) || !bug.Load(Conversion.CStr(ix)) || !bug.CanRead())
				{
					continue;
				}
				setSeen[ix] = true;
				hrs = sType == "original" ? bug.hrsOrigEst : sType == "elapsed" ? bug.hrsElapsed : sType == "remaining" ? System.Math.Max(0, bug.hrsCurrEst - bug.hrsElapsed) : bug.hrsCurrEst;
				hrsTotal += hrs;
				Response.Write("<tr><td><a href=\"default.asp?" + ix + "\">" + ix + "</a> " + UnicodeClean(bug.sTitle) + "</td><td align=\"right\">" + SFromHours(hrs) + "</td></tr>");
				cmd = GetCmd("SELECT ixBug FROM Bug WHERE ixBugParent = ? ORDER BY ixBug", "I");
				cmd.SetParam(1, ix);
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					queue.Enqueue(NullToZero(rs["ixBug"]));
					rs.MoveNext();
				}
				CloseRS(ref rs);
			}
			Response.Write("<tr><th align=\"left\">" + FB_TOTAL + "</th><th align=\"right\">" + SFromHours(hrsTotal) + "</th></tr></table>");
		}

		internal void EstimateBreakdown(string sBugs)
		{
			Response.Write("<p class=\"headline\">" + FB_ESTIMATE + "</p>");
			EstimateBreakdownContent(sBugs);
		}

		internal void EstimateBreakdownAlaCarte(string sBugs)
		{
			AlaCarteStart();
			XMLCDataElement("sHTML", Response.PictureOf<string>(EstimateBreakdownContent, sBugs));
			AlaCarteStop();
		}

		/// <summary>
		/// The time intervals worked on the case sBugs: who, from, to and how long, and the total.
		/// </summary>
		internal void BugTimesheetContent(string sBugs)
		{
			CBug bug = new CBug();
			CCmd cmd;
			RecordSet rs;
			double hrs, hrsTotal = 0;
			if (!bug.Load(Conversion.CStr(IxBugFromSBugs(sBugs))) || !bug.CanRead())
			{
				Response.Write(FB_INVALID_CASE);
				return;
			}
			cmd = GetCmd("SELECT TimeInterval.dtStart, TimeInterval.dtEnd, Person.sFullName FROM TimeInterval INNER JOIN Person ON Person.ixPerson = TimeInterval.ixPerson"
				+ " WHERE TimeInterval.ixBug = ? AND TimeInterval.fDeleted = 0 ORDER BY TimeInterval.dtStart", "I");
			cmd.SetParam(1, bug.ixBug);
			rs = cmd.Execute();
			Response.Write("<table class=\"timesheet\"><tr><th>" + FB_NAME + "</th><th>" + FB_START + "</th><th>" + FB_END + "</th><th>" + FB_ELAPSED + "</th></tr>");
			try
			{
				while (!rs.EOF)
				{
					System.DateTime dtStart = NullToInvalidDate(rs["dtStart"]), dtEnd = NullToInvalidDate(rs["dtEnd"]);
					// An interval still running counts up to now.
					hrs = ((dtEnd == Information.vbInvalidDate ? Dates.UTCNow() : dtEnd) - dtStart).TotalHours;
					hrsTotal += hrs;
					Response.Write("<tr><td>" + UnicodeClean(NullToBlank(rs["sFullName"])) + "</td><td>" + CTZsDateTimeFromUTC(dtStart) + "</td><td>"
						+ (dtEnd == Information.vbInvalidDate ? "" : CTZsDateTimeFromUTC(dtEnd)) + "</td><td align=\"right\">" + SFromHours(hrs) + "</td></tr>");
					rs.MoveNext();
				}
			}
			finally
			{
				CloseRS(ref rs);
			}
			Response.Write("<tr><th colspan=\"3\" align=\"left\">" + FB_TOTAL + "</th><th align=\"right\">" + SFromHours(hrsTotal) + "</th></tr></table>");
		}

		internal void BugTimesheet(string sBugs)
		{
			Response.Write("<p class=\"headline\">" + FB_ELAPSED + "</p>");
			BugTimesheetContent(sBugs);
		}

		internal void AlaCarteBugTimesheet(string sBugs)
		{
			AlaCarteStart();
			XMLCDataElement("sHTML", Response.PictureOf<string>(BugTimesheetContent, sBugs));
			AlaCarteStop();
		}

		/// <summary>The elapsed hours of the case sBugs, as the estimate block shows them.</summary>
		internal void AlaCarteElapsedTime(string sBugs)
		{
			CBug bug = new CBug();
			AlaCarteStart();
			if (bug.Load(Conversion.CStr(IxBugFromSBugs(sBugs))) && bug.CanRead())
			{
				XMLElement("hrsElapsed", Conversion.CStr(bug.hrsElapsed));
				XMLCDataElement("sElapsed", SFromHours(bug.hrsElapsed));
			}
			AlaCarteStop();
		}

		// -------------------------------------------------------------
		// Discussion groups
		// -------------------------------------------------------------

		/// <summary>
		/// Posts a topic (ixDiscussTopicParent 0) or a reply in group ixDiscussGroup and gives
		/// the address of its thread; "" when it is not posted (errHeadline, errPost and
		/// errFullName say why). A post sent twice (the same sUniquePost) is not posted again.
		/// </summary>
		internal string DiscussSubmitReply(int ixDiscussGroup, int ixDiscussTopicParent, string sHeadline, string sEmail, string sUniquePost, string sPost, string sRemoteIP, string sUserAgent, string sURL, string sFullName)
		{
			CDiscussTopic topic = new CDiscussTopic();
			CDiscussGroup group = GetReadonlyDiscussGroup(ixDiscussGroup);
			int ixThread = topic.UniquePostExists(sUniquePost);
			if (ixThread == 0)
			{
				if (IsAnyUser() && Strings.Len(Strings.Trim(sFullName)) == 0)
				{
					sFullName = GetMe().sFullName;
				}
				if (ixDiscussTopicParent == 0 && Strings.Len(Strings.Trim(sHeadline)) == 0) errHeadline = FB_HEADLINE;
				if (Strings.Len(Strings.Trim(sPost)) == 0) errPost = FB_MESSAGE;
				if (Strings.Len(Strings.Trim(sFullName)) == 0) errFullName = FB_DISCUSS_NO_FULLNAME;
				if (group == null || Strings.Len(errHeadline + errPost + errFullName) > 0)
				{
					return "";
				}
				topic.SetSpamAreasByGroup(ixDiscussGroup);
				topic.ixDiscussGroup = ixDiscussGroup;
				topic.ixDiscussTopicParent = ixDiscussTopicParent;
				topic.sHeadline = sHeadline ?? "";
				topic.sEmail = sEmail ?? "";
				topic.sUniquePost = sUniquePost ?? "";
				topic.sPost = sPost;
				topic.sRemoteIP = sRemoteIP ?? "";
				topic.sUserAgent = sUserAgent ?? "";
				topic.sURL = sURL ?? "";
				topic.sFullName = sFullName;
				topic.sUniqueID = DiscussCookie();
				topic.dt = Dates.UTCNow();
				topic.ixPerson = GetPersonID();
				// Posts of a group that asks for approval wait in its undecided area.
				topic.ixArea = group.fRequireApproval && !IsDiscussGroupAdmin(ixDiscussGroup) ? topic.ixAreaUndecided : topic.ixAreaNonSpam;
				if (!topic.Commit())
				{
					return "";
				}
				ixThread = ixDiscussTopicParent != 0 ? ixDiscussTopicParent : topic.ixDiscussTopic;
			}
			return DiscussThreadURL(group == null ? "" : group.sURLName, ixDiscussGroup, ixThread);
		}

		/// <summary>
		/// Marks the post spam (fDeleted) or not spam, as its group's admin decided.
		/// </summary>
		internal void DiscussDelete(int ixDiscussTopic, bool fDeleted)
		{
			CDiscussTopic topic = new CDiscussTopic();
			if (topic.Load(ixDiscussTopic))
			{
				topic.SetDeleted(fDeleted);
			}
		}

		/// <summary>
		/// Mails the author of post ixDiscussTopic the private answer typed (sFrom, sSubject,
		/// sMessage); false with errEmail (the address) or errMain (the post) set when it cannot.
		/// A form sent again (its sUniqueEmail) sends nothing more, and a visitor not logged on is
		/// refused past CDiscussEmail's daily count (errMain).
		/// </summary>
		internal bool SendEmailReply(ref string errEmail, ref string errMain)
		{
			CDiscussTopic topic = new CDiscussTopic();
			CDiscussEmail discussEmail = new CDiscussEmail();
			if (!topic.Load(IntRequest("ixDiscussTopic")) || !topic.IsReadable() || !WellFormedEmail(topic.sEmail))
			{
				errMain = FB_NO_TO_ADDRESS;
				return false;
			}
			if (!WellFormedEmail(Request["sFrom"]))
			{
				errEmail = FB_NEED_VALID_RETURN_EMAIL;
				return false;
			}
			if (discussEmail.AlreadySent(Request["sUniqueEmail"]))
			{
				return true;
			}
			if (discussEmail.TooManyEmails(g_DiscussCookie, GetRemoteAddress()))
			{
				errMain = FB_TOO_MANY_EMAILS;
				return false;
			}
			if (!SendEmail(Request["sFrom"], topic.sEmail, Request["sSubject"], Request["sMessage"], MailType.Other, topic.ixDiscussTopic, ref errMain))
			{
				return false;
			}
			discussEmail.Record(topic.ixDiscussTopic, g_DiscussCookie, Request["sUniqueEmail"], Request["sFullName"], Request["sFrom"], GetRemoteAddress());
			return true;
		}

		// -------------------------------------------------------------
		// LDAP (System.DirectoryServices)
		// -------------------------------------------------------------

		/// <summary>The user name without its domain ("DOMAIN\user" gives "user").</summary>
		internal string GetLDAPUserName(string sUser)
		{
			sUser = sUser ?? "";
			return sUser.Substring(sUser.LastIndexOf('\\') + 1);
		}

		/// <summary>The user name with its domain: the one given, else the site's LDAP domain.</summary>
		internal string GetDomainUser(string sUser)
		{
			sUser = sUser ?? "";
			if (sUser.IndexOf('\\') >= 0 || Strings.Len(g_config.sLDAPDomain) == 0)
			{
				return sUser;
			}
			return g_config.sLDAPDomain + "\\" + sUser;
		}

		/// <summary>
		/// The name to bind with where "DOMAIN\user" is not understood (Mono): "user@DOMAIN".
		/// </summary>
		internal string LdapConvertUserName(string sUser)
		{
			sUser = sUser ?? "";
			int ich = sUser.IndexOf('\\');
			return ich < 0 ? sUser : sUser.Substring(ich + 1) + "@" + sUser.Substring(0, ich);
		}

		/// <summary>sTemplate with its ^USER placeholder replaced by sUser.</summary>
		internal string LdapSubstituteUser(string sTemplate, string sUser)
		{
			return Strings.Replace(sTemplate ?? "", "^USER", sUser ?? "");
		}

		/// <summary>
		/// Looks sPerson up through the bound entry de with the settings' validate filter (the
		/// name escaped for the filter), fetching name, telephone and mail; null when not found.
		/// </summary>
		internal SearchResult LdapSearch(DirectoryEntry de, string sPerson, CLdapSettings ldapSettings)
		{
			string sEscaped = GetLDAPUserName(sPerson).Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
			DirectorySearcher searcher = new DirectorySearcher(de, LdapSubstituteUser(ldapSettings.sValidateFilterTemplate, sEscaped));
			foreach (string sAttribute in new string[] { ldapSettings.sNameAttribute, ldapSettings.sTelephoneAttribute, ldapSettings.sEmailAttribute })
			{
				if (Strings.Len(sAttribute) > 0) searcher.PropertiesToLoad.Add(sAttribute);
			}
			return searcher.FindOne();
		}

		/// <summary>
		/// As FindLdapMono, binding as "DOMAIN\user" with each entry's authentication type.
		/// </summary>
		internal SearchResult FindLdapDotNet(string sPersonSearching, string sPassword, string sPerson, CLdapSettings[] rgldapSettings)
		{
			SearchResult res;
			foreach (CLdapSettings ldapSettings in rgldapSettings)
			{
				try
				{
					res = LdapSearch(new DirectoryEntry(ldapSettings.sUrl, LdapSubstituteUser(ldapSettings.sUserTemplate, GetDomainUser(sPersonSearching)), sPassword, ldapSettings.authenticationType), sPerson, ldapSettings);
					if (res != null)
					{
						errPassword = null;
						return res;
					}
				}
				catch (System.Exception e)
				{
					errPassword = e.Message;
				}
			}
			return null;
		}

		private static string LdapProperty(SearchResult res, string sAttribute)
		{
			return Strings.Len(sAttribute) > 0 && res.Properties.Contains(sAttribute) && res.Properties[sAttribute].Count > 0 ? Conversion.CStr(res.Properties[sAttribute][0]) : "";
		}

		/// <summary>
		/// The account of directory user sPerson, looked up binding as sPersonSearching with
		/// sPassword: its ixPerson, made from the directory's name, telephone and mail when there
		/// is none and fCreate; 0 when the directory does not answer or know him.
		/// </summary>
		internal int FindCreateLDAP(string sPersonSearching, string sPassword, string sPerson, bool fCreate)
		{
			SearchResult res = Strings.Len(sPerson) == 0 ? null : FindLdap(sPersonSearching, sPassword, sPerson, CLdapSettings.GetCurrentSettings());
			CLdapSettings ldapSettings;
			RecordSet rs;
			CPerson person;
			int ixPerson = 0;
			if (res == null)
			{
				return 0;
			}
			rs = GetLDAPUser(sPerson);
			if (!rs.EOF)
			{
				ixPerson = NullToZero(rs["ixPerson"]);
			}
			CloseRS(ref rs);
			if (ixPerson == 0 && fCreate)
			{
				ldapSettings = CLdapSettings.GetCurrentSettings()[0];
				person = new CPerson();
				person.sFullName = LdapProperty(res, ldapSettings.sNameAttribute);
				if (Strings.Len(person.sFullName) == 0) person.sFullName = GetLDAPUserName(sPerson);
				person.sFullName = CPersonList.SafePersonName(person.ixPerson, person.sFullName);
				person.sPhone = LdapProperty(res, ldapSettings.sTelephoneAttribute);
				person.sEmail = LdapProperty(res, ldapSettings.sEmailAttribute);
				person.sLDAPUid = GetDomainUser(sPerson);
				person.Commit();
				ixPerson = person.ixPerson > 0 ? person.ixPerson : 0;
			}
			return ixPerson;
		}

		/// <summary>
		/// The form that makes an account for a directory user (preCreateFromLDAP): his name,
		/// and the directory name and password to look him up with.
		/// </summary>
		internal void NewLDAPUserForm(string errPassword, string errName, string errLicense)
		{
			Response.Write("<form method=\"post\" action=\"default.asp\">");
			Response.Write(ProtectedFormPre("preCreateFromLDAP"));
			Response.Write("<input type=\"hidden\" name=\"pgBack\" value=\"pgPeople\" />");
			DlgBegin(FB_LDAP);
			DlgItemBegin(FB_LDAP_ENTER_USER_ATTRIBUTE);
			Response.Write("<input type=\"text\" name=\"sPerson\" size=\"40\" class=\"dlgText " + DlgEditClass(errName + errLicense) + "\" value=\"" + UnicodeClean(Request["sPerson"]) + "\" />");
			DlgEditError(errName + errLicense);
			DlgItemEnd();
			DlgItemBegin(FB_NAME);
			Response.Write("<input type=\"text\" name=\"sLDAPUser\" size=\"40\" class=\"dlgText\" value=\"" + UnicodeClean(GetMe().sLDAPUid) + "\" />");
			DlgItemEnd();
			DlgItemBegin(FB_PASSWORD);
			Response.Write("<input type=\"password\" name=\"sLDAPPassword\" size=\"40\" class=\"dlgText " + DlgEditClass(errPassword) + "\" value=\"\" />");
			DlgEditError(errPassword);
			DlgItemEnd();
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
		}

		/// <summary>
		/// Whether the directory settings posted differ from those in force (or the admin has no
		/// directory name yet), so they must be tried (pgSetupLDAP) before they are relied on.
		/// </summary>
		internal bool LdapSettingsChangeRequiresTest()
		{
			return CLng(Request["iAuthType"]) != g_config.iAuthType
				|| Strings.Len(GetMe().sLDAPUid) == 0
				|| (Request["sLDAPServer"] ?? "") != (g_config.sLDAPServer ?? "")
				|| (Request["sLDAPDomain"] ?? "") != (g_config.sLDAPDomain ?? "")
				|| (Request["sLDAPCustomURL"] ?? "") != (g_config.sLDAPCustomURL ?? "")
				|| (Request["sLDAPCustomUserTemplate"] ?? "") != (g_config.sLDAPCustomUserTemplate ?? "")
				|| (Request["sLDAPCustomValidateFilter"] ?? "") != (g_config.sLDAPCustomValidateFilter ?? "");
		}
	}
}
