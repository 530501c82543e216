/*
 * Runs the side-bar and bulk-edit checks on pages from BehindSite, driving forms through the
 * CaseTests helpers. The first test makes both extra fields visible, links a subcase to its
 * parent, resolves and closes it, then checks both view pages. The second opens one edit form for
 * two cases and changes only their priority.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// The fields of the case page's side bar behind the licence check: the parent, the subcases and
	// the site's two extra fields; a bulk edit of several cases.
	public class CaseFieldTests
	{
		[Fact]
		public void TheSideBarSetsParentAndExtraFieldsThatResolvingAndClosingKeep()
		{
			BehindSite site = BehindSite.Admin();
			// Both extra fields need to be visible and labelled; the later match looks for these
			// labels on the view page.
			PeopleTests.Configure(site, "fCustom1Visible", "1", "sCustom1", "Version", "fCustom2Visible", "1", "sCustom2", "Computer");
			int ixA = CaseTests.NewCase(site, CaseTests.Unique("Parent"));
			int ixB = CaseTests.NewCase(site, CaseTests.Unique("Subcase"), "sVersion", "v1.2", "sComputer", "box-7");
			CaseTests.Act(site, ixB, "edit", "ixBugParent", Convert.ToString(ixA));
			CaseTests.Act(site, ixB, "resolve", "ixStatus", "2");
			CaseTests.Act(site, ixB, "close");
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixB);
			Assert.Contains("Closed (Fixed)", site.sBody);
			Assert.Matches("<label for=\"ixBugParent\"[^>]*>[^<]*</label><div[^>]*><a href=\"default.asp\\?" + ixA + "\">", site.sBody);
			Assert.Matches(">Version</label><div[^>]*>v1.2</div>(.|\\n)*>Computer</label><div[^>]*>box-7</div>", site.sBody);
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixA);
			// The parent's page must show the link back to the subcase.
			Assert.Matches("<label for=\"ixBugChildren\"[^>]*>[^<]*</label><div[^>]*><a href=\"default.asp\\?" + ixB + "\">", site.sBody);
		}

		[Fact]
		public void ABulkEditKeepsEachCasesTitle()
		{
			BehindSite site = BehindSite.Admin();
			string sA = CaseTests.Unique("Bulk"), sB = CaseTests.Unique("Bulk");
			int ixA = CaseTests.NewCase(site, sA), ixB = CaseTests.NewCase(site, sB);
			// Two case numbers separated by a comma open one edit form for both cases.
			site.Get("default.asp?pg=pgEditBug&command=edit&ixBug=" + ixA + "," + ixB);
			CaseTests.PostForm(site, "formWithProject", "OK", "OK", "ixPriority", "2");
			Assert.Contains(ixA + "</a>: " + sA, site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixA));
			Assert.Contains(ixB + "</a>: " + sB, site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixB));
			// sBody here is case B's page from the last Get.
			Assert.Contains("2 – Must Fix", site.sBody);
		}
	}
}
