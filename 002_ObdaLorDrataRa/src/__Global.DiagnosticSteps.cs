/*
 * Runs the step-by-step diagnostics pages and two small web entry points. SelectDiagnosticStep
 * maps a step index to a Test wrapper, which calls its Raw implementation and returns whether the
 * step passed. IxStepFromSStep turns a step name into that index: -2 is the welcome text, -1 the
 * source checksum check, and 0 to 15 the tests. Every step writes straight to Response.
 * updateVersion.asp stores the reported latest versions and the earliest support contract expiry
 * in application variables, and rebuildMetaphone.asp only prints a disabled notice.
 */
namespace ObdaLor.DrataRa
{
	using System;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using Wasabi.Runtime.Scripting;
	using Wasabi.Runtime.Web;

	///--- Global Variables Implementation --- ;
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// A pipe-delimited list of paths that RawShowCRC skips. Each file name is wrapped in pipes
		/// before the InStr test, so only whole entries match.
		/// </summary>
		public const String IGNORE_CRC = "|src-Website\\_Generated.was|";
		
		///--- Global Variables --- ;
		
		public Boolean g_fMSSQL;
		
		/// <summary>
		/// Together with g_fMSSQL, chooses which catalog query RawTestStoredProcs runs. When
		/// neither flag is set, the neutral query is used.
		/// </summary>
		public Boolean g_fMySQL;
		
		///--- Function Declarations --- ;

