using Wasabi.Runtime;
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

			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL)
			{
				oArea = new CArea();
				if (oArea.Load(IntRequest("ixArea")))
				{
					// Areas above type 1 (the mail sorter's) keep their name; the form disables it.
					if (oArea.nType <= 1)
					{
						oArea.sArea = Strings.Left(Strings.Trim(Request["sArea"] ?? ""), 50);
					}
					oArea.ixPersonOwner = IntRequest("ixPersonOwner");
					if (Strings.Len(oArea.sArea) == 0)
					{
						errName = FB_AREA_NAME;
						pg = "pgEditArea";
					}
					else
					{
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
		/// The milestone editor of the project being edited: ala carte pages send it as
		/// ixProjectEditing, other pages as ixProject (as RawpreDeleteFixFor does).
		/// </summary>
		internal CMilestoneEditor RequestMilestoneEditor()
		{
			return MilestoneEditor(fAlaCarte ? IntRequest("ixProjectEditing") : IntRequest("ixProject"), BoolRequest("fAnyProject"));
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreEditFixFor()
		{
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

			if (Request["OK"] != FB_CANCEL && Request["OK"] != FB_NO)
			{
				oDiscussGroup = new CDiscussGroup();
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
			if (AllowPgSQL())
			{
				sHTMLSQLResult = TrySQL(Request["sSQL"]);
			}
			pg = "pgSQL";
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgSQL()
		{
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
			if (Request["OK"] == FB_YES)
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
			bool fInitial = !g_config.fInitialConfigDone;

			if (!fInitial && !IsAdmin())
			{
				NoPermissionsPg();
				return;
			}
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
	}
}
