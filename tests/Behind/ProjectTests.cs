/*
 * Creates projects, holidays and repositories through their admin forms, then checks what follows:
 * which users may see a new project's cases, the per-field errors for unreadable holiday dates,
 * and the diff link built for a new Subversion repository. Random eight-character suffixes keep
 * every name apart across runs. NewProjectWithCase makes the project, then finds its number and
 * first area on the new-case form to open a case in it.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// Projects, holidays and repositories as their forms make them, on the copy of the site behind
	// the licence check: who may work in a new project, a holiday's dates, a new repository's links.
	public class ProjectTests
	{
		/// <summary>
		/// Eight hex characters of a GUID are used, enough to keep names from colliding between
		/// runs.
		/// </summary>
		static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

		// A project through the new project form (its initial permissions as the form offers them,
		// with rgsChoice put in) and a case in it; the case's number.
		static int NewProjectWithCase(BehindSite admin, string sProject, params string[] rgsChoice)
		{
			admin.Get("default.asp?pg=pgEditProject&ixProject=-1");
			// Only the first pair of rgsChoice is added to the form; with none, only the project
			// name is posted.
			PeopleTests.PostForm(admin, "preNewProject", rgsChoice.Length == 0 ? new[] { "sProject", sProject } : new[] { "sProject", sProject, rgsChoice[0], rgsChoice[1] });
			admin.Get("default.asp?pg=pgEditBug&command=new");
			string ixProject = CaseTests.Option(admin, "ixProject", sProject);
			// Area options carry an ixProject attribute, so this takes the first area belonging to
			// the new project.
			string ixArea = Regex.Match(admin.sBody, "value=\"([0-9]+)\" ixProject=\"" + ixProject + "\"").Groups[1].Value;
			return CaseTests.NewCase(admin, sProject + " case", "ixProject", ixProject, "ixArea", ixArea);
		}

		[Fact]
		public void ANewProjectLetsNormalUsersInByDefaultAndNotWhenOnlySiteAdminsAreChosen()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixBugOpen = NewProjectWithCase(admin, "Appliances " + s);
			// The test expects nCloneOption=0 to leave normal users out of this project.
			int ixBugAdmins = NewProjectWithCase(admin, "Vault " + s, "nCloneOption", "0");
			PeopleTests.NewPerson(admin, "Nina " + s, "n" + s + "@example.org", 0, "Pw" + s);

			BehindSite nina = new BehindSite();
			Assert.True(nina.LogOn("n" + s + "@example.org", "Pw" + s));
			Assert.Contains("Appliances " + s + " case", nina.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBugOpen));
			// The case must be refused, and its title must not leak into the page.
			Assert.Contains("No permission", nina.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBugAdmins));
			Assert.DoesNotContain("Vault " + s + " case", nina.sBody);
		}

		[Fact]
		public void AHolidayWithDatesThatCannotBeReadAnswersTheParseMessage()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgEditHoliday&pgBack=&ixHoliday=-1&ixPerson=0");
			site.Post("default.asp", "fAlaCarte", "1", "pre", "preNewHoliday", "pg", "pgEditHoliday", "idEditableRow", "-1", "ixHolidayToEdit", "", "ixPersonToEdit", "0",
				"sHolidayToEdit", "Feast " + Unique(), "dtHolidayToEdit", "13/45/2031", "dtTimeToEdit", "", "dtHolidayEndToEdit", "mm/dd/yyyy", "dtEndTimeToEdit", "", "fAllDay", "1");
			Assert.Contains("<sId><![CDATA[dtHolidayToEdit]]></sId><sError><![CDATA[Unable to parse date]]>", site.sBody);
			Assert.Contains("<sId><![CDATA[dtHolidayEndToEdit]]></sId><sError><![CDATA[Unable to parse date]]>", site.sBody);
		}

		[Fact]
		public void ANewSubversionRepositoryOffersItsLinkRowsAndKeepsTheLinksChosen()
		{
			BehindSite site = BehindSite.Admin();
			string s = Unique(), sName = "Svn " + s;
			site.Get("default.asp?pg=pgRepositories");
			PeopleTests.PostForm(site, "preNewRepository", "sName", sName, "nType", "2");
			Match m = Regex.Match(site.sBody, "ixRepository=(\\d+)(?:(?!ixRepository=).)*?" + sName, RegexOptions.Singleline);
			Assert.True(m.Success, "the list shows the new repository");
			site.Get("default.asp?pg=pgRepositoryFirstEdit&ixRepository=" + m.Groups[1].Value);
			Assert.Contains("name=\"sBasePath_1\"", site.sBody);
			PeopleTests.PostForm(site, "preFirstEditRepository", "sBasePath_1", "http://svn" + s + ".test/websvn", "sWebSVNRepoName", "trunk");
			Assert.Contains("'http://svn" + s + ".test/websvn/diff.php?path=%2F^FILE&amp;rev=^R2&amp;sc=1&amp;repname=trunk'", site.Get("default.asp?pg=pgRepositories"));
		}
	}
}
