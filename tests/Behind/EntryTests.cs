/*
 * Exercises the entry points of the site as HTTP clients: the source-control hooks and repository
 * pages, plugin upload and the pages a plugin adds, crash-report submission, the public case form
 * and several utility pages. Helpers read action tokens out of a page's markup, post raw SOAP
 * bodies, and submit crash reports, returning the case number from the list. Every name carries a
 * GUID so repeated runs against one site do not collide. Tests that change site state undo it at
 * the end, such as deleting the repository or disabling the plugin.
 */
using System;
using System.IO;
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
			// The hidden pre field must be followed directly by the sActionToken input for this to
			// match. If the markup changes, the assertion fails and names the action.
			Match m = Regex.Match(site.sBody, "value=\"" + sPre + "\" /><input type=\"hidden\" name=\"sActionToken\" value=\"([0-9a-f]+)\"");
			Assert.True(m.Success, "the page has a form for " + sPre);
			return m.Groups[1].Value;
		}

		// The answer to a body posted as it is (as TFS posts its SOAP notice).
		static string PostRaw(string sPath, string sBody)
		{
			using (WebClient wc = new WebClient())
			{
				// A new WebClient carries no cookies, so the hook is reached without a session.
				// UploadString posts the body unchanged under the SOAP content type.
				wc.Headers[HttpRequestHeader.ContentType] = "application/soap+xml";
				return wc.UploadString(BehindSite.sBase + sPath, sBody);
			}
		}

		// A case made as a crash-report client makes it; its number, from the case list.
		static int ScoutCase(BehindSite site, string sDescription, string sExtra = "")
		{
			site.Post("scoutSubmit.asp", "ScoutUserName", "Ada Admin", "ScoutProject", "Sample Project", "ScoutArea", "Misc",
				"Description", sDescription, "Extra", sExtra, "Email", "reporter@example.org", "ScoutDefaultMessage", "Thanks");
			// The answer wraps the ScoutDefaultMessage text in a Success element, so the exact
			// match checks both the XML form and that the message is echoed.
			Assert.Equal("<?xml version=\"1.0\" ?><Success>Thanks</Success>", site.sBody);
			site.Get("default.asp?pre=preMultiSearch&pg=pgList&search=2&searchFor=");
			site.Get("default.asp?pg=pgList");
			// The optional group allows the list's "42. " prefix before the title. Regex.Escape
			// keeps characters in the description, such as dots, literal.
			Match m = Regex.Match(site.sBody, "href=\"default.asp\\?(\\d+)[^>]*>(\\s*\\d+\\. )?" + Regex.Escape(sDescription) + "</a>");
			Assert.True(m.Success, "the case list shows the new case");
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void ARepositoryLinksTheCheckInsOfACase()
		{
			BehindSite site = BehindSite.Admin();
			// The number this returns is not used; the hooks below report check-ins against case
			// 1.
			ScoutCase(site, "Check-in case " + Guid.NewGuid());
			string sId = Guid.NewGuid().ToString("N"), sName = "Repo " + sId;
			site.Get("default.asp?pg=pgRepositories");
			// Both tokens are read now, before any post, and the delete token is held until the
			// end of the test.
			string sNewToken = Token(site, "preNewRepository"), sDeleteToken = Token(site, "preDeleteRepository");
			// An empty name must be refused with "Enter name". The same token is then posted again
			// with a real name.
			site.Post("default.asp", "pg", "pgNewRepository", "pre", "preNewRepository", "sActionToken", sNewToken, "sName", "", "nType", "0", "OK", "OK");
			Assert.Contains("Enter name", site.sBody);
			site.Post("default.asp", "pg", "pgNewRepository", "pre", "preNewRepository", "sActionToken", sNewToken, "sName", sName, "nType", "0", "OK", "OK");
			// The tempered group stops the match from crossing another ixRepository=, so the
			// number captured is the last one before the name. If the rows for repositories 3 and
			// 7 come ahead of the name, 7 is taken.
			Match m = Regex.Match(site.sBody, "ixRepository=(\\d+)(?:(?!ixRepository=).)*?" + sName, RegexOptions.Singleline);
			Assert.True(m.Success, "the list shows the new repository");
			string ixRepository = m.Groups[1].Value;

			site.Get("default.asp?pg=pgRepositoryFirstEdit&ixRepository=" + ixRepository);
			Assert.Contains("cvsSubmit.asp?ixBug=<b>bugID</b>", site.sBody);
			// ^FILE, ^R1 and ^R2 are placeholders that pgShowCVS fills per check-in: main.c from
			// 1.1 to 1.2 becomes .../diff/main.c/1.1/1.2, as asserted below.
			site.Post("default.asp", "pg", "pgRepositories", "pre", "preFirstEditRepository", "sActionToken", Token(site, "preFirstEditRepository"), "ixRepository", ixRepository,
				"sDiffURL", "http://scm.example/" + sId + "/diff/^FILE/^R1/^R2", "sLogURL", "http://scm.example/" + sId + "/log/^FILE");
			Assert.Contains("http://scm.example/" + sId + "/diff/^FILE", site.sBody);
			site.Get("default.asp?pg=pgDownloadScript&ixRepository=" + ixRepository);
			Assert.Contains("ixRepository=" + ixRepository, site.sBody);

			BehindSite hook = new BehindSite();
			// A client with no log-on reports two revisions of main.c against case 1, and each
			// report must be answered "OK".
			foreach (string sRevs in new[] { "sPrev=1.1&sNew=1.2", "sPrev=1.2&sNew=1.3" })
				Assert.Equal("OK", hook.Get("cvsSubmit.asp?ixBug=1&sFile=main.c&" + sRevs + "&ixRepository=" + ixRepository));
			// A case number expected not to exist fails the commit. An empty file name is rejected
			// as a parameter error.
			Assert.Equal("Commit Failed", hook.Get("cvsSubmit.asp?ixBug=987654321&sFile=main.c&sPrev=1&sNew=2&ixRepository=" + ixRepository));
			Assert.Equal("Invalid parameter", hook.Get("cvsSubmit.asp?ixBug=1&sFile=&sPrev=1&sNew=2&ixRepository=" + ixRepository));
			// The check-in event is HTML-escaped inside eventXml. Its Comment ties it to case 1,
			// and Number 12 is the revision.
			string sEvent = "&lt;CheckinEvent&gt;&lt;Artifacts&gt;&lt;Artifact ArtifactType=\"VersionedItem\" ServerItem=\"$/tfs.cs\" /&gt;&lt;/Artifacts&gt;&lt;Number&gt;12&lt;/Number&gt;&lt;Comment&gt;BugzID: 1&lt;/Comment&gt;&lt;/CheckinEvent&gt;";
			string sSoap = PostRaw("tfsSubmit.asp?ixRepository=" + ixRepository, "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body><Notify xmlns=\"http://schemas.microsoft.com/TeamFoundation/2005/06/Services/Notification/03\"><eventXml>"
				+ sEvent + "</eventXml></Notify></soap:Body></soap:Envelope>");
			Assert.Contains("soap-envelope", sSoap);

			site.Get("default.asp?pg=pgShowCVS&ixBug=1");
			Assert.Contains(sName, site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/log/main.c\"", site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/diff/main.c/1.1/1.2\"", site.sBody);
			Assert.Contains("href=\"http://scm.example/" + sId + "/diff/main.c/1.2/1.3\"", site.sBody);
			// The test expects the previous revision to be one less than Number, so 12 gives
			// 11/12. The path before tfs.cs is left open.
			Assert.Matches("href=\"http://scm.example/" + sId + "/diff/[^\"]*tfs.cs/11/12\"", site.sBody);

			// This uses the delete token read at the start. Afterwards the list must no longer
			// show the name.
			site.Post("default.asp", "pg", "pgDeleteRepository", "pre", "preDeleteRepository", "sActionToken", sDeleteToken, "ixRepository", ixRepository, "OK", "Yes");
			Assert.DoesNotContain(sName, site.sBody);
		}

		// Part 001 as its upload: a .zip of its .dll and its script folder.
		static byte[] PluginZip()
		{
			// Both files are taken from the test's output folder. The .dll goes at the root of the
			// archive and the script under js.
			string sDir = AppDomain.CurrentDomain.BaseDirectory;
			using (MemoryStream ms = new MemoryStream())
			{
				using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
				{
					zip.AddFile(Path.Combine(sDir, "ObdaLor.Plugins.Experiments.dll"), "");
					zip.AddFile(Path.Combine(sDir, "js", "Experiments.js"), "js");
					// The archive is saved before the ZipFile is disposed, so ToArray returns the
					// complete bytes.
					zip.Save(ms);
				}
				return ms.ToArray();
			}
		}

		[Fact]
		public void APluginUploadedThroughItsPageWorksOnTheCasePageUntilDisabled()
		{
			BehindSite site = BehindSite.Admin();
			int ixBug = ScoutCase(site, "Plugin case " + Guid.NewGuid());
			string sColor = "teal" + Guid.NewGuid().ToString("N").Substring(0, 8);
			site.Get("default.asp?pg=pgPlugins&sView=InstallDialog");
			// This one token, from the install dialog, serves every plugin post in the test,
			// including those made through Enable.
			string sToken = site.Field("sActionToken"), sInstall = "default.asp?pre=preEditPlugin&sActionToken=" + sToken + "&sAction=Install&pg=pgPlugins";
			// A one-byte .txt is refused with the upload instructions, while the real .zip must
			// answer a 302 redirect.
			site.Post(sInstall, "fAlaCarte", "0", "filePlugin", new FileField("notes.txt", new byte[] { 1 }), "OK", "OK");
			Assert.Contains("Plugins upload instructions", site.sBody);
			site.Post(sInstall, "fAlaCarte", "0", "filePlugin", new FileField("Experiments.zip", PluginZip()), "OK", "OK");
			Assert.Equal(302, site.nStatus);
			site.Get("default.asp?pg=pgPlugins");
			Assert.Contains("Adds a color link to the case page", site.sBody);
			// If no ConfirmDisable link is found, ixPlugin is empty and the page checks below
			// fail.
			string ixPlugin = Regex.Match(site.sBody, "sView=ConfirmDisable&amp;ixPlugin=(\\d+)&amp;fEnabled=").Groups[1].Value;
			// The action is always "Disable"; fEnabled carries the wanted state, where "1" turns
			// the plugin on and "0" turns it off.
			Action<string> Enable = sEnabled => site.Post("default.asp", "pre", "preEditPlugin", "sActionToken", sToken, "pg", "pgPlugins", "sAction", "Disable", "fAlaCarte", "0", "ixPlugin", ixPlugin, "fEnabled", sEnabled, "OK", "OK");
			Enable("1");

			site.Get("default.asp?pg=pgNotifications");
			// Hrefs come HTML-encoded (&amp;), so they are decoded before each one is requested.
			foreach (Match mOld in Regex.Matches(site.sBody, "AJAX Test</b> - \\s*<a href=\"([^\"]*)\""))
				site.Get(System.Web.HttpUtility.HtmlDecode(mOld.Groups[1].Value));
			site.Get("default.asp?pg=pgEditBug&command=edit&ixBug=" + ixBug);
			Assert.Contains("ExperimentsPlugin.doPopup(this)", site.sBody);
			Assert.Contains("staticJS.asp?rgixPlugins=" + ixPlugin, site.sBody);
			// The case page's script builds the plugin's raw URL around the variable sColor. The
			// two groups are the parts before and after it, so joining them with sColor rebuilds
			// the request the popup sends.
			Match m = Regex.Match(site.sBody, "var url = '(default.asp\\?pg=pgPluginRaw[^']*)' \\+ sColor \\+ '([^']*)'");
			Assert.Equal("Color added", site.Get(m.Groups[1].Value + sColor + m.Groups[2].Value));
			// The same URL with its actionToken replaced by 0 must be refused; \w+ removes the
			// whole old token.
			Assert.Equal("action token invalid", site.Get(Regex.Replace(m.Groups[1].Value + sColor + m.Groups[2].Value, "actionToken=\\w+", "actionToken=0")));
			site.Get("default.asp?pg=pgNotifications");
			Assert.Contains("Color selected in case " + ixBug + ": " + sColor, site.sBody);
			Assert.Contains("var ExperimentsPlugin", site.Get("staticJS.asp?rgixPlugins=" + ixPlugin));
			// Pages part 001 has not: those in the site's frame show the main page, the others are not found.
			foreach (string pg in new[] { "pgPlugin", "pgPluginConfig", "pgPluginBinary", "pgPluginStatic&sFile=js/Experiments.js" })
			{
				site.Get("default.asp?pg=" + pg + "&ixPlugin=" + ixPlugin);
				// The status picks the expected text: 200 means the site's frame with its log-off
				// link, and anything else must say "Invalid URL".
				Assert.Contains(site.nStatus == 200 ? "pre=preLogOff" : "Invalid URL", site.sBody);
			}
			// After the loop, nStatus belongs to the last page, pgPluginStatic, so a missing
			// static file is a 404.
			Assert.Equal(404, site.nStatus);

			Enable("0");
			Assert.Equal(302, site.nStatus);
			site.Get("default.asp?pg=pgEditBug&command=edit&ixBug=" + ixBug);
			Assert.DoesNotContain("ExperimentsPlugin.doPopup", site.sBody);
			Assert.DoesNotContain("ExperimentsPlugin", site.Get("staticJS.asp?rgixPlugins=" + ixPlugin));
			// The raw URL that worked before, with a valid token, is not found once the plugin is
			// disabled.
			site.Get(m.Groups[1].Value + sColor + m.Groups[2].Value);
			Assert.Equal(404, site.nStatus);
		}

		[Fact]
		public void TheOtherEntryPagesAnswerALoggedOnUser()
		{
			BehindSite site = BehindSite.Admin(), visitor = new BehindSite();
			// The unit-test page must list testDiffPatch as PASS and end its summary with 0
			// failed.
			Assert.Matches("<td>testDiffPatch</td><td>PASS</td>.*\\d+ passed, 0 failed", site.Get("unitTest.asp"));
			Assert.Contains("Disabled until", site.Get("rebuildMetaphone.asp"));
			Assert.Contains("rgSnippet = [", site.Get("snippetJSData.asp"));
			site.Get("default.asp?pg=pgDownload&pgType=pgXmlSearchProvider");
			Assert.Contains("<OpenSearchDescription", site.sBody);
			Assert.Contains("searchFor={searchTerms}", site.sBody);
			site.Get("crash.asp");
			// crash.asp must fail with status 500 and the internal error page.
			Assert.Equal(500, site.nStatus);
			Assert.Contains("DrataRa Internal Error", site.sBody);
			Assert.Contains("this page fails on purpose", site.sBody);

			// What the update check learns shows on the administrator's pages until he dismisses it.
			Random r = new Random();
			// The version is random. The contract value joins a year from 2000 to 2019, a
			// two-digit number from 10 to 12 and one from 10 to 28, for example
			// A17|20131125,B3|20300101, with %7C encoding the bar.
			site.Get("updateVersion.asp?sLatestVersion=99.0." + r.Next(100000) + "&sSupportContractExpires=A17%7C" + (2000 + r.Next(20)) + r.Next(10, 13) + r.Next(10, 29) + ",B3%7C20300101");
			// The update call answers with a redirect to a spacer image rather than a page.
			Assert.EndsWith("images/spacer.gif", site.sLocation);
			site.Get("default.asp?pg=pgList");
			Assert.Contains("A new version of DrataRa is available", site.sBody);
			Assert.Contains("Your support contract has ended.", site.sBody);
			// Both dismiss links are taken from the list page just read and decoded before being
			// followed.
			foreach (string sPre in new[] { "preDismissVersionMessage", "preDismissContractMessage" })
				site.Get(System.Web.HttpUtility.HtmlDecode(Regex.Match(site.sBody, "default.asp\\?pre=" + sPre + "[^\"]*").Value));
			Assert.DoesNotContain("Your support contract has ended.", site.Get("default.asp?pg=pgList"));

			// The pages load the site's data for their scripts; a visitor gets none.
			string sJsDB = System.Web.HttpUtility.HtmlDecode(Regex.Match(site.sBody, "jsDB.asp\\?[^\"]*").Value);
			Assert.Contains("Sample Project", site.Get(sJsDB));
			// The same jsDB URL, requested by a client with no log-on, must return an empty body.
			Assert.Equal("", visitor.Get(sJsDB));
		}

		[Fact]
		public void ACrashReportOpensACaseAndTheSameReportCountsOnIt()
		{
			BehindSite site = BehindSite.Admin(), client = new BehindSite();
			string sDescription = "Crash in Frobnicate " + Guid.NewGuid();
			int ixBug = ScoutCase(site, sDescription, "stack one");
			// A second report with the same description must land on the same case, so both Extra
			// texts appear and the occurrence count reads 2.
			Assert.Equal(ixBug, ScoutCase(site, sDescription, "stack two"));
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Contains("stack one", site.sBody);
			Assert.Contains("stack two", site.sBody);
			Assert.Matches("Number of occurrences</label><div[^>]*>2<", site.sBody);
			Assert.Contains("reporter@example.org", site.sBody);
			// An unknown user name is answered with an XML Error element.
			client.Post("scoutSubmit.asp", "ScoutUserName", "Nobody " + Guid.NewGuid(), "ScoutProject", "Sample Project", "ScoutArea", "Misc", "Description", sDescription);
			Assert.StartsWith("<?xml version=\"1.0\" ?><Error>User not valid: Nobody", client.sBody);
			// With FriendlyResponse set, the refusal of an empty description comes as plain HTML
			// text instead of XML.
			client.Post("scoutSubmit.asp", "ScoutUserName", "Ada Admin", "ScoutProject", "Sample Project", "ScoutArea", "Misc", "Description", "", "FriendlyResponse", "1");
			Assert.Equal("Description not specified.<br />", client.sBody);
		}

		[Fact]
		public void AVisitorOpensACaseWhereTheProjectAllowsItAndFollowsItByItsTicket()
		{
			BehindSite admin = BehindSite.Admin(), visitor = new BehindSite();
			admin.Get("default.asp?pg=pgEditProject&ixProject=1");
			// The project page quotes the public permissions link inside a script string (&#39;).
			// The test follows the one with iPermission=2 so that visitors may open cases in
			// project 1.
			admin.Get(System.Web.HttpUtility.HtmlDecode(Regex.Match(admin.sBody, "&#39;(default.asp\\?pg=pgPermissions[^#]*?sView=PermissionsTablePublic[^#]*?iPermission=2[^#]*?)&#39;").Groups[1].Value));
			string sTitle = "Printer on fire " + Guid.NewGuid().ToString("N");
			visitor.Get("default.asp?pg=pgPublicEdit");
			// The form's action is taken with &amp; undone, and the hidden command and
			// dblTimeStamp are copied. sHoneyPot is posted empty.
			visitor.Post(Regex.Match(visitor.sBody, "action=\"(default.asp\\?pre=preSubmitBug[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"),
				"command", visitor.Field("command"), "dblTimeStamp", visitor.Field("dblTimeStamp"), "fPublic", "1", "ixProject", "1", "ixArea", "1",
				"sTitle", sTitle, "sEvent", "It smokes.", "sCustomerEmail", "vera@example.org", "sHoneyPot", "");
			// The ticket comes from the redirect Location: digits, an underscore and eight
			// lowercase letters or digits, as in 42_ab12cd34. The ?? guards against a missing
			// Location.
			string sTicket = Regex.Match(visitor.sLocation ?? "", "pgPublicView&sTicket=([0-9]+_[0-9a-z]{8})$").Groups[1].Value;
			Assert.NotEqual("", sTicket);
			visitor.Get("default.asp?" + sTicket);
			Assert.Contains(sTitle, visitor.sBody);
			Assert.Contains("It smokes.", visitor.sBody);
			// The right case number with a wrong eight-character key must be refused.
			visitor.Get("default.asp?pg=pgPublicView&sTicket=" + sTicket.Split('_')[0] + "_zzzzzzzz");
			Assert.Contains("Invalid case", visitor.sBody);
		}
	}
}
