/*
 * Validates, saves, deletes and renders confirmation for mailbox records (CMailbox) from posted
 * request fields. ChangeDispatcho fills a CMailbox from the request and rejects server/user pairs
 * already used by another mailbox. It then normalises the polling interval, chooses a project and
 * area either by auto-sort or from explicit IDs, and, when connection settings changed, test-logs
 * in over IMAP or POP. Finally it refuses addresses that match a Person's email before calling
 * Commit or Create. Failures are reported through shared fields such as errMain, errEmail,
 * errName, errServer and errPassword, and the method returns false.
 */
namespace ObdaLor.DrataRa {
	using System;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using Wasabi.Runtime.Mail;
	using System.Web;

	internal partial class __Global: GlobalBase {
		/// <summary>
		/// Set when another mailbox already uses the posted server and user, or when the username
		/// is rejected at login; also passed by reference into CreateNewProject, which may write
		/// it.
		/// </summary>
		public string errName;
		/// <summary>
		/// Message texts that this class only reads, assigning them to the error fields or writing
		/// them into pages.
		/// </summary>
		public string FB_DISPATCHO_ERROR_LOGIN;
		public string FB_DISPATCHO_ERROR_PASSWORD_INCORRECT;
		public string FB_DISPATCHO_ERROR_SERVER_UNREACHABLE;
		public string FB_DISPATCHO_ERROR_TIMEOUT;
		public string FB_DISPATCHO_ERROR_USERNAME_INCORRECT;
		public string FB_DISPATCHO_NO_AT_SIGN;
		public string FB_EMAIL_ADDRESS_ALREADY_USED;
		public string FB_ERROR_EMAIL_LOOP;
		public string FB_ERROR_INTERVAL_MUST_BE_NUMBER;
		public string FB_ERROR_MUST_BE_NUMBER;
		public string FB_INBOX;
		public string FB_INBOX_ERROR_CREATION;
		public string FB_NO_EMAIL_ADDRESS;
		public string FB_SURE_DELETE;
		/// <summary>
		/// A trial mailbox is loaded but never deleted, and the caller gets no indication of that.
		/// </summary>
		internal void DeleteDispatcho(int ixMailbox) {
			CMailbox mbox = null;
			mbox = new CMailbox();
			mbox.Load(ixMailbox);
			if (!mbox.fTrialMailbox) {
				mbox.Delete();
			}
		}
		internal void EditDispatcho(int ixMailbox) {
			ShowDispatchoForm(ixMailbox);
		}
		/// <summary>
		/// Passes 0, the same value ChangeDispatcho treats as "no existing mailbox" when choosing
		/// Create over Commit.
		/// </summary>
		internal void CreateDispatcho() {
			ShowDispatchoForm(0);
		}
		/// <summary>
		/// Writes a confirmation paragraph and a post form carrying the mailbox index and pgBack
		/// back to the same page, followed by DlgYesNo's rows inside the table body.
		/// </summary>
		internal void ShowDeleteDispatchoForm(int ixMailbox) {
			CMailbox mbox = null;
			mbox = new CMailbox();
			mbox.Load(ixMailbox);
			Response.Write(@"
		<p>");

			// The stored address goes through UnicodeClean before Swap1 substitutes it into the
			// FB_SURE_DELETE text.
			Response.Write(Swap1(FB_SURE_DELETE, UnicodeClean(mbox.sEmail) ));

			Response.Write(@"</p>
		<form method=""post"" action=""default.asp"">
			<input type=""hidden"" name=""ixMailbox"" value=""");

			Response.Write(ixMailbox);

			Response.Write(@""" />
			<input type=""hidden"" name=""pgBack"" value=""pgDispatcho"" />
			");

			// Written inside the form so its output is posted along with the hidden fields.
			Response.Write(ProtectedFormPre("preDeleteDispatcho"));

			Response.Write(@"
			<table border=""0"" cellspacing=""0"">
				<tbody>
				");

			DlgYesNo();

			Response.Write(@"
				</tbody>
			</table>
		</form>
	
	");
		}
		/// <summary>
		/// Returns true only after the mailbox has been committed or created; every validation
		/// failure returns false with one of the error fields set.
		/// </summary>
		internal Boolean ChangeDispatcho(int ixMailbox) {
			Error err = new Error();
			CMailbox mbox = null;
			CMailboxList mboxlist = null;
			RecordSet rs = null;
			Boolean fCheckCredentials = false;
			int x = 0;
			CArea ar = null;
			CProject proj = null;
			int n = 0;
			IMailClient client = null;
			System.Security.Authentication.AuthenticationException authEx = null;
			CCmd cmd = null;
			RecordSet rs2 = null;
			Boolean fSuccess = false;
			fSuccess = false;
			mbox = new CMailbox();
			// With ixMailbox of 0 or less the mailbox stays freshly constructed and is later saved
			// with Create.
			if (ixMailbox > 0) {
				mbox.Load(ixMailbox);
			}
			// A full name containing "@" sets errMain and skips all remaining steps, so execution
			// falls through to the final return with false.
			if (Strings.InStr(Request["sFullName"], "@") > 0) {
				errMain = FB_DISPATCHO_NO_AT_SIGN;
			} else {
				// Trial mailboxes skip the address, duplicate and connection fields, which keep
				// their loaded values; fCheckCredentials then stays false, so no login test runs.
				if (!mbox.fTrialMailbox) {
					if (!WellFormedEmail(Request["sEmail"])) {
						errEmail = FB_NO_EMAIL_ADDRESS;
						return fSuccess;
					} else {
						mboxlist = new CMailboxList();
						rs = mboxlist.ListNow();
						// Duplicates are matched on trimmed server and user, not on email. Editing
						// mailbox 5 does not clash with its own row, because rows whose ixMailbox
						// equals the edited index are ignored.
						while (! (rs.EOF) ) {
							if ( (NullToZero(rs["ixMailbox"]) != Conversion.CLng(ixMailbox) ) 
								&& (Strings.Trim((string) (rs["sServer"].Value) ) == Strings.Trim(Request["sServer"]) ) 
								&& (Strings.Trim((string) (rs["sUser"].Value) ) == Strings.Trim(Request["sUser"]) ) ) {
								errName = FB_EMAIL_ADDRESS_ALREADY_USED;
								return fSuccess;
							}
							rs.MoveNext();
						}
						CloseRS(ref rs);
						fCheckCredentials = false;
						// Must run before the assignments below, because it compares the stored
						// values with the posted ones. A new mailbox, a new password, or any
						// change of user, port, server or protocol forces a test login.
						if ( (mbox.sUser != Request["sUser"]) 
							|| (Request["bPassword"] == "1") 
							|| (mbox.sPort != Request["sPort"]) 
							|| (mbox.sServer != Request["sServer"]) 
							|| (Conversion.CStr(mbox.fIMAP) != Request["fIMAP"]) 
							|| (ixMailbox <= 0) ) {
							fCheckCredentials = true;
						}
						mbox.sEmail = Strings.Trim(Request["sEmail"]);
						mbox.sUser = Strings.Trim(Request["sUser"]);
						// Without bPassword set to "1" the stored password is kept, so an edit
						// form need not resend it.
						if (Request["bPassword"] == "1") {
							mbox.sPass = Request["sPass"];
						}
						mbox.sServer = Strings.Trim(Request["sServer"]);
						mbox.sPort = Strings.Trim(Request["sPort"]);
						mbox.fIMAP = IntRequest("fIMAP", null) == 1;
						mbox.fDeleteMessages = IntRequest("fDeleteMessages", null) == 1;
					}
				}
				// Negative intervals are made positive and zero becomes 1: a posted -15 is stored
				// as 15, and 0 as 1.
				if (Information.IsNumeric(IntRequest("nInterval", null))) {
					mbox.nInterval = IntRequest("nInterval", null);
					if (mbox.nInterval < 0) {
						mbox.nInterval = mbox.nInterval * - 1;
					} else {
						if (mbox.nInterval == 0) {
							mbox.nInterval = 1;
						}
					}
				} else {
					errMain = FB_ERROR_INTERVAL_MUST_BE_NUMBER;
					return fSuccess;
				}
				mbox.sFullName = Request["sFullName"];
				// An empty field stores 0; otherwise the integer value from the request is used.
				if (Strings.Len(Request["nDeleteSpam"]) == 0) {
					mbox.nDeleteSPAM = 0;
				} else {
					mbox.nDeleteSPAM = IntRequest("nDeleteSPAM", null);
				}
				if (Strings.Len(Request["nDeleteInquiries"]) == 0) {
					mbox.nDeleteInquiries = 0;
				} else {
					mbox.nDeleteInquiries = IntRequest("nDeleteInquiries", null);
				}
				mbox.fAutoReply = IntRequest("fAutoReply", null) == 1;
				mbox.sReplySubject = Request["sReplySubject"];
				mbox.sReplyMessage = Request["sReplyMessage"];
				mbox.fDueDate = IntRequest("fDueDate", null) == 1;
				mbox.sAliases = Request["sAliases"];
				// The due values are read only when fDueDate is on. A non-numeric nDue aborts the
				// save, while a non-numeric nDueTime simply leaves the previous value.
				if (mbox.fDueDate) {
					if (Information.IsNumeric(Request["nDue"])) {
						mbox.nDue = Conversion.CLng(Request["nDue"] );
					} else {
						errMain = FB_ERROR_MUST_BE_NUMBER;
						return fSuccess;
					}
					if (Information.IsNumeric(Request["nDueTime"])) {
						mbox.nDueTime = Conversion.CLng(Request["nDueTime"] );
					}
				}
				x = IntRequest("fAutoSort", null);
				proj = new CProject();
				// When ixProjectAlternate is -1 the inbox project is used. If LoadInbox finds
				// none, names are tried in turn (FB_INBOX, then FB_INBOX followed by 1, 2 and so
				// on) until CreateNewProject succeeds, and the inbox is then reloaded.
				if (x == 1) {
					if (IntRequest("ixProjectAlternate", null) == - 1) {
						if (!proj.LoadInbox()) {
							n = 0;
							while (!proj.CreateNewProject( (n > 0) ? FB_INBOX + Conversion.CStr(n) : FB_INBOX, GetPersonID(), true, null, ref errName, ref errMain) ) {
								n++;
							}
							if (!proj.LoadInbox()) {
								errMain = FB_INBOX_ERROR_CREATION;
								return fSuccess;
							}
						}
					} else {
						proj.Load(IntRequest("ixProjectAlternate", null) );
						// An explicitly chosen project gets its auto-sort areas created if it has
						// none.
						if (!proj.HasAutoSortAreas()) {
							proj.CreateAutoSortAreas();
						}
					}
					// Auto-sort fixes most routing fields itself and takes the area from
					// LoadSingleFromType with type 2 on the chosen project; only the template
					// comes from the request.
					mbox.ixProject = proj.ixProject;
					mbox.ixFixFor = 1;
					mbox.ixPriority = GetDefaultPriority();
					mbox.ixPersonOpenedBy = - 1;
					mbox.ixPersonAssignedTo = - 1;
					mbox.sTemplate = Request["sTemplate"];
					mbox.fAutoSort = true;
					ar = new CArea();
					ar.LoadSingleFromType(2, proj.ixProject);
					mbox.ixArea = ar.ixArea;
				} else {
					// An ixProject of -1 here means the inbox project: the project named FB_INBOX,
					// loaded by name, or created when no project has that name.
					if (IntRequest("ixProject", null) == - 1) {
						if (!proj.LoadByName(FB_INBOX)) {
							proj.CreateNewProject(FB_INBOX, GetPersonID(), false, "", ref errName, ref errMain);
						}
						mbox.ixProject = proj.ixProject;
						ar = new CArea();
						ar.LoadSingleFromType(0, proj.ixProject);
						mbox.ixArea = ar.ixArea;
					} else {
						// Explicit project and area IDs are stored exactly as posted.
						mbox.ixProject = IntRequest("ixProject", null);
						mbox.ixArea = IntRequest("ixArea", null);
					}
					mbox.sTemplate = Request["sTemplate"];
					mbox.ixFixFor = IntRequest("ixFixFor", null);
					mbox.ixPriority = IntRequest("ixPriority", null);
					mbox.ixPersonOpenedBy = IntRequest("ixPersonOpenedBy", null);
					mbox.ixPersonAssignedTo = IntRequest("ixPersonAssignedTo", null);
					mbox.fAutoSort = false;
				}
				// From here exceptions are recorded in err instead of propagating, and each step
				// is wrapped separately. This lets err.Number be inspected after Login even when
				// construction or login failed.
				err.Resume = true;
				try {
					if (fCheckCredentials) {
						try {
							if (mbox.fIMAP) {
								try {
									client = new ImapClient(mbox.sServer, mbox.sUser, mbox.sPass, Conversion.CLng(mbox.sPort), mbox.fDeleteMessages);
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.LoadFromException(e);
								}
							} else {
								try {
									client = new PopClient(
											 mbox.sServer
											 , mbox.sUser
											 , mbox.sPass
											 , Conversion.CLng(mbox.sPort)
									);
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.LoadFromException(e);
								}
							}
						} catch (System.Exception __wasabi_ex) {
							System.Exception e = __wasabi_ex;
							err.Resume = true;
							if (err.Resume) {
								err.LoadFromException(e);
							} else {
								throw;
							}
						}

						try {
							// The 10000 timeout is applied before Login so that it governs the
							// login attempt.
							client.Timeout = 10000;
						} catch (System.Exception __wasabi_ex) {
							System.Exception e = __wasabi_ex;
							err.LoadFromException(e);
						}
						try {
							client.Login();
						} catch (System.Exception __wasabi_ex) {
							System.Exception e = __wasabi_ex;
							err.LoadFromException(e);
						}
						try {
							// Any recorded error first sets errMain to the login prefix plus the
							// error description. Specific numbers then send the message to a field
							// instead: 12012 to name and password, 11001 or 11004 to server, and
							// 10060 replaces errMain with the timeout text.
							if (err.Number != 0) {
								try {
									errMain = FB_DISPATCHO_ERROR_LOGIN + err.Description;
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.LoadFromException(e);
								}
								try {
									if (err.Number == 12012) {
										try {
											errName = FB_DISPATCHO_ERROR_USERNAME_INCORRECT;
										} catch (System.Exception __wasabi_ex) {
											System.Exception e = __wasabi_ex;
											err.LoadFromException(e);
										}
										try {
											errPassword = FB_DISPATCHO_ERROR_PASSWORD_INCORRECT;
										} catch (System.Exception __wasabi_ex) {
											System.Exception e = __wasabi_ex;
											err.LoadFromException(e);
										}
									} else {
										if ( (err.Number == 11001) || (err.Number == 11004) ) {
											try {
												errServer = FB_DISPATCHO_ERROR_SERVER_UNREACHABLE;
											} catch (System.Exception __wasabi_ex) {
												System.Exception e = __wasabi_ex;
												err.LoadFromException(e);
											}
										} else {
											if (err.Number == 10060) {
												try {
													errMain = FB_DISPATCHO_ERROR_TIMEOUT;
												} catch (System.Exception __wasabi_ex) {
													System.Exception e = __wasabi_ex;
													err.LoadFromException(e);
												}
											} else {
												try {
													authEx = null;
												} catch (System.Exception __wasabi_ex) {
													System.Exception e = __wasabi_ex;
													err.LoadFromException(e);
												}
												try {
													// The exception is identified by comparing its type
													// name as a string, so only that exact type matches,
													// not subclasses.
													if (Information.TypeName(err.Exception) == "System.Security.Authentication.AuthenticationException") {
														try {
															authEx = (System.Security.Authentication.AuthenticationException) (err.Exception);
														} catch (System.Exception __wasabi_ex) {
															System.Exception e = __wasabi_ex;
															err.LoadFromException(e);
														}
													}
												} catch (System.Exception __wasabi_ex) {
													System.Exception e = __wasabi_ex;
													err.Resume = true;
													if (err.Resume) {
														err.LoadFromException(e);
													} else {
														throw;
													}
												}
												try {
													if (authEx != null) {
														// When the failed connection negotiated an SSL
														// protocol and exposed a certificate,
														// CDispatcho.SslError's text is shown through
														// PageErrors. errMain is cleared so the failure is
														// not reported twice.
														if ( (client.Protocol != System.Security.Authentication.SslProtocols.None) && (client.RemoteCertificate != null) ) {
															try {
																PageErrors.Add(FB_DISPATCHO_ERROR_LOGIN.Trim(' ', ':'), RemoveInsertUrl(sCrToBr(CDispatcho.SslError(authEx.Message, mbox.sServer, client.RemoteCertificate) ) ), (CPlugin) null);
															} catch (System.Exception __wasabi_ex) {
																System.Exception e = __wasabi_ex;
																err.LoadFromException(e);
															}
															try {
																errMain = null;
															} catch (System.Exception __wasabi_ex) {
																System.Exception e = __wasabi_ex;
																err.LoadFromException(e);
															}
														}
													}
												} catch (System.Exception __wasabi_ex) {
													System.Exception e = __wasabi_ex;
													err.Resume = true;
													if (err.Resume) {
														err.LoadFromException(e);
													} else {
														throw;
													}
												}
											}
										}
									}
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.Resume = true;
									if (err.Resume) {
										err.LoadFromException(e);
									} else {
										throw;
									}
								}
								// The error is cleared and the method returns false, so a failed
								// login never saves the mailbox.
								try {
									err.Clear();
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.LoadFromException(e);
								}
								try {
									fSuccess = false;
								} catch (System.Exception __wasabi_ex) {
									System.Exception e = __wasabi_ex;
									err.LoadFromException(e);
								}
								return fSuccess;
							}
							try {
								// Reached only after a login that recorded no error; the mailbox
								// is saved afterwards.
								client.Logout();
							} catch (System.Exception __wasabi_ex) {
								System.Exception e = __wasabi_ex;
								err.LoadFromException(e);
							}
						} catch (System.Exception __wasabi_ex) {
							System.Exception e = __wasabi_ex;
							err.Resume = true;
							if (err.Resume) {
								err.LoadFromException(e);
							} else {
								throw;
							}
						}
					}
				} catch (System.Exception __wasabi_ex) {
					System.Exception e = __wasabi_ex;
					err.Resume = true;
					if (err.Resume) {
						err.LoadFromException(e);
					} else {
						throw;
					}
				}
				// Resets error handling before the database steps, so failures there are no longer
				// recorded in err.
				err.Resume = false;
				err.Clear();
				if (!mbox.fTrialMailbox) {
					// A mailbox whose address belongs to an existing Person is refused with
					// FB_ERROR_EMAIL_LOOP, and nothing is saved.
					cmd = GetCmd("SELECT * from Person where sEmail = ?", "S");
					cmd.SetParam(1, Request["sEmail"]);
					rs2 = cmd.Execute();
					if (!rs2.EOF) {
						errEmail = FB_ERROR_EMAIL_LOOP;
						fSuccess = false;
						CloseRS(ref rs2);
						return fSuccess;
					} else {
						CloseRS(ref rs2);
						if (ixMailbox > 0) {
							mbox.Commit();
						} else {
							mbox.Create();
						}
						fSuccess = true;
					}
				} else {
					// Trial mailboxes are saved without the Person check, again choosing Commit or
					// Create by the sign of ixMailbox.
					if (ixMailbox > 0) {
						mbox.Commit();
					} else {
						mbox.Create();
					}
					fSuccess = true;
				}
			}

			return fSuccess;
		}
	}
}
