/*
 * Holds self-tests that run inside the web application. Some are registered through AddTest with
 * an expected result string; others are mapped to URLs by WebEntryPoint attributes and write
 * straight to Response. The SQL checks share one pattern: each group calls single-case helpers
 * that return null on success and a short message on failure. AppendLineIfNotEmpty collects only
 * the failures, so an empty combined string means all cases passed. The linker checks instead
 * return a boolean-as-string and print each mismatch to the response as it is found. Some checks
 * read database rows, such as case 1 and the first wiki, and are skipped when those rows are
 * absent.
 */
namespace ObdaLor.DrataRa
{
    using System;
    using System.Web;
    using Wasabi.Runtime;
    using Wasabi.Runtime.Functional;
    using ObdaLor.DrataRa.Database;
    
    
    internal partial class __Global : GlobalBase
    {
        
        /// <summary>
        /// Constructs five licensing and utility objects in turn, each in its own try block, so one
        /// failing constructor does not stop the rest. Each caught exception is loaded into err. If
        /// err ends with a nonzero Number, its Description becomes the result; otherwise the fixed
        /// success text is returned.
        /// </summary>
        internal string testFogUtil()
        {
            Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
            ObdaLor.Licensing.NewBug objNewbug = null;
            ObdaLor.Licensing.User objUser = null;
            ObdaLor.Licensing.License objLicense = null;
            ObdaLor.Utilities.Registry objReg = null;
            ObdaLor.Utilities.Crypt objCrypt = null;
            string testFogUtil = null;
            // Resume is true while the constructors run, matching the resume-and-continue style of
            // the separate try blocks below.
            err.Resume = true;
            try {
                objNewbug = new ObdaLor.Licensing.NewBug();
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                objUser = new ObdaLor.Licensing.User();
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                objLicense = new ObdaLor.Licensing.License();
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                objReg = new ObdaLor.Utilities.Registry();
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                objCrypt = new ObdaLor.Utilities.Crypt();
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                // A nonzero Number means at least one constructor threw. Example: if only the
                // Crypt constructor fails, the text of what LoadFromException recorded from it is
                // returned here instead of the success message.
                if ((err.Number != 0)) {
                    try {
                        testFogUtil = err.Description;
                    }
                    catch (System.Exception ex) {
                        err.LoadFromException(ex);
                    }
                    return testFogUtil;
                }
            }
            catch (System.Exception ex) {
                err.Resume = true;
                err.LoadFromException(ex);
            }
            // Reached when Number was zero, or when reading it threw. In both cases err is cleared
            // and the success text is reported.
            err.Resume = false;
            err.Clear();
            testFogUtil = "FogUtil6 objects created successfully.";
            return testFogUtil;
        }
        
        internal void testFogUtil_was()
        {
        }
        
        /// <summary>
        /// Registers TestWikiLinker under the name testWikiLinker. The expected result is
        /// Conversion.CStr(true), the same conversion TestWikiLinker uses for its pass value, so
        /// the comparison matches whatever text that conversion yields. Always returns true.
        /// </summary>
        internal bool StartTestWikiLinker()
        {
            bool StartTestWikiLinker = false;
            AddTest("testWikiLinker", new Function<string>(TestWikiLinker), Conversion.CStr(true));
            StartTestWikiLinker = true;
            return StartTestWikiLinker;
        }
        
