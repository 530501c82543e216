/*
 * Renders the admin dashboard page as a three-by-three HTML table of summary widgets, written
 * straight to the current response. Each widget builds a row source, a delegate that returns one
 * string array per call and null when done, and hands it to CreateMiniTable, which pulls rows
 * until that null. The widget then sets the table's title, edit footer and help text and writes
 * the rendered HTML. Where the rows came from a record set or a list that has a close call, the
 * widget closes it only after rendering, because the row source reads from it until then.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.UI;
namespace ObdaLor.DrataRa
{
	class AdminDashboard 
	{
		public AdminDashboard()
		{
		}

		/// <summary>
		/// Each widget writes its HTML into the response when it is called, so the order of calls
		/// places the widgets in the cells: users, projects and groups on the first row; mailboxes,
		/// discussion groups and wikis on the second; schedule, priorities and plugins on the
		/// third.
		/// </summary>
		internal static void Page()
		{
			__Global.__Current.Response.Write("\r\n\t<p class=\"headline\">");
			__Global.__Current.Response.Write(__Global.__Current.FB_ADMIN_DASHBOARD);
			__Global.__Current.Response.Write("</p>\r\n    <div style=\"width:780px;\">\r\n    \t<p>");
			__Global.__Current.Response.Write(__Global.__Current.FB_ADMIN_DASHBOARD_SUMMARY);
			__Global.__Current.Response.Write("</p>\r\n\t</div>\r\n\t<table>\r\n    <tr><td colspan=\"3\"></td></tr>\r\n\t<tr><td>");
			WidgetUsers();
			__Global.__Current.Response.Write("</td><td>");
			WidgetProjects();
			__Global.__Current.Response.Write("</td><td> ");
			WidgetPermissionGroups();
			__Global.__Current.Response.Write(" </td></tr>\r\n\t<tr><td>");
			WidgetMailboxes();
			__Global.__Current.Response.Write("</td><td>");
			WidgetDiscuss();
			__Global.__Current.Response.Write("</td><td>");
			WidgetWikis();
			__Global.__Current.Response.Write("</td></tr>\r\n\t<tr><td>");
			WidgetSchedule();
			__Global.__Current.Response.Write("</td><td>");
			WidgetPriorities();
			__Global.__Current.Response.Write("</td><td>");
			WidgetPlugins();      
			__Global.__Current.Response.Write("</td></tr>\r\n\t</table>\r\n\t");
		}

		/// <summary>
		/// Returns the hint unchanged when sMoreLink is empty. Otherwise it appends a link that
		/// opens in a new window with the localized "more" text, so hint "Tip." and link "L" give
		/// "Tip. &lt;a href="L" target="_blank"&gt;…&lt;/a&gt;".
		/// </summary>
		internal static string Instructions(string sHtmlHint, string sMoreLink)
		{
			string functionReturnValue = null;
			string sResult = null;
			sResult = sHtmlHint;
			if (Strings.Len(sMoreLink) > 0) {
				sResult += Strings.FormatString(" <a href=\"{0}\" target=\"_blank\">{1}</a>", sMoreLink, __Global.__Current.FB_MORE);
			}
			functionReturnValue = sResult;
			return functionReturnValue;
		}

		/// <summary>
		/// Adds each row fxnRow returns until it returns null, so every row source must eventually
		/// return null or this loop never ends. cMax is stored on the table before any row is
		/// added, and any use of it is up to CMiniTable. The widgets read cRows afterwards for
		/// their titles.
		/// </summary>
		internal static CMiniTable CreateMiniTable(Function<string[]>  fxnRow, int cMax)
		{
			CMiniTable functionReturnValue = null;
			CMiniTable mnt = null;
			string[] _params = null;
			mnt = new CMiniTable();
			mnt.cMaxRows = cMax;
			_params = fxnRow();
			while (_params != null) {
				mnt.AddRow(_params);
				_params = fxnRow();
			}
			functionReturnValue = mnt;
			return functionReturnValue;
		}

		/// <summary>
		/// sLink is an opening anchor tag and is emitted twice, once around the edit icon and once
		/// around sText, with each closed here, which gives two links to the same page.
		/// </summary>
		internal static string EditLink(string sLink, string sText)
		{
			return sLink + __Global.__Current.EditIconOnly().ToString() + "</a> " + sLink + sText + "</a>";
		}

		/// <summary>
		/// Each call of the returned delegate reads the current record, then advances, and returns
		/// null once rs is at EOF. The calls consume the record set, so the caller must keep it
		/// open until the table is built.
		/// </summary>
		internal static Function<string[]>  RSLambda(RecordSet rs, string sColname1, string sColname2 = null)
		{
			Function<string[]> functionReturnValue = null;
			Function<string[]>  __functionReturnValue = null;
			// A null second column becomes empty, which the delegate treats as a one-column row;
			// RSLambda(rs, "sFullname", "sEmail") gives two-element rows of name and email.
			if (sColname2 == null) sColname2 = "";
			__functionReturnValue = delegate()
			{
				bool f2Cols = false;
				string[] rgsRow = null;
				if (rs.EOF == true) {
					return null;
				}
				f2Cols = Strings.Len(sColname2) > 0;
				rgsRow = new string[1];
				if (f2Cols) {
					System.Array.Resize(ref rgsRow, 2);
				}
				rgsRow[0] = __Global.__Current.UnicodeClean(Conversion.CStr(rs[sColname1].Value));
				if (f2Cols) {
					rgsRow[1] = __Global.__Current.UnicodeClean(Conversion.CStr(rs[sColname2].Value));
				}
				// Advancing after the read lets the next call see the next record and eventually
				// reach EOF, which ends the table.
				rs.MoveNext();
				return rgsRow;
			};
			functionReturnValue = __functionReturnValue;
			return functionReturnValue;
		}

		internal static void WidgetUsers()
		{
			string sLink = null;
			RecordSet prs = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgPeople&amp;fRefine=1&amp;fPeopleStatus=1&amp;fPeopleNormal=1\">";
			prs = CPersonList.ListNow(true, false, true, false, false);
			mnt = CreateMiniTable(RSLambda(prs, "sFullname"), 10);
			// cRows is read after CreateMiniTable has pulled every row, so the count in the title
			// is the number of rows the table holds.
			mnt.sTitle = sLink + __Global.__Current.FB_USERS + " (" + mnt.cRows + " " + __Global.__Current.FB_LICENSED + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITUSERS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_USERS_TIP, "http://help.example/questions/4322/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			__Global.__Current.CloseRS(ref prs);
		}

		internal static void WidgetProjects()
		{
			string sLink = null;
			CProjectList plist = null;
			RecordSet prs = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgProjects\">";
			plist = new CProjectList();
			prs = plist.ListNow();
			mnt = CreateMiniTable(RSLambda(prs, "sProject"), 9);
			mnt.sTitle = sLink + __Global.__Current.FB_PROJECTS + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITPROJECTS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_PROJECTS_TIP, "http://help.example/questions/4324/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			__Global.__Current.CloseRS(ref prs);
		}

		internal static void WidgetPermissionGroups()
		{
			string sLink = null;
			CPermissionGroup cpg = null;
			Function<string[]>  fxnRow = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgGroups\">";
			cpg = new CPermissionGroup();
			cpg.ListNow();
			// Unlike RSLambda, this source advances before it reads: MoveNext is called first, and
			// a false result ends the table.
			fxnRow = delegate()
			{
				if (!cpg.MoveNext()) {
					return null;
				}
				return new string[] {
					__Global.__Current.UnicodeClean(cpg.sName)
				};
			};
			mnt = CreateMiniTable(fxnRow, 9);
			mnt.sTitle = sLink + __Global.__Current.FB_GROUPS + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITGROUPS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_GROUPS_TIP, "http://help.example/questions/4329/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
		}

		internal static void WidgetMailboxes()
		{
			string sLink = null;
			CMailboxList oml = null;
			RecordSet prs = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgDispatcho\">";
			oml = new CMailboxList();
			prs = oml.ListNow();
			mnt = CreateMiniTable(RSLambda(prs, "sFullname", "sEmail"), 9);
			mnt.sTitle = sLink + __Global.__Current.FB_MAILBOXES + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITMAILBOXES);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_MAILBOXES_TIP, "http://help.example/questions/4336/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			__Global.__Current.CloseRS(ref prs);
		}

		internal static void WidgetDiscuss()
		{
			string sLink = null;
			CDiscussGroup odg = null;
			RecordSet prs = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgDiscussGroups\">";
			odg = new CDiscussGroup();
			prs = odg.ListNow();
			mnt = CreateMiniTable(RSLambda(prs, "sFullName"), 9);
			mnt.sTitle = sLink + __Global.__Current.FB_DISCUSSION_GROUPS + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITDISCUSSIONGROUPS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_DISCUSS_TIP, "http://help.example/questions/4338/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			__Global.__Current.CloseRS(ref prs);
		}

		internal static void WidgetWikis()
		{
			string sLink = null;
			CWiki wk = null;
			Function<string[]>  fxnRow = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgListWikis\">";
			wk = new CWiki();
			wk.ListNow();
			fxnRow = delegate()
			{
				if (!wk.MoveNext()) {
					return null;
				}
				return new string[] {
					__Global.__Current.UnicodeClean(wk.sWiki)
				};
			};
			mnt = CreateMiniTable(fxnRow, 7);
			mnt.sTitle = sLink + __Global.__Current.FB_WIKIS + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITWIKIS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_WIKIS_TIP, "http://help.example/questions/4348/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			// CloseList runs only after rendering, since the delegate above reads from the open
			// list until then.
			wk.CloseList();
		}

		internal static void WidgetSchedule()
		{
			string sLink = null;
			CWorkingSchedule ows = null;
			string sFrom = null;
			string sTo = null;
			string sHtmlHint = null;
			string sOff = null;
			string[][] rgshtmlRows = null;
			Sub<string, string, int>  subRow = null;
			int ixRow = 0;
			Function<string[]>  fxnRow = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgWorkingSchedule\">";
			ows = new CWorkingSchedule();
			ows.Load();
			// Workday start and end are stored as UTC hours; CTZHoursFromUTCHours converts them,
			// with dtLastUpdated as the reference date, and the formatted "from - to" text is
			// shared by every working day.
			sFrom = __Global.__Current.ConvertDoubleToTime(__Global.__Current.CTZHoursFromUTCHours(ows.nWorkdayStarts, ows.dtLastUpdated));
			sTo = __Global.__Current.ConvertDoubleToTime(__Global.__Current.CTZHoursFromUTCHours(ows.nWorkdayEnds, ows.dtLastUpdated));
			sHtmlHint = sFrom + " - " + sTo;
			sOff = __Global.__Current.FB_OFF;
			// There is one slot per day index from 0 to 6. A slot ShowDays never fills stays null,
			// and because CreateMiniTable stops at the first null, such a slot would cut the table
			// short at that day.
			rgshtmlRows = new string[7][];
			// Stores {day, hours} for a working day and {day, off text} otherwise, in the slot for
			// the index it is passed.
			subRow = delegate(string sDontUseDay, string sDay, int ixDay)
			{
				string sOnOrOff = null;
				sOnOrOff = ows.rgWorkdays[ixDay] ? sHtmlHint : sOff;
				rgshtmlRows[ixDay] = new string[] {
					sDay,
					sOnOrOff
				};
			};
			__Global.__Current.ShowDays(subRow);
			ixRow = 0;
			// Walks the slots in index order. ixRow is captured by the delegate, so once it passes
			// UBound (6) the source returns null.
			fxnRow = delegate()
			{
				string[] sRow = null;
				if (ixRow > Information.UBound(rgshtmlRows)) {
					return null;
				}
				sRow = rgshtmlRows[ixRow];
				ixRow += 1;
				return sRow;
			};
			mnt = CreateMiniTable(fxnRow, 7);
			mnt.sId = "minitable-workingschedule";
			mnt.sTitle = sLink + __Global.__Current.FB_SITE_WORKING_SCHEDULE + "</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITSCHEDULE);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_SCHEDULE_TIP, "http://help.example/questions/4353/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
		}

		internal static void WidgetPriorities()
		{
			string sLink = null;
			CPriorityList cpl = null;
			RecordSet prs = null;
			Function<string[]>  fxnRow = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgListPriorities\">";
			cpl = new CPriorityList();
			prs = cpl.ListNow();
			// Each row is one string made of the priority number and its name, so 3 and "Low" give
			// "3 - Low"; only the name goes through UnicodeClean.
			fxnRow = delegate()
			{
				string ssResult = null;
				if (prs.EOF == true) {
					return null;
				}
				ssResult = prs["ixPriority"].Value + " - " + __Global.__Current.UnicodeClean((string) prs["sPriority"].Value);
				prs.MoveNext();
				return new string[] {
					ssResult
				};
			};
			mnt = CreateMiniTable(fxnRow, 7);
			mnt.sTitle = sLink + __Global.__Current.FB_PRIORITIES + "</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITPRIORITIES);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_PRIORITIES_TIP, "http://help.example/questions/352/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
			__Global.__Current.CloseRS(ref prs);
		}

		internal static void WidgetPlugins()
		{
			string sLink = null;
			CPlugin[] rgPlugins = null;
			int ixRow = 0;
			Function<string[]>  fxnRow = null;
			CMiniTable mnt = null;
			sLink = "<a href=\"default.asp?pg=pgPlugins\">";
			// Plugins come sorted from the plugin cache rather than from a record set, so nothing
			// needs closing afterwards.
			rgPlugins = CPlugin.SortArray(__Global.__Current.PluginCache().AllPlugins());
			ixRow = 0;
			fxnRow = delegate()
			{
				string[] sRow = null;
				// For an empty array UBound is -1, so the first call returns null and the table
				// has no rows.
				if (ixRow > Information.UBound(rgPlugins)) {
					return null;
				}
				sRow = new string[] {
					__Global.__Current.UnicodeClean(rgPlugins[ixRow].SDisplayName)
				};
				ixRow += 1;
				return sRow;
			};
			mnt = CreateMiniTable(fxnRow, 7);
			mnt.sTitle = sLink + __Global.__Current.FB_PLUGINS + " (" + mnt.cRows + ")</a>";
			mnt.sFooter = EditLink(sLink, __Global.__Current.FB_NUE_EDITPLUGINS);
			mnt.sInstructions = Instructions(__Global.__Current.FB_AD_PLUGINS_TIP, "http://vendor.example/plugins/");
			__Global.__Current.Response.Write(mnt.RenderHtml());
		}
	}
}
