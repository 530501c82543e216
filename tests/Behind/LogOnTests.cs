/*
 * Checks log-on with separate clients, each keeping its own cookies. A session lasts until
 * log-off, the automatic log-on cookie alone lets a new client in, and wrong credentials are
 * refused. On the site given by DRATARA_TEST_URL, or the local default, log-on is refused as not
 * licensed.
 */
using System;
using System.Net;
using Xunit;

namespace Tests.Behind
{
	// Log-on through the pgLogon form on the copy of the site behind the licence check; and on the
	// site ./start.sh starts, where the licence check refuses every log-on.
	public class LogOnTests
	{
		[Fact]
		public void ALogOnLastsUntilLogOff()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp");
			Assert.Contains("Ada Admin", site.sBody);
			Assert.DoesNotContain("name=\"sPassword\"", site.sBody);
			site.Get("default.asp?pre=preLogOff");
			site.Get("default.asp?pg=pgList");
			Assert.DoesNotContain("pre=preLogOff", site.sBody);
		}

		[Fact]
		public void LogOnAutomaticallyOutlivesTheSession()
		{
			BehindSite.Admin();
			BehindSite site = new BehindSite();
			// The true argument is what this test depends on; without it, the copied cookies are
			// expected not to log the new client on.
			Assert.True(site.LogOn(BehindSite.sAdminEmail, BehindSite.sAdminPassword, true));
			BehindSite later = new BehindSite();
			// Every cookie except sDbSessionId is copied, under path "/", so only the remaining
			// cookies can carry the log-on into the fresh client.
			foreach (Cookie c in site.cookies.GetCookies(new Uri(BehindSite.sBase)))
				if (c.Name != "sDbSessionId") later.cookies.Add(new Cookie(c.Name, c.Value, "/", c.Domain));
			later.Get("default.asp?pg=pgList");
			Assert.Contains("pre=preLogOff", later.sBody);
		}

		[Fact]
		public void AWrongPasswordOrAnUnknownEmailIsRefused()
		{
			BehindSite.Admin();
			BehindSite site = new BehindSite();
			Assert.False(site.LogOn(BehindSite.sAdminEmail, "wrong"));
			Assert.False(site.LogOn("nobody@example.org", BehindSite.sAdminPassword));
			site.Get("default.asp?pg=pgLogon");
			site.Post("default.asp", "pre", "preLogon", "sActionToken", site.ActionToken(), "sPerson", "nobody@example.org", "sPassword", "x");
			Assert.Contains("The name or password you entered is not correct.", site.sBody);
		}

		[Fact]
		public void WithoutALicenceNobodyLogsOn()
		{
			// The environment variable overrides the local address on port 8080.
			BehindSite site = new BehindSite(Environment.GetEnvironmentVariable("DRATARA_TEST_URL") ?? "http://127.0.0.1:8080/");
			site.Get("default.asp?pg=pgLogon");
			site.Post("default.asp", "pre", "preLogon", "sActionToken", site.ActionToken(), "sPerson", "admin@example.com", "sPassword", "");
			Assert.Contains("not licensed", site.sBody);
		}
	}
}
