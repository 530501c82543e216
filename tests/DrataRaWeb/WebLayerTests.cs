/*
 * Runs the program's global object in-process. G builds a fresh HttpContext over a query string,
 * resets the shared object with __Global.__RESET, loads the English texts and returns __Current.
 * Db instead opens the test database named by DRATARA_TEST_DB, creates every table of the schema
 * and sets person 1 as an administrator. xUnit calls Dispose after each test; it clears the
 * context, resets again and restores the thread cultures that tests change or that language
 * loading sets. Within a test, calls share one __Global, so values put on it, such as g_config,
 * ix_personID and g_fMySQL, hold until the next G or Db.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using ObdaLor.DrataRa;
using Xunit;

namespace Tests.DrataRaWeb
{
	// The web layer of __Global in-process: a request made with System.Web's HttpContext (query
	// string only), output written to a StringWriter, the English texts loaded.
	public class WebLayerTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so these hold the cultures from before that
		/// test.
		/// </summary>
		readonly CultureInfo ciBefore = Thread.CurrentThread.CurrentCulture, ciUIBefore = Thread.CurrentThread.CurrentUICulture;
		/// <summary>
		/// The response writer of the latest G call; tests read it to see what a method wrote.
		/// </summary>
		StringWriter swOut;

		/// <summary>
		/// Each call replaces the context and resets the shared object, so after a second call in a
		/// test the object returned earlier should no longer be used.
		/// </summary>
		__Global G(string sQuery = "")
		{
			swOut = new StringWriter();
			HttpContext.Current = new HttpContext(new HttpRequest("default.asp", "http://localhost/default.asp", sQuery), new HttpResponse(swOut));
			__Global.__RESET();
			__Global g = __Global.__Current;
			g.LoadLanguageExplicit("en-US", "en-US");
			return g;
		}

		public void Dispose()
		{
			HttpContext.Current = null;
			__Global.__RESET();
			Thread.CurrentThread.CurrentCulture = ciBefore;
			Thread.CurrentThread.CurrentUICulture = ciUIBefore;
		}

		[Fact]
		public void RequestValuesAreReadWithTheirDefaults()
		{
			// Examples: n=x7 is not a number, so the default 3 applies; a missing key gives
			// int.MinValue; as a checkbox, c=false is false but c2=x is true; 5:30 PM is 17.5
			// hours and 12 AM is 0; pre, decoded to "#1234: headline", yields 1234.
			__Global g = G("ixBug=12&n=x7&f=on&c=false&c2=x&t=5:30+PM&t2=12+AM&pre=%231234:+headline");
			Assert.Equal(12, g.IntRequest("ixBug"));
			Assert.Equal(3, g.IntRequest("n", 3));
			Assert.Equal(int.MinValue, g.IntRequest("missing"));
			Assert.True(g.BoolRequest("f"));
			Assert.False(g.BoolRequest("c"));
			Assert.False(g.BoolCheckboxRequest("c"));
			Assert.True(g.BoolCheckboxRequest("c2"));
			Assert.False(g.BoolCheckboxRequest("missing"));
			Assert.Equal(17.5, g.HoursRequest("t"));
			Assert.Equal(0, g.HoursRequest("t2"));
			Assert.Equal(1234, g.IntPrefixRequest("pre"));
			Assert.Equal(12, g.GlobalIntRequest("ixBug"));
		}

		[Fact]
		public void SwapPutsEachValueInItsOwnPlaceholderOnce()
		{
			__Global g = G();
			// Each placeholder is replaced once, so a value containing "%1" stays literal.
			Assert.Equal("A by %1", g.Swap2("%1 by %2", "A", "%1"));
			// %10 is its own placeholder and is not read as %1 followed by 0, so "%1 %10" becomes
			// "a j".
			Assert.Equal("a j", g.SwapN("%1 %10", "a", 2, 3, 4, 5, 6, 7, 8, 9, "j"));
			Assert.Equal("Case 7: x", g.Swap2(g.FB_CASE + " %1: %2", 7, "x"));
		}

		[Fact]
		public void IdListsLikePatternsAndVersionsKeepTheirRules()
		{
			__Global g = G();
			Assert.True(g.IsNumberList("1, 2,3"));
			Assert.False(g.IsNumberList("1,,2"));
			Assert.False(g.IsNumberList("1;DROP"));
			Assert.Equal(new[] { 4, 7 }, g.SplitInt("4, x, 7"));
			// Items are matched whole: 2 is not found in "1,22,3".
			Assert.False(g.StringContainsInt("1,22,3", 2));
			g.g_fMySQL = true;
			// EncodeForLike depends on g_fMySQL: backslash escapes for MySQL, bracket escapes
			// otherwise. The flag is set back before the next check.
			Assert.Equal("50\\%\\_x\\\\", g.EncodeForLike("50%_x\\"));
			g.g_fMySQL = false;
			Assert.Equal("[[]a][%][_]", g.EncodeForLike("[a]%_"));
			// Parts are compared as numbers: 10 beats 9, a missing part counts as 0, and "2" is
			// below "10".
			Assert.Equal(1, g.VersionCompare("6.1.10", "6.1.9"));
			Assert.Equal(0, g.VersionCompare("6.1", "6.1.0"));
			Assert.Equal(-1, g.VersionCompare("2", "10"));
			Assert.Equal("Ann Lee", g.GetFriendlyFromFull("\"Ann Lee\" <ann@x.io>"));
			Assert.Equal("ann@x.io", g.GetFriendlyFromFull("<ann@x.io>"));
			// Double quotes inside the name become single quotes so the quoted display name stays
			// well formed.
			Assert.Equal("\"Ann 'A' Lee\" <a@x.io>", g.FormatEmailAddress("Ann \"A\" Lee", "a@x.io"));
		}

		[Fact]
		public void InsertURLLinksTheBracketedTextOrAllOfIt()
		{
			__Global g = G();
			// The bracketed text becomes the link text and '&' in the URL becomes &amp;; with no
			// brackets, the whole text is linked.
			Assert.Equal("See <a href=\"a?x=1&amp;y=2\">the guide</a> now", g.InsertURL("See [the guide] now", "a?x=1&y=2"));
			Assert.Equal("<a href=\"u\">Plain</a>", g.InsertURL("Plain", "u"));
			Assert.Equal("See the guide now", g.RemoveInsertUrl("See [the guide] now"));
		}

		[Fact]
		public void EscapeForSerializationWritesScriptLiteralsWhateverTheLocale()
		{
			__Global g = G();
			// de-DE writes 1.5 with a comma, so the next checks prove the output ignores the
			// thread culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal("null", g.EscapeForSerialization(null));
			Assert.Equal("null", g.EscapeForSerialization(DBNull.Value));
			Assert.Equal("true", g.EscapeForSerialization(true));
			Assert.Equal("1.5", g.EscapeForSerialization(1.5));
			Assert.Equal("\"it\\u0027s \\\"x\\\"\"", g.EscapeForSerialization("it's \"x\""));
			// One day after the epoch is 86400000 ms.
			Assert.Equal("new Date(86400000)", g.EscapeForSerialization(new System.DateTime(1970, 1, 2)));
			Assert.Equal("null", g.EscapeForSerialization(Wasabi.Runtime.Information.vbInvalidDate));
			// Lists become arrays, the program's serializable objects the literals they write.
			Assert.Equal("[2026,0,\"x\"]", g.EscapeForSerialization(new object[] { 2026, 0, "x" }));
			// Program objects are written as literals with TypeName and their fields.
			Assert.Equal("[{TypeName:'ObdaLor.DrataRa.CBugFieldMap',sName:\"tags\",sPublicType:\"p\",sType:null}]",
				g.EscapeForSerialization(new[] { new CBugFieldMap("tags", "p", null) }));
			// Serializing returns strings and writes nothing to the response.
			Assert.Equal("", swOut.ToString());
			Assert.Equal("<b>1</b>", g.XmlEscapeForSerialization("b", true));
			Assert.Equal("<s>a &lt;&amp;&gt; b</s>", g.XmlEscapeForSerialization("s", "a <&> b"));
		}

		[Fact]
		public void TextIsCleanedOfMarkupAndControlCharacters()
		{
			__Global g = G();
			Assert.Equal("a&lt;b&gt;\t&quot;c&quot; &amp; &#39;d&#39;\r\n", g.UnicodeClean("a<b>\u0001\t\"c\" & 'd'\u001f\r\n"));
			// The text-area form puts a line break before the text.
			Assert.Equal("\r\n&lt;/textarea&gt;", g.UnicodeCleanTextArea("</textarea>"));
			Assert.Equal("", g.UnicodeClean(DBNull.Value));
			Assert.Equal("x&quot;&lt;&amp;", g.HtmlAttributeEncode("x\"<&"));
		}

		[Fact]
		public void WellFormedEmailNeedsOneAtAndADottedDomain()
		{
			__Global g = G();
			Assert.True(g.WellFormedEmail("ann.lee@mail.example.org"));
			Assert.True(g.WellFormedEmail(" bob@x.io "));
			// s is passed as the message so a failure names the rejected address.
			foreach (string s in new[] { null, "", "bob@x", "bob x@x.io", "a@b@x.io", "<bob@x.io>", "bob@x.", "@x.io" })
				Assert.False(g.WellFormedEmail(s), s);
		}

		[Fact]
		public void HoursAreShownAndTypedInTheUnitsOfTheSchedule()
		{
			__Global g = G();
			CWorkingSchedule ws = new CWorkingSchedule();
			// The default schedule has 8-hour days, so 1.5 days is 12 hours and 1w is 40, five
			// such days.
			Assert.Equal(8, ws.HoursPerDay());
			Assert.Equal("1 hour", g.SFromHours(1));
			// 2.499 is shown rounded to 2.5; true selects the short form.
			Assert.Equal("2.5 hours", g.SFromHours(2.499));
			Assert.Equal("2.5h", g.SFromHours(2.5, true));
			Assert.Equal("", g.SFromHoursOrBlank(0));
			Assert.Equal(1.5, g.HoursFromS("1h 30m", ws));
			Assert.Equal(3, g.HoursFromS("3", ws));
			Assert.Equal(12, g.HoursFromS("1.5 days", ws));
			Assert.Equal(40, g.HoursFromS("1w", ws));
			// Text that cannot be read as a duration gives 0.
			Assert.Equal(0, g.HoursFromS("soon", ws));
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			// Under de-DE the comma is read as the decimal separator.
			Assert.Equal(2.25, g.HoursFromS("2,25", ws));
		}

		[Fact]
		public void LinksAreMadeInTextOutsideTagsAndLinks()
		{
			__Global g = G();
			Assert.Equal("<img src=\"http://x.io/a.png\"> see <a href=\"http://www.y.io\" target=\"_blank\">www.y.io</a>.",
				g.TranslateTextIntoLinksImpl(0, "<img src=\"http://x.io/a.png\"> see www.y.io.", false, false, true, false, 0));
			Assert.Equal("<a href=\"http://z.io\">go http://z.io</a> <a href=\"mailto:ann@x.io\">ann@x.io</a>",
				g.TranslateTextIntoLinksImpl(0, "<a href=\"http://z.io\">go http://z.io</a> ann@x.io", false, false, true, false, 0));
			// A mail loses its quoted part for a link that shows it.
			string s = g.TranslateTextIntoLinksImpl(9, "Thanks<br>&gt; old text", false, true, false, false, 0);
			// The first argument, 9, becomes the ixBugEvent attribute of the quoted block.
			Assert.StartsWith("Thanks<div class=\"quotedText\" ixBugEvent=\"9\">", s);
			Assert.DoesNotContain("old text", s);
		}

		// The test database with the program's tables, the person signed in a site admin. No
		// request here: MySql.Data cannot read its settings inside one made by hand.
		static __Global Db()
		{
			__Global.__RESET();
			__Global g = __Global.__Current;
			g.LoadLanguageExplicit("en-US", "en-US");
			// The connection string comes from DRATARA_TEST_DB.
			g.dbGlobal = new Wasabi.Runtime.ADO.Connection();
			g.dbGlobal.Open(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
			g.g_fMySQL = true;
			g.g_UnicodeChar = 200;
			g.preheader_was();
			CSchema schema = new CSchema();
			schema.LoadTables();
			// Every table of the loaded schema is created before any test inserts rows.
			foreach (CTable table in schema.Tables)
				table.Create(schema.dispatch);
			g.ix_personID = 1;
			// ix_personID and g_me both describe the same signed-in administrator.
			g.g_me = new CPerson { ixPerson = 1, fAdministrator = true };
			return g;
		}

		[Fact]
		public void KindsOfAccountExcludeEachOtherAndDeletedOnes()
		{
			__Global g = Db();
			foreach (string sKind in new[] { "normal", "deleted", "community", "virtual" })
			{
				CCmd cmd = g.GetCmd("INSERT INTO Person (sFullName, fDeleted, fCommunity, fVirtual) VALUES (?, ?, ?, ?)", "SIII");
				// The Guid suffix keeps each name unique across runs.
				cmd.SetParam(1, sKind + Guid.NewGuid().ToString("N"));
				cmd.SetParam(2, sKind == "deleted" ? 1 : 0);
				cmd.SetParam(3, sKind == "community" ? 1 : 0);
				cmd.SetParam(4, sKind == "virtual" ? 1 : 0);
				cmd.ExecuteNonQuery();
				// The newest row is taken by MAX(ixPerson), which relies on no other insert
				// landing in between.
				int ix = g.GetCmd("SELECT MAX(ixPerson) FROM Person").ExecuteScalarInt32();
				Assert.Equal(sKind == "normal", g.IsNormalUser(ix));
				Assert.Equal(sKind == "community", g.IsCommunityUser(ix));
				Assert.Equal(sKind == "virtual", g.IsVirtualUser(ix));
			}
			Assert.True(g.IsNormalUser());
			// -1 names no person and is not a normal user.
			Assert.False(g.IsNormalUser(-1));
		}

		[Fact]
		public void APersonsLanguageAndLocaleAreLoadedForThem()
		{
			__Global g = Db();
			// With the site language "*", the person's own settings are used; for an unknown
			// person the site locale en-GB applies.
			g.g_config = new CSiteConfiguration { sLanguage = "*", sLocale = "en-GB" };
			CCmd cmd = g.GetCmd("INSERT INTO Person (sFullName, sLanguage, sLocale) VALUES (?, 'pt-BR', 'de-DE')", "S");
			cmd.SetParam(1, "Lang" + Guid.NewGuid().ToString("N"));
			cmd.ExecuteNonQuery();
			// FB_CASE is cleared so the assertion proves that loading set it again.
			g.FB_CASE = null;
			g.LoadLanguageForPerson(g.GetCmd("SELECT MAX(ixPerson) FROM Person").ExecuteScalarInt32());
			Assert.Equal("Case", g.FB_CASE);
			Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
			g.LoadLanguageForPerson(-5);
			Assert.Equal("en-GB", Thread.CurrentThread.CurrentCulture.Name);
		}

		[Fact]
		public void NearDaysAreNamedAndListsShowTheShortestForm()
		{
			__Global g = Db();
			g.g_config = new CSiteConfiguration { sTimeZoneKey = "*" };
			System.DateTime dtNow = g.CTZNow(), dtUTC = Wasabi.Runtime.Dates.UTCNow();
			Assert.EndsWith(" (today)", g.CTZsDateFromUTC(dtUTC));
			Assert.EndsWith(" (yesterday)", g.CTZsDateFromUTC(dtUTC.AddDays(-1)));
			Assert.EndsWith(" (tomorrow)", g.CTZsDateFromUTC(dtUTC.AddDays(1)));
			// Forty days back, the plain date is shown without a day name.
			Assert.Equal(g.InternalsDateRaw(dtNow.AddDays(-40)), g.CTZsDateFromUTC(dtUTC.AddDays(-40)));
			Assert.Equal("past", g.InternalsDateDecorator(dtNow.AddDays(-5), true));
			// The small form shows only the time for today and the plain date for two years back.
			Assert.Equal(g.InternalsTime(dtNow), g.CTZsDateSmallFromUTC(dtUTC));
			Assert.Equal(g.InternalsDateRaw(dtNow.AddYears(-2)), g.CTZsDateSmallFromUTC(dtUTC.AddYears(-2)));
			// An invalid date gives an empty string.
			Assert.Equal("", g.CTZsDateFromUTC(Wasabi.Runtime.Information.vbInvalidDate));
		}

		[Fact]
		public void CasesTheReaderMayReadAreLinkedOnceOutsideTags()
		{
			__Global g = Db();
			CCmd cmd = g.GetCmd("INSERT INTO Bug (sTitle, ixProject, fOpen) VALUES (?, 1, 1)", "S");
			cmd.SetParam(1, "Linked");
			cmd.ExecuteNonQuery();
			string sBug = g.GetCmd("SELECT MAX(ixBug) FROM Bug").ExecuteScalarInt32().ToString();
			// The new case is linked in the text but not inside the title attribute, and "case
			// 999999" stays plain.
			Assert.Equal("see <a href=\"default.asp?" + sBug + "\" " + g.CaseIdHoverJS(sBug) + " >case " + sBug + "</a> and <b title='case " + sBug + "'>case 999999</b>",
				g.TranslateTextIntoLinks("see case " + sBug + " and <b title='case " + sBug + "'>case 999999</b>", 0));
		}

		[Fact]
		public void CaseReferencesAreLinkedOnlyAfterASeparatorAndNotAsDecimals()
		{
			__Global g = G();
			// Uses the third pattern of the list.
			string sPattern = CBugRelationList.RG_BUG_PATTERN()[2];
			// Every case is readable here; the link is the one ReplaceBugString makes.
			string s = g.ReplaceSectionString(sPattern, "Case 12, x/case 7, case 1.5 and (case #0) or (case #3)",
				(m, ixBug) => !g.IsCaseLinkFalsePositive(m, ixBug), new __Global.Lambda_ReplaceBugString_141().__Create(g));
			// "Case 12" and "(case #3)" are linked; "x/case 7", the decimal "case 1.5" and "case
			// #0" stay plain.
			Assert.Equal("<a href=\"default.asp?12\" " + g.CaseIdHoverJS("12") + " >Case 12</a>, x/case 7, case 1.5 and (case #0) or (<a href=\"default.asp?3\" "
				+ g.CaseIdHoverJS("3") + " >case #3</a>)", s);
		}

		[Fact]
		public void ActionTokensAreBoundToSecretPersonAndAction()
		{
			// The same config object is given to both objects, so later changes to it affect the
			// second one too.
			CSiteConfiguration config = new CSiteConfiguration { sSiteSecret = "s1", fProtectActions = true };
			__Global g = G();
			g.g_config = config;
			g.ix_personID = 7;
			string sToken = g.ActionToken("preEditBug");
			Assert.Contains("name=\"sActionToken\" value=\"" + sToken + "\"", g.ProtectedFormPre("preEditBug"));

			// A second object reads the token back from the request.
			g = G("sActionToken=" + HttpUtility.UrlEncode(sToken));
			g.g_config = config;
			g.ix_personID = 7;
			Assert.True(g.CheckRequestToken("preEditBug"));
			Assert.False(g.CheckRequestToken("preDeleteBug"));
			// The pages reach some actions with no token; a request with no action needs none.
			Assert.True(g.CheckRequestToken("preLogOff"));
			Assert.True(g.CheckRequestToken(null));
			// After one rotation the token still passes, after two it does not.
			config.sSiteSecretOld = "s1";
			config.sSiteSecret = "s2";
			Assert.True(g.CheckRequestToken("preEditBug"));
			config.sSiteSecretOld = "s2";
			config.sSiteSecret = "s3";
			Assert.False(g.CheckRequestToken("preEditBug"));
			// With protection off, any request passes.
			config.fProtectActions = false;
			Assert.True(g.CheckRequestToken("preEditBug"));
			config.fProtectActions = true;
			config.sSiteSecret = "s1";
			// The token is bound to person 7, so person 8 fails even with the original secret.
			g.ix_personID = 8;
			Assert.False(g.CheckRequestToken("preEditBug"));
		}

		[Fact]
		public void ALanguageWithoutTextsFallsBackToEnglish()
		{
			__Global g = G();
			g.FB_CASE = null;
			// fr-FR has no texts, so English texts and the en-US culture are used.
			g.LoadLanguageExplicit("fr-FR", "*");
			Assert.Equal("Case", g.FB_CASE);
			Assert.Equal("en-US", g.FB_LANGUAGE);
			Assert.Equal(12, g.FB_MONTHS.Length);
			Assert.Equal("en-US", Thread.CurrentThread.CurrentCulture.Name);
			ObdaLor.DrataRa.Globalization.CLocalizer lang = new ObdaLor.DrataRa.Globalization.CLocalizer();
			// A loader is found by the first part of the name; an unknown language has none.
			Assert.True(g.InternalLoadLanguageInto("pt-PT", true, lang));
			Assert.Equal("Case", lang.sFB_CASE);
			Assert.False(g.InternalLoadLanguageInto("xx-YY", true, new ObdaLor.DrataRa.Globalization.CLocalizer()));
		}

		[Fact]
		public void DialogButtonsPostTheirTextAsOK()
		{
			__Global g = G();
			g.DlgOKCancel();
			g.DlgEditError("");
			g.DlgEditError("Bad <b>date</b>");
			// Output is buffered in the response; Flush pushes it into swOut before it is read.
			g.Response.Flush();
			// DlgEditError("") writes nothing, and both buttons post under the name OK with their
			// own text as value.
			Assert.Equal("<tr><th class=\"dlg\"></th><td class=\"dlg\"><input type=\"submit\" name=\"OK\" class=\"dlgButton\" value=\"OK\" cHotKey=\"o\" />&nbsp;"
				+ "<input type=\"submit\" name=\"OK\" class=\"dlgButton\" value=\"Cancel\" cHotKey=\"c\" />&nbsp;</td></tr>\r\n"
				+ "<div class=\"errorLabel\">Bad <b>date</b></div>", swOut.ToString());
		}
	}
}
