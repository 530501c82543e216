/*
 * Prepares and renders the header of the case edit page for one case or several at once.
 * ConsolidateBugFields loads the requested cases and merges them into one CBug that keeps shared
 * values and marks the ones that differ. It then applies posted form values and adjusts the
 * command string. BugFields reads that merged case and the loaded array to print tips, permission
 * errors, the hidden post form and either a bulk grid or the ancestor breadcrumbs from
 * BugBreadcrumbs. The message strings here, and sBugs, errMain and the file error strings, are
 * shared state of the partial __Global class. The ixBugEventLatest value written into the form
 * comes back on the next request, where both methods compare it with the stored case to detect
 * edits made by someone else.
 */
namespace ObdaLor.DrataRa
{
using System.Runtime.CompilerServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;


internal partial class __Global : GlobalBase
{

	/// <summary>
	/// Extra tip heading; BugFields shows a tip only when both this and warnBody are non-empty.
	/// </summary>
	public string warnTitle;

	public string warnBody;

	/// <summary>
	/// Message with one placeholder, filled with the number of a numeric case id that no longer
	/// loads.
	/// </summary>
	public string FB_BUG_DELETED;

	public string FB_BULK_LIST_BUGZ;

	public string FB_CANNOT_CREATE_BUG;

	public string FB_FILE_NOT_FOUND_TITLE;

	public string FB_FILE_TOO_LONG_TITLE;

	public string FB_FROM;

	public string FB_MAILBOXES;

	public string FB_MISSING_SMTP_SERVER;

	public string FB_NEW_BUG_MESSAGE;

	public string FB_NEW_BUG_NO_NOTIFICATION;

	public string FB_NEW_BUG_NOTIFICATION;

	public string FB_NEW_BUG_THANKS;

	public string FB_NEW_BUG_YOU_CLOSE;

	public string FB_NO_BUG_NUM;

	public string FB_NO_MAILBOXES;

	public string FB_NO_PERMISSION_ON_BUG;

	public string FB_NO_TITLE;

	public string FB_NO_WRITE_PERMISSION_ON_BUG;

	public string FB_READ_LC;

	public string FB_SETUP_MAILBOX;

	public string FB_SMTP_SERVER;

	public string FB_SOMEONE_ELSE_EDITED;

	public string FB_SOMEONE_ELSE_REPLIED;

	public string FB_SOMEONE_ELSE_REPLIED_HEADLINE;

	/// <summary>
	/// Placeholder text put into merged string fields such as title, project, area and version when
	/// the selected cases disagree.
	/// </summary>
	public string FB_VARIOUS;

	public string FB_WARNING_ASSIGNED_TO_DELETED;

	public string FB_WARNING_ASSIGNED_TO_DELETED_HEADLINE;

	public string FB_WARNING_HEADLINE;

	public string FB_WARNING_NO_TITLE;

	public string FB_WARNING_NO_TITLE_HEADLINE;

	public string FB_WARNING_USER_CANNOT_WRITE_BUG;

	public string FB_WRITE_LC;

	/// <summary>
	/// When set, the thank-you tip for a newly created case is not shown.
	/// </summary>
	public bool g_fExpert;

