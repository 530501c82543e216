using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	// The Raw pre and page handlers of cases: viewing and editing, the public pages, case
	// actions (spam, viewed, move, milestone, subscriptions, release notes), the case view and
	// grid settings of the user, and his doc lists (the starred items).
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Pages
		// -------------------------------------------------------------

		/// <summary>
		/// The cases of sBugs in the mode of the command (view, edit, new...); a case the user
		/// cannot see gets the "no permissions" page.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgEditBug()
		{
			if (!EditBugPage(sCommand, IntRequest("ixBugEventLatest"), ixDiscussTopic, BoolRequest("fShowLastEvent"), fNewBugNotification, ixScreenshotTry))
			{
				NoPermissionsPg();
			}
		}

		/// <summary>
		/// The form a visitor enters a new case with.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPublicEdit()
		{
			RenderPublicBug(new CBug(), "new", false, ixScreenshotTry);
		}

		/// <summary>
		/// The case a visitor holds the ticket (sTicket) of; without a valid ticket, the ticket form.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPublicView()
		{
			CBug bug = new CBug();

			if (bug.LoadFromTicket(sTicket))
			{
				RenderPublicBug(bug, "view", false);
			}
			else
			{
				if (Strings.Len(sTicket) > 0)
				{
					errMain = FB_INVALID_CASE;
				}
				RawpgPublicViewForm();
			}
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPublicConfirm()
		{
			RawpgPublicView();
		}

		/// <summary>
		/// Asks a visitor for the ticket of his case.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPublicViewForm()
		{
			Response.Write("<form method=\"get\" action=\"default.asp\"><input type=\"hidden\" name=\"pg\" value=\"pgPublicView\" />");
			DlgBegin(FB_TICKET_TITLE);
			DlgItemBegin(FB_TICKET_TITLE);
			Response.Write("<input type=\"text\" name=\"sTicket\" size=\"40\" class=\"dlgText " + DlgEditClass(errMain) + "\" value=\"" + UnicodeClean(sTicket) + "\" />");
			DlgEditError(errMain);
			DlgItemEnd();
			DlgOK();
			DlgEnd();
			Response.Write("</form>");
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgBugError()
		{
			BugError(errMain);
		}

		/// <summary>
		/// A message (errMain) set by the pre phase, such as a license or mailbox action's result.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgBugTip()
		{
			BugTip("", errMain, false);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgAlaCarteErrorOnly()
		{
			AlaCarteError(errMain);
		}

		/// <summary>
		/// An ala carte request ends by telling its page to load pgParentLoad (see NextPage).
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgLoadParent()
		{
			AlaCarteStart();
			XMLElement("pgLoadParent", pgParentLoad);
			XMLElement("sParentLoadArgs", sParentLoadArgs);
			AlaCarteStop();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgInvalidDatabase()
		{
			InvalidDatabase();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgMainMenu()
		{
			MainMenu();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgOldMainMenu()
		{
			MainMenu(true);
		}

		/// <summary>
		/// A browser that dropped the log on cookie (preLogon found no person after logging on)
		/// gets the log on form again.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgIE6CookieBug()
		{
			RawpgLogon();
		}

		/// <summary>
		/// A case, wiki page or discussion named in the address that does not exist.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgEntryNotFound()
		{
			Response.Status = "404 Not Found";
			BugError(FB_INVALID_URL);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteFile()
		{
			DeleteFilePage();
		}

		// -------------------------------------------------------------
		// Case actions
		// -------------------------------------------------------------

		/// <summary>
		/// The cases of sBugs the user can write, loaded for editing.
		/// </summary>
		internal System.Collections.Generic.List<CBug> WritableBugsRequest()
		{
			System.Collections.Generic.List<CBug> list = new System.Collections.Generic.List<CBug>();
			CBug bug;
			foreach (string sBug in Strings.Split(sBugs ?? "", ","))
			{
				bug = new CBug();
				if (Information.IsNumeric(sBug) && bug.Load(Strings.Trim(sBug)) && GetMe().CanWrite(ACLSection.Project, bug.ixProject))
				{
					list.Add(bug);
				}
			}
			return list;
		}

		/// <summary>
		/// Applies the fields the case list posts (project, area, assignee, estimate...) to each
		/// case of sBugs.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreChangeBug()
		{
			bool fChanged;
			foreach (CBug bug in WritableBugsRequest())
			{
				fChanged = false;
				if (ChangeBugAlaCarte(bug, ref fChanged))
				{
					bug.Edit(GetPersonID(), "", "", false, false);
				}
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSetMilestone()
		{
			foreach (CBug bug in WritableBugsRequest())
			{
				bug.ixFixFor = IntRequest("ixFixFor");
				bug.Edit(GetPersonID(), "", "", false, false);
			}
		}

		/// <summary>
		/// Moves the cases of sBugs to area ixArea (and its project).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreMove()
		{
			CArea area = new CArea();
			if (!area.Load(IntRequest("ixArea")) || !GetMe().CanWrite(ACLSection.Project, area.ixProject))
			{
				return;
			}
			foreach (CBug bug in WritableBugsRequest())
			{
				bug.ixProject = area.ixProject;
				bug.ixArea = area.ixArea;
				bug.Edit(GetPersonID(), "", "", false, false);
			}
		}

		/// <summary>
		/// Moves the cases of sBugs to the spam area of their project and teaches the mail sorter.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSpam()
		{
			CArea areaSpam;
			int ixAreaFrom;
			foreach (CBug bug in WritableBugsRequest())
			{
				areaSpam = new CArea();
				if (areaSpam.LoadSingleFromType(3, bug.ixProject) && bug.ixArea != areaSpam.ixArea)
				{
					ixAreaFrom = bug.ixArea;
					bug.ixArea = areaSpam.ixArea;
					bug.Edit(GetPersonID(), "", "", false, false);
					bug.Train(ixAreaFrom, areaSpam.ixArea);
				}
			}
			pg = "pgList";
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpreMarkViewed()
		{
			CBug bug;
			foreach (string sBug in Strings.Split(sBugs ?? "", ","))
			{
				bug = new CBug();
				if (Information.IsNumeric(sBug) && bug.LoadNonEditable(Strings.Trim(sBug)) && bug.CanRead())
				{
					bug.RecordView();
				}
			}
		}

		/// <summary>
		/// The case (ixBug) or wiki page (ixWikiPage) the subscribe link names.
		/// </summary>
		internal void SubscribeFromRequest(bool fSubscribe)
		{
			CPerson me = GetMe();
			int ix;
			SubscriptionType nType = SubscriptionType.Bug;
			ix = IntRequest("ixBug");
			if (ix == int.MinValue)
			{
				ix = IntRequest("ixWikiPage");
				nType = SubscriptionType.WikiPage;
			}
			if (ix == int.MinValue)
			{
				return;
			}
			if (fSubscribe)
			{
				me.Subscribe(ix, nType);
			}
			else
			{
				me.Unsubscribe(ix, nType);
			}
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreSubscribe()
		{
			SubscribeFromRequest(true);
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreUnsubscribe()
		{
			SubscribeFromRequest(false);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveReleaseNotes()
		{
			pg = Request["pgBack"];
			if (Request["OK"] == FB_CANCEL)
			{
				return;
			}
			sBugs = Conversion.CStr(IntRequest("ixBug"));
			foreach (CBug bug in WritableBugsRequest())
			{
				bug.sReleaseNotes = Request["sReleaseNotes"] ?? "";
				bug.Edit(GetPersonID(), "", "", false, false);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteFile()
		{
			CAttachment attachment = new CAttachment();
			if (Request["OK"] != FB_CANCEL && attachment.Load(IntRequest("ixAttachment")))
			{
				attachment.DeleteFile();
			}
		}

		// -------------------------------------------------------------
		// The user's settings of the case view and the grid
		// -------------------------------------------------------------

		/// <summary>
		/// The grid columns the page posts (sGridColumns, sGridColumnWidths) become the user's.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreAddColumn()
		{
			CGridColumnList.SaveFromRequest(GetPersonID());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreRemoveColumn()
		{
			CGridColumnList.SaveFromRequest(GetPersonID());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreReorderColumns()
		{
			CGridColumnList.SaveFromRequest(GetPersonID());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreResizeColumns()
		{
			CGridColumnList.SaveFromRequest(GetPersonID());
		}

		/// <summary>
		/// Pins the case field sField (of plugin ixPlugin) to the user's case view, or unpins it.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreToggleBugViewField()
		{
			WasabiDictionary<bool> dict = BugViewPinnedFieldDict();
			int ixPlugin = IntRequest("ixPlugin") == int.MinValue ? -1 : IntRequest("ixPlugin");
			string sKey = GetPinnedFieldDictKey(Request["sField"], ixPlugin);
			CPerson me = GetMe();
			CCmd cmd;

			if (dict.Exists(sKey))
			{
				dict.Remove(sKey);
			}
			else
			{
				dict[sKey] = true;
			}
			cmd = GetCmd("DELETE FROM BugViewPinnedField WHERE ixPerson = ?", "I");
			cmd.SetParam(1, GetPersonID());
			cmd.ExecuteNonQuery();
			CBugViewPinnedField.PinForPerson(dict, GetPersonID());
			me.fPaletteModified = true;
			me.SaveColumn("fPaletteModified");
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreToggleFieldPalette()
		{
			CPerson me = GetMe();
			me.fPaletteExpanded = !me.fPaletteExpanded;
			me.SaveColumn("fPaletteExpanded");
		}

		/// <summary>
		/// The help tip nTip (a bit) is not shown to the user again.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreHideHelpTip()
		{
			CPerson me = GetMe();
			if (IntRequest("nTip") > 0)
			{
				me.bfHelpTips = me.bfHelpTips | IntRequest("nTip");
				me.SaveColumn("bfHelpTips");
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSetMostRecentEventFirst()
		{
			CPerson me = GetMe();
			me.fMostRecentEventFirst = BoolRequest("fMostRecentEventFirst");
			me.SaveColumn("fMostRecentEventFirst");
		}

		/// <summary>
		/// The administrator has seen the message about the latest versions.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDismissVersionMessage()
		{
			CPerson me = GetMe();
			me.sVersionSeen = getAppVar("sLatestVersion") ?? "";
			me.sVersionSeenKiln = getAppVar("sLatestVersionKiln") ?? "";
			me.SaveColumn("sVersionSeen");
			me.SaveColumn("sVersionSeenKiln");
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDismissContractMessage()
		{
			CPerson me = GetMe();
			me.sContractSeen = getAppVar("dtSupportContractExpires") ?? "";
			me.SaveColumn("sContractSeen");
		}

		// -------------------------------------------------------------
		// Doc lists (DocList, DocListItem): the user's own lists, his starred items among them
		// -------------------------------------------------------------

		/// <summary>
		/// The doc list ixDocList when the user owns it; without one, his favorites list, made on
		/// first use. -1 for a list of someone else.
		/// </summary>
		internal int IxDocListRequest()
		{
			int ixDocList = IntRequest("ixDocList");
			CCmd cmd;
			CInsertQuery insert;

			if (ixDocList > 0)
			{
				cmd = GetCmd("SELECT COUNT(*) FROM DocList WHERE ixDocList = ? AND ixPerson = ?", "II");
				cmd.SetParam(1, ixDocList);
				cmd.SetParam(2, GetPersonID());
				return cmd.ExecuteScalarInt32(0) > 0 ? ixDocList : -1;
			}
			cmd = GetCmd("SELECT MIN(ixDocList) FROM DocList WHERE ixPerson = ? AND fFavorites = 1", "I");
			cmd.SetParam(1, GetPersonID());
			ixDocList = cmd.ExecuteScalarInt32(0);
			if (ixDocList <= 0)
			{
				insert = new CInsertQuery("DocList");
				insert.InsertInt("ixPerson", GetPersonID());
				insert.InsertString("sName", "");
				insert.InsertInt("fFavorites", 1);
				ixDocList = insert.Execute();
			}
			return ixDocList;
		}

		internal int DocListItemPos(int ixDocList, string sType, int ixItem)
		{
			CCmd cmd = GetCmd("SELECT nPos FROM DocListItem WHERE ixDocList = ? AND sType = ? AND ixItem = ?", "ISI");
			cmd.SetParam(1, ixDocList);
			cmd.SetParam(2, sType);
			cmd.SetParam(3, ixItem);
			return cmd.ExecuteScalarInt32(-1);
		}

		internal void DocListAdd(int ixDocList, string sType, int ixItem)
		{
			CCmd cmd;
			CInsertQuery insert;
			if (ixDocList <= 0 || DocListItemPos(ixDocList, sType, ixItem) >= 0)
			{
				return;
			}
			cmd = GetCmd("SELECT MAX(nPos) FROM DocListItem WHERE ixDocList = ?", "I");
			cmd.SetParam(1, ixDocList);
			insert = new CInsertQuery("DocListItem");
			insert.InsertInt("ixDocList", ixDocList);
			insert.InsertString("sType", sType);
			insert.InsertInt("ixItem", ixItem);
			insert.InsertInt("nPos", cmd.ExecuteScalarInt32(-1) + 1);
			insert.Execute();
		}

		internal void DocListRemove(int ixDocList, string sType, int ixItem)
		{
			CCmd cmd = GetCmd("DELETE FROM DocListItem WHERE ixDocList = ? AND sType = ? AND ixItem = ?", "ISI");
			cmd.SetParam(1, ixDocList);
			cmd.SetParam(2, sType);
			cmd.SetParam(3, ixItem);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Puts the item at position nPosNew, shifting the items between.
		/// </summary>
		internal void DocListMoveTo(int ixDocList, string sType, int ixItem, int nPosNew)
		{
			int nPos = DocListItemPos(ixDocList, sType, ixItem);
			CCmd cmd;
			if (nPos < 0 || nPosNew < 0 || nPosNew == nPos)
			{
				return;
			}
			cmd = nPosNew < nPos
				? GetCmd("UPDATE DocListItem SET nPos = nPos + 1 WHERE ixDocList = ? AND nPos >= ? AND nPos < ?", "III")
				: GetCmd("UPDATE DocListItem SET nPos = nPos - 1 WHERE ixDocList = ? AND nPos <= ? AND nPos > ?", "III");
			cmd.SetParam(1, ixDocList);
			cmd.SetParam(2, nPosNew);
			cmd.SetParam(3, nPos);
			cmd.ExecuteNonQuery();
			cmd = GetCmd("UPDATE DocListItem SET nPos = ? WHERE ixDocList = ? AND sType = ? AND ixItem = ?", "IISI");
			cmd.SetParam(1, nPosNew);
			cmd.SetParam(2, ixDocList);
			cmd.SetParam(3, sType);
			cmd.SetParam(4, ixItem);
			cmd.ExecuteNonQuery();
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListAdd()
		{
			DocListAdd(IxDocListRequest(), Request["sType"], IntRequest("ixItem"));
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListRemove()
		{
			DocListRemove(IxDocListRequest(), Request["sType"], IntRequest("ixItem"));
		}

		/// <summary>
		/// Removes the items of sType whose ids ixItems lists (comma-separated).
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListBulkRemove()
		{
			int ixDocList = IxDocListRequest();
			foreach (string sItem in Strings.Split(Request["ixItems"] ?? "", ","))
			{
				if (Information.IsNumeric(sItem))
				{
					DocListRemove(ixDocList, Request["sType"], Conversion.CLng(sItem));
				}
			}
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListMoveUp()
		{
			int ixDocList = IxDocListRequest();
			DocListMoveTo(ixDocList, Request["sType"], IntRequest("ixItem"), DocListItemPos(ixDocList, Request["sType"], IntRequest("ixItem")) - 1);
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListMoveDown()
		{
			int ixDocList = IxDocListRequest();
			CCmd cmd = GetCmd("SELECT MAX(nPos) FROM DocListItem WHERE ixDocList = ?", "I");
			int nPos = DocListItemPos(ixDocList, Request["sType"], IntRequest("ixItem"));
			cmd.SetParam(1, ixDocList);
			if (nPos < cmd.ExecuteScalarInt32(-1))
			{
				DocListMoveTo(ixDocList, Request["sType"], IntRequest("ixItem"), nPos + 1);
			}
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListMove()
		{
			DocListMoveTo(IxDocListRequest(), Request["sType"], IntRequest("ixItem"), IntRequest("nPos"));
		}

		/// <summary>
		/// Stars the item, or unstars it when it is starred.
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreDocListToggle()
		{
			int ixDocList = IxDocListRequest();
			if (DocListItemPos(ixDocList, Request["sType"], IntRequest("ixItem")) >= 0)
			{
				DocListRemove(ixDocList, Request["sType"], IntRequest("ixItem"));
			}
			else
			{
				DocListAdd(ixDocList, Request["sType"], IntRequest("ixItem"));
			}
		}
	}
}
