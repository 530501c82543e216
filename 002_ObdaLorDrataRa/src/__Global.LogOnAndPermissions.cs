/*
 * Tracks who is signed in for the current request and answers permission questions for that person
 * or another one. GetPersonID resolves the person only while ix_personID is 0, in one of three
 * ways: a maintenance run, a request token, or the licensing library's logged-on person. It caches
 * the result and sets g_fAdmin. IsLoggedIn then loads the deleted flag once into i_fDeleted, and
 * LogOff resets both caches and tells authentication plugins. The RawSQL methods build id lists
 * for SQL IN clauses, and the admin checks go from site admin to the security token or permission
 * manager.
 */
namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// Used as the joined table name when templates are filtered by readable wikis.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		public const string ACL_WIKI_SECTION_NAME = @"Wiki";
		/// <summary>
		/// Cached deleted flag of the current person: -1 means not yet loaded, 0 means loaded and
		/// not deleted, any other value means deleted.
		/// </summary>
		public int i_fDeleted = -1;
		/// <summary>
		/// Contact cache that backs the GetPerson helpers below, each asking it for a different
		/// link format.
		/// </summary>
		public CContactCache s_ccc;
		/// <summary>
		/// Goes through IsAnyUser to IsLoggedIn, so all three give the same answer.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		internal bool IsAuthenticated()
		{
			return IsAnyUser();
		}
		[Wasabi.Runtime.SuppressUsageWarning]
		[Wasabi.Runtime.ExecuteAnywhere]
		internal bool IsAnyUser()
		{
			return IsLoggedIn();
		}
		/// <summary>
		/// True only when the DrataRa app reports itself enabled.
		/// </summary>
		internal bool IsCommunityLicensed()
		{
			bool IsCommunityLicensed = false;
			IsCommunityLicensed = Apps().DrataRa.IsEnabled();
			return IsCommunityLicensed;
		}
		/// <summary>
		/// Always returns true; there is no branch that yields false.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		internal bool IsVirtualLicensed()
		{
			bool IsVirtualLicensed = false;
			IsVirtualLicensed = true;
			return IsVirtualLicensed;
		}
		/// <summary>
		/// Community mode needs both the license and the g_config.fCommunity switch.
		/// </summary>
		internal bool IsCommunityOn()
		{
			bool IsCommunityOn = false;
			IsCommunityOn = IsCommunityLicensed() && g_config.fCommunity;
			return IsCommunityOn;
		}
		[Wasabi.Runtime.Deprecated("Use IsNormalUser, IsCommunityUser, or IsAnyUser")]
		internal bool IsLoggedIn()
		{
			// Holds the person loaded to read the deleted flag on the first check.
			CPerson zzPerson = default(CPerson);
			bool IsLoggedIn = false;
			// A cached 0 answers at once without touching the database or GetPersonID.
			if (i_fDeleted == 0)
			{
				IsLoggedIn = true;
			}
			else
			{
				IsLoggedIn = false;
				// Needs a database with a positive version and a resolved id other than -1;
				// otherwise the answer stays false and nothing is cached.
				if (DBVersion() > 0 && Wasabi.Runtime.Information.IsNumeric(GetPersonID()))
				{
					if (! (GetPersonID() == - 1))
					{
						// The person is loaded only while the flag is still -1, so later calls in
						// the same request reuse the cached value.
						if (- 1 == i_fDeleted)
						{
							zzPerson = new CPerson();
							zzPerson.LoadPermissions(GetPersonID());
							i_fDeleted = IntFromBool(zzPerson.fDeleted);
						}
						IsLoggedIn = 0 == i_fDeleted;
					}
				}
			}
			return IsLoggedIn;
		}
		/// <summary>
		/// Signs out through the licensing library, then sets ix_personID to -1 rather than 0, so
		/// GetPersonID returns -1 for the rest of the request instead of resolving again.
		/// </summary>
		[Wasabi.Runtime.SuppressUsageWarning]
		internal void LogOff()
		{
			CPerson zzOldPerson = default(CPerson);
			// Captured before the sign-out so plugins still receive the person who was logged on.
			zzOldPerson = GetMe();
			ObdaLor.Licensing.User.LogOff(dbGlobal, DbSession(), Request, Response, g_config.fSecureCookies);
			ix_personID = - 1;
			i_fDeleted = - 1;
			LogOffPluginEvent(zzOldPerson);
		}
		/// <summary>
		/// Calls Logoff on each plugin that implements the authentication interface, but only for a
		/// real person with ixPerson above 0. An exception from one plugin is recorded in
		/// UI.PluginErrors and the loop goes on to the next plugin.
		/// </summary>
		internal void LogOffPluginEvent(CPerson person)
		{
			CPlugin[] rgPlugins = new CPlugin[]{};
			CPlugin plugin = default(CPlugin);
			System.Collections.IEnumerator plugin_enum = default(System.Collections.IEnumerator);
			ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication impl = default(ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication);
			rgPlugins = PluginCache().PluginsForInterface("IPluginAuthentication");
			if (person.ixPerson > 0)
			{
				plugin_enum = ((System.Collections.IEnumerable) rgPlugins).GetEnumerator();
				while (plugin_enum.MoveNext())
				{
					plugin = (CPlugin) plugin_enum.Current;
					impl = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication) plugin.Instance;
					try
					{
						// Plugins get a proxy wrapper, not the CPerson object itself.
						impl.Logoff(CPerson.WrapWithProxy(person));
					}
					catch (System.Exception e)
					{
						UI.PluginErrors.Add(e, plugin);
					}
				}
			}
		}
		/// <summary>
		/// Mirror of LogOffPluginEvent that calls Logon instead, with the same ixPerson &gt; 0
		/// guard and the same per-plugin error capture.
		/// </summary>
		internal void LogOnPluginEvent(CPerson person)
		{
			CPlugin[] rgPlugins = new CPlugin[]{};
			CPlugin plugin = default(CPlugin);
			System.Collections.IEnumerator plugin_enum = default(System.Collections.IEnumerator);
			ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication impl = default(ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication);
			rgPlugins = PluginCache().PluginsForInterface("IPluginAuthentication");
			if (person.ixPerson > 0)
			{
				plugin_enum = ((System.Collections.IEnumerable) rgPlugins).GetEnumerator();
				while (plugin_enum.MoveNext())
				{
					plugin = (CPlugin) plugin_enum.Current;
					impl = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginAuthentication) plugin.Instance;
					try
					{
						impl.Logon(CPerson.WrapWithProxy(person));
					}
					catch (System.Exception e)
					{
						UI.PluginErrors.Add(e, plugin);
					}
				}
			}
		}
		/// <summary>
		/// Signs the person in through the licensing library.
		/// </summary>
		internal void SetPersonID(bool fRememberMe, int ixPerson, string sPass)
		{
			bool fSessionOnly = false;
			// When remember-me is disallowed in config, the sign-in is limited to the session
			// whatever fRememberMe says.
			fSessionOnly = !g_config.fRememberMeAllowed;
			ObdaLor.Licensing.User.LogOn(dbGlobal, Request, Response, DbSession(), ixPerson, fSessionOnly, fRememberMe, g_config.fSecureCookies);
		}
		/// <summary>
		/// Resolves and caches the current person id in ix_personID, doing work only while the
		/// value is 0. A maintenance run yields -2. A token logon or cookie logon yields the found
		/// id, and any id below 1 becomes -1. Once the id is not -1, g_fAdmin is filled from GetMe,
		/// so -2 also sets it.
		/// </summary>
		internal int GetPersonID()
		{
			Wasabi.Runtime.Error zErr = new Wasabi.Runtime.Error();
			string sToken = null;
			bool fRevalidateAND = false;
			int[] rgEnabledPlugins = new int[]{};
			System.Exception e = default(System.Exception);
			if (ix_personID == 0)
			{
				// Maintenance runs skip both token and cookie logon entirely.
				if (UseMaintenanceServicePerson())
				{
					ix_personID = - 2;
				}
				else
				{
					// A token in the request is honoured only on the pages AllowTokenLogon
					// accepts; on other pages the cookie path is used even if a token is present.
					if (! (Request["token"] == null) && AllowTokenLogon())
					{
						sToken = Request["token"];
						// The enabled plugin list is passed so the token lookup can take
						// plugin-issued tokens into account.
						ix_personID = ObdaLor.Licensing.User.GetPersonForToken(dbGlobal, sToken, PluginCache().EnabledPlugins);
						if (ix_personID < 1)
						{
							ix_personID = - 1;
						}
					}
					else
					{
						// Revalidation is asked for only when remember-me is disallowed and the
						// fbToken cookie does not belong to an apps plugin.
						fRevalidateAND = ! g_config.fRememberMeAllowed && ! IsFbTokenFromAppsPlugin();
						rgEnabledPlugins = PluginCache().EnabledPlugins;
						zErr.Resume = true;
						try
						{
							// Any exception here is caught and loaded into zErr instead of
							// escaping to the caller.
							ix_personID = ObdaLor.Licensing.User.GetLoggedOnPerson(dbGlobal, Request, Response, DbSession(), fRevalidateAND, rgEnabledPlugins, g_config.fSecureCookies);
						}
						catch (System.Exception e2)
						{
                            e = e2;
							zErr.LoadFromException(e);
						}
						try
						{
							// After a failed lookup the id is forced to -1, which also makes the
							// id-below-1 check further down a no-op.
							if (zErr.Number != 0)
							{
								try
								{
									ix_personID = - 1;
								}
								catch (System.Exception e2)
								{
                                    e = e2;
									zErr.LoadFromException(e);
								}
							}
						}
						catch (System.Exception e2)
						{
                            e = e2;
							zErr.Resume = true;
							if (zErr.Resume)
							{
								zErr.LoadFromException(e);
							}
							else
							{
								throw;
							}
						}
						// Resets the error object before the id-below-1 check, so a failed lookup
						// ends as -1 without raising.
						zErr.Resume = false;
						zErr.Clear();
						if (ix_personID < 1)
						{
							ix_personID = - 1;
						}
					}
				}
				if (! (ix_personID == - 1))
				{
					g_fAdmin = GetMe().fAdministrator;
				}
			}
			return ix_personID;
		}
		/// <summary>
		/// Looks up which plugin issued the fbToken cookie and reports whether it is one of the
		/// apps plugins. A missing or empty cookie, an unknown token or an unknown plugin all give
		/// false. The recordset is closed in the finally block on every path that opened it,
		/// including the early return.
		/// </summary>
		internal bool IsFbTokenFromAppsPlugin()
		{
			Wasabi.Runtime.Error zErr = new Wasabi.Runtime.Error();
			string token = null;
			CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			bool rs_open = false;
			CPlugin plugin = null;
			bool IsFbTokenFromAppsPlugin = false;
			try
			{
				token = GetRequestCookie("fbToken");
				if (Wasabi.Runtime.Strings.Len(token) == 0)
				{
                    IsFbTokenFromAppsPlugin = false;
                    return IsFbTokenFromAppsPlugin;
				}
				cmd = GetCmd("SELECT ixPlugin FROM Tokens WHERE fbToken = ?", "S");
				cmd.SetParam(1, token);
				rs = cmd.Execute();
				rs_open = true;
				if (! rs.EOF)
				{
					// A null ixPlugin becomes 0 through NullToZero; if PluginByIx then finds
					// nothing, the result falls through to false.
					plugin = PluginCache().PluginByIx(NullToZero(rs["ixPlugin"]));
					if (plugin != null)
					{
						IsFbTokenFromAppsPlugin = Apps().IsAnyAppPlugin(plugin);
                        return IsFbTokenFromAppsPlugin;
					}
				}
				IsFbTokenFromAppsPlugin = false;
			}
			finally
			{
				if (rs_open)
				{
					CloseRS(ref rs);
				}
			}
			return IsFbTokenFromAppsPlugin;
		}
		/// <summary>
		/// True when the request was started by a heartbeat or trial heartbeat, by the scoutSubmit
		/// or cvsSubmit page, or by setupUpgradeDB. The double negation is De Morgan for an OR of
		/// the first four checks.
		/// </summary>
		internal bool UseMaintenanceServicePerson()
		{
			bool UseMaintenanceServicePerson = false;
			UseMaintenanceServicePerson = (!(!StartedByHeartbeat() && !StartedByTrialHeartbeat() && !StartedByPage("scoutSubmit") && !StartedByPage("cvsSubmit")) || StartedByPage("setupUpgradeDB"));
			return UseMaintenanceServicePerson;
		}
		/// <summary>
		/// Token logon is limited to the RSS, download and plugin raw, binary and static pages,
		/// plus requests started by the api page.
		/// </summary>
		internal bool AllowTokenLogon()
		{
			string sPage = null;
			bool AllowTokenLogon = false;
			// The pg field wins; the request's pg value is used only when the field is null.
			sPage = pg;
			if (sPage == null)
			{
				sPage = Request["pg"];
			}
			AllowTokenLogon = (System.Array.IndexOf(new string[]{"pgRss", "pgDownload", "pgPluginRaw", "pgPluginBinary", "pgPluginStatic"}, sPage) > - 1 || StartedByPage("api"));
			return AllowTokenLogon;
		}
		/// <summary>
		/// True when passwords are enabled or the configured auth type counts as LDAP.
		/// </summary>
		internal bool PasswordsOrLDAP()
		{
			return g_config.fPasswordEnable || IsLDAPAuthType(g_config.iAuthType);
		}
		/// <summary>
		/// Returns the HTML link form for a person id; GetPersonName and GetPersonRawName return
		/// the Normal and Tooltip forms from the same cache.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string GetPerson(int ix)
		{
			return s_ccc.GetPersonLinkByIxPerson(ix, ((int) CContactCache.FLink.Html));
		}
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string GetPersonName(int ix)
		{
			return s_ccc.GetPersonLinkByIxPerson(ix, ((int) CContactCache.FLink.Normal));
		}
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string GetPersonRawName(int ix)
		{
			return s_ccc.GetPersonLinkByIxPerson(ix, ((int) CContactCache.FLink.Tooltip));
		}
		/// <summary>
		/// Same cache lookup as GetPersonURL, but built from the given contact fields and asking
		/// for the Raw form.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string GetPersonRSSURL(int ixPerson, string sPhone, string sEmail, string sFullName)
		{
			return s_ccc.GetPersonLink(ixPerson, sPhone, sEmail, sFullName, ((int) CContactCache.FLink.Raw));
		}
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string GetPersonURL(int ixPerson, string sPhone, string sEmail, string sFullName)
		{
			return s_ccc.GetPersonLink(ixPerson, sPhone, sEmail, sFullName, ((int) CContactCache.FLink.Html));
		}
		/// <summary>
		/// Writes the HTML person link straight to the response.
		/// </summary>
		internal void WritePerson(int ix)
		{
			Response.Write(GetPerson(ix));
		}
		/// <summary>
		/// Project ids the person holds iPermission on, taken from the permission manager. A
		/// missing ixPerson falls back to the current person id, as in the other RawSQL methods.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal string RawSQLUsersProjects(int iPermission, int? ixPerson = null)
		{
			string RawSQLUsersProjects = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			RawSQLUsersProjects = GetPermissionManager().GetSectionIDsForPerson(ACLSection.Project, ixPerson.Value, iPermission);
			return RawSQLUsersProjects;
		}
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal string RawSQLCommunityUsersProjects(int iPermission, int? ixPerson = null)
		{
			string RawSQLCommunityUsersProjects = null;
			CProjectList zProjList = default(CProjectList);
			Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
			string sIdSetTemp = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			// Starts empty so a non-community user gets only the trailing -1.
			RawSQLCommunityUsersProjects = "";
			if (IsCommunityUser())
			{
				zProjList = new CProjectList();
				rs = zProjList.ListCommunityVisible(iPermission, ixPerson.Value);
				while (! rs.EOF)
				{
					// Each project id is followed by a comma; projects 4 and 7 give "4,7," and
					// then "4,7,-1" once the sentinel is added.
					RawSQLCommunityUsersProjects += (int) rs["ixProject"].Value + ",";
					rs.MoveNext();
				}
			}
			// The trailing -1 keeps the list non-empty, so an IN clause built from it stays valid
			// even with no projects.
			sIdSetTemp = RawSQLCommunityUsersProjects + "-1";
			return sIdSetTemp;
		}
		/// <summary>
		/// Wiki counterpart of RawSQLUsersProjects.
		/// </summary>
		[Wasabi.Runtime.CodeGenerator("memoizable", "Wiki,Person")]
		[Wasabi.Runtime.UseAlias]
		internal string RawSQLUsersWikis(int iPermission, int? ixPerson = null)
		{
			string RawSQLUsersWikis = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			RawSQLUsersWikis = GetPermissionManager().GetSectionIDsForPerson(ACLSection.Wiki, ixPerson.Value, iPermission);
			return RawSQLUsersWikis;
		}
		/// <summary>
		/// Discussion group counterpart of RawSQLUsersProjects.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "DiscussGroup,Person")]
		internal string RawSQLUsersDiscussGroups(int iPermission, int? ixPerson = null)
		{
			string RawSQLUsersDiscussGroups = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			RawSQLUsersDiscussGroups = GetPermissionManager().GetSectionIDsForPerson(ACLSection.DiscussGroup, ixPerson.Value, iPermission);
			return RawSQLUsersDiscussGroups;
		}
		/// <summary>
		/// Returns the people ids the person can see and hands back the assignable ids through
		/// sAssignablePeople. The manager's array holds the visible set at index 0 and the
		/// assignable set at index 1.
		/// </summary>
		[Wasabi.Runtime.CodeGenerator("memoizable", "Person")]
		[Wasabi.Runtime.UseAlias]
		internal string RawSQLUsersPeople(ref string sAssignablePeople, int? ixPerson = null)
		{
			string RawSQLUsersPeople = null;
			string[] rgsIDSets = new string[]{};
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			rgsIDSets = GetPermissionManager().GetVisibleAndAssignablePersonIDsForPerson(ixPerson);
			sAssignablePeople = rgsIDSets[1];
			RawSQLUsersPeople = rgsIDSets[0];
			return RawSQLUsersPeople;
		}
		/// <summary>
		/// Comma list of workflow ids the person may change, always ending in -1.
		/// </summary>
		[Wasabi.Runtime.CodeGenerator("memoizable", "Workflow,Person")]
		[Wasabi.Runtime.UseAlias]
		internal string RawSQLUsersWritableWorkflows(int? ixPerson = null)
		{
			string RawSQLUsersWritableWorkflows = null;
			string sql = null;
			Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
			System.Collections.ArrayList alWorkflows = default(System.Collections.ArrayList);
			string sIdSetTemp = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			// A workflow qualifies when every non-deleted project using it is in the person's
			// permission-level-3 project set, which the query checks by comparing the two counts.
			// For example, 3 projects total against 2 permitted means the workflow is left out. A
			// workflow with no non-deleted project always qualifies through the UNION.
			sql = "SELECT WFTotal.ixworkflow FROM (SELECT ixworkflow, count(sProject) AS c FROM Project WHERE fDeleted = 0 GROUP BY ixworkflow) AS WFTotal INNER JOIN (SELECT ixworkflow, count(sProject) AS c FROM Project WHERE fDeleted = 0 AND ixProject IN (" + SQLUsersProjects(3, ixPerson) + ") GROUP BY ixworkflow) AS WFAdmin ON WFTotal.ixworkflow = WFAdmin.ixworkflow WHERE WFTotal.c = WFAdmin.c UNION SELECT ixWorkflow from Workflow WHERE ixworkflow NOT IN (SELECT ixWorkflow from Project WHERE fDeleted = 0)";
			rs = GetCmd(sql).Execute();
			alWorkflows = new System.Collections.ArrayList();
			while (! rs.EOF)
			{
				alWorkflows.Add((int) rs["ixWorkflow"].Value);
				rs.MoveNext();
			}
			CloseRS(ref rs);
			// The -1 sentinel keeps the joined list non-empty; ids 2 and 9 come out as "2,9,-1".
			alWorkflows.Add(- 1);
			sIdSetTemp = Wasabi.Runtime.Strings.Join(alWorkflows, ",");
			return sIdSetTemp;
		}
		/// <summary>
		/// Template counterpart of the writable workflow list, with one extra filter: only
		/// templates with fReadOnly = 0 survive.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Template,Person")]
		internal string RawSQLUsersWritableTemplates(int? ixPerson = null)
		{
			string RawSQLUsersWritableTemplates = null;
			string sql = null;
			Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
			System.Collections.ArrayList alTemplates = default(System.Collections.ArrayList);
			string sIdSetTemp = null;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			// A template qualifies when every non-deleted wiki using it is in the person's
			// permission-level-3 wiki set, or when no non-deleted wiki uses it. The outer filter
			// then drops read-only templates.
			sql = "SELECT ixTemplate FROM (SELECT WTTotal.ixTemplate FROM ( SELECT Wiki.ixTemplate, count(sWiki) AS c FROM Wiki WHERE Wiki.fDeleted = 0 GROUP BY Wiki.ixTemplate ) AS WTTotal INNER JOIN ( SELECT Wiki.ixTemplate, count(sWiki) AS c FROM Wiki WHERE Wiki.fDeleted = 0 AND ixWiki IN (" + SQLUsersWikis(3, ixPerson) + ") GROUP BY Wiki.ixTemplate ) AS WTAdmin ON WTTotal.ixTemplate = WTAdmin.ixTemplate WHERE WTTotal.c = WTAdmin.c UNION SELECT ixTemplate FROM Template WHERE ixTemplate NOT IN (SELECT ixTemplate from Wiki WHERE fDeleted = 0)) AS WTConceivablyWritable WHERE ixTemplate IN (SELECT ixTemplate FROM Template WHERE fReadOnly = 0)";
			rs = GetCmd(sql).Execute();
			alTemplates = new System.Collections.ArrayList();
			while (! rs.EOF)
			{
				alTemplates.Add((int) rs["ixTemplate"].Value);
				rs.MoveNext();
			}
			CloseRS(ref rs);
			alTemplates.Add(- 1);
			sIdSetTemp = Wasabi.Runtime.Strings.Join(alTemplates, ",");
			return sIdSetTemp;
		}
		/// <summary>
		/// Distinct workflow ids the person can read, returned as an IN-clause string.
		/// </summary>
		[Wasabi.Runtime.CodeGenerator("memoizable", "Workflow,Person")]
		[Wasabi.Runtime.UseAlias]
		internal string RawSQLUsersReadableWorkflows(int? ixPerson = null)
		{
			string RawSQLUsersReadableWorkflows = null;
			CPerson zPerson = default(CPerson);
			ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			// Reuses the cached current person when the ids match; any other id is loaded
			// separately.
			zPerson = ixPerson.Value == GetPersonID() ? GetMe() : CPerson.GetPerson(ixPerson.Value);
			query = new ObdaLor.DrataRa.Database.CSelectQuery("Workflow");
			query.Distinct = true;
			query.AddSelect("Workflow.ixWorkflow");
			// An admin of any project gets every workflow, with no project or fDeleted filter.
			// Everyone else, including an unloaded person, is limited to non-deleted workflows of
			// readable, non-deleted projects.
			if (zPerson == null || ! zPerson.IsAdminOfAny(ACLSection.Project))
			{
				query.AddInnerJoin(ACL_PROJECT_SECTION_NAME, "Workflow.ixWorkflow = Project.ixWorkflow");
				query.AddWhere(Wasabi.Runtime.Strings.FormatString("Project.ixProject IN ({0})", SQLUsersProjects(((int) ACLPermission.Read), ixPerson)));
				query.AddWhere("Project.fDeleted = 0");
				query.AddWhere("Workflow.fDeleted = 0");
			}
			RawSQLUsersReadableWorkflows = query.GetCommand().ExecuteInClause();
			return RawSQLUsersReadableWorkflows;
		}
		/// <summary>
		/// Template counterpart of RawSQLUsersReadableWorkflows. Admins of any wiki see all
		/// templates; others are limited to templates of readable, non-deleted wikis.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Template,Person")]
		internal string RawSQLUsersReadableTemplates(int? ixPerson = null)
		{
			string RawSQLUsersReadableTemplates = null;
			CPerson zPerson = default(CPerson);
			ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			zPerson = ixPerson.Value == GetPersonID() ? GetMe() : CPerson.GetPerson(ixPerson.Value);
			query = new ObdaLor.DrataRa.Database.CSelectQuery("Template");
			query.Distinct = true;
			query.AddSelect("Template.ixTemplate");
			if (zPerson == null || ! zPerson.IsAdminOfAny(ACLSection.Wiki))
			{
				query.AddInnerJoin(ACL_WIKI_SECTION_NAME, "Template.ixTemplate = Wiki.ixTemplate");
				query.AddWhere(Wasabi.Runtime.Strings.FormatString("Wiki.ixWiki IN ({0})", SQLUsersWikis(((int) ACLPermission.Read), ixPerson)));
				query.AddWhere("Wiki.fDeleted = 0");
				query.AddWhere("Template.fDeleted = 0");
			}
			RawSQLUsersReadableTemplates = query.GetCommand().ExecuteInClause();
			return RawSQLUsersReadableTemplates;
		}
		/// <summary>
		/// Asks the security token whether the current person has read on any project; the Write
		/// variant below follows the same pattern.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal bool RawCanReadAtLeastOneProject()
		{
			return GetSecurityToken().AssertAny(ACLSection.Project, ((int) ACLPermission.Read));
		}
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal bool RawCanWriteAtLeastOneProject()
		{
			return GetSecurityToken().AssertAny(ACLSection.Project, ((int) ACLPermission.Write));
		}
		/// <summary>
		/// True if the person can write to some project, public submission is allowed, or some
		/// community project grants write.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal bool RawCanCreateInAtLeastOneProject()
		{
			return (CanWriteAtLeastOneProject() || AllowPublicSubmission(- 1) || CProject.AllowAnyCommunityAccess(GetPersonID(), ((int) ACLPermission.Write)));
		}
		/// <summary>
		/// Site admins can always see cases. The current person goes through the security token.
		/// For anyone else, the project id list for read must hold more than one item.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Project,Person")]
		internal bool RawCanSeeCases(int? ixPerson = null)
		{
			bool RawCanSeeCases = false;
			if (! ixPerson.HasValue)
			{
				ixPerson = GetPersonID();
			}
			if (IsAdmin(ixPerson))
			{
				RawCanSeeCases = true;
			}
			else
			{
				if (ixPerson.Value == GetPersonID())
				{
					RawCanSeeCases = GetSecurityToken().AssertAny(ACLSection.Project, ((int) ACLPermission.Read));
				}
				else
				{
					RawCanSeeCases = ItemCount(GetPermissionManager().GetSectionIDsForPerson(ACLSection.Project, ixPerson.Value, ((int) ACLPermission.Read))) > 1;
				}
			}
			return RawCanSeeCases;
		}
		/// <summary>
		/// A missing ixPerson becomes int.MinValue, which this method treats as the current person.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Person")]
		internal bool RawIsAdmin(int? ixPerson = null)
		{
			CPerson zPerson = default(CPerson);
			bool RawIsAdmin = false;
			if (! ixPerson.HasValue)
			{
				ixPerson = int.MinValue;
			}
			RawIsAdmin = false;
			// When the configuration is unavailable, every caller counts as admin.
			if (! g_config.Available())
			{
				RawIsAdmin = true;
			}
			else
			{
				// An explicit -1 is never admin.
				if (int.MinValue != ixPerson.Value && ixPerson.Value == - 1)
				{
                    return RawIsAdmin;
				}
				if (ixPerson.Value == int.MinValue || ixPerson.Value == GetPersonID())
				{
					// The current person relies on g_fAdmin, set by GetPersonID, and must also be
					// a normal user.
					RawIsAdmin = g_fAdmin && IsNormalUser();
				}
				else
				{
					zPerson = new CPerson();
					// A person whose permissions fail to load is not admin.
					if (zPerson.LoadPermissions(ixPerson.Value))
					{
						RawIsAdmin = zPerson.fAdministrator;
					}
				}
			}
			return RawIsAdmin;
		}
		/// <summary>
		/// Keeps int.MinValue as the current-person marker so IsAdmin takes the cached g_fAdmin
		/// path.
		/// </summary>
		internal bool IsSiteAdmin(int? ixPerson = null)
		{
			bool IsSiteAdmin = false;
			if (! ixPerson.HasValue)
			{
				ixPerson = int.MinValue;
			}
			IsSiteAdmin = IsAdmin(ixPerson);
			return IsSiteAdmin;
		}
		internal bool IsProjectAdmin(int ixProject, int? ixPerson = null)
		{
			return IsSectionAdmin(ACLSection.Project, ixProject, ixPerson);
		}
		internal bool IsDiscussGroupAdmin(int ixDiscussGroup, int? ixPerson = null)
		{
			return IsSectionAdmin(ACLSection.DiscussGroup, ixDiscussGroup, ixPerson);
		}
		internal bool IsWikiAdmin(int ixWiki, int? ixPerson = null)
		{
			return IsSectionAdmin(ACLSection.Wiki, ixWiki, ixPerson);
		}
		/// <summary>
		/// True only when the person administers every wiki listed for the template; a template
		/// with no wikis gives true. Stops at the first wiki that fails, and the finally block
		/// closes the list whenever it was opened.
		/// </summary>
		internal bool IsTemplateAdmin(int ixTemplate, int? ixPerson = null)
		{
			Wasabi.Runtime.Error zErr = new Wasabi.Runtime.Error();
			CWiki zWiki = default(CWiki);
			bool zWiki_open = false;
			bool IsTemplateAdmin = false;
			try
			{
				zWiki = new CWiki();
				zWiki.ListNow(default(bool?), null, "ixTemplate = @ixTemplate", new ObdaLor.DrataRa.Database.CNamedQueryParam[]{new ObdaLor.DrataRa.Database.CNamedQueryParam("ixTemplate", ixTemplate, "I")});
				zWiki_open = true;
				while (zWiki.MoveNext())
				{
					if (! IsSectionAdmin(ACLSection.Wiki, zWiki.ixWiki, ixPerson))
					{
						IsTemplateAdmin = false;
                        return IsTemplateAdmin;
					}
				}
				IsTemplateAdmin = true;
			}
			finally
			{
				if (zWiki_open)
				{
					zWiki.CloseList();
				}
			}
			return IsTemplateAdmin;
		}
		/// <summary>
		/// Depends only on site admin; ixMailbox plays no part.
		/// </summary>
		internal bool IsMailboxAdmin(int ixMailbox, int? ixPerson = null)
		{
            return IsSiteAdmin(ixPerson);
		}
		/// <summary>
		/// Site admins pass every section. Otherwise the current person is checked through the
		/// security token. Another person passes only when QueryForPerson returns exactly
		/// Administer.
		/// </summary>
		[Wasabi.Runtime.UseAlias]
		[Wasabi.Runtime.CodeGenerator("memoizable", "Person,Project,Wiki,DiscussGroup,Group")]
		internal bool RawIsSectionAdmin(ACLSection aclSect, int ixSection, int? ixPerson = null)
		{
			CPermissionManager pm = null;
			bool RawIsSectionAdmin = false;
			if (! ixPerson.HasValue)
			{
				ixPerson = int.MinValue;
			}
			RawIsSectionAdmin = IsAdmin(ixPerson);
			if (! RawIsSectionAdmin)
			{
				if (int.MinValue == ixPerson.Value || ixPerson.Value == GetPersonID())
				{
					RawIsSectionAdmin = GetSecurityToken().Assert(aclSect, ixSection, ((int) ACLPermission.Administer));
				}
				else
				{
					pm = GetPermissionManager();
					if (! RawIsSectionAdmin)
					{
						RawIsSectionAdmin = pm.QueryForPerson(aclSect, ixSection, ixPerson.Value) == ((int) ACLPermission.Administer);
					}
				}
			}
			return RawIsSectionAdmin;
		}
        /// <summary>
        /// Checks in turn site admin, project admin, then, unless told otherwise, discussion group
        /// and wiki admin. It stops at the first match; fIncludeWikiAndDiscuss defaults to true.
        /// </summary>
        internal bool IsAnyKindOfAdmin(bool? fIncludeWikiAndDiscuss = null)
		{
			bool fAdmin = false;
			bool IsAnyKindOfAdmin = false;
			if (! fIncludeWikiAndDiscuss.HasValue)
			{
				fIncludeWikiAndDiscuss = true;
			}
			fAdmin = IsAdmin();
			if (! fAdmin)
			{
				fAdmin = GetSecurityToken().AssertAny(ACLSection.Project, ((int) ACLPermission.Administer));
			}
			if (fIncludeWikiAndDiscuss.Value)
			{
				if (! fAdmin)
				{
					fAdmin = GetSecurityToken().AssertAny(ACLSection.DiscussGroup, ((int) ACLPermission.Administer));
				}
				if (! fAdmin)
				{
					fAdmin = GetSecurityToken().AssertAny(ACLSection.Wiki, ((int) ACLPermission.Administer));
				}
			}
			IsAnyKindOfAdmin = fAdmin;
			return IsAnyKindOfAdmin;
		}
		/// <summary>
		/// Closes the recordset and sets the caller's variable to null through ref. Errors from
		/// Close are loaded into zErr and then cleared, so they never reach the caller. A null
		/// recordset is left as it is.
		/// </summary>
		internal void CloseRS(ref Wasabi.Runtime.ADO.RecordSet rs)
		{
			Wasabi.Runtime.Error zErr = new Wasabi.Runtime.Error();
			System.Exception e = default(System.Exception);
			zErr.Resume = true;
			try
			{
				if (rs != null)
				{
					try
					{
						rs.Close();
					}
					catch (System.Exception e2)
					{
                        e =e2;
						zErr.LoadFromException(e);
					}
					try
					{
						rs = null;
					}
					catch (System.Exception e2)
					{
                        e = e2;
						zErr.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e2)
			{
                e = e2;
				zErr.Resume = true;
				if (zErr.Resume)
				{
					zErr.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			zErr.Resume = false;
			zErr.Clear();
		}
		/// <summary>
		/// Clears caches matched by the recordset's SQL source before saving; the clear level
		/// defaults to CacheClear.All.
		/// </summary>
		[Wasabi.Runtime.SuppressUsageWarning]
		internal void UpdateRS(Wasabi.Runtime.ADO.RecordSet rs, CacheClear? nCacheClearLevel = null)
		{
			if (! nCacheClearLevel.HasValue)
			{
				nCacheClearLevel = CacheClear.All;
			}
            ClearBySQL(rs.Source, true, nCacheClearLevel);
			rs.Update();
		}
		internal Wasabi.Runtime.ADO.RecordSet GetRS()
		{
			return new Wasabi.Runtime.ADO.RecordSet();
		}
		/// <summary>
		/// The body is empty, so neither this nor CommitTransaction touches the connection.
		/// </summary>
		internal void BeginTransaction(Wasabi.Runtime.ADO.Connection db)
		{
		}
		internal void CommitTransaction(Wasabi.Runtime.ADO.Connection db)
		{
		}
		/// <summary>
		/// Same as UrlEncode on the whole string.
		/// </summary>
		[Wasabi.Runtime.ExecuteAnywhere]
		internal string FBUrlPathEncode(string s)
		{
			return UrlEncode(s);
		}
		/// <summary>
		/// Turns back only six escapes: ?, #, &amp;, +, : and @. For example, "a%3Fb%40c" becomes
		/// "a?b@c", while "%20" stays as it is.
		/// </summary>
		internal string FBUrlPathUnencode(string s)
		{
			return Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(s, "%3F", "?"), "%23", "#"), "%26", "&"), "%2B", "+"), "%3A", ":"), "%40", "@");
		}
		/// <summary>
		/// Passes the string straight to Server.UrlPathEncode.
		/// </summary>
		internal string UrlPathEncodeBroken(string s)
		{
			return Server.UrlPathEncode(s);
		}
		/// <summary>
		/// Removes invalid file-name characters first, then invalid path characters from what
		/// remains.
		/// </summary>
		internal string RemoveInvalidPathAndFileNameChars(string s)
		{
			return RemoveInvalidPathChars(RemoveInvalidFileNameChars(s));
		}
		internal string RemoveInvalidPathChars(string s)
		{
			return RemoveCharsFromString(s, System.IO.Path.GetInvalidPathChars());
		}
		internal string RemoveInvalidFileNameChars(string s)
		{
			return RemoveCharsFromString(s, System.IO.Path.GetInvalidFileNameChars());
		}
	}
}