	/// <summary>
	/// Merges rgBugs into c for display and editing; results go back through c and the ref
	/// parameters, not through the returned flag. bResult tracks whether any involved case is
	/// closed and later drives the command rewrites to editClosed or view. For a new-case command,
	/// defaults come from the default category and, where configured, from the person's last
	/// version and computer values. A readable discussion topic seeds the title, and the text
	/// quoting its group, thread link and post.
	/// </summary>
	internal bool ConsolidateBugFields(CBug c, CPerson cp, ref string sCommand, string[] rgBugs, ref CBug[] rgCBug, int ixDiscussTopic, ref bool bCanWriteAllBugs, ref int ixPersonLastOwner, ref string sDefaultText, [System.Runtime.InteropServices.Optional] string sBugsOverride)
	{
		bool bResult = false;
		CDiscussTopic cdTopic = null;
		CDiscussGroup cdGroup = null;
		CBug cbTemp = null;
		int ix = 0;
		bool fCheckBugName = false;
		int ixFirstBug = 0;
		int ixLastBug = 0;
		int step = 0;
		string sTags = null;
		int ixTagFirst = 0;
		int ixTagLast = 0;
		int ixTag = 0;
		bool fIntersectionTag = false;
		CWorkingSchedule cws = null;
		string s = null;
		string sDueTime = null;
		double taskDue = 0;
		string sDueDate = null;
		double tzHours = 0;
		bool fResult = false;
		if (null == sBugsOverride)
		{
			sBugsOverride = null;
		}
		fResult = false;
		bResult = false;
		if (QueryPageNew(sCommand))
		{
			if (g_config.fCustom1Persist)
			{
				c.sVersion = cp.sVersion;
			}
			if (g_config.fCustom2Persist)
			{
				c.sComputer = cp.sComputer;
			}
			c.ixCategory = CCategory.DefaultCategory().ixCategory;
			c.ixStatus = CCategory.DefaultCategory().ixStatusDefaultActive;
			if (Wasabi.Runtime.Information.IsNumeric(ixDiscussTopic))
			{
				ixDiscussTopic = Wasabi.Runtime.Conversion.CLng(ixDiscussTopic);
				cdTopic = new CDiscussTopic();
				cdGroup = new CDiscussGroup();
				if (cdTopic.Load(ixDiscussTopic) && cdTopic.IsReadable())
				{
					c.sTitle = cdTopic.sHeadline;
					c.sOriginalTitle = cdTopic.sHeadline;
					if (cdGroup.Load(cdTopic.ixDiscussGroup, default(bool?)))
					{
						sDefaultText = FB_FROM + " " + cdGroup.sFullName + Wasabi.Runtime.Strings.vbCrLf + GetURLPrefix() + "/" + GetThreadURL(cdGroup, cdTopic, default(bool?)) + Wasabi.Runtime.Strings.vbCrLf + Wasabi.Runtime.Strings.vbCrLf + cdTopic.sPost;
						c.ixDiscussTopic = ixDiscussTopic;
					}
				}
			}
		}
		else
		{
			if (!c.fOpen)
			{
				bResult = true;
			}
		}
		// The array is sized from UBound + 1, which assumes zero-based rgBugs so that rgCBug[ix]
		// lines up with rgBugs[ix].
		rgCBug = new CBug[1 + Wasabi.Runtime.Information.UBound(rgBugs, default(int?))];
		fCheckBugName = false;
		fIntersectionTag = false;
		ixFirstBug = Wasabi.Runtime.Information.LBound(rgBugs, default(int?));
		ixLastBug = Wasabi.Runtime.Information.UBound(rgBugs, default(int?));
		step = 1;
		ix = ixFirstBug;
		while (ix <= ixLastBug)
		{
			cbTemp = new CBug();
			// Only numeric ids that load are kept. Anything else leaves a null slot and sets
			// fCheckBugName, and then the whole merge below is skipped, because that loop reads
			// fields of every element.
			if (Wasabi.Runtime.Information.IsNumeric(rgBugs[ix]) && cbTemp.LoadNonEditable(Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(rgBugs[ix]))))
			{
				rgCBug[ix] = cbTemp;
			}
			else
			{
				rgCBug[ix] = null;
				fCheckBugName = true;
			}
			ix += step;
		}
		if (fCheckBugName)
		{
		}
		else
		{
			sTags = "";
			fIntersectionTag = false;
			ixTagFirst = Wasabi.Runtime.Information.LBound(rgCBug, default(int?));
			ixTagLast = Wasabi.Runtime.Information.UBound(rgCBug, default(int?));
			ixTag = 1;
			ix = ixTagFirst;
			while (ix <= ixTagLast)
			{
				cbTemp = rgCBug[ix];
				if (!cbTemp.fOpen)
				{
					bResult = true;
				}
				if (!(c.sTitle == cbTemp.sTitle))
				{
					c.sTitle = FB_VARIOUS;
				}
				if (!(c.ixProject == cbTemp.ixProject))
				{
					c.ixProject = -1;
					c.sProject = FB_VARIOUS;
				}
				if (!(c.ixArea == cbTemp.ixArea))
				{
					c.ixArea = -1;
					c.sArea = FB_VARIOUS;
				}
				if (!(c.ixCategory == cbTemp.ixCategory))
				{
					// Collects the differing category ids as a comma list. Example: c has category
					// 1 and the cases have 2, then 3. The first mismatch gives "1," + "2" = "1,2"
					// and sets ixCategory to -1. The next one, 3 against -1, appends ",3" to give
					// "1,2,3".
					if (Wasabi.Runtime.Strings.Len(sTags) > 0)
					{
						sTags += ",";
					}
					else
					{
						sTags = Wasabi.Runtime.Conversion.CStr(c.ixCategory) + ",";
					}
					sTags += Wasabi.Runtime.Conversion.CStr(cbTemp.ixCategory);
					c.ixCategory = -1;
				}
				// Status merge uses sentinels: 0 while every differing case is resolved, -2 while
				// none is, and -1 once they mix. Example: c is status 5 and not resolved, and the
				// next case is 7 and not resolved. That gives -2, which stays -2. A later resolved
				// case then turns it into -1.
				if (!(c.ixStatus == cbTemp.ixStatus))
				{
					if (c.ixStatus > 0)
					{
						c.ixStatus = (c.fResolved) ? 0 : -2;
					}
					if (c.ixStatus == 0 && cbTemp.fResolved)
					{
						c.ixStatus = 0;
					}
					else
					{
						if (c.ixStatus == -2 && !cbTemp.fResolved)
						{
							c.ixStatus = -2;
						}
						else
						{
							c.ixStatus = -1;
						}
					}
				}
				if (!(c.ixPersonAssignedTo == cbTemp.ixPersonAssignedTo))
				{
					c.ixPersonAssignedTo = 0;
				}
				if (!(c.ixPersonOpenedBy == cbTemp.ixPersonOpenedBy))
				{
					c.ixPersonOpenedBy = -1;
				}
				if (!(c.ixFixFor == cbTemp.ixFixFor))
				{
					c.ixFixFor = -1;
					c.sFixFor = FB_VARIOUS;
					c.dtFixFor = Wasabi.Runtime.Information.vbInvalidDate;
				}
				if (!(c.ixBugParent == cbTemp.ixBugParent))
				{
					c.ixBugParent = -1;
				}
				if (!(c.ixPriority == cbTemp.ixPriority))
				{
					c.ixPriority = -1;
				}
				if (!(c.sVersion == cbTemp.sVersion))
				{
					c.sVersion = FB_VARIOUS;
				}
				if (!(c.sComputer == cbTemp.sComputer))
				{
					c.sComputer = FB_VARIOUS;
				}
				if (!(c.hrsOrigEst == cbTemp.hrsOrigEst))
				{
					c.hrsOrigEst = Wasabi.Runtime.Conversion.CDbl(0);
				}
				if (!(c.fOpen == cbTemp.fOpen))
				{
					c.fOpen = true;
				}
				// An invalid due date on any single case also blanks the merged due date, not only
				// a mismatch.
				if (!(c.dtDue == cbTemp.dtDue) || Wasabi.Runtime.Information.IsInvalidValue(cbTemp.dtDue))
				{
					c.dtDue = Wasabi.Runtime.Information.vbInvalidDate;
				}
				// One case the person cannot write is enough to make the whole merged view
				// read-only and force the view command.
				if (!cp.CanWrite(ACLSection.Project, cbTemp.ixProject))
				{
					bCanWriteAllBugs = false;
					sCommand = "view";
					c.MakeReadOnly();
				}
				if (!(c.sCustomerEmail == cbTemp.sCustomerEmail))
				{
					c.sCustomerEmail = FB_VARIOUS;
				}
				if (cbTemp.ixMailbox == 0)
				{
					c.ixMailbox = 0;
				}
				// Overwritten on each pass, so the merged case ends with the last case's latest
				// event id.
				c.ixBugEventLatest = cbTemp.ixBugEventLatest;
				if (!(c.c == cbTemp.c))
				{
					c.c = 0;
				}
				// The outline bounds are taken from a case with children, but only while c itself
				// has none.
				if (!c.HasChildren && cbTemp.HasChildren)
				{
					c.iSetLeft = cbTemp.iSetLeft;
					c.iSetRight = cbTemp.iSetRight;
				}
				ix += step;
			}
			if (sBugsOverride != null)
			{
				sBugs = sBugsOverride;
			}
			if (BugCount(sBugs) > 0)
			{
				c.StoreTagsFromRequest(IntersectTags(sBugs));
			}
			// When assignees differ the merge has set ixPersonAssignedTo to 0, so the last owner
			// reported is 0.
			if (!(c.ixPersonAssignedTo == GetPersonID()))
			{
				ixPersonLastOwner = c.ixPersonAssignedTo;
			}
			if (sCommand == "reactivate")
			{
				c.ixPersonAssignedTo = -1;
			}
			if (sCommand == "newemail")
			{
				c.ixCategory = 3;
				c.ixPersonAssignedTo = GetPersonID();
			}
			if ((sCommand == "edit" || sCommand == "move") && bResult)
			{
				sCommand = "editClosed";
			}
			// True when exactly one case is edited and its latest event no longer matches the one
			// posted from the form, meaning it changed since the page was built. In that case the
			// posted field values are not applied.
			fIntersectionTag = BugCount(sBugs) == 1 && !(c.ixBugEventLatest == GlobalIntRequest("ixBugEventLatest"));
			if (!(sCommand == "view") && !fIntersectionTag)
			{
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("sTitle")) > 0)
				{
					c.sTitle = GlobalRequest("sTitle");
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixProject")) > 0)
				{
					c.ixProject = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixProject"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixArea")) > 0)
				{
					c.ixArea = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixArea"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixStatus")) > 0)
				{
					c.ixStatus = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixStatus"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixFixFor")) > 0)
				{
					c.ixFixFor = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixFixFor"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixCategory")) > 0)
				{
					c.ixCategory = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixCategory"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixBugParent")) > 0)
				{
					c.ixBugParent = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixBugParent"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixPriority")) > 0)
				{
					c.ixPriority = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixPriority"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixPersonAssignedTo")) > 0)
				{
					c.ixPersonAssignedTo = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixPersonAssignedTo"));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("hrsCurrEstNew")) > 0)
				{
					c.hrsCurrEst = Wasabi.Runtime.Conversion.CDbl(HoursFromS(GlobalRequest("hrsCurrEstNew"), null));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("hrsElapsedNew")) > 0)
				{
					c.hrsElapsed = Wasabi.Runtime.Conversion.CDbl(HoursFromS(GlobalRequest("hrsElapsedNew"), null));
				}
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("sVersion")) > 0)
				{
					c.sVersion = GlobalRequest("sVersion");
				}
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("sComputer")) > 0)
				{
					c.sComputer = GlobalRequest("sComputer");
				}
				if (Wasabi.Runtime.Strings.Len(GlobalRequest("sCustomerEmail")) > 0)
				{
					c.sCustomerEmail = GlobalRequest("sCustomerEmail");
				}
				if (GlobalRequest("sTags") != null)
				{
					c.StoreTagsFromRequest(TagsRequest());
				}
				if (GlobalRequest("ixBugChildren") != null)
				{
					c.StoreChildrenFromRequest(SubcasesRequest());
				}
				cws = new CWorkingSchedule();
				// Turns fractional workday start hours into clock text. Example: 8.5 gives "8:30"
				// and 9 gives "9:00". This becomes the default time for a due date posted without
				// a time.
				if (Wasabi.Runtime.Conversion.Int(cws.nWorkdayStarts) < cws.nWorkdayStarts)
				{
					s = Wasabi.Runtime.Conversion.Int(cws.nWorkdayStarts) + ":" + ((cws.nWorkdayStarts - Wasabi.Runtime.Conversion.Int(cws.nWorkdayStarts)) * 60);
				}
				else
				{
					s = cws.nWorkdayStarts + ":00";
				}
				// A posted time equal to the current locale time is treated as untouched.
				// Otherwise the time is converted to UTC, s is replaced with it, and the due date
				// is set to today's UTC date at that time. Month and day are padded with "0" +
				// value and the last two characters are kept, so 3 becomes "03".
				if (!(GlobalRequest("sDueTime") == GetLocaleTime()) && Wasabi.Runtime.Strings.Len(GlobalRequest("sDueTime")) > 0)
				{
					if (Wasabi.Runtime.Information.IsDate(GlobalRequest("sDueTime")))
					{
						sDueTime = GlobalRequest("sDueTime");
						taskDue = UTCHoursFromCTZHours(ConvertTimeToDouble(sDueTime), CTZNow());
						s = ConvertDoubleToTime(taskDue);
						c.dtDue = Wasabi.Runtime.Conversion.CDate(Wasabi.Runtime.Dates.Year(Wasabi.Runtime.Dates.UTCNow()) + "-" + Wasabi.Runtime.Strings.Right("0" + Wasabi.Runtime.Dates.Month(Wasabi.Runtime.Dates.UTCNow()), 2) + "-" + Wasabi.Runtime.Strings.Right("0" + Wasabi.Runtime.Dates.Day(Wasabi.Runtime.Dates.UTCNow()), 2) + " " + s);
					}
				}
				// Must run after the time branch, because it reuses s: either the workday start or
				// the UTC due time from above. That time is converted back to the current time
				// zone, joined to the posted date, and the result is converted to UTC.
				if (!(GlobalRequest("sDueDate") == GetLocaleDate()) && Wasabi.Runtime.Strings.Len(GlobalRequest("sDueDate")) > 0)
				{
					if (Wasabi.Runtime.Information.IsDate(GlobalRequest("sDueDate")))
					{
						sDueDate = Wasabi.Runtime.Dates.Year(GlobalRequest("sDueDate")) + "-" + Wasabi.Runtime.Dates.Month(GlobalRequest("sDueDate")) + "-" + Wasabi.Runtime.Dates.Day(GlobalRequest("sDueDate"));
						tzHours = CTZHoursFromUTCHours(ConvertTimeToDouble(s), Wasabi.Runtime.Dates.UTCNow());
						sDueTime = ConvertDoubleToTime(tzHours);
						c.dtDue = UTCFromCTZ(Wasabi.Runtime.Conversion.CDate(sDueDate + " " + sDueTime));
					}
				}
			}
			if (sCommand == "assign")
			{
				if (Wasabi.Runtime.Strings.Len(GlobalIntRequest("ixPersonAssignedToOverride")) > 0)
				{
					c.ixPersonAssignedTo = Wasabi.Runtime.Conversion.CLng(GlobalRequest("ixPersonAssignedToOverride"));
				}
			}
			else
			{
				// A close request falls back to view unless the merged case is resolved, or at
				// least one case is listed and the merged status is 0, the all-resolved sentinel.
				if (sCommand == "close" && (!c.fResolved && (BugCount(sBugs) <= 0 || c.ixStatus != 0)))
				{
					sCommand = "view";
				}
			}
			if (sCommand == "reactivate" && bResult)
			{
				sCommand = "view";
			}
		}
		return fResult;
	}

	/// <summary>
	/// Prints the ancestor path of case c, or a single non-breaking space when it has no ancestors.
	/// The query is left-joined to the current person's BugView row, so each link can be shown
	/// against the last event that person viewed.
	/// </summary>
	internal void BugBreadcrumbs(CBug c)
	{
		CBugOutlineQuery bugOutlineQuery = null;
		Wasabi.Runtime.ADO.RecordSet rs = null;
		CBugOutline outline = null;
		CBugOutlineNode node = null;
		if (!c.HasAncestors)
		{
			Response.Write("&nbsp;");
		}
		else
		{
			bugOutlineQuery = new CBugOutlineQuery();
			bugOutlineQuery.AddLeftJoin("BugView", "Bug.ixBug = BugView.ixBug AND BugView.ixPerson = @BUGBREADCRUMBS_ixPerson", null);
			bugOutlineQuery.SetParamInt("BUGBREADCRUMBS_ixPerson", GetPersonID());
			bugOutlineQuery.AddSelect("Bug.ixBug, Bug.ixBugEventLatest, Bug.sTitle, Bug.ixProject");
			bugOutlineQuery.AddSelect("BugView.ixBugEvent AS ixBugEventLastView");
			bugOutlineQuery.AddWhere("Bug.ixBug = @ixBug");
			bugOutlineQuery.SetParamInt("ixBug", c.ixBug);
			bugOutlineQuery.IncludeAncestors = true;
			rs = bugOutlineQuery.GetCommand().Execute(default(CacheClear?));
			outline = new CBugOutline(BugOutlineMode.Hierarchy);
			outline.LoadFromRS(rs, null);
			CloseRS(ref rs);
			// The outline walks the hierarchy from the top. Ancestors with depth above 0 are
			// indented with a right-arrow icon, and the case itself is marked with a down icon
			// instead of a link.
			while (outline.MoveNext())
			{
				node = (CBugOutlineNode) outline.Current;
				if (!(node.ixBug == c.ixBug))
				{
					if (node.Depth > 0)
					{
						Response.Write("&nbsp;");
						TreeRightIcon(null);
						Response.Write(" ");
					}
					// Ancestors in projects failing this security check appear only as the case
					// label and number, without their title or a link.
					if (GetSecurityToken().Assert(ACLSection.Project, Wasabi.Runtime.Conversion.CLng(node.data["ixProject"]), 1))
					{
						Response.Write(BugLinkWithProperties("default.asp?" + node.ixBug, node.ixBug, UnicodeClean(Wasabi.Runtime.Conversion.CStr(node.data["sTitle"])), "", Wasabi.Runtime.Conversion.CLng(node.data["ixBugEventLatest"]), Conversion.NullToZero(node.data["ixBugEventLastView"]), default(bool?)));
					}
					else
					{
						Response.Write(FB_CASE);
						Response.Write(" ");
						Response.Write(node.ixBug);
					}
				}
				else
				{
					Response.Write("&nbsp;");
					TreeDownIcon(null);
				}
			}
		}
	}

	[Wasabi.Runtime.PictureAttribute]
	internal void BugFieldsSub(CBug c, CPerson cp, string sCommand, bool fMultipleBugs, bool fNewBug, string[] rgBugs, CBug[] rgCBug, int ixBugEventLatest, [System.Runtime.InteropServices.Optional] string sMiniGridId)
	{
		if (null == sMiniGridId)
		{
			sMiniGridId = "";
		}
		BugFields(c, cp, sCommand, fMultipleBugs, fNewBug, rgBugs, rgCBug, ixBugEventLatest, sMiniGridId);
	}

	/// <summary>
	/// Writes the top of the case page. Returns true only when it gets as far as printing the
	/// hidden form. It returns false early on a license overage, when no project allows creation,
	/// when email has no sendable mailbox, or on a missing or unreadable case. When email is
	/// requested but the site cannot send it, it shows a tip and also returns false.
	/// </summary>
	internal bool BugFields(CBug c, CPerson cp, string sCommand, bool fMultipleBugs, bool fNewBug, string[] rgBugs, CBug[] rgCBug, int ixBugEventLatest, [System.Runtime.InteropServices.Optional] string sMiniGridId)
	{
		string sCommandReally = null;
		bool fIsLoggedIn = false;
		bool fUseParens = false;
		string errInfo = null;
		CPerson p = null;
		CMailboxList ml = null;
		string err = null;
		int ix = 0;
		int ixFirst = 0;
		int ixLast = 0;
		int step = 0;
		bool fCheckResetTags = false;
		int ixFirstTag = 0;
		int ixLastTag = 0;
		int ixTag = 0;
		CBug cbTemp = null;
		string sTemp = null;
		CPerson pAssignedTo = null;
		string fVirtual = null;
		CProject proj = null;
		CMiniGrid mg = null;
		bool fResult = false;
		if (null == sMiniGridId)
		{
			sMiniGridId = "";
		}
		sCommandReally = GetReallyPlainText(GlobalRequest("command"));
		fResult = false;
		// A null person means nobody is logged in; the client-side history and tab setup is then
		// not written.
		fIsLoggedIn = cp != null;
		if (fIsLoggedIn)
		{
			fUseParens = fMultipleBugs || HaveBugDisplayPlugins();
			JSPackageTag("BugEdit");
			Response.Write("<script language=\"javascript\" type=\"text/javascript\">\r\n\t\t\tViewHistoryManager.init(");
			Response.Write(EscapeForSerialization(sCommand));
			Response.Write(", ");
			Response.Write(EscapeForSerialization(sBugs));
			Response.Write(", ");
			Response.Write(IntFromBool(cp.fMostRecentEventFirst));
			Response.Write(");\r\n\t\t\tTabManager.fPluginGetHTML = ");
			Response.Write(SerializeBool(fUseParens));
			Response.Write(";\r\n\t\t</script>");
		}
		// The id -1 sends the browser to the list page with the current search.
		if (Wasabi.Runtime.Information.IsNumeric(sBugs))
		{
			if (sBugs == Wasabi.Runtime.Conversion.CStr(- 1))
			{
				Response.Redirect("default.asp?pg=pgList" + SearchString());
			}
		}
		Response.Write("<span id=\"TopBugTips\">");
		if (fNewBug && !g_fExpert && Wasabi.Runtime.Strings.Len(errMain) == 0)
		{
			errInfo = FB_NEW_BUG_MESSAGE;
			if (ProjectWorkflowResolvesToOpener(c.ixProject))
			{
				p = GetMe();
				if (p.fNotify)
				{
					errInfo += FB_NEW_BUG_NOTIFICATION;
				}
				else
				{
					errInfo += FB_NEW_BUG_NO_NOTIFICATION;
				}
				errInfo += FB_NEW_BUG_YOU_CLOSE;
			}
			BugTip(FB_NEW_BUG_THANKS, errInfo, false);
		}
		if (Wasabi.Runtime.Strings.Len(errFileTooLong) > 0)
		{
			BugTip(FB_FILE_TOO_LONG_TITLE, errFileTooLong, true);
		}
		if (Wasabi.Runtime.Strings.Len(errFileNotFound) > 0)
		{
			BugTip(FB_FILE_NOT_FOUND_TITLE, errFileNotFound, true);
		}
		if (QueryPageEmail(sCommand) && !CanSiteSendEmail())
		{
			BugTip(FB_SMTP_SERVER, FB_MISSING_SMTP_SERVER, true);
		}
		else
		{
			if (QueryPageNew(sCommand))
			{
				if (ObdaLor.Licensing.License.GetUserCount(dbGlobal) > ObdaLor.Licensing.License.GetDrataRaLicenseCount(dbGlobal))
				{
					// If there are licensing problems
					Response.Write("\r\n\t\t\t<div class=\"errorMessage\">");
					Response.Write(InsertURL(InsertURL(FB_LICENSE_ERROR, "default.asp?pg=pgEditLicense"), "http://www.obdalor.com"));
					Response.Write("</div>\r\n\t\t\t");
					return fResult;
				}
				if (!CanCreateInAtLeastOneProject())
				{
					Response.Write("\r\n\t\t\t<div class=\"errorMessage\">");
					Response.Write(FB_CANNOT_CREATE_BUG);
					Response.Write("</div>\r\n\t\t\t");
					return fResult;
				}
				ml = new CMailboxList();
				if (QueryPageEmail(sCommand) && ml.CountSendable() == 0)
				{
					err = FB_NO_MAILBOXES + "<br/>";
					if (IsAdmin(default(int?)))
					{
						err += InsertURL(FB_SETUP_MAILBOX, "default.asp?pg=pgCreateDispatcho");
					}
					BugTip(FB_MAILBOXES, err, true);
					return fResult;
				}
			}
			else
			{
				// rgCBug comes from ConsolidateBugFields. A null slot means the id was numeric but
				// no case loaded, or the id was not a number. The non-numeric text is HTML-encoded
				// before it is echoed back.
				ixFirst = Wasabi.Runtime.Information.LBound(rgBugs, default(int?));
				ixLast = Wasabi.Runtime.Information.UBound(rgBugs, default(int?));
				step = 1;
				ix = ixFirst;
				while (ix <= ixLast)
				{
					if (rgCBug[ix] == null)
					{
						if (Wasabi.Runtime.Information.IsNumeric(rgBugs[ix]))
						{
							Response.Write("<b>" + Swap1(FB_BUG_DELETED, Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(rgBugs[ix]))) + "</b>");
						}
						else
						{
							Response.Write("<b>" + Swap1(FB_NO_BUG_NUM, System.Web.HttpUtility.HtmlEncode(rgBugs[ix])) + "</b>");
						}
						return fResult;
					}
					ix += step;
				}
				fCheckResetTags = false;
				ixFirstTag = Wasabi.Runtime.Information.LBound(rgCBug, default(int?));
				ixLastTag = Wasabi.Runtime.Information.UBound(rgCBug, default(int?));
				ixTag = 1;
				ix = ixFirstTag;
				while (ix <= ixLastTag)
				{
					cbTemp = rgCBug[ix];
					sTemp = Wasabi.Runtime.Conversion.CStr(cbTemp.ixBug);
					// Unreadable cases stop the page. Unwritable cases only show an error when the
					// really-posted command is an editable page, and rendering goes on.
					if (!cp.CanRead(ACLSection.Project, cbTemp.ixProject))
					{
						Response.Write("<div class=\"errorMessage\">");
						Response.Write(Swap1(FB_NO_PERMISSION_ON_BUG, sTemp));
						Response.Write("</div>");
						return fResult;
					}
					if (!cp.CanWrite(ACLSection.Project, cbTemp.ixProject))
					{
						if (QueryPageEditable(sCommandReally))
						{
							Response.Write("<div class=\"errorMessage\">");
							Response.Write(Swap1(FB_NO_WRITE_PERMISSION_ON_BUG, sTemp));
							Response.Write("</div>");
						}
					}
					pAssignedTo = new CPerson();
					// Assignee checks run only on non-editable pages and stop after the first
					// problem case. A deleted assignee shows a tip linking to a list filtered by
					// that person. A virtual assignee stops further checks silently. An assignee
					// who lacks write access gets a tip naming the missing permission: write, or
					// read when even that is missing.
					if (!fCheckResetTags && (pAssignedTo.Load(Wasabi.Runtime.Conversion.CStr(cbTemp.ixPersonAssignedTo), null) && !QueryPageEditable(sCommand)))
					{
						if (pAssignedTo.fDeleted)
						{
							fCheckResetTags = true;
							BugTip(FB_WARNING_ASSIGNED_TO_DELETED_HEADLINE, InsertURL(FB_WARNING_ASSIGNED_TO_DELETED, "default.asp?pg=pgList&pre=preSaveFilterEZ&ixPersonAssignedTo=" + pAssignedTo.ixPerson), false);
						}
						else
						{
							if (pAssignedTo.fVirtual)
							{
								fCheckResetTags = true;
							}
							else
							{
								if (!pAssignedTo.CanWrite(ACLSection.Project, cbTemp.ixProject))
								{
									fCheckResetTags = true;
									fVirtual = FB_WRITE_LC;
									if (!pAssignedTo.CanRead(ACLSection.Project, cbTemp.ixProject))
									{
										fVirtual = FB_READ_LC;
									}
									proj = new CProject();
									proj.Load(cbTemp.ixProject);
									BugTip(FB_WARNING_HEADLINE, Swap3(FB_WARNING_USER_CANNOT_WRITE_BUG, GetPerson(pAssignedTo.ixPerson), fVirtual, UnicodeClean(proj.sProject)), false);
								}
							}
						}
					}
					ix += ixTag;
				}
			}
			if ((sCommand == "reply" || sCommand == "email") && !fMultipleBugs)
			{
				// For a reply or email on one case, a known form event id (not 0 or MinValue) that
				// differs from the stored one warns about a concurrent reply. Otherwise an open
				// case is taken over by the current user before the reply.
				if (ixBugEventLatest != 0 && ixBugEventLatest != int.MinValue && c.ixBugEventLatest != ixBugEventLatest && Wasabi.Runtime.Strings.Len(errMain) == 0)
				{
					BugTip(FB_SOMEONE_ELSE_REPLIED_HEADLINE, FB_SOMEONE_ELSE_REPLIED, true);
				}
				else
				{
					if (c.fOpen)
					{
						if (!(c.ixPersonAssignedTo == GetPersonID())) // If it is assigned to someone besides us, assign it to us
						{
							c.ixPersonAssignedTo = GetPersonID();
							c.Assign(GetPersonID(), "", "", false, false, default(bool?));
						}
					}
				}
			}
			else
			{
				// Other edit commands warn about a concurrent edit only for a single case whose
				// posted event id is positive and stale, and only when no main error is already
				// shown.
				if ((! QueryPageNew(sCommand) && ! (sCommand == "view")) && c.ixBugEventLatest != ixBugEventLatest && 0 == Wasabi.Runtime.Strings.Len(errMain))
				{
					if (ixBugEventLatest > 0 && ! fMultipleBugs)
					{
						BugTip(FB_WARNING_HEADLINE, FB_SOMEONE_ELSE_EDITED, true);
					}
				}
			}
			if (fNewBug && c.sTitle == FB_NO_TITLE)
			{
				BugTip(FB_WARNING_NO_TITLE_HEADLINE, FB_WARNING_NO_TITLE, false);
			}
			if (Wasabi.Runtime.Strings.Len(warnTitle) > 0 && Wasabi.Runtime.Strings.Len(warnBody) > 0)
			{
				BugTip(warnTitle, warnBody, false);
			}
			Response.Write("</span>");
			// The hidden ixBugEventLatest field is what the next request compares against the
			// stored case to detect changes in between. The ixBug field carries the raw id list,
			// attribute-encoded.
			Response.Write("\r\n\t<form action=\"default.asp\" method=\"POST\" name=\"bugform\" id=\"bugform\">\r\n\t<input type=\"hidden\" name=\"pg\" value=\"pgEditBug\" />\r\n\t<input type=\"hidden\" name=\"command\" value=\"\" />\r\n\t<input type=\"hidden\" name=\"ixPersonAssignedToOverride\" value=\"\" />\r\n\t<input type=\"hidden\" name=\"ixBugEventLatest\" value=\"");
			Response.Write(c.ixBugEventLatest);
			Response.Write("\" />\r\n\t<input type=\"hidden\" name=\"ixBug\" value=\"");
			Response.Write(System.Web.HttpUtility.HtmlAttributeEncode(sBugs));
			Response.Write("\" />\r\n\t<input type=\"hidden\" name=\"pre\" value=\"\" />\r\n\t</form>\r\n\t");
			// Bulk edits list the selected cases in a mini grid with remove controls. A single
			// case shows its breadcrumbs instead.
			if (fMultipleBugs)
			{
				mg = new CMiniGrid(FB_BULK_LIST_BUGZ, sMiniGridId);
				mg.RenderArray(rgCBug);
				RenderRemoveBugScript(sMiniGridId);
				Response.Write("<br/>");
			}
			else
			{
				Response.Write("<div id=\"BugBreadcrumbs\" class=\"bugviewWidth\">");
				BugBreadcrumbs(c);
				Response.Write("</div>");
			}
			fResult = true;
		}
		return fResult;
	}

	/// <summary>
	/// Renders a script tag that contains a call to Javascript to connect up remove controls. We do this seperately because this
	/// same bit of script is needed from multiple places, but we don't want to bundle up the entire HandleBugFields function to
	/// server up just this little part.
	/// </summary>
	/// <param name="sMiniGridId">the id of the minigrid that contains the remove item controls.</param>
	[Wasabi.Runtime.PictureAttribute]
	internal void RenderRemoveBugScript(string sMiniGridId)
	{
		// BugFields emits this right after rendering the mini grid with the same id.
		Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">HandleRemoveBug(\"");
		Response.Write(sMiniGridId);
		Response.Write("\")</script>\r\n");
	}

	/// <summary>
	/// Returns true if any rule in the workflow assigns back to the opener for a Resolve action
	/// </summary>
	/// <param name="ixProject">the project ID</param>
	/// <returns>true if any rule in the workflow assigns back to the opener for a Resolve action</returns>
	internal bool ProjectWorkflowResolvesToOpener(int ixProject)
	{
		CProject project = null;
		int ixWorkflow = 0;
		bool returnVal = false;
		project = CProject.GetProject(ixProject);
		// A project that cannot be found falls back to workflow id 0. The answer comes from the
		// workflow rules for the Resolve action with the Opener as target.
		ixWorkflow = (project != null) ? project.ixWorkflow : 0;
		returnVal = CWorkflowRule.AllRulesAssignTo(ixWorkflow, WorkflowAction.Resolve, WorkflowAssignTo.Opener);
		return returnVal;
	}
}
}
