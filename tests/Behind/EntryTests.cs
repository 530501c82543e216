using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// Source control, plugins, public pages, imports and the other entry pages, on the copy of the
	// site behind the licence check.
	public class EntryTests
	{
		// The token a page's form gives pre action sPre.
		static string Token(BehindSite site, string sPre)
		{
			Match m = Regex.Match(site.sBody, "value=\"" + sPre + "\" /><input type=\"hidden\" name=\"sActionToken\" value=\"([0-9a-f]+)\"");
			Assert.True(m.Success, "the page has a form for " + sPre);
			return m.Groups[1].Value;
		}

		// The answer to a body posted as it is (as TFS posts its SOAP notice).
		static string PostRaw(string sPath, string sBody)
		{
			using (WebClient wc = new WebClient())
			{
				wc.Headers[HttpRequestHeader.ContentType] = "application/soap+xml";
				return wc.UploadString(BehindSite.sBase + sPath, sBody);
			}
		}

		// A case made as a crash-report client makes it; its number, from the case list.
		static int ScoutCase(BehindSite site, string sDescription, string sExtra = "")
		{
			site.Post("scoutSubmit.asp", "ScoutUserName", "Ada Admin", "ScoutProject", "Sample Project", "ScoutArea", "Misc",
				"Description", sDescription, "Extra", sExtra, "Email", "reporter@example.org", "ScoutDefaultMessage", "Thanks");
			Assert.Equal("<?xml version=\"1.0\" ?><Success>Thanks</Success>", site.sBody);
			site.Get("default.asp?pre=preMultiSearch&pg=pgList&search=2&searchFor=");
			site.Get("default.asp?pg=pgList");
			Match m = Regex.Match(site.sBody, "href=\"default.asp\\?(\\d+)\">" + Regex.Escape(sDescription) + "</a>");
			Assert.True(m.Success, "the case list shows the new case");
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void ARepositoryLinksTheCheckInsOfACase()
		{
			BehindSite site = BehindSite.Admin();
			ScoutCase(site, "Check-in case " + Guid.NewGuid());
			string sId = Guid.NewGuid().ToString("N"), sName = "Repo " + sId;
			site.Get("default.asp?pg=pgRepositories");
			string sNewToken = Token(site, "preNewRepository"), sDeleteToken = Token(site, "preDeleteRepository");
			site.Post("default.asp", "pg", "pgNewRepository", "pre", "preNewRepository", "sActionToken", sNewToken, "sName", "", "nType", "0", "OK", "OK");
			Assert.Contains("Enter name", site.sBody);
			site.Post("default.asp", "pg", "pgNewRepository", "pre", "preNewRepository", "sActionToken", sNewToken, "sName", sName, "nType", "0", "OK", "OK");
			Match m = Regex.Match(site.sBody, "ixRepository=(\\d+)(?:(?!ixRepository=).)*?" + sName, RegexOptions.Singleline);
			Assert.True(m.Success, "the list shows the new repository");
			string ixRepository = m.Groups[1].Value;

			site.Get("default.asp?pg=pgRepositoryFirstEdit&ixRepository=" + ixRepository);
			Assert.Contains("cvsSubmit.asp?ixBug=<b>bugID</b>", site.sBody);
			site.Post("default.asp", "pg", "pgRepositories", "pre", "preFirstEditRepository", "sActionToken", Token(site, "preFirstEditRepository"), "ixRepository", ixRepository,
				"sDiffURL", "http://scm.example/" + sId + "/diff/^FILE/^R1/^R2", "sLogURL", "http://scm.example/" + sId + "/log/^FILE");
			Assert.Contains("http://scm.example/" + sId + "/diff/^FILE", site.sBody);
			site.Get("default.asp?pg=pgDownloadScript&ixRepository=" + ixRepository);
			Assert.Contains("ixRepository=" + ixRepository, site.sBody);

			BehindSite hook = new BehindSite();
			foreach (string sRevs in new[] { "sPrev=1.1&sNew=1.2", "sPrev=1.2&sNew=1.3" })
				Assert.Equal("OK", hook.Get("cvsSubmit.asp?ixBug=1&sFile=main.c&" + sRevs + "&ixRepository=" + ixRepository));
			Assert.Equal("Commit Failed", hook.Get("cvsSubmit.asp?ixBug=987654321&sFile=main.c&sPrev=1&sNew=2&ixRepository=" + ixRepository));
			Assert.Equal("Invalid parameter", hook.Get("cvsSubmit.asp?ixBug=1&sFile=&sPrev=1&sNew=2&ixRepository=" + ixRepository));
			string sEvent = "&lt;CheckinEvent&gt;&lt;Artifacts&gt;&lt;Artifact ArtifactType=\"VersionedItem\" ServerItem=\"$/tfs.cs\" /&gt;&lt;/Artifacts&gt;&lt;Number&gt;12&lt;/Number&gt;&lt;Comment&gt;BugzID: 1&lt;/Comment&gt;&lt;/CheckinEvent&gt;";
			string sSoap = PostRaw("tfsSubmit.asp?ixRepository=" + ixRepository, "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body><Notify xmlns=\"http://schemas.microsoft.com/TeamFoundation/2005/06/Services/Notification/03\"><eventXml>"
				+ sEvent + "</eventXml></Notify></soap:Body></soap:Envelope>");
			Assert.Contains("soap-envelope", sSoap);

			site.Get("default.asp?pg=pgShowCVS&ixBug=1");
			Assert.Contains(sName, site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/log/main.c\"", site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/diff/main.c/1.1/1.2\"", site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/diff/main.c/1.2/1.3\"", site.sBody);
			Assert.Matches("href=\"http://scm.example/" + sId + "/diff/[^\"]*tfs.cs/11/12\"", site.sBody);

			site.Post("default.asp", "pg", "pgDeleteRepository", "pre", "preDeleteRepository", "sActionToken", sDeleteToken, "ixRepository", ixRepository, "OK", "Yes");
			Assert.DoesNotContain(sName, site.sBody);
		}
	}
}
