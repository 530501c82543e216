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
			Assert.Matches(">" + ixBug + "</a></td><td>Ada Admin</td><td></td><td>Ada Admin</td><td>Ada Admin</td><td>Ada Admin</td><td>" + sTag
				+ ", second</td><td><img [^>]*star-on.gif[^>]*></td><td>[0-9]+/[0-9]+/[0-9]{4}[^<]*</td></tr>", site.sBody);
			// Back to the open cases in the list, as the site starts.
			site.Get("default.asp?pg=pgList&pre=preSaveFilterEZ&sView=list");
		}
	}
}