        /// <summary>
        /// Runs a fixed list of inputs through SingleLinkerTest and stops at the first failure,
        /// returning the CStr(false) text set at the start. Only when every executed case passes is
        /// that text replaced with CStr(true). Plain links must come back unchanged or gain a
        /// scheme. Case and wiki links depend on database rows.
        /// </summary>
        internal string TestWikiLinker()
        {
            CBug bug = null;
            CWiki wiki = null;
            CWikiPage wikiPage = null;
            string TestWikiLinker = null;
            TestWikiLinker = Conversion.CStr(false);
            if (!(SingleLinkerTest("http://www.google.com", "http://www.google.com"))) {
                return TestWikiLinker;
            }
            if (!(SingleLinkerTest("www.google.com", "http://www.google.com"))) {
                return TestWikiLinker;
            }
            if (!(SingleLinkerTest("google.com", "http://google.com"))) {
                return TestWikiLinker;
            }
            if (!(SingleLinkerTest("https://google.com", "https://google.com"))) {
                return TestWikiLinker;
            }
            // File links with UNC backslashes, and below them one with spaces and one with
            // parentheses, must come back exactly as given. Any truncation at a space or a closing
            // parenthesis makes the case fail.
            if (!(SingleLinkerTest("file:///\\\\foo\\bar\\monkey.txt", "file:///\\\\foo\\bar\\monkey.txt"))) {
                return TestWikiLinker;
            }
            if (!(SingleLinkerTest("file:///\\\\foo\\bar\\directory with spaces\\monkey.txt", "file:///\\\\foo\\bar\\directory with spaces\\monkey.txt"))) {
                return TestWikiLinker;
            }
            if (!(SingleLinkerTest("svn://test(with)parentheses/file.txt", "svn://test(with)parentheses/file.txt"))) {
                return TestWikiLinker;
            }
            // The case-number forms run only if case 1 loads; without that row they are skipped
            // rather than failed. A bare number, Case followed by trailing spaces, and the BugzID
            // form must all map to default.asp?1.
            bug = new CBug();
            if (bug.Load(Conversion.CStr(1))) {
                if (!(SingleLinkerTest("1", "default.asp?1"))) {
                    return TestWikiLinker;
                }
                if (!(SingleLinkerTest("Case 1   ", "default.asp?1"))) {
                    return TestWikiLinker;
                }
                if (!(SingleLinkerTest("BugzID 1", "default.asp?1"))) {
                    return TestWikiLinker;
                }
            }
            // Uses the first wiki from the list; if there is none, or its root page does not load,
            // the wiki checks are skipped. Example: a wiki whose ixWikiPageRoot is 5 must turn
            // both W5 and its name, a colon and the root headline into default.asp?W5.
            wiki = new CWiki();
            wiki.ListNow();
            if (wiki.MoveNext()) {
                wikiPage = new CWikiPage();
                if (wikiPage.Load(wiki.ixWikiPageRoot)) {
                    if (!(SingleLinkerTest("W" + wiki.ixWikiPageRoot, "default.asp?W" + wiki.ixWikiPageRoot))) {
                        return TestWikiLinker;
                    }
                    if (!(SingleLinkerTest(wiki.sWiki + ":" + wikiPage.sHeadline, "default.asp?W" + wiki.ixWikiPageRoot))) {
                        return TestWikiLinker;
                    }
                }
            }
            // Reached only if no executed case returned false.
            TestWikiLinker = Conversion.CStr(true);
            return TestWikiLinker;
        }
        
        /// <summary>
        /// Feeds one input to a new CWikiLinker through ProcessLinkTest and compares the resulting
        /// sHref with the expected text. When the expected href is empty, a match is not enough:
        /// the linker must also have set sError. An empty expectation therefore means the input
        /// should be rejected with an error. Any failure writes the three values to the response
        /// before returning false.
        /// </summary>
        internal bool SingleLinkerTest(string sInput, string sExpected)
        {
            ObdaLor.DrataRa.CWikiLinker oLinker = null;
            string sActual = null;
            string sError = null;
            bool SingleLinkerTest = false;
            // A fresh linker per call keeps sHref and sError from an earlier input out of this
            // comparison.
            oLinker = new CWikiLinker();
            oLinker.ProcessLinkTest(sInput);
            sActual = oLinker.sHref;
            sError = oLinker.sError;
            SingleLinkerTest = (sActual == sExpected);
            // Example: with sExpected and sHref both empty, an empty sError gives false and a
            // non-empty one gives true.
            if ((SingleLinkerTest && (Strings.Len(sExpected) == 0))) {
                SingleLinkerTest = (Strings.Len(sError) > 0);
            }
            if (!(SingleLinkerTest)) {
                ShowLinkerMistake(sInput, sExpected, sActual);
            }
            return SingleLinkerTest;
        }
        
        /// <summary>
        /// Writes three labelled lines, ending in break tags, in the order input, actual, expected.
        /// Each value passes through UnicodeClean before it reaches the response.
        /// </summary>
        internal void ShowLinkerMistake(string sInput, string sExpected, string sActual)
        {
            Response.Write("CWikiLinker mistake:<br />");
            Response.Write(("Input: " + (this.UnicodeClean(sInput) + "<br />")));
            Response.Write(("Actual: " + (this.UnicodeClean(sActual) + "<br />")));
            Response.Write(("Expected: " + (this.UnicodeClean(sExpected) + "<br />")));
        }
        
