/*
 * Calls the feature classes directly rather than through pages, covering both in-memory and
 * database-backed work. The shared global object is reset before and after each test. Db() points
 * it at the test database and creates every schema table, so tests that need stored rows call Db()
 * first and insert them with plain SQL. Names and ids are made unique with GUIDs or random numbers
 * so that reruns don't clash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.EBS;
using Xunit;

namespace Tests.DrataRaFeatures
{
	// DrataRa's feature code in-process: full-text query evaluation, diffs, the learner's
	// tokens, schedules, estimates, style sheet scoping and mail headers.
	public class FeatureTests : IDisposable
	{
		public FeatureTests()
		{
			// Reset in both the constructor and Dispose, so global state left by one test can't
			// reach the next.
			__Global.__RESET();
		}

		public void Dispose()
		{
			__Global.__RESET();
		}

		static CIndexerInterop Index()
		{
			// Four documents with ids 1 to 4, each with a content field and a title field; only
			// documents 1 and 3 have titles.
			CIndexerInterop index = new CIndexerInterop("Bug");
			string[][] rgDocs = { new[] { "apple banana", "Red fruit" }, new[] { "apple cherry", "" }, new[] { "banana split", "Dessert" }, new[] { "cherry pie, apple", "" } };
			for (int i = 0; i < rgDocs.Length; i++)
			{
				CIndexerInterop.CDocument doc = new CIndexerInterop.CDocument();
				doc.AddText("content", rgDocs[i][0], null);
				doc.AddText("title", rgDocs[i][1], null);
				index.Add(i + 1, doc);
			}
			return index;
		}

		static string Search(CIndexerInterop index, string sQuery, string sGroup = null)
		{
			// Fails the test with the query text if it doesn't parse. Results come highest id
			// first, so "Apple" gives 4,2,1.
			CQueryParser parser = new CQueryParser();
			Assert.True(parser.Parse(sQuery), sQuery);
			return string.Join(",", index.Search(parser.oToken, sGroup));
		}

		[Fact]
		public void FullTextQueriesCombineTermsWithAndOrAndNot()
		{
			CIndexerInterop index = Index();
			// Words match either field, ignoring case, and a leading minus excludes. -apple leaves
			// only 3. -apple OR -banana is 3 (no apple) plus 2 and 4 (no banana). apple OR -banana
			// is 1, 2 and 4 plus 2 and 4 again, giving 4,2,1.
			Assert.Equal("4,2,1", Search(index, "Apple"));
			Assert.Equal("1", Search(index, "apple banana"));
			Assert.Equal("4,3,2,1", Search(index, "banana OR cherry"));
			Assert.Equal("4,2", Search(index, "apple -banana"));
			Assert.Equal("3", Search(index, "-apple"));
			Assert.Equal("4,1", Search(index, "apple (banana OR pie)"));
			Assert.Equal("4,3,2", Search(index, "-apple OR -banana"));
			Assert.Equal("4,2,1", Search(index, "apple OR -banana"));
			Assert.Equal("", Search(index, "-apple -banana -cherry"));
			// The quoted pair must match 2 and 4, the two documents holding both words, though
			// neither has them side by side in that order.
			Assert.Equal("4,2", Search(index, "\"Cherry apple\""));
		}

		[Fact]
		public void AxesMatchTheirFieldAndListingAxesMatchEverything()
		{
			CIndexerInterop index = Index();
			// A field prefix limits the word to that field: only document 3's title holds dessert,
			// and no title holds apple. view: and orderby: don't filter. orderby records one sort
			// in listSort, descending because of the leading minus, with a type whose value mod
			// 100 is the title sort.
			Assert.Equal("3", Search(index, "title:dessert"));
			Assert.Equal("", Search(index, "title:apple"));
			Assert.Equal("4,2,1", Search(index, "apple view:list"));
			Assert.Equal("4,2,1", Search(index, "apple orderby:\"-title\""));
			CFilterSort sort = Assert.IsType<CFilterSort>(Assert.Single(index.listSort));
			Assert.True(sort.fDescending);
			Assert.Equal((int)CGrid.SortTypes.BugTitle, sort.iType % 100);
			// The group string acts as a further query: title:fruit narrows apple to document 1.
			// Removing document 1 drops it from results and from Count.
			Assert.Equal("1", Search(index, "apple", "title:fruit"));
			index.Remove(1);
			Assert.Equal("3", Search(index, "banana"));
			Assert.Equal(3, index.Count);
		}

		// The test database with the program's tables, as the site's setup makes them.
		static __Global Db()
		{
			// Points the current global at the test database, sets the MySQL flag and the other
			// globals shown, then creates every table the schema lists.
			__Global g = __Global.__Current;
			g.dbGlobal = new Wasabi.Runtime.ADO.Connection();
			g.dbGlobal.Open(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
			g.g_fMySQL = true;
			g.g_UnicodeChar = 200;
			g.preheader_was();
			CSchema schema = new CSchema();
			schema.LoadTables();
			foreach (CTable table in schema.Tables)
				table.Create(schema.dispatch);
			return g;
		}

		[Fact]
		public void TheIndexIsKeptInTheDatabaseAcrossPagesAndGenerations()
		{
			Db();
			string sType = "T" + Guid.NewGuid().ToString("N");
			CIndexerInterop index = new CIndexerInterop(sType);
			index.Load();
			Assert.Equal(0, index.Count);
			// 600 documents, each with its own word; every hundredth also holds "hundred".
			for (int ix = 1; ix <= 600; ix++)
			{
				CIndexerInterop.CDocument doc = new CIndexerInterop.CDocument();
				doc.AddText("content", "word" + ix + (ix % 100 == 0 ? " hundred" : ""), null);
				index.Add(ix, doc);
			}
			// The watermark and failed id 601 are saved with the index, and 600 documents must
			// take more than 8000 bytes.
			index.ixWatermark = 600;
			index.setFailed.Add(601);
			index.Save();
			Assert.True(index.cbSize > 8000);
			// After document 600 is removed and the index saved again, a fresh index of the same
			// type loads 599 documents with the same watermark and failed set. Its hundred search
			// gives 500 down to 100, and the database holds one file, named index.
			index.Remove(600);
			index.Save();
			CIndexerInterop indexRead = new CIndexerInterop(sType);
			indexRead.Load();
			Assert.Equal(599, indexRead.Count);
			Assert.Equal(600, indexRead.ixWatermark);
			Assert.Contains(601, indexRead.setFailed);
			Assert.Equal("500,400,300,200,100", Search(indexRead, "hundred"));
			Assert.Equal(new[] { "index" }, Array.ConvertAll(CIndexerInterop.Factory().GetFiles(sType, false), f => f.sFilename));
		}

		[Fact]
		public void TheHeartbeatIndexesAChangedCaseThatSearchThenFinds()
		{
			__Global g = Db();
			g.LoadLanguageExplicit("en-US", "en-US");
			g.g_config = new CSiteConfiguration();
			g.ix_personID = 1;
			g.g_me = new CPerson { ixPerson = 1, fAdministrator = true };
			string sWord = "w" + Guid.NewGuid().ToString("N");
			// A project named with the unique word, then an open case titled with it in the newest
			// project, so a title query and a project query together match only this case.
			CCmd cmd = g.GetCmd("INSERT INTO Project (sProject) VALUES (?)", "S");
			cmd.SetParam(1, sWord);
			cmd.ExecuteNonQuery();
			cmd = g.GetCmd("INSERT INTO Bug (sTitle, ixProject, fOpen) SELECT ?, MAX(ixProject), 1 FROM Project", "S");
			cmd.SetParam(1, "Title " + sWord);
			cmd.ExecuteNonQuery();
			int ixBug = g.GetCmd("SELECT MAX(ixBug) FROM Bug").ExecuteScalarInt32();
			// Marking the case as changed lets the heartbeat pass index it; the search must then
			// return that case alone.
			CFullTextIndexer.MarkAsChanged(ixBug, null);
			new CFullTextIndexer().HeartbeatUpdateIndex(new CNotification(), "");
			CSortReducingHits hits = (CSortReducingHits)new CFullTextIndexer().Search("title:" + sWord + " project:" + sWord, 10, 0, true, null, null);
			Assert.Equal(1, hits.Count);
			Assert.Equal(ixBug, hits[0]);
		}

		[Fact]
		public void DiffDisplayMarksLinesOnlyInOneVersion()
		{
			string sOld = "", sNew = "";
			// CRLF and LF line ends compare equal, so a and c are the same on both sides. "b <x>"
			// is only in the old text and appears HTML-escaped inside del; d is only in the new
			// text, inside ins. Each line ends with a br and a newline.
			CDiffDisplay.DiffToHTML("a\r\nb <x>\r\nc", "a\nc\nd", ref sOld, ref sNew);
			Assert.Equal("<span class=\"same\">a</span><br />\n<del>b &lt;x&gt;</del><br />\n<span class=\"same\">c</span><br />\n", sOld);
			Assert.Equal("<span class=\"same\">a</span><br />\n<span class=\"same\">c</span><br />\n<ins>d</ins><br />\n", sNew);
		}

		[Fact]
		public void AStoredDiffPatchesTheOldBodyIntoTheNew()
		{
			// As start.sh lays it out: the tools in Accessories/Diff beside the site folder.
			string sRoot = Path.Combine(Path.GetTempPath(), "de" + Guid.NewGuid().ToString("N")), sCwd = Environment.CurrentDirectory;
			// The tools are copied into a folder beside the site folder, which becomes the current
			// directory. The finally block restores the directory and deletes the tree.
			Directory.CreateDirectory(Path.Combine(sRoot, "site"));
			Directory.CreateDirectory(Path.Combine(sRoot, "Accessories", "Diff"));
			foreach (string sTool in new[] { "diff", "patch" })
				File.Copy("/usr/bin/" + sTool, Path.Combine(sRoot, "Accessories", "Diff", sTool + ".exe"));
			try
			{
				Environment.CurrentDirectory = Path.Combine(sRoot, "site");
				CTemplate oOld = new CTemplate(), oNew = new CTemplate();
				oOld.sBody = "one\r\ntwo\r\nthree\r\n";
				oNew.sBody = "one\ntwo and a half\nthree\nfour\n";
				// The engine's diff of a CRLF body against an LF body replaces two with the new
				// line. Patching the LF old text with that diff gives the new body exactly.
				string sDiff = new CDiffEngine().DiffAgainst(oOld, oNew, false);
				Assert.Contains("-two\n+two and a half\n", sDiff);
				Assert.Equal(oNew.sBody, new ObdaLor.DiffPatch.DiffPatch { CurrentDirectory = sRoot + "/Accessories/Diff/" }.Patch("one\ntwo\nthree\n", sDiff));
			}
			finally
			{
				Environment.CurrentDirectory = sCwd;
				Directory.Delete(sRoot, true);
			}
		}

		[Fact]
		public void TokenizerCountsWordsAndLinkHostsButNotTags()
		{
			CTokenizer tokenizer = new CTokenizer();
			// As email, tags and attributes are not words. The link gives a lower-cased host token
			// and a path token, "now" counts twice (link text and body), and neither the entity
			// nor the quotes stick to "save". As plain text, the tags are read as words, so b
			// counts twice.
			CTokenBag bag = tokenizer.GetTokenBag("<p class=\"big\">Buy <a href=\"http://Spam.example.com/cheap-pills\">now</a> now &amp; 'save'</p>", DocType.Email);
			Assert.Equal(1, bag.GetFrequency("URLHOST:spam.example.com"));
			Assert.Equal(1, bag.GetFrequency("URL:cheap-pills"));
			Assert.Equal(2, bag.GetFrequency("now"));
			Assert.Equal(1, bag.GetFrequency("save"));
			Assert.Equal(0, bag.GetFrequency("class"));
			Assert.Equal(0, bag.GetFrequency("p"));
			bag = tokenizer.GetTokenBag("<b>x</b>", DocType.Text);
			Assert.Equal(2, bag.GetFrequency("b"));
		}

		static CHoliday Holiday(System.DateTime dt)
		{
			// Builds a holiday that starts and ends at dt.
			CHoliday h = new CHoliday(-1, null);
			h.dtHoliday = dt;
			h.dtHolidayEnd = dt;
			return h;
		}

		[Fact]
		public void WorkingScheduleCountsOnlyWorkingHours()
		{
			// Monday to Friday, 8 to 17 UTC with lunch from 12 for an hour: 8 hours a day.
			CWorkingSchedule ws = new CWorkingSchedule();
			// Friday 16:00 plus 2 hours: 16 to 17 uses one and Monday 8 to 9 the other, giving
			// Monday 9:00. Monday 7:00 plus 5: 8 to 12 gives four, lunch is skipped, and 13 to 14
			// is the fifth. A Monday holiday moves the first result to Tuesday 9:00, and zero
			// hours returns the start itself.
			System.DateTime dtFriday = new System.DateTime(2026, 12, 11, 16, 0, 0);
			CHoliday[] rgNone = new CHoliday[0];
			Assert.Equal(new System.DateTime(2026, 12, 14, 9, 0, 0), ws.DtFromRelativeHrs(2, dtFriday, rgNone));
			Assert.Equal(new System.DateTime(2026, 12, 14, 14, 0, 0), ws.DtFromRelativeHrs(5, dtFriday.Date.AddDays(3).AddHours(7), rgNone));
			Assert.Equal(new System.DateTime(2026, 12, 15, 9, 0, 0), ws.DtFromRelativeHrs(2, dtFriday, new[] { Holiday(new System.DateTime(2026, 12, 14)) }));
			Assert.Equal(dtFriday, ws.DtFromRelativeHrs(0, dtFriday, rgNone));
			// Monday 9:00 is working, 12:30 falls in lunch, and Saturday 9:00 is a weekend.
			Assert.True(ws.UTCIsWorking(new System.DateTime(2026, 12, 14, 9, 0, 0)));
			Assert.False(ws.UTCIsWorking(new System.DateTime(2026, 12, 14, 12, 30, 0)));
			Assert.False(ws.UTCIsWorking(new System.DateTime(2026, 12, 12, 9, 0, 0)));
			// A workday running past midnight UTC counts from the day it starts.
			ws.nWorkdayStarts = 20;
			ws.nWorkdayEnds = 28;
			ws.fHasLunch = false;
			// Hours 20 to 28 run from 20:00 to 04:00 the next day. Saturday 2:00 belongs to
			// Friday's workday and counts, while Monday 2:00 belongs to Sunday's and doesn't. From
			// Friday 16:00, five hours run from 20:00 to 01:00, giving Saturday 1:00.
			Assert.True(ws.UTCIsWorking(new System.DateTime(2026, 12, 12, 2, 0, 0)));
			Assert.False(ws.UTCIsWorking(new System.DateTime(2026, 12, 14, 2, 0, 0)));
			Assert.Equal(new System.DateTime(2026, 12, 12, 1, 0, 0), ws.DtFromRelativeHrs(5, dtFriday, rgNone));
		}

		[Fact]
		public void ShipDatesAreWhereTheScheduleReachesTheSimulatedHours()
		{
			__Global g = Db();
			g.g_config = new CSiteConfiguration { sTimeZoneKey = "*" };
			g.ix_personID = 1;
			g.g_me = new CPerson { ixPerson = 1, fAdministrator = true };
			// A random person id, plus a milestone, an unresolved status and one open 8-hour case
			// for that person, all named after the id.
			int ixPerson = new Random().Next(100000, 900000);
			CCmd cmd = g.GetCmd("INSERT INTO FixFor (sFixFor, fDeleted, fInactive, ixProject) VALUES (?, 0, 0, 1)", "S");
			cmd.SetParam(1, "F" + ixPerson);
			cmd.ExecuteNonQuery();
			cmd = g.GetCmd("INSERT INTO Status (sStatus, fResolved, ixCategory) VALUES (?, 0, 1)", "S");
			cmd.SetParam(1, "S" + ixPerson);
			cmd.ExecuteNonQuery();
			// The case takes the newest milestone and the newest status, both just inserted, and
			// has the random person as assignee and estimator.
			cmd = g.GetCmd("INSERT INTO Bug (sTitle, ixProject, fOpen, ixFixFor, ixStatus, ixPersonAssignedTo, ixPersonEstimator, hrsCurrEst, hrsOrigEst, hrsElapsed, ixPriority)"
				+ " SELECT 'Estimated', 1, 1, (SELECT MAX(ixFixFor) FROM FixFor), MAX(ixStatus), ?, ?, 8, 8, 0, 1 FROM Status", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixPerson);
			cmd.ExecuteNonQuery();
			int ixFixFor = g.GetCmd("SELECT MAX(ixFixFor) FROM FixFor").ExecuteScalarInt32();
			System.DateTime dt = new System.DateTime(2026, 12, 14, 8, 0, 0);
			CHoursRemainingReport hrs = new CHoursRemainingReport(ixFixFor, 7, true);
			CShipDateReport ship = new CShipDateReport(ixFixFor, 7, dt);
			// 8 hours at the ratios of a new estimator (0.6 to 3.5), on the default schedule.
			Assert.Equal(50, hrs.rghr.Length);
			Assert.InRange(hrs.hrLow(), 4.8, hrs.hrMid());
			Assert.InRange(hrs.hrHigh(), hrs.hrMid(), 28);
			Assert.Equal(new CWorkingSchedule().DtFromRelativeHrs(hrs.hrMid(), dt, new CHoliday[0]), ship.dtMid());
			Assert.Equal(new CWorkingSchedule().DtFromRelativeHrs(hrs.hrHigh(), dt, new CHoliday[0]), ship.dtHigh());
		}

		static CHistoricalEstimate Est(double hrsEst, double hrsElapsed)
		{
			return new CHistoricalEstimate { hrsEst = hrsEst, hrsElapsed = hrsElapsed };
		}

		[Fact]
		public void EstimatorUsesRatiosOfSimilarEstimatesPaddedWhenFew()
		{
			// Two estimates, with elapsed-to-estimate ratios of 2 and 0.5. That is too few, so the
			// list is padded to 12 entries, with 0.5 first and 2 still among them.
			CEstimator few = new CEstimator(1, new[] { Est(4, 8), Est(10, 5) });
			double[] rg = few.GetRgDblRatio(4);
			Assert.Equal(12, rg.Length);
			Assert.Equal(0.5, rg[0]);
			Assert.Equal(new List<double>(rg).IndexOf(2.0) >= 0, true);
			List<CHistoricalEstimate> list = new List<CHistoricalEstimate>();
			// Six estimates of 2 to 7 hours with ratio 1 and three of 100 hours with ratio 3; near
			// 4 hours, only the six close ones are used.
			for (int i = 0; i < 6; i++) list.Add(Est(2 + i, 2 + i));
			for (int i = 0; i < 3; i++) list.Add(Est(100, 300));
			CEstimator many = new CEstimator(2, list.ToArray());
			Assert.Equal(new[] { 1.0, 1, 1, 1, 1, 1 }, many.GetRgDblRatio(4));
			// Too few estimates near 100 hours: all nine ratios, enough not to be padded.
			Assert.Equal(new[] { 1.0, 1, 1, 1, 1, 1, 3, 3, 3 }, many.GetRgDblRatio(100));
			// Of the values 1 to 5 in any order, Mid picks 3 and High picks 5.
			Assert.Equal(3, CPercentile.Of(new[] { 5, 1, 3, 2, 4 }, CPercentile.Mid));
			Assert.Equal(5, CPercentile.Of(new[] { 5, 1, 3, 2, 4 }, CPercentile.High));
		}

		[Fact]
		public void WikiStylesAreScopedToTheWikiContainer()
		{
			// The scope selector goes before each selector of a rule, including rules inside
			// @media, while comments, @import and @font-face are left as they are. h1, h2 becomes
			// "#wiki h1,#wiki  h2", keeping the space that followed the comma.
			string sCss = "/* a, b { */ h1, h2 { color: red; }\n@import url(x.css);\n@media print { p { margin: 0 } }\n@font-face { font-family: f; }";
			Assert.Equal("/* a, b { */ #wiki h1,#wiki  h2 { color: red; }\n@import url(x.css);\n@media print { #wiki p { margin: 0 } }\n@font-face { font-family: f; }",
				new CCSSScrubber().PrependSelector(sCss, "#wiki"));
		}

		[Fact]
		public void OurBccHeaderIsReadAndTakenOut()
		{
			__Global g = __Global.__Current;
			string sHeaders = "To: a@x.io\r\nx-bcc: b@x.io,\r\n c@x.io\r\nSubject: s";
			// The folded x-bcc header is read as one value without its line break. Without the
			// flag the header stays; with it, the header and its continuation line are removed,
			// and a later call finds nothing.
			Assert.Equal("b@x.io, c@x.io", g.LookupOurBcc(ref sHeaders, false));
			Assert.Contains("x-bcc", sHeaders);
			Assert.Equal("b@x.io, c@x.io", g.LookupOurBcc(ref sHeaders, true));
			Assert.Equal("To: a@x.io\r\nSubject: s", sHeaders);
			Assert.Equal("", g.LookupOurBcc(ref sHeaders, true));
		}

		static Wasabi.Mail.Message Mail(string sHeader)
		{
			// A minimal plain message with one extra header line after Subject.
			byte[] rgb = System.Text.Encoding.ASCII.GetBytes("From: a@x.io\r\nTo: b@x.io\r\nSubject: s\r\n" + sHeader + "\r\n\r\nText\r\n");
			return new Wasabi.Mail.Message(new MemoryStream(rgb), true, false, false, null, "plain");
		}

		[Fact]
		public void MailSentByProgramsIsToldApart()
		{
			CDispatcho disp = new CDispatcho();
			// Auto-replied submissions, bulk or list precedence in any letter case, and
			// X-Autoreply mark mail from programs; Auto-Submitted: no, other precedence values and
			// unrelated headers don't.
			foreach (string s in new[] { "Auto-Submitted: auto-replied", "Precedence: Bulk", "Precedence: list", "X-Autoreply: yes" })
				Assert.True(disp.HasAutoHeaders(Mail(s)), s);
			foreach (string s in new[] { "Auto-Submitted: no", "Precedence: first-class", "X-Priority: 1" })
				Assert.False(disp.HasAutoHeaders(Mail(s)), s);
		}

		[Fact]
		public void AReplyNamingItsCaseGoesOnThatCase()
		{
			__Global g = Db();
			g.LoadLanguageExplicit("en-US", "en-US");
			g.g_config = new CSiteConfiguration { sCasePrefix = "FB-" };
			g.ix_personID = -2;
			// A case inserted directly, with no events. A reply whose subject names it as the case
			// prefix plus its id must return false, create no new case, and become the case's one
			// event.
			CCmd cmd = g.GetCmd("INSERT INTO Bug (sTitle, ixProject, fOpen) VALUES (?, 1, 1)", "S");
			cmd.SetParam(1, "Mailed");
			cmd.ExecuteNonQuery();
			int ixBug = g.GetCmd("SELECT MAX(ixBug) FROM Bug").ExecuteScalarInt32();
			Assert.False(CHeartbeatTask.TakeMessage(new CMailbox(), "From: c@x.io\r\nTo: help@x.io\r\nSubject: Re: (case FB-" + ixBug + ") Mailed\r\n\r\nThanks\r\n"));
			Assert.Equal(ixBug, g.GetCmd("SELECT MAX(ixBug) FROM Bug").ExecuteScalarInt32());
			cmd = g.GetCmd("SELECT COUNT(*) FROM BugEvent WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			Assert.Equal(1, cmd.ExecuteScalarInt32());
		}

		[Fact]
		public void BouncedMailIsOnlyCounted()
		{
			// Both bounce forms must return true with no mailbox given: one is recognised by its
			// MAILER-DAEMON sender, the other by its delivery-status report content type.
			Assert.True(CHeartbeatTask.TakeMessage(null, "From: MAILER-DAEMON@mx.example.org\r\nTo: help@x.io\r\nSubject: Undeliverable\r\n\r\nGone."));
			Assert.True(CHeartbeatTask.TakeMessage(null, "From: \"Mail System\" <robot@mx.example.org>\r\nTo: help@x.io\r\nSubject: Failure\r\n"
				+ "Content-Type: multipart/report;\r\n report-type=delivery-status; boundary=\"b\"\r\n\r\n--b\r\n\r\nGone.\r\n--b--\r\n"));
		}
	}
}
