using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	// The Raw handlers of pages the program links to whose renderers stand alone: wikis,
	// discussion groups, the about and help menus, feeds, downloads, favorites, schedules,
	// release notes, notifications, the timesheet and the search and sorter maintenance.
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Wikis (the pages check reading and writing themselves)
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgWiki()
		{
			HandleWikiPageRequest(sCommand);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgWikiDiff()
		{
			ShowWikiDiff(g_ixWikiPage, IntRequest("nRevision1"), IntRequest("nRevision2"));
		}

		/// <summary>
		/// The result of preSaveWikiPage for the editor's script.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgAlaCarteSaveWikiPage()
		{
			AlaCarteStart();
			SaveWikiPageResultAlaCarte(g_sResult, g_sResultSecondary, g_fAutoMerged);
			AlaCarteStop();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgTemplateDiff()
		{
			ShowTemplateDiff(g_ixTemplate, IntRequest("nRevision1"), IntRequest("nRevision2"));
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgListWikis()
		{
			CWikiEditor.ListWikis();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgEditWiki()
		{
			CWikiEditor.EditWiki(IntRequest("ixWiki"));
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgDeleteWiki()
		{
			CWikiEditor.ShowDeleteWiki(IntRequest("ixWiki"));
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgUndeleteWikis()
		{
			CWikiEditor.UndeleteWikis();
		}

		// -------------------------------------------------------------
		// Discussion groups (the reading pages check reading themselves)
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDiscussGroups()
		{
			DiscussListGroups();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDiscussTopics()
		{
			DiscussTopics(ixDiscussGroup);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDiscussArchive()
		{
			DiscussArchive(ixDiscussGroup);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDiscussThread()
		{
			DiscussThread(ixDiscussGroup, ixDiscussTopicParent, fEmailSent, fReviewMode, ixDiscussTopicToReview);
		}

		/// <summary>
		/// The post preDiscussDelete changed, for the moderator's script.
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgAlaCarteDiscussTopic()
		{
			AlaCarteStart();
			ShowSingleCommentAlaCarte(IntRequest("ixDiscussTopic"), ixDiscussGroup, ixDiscussTopicParent, fReviewMode, ixDiscussTopicToReview);
			AlaCarteStop();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgDiscussGroup()
		{
			DiscussGroup(ixDiscussGroup);
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgDiscussCustomize()
		{
			DiscussCustomize();
		}

		/// <summary>
		/// Asks whether to delete discussion group ixDiscussGroup (preDeleteDiscussGroup).
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgDeleteDiscussGroup()
		{
			CDiscussGroup oDiscussGroup = new CDiscussGroup();

			if (!oDiscussGroup.Load(ixDiscussGroup) || !IsDiscussGroupAdmin(ixDiscussGroup))
			{
				NoPermissionsPg();
				return;
			}
			Response.Write("<p>" + Swap1(FB_SURE_DELETE, UnicodeClean(oDiscussGroup.sFullName)) + "</p><form method=\"post\" action=\"default.asp\">");
			Response.Write("<input type=\"hidden\" name=\"ixDiscussGroup\" value=\"" + ixDiscussGroup + "\" /><input type=\"hidden\" name=\"pg\" value=\"pgDiscussGroups\" />");
			Response.Write(ProtectedFormPre("preDeleteDiscussGroup"));
			Response.Write("<table border=\"0\" cellspacing=\"0\"><tbody>");
			DlgYesNo();
			Response.Write("</tbody></table></form>");
		}

		// -------------------------------------------------------------
		// Menus, feeds, downloads
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgAbout()
		{
			AboutMenu();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgHelp()
		{
			HelpMenu();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgRss()
		{
			Rss();
		}

		/// <summary>
		/// A file by its pgType: release notes exported (pgExportType XML or HTML), the search
		/// provider of the browser, the site's logo, or an attachment ixAttachment its reader may
		/// read (sTicket lets a mail's reader in).
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDownload()
		{
			CAttachment attachment = new CAttachment();
			string sPgType = Request["pgType"];

			Response.Clear();
			if (sPgType == "pgReleaseNotesExport")
			{
				if (!IsNormalUser())
				{
					NoPermissionsPg();
					return;
				}
				if (Request["pgExportType"] == "XML")
				{
					ReleaseNotesExport(Request["srgsixFixFor"], Request["sReleaseTitle"], IntRequest("ixProject"), IntRequest("fShowAnyStatus") == 1);
				}
				else
				{
					ReleaseNotesHTML(Request["srgsixFixFor"], Request["sReleaseTitle"], IntRequest("ixProject"), IntRequest("fShowAnyStatus") == 1);
				}
			}
			else if (sPgType == "pgXmlSearchProvider")
			{
				Response.ContentType = "text/xml";
				new CSearchPlugin().WriteOpenSearchXML();
			}
			else if (sPgType == "pgLogo" ? attachment.Load(g_config.ixAttachmentLogo) : attachment.Load(IntRequest("ixAttachment")) && attachment.CanRead(null, sTicket))
			{
				Response.ContentType = GetMimeType(attachment.sFileName);
				ContentDispositionHeader(Response.ContentType, attachment.sFileName);
				Response.BinaryWrite(attachment.rgbData);
			}
			else
			{
				NoPermissionsPg();
				return;
			}
			Response.End();
		}

		// -------------------------------------------------------------
		// Favorites, schedules, the timesheet
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgFavorites()
		{
			FavoritesPage();
		}

		/// <summary>
		/// The working schedule of ixPerson, of the site when none (0).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgWorkingSchedule()
		{
			int ixPerson = IntRequest("ixPerson");

			StandaloneWorkingSchedule(ixPerson == int.MinValue ? 0 : ixPerson, errSchedule, Request["pgBack"]);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditInterval()
		{
			EditIntervalRequest();
		}

		/// <summary>
		/// Asks whether to delete interval ixInterval (preDeleteInterval).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteInterval()
		{
			DeleteInterval(IntRequest("ixInterval"));
		}

		/// <summary>
		/// The user's time intervals of day dt (today when none), then the form to pick a day.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgTimesheet()
		{
			System.DateTime dt = IsNothingOrEmpty(Request["dt"]) ? Dates.UTCNow() : UTCFromCTZ(DateRequest("dt"));
			System.Collections.Generic.List<CTimeInterval> list = new System.Collections.Generic.List<CTimeInterval>();
			CTimeInterval oti;
			RecordSet rs = new CTimeIntervalList().ListDaysIntervals(GetPersonID(), dt);

			for (; !rs.EOF; rs.MoveNext())
			{
				oti = new CTimeInterval();
				oti.Load(rs);
				list.Add(oti);
			}
			CloseRS(ref rs);
			TimesheetDisplay(list.ToArray(), true, true, dt, false);
			ChangeTimesheet();
		}

		// -------------------------------------------------------------
		// Release notes
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgListReleaseNotes()
		{
			ListReleaseNotes(Request["ixMultiFixFor"], IntRequest("ixProject"), IntRequest("fShowAnyStatus") == 1);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditReleaseNotes()
		{
			EditReleaseNotes(sBugs);
		}

		/// <summary>
		/// The note preSaveReleaseNotes saved, for the release notes table's script.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgAlaCarteReleaseNote()
		{
			AlaCarteStart();
			ReleaseNotesAlaCarte(IntRequest("idEditableRow"), sBugs);
			AlaCarteStop();
		}

		// -------------------------------------------------------------
		// Cases: the fields after an ala carte edit (preSubmitBug)
		// -------------------------------------------------------------

		/// <summary>
		/// Event ixEvent of case ixBug (the links of the case feeds), on the case's page.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgViewEvent()
		{
			Response.Redirect("default.asp?" + IntRequest("ixBug") + "#BugEvent." + IntRequest("ixEvent"));
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgBugFieldsNoCheck()
		{
			AlaCarteStart();
			BugFieldsAlaCarte(true);
			AlaCarteStop();
		}

		// -------------------------------------------------------------
		// Site maintenance: notifications, the database check, search and sorter
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgNotifications()
		{
			ShowNotifications();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgForceDatabaseCheck()
		{
			ForceDatabaseCheck();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgResetSearch()
		{
			ResetSearch();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgForceUnlockSearch()
		{
			UnlockSearch();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgResetSorter()
		{
			ResetSorter();
		}
	}
}