        internal void testWikiLinker_was()
        {
        }
        
        /// <summary>
        /// Mapped to drataraLoaded.asp; writes a fixed static page, so seeing it shows that
        /// requests reach this compiled code.
        /// </summary>
        [WebEntryPoint("drataraLoaded.asp")]
        internal void SimpleHTTPHandlerTest()
        {
            Response.Write("\r\n" +
                    "<html><head><title>Wasabi okay</title></head>\r\n" +
                    "<body>\r\n" +
                    "<h1>drataraLoaded.asp</h1>\r\n" +
                    "<p>This page is a simple test to see if your HTTPHandler works and can run you" +
                    "r Wasabi code.</p>\r\n" +
                    "</body>\r\n" +
                    "</html>\r\n");
        }
        
        /// <summary>
        /// Mapped to testpreheader.asp; calls StartPreHeader first and then writes only the text
        /// OK.
        /// </summary>
        [WebEntryPoint("testpreheader.asp")]
        internal void PreHeaderTest()
        {
            StartPreHeader();
            Response.Write("OK");
        }
        
        /// <summary>
        /// Sends a fixed five-byte array through BinaryWrite, so the bytes go out as given rather
        /// than through string output.
        /// </summary>
        [WebEntryPoint("binaryWrite.asp")]
        internal void BinaryWriteEntry()
        {
            byte[] arrBytes = null;
            arrBytes = new byte[5] {
                    80,
                    97,
                    115,
                    115,
                    33};
            Response.BinaryWrite(arrBytes);
        }
        
        internal void testEntryPoints_was()
        {
        }
        
        /// <summary>
        /// Registers the tokenizer and validator tests with an empty expected result. Both return
        /// only failure messages, so the empty string is what passing looks like. Always returns
        /// true.
        /// </summary>
        internal bool StartTestSqlValidator()
        {
            bool StartTestSqlValidator = false;
            AddTest("testSqlTokenizer", new Function<string>(TestSqlTokenizer), "");
            AddTest("testSqlValidator", new Function<string>(TestSqlValidator), "");
            StartTestSqlValidator = true;
            return StartTestSqlValidator;
        }
        
        /// <summary>
        /// Each case gives SQL and the expected tokens joined by a bar, and SingleTestSqlTokenizer
        /// returns a message only on mismatch. The cases fix several tokenizer rules: identifiers
        /// may start with an underscore and hold digits, doubled quotes inside a string collapse to
        /// one, comment markers are separate tokens from the comment body, and unsigned exponents
        /// gain a plus sign.
        /// </summary>
        internal string TestSqlTokenizer()
        {
            System.Text.StringBuilder sb = null;
            string TestSqlTokenizer = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("ixBug AS Bug", "ixBug|AS|Bug"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("tablename.ecolumnname", "tablename|.|ecolumnname"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("@Bug ?", "@Bug|?"));
            // _Plugin_4_Bug stays one identifier, while 3_Foo splits into the number 3 and the
            // identifier _Foo. A token that starts with a digit ends before the underscore.
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("_Plugin_4_Bug 3_Foo", "_Plugin_4_Bug|3|_Foo"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("\'Wik!@#$%^+_)iPage\'", "\'Wik!@#$%^+_)iPage\'"));
            // The string literal begins with an escaped quote. The expected token keeps the outer
            // quotes but turns each doubled inner quote into one, giving two quotes at the start
            // and one before tes.
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("\'\'\'quo\'\'tes\'", "\'\'quo\'tes\'"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("fDeleted <> 0 OR ixBug <= 1000 AND ixBug > 0", "fDeleted|<>|0|OR|ixBug|<=|1000|AND|ixBug|>|0"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("Count(*)", "Count|(|*|)"));
            // Numbers may start or end with a dot and may carry an exponent. An exponent without a
            // sign gains a plus: 1e1 and 1E1 both become 1E+1, and .1E1 becomes .1E+1, while
            // 1.0E-1 and 1.E+1 stay as written. The bitwise bar operator appears between two
            // separators, hence three bars in a row.
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("~0 + .1 - 1. * 1.0 / 1e1 % 1E1 | .1E1 & 1.0E-1 ^ 1.E+1", "~|0|+|.1|-|1.|*|1.0|/|1E+1|%|1E+1|||.1E+1|&|1.0E-1|^|1.E+1"));
            // A block comment yields the opening marker, its body with spaces kept, and the
            // closing marker as three tokens.
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("Sum(/* HI MOM */ixBug)", "Sum|(|/*| HI MOM |*/|ixBug|)"));
            // A line comment yields the double dash and then the rest of the line, leading space
            // included, as one token.
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("Sum(Power(ixBug, 2)) -- Comment comment comment", "Sum|(|Power|(|ixBug|,|2|)|)|--| Comment comment comment"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("Sum(Power(ixBug, 2)) + Sum(\'ixBug\')", "Sum|(|Power|(|ixBug|,|2|)|)|+|Sum|(|\'ixBug\'|)"));
            this.AppendLineIfNotEmpty(sb, this.SingleTestSqlTokenizer("(ABS(1 - Bug.hrsElapsed/(0.0001 + ABS(Bug.hrsOrigEst))))", "(|ABS|(|1|-|Bug|.|hrsElapsed|/|(|0.0001|+|ABS|(|Bug|.|hrsOrigEst|)|)|)|)"));
            TestSqlTokenizer = sb.ToString();
            return TestSqlTokenizer;
        }
        
