/*
 * Sets up each request and holds in-process self-tests for the global object. The test methods
 * build fixed inputs and pass them to routines for condensing nested sets, checking permissions,
 * cleaning category and status, escaping LDAP text and sorting graphs. Each test returns a string,
 * which AddTest compares to an expected value. For startup, StartPreHeader calls
 * InitializeDrataRa, which loads g_config, opens dbGlobal, checks database version, license, DB
 * copy and heartbeat state, and creates g_oFragmentCache. ClearBySQL later reads that cache. These
 * steps share global fields, so configuration must load before the database connection opens, and
 * ClearBySQL does nothing until the cache exists.
 */
using ObdaLor.Licensing;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using Wasabi.Runtime;
using System.Collections;
using System;

namespace ObdaLor.DrataRa
{
    internal partial class __Global : Wasabi.Runtime.GlobalBase
    {
        /// <summary>
        /// Compiled on the first ClearBySQL call and reused by later calls on this instance;
        /// matches UPDATE, INSERT INTO and DELETE FROM statements.
        /// </summary>
        private Wasabi.Runtime.RegExp reClearBySQLDependencyTable;
        /// <summary>
        /// Also compiled on the first ClearBySQL call; matches SELECT statements and captures the
        /// table after the first FROM.
        /// </summary>
        private Wasabi.Runtime.RegExp reClearBySQLKeysetTable;

