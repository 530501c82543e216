using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests.Behind
{
	// A logged-on user's jobs on cases, through the pages of the copy of the site behind the
	// licence check: open, edit, assign, resolve, close and reopen a case, lists and filters,
	// search, mail from a case, relations, time, reports and the API.
	public class CaseTests
	{
		// The form whose tag holds sForm (its name or id) on the last page: its action and its
		// fields as a browser posts them (checked boxes, selected options), with rgOverride
		// (name, value...) put in their place.
		public static object[] Form(BehindSite site, string sForm, out string sAction, params object[] rgOverride)
		{
			string s = site.sBody;
			int i = s.IndexOf("name=\"" + sForm + "\"");
			if (i < 0) i = s.IndexOf("id=\"" + sForm + "\"");
			Assert.True(i >= 0, "the page has the form " + sForm);
			int iStart = s.LastIndexOf("<form", i);
			int iEnd = s.IndexOf("</form>", i);
			string sForm1 = iEnd < 0 ? s.Substring(iStart) : s.Substring(iStart, iEnd - iStart);
			sAction = HttpUtility.HtmlDecode(Regex.Match(sForm1, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			List<object> rg = new List<object>();
			HashSet<string> setOver = new HashSet<string>();
			for (int j = 0; j < rgOverride.Length; j += 2) setOver.Add((string)rgOverride[j]);
			foreach (Match m in Regex.Matches(sForm1, "<(input|select|textarea)\\b([^>]*)>", RegexOptions.IgnoreCase))
			{
				string sAttr = m.Groups[2].Value, sTag = m.Groups[1].Value.ToLower();
				string sName = Attr(sAttr, "name");
				string sType = sTag == "input" ? (Attr(sAttr, "type") ?? "text").ToLower() : sTag;
				if (sName == null || setOver.Contains(sName) || Array.IndexOf(new[] { "submit", "button", "file", "image", "reset" }, sType) >= 0) continue;
				if ((sType == "checkbox" || sType == "radio") && !Regex.IsMatch(sAttr, "\\bchecked")) continue;
				string sValue;
				if (sTag == "select")
				{
					string sOptions = sForm1.Substring(m.Index + m.Length, sForm1.IndexOf("</select>", m.Index) - m.Index - m.Length);
					Match mSel = Regex.Match(sOptions, "<option[^>]*\\bselected[^>]*>");
					Match mFirst = Regex.Match(sOptions, "<option[^>]*>");
					sValue = mSel.Success ? Attr(mSel.Value, "value") : mFirst.Success ? Attr(mFirst.Value, "value") : "";
				}
				else if (sTag == "textarea")
					sValue = HttpUtility.HtmlDecode(sForm1.Substring(m.Index + m.Length, sForm1.IndexOf("</textarea>", m.Index) - m.Index - m.Length));
				else
					sValue = Attr(sAttr, "value") ?? (sType == "checkbox" || sType == "radio" ? "on" : "");
				rg.Add(sName);
				rg.Add(sValue ?? "");
			}
			rg.AddRange(rgOverride);
			return rg.ToArray();
		}

		static string Attr(string sAttr, string sName)
		{
			Match m = Regex.Match(sAttr, "\\b" + sName + "=(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
			return !m.Success ? null : HttpUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
		}

		// Posts form sForm of the last page with rgOverride put in.
		public static string PostForm(BehindSite site, string sForm, params object[] rgOverride)
		{
			string sAction;
			object[] rg = Form(site, sForm, out sAction, rgOverride);
			return site.Post(sAction.StartsWith("http") ? sAction.Substring(site.sSite.Length) : sAction, rg);
		}

		// Opens a case through the new case form (Sample Project, its area Code, the milestone
		// Undecided and the administrator as its owner, unless rgOverride says else); returns its
		// number. The form selects no project: its first is whichever other tests made first.
		public static int NewCase(BehindSite site, string sTitle, params object[] rgOverride)
		{
			site.Get("default.asp?pg=pgEditBug&command=new");
			List<object> rg = new List<object> { "sTitle", sTitle, "OK", "OK" };
			object[] rgDefault = { "ixProject", "1", "ixArea", "1", "ixFixFor", "1", "ixPersonAssignedTo", Option(site, "ixPersonAssignedTo", "Ada Admin") };
			for (int i = 0; i < rgDefault.Length; i += 2)
				if (Array.IndexOf(rgOverride, rgDefault[i]) < 0) { rg.Add(rgDefault[i]); rg.Add(rgDefault[i + 1]); }
			rg.AddRange(rgOverride);
			PostForm(site, "formWithProject", rg.ToArray());
			Assert.Equal(200, site.nStatus);
			int ixBug = int.Parse(Regex.Match(site.sBody, "name=\"ixBug\" value=\"([1-9][0-9]*)\"").Groups[1].Value);
			Assert.Contains(HttpUtility.HtmlEncode(sTitle), site.sBody);
			return ixBug;
		}

		// Runs command sCommand (edit, assign, resolve, close, reopen, reactivate...) on case
		// ixBug through its form, as the case page's link opens it.
		public static void Act(BehindSite site, int ixBug, string sCommand, params object[] rgOverride)
		{
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Match m = Regex.Match(site.sBody, "href=\"(default.asp\\?pg=pgEditBug&amp;ixBug=" + ixBug + "&amp;command=" + sCommand + "&amp;ixBugEventLatest=[0-9]+)\"");
			Assert.True(m.Success, "the case page links to " + sCommand);
			site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value));
			List<object> rg = new List<object> { "OK", "OK" };
			rg.AddRange(rgOverride);
			PostForm(site, "formWithProject", rg.ToArray());
		}

		public static string Unique(string s) { return s + " " + Guid.NewGuid().ToString("N").Substring(0, 10); }

		[Fact]
		public void ANewCaseShowsItsFieldsItsTagsAndItsFile()
		{
			BehindSite site = BehindSite.Admin();
			string sTitle = Unique("New case"), sTag = "tag" + Guid.NewGuid().ToString("N").Substring(0, 8);
			byte[] rgb = { 0, 1, 2, 255, 254, 65, 66, 10, 13, 0 };
			int ixBug = NewCase(site, sTitle, "ixArea", "2", "ixCategory", "2", "ixPriority", "4", "sDueDate", "12/30/2030",
				"sDueTime", "9:00 AM", "hrsCurrEstNew", "5", "sTags", sTag + ",second", "sEvent", "The text of " + sTitle,
				"File1", new FileField("case.bin", rgb));
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			foreach (string s in new[] { sTitle, "Sample Project", "Documentation", "Undecided", "Ada Admin", "Feature", "4 – Fix If Time", "12/30/2030", "5h", sTag, "second", "The text of " + sTitle })
				Assert.Contains(s, site.sBody);
			Match m = Regex.Match(site.sBody, "href=\"(default.asp\\?pg=pgDownload&amp;pgType=pgFile[^\"]*)\"");
			Assert.True(m.Success, "the case lists its file");
			site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value));
			Assert.Equal(rgb, site.rgbBody);
			// An empty title: the case is opened as the no-title text, with the program's warning.
			NewCase(site, "");
			Assert.Contains("Warning no", site.sBody);
		}

		[Fact]
		public void EditAssignResolveCloseReopenAndReactivateAreInTheHistoryAndTheList()
		{
			BehindSite site = BehindSite.Admin();
			string sBob = Unique("Bob"), sEmail = Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.org";
			site.Get("default.asp?pg=pgCreateAccount&pgBack=pgPeople");
			PostForm(site, "formWithGroup", "sFullName", sBob, "sEmail", sEmail, "nType", "0", "fDeleted", "0", "sPassword1", "Secret123", "sPassword2", "Secret123", "OK", "OK");
			Assert.NotEqual(500, site.nStatus);
			string sTitle = Unique("Lifecycle");
			int ixBug = NewCase(site, sTitle);
			Act(site, ixBug, "edit", "sTitle", sTitle + " edited", "sEvent", "c-edit");
			site.Get("default.asp?pg=pgEditBug&command=assign&ixBug=" + ixBug);
			string ixBob = Option(site, "ixPersonAssignedTo", sBob);
			Act(site, ixBug, "assign", "ixPersonAssignedTo", ixBob, "sEvent", "c-assign");
			OpenCasesFilter(site);
			site.Get("default.asp?pgx=FS&sView=list");
			site.Get("default.asp?pg=pgList");
			Assert.Matches(Regex.Escape(sTitle) + " edited(.|\\n)*?" + Regex.Escape(sBob), site.sBody);
			Act(site, ixBug, "resolve", "ixStatus", "2", "sEvent", "c-resolve");
			Act(site, ixBug, "reactivate", "sEvent", "c-reactivate");
			Act(site, ixBug, "resolve", "ixStatus", "3", "sEvent", "c-resolve2");
			Act(site, ixBug, "close", "sEvent", "c-close");
			Act(site, ixBug, "reopen", "sEvent", "c-reopen");
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Matches("Bugevent edited(.|\\n)*c-edit(.|\\n)*Bugevent assigned(.|\\n)*c-assign(.|\\n)*Bugevent resolved(.|\\n)*c-resolve(.|\\n)*Bugevent reactivated(.|\\n)*c-reactivate"
				+ "(.|\\n)*c-resolve2(.|\\n)*Bugevent closed(.|\\n)*c-close(.|\\n)*Bugevent reopened(.|\\n)*c-reopen", site.sBody);
			Assert.DoesNotContain("Version changed from '' to ''", site.sBody);
			// An edit of a case that changed since its form was opened is refused.
			site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug + "&command=edit");
			PostForm(site, "formWithProject", "ixBugEventLatest", "1", "sEvent", "stale", "OK", "OK");
			Assert.Contains("Someone else edited", site.sBody);
		}

		// The value of the option of select sSelect on the last page whose text starts with sText.
		public static string Option(BehindSite site, string sSelect, string sText)
		{
			int i = site.sBody.IndexOf("name=\"" + sSelect + "\"");
			Assert.True(i >= 0, "the page has the list " + sSelect);
			string sOptions = site.sBody.Substring(i, site.sBody.IndexOf("</select>", i) - i);
			Match m = Regex.Match(sOptions, "<option[^>]*value=\"([^\"]*)\"[^>]*>\\s*" + Regex.Escape(HttpUtility.HtmlEncode(sText)));
			Assert.True(m.Success, sSelect + " offers " + sText);
			return m.Groups[1].Value;
		}

		// Makes the current filter all open cases, with rgOverride put in, through the filter form.
		public static void OpenCasesFilter(BehindSite site, params object[] rgOverride)
		{
			List<object> rg = new List<object> { "OK", "OK" };
			foreach (string s in new[] { "fOpenBugs", "fClosedBugs", "ixProject", "ixArea", "ixFixFor", "ixCategory", "ixStatus", "ixPriority", "ixPersonAssignedTo",
				"ixPersonOpenedBy", "ixPersonResolvedBy", "ixPersonClosedBy", "openInLast", "resolvedInLast", "closedInLast", "dueInNext" })
				if (Array.IndexOf(rgOverride, s) < 0) { rg.Add(s); rg.Add(s == "fOpenBugs" ? "1" : s == "fClosedBugs" ? "0" : "-1"); }
			rg.AddRange(rgOverride);
			site.Get("default.asp?pg=pgFilter");
			PostForm(site, "sGridColumns", rg.ToArray());
		}

		// The cases the list shows (their numbers), after pre (a query) has run on pgList.
		public static string ListOf(BehindSite site, string sQuery)
		{
			site.Get("default.asp?pg=pgList" + sQuery);
			Assert.Equal(200, site.nStatus);
			return site.sBody;
		}

		static bool Lists(string sBody, int ixBug)
		{
			return Regex.IsMatch(sBody, "href=\"default.asp\\?" + ixBug + "[\"#]");
		}

		[Fact]
		public void FiltersPickCasesAndAreSavedPickedRenamedAndDeleted()
		{
			BehindSite site = BehindSite.Admin();
			int ixOpen = NewCase(site, Unique("Filter open"), "ixCategory", "2");
			int ixClosed = NewCase(site, Unique("Filter closed"), "ixCategory", "1");
			Act(site, ixClosed, "resolve", "ixStatus", "2");
			Act(site, ixClosed, "close");
			string sName = Unique("Closed bugs");
			site.Get("default.asp?pg=pgFilter");
			string ixAda = Option(site, "ixPersonAssignedTo", "Ada Admin");
			OpenCasesFilter(site, "sFilterName", sName, "fOpenBugs", "0", "fClosedBugs", "1", "ixProject", "1", "ixCategory", "1",
				"ixPersonAssignedTo", ixAda, "sGridColumns", "1,2,3,8", "sGridColumnWidths", "50,50,300,100");
			string sList = ListOf(site, "");
			Assert.True(Lists(sList, ixClosed) && !Lists(sList, ixOpen), "closed bugs assigned to Ada in the project");
			OpenCasesFilter(site, "ixCategory", "2");
			sList = ListOf(site, "");
			Assert.True(Lists(sList, ixOpen) && !Lists(sList, ixClosed), "open features");
			// The saved filter, picked again from the filters page, then renamed and deleted.
			site.Get("default.asp?pg=pgManageFilters");
			string ixFilter = Regex.Match(site.sBody, "pre=preLoadFilter&amp;ixFilter=([0-9]+)\">" + Regex.Escape(sName)).Groups[1].Value;
			Assert.NotEqual("", ixFilter);
			sList = ListOf(site, "&pre=preLoadFilter&ixFilter=" + ixFilter);
			Assert.True(Lists(sList, ixClosed) && !Lists(sList, ixOpen), "the saved filter picked again");
			site.Get("default.asp?pg=pgFilter&ixFilter=" + ixFilter);
			PostForm(site, "sGridColumns", "sFilterNewName", sName + " renamed", "OK", "OK");
			site.Get("default.asp?pg=pgManageFilters");
			Assert.Contains(sName + " renamed", site.sBody);
			// An empty new name is refused with the program's message.
			site.Get("default.asp?pg=pgFilter&ixFilter=" + ixFilter);
			PostForm(site, "sGridColumns", "sFilterNewName", "", "OK", "OK");
			Assert.Contains("Filter name required", site.sBody);
			site.Get("default.asp?pg=pgManageFilters");
			site.Get(HttpUtility.HtmlDecode(Regex.Match(site.sBody, "default.asp\\?pg=pgManageFilters&amp;pre=preDeleteFilter[^\"]*ixFilter=" + ixFilter + "\"").Value.TrimEnd('"')));
			Assert.DoesNotContain("ixFilter=" + ixFilter + "\"", site.sBody);
		}

		[Fact]
		public void TheListShowsTheChosenColumnsAsAFlatOrOutlineGrid()
		{
			BehindSite site = BehindSite.Admin();
			int ixBug = NewCase(site, Unique("Grid"));
			OpenCasesFilter(site, "sGridColumns", "2,3,8", "sGridColumnWidths", "50,300,100");
			site.Get("default.asp?pgx=FS&sView=grid-flat");
			string sList = ListOf(site, "");
			Assert.Contains("images/flat_large.png", sList);
			Assert.Matches("<th[^>]*>Case(<img [^>]*>)?</th><th[^>]*>Title</th><th[^>]*>Project</th>", sList);
			Assert.Matches("default.asp\\?" + ixBug + "[^>]*>[^<]*</a></td><td>Sample Project</td>", sList);
			site.Get("default.asp?pgx=FS&sView=grid-outline");
			Assert.Contains("images/outline_large.png", ListOf(site, ""));
			site.Get("default.asp?pgx=FS&sView=list");
			Assert.Contains("images/list_large.png", ListOf(site, ""));
		}

		static string Search(BehindSite site, string sSearch)
		{
			return ListOf(site, "&pre=preMultiSearch&searchFor=" + HttpUtility.UrlEncode(sSearch));
		}

		// A new project through the project form; its number and that of its area, from the new case form.
		public static int NewProject(BehindSite site, string sProject, out string ixArea)
		{
			site.Get("default.asp?pg=pgEditProject&ixProject=-1");
			PostForm(site, "sProject", "sProject", sProject, "OK", "OK");
			site.Get("default.asp?pg=pgEditBug&command=new");
			string ixProject = Option(site, "ixProject", sProject);
			ixArea = Regex.Match(site.sBody, "value=\"([0-9]+)\" ixProject=\"" + ixProject + "\"").Groups[1].Value;
			return int.Parse(ixProject);
		}

		// In a project of its own: a search along the project: axis or its list link shows only
		// a page of hits, and the cases of Sample Project may be more.
		[Fact]
		public void SearchFindsWordsOfTitlesAndCommentsAndTheAxesOnceTheHeartbeatIndexedThem()
		{
			BehindSite site = BehindSite.Admin();
			string sWord = "qz" + Guid.NewGuid().ToString("N").Substring(0, 8), sComment = "cm" + Guid.NewGuid().ToString("N").Substring(0, 8), sProject = Unique("Search"), ixArea;
			string ixProject = Convert.ToString(NewProject(site, sProject, out ixArea));
			int ixA = NewCase(site, "Alpha " + sWord, "sEvent", "said " + sComment, "ixProject", ixProject, "ixArea", ixArea);
			int ixB = NewCase(site, "Beta " + sWord, "ixCategory", "2", "ixProject", ixProject, "ixArea", ixArea);
			Act(site, ixB, "resolve", "ixStatus", "9");
			for (int i = 0; i < 5 && new BehindSite().Get("heartbeat.asp") != "-"; i++) { }
			// A person made on the people page (an administrator: he sees the new project), who never picked columns, searches.
			PeopleTests.NewPerson(site, "Sid " + sWord, sWord + "@example.org", 1, "Pw" + sWord);
			site = new BehindSite();
			Assert.True(site.LogOn(sWord + "@example.org", "Pw" + sWord));
			Assert.True(Lists(Search(site, sWord), ixA) && Lists(site.sBody, ixB), "a word of the titles");
			Assert.True(Lists(Search(site, sComment), ixA) && !Lists(site.sBody, ixB), "a word of a comment");
			Assert.True(Lists(Search(site, sWord + " assignedto:\"Ada Admin\" project:\"" + sProject + "\""), ixA), "assignedto: and project:");
			Assert.True(!Lists(Search(site, sWord + " status:active"), ixB) && Lists(site.sBody, ixA), "status:");
			Search(site, sWord + " orderby:\"-title\"");
			Assert.True(site.sBody.IndexOf("Beta " + sWord) < site.sBody.IndexOf("Alpha " + sWord), "orderby:");
			// The list's axis links search what they show, in the grid with the site's default columns.
			Match m = Regex.Match(ListOf(site, ""), "href=\"(default.asp\\?pre=preMultiSearch&amp;pg=pgList&amp;search=2&amp;searchFor=project%3a%22" + sProject.Replace(" ", "\\+") + "%22)\"");
			Assert.True(m.Success, "the list links to a project: search");
			site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value));
			Assert.True(Lists(site.sBody, ixA), "the list's project: link");
			string sCols = "<th[^>]*>Case(<img [^>]*>)?</th><th[^>]*>Title</th><th[^>]*>Status</th><th[^>]*>Assigned to</th><th[^>]*>Priority</th>(.|\\n)*?>" + ixA + "</a></td><td><a [^>]*>Alpha " + sWord + "</a></td><td>[^<]+</td><td><a [^>]*><fb:x>Ada Admin</fb:x></a></td><td>[1-7] – ";
			Assert.Matches(sCols, site.sBody);
			site.Get("default.asp?pgx=FS&sView=grid-flat");
			Assert.Matches(sCols, ListOf(site, ""));
			Assert.Contains("Total</th><td><span class=\"caseTotal\">0", Search(site, "nomatch" + sWord));
		}

		// The mails waiting in MailQueue, as the site configuration page counts them (one in the singular text).
		static int QueuedMails(BehindSite site)
		{
			site.Get("default.asp?pg=pgSiteConfigure");
			return site.sBody.Contains("Mailqueue pending singular") ? 1 : int.Parse(Regex.Match(site.sBody, "Mailqueue pending plural: ([0-9]+)").Groups[1].Value);
		}

		[Fact]
		public void MailFromACaseIsOnTheCaseAndWaitsInTheQueue()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgSiteConfigure");
			PostForm(site, "formWithSettings", "sSMTPServer", "localhost");
			int ixBug = NewCase(site, Unique("Mail"));
			int cQueued = QueuedMails(site);
			foreach (string sCommand in new[] { "email", "reply", "forward" })
			{
				site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug + "&command=" + sCommand);
				PostForm(site, "formWithProject", "sTo", sCommand + "@example.org", "sSubject", "Subject " + sCommand, "sEvent", "Body of " + sCommand, "OK", "Send");
				Assert.Equal(302, site.nStatus);
			}
			Assert.Equal(cQueued + 3, QueuedMails(site));
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Matches("Emailed(.|\\n)*Body of email(.|\\n)*Bugevent replied(.|\\n)*Body of reply(.|\\n)*Bugevent forwarded(.|\\n)*Body of forward", site.sBody);
			// A bad address is refused with the program's message, and nothing is queued.
			site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug + "&command=email");
			PostForm(site, "formWithProject", "sTo", "not an address", "sEvent", "x", "OK", "Send");
			Assert.Contains("No to address", site.sBody);
			Assert.Equal(cQueued + 3, QueuedMails(site));
		}

		[Fact]
		public void RelationsAndShortcutsOfACase()
		{
			BehindSite site = BehindSite.Admin();
			string sTitleA = Unique("Relation A");
			int ixA = NewCase(site, sTitleA);
			int ixB = NewCase(site, Unique("Relation B"), "sEvent", "This goes with case " + ixA + ".");
			// Related: the text of B names A, and A's fields show B.
			site.Get("default.asp?pg=pgBugFieldsNoCheck&fAlaCarte=1&ixBug=" + ixA);
			Assert.Matches("<SeeAlsoHTML>.*default.asp\\?" + ixB + "\"", site.sBody);
			// Subcase: B gets A as its parent.
			Act(site, ixB, "edit", "ixBugParent", Convert.ToString(ixA), "sEvent", "a subcase");
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixB);
			Assert.Contains("ixBugParent:" + ixA + ",", site.sBody);
			// Duplicate: C resolved as a duplicate of A.
			int ixC = NewCase(site, Unique("Relation C"));
			Act(site, ixC, "resolve", "ixStatus", "4", "sDuplicates", Convert.ToString(ixA));
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixC);
			Assert.Matches("Resolved \\(Duplicate\\)(.|\\n)*default.asp\\?" + ixA + "\"", site.sBody);
			// The shortcuts: an event, title suggestions by number, a grid row, the recent cases, a field page without a case.
			site.Get("default.asp?pg=pgViewEvent&ixBug=" + ixB + "&ixEvent=7");
			Assert.Equal("default.asp?" + ixB + "#BugEvent.7", site.sLocation.TrimStart('/'));
			site.Get("default.asp?pg=pgBugTitleSuggestions&fAlaCarte=1&sTitle=" + ixA);
			Assert.Contains("<s>" + ixA + ": Relation A", site.sBody);
			site.Get("default.asp?pg=pgBugTitleSuggestions&fAlaCarte=1&sTitle=" + sTitleA.Substring(sTitleA.Length - 10));
			Assert.Contains("<s>" + ixA + ": " + sTitleA + "</s>", site.sBody);
			site.Get("default.asp?pg=pgSpeedyEntry&fAlaCarte=1&ixBug=" + ixC);
			Assert.Contains("<ixBug>" + ixC + "</ixBug>", site.sBody);
			site.Get("default.asp?pg=pgFavorites");
			Assert.Matches("Recent(.|\\n)*Relation C", site.sBody);
			site.Get("default.asp?pg=pgBugFieldsNoCheck");
			Assert.Equal(200, site.nStatus);
		}

		[Fact]
		public void WorkOnACaseCountsItsTimeAndANewEstimateIsKept()
		{
			BehindSite site = BehindSite.Admin();
			int ixBug = NewCase(site, Unique("Time"));
			site.Get("default.asp?pg=pgWorkingOnMenu");
			site.Get("default.asp?pre=preWorkOn&pg=pgWorkingOnMenu&ixBug=" + ixBug);
			Assert.Contains("Working on: " + ixBug, Regex.Replace(site.sBody, "<[^>]+>", ""));
			site.Get("default.asp?pg=pgMyCase");
			Assert.Equal("default.asp?" + ixBug, site.sLocation.TrimStart('/'));
			System.Threading.Thread.Sleep(1500);
			site.Get("default.asp?pre=preWorkOn&pg=pgWorkingOnMenu&ixBug=0");
			site.Get("default.asp?pg=pgBugTimesheet&ixBug=" + ixBug);
			Assert.Contains("Ada Admin", site.sBody);
			Assert.Matches("[0-9]+:[0-9]+ [AP]M(.|\\n)*[0-9]+:[0-9]+ [AP]M", site.sBody);
			// A new estimate, through the list's estimate box.
			site.Get("default.asp?pg=pgAlaCartePopupContent&fList=1&fAlaCarte=1");
			PostForm(site, "idGridEstimateForm", "ixBug", Convert.ToString(ixBug), "hrsCurrEst", "6");
			site.Get("default.asp?pg=pgEstimate&fAlaCarte=1&ixBug=" + ixBug);
			Assert.Contains("<nobr>6h</nobr>", site.sBody);
			// A missing estimate is refused with the program's message.
			site.Get("default.asp?pg=pgAlaCartePopupContent&fList=1&fAlaCarte=1");
			PostForm(site, "idGridEstimateForm", "ixBug", Convert.ToString(ixBug), "hrsCurrEst", "", "pg", "pgEstimate", "fAlaCarte", "1");
			Assert.Contains("No estimate entered", site.sBody);
		}

		[Fact]
		public void ReportsOfCasesFeedsDataSummaryReleaseNotesAndTags()
		{
			BehindSite site = BehindSite.Admin();
			string sTitle = Unique("Report"), sTag = "rt" + Guid.NewGuid().ToString("N").Substring(0, 8);
			int ixBug = NewCase(site, sTitle, "sTags", sTag);
			int ixOther = NewCase(site, Unique("Report other"));
			// The RSS of the current filter, by the list's link and by rss.asp.
			OpenCasesFilter(site);
			Match m = Regex.Match(ListOf(site, ""), "href=\"(default.asp\\?pg=pgRss[^\"]*)\"");
			site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value));
			Assert.Matches("<rss(.|\\n)*<title>Case " + ixBug + ": " + Regex.Escape(sTitle) + "</title>", site.sBody);
			site.Get("rss.asp?" + HttpUtility.HtmlDecode(m.Groups[1].Value).Substring("default.asp?pg=pgRss&".Length));
			site.Get(site.sLocation.TrimStart('/'));
			Assert.Contains("<title>Case " + ixBug + ": ", site.sBody);
			// bugData.asp: the cases asked for that the user may read.
			site.Get("bugData.asp?ixBug=" + ixBug + "," + ixOther + ",99999999");
			Assert.Matches("<response><case><ixBug>" + ixBug + "</ixBug><sTitle>" + Regex.Escape(sTitle) + "</sTitle>.*<case><ixBug>" + ixOther + "</ixBug>", site.sBody);
			Assert.DoesNotContain("99999999", site.sBody);
			site.Get("summary.asp");
			Assert.Equal("/default.asp?pg=pgList", site.sLocation);
			site.Get("default.asp?pg=pgMiniReport&nType=1");
			Assert.Contains("searchFor=project%3a%22Sample+Project%22\">Sample Project</a>", site.sBody);
			// Release notes: written on the case, listed for its milestone once it is resolved.
			site.Get("default.asp?pg=pgEditReleaseNotes&ixBug=" + ixBug);
			PostForm(site, "formWithReleaseNote", "sReleaseNotes", "Notes of " + sTitle, "OK", "OK");
			Act(site, ixBug, "resolve", "ixStatus", "2");
			site.Get("default.asp?pg=pgListReleaseNotes&ixProject=1&ixMultiFixFor=1");
			Assert.Equal(200, site.nStatus);
			Assert.Contains("Notes of " + sTitle, site.sBody);
			// Tags: the report, the history of one, suggestions.
			site.Get("default.asp?pg=pgTagReport");
			string ixTag = Regex.Match(site.sBody, "pgTagHistory&amp;ixTag=([0-9]+)\">" + sTag + "<").Groups[1].Value;
			site.Get("default.asp?pg=pgTagHistory&ixTag=" + ixTag);
			Assert.Contains("Added tag '" + sTag + "' to <a href=\"default.asp?" + ixBug + "\">", site.sBody);
			site.Get("default.asp?pg=pgTagSuggestions&fAlaCarte=1&sTag=" + sTag.Substring(0, 6));
			Assert.Contains("<s>" + sTag + "</s>", site.sBody);
			// A tag that is not there answers with the program's message.
			site.Get("default.asp?pg=pgTagHistory&ixTag=99999999");
			Assert.Contains("Invalid URL", site.sBody);
		}

		// The feed of a search that finds no case is a feed with no item.
		[Fact]
		public void TheFeedOfASearchThatFindsNoCaseIsAnEmptyFeed()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgRss&searchFor=nomatch" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Assert.Equal(200, site.nStatus);
			new System.Xml.XmlDocument().LoadXml(site.sBody);
			Assert.DoesNotContain("<item>", site.sBody);
		}

		// The feed of a case that is not there says so in its one item.
		[Fact]
		public void TheFeedOfACaseThatIsNotThereIsWellFormed()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgRss&ixBug=99999999");
			new System.Xml.XmlDocument().LoadXml(site.sBody);
			Assert.Contains("<title>Case 99999999: &lt;Invalid case&gt;</title>", site.sBody);
		}

		[Fact]
		public void TheApiListsTheMailOfACaseEventForAToken()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgSiteConfigure");
			PostForm(site, "formWithSettings", "sSMTPServer", "localhost");
			int ixBug = NewCase(site, Unique("Api"));
			site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug + "&command=email");
			PostForm(site, "formWithProject", "sTo", "api@example.org", "sSubject", "Api subject", "sEvent", "Api body", "OK", "Send");
			string ixBugEvent = Regex.Match(site.sLocation, "#([0-9]+)").Groups[1].Value;
			site.Get("default.asp?pg=pgAlsoSentList&fAlaCarte=1&ixBugEvent=" + ixBugEvent);
			Assert.Contains("api@example.org", site.sBody);
			// The token the program gives a person who logs on to be remembered (CookiePersist).
			BehindSite remembered = new BehindSite();
			Assert.True(remembered.LogOn(BehindSite.sAdminEmail, BehindSite.sAdminPassword, true));
			string sToken = remembered.cookies.GetCookies(new Uri(BehindSite.sBase))["fbToken"].Value;
			BehindSite api = new BehindSite();
			api.Get("api.asp?cmd=listEmails&ixBugEvent=" + ixBugEvent + "&token=" + sToken);
			Assert.Matches("<listEmails><ixBugEvent>" + ixBugEvent + "</ixBugEvent><ixBug>" + ixBug + "</ixBug>.*<sTo>api@example.org</sTo>.*<sSubject>\\(Case " + ixBug + "\\) Api subject</sSubject>.*<sBody>Api body", api.sBody);
			api.Get("api.asp?cmd=listEmails&ixBugEvent=99999999&token=" + sToken);
			Assert.Contains("<error>Invalid case</error>", api.sBody);
			api.Get("api.asp?cmd=listEmails&ixBugEvent=" + ixBugEvent + "&token=nottoken");
			Assert.Contains("<error>", api.sBody);
		}
	}
}