        /// <summary>
        /// Combines the select, where, join-on and order-by groups. Each returns only failure
        /// lines, so an empty result means all of their cases passed.
        /// </summary>
        internal string TestSqlValidator()
        {
            System.Text.StringBuilder sb = null;
            string TestSqlValidator = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestSelect());
            this.AppendLineIfNotEmpty(sb, this.TestWhere());
            this.AppendLineIfNotEmpty(sb, this.TestJoinOn());
            this.AppendLineIfNotEmpty(sb, this.TestOrderBy());
            TestSqlValidator = sb.ToString();
            return TestSqlValidator;
        }
        
        /// <summary>
        /// Cases without a second argument must pass AssertValidSelectList, and cases with false
        /// must be rejected. Accepted are star, aliases, the listed aggregate and scalar functions,
        /// nested parentheses, chained unary signs, and a double dash inside a string literal.
        /// Rejected are trailing comments, unbalanced parentheses or quotes, hash and double-quote
        /// characters, parameters, subqueries, a statement separator, empty input and the tilde
        /// operator.
        /// </summary>
        internal string TestSelect()
        {
            System.Text.StringBuilder sb = null;
            string TestSelect = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect(" * "));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug AS Bug_4_Fool"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("Count(*) AS c"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("MAX(1) + MIN(1) + ABS(1) + AVG(1) + COUNT(1) + SUM(1)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ROUND(1.5, 0) + LEFT(\'foo\', 1) + RIGHT(ixBug, 1)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("MAX(1+-+-1)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("Sum(Round(ixBug, 2))"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("\'ixBug --\'"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("(ABS(1 - Bug.hrsElapsed/(0.0001 + ABS(Bug.hrsOrigEst)))) AS hrs"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug --", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug (", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug \'", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug #", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug \"", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("@ixBug", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("?", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("(?)", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("(max(?))", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("(round(\'foo\', @param))", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("ixBug FROM Bug WHERE foo IN SELECT foo", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("; DELETE FROM Bug", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateSelect("~1", false));
            TestSelect = sb.ToString();
            return TestSelect;
        }
        
