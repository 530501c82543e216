using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// The columns of the grid, through the pages of the copy of the site behind the licence check.
	public class GridTests
	{
		// Protection of actions on or off, through the site settings form: no page gives the token
		// of preAddColumn or preDocListAdd (the grid's and the star's scripts post them).
		static void ProtectActions(BehindSite site, bool fProtect)
		{
			site.Get("default.asp?pg=pgSiteConfigure");
			CaseTests.PostForm(site, "formWithSettings", "fProtectActions", fProtect ? "1" : "0");
		}

		[Fact]
		public void EachColumnOfThePopupShowsTheValueOfTheCase()
		{
			BehindSite site = BehindSite.Admin();
			string sTag = "gt" + Guid.NewGuid().ToString("N").Substring(0, 8);
			int ixBug = CaseTests.NewCase(site, "Grid values " + sTag, "sTags", sTag + ",second");
			CaseTests.Act(site, ixBug, "edit", "sEvent", "edited");
			CaseTests.Act(site, ixBug, "resolve", "ixStatus", "2");
			CaseTests.Act(site, ixBug, "close");
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&fOpenBugs=1&fClosedBugs=1&sView=grid-flat&sTags=" + sTag);
			ProtectActions(site, false);
			try
			{
				site.Post("default.asp", "pre", "preDocListAdd", "sType", "Bug", "ixItem", ixBug);
				// Case, then opened by, community opened by (none: staff opened the case), resolved by,
				// closed by, last edited by, tags, starred, last seen by me.
				site.Post("default.asp", "pre", "preAddColumn", "sGridColumns", "2,22,33,25,30,31,32,29,27", "sGridColumnWidths", "");
			}
			finally
			{
				ProtectActions(site, true);
			}
			site.Get("default.asp?pg=pgList");
			string sAda = "<td><a href=\"default.asp\\?pg=pgPersonInfo&amp;ixPerson=[0-9]+\"[^>]*><fb:x>Ada Admin</fb:x></a></td>";
			Assert.Matches(">" + ixBug + "</a></td>" + sAda + "<td>&nbsp;</td>" + sAda + sAda + sAda + "<td>" + sTag
				+ ", second</td><td><img [^>]*star-on.gif[^>]*></td><td>[0-9]+/[0-9]+/[0-9]{4}[^<]*</td></tr>", site.sBody);
			// Back to the open cases in the list, as the site starts.
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&sView=list");
		}

		// A closed case shows as closed: in the list as the list draws a case, in the grid (flat
		// and outline) with its closed status and CLOSED for its owner.
		[Fact]
		public void AClosedCaseShowsAsClosedInTheListAndTheGrid()
		{
			BehindSite site = BehindSite.Admin();
			string sTag = "gc" + Guid.NewGuid().ToString("N").Substring(0, 8);
			int ixBug = CaseTests.NewCase(site, "Closed " + sTag, "sTags", sTag);
			CaseTests.Act(site, ixBug, "resolve", "ixStatus", "2");
			CaseTests.Act(site, ixBug, "close");
			site.Get("default.asp?pg=pgFilter");
			CaseTests.PostForm(site, "sGridColumns", "sGridColumns", "2,4,5", "sGridColumnWidths", "", "OK", "OK");
			foreach (string sView in new[] { "list", "grid-flat", "grid-outline" })
			{
				site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&fOpenBugs=1&fClosedBugs=1&sView=" + sView + "&sTags=" + sTag);
				Assert.Matches(sView == "list" ? ixBug + ". Closed " + sTag + "</a>(.|\\n)*CLOSED \\(" : ">" + ixBug + "</a></td><td>Closed \\(Fixed\\)</td><td>CLOSED</td></tr>", site.sBody);
			}
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&fClosedBugs=0&sView=list");
		}

		// Sorted by status (its order is a subquery on Status), the grid shows the cases in the
		// order of their statuses, each under its status heading.
		[Fact]
		public void AGridSortedByStatusShowsTheCasesInTheOrderOfTheirStatuses()
		{
			BehindSite site = BehindSite.Admin();
			string sTag = "gs" + Guid.NewGuid().ToString("N").Substring(0, 8);
			int ixFixed = CaseTests.NewCase(site, "Fixed " + sTag, "sTags", sTag);
			int ixActive = CaseTests.NewCase(site, "Active " + sTag, "sTags", sTag);
			int ixNotReproducible = CaseTests.NewCase(site, "Not reproducible " + sTag, "sTags", sTag);
			CaseTests.Act(site, ixFixed, "resolve", "ixStatus", "2");
			CaseTests.Act(site, ixNotReproducible, "resolve", "ixStatus", "3");
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&fOpenBugs=1&sView=grid-flat&sort1=7&sTags=" + sTag);
			Assert.Matches("<th colspan=\"999\">[^<]+</th></tr><tr class=\"g-r\" id=\"bugRow" + ixActive + "\"(.|\\n)*<th colspan=\"999\">Resolved \\(Fixed\\)</th></tr><tr class=\"g-r\" id=\"bugRow"
				+ ixFixed + "\"(.|\\n)*<th colspan=\"999\">Resolved \\(Not Reproducible\\)</th></tr><tr class=\"g-r\" id=\"bugRow" + ixNotReproducible + "\"", site.sBody);
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&sView=list");
		}
	}
}
