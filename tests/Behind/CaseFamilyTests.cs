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
	}
}
