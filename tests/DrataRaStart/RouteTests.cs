/*
 * Drives the running site over real HTTP: each test sends a request through Get, which leaves
 * redirects unfollowed and turns error statuses into ordinary answers, then checks the status, a
 * header or the body. Database-backed pages answer differently on a database that is not yet set
 * up, so fSetUp is read once from api.asp when the class is first used and picks which body those
 * tests expect. Apart from that flag the tests share no state and need no order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Xunit;

namespace Tests.DrataRaStart
{
	// The routes of HttpHandler over HTTP, against the running site (./start.sh) at the URL in
	// DRATARA_TEST_URL.
	public class RouteTests
	{
		/// <summary>
		/// Static initializers run in declaration order, so this must stay above fSetUp, whose
		/// initializer already calls Get; paths are appended with no separator, so the base needs
		/// its trailing slash.
		/// </summary>
		static readonly string sBase = Environment.GetEnvironmentVariable("DRATARA_TEST_URL") ?? "http://127.0.0.1:8080/";

		/// <summary>
		/// One response held in memory: status, headers and the whole body as bytes, so binary and
		/// compressed bodies can be checked as well as text.
		/// </summary>
		class Answer
		{
			public int nStatus;
			public WebHeaderCollection headers;
			public byte[] rgb;
			/// <summary>
			/// Decodes rgb as UTF-8 on every read; for a deflated body this gives no usable text,
			/// so such tests read rgb instead.
			/// </summary>
			public string sBody { get { return Encoding.UTF8.GetString(rgb); } }
		}

		/// <summary>
		/// Sends a GET to sBase + sPath, optionally with one extra request header, and reads the
		/// complete answer before the response is disposed.
		/// </summary>
		static Answer Get(string sPath, string sHeader = null, string sValue = null)
		{
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sBase + sPath);
			// Redirects stay unfollowed so tests can see the 302 itself and its Location header.
			req.AllowAutoRedirect = false;
			// 300000 ms is five minutes.
			req.Timeout = 300000;
			if (sHeader != null) req.Headers[sHeader] = sValue;
			HttpWebResponse resp;
			// GetResponse throws WebException for 4xx and 5xx statuses; the filtered catch keeps
			// the response it carries, so 404 and 500 can be asserted, while failures with no
			// response, such as no server listening, still propagate.
			try { resp = (HttpWebResponse)req.GetResponse(); }
			catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
			using (resp)
			using (MemoryStream ms = new MemoryStream())
			{
				resp.GetResponseStream().CopyTo(ms);
				return new Answer { nStatus = (int)resp.StatusCode, headers = resp.Headers, rgb = ms.ToArray() };
			}
		}

		// Pages that check the server

		[Fact]
		public void HelloWorldAnswersInPlainText()
		{
			Answer a = Get("helloWorld.asp");
			// Equal compares the whole body, so any extra output such as a trailing newline fails
			// the test.
			Assert.Equal("Hello World", a.sBody);
			Assert.StartsWith("text/plain", a.headers["Content-Type"]);
		}

		[Fact]
		public void HeadersListsTheRequestHeaders()
		{
			// The '<' in the header value must come back escaped as &lt; in the table cell.
			Answer a = Get("headers.asp", "X-Route-Test", "a<b");
			Assert.Contains("<td>X-Route-Test</td><td>a&lt;b</td>", a.sBody);
		}

		[Fact]
		public void DrataraLoadedShowsTheHandlerRuns()
		{
			Assert.Contains("<title>Wasabi okay</title>", Get("drataraLoaded.asp").sBody);
		}

		[Fact]
		public void BinaryWriteSendsItsBytes()
		{
			// Compared byte for byte against rgb, so any added preamble or newline fails.
			Assert.Equal(new byte[] { 80, 97, 115, 115, 33 }, Get("binaryWrite.asp").rgb);
		}

		[Fact]
		public void AnUnknownPageIsNotFound()
		{
			Answer a = Get("noSuchPage.asp");
			Assert.Equal(404, a.nStatus);
			// The request is mixed case but the body must contain the name in lower case.
			Assert.Contains("nosuchpage.asp", a.sBody);
		}

		[Fact]
		public void DiagnosticsStartsWithItsFirstStep()
		{
			string s = Get("diagnostics.asp").sBody;
			Assert.Contains("<h1>Initial Check: Source Modifications</h1>", s);
			Assert.Contains("href=\"diagnostics.asp?ixStep=-1\"", s);
		}

		[Fact]
		public void HeartbeatAnswersWithOneStatusCharacter()
		{
			// Anchored at both ends: the body is exactly one of the three characters.
			Assert.Matches("^[-+#]$", Get("heartbeat.asp").sBody);
		}

		[Fact]
		public void UpdateVersionTakesTheVersionAndSendsTheSpacerImage()
		{
			// %7C decodes to '|' in the second value; the page answers with a redirect rather than
			// a body.
			Answer a = Get("updateVersion.asp?sLatestVersion=9.9&sSupportContractExpires=A1%7C20270101");
			Assert.Equal(302, a.nStatus);
			Assert.EndsWith("/images/spacer.gif", a.headers["Location"]);
		}

		// Pages for other programs and frames

		[Fact]
		public void ApiAnswersInXmlWithAnErrorWithoutALogon()
		{
			Answer a = Get("api.asp?cmd=listEmails&ixBugEvent=1");
			Assert.StartsWith("text/xml", a.headers["Content-Type"]);
			// Anchored at both ends: the whole body is one XML declaration and one error element,
			// since no logon was made.
			Assert.Matches("^<\\?xml version=\"1.0\" encoding=\"UTF-8\"\\?><response><error>[^<]+</error></response>$", a.sBody);
		}

		[Fact]
		public void AttachWritesTheUploadFrameInTheLanguage()
		{
			string s = Get("attach.asp?lang=en-us").sBody;
			Assert.Contains("mSel = new MultiSelector(parent.document", s);
			Assert.Contains("innerHTML = \"Attach file\"", s);
		}

		// Pages that start the program on its database (StartPreHeader): on a database not yet set up
		// (api.asp says so) they show the program's notice about the database instead of their own
		// answer to a visitor.

		static readonly bool fSetUp = !Get("api.asp").sBody.Contains("<error>DrataRa Not Initialized</error>");

		[Theory]
		[InlineData("testpreheader.asp", "^OK$")]
		[InlineData("jsDB.asp", "^$")]
		[InlineData("snippetJSData.asp", "(?s)sNoSnippets = FB_NO_SNIPPETS_DEFINED;.*rgSnippet = \\[\\];")]
		[InlineData("bugData.asp?ixBug=1", "^<\\?xml [^>]*><response><error>[^<]+</error></response>$")]
		[InlineData("scoutSubmit.asp", "<Error>ScoutUserName not specified.</Error>")]
		[InlineData("rebuildMetaphone.asp", "^Disabled until <a href=")]
		public void PagesOnTheDatabaseAnswerOrTellOfTheDatabase(string sPath, string sAnswer)
		{
			// With fSetUp the page's own answer must match; otherwise it must not match and must
			// mention "atabase", which covers both "Database" and "database".
			string s = Get(sPath).sBody;
			if (fSetUp)
				Assert.Matches(sAnswer, s);
			else
			{
				Assert.DoesNotMatch(sAnswer, s);
				Assert.Contains("atabase", s);
			}
		}

		[Fact]
		public void CvsSubmitRefusesASubmissionWithoutItsValues()
		{
			// The exact body depends on the database state, chosen by fSetUp.
			Assert.Equal(fSetUp ? "Invalid parameter" : "DrataRa Not Initialized", Get("cvsSubmit.asp").sBody);
		}

		// The error page: what an exception of any page shows, and internalError.asp itself

		[Fact]
		public void CrashShowsItsErrorOnTheErrorPage()
		{
			Answer a = Get("crash.asp");
			Assert.Equal(500, a.nStatus);
			Assert.Contains("<title>DrataRa Internal Error</title>", a.sBody);
			Assert.Contains("crash.asp: this page fails on purpose.", a.sBody);
			// Besides the message, the body must name StartCrash, while internalError.asp below
			// must show no stack trace.
			Assert.Contains("StartCrash", a.sBody);
		}

		[Fact]
		public void InternalErrorShowsTheErrorPageWithoutAnError()
		{
			Answer a = Get("internalError.asp");
			Assert.Equal(500, a.nStatus);
			Assert.Contains("<title>DrataRa Internal Error</title>", a.sBody);
			Assert.DoesNotContain("Stack Trace", a.sBody);
			Assert.Contains("/internalError.asp", a.sBody);
		}

		// Static files

		[Fact]
		public void StylesSendsTheStyleSheetDeflated()
		{
			// Only deflate is offered, so the body arrives as a compressed stream.
			Answer a = Get("styles.asp", "Accept-Encoding", "deflate");
			Assert.StartsWith("text/css", a.headers["Content-Type"]);
			Assert.Equal("deflate", a.headers["Content-Encoding"]);
			// Inflates rgb and reads the result as text.
			string sCss = new StreamReader(new DeflateStream(new MemoryStream(a.rgb), CompressionMode.Decompress)).ReadToEnd();
			Assert.Contains("#BugFields, #BugMeta { margin-left: auto;", sCss);
			// The tabs in this literal check that the sheet's whitespace is sent unchanged.
			Assert.Contains("width:\t\t\t\t60em;", sCss);
		}

		[Fact]
		public void StaticJSIsScriptAndEmptyForPluginsThatAreNotThere()
		{
			// Plugin ids 998 and 999 are not installed, so the script body is a single newline.
			Answer a = Get("staticJS.asp?rgixPlugins=998,999");
			Assert.StartsWith("text/javascript", a.headers["Content-Type"]);
			Assert.Equal("\n", a.sBody);
		}

		// Old pages and help: redirects

		[Theory]
		[InlineData("editbug.asp?ixBug=7", "default.asp?pg=pgEditBug&ixBug=7")]
		[InlineData("rss.asp?ixFilter=3", "default.asp?pg=pgRss&ixFilter=3")]
		[InlineData("importBugzilla.asp?x=1", "default.asp?pg=pgImportBugzilla&x=1")]
		[InlineData("summary.asp?ixBug=7", "default.asp?pg=pgList")]
		public void OldPagesRedirectToTheirPage(string sPath, string sLocation)
		{
			// Each case's Location keeps the old query string, except summary.asp, whose ixBug is
			// dropped.
			Answer a = Get(sPath);
			Assert.Equal(302, a.nStatus);
			// The leading "/" makes the match cover a whole path segment.
			Assert.EndsWith("/" + sLocation, a.headers["Location"]);
		}

		[Fact]
		public void SearchHelpRedirectsToTheHelpSearch()
		{
			Answer a = Get("searchhelp.asp?q=due+date%26time");
			Assert.Equal(302, a.nStatus);
			// Equal rather than EndsWith: the target is a full external URL, with the query passed
			// on and %26 still encoded.
			Assert.Equal("http://dratara.stackexchange.com/search?q=due+date%26time", a.headers["Location"]);
		}

		// The unit tests in the program

		[Fact]
		public void UnitTestRunsTheProgramsTestsAndCountsThem()
		{
			string s = Get("unitTest.asp").sBody;
			// The listed tests need no database, so they pass whether or not it is set up.
			Assert.Matches("<p id=\"summary\">[0-9]+ passed, [0-9]+ failed</p>", s);
			foreach (string sTest in new[] { "testDayStartEnd", "testDiffPatch", "testSqlValidator", "testCQuery", "testNestedSetResult", "testLdapFilterEscape", "testCGraphCycle" })
				Assert.Contains("<tr><td>" + sTest + "</td><td>PASS</td>", s);
			// The others read the database: on one set up, all pass.
			if (fSetUp) Assert.Contains(" passed, 0 failed</p>", s);
		}

		[Fact]
		public void UnitTestRunsOnlyTheNamedTest()
		{
			string s = Get("unitTest.asp?sTest=testCQuery").sBody;
			// sTest limits the run to that one test, hence the count of 1.
			Assert.Contains("<p id=\"summary\">1 passed, 0 failed</p>", s);
		}

		// default.asp and the set-up page, on the database start.sh set up

		[Fact]
		public void DefaultSendsASiteWithoutALicenceToTheLicencePage()
		{
			Answer a = Get("default.asp");
			Assert.Equal(302, a.nStatus);
			// The database start.sh creates has no licence.
			Assert.EndsWith("default.asp?pg=pgEditLicense", a.headers["Location"]);
		}

		[Fact]
		public void DefaultShowsTheLogOnForm()
		{
			string s = Get("default.asp?pg=pgLogon").sBody;
			Assert.Contains("name=\"sPerson\"", s);
			Assert.Contains("value=\"preLogon\"", s);
		}

		[Fact]
		public void SetupUpgradeDBAsksForItsKey()
		{
			// The whole body must equal this text when no key is given.
			Assert.Equal("-|Provide upgrade key", Get("setupUpgradeDB.asp").sBody);
		}
	}
}
