/*
 * Drives the administrator's setup pages through a BehindSite signed in with Admin(), judging each
 * job by the HTML, status or redirect that comes back. site.sBody holds the last response, so a
 * post is usually preceded by a GET of the page that owns the form: ActionToken and Field read
 * their values from that page. Helpers pull ids out of links and table rows, build milestone and
 * template posts, and copy a whole settings form with chosen overrides. Names get a random suffix
 * so that tests and reruns don't collide. Tests that change site-wide settings put them back, in
 * finally blocks or a last pass.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// The administrator's setup pages on the copy of the site behind the licence check: each job
	// is run from its page, posting the page's own form fields.
	public class SetupTests
	{
		/// <summary>
		/// Appends a space and the first eight hex digits of a new GUID, so "Project" becomes
		/// something like "Project 3f9a0c12". Names made by other tests or earlier runs on the same
		/// site then won't match the same link or row.
		/// </summary>
		static string Unique(string s) { return s + " " + Guid.NewGuid().ToString("N").Substring(0, 8); }

		// The id a link on the last page gives after sKey= next to the text sText.
		static int IdNear(BehindSite site, string sKey, string sText)
		{
			// Matches sKey=, a possibly negative number, the rest of that tag up to its >,
			// optional whitespace, then exactly sText before the next <. A tag holding
			// ixProject=12 and followed by >Name 3f9a0c12< gives 12. The first such link on the
			// page wins, and link text wrapped in further tags would not match.
			Match m = Regex.Match(site.sBody, sKey + "=(-?\\d+)[^>]*>\\s*" + Regex.Escape(sText) + "\\s*<");
			// A missing link fails the test here with the text named, rather than later in
			// int.Parse.
			Assert.True(m.Success, sText + " is linked on the page");
			return int.Parse(m.Groups[1].Value);
		}

		// The id of the row of editable table sTable that shows sText.
		static int RowId(BehindSite site, string sTable, string sText)
		{
			// Starts at an element whose id is sTable_ plus digits and scans lazily forward, with
			// Singleline letting . cross line breaks. The negative lookahead stops the scan from
			// running into another sTable_ id. The digits captured are therefore those of the
			// nearest row opened before sText, not those of an earlier row.
			Match m = Regex.Match(site.sBody, "id=\"" + sTable + "_(\\d+)\"(?:(?!" + sTable + "_).)*?" + Regex.Escape(sText), RegexOptions.Singleline);
			Assert.True(m.Success, sText + " is in the table");
			return int.Parse(m.Groups[1].Value);
		}

		/// <summary>
		/// Opens the new-project form (ixProject=-1) so that ActionToken and Field read that page,
		/// then posts the name. It expects the project list to link the new project and returns
		/// that link's id. The owner is the page's own ixPersonOwner value, or 2 when the page has
		/// none.
		/// </summary>
		static int NewProject(BehindSite site, string sProject)
		{
			site.Get("default.asp?pg=pgEditProject&ixProject=-1");
			site.Post("default.asp", "pre", "preNewProject", "sActionToken", site.ActionToken(), "ixProject", "-1", "pgBack", "pgProjects",
				"sProject", sProject, "ixPersonOwner", site.Field("ixPersonOwner") ?? "2", "OK", "OK");
			Assert.Contains(">" + sProject + "</a>", site.sBody);
			return IdNear(site, "ixProject", sProject);
		}

		[Fact]
		public void AProjectIsMadeEditedAndDeletedWithAndWithoutCases()
		{
			BehindSite site = BehindSite.Admin();
			string sProject = Unique("Project"), sRenamed = Unique("Renamed");
			int ixProject = NewProject(site, sProject);
			site.Get("default.asp?command=new&pg=pgEditBug");
			// The new case form must offer the project as an option whose value is its id.
			Assert.Contains("value=\"" + ixProject + "\">" + sProject, site.sBody);

			site.Get("default.asp?pg=pgEditProject&ixProject=" + ixProject);
			// A blank name comes back as an error dialog; the rename that follows is posted with
			// the action token read from that error response.
			site.Post("default.asp", "pre", "preEditProject", "sActionToken", site.ActionToken(), "ixProject", ixProject, "pgBack", "pgProjects",
				"sProject", "", "ixPersonOwner", "2", "OK", "OK");
			Assert.Contains("dlgText dlgError", site.sBody);
			site.Post("default.asp", "pre", "preEditProject", "sActionToken", site.ActionToken(), "ixProject", ixProject, "pgBack", "pgProjects",
				"sProject", sRenamed, "ixPersonOwner", "2", "OK", "OK");
			Assert.Contains(">" + sRenamed + "</a>", site.sBody);

			// A case in the project; the project is deleted all the same, and the case stays.
			site.Get("default.asp?command=new&pg=pgEditBug");
			string sTitle = Unique("Case");
			// The case form's dblTimeStamp is sent back unchanged, and the action token goes in
			// the query string. The new case's id is then the first ixBug= number in the response.
			site.Post("default.asp?pre=preSubmitBug&sActionToken=" + site.ActionToken(), "command", "new", "dblTimeStamp", site.Field("dblTimeStamp"),
				"ixBug", "", "ixBugEventLatest", "0", "sTitle", sTitle, "ixProject", ixProject, "ixCategory", "1", "ixPriority", "3", "sEvent", "x", "OK", "OK");
			int ixBug = int.Parse(Regex.Match(site.sBody, "ixBug=(\\d+)").Groups[1].Value);
			// A second project with no cases, so the loop deletes one project that holds a case
			// and one that holds none.
			int ixProjectEmpty = NewProject(site, Unique("Empty"));
			foreach (int ix in new[] { ixProject, ixProjectEmpty })
			{
				// Each delete first loads its confirmation page, which must carry the id as the
				// ixProject field value. After the post, the list must not link that id.
				site.Get("default.asp?pg=pgDeleteProject&ixProject=" + ix);
				Assert.Contains("name=\"ixProject\" value=\"" + ix + "\"", site.sBody);
				site.Post("default.asp", "pre", "preDeleteProject", "sActionToken", site.ActionToken(), "ixProject", ix, "pgBack", "pgProjects", "OK", "Yes");
				Assert.DoesNotContain("ixProject=" + ix + "\"", site.sBody);
			}
			site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug);
			Assert.Contains(sTitle, site.sBody);
		}

		[Fact]
		public void AnAreaIsMadeEditedAndDeletedAndTheCaseFormOffersIt()
		{
			BehindSite site = BehindSite.Admin();
			int ixProject = NewProject(site, Unique("Areas"));
			string sArea = Unique("Area"), sRenamed = Unique("Area");
			// ixArea=-1 opens the form for a new area in the project; the first post, with a blank
			// name, must come back with an error dialog.
			site.Get("default.asp?pg=pgEditArea&ixArea=-1&ixProject=" + ixProject);
			site.Post("default.asp", "pre", "preNewArea", "sActionToken", site.ActionToken(), "ixProject", ixProject, "ixArea", "-1",
				"pgBack", "pgEditProject", "sArea", "", "ixPersonOwner", "-1", "OK", "OK");
			Assert.Contains("dlgText dlgError", site.sBody);
			site.Post("default.asp", "pre", "preNewArea", "sActionToken", site.ActionToken(), "ixProject", ixProject, "ixArea", "-1",
				"pgBack", "pgEditProject", "sArea", sArea, "ixPersonOwner", "-1", "OK", "OK");
			// With ixPersonOwner -1, the list shows "Project primary contact" in the cell right
			// after the area's name. The new case form must list the area's id among its options.
			int ixArea = IdNear(site, "ixArea", sArea);
			Assert.Matches(Regex.Escape(sArea) + "\\s*</a>\\s*</td>\\s*<td><nobr>\\s*Project primary contact", site.sBody);
			site.Get("default.asp?command=new&pg=pgEditBug");
			Assert.Contains("value=\"" + ixArea + "\"", site.sBody);

			site.Get("default.asp?pg=pgEditArea&ixArea=" + ixArea + "&ixProject=" + ixProject);
			site.Post("default.asp", "pre", "preEditArea", "sActionToken", site.ActionToken(), "ixProject", ixProject, "ixArea", ixArea,
				"pgBack", "pgEditProject", "sArea", sRenamed, "ixPersonOwner", "2", "OK", "OK");
			Assert.Contains(sRenamed, site.sBody);

			// After the confirmed delete, the response is the project page with its area table,
			// which must no longer show the renamed area.
			site.Get("default.asp?pg=pgDeleteArea&ixArea=" + ixArea);
			site.Post("default.asp", "pre", "preDeleteArea", "sActionToken", site.ActionToken(), "ixArea", ixArea, "pgBack", "pgEditProject",
				"ixProject", ixProject, "OK", "Yes");
			Assert.Contains("AreaTable", site.sBody);
			Assert.DoesNotContain(sRenamed, site.sBody);
		}

		/// <summary>
		/// Loads the milestone editor for the project (ixFixFor -1 for a new milestone) to get its
		/// action token. It then posts all of that form's fields: sFixFor and dt as given, no start
		/// date and no dependency changes. rgsMore is appended after the fixed pairs, so a caller
		/// can add fields such as ixFixFor with another milestone's id, which the test below uses
		/// to link two milestones.
		/// </summary>
		static void PostMilestone(BehindSite site, int ixProject, int ixFixFor, string sFixFor, string sDate, params string[] rgsMore)
		{
			site.Get("default.asp?pg=pgEditFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=0&ixFixForEditing=" + ixFixFor);
			object[] rg = { "pre", "preEditFixFor", "sActionToken", site.ActionToken(), "pg", "pgEditFixFor", "ixFixForEditing", ixFixFor,
				"fAlaCarte", "0", "ixProjectEditing", ixProject, "fAnyProject", "0", "fShowDepsAdder", "0", "sFixFor", sFixFor, "dt", sDate,
				"fInactive", "0", "dtStart", "(None)", "sStartNote", "", "setixFixForDependency", "", "DeleteFfDep", "", "fForceShow", "0", "OK", "OK" };
			// Both arrays are copied into one, so Post gets a single flat name, value, name, value
			// list.
			object[] rgAll = new object[rg.Length + rgsMore.Length];
			rg.CopyTo(rgAll, 0);
			rgsMore.CopyTo(rgAll, rg.Length);
			site.Post("default.asp", rgAll);
		}

		[Fact]
		public void MilestonesAreListedMadeEditedAndDependAndTheirRulesAnswer()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgListFixFors");
			Assert.Equal(200, site.nStatus);
			Assert.Contains("Undecided", site.sBody);
			int ixProject = NewProject(site, Unique("Milestones"));
			// A blank name comes back marked with dialog-item-error; only a successful save
			// answers with the 302 checked after the second milestone.
			PostMilestone(site, ixProject, -1, "", "(None)");
			Assert.Contains("dialog-item-error", site.sBody);
			string sFirst = Unique("First"), sSecond = Unique("Second");
			PostMilestone(site, ixProject, -1, sFirst, "3/15/2030");
			PostMilestone(site, ixProject, -1, sSecond, "3/16/2030");
			Assert.Equal(302, site.nStatus);
			site.Get("default.asp?pg=pgListFixFors&ixProject=" + ixProject);
			Assert.Contains("3/15/2030", site.sBody);
			// Each id comes from the edit link whose text is that milestone's name.
			int ixFirst = IdNear(site, "ixFixForEditing", sFirst), ixSecond = IdNear(site, "ixFixForEditing", sSecond);

			// The second milestone is renamed and given the first as its ixFixFor. The listing
			// must then show the new name, its date and the first milestone, in that order.
			PostMilestone(site, ixProject, ixSecond, sSecond + "b", "3/16/2030", "ixFixFor", ixFirst.ToString());
			site.Get("default.asp?pg=pgListFixFors&ixProject=" + ixProject);
			Assert.Matches(Regex.Escape(sSecond + "b") + "(?s).*3/16/2030.*" + Regex.Escape(sFirst), site.sBody);
			// Linking them the other way round as well would close a loop, so that save is refused
			// with the cycle message.
			PostMilestone(site, ixProject, ixFirst, sFirst, "3/15/2030", "ixFixFor", ixSecond.ToString());
			Assert.Contains("Milestone cycle", site.sBody);

			site.Get("default.asp?pg=pgCantDeleteFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=0&ixFixForEditing=" + ixFirst);
			Assert.Matches("Can't delete milestone message: [^<]*" + Regex.Escape(sFirst), site.sBody);
			site.Get("default.asp?pg=pgCantEditFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=0&ixFixForEditing=" + ixFirst);
			Assert.Contains("Can't edit deleted milestone message", site.sBody);
		}

		[Fact]
		public void PrioritiesAreListedAndRenamed()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgListPriorities");
			Assert.Equal(200, site.nStatus);
			// sPriority7 is priority 7's label box on the list page; its current label is kept so
			// the loop's last pass can restore it.
			string sOld = site.Field("sPriority7"), sNew = Unique("Later");
			// Three passes: a blank label, which is refused and leaves the old one; a unique new
			// label; then the old label again, so other tests find it as it was.
			foreach (string s in new[] { "", sNew, sOld })
			{
				// ixPriorityCount 1 says the post carries one priority, given by ixPriority1 and
				// sPriority1. Each response is the list page again, and its sPriority7 field shows
				// the label now in place.
				site.Post("default.asp", "pre", "preChangePriorities", "sActionToken", site.ActionToken(), "pgBack", "pgListPriorities",
					"ixPriorityCount", "1", "ixPriority1", "7", "sPriority1", s, "OK", "OK");
				Assert.Equal(s == "" ? sOld : s, site.Field("sPriority7"));
				if (s == "") Assert.Contains("Priority label must exist", site.sBody);
			}
		}

		/// <summary>
		/// Opens the template editor (ixTemplate -1 for a new template) and sends back its
		/// ixTemplate and nRevisionLatest fields with the given name and HTML. An empty File1
		/// upload goes with them. sOK is the pressed button's value; the tests use Save or Save and
		/// close.
		/// </summary>
		static void PostTemplate(BehindSite site, int ixTemplate, string sTemplate, string sHtml, string sOK)
		{
			site.Get("default.asp?pg=pgEditTemplate&ixTemplate=" + ixTemplate);
			site.Post("default.asp?pre=preSaveTemplate&sActionToken=" + site.ActionToken(), "ixTemplate", site.Field("ixTemplate"),
				"nRevisionLatest", site.Field("nRevisionLatest"), "sTemplate", sTemplate, "sHtml", sHtml, "sCss", "p {}", "sComment", "c",
				"File1", new FileField("", new byte[0]), "OK", sOK);
		}

		[Fact]
		public void TemplatesAreMadeEditedCopiedComparedAndDeleted()
		{
			BehindSite site = BehindSite.Admin();
			string sTemplate = Unique("Template");
			// A blank name is refused with a message; Save and close with a good name redirects to
			// the template list.
			PostTemplate(site, -1, "", "<p>$body$</p>", "Save");
			Assert.Contains("Template empty name", site.sBody);
			PostTemplate(site, -1, sTemplate, "<p>$body$</p>", "Save and close");
			Assert.Contains("pgListTemplates", site.sLocation);
			site.Get("default.asp?pg=pgListTemplates");
			int ixTemplate = IdNear(site, "ixTemplate", sTemplate);
			// Saving a different body redirects with fSaved=1. The diff page then compares
			// revisions 1 and 2 and shows escaped markup: the old p as deleted and the new div as
			// inserted.
			PostTemplate(site, ixTemplate, sTemplate, "<div>$body$</div>", "Save");
			Assert.Contains("fSaved=1", site.sLocation);
			site.Get("default.asp?pg=pgTemplateDiff&ixTemplate=" + ixTemplate + "&nRevision1=1&nRevision2=2");
			Assert.Contains("<del>&lt;p&gt;", site.sBody);
			Assert.Contains("<ins>&lt;div&gt;", site.sBody);

			// The copy page redirects, and its Location carries the copy's id; the copy's editor
			// must show the latest body, HTML-escaped.
			site.Get("default.asp?pg=pgCopyTemplate&ixTemplate=" + ixTemplate);
			int ixCopy = int.Parse(Regex.Match(site.sLocation, "ixTemplate=(\\d+)").Groups[1].Value);
			site.Get("default.asp?pg=pgEditTemplate&ixTemplate=" + ixCopy);
			Assert.Contains("&lt;div&gt;$body$&lt;/div&gt;", site.sBody);
			site.Get("default.asp?pg=pgDeleteTemplate&ixTemplate=" + ixCopy);
			// Only the copy is deleted: the list must still link the original and must no longer
			// link the copy's id.
			site.Post("default.asp", "ixTemplate", ixCopy, "pgBack", "pgListTemplates", "pre", "preDeleteTemplate", "sActionToken", site.ActionToken(), "OK", "Yes");
			Assert.Contains(">" + sTemplate + "</a>", site.sBody);
			Assert.DoesNotContain("ixTemplate=" + ixCopy + "\"", site.sBody);
		}

		[Fact]
		public void SnippetsAreMadeEditedOfferedToTheCaseFormAndDeleted()
		{
			BehindSite site = BehindSite.Admin();
			// The name is ten hex digits of a GUID with no prefix or space; the text gets the
			// usual suffix.
			string sName = Guid.NewGuid().ToString("N").Substring(0, 10), sText = Unique("Regards");
			site.Get("default.asp?pg=pgEditSnippet&pgBack=pgSnippets&ixSnippet=-1&fGlobal=0");
			// Posted twice: first with the blank sName at index 11, which must be refused, then
			// with the name put into that same slot.
			object[] rgForm = { "ixSnippet", "-1", "fGlobal", "0", "ixPerson", site.Field("ixPerson"), "pgBack", "pgSnippets", "pre", "preNewSnippet", "sName", "", "s", sText, "sComment", "", "OK", "OK" };
			site.Post("default.asp", rgForm);
			Assert.Contains("Snippet name blank", site.sBody);
			rgForm[11] = sName;
			site.Post("default.asp", rgForm);
			// The response is the snippet list; N comes from the SnippetTable_N row that shows the
			// name.
			int ixSnippet = RowId(site, "SnippetTable", sName);
			site.Get("default.asp?pg=pgEditSnippet&pgBack=pgSnippets&ixSnippet=" + ixSnippet);
			// The edit appends " [[]]" to the text, and the case form's snippet data must then
			// carry it exactly.
			site.Post("default.asp", "ixSnippet", ixSnippet, "fGlobal", "0", "ixPerson", site.Field("ixPerson"), "pgBack", "pgSnippets", "pre", "preEditSnippet",
				"sName", sName, "s", sText + " [[]]", "sComment", "", "OK", "OK");
			site.Get("default.asp?command=new&pg=pgEditBug");
			// The new case form links a script URL for snippet data. Its &amp; escapes are undone
			// before the fetch, and the script must hold the snippet as an object with its name
			// and edited text.
			site.Get(Regex.Match(site.sBody, "snippetJSData\\.asp\\?[^\"]*").Value.Replace("&amp;", "&"));
			Assert.Contains("sName:\"" + sName + "\",s:\"" + sText + " [[]]\"", site.sBody);

			site.Get("default.asp?pg=pgDeleteSnippet&ixSnippet=" + ixSnippet);
			// Confirmed with the Delete button; the response is the personal snippet list, which
			// must no longer show the name.
			site.Post("default.asp", "ixSnippet", ixSnippet, "ixPerson", site.Field("ixPerson"), "pgBack", "pgSnippets", "pre", "preDeleteSnippet", "OK", "Delete");
			Assert.Contains("Personal snippets", site.sBody);
			Assert.DoesNotContain(sName, site.sBody);
		}

		[Fact]
		public void HolidaysAreMadeEditedAndDeletedFromTheirPane()
		{
			BehindSite site = BehindSite.Admin();
			string sHoliday = Unique("Holiday");
			site.Get("default.asp?pg=pgEditHoliday&pgBack=&ixHoliday=-1&ixPerson=0");
			// Name and value pairs for the holiday pane. The slots changed later are 3 (pre), 9
			// (holiday id), 13 (name), 15 (start date) and 19 (end date). Both dates start out as
			// placeholder text.
			object[] rgPane = { "fAlaCarte", "1", "pre", "preNewHoliday", "pg", "pgEditHoliday", "idEditableRow", "-1", "ixHolidayToEdit", "", "ixPersonToEdit", "0",
				"sHolidayToEdit", sHoliday, "dtHolidayToEdit", "mm/dd/yyyy", "dtTimeToEdit", "hh:mm AM", "dtHolidayEndToEdit", "mm/dd/yyyy", "dtEndTimeToEdit", "hh:mm AM", "fAllDay", "1" };
			site.Post("default.asp", rgPane);
			// With placeholder dates the post is refused, and the response is XML naming
			// dtHolidayToEdit as the field in error.
			Assert.Contains("<sId><![CDATA[dtHolidayToEdit]]></sId>", site.sBody);
			// Both dates are set to the same day, which is enough for the pane to list the new
			// holiday.
			rgPane[15] = rgPane[19] = "07/04/2031";
			site.Post("default.asp", rgPane);
			Assert.Contains(sHoliday, site.sBody);
			int ixHoliday = RowId(site, "HolidayTable", sHoliday);
			// Setting pre to preEditHoliday and filling in the id edits the row just made, giving
			// it a new name and an end one day later. The pane must then show the new name and
			// both dates, written without leading zeros.
			rgPane[3] = "preEditHoliday"; rgPane[9] = ixHoliday.ToString(); rgPane[13] = sHoliday + "b"; rgPane[19] = "07/05/2031";
			site.Post("default.asp", rgPane);
			Assert.Matches(Regex.Escape(sHoliday + "b") + "(?s).*7/4/2031.*7/5/2031", site.sBody);
			// The delete is posted directly with ixToDelete, without loading a page first, and the
			// pane must lose the name.
			site.Post("default.asp", "fAlaCarte", "1", "pre", "preDeleteHoliday", "pg", "pgDeleteHoliday", "ixToDelete", ixHoliday, "ixPerson", "0");
			Assert.DoesNotContain(sHoliday, site.sBody);
		}

		// The fields the form holding the text sForm sends as a browser sends them, with rgsOver
		// (name, value, ...) in place of the page's values; multipart, as that form posts.
		static object[] FormFields(BehindSite site, string sForm, params string[] rgsOver)
		{
			// (?is) ignores case and lets . cross lines. The lookahead rejects any form that
			// closes before sForm appears, so the match is the form containing sForm, through its
			// closing tag. With no such form, mForm.Value is empty and only the overrides and
			// File1 are sent.
			Match mForm = Regex.Match(site.sBody, "(?is)<form\\b(?:(?!</form>).)*?" + Regex.Escape(sForm) + ".*?</form>");
			var rg = new System.Collections.Generic.List<object>();
			var setOver = new System.Collections.Generic.HashSet<string>();
			// Every input tag, plus every textarea and select with its content captured, in page
			// order.
			foreach (Match m in Regex.Matches(mForm.Value, "(?is)<input\\b[^>]*>|<textarea\\b[^>]*>(.*?)</textarea>|<select\\b[^>]*>(.*?)</select>"))
			{
				// An input with no type attribute gets "" and is kept, like a text box.
				string sTag = m.Value, sName = Regex.Match(sTag, "\\bname=\"([^\"]+)\"").Groups[1].Value, sType = Regex.Match(sTag, "\\btype=\"(\\w+)\"").Groups[1].Value;
				string sValue = System.Web.HttpUtility.HtmlDecode(Regex.Match(sTag, "\\bvalue=\"([^\"]*)\"").Groups[1].Value);
				// Left out: tags with no name, submit buttons (the caller adds the pressed one
				// through rgsOver), file inputs (one empty File1 is added at the end), and radio
				// buttons or check boxes that aren't checked. The lookbehind keeps "unchecked" or
				// ".checked" from counting as the attribute.
				if (sName == "" || sType == "submit" || sType == "file" || ((sType == "radio" || sType == "checkbox") && !Regex.IsMatch(sTag, "(?<![.\\w])checked\\b")))
					continue;
				// A textarea's value is its decoded content, without the leading line break that
				// HTML also ignores.
				if (sTag.StartsWith("<textarea", StringComparison.OrdinalIgnoreCase)) sValue = System.Web.HttpUtility.HtmlDecode(m.Groups[1].Value.TrimStart('\r', '\n'));
				if (sTag.StartsWith("<select", StringComparison.OrdinalIgnoreCase))
				{
					// A select sends its selected option, or its first option when none is marked;
					// with no options at all the value is "".
					Match mOption = Regex.Match(m.Groups[2].Value, "<option[^>]*(?<![.\\w])selected\\b[^>]*>");
					if (!mOption.Success) mOption = Regex.Match(m.Groups[2].Value, "<option[^>]*>");
					sValue = System.Web.HttpUtility.HtmlDecode(Regex.Match(mOption.Value, "value=\"([^\"]*)\"").Groups[1].Value);
				}
				// An override applies only where the name sits at an even index of rgsOver, which
				// is a name slot. The name's first field in the form takes the override value, and
				// any later field with that name is dropped, so the name is sent once.
				int i = Array.IndexOf(rgsOver, sName);
				if (i >= 0 && i % 2 == 0) { if (!setOver.Add(sName)) continue; sValue = rgsOver[i + 1]; }
				rg.Add(sName); rg.Add(sValue);
			}
			// Overrides the form didn't show are appended in the order given. For example,
			// Configure(site, "fRememberMeAllowed", "0", "OK", "OK") sends the whole settings form
			// with that select set to 0, then OK=OK for the skipped submit button.
			for (int i = 0; i < rgsOver.Length; i += 2)
				if (!setOver.Contains(rgsOver[i])) { rg.Add(rgsOver[i]); rg.Add(rgsOver[i + 1]); }
			rg.Add("File1"); rg.Add(new FileField("", new byte[0]));
			return rg.ToArray();
		}

		/// <summary>
		/// The settings page is reloaded on each call, so the posted form reflects the stored
		/// settings, changed only by rgsOver.
		/// </summary>
		static void Configure(BehindSite site, params string[] rgsOver)
		{
			site.Get("default.asp?pg=pgSiteConfigure");
			site.Post("default.asp", FormFields(site, "formWithSettings", rgsOver));
		}

		[Fact]
		public void ASiteSettingIsKeptAndUsedAndABadReturnAddressIsRefused()
		{
			BehindSite site = BehindSite.Admin();
			try
			{
				// Turning remember-me off redirects. A separate BehindSite then gets a logon page
				// without the remember-password field, and the settings page shows 0 selected.
				Configure(site, "fRememberMeAllowed", "0", "OK", "OK");
				Assert.Equal(302, site.nStatus);
				Assert.DoesNotContain("fRememberPassword", new BehindSite().Get("default.asp?pg=pgLogon"));
				site.Get("default.asp?pg=pgSiteConfigure");
				Assert.Matches("(?s)name=\"fRememberMeAllowed\"(?:(?!</select>).)*<option selected value=\"0\"", site.sBody);
			}
			finally
			{
				// Runs even when an assertion above fails, turning the setting back on; the check
				// after the block confirms it.
				Configure(site, "fRememberMeAllowed", "1", "OK", "OK");
			}
			Assert.Contains("fRememberPassword", new BehindSite().Get("default.asp?pg=pgLogon"));

			// A refused form keeps the mail server the site had (other tests set one: set none first).
			Configure(site, "sSMTPServer", "NONE", "OK", "OK");
			// sSMTPServer "" with a custom server and a bad reply address: the whole form is
			// refused with a message, and the stored choice stays the NONE radio.
			Configure(site, "sSMTPServer", "", "sSMTPServerCustom", "smtp.example.org", "sReplyEmail", "not an address", "OK", "OK");
			Assert.Contains("Need valid return email", site.sBody);
			site.Get("default.asp?pg=pgSiteConfigure");
			Assert.Matches("id=\"sSMTPServer_NONE\"[^>]*checked", site.sBody);
		}

		[Fact]
		public void TheAdministratorsPagesAnswer()
		{
			BehindSite site = BehindSite.Admin();
			// Each page must answer 200 and still offer the log-off link.
			foreach (string sPg in new[] { "pgAdmin", "pgAdminDashboard", "pgAbout", "pgHelp", "pgExtras", "pgSettings" })
			{
				site.Get("default.asp?pg=" + sPg);
				Assert.Equal(200, site.nStatus);
				Assert.Contains("pre=preLogOff", site.sBody);
			}
			site.Get("default.asp?pg=pgForceDatabaseCheck");
			Assert.Contains("Database check complete", site.sBody);
			// The update check (other tests report a newer version to it) last found none.
			site.Get("updateVersion.asp?sLatestVersion=&sSupportContractExpires=");
			// After an empty latest version is reported, the updates page must say the site is
			// current and the availability check must answer "0".
			site.Get("default.asp?pg=pgUpdates&yes=1");
			Assert.Contains("You have latest version", site.sBody);
			Assert.Equal("0", site.Get("default.asp?pg=pgIsNewVersionAvailable"));
			// Each confirmation form is found by its pre value: "pgResetSearch".Substring(2) is
			// "ResetSearch", so the text sought is value="preResetSearch". Confirming with OK=Yes
			// must land on the settings page.
			foreach (string sPg in new[] { "pgResetSearch", "pgForceUnlockSearch" })
			{
				site.Get("default.asp?pg=" + sPg);
				site.Post("default.asp", FormFields(site, "value=\"pre" + sPg.Substring(2) + "\"", "OK", "Yes"));
				Assert.Contains("formWithSettings", site.sBody);
			}
			// Diagnostics step -1 must report the file it could not open.
			site.Get("diagnostics.asp?ixStep=-1");
			Assert.Contains("Could not open the file Accessories/crc.txt", site.sBody);
		}

		[Fact]
		public void TheSqlPageShowsASelectsRowsInDebugModeOnly()
		{
			BehindSite site = BehindSite.Admin();
			// Diagnostics step 15 shows the debug state and a link that toggles it; the link is
			// taken from the page, with &amp; turned back into &.
			string sSwap = Regex.Match(site.Get("diagnostics.asp?ixStep=15"), "diagnostics\\.asp\\?ixStep=15&amp;fSwapDebug=1[^\"]*").Value.Replace("&amp;", "&");
			bool fWasOn = site.sBody.Contains("Currently debugging is : ON");
			// If debugging was on, it is toggled off first, and the toggle link is read again from
			// the page that answers.
			if (fWasOn)
			{
				site.Get(sSwap);
				sSwap = Regex.Match(site.sBody, "diagnostics\\.asp\\?ixStep=15&amp;fSwapDebug=1[^\"]*").Value.Replace("&amp;", "&");
			}
			// With debugging off, the SQL page has no text area form.
			Assert.DoesNotContain("formWithTextArea", site.Get("default.asp?pg=pgSQL"));
			site.Get(sSwap);
			Assert.Contains("Currently debugging is : ON", site.sBody);
			// Debugging is on here either way. The finally block switches it off only if it
			// started off, so the site ends as it began.
			try
			{
				// A select, an update that changes nothing, and a select from a missing table.
				// Only the page from "Results:" on is checked: a header and a cell for the first,
				// no cells for the second, the server's error text for the third.
				string[] rgs = { "SELECT sPriority FROM Priority WHERE ixPriority = 7", "UPDATE Priority SET fDefault = fDefault WHERE ixPriority = 7", "SELECT x FROM NoSuchTable" };
				foreach (string sSql in rgs)
				{
					site.Get("default.asp?pg=pgSQL");
					site.Post("default.asp?pg=pgSQL", "pre", "preSQL", "sActionToken", site.ActionToken(), "sSQL", sSql);
					string sResults = site.sBody.Substring(site.sBody.IndexOf("Results:"));
					if (sSql == rgs[0]) Assert.Matches("<th>sPriority</th>(?s).*<td>", sResults);
					if (sSql == rgs[1]) Assert.DoesNotContain("<td>", sResults);
					if (sSql == rgs[2]) Assert.Contains("NoSuchTable' doesn't exist", sResults);
				}
			}
			finally
			{
				if (!fWasOn) site.Get(Regex.Match(site.Get("diagnostics.asp?ixStep=15"), "diagnostics\\.asp\\?ixStep=15&amp;fSwapDebug=1[^\"]*").Value.Replace("&amp;", "&"));
			}
		}

		[Fact]
		public void TheLicencePagesListNoneAndALicenceThatDoesNotVerifyCountsForNothing()
		{
			BehindSite site = BehindSite.Admin();
			// With no licences installed, the licence page links to the offline form and lists no
			// current licences.
			site.Get("default.asp?pg=pgEditLicense");
			Assert.Contains("pg=pgOfflineLicense", site.sBody);
			Assert.DoesNotContain("Current licenses", site.sBody);
			site.Get("default.asp?pg=pgOfflineLicense");
			// The offline form's sSID and sComputer values go back unchanged, with a made-up
			// licence and a signature that doesn't verify. The licence form comes back and still
			// lists no current licences.
			site.Post("default.asp", "pgBack", "pgEditLicense", "pg", "pgEditLicense", "pre", "preInstallLicense", "sSID", site.Field("sSID"),
				"sComputer", site.Field("sComputer"), "sLicense[]", Unique("NOT-A-LICENCE"), "sSignature[]", "0x1234ABCD", "OK", "OK");
			Assert.Contains("formWithLicense", site.sBody);
			Assert.DoesNotContain("Current licenses", site.sBody);
		}
	}
}
