using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

using FieldNameToValueDictionary = System.Collections.Generic.Dictionary<string, object>; // Field name -> Field value map
using OrderedFieldNameToValueSet = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>; // An ordered collection of field name -> field value maps
using ArgumentsMapping = System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>; // The enumerator must return values in a consistent order
using CommandDispatcher = System.Collections.Generic.Dictionary<string, ObdaLor.DrataRa.__Global.TryCommand_delegate>;

namespace ObdaLor.DrataRa
{
	// The entry methods HttpHandler calls for the pages other than default.asp, and the handler
	// that ends every request.
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The heartbeat page's name, and the name of the lock that keeps two heartbeats from
		/// running at once.
		/// </summary>
		public const string HEARTBEAT_LOCK = "heartbeat";

		// What one heartbeat does at most: training requests of the mail sorter, mails, and the
		// seconds it may spend sending mail; the lock is held this many seconds at most.
		private const int HEARTBEAT_MAX_BAYESIAN_REQUESTS = 10;
		private const int HEARTBEAT_MAX_MAIL_MESSAGES = 10;
		private const int HEARTBEAT_EMAIL_TIMEOUT = 20;
		private const int HEARTBEAT_LOCK_SECONDS = 600;

		// -------------------------------------------------------------
		// api.asp: a command dispatcher answering in XML
		// -------------------------------------------------------------

		/// <summary>
		/// One API command: takes the request's arguments, adds its result rows, and returns false
		/// with sError set when it cannot answer.
		/// </summary>
		internal delegate bool TryCommand_delegate(ArgumentsMapping args, OrderedFieldNameToValueSet rgRows, ref string sError);

		internal CommandDispatcher ApiCommands()
		{
			CommandDispatcher dispatcher = new CommandDispatcher();
			dispatcher["listEmails"] = TryListEmails;
			return dispatcher;
		}

		/// <summary>
		/// The arguments of the request (query string, then form), in order.
		/// </summary>
		internal ArgumentsMapping ApiArguments()
		{
			List<KeyValuePair<string, string>> args = new List<KeyValuePair<string, string>>();
			foreach (System.Collections.Specialized.NameValueCollection values in new System.Collections.Specialized.NameValueCollection[] { Request.QueryString, Request.Form })
			{
				foreach (string sKey in values.AllKeys)
				{
					if (sKey != null) args.Add(new KeyValuePair<string, string>(sKey, values[sKey]));
				}
			}
			return args;
		}

		internal static string ApiArgument(ArgumentsMapping args, string sName)
		{
			foreach (KeyValuePair<string, string> kv in args)
			{
				if (string.Equals(kv.Key, sName, System.StringComparison.OrdinalIgnoreCase)) return kv.Value;
			}
			return null;
		}

		/// <summary>
		/// listEmails (ixBugEvent): the mail of a case event the user can read, taken apart.
		/// </summary>
		internal bool TryListEmails(ArgumentsMapping args, OrderedFieldNameToValueSet rgRows, ref string sError)
		{
			CBugEvent bugEvent = new CBugEvent();
			string sIx = ApiArgument(args, "ixBugEvent");
			FieldNameToValueDictionary row;

			if (!Information.IsNumeric(sIx) || !bugEvent.Load(Conversion.CLng(sIx)) || !bugEvent.CanRead(null))
			{
				sError = FB_INVALID_CASE;
				return false;
			}
			if (bugEvent.ParseEmail())
			{
				row = new FieldNameToValueDictionary();
				row["ixBugEvent"] = bugEvent.ixBugEvent;
				row["ixBug"] = bugEvent.ixBug;
				row["sFrom"] = bugEvent.sFrom;
				row["sTo"] = bugEvent.sTo;
				row["sCC"] = bugEvent.sCC;
				row["sReplyTo"] = bugEvent.sReplyTo;
				row["sSubject"] = bugEvent.sSubject;
				row["sDate"] = bugEvent.sDate;
				row["sMessageId"] = bugEvent.sMessageId;
				row["sBody"] = bugEvent.sUnescapedBodyText;
				rgRows.Add(row);
			}
			return true;
		}

