/*
 * Pre-request handlers on the shared __Global class read form and query values, carry out one
 * action, and then choose what the request does next. The actions include submitting a case,
 * changing wikis, templates, drafts and discussion posts, managing mail queues and mailboxes, and
 * saving site configuration. The handlers communicate through shared fields rather than return
 * values. pg names the page to render, sCommand and sBugs steer the case editor, errMain, errEmail
 * and related fields carry messages, and g_sResult-style fields hand values to the ala carte
 * pages. Many handlers start from a default pg and then override it, call NextPage or call
 * Response.Redirect as checks pass or fail. A Cancel or No button value usually skips the action.
 */
using System;
using System.DirectoryServices;

using ObdaLor.DrataRa;
using ObdaLor.DrataRa.UI;
using ObdaLor.Plugins;
using Wasabi.Runtime;
using Wasabi.Runtime.Web;
using ObdaLor.Utilities;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{


		//Wasabi compiler needs variables mentioned below to be un-inited
		//because globals are not initialized, but assigned default values
		//which cause bad code to be emitted
		public string warnAttachment;
		/// <summary>
		/// Filled by reference, together with g_sResult and g_fAutoMerged, when RawpreSaveWikiPage
		/// saves a page.
		/// </summary>
		public string g_sResultSecondary;
		public bool g_fAutoMerged;
		/// <summary>
		/// Set by reference inside SubmitBug. RawpreSubmitBug reads it afterwards to skip the
		/// speedy-entry reassignment and to route a cancelled submit.
		/// </summary>
		public bool fCancel;
     
        /// <summary>
        /// Message texts that the handlers below place into errMain; none of the code here assigns
        /// them.
        /// </summary>
        public string FB_DISPATCHO_ERROR_MESSAGE_RESTART;
        public string FB_ERROR_LICENSES_DELETED;
        public string FB_ERROR_MESSAGE_DELETED;
        public string FB_ERROR_POP_DELETED;
        public string FB_NOT_LOGGED_ON_NO_BUG;





		/// <summary>
		/// Submits a case from the edit form and picks the next step. pg is preset from the mode,
		/// and SubmitBug does the work through a long list of by-reference fields. The outcome then
		/// routes normal users, other users and ala carte callers to a page name, a NextPage call
		/// or a direct redirect.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreSubmitBug()
        {
            bool fProtectAction;
            string sSubmittedBugs;

            CBug oBug;

            //default is editbug, we switch it to edit bug if we're not in ala carte mode
            if(fAlaCarte)
            {
                //alacarte with speedy entry will end up at pgSpeedyEntry which gets to redirect to correct area
                if(fSpeedyEntry)
                {
                    pg = "pgSpeedyEntry";
                }
                else
                {
                    pg = "pgBugFieldsNoCheck";
                }
            }
            else
            {
                pg = "pgEditBug";
            }

            // A filled-in honeypot field skips the submission entirely, and pg keeps the value
            // chosen above.
            if(!IsHoneyPotEmpty())
            {
            }
            else
            {

                // The action counts as protected when the request carries a valid action token, or
                // when the configuration does not require protected actions.
                fProtectAction = CheckToken(AJAX_TOKENS_EXTRA, Request[ACTION_TOKEN_NAME]) || !(g_config.fProtectActions);
                sSubmittedBugs = SubmitBug(ref fNewBugNotification, ref sCommand, ref fCancel, ref errFileTooLong, ref errFileNotFound, ref errMain, ref warnTitle, ref warnBody, ref warnAttachment, ref ixScreenshotTry, fAlaCarte, fProtectAction);

			    // Only a real, uncancelled speedy entry is reassigned, to the person chosen in the
			    // form's ixPersonAssignedTo.
			    if(fSpeedyEntry && System.String.IsNullOrEmpty(sSubmittedBugs) == false && fCancel == false)
			    {
				    ReassignSpeedyEntry(sSubmittedBugs, CLng(g_CReqWrap.FormInput("ixPersonAssignedTo")));
			    }
			
			    // An empty result leaves sBugs as it was, so a failed or cancelled submit still
			    // knows which cases were being edited.
			    if(System.String.IsNullOrEmpty(sSubmittedBugs) == false)
			    {
				    sBugs = sSubmittedBugs;
			    }
			

			    if(fCancel)
			    {
				    if(BugCount(sBugs) == 1)
				    {
					    // if they were editing an existing bug, we can just show it.
					    sCommand = "view";
				    }
				    else
				    {
					    NextPage("pgList");
				    }
			    }
			    else if(IsNormalUser() && (BugEditor().fCommitFail || Len(errMain) > 0 || Len(errFileTooLong) > 0 || Len(errFileNotFound) > 0))
			    {
			    }
                else if (!IsNormalUser()) 
                {
				    // Reached by users who are not normal users. A normal user whose commit
				    // failed, or who has any of the three error messages, stops in the empty
				    // branch above and stays on the preset page.
				    if(BugCount(sBugs) > 0) 
                    {
					    // Community users go back to the editor; other users see the public view
					    // for sTicket.
					    if(IsCommunityUser()) 
                        { 
                            pg = "pgEditBug";
                        }
					    else 
					    {
						    NextPage("pgPublicView", "sTicket=" + sTicket);
					    }
				    } 
				    else 
				    {
					    // No case was saved here. Attachment errors return to the public edit
					    // form; otherwise the user is treated as having lost the session.
					    if(Len(errFileTooLong) > 0 || Len(errFileNotFound) > 0)
					    {
						    NextPage("pgPublicEdit", "", false);
					    }
					    else
					    {
                            errMain = FB_NOT_LOGGED_ON_NO_BUG;
						    OnSessionFailSubmitBug();
					    }
				    }
			    }
			    else
			    {
				    if(sCommand == "close")
				    {
						string tmpParams = "";
						// When a saved list search exists, its parameters follow
						// pre=preMultiSearch so the list reopens with that search; otherwise plain
						// pgList is used.
						if(Len(GetRelativeListSearchParams(SEARCH_TYPE_BUG)) > 0)
						{
							tmpParams = "pre=preMultiSearch" + GetRelativeListSearchParams(SEARCH_TYPE_BUG);
						}
					    NextPage("pgList", tmpParams);
				    }
				    else
				    {
					    ixScreenshotTry = 0;
					    if(fAlaCarte == false)
					    {
						    // Example: sBugs "42" with no too-long attachment and no new-case
						    // notification loads case 42 and redirects to default.asp?42# followed
						    // by that case's latest event number. More than one case, an
						    // attachment error or a notification falls back to view mode instead.
						    if(BugCount(sBugs) == 1 && Len(errFileTooLong) == 0 && !fNewBugNotification)
						    {
							    // this kind of operation was just a DB update and can just
							    // redirect to that bug, or display in newCase mode
                            
                            
							    oBug = new CBug();
							    // CStr(CLng(...)) turns the single-case list into plain number
							    // text before loading.
							    oBug.LoadNonEditable(CStr(CLng(sBugs)));
							    Response.Redirect("default.asp?" + sBugs + "#" + oBug.ixBugEventLatest);
						    }
						    else
						    {
							    sCommand = "view";
						    }
					    }
					    else
					    {
						    // pg is already pgSpeedyEntry from the top of the method, so nothing
						    // more is set here.
						    if(fSpeedyEntry) 
						    {
							    //Speedy entry is ala carte - we handle ala carte correctly above
						    } 
						    else 
						    {
							    // One case reopens the ala carte field page in view mode.
							    // Otherwise NextPage sends the full sBugs text as ixBug to the
							    // editor.
							    if(BugCount(sBugs) == 1) 
							    {
								    // this kind of operation was just a DB update and could just
								    // redirect to that bug, but since we're on ala carte, they need to edit the bugfields pages
								    sCommand = "view";
								    pg = "pgBugFieldsNoCheck";
							    }
							    else 
							    {
								    // must have been typed
								    NextPage("pgEditBug","command=view&ixBug=" + sBugs);
							    }
						    }
					    }
				    }
			    }
			}

		}	//	preSubmitBug

		
		
		/// <summary>
		/// Uploads an attachment into a wiki for the ala carte upload page. g_ixResult starts at -1
		/// and keeps that value when the wiki does not load or is not writable; otherwise it takes
		/// BuildFromRequest's return value.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreWikiUpload()
        {
            CWiki oWiki;
            CAttachment oUploadedAttachment;

            oWiki = new CWiki(IntRequest("ixWiki"));
            g_ixResult = -1;

            if (oWiki.fLoaded)
            {
                if (oWiki.CanWrite())
                {

                    oUploadedAttachment = new CAttachment();

                    g_ixResult = oUploadedAttachment.BuildFromRequest();

                    // The attachment is linked to a wiki page only when g_ixWikiPage is positive.
                    if (g_ixWikiPage > 0)
                    {
                        oUploadedAttachment.AddWikiPageReference(g_ixWikiPage);
                    }
                }
            }

            // Set on every path, so the upload page renders whether or not anything was stored.
            pg = "pgAlaCarteWikiUpload";
        }
		
		

		/// <summary>
		/// Creates a blank page under the wiki's root page, commits it so it has a URL, and
		/// redirects to it.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreWikiNewPage()
        {
            CWiki oWiki;
            CWikiPage oWikiPage;

            oWiki = new CWiki(IntRequest("ixWiki"));

            if (oWiki.fLoaded)
            {
                if (oWiki.CanWrite())
                {
                    //Make the in progress wikipage, we don't need anything set since we'll let SaveWikiPage do the work
                    oWikiPage = new CWikiPage();

                    oWikiPage.ixWiki = oWiki.ixWiki;
                    oWikiPage.ixWikiPageParent = oWiki.ixWikiPageRoot;

                    oWikiPage.Commit();

                    //Redirect to this newly commited, in progress wikipage
                    Response.Redirect(oWikiPage.URL());
                }
            }

            // Assigned on every path; when the wiki did not load or cannot be written, no page was
            // created and the main menu is chosen.
            pg = "pgMainMenu";
        }
		
		
		[Public,UseAlias]
        internal void RawpreWikiIndex()
        {
            CWikiViewIndex.HandlePre();
        }


		/// <summary>
		/// Sends a message to the site administrator from the form's sFrom, sSubject and sMessage.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreSendAdminMail()
        {
            // A cancel skips sending, but errMain is still checked below.
            if(Request["OK"] != FB_CANCEL)
            {
                // Normal users need no address check. Other users must give a well-formed sFrom,
                // or they go back to pgBack with errEmail set.
                if(IsNormalUser() || WellFormedEmail(Request["sFrom"]))
                {
                    SendAdminMail(Request["sFrom"],Request["sSubject"],Request["sMessage"],ref errMain);
                }
                else
                {
                    errEmail = FB_NO_EMAIL_ADDRESS;
                    pg = Request["pgBack"];
                }
            }

            // Any errMain text, including one set by SendAdminMail, switches to pgBugError.
            if(Len(errMain) > 0)
            {
                pg = "pgBugError";
            }

        }	//	preSendAdminMail

		
		/// <summary>
		/// Posts a reply or new topic to a discussion group, after the honeypot, load and
		/// write-permission checks.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreDiscussSubmitReply()
        {
            CDiscussGroup oDiscussGroup;
            string sRedirectURL;

            if(!IsHoneyPotEmpty())
            {
            }
            else
            {
                oDiscussGroup = new CDiscussGroup();
                // A group that fails to load or cannot be written gets no post. Only the
                // ixDiscussTopicParent checks below may change pg.
                if(oDiscussGroup.Load(IntRequest("ixDiscussGroup")))
                {
                    if(oDiscussGroup.CanWrite())
                    {
                        if(Request["OK"] != FB_CANCEL)
                        {
                            // The parent passed is the current ixDiscussTopicParent field. The
                            // remote address and user agent go in with the post.
                            sRedirectURL = DiscussSubmitReply(
                                IntRequest("ixDiscussGroup"),
                                ixDiscussTopicParent,
                                Request["sHeadline"],
                                Request["sEmail"],
                                Request["sUniquePost"],
                                Request["sPost"],
                                GetRemoteAddress(),
                                Request.ServerVariables["HTTP_USER_AGENT"],
                                Request["sURL"],
                                Request["sFullName"]
                                );
                            // An empty URL means nothing was posted. The parent is re-read from
                            // the request and the post form is shown again.
                            if(sRedirectURL == "")
                            {
                                ixDiscussTopicParent = IntRequest("ixDiscussTopicParent");
                                pg = "pgDiscussPost";
                            }
                            else
                            {
                                Response.Redirect(sRedirectURL);
                            }
                        }
                        else
                        {
                            // On cancel, a new topic (no parent) returns to the topic list, while
                            // a reply keeps the current pg.
                            if(ixDiscussTopicParent == 0)
                            {
                                pg = "pgDiscussTopics";
                            }
                        }

                    }
                    else
                    {
                        if(ixDiscussTopicParent == 0)
                        {
                            pg = "pgDiscussTopics";
                        }
                    }
                }
            }
        }   // preDiscussSubmitReply

        [Public,UseAlias]
        internal void RawpreDiscussEmailReply()
        {
            // called by View New Discussion Topic page
            errEmail = "";
            // Both error fields are cleared first, so the only messages shown are those
            // SendEmailReply returns by reference. A failure reopens the compose page, and success
            // sets fEmailSent.
            errMain = "";

            if(Request["OK"] != FB_CANCEL)
            {
                if(!SendEmailReply(ref errEmail,ref errMain))
                {
                    pg = "pgComposeEmailReply";
                }
                else
                {
                    fEmailSent = true;
                }
            }

        } // preDiscussEmailReply


		/// <summary>
		/// Saves a draft from the request. g_sResult gets the save time converted from UTC through
		/// CTZsTimeFromUTC, or an empty result when saving failed. Ala carte requests render
		/// pgAlaCarteSaveDraft.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreSaveDraft()
        {
            CDraft oDraft;

            if (fAlaCarte)
            {
                pg = "pgAlaCarteSaveDraft";
            }

            oDraft = new CDraft();

            if (oDraft.SaveFromRequest())
            {
                g_sResult = CTZsTimeFromUTC(oDraft.dt);
            }
            else
            {
                g_sResult = "";
            }
        }   //preSaveDraft

		/// <summary>
		/// Deletes a draft only when LoadFromRequest finds one; otherwise the request does nothing.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreDiscardDraft()
        {
            CDraft oDraft;

            oDraft = new CDraft(); 

            if (oDraft.LoadFromRequest())
            {
                oDraft.Delete();
            }

        }

		/// <summary>
		/// Saves the wiki page named by ixWikiPage. SaveFromRequest reports through three
		/// by-reference result fields, and nothing is set when the page does not load.
		/// </summary>
		[Public,UseAlias]
        internal void RawpreSaveWikiPage()
        {
            CWikiPage oWikiPage;

            if (fAlaCarte)
            {
                pg = "pgAlaCarteSaveWikiPage";
            }

            oWikiPage = new CWikiPage();

            if (oWikiPage.Load(IntRequest("ixWikiPage")))
            {
                oWikiPage.SaveFromRequest(ref g_sResult, ref g_sResultSecondary, ref g_fAutoMerged);
            }
        }

        /// <summary>
        /// pg goes in by reference, so SaveTemplateFromRequest decides the next page.
        /// </summary>
        [AnyKindOfAdmin, UseAlias]
        internal void RawpreSaveTemplate()
        {
            SaveTemplateFromRequest(ref pg);
        }

        /// <summary>
        /// Saves a wiki's name, tag line, template and permissions. It can also create a template
        /// for the wiki and removes that template again if the wiki cannot be saved.
        /// </summary>
        [AnyKindOfAdmin, UseAlias]
        internal void RawpreSaveWiki()
        {
            CWiki oWiki;
            int ixTemplate;
            bool fNewWiki;

            // pgBack is the default. A cancel, missing wiki admin rights or a deleted wiki all
            // return there with nothing saved.
            pg = Request["pgBack"];
            if (Request["OK"] != FB_CANCEL && IsWikiAdmin(IntRequest("ixWiki"), null))
            {
                oWiki = new CWiki(IntRequest("ixWiki"));

                if (oWiki.fDeleted)
                {
                    return;
                }

                oWiki.sWiki = Request["sWiki"];
                oWiki.sTagLineHTML = Request["sTagLineHTML"];

                ixTemplate = IntRequest("ixTemplate");
                // Cleared so that, when the wiki commit fails, only a template created during this
                // call is deleted.
                oTemplate = null;

                // Example: ixTemplate -1 asks for a new template named from the wiki name through
                // SetSafeName. A successful Commit replaces -1 with the new template number; a
                // failed one leaves -1, and the check below sends the user to pgEditWiki.
                if (CLng(ixTemplate) == -1)
                {
                    oTemplate = new CTemplate();
                    oTemplate.SetSafeName(oWiki.sWiki);
                    if (oTemplate.Commit())
                    {
                        ixTemplate = oTemplate.ixTemplate;
                    }
                }

                if (CLng(ixTemplate) == -1)
                {
                    // Failed to save the template, go back without saving
                    pg = "pgEditWiki";
                }
                else
                {
                    oWiki.ixTemplate = ixTemplate;
                    // Captured before Commit. A wiki not yet stored has ixWiki zero or less.
                    fNewWiki = oWiki.ixWiki <= 0;

                    if (oWiki.Commit())
                    {
                        // A new wiki takes initial permissions from the request; an existing one
                        // has all permissions set from the form.
                        if (fNewWiki)
                        {
                            PermissionEditor.SetInitialPermissionsFromRequest(ACLSection.Wiki, oWiki.ixWiki);
                        }
                        else
                        {
                            PermissionEditor.SetAllPermissionsFromForm(ACLSection.Wiki, oWiki.ixWiki);
                        }
                    }
                    else
                    {
                        if (oTemplate != null)
                        {
                            oTemplate.Delete();
                        }

                        WikiEditor().fCommitFail = true;
                        pg = "pgEditWiki";
                    }
                }
            }

        }

        /// <summary>
        /// Deletes a template when the confirmation is not FB_NO and the user holds admin rights
        /// somewhere in the wiki section. Read-only templates are kept.
        /// </summary>
        [AnyKindOfAdmin, UseAlias]
        internal void RawpreDeleteTemplate()
        {
            CTemplate oTemplate;
            int ixTemplate;

            pg = Request["pgBack"];
            if (Request["OK"] != FB_NO && GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Admin))
            {
                oTemplate = new CTemplate();
                ixTemplate = IntRequest("ixTemplate");

                if (oTemplate.Load(ixTemplate) && !oTemplate.fReadOnly)
                {
                    oTemplate.Delete();
                }
            }
        }

        /// <summary>
        /// Deletes the wiki only when it loaded and the current person is a site admin; the user
        /// returns to pgBack either way.
        /// </summary>
        [AnyKindOfAdmin, UseAlias]
        internal void RawpreDeleteWiki()
        {
            CWiki oWiki;

            pg = Request["pgBack"];
            if (Request["OK"] != FB_NO)
            {
                oWiki = new CWiki(IntRequest("ixWiki"));

                if (oWiki.fLoaded && IsSiteAdmin(GetPersonID()))
                {
                    oWiki.Delete();
                }

            }
        }

        [AnyKindOfAdmin, UseAlias]
        internal void RawpreUndeleteWiki()
        {
            CWikiEditor.UndeleteWikiPost();
        }

		/// <summary>
		/// Prepares the case editor for reassignment: pgEditBug in assign mode, with sBugs holding
		/// every case GetBugsAssignedTo returns for ixPerson.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreReassignDeactivated()
        {
            string sMode;
            pg = "pgEditBug";
            sMode = "assign";

            int ixPersonReback = IntRequest("ixPerson");
            sCommand = sMode;
            sBugs = GetBugsAssignedTo(ixPersonReback);
        }



		/// <summary>
		/// Deletes a queued message and reports its number in errMain. The linked notification is
		/// deleted only inside this branch.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreDeleteMessage()
        {
            CMailQueue oMailQueue;
            CNotification oNotification;

            if(Information.IsNumeric(IntRequest("ixMessage")))
            {
                oMailQueue = new CMailQueue();
                oMailQueue.Delete(IntRequest("ixMessage"), true);
                errMain = Swap1(FB_ERROR_MESSAGE_DELETED,CStr(IntRequest("ixMessage")));
                if(Information.IsNumeric(IntRequest("ixNotification")))
                {
                    oNotification = new CNotification();
                    oNotification.Delete(IntRequest("ixNotification"));
                }
            }
        }   // preDeleteMessage


		/// <summary>
		/// Delegates entirely to the static CMailQueue.ResetStuckMessages.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreResetStuckMessages()
        {
            CMailQueue.ResetStuckMessages();
        }   // preResetStuckMessages

		/// <summary>
		/// The mailbox admin check runs before the load, so other users leave with pg unchanged. On
		/// success the message with UID sUID is deleted, and pgBugTip reports the mailbox number
		/// and UID.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDeletePopMessage()
        {
            CMailbox oMailbox;

            oMailbox = new CMailbox();

            if(!(Information.IsNumeric(IntRequest("ixMailbox")) && IsMailboxAdmin(IntRequest("ixMailbox"), null)))
            {
                return;
            }

            if(oMailbox.Load(IntRequest("ixMailbox")))
            {
                oMailbox.DeleteMessage(Request["sUID"]);
                pg = "pgBugTip";
                errMain = Swap2(FB_ERROR_POP_DELETED, CStr(IntRequest("ixMailbox")), Request["sUID"]);
            }
        }

		[AnyKindOfAdmin,UseAlias]
        internal void RawpreMessageStuck()
        {
            CMailbox oMailbox;

            oMailbox = new CMailbox();

            if(!(Information.IsNumeric(IntRequest("ixMailbox")) && IsMailboxAdmin(IntRequest("ixMailbox"), null)))
            {
                return;
            }

            if(oMailbox.Load(IntRequest("ixMailbox")))
            {
                // Commit stores the cleared seen-message state before the restart message is
                // shown.
                oMailbox.ClearOldSeenMessages();
                oMailbox.Commit();
                pg = "pgBugTip";
                errMain = FB_DISPATCHO_ERROR_MESSAGE_RESTART;
            }
        }

		/// <summary>
		/// Deletes all licences and shows pgBugTip. The message gets two addresses inserted:
		/// default.asp by the inner InsertURL call, then the second address by the outer one.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreDeleteLicenses()
        {
            DeleteAllLicenses();
            pg = "pgBugTip";
            errMain = InsertURL(InsertURL(FB_ERROR_LICENSES_DELETED, "default.asp"), "https://shop.example/orderHelp.asp");
        }

		/// <summary>
		/// An fDeleted of 1 passes true and any other value passes false. Ala carte requests render
		/// pgAlaCarteDiscussTopic.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDiscussDelete()
        {
            if(IsDiscussGroupAdmin(IntRequest("ixDiscussGroup")))
            {
                if(fAlaCarte)
                {
                    pg = "pgAlaCarteDiscussTopic";
                }

                DiscussDelete(IntRequest("ixDiscussTopic"),IntRequest("fDeleted") == 1);
            }
        }

		/// <summary>
		/// Redirects a group admin to the next unreviewed post in the group and area ixAreaReview.
		/// An empty URL leaves pg as it was.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDiscussReviewTopics()
        {
            if(IsDiscussGroupAdmin(IntRequest("ixDiscussGroup")))
            {
                sRedirect = GetNextUnreviewedPostURL(IntRequest("ixDiscussGroup"), IntRequest("ixAreaReview"));
                if(Len(sRedirect) > 0)
                {
                    Response.Redirect(sRedirect);
                }
            }
        }

		/// <summary>
		/// Same as RawpreDiscussReviewTopics, but it first applies the fDeleted flag to the current
		/// ixDiscussTopic when that is positive.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreMoveDiscussReviewTopics()
        {
            if(IsDiscussGroupAdmin(IntRequest("ixDiscussGroup")))
            {
                if(ixDiscussTopic > 0)
                {
                    DiscussDelete(ixDiscussTopic, IntRequest("fDeleted") == 1);
                }
                sRedirect = GetNextUnreviewedPostURL(IntRequest("ixDiscussGroup"), IntRequest("ixAreaReview"));
                if(Len(sRedirect) > 0)
                {
                    Response.Redirect(sRedirect);
                }
            }
        }
		
		/// <summary>
		/// Saves discussion group customization for group admins unless cancelled.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDiscussCustomize()
        {
            if(Request["OK"] != FB_CANCEL)
            {
                if(IsDiscussGroupAdmin(IntRequest("ixDiscussGroup")))
                {
                    DiscussCustomizeSubmit();
                }
            }
        }

		/// <summary>
		/// Requires IsAdmin as well as a numeric id. After the notification is deleted,
		/// CMailbox.ClearAllSeenMessages runs.
		/// </summary>
		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDeleteNotification()
        {
            CNotification oNotification;

            if(!(Information.IsNumeric(IntRequest("ixNotification")) && IsAdmin()))
            {
                return;
            }

            oNotification = new CNotification();
            oNotification.Delete(IntRequest("ixNotification"));
            CMailbox.ClearAllSeenMessages();
        }
		

		/// <summary>
		/// Sets the configured logo attachment index to -1 and commits the configuration at once.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreDeleteLogo()
        {
            g_config.ixAttachmentLogo = -1;
            g_config.Commit();
        }

        /// <summary>
        /// Saves the site configuration, then redirects to password setup, LDAP setup, an alternate
        /// app or default.asp. A failed save shows the configuration page again.
        /// </summary>
        [Admin,UseAlias]
        internal void RawpreConfigure()
        {
            bool fNeedPasswords;
            bool fNeedLDAPSetup;

            if (Request["OK"] != FB_CANCEL)
            {
                fNeedPasswords = g_config.fPasswordEnable;
                // Evaluated before SaveConfiguration, so it looks at the settings as they stood
                // before this request's changes were saved.
                fNeedLDAPSetup = IsLDAPAuthType(CLng(Request["iAuthType"])) && LdapSettingsChangeRequiresTest();

                // errMain, errDB and errNewUserCreate come back by reference; on failure
                // pgSiteConfigure shows them.
                if (SaveConfiguration(false, ref errMain, ref errDB, ref errNewUserCreate))
                {
                    // With passwords off, the built in auth type and a log on method with
                    // passwords (1 or 3), the admin is sent to set up passwords first.
                    if (!g_config.fPasswordEnable 
                            && g_config.iAuthType == 0
                            && (IntRequest("fLogOnMethod") == 1 
                            || IntRequest("fLogOnMethod") == 3))
                    {
                        Response.Redirect("default.asp?pg=pgSetupPasswords");
                    }
                    else
                    {
                        
                        if (fNeedLDAPSetup)
                        {
                            // The requested auth type is passed through as a CLng number for the
                            // LDAP setup page.
                            Response.Redirect("default.asp?pg=pgSetupLDAP&iAuthType=" + CLng(Request["iAuthType"]));
                        }
                        else
                        {
                            // TryRedirectToAlternateApp is attempted before the plain default.asp
                            // redirect.
                            Apps().TryRedirectToAlternateApp();
                            Response.Redirect("default.asp");
                        }
                    }
                }
                else
                {
                    pg = "pgSiteConfigure";
                }
            }
            else
            {
                // A cancel only attempts the alternate app redirect; pg is left unchanged.
                Apps().TryRedirectToAlternateApp();
            }
        }
		
		/// <summary>
		/// Loads the case ixBug and rebuilds the nested-set values of its outline through
		/// BugOutlineUpdate. A case that does not load is left alone.
		/// </summary>
		[Admin,UseAlias]
        internal void RawpreFixHierarchy()
        {
            CBug oBug;

            oBug = new CBug();
            if (oBug.Load(CStr(IntRequest("ixBug"))))
            {
                BugOutlineUpdate.RegenerateNestedSet(oBug.ixBug);
            }
        }

		[AnyKindOfAdmin,UseAlias]
        internal void RawpreUndeleteProject()
        {
            CProject oProject;

            // An IsAdmin check applies on top of the attribute. A null project from GetProject
            // means nothing is undeleted.
            if(IsAdmin())
            {
                oProject = CProject.GetProject(IntRequest("ixProject"));

                if(oProject != null)
                {
                    oProject.Undelete();
                }
            }
        } // preUndeleteProject

		[AnyKindOfAdmin,UseAlias]
        internal void RawpreDeleteFixFor()
        {
            CMilestoneEditor oMilestoneEditor;

            // Ala carte requests take the project from ixProjectEditing, others from ixProject.
            // fAnyProject also comes from the request, and the editor performs the deletion.
            oMilestoneEditor = MilestoneEditor(fAlaCarte?IntRequest("ixProjectEditing"):IntRequest("ixProject"), BoolRequest("fAnyProject"));
            oMilestoneEditor.PreDeleteFixFor();
        }

		[AnyKindOfAdmin,UseAlias]
        internal void RawpreUndeleteFixFor()
        {
            CMilestoneEditor oMilestoneEditor;

            // Mirrors RawpreDeleteFixFor, with the editor restoring the milestone instead.
            oMilestoneEditor = MilestoneEditor(fAlaCarte ? IntRequest("ixProjectEditing") : IntRequest("ixProject"), BoolRequest("fAnyProject"));
            oMilestoneEditor.PreUndeleteFixFor();
        }
	} // __Global
}	// Namespace