        /// <summary>
        /// Returns "OK" only if every check passes. The first failed check returns the empty
        /// string, so the result does not show which check failed.
        /// </summary>
        internal System.String TestNestedSetResult()
        {
            System.Collections.ArrayList aNested;

            System.String sResult;

            sResult = "";

            aNested = new System.Collections.ArrayList();
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 0, 5));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 6, 8));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 2, 6));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 50, 100));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, JS_MULTIFILE, 99));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 600, 600));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 98, COLTYPE_DG_COUNT_REPLIES));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 0, 3));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 15, 18));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 16, 19));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 17, 20));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 16, 25));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, COLTYPE_DG_GROUP, COLTYPE_DG_GROUP));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 9999, 0, 99998));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 9999, 1, 99997));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 600, 605));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 9999, 2, 99999));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 98, 109));
            // Overlapping or touching intervals with the same root merge into one, even when they
            // are far apart in the list. For root 1234, (0,5) and (2,6) merge into 0..6, and (6,8)
            // touches at 6, giving the expected 0..8. (600,600) from the middle of the list joins
            // (600,605) from near the end. The checks also need output sorted by root and then by
            // left bound: first all 1234 ranges, then 4321, then 9999. For 4321, (15,18), (16,19),
            // (17,20) and (16,25) become 15..25.
            aNested = CondenseNestedSetResultsForDescendents(aNested);
            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[0])), 1234, 0, 8))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[1])), 1234, 50, COLTYPE_DG_COUNT_REPLIES))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[2])), 1234, 600, 605))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[3])), 4321, 15, 25))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[4])), 4321, 98, 109))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[5])), 9999, 0, 99999))
                return sResult;

            // Second case: five entries with only two distinct roots must reduce to exactly one
            // entry per root. The output is ordered by root, 1234 before 4321, even though 4321
            // comes first in the input.
            aNested = new System.Collections.ArrayList();
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 1, 1));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 1, 1));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 1, 1));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 1234, 1, 1));
            aNested.Add(new CNestedSetQueryResult(-1, -1, 4321, 1, 1));
            aNested = CondenseNestedSetResultsForEntireFamily(aNested);
            if (aNested.Count != 2)
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[0])), 1234, 1, 1))
                return sResult;

            if (!TestSingleResult(((CNestedSetQueryResult)(aNested[1])), 4321, 1, 1))
                return sResult;

            sResult = "OK";
            return sResult;
        }

        /// <summary>
        /// True only when the root and both set bounds all equal the expected values.
        /// </summary>
        internal System.Boolean TestSingleResult(ObdaLor.DrataRa.CNestedSetQueryResult resultNested, System.Int32 ixBugRoot, System.Int32 iSetLeft, System.Int32 iSetRight)
        {
            System.Boolean TestSingleResult;

            TestSingleResult = false;
            TestSingleResult = resultNested.ixBugRoot == ixBugRoot && resultNested.iSetLeft == iSetLeft && resultNested.iSetRight == iSetRight;
            return TestSingleResult;
        }

        internal void testNestedSetResult_was()
        {
        }

        internal void StartTestHeartbeatPermissions()
        {
            // The expected output is empty, so the test passes only when TestHeartbeatPermissions
            // logs nothing.
            AddTest("testHeartbeatPermissions", new Wasabi.Runtime.Functional.Function<System.String>(TestHeartbeatPermissions), "", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
        }

        /// <summary>
        /// Checks that the maintenance service person has full rights. Each condition logs a line
        /// only when it deviates from the expected value (id -2, readable, administrator, site
        /// admin, Administrator level, can see cases, section admin of every listed section). An
        /// empty string therefore means success, and any text lists the deviations.
        /// </summary>
        internal System.String TestHeartbeatPermissions()
        {
            System.Text.StringBuilder sb;
            Wasabi.Runtime.Functional.Sub<System.String> log;

            System.String sResult;
            ObdaLor.DrataRa.CPerson person;

            sb = new System.Text.StringBuilder();
            // Each message ends with "<br/>" so the joined log shows as separate lines in HTML.
            log = delegate (System.String m) {
                    sb.Append(m + "<br/>");
                }
            ;
            person = CPerson.GetMaintenanceServicePerson();
            if (person.ixPerson != -2)
                log("person.ixPerson = " + person.ixPerson);

            if (person.IsReadable())
                log("person.IsReadable = True");

            if (!person.fAdministrator)
                log("person.fAdministrator = False");

            if (!person.IsSiteAdmin())
                log("person.IsSiteAdmin() = False");

            if (person.GetPermissionLevel() != PermissionLevel.Administrator)
                log("person.GetPermissionLevel = " + Conversion.CStr(person.GetPermissionLevel()));

            if (!person.CanSeeCases())
                log("person.CanSeeCases() = False");

            if (!person.IsSectionAdminOfAny(ACLSection.DiscussGroup))
                log("person.IsSectionAdminOfAny(DiscussGroup) = False");

            if (!person.IsSectionAdminOfAny(ACLSection.Mailbox))
                log("person.IsSectionAdminOfAny(Mailbox) = False");

            if (!person.IsSectionAdminOfAny(ACLSection.Project))
                log("person.IsSectionAdminOfAny(Project) = False");

            if (!person.IsSectionAdminOfAny(ACLSection.Wiki))
                log("person.IsSectionAdminOfAny(Wiki) = False");

            // Repeats the checks for id -2 using the global helpers, which take a person id
            // instead of a CPerson. The helpers must agree with the object methods: admin and
            // normal user, but not community or virtual.
            if (!IsAdmin(-2))
                log("IsAdmin(-2) = False");

            if (!IsNormalUser(-2))
                log("IsNormalUser(-2) = False");

            if (IsCommunityUser(-2))
                log("IsCommunityUser(-2) = True");

            if (IsVirtualUser(-2))
                log("IsVirtualUser(-2) = True");

            if (!CanSeeCases(-2))
                log("CanSeeCases(-2) = False");

            sResult = sCrToBr(sb.ToString());
            return sResult;
        }

        internal void testHeartbeatPermissions_was()
        {
        }

        /// <summary>
        /// Registers no tests and only reports success.
        /// </summary>
        internal System.Boolean StartTestWorkflow()
        {
            System.Boolean StartTestWorkflow;

            StartTestWorkflow = true;
            return StartTestWorkflow;
        }

        /// <summary>
        /// Tests every combination. The loops cover each category id plus -1, each status id plus
        /// -1, an original value of either -2 or the current id for both fields, and every
        /// BugAction value. After CBug.UnitTest_CleanDataCategoryAndStatus runs, the status left on
        /// the bug must exist and belong to the bug's category. With C categories, S statuses and A
        /// actions, that is (C+1)*(S+1)*2*2*A runs. An empty result means every run passed.
        /// </summary>
        internal System.String TestCleanDataCategoryAndStatus()
        {
            CStatusQuery quStatuses;
            CCategoryQuery quCategories;
            System.Collections.ArrayList alStatusIds;
            System.Collections.ArrayList alCategoryIds;
            System.Object oActionCreate;
            System.Type actionType;
            System.Text.StringBuilder sbErrors;

            BugAction nAction;
            System.Int32 ixCategory;
            System.Int32 ixStatus;
            CBug bug;

            System.Int32 ixCategoryOrig;
            System.Int32 ixStatusOrig;

            CStatus statusRow;

            System.String sResult;

            quStatuses = new CStatusQuery();
            quCategories = new CCategoryQuery();
            alStatusIds = new System.Collections.ArrayList();
            alCategoryIds = new System.Collections.ArrayList();
            // -1 goes in first, so unset category and status ids are exercised along with the real
            // ids from the queries.
            alStatusIds.Add(-1);
            alCategoryIds.Add(-1);
            alStatusIds.AddRange(quStatuses.ListIds());
            alCategoryIds.AddRange(quCategories.ListIds());
            // The enum type is taken from a value, so Enum.GetValues below yields every BugAction
            // member.
            oActionCreate = BugAction.Create;
            actionType = oActionCreate.GetType();
            sbErrors = new System.Text.StringBuilder();
            // One bug object is reused. The four fields the cleanup reads are reset at the start
            // of every innermost iteration.
            bug = new CBug();
            foreach (System.Int32 category in alCategoryIds)
            {
                ixCategory = category;
                foreach (System.Int32 status in alStatusIds)
                {
                    ixStatus = status;
                    foreach (System.Int32 origCategory in new System.Int32[] { -2, ixCategory })
                    {
                        ixCategoryOrig = origCategory;
                        foreach (System.Int32 origStatus in new System.Int32[] { -2, ixStatus })
                        {
                            ixStatusOrig = origStatus;
                            foreach (BugAction action in System.Enum.GetValues(actionType))
                            {
                                nAction = action;
                                bug.ixCategoryOrig = ixCategoryOrig;
                                bug.ixStatusOrig = ixStatusOrig;
                                bug.ixCategory = ixCategory;
                                bug.ixStatus = ixStatus;
                                CBug.UnitTest_CleanDataCategoryAndStatus(bug, nAction);
                                statusRow = CStatus.GetStatus(bug.ixStatus);
                                // A missing status row counts as a failure. Otherwise the status
                                // row's category is reported as "expected", and the bug's category
                                // after cleanup as "found", together with the inputs that produced
                                // it.
                                if (statusRow == null)
                                    AppendLineIfNotEmpty(sbErrors, Strings.FormatString("FAIL - CStatus.GetStatus({0}) returned null.", bug.ixStatus));
                                else if (statusRow.ixCategory != bug.ixCategory)
                                    AppendLineIfNotEmpty(sbErrors, Strings.FormatString("FAIL - Expected ixCategory {0}, found {1} (ixCategoryOrig={2}, ixStatusOrig={3}, ixCategory={4}, ixStatus={5}, nBugAction={6})", statusRow.ixCategory, bug.ixCategory, ixCategoryOrig, ixStatusOrig, ixCategory, ixStatus, nAction));
                            }
                        }
                    }
                }
            }
            sResult = sbErrors.ToString();
            return sResult;
        }

        internal void testWorkflow_was()
        {
        }

        internal System.Boolean StartTestLdap()
        {
            System.Boolean StartTestLdap;

            // The escaped results, joined, must equal testLdapFilterEscapeExpected exactly,
            // including order and separators.
            AddTest("testLdapFilterEscape", new Wasabi.Runtime.Functional.Function<System.String>(testLdapFilterEscape), testLdapFilterEscapeExpected, default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            StartTestLdap = true;
            return StartTestLdap;
        }

        internal System.String testLdapFilterEscape()
        {
            System.String[] asEscaped;

            System.String sResult;

            // The inputs run from plain text to strings holding characters that are special in
            // LDAP search filters under RFC 4515: parentheses, asterisk, backslash and a trailing
            // NUL, plus a slash and underscores. Each string is escaped on its own and the results
            // are joined with ", " in input order.
            asEscaped = ObdaLor.Core.Arrays.MapString(new System.String[]{ "example", "example_guy", Strings.Chr(COLTYPE_WP_LAST_COMMENT) + "xample_Guy", "Example\\Guy", "E(x)a/m\\ple*G(u)y" + "\0" }, delegate (System.String s) {
                    return LdapEscape(s);
                }
            );
            sResult = Strings.Join(asEscaped, ", ");
            return sResult;
        }

        internal void testLDAP_was()
        {
        }

        internal System.Boolean StartTestCGraph()
        {
            System.Boolean StartTestCGraph;

            // Each expected value is either nodes in topological order joined by commas, as
            // testCGraph produces, or the exact exception message for a cycle or an edge naming an
            // unknown node. An empty graph is expected to produce an empty string.
            AddTest("testCGraphEmpty", new Lambda_StartTestCGraph_170().__Create(this)
            , "", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphOne", new Lambda_StartTestCGraph_171().__Create(this)
            , "0", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphOneCycle", new Lambda_StartTestCGraph_172().__Create(this)
            , "Cycle detected in graph.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphEmptyUnknown", new Lambda_StartTestCGraph_173().__Create(this)
            , "Adjacency list contains node not in node list.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphAB", new Lambda_StartTestCGraph_174().__Create(this)
            , "0,1", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphABDep", new Lambda_StartTestCGraph_175().__Create(this)
            , "0,1", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphABDepCycle", new Lambda_StartTestCGraph_176().__Create(this)
            , "Cycle detected in graph.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphABDepReverse", new Lambda_StartTestCGraph_177().__Create(this)
            , "1,0", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphThreeCycle", new Lambda_StartTestCGraph_178().__Create(this)
            , "Cycle detected in graph.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphReverse", new Lambda_StartTestCGraph_179().__Create(this)
            , "5,4,3,2,1,0", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphAlmostReverse", new Lambda_StartTestCGraph_180().__Create(this)
            , "5,4,3,1,0,2", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphCycle", new Lambda_StartTestCGraph_181().__Create(this)
            , "Cycle detected in graph.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphEdgeSourceUnknown", new Lambda_StartTestCGraph_182().__Create(this)
            , "Adjacency list contains node not in node list.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            AddTest("testCGraphEdgeDestUnknown", new Lambda_StartTestCGraph_183().__Create(this)
            , "Adjacency list contains node not in node list.", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>));
            StartTestCGraph = true;
            return StartTestCGraph;
        }

        /// <summary>
        /// Exceptions are turned into their message text, so failure cases can be compared as plain
        /// strings like successful sorts. This covers parse errors from ParseCGraphTest and errors
        /// thrown by TopoSort.
        /// </summary>
        internal System.String testCGraph(System.String s)
        {
            System.String sResult;

            try{
            	sResult = Strings.Join(ParseCGraphTest(s).TopoSort(), ",");
            }catch(System.Exception ex){
            	sResult = ex.Message;
            }
            return sResult;
        }

        /// <summary>
        /// Parses "nodes#adjacency". Nodes are a comma list of integers. Adjacency entries are
        /// separated by "|", each written "node:dest,dest". For example "0,1#0:1" gives nodes [0,1]
        /// and an adjacency entry from key 0 to [1]. Input without "#" fails when the second half
        /// is read, a repeated source node makes Hashtable.Add throw, and non-numeric items make
        /// Convert.ToInt32 throw; testCGraph reports each of these as a message.
        /// </summary>
        internal ObdaLor.DrataRa.CGraphInt32 ParseCGraphTest(System.String s)
        {
            Wasabi.Runtime.Functional.Function<System.String[], System.Int32[]> MapStringArrayToIntArray;

            System.Collections.Hashtable htAdjacency;
            System.String[] sBoth;

            System.Int32[] anNodes;
            System.String sAdjacencyItem;

            System.String[] sHalves;

            ObdaLor.DrataRa.CGraphInt32 ParseCGraphTest;

            // Converts each string element in order with Convert.ToInt32, keeping the array
            // length.
            MapStringArrayToIntArray = delegate (System.String[] sArray) {
                    System.Int32[] anItems = new System.Int32[sArray.Length];
                    for (System.Int32 iItem = 0; iItem < sArray.Length; iItem++)
                        anItems[iItem] = System.Convert.ToInt32(sArray[iItem]);
                    return anItems;
                }
            ;
            htAdjacency = new System.Collections.Hashtable();
            sBoth = Strings.Split(s, "#", default(System.Nullable<System.Int32>), default(System.Nullable<System.Int32>));
            anNodes = MapStringArrayToIntArray(Strings.Split(sBoth[0], ",", default(System.Nullable<System.Int32>), default(System.Nullable<System.Int32>)));
            foreach (System.String sItem in Strings.Split(sBoth[1], "|", default(System.Nullable<System.Int32>), default(System.Nullable<System.Int32>)))
            {
                sAdjacencyItem = sItem;
                sHalves = Strings.Split(sAdjacencyItem, ":", default(System.Nullable<System.Int32>), default(System.Nullable<System.Int32>));
                // The source half is converted with CLng and used as the hashtable key; the
                // destination half becomes an Int32 array.
                htAdjacency.Add(Conversion.CLng(sHalves[0]), MapStringArrayToIntArray(Strings.Split(sHalves[1], ",", default(System.Nullable<System.Int32>), default(System.Nullable<System.Int32>))));
            }
            ParseCGraphTest = new CGraphInt32(anNodes, htAdjacency);
            return ParseCGraphTest;
        }

        internal void testCGraph_was()
        {
        }

        internal void SetupConfigGlobal()
        {
            // Replaces any earlier configuration. It must run before SetupDBGlobal, which reads
            // the connection string from g_config.
            g_config = new CSiteConfiguration();
            g_config.LoadFromReg();
        }

        /// <summary>
        /// Opens the shared connection dbGlobal and sets the database-dependent globals. Returns
        /// false only when Open fails. In that case, if fShowUI is set, it loads the language and
        /// shows NoDatabase with the error number and description.
        /// </summary>
        internal System.Boolean SetupDBGlobal(System.Boolean fShowUI)
        {
            Wasabi.Runtime.Error error;

            System.String description = null;

            System.Boolean SetupDBGlobal;

            SetupDBGlobal = false;
            dbGlobal = new Wasabi.Runtime.ADO.Connection();
            error = new Wasabi.Runtime.Error();
            // Resume mode makes each guarded step record its exception in error instead of
            // throwing. The error number after Open then decides the path.
            error.Resume = true;
            try{
            	dbGlobal.Open(g_config.sConnectionString);
            }catch(System.Exception ex){
            	error.LoadFromException(ex);
            }
            try{
            	// A non-zero number means Open failed. The method returns before the timeout,
            	// flags and dialect globals below are set, so those keep their earlier values.
            	if (error.Number != 0)
            	{
            		try{
            			if (fShowUI)
            			{
            				try{
            					description = error.Number + ": " + error.Description;
            				}catch(System.Exception ex){
            					error.LoadFromException(ex);
            				}
            				try{
            					LoadLanguage();
            				}catch(System.Exception ex){
            					error.LoadFromException(ex);
            				}
            				try{
            					NoDatabase(description);
            				}catch(System.Exception ex){
            					error.LoadFromException(ex);
            				}
            			}
            		}catch(System.Exception ex){
            			error.LoadFromException(ex);
            		}
            		return SetupDBGlobal;
            	}
            }catch(System.Exception ex){
            	error.LoadFromException(ex);
            }
            try{
            	// ADO CommandTimeout is in seconds, so commands on this connection may run for up
            	// to two minutes.
            	dbGlobal.CommandTimeout = 120;
            }catch(System.Exception ex){
            	error.LoadFromException(ex);
            }
            // Ends resume mode and discards the recorded errors, so failures in later steps
            // propagate normally.
            error.Resume = false;
            error.Clear();
            g_DiscussCookie = DiscussCookie();
            g_fIE4 = TestIE4();
            g_fHiddenSpans = TestHiddenSpans();
            g_fExpert = false;
            g_fAdmin = false;
            // The default character value is replaced with 200 only when the connection is MySQL.
            g_UnicodeChar = COLTYPE_WP_LAST_EDITOR;
            // The dialect flags come from the open connection. AssertCorrectDBVersion and
            // InitializeDrataRa branch on them, so they must be set before those calls.
            g_fMSSQL = IsSQLServer(dbGlobal);
            g_fMySQL = IsMySQL(dbGlobal);
            g_fSqlite = IsSqlite(dbGlobal);
            if (g_fMySQL)
                g_UnicodeChar = 200;

            // Runs last, because it queries through dbGlobal and reads g_fMySQL and g_fSqlite.
            AssertCorrectDBVersion(fShowUI);
            SetupDBGlobal = true;
            return SetupDBGlobal;
        }

        /// <summary>
        /// Ends the response when the MySQL server is older than 5.0.45; the message is written
        /// only when fShowUI is set. The check is skipped entirely when fDisableMySQLVersionCheck
        /// is set or the connection is not MySQL.
        /// </summary>
        internal void AssertCorrectDBVersion(System.Boolean fShowUI)
        {
            CCmd cmd;
            Wasabi.Runtime.ADO.RecordSet rs;
            System.String sMySqlVersion;

            Wasabi.Runtime.RegExp regex;

            Wasabi.Runtime.MatchCollection matches;

            System.String sMinSupportedMySQLVersion;

            if (ReadSpecialConfigFlag("fDisableMySQLVersionCheck", default(System.Nullable<System.Boolean>), default(System.Nullable<System.Boolean>)))
                return;

            if (g_fMySQL && !g_fSqlite)
            {
                cmd = GetCmd("SELECT VERSION() AS sVers", "");
                rs = cmd.Execute();
                sMySqlVersion = ((System.String)(rs["sVers"].Value));
                regex = new Wasabi.Runtime.RegExp();
                regex.Global = true;
                // Keeps only the leading run of digits and dots. For example, "5.0.41-community"
                // becomes "5.0.41", which compares below "5.0.45", so the response ends. A version
                // string that does not start with a digit gives no match, and no check is made.
                regex.Pattern = "^([0-9.]+)";
                matches = regex.Execute(sMySqlVersion);
                if (sizeOfMatches(matches) > 0)
                {
                    sMySqlVersion = GetSubMatchAt(0, GetMatchAt(0, matches));
                    sMinSupportedMySQLVersion = "5.0.45";
                    if (VersionCompare(sMySqlVersion, sMinSupportedMySQLVersion) < 0)
                    {
                        if (fShowUI)
                            Response.Write("Your MySQL version number " + UnicodeClean(sMySqlVersion) + " is not supported.  Please upgrade to " + sMinSupportedMySQLVersion + " or greater.");

                        // Runs whether or not the message was written, so an unsupported server
                        // stops the request even for requests without UI.
                        Response.End();
                    }
                }
            }
        }

        internal void InitializeMinimalDrataRa()
        {
            // Loads config and opens the database without UI. The success flag from SetupDBGlobal
            // is ignored here.
            SetupConfigGlobal();
            SetupDBGlobal(false);
        }

        /// <summary>
        /// Runs the full startup. Steps: config, database, redirect base and mail setting,
        /// language, fragment cache, cookie test. Then, unless the page is setupUpgradeDB: database
        /// version checks, conversion, license, current-user flags, DB copy, heartbeat notice and
        /// the deprecated-database notice. It returns false early only when fShowUI is off and the
        /// database state would need an interactive page; otherwise it returns true.
        /// </summary>
        internal System.Boolean InitializeDrataRa(System.Boolean fShowUI)
        {
            System.String sDrataRaLicenseMessage;

            CDBCopier oDBCopier;
            System.Boolean fDBNeedsCopy;
            CNotification notification;
            System.DateTime dateLastHeartbeat;

            CSetting setting;
            System.Boolean fSeenAccessNote;
            CNotification notificationAccess;

            System.Boolean InitializeDrataRa;

            InitializeDrataRa = false;
            SetupConfigGlobal();
            if (!SetupDBGlobal(fShowUI))
                Response.End();

            if (dbGlobal != null)
                g_config.LoadFromDB();

            Response.SetRedirectBase(g_config.sRedirectBase);
            Wasabi.Runtime.Mail.MailMessage.fDisableEmailLinesTooLongFix = ReadSpecialConfigFlag("fDisableEmailLinesTooLongFix", default(System.Nullable<System.Boolean>), true);
            // Language is skipped during setupUpgradeDB and when the database version is at most
            // 100.
            if (!(StartedBySetupUpgradeDB() || DBVersion() <= 100))
                LoadLanguage();

            g_oFragmentCache = new CFragmentCache();
            SetCookieTest();
            if (dbGlobal != null && !StartedBySetupUpgradeDB())
            {
                // A heartbeat request against a mismatched schema version goes to CompleteNoWork.
                // Other requests go to InvalidDatabase when the database is older than DB_VERSION,
                // or DBVerTooHigh when it is newer.
                if (DBVersion() != DB_VERSION && StartedByHeartbeat())
                {
                    if (!fShowUI)
                        return InitializeDrataRa;

                    CompleteNoWork();
                }
                else if (DBVersion() < DB_VERSION)
                {
                    if (!fShowUI)
                        return InitializeDrataRa;

                    LoadSiteLanguage();
                    InvalidDatabase();
                }
                else if (DBVersion() > DB_VERSION)
                {
                    if (!fShowUI)
                        return InitializeDrataRa;

                    LoadLanguage();
                    DBVerTooHigh();
                }
                // Reached after the version branches whatever their outcome, provided none of them
                // returned early.
                ConvertDBIfNecessary();
                try{
                	// A license read failure with the trimmed, case-insensitive message "access
                	// denied" shows an error page, but only when UI is allowed. Every other
                	// failure, and every failure without UI, is rethrown.
                	sDrataRaLicenseMessage = License.GetLicenseStrInfo(dbGlobal);
                }catch(System.Exception ex){
                	if (fShowUI && Strings.LCase(Strings.Trim(ex.Message)) == "access denied")
                		PreheaderDie(ex.Message, FB_ERROR_WMI_ACCESS_DENIED);
                	else
                		throw;
                }
                // The expert and admin flags are read from the current user only for normal users;
                // otherwise they keep the false values set in SetupDBGlobal.
                if (IsNormalUser())
                {
                    g_fExpert = GetMe().fExpert;
                    g_fAdmin = GetMe().fAdministrator;
                }
                oDBCopier = new CDBCopier();
                fDBNeedsCopy = oDBCopier.Load();
                // The copy interface is shown only when a copy is pending and the request is not a
                // heartbeat, trial or download-trial page. g_fInDBCopy is set first so other code
                // can see that a copy is in progress.
                if (fDBNeedsCopy && !StartedByHeartbeat() && !StartedByTrialHeartbeat() && !StartedByDownloadTrial())
                {
                    if (!fShowUI)
                        return InitializeDrataRa;

                    g_fInDBCopy = true;
                    DBCopyInterface(oDBCopier);
                }
                if (IsHeartbeatDead())
                {
                    notification = new CNotification();
                    dateLastHeartbeat = g_config.dtLastHeartbeat;
                    notification.EnsureSiteLanguage();
                    // The notice text includes the last heartbeat time, converted from UTC for
                    // display.
                    notification.AddNotification(FB_HEARTBEAT_DIED, Swap1(FB_HEARTBEAT_LAST, STZsDateTimeWithTZIDFromUTC(dateLastHeartbeat)), "default.asp?pg=pgSiteConfigure");
                    notification.RestoreLanguage();
                }
                // Applies when the connection is neither SQL Server nor MySQL. The notice is
                // posted once; the stored setting stops it from being added again on later
                // requests.
                if (!g_fMSSQL && !g_fMySQL)
                {
                    setting = new CSetting();
                    fSeenAccessNote = setting.ReadBoolDef("fSeenAccessDeprecationNote", Conversion.CStr(false));
                    if (!fSeenAccessNote)
                    {
                        notificationAccess = new CNotification();
                        notificationAccess.EnsureSiteLanguage();
                        notificationAccess.AddNotification(FB_ACCESS_DEPRECATED, FB_ACCESS_DEPRECATED_DETAILS, "http://help.example/questions/4949/");
                        notificationAccess.RestoreLanguage();
                        setting.Write("fSeenAccessDeprecationNote", SFromBool(true));
                    }
                }
            }
            InitializeDrataRa = true;
            return InitializeDrataRa;
        }

        /// <summary>
        /// Writes a minimal page with the description in an h1 heading, then sErrorHtml written
        /// as-is, then the footer, and ends the response.
        /// </summary>
        internal void PreheaderDie(System.String sDescription, System.String sErrorHtml)
        {
            HtmlHeaderMinimal(FB_OBDALOR_ACCOUNT_MANAGEMENT, false, "");
            Response.Write("<h1>" + Swap1(FB_ERROR_X, sDescription) + "</h1>");
            Response.Write(sErrorHtml);

            HtmlFooterEnd();
            Response.End();
        }

        /// <summary>
        /// False when no heartbeat has ever been recorded (the invalid-date marker). Otherwise true
        /// when more than 45 whole minutes have passed since the last heartbeat, measured in UTC.
        /// For example, a heartbeat at 10:00 is dead at 10:46 (46 &gt; 45) but not at 10:45.
        /// </summary>
        internal System.Boolean IsHeartbeatDead()
        {
            System.DateTime dateLastHeartbeat;

            System.Boolean IsHeartbeatDead;

            dateLastHeartbeat = new System.DateTime();
            IsHeartbeatDead = false;
            dateLastHeartbeat = g_config.dtLastHeartbeat;
            if (dateLastHeartbeat == Wasabi.Runtime.Information.vbInvalidDate)
                return IsHeartbeatDead;

            IsHeartbeatDead = Dates.DateDiff("n", dateLastHeartbeat, Dates.UTCNow()) > 45;
            return IsHeartbeatDead;
        }

        internal System.Boolean StartedByHeartbeat()
        {
            System.Boolean StartedByHeartbeat;

            StartedByHeartbeat = StartedByPage(HEARTBEAT_LOCK);
            return StartedByHeartbeat;
        }

        internal System.Boolean StartedByTrialHeartbeat()
        {
            System.Boolean StartedByTrialHeartbeat;

            // True for any of the three trial-related page names.
            StartedByTrialHeartbeat = StartedByPage("multiheartbeat") || StartedByPage("trialemail") || StartedByPage("trialactivate");
            return StartedByTrialHeartbeat;
        }

        internal System.Boolean StartedByDownloadTrial()
        {
            System.Boolean StartedByDownloadTrial;

            StartedByDownloadTrial = StartedByPage("downloadtrial");
            return StartedByDownloadTrial;
        }

        internal System.Boolean StartedBySetupUpgradeDB()
        {
            System.Boolean StartedBySetupUpgradeDB;

            StartedBySetupUpgradeDB = StartedByPage("setupUpgradeDB");
            return StartedBySetupUpgradeDB;
        }

        /// <summary>
        /// Compares the file name after the last "/" of the request URL with sPage. The name must
        /// start with sPage plus "." (case-insensitive) and be exactly three characters longer than
        /// that. For example, "/x/api.asp" matches "api" because "api.asp" has the length of
        /// "api.xxx", while "/x/api.aspx" and a URL with no slash do not match.
        /// </summary>
        internal System.Boolean StartedByPage(System.String sPage)
        {
            System.String sScriptName;
            System.Int32 ixSlash;

            System.Boolean StartedByPage;

            StartedByPage = false;
            sScriptName = Request.ServerVariables["URL"];
            if (Strings.Len(sScriptName) == 0)
                return StartedByPage;

            ixSlash = Strings.InStrRev(sScriptName, "/");
            if (ixSlash == 0)
                return StartedByPage;

            sScriptName = Strings.Right(sScriptName, Strings.Len(sScriptName) - ixSlash);
            if (Strings.LCase(Strings.Left(sScriptName, Strings.Len(sPage + "."))) != Strings.LCase(sPage + "."))
                return StartedByPage;

            if (Strings.Len(sScriptName) == Strings.Len(sPage + ".xxx"))
                StartedByPage = true;

            return StartedByPage;
        }

        internal System.Boolean StartPreHeader()
        {
            System.Boolean StartPreHeader;

            // UI output is turned off for the api, unitTest, cvsSubmit and diagnostics pages. The
            // result is stored in g_fDrataRaInitialized, and this method itself always returns
            // true.
            g_fDrataRaInitialized = InitializeDrataRa(!StartedByPage("api") && !StartedByPage("unitTest") && !StartedByPage("cvsSubmit") && !StartedByPage("diagnostics"));
            StartPreHeader = true;
            return StartPreHeader;
        }

        internal void preheader_was()
        {
            // Guarded by preheader_wasHasRun, so the reset happens only once per instance. It
            // clears the trial, DB-copy and generation flags, marks the system uninitialized, and
            // creates the shared SQL runner and update logger.
            if (preheader_wasHasRun)
                return;

            preheader_wasHasRun = true;
            g_fTrialDisabled = false;
            g_fTrialNotFound = false;
            g_fInDBCopy = false;
            g_fBadGeneration = false;
            g_SQLRunner = new CSQLRunner();
            g_dul = new CDBUpdateLogger();
            g_fDrataRaInitialized = false;
        }

        internal void AssemblyInfo_was()
        {
        }

        internal void CPluginJoin_was()
        {
        }

        internal void ActiveRecord_was()
        {
        }

        internal void Proxy_was()
        {
        }

        [ CodeGenerator("generateentityjoininterfaces", "Area,Bug,CVS,DiscussTopic,Filter,FixFor,Person,Project,TimeInterval,Wiki,WikiPage") ]
        [ UseAlias() ]
        internal void RawEntityJoinInterfaces()
        {
        }

        [ UseAlias() ]
        [ CodeGenerator("generateentitydisplayinterfaces", "Filter,Person,Project,Wiki") ]
        internal void RawEntityDisplayInterfaces()
        {
        }

        [ CodeGenerator("generateentitycommitinterfaces", "Area,CVS,DiscussTopic,Filter,FixFor,Person,Project,TimeInterval,Wiki,WikiPage") ]
        [ UseAlias() ]
        internal void RawEntityCommitInterfaces()
        {
        }

        internal void interfaces_was()
        {
        }

        [ UseAlias() ]
        [ CodeGenerator("FragmentDependencyCollection") ]
        [ InitializeOnSecondPass() ]
        internal System.String[][] RawGetFragmentCacheKeyAndDependencyArrays()
        {
            System.String[][] asResult;
            // Returns two rows, each holding one element.
            asResult = new System.String[][]{ new System.String[]{ "" }, new System.String[]{ "" } };
            return asResult;
        }

        /// <summary>
        /// Clears fragment cache entries tied to the table a SQL statement targets. When
        /// nClearLevel is not given it defaults to All. Nothing happens while the fragment cache is
        /// not yet created or when the level is None.
        /// </summary>
        internal void ClearBySQL(System.String sSQL, System.Boolean fFromKeyset, System.Nullable<CacheClear> nClearLevel = null)
        {
            System.String sSQads;
            Wasabi.Runtime.MatchCollection matches;
            System.String sTable;

            if (!nClearLevel.HasValue)
                nClearLevel = CacheClear.All;

            // The access-params clause is removed first, so the patterns below see the statement
            // itself at the start of the text.
            sSQads = ObdaLor.DrataRa.Database.CQuery.StripAccessParamsClause(sSQL);
            if (reClearBySQLDependencyTable == null)
            {
                reClearBySQLDependencyTable = new Wasabi.Runtime.RegExp();
                reClearBySQLDependencyTable.IgnoreCase = true;
                reClearBySQLDependencyTable.Pattern = "^\\s*(UPDATE|INSERT\\s+INTO|DELETE\\s+FROM)\\s+(\\S+)(\\s|$)";
            }
            if (reClearBySQLKeysetTable == null)
            {
                reClearBySQLKeysetTable = new Wasabi.Runtime.RegExp();
                reClearBySQLKeysetTable.IgnoreCase = true;
                reClearBySQLKeysetTable.Pattern = "^\\s*(SELECT[\\s\\S]+?FROM)\\s+(\\S+)(\\s|$)";
            }
            if (g_oFragmentCache == null)
                return;

            if (nClearLevel.Value == CacheClear.None)
                return;

            // Keyset callers pass SELECT statements. Other callers pass writes such as "DELETE
            // FROM Bug WHERE ixBug=1", which yields the table "Bug". A statement that does not
            // start with one of the expected keywords gives no match and clears nothing.
            if (fFromKeyset)
                matches = reClearBySQLKeysetTable.Execute(sSQads);
            else
                matches = reClearBySQLDependencyTable.Execute(sSQads);
            if (sizeOfMatches(matches) > 0)
            {
                // Submatch index 1 is the second capture group, the table token. It is taken
                // verbatim, so any brackets or schema prefix written in the SQL are kept.
                sTable = GetSubMatchAt(1, GetMatchAt(0, matches));
                g_oFragmentCache.Clear(sTable, nClearLevel);
            }
        }
    }
}