		/// <summary>
		/// The XML answer of api.asp and bugData.asp: &lt;response&gt; holding either
		/// &lt;error&gt; or one element per row (sRowName) with one element per field.
		/// </summary>
		internal void WriteXmlRows(string sRowName, OrderedFieldNameToValueSet rgRows, string sError)
		{
			Response.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><response>");
			if (Strings.Len(sError) > 0)
			{
				XMLElement("error", sError);
			}
			else
			{
				foreach (FieldNameToValueDictionary row in rgRows)
				{
					XMLElementStart(sRowName);
					foreach (KeyValuePair<string, object> kv in row)
					{
						XMLElement(kv.Key, Conversion.CStr(kv.Value));
					}
					XMLElementStop(sRowName);
				}
			}
			Response.Write("</response>");
		}

		/// <summary>
		/// The API: the user logs on with the token the request carries (see AllowTokenLogon), the
		/// command (cmd) answers in XML.
		/// </summary>
		[WebEntryPoint("api.asp")]
		internal void StartAPI()
		{
			OrderedFieldNameToValueSet rgRows = new OrderedFieldNameToValueSet();
			string sError = "";
			TryCommand_delegate fxCommand;

			CDbSession.UseTempSession();
			StartPreHeader();
			Response.ContentType = "text/xml;charset=utf-8";
			Response.Expires = -1;

			if (!g_fDrataRaInitialized)
			{
				sError = "DrataRa Not Initialized";
			}
			else if (!Apps().IsApiRequestAllowed() || !IsAnyUser())
			{
				sError = FB_NO_PG_PERMISSIONS;
			}
			else if (!ApiCommands().TryGetValue(Request["cmd"] ?? "", out fxCommand))
			{
				sError = FB_INVALID_URL;
			}
			else
			{
				fxCommand(ApiArguments(), rgRows, ref sError);
			}
			WriteXmlRows(Request["cmd"] ?? "", rgRows, sError);
		}

		// -------------------------------------------------------------
		// bugData.asp: the fields of the cases ixBug names (comma-separated) that the user can read
		// -------------------------------------------------------------

		[WebEntryPoint("bugData.asp")]
		internal void StartBugData()
		{
			OrderedFieldNameToValueSet rgRows = new OrderedFieldNameToValueSet();
			FieldNameToValueDictionary row;
			CBug bug;

			StartPreHeader();
			Response.ContentType = "text/xml;charset=utf-8";
			Response.Expires = -1;

			foreach (string sBug in Strings.Split(GetSBugs("ixBug") ?? "", ","))
			{
				bug = new CBug();
				if (Information.IsNumeric(sBug) && bug.LoadNonEditable(Strings.Trim(sBug)) && bug.CanRead())
				{
					row = new FieldNameToValueDictionary();
					row["ixBug"] = bug.ixBug;
					row["sTitle"] = bug.sTitle;
					row["fOpen"] = IntFromBool(bug.fOpen);
					row["ixProject"] = bug.ixProject;
					row["ixArea"] = bug.ixArea;
					row["ixPersonAssignedTo"] = bug.ixPersonAssignedTo;
					row["ixStatus"] = bug.ixStatus;
					row["ixPriority"] = bug.ixPriority;
					row["ixFixFor"] = bug.ixFixFor;
					row["ixCategory"] = bug.ixCategory;
					row["ixBugParent"] = bug.ixBugParent;
					rgRows.Add(row);
				}
			}
			WriteXmlRows("case", rgRows, IsAnyUser() ? "" : FB_NO_PG_PERMISSIONS);
		}

		// -------------------------------------------------------------
		// staticJS.asp: the script files of the plugins (see PluginJSTags)
		// -------------------------------------------------------------

		[WebEntryPoint("staticJS.asp")]
		internal void StaticJS()
		{
			string[] arrPluginIds;

			Response.ContentType = "text/javascript;charset=utf-8";
			Response.Expires = 720 * 60;
			InitializeMinimalDrataRa();
			arrPluginIds = Strings.Split(Request["rgixPlugins"] ?? "", ",");
			SendDeflated(Strings.Join(ObdaLor.Core.Arrays.MapString(arrPluginIds, new Lambda_StaticJS_7().__Create(this)), Strings.vbLf), true);
		}