		[CodeGenerator("DiagnosticStepGenerator", -10)]
		[UseAlias]
		internal Boolean RawTestStoredProcs()
		{
			// Lists stored procedures and triggers and warns if any exist. On MySQL it also checks
			// two tables for disabled indices. Every error is collected in theError with Resume
			// on, so the step always returns true and never stops the diagnostics run.
			Error theError = new Error();
			CCmd PCmd = null; // Command Object
			RecordSet rsTriggers = null; // RecordSet scroller for Triggers
			String[] sCheckoutTables = null; // for checking out disabled tables
			String sCheckoutTable = null; // for checking out disabled tables
			System.Collections.IEnumerator enumTables = null; // for checking out disabled tables
			Boolean fRet = false;
			Response.Write("<p>DrataRa is looking for stored procedures...</p>");
			
			// The fallback for other databases: WHERE 1 = 0 returns no rows, so the check reports
			// a pass.
			PCmd = GetCmd("SELECT * FROM Version WHERE 1 = 0", "");
			if (g_fMSSQL)
			{
				// Selects procedures (P) and triggers (TR) with category 0 from the current SQL
				// Server database.
				PCmd = GetCmd("SELECT * FROM sysobjects WHERE ((type = 'P') OR (type = 'TR')) AND (category = 0)", "");
			}
			else if (g_fMySQL)
			{
				// On MySQL only triggers in the current schema are read; procedures are not
				// listed.
				PCmd = GetCmd("SELECT * FROM INFORMATION_SCHEMA.TRIGGERS WHERE TRIGGER_SCHEMA = DATABASE()", "");
			}
			
			theError.Resume = true;
			
			try
			{
				rsTriggers = PCmd.Execute();
			}
			catch (System.Exception e1)
			{
				theError.LoadFromException(e1);
			}
			
			try
			{
				// A failed query prints its error description instead of either verdict.
				if (theError.Number != 0)
				{
					try
					{
						Response.Write("Error checking for triggers: " + theError.Description);
					}
					catch (System.Exception e2)
					{
						theError.LoadFromException(e2);
					}
				}
				else if ((Object)(rsTriggers) != null)
				{
					try
					{
						// Any row at all leads to the warning after the names are listed. No rows
						// gives the pass message.
						if (rsTriggers.EOF == false)
						{
							try
							{
								while (rsTriggers.EOF == false)
								{
									try
									{
										if (g_fMSSQL)
										{
											try
											{
												Response.Write("<p>" + rsTriggers["name"].Value + "</p>");
											}
											catch (System.Exception e3)
											{
												theError.LoadFromException(e3);
											}
										}
										else if (g_fMySQL)
										{
											try
											{
												Response.Write("<p>" + rsTriggers["TRIGGER_NAME"].Value + "</p>");
											}
											catch (System.Exception e4)
											{
												theError.LoadFromException(e4);
											}
										}
									}
									catch (System.Exception e5)
									{
										theError.Resume = true;
										if (theError.Resume)
										{
											theError.LoadFromException(e5);
										}
										else
										{
											throw;
										}
									}
									
									try
									{
										rsTriggers.MoveNext();
									}
									catch (System.Exception e6)
									{
										theError.LoadFromException(e6);
									}
								}
							}
							catch (System.Exception e7)
							{
								theError.Resume = true;
								if (theError.Resume)
								{
									theError.LoadFromException(e7);
								}
								else
								{
									throw;
								}
							}
							
							try
							{
								Response.Write("<p><b>WARNING:</b> It appears there is at least one stored procedure or trigger in your DrataRa database.  DrataRa\r\n\t\t     does not install any stored procedures or triggers, and we have found that custom stored procedures can\r\n\t\t     cause problems in DrataRa installations.  If you are having problems with your DrataRa installation,\r\n\t\t     please disable any custom code you have written in the database first.</p>\r\n\t\t");
							}
							catch (System.Exception e8)
							{
								theError.LoadFromException(e8);
							}
						}
						else
						{
							try
							{
								Response.Write("Stored procedure / trigger check passed successfully.");
							}
							catch (System.Exception e9)
							{
								theError.LoadFromException(e9);
							}
						}
					}
					catch (System.Exception e10)
					{
						theError.Resume = true;
						if (theError.Resume)
						{
							theError.LoadFromException(e10);
						}
						else
						{
							throw;
						}
					}
				}
			}
			catch (System.Exception e11)
			{
				theError.Resume = true;
				if (theError.Resume)
				{
					theError.LoadFromException(e11);
				}
				else
				{
					throw;
				}
			}
			
			try
			{
				// The recordset is closed before rsTriggers is reused for the index queries.
				CloseRS(ref rsTriggers);
			}
			catch (System.Exception e12)
			{
				theError.LoadFromException(e12);
			}
			
			// Checks if the user turned off indices on his tables
			try
			{
				if (g_fMySQL)
				{
					try
					{
						Response.Write("<p>Checking for disabled indices.</p>");
					}
					catch (System.Exception e13)
					{
						theError.LoadFromException(e13);
					}
					
					try
					{
						// SEARCH_TYPE_BUG supplies the first table name and BugEvent is the
						// second; both come from this fixed array.
						sCheckoutTables = new String[] {SEARCH_TYPE_BUG, "BugEvent"};
					}
					catch (System.Exception e14)
					{
						theError.LoadFromException(e14);
					}
					
					try
					{
						enumTables = ((System.Collections.IEnumerable)(sCheckoutTables)).GetEnumerator();
					}
					catch (System.Exception e15)
					{
						theError.LoadFromException(e15);
					}
					
					try
					{
						while (enumTables.MoveNext())
						{
							sCheckoutTable = (String)enumTables.Current;
							
							try
							{
								// The table name is concatenated into SHOW INDEX as it is.
								PCmd = GetCmd("SHOW INDEX FROM " + sCheckoutTable, "");
							}
							catch (System.Exception e16)
							{
								theError.LoadFromException(e16);
							}
							
							try
							{
								rsTriggers = PCmd.Execute();
							}
							catch (System.Exception e17)
							{
								theError.LoadFromException(e17);
							}
							
							try
							{
								while (rsTriggers.EOF == false)
								{
									try
									{
										// Every index row whose Comment contains "disabled" writes
										// a warning, so one table can be reported more than once.
										if (Strings.InStr(NullToBlank(rsTriggers["Comment"]), "disabled", (String)(null)) > 0)
										{
											try
											{
												Response.Write("<p><b>WARNING:</b> Indices are disable for table ");
											}
											catch (System.Exception e18)
											{
												theError.LoadFromException(e18);
											}
											
											try
											{
												Response.Write(sCheckoutTable);
											}
											catch (System.Exception e19)
											{
												theError.LoadFromException(e19);
											}
											
											try
											{
												Response.Write(".  This will impact performance.</p>");
											}
											catch (System.Exception e20)
											{
												theError.LoadFromException(e20);
											}
										}
									}
									catch (System.Exception e21)
									{
										theError.Resume = true;
										if (theError.Resume)
										{
											theError.LoadFromException(e21);
										}
										else
										{
											throw;
										}
									}
									
									try
									{
										rsTriggers.MoveNext();
									}
									catch (System.Exception e22)
									{
										theError.LoadFromException(e22);
									}
								}
							}
							catch (System.Exception e23)
							{
								theError.Resume = true;
								if (theError.Resume)
								{
									theError.LoadFromException(e23);
								}
								else
								{
									throw;
								}
							}
							
							try
							{
								CloseRS(ref rsTriggers);
							}
							catch (System.Exception e24)
							{
								theError.LoadFromException(e24);
							}
							
							try
							{
								Response.Write("<p>");
							}
							catch (System.Exception e25)
							{
								theError.LoadFromException(e25);
							}
							
							try
							{
								Response.Write(sCheckoutTable);
							}
							catch (System.Exception e26)
							{
								theError.LoadFromException(e26);
							}
							
							try
							{
								// Each table gets a checked-out line whether or not a warning was
								// written.
								Response.Write(" checked out</p>");
							}
							catch (System.Exception e27)
							{
								theError.LoadFromException(e27);
							}
						}
					}
					catch (System.Exception e28)
					{
						theError.Resume = true;
						if (theError.Resume)
						{
							theError.LoadFromException(e28);
						}
						else
						{
							throw;
						}
					}
				}
			}
			catch (System.Exception e29)
			{
				theError.Resume = true;
				if (theError.Resume)
				{
					theError.LoadFromException(e29);
				}
				else
				{
					throw;
				}
			}
			
			try
			{
				// Success is unconditional; the warnings above are informational only.
				fRet = true;// The show must go on
			}
			catch (System.Exception e30)
			{
				theError.LoadFromException(e30);
			}
			
			return fRet;
		}

