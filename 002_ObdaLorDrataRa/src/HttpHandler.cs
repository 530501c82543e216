/*
 * Serves each web request by resetting the shared __Global state, normalizing the sDebug query
 * value, lowercasing and rewriting the path, and then running the one page method on
 * __Global.__Current whose fixed name equals that path. Exceptions other than ThreadAbortException
 * go to ShowErrorPage, and CleanupDrataRa runs last in every case. Alongside the handler, nested
 * classes of __Global hold captured values for small delegates: fixed graph inputs for testCGraph,
 * string-to-int parsing, a dc= prefix, recording of split tokens, a name-or-email WHERE clause, a
 * holiday filter and a two-part text key. Each of them follows one pattern: __Create stores the
 * owning __Global and any captured values in fields and returns a delegate over the private __Run,
 * which reads those fields only when called. GlobalAssassin lets code outside the assembly trigger
 * the same reset.
 */
#pragma warning disable 1591

namespace ObdaLor.DrataRa {
    using Wasabi.Runtime;
    
    
    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        
        /// <summary>
        /// Holds one fixed graph input for testCGraph and returns whatever testCGraph gives back.
        /// The text before '#' lists the nodes and the text after it lists edges as "from:to"
        /// groups separated by '|'. Here each node has one successor: 0:1, 1:3, 2:0, 3:4 and 4:5.
        /// </summary>
        internal class Lambda_StartTestCGraph_180 {
            
            /// <summary>
            /// Set only by __Create. It must be set before the returned delegate is invoked,
            /// because __Run dereferences it.
            /// </summary>
            private __Global @__this;
            
            /// <summary>
            /// Stores the owning global and wraps __Run as a parameterless delegate. Each instance
            /// binds one __Global, so reusing an instance for another __Global rebinds any delegate
            /// already handed out.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<string> __Create(__Global @__this) {
                this.@__this = @__this;
                // The delegate targets this instance's __Run, so it keeps the instance reachable
                // for as long as the delegate is held, and it reads the __this field as that field
                // stands at each call.
                return new Wasabi.Runtime.Functional.Function<string>(__Run);
            }
            