		// -------------------------------------------------------------
		// Pages that check the server
		// -------------------------------------------------------------

		/// <summary>
		/// Fails on purpose, so the error page (ShowErrorPage) can be seen.
		/// </summary>
		[WebEntryPoint("crash.asp")]
		internal void StartCrash()
		{
			throw new System.InvalidOperationException("crash.asp: this page fails on purpose.");
		}

		[WebEntryPoint("helloWorld.asp")]
		internal void HelloWorld()
		{
			Response.ContentType = "text/plain;charset=utf-8";
			Response.Write("Hello World");
		}

		/// <summary>
		/// The request headers as the server got them (after any proxy).
		/// </summary>
		[WebEntryPoint("headers.asp")]
		internal void HeadersPage()
		{
			System.Collections.Specialized.NameValueCollection headers = Request.Headers;

			Response.ContentType = "text/html;charset=utf-8";
			Response.Write("<html><head><title>Headers</title></head><body><table>");
			foreach (string sName in headers.AllKeys)
			{
				Response.Write("<tr><td>" + Server.HtmlEncode(sName) + "</td><td>" + Server.HtmlEncode(headers[sName]) + "</td></tr>");
			}
			Response.Write("</table></body></html>");
		}

		/// <summary>
		/// A search of the help: the help site's search for the words q.
		/// </summary>
		[WebEntryPoint("searchhelp.asp")]
		internal void StartHelpSearch()
		{
			Response.Redirect("http://dratara.stackexchange.com/search?q=" + Server.UrlEncode(Request["q"] ?? ""));
		}

		/// <summary>
		/// A page of no route: 404.
		/// </summary>
		[WebDefaultEntryPoint]
		internal void EntryPointNotFound(string url)
		{
			Response.Status = "404 Not Found";
			Response.ContentType = "text/html;charset=utf-8";
			Response.Write("<html><head><title>404 Not Found</title></head><body><h1>404 Not Found</h1><p>" + Server.HtmlEncode(url) + "</p></body></html>");
		}

		// -------------------------------------------------------------
		// heartbeat.asp: the maintenance work, one run at a time
		// -------------------------------------------------------------

		/// <summary>
		/// Runs the heartbeat's steps under the heartbeat lock and answers with one status
		/// character: "+" more work is left, "-" none, "#" another heartbeat runs.
		/// </summary>
		[WebEntryPoint("heartbeat.asp")]
		internal void StartHeartbeat()
		{
			string sKey;
			bool fBrokeLock = false;
			bool fMoreWork;

			CDbSession.UseTempSession();
			StartPreHeader();
			Response.ContentType = "text/html;charset=utf-8";
			Response.Expires = -1;
			if (!g_fDrataRaInitialized)
			{
				CompleteError("DrataRa Not Initialized");
			}
			SetScriptTimeout(HEARTBEAT_LOCK_SECONDS);
			sKey = CLock.GetLock(HEARTBEAT_LOCK, HEARTBEAT_LOCK_SECONDS, ref fBrokeLock);
			if (Strings.Len(sKey) == 0)
			{
				CompleteLocked();
			}
			try
			{
				fMoreWork = SingleHeartbeatDrataRa(HEARTBEAT_MAX_BAYESIAN_REQUESTS, HEARTBEAT_MAX_MAIL_MESSAGES, HEARTBEAT_EMAIL_TIMEOUT);
				fMoreWork = SingleHeartbeatMailQueue(HEARTBEAT_MAX_BAYESIAN_REQUESTS, HEARTBEAT_MAX_MAIL_MESSAGES, HEARTBEAT_EMAIL_TIMEOUT) || fMoreWork;
				SingleHeartbeatDailyTasks();
				SingleHeartbeatPlugins();
				SingleHeartbeatCleanup();
			}
			finally
			{
				CLock.ReleaseLock(HEARTBEAT_LOCK, sKey);
			}
			if (fMoreWork)
			{
				CompleteMoreWork();
			}
			else
			{
				CompleteNoWork();
			}
		}