		[CodeGenerator("DiagnosticStepGenerator", -10)]
		[UseAlias]
		internal Boolean RawTestFileUpload1(Int32 ixStep)
		{
			// Writes a multipart form that posts to the next step. From step 13 it posts to
			// ixStep=14, the upload check in SelectDiagnosticStep. Always returns true.
			Boolean fRet = false;
			
			fRet = true;
			
			Response.Write("\r\n\t<h2>File Upload Test</h2>\t\r\n\tUpload a file for testing:<br />\r\n\t<form method=\"POST\" action=\"diagnostics.asp?ixStep=");
			Response.Write((ixStep + 1));
			Response.Write("\" enctype=\"multipart/form-data\">\r\n\t<input type=\"file\" \r\n\t\t\tname=\"File1\" \r\n\t\t\tid=\"File1\" \r\n\t\t\tstyle=\"width:300px\"\r\n\t\t\tsize=\"50\" />\r\n\t<br />\r\n\t<input type=\"submit\">\r\n\t</form>\r\n\t");
			
			return fRet;
		}

		[UseAlias]
		[CodeGenerator("DiagnosticStepGenerator", -10)]
		internal Boolean RawTestFileUpload2()
		{
			// Receives File1 into the temp upload directory and passes only when a non-empty file
			// arrived. The received file is deleted afterwards, whether or not it was empty.
			FileUpload fuThis = null;
			FileSystem fso = null;
			File fiFile = null;
			Boolean fRet = false;
			fRet = false;
			fuThis = PrepareFileUpload(GetTempUploadDirectory(), null);
			fuThis.Upload("File1");
			// The checks run in order: upload failure, then an empty path, then file size. Each
			// failure reports through DiagnosticError and leaves fRet false.
			if (fuThis.UploadSuccessful == false)
			{
				DiagnosticError("Upload failed. " + fuThis.LastError, "");
			}
			else if (Strings.Len(fuThis.AbsolutePathToUploadedFile) == 0)
			{
				DiagnosticError("No File Uploaded.", "");
			}
			else
			{
				fso = new FileSystem();
				if (fso.FileExists(fuThis.AbsolutePathToUploadedFile))
				{
					fiFile = fso.GetFile(fuThis.AbsolutePathToUploadedFile);
					if (fiFile.Size > 0)
					{
						Info("File Upload successful.", "");
						fRet = true;// only return true if the file upload succeeds
					}
					else
					{
						DiagnosticError("File did not upload correctly.", "http://www.vendor.example/DrataRa/KB/trouble/UploadGhosts.html");
					}
					// Runs only inside the FileExists branch, so nothing is deleted when the file
					// is missing.
					fso.DeleteFile(fuThis.AbsolutePathToUploadedFile);
				}
			}
			return fRet;
		}

