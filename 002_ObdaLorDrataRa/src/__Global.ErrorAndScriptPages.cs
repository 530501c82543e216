/*
 * Builds the internal error page, which gathers diagnostics about the failed request into an HTML
 * table, and offers to send them as an error report; the same class also receives such reports and
 * turns them into bugs. Item writes each table row and also appends a plain-text copy to
 * strLongError, and AddDataToFormOrPost later sends that text as the Extra field. The same field
 * set goes either into hidden form inputs (DisplayErrorSubmitForm) or into a URL-encoded body
 * posted from the server (AutomaticallySubmitError). On the receiving side, SubmitScout matches a
 * report to an existing bug by its Description text or creates a new one. The *_was methods set
 * their fields to start values once per instance, guarded by HasRun flags. The remaining entry
 * points serve cached script and stylesheet output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ObdaLor.AppDomainTools;
using ObdaLor.Core;
using ObdaLor.DiffPatch;
using ObdaLor.Ferret;
using ObdaLor.Licensing;
using ObdaLor.Plugins;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.Xml;

namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// Maximum number of characters of a posted form that the error page shows; longer bodies
		/// are cut to this length and marked with " . . .".
		/// </summary>
		public const int lngMaxFormBytes = 800;

		public const string CURRENT_VERSION = "8.1.1";

		/// <summary>
		/// Error message slots, all set to empty by default_was.
		/// </summary>
		public string errPassword;
		public string errAdmin;
		public string errDate;
		public string errDate2;
		public string errSearch;
		public string errLicense;
		public string errServer;
		public string errMain;
		public string errComment;
		public string errText;
		public string errGlobal;
		public string errFullName;
		public string errURLName;
		public string errDB;
		public string errDaysHomePage;
		public string errHeadline;
		public string errPost;
		public string errFileTooLong;
		public string errFileNotFound;
		public string errNoChange;
		public string errConflict;
		public string errCookie;
		public string errHomepage;
		public string errSchedule;
		public string errContact;
		public string errNewUserCreate;

		/// <summary>
		/// The HasRun flag makes this run once per instance, so later calls do not wipe messages
		/// that were set after the first call.
		/// </summary>
		internal void default_was() { if (default_wasHasRun) return; default_wasHasRun = true;
			errName = "";
			errEmail = "";
			errPassword = "";
			errAdmin = "";
			errDate = "";
			errDate2 = "";
			errSearch = "";
			errLicense = "";
			errServer = "";
			errMain = "";
			errComment = "";
			errText = "";
			errGlobal = "";
			errFullName = "";
			errURLName = "";
			errDB = "";
			errDaysHomePage = "";
			errHeadline = "";
			errPost = "";
			errFileTooLong = "";
			errFileNotFound = "";
			errNoChange = "";
			errConflict = "";
			errCookie = "";
			errHomepage = "";
			errSchedule = "";
			errContact = "";
			errNewUserCreate = "";
		}

		/// <summary>
		/// Connection used by SubmitScout for its direct queries and updates.
		/// </summary>
		public Connection dbGlobal;
		/// <summary>
		/// Plain-text copy of every row that Item writes, one "Field: value" per line;
		/// AddDataToFormOrPost sends it as Extra.
		/// </summary>
		public string strLongError;
		/// <summary>
		/// Shown on the error page as the ixPerson row.
		/// </summary>
		public int ix_personID;
		public string FB_NO_SNIPPETS_DEFINED;
		public string FB_SNIPPET_NAME_WARNING;

		[SuppressUsageWarningAttribute]
		internal DateTime InternalErrorNow() {
			var InternalErrorNowResult = default(DateTime);

			InternalErrorNowResult = default(DateTime);
			InternalErrorNowResult = Dates.Now();
			return InternalErrorNowResult;
		}
		/// <summary>
		/// Runs once per instance and empties both accumulators; Item and AutomaticallySubmitError
		/// only append to them, so they must start empty.
		/// </summary>
		internal void internalError_was() { if (internalError_wasHasRun) return; internalError_wasHasRun = true;
			strLongError = "";
			sAutomaticPostData = "";
		}

		/// <summary>
		/// Writes one two-column row of the diagnostics table and records the same value in
		/// strLongError. An empty value writes nothing and records nothing. When sHtml is supplied
		/// it is written as it is, without encoding; otherwise the cleaned value is HTML-encoded.
		/// </summary>
		internal void Item(string sField, string v_sVal, [Optional] string sHtml) {
			var sVal = v_sVal;

			if(sHtml == null)
				sHtml = null;

			RegExp re = null;
			if((sVal == "")) {
				return;
			}

			// Masks the values of password and card fields in query or form strings before they
			// are shown or sent. Each pattern runs up to the next '&'; for example
			// "a=1&sPassword=xyz&b=2" becomes "a=1&sPassword=*****&b=2".
			re = new RegExp(null);
			re.Pattern = "sPassword=[^&]+";
			sVal = re.Replace(sVal, "sPassword=*****");

			re.Pattern = "sPassword1=[^&]+";
			sVal = re.Replace(sVal, "sPassword1=*****");

			re.Pattern = "sPassword2=[^&]+";
			sVal = re.Replace(sVal, "sPassword2=*****");

			re.Pattern = "sCardType=[^&]+";
			sVal = re.Replace(sVal, "sCardType=*****");

			re.Pattern = "sNumber=[^&]+";
			sVal = re.Replace(sVal, "sNumber=*****");

			re.Pattern = "sExpMonth=[^&]+";
			sVal = re.Replace(sVal, "sExpMonth=**");

			re.Pattern = "sExpYear=[^&]+";
			sVal = re.Replace(sVal, "sExpYear=****");

			// The masked text, not sHtml, goes into the report text, so rows given custom HTML
			// still add readable text to Extra.
			strLongError = strLongError+sField+": "+sVal+Strings.vbCrLf;
			if(sHtml == null)
				sHtml = Server.HtmlEncode(UnicodeClean(sVal));
			Response.Write("\r\n\t\t<tr>\r\n\t\t\t<td class=\"item\">\r\n\t\t\t\t<nobr>");
			Response.Write(sField);
			Response.Write(":</nobr>\r\n\t\t\t</td>\r\n\t\t\t<td class=\"item\">\r\n\t\t\t\t");
			// Only the "Error" row is shown in bold.
			if(sField == "Error") {
				Response.Write("<b>");
			}

			Response.Write(sHtml);
			if(sField == "Error") {
				Response.Write("</b>");
			}

			Response.Write("\r\n\t\t\t</td>\r\n\t\t</tr>\r\n\t");
		}

		/// <summary>
		/// Writes a hidden input whose value is HTML-encoded; the name is written without encoding.
		/// </summary>
		internal void NV(string sName, string sVal) {
			Response.Write("\r\n\t<input type=\"hidden\" name=\"");
			Response.Write(sName);
			Response.Write("\" value=\"");
			Response.Write(Server.HtmlEncode(sVal));
			Response.Write("\" />\r\n");
		}
		/// <summary>
		/// Error handler entry point: it writes a self-contained HTML page that lists the error and
		/// its context, followed by a form for submitting the report.
		/// </summary>
		[WebEntryPoint("internalError.asp")]
		[WebErrorHandler]
		internal void ShowErrorPage() {
			{
				var errorHandler = new Error();
				System.Exception err = null;
				string sTemp = null;
				string sDesc = null;
				CSiteConfiguration siteConfiguration = null;
				string sStack = null;
				Function<string, string> fxnCleanUp = null;

				sTemp = "";
				sTemp = " If the problem persists, please see your database administrator. The transaction log may be too large if you are using MS SQL Server and it may need to be truncated.";
				// Clearing only works while output is buffered; if it is not buffered, anything
				// already sent stays on the page and the status cannot change.
				if (Response.Buffer) {
					Response.Clear();
					Response.Status = "500 Internal Server Error";
					Response.ContentType = "text/html";
					Response.Expires = 0;
				}

				err = Server.GetLastError();
				// A database timeout gets a short text reply and ends the response before any
				// diagnostics are collected.
				if ((err != null) && (err.Message == "Timeout expired")) {
					Response.Write("The operation you were trying to perform timed out while connecting to the database. Please press back and retry the operation." + sTemp);
					Response.End();
				}

				Response.Write("\r\n\r\n<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Final//EN\">\r\n<html dir=ltr>\r\n\r\n<head>\r\n\t<style>\r\n\t\th1.headline\t\t{font-family: verdana,arial,sans serif; \r\n\t\t                 font-size: 14px;}\r\n\t\ttd,p\t\t\t{font-family: verdana,arial,sans serif;\r\n\t\t\t\t\t\t font-size: 12px;\r\n\t\t\t\t\t\t vertical-align: top; }\r\n\t\ttd.item\t\t\t{font-family: arial,sans serif;\r\n\t\t                 font-size: 11px;}\r\n\t\ttable.report\t{border-right: 1px solid black;\r\n\t\t\t\t\t\t border-bottom: 1px solid black;\r\n\t\t                 background-color: rgb(240,240,240);}\r\n\t");
				Response.Write("\r\n\t\t#idShowStackTrace, #idHideStackTrace { text-decoration: none; border-bottom: 1px dotted blue; }\r\n\t\tpre { margin: 0; }\r\n\t</style>\r\n\r\n\t<meta name=\"robots\" content=\"noindex\" />\r\n\t<meta http-equiv=\"content-type\" content=\"text-html; charset=windows-1252\" />\r\n\r\n\t<title>DrataRa Internal Error</title>\r\n\r\n</head>\r\n\r\n<body bgcolor=\"ffffff\">\r\n<table width=\"410\" cellpadding=\"0\" cellspacing=\"3\" border=\"0\" >\r\n\r\n\t<tr>\r\n\t\t<td>\r\n\r\n\t\t\t<h1 class=\"headline\">DrataRa Internal Error</h1>\r\n\r\n");
				Response.Write("\r\n\t\t\tAn internal error occurred in DrataRa. <i>If you are unsure of how to fix this error, \r\n\t\t\tand you have made no changes to the source code of DrataRa,</i> please report\r\n\t\t\tthis error to <b>ObdaLor Software</b> by clicking \"Submit.\"\r\n");
				Response.Write("\r\n  \r\n\t\t</td>\r\n\t</tr>\r\n</table>\r\n\r\n<br />\r\n\r\n<table width=\"410\" cellpadding=\"0\" cellspacing=\"3\" border=\"0\" style=\"border-right: 1px solid black; border-bottom: 1px solid black; background-color: rgb(240,240,240);\">\r\n");
				sDesc = err != null ? err.Message : "";
				// Recorded even when there is no exception, as an empty message; Item then skips
				// the row.
				Item("Error", sDesc);
				if (err != null) {
					// Each probe below runs with Resume set and catches its own exception, so one
					// failing probe only drops its own row and the page still renders. Clear
					// afterwards resets the handler for the next group.
					errorHandler.Resume = true;
					{
						try {
							// The report text gets the exception wrapped in [code] tags, while the
							// page shows the collapsible markup that DisplayError renders.
							Item("Stack Trace", "[code]" + err.ToString() + "[/code]", Response.PictureOf(DisplayError, err));
						} catch (System.Exception e) {
							errorHandler.LoadFromException(e);
						}
					}
					errorHandler.Resume = false;
					errorHandler.Clear();
				}
				Item("Browser", Request.ServerVariables["HTTP_USER_AGENT"]);
				Item("Source", err != null ? err.Source : "");
				errorHandler.Resume = true;
				{
					try {
						Item("OS Version", GetOSVersion());
					} catch (System.Exception e) {
						errorHandler.LoadFromException(e);
					}
				}
				errorHandler.Resume = false;
				errorHandler.Clear();
				errorHandler.Resume = true;
				{
					try {
						// Built together with the database probe, so a failure here is caught the
						// same way as one in DatabaseServerType.
						siteConfiguration = new CSiteConfiguration();
					} catch (System.Exception e) {
						errorHandler.LoadFromException(e);
					}
					try {
						Item("Database", DatabaseServerType());
					} catch (System.Exception e) {
						errorHandler.LoadFromException(e);
					}
				}
				errorHandler.Resume = false;
				errorHandler.Clear();
				errorHandler.Resume = true;
				{
					try {
						Item("CLR Versions", GetCLRVersions());
					} catch (System.Exception e) {
						errorHandler.LoadFromException(e);
					}
				}
				errorHandler.Resume = false;
				errorHandler.Clear();
				Item("ixPerson", Conversion.CStr(ix_personID));
				Item("QueryString", Request.Url.Query);
				Item("URL", Request.ServerVariables["URL"]);
				Item("Content Type", Request.ServerVariables["CONTENT_TYPE"]);
				Item("Content Length", Request.ServerVariables["CONTENT_LENGTH"]);
				Item("Local Addr", Request.ServerVariables["LOCAL_ADDR"]);
				Item("Remote Addr", GetRemoteAddress());
				Item("Time", Conversion.CStr(InternalErrorNow()));
				errorHandler.Resume = true;
				{
					try {
						if (Strings.LCase(Request.ServerVariables["REQUEST_METHOD"]) == "post") {
							try {
								// TotalBytes counts bytes but Left counts characters, so a body
								// just over 800 bytes still ends with " . . ." even when it holds
								// fewer characters.
								if (Request.TotalBytes > __Global.lngMaxFormBytes) {
									try {
										Item("Post", Strings.Left(Conversion.CStr(Request.FormStringFull), __Global.lngMaxFormBytes) + " . . .");
									} catch (System.Exception e) {
										errorHandler.LoadFromException(e);
									}
								} else {
									try {
										Item("Post", Conversion.CStr(Request.FormStringFull));
									} catch (System.Exception e) {
										errorHandler.LoadFromException(e);
									}
								}
							} catch (System.Exception e) {
								errorHandler.Resume = true;
								if (errorHandler.Resume) {
									errorHandler.LoadFromException(e);
								} else {
									throw;
								}
							}
						}
					} catch (System.Exception e) {
						errorHandler.Resume = true;
						if (errorHandler.Resume) {
							errorHandler.LoadFromException(e);
						} else {
							throw;
						}
					}
				}
				errorHandler.Resume = false;
				errorHandler.Clear();
				Item("Site", Request.ServerVariables["HTTP_HOST"]);
				Response.Write("\r\n</table>\r\n\r\n");

				// Only the first line of the stack trace is kept: the text is split on carriage
				// return and element 0 is taken. It becomes the sFile part of the report
				// Description.
				sStack = err != null ? Strings.Split(err.StackTrace, Strings.vbCr)[0] : "";

				// The form must come after the table: AddDataToFormOrPost reads strLongError,
				// which is complete only once every Item call has run.
				DisplayErrorSubmitForm(sStack, sDesc);

				Response.Write("\r\n\r\n");

                // Returns null for empty input; otherwise HTML-encodes the cleaned text.
                fxnCleanUp = (err2) => { 
					string eMessage = err2;
					return (string.IsNullOrEmpty(eMessage)) ? null : Server.HtmlEncode(UnicodeClean(eMessage)); 
				};

				if (err != null) {
					// Writes the full exception text a second time, below the form, as encoded
					// plain text.
					Response.Write(fxnCleanUp(UnicodeClean(Conversion.CStr(err))));
				}

				Response.Write("\r\n</body>\r\n</html>\r\n");
			}
		}

		/// <summary>
		/// Feeds a fixed set of report fields to fxnAddData, so the form and the server-side post
		/// send the same data. Description is the key SubmitScout uses to find an existing bug, so
		/// changing its format changes which reports are merged.
		/// </summary>
		internal void AddDataToFormOrPost(Sub<string, string> fxnAddData, string sFile, string sMessage, bool fFriendlyResponse) {
			fxnAddData("ScoutUserName", "BugzScout");
			fxnAddData("ScoutProject", "DrataRa");
			fxnAddData("ScoutArea", "BugzScout Reported Bugz");

			string osVersion = "";

			// TrimEnd removes trailing periods from the message, so "Bad input." and "Bad input"
			// give the same Description and are matched as one bug.
			fxnAddData("Description", CURRENT_VERSION + ": " + osVersion + ": " + sMessage.TrimEnd('.') + " " + sFile.Trim());

			string sVersion = "Build 2370";

			fxnAddData("Extra", sVersion + Strings.vbCrLf + strLongError);

			// "0" leaves merging by Description switched on at the receiver.
			fxnAddData("ForceNewBug", "0");

			// FriendlyResponse 1 makes the receiver's Fail and Success reply with text instead of
			// XML, which suits a form posted from a browser.
			if (fFriendlyResponse) {
				fxnAddData("FriendlyResponse", "1");
				fxnAddData("ScoutDefaultMessage", "Thank you for your report.  We do not respond personally to every error submission.  If you would like a response to this issue please contact us through our website at https://shop.example/mail");
			}
		}

		/// <summary>
		/// Posts the report from the server without user action. The delegate only appends
		/// name=value pairs to sAutomaticPostData, joined by '&amp;', so the field must be empty
		/// beforehand (internalError_was sets it).
		/// </summary>
		internal void AutomaticallySubmitError(string sFile, string sMessage) {
			Sub<string, string> fxnAddData = null;
			ServerXmlHttp request = null;
			fxnAddData = delegate(string sName, string sValue) {
				sAutomaticPostData = sAutomaticPostData + ((sAutomaticPostData == "") ? "" : "&") + URLEncode(sName) + "=" + URLEncode(sValue);
			};
			AddDataToFormOrPost(fxnAddData, sFile, sMessage, false);
			try {
				request = new ServerXmlHttp();
				// Synchronous send with a timeout of 30 * 1000. Any failure while opening or
				// sending is ignored, so reporting never adds an error of its own.
				request.SetTimeout(30 * 1000);
				request.Open("POST", "https://scout.example/scoutSubmit.asp", false, null, null);
				request.Send(sAutomaticPostData);
			} catch {
			}
		}

		/// <summary>
		/// Writes a form that posts to the remote submit endpoint, with an optional Email text box
		/// and the report fields as hidden inputs whose values are HTML-encoded.
		/// </summary>
		internal void DisplayErrorSubmitForm(string sFile, string sMessage) {
			Response.Write("\r\n\t<form method=\"post\" action=\"https://scout.example/scoutSubmit.");
			Response.Write("asp");
			Response.Write("\">\r\n\t\t<p>Your email (optional): <input type=\"text\" name=\"Email\" value=\"\" maxlength=\"100\" size=\"40\" />\r\n\t\t</p>\r\n\t");
			AddDataToFormOrPost(delegate(string sName, string sValue) {
				Response.Write("\r\n\t\t\t<input type=\"hidden\" name=\"" + sName + "\" value=\"" + Server.HtmlEncode(sValue) + "\" />\r\n\t\t");
			}, sFile, sMessage, true);
			Response.Write("\t\r\n\t\t<input type=\"submit\" name=\"Submit\" value=\"Submit\" />\r\n\t</form>\r\n");
		}

		/// <summary>
		/// Rendered through Response.PictureOf into the HTML that ShowErrorPage passes to Item.
		/// </summary>
		[Picture]
		internal void DisplayError(System.Exception err) {
			// Both links start hidden and the pre element starts visible. Without script the trace
			// simply stays open; with script, the hideStackTrace() call at the end collapses it
			// and shows the Show link.
			Response.Write("<a id=\"idShowStackTrace\" style=\"display: none;\" href=\"javascript: showStackTrace();\">");
			Response.Write("Show Stack Trace");
			Response.Write("</a>");
			Response.Write("<a id=\"idHideStackTrace\" style=\"display: none;\" href=\"javascript: hideStackTrace();\">");
			Response.Write("Hide Stack Trace<br/>");
			Response.Write("</a>");
			Response.Write("<pre id=\"idStackTrace\">");
			Response.Write(Server.HtmlEncode(UnicodeClean(err.ToString())));
			Response.Write("</pre>");
			Response.Write("<script type=\"text/javascript\">\r\n\t\tfunction showStackTrace() {\r\n\t\t\ttoggleStackTrace(true);\r\n\t\t}\r\n\r\n\t\tfunction hideStackTrace() {\r\n\t\t\ttoggleStackTrace(false);\r\n\t\t}\r\n\r\n\t\tfunction toggleStackTrace(fShow) {\r\n\t\t\tif (!document || !document.getElementById) return;\r\n\t\t\tvar elShowLink = document.getElementById(\"idShowStackTrace\");\r\n\t\t\tvar elHideLink = document.getElementById(\"idHideStackTrace\");\r\n\t\t\tvar elStackTrace = document.getElementById(\"idStackTrace\");\r\n\r\n\t\t\tif (elShowLink && elHideLink && elStackTrace)\r\n\t\t\t{\r\n\t\t\t\telShowLink.style.display = (fShow ? \"none\" : \"\");\r\n\t\t\t\telHideLink.style.display = (fShow ? \"\" : \"none\");\r\n\t\t\t\telStackTrace.style.display = (fShow ? \"\" : \"none\");\r\n\t\t\t}\r\n\t\t}\r\n\r\n\t\thideStackTrace();\t\t\r\n\t</script>");
		}
		/// <summary>
		/// URL-encoded body built by AutomaticallySubmitError.
		/// </summary>
		public string sAutomaticPostData;

		/// <summary>
		/// Serves generated script data, compressed, with a long expiry (5256000, against 720 * 60
		/// = 43200 for styles). Output is written only for a signed-in user with a valid "jsDB"
		/// request token; otherwise the reply carries headers and no body.
		/// </summary>
		[WebEntryPoint("jsDB.asp")]
		internal void StartJSDB() {
			StartPreHeader();

			Response.Expires = 5256000;
			Response.ContentType = "text/html;charset=utf-8";

			if(IsAnyUser() && CheckRequestToken("jsDB")) {
				SendDeflated(Response.PictureOf(GenerateJSDB), true);
			}
		}

		internal void jsDB_was() {
		}

		/// <summary>
		/// -1 marks project and area as not yet resolved; SubmitScout looks each one up by name
		/// only while it is -1 and keeps the id for later calls.
		/// </summary>
		internal void scoutSubmit_was() { if (scoutSubmit_wasHasRun) return; scoutSubmit_wasHasRun = true;
			ixBugzScoutProject = -1;
			ixBugzScoutArea = -1;
		}

		public int ixBugzScoutProject;
		public int ixBugzScoutArea;
		/// <summary>
		/// Receives error reports. Replies are XML unless FriendlyResponse is 1, and an absolute
		/// expiry in the past keeps them out of caches.
		/// </summary>
		[WebEntryPoint("scoutSubmit.asp")]
		internal void StartScoutSubmit() {
			try {
				CDbSession.UseTempSession();

				StartPreHeader();

				Response.ExpiresAbsolute = new DateTime(1994, 12, 1, 11, 0, 0, DateTimeKind.Local);

				if(IntRequest("FriendlyResponse", null) != 1) {
					//Content-Type: text/xml
					Response.ContentType = "text/xml";
				}

				// Only a normal signed-in user may submit.
				if(!IsNormalUser(null))
					Fail("Not Logged In");
				SubmitScout();
			} catch (System.Exception ex) {
				Logger().LogIt("ScoutSubmit Error: " + ex.ToString(), null);
				Logger().LogIt("Scout Project:" + Request["ScoutProject"], null);
				Logger().LogIt("Scout Description:" + Request["Description"], null);
				Logger().LogIt("Scout Extra Info:" + Request["Extra"], null);
			}
		}

		/// <summary>
		/// Writes the failure in the format the sender asked for, then ends the response.
		/// SubmitScout calls Fail without returning, so its checks depend on Response.End stopping
		/// the request.
		/// </summary>
		internal void Fail(string sMsg) {
			//This is where we output in the XML so BugzScout doesn't get confused
			if(IntRequest("FriendlyResponse", null) == 1) {
				Response.Write(Server.HtmlEncode(UnicodeClean(sMsg)) + "<br />");
			} else {
				Response.Write("<?xml version=\"1.0\" ?><Error>" + Server.HtmlEncode(sMsg) + "</Error>");
			}

			Response.End();
		}

		/// <summary>
		/// FriendlyResponse 2 returns a small styled HTML page and 1 returns the message alone;
		/// both are only cleaned, not HTML-encoded. Any other value returns an XML Success element
		/// with the message encoded.
		/// </summary>
		internal void Success(string sMsg) {
			if(IntRequest("FriendlyResponse", null) == 2) {
				Response.Write("\r\n\t\t<html>\r\n\t\t<style type=\"text/css\">\r\n\t\t\t@import url(styles.asp?diagnostic);\r\n\t\t\tbody {\r\n\t\t\t\tbackground-color:\twhite;\r\n\t\t\t\tcolor:\t\t\tblack;\r\n\t\t\t}\r\n\t\t</style>\r\n\t\t<body>\r\n\t\t<div class=\"mainArea\" id=\"mainArea\">\r\n\t\t");
				Response.Write(UnicodeClean(sMsg));
				Response.Write("\r\n\t\t</div>\r\n\t\t</body>\r\n\t\t</html>\r\n\t\t");
			} else if(IntRequest("FriendlyResponse", null) == 1) {
				Response.Write(UnicodeClean(sMsg));
			} else {
				Response.Write("<?xml version=\"1.0\" ?><Success>" + Server.HtmlEncode(sMsg) + "</Success>");
			}
		}

		/// <summary>
		/// Turns one report into bug activity. Steps: resolve the reporting user, project and area
		/// by name; find an existing bug by Description; then either only count the report, update
		/// and count an existing bug, or create a new bug and record its Description; finally send
		/// the reply message.
		/// </summary>
		internal void SubmitScout() {
			RecordSet rs = null;
			// The account must match ScoutUserName by full name and be neither deleted nor a
			// community account.
			var cmdPerson = GetCmd("SELECT ixPerson from Person where sFullName = ? AND fDeleted = 0 AND fCommunity = 0", "S");
			cmdPerson.SetParam(1, Request["ScoutUserName"]);
			int ixUser = 0;
			bool fBugExists = false;
			int ixBug = 0;
			string sBugMessage = null;
			bool fSentMessage = false;

			bool fStopReporting = false;
			CBug bug = null;

			if (Strings.Len(Request["ScoutUserName"]) == 0) {
				Fail("ScoutUserName not specified.");
			}
			rs = cmdPerson.Execute();
			if (rs.EOF) {
				CloseRS(ref rs);
				Fail("User not valid: " + Request["ScoutUserName"]);
			} else {
				ixUser = Conversion.CInt(rs["ixPerson"].Value);
			}
			CloseRS(ref rs);

			if (ixBugzScoutProject == -1) {
				if (Strings.Len(Request["ScoutProject"]) == 0) {
					Fail("ScoutProject not specified.");
				}
				var cmdProject = GetCmd("SELECT ixProject from Project where sProject = ? AND fDeleted = 0", "S");
				cmdProject.SetParam(1, Request["ScoutProject"]);
				rs = cmdProject.Execute();
				if (rs.EOF)
				{
					Fail("Project not valid: " + Request["ScoutProject"]);
				}
				else
				{
					ixBugzScoutProject = Conversion.CInt(rs["ixProject"].Value);
				}
				CloseRS(ref rs);
			}

			if (ixBugzScoutArea == -1) {
				if (Strings.Len(Request["ScoutArea"]) == 0) {
					Fail("ScoutArea not specified.");
				}
				var cmdArea = GetCmd("SELECT ixArea from Area where sArea = ? AND ixProject = ? AND fDeleted = 0", "SI");
				cmdArea.SetParam(1, Request["ScoutArea"]);
				cmdArea.SetParam(2, ixBugzScoutProject);
				rs = cmdArea.Execute();
				if (rs.EOF) {
					CloseRS(ref rs);
					Fail("Area not valid: " + Request["ScoutArea"]);
				} else {
					ixBugzScoutArea = Conversion.CInt(rs["ixArea"].Value);
				}
				CloseRS(ref rs);
			}

			if (Strings.Len(Request["Description"]) == 0) {
				Fail("Description not specified.");
			}

			string sDescription = Request["Description"];
			// The Scout lookup and the stored Description use only the first 255 characters, so
			// reports that differ only after that point merge into one bug.
			if (Strings.Len(sDescription) > 255) {
				sDescription = Strings.Left(sDescription, 255);
			}

			var cmdScout = GetCmd("SELECT ixBug, sMessage, fStopReporting from Scout where Description = ?", "S");
			cmdScout.SetParam(1, sDescription);
			rs = cmdScout.Execute();
			fBugExists = false;
			// True means the reply is the sender's ScoutDefaultMessage. A non-empty message stored
			// on the matched Scout row turns it off, and that stored message is sent instead.
			fSentMessage = true;
			fStopReporting = false;
			if (!rs.EOF)
			{
				fBugExists = true;
				ixBug = Conversion.CInt(rs["ixBug"].Value);
				sBugMessage = NullToBlank(rs["sMessage"]);
				if ("" != sBugMessage)
				{
					fSentMessage = false;
				}
				// A Scout row with fStopReporting 1 stops further edits; later reports only raise
				// the bug's count.
				fStopReporting = NullToZero(rs["fStopReporting"]) == 1;
			}
			CloseRS(ref rs);

			// Mailbox given to the bug when the sender left an email: the lowest non-deleted
			// mailbox id, falling back to 1 when there is no row or the minimum comes back null or
			// 0.
			int ixMailbox = 1;
			if (!IsNothingOrEmpty(Request["Email"])) {
				rs = dbGlobal.Execute("SELECT MIN(ixMailbox) as theMin FROM Mailbox WHERE fDeleted = 0");
				if (!rs.EOF) {
					ixMailbox = NullToZero(rs["theMin"]);
					if (ixMailbox == 0) {
						ixMailbox = 1;
					}
				}
				CloseRS(ref rs);
			}

			// ForceNewBug 1 creates a new bug even when a match exists, and also skips adding a
			// Scout row later, so later reports never match that bug.
			if (IntRequest("ForceNewBug", null) == 1) {
				fBugExists = false;
			}

			if (fStopReporting) {
				// When fStopReporting is set only the count is raised; ForceNewBug does not bypass
				// this.
				dbGlobal.ExecuteNonQuery("UPDATE Bug SET c = c + 1 where ixBug = " + ixBug);
			} else {
				bug = new CBug();
				if (fBugExists) {
					bug.Load(Conversion.CStr(ixBug));
					// A closed bug is reopened unassigned (-1) before the new details are added.
					if (!bug.fOpen) {
						bug.ixPersonAssignedTo = -1;
						bug.Reopen(ixUser, "", "", false, true, null);
					}

					// An edit is added only when there is extra text or an email, so a bare repeat
					// only raises the count.
					if (!IsNothingOrEmpty(Request["Extra"]) || !IsNothingOrEmpty(Request["Email"])) {
						if (!IsNothingOrEmpty(Request["Email"])) {
							bug.sCustomerEmail = Request["Email"];
							bug.ixMailbox = ixMailbox;
						}
						bug.Edit(ixUser, Request["Extra"] + Strings.vbCrLf + Request["Email"], "", false, true, false, null);
					}

					dbGlobal.ExecuteNonQuery("UPDATE Bug SET c = c + 1 where ixBug = " + ixBug);
				} else {
					string sTitle = Request["Description"];
					// Titles longer than 128 characters are cut to 124 and given "...": a
					// 200-character description becomes a 127-character title.
					if (Strings.Len(sTitle) > 128) {
						sTitle = Strings.Left(sTitle, 128 - 4) + "...";
					}
					bug.sTitle = sTitle;
					bug.ixProject = ixBugzScoutProject;
					bug.ixArea = ixBugzScoutArea;
					bug.ixPersonAssignedTo = -1;
					bug.ixFixFor = 1;
					if (!IsNothingOrEmpty(Request["Email"])) {
						bug.sCustomerEmail = Request["Email"];
						bug.ixMailbox = ixMailbox;
					}
					bug.fNoSelfNotification = false;
					bug.Create(ixUser, Request["Description"] + Strings.vbCrLf + Request["Extra"] + Strings.vbCrLf + Request["Email"], "", false, true, false, null, null);
					ixBug = bug.ixBug;

					// Adds the Scout row that links this Description to the new bug, so the next
					// matching report finds it. The query selects ixBug 0, so the set is used only
					// as a target for AddNew.
					if (IntRequest("ForceNewBug", null) != 1) {
						rs = GetRS();
						rs.Open("SELECT * FROM Scout WHERE ixBug = 0", dbGlobal, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
						rs.AddNew();
						rs["ixBug"].Value = ixBug;
						rs["Description"].Value = sDescription;
						rs["fStopReporting"].Value = 0;
						UpdateRS(rs);
						CloseRS(ref rs);
					}
				}
			}

			if (fSentMessage) {
				Success(Request["ScoutDefaultMessage"]);
			} else {
				Success(sBugMessage);
			}
		}

		/// <summary>
		/// Serves the snippet script data, compressed, with the same long expiry as jsDB.asp.
		/// </summary>
		[WebEntryPoint("snippetJSData.asp")]
		internal void StartSnippetJSData() {
			StartPreHeader();
			Response.Expires = 5256000;
			Response.ContentType = "text/html;charset=utf-8";
			SendDeflated(Response.PictureOf(GenerateSnippetJSData), true);
		}

		[Picture]
		internal void GenerateSnippetJSData() {
			// FB_NO_SNIPPETS_DEFINED and FB_SNIPPET_NAME_WARNING are written as literal script
			// identifiers, not as the values of the C# fields with those names. The snippet key is
			// placed inside single quotes, and the whole block sits inside HTML comment markers.
			Response.Write("<!--\r\n\tsNoSnippets = FB_NO_SNIPPETS_DEFINED;\r\n\tsWarning = swap2(FB_SNIPPET_NAME_WARNING, \"%1\", '");
			Response.Write(GetSnippetKeyForJS());
			Response.Write("');\r\n\trgSnippet = ");
			Response.Write(JSRgSnippet(GetPersonID()));
			Response.Write(";\r\n\tclickmaskSnippet = elById(\"idClickmaskSnippet\" + maskType());\r\n\t//-->");
		}

		internal void snippetJSData_was() {
		}

		/// <summary>
		/// Serves one of three stylesheets, chosen by query field. rgixPlugins, a comma-separated
		/// list of ids, joins each plugin's CSS file after a minimal start-up. ixTemplate renders
		/// the wiki styles for that template (with fRewrite) after a full start-up. With neither
		/// field it serves the general CSS. Expiry is 720 * 60 = 43200.
		/// </summary>
		[WebEntryPoint("styles.asp")]
		internal void StartStyles() {
			string[] arrPluginIds = null;
			string[] arrPluginPaths = null;
			Response.ContentType = "text/css;charset=utf-8";
			Response.Expires = 720 * 60;

			if (Request["rgixPlugins"] != null) {
				InitializeMinimalDrataRa();
				arrPluginIds = Strings.Split(Request["rgixPlugins"], ",");
				arrPluginPaths = Arrays.MapString(arrPluginIds, GetCssPathForPlugin);
				SendDeflated(new CSSJoiner(arrPluginPaths).JoinCSS(), null, true, null);
			} else if (Request["ixTemplate"] != null) {
				InitializeDrataRa(false);
				SendDeflated(Response.PictureOf<int, bool>(WikiStyles, IntRequest("ixTemplate", null), BoolRequest("fRewrite")));
			} else {
				SendDeflated(Response.PictureOf(GenCSS), null, true, null);
			}
		}

	}
}
