using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		// Indexes of graphs.js and multifile.js among the script files (InitRgJSFunctions), in
		// the numbering JS_FOGSCHEDULER (34) to JS_PROJECTHOMEPAGE (39) follow.
		public const int JS_GRAPHS = 40;
		public const int JS_MULTIFILE = 55;

		public string FB_CLONE_PROJECT, FB_CLONE_WIKI;

		/// <summary>Runs default.asp: the pre= action, then the pg= page (RawRunDrataRa).</summary>
		internal void RunDrataRa()
		{
			RawRunDrataRa();
		}

		/// <summary>
		/// Keeps one view row of person ixPerson for item ixItem in the view table of sTable
		/// (the first one made) and deletes any others a race may have added.
		/// </summary>
		internal void EnsureUniqueView(string sTable, int ixItem, int ixPerson)
		{
			string sView = sTable + "View";
			string sItem = sTable == "DiscussTopic" ? "ixDiscussTopicFirst" : "ix" + sTable;
			CCmd cmd = GetCmd("SELECT MIN(ix" + sView + ") FROM " + sView + " WHERE ixPerson = ? AND " + sItem + " = ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixItem);
			int ixKeep = cmd.ExecuteScalarInt32(0);
			cmd = GetCmd("DELETE FROM " + sView + " WHERE ixPerson = ? AND " + sItem + " = ? AND ix" + sView + " <> ?", "III");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixItem);
			cmd.SetParam(3, ixKeep);
			cmd.ExecuteNonQuery();
		}

		/// <summary>What a graph without data shows in place of the graph.</summary>
		internal string GraphNoDataError(int nGraphType)
		{
			return "<div class=\"error\">" + FB_GRAPH_NO_DATA + "</div>";
		}

		/// <summary>
		/// A log-on token for person ixPerson made by plugin ixPlugin (a Tokens row, valid while
		/// the plugin is on); null when nobody is signed on.
		/// </summary>
		internal string CreatePluginToken(int ixPerson, int ixPlugin)
		{
			if (ixPerson < 1) return null;
			string sToken = Strings.Left(VeryUniqueID(), 30);
			CCmd cmd = GetCmd("INSERT INTO Tokens (fbToken, sIPAddress, ixPerson, ixPlugin) VALUES (?, ?, ?, ?)", "SSII");
			cmd.SetParam(1, sToken);
			cmd.SetParam(2, Strings.Left(GetRemoteAddress(), 50));
			cmd.SetParam(3, ixPerson);
			cmd.SetParam(4, ixPlugin);
			cmd.ExecuteNonQuery();
			return sToken;
		}

		internal void DestroyPluginToken(string sToken)
		{
			CCmd cmd = GetCmd("DELETE FROM Tokens WHERE fbToken = ?", "S");
			cmd.SetParam(1, sToken ?? "");
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The community and public users' level on a wiki or discussion group, as rows of the
		/// edit dialog (sRead or sEdit for levels 1 and above).
		/// </summary>
		internal void DlgPermissions(CWiki wiki, string sForGroup, string sAllUsers, string sCommunityCan, string sPublicCan, string sRead, string sEdit)
		{
			DlgPermissionRows(wiki.nPermissionCommunity, wiki.nPermissionPublic, sCommunityCan, sPublicCan, sRead, sEdit);
		}

		internal void DlgPermissions(CDiscussGroup group, string sForGroup, string sAllUsers, string sCommunityCan, string sPublicCan, string sRead, string sEdit)
		{
			DlgPermissionRows(group.nPermissionCommunity, group.nPermissionPublic, sCommunityCan, sPublicCan, sRead, sEdit);
		}

		private void DlgPermissionRows(int nCommunity, int nPublic, string sCommunityCan, string sPublicCan, string sRead, string sEdit)
		{
			if (IsCommunityOn())
			{
				DlgItemBegin(sCommunityCan + ":");
				Response.Write(nCommunity <= 0 ? FB_NONE : nCommunity == 1 ? sRead : sEdit);
				DlgItemEnd();
			}
			DlgItemBegin(sPublicCan + ":");
			Response.Write(nPublic <= 0 ? FB_NONE : nPublic == 1 ? sRead : sEdit);
			DlgItemEnd();
		}

		/// <summary>
		/// Auto clock: a person whose working schedule clocks him in and out (fAutoClock) and
		/// whose time interval is still open at a time he does not work has it ended where his
		/// working time ended (never before its start; one begun outside working time stays
		/// open). Each person checked gets dtLastScheduleMaint.
		/// </summary>
		internal void ScheduleMaint()
		{
			System.DateTime dtNow = Dates.UTCNow();
			System.Collections.Generic.List<object[]> list = new System.Collections.Generic.List<object[]>();
			RecordSet rs = GetCmd("SELECT TimeInterval.ixInterval, TimeInterval.ixPerson, TimeInterval.dtStart FROM TimeInterval INNER JOIN WorkingSchedule ON TimeInterval.ixPerson = WorkingSchedule.ixPerson WHERE TimeInterval.dtEnd IS NULL AND TimeInterval.fDeleted = 0 AND WorkingSchedule.fAutoClock <> 0", "").Execute();
			for (; !rs.EOF; rs.MoveNext())
			{
				list.Add(new object[] { NullToZero(rs["ixInterval"]), NullToZero(rs["ixPerson"]), NullToInvalidDate(rs["dtStart"]) });
			}
			CloseRS(ref rs);
			foreach (object[] rg in list)
			{
				CWorkingSchedule cws = GetWorkingScheduleFor((int)rg[1]);
				System.DateTime dtStart = (System.DateTime)rg[2];
				System.DateTime dtEnd = dtNow;
				if (!cws.UTCIsWorking(dtNow))
				{
					while (dtEnd > dtStart && !cws.UTCIsWorking(dtEnd.AddMinutes(-1))) dtEnd = dtEnd.AddMinutes(-1);
					if (dtEnd > dtStart)
					{
						CCmd cmd = GetCmd("UPDATE TimeInterval SET dtEnd = ? WHERE ixInterval = ?", "DI");
						cmd.SetParam(1, dtEnd);
						cmd.SetParam(2, (int)rg[0]);
						cmd.ExecuteNonQuery();
					}
				}
				CCmd cmdPerson = GetCmd("UPDATE Person SET dtLastScheduleMaint = ? WHERE ixPerson = ?", "DI");
				cmdPerson.SetParam(1, dtNow);
				cmdPerson.SetParam(2, (int)rg[1]);
				cmdPerson.ExecuteNonQuery();
			}
		}

		/// <summary>The working schedule of person ixPerson (the site's for 0).</summary>
		internal CWorkingSchedule GetWorkingScheduleFor(int ixPerson)
		{
			CWorkingSchedule cws = new CWorkingSchedule();
			cws.Load(ixPerson);
			return cws;
		}

		/// <summary>A time as the default working schedule (the site's) sees it: in the site's zone.</summary>
		internal System.DateTime DefaultOwsConvert(System.DateTime dt)
		{
			return CTZFromUTC(dt);
		}

		/// <summary>The date formats of a graph's date axis (oDateStyle).</summary>
		internal string XMLDateAxisLocalization()
		{
			return XMLString("sDayFormat", FB_GRAPH_DAY_FORMAT) + XMLString("sMonthFormat", FB_GRAPH_MONTH_FORMAT)
				+ XMLString("sYearFormat", FB_GRAPH_YEAR_FORMAT) + XMLString("sFullFormat", FB_GRAPH_FULL_FORMAT);
		}

		/// <summary>The size of the icons of the lists (category icons are 16 pixels square).</summary>
		internal void GenImageSizeRules()
		{
			Response.Write("img.catIcon { width: 16px; height: 16px; }\r\n");
		}

		/// <summary>
		/// The style sheet of template ixTemplate; with fRewrite each rule applies within the
		/// wiki's part of the page (.contentWikiView), body and html rules to that part itself.
		/// </summary>
		internal void WikiStyles(int ixTemplate, bool fRewrite)
		{
			CTemplate template = new CTemplate();
			string sCss = template.Load(ixTemplate) ? template.Css : "";
			if (fRewrite)
			{
				sCss = System.Text.RegularExpressions.Regex.Replace(sCss, "(^|\\})\\s*([^{}@]+)\\{", m => m.Groups[1].Value + "\n"
					+ string.Join(", ", System.Array.ConvertAll(m.Groups[2].Value.Split(','), sSel => sSel.Trim() == "body" || sSel.Trim() == "html" ? ".contentWikiView" : ".contentWikiView " + sSel.Trim())) + " {");
			}
			Response.Write(sCss);
		}

		/// <summary>A case link (see BugLinkWithProperties) with its summary shown on hover.</summary>
		internal string BugLink(string sURL, int ixBug, string sHtml, int ixBugEventLatest, int ixBugEventLastView, string sParams)
		{
			return BugLinkWithProperties(sURL, ixBug, sHtml, sParams, ixBugEventLatest, ixBugEventLastView);
		}

		internal string BugLinkFromBug(CBug bug, string sHtml)
		{
			return BugLink("default.asp?" + bug.ixBug, bug.ixBug, sHtml, bug.ixBugEventLatest, bug.ixBugEventLastView, null);
		}

		/// <summary>
		/// The link to the related case of a row of CBugRelationList.ListRelationsTo; the first
		/// one says it is a case.
		/// </summary>
		internal string BugLinkFromRelationRS(RecordSet rs, bool fFirstOne)
		{
			int ixBug = NullToZero(rs["ixBugRel"]);
			return BugLink("default.asp?" + ixBug, ixBug, (fFirstOne ? FB_CASE + " " : "") + ixBug, NullToZero(rs["ixBugEventLatest"]), NullToZero(rs["ixBugEventLastView"]), null);
		}

		internal string WikiPageLinkFromRelationRS(RecordSet rs)
		{
			return WikiPageLink(NullToZero(rs["ixWikiPageRel"]), NullToBlank(rs["sHeadline"]), NullToZero(rs["ixRevisionLatest"]), NullToZero(rs["ixRevisionLastView"]));
		}

		internal bool TextAttachment(string sFileName)
		{
			return GetMimeType(sFileName).StartsWith("text/");
		}

		/// <summary>
		/// The latest ship dates of the milestones of project ixProject at priority ixPriority,
		/// as a script list.
		/// </summary>
		internal string ShipDateJSRg(int ixProject, int ixPriority)
		{
			CCmd cmd = GetCmd("SELECT ShipDate.ixFixFor, FixFor.sFixFor, ShipDate.dtLow, ShipDate.dtMid, ShipDate.dtHigh FROM ShipDate INNER JOIN FixFor ON ShipDate.ixFixFor = FixFor.ixFixFor WHERE FixFor.ixProject = ? AND ShipDate.ixPriority = ? AND ShipDate.dtCalc = (SELECT MAX(s.dtCalc) FROM ShipDate s WHERE s.ixFixFor = ShipDate.ixFixFor AND s.ixPriority = ShipDate.ixPriority) ORDER BY ShipDate.dtMid", "II");
			cmd.SetParam(1, ixProject);
			cmd.SetParam(2, ixPriority);
			RecordSet rs = cmd.Execute();
			string s = RSAsJSList(new string[] { "ixFixFor", "sFixFor", "dtLow", "dtMid", "dtHigh" }, rs);
			CloseRS(ref rs);
			return s;
		}

		/// <summary>The snippets person ixPerson can use (his own and the global ones), as a script list.</summary>
		internal string JSRgSnippet(int ixPerson)
		{
			RecordSet rs = new CSnippetList().LoadAvailable(ixPerson);
			string s = RSAsJSList(new string[] { "ixSnippet", "sName", "s", "fGlobal" }, rs);
			CloseRS(ref rs);
			return s;
		}

		/// <summary>The starred items of the person signed in, as a script list (sType, ixItem).</summary>
		internal void AllFavorites()
		{
			CCmd cmd = GetCmd("SELECT sType, ixItem FROM DocListItem WHERE ixDocList = ? ORDER BY nPos", "I");
			cmd.SetParam(1, GetixDocListFavorites());
			RecordSet rs = cmd.Execute();
			Response.Write(RSAsJSList(new string[] { "sType", "ixItem" }, rs));
			CloseRS(ref rs);
		}

		/// <summary>The open schedule items (cases of a schedule item category) of person ixPerson.</summary>
		internal RecordSet GetScheduleItemsRS(int ixPerson)
		{
			CCmd cmd = GetCmd("SELECT Bug.ixBug, Bug.sTitle FROM Bug INNER JOIN Category ON Bug.ixCategory = Category.ixCategory WHERE Category.fIsScheduleItem = 1 AND Bug.fOpen = 1 AND Bug.ixPersonAssignedTo = ? ORDER BY Bug.sTitle", "I");
			cmd.SetParam(1, ixPerson);
			return cmd.Execute();
		}

		/// <summary>
		/// The popup asking for the estimate of the case to work on (preEnterEstimate), shown by
		/// the working-on menu like AfterHoursPopup.
		/// </summary>
		internal void EnterEstimatePopup()
		{
			Response.Write("<p class=\"headline\" id=\"idEnterEstimateTitle\">" + FB_ENTER_ESTIMATE + "</p><form action=\"javascript: EnterEstimatePopup.submit();\" method=\"get\" id=\"idEnterEstimateForm\">");
			Response.Write("<input type=\"hidden\" id=\"idEnterEstimateIxBug\" name=\"ixBug\" value=\"0\" />");
			Response.Write(FB_ESTIMATE + ": <input type=\"text\" id=\"idEnterEstimateHrs\" name=\"hrsCurrEst\" class=\"dlgText\" size=\"8\" autocomplete=\"off\" />");
			Response.Write("<div style=\"text-align: center;\"><input type=\"submit\" cHotKey=\"o\" class=\"dlgButton\" value=\"" + HtmlAttributeEncode(FB_OK) + "\" onclick=\"EnterEstimatePopup.submit(); return false;\" /> ");
			Response.Write("<input type=\"submit\" cHotKey=\"c\" class=\"dlgButton\" value=\"" + HtmlAttributeEncode(FB_CANCEL) + "\" onclick=\"FancyPopupManager.hide(); return false;\" /></div></form>");
		}

		/// <summary>The links the plugins add to the wiki editor's insert menu, for its script.</summary>
		[Picture]
		internal void WysiwygPluginDataJs()
		{
			bool fFirst = true;
			Response.Write("var g_rgWysiwygInsertMenuLinks = [");
			foreach (CPlugin plugin in PluginCache().PluginsForInterface("IPluginWysiwygInsertMenu"))
			{
				try
				{
					string[] rgsLinks = ((Plugins.Interfaces.IPluginWysiwygInsertMenu)plugin.Instance).WysiwygInsertMenuLinks() ?? new string[0];
					for (int ixLink = 0; ixLink < rgsLinks.Length; ixLink++)
					{
						Response.Write(fFirst ? "" : ",");
						fFirst = false;
						new UI.CWysiwygInsertMenuLink(plugin.ixPlugin, ixLink, rgsLinks[ixLink]).Serialize();
					}
				}
				catch (System.Exception e)
				{
					UI.PluginErrors.Add(e, plugin);
				}
			}
			Response.Write("];");
		}

		/// <summary>The tags wiki page revision page had (its tag events up to that revision).</summary>
		internal void TagWidgetRevision(CWikiPage page, bool fReadOnly)
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			CCmd cmd = GetCmd("SELECT Tag.sTag, TagEvent.fAdded FROM (TagEvent INNER JOIN Revision ON TagEvent.ixRevision = Revision.ixRevision) INNER JOIN Tag ON Tag.ixTag = TagEvent.ixTag WHERE Revision.ixWikiPage = ? AND Revision.nRevision <= ? ORDER BY Revision.nRevision, TagEvent.ixTagEvent", "II");
			cmd.SetParam(1, page.ixWikiPage);
			cmd.SetParam(2, page.nRevision);
			RecordSet rs = cmd.Execute();
			for (; !rs.EOF; rs.MoveNext())
			{
				string sTag = NullToBlank(rs["sTag"]);
				list.Remove(sTag);
				if (NullToZero(rs["fAdded"]) != 0) list.Add(sTag);
			}
			CloseRS(ref rs);
			list.Sort(System.StringComparer.CurrentCultureIgnoreCase);
			TagWidget(list.ToArray(), fReadOnly);
		}

		/// <summary>
		/// The script tags of the pages' common scripts; with the session lost, only those. Else
		/// also the site's data for the scripts (jsDB.asp, DB), by its version (JSDBCacheKey).
		/// </summary>
		internal void JSTags(bool fSessionOrAppLost)
		{
			JSPackageTag("Common");
			if (fSessionOrAppLost) return;
			JSPackageTag("Main");
			Response.Write("<script type=\"text/javascript\" src=\"jsDB.asp?dt=" + JSDBCacheKey() + "&amp;" + HtmlAttributeEncode(URLToken("jsDB")) + "\"></script>");
		}

		/// <summary>The start tag of a table cell (Call gives its class and style); TDx ends it.</summary>
		internal CTagStart TD()
		{
			return new CTagStart("td");
		}

		internal const string TDx = "</td>";

		/// <summary>
		/// A field of the side bar of a case: its label and content (BugViewFieldExplicit), hidden
		/// while fHidden, with the icon of the plugin that adds it.
		/// </summary>
		[Picture]
		internal void BugViewSideBarEditableFieldContent(string sId, string sLabel, string sContent, bool fEditable, bool fHidden, int ixPlugin, string sIconURL)
		{
			Response.Write("<div id=\"" + HtmlAttributeEncode(sId) + "Field\" class=\"sidebarField" + (fEditable ? " editable" : "") + "\"" + (fHidden ? " style=\"display:none;\"" : "") + ">");
			if (!IsNothingOrEmpty(sIconURL))
			{
				Response.Write("<img class=\"pluginIcon\" src=\"" + HtmlAttributeEncode(sIconURL) + "\" alt=\"\" />");
			}
			BugViewFieldExplicit(sId, "", sLabel, "", sContent);
			Response.Write("</div>");
		}

		/// <summary>A row of the holiday list (DoListHolidays): edit and delete icons when fEditable, the name and dates.</summary>
		internal void HolidayRow(RecordSet rs, int ixPerson, bool fEditable, string pgBack, bool? fReadOnly)
		{
			int ixHoliday = NullToZero(rs["ixHoliday"]);
			string sHoliday = NullToBlank(rs["sHoliday"]);
			System.DateTime dtStart = NullToInvalidDate(rs["dtHoliday"]);
			System.DateTime dtEnd = NullToInvalidDate(rs["dtHolidayEnd"]);
			Response.Write("<tr " + ZebraClass() + " " + EditableRowId("HolidayTable", Conversion.CStr(ixHoliday)) + ">");
			if (fEditable)
			{
				string sEdit = "[{'sId' : 'preHolidayToEdit', 'sTag' : 'input', 'value' : 'preEditHoliday'}, {'sId' : 'ixHolidayToEdit', 'sTag' : 'input', 'value' : '" + ixHoliday
					+ "'}, {'sId' : 'sHolidayToEdit', 'sTag' : 'input', 'value' : '" + SingleQuoteForJavascript(sHoliday)
					+ "'}, {'sId' : 'dtHolidayToEdit', 'sTag' : 'input', 'value' : '" + CTZsDateFromUTC(dtStart)
					+ "'}, {'sId' : 'dtTimeToEdit', 'sTag' : 'input', 'value' : '" + CTZsTimeFromUTC(dtStart)
					+ "'}, {'sId' : 'ixPersonToEdit', 'sTag' : 'input', 'value' : '" + ixPerson
					+ "'}, {'sId' : 'dtHolidayEndToEdit', 'sTag' : 'input', 'value' : '" + CTZsDateFromUTC(dtEnd)
					+ "'}, {'sId' : 'dtEndTimeToEdit', 'sTag' : 'input', 'value' : '" + CTZsTimeFromUTC(dtEnd)
					+ "'}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + SingleQuoteForJavascript(FB_EDIT) + "'}]";
				string sUrl = "default.asp?pg=pgEditHoliday&amp;pgBack=" + UnicodeClean(pgBack) + "&amp;ixHoliday=" + ixHoliday + "&amp;ixPerson=" + ixPerson;
				Response.Write("<td align=\"center\">");
				EditIconJS(sUrl, ShowEditPaneJS("HolidayTable", sEdit, null, null, null, sCheckBoxJsByDate(dtStart, dtEnd)));
				Response.Write("</td><td align=\"center\">");
				DeleteIconJS(sUrl, ShowDeletePaneJS("HolidayTable", ixHoliday, SingleQuoteForJavascript(sHoliday)));
				Response.Write("</td>");
			}
			Response.Write("<td>" + UnicodeClean(sHoliday) + "</td><td>" + CTZsDateFromUTC(dtStart) + "</td><td>" + CTZsDateFromUTC(dtEnd) + "</td></tr>");
		}

		/// <summary>
		/// A row of the timesheet (TimesheetDisplay): the edit icon, the delete checkbox when
		/// fCheckboxes, the start and end times, and the case.
		/// </summary>
		internal void TimesheetRow(CTimeInterval oti, bool fCheckboxes)
		{
			CBug bug = new CBug();
			bool fBug = oti.ixBug > 0 && bug.Load(Conversion.CStr(oti.ixBug));
			Response.Write("<tr " + ZebraClass() + " id=\"idInterval" + oti.ixInterval + "\"><td align=\"center\">");
			EditIcon("default.asp?pg=pgEditInterval&amp;ixInterval=" + oti.ixInterval);
			Response.Write("</td><td align=\"center\">");
			Response.Write(fCheckboxes ? "<input type=\"checkbox\" name=\"fDeleteInterval" + oti.ixInterval + "\" value=\"1\" />" : "&nbsp;");
			Response.Write("</td><td>" + CTZsTimeFromUTC(oti.dtStart) + "</td><td>" + (oti.Ends() ? CTZsTimeFromUTC(oti.dtEnd) : "&nbsp;") + "</td>");
			Response.Write("<td>" + (fBug ? BugLinkFromBug(bug, Conversion.CStr(bug.ixBug)) : "&nbsp;") + "</td><td>" + (fBug ? UnicodeClean(bug.sTitle) : "&nbsp;") + "</td></tr>");
		}

		/// <summary>
		/// The page shown in place of every ordinary page while the database is being copied:
		/// the new address once the site has moved, the end of the copy to an administrator,
		/// else how far the copy has got. The response ends here.
		/// </summary>
		internal void DBCopyInterface(CDBCopier oDBCopier)
		{
			HtmlHeaderMinimal(FB_DRATARA, false, "");
			if (!IsNothingOrEmpty(g_config.sForwardToFBSite))
			{
				ShowNewFBSite();
			}
			else if (oDBCopier.GetDBCopyState() == 3 && IsAdmin())
			{
				ShowDBCopyCompleted(oDBCopier);
			}
			else
			{
				ShowDBCopyStatus(oDBCopier);
			}
			HtmlFooterEnd();
			Response.End();
		}
	}
}