		[CodeGenerator("DiagnosticStepGenerator", -10)]
		[UseAlias]
		internal Boolean RawTestDebug(Int32 ixStep)
		{
			// Shows the debugging explanation. On a request with fSwapDebug=1 and a valid
			// SwapDebug token, it flips fDebug both in the stored setting and in g_config. Returns
			// true either way.
			String sReg = null;
			String svPath = null;
			Boolean fRet = false;
			fRet = true; // message isn't necessary, so there's no point in displaying a check
			if (IntRequest("fSwapDebug") == 1)
			{
				// The token checked here is the one URLToken("SwapDebug") puts into the link
				// below. A mismatch shows the failed-token page and leaves fDebug unchanged.
				if (CheckToken("SwapDebug", Request[ACTION_TOKEN_NAME]) == false)
				{
					errToken = FB_SECURITY_RESUBMIT_MANUAL;
					ShowFailedActionTokenCheck();
				}
				else
				{
					// The key path is RegistryKeyPrefix, then the site folder with backslashes
					// turned into forward slashes, then a trailing backslash.
					sReg = RegistryKeyPrefix() + Strings.Replace(Server.MapPath("."), "\\", "/") + "\\";
					ObdaLor.Utilities.Registry.RegWrite(sReg, "fDebug", SFromBool((g_config.fDebug == false)));
					// The in-memory flag is flipped as well, so the text below already reports the
					// new state.
					g_config.fDebug = (g_config.fDebug == false);
				}
			}
			Response.Write("\r\n\t<h2>Debugging</h2>\t\r\n\r\n\t<p>\r\n\tThis page allows you to turn debugging on and off.  To turn debugging on, \r\n");
			if (Information.IsRunningWindows())
			{
				Response.Write("it creates a registry string value at HKEY_LOCAL_MACHINE\\SOFTWARE\\ObdaLor Software\\DrataRa\\" + Strings.Replace(Server.MapPath("."), "\\", "/") + "\\fDebug");
			}
			else
			{
				Response.Write("it creates a string value in the dratara/Accessories/application.data file called fDebug");
			}
			Response.Write("\r\n\tand sets it to 1.  To turn off debugging, it sets this key to 0.  (You can do this manually or use the links on this page).\r\n\t</p>\r\n\t<p>\r\n\tWhen debugging is on:\r\n\t<ol>\r\n\t<li>* A \"Tokens\" and \"Source\" link are shown above incoming emails in the case view.  \"Tokens\" allows you to see\r\n\thow the mail was parsed into tokens for Bayesian analysis.  \"Source\" allows you to view the original source of the\r\n\tincoming message</li>\r\n\t<li>\r\n");
			svPath = Server.MapPath("..");
			
			Response.Write("* On Windows: All outgoing and incoming mail connections are logged.  Outgoing mail is logged to " + GetTempUploadDirectory() + "/smtp.txt and incoming mail is logged to " + GetTempUploadDirectory() + "/pop.txt .  Please note that outgoing mail connections are those having to do with sending mail notifications, replying to mail in DrataRa, automatic replies, and escalation reports.  Incoming mail connections are checking your pop servers for messages to import to DrataRa (the Mailboxes screen).");
			
			Response.Write("\r\n\t<br />\r\n\t<b>Log files will be deleted after one week.</b>\r\n\t</li>\r\n\t<li>* When logged on as an Administrator, you can visit this page: <a href=\"default.asp?pg=pgSQL\">default.asp?pg=pgSQL</a> to execute queries directly\r\n\tagainst your database.  Please be aware there are no checks on this and it is the same as direct database access.  You should backup your database\r\n\tbefore ever typing any queries into this page.</li>\r\n\t</ol>\r\n\t</p>\r\n\t<p>\r\n\tCurrently debugging is : ");
			// ON/OFF shows the current state, and the link text offers the opposite one.
			Response.Write(sIif(g_config.fDebug, "ON", "OFF"));
			Response.Write(".<br />\r\n\t<a href=\"diagnostics.asp?ixStep=");
			Response.Write(ixStep);
			Response.Write("&amp;fSwapDebug=1&amp;");
			Response.Write(URLToken("SwapDebug"));
			Response.Write("\">Click here to turn debugging ");
			Response.Write(sIif(g_config.fDebug, "off", "on"));
			Response.Write("</a>.\r\n\t</p>\r\n\t\r\n\t\r\n\t");
			return fRet;
		}

		[UseAlias]
		[CodeGenerator("DiagnosticStepGenerator", -2)]
		internal Boolean RawWelcome()
		{
			// Writes the intro for the source checksum check and always passes.
			Boolean fRet = false;
			Response.Write("<h1>Initial Check: Source Modifications</h1>");
			Response.Write("<p>DrataRa will now check to make sure no source files have been modified which could be causing a problem\r\n\ton your server.  This process can take a few minutes, so please be patient.</p>");
			Response.Write("<p>Click Next Test to continue...</p>");
			fRet = true;
			return fRet;
		}