		// -------------------------------------------------------------
		// unitTest.asp: the unit tests the StartTest* functions register
		// -------------------------------------------------------------

		private List<CTest> m_rgTests;

		/// <summary>
		/// Registers a test: fxTest's result must equal sExpected. fJS tests run in the browser;
		/// fRequestExplicit ones only when named (sTest).
		/// </summary>
		internal void AddTest(string sTest, Function<string> fxTest, string sExpected, bool? fJS = null, bool? fRequestExplicit = null)
		{
			CTest test = new CTest();
			test.sTest = sTest;
			test.fxTest = fxTest;
			test.sExpected = sExpected;
			test.fJS = fJS == true;
			test.fRequestExplicit = fRequestExplicit == true;
			m_rgTests.Add(test);
		}

		/// <summary>
		/// Runs the unit tests (all, or the one sTest names) for an administrator or a request from
		/// the server itself, and lists their results (HTML, as the tests build them).
		/// </summary>
		[WebEntryPoint("unitTest.asp")]
		internal void StartUnitTest()
		{
			string sOnly = Request["sTest"];
			int cPassed = 0;
			int cFailed = 0;

			StartPreHeader();
			Response.ContentType = "text/html;charset=utf-8";
			Response.Expires = -1;
			if (!Request.IsLocal && !IsAdmin())
			{
				Response.Status = "403 Forbidden";
				return;
			}
			m_rgTests = new List<CTest>();
			StartTestDate();
			StartTestDictionary();
			StartTestDiffPatch();
			StartTestWikiLinker();
			StartTestSqlValidator();
			StartTestCQuery();
			StartTestNestedSetResult();
			StartTestHeartbeatPermissions();
			StartTestWorkflow();
			StartTestLdap();
			StartTestCGraph();

			Response.Write("<html><head><title>Unit tests</title></head><body><table>");
			foreach (CTest test in m_rgTests)
			{
				if (Strings.Len(sOnly) > 0 ? test.sTest != sOnly : test.fRequestExplicit)
				{
					continue;
				}
				if (test.fJS)
				{
					Response.Write("<script type=\"text/javascript\">");
					test.AddJS();
					Response.Write("</script>");
					continue;
				}
				if (test.Run(BoolRequest("fDebug")))
				{
					cPassed++;
				}
				else
				{
					cFailed++;
				}
				Response.Write("<tr><td>" + Server.HtmlEncode(test.sTest) + "</td><td>" + (test.fPassed ? "PASS" : "FAIL") + "</td><td>"
					+ (test.fPassed ? "" : test.sResult + " &lt;&gt; " + test.sExpected) + "</td></tr>");
			}
			Response.Write("</table><p id=\"summary\">" + cPassed + " passed, " + cFailed + " failed</p></body></html>");
		}

		// -------------------------------------------------------------
		// The end of every request
		// -------------------------------------------------------------

		/// <summary>
		/// Runs after every request, whatever happened: the plugins clean up after an ala carte
		/// request, the remoting sponsor lets the request's plugin objects go, and the database
		/// connection closes.
		/// </summary>
		[WebCleanupHandler]
		internal void CleanupDrataRa()
		{
			CRemotingSponsor rsp;

			if (g_fDrataRaInitialized && fAlaCarte)
			{
				foreach (CPlugin plugin in PluginCache().PluginsForInterface("IPluginRequestCleanup"))
				{
					try
					{
						((DrataRa.Plugins.Interfaces.IPluginRequestCleanup)plugin.Instance).RequestCleanup();
					}
					catch (System.Exception e)
					{
						UI.PluginErrors.Add(e, plugin);
					}
				}
			}
			rsp = RemotingSponsor(false);
			if (rsp != null)
			{
				rsp.Clear();
			}
			if (dbGlobal != null && dbGlobal.State != 0)
			{
				dbGlobal.Close();
			}
		}
	}
}