        internal string TestWhere()
        {
            System.Text.StringBuilder sb = null;
            string TestWhere = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("1 = 1"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug > 0"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug <> ?"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug = @param"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere(" ixBug >= 0   AnD ( ixBug <> 1 Or ixBug = 1) "));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("sFoo is not null"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("sFoo is null"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("sFoo between \'a\' and \'z\'"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug between 0 and (10 - 3)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug in (1)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug in (1, 2, 3, 4, 5)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug = Round(1.5, 0)"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("not not ixbug is not null"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug = @par@m", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug in 1", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug in (SELECT ixBug FROM Bug)", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug != 0", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug > 0 Or (", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug (", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug = Count(ixBug)", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("ixBug = Count(*)", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateWhere("", false));
            TestWhere = sb.ToString();
            return TestWhere;
        }
        
        /// <summary>
        /// Each case passes the condition, the tables already on the left, and the table being
        /// joined. Passing conditions mention both a left table and the joined one, including
        /// aliased self-joins such as L and R. Rejected are a constant condition, one naming only a
        /// left table, and ones naming Person when it is not among the joined tables.
        /// </summary>
        internal string TestJoinOn()
        {
            System.Text.StringBuilder sb = null;
            string TestJoinOn = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("Bug.ixBug = BugEvent.ixBug", new string[] {
                            "Person",
                            SEARCH_TYPE_BUG}, "BugEvent"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("NOT 1=1 AND (Bug.ixBug = 0 OR BugEvent.ixBug = 0)", new string[] {
                            SEARCH_TYPE_BUG}, "BugEvent"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("L.ixBug = R.ixBug", new string[] {
                            "Bug AS L"}, "Bug AS R"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("1=1", new string[] {
                            SEARCH_TYPE_BUG}, "BugEvent", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("Bug.ixBug = 0", new string[] {
                            SEARCH_TYPE_BUG}, "BugEvent", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("Bug.ixBug = Person.ixPerson", new string[] {
                            SEARCH_TYPE_BUG}, "BugEvent", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateJoinOn("BugEvent.ixBug = Person.ixPerson", new string[] {
                            SEARCH_TYPE_BUG}, "BugEvent", false));
            TestJoinOn = sb.ToString();
            return TestJoinOn;
        }
        
        /// <summary>
        /// Column numbers and table-qualified columns pass, with or without ASC or DESC. An
        /// unqualified column name fails, as do two direction words in a row.
        /// </summary>
        internal string TestOrderBy()
        {
            System.Text.StringBuilder sb = null;
            string TestOrderBy = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("1"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("Bug.ixBug"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("1 ASC"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("Bug.ixBug DESC"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("ixBug", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("ixBug DESC", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateOrderBy("ixBug ASC DESC", false));
            TestOrderBy = sb.ToString();
            return TestOrderBy;
        }
        
        /// <summary>
        /// Only a bare or table-qualified column passes. A trailing dot, arithmetic and parentheses
        /// are rejected, with failures reported the same way as the other groups.
        /// </summary>
        internal string TestGroupBy()
        {
            System.Text.StringBuilder sb = null;
            string TestGroupBy = null;
            sb = new System.Text.StringBuilder();
            this.AppendLineIfNotEmpty(sb, this.TestValidateGroupBy("ixBug"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateGroupBy("Bug.ixBug"));
            this.AppendLineIfNotEmpty(sb, this.TestValidateGroupBy("Bug.", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateGroupBy("ixBug + 1", false));
            this.AppendLineIfNotEmpty(sb, this.TestValidateGroupBy("(ixBug)", false));
            TestGroupBy = sb.ToString();
            return TestGroupBy;
        }
        
        /// <summary>
        /// Joins the token list with a bar and compares it with the expected text. On a match the
        /// result stays null, which AppendLineIfNotEmpty skips. On a mismatch it returns the input
        /// and the actual joined tokens, each in quotes.
        /// </summary>
        internal string SingleTestSqlTokenizer(string sSql, string sExpected)
        {
            string sActual = null;
            string SingleTestSqlTokenizer = null;
            sActual = Strings.Join(ObdaLor.DrataRa.Database.CSqlTokenizer.TokenizeSql(sSql).ToArray(), "|");
            if ((sActual != sExpected)) {
                SingleTestSqlTokenizer = (((("\'" + sSql) 
                            + "\' => \'") 
                            + (sActual + "\'")));
            }
            return SingleTestSqlTokenizer;
        }
        
        /// <summary>
        /// fValid defaults to true when omitted. The validator rejects only by throwing, so the
        /// outcome comes from whether the call returned. A return when fValid is false gives a
        /// message without a reason. A throw when fValid is true gives a message with the exception
        /// text. Either expected outcome leaves null.
        /// </summary>
        internal string TestValidateSelect(string sSql, System.Nullable<bool> fValid = default(System.Nullable<bool>))
        {
            string TestValidateSelect = null;
            if ((!fValid.HasValue)) {
                fValid = true;
            }
            try {
                ObdaLor.DrataRa.Database.CSqlValidator.AssertValidSelectList(sSql);
                if ((!fValid.Value)) {
                    TestValidateSelect = Strings.FormatString("SELECT: {0}", sSql);
                }
            }
            catch (System.Exception e) {
                if (fValid.Value) {
                    TestValidateSelect = Strings.FormatString("SELECT: {0} ({1})", sSql, e.Message);
                }
            }
            return TestValidateSelect;
        }
        
        /// <summary>
        /// Same scheme as TestValidateSelect, calling AssertValidWhereList and using the WHERE
        /// prefix in its messages.
        /// </summary>
        internal string TestValidateWhere(string sSql, System.Nullable<bool> fValid = default(System.Nullable<bool>))
        {
            string TestValidateWhere = null;
            if ((!fValid.HasValue)) {
                fValid = true;
            }
            try {
                ObdaLor.DrataRa.Database.CSqlValidator.AssertValidWhereList(sSql);
                if ((!fValid.Value)) {
                    TestValidateWhere = Strings.FormatString("WHERE: {0}", sSql);
                }
            }
            catch (System.Exception e) {
                if (fValid.Value) {
                    TestValidateWhere = Strings.FormatString("WHERE: {0} ({1})", sSql, e.Message);
                }
            }
            return TestValidateWhere;
        }
        
        /// <summary>
        /// Same scheme, passing the left tables and the joined table through to
        /// AssertValidJoinOnList. Only the condition text appears in a failure message.
        /// </summary>
        internal string TestValidateJoinOn(string sSql, string[] rgsTablesLeft, string sTableRight, System.Nullable<bool> fValid = default(System.Nullable<bool>))
        {
            string TestValidateJoinOn = null;
            if ((!fValid.HasValue)) {
                fValid = true;
            }
            try {
                ObdaLor.DrataRa.Database.CSqlValidator.AssertValidJoinOnList(sSql, rgsTablesLeft, sTableRight);
                if ((!fValid.Value)) {
                    TestValidateJoinOn = Strings.FormatString("JOIN ON: {0}", sSql);
                }
            }
            catch (System.Exception e) {
                if (fValid.Value) {
                    TestValidateJoinOn = Strings.FormatString("JOIN ON: {0} ({1})", sSql, e.Message);
                }
            }
            return TestValidateJoinOn;
        }
        
        /// <summary>
        /// Same scheme, calling AssertValidOrderByList and using the ORDER BY prefix.
        /// </summary>
        internal string TestValidateOrderBy(string sSql, System.Nullable<bool> fValid = default(System.Nullable<bool>))
        {
            string TestValidateOrderBy = null;
            if ((!fValid.HasValue)) {
                fValid = true;
            }
            try {
                ObdaLor.DrataRa.Database.CSqlValidator.AssertValidOrderByList(sSql);
                if ((!fValid.Value)) {
                    TestValidateOrderBy = Strings.FormatString("ORDER BY: {0}", sSql);
                }
            }
            catch (System.Exception e) {
                if (fValid.Value) {
                    TestValidateOrderBy = Strings.FormatString("ORDER BY: {0} ({1})", sSql, e.Message);
                }
            }
            return TestValidateOrderBy;
        }
        
        /// <summary>
        /// Same scheme, calling AssertValidGroupByList and using the GROUP BY prefix.
        /// </summary>
        internal string TestValidateGroupBy(string sSql, System.Nullable<bool> fValid = default(System.Nullable<bool>))
        {
            string TestValidateGroupBy = null;
            if ((!fValid.HasValue)) {
                fValid = true;
            }
            try {
                ObdaLor.DrataRa.Database.CSqlValidator.AssertValidGroupByList(sSql);
                if ((!fValid.Value)) {
                    TestValidateGroupBy = Strings.FormatString("GROUP BY: {0}", sSql);
                }
            }
            catch (System.Exception e) {
                if (fValid.Value) {
                    TestValidateGroupBy = Strings.FormatString("GROUP BY: {0} ({1})", sSql, e.Message);
                }
            }
            return TestValidateGroupBy;
        }
        
        /// <summary>
        /// Appends s followed by an HTML break tag, skipping null and empty strings. Passing
        /// helpers therefore add nothing, and collected failures show one per line on a page.
        /// </summary>
        internal void AppendLineIfNotEmpty(System.Text.StringBuilder sb, string s)
        {
            if (((s != null) 
                        && (s != ""))) {
                sb.Append((s + "<br/>"));
            }
        }
        
        internal void testSqlValidator_was()
        {
        }
        
        /// <summary>
        /// Registers TestCQuery with an empty expected result; always returns true.
        /// </summary>
        internal bool StartTestCQuery()
        {
            bool StartTestCQuery = false;
            AddTest("testCQuery", new Function<string>(TestCQuery), "");
            StartTestCQuery = true;
            return StartTestCQuery;
        }
        
        /// <summary>
        /// Builds three queries on Person and compares each generated sSQL with an expected string
        /// through expectQuery. expectQuery is a lambda created from Lambda_TestCQuery_167 with
        /// this instance, and its results go through AppendLineIfNotEmpty like the other helpers.
        /// The expected text depends on which database flag is set.
        /// </summary>
        internal string TestCQuery()
        {
            Function<string, string, string> expectQuery = null;
            System.Text.StringBuilder sb = null;
            ObdaLor.DrataRa.Database.CSelectQuery select = null;
            string TestCQuery = null;
            expectQuery = new ObdaLor.DrataRa.__Global.Lambda_TestCQuery_167().__Create(this);
            sb = new System.Text.StringBuilder();
            select = new CSelectQuery("Person");
            // The quoted @sFullName sits inside a string literal, and no value is set, so it must
            // appear unchanged in the generated SQL.
            select.AddWhere("Person.sFullName=\'@sFullName\'");
            this.AppendLineIfNotEmpty(sb, expectQuery(select.GetCommand().sSQL, " SELECT  *  FROM  Person  WHERE ( Person.sFullName=\'@sFullName\' )"));
            select = new CSelectQuery("Person");
            select.AddWhere("Person.sFullName=@sFullName");
            select.SetParamString("sFullName", "CLOSED");
            // When g_fMySQL or g_fMSSQL is set, the parameter becomes a ?. Otherwise the SQL gains
            // a PARAMETERS declaration, and the name gets a _parameter0 suffix typed as String.
            if ((this.g_fMySQL || this.g_fMSSQL)) {
                this.AppendLineIfNotEmpty(sb, expectQuery(select.GetCommand().sSQL, " SELECT  *  FROM  Person  WHERE ( Person.sFullName=? )"));
            }
            else {
                this.AppendLineIfNotEmpty(sb, expectQuery(select.GetCommand().sSQL, " PARAMETERS @sFullName_parameter0 String;  SELECT  *  FROM  Person  WHERE ( Person.sFullName=@sFullName_parameter0 )"));
            }
            select = new CSelectQuery("Person");
            // Checks that arithmetic after a parameter survives the rewrite: +1 must follow ? or
            // @ixPerson_parameter0, and SetParamInt declares the type Integer.
            select.AddWhere("Person.ixPerson=@ixPerson+1");
            select.SetParamInt("ixPerson", 0);
            if ((this.g_fMySQL || this.g_fMSSQL)) {
                this.AppendLineIfNotEmpty(sb, expectQuery(select.GetCommand().sSQL, " SELECT  *  FROM  Person  WHERE ( Person.ixPerson=?+1 )"));
            }
            else {
                this.AppendLineIfNotEmpty(sb, expectQuery(select.GetCommand().sSQL, " PARAMETERS @ixPerson_parameter0 Integer;  SELECT  *  FROM  Person  WHERE ( Person.ixPerson=@ixPerson_parameter0+1 )"));
            }
            TestCQuery = sb.ToString();
            return TestCQuery;
        }
        
        internal void testCQuery_was()
        {
        }
        
        /// <summary>
        /// Registers TestNestedSetResult with expected result OK; always returns true.
        /// </summary>
        internal bool StartTestNestedSetResult()
        {
            bool StartTestNestedSetResult = false;
            AddTest("testNestedSetResult", new Function<string>(TestNestedSetResult), "OK");
            StartTestNestedSetResult = true;
            return StartTestNestedSetResult;
        }
    }
}