		[UseAlias]
		[CodeGenerator("DiagnosticStepGenerator", -10)]
		internal Boolean RawShowCRC()
		{
			// Compares each file listed in Accessories/crc.txt with a CRC of its current content,
			// then prints a table. Each line reads name:crc; lines without a colon, and names in
			// IGNORE_CRC, are skipped. Returns false only when crc.txt itself cannot be opened.
			// Changed files still return true after the red notice.
			Error theError = new Error();
			FileSystem fso = null; // File System Object
			TextStream tsLog = null; // The text stream object for the log
			String sCheckSums = null;
			Boolean fOriginal = false;
			String sLine = null;
			String[] sLineSplit = null;
			String sFilename = null;
			String sOriginal = null;
			TextStream tsFile = null;
			Int32 CurrentSum = 0;
			String evtSortIndex = null;
			String[] rsLinesSplit = null;
			String evtRowSplit = null;
			System.Collections.IEnumerator enumLines = null;
			String sRowStyle = null;
			Boolean fRet = false;
			fso = new FileSystem();
			theError.Resume = true;
			try
			{
				tsLog = fso.OpenTextFile(Server.MapPath("..") + "\\Accessories\\crc.txt", (int)IOMODE.MODE_READ, false);
			}
			catch (System.Exception e1)
			{
				theError.LoadFromException(e1);
			}
			
			try
			{
				// When crc.txt cannot be opened, the method writes a message, clears the error and
				// returns false before the read loop.
				if (theError.Number != 0)
				{
					try
					{
						Response.Write("<p style=\"color:red\"><b>Could not open the file Accessories/crc.txt. Your DrataRa installation may have been modified.</b></p>");
					}
					catch (System.Exception e2)
					{
						theError.LoadFromException(e2);
					}
					
					try
					{
						theError.Clear();
					}
					catch (System.Exception e3)
					{
						theError.LoadFromException(e3);
					}
					return fRet;
				}
			}
			catch (System.Exception e12)
			{
				theError.Resume = true;
				if (theError.Resume)
				{
					theError.LoadFromException(e12);
				}
				else
				{
					throw;
				}
			}
			
			theError.Resume = false;
			theError.Clear();
			
			sCheckSums = "";
			fOriginal = true;
			
			while (tsLog.AtEndOfStream == false)
			{
				sLine = tsLog.ReadLine();
				if (Strings.InStr(sLine, ":", (String)(null)) > 0)
				{
					
					// A limit of 2 keeps everything after the first colon as the stored checksum.
					sLineSplit = Strings.Split(sLine, ":", 2, null);
					sFilename = sLineSplit[0];
					sOriginal = sLineSplit[1];
					
					if (Strings.InStr("|" + sFilename + "|", IGNORE_CRC, (String)(null)) == 0)
					{
						theError.Resume = true;
						try
						{
							// Each file is opened relative to the parent of the current folder,
							// the same root that holds Accessories/crc.txt.
							tsFile = fso.OpenTextFile(Server.MapPath("..") + "\\" + sFilename, (int)IOMODE.MODE_READ, false, -3);
						}
						catch (System.Exception e4)
						{
							theError.LoadFromException(e4);
						}
						
						try
						{
							if (theError.Number == 0)
							{
								
								try
								{
									CurrentSum = GetCRC(tsFile.ReadAll());
								}
								catch (System.Exception e5)
								{
									theError.LoadFromException(e5);
								}
							}
							else
							{
								try
								{
									// An unreadable file gets -1, which is compared like any other
									// value, so it mismatches unless crc.txt also holds -1.
									CurrentSum = -1;
								}
								catch (System.Exception e6)
								{
									theError.LoadFromException(e6);
								}
							}
						}
						catch (System.Exception e7)
						{
							theError.Resume = true;
							if (theError.Resume)
							{
								theError.LoadFromException(e7);
							}
							else
							{
								throw;
							}
						}
						
						try
						{
							// One mismatch is enough for the modified-files notice, but the loop
							// still records every file for the table.
							if (Conversion.CLng(sOriginal) != Conversion.CLng(CurrentSum))
							{
								
								
								
								try
								{
									fOriginal = false;
								}
								catch (System.Exception e8)
								{
									theError.LoadFromException(e8);
								}
							}
						}
						catch (System.Exception e9)
						{
							theError.Resume = true;
							if (theError.Resume)
							{
								theError.LoadFromException(e9);
							}
							else
							{
								throw;
							}
						}
						
						try
						{
							// Appends the current sum, so the entry becomes name:original:current.
							// For example, a.asp:123 with a computed sum of 456 becomes
							// a.asp:123:456.
							sLine = sLine + ":" + CurrentSum;
						}
						catch (System.Exception e10)
						{
							theError.LoadFromException(e10);
						}
						
						try
						{
							tsFile.Close();
						}
						catch (System.Exception e11)
						{
							theError.LoadFromException(e11);
						}
						
						
						theError.Resume = false;
						theError.Clear();
						
						// Entries are joined with | for the table pass below. The trailing |
						// leaves an empty last piece, which the length test skips.
						sCheckSums = sCheckSums + sLine + "|";
					}
				}
			}
			tsLog.Close();
			
			Response.Write("<p>DrataRa is checking for modified source files. Version ");
			Response.Write(CURRENT_VERSION);
			Response.Write("</p>");
			
			if (fOriginal)
			{
				Response.Write("<p style=\"color:green\">All files match!</p>");
			}
			else
			{
				Response.Write("<p style=\"color:red\"><b>Some files have been modified.</b></p><p><b>If you are experiencing any problems with DrataRa, you must first\r\n\t\trun the setup installer to restore the original DrataRa source files.</b></p>");
			}
			
			Response.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">");
			Response.Write("<tr><td>FileName</td><td>Original CRC</td><td>Current CRC</td></tr>");
			rsLinesSplit = Strings.Split(sCheckSums, "|", null, null);
			enumLines = ((System.Collections.IEnumerable)(rsLinesSplit)).GetEnumerator();
			while (enumLines.MoveNext())
			{
				evtRowSplit = (String)enumLines.Current;
				if (Strings.Len(evtRowSplit) > 0)
				{
					
					evtSortIndex = evtRowSplit;
					sLineSplit = Strings.Split(evtSortIndex, ":", null, null);
					// The row colour compares trimmed text rather than numbers: green when
					// original and current match, bold red otherwise.
					if (Strings.Trim(sLineSplit[1]) == Strings.Trim(sLineSplit[2]))
					{
						sRowStyle = "style=\"color:green\" ";
					}
					else
					{
						sRowStyle = "style=\"color:red; font-weight:bold;\" ";
					}
					Response.Write("<tr><td " + sRowStyle + ">" + sLineSplit[0] + "</td><td>" + sLineSplit[1] + "</td><td>" + sLineSplit[2] + "</td></tr>");
				}
			}
			Response.Write("</table>");
			fRet = true;
			return fRet;
		}

		[CodeGenerator("DiagnosticStepGenerator", 100)]
		[UseAlias]
		internal void RawDiagnosticStub()
		{
		}

		/// <summary>
		/// Each Test wrapper passes straight through to its Raw implementation, and
		/// SelectDiagnosticStep calls only these wrappers.
		/// </summary>
		internal Boolean TestCookies()
		{
			return RawTestCookies();
		}

		internal Boolean TestLogin()
		{
			return RawTestLogin();
		}

		internal Boolean TestFileWrite()
		{
			return RawTestFileWrite();
		}

		internal Boolean TestRegistryWrite()
		{
			return RawTestRegistryWrite();
		}

		internal Boolean TestRegistryInfo()
		{
			return RawTestRegistryInfo();
		}

		internal Boolean TestLicenseInfo()
		{
			Boolean fRet = false;
			fRet = RawTestLicenseInfo();
			return fRet;
		}

		internal Boolean TestBackfills(Int32 ixStep)
		{
			// ixStep is not used. The fixed value 6 matches this step's index in
			// SelectDiagnosticStep.
			return RawTestBackfills((6));
		}

		internal Boolean TestRogueCases()
		{
			return RawTestRogueCases();
		}

		internal Boolean TestMail()
		{
			return RawTestMail();
		}

		internal Boolean TestMailboxes()
		{
			return RawTestMailboxes();
		}

		internal Boolean TestPlugins(Int32 ixStep)
		{
			// ixStep is not used. The fixed value 10 matches this step's slot in
			// SelectDiagnosticStep.
			return RawTestPlugins((10));
		}

		internal Boolean TestMaintenance()
		{
			return RawTestMaintenance();
		}

		internal Boolean TestStoredProcs()
		{
			return RawTestStoredProcs();
		}

		internal Boolean TestFileUpload1(Int32 ixStep)
		{
			// The fixed 13 makes the upload form post to step 14, TestFileUpload2.
			return RawTestFileUpload1((13));
		}

		internal Boolean TestFileUpload2()
		{
			return RawTestFileUpload2();
		}

		internal Boolean TestDebug(Int32 ixStep)
		{
			// The fixed 15 keeps the debug toggle link pointing back to this same step.
			return RawTestDebug((15));
		}

		internal Boolean Welcome()
		{
			return RawWelcome();
		}

		internal Boolean ShowCRC()
		{
			return RawShowCRC();
		}

		/// <summary>
		/// Dispatches ixStep to its test and returns that test's result. Indices 0 to 15 are tests,
		/// -2 is the welcome text and -1 is the checksum check; any other value runs the cookie
		/// test. LAST_STEP is always set to 15, whichever step ran.
		/// </summary>
		internal Boolean SelectDiagnosticStep(Int32 ixStep, ref Int32 LAST_STEP)
		{
			Boolean fRet = false;
			Int32 STEP_SWITCH__0 = ixStep;
			if (STEP_SWITCH__0 == 0)
			{
				
				fRet = TestCookies();
			}
			else if (STEP_SWITCH__0 == 1)
			{
				
				fRet = TestLogin();
			}
			else if (STEP_SWITCH__0 == 2)
			{
				
				fRet = TestFileWrite();
			}
			else if (STEP_SWITCH__0 == 3)
			{
				
				fRet = TestRegistryWrite();
			}
			else if (STEP_SWITCH__0 == 4)
			{
				
				fRet = TestRegistryInfo();
			}
			else if (STEP_SWITCH__0 == 5)
			{
				
				fRet = TestLicenseInfo();
			}
			else if (STEP_SWITCH__0 == 6)
			{
				
				fRet = TestBackfills(6);
			}
			else if (STEP_SWITCH__0 == 7)
			{
				
				fRet = TestRogueCases();
			}
			else if (STEP_SWITCH__0 == 8)
			{
				
				fRet = TestMail();
			}
			else if (STEP_SWITCH__0 == 9)
			{
				
				fRet = TestMailboxes();
			}
			else if (STEP_SWITCH__0 == 10)
			{
				
				fRet = TestPlugins(10);
			}
			else if (STEP_SWITCH__0 == 11)
			{
				
				fRet = TestMaintenance();
			}
			else if (STEP_SWITCH__0 == 12)
			{
				
				fRet = TestStoredProcs();
			}
			else if (STEP_SWITCH__0 == 13)
			{
				
				fRet = TestFileUpload1(13);
			}
			else if (STEP_SWITCH__0 == 14)
			{
				
				fRet = TestFileUpload2();
			}
			else if (STEP_SWITCH__0 == 15)
			{
				
				fRet = TestDebug(15);
			}
			else if (STEP_SWITCH__0 == -2)
			{
				
				fRet = Welcome();
			}
			else if (STEP_SWITCH__0 == -1)
			{
				
				fRet = ShowCRC();
			}
			else
			{
				
				fRet = TestCookies();
			}
			
			LAST_STEP = 15;
			return fRet;
		}

		/// <summary>
		/// A case-insensitive map from step name to the index used by SelectDiagnosticStep; for
		/// example, TestMail gives 8. Unknown names give -2, the welcome step, whereas an unknown
		/// index in SelectDiagnosticStep runs the cookie test.
		/// </summary>
		internal Int32 IxStepFromSStep(String sStep)
		{
			Int32 fRet = 0;
			String STEP_SWITCH__1 = Strings.LCase(sStep);
			if (STEP_SWITCH__1 == "testcookies")
			{
				
				fRet = 0;
			}
			else if (STEP_SWITCH__1 == "testlogin")
			{
				
				fRet = 1;
			}
			else if (STEP_SWITCH__1 == "testfilewrite")
			{
				
				fRet = 2;
			}
			else if (STEP_SWITCH__1 == "testregistrywrite")
			{
				
				fRet = 3;
			}
			else if (STEP_SWITCH__1 == "testregistryinfo")
			{
				
				fRet = 4;
			}
			else if (STEP_SWITCH__1 == "testlicenseinfo")
			{
				
				fRet = 5;
			}
			else if (STEP_SWITCH__1 == "testbackfills")
			{
				
				fRet = 6;
			}
			else if (STEP_SWITCH__1 == "testroguecases")
			{
				
				fRet = 7;
			}
			else if (STEP_SWITCH__1 == "testmail")
			{
				
				fRet = 8;
			}
			else if (STEP_SWITCH__1 == "testmailboxes")
			{
				
				fRet = 9;
			}
			else if (STEP_SWITCH__1 == "testplugins")
			{
				
				fRet = 10;
			}
			else if (STEP_SWITCH__1 == "testmaintenance")
			{
				
				fRet = 11;
			}
			else if (STEP_SWITCH__1 == "teststoredprocs")
			{
				
				fRet = 12;
			}
			else if (STEP_SWITCH__1 == "testfileupload1")
			{
				
				fRet = 13;
			}
			else if (STEP_SWITCH__1 == "testfileupload2")
			{
				
				fRet = 14;
			}
			else if (STEP_SWITCH__1 == "testdebug")
			{
				
				fRet = 15;
			}
			else if (STEP_SWITCH__1 == "welcome")
			{
				
				fRet = -2;
			}
			else if (STEP_SWITCH__1 == "showcrc")
			{
				
				fRet = -1;
			}
			else
			{
				
				fRet = -2;
			}
			
			return fRet;
		}

		///--- Handler Process Routines  --- ;

		/// diagnostics.asp AL\DrataRa\Accessories *** START STUB CODE ***
		internal void diagnostics_was() {}
		/// diagnostics.asp AL\DrataRa\Accessories *** END STUB CODE ***

		/// rebuildMetaphone.asp AL\DrataRa *** START STUB CODE ***
		[WebEntryPoint("rebuildMetaphone.asp")]
		internal void BuildMetaphone()
		{
			// Writes only a fixed disabled notice after StartPreHeader; no rebuild is run.
			StartPreHeader();
			Response.Write(Strings.FormatString("Disabled until <a href=\"{0}\">Case 1132168</a> is closed.", "http://cases.example/default.asp?1132168"));
		}

		internal void rebuildMetaphone_was() {}
		/// rebuildMetaphone.asp AL\DrataRa *** END STUB CODE ***

		/// updateVersion.asp AL\DrataRa *** START STUB CODE ***
		[WebEntryPoint("updateVersion.asp")]
		internal void GenUpdateVersion()
		{
			// Records the time of this check and the two posted latest-version fields as
			// application variables. It then finds the earliest support contract expiry among the
			// posted entries and stores its date and order number.
			String evtEarliestExpiry = null;
			String evtEarliestOrderNum = null;
			DateTime evtThisContractExpires;
			evtThisContractExpires = default(DateTime);
			DateTime evtEarliestContractExpires;
			evtEarliestContractExpires = default(DateTime);
			String sExpires = null;
			String[] sExpiationDates = null;
			String[] thisExpiration = null;
			Int32 iEnum = 0; // enumerator
			String sThisOrderNum = null;
			Int32 LBoundT = 0;
			Int32 UBoundT = 0;
			Int32 stepT = 0;
			// dtLastChecked is stored in UTC.
			setAppVar("dtLastChecked", Dates.UTCNow());
			setAppVar("sLatestVersion", Request["sLatestVersion"]);
			setAppVar("sLatestVersionKiln", Request["sLatestVersionKiln"]);
			// DateTime.MinValue marks that nothing has been seen yet, so the first parsed entry
			// replaces it unconditionally.
			evtEarliestContractExpires = DateTime.MinValue;
			
			sExpires = Request["sSupportContractExpires"];
			// sSupportContractExpires is a comma-separated list of order|YYYYMMDD entries. Empty
			// pieces, such as one left by a trailing comma, are skipped.
			sExpiationDates = Strings.Split(sExpires, ",", null, null);
			LBoundT = Information.LBound(sExpiationDates, null);
			UBoundT = Information.UBound(sExpiationDates, null);
			stepT = 1;
			for (iEnum = LBoundT; iEnum <= UBoundT; iEnum += stepT)
			{
				if (Strings.Len(sExpiationDates[iEnum]) > 0)
				{
					
					const String strSep = "|";
					// After this split, year, month and day are cut by position: the first four
					// characters, the next two, and the last two.
					thisExpiration = Strings.Split(sExpiationDates[iEnum], strSep, null, null);
					
					// the order number of this entry
					sThisOrderNum = thisExpiration[0];
					
					// the date in YYYYMMDD form
					sExpires = Conversion.CStr(thisExpiration[1]);
					
					// this expiration date
					evtThisContractExpires = Dates.DateSerial(Conversion.CLng(Strings.Left(sExpires, 4)), Conversion.CLng(Strings.Mid(sExpires, 5, 2)), Conversion.CLng(Strings.Right(sExpires, 2)));
					
					// special case to init the variables
					
					if (DateTime.MinValue == evtEarliestContractExpires)
					{
						evtEarliestContractExpires = evtThisContractExpires;
						evtEarliestExpiry = sThisOrderNum;
					}
					else if (evtThisContractExpires < evtEarliestContractExpires)
					{
						// Only strictly earlier dates replace the current choice, so on a tie the
						// first entry's order number is kept.
						evtEarliestContractExpires = evtThisContractExpires;
						evtEarliestExpiry = sThisOrderNum;
					}
				}
			}
			
			// set an application variable
			
			if (!(DateTime.MinValue == evtEarliestContractExpires))
			{
				// Set only when at least one entry was parsed, formatted through YYYYMMDDHHMMSS.
				setAppVar("dtSupportContractExpires", YYYYMMDDHHMMSS(evtEarliestContractExpires, true));
			}
			// Written in every case, so with no entries it is set to null.
			setAppVar("ixEarliestOrderNum", evtEarliestExpiry);
			
			// The response is a redirect to a spacer image rather than a page.
			Response.Redirect("images/spacer.gif");
		}

		internal void updateVersion_was() {}
		/// updateVersion.asp AL\DrataRa *** END STUB CODE ***
	}
}
