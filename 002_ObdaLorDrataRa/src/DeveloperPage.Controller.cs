/*
 * Handles one posted case-editing form from start to finish. It first collects uploaded
 * attachments, then handles the Cancel button and detects a resubmitted form by timestamp. It then
 * walks each selected case id. Staff edits apply the posted fields and run the command's action:
 * create, edit, assign, resolve, close, reopen, reactivate or one of the email commands. A public
 * or community post instead creates an inquiry and mails a confirmation. Outcomes return through
 * the ref parameters, the sTicket field, the DbSession keys dblSessionTimeStamp, ixBugRefresh and
 * sCustomerEmail, and the returned case id string.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Scripting;

namespace ObdaLor.DrataRa {
	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		/// <summary>
		/// Returns the case id the page should refresh to. It starts as the posted ixBug and
		/// becomes the new case number after a successful create. Cases come from the sBugs field,
		/// which is overwritten from the form unless fAlaCarte is set. Early exits leave the reason
		/// in sError or fCancel.
		/// </summary>
		internal string SubmitBug(ref bool fNewBug, ref string sCommand, ref bool fCancel, ref string sErrorFileTooLong, ref string sErrorFileNotFound, ref string sError, ref string sWarnTitle, ref string sWarnBody, ref string sWarnAttachment, ref int ixScreenshotTry, bool fAlaCarte, bool fActionTokenOK) {
			#region ... Variables ...

			// Lets a case id that fails to convert be swallowed in the loop below, leaving j at 0
			// instead of throwing.
			Wasabi.Runtime.Error cErr = new Wasabi.Runtime.Error();
			int i = 0;
			int j = 0;
			CBug cCase = null;
			CRequestWrapper cReqWrap = null;
			string sFileCount = null;
			int nFileCount = 0;
			string sAttachments = null;
			int k = 0;
			string qq = null;
			CPerson cMe = null;
			string sNextCommand = "";
			string[] rgInStats = null;
			bool fSubcase = false;
			CBugScoutInfo cBugScoutInfo = null;
			int ixProjectOld = 0;
			CProject cProject = null;
			bool fProjectExists = false;
			int ixAreaNew = 0;
			CTrainingRequest cTrainingRequest = null;
			CArea cArea = null;
			int ixProjectAfterAreaMove = 0;
			CWorkingSchedule cWorkingSchedule = null;
			string sTime = null;
			string sDate = null;
			bool fGoodTime = false;
			bool fGoodDate = false;
			int ixStatus = 0;
			int nResult = 0;
			CMailbox cMailbox = null;
			CMailbox cFromMailbox = null;
			bool fUseCaseInfo = false;
			CBugEvent cBugEvent = null;
			WasabiDictionary<string> mapFields = null;
			WasabiDictionary<string> mapEmailFields = null;
			string sFromText = null;
			string sToField = null;
			string sCCField = null;
			string sBCCField = null;
			string sSubjectField = null;
			string sParentIDField = null;
			string sToMessage = null;
			string sCCMessage = null;
			string sBCCMessage = null;
			string sInReplyTo = null;
			string sSubject = null;
			string sEvent = null;
			int ixPublicProject = 0;
			CProject cPublicProject = null;
			int ixPersonOwner = 0;
			string sPublicSubmitMessage = null;
			CCmd cmd = null;
			RecordSet rs = null;
			string sViewURL = null;
			string sMailResult = null;
			string sPublicText = null;
			string[] parts = null;
			FileSystem fs = null;
			string[] rgFiles = null;
			string sFilename = null;
			#endregion
			fCancel = false;
			string sTempDirReadable = this.GetTempUploadDirectory();

			cReqWrap = new CRequestWrapper();
			// Published in g_CReqWrap so the same wrapper is reachable outside this method for the
			// rest of the request.
			g_CReqWrap = cReqWrap;

			if(!fAlaCarte) {
				// Go ahead and run the upload.
				cReqWrap.MBRequest = this.PrepareFileUpload(sTempDirReadable);
				if(cReqWrap.MBRequest.Upload("File1")) {
					if(!cReqWrap.MBRequest.UploadSuccessful) {
						// A failed File1 upload fills sErrorFileNotFound, and any non-empty error
						// string later skips all case processing.
						sErrorFileNotFound = cReqWrap.MBRequest.LastError;
					}
				}
				// See if any extra attachments are coming down the pipe.
				sFileCount = cReqWrap.FormInput("nFileCount");
				// Defaults to one file field. A missing, non-numeric, zero or negative nFileCount
				// is treated as 1, while "3" makes the loop try File2 and File3.
				nFileCount = 1;
				if(OurIsNumeric(sFileCount)) {
					nFileCount = Conversion.CLng(sFileCount);
				}
				if(!(nFileCount > 0)) {
					nFileCount = 1;
				}
				// sAttachments is a vbLf-separated list of absolute paths, beginning with File1's
				// path even when that is empty.
				sAttachments = cReqWrap.MBRequest.AbsolutePathToUploadedFile;
				for(k = 2; k <= nFileCount; k++) {
					if(cReqWrap.MBRequest.Upload("File" + k)) {
						if(!cReqWrap.MBRequest.UploadSuccessful) {
							sErrorFileNotFound = sErrorFileNotFound + " " + cReqWrap.MBRequest.LastError;
						}
						// Later files with no stored path are left out, so entries after the first
						// are never blank.
						if(Strings.Len(cReqWrap.MBRequest.AbsolutePathToUploadedFile) > 0) {
							sAttachments = sAttachments + Strings.vbLf + cReqWrap.MBRequest.AbsolutePathToUploadedFile;
						}
					}
				}
				if(1 < nFileCount) {
					// With several file inputs the user is told to attach again; the warning is
					// cleared at the end of a fully processed post, so it only survives on early
					// exits.
					sWarnAttachment = FB_MUST_ATTACH_AGAIN;
				}
				if(Strings.Len(cReqWrap.MBRequest.FormInput("ixScreenshot")) > 0) {
					if(OurIsNumeric(cReqWrap.MBRequest.FormInput("ixScreenshot"))) {
						ixScreenshotTry = Conversion.CLng(cReqWrap.MBRequest.FormInput("ixScreenshot"));
						if(ixScreenshotTry > 0) {
							// A positive numeric ixScreenshot replaces the whole attachment list
							// with that screenshot's file, rather than adding to it.
							sAttachments = this.FileNameFromIxScreenshot(ixScreenshotTry);
						}
					}
				}
				sBugs = cReqWrap.FormInput("ixBug");
			}

			sCommand = cReqWrap.FormInput("command");
			// Early returns hand this back unchanged, so the page stays on the posted case.
			string sNewBugFirstRefresh = cReqWrap.FormInput("ixBug");

			// More than one id in sBugs, for example "3,5,9", switches to bulk mode, where some
			// fields are skipped or merged and uploads are deleted afterwards.
			bool fMultipleCases = (BugCount(sBugs) > 1);

			string[] rgsBugs = Strings.Split(sBugs, ",");
			if(QueryPageNew(sCommand)) {
				// New-case commands process exactly one placeholder id, whatever sBugs holds.
				rgsBugs = new[] {"0"};
			}

			// Users who are not normal users can only submit new cases, whatever command they
			// posted.
			if(!IsNormalUser()) {
				// forced
				sCommand = "new";
			}

			#region ... cancel handling ...

			// On Cancel, a reply or email on a single open, writable case with a valid action
			// token reassigns it back to the posted previous owner, if that id is a positive
			// number.
			if(cReqWrap.FormInput("OK") == FB_CANCEL) {
				string sIxPersonLastOwner = cReqWrap.FormInput("ixPersonLastOwner");
				bool fUpdateIxPersonLastOwner = ("reply" == sCommand || "email" == sCommand);
				fUpdateIxPersonLastOwner = fUpdateIxPersonLastOwner && (Strings.Len(sIxPersonLastOwner) > 0) && fActionTokenOK;
				if(fUpdateIxPersonLastOwner) {
					if(!fMultipleCases) {
						CBug caseTemp = new CBug();
						if(caseTemp.Load(sBugs) && caseTemp.fOpen && GetMe().CanWrite(ACLSection.Project, caseTemp.ixProject)) {
							if(OurIsNumeric(sIxPersonLastOwner) && Conversion.CLng(sIxPersonLastOwner) > 0) {
								caseTemp.ixPersonAssignedTo = Conversion.CLng(sIxPersonLastOwner);
								caseTemp.Assign(this.GetPersonID(), "", "", false, false);
							}
						}
					}
				}

				fCancel = true;
				// Upload errors are dropped so the cancelled page does not show them.
				sErrorFileNotFound = "";
				sErrorFileTooLong = "";
			} else if(!(Strings.Len(sError) > 0 || Strings.Len(sErrorFileNotFound) > 0 || Strings.Len(sErrorFileTooLong) > 0)) {

			#endregion ... cancel handling ...

				// A non-staff post that is not flagged public does nothing and returns an empty
				// id.
				if(!IsNormalUser() && !(cReqWrap.FormInput("fPublic") == Conversion.CStr(1))) {
					sNewBugFirstRefresh = "";
				} else {
				#region ... Check for useful page navigation using timestamp ...

					if(!fAlaCarte) {
						//
						// If the New Page new timestamp is different from this one, then we're set.
						// If not, we should redirect them to the same thing.
						//
						if(!(cReqWrap.FormInput("dblTimeStamp") == Conversion.CStr(DbSession()["dblSessionTimeStamp"]))) {
							// A new timestamp is stored, so posting the same form again will match
							// it and be treated as a repeat.
							DbSession()["dblSessionTimeStamp"] = cReqWrap.FormInput("dblTimeStamp");
						} else {
							// A repeated post is not applied again: the command becomes "refresh",
							// and a new-case page returns the case created by the first post from
							// ixBugRefresh.
							if(QueryPageNew(sCommand))
								sNewBugFirstRefresh = Conversion.CStr(DbSession()["ixBugRefresh"]);
							sCommand = "refresh";
							return sNewBugFirstRefresh;
						}
					}
				#endregion ... Useful page navigation timestamp check ...

					cMe = GetMe();

					#region ... Check for bad customer email address ...

					// A customer address that is present, not the FB_VARIOUS bulk placeholder and
					// malformed stops processing. Staff get the customer-specific message and
					// others the generic one.
					if(Strings.Len(cReqWrap.FormInput("sCustomerEmail")) > 0 && !(cReqWrap.FormInput("sCustomerEmail") == FB_VARIOUS) && !WellFormedEmail(cReqWrap.FormInput("sCustomerEmail"))) {
						if(IsNormalUser() && !(cReqWrap.FormInput("fPublic") == Conversion.CStr(1))) {
							sError = FB_NO_CUSTOMER_EMAIL_ADDRESS;
						} else {
							sError = FB_NO_EMAIL_ADDRESS;
						}
					} else {

					#endregion ... Check for bad customer email address ...

						if(fMultipleCases) {
							// Tags common to all selected cases, later passed to
							// UpdateTagsInternal so bulk tag edits can tell shared tags apart; it
							// stays null for a single case.
							rgInStats = IntersectTags(Strings.Join(rgsBugs, ","));
						}

						for(i = Information.LBound(rgsBugs); i <= Information.UBound(rgsBugs); i++) {
							j = 0;
							cErr.Resume = true;
							try {
								// A non-numeric id leaves j at 0 because the conversion error is
								// caught.
								j = Conversion.CLng(rgsBugs[i]);
							} catch(System.Exception ex) {
								cErr.LoadFromException(ex);
							}
							cErr.Resume = false;
							cErr.Clear();

							cCase = new CBug();
							if(!QueryPageNew(sCommand)) {
								// New-case commands keep an unsaved blank CBug; otherwise the case
								// is loaded by id and the load result is not checked.
								cCase.Load(Conversion.CStr(j));
							}
							//This is for using new case page to submit topic reply
							if(QueryPageNew(sCommand) && OurIsNumeric(cReqWrap.FormInput("ixDiscussTopic"))) {
								CDiscussTopic cDiscussTopic = new CDiscussTopic();
								// The topic link is set only when the topic loads and the user can
								// read it.
								if(cDiscussTopic.Load(Conversion.CLng(cReqWrap.FormInput("ixDiscussTopic"))) &&
									cDiscussTopic.IsReadable()) {
									cCase.ixDiscussTopic = Conversion.CLng(cReqWrap.FormInput("ixDiscussTopic"));
									cCase.sOriginalTitle = cReqWrap.FormInput("sOriginalTitle");
								}
							}

							if(!fMultipleCases) {
								if(!QueryPageNew(sCommand)) {
									//
									// Cancel if someone else edited this case.
									//
									if(cCase.ixBugEventLatest != Conversion.CLng(cReqWrap.FormInput("ixBugEventLatest"))) {
										sError = FB_SOMEONE_ELSE_EDITED;
										return sNewBugFirstRefresh;
									}
								}
							}

							if(IsNormalUser() && !(cReqWrap.FormInput("fPublic") == Conversion.CStr(1))) {
							#region ... update case properties ...
								if(fAlaCarte) {
									// The action token is checked per case, but the first failure
									// returns, so no case in the batch is changed; à la carte
									// posts get their own message.
									if(!fActionTokenOK) {
										sError = FB_SECURITY_RESUBMIT_ALACARTE;
										return sNewBugFirstRefresh;
									}
								} else {
									if(!fActionTokenOK) {
										sError = FB_SECURITY_RESUBMIT;
										return sNewBugFirstRefresh;
									}
								}

								// A child case needs a new-case page and a positive numeric
								// ixBugParent; the parent's properties are copied first so posted
								// fields can override them.
								fSubcase = QueryPageNew(sCommand) && OurIsNumeric(cReqWrap.FormInput("ixBugParent")) && Conversion.CLng(cReqWrap.FormInput("ixBugParent")) > 0;
								if(fSubcase) {
									cCase.InheritParentProperties(Conversion.CStr(Conversion.CLng(cReqWrap.FormInput("ixBugParent"))));
								}

								if(QueryFieldsEditable(sCommand)) {
									if(!fMultipleCases) {
										// Estimates are set only for a single case, because one
										// posted value would overwrite every case in a bulk edit.
										cCase.hrsCurrEst = Conversion.CDbl(HoursFromS(cReqWrap.FormInput("hrsCurrEstNew")));
										cCase.hrsElapsedExtra = Conversion.CDbl(HoursFromS(cReqWrap.FormInput("hrsElapsedExtraNew")));
									}
									// BugScout settings change only when fStopReporting was
									// posted; a stop value of "1" means true and anything else
									// false.
									if(Strings.Len(cReqWrap.FormInput("fStopReporting")) > 0) {
										cBugScoutInfo = new CBugScoutInfo();
										cBugScoutInfo.Load(j);
										// allow editing the message only when the case has a single message
										if(!(cReqWrap.FormInput("sMessage") == FB_VARIOUS)) {
											cBugScoutInfo.sMessage = Conversion.CStr(cReqWrap.FormInput("sMessage"));
										}
										cBugScoutInfo.fStopReporting = (Conversion.CStr(cReqWrap.FormInput("fStopReporting")) == "1");
										cBugScoutInfo.Commit();
									}

									// Duplicate links change only when a positive status is
									// posted: a positive sDuplicates prefix links j under that
									// case, and anything else removes j's link.
									if(SafeCLng(cReqWrap.FormInput("ixStatus")) > 0) {
										if(Strings.Len(cReqWrap.FormInput("sDuplicates")) > 0) {
											int ixCanonicalBug = IntPrefixRequest("sDuplicates");
											if(ixCanonicalBug > 0) {
												CDuplicates.Add(ixCanonicalBug, j);
											} else {
												CDuplicates.Delete(j);
											}
										} else {
											CDuplicates.Delete(j);
										}
									}
								}
								if(QueryCategoryEditable(sCommand)) {
									// A category that SafeCLng reads as 0 leaves the case's
									// category as it was; assignee, priority and fix-for below
									// follow the same rule.
									if(SafeCLng(cReqWrap.FormInput("ixCategory")) != 0)
										cCase.ixCategory = Conversion.CLng(cReqWrap.FormInput("ixCategory"));
								}

								if(QueryAssignedToEditable(sCommand)) {
									if(SafeCLng(cReqWrap.FormInput("ixPersonAssignedTo")) != 0)
										cCase.ixPersonAssignedTo = Conversion.CLng(cReqWrap.FormInput("ixPersonAssignedTo"));
								}
								// Kept so the permission check below covers both the project the
								// case came from and the one it ends in.
								ixProjectOld = cCase.ixProject;
								if(QueryProjectEditable(sCommand)) {
									if(SafeCLng(cReqWrap.FormInput("ixProject")) != 0) {
										cCase.ixProject = Conversion.CLng(cReqWrap.FormInput("ixProject"));
									}

									cProject = new CProject();
									fProjectExists = cProject.Load(cCase.ixProject);
									if(Strings.Len(cReqWrap.FormInput("ixArea")) > 0) {
										if(SafeCLng(cReqWrap.FormInput("ixArea")) != 0) {
											ixAreaNew = Conversion.CLng(cReqWrap.FormInput("ixArea"));
											// Moving an original inquiry in an auto-sorted project
											// is logged as a training request from the old area to
											// the new one. This must run before ixArea is
											// overwritten, because the old area is read from the
											// case.
											if(cCase.ixCategory == (int)CategoryID.Inquiry && cCase.IsOriginalInquiry()) {
												if(fProjectExists) {
													if(cProject.IsAutoSorted()) {
														//This is perfectly fine, so just log a training case
														cTrainingRequest = new CTrainingRequest();
														cTrainingRequest.Insert(cCase.ixBug, -1, cCase.ixArea, ixAreaNew);
													}
												}
											}

											cCase.ixArea = ixAreaNew;
										}
									} else {
										// Skip this if they are adding a child case.  That way,
										// if they don't mess with anything, the child case will
										// still go to the same Area as the parent case.
										if(fSubcase) {
										} else {
											if(fProjectExists) {
												cCase.ixArea = cProject.GetTopIxArea();
											} else {
												if(IsNormalUser()) {
													// Try to file it in the user's area; if that area can't be loaded,
													// stick it in a project the user has access to
													cArea = new CArea();
													if(cArea.Load(GetMe().ixArea)) {
														if((!cArea.fDeleted) &&
															(cProject.Load(cArea.ixProject)) &&
															(!cProject.fDeleted)
															) {
															cCase.ixProject = cArea.ixProject;
															cCase.ixArea = cArea.ixArea;
														}
													} else if(cProject.Load(GetPermissionManager().GetUndeletedSectionIDForPerson(ACLSection.Project, GetPersonID(), Permission.Submitter))) {
														cCase.ixProject = cProject.ixProject;
														cCase.ixArea = cProject.GetTopIxArea();
													}
												}
											}
										}
									}
								}
								// Project after any area fallback, which may have moved the case
								// to another project.
								ixProjectAfterAreaMove = cCase.ixProject;

								// Write access is required on both the old and the final project;
								// otherwise the post is cancelled before any save.
								if(!cMe.CanWrite(ACLSection.Project, ixProjectOld) || !cMe.CanWrite(ACLSection.Project, ixProjectAfterAreaMove)) {
									fCancel = true;
									return sNewBugFirstRefresh;
								}

								if(QueryFieldsEditable(sCommand)) {
									if(fMultipleCases) {
										// In bulk mode an untouched FB_VARIOUS title is swapped
										// for each case's own title, so only a typed title changes
										// them all.
										cCase.sTitle = Strings.Replace(cReqWrap.FormInput("sTitle"),
											FB_VARIOUS, cCase.sTitle, null, null, null);
									} else {
										cCase.sTitle = cReqWrap.FormInput("sTitle");
									}
									// An empty title or the click-here prompt becomes FB_NO_TITLE.
									if(cCase.sTitle == FB_CLICK_HERE_FOR_TITLE || Strings.Len(cCase.sTitle) == 0)
										cCase.sTitle = FB_NO_TITLE;
									// After priority, the parent link is set from a numeric
									// ixBugParent prefix, cleared when the raw field is blank, and
									// left alone otherwise.
									if(SafeCLng(cReqWrap.FormInput("ixPriority")) != 0)
										cCase.ixPriority = Conversion.CLng(cReqWrap.FormInput("ixPriority"));
									// It's too risky to try to establish a default here because if
									// the bug list format changes you might get the opposite of
									// what you want.  So, if it is v1bulk, you need to actually
									// set ixBugParent explicitly.
									if(!(IntPrefixRequest("ixBugParent") == int.MinValue))
										cCase.ixBugParent = IntPrefixRequest("ixBugParent");
									else if(Strings.Len(Strings.Trim(Request["ixBugParent"])) == 0)
										cCase.ixBugParent = 0;

									// The customer address changes only when the field was posted
									// and is not the bulk placeholder.
									if(!(cReqWrap.FormInput("sCustomerEmail") == FB_VARIOUS) && cReqWrap.FormInput("sCustomerEmail") != null) {
										cCase.sCustomerEmail = cReqWrap.FormInput("sCustomerEmail");
									}
									if(!(cReqWrap.FormInput("sVersion") == FB_VARIOUS))
										cCase.sVersion = cReqWrap.FormInput("sVersion");
									if(!(cReqWrap.FormInput("sComputer") == FB_VARIOUS))
										cCase.sComputer = cReqWrap.FormInput("sComputer");
									// Subcase lists are only synced for a single case.
									if(!fMultipleCases)
										cCase.UpdateChildren(SubcasesRequest());

									cWorkingSchedule = GetWorkingSchedule();
									sTime = cReqWrap.FormInput("sDueTime");
									sDate = cReqWrap.FormInput("sDueDate");
									// A time or date equal to the locale format hint counts as not
									// given, as does text that is not a date.
									fGoodTime = (sTime != GetLocaleTime()) && Strings.Len(sTime) > 0 && Information.IsDate(sTime);
									fGoodDate = (sDate != GetLocaleDate()) && Strings.Len(sDate) > 0 && Information.IsDate(sDate);
									// Both valid: they are combined in the user's time zone and
									// stored as UTC.
									if(fGoodDate && fGoodTime) {
										// both were provided and valid, so everything is okay
										cCase.dtDue = UTCFromCTZ(GetDateTime(Conversion.CDate(sDate),
											Conversion.CDate(sTime)));

									} else if(fGoodDate) {
										// the date was provided and valid, the time was not

										double dWorkdayStart = CTZHoursFromUTCHours(cWorkingSchedule.nWorkdayStarts,
											Dates.UTCNow());

										// Date only: the due time becomes the schedule's workday
										// start converted to the user's zone, and the user is
										// warned which time was used.
										cCase.dtDue = UTCFromCTZ(GetDateHour(Conversion.CDate(sDate),
											dWorkdayStart));

										//Give a warning that today's workday start was given
										sWarnTitle = FB_NO_DUE_TIME_PROVIDED_TITLE;
										sWarnBody = Swap1(FB_NO_DUE_TIME_PROVIDED_BODY, ConvertDoubleToTime(dWorkdayStart));
									} else if(fGoodTime) {
										// the time was provided and valid, the date was not

										// Today is the default date
										cCase.dtDue = UTCFromCTZ(GetDateTime(CTZNow(),
											Conversion.CDate(sTime)));

										//Give a warning that today's date was given
										sWarnTitle = FB_NO_DUE_DATE_PROVIDED_TITLE;
										sWarnBody = FB_NO_DUE_DATE_PROVIDED_BODY;

									} else if(Strings.Len(cReqWrap.FormInput("sDueTime")) == 0 && Strings.Len(cReqWrap.FormInput("sDueDate")) == 0) {
										// both were not provided
										cCase.dtDue = Information.vbInvalidDate;
									}

									// If fGoodTime is false but there is a value, the time was provided and not valid
								}

								if(QueryFixForEditable(sCommand)) {
									if(SafeCLng(cReqWrap.FormInput("ixFixFor")) != 0)
										cCase.ixFixFor = Conversion.CLng(cReqWrap.FormInput("ixFixFor"));
								}

								if(QueryTagsEditable(sCommand)) {
									// rgInStats is null here for a single case.
									cCase.UpdateTagsInternal(TagsRequest(), rgInStats);
								}

								if(QueryStatusEditable(sCommand)) {
									ixStatus = SafeCLng(cReqWrap.FormInput("ixStatus"));
									if(ixStatus > 0) {
										// Status changes only for a positive posted id.
										cCase.ixStatus = ixStatus;
									}
								}
							#endregion ... update case properties ...

								#region ... assign case event type ...
								qq = null;
								qq = sCommand;
								if(qq == "new") {
									// A result below 1 marks the commit as failed. On success, the
									// id is saved in ixBugRefresh for the repeated-post check, and
									// the area, version and computer are remembered.
									nResult = cCase.Create(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false);

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									} else {
										sNewBugFirstRefresh = Conversion.CStr(cCase.ixBug);
										DbSession()["ixBugRefresh"] = sNewBugFirstRefresh;
										fNewBug = true;

										cMe.RememberPreferences(cCase.ixArea, cReqWrap.FormInput("sVersion"), cReqWrap.FormInput("sComputer"));
									}

								} else if(qq == "newemail") {
									if(0 == cCase.ixMailbox) {
										// The case's mailbox is taken from the sender address when
										// none is set and a mailbox matches.
										cMailbox = CMailbox.LoadByEmail(cReqWrap.FormInput("sFrom"));
										if(cMailbox != null) {
											cCase.ixMailbox = cMailbox.ixMailbox;
										}
									}

									if(Strings.Len(cReqWrap.FormInput("sSubject")) != 0) {
										cCase.sTitle = cReqWrap.FormInput("sSubject");
									}

									if(OurIsNumeric(cReqWrap.FormInput("ixArea"))) {
										cMe.RememberPreferences(Conversion.CLng(cReqWrap.FormInput("ixArea")), cReqWrap.FormInput("sVersion"), cReqWrap.FormInput("sComputer"));
									}

									// These address checks run before anything is created: To must
									// be valid, while CC and BCC are checked only when present.
									if(!WellFormedEmail(cReqWrap.FormInput("sTo"))) {
										sError = FB_NO_TO_ADDRESS;
										return sNewBugFirstRefresh;
									}

									if(Strings.Len(cReqWrap.FormInput("sCC")) > 0) {
										if(!WellFormedEmail(cReqWrap.FormInput("sCC"))) {
											sError = FB_NO_CC_ADDRESS;
											return sNewBugFirstRefresh;
										}
									}
									if(Strings.Len(cReqWrap.FormInput("sBCC")) > 0) {
										if(!WellFormedEmail(cReqWrap.FormInput("sBCC"))) {
											sError = FB_NO_BCC_ADDRESS;
											return sNewBugFirstRefresh;
										}
									}

									cCase.ixCategory = (int)CategoryID.Inquiry;
									// Created as an inquiry without event text or attachments,
									// which travel in the outgoing email instead.
									nResult = cCase.Create(this.GetPersonID(), "", "", false, false,false);

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									} else {
										sNewBugFirstRefresh = Conversion.CStr(cCase.ixBug);
										DbSession()["ixBugRefresh"] = sNewBugFirstRefresh;
										fNewBug = true;

										cMe.SetMailboxFrom(cReqWrap.FormInput("sFrom"));

										cCase.sCustomerEmail = cReqWrap.FormInput("sTo");
										// The subject is the localized case word plus prefix and
										// number in parentheses, then the title. A send failure
										// returns an empty id even though the case already exists.
										if(cCase.Email("email", GetPersonID(), cReqWrap.FormInput("sEvent"),
											"(" + FB_CASE_InSiteLanguage() + " " + g_config.sCasePrefix + Conversion.CStr(cCase.ixBug) + ") " + cCase.sTitle,
											cReqWrap.FormInput("sFrom"),
											cReqWrap.FormInput("sTo"),
											cReqWrap.FormInput("sCC"),
											cReqWrap.FormInput("sBCC"),
											cReqWrap.FormInput("sInReplyTo"),
											sAttachments, 0,
											cReqWrap.FormInput("omitAtt"),
											ref sError, true, false) < 1) {
											sNewBugFirstRefresh = "";
											return sNewBugFirstRefresh;
										}

										// A Send-and-Close button, matched by prefix, resolves and
										// then closes the new case.
										if(Strings.Left(cReqWrap.FormInput("OK"), Strings.Len(FB_SEND_CLOSE)) == FB_SEND_CLOSE) {
											cCase.Resolve(GetPersonID(), "", "", false, false, BoolCheckboxRequest("fRecurseBugChildren"));

											cCase.RecordView();

											if(Strings.Len(sErrorFileTooLong) == 0) {
												cCase.Close(GetPersonID(), "", false, false, BoolCheckboxRequest("fRecurseBugChildren"));
												sNextCommand = "close";
											}
											cMe.RememberRecurseBugPreference(BoolCheckboxRequest("fRecurseBugChildren"));
										}
									}
								} else if(qq == "edit" || qq == "editClosed" || qq == "move") {
									// Edit, edit-closed and move share one save path. The
									// recurse-children checkbox decides whether child cases are
									// included and is remembered as a preference.
									nResult = cCase.Edit(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false, BoolCheckboxRequest("fRecurseBugChildren"));

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									}
									cMe.RememberRecurseBugPreference(BoolCheckboxRequest("fRecurseBugChildren"));
								} else if(qq == "assign") {
									nResult = cCase.Assign(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false);

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									}
								} else if(qq == "resolve") {
									nResult = cCase.Resolve(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false, BoolCheckboxRequest("fRecurseBugChildren"));

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									} else {
										// Only an exact Resolve-and-Close button text closes the
										// case right after a successful resolve.
										if(cReqWrap.FormInput("OK") == FB_RESOLVE_CLOSE) {
											nResult = cCase.Close(this.GetPersonID(), "", false, false, BoolCheckboxRequest("fRecurseBugChildren"));
											sNextCommand = "close";

											if(nResult < 1) {
												BugEditor().fCommitFail = true;
											}
										}
									}
									cMe.RememberRecurseBugPreference(BoolCheckboxRequest("fRecurseBugChildren"));
								} else if(qq == "close") {
									nResult = cCase.Close(this.GetPersonID(), cReqWrap.FormInput("sEvent"), false, false, BoolCheckboxRequest("fRecurseBugChildren"));

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									}
									cMe.RememberRecurseBugPreference(BoolCheckboxRequest("fRecurseBugChildren"));
								} else if(qq == "reopen") {
									nResult = cCase.Reopen(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false);

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									}
								} else if(qq == "reactivate") {
									nResult = cCase.Reactivate(this.GetPersonID(), cReqWrap.FormInput("sEvent"), sAttachments, false, false);

									if(nResult < 1) {
										BugEditor().fCommitFail = true;
									}
								} else if(qq == "forward" || qq == "reply" || qq == "email") {
									// The sender's address becomes the user's default From, and
									// sets the case's mailbox when the case has none.
									if(0 == cCase.ixMailbox) {
										cMe.SetMailboxFrom(cReqWrap.FormInput("sFrom"));
										cFromMailbox = CMailbox.LoadByEmail(cReqWrap.FormInput("sFrom"));
										if(cFromMailbox != null) {
											cCase.ixMailbox = cFromMailbox.ixMailbox;
										}
									}

									//If bulkreply, use values saved in DB
									fUseCaseInfo = (cReqWrap.FormInput("fBulkReplyValues") == Conversion.CStr(1));
									cBugEvent = cCase.LastExternalEmailEvent;
									mapFields = this.CreateFieldMap(this.IsPublic(GetMe()), sCommand);
									mapEmailFields = this.GetEmailFields(sCommand, mapFields, cCase, cBugEvent);

									//It the case was selected through checkbox append _ to the end of field name
									//the one that wasn't selected has no _ at the end of it
									sFromText = (fUseCaseInfo) ? "_" + j : "";
									sToField = "sTo" + sFromText;
									sCCField = "sCC" + sFromText;
									sBCCField = "sBCC" + sFromText;
									sSubjectField = "sSubject" + sFromText;
									sParentIDField = "sInReplyTo" + sFromText;
									sToMessage = "";
									sCCMessage = "";
									sBCCMessage = "";
									sInReplyTo = "";
									sSubject = "";
									sEvent = "";
									// To must be valid. A posted empty CC or BCC means none, and a
									// posted bad one stops the post. Only CC has the bulk
									// fallback; BCC stays empty when not posted.
									if(WellFormedEmail(cReqWrap.FormInput(sToField))) {
										sToMessage = cReqWrap.FormInput(sToField);
									} else {
										sError = FB_NO_TO_ADDRESS;
										return sNewBugFirstRefresh;
									}
									if(!(cReqWrap.FormInput(sCCField) == null)) {
										if(Strings.Len(cReqWrap.FormInput(sCCField)) > 0) {
											if(WellFormedEmail(cReqWrap.FormInput(sCCField))) {
												sCCMessage = cReqWrap.FormInput(sCCField);
											} else {
												sError = FB_NO_CC_ADDRESS;
												return sNewBugFirstRefresh;
											}
										} else {
											sCCMessage = "";
										}
									} else {
										if(fUseCaseInfo) {
											if(Strings.Len(mapEmailFields["sCC"]) > 0) {
												if(WellFormedEmail(mapEmailFields["sCC"])) {
													sCCMessage = mapEmailFields["sCC"];
												} else {
													sError = FB_NO_CC_ADDRESS;
													return sNewBugFirstRefresh;
												}
											}
										}
									}
									if(!(cReqWrap.FormInput(sBCCField) == null)) {
										if(Strings.Len(cReqWrap.FormInput(sBCCField)) > 0) {
											if(WellFormedEmail(cReqWrap.FormInput(sBCCField))) {
												sBCCMessage = cReqWrap.FormInput(sBCCField);
											} else {
												sError = FB_NO_BCC_ADDRESS;
												return sNewBugFirstRefresh;
											}
										} else {
											sBCCMessage = "";
										}
									}
									// In-Reply-To is the posted value, or in bulk mode the stored
									// message id of the case's last external email.
									if(Strings.Len(cReqWrap.FormInput(sParentIDField)) > 0) {
										sInReplyTo = cReqWrap.FormInput(sParentIDField);
									} else if(fUseCaseInfo && Strings.Len(mapEmailFields["sMessageId"]) > 0) {
										sInReplyTo = mapEmailFields["sMessageId"];
									}
									if(!(cReqWrap.FormInput(sSubjectField) == null)) {
										sSubject = cReqWrap.FormInput(sSubjectField);
									} else if(fUseCaseInfo) {
										sSubject = mapEmailFields["sSubject"];
									}

									if(fUseCaseInfo) {
										sEvent = this.BulkEmailUnescapedBody(cReqWrap.FormInput("sEvent"), cCase, cReqWrap.FormInput("sFrom"));
									} else {
										sEvent = cReqWrap.FormInput("sEvent");
									}

									if(sCommand == "email") {
										// For the plain email command the To address also becomes
										// the case's customer address.
										cCase.sCustomerEmail = cReqWrap.FormInput(sToField);
									}

									// The last argument is true only for a single case. A failure
									// stops the loop, so later cases in a bulk send are not
									// emailed.
									if(cCase.Email(sCommand, GetPersonID(), sEvent, sSubject, cReqWrap.FormInput("sFrom"), sToMessage, sCCMessage, sBCCMessage, sInReplyTo, sAttachments, Conversion.CLng(cReqWrap.FormInput("ixBugEventAttachment")), cReqWrap.FormInput("omitAtt"), ref sError, true, false, !fMultipleCases) < 1) {

										BugEditor().fCommitFail = true;
										sNewBugFirstRefresh = "";
										return sNewBugFirstRefresh;

									}

									if(Strings.Left(cReqWrap.FormInput("OK"), Strings.Len(FB_SEND_CLOSE)) == FB_SEND_CLOSE) {
										cCase.Resolve(GetPersonID(), "", "", false, false, BoolCheckboxRequest("fRecurseBugChildren"));
										if(Strings.Len(sErrorFileTooLong) == 0) {
											cCase.Close(GetPersonID(), "", false, false, BoolCheckboxRequest("fRecurseBugChildren"));
											sNextCommand = "close";
										}
										cMe.RememberRecurseBugPreference(BoolCheckboxRequest("fRecurseBugChildren"));
									}
								}
								#endregion ... assign case event type ...

							} else {
								// Non-staff path: only posts flagged public reach case creation.
								if(cReqWrap.FormInput("fPublic") == Conversion.CStr(1)) {

								#region ... public case submission ...
									ixPublicProject = this.IntRequest("ixProject");
									cPublicProject = GetProject(ixPublicProject);
									// A community user needs the project, fCommunity equal to 1,
									// submitter rights through community access and a valid action
									// token.
									bool fCommunityUser = cPublicProject != null && IntRequest("fCommunity") == 1 && cPublicProject.AllowCommunityAccess(GetPersonID(), Permission.Submitter) && fActionTokenOK;
									// Unknown projects, or projects closed to public submission
									// with no community user, silently create nothing.
									if(cPublicProject != null && (AllowPublicSubmission(ixPublicProject) || fCommunityUser)) {
										cCase.ixProject = cPublicProject.ixProject;

										if(OurIsNumeric(cReqWrap.FormInput("ixArea"))) {
											cCase.ixArea = Conversion.CLng(cReqWrap.FormInput("ixArea"));
										}

										cCase.sTitle = cReqWrap.FormInput("sTitle");
										if(cCase.sTitle == FB_CLICK_HERE_FOR_TITLE || Strings.Len(cCase.sTitle) == 0)
											cCase.sTitle = FB_NO_TITLE;
										cCase.sVersion = cReqWrap.FormInput("sVersion");
										cCase.sComputer = cReqWrap.FormInput("sComputer");
										cCase.sCustomerEmail = cReqWrap.FormInput("sCustomerEmail");
										DbSession()["sCustomerEmail"] = cCase.sCustomerEmail;
										// Public cases always start as inquiries assigned to the
										// Customers system user.
										cCase.ixPersonAssignedTo = (int)SystemUser.Customers;
										cCase.ixCategory = (int)CategoryID.Inquiry;
										if(fCommunityUser) {
											cMe.RememberPreferences(cCase.ixArea, cCase.sVersion, cCase.sComputer);
											cCase.ixPersonCommunityOpenedBy = cMe.ixPerson;
											// Community users are tied to their own account, and
											// their address overrides the posted one.
											cCase.sCustomerEmail = cMe.sEmail;
										}
										ixPersonOwner = cPublicProject.ixPersonOwner;
										cCase.fNoSelfNotification = false;
										// The case is created in the name of the project owner,
										// not the submitter.
										nResult = cCase.Create(ixPersonOwner, cReqWrap.FormInput("sEvent"), sAttachments, false, true, false, true);

										// Like the staff paths above, the public path treats
										// anything below 1 as failure.
										if(nResult < 1) {
											BugEditor().fCommitFail = true;
										} else {
											sNewBugFirstRefresh = cCase.ixBug.ToString();

											//
											// Send a notification saying that the email was received
											//

											if(WellFormedEmail(cCase.sCustomerEmail)) {
												// The default confirmation text is replaced by the
												// project's own text when the project is undeleted
												// and has one.
												sPublicSubmitMessage = FB_PUBLIC_NOTIFICATION_MESSAGE;

												cmd = GetCmd("SELECT sPublicSubmitEmail  " +
																"FROM Project  " +
																"WHERE ixProject = ? " +
																"   AND fDeleted = 0 " +
																"  AND sPublicSubmitEmail IS NOT NULL", "I");

												// The query uses the raw posted ixProject rather
												// than the id checked above.
												cmd.SetParam(1, cReqWrap.FormInput("ixProject"));
												rs = cmd.Execute();
												if(!rs.EOF) {
													sPublicSubmitMessage = (string)rs["sPublicSubmitEmail"].Value;
												}

												// Public submitters get the ticket in the link,
												// while community users get the case number.
												sViewURL = cCase.sTicket;
												if(fCommunityUser) {
													sViewURL = cCase.ixBug.ToString();
												}

												sPublicText = "(" + FB_CASE_InSiteLanguage() + " " + g_config.sCasePrefix + Conversion.CStr(cCase.ixBug) + ") " + cCase.sTitle;

												// Sent from the configured reply address to the
												// customer, with placeholders filled in both the
												// subject and the body.
												this.SendDetailedEmail(
													g_config.sReplyEmail,
													cCase.sCustomerEmail,
													"", "", "",
													ReplacePlaceHolders(sPublicText, cCase.sTicket, cCase.ixBug, cCase.sCustomerEmail, sPublicText), //sTitle
													ReplacePlaceHolders(sPublicSubmitMessage, sViewURL, cCase.ixBug, cCase.sCustomerEmail, sPublicText), //sMessage
													"", -1, "", true, ref sMailResult, false, MailType.BugSubmit, cCase.ixBug,
													ref sError);
											}
											DbSession()["ixBugRefresh"] = sNewBugFirstRefresh;
											sTicket = cCase.sTicket;
											// A ticket containing "_" is shortened to the part
											// before it plus 8 characters, so "12_abcdefghijk"
											// becomes "12_abcdefgh".
											if(Strings.InStr(sTicket, "_") != 0) {
												parts = Strings.Split(sTicket, "_");
												sTicket = parts[0] + "_" + Strings.Left(parts[1], 8);
											}
											fNewBug = true;
										}
									}
								#endregion ... public case submission ...
								}
							}
						}
						if(Strings.Len(sNextCommand) > 0) {
							// Lets a send-and-close or resolve-and-close post report itself as
							// "close".
							sCommand = sNextCommand;
						}

						#region ... purge attachments if editing multiple cases ...
						// After a bulk edit, each non-empty path in the attachment list is deleted
						// from disk.
						if(fMultipleCases) {
							fs = new FileSystem();
							if(Strings.Len(sAttachments) > 0) {
								rgFiles = Strings.Split(sAttachments, Strings.vbLf);
								{
									var forEachVar0 = rgFiles;
									int ub0 = Information.UBound(forEachVar0);
									for(int i0 = 0; i0 <= ub0; i0++) {
										sFilename = forEachVar0[i0];
										if(Strings.Len(sFilename) > 0) {
											fs.DeleteFile(sFilename, true);
										}
									}
								}
							}
							fs = null;
						}
						#endregion ... purge attachments if editing multiple cases ...

						// Reached only when the post was fully processed, so the re-attach warning
						// is no longer needed.
						sWarnAttachment = "";
					}
				}
			}

			// Empty when a non-staff, non-public post was ignored or an email send failed;
			// otherwise the posted or new case id.
			return sNewBugFirstRefresh;
		}
	}
}
