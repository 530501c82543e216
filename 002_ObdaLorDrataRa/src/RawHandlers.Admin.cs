/*
 * Admin pages run in two steps over fields the class shares. A pre handler acts on a posted form:
 * it usually sets pg from pgBack, does the change, and on a failure points pg back at the form and
 * leaves a message in errName, errMain or a similar field. The page handler then renders, reading
 * those fields so the form comes back with its errors; RawpreSQL likewise hands sHTMLSQLResult to
 * RawpgSQL. Several handlers only forward to an editor object, which handles both steps itself. A
 * few page handlers write a bare value or an ala carte XML body instead of a page.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
	// The Raw pre and page handlers of the site administration: areas, milestones, priorities,
	// mailboxes, discussion groups, groups and permissions, plugins, SQL, repositories,
	// snippets, licenses and the site configuration. Each joins the page or editor that does
	// the work; the pre*/pg* wrappers check the access level first.
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Areas
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreEditArea()
		{
			CArea oArea;

			// pgBack is where the user goes after a save or a cancel; only a failed save replaces
			// it with the form.
			pg = Request["pgBack"];
			// Any button but Cancel saves, so a missing OK value counts as a save too.
			if (Request["OK"] != FB_CANCEL)
			{
				oArea = new CArea();
				// An unknown ixArea leaves Load false, and the request just goes back to pgBack
				// with nothing changed.
				if (oArea.Load(IntRequest("ixArea")))
				{
					// Areas above type 1 (the mail sorter's) keep their name; the form disables it.
					if (oArea.nType <= 1)
					{
						// A missing name becomes empty and fails the length check below; a long
						// one is trimmed, then cut to 50 characters, so a 60-character name keeps
						// its first 50.
						oArea.sArea = Strings.Left(Strings.Trim(Request["sArea"] ?? ""), 50);
					}
					oArea.ixPersonOwner = IntRequest("ixPersonOwner");
					// For areas that keep their name the stored name is checked here, so only an
					// area saved without a name can fail this.
					if (Strings.Len(oArea.sArea) == 0)
					{
						// RawpgEditArea passes errName to the form, which then shows the name
						// error.
						errName = FB_AREA_NAME;
						pg = "pgEditArea";
					}
					else
					{
						// Nothing is written unless the name check passes.
						oArea.Commit();
					}
				}
			}
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreNewArea()
		{
			CArea oArea;

			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL)
			{
				oArea = new CArea();
				// On failure Create fills errName by reference, and the form shows it.
				if (!oArea.Create(Request["sArea"], IntRequest("ixProject"), IntRequest("ixPersonOwner"), 0, ref errName))
				{
					pg = "pgEditArea";
				}
			}
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDeleteArea()
		{
			CArea oArea;

			pg = Request["pgBack"];
			// Deleting needs an explicit Yes; unlike the edit handlers, any other value, a missing
			// one included, does nothing.
			if (Request["OK"] == FB_YES)
			{
				oArea = new CArea();
				if (oArea.Load(IntRequest("ixArea")))
				{
					oArea.Delete();
				}
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditArea()
		{
			// errName is empty when the page is opened directly and holds the pre step's error
			// when a save failed.
			EditArea(IntRequest("ixArea"), IntRequest("ixProject"), errName);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteArea()
		{
			DeleteArea(IntRequest("ixArea"));
		}

		// -------------------------------------------------------------
		// Milestones (fix-fors)
		// -------------------------------------------------------------

		/// <summary>
		/// The milestone editor of the project being edited: the editor's own links and dialogs
		/// send it as ixProjectEditing, other pages as ixProject; with neither, -1 (all projects).
		/// </summary>
		internal CMilestoneEditor RequestMilestoneEditor()
		{
			return MilestoneEditor(IntRequest("ixProjectEditing", IntRequest("ixProject", -1)), BoolRequest("fAnyProject"));
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreEditFixFor()
		{
			// Each milestone handler builds a new editor from the request, so every link and form
			// of the editor must carry the project id.
			RequestMilestoneEditor().PreEditFixFor();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreNewFixFor()
		{
			RequestMilestoneEditor().PreNewFixFor();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditFixFor()
		{
			RequestMilestoneEditor().PgEditFixFor();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgCantEditFixFor()
		{
			RequestMilestoneEditor().PgCantEditFixFor();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgCantDeleteFixFor()
		{
			RequestMilestoneEditor().PgCantDeleteFixFor();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgListFixFors()
		{
			RequestMilestoneEditor().PgListFixFors();
		}

		// -------------------------------------------------------------
		// Priorities, mass mail, mailboxes, discussion groups
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreChangePriorities()
		{
			pg = Request["pgBack"];
			// ChangePriorities only runs when the user did not cancel; when it fails it fills
			// errMain and the list is shown again.
			if (Request["OK"] != FB_CANCEL && !ChangePriorities(ref errMain))
			{
				pg = "pgListPriorities";
			}
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgListPriorities()
		{
			ListPriorities();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreSendMassMail()
		{
			if (Request["OK"] != FB_CANCEL)
			{
				// pg is not taken from pgBack here, so a send that succeeds keeps the request's
				// own page; a failure shows pgBugError, which prints errMain.
				if (!SendMassMail(Request["sFrom"], Request["sSubject"], Request["sTo"], Request["sMessage"], ref errMain))
				{
					pg = "pgBugError";
				}
			}
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgComposeMassMail()
		{
			ComposeMassMail();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreChangeDispatcho()
		{
			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL && !ChangeDispatcho(IntRequest("ixMailbox")))
			{
				// The form comes back with the errors ChangeDispatcho set.
				pg = IntRequest("ixMailbox") > 0 ? "pgEditDispatcho" : "pgCreateDispatcho";
			}
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDeleteDispatcho()
		{
			pg = Request["pgBack"];
			// As with areas, only an explicit Yes deletes.
			if (Request["OK"] == FB_YES)
			{
				DeleteDispatcho(IntRequest("ixMailbox"));
			}
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgDispatcho()
		{
			ListDispatchos();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgEditDispatcho()
		{
			EditDispatcho(IntRequest("ixMailbox"));
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgCreateDispatcho()
		{
			CreateDispatcho();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgDeleteDispatcho()
		{
			ShowDeleteDispatchoForm(IntRequest("ixMailbox"));
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDiscussSubmitGroup()
		{
			// On success pg is left as the request set it.
			if (Request["OK"] != FB_CANCEL && !DiscussSubmitGroup(IntRequest("ixDiscussGroup")))
			{
				// DiscussGroup shows the form again with the posted values and the errors.
				pg = "pgDiscussGroup";
			}
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDeleteDiscussGroup()
		{
			CDiscussGroup oDiscussGroup;

			// Both Cancel and No refuse; any other value, a missing one included, goes on to
			// delete.
			if (Request["OK"] != FB_CANCEL && Request["OK"] != FB_NO)
			{
				oDiscussGroup = new CDiscussGroup();
				// A group that fails to load, or one the user does not administer, is left alone
				// with no message.
				if (oDiscussGroup.Load(IntRequest("ixDiscussGroup")) && IsDiscussGroupAdmin(oDiscussGroup.ixDiscussGroup))
				{
					oDiscussGroup.Delete();
				}
			}
		}

		// -------------------------------------------------------------
		// Groups, permissions, plugins
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreEditGroup()
		{
			// The group, permission and plugin editors read the request and pick their page
			// themselves.
			GroupEditor.HandlePre();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgGroups()
		{
			GroupEditor.HandlePg();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreEditPermissions()
		{
			PermissionEditor.HandlePre();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgPermissions()
		{
			PermissionEditor.HandlePg();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreEditPlugin()
		{
			PluginEditor.HandlePre();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgPlugins()
		{
			PluginEditor.HandlePg();
		}

		// -------------------------------------------------------------
		// SQL page (admins, debug on, local machine only: AllowPgSQL)
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreSQL()
		{
			// Without AllowPgSQL no statement runs, but the SQL page is still shown.
			if (AllowPgSQL())
			{
				sHTMLSQLResult = TrySQL(Request["sSQL"]);
			}
			// Always the SQL page, whatever pgBack says, so the result appears under the query.
			pg = "pgSQL";
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgSQL()
		{
			// The query is cleaned before it is echoed, while the result is passed on as HTML
			// TrySQL already built.
			ShowSQL(UnicodeClean(Request["sSQL"]), sHTMLSQLResult);
		}

		// -------------------------------------------------------------
		// Snippets
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreNewSnippet()
		{
			string warnName = "";

			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL)
			{
				// The err fields filled by reference here are the ones RawpgEditSnippet passes to
				// the form.
				if (!new CSnippet().CreateNewSnippet(Request["sName"], GetPersonID(), BoolRequest("fGlobal"), Request["s"], Request["sComment"], ref errName, ref errGlobal, ref errText, ref errComment, ref warnName))
				{
					pg = "pgEditSnippet";
				}
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEditSnippet()
		{
			string warnName = "";

			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL)
			{
				if (!new CSnippet().ModifySnippet(IntRequest("ixSnippet"), Request["sName"], IntRequest("ixPerson"), BoolRequest("fGlobal"), Request["s"], Request["sComment"], ref errName, ref errGlobal, ref errText, ref errComment, ref warnName))
				{
					pg = "pgEditSnippet";
				}
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteSnippet()
		{
			pg = Request["pgBack"];
			// The confirmation's buttons are Delete and Cancel.
			if (Request["OK"] != FB_CANCEL)
			{
				new CSnippet().DeleteSnippet(IntRequest("ixSnippet"));
			}
		}

		/// <summary>
		/// The user's own snippets and the ones for everybody; only admins edit the latter.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgSnippets()
		{
			CSnippetList oSnippetList = new CSnippetList();

			// Personal snippets come first and are always editable; the shared table can only be
			// edited by admins.
			EditableSnippetPane();
			SnippetTable(oSnippetList.LoadPersonal(GetPersonID()), false, true);
			SnippetTable(oSnippetList.LoadGlobal(), true, IsAdmin());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditSnippet()
		{
			EditSnippet(IntRequest("ixSnippet"), BoolRequest("fGlobal"), errName, errGlobal, errText, errComment);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteSnippet()
		{
			DeleteSnippet(IntRequest("ixSnippet"));
		}

		// -------------------------------------------------------------
		// Licenses, site configuration, dashboard, updates
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgEditLicense()
		{
			EditLicense();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgOfflineLicense()
		{
			OfflineLicense();
		}

		/// <summary>
		/// The first configuration (fInitial) is open to everyone until it is done; after that only
		/// admins configure the site.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgSiteConfigure()
		{
			// fInitial stays true until the first configuration is recorded as done.
			bool fInitial = !g_config.fInitialConfigDone;

			if (!fInitial && !IsAdmin())
			{
				NoPermissionsPg();
				return;
			}
			// The err fields carry the pre step's errors into the form.
			SiteConfigure(fInitial, errMain, errDB, errNewUserCreate);
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgAdminDashboard()
		{
			AdminDashboard.Page();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgUpdates()
		{
			ShowUpdates();
		}
			// -------------------------------------------------------------
		// Wikis, templates, the event log
		// -------------------------------------------------------------

		/// <summary>
		/// Deletes the wiki page ConfirmDeleteWikiPage asked about, then lists the wiki's orphan
		/// pages again.
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDeleteWikiPage()
		{
			// An unknown id leaves fLoaded false, and nothing is deleted.
			CWikiPage oWikiPage = new CWikiPage(IntRequest("ixWikiPage"));

			// Deleting needs a Yes, a loaded page and admin rights on that page's wiki; in every
			// case the page list follows.
			if (Request["OK"] == FB_YES && oWikiPage.fLoaded && IsWikiAdmin(oWikiPage.ixWiki))
			{
				oWikiPage.Delete();
			}
			pg = "pgWikiPageList";
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreSetDefaultTemplate()
		{
			SetDefaultTemplate(IntRequest("ixTemplate"));
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgTestWikiDiff()
		{
			ShowWikiDiff(IntRequest("ixWikiPage"), IntRequest("nRevision1"), IntRequest("nRevision2"));
		}

		/// <summary>
		/// Writes a test entry to the server's event log.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreTestEventLog()
		{
			// Succeeds or fails without a message to the user; the entry uses the code Unknown.
			DrataRaEventLog.TryWriteError("DrataRa event log test", EventLogCode.Unknown);
		}

		/// <summary>
		/// Makes the plugin page show the error of plugin ixPlugin (PluginsUrlShowError).
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpreShowError()
		{
			// Only the view is chosen here; the plugin page reads g_sPluginEditorView when it
			// renders.
			g_sPluginEditorView = PluginEditor.VIEW_ERROR;
		}

		// -------------------------------------------------------------
		// Versions and the support contract, for the pages' scripts
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgIsNewVersionAvailable()
		{
			// Clear drops anything already buffered and End stops the rest of the request, so the
			// body is exactly the one value written between them.
			Response.Clear();
			// "1" when either application has a newer version, otherwise "0".
			Response.Write(IsNewVersionAvailable(Apps().DrataRa) || IsNewVersionAvailable(Apps().Kiln) ? "1" : "0");
			Response.End();
		}

		/// <summary>
		/// The end of the support contract as last learned (dtSupportContractExpires).
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgGetSupportContractState()
		{
			Response.Clear();
			// An empty body when the expiry date has never been stored.
			Response.Write(getAppVar("dtSupportContractExpires") ?? "");
			Response.End();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgRedirectToSupportContract()
		{
			Response.Redirect(BuyMoreLicensesUrl());
		}

		// -------------------------------------------------------------
		// Source control
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgRepositories()
		{
			RepositoryPanes();
			DoListRepositories();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgAlaCarteRepositoryList()
		{
			// An idEditableRow set earlier in the same request wins over the posted one; with 0
			// there and 7 posted, row 7 is edited.
			AlaCarteStart();
			// A new repository (RawpreNewRepository) comes back as the row to edit first.
			ListRepositoriesAlaCarte(idEditableRow > 0 ? idEditableRow : IntRequest("idEditableRow"), errGlobal, errServer);
			AlaCarteStop();
		}

		/// <summary>
		/// How to hook repository ixRepository up, by its kind.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgRepositoryFirstEdit()
		{
			// The kind of this repository picks which setup help is written below.
			CRepository repo = new CRepository(IntRequest("ixRepository"));

			// The links chosen here post to preFirstEditRepository (RawpreFirstEditRepository).
			Response.Write("<form method=\"post\" action=\"default.asp\" id=\"formFirstEditRepository\"><input type=\"hidden\" name=\"pg\" value=\"pgRepositories\" />" + ProtectedFormPre("preFirstEditRepository") + "<input type=\"hidden\" name=\"ixRepository\" value=\"" + repo.ixRepository + "\" />");
			// Three kinds get setup pages of their own, two get their own link rows, and the rest
			// share the standard rows, fed with a tool name, two sample addresses and a path
			// constant.
			switch (repo.Type)
			{
				case RepositoryType.Vault: RepositoryFirstEditVault(); break;
				case RepositoryType.Mercurial: RepositoryFirstEditMercurial(); break;
				case RepositoryType.Unknown: RepositoryFirstEditUnknown(repo); break;
				case RepositoryType.SVN: RepositoryFirstEditContent(repo, "", "", Response.PictureOf(new Sub(RepositorySVNDiffLogLinkRows))); break;
				case RepositoryType.VSS: RepositoryFirstEditContent(repo, "", "", Response.PictureOf(new Sub(RepositoryVSSDiffLogLinkRows))); break;
				case RepositoryType.CVS: RepositoryFirstEditContent(repo, "", "", Response.PictureOf(new Sub<string, string, string, string>(RepositoryStandardDiffLogLinkRows), "CVSweb", "http://www.freebsd.org/projects/cvsweb.html", "http://www.example.org/cgi-bin/cvsweb.cgi/", FB_CVSWEB_PATH)); break;
				case RepositoryType.Perforce: RepositoryFirstEditContent(repo, "", "", Response.PictureOf(new Sub<string, string, string, string>(RepositoryStandardDiffLogLinkRows), "P4Web", "http://www.perforce.com/", "http://www.example.org:8080/", FB_P4WEB_PATH)); break;
				default: RepositoryFirstEditContent(repo, "", "", Response.PictureOf(new Sub<string, string, string, string>(RepositoryStandardDiffLogLinkRows), "Team System Web Access", "http://www.microsoft.com/", "http://www.example.org:8090/", FB_TFS_PATH)); break;
			}
			// Closes the form written before the switch; every branch writes its fields inside it.
			Response.Write("</form>");
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgAlaCarteRepositoryFirstEdit()
		{
			AlaCarteStart();
			// The same HTML as the full page, wrapped in an sHTML CDATA element of an ala carte
			// reply.
			XMLCDataStart("sHTML");
			RawpgRepositoryFirstEdit();
			XMLCDataStop("sHTML");
			AlaCarteStop();
		}

		/// <summary>
		/// The hook scripts of repository ixRepository to download.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgDownloadScript()
		{
			ScriptDownloadLinks(new CRepository(IntRequest("ixRepository")), 420, "0px");
		}

		/// <summary>
		/// The check-ins of case ixBug; ala carte, as the sHTML the case page's popup loads.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgShowCVS()
		{
			// The popup takes the case number as a string.
			string sixBug = Conversion.CStr(IntRequest("ixBug"));

			// An ala carte request gets the popup's HTML inside XML; any other request gets it as
			// plain page content.
			if (fAlaCarte)
			{
				AlaCarteStart();
				XMLCDataStart("sHTML");
				BugViewCVSPopup("view", sixBug);
				XMLCDataStop("sHTML");
				AlaCarteStop();
			}
			else
			{
				BugViewCVSPopup("view", sixBug);
			}
		}

		/// <summary>
		/// The source control links lead here until the site's source control is set up.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgInvalidSourceControl()
		{
			BugError(FB_INVALID_URL);
		}
			// -------------------------------------------------------------
		// Projects
		// -------------------------------------------------------------

		/// <summary>
		/// The projects, each linking to its page, and a link to make a new one.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgProjects()
		{
			// The loop reads each row until EOF, and CloseRS releases the record set after.
			Wasabi.Runtime.ADO.RecordSet rs = new CProjectList().ListNow();

			DlgBegin(FB_PROJECTS);
			while (!rs.EOF)
			{
				DlgItemBegin("");
				// Only admins get the delete icon; the names are cleaned before they go into the
				// HTML.
				if (IsAdmin())
				{
					DeleteIcon("default.asp?pg=pgDeleteProject&amp;ixProject=" + Conversion.CLng(rs["ixProject"].Value));
				}
				Response.Write("<a href=\"default.asp?pg=pgEditProject&amp;ixProject=" + Conversion.CLng(rs["ixProject"].Value) + "\">" + UnicodeClean(Conversion.CStr(rs["sProject"].Value)) + "</a>");
				DlgItemEnd();
				rs.MoveNext();
			}
			CloseRS(ref rs);
			if (IsAdmin())
			{
				DlgItemBegin("");
				// ixProject -1 opens RawpgEditProject's form for a new project.
				NewIcon("default.asp?pg=pgEditProject&amp;ixProject=-1");
				DlgItemEnd();
			}
			DlgEnd();
		}

		/// <summary>
		/// The form of a project (ixProject -1: a new one): its name and primary contact; an
		/// existing project also shows its areas, milestones and permissions, the new one (-1) its initial
		/// permissions and the global milestones.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditProject()
		{
			int ixProject = IntRequest("ixProject");
			// Any id of 0 or less counts as new, a missing one too.
			bool fNew = ixProject <= 0;
			CProject oProject = fNew ? new CProject() : CProject.GetProject(ixProject);

			// A new project needs a site admin and an existing one a project admin; an unknown
			// project gets the same page.
			if (oProject == null || (fNew ? !IsAdmin() : !IsProjectAdmin(ixProject)))
			{
				NoPermissionsPg();
				return;
			}
			// After a failed save the form shows what the user posted, not what is stored.
			if (Strings.Len(errName) > 0)
			{
				oProject.sProject = Request["sProject"];
				oProject.ixPersonOwner = IntRequest("ixPersonOwner");
			}
			Response.Write("<form method=\"post\" action=\"default.asp\">");
			// The same form posts to preNewProject or preEditProject, and the hidden id tells the
			// two apart.
			Response.Write(ProtectedFormPre(fNew ? "preNewProject" : "preEditProject"));
			Response.Write("<input type=\"hidden\" name=\"ixProject\" value=\"" + (fNew ? -1 : ixProject) + "\" /><input type=\"hidden\" name=\"pgBack\" value=\"pgProjects\" />");
			DlgBegin(FB_PROJECT_NAME);
			DlgItemBegin(FB_PROJECT_NAME);
			Response.Write("<input type=\"text\" name=\"sProject\" size=\"40\" maxlength=\"128\" class=\"dlgText " + DlgEditClass(errName) + "\" value=\"" + UnicodeClean(oProject.sProject) + "\" />");
			DlgEditError(errName);
			DlgItemEnd();
			DlgItemBegin(FB_PRIMARY_CONTACT);
			// A new project's contact starts as the current user.
			DlgListOfNames("ixPersonOwner", fNew ? GetPersonID() : oProject.ixPersonOwner, FB_PROJECT_PRIMARY_CONTACT, false, false, true, false, "filter", MAX_DB_INDEX_FETCH);
			DlgItemEnd();
			if (fNew)
			{
				DlgItemBegin(FB_INITIAL_PERMISSIONS + ":");
				UI.PermissionEditor.CloneUI(ACLSection.Project);
				DlgItemEnd();
			}
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
			// Among new projects only id -1 lists the global milestones; 0 or a missing id shows
			// just the form.
			if (!fNew)
			{
				DoListAreas(ixProject);
				MilestoneEditor(ixProject, false).PgListFixFors();
				// Who may read and write the project's cases (pgPermissions and preEditPermissions
				// lead back here).
				UI.PermissionEditor.EditUI(ACLSection.Project, ixProject);
			}
			else if (ixProject == -1)
			{
				// The global milestones' editor comes back here (its MilestonePageUrl).
				MilestoneEditor(-1, true).PgListFixFors();
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteProject()
		{
			CProject oProject = CProject.GetProject(IntRequest("ixProject"));

			if (oProject == null || !IsProjectAdmin(oProject.ixProject))
			{
				NoPermissionsPg();
				return;
			}
			// The project's name goes into the confirmation text; RawpreDeleteProject acts only on
			// its Yes.
			Response.Write("<p>" + Swap1(FB_SURE_DELETE, UnicodeClean(oProject.sProject)) + "</p><form method=\"post\" action=\"default.asp\">");
			Response.Write("<input type=\"hidden\" name=\"ixProject\" value=\"" + oProject.ixProject + "\" /><input type=\"hidden\" name=\"pgBack\" value=\"pgProjects\" />");
			Response.Write(ProtectedFormPre("preDeleteProject"));
			Response.Write("<table border=\"0\" cellspacing=\"0\"><tbody>");
			DlgYesNo();
			Response.Write("</tbody></table></form>");
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreNewProject()
		{
			CProject oProject = new CProject();

			pg = Request["pgBack"];
			// Any kind of admin reaches this handler, but only a site admin creates a project.
			if (Request["OK"] != FB_CANCEL && IsAdmin())
			{
				// A failure fills errName and errMain and reopens the form with the posted values.
				if (!oProject.CreateNewProject(Request["sProject"], IntRequest("ixPersonOwner"), false, null, ref errName, ref errMain))
				{
					pg = "pgEditProject";
				}
				else
				{
					// The initial permissions need the new project's id, so they are set only
					// after the project exists.
					UI.PermissionEditor.SetInitialPermissionsFromRequest(ACLSection.Project, oProject.ixProject);
				}
			}
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreEditProject()
		{
			CProject oProject = CProject.GetProject(IntRequest("ixProject"));
			// A missing name becomes empty and fails the check below.
			string sProject = Strings.Trim(Request["sProject"] ?? "");

			pg = Request["pgBack"];
			// Cancel, an unknown project or no admin rights leave the project as it is and return
			// to pgBack.
			if (Request["OK"] == FB_CANCEL || oProject == null || !IsProjectAdmin(oProject.ixProject))
			{
				return;
			}
			// The existence check runs only on a rename: keeping the name passes, while renaming
			// to a name another project already has fails.
			if (sProject.Length == 0 || (sProject != oProject.sProject && CProject.ExistsWithName(sProject)))
			{
				errName = FB_PROJECT_NAME;
				pg = "pgEditProject";
				return;
			}
			// Name and contact are saved together in one Commit.
			oProject.sProject = sProject;
			oProject.ixPersonOwner = IntRequest("ixPersonOwner");
			oProject.Commit();
		}

		/// <summary>
		/// Marks the project deleted (preUndeleteProject brings it back); its cases stay.
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreDeleteProject()
		{
			CProject oProject = CProject.GetProject(IntRequest("ixProject"));

			pg = Request["pgBack"];
			// Needs an explicit Yes, a known project and a site admin.
			if (Request["OK"] == FB_YES && oProject != null && IsAdmin())
			{
				// The row stays and is only flagged, so it can be brought back.
				oProject.fDeleted = true;
				oProject.Commit();
			}
		}
	}
}