            /// <summary>
            /// No arguments are taken because the whole graph text is a literal. Whatever
            /// testCGraph returns, including null or an empty string, is passed straight back.
            /// </summary>
            private string __Run() {
                // Read as a path, the groups chain 2 to 0 to 1 to 3 to 4 to 5 and visit all six
                // nodes once. No group starts at 5 and no edge ends at 2, so this input has no
                // cycle.
                return __this.testCGraph("0,1,2,3,4,5#0:1|1:3|2:0|3:4|4:5");
            }
        }
        
        /// <summary>
        /// Same node list as the case above, but some nodes have several targets separated by
        /// commas, for example "0:1,2". The edge from 4 back to 0 gives this input a cycle.
        /// </summary>
        internal class Lambda_StartTestCGraph_181 {
            
            /// <summary>
            /// Each graph case has its own class and field, so binding one case with __Create
            /// leaves the others unbound.
            /// </summary>
            private __Global @__this;
            
            /// <summary>
            /// Uses the same binding steps as the single-successor case. A fresh delegate is
            /// returned on every call, and all of them read the one field.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<string> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string>(__Run);
            }
            
            /// <summary>
            /// The input below holds nine edges: two each from 0, 1, 2 and 4, and one from 3.
            /// </summary>
            private string __Run() {
                // Traced, both 0 to 1 to 3 to 4 to 0 and 0 to 2 to 3 to 4 to 0 close a loop. Node
                // 5 is a target of 2 and 4 but starts no group, so no edge leaves it.
                return __this.testCGraph("0,1,2,3,4,5#0:1,2|1:2,3|2:3,5|3:4|4:5,0");
            }
        }
        
        /// <summary>
        /// Same as the multi-target case above, except one group starts from 6, which is not in the
        /// node list 0..5. This covers an edge whose source is undeclared.
        /// </summary>
        internal class Lambda_StartTestCGraph_182 {
            
            private __Global @__this;
            
            internal Wasabi.Runtime.Functional.Function<string> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string>(__Run);
            }
            
            /// <summary>
            /// Replacing 3:4 with 6:4 leaves node 3 with no outgoing edge, so every path from 0 now
            /// stops at 3 or 5.
            /// </summary>
            private string __Run() {
                // Node 4 is now reachable only from 6, and no group targets 6. The 4 to 0 edge
                // therefore cannot close a loop, and this input has no cycle at all.
                return __this.testCGraph("0,1,2,3,4,5#0:1,2|1:2,3|2:3,5|6:4|4:5,0");
            }
        }
        
        /// <summary>
        /// Same as the multi-target case above, except node 3 also points at 6, which is not in the
        /// node list. This covers an edge whose target is undeclared.
        /// </summary>
        internal class Lambda_StartTestCGraph_183 {
            
            private __Global @__this;
            
            internal Wasabi.Runtime.Functional.Function<string> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string>(__Run);
            }
            
            /// <summary>
            /// Only the 3 group differs from the multi-target case. Node 3 still reaches 4, so the
            /// loop 0 to 1 to 3 to 4 to 0 stays intact next to the undeclared target.
            /// </summary>
            private string __Run() {
                // 6 appears only on the right of a colon, so no group lists edges leaving it.
                return __this.testCGraph("0,1,2,3,4,5#0:1,2|1:2,3|2:3,5|3:4,6|4:5,0");
            }
        }
        
        /// <summary>
        /// Converts one text token to an int through the runtime's CLng conversion. A token that
        /// cannot be converted raises whatever CLng raises, and no handling is done here.
        /// </summary>
        internal class Lambda_Lambda_ParseCGraphTest_184_185 {
            
            private __Global @__this;
            
            /// <summary>
            /// Produces the per-element converter that Lambda_ParseCGraphTest_184 hands to
            /// MapStringToInt32.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<string,int> __Create(__Global @__this) {
                // Stores the global. The conversion in __Run depends only on the token it
                // receives.
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string,int>(__Run);
            }
            
            /// <summary>
            /// Called with one token at a time. The text reaches the conversion exactly as
            /// received, so trimming or rejecting blanks is left to CLng.
            /// </summary>
            private int __Run(string @s) {
                // The token is passed as object, and the int the conversion yields becomes the
                // delegate's result with no range check here.
                return Wasabi.Runtime.Conversion.CLng(((object)(@s)));
            }
        }
        
        /// <summary>
        /// Maps a whole string array to ints by applying the single-token converter above to each
        /// element. The result element order follows whatever MapStringToInt32 produces.
        /// </summary>
        internal class Lambda_ParseCGraphTest_184 {
            
            private __Global @__this;
            
            /// <summary>
            /// Gives callers a string[] to int[] delegate tied to this __Global, so a whole list of
            /// split tokens can be converted in one call.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<string[],int[]> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string[],int[]>(__Run);
            }
            
            /// <summary>
            /// No null or empty checks are made here, so those inputs behave however
            /// MapStringToInt32 treats them.
            /// </summary>
            private int[] __Run(string[] rgs) {
                // A new converter instance is created on every call. It is bound to the same
                // __Global as this delegate.
                return ObdaLor.Core.Arrays.MapStringToInt32(rgs, new Lambda_Lambda_ParseCGraphTest_184_185().__Create(__this));
            }
        }
        
        /// <summary>
        /// Prefixes one component with "dc=". For example, "example" becomes "dc=example". The
        /// input is not escaped or trimmed.
        /// </summary>
        internal class Lambda_ActiveDirectoryDefaultDC_191 {
            
            private __Global @__this;
            
            internal Wasabi.Runtime.Functional.Function<string,string> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<string,string>(__Run);
            }
            
            /// <summary>
            /// C# concatenation treats a null s as empty, so null and "" both give "dc=". A value
            /// that already starts with "dc=" gets a second prefix, so "dc=x" becomes "dc=dc=x".
            /// </summary>
            private string __Run(string @s) {
                return "dc=" + @s;
            }
        }
        
        /// <summary>
        /// Callback used while splitting a string into tokens. It captures the source string, the
        /// quote mode and the output array so that each call can record one token.
        /// </summary>
        internal class Lambda_SplitTokens_192 {
            
            private __Global @__this;
            /// <summary>
            /// The complete source text. __Run cuts every token out of it by position, so the
            /// indexes it receives must refer to this same string.
            /// </summary>
            private string @s;
            /// <summary>
            /// Read through .Value in __Run, so it must hold a value by the time the callback runs.
            /// A null here throws InvalidOperationException.
            /// </summary>
            private System.Nullable<bool> @fIgnoreDoubleQuotes;
            /// <summary>
            /// Output array, one slot per token index. Each filled slot is {start index, token
            /// text}.
            /// </summary>
            private System.Object[][] @rgrg;
            
            /// <summary>
            /// Captured values are stored as given and first used inside __Run. Because rgrg is an
            /// array, tokens written there are visible to whoever holds the same array.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<int,int,int,bool> __Create(__Global @__this, string @s, System.Nullable<bool> @fIgnoreDoubleQuotes, System.Object[][] @rgrg) {
                this.@__this = @__this;
                this.@s = @s;
                // Stored without a check. A null here surfaces only when __Run reaches a non-empty
                // span, because .Value is read only on that branch.
                this.@fIgnoreDoubleQuotes = @fIgnoreDoubleQuotes;
                this.@rgrg = @rgrg;
                // The callback takes (ixStart, ixEnd, ixToken), and its bool result reports
                // whether a token was stored.
                return new Wasabi.Runtime.Functional.Function<int,int,int,bool>(__Run);
            }
            
            /// <summary>
            /// Returns false and writes nothing when the span is empty or reversed (ixEnd &lt;=
            /// ixStart). The caller can therefore tell whether slot ixToken was filled.
            /// </summary>
            private bool __Run(int @ixStart, int @ixEnd, int @ixToken) {
                // Stays null on the empty-span path, where nothing is written to rgrg.
                string szToken = default(string);
                // Result flag. Both branches below set it explicitly, so its default value is
                // never what gets returned.
                bool SplitTokens = default(bool);
                // Equal indexes such as 4 and 4 describe zero characters and take the else branch,
                // just like a reversed pair such as 7 and 3.
                if ((@ixEnd > @ixStart)) {
                    // Mid takes a start and a length, so length = ixEnd - ixStart. For example,
                    // ixStart 3 and ixEnd 7 take 4 characters.
                    szToken = Wasabi.Runtime.Strings.Mid(@s, ((object)(@ixStart)), ((object)((@ixEnd - @ixStart))));
                    // When quotes are not ignored, a doubled quote inside the token collapses to
                    // one, so ab""c becomes ab"c.
                    if ((fIgnoreDoubleQuotes.Value == false)) {
                        // The collapse works on the cut token only, so the stored text can be
                        // shorter than ixEnd - ixStart. For example, a 5-character span holding
                        // ab""c is stored as the 4-character ab"c.
                        szToken = Wasabi.Runtime.Strings.Replace(szToken, "\"\"", "\"", ((object)(null)), ((object)(null)), ((object)(null)));
                    }
                    // The slot records the token's start position, not its end. ixToken must be
                    // within rgrg's bounds, or the array assignment throws.
                    @rgrg[@ixToken] = new System.Object[] {
                            ((object)(@ixStart)),
                            szToken};
                    // True tells the caller that rgrg[ixToken] now holds the {start, text} pair.
                    SplitTokens = true;
                }
                else {
                    // False leaves rgrg[ixToken] as it was, which is null in a newly created
                    // array.
                    SplitTokens = false;
                };
                return SplitTokens;
            }
        }
        
        internal class Lambda_GetFullnameEmailQuery_214 {
            
            private __Global @__this;
            /// <summary>
            /// The query that receives the clause. AddWhere is called on it each time the Sub runs.
            /// </summary>
            private ObdaLor.DrataRa.Database.CSelectQuery @query;
            /// <summary>
            /// Prefix placed in front of both column names in the clause.
            /// </summary>
            private string @sTable;
            
            /// <summary>
            /// Nothing is added to the query at this point. The clause is added only when the
            /// returned Sub is invoked.
            /// </summary>
            internal Wasabi.Runtime.Functional.Sub __Create(__Global @__this, ObdaLor.DrataRa.Database.CSelectQuery @query, string @sTable) {
                this.@__this = @__this;
                this.@query = @query;
                this.@sTable = @sTable;
                return new Wasabi.Runtime.Functional.Sub(__Run);
            }
            
            /// <summary>
            /// Returns nothing. Its only effect is the AddWhere call on the captured query.
            /// </summary>
            private void __Run() {
                ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
                query = this.@query;
                // {0} is replaced with sTable as plain text, not as a parameter, so sTable must
                // already be a valid table name or alias. The inner OR is wrapped in parentheses
                // so that it stays grouped with any other clauses the query combines it with.
                string _0 = "({0}.sEmail LIKE @GVE_sEmail OR {0}.sFullName LIKE @GVE_sFullName)";
                // With sTable "P", the clause becomes (P.sEmail LIKE @GVE_sEmail OR P.sFullName
                // LIKE @GVE_sFullName), because both {0} slots take the same value.
                query.AddWhere(Wasabi.Runtime.Strings.FormatString(_0, new System.Object[] {
                                @sTable}));
            }
        }
        
        /// <summary>
        /// Holiday filter. It keeps entries that apply to everyone (ixPerson 0) or to the captured
        /// person.
        /// </summary>
        internal class Lambda_GetFutureHolidays_218 {
            
            private __Global @__this;
            /// <summary>
            /// An int captured by value when __Create runs, so a later change to the caller's
            /// variable does not change the filter.
            /// </summary>
            private int @ixPerson;
            
            /// <summary>
            /// A second __Create on the same instance overwrites ixPerson for every predicate
            /// already handed out, so separate people need separate instances.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<ObdaLor.DrataRa.CHoliday,bool> __Create(__Global @__this, int @ixPerson) {
                this.@__this = @__this;
                this.@ixPerson = @ixPerson;
                return new Wasabi.Runtime.Functional.Function<ObdaLor.DrataRa.CHoliday,bool>(__Run);
            }
            
            private bool __Run(ObdaLor.DrataRa.CHoliday @oh) {
                // With ixPerson 5, a holiday with ixPerson 0 or 5 passes and one with ixPerson 3
                // does not. If the captured ixPerson is 0, only entries with ixPerson 0 pass.
                return @oh.ixPerson == 0 || @oh.ixPerson == @ixPerson;
            }
        }
        
        /// <summary>
        /// Builds a composite text key from two ints. For example, ixFF 12 and ixPri 3 give "12,3".
        /// The comma keeps 1 and 23 distinct from 12 and 3.
        /// </summary>
        internal class Lambda_GetLatestShipDate_275 {
            
            private __Global @__this;
            
            /// <summary>
            /// Captures only the global, so one bound delegate can build keys for any pair of
            /// numbers.
            /// </summary>
            internal Wasabi.Runtime.Functional.Function<int,int,string> __Create(__Global @__this) {
                this.@__this = @__this;
                return new Wasabi.Runtime.Functional.Function<int,int,string>(__Run);
            }
            
            /// <summary>
            /// Negative parts keep their sign, so ixFF -1 and ixPri 2 give "-1,2", and the comma
            /// still marks where the parts split.
            /// </summary>
            private string __Run(int @ixFF, int @ixPri) {
                // The left part is converted with ToString and the right part by string
                // concatenation, which also calls ToString, so both parts use the same default int
                // formatting.
                return ((@ixFF).ToString() + ",") + @ixPri;
            }
        }
    }
    
    
    /// <summary>
    /// Public entry point that resets the shared global state from outside this assembly.
    /// </summary>
    public sealed class GlobalAssassin {
        
        /// <summary>
        /// Exposes the internal __Global.__RESET to callers outside the assembly. It is the same
        /// reset ProcessRequest performs before every request.
        /// </summary>
        public static void RESET() {
            __Global.__RESET();
        }
    }
    
    
    /// <summary>
    /// Routes each request to a page handler by matching the lowercased, rewritten path against
    /// fixed names. Each handler call is bracketed by Before/After trace entries.
    /// </summary>
    public class HttpHandler : System.Web.IHttpHandler {
        
        /// <summary>
        /// Returning false tells ASP.NET not to reuse one instance across requests.
        /// </summary>
        public virtual bool IsReusable {
            // The handler has no fields of its own, and all request state is reached through
            // __Global.__Current.
            get {
                // A constant, so reuse is refused for every request whatever the current state.
                return false;
            }
        }
        
        /// <summary>
        /// Runs a whole request in a fixed order: reset, debug value, path rewrite, one handler,
        /// cleanup. The context parameter is read only to get the path. Request data, tracing and
        /// the server object all come through __Global.__Current.
        /// </summary>
        public virtual void ProcessRequest(System.Web.HttpContext context) {
            // One try covers setup as well as dispatch. An exception while reading sDebug or
            // rewriting the URL therefore reaches the same error page as one thrown by a handler.
            try {
                // The reset must come first so that no state from an earlier request is visible to
                // this one.
                __Global.__RESET();
                // The query string is read through __Global.__Current.Request, not through the
                // context parameter.
                __Global.__Current._sDebug = __Global.__Current.Request.@QueryString["sDebug"];
                // A missing sDebug value becomes a readable marker instead of null, so the later
                // .Length and ToUpperInvariant calls cannot throw.
                if ((__Global.__Current._sDebug == null)) {
                    // The marker is not empty, so the empty-string test below leaves it in place.
                    __Global.__Current._sDebug = " * * * Unset/null * * * ";
                }
                // An empty value gets its own marker, so an empty parameter can be told apart from
                // a missing one.
                if ((__Global.__Current._sDebug.Length < 1)) {
                    // Like the null marker, this one is upper-cased by the next step, giving " * *
                    // * UNSET/EMPTY STRING * * * ".
                    __Global.__Current._sDebug = " * * * Unset/empty string * * * ";
                }
                // Stored upper-cased with the invariant culture, so any comparison against it
                // should use upper-case values.
                __Global.__Current._sDebug = __Global.__Current._sDebug.ToUpperInvariant();
                // Starts as null and is always replaced on the next line, before any comparison
                // uses it.
                string url = default(string);
                // The path is lowercased before matching, so "Default.ASP" and "default.asp" route
                // the same way.
                url = Wasabi.Runtime.GlobalBase.GetPath(context).ToLower();
                // All trace entries use the category "Wasabi.Runtime", so filtering on it shows
                // the full Before/After sequence of a request.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before WebEntryPointRewriter");
                // Rewriting happens before any route comparison, so the names below are matched
                // against the rewritten URL.
                url = __Global.__Current.RewriteURL(url);
                // The rewrite has no finally of its own. If RewriteURL throws, this After entry is
                // missing and control passes straight to the catch.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "After WebEntryPointRewriter");
                // Each comparison is exact and case-sensitive against lowercase text. The first
                // match wins, and only one handler runs per request.
                if (("attach.asp" == url)) {
                    // Every route repeats this shape: a Before trace, the handler call inside try,
                    // and the After trace in finally. A new route that copies this shape keeps its
                    // traces paired.
                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartAttach");
                    // The finally block ensures the After trace is written even when the handler
                    // throws. The exception still reaches the outer error handler.
                    try {
                        // The handler takes no arguments, so any request data it uses comes
                        // through __Global.__Current.
                        __Global.__Current.StartAttach();
                    }
                    finally {
                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartAttach");
                    }
                }
                else {
                    // All names are distinct and compared exactly, so the order of these tests
                    // never changes which handler runs. A new route can go anywhere before the
                    // final else.
                    if (("cvssubmit.asp" == url)) {
                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartCVSSubmit");
                        try {
                            __Global.__Current.StartCVSSubmit();
                        }
                        finally {
                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartCVSSubmit");
                        }
                    }
                    else {
                        // A rewritten URL that still has any upper-case letter matches none of
                        // these lowercase names and ends at EntryPointNotFound.
                        if (("tfssubmit.asp" == url)) {
                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartTFSSubmit");
                            try {
                                __Global.__Current.StartTFSSubmit();
                            }
                            finally {
                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartTFSSubmit");
                            }
                        }
                        else {
                            // An empty rewritten path matches no name here, so it goes to
                            // EntryPointNotFound rather than to StartDefault.
                            if (("default.asp" == url)) {
                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartDefault");
                                try {
                                    __Global.__Current.StartDefault();
                                }
                                finally {
                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartDefault");
                                }
                            }
                            else {
                                // Reaching the error page by this name does not call
                                // Server.SetLastError first, unlike the catch block below.
                                if (("internalerror.asp" == url)) {
                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before ShowErrorPage");
                                    try {
                                        __Global.__Current.ShowErrorPage();
                                    }
                                    finally {
                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After ShowErrorPage");
                                    }
                                }
                                else {
                                    if (("jsdb.asp" == url)) {
                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartJSDB");
                                        try {
                                            __Global.__Current.StartJSDB();
                                        }
                                        finally {
                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartJSDB");
                                        }
                                    }
                                    else {
                                        if (("scoutsubmit.asp" == url)) {
                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartScoutSubmit");
                                            try {
                                                __Global.__Current.StartScoutSubmit();
                                            }
                                            finally {
                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartScoutSubmit");
                                            }
                                        }
                                        else {
                                            if (("snippetjsdata.asp" == url)) {
                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartSnippetJSData");
                                                try {
                                                    __Global.__Current.StartSnippetJSData();
                                                }
                                                finally {
                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartSnippetJSData");
                                                }
                                            }
                                            else {
                                                if (("styles.asp" == url)) {
                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartStyles");
                                                    try {
                                                        __Global.__Current.StartStyles();
                                                    }
                                                    finally {
                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartStyles");
                                                    }
                                                }
                                                else {
                                                    if (("unittest.asp" == url)) {
                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartUnitTest");
                                                        try {
                                                            __Global.__Current.StartUnitTest();
                                                        }
                                                        finally {
                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartUnitTest");
                                                        }
                                                    }
                                                    else {
                                                        if (("api.asp" == url)) {
                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartAPI");
                                                            try {
                                                                __Global.__Current.StartAPI();
                                                            }
                                                            finally {
                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartAPI");
                                                            }
                                                        }
                                                        else {
                                                            // staticjs.asp runs StaticJS, and its trace labels
                                                            // lack the Start prefix that most handlers here
                                                            // carry.
                                                            if (("staticjs.asp" == url)) {
                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StaticJS");
                                                                try {
                                                                    __Global.__Current.StaticJS();
                                                                }
                                                                finally {
                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After StaticJS");
                                                                }
                                                            }
                                                            else {
                                                                // If StartCrash throws, the trace reads Before
                                                                // StartCrash and After StartCrash from the finally,
                                                                // then Exception, Before WebErrorHandler, After
                                                                // WebErrorHandler and the cleanup pair. Any failing
                                                                // handler gives the same order.
                                                                if (("crash.asp" == url)) {
                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartCrash");
                                                                    try {
                                                                        __Global.__Current.StartCrash();
                                                                    }
                                                                    finally {
                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartCrash");
                                                                    }
                                                                }
                                                                else {
                                                                    if (("helloworld.asp" == url)) {
                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before HelloWorld");
                                                                        try {
                                                                            __Global.__Current.HelloWorld();
                                                                        }
                                                                        finally {
                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After HelloWorld");
                                                                        }
                                                                    }
                                                                    else {
                                                                        if (("bugdata.asp" == url)) {
                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartBugData");
                                                                            try {
                                                                                __Global.__Current.StartBugData();
                                                                            }
                                                                            finally {
                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartBugData");
                                                                            }
                                                                        }
                                                                        else {
                                                                            if (("heartbeat.asp" == url)) {
                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartHeartbeat");
                                                                                try {
                                                                                    __Global.__Current.StartHeartbeat();
                                                                                }
                                                                                finally {
                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartHeartbeat");
                                                                                }
                                                                            }
                                                                            else {
                                                                                if (("headers.asp" == url)) {
                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before HeadersPage");
                                                                                    try {
                                                                                        __Global.__Current.HeadersPage();
                                                                                    }
                                                                                    finally {
                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After HeadersPage");
                                                                                    }
                                                                                }
                                                                                else {
                                                                                    if (("diagnostics.asp" == url)) {
                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartDiagnostics");
                                                                                        try {
                                                                                            __Global.__Current.StartDiagnostics();
                                                                                        }
                                                                                        finally {
                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartDiagnostics");
                                                                                        }
                                                                                    }
                                                                                    else {
                                                                                        // rebuildmetaphone.asp runs BuildMetaphone, so a
                                                                                        // trace shows that name rather than one starting
                                                                                        // with Rebuild.
                                                                                        if (("rebuildmetaphone.asp" == url)) {
                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before BuildMetaphone");
                                                                                            try {
                                                                                                __Global.__Current.BuildMetaphone();
                                                                                            }
                                                                                            finally {
                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After BuildMetaphone");
                                                                                            }
                                                                                        }
                                                                                        else {
                                                                                            // updateversion.asp and setupupgradedb.asp both run
                                                                                            // methods starting with Gen, GenUpdateVersion and
                                                                                            // GenUpgradeDB, and their trace entries use those
                                                                                            // names.
                                                                                            if (("updateversion.asp" == url)) {
                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before GenUpdateVersion");
                                                                                                try {
                                                                                                    __Global.__Current.GenUpdateVersion();
                                                                                                }
                                                                                                finally {
                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After GenUpdateVersion");
                                                                                                }
                                                                                            }
                                                                                            else {
                                                                                                if (("setupupgradedb.asp" == url)) {
                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before GenUpgradeDB");
                                                                                                    try {
                                                                                                        __Global.__Current.GenUpgradeDB();
                                                                                                    }
                                                                                                    finally {
                                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After GenUpgradeDB");
                                                                                                    }
                                                                                                }
                                                                                                else {
                                                                                                    // The trace labels name the method, not the route,
                                                                                                    // so a trace for editbug.asp shows OldEditBug rather
                                                                                                    // than the page name.
                                                                                                    if (("editbug.asp" == url)) {
                                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before OldEditBug");
                                                                                                        try {
                                                                                                            __Global.__Current.OldEditBug();
                                                                                                        }
                                                                                                        finally {
                                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After OldEditBug");
                                                                                                        }
                                                                                                    }
                                                                                                    else {
                                                                                                        if (("summary.asp" == url)) {
                                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before OldSummary");
                                                                                                            try {
                                                                                                                __Global.__Current.OldSummary();
                                                                                                            }
                                                                                                            finally {
                                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After OldSummary");
                                                                                                            }
                                                                                                        }
                                                                                                        else {
                                                                                                            if (("rss.asp" == url)) {
                                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before OldRss");
                                                                                                                try {
                                                                                                                    __Global.__Current.OldRss();
                                                                                                                }
                                                                                                                finally {
                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After OldRss");
                                                                                                                }
                                                                                                            }
                                                                                                            else {
                                                                                                                if (("importbugzilla.asp" == url)) {
                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before OldImportBugzilla");
                                                                                                                    try {
                                                                                                                        __Global.__Current.OldImportBugzilla();
                                                                                                                    }
                                                                                                                    finally {
                                                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After OldImportBugzilla");
                                                                                                                    }
                                                                                                                }
                                                                                                                else {
                                                                                                                    // Here the route and method words come in different
                                                                                                                    // orders: searchhelp.asp runs StartHelpSearch.
                                                                                                                    if (("searchhelp.asp" == url)) {
                                                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "Before StartHelpSearch");
                                                                                                                        try {
                                                                                                                            __Global.__Current.StartHelpSearch();
                                                                                                                        }
                                                                                                                        finally {
                                                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "After StartHelpSearch");
                                                                                                                        }
                                                                                                                    }
                                                                                                                    else {
                                                                                                                        // drataraloaded.asp runs SimpleHTTPHandlerTest, and
                                                                                                                        // its trace entries carry that method name.
                                                                                                                        if (("drataraloaded.asp" == url)) {
                                                                                                                            __Global.__Current.Trace.Write("Wasabi.Runtime", "Before SimpleHTTPHandlerTest");
                                                                                                                            try {
                                                                                                                                __Global.__Current.SimpleHTTPHandlerTest();
                                                                                                                            }
                                                                                                                            finally {
                                                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "After SimpleHTTPHandlerTest");
                                                                                                                            }
                                                                                                                        }
                                                                                                                        else {
                                                                                                                            if (("testpreheader.asp" == url)) {
                                                                                                                                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before PreHeaderTest");
                                                                                                                                try {
                                                                                                                                    __Global.__Current.PreHeaderTest();
                                                                                                                                }
                                                                                                                                finally {
                                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After PreHeaderTest");
                                                                                                                                }
                                                                                                                            }
                                                                                                                            else {
                                                                                                                                // This is the last of 29 named routes and is reached
                                                                                                                                // only after 28 failed comparisons. Adding a route
                                                                                                                                // means nesting another else-if before the else that
                                                                                                                                // calls EntryPointNotFound.
                                                                                                                                if (("binarywrite.asp" == url)) {
                                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before BinaryWriteEntry");
                                                                                                                                    try {
                                                                                                                                        __Global.__Current.BinaryWriteEntry();
                                                                                                                                    }
                                                                                                                                    finally {
                                                                                                                                        __Global.__Current.Trace.Write("Wasabi.Runtime", "After BinaryWriteEntry");
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else {
                                                                                                                                    // No route matched. EntryPointNotFound receives the
                                                                                                                                    // rewritten, lowercased URL. This call has no
                                                                                                                                    // finally, so its After trace is skipped if it
                                                                                                                                    // throws.
                                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "Before WebDefaultEntryPoint");
                                                                                                                                    // Receives the URL after both lowercasing and
                                                                                                                                    // rewriting, not the path as it was requested.
                                                                                                                                    __Global.__Current.EntryPointNotFound(url);
                                                                                                                                    __Global.__Current.Trace.Write("Wasabi.Runtime", "After WebDefaultEntryPoint");
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException sysex) {
                // A ThreadAbortException, as raised by Response.End and similar calls, is reset
                // here. This keeps a normal early end of the response from being treated as a
                // failure and showing the error page.
                Wasabi.Runtime.Web.Response.ResetAbort(sysex);
            }
            catch (System.Exception ex) {
                // Every exception except ThreadAbortException lands here. The more specific clause
                // has to come first, because C# rejects a catch for a derived type placed after a
                // catch for its base type.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "Exception", ex);
                // The exception is stored as the server's last error before the error page runs,
                // so ShowErrorPage can read it.
                __Global.__Current.Server.SetLastError(ex);
                // The error page runs inside this catch, so an exception it raises is not caught
                // again by this method.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before WebErrorHandler");
                // This is the same handler that "internalerror.asp" reaches. If it throws here,
                // the exception leaves ProcessRequest after the cleanup below.
                __Global.__Current.ShowErrorPage();
                __Global.__Current.Trace.Write("Wasabi.Runtime", "After WebErrorHandler");
            }
            finally {
                // No catch surrounds the cleanup, so an exception from CleanupDrataRa leaves
                // ProcessRequest. It replaces any exception from ShowErrorPage that was already on
                // its way out.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "Before WebCleanupHandler");
                // Cleanup runs for every request: after success, after a reset abort and after an
                // error page.
                __Global.__Current.CleanupDrataRa();
                // Written only when cleanup returns normally.
                __Global.__Current.Trace.Write("Wasabi.Runtime", "After WebCleanupHandler");
            }
        }
    }
}

#pragma warning restore 1591
