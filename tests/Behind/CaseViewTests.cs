/*
 * Drives the site over HTTP with separate clients. In the first test an administrator makes a case
 * by mail and adds a note, then a client with no log-on opens the public view by the ticket taken
 * from the reply mail. In the second, one case is marked a duplicate of another and the original's
 * page is read. Random ids in titles keep matches from hitting cases left by earlier runs.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// What a case's page shows, behind the licence check: to a ticket holder only the events he may
	// read, a mail event with its headers, an original case with its duplicates.
	public class CaseViewTests
	{
		[Fact]
		public void ATicketShowsTheMailWithItsHeadersAndNotTheStaffNote()
		{
			BehindSite site = MailTests.AdminWithMail();
			string sId = Guid.NewGuid().ToString("N").Substring(0, 10), sCustomer = "otto-" + sId + "@example.com";
			string ixBug = MailTests.NewCaseByMail(site, sCustomer, "Refund " + sId, "sReplyMessage", "Follow it at {url}");
			// The ticket is cut from the link in the reply mail. If no mail is found, the ?? turns
			// null into an empty string, so the assertions below fail rather than throw.
			string sTicket = Regex.Match(MailTests.SentMail(sCustomer, "Follow it at") ?? "", "default.asp\\?([0-9]+_[0-9a-z]+)").Groups[1].Value;
			CaseTests.Act(site, int.Parse(ixBug), "edit", "sEvent", "INTERNAL: do not refund " + sId);
			BehindSite otto = new BehindSite();
			otto.Get("default.asp?pg=pgPublicView&sTicket=" + sTicket);
			Assert.Contains("Help with Refund " + sId, otto.sBody);
			Assert.Contains("<div class=\"emailHeaderName\">From:</div><div class=\"emailHeaderValue\">" + sCustomer + "</div>", otto.sBody);
			Assert.DoesNotContain("INTERNAL: do not refund", otto.sBody);
		}

		[Fact]
		public void AnOriginalCaseListsItsDuplicates()
		{
			BehindSite site = BehindSite.Admin();
			int ixA = CaseTests.NewCase(site, "Original " + Guid.NewGuid().ToString("N"));
			int ixC = CaseTests.NewCase(site, "Duplicate " + Guid.NewGuid().ToString("N"));
			CaseTests.Act(site, ixC, "resolve", "ixStatus", "4", "sDuplicates", Convert.ToString(ixA));
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixA);
			Assert.Contains(">Duplicates</label><div  class=\"content \"><a href=\"default.asp?" + ixC + "\"", site.sBody);
		}
	}
}
