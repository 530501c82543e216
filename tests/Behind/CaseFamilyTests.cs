using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// A case's family through the pages behind the licence check: closing a case stops the work on
	// it, and a parent set on a case brings the family into the outline.
	public class CaseFamilyTests
	{
		[Fact]
		public void ClosingACaseStopsTheWorkOnItAndEndsItsInterval()
		{
			BehindSite site = BehindSite.Admin();
			int ixBug = CaseTests.NewCase(site, CaseTests.Unique("Close work"));
			site.Get("default.asp?pre=preWorkOn&pg=pgWorkingOnMenu&ixBug=" + ixBug);
			Assert.Contains("Working on: " + ixBug, Regex.Replace(site.sBody, "<[^>]+>", ""));
			CaseTests.Act(site, ixBug, "resolve", "ixStatus", "2");
			CaseTests.Act(site, ixBug, "close");
			site.Get("default.asp?pg=pgWorkingOnMenu");
			Assert.DoesNotContain("Working on: " + ixBug, Regex.Replace(site.sBody, "<[^>]+>", ""));
			site.Get("default.asp?pg=pgBugTimesheet&ixBug=" + ixBug);
			Assert.Matches("<td>Ada Admin</td><td>[^<]+</td><td>[^<]+</td>", site.sBody);
			Assert.DoesNotMatch("<td>Ada Admin</td><td>[^<]+</td><td></td>", site.sBody);
		}

		[Fact]
		public void AParentSetOnACaseBringsItsFamilyIntoTheOutlineUntilItIsCleared()
		{
			BehindSite site = BehindSite.Admin();
			string ixArea, ixProject = Convert.ToString(CaseTests.NewProject(site, CaseTests.Unique("Family"), out ixArea));
			int ixParent = CaseTests.NewCase(site, CaseTests.Unique("Parent"), "ixProject", ixProject, "ixArea", ixArea, "ixCategory", "1");
			int ixChild = CaseTests.NewCase(site, CaseTests.Unique("Child"), "ixProject", ixProject, "ixArea", ixArea, "ixCategory", "3");
			CaseTests.Act(site, ixChild, "edit", "ixBugParent", Convert.ToString(ixParent));
			CaseTests.OpenCasesFilter(site, "ixProject", ixProject, "ixCategory", "3");
			site.Get("default.asp?pgx=FS&sView=grid-outline");
			string sList = CaseTests.ListOf(site, "");
			Match mParent = Link(sList, ixParent);
			Assert.True(mParent.Success && mParent.Index < Link(sList, ixChild).Index, "the Inquiry outline shows the parent with its subcase under it");
			CaseTests.Act(site, ixChild, "edit", "ixBugParent", "");
			sList = CaseTests.ListOf(site, "");
			Assert.True(!Link(sList, ixParent).Success && Link(sList, ixChild).Success, "the cleared parent is gone");
			site.Get("default.asp?pgx=FS&sView=list");
		}

		// The link of a case in a list (to the case, or to its latest event).
		static Match Link(string sList, int ixBug)
		{
			return Regex.Match(sList, "href=\"default.asp\\?" + ixBug + "[\"#]");
		}
	}
}
