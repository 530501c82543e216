/*
 * Keeps per-request state for the current person, their filters, the people and projects they can
 * see or write to, and their permission token, along with memoized person lookups and an LDAP
 * search entry point. Most getters load their value on first use into a field and return that
 * field afterwards. ClearMe, the Refresh methods and the *_was methods null those fields so the
 * next call rebuilds them. The memoized wrappers hash FB_LANGUAGE plus the arguments into a
 * fragment cache key and fall back to the Raw method on a miss or when no fragment cache exists.
 */
using System;
using Object = System.Object;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// Returns two arrays matched by position: index 0 holds cache key names and index 1 holds
		/// each key's dependency list, so entries must be added or removed in both arrays together.
		/// For example, "GetCPerson" pairs with "Person" and "CPermissionToken_InternalGetSToken"
		/// with "DiscussGroup,Mailbox,Project,Wiki,Person", the same strings those wrappers pass to
		/// Store. An empty string means the key lists no dependency.
		/// </summary>
		internal string[][] GetFragmentCacheKeyAndDependencyArrays()
		{
			string[] KeyNames = null;
			string[] Dependencies = null;
			String[][] KeyNamesAndDependencies = null;
			KeyNames = new string[]{"NavMainLinksCacheable", "SearchHistory", "GetViews", "GetView", "MainMenuListFiltersOldVersion", "GetStatusEditInfo", "JSRgSnippet", "AllSimsCache", "RawAllSimsCache", "AllTasks", "RawAllTasks", "GetCachedFixFor", "ActiveFixForDict", "FixForExecutionOrder", "FixForDateOrder", "EBSDelayInheritance", "EBSSoftDepsFromProject", "CountFavorites", "GetixDocListFavorites", "GenerateStaticBugViewFieldMapping", "JSDBCacheKey", "GenerateJSDBCacheable", "DlgListOfNamesImpl", "DlgListOfProjects", "DlgListOfAreasImpl", "DlgListOfFixFors", "DiscussRSS", "SQLUsersProjects", "SQLCommunityUsersProjects", "SQLUsersWikis", "SQLUsersDiscussGroups", "SQLUsersPeople", "SQLUsersWritableWorkflows", "SQLUsersWritableTemplates", "SQLUsersReadableWorkflows", "SQLUsersReadableTemplates", "CanReadAtLeastOneProject", "CanWriteAtLeastOneProject", "CanCreateInAtLeastOneProject", "CanSeeCases", "IsAdmin", "IsSectionAdmin", "CanSendEmail", "GetProject", "FB_CASE_InSiteLanguage", "MemoizeMe1", "MemoizeMe2", "MemoizeMe3", "MemoizeMe4", "MemoizeObj", "GetCPerson", "FindPersonByName", "CPermissionToken_InternalGetSToken", "GetCProject", "CategoryNextIOrder", "GetCategoryByName", "GetCategoryByPluralName", "GetCCategory", "GetCFixFor", "GetCStatus", "GetCStatusByName", "StatusNextIOrder", "StatusResolvedInClause", "StatusActiveInClause", "GetReadonlyDiscussGroup", "GetDiscussSpamFilterClause", "GetDiscussSpamFilterClauseAllAreas", "GetNotSpammerClause", "GetWorkingScheduleDict", "RawGetWorkingScheduleDict", "GetFutureHolidays", "GetAllFutureHolidays", "RawGetAllFutureHolidays", "CalculateDt", "SQLVisibleFilterClauses", "WikiPageLinkClass", "GetEstimator", "GetEstimatorDict", "GetCachedEstimatorDict", "GetRegex", "GetCWorkflow", "GetCWorkflowByName", "GetCWorkflowRule", "FindPrimaryContact", "ObdaLor.DrataRa.CPermissionManager.GetPersonIDsForPerson"};
			Dependencies = new string[]{"Filter, Project, DiscussGroup, Wiki", "SearchLog", "", "", "Filter, Project", "Status,Category", "Snippet", "FixFor,FixForDependency,WorkingSchedule", "FixFor,FixForDependency,Holiday,WorkingSchedule", "FixFor,FixForDependency", "FixFor,FixForDependency", "FixFor,FixForDependency", "FixFor,FixForDependency", "FixFor,FixForDependency", "FixFor,FixForDependency", "", "", "", "", "", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule", "Person", "Project, Person", "Area, Project", "FixFor", "DiscussTopic, DiscussGroup, Person", "Project,Person", "Project,Person", "Wiki,Person", "DiscussGroup,Person", "Person", "Workflow,Person", "Template,Person", "Workflow,Person", "Template,Person", "Project,Person", "Project,Person", "Project,Person", "Project,Person", "Person", "Person,Project,Wiki,DiscussGroup,Group", "Mailbox", "Project", "Setting", "", "", "TestDependency", "TestDependency2", "", "Person", "Person", "DiscussGroup,Mailbox,Project,Wiki,Person", "Project", "Category", "Category", "Category", "Category", "FixFor", "Status", "Status", "Status", "Status", "Status", "DiscussGroup", "", "", "", "WorkingSchedule,ProjectPercentTime", "WorkingSchedule,ProjectPercentTime", "Holiday", "Holiday", "Holiday", "WorkingSchedule,Holiday", "ACL", "", "Person", "Person", "Person", "", "Workflow", "Workflow", "WorkflowRule", "Project,Area", "Person"};
			KeyNamesAndDependencies = new String[][]{KeyNames, Dependencies};
			return KeyNamesAndDependencies;
		}
		
		/// <summary>
		/// The body is empty, so calling it has no effect.
		/// </summary>
		internal void CFragmentCache_was()
		{
		}


		/// <summary>
		/// Builds the current person once and keeps it in g_me until ClearMe or CPerson_was nulls
		/// it. Person ID -2 maps to the maintenance service person instead of a database row.
		/// </summary>
		internal CPerson GetMe()
		{
			CPerson RETURN = null;
			if (g_me == null)
			{
				if (GetPersonID() == -2)
				{
					g_me = CPerson.GetMaintenanceServicePerson();
				}
				else
				{
					g_me = new CPerson();
					try
					{
						g_me.Load(GetPersonID());
						// Writes the activity time only when the stored one is more than 60
						// seconds old. A last activity 45 s ago causes no write, while one 90 s
						// ago is stamped with now.
						if (Dates.DateDiff("s", g_me.dtLastActivity, Dates.UTCNow(), null, null) > 60)
						{
							g_me.SetDtLastActivity(Dates.UTCNow());
						}
					}
					catch (System.Exception)
					{
						// If Load or the activity update throws, the exception is swallowed and a
						// minimal load of the same ID is used, so callers still get a person
						// object.
						g_me.LoadMinimal(GetPersonID());
					}
				}
			}
			RETURN = g_me;
			return RETURN;
		}



		/// <summary>
		/// Loads the current filter on first use. SetMyFilter can replace it, and ClearMe drops it.
		/// </summary>
		internal CFilter GetMyFilter()
		{
			CFilter RETURN = null;
			if (g_my_filter == null)
			{
				g_my_filter = new CFilter();
				g_my_filter.LoadCurrent(null);
			}
			RETURN = g_my_filter;
			return RETURN;
		}



		/// <summary>
		/// Only replaces g_my_filter. A saved filter already cached in g_my_saved_filter stays as
		/// it was until ClearMe or CPerson_was.
		/// </summary>
		internal void SetMyFilter(CFilter oFilter)
		{
			g_my_filter = oFilter;
		}



		/// <summary>
		/// Looks up the saved filter by the current filter's name. Calling GetMyFilter here also
		/// loads and caches the current filter if it was not loaded yet.
		/// </summary>
		internal CFilter GetMySavedFilter()
		{
			CFilter RETURN = null;
			CFilter oFilter = null;
			if (g_my_saved_filter == null)
			{
				oFilter = GetMyFilter();
				g_my_saved_filter = new CFilter();
				g_my_saved_filter.LoadByName(oFilter.sFilterName, null);
			}
			RETURN = g_my_saved_filter;
			return RETURN;
		}



		/// <summary>
		/// Resets only the person and filter caches. The visible-people sets, writable projects,
		/// permission manager and security token are reset elsewhere, by CPerson_was and
		/// RefreshSecurityToken.
		/// </summary>
		internal void ClearMe()
		{
			g_me = null;
			g_my_filter = null;
			g_my_saved_filter = null;
		}



		/// <summary>
		/// -1 marks "not looked up yet". The result is the lowest-numbered non-deleted
		/// administrator; if that query gives a value below 1, the lowest-numbered non-deleted
		/// person is used instead. A final 0 is cached as well, because only -1 triggers a lookup.
		/// </summary>
		internal int GetAnyAdmin()
		{
			CCmd cmd = null;
			int RETURN = 0;
			if (!__GetAnyAdmin_ixFailSafeAdmin_inited)
			{
				__GetAnyAdmin_ixFailSafeAdmin = -1;
				__GetAnyAdmin_ixFailSafeAdmin_inited = true;
			}
			if (__GetAnyAdmin_ixFailSafeAdmin == -1)
			{
				cmd = GetCmd("SELECT MIN(ixPerson) FROM Person WHERE fDeleted = 0 AND fAdministrator = 1", "");
				__GetAnyAdmin_ixFailSafeAdmin = cmd.ExecuteScalarInt32(0);
				if (__GetAnyAdmin_ixFailSafeAdmin < 1)
				{
					cmd = GetCmd("SELECT MIN(ixPerson) FROM Person WHERE fDeleted = 0", "");
					__GetAnyAdmin_ixFailSafeAdmin = cmd.ExecuteScalarInt32(0);
				}
			}
			RETURN = __GetAnyAdmin_ixFailSafeAdmin;
			return RETURN;
		}



		/// <summary>
		/// Returns the person's subscribed IDs as a comma-separated string, reading the column
		/// chosen by the type. For example, bug subscriptions 5 and 9 give "5,9". Types other than
		/// the three handled throw ArgumentException.
		/// </summary>
		internal string GetSubscriptions(int ixPerson, SubscriptionType nType)
		{
			string RETURN = null;
			string sSQL = null;
			CCmd cmd = null;
			System.Text.StringBuilder oSB = null;
			RecordSet rs = null;
			string sRet = null;
			SubscriptionType typeSelected = SubscriptionType.Bug;
			typeSelected = nType;
			if (typeSelected == SubscriptionType.WikiPage)
			{
				sSQL = "SELECT ixWikiPage AS ix from Subscriptions WHERE ixWikiPage <> 0 AND ixPerson = ?";
			}
			else
			{
				if (typeSelected == SubscriptionType.Bug)
				{
					sSQL = "SELECT ixBug AS ix from Subscriptions WHERE ixBug <> 0 AND ixPerson = ?";
				}
				else
				{
					if (typeSelected == SubscriptionType.DiscussTopic)
					{
						sSQL = "SELECT ixDiscussTopic AS ix FROM Subscriptions WHERE ixDiscussTopic <> 0 AND ixPerson = ?";
					}
					else
					{
						throw new ArgumentException("Invalid subscription type.");
					}
				}
			}
			cmd = GetCmd(sSQL, "I");
			cmd.SetParam(1,ixPerson);
			oSB = new System.Text.StringBuilder();
			rs = cmd.Execute(null);
			while (rs.EOF != true)
			{
				oSB.Append((int)rs["ix"].Value);
				rs.MoveNext();
				// The comma is appended after MoveNext and only when rows remain, so commas fall
				// only between IDs.
				if (rs.EOF != true)
				{
					oSB.Append(",");
				}
			}
			CloseRS(ref rs);
			sRet = oSB.ToString();
			// An empty result becomes "-1", so callers always get a non-empty list.
			if (Strings.Len(sRet) == 0)
			{
				sRet = "-1";
			}
			RETURN = sRet;
			return RETURN;
		}



		/// <summary>
		/// Uses the same -1 sentinel as GetAnyAdmin. The count of non-deleted administrators is
		/// queried once, and a count of 0 is cached too.
		/// </summary>
		internal int AdminCount()
		{
			CCmd cmd = null;
			int RETURN = 0;
			if (!__AdminCount_ixAdminCount_inited)
			{
				__AdminCount_ixAdminCount = -1;
				__AdminCount_ixAdminCount_inited = true;
			}
			if (__AdminCount_ixAdminCount == -1)
			{
				cmd = GetCmd("SELECT COUNT(*) FROM Person WHERE fDeleted = 0 AND fAdministrator = 1", "");
				__AdminCount_ixAdminCount = cmd.ExecuteScalarInt32(0);
			}
			RETURN = __AdminCount_ixAdminCount;
			return RETURN;
		}



		/// <summary>
		/// Builds two sets keyed by person ID as a string. SQLUsersPeople returns the visible list
		/// and fills sAssignablePeople through the ref parameter. For an unauthenticated request
		/// both sets are created empty, so IsVisible and IsAssignable return false. The sets are
		/// rebuilt only after CPerson_was nulls them.
		/// </summary>
		internal void InitVisiblePeople()
		{
			string sAssignablePeople = null;
			string sVisiblePeople = null;
			string p = null;
			string pAssignablePeople = null;
			if (g_VisiblePeople == null)
			{
				g_VisiblePeople = new WasabiDictionary<bool>();
				g_AssignablePeople = new WasabiDictionary<bool>();
				if (IsAuthenticated())
				{
					sVisiblePeople = SQLUsersPeople(ref sAssignablePeople, null);
					foreach (string sVisibleItem in Strings.Split(sVisiblePeople, ",", null, null))
					{
						p = sVisibleItem;
						g_VisiblePeople[Conversion.CStr(p)] = true;
					}
					foreach (string sAssignableItem in Strings.Split(sAssignablePeople, ",", null, null))
					{
						pAssignablePeople = sAssignableItem;
						g_AssignablePeople[Conversion.CStr(pAssignablePeople)] = true;
					}
				}
			}
		}



		/// <summary>
		/// Fills the set from the ID list SQLUsersProjects returns for argument 2, but only when
		/// IsAnyUser is true; otherwise the set stays empty. It is built once until CPerson_was
		/// nulls it.
		/// </summary>
		internal void InitWritableProjects()
		{
			string p = null;
			if (g_WritableProjects == null)
			{
		  		g_WritableProjects = new WasabiDictionary<bool>();

				if (IsAnyUser())
				{
					foreach (string sProjectItem in Strings.Split(SQLUsersProjects(2, null), ",", null, null))
					{
						p = sProjectItem;
						g_WritableProjects[p] = true;
					}
				}
			}
		}



		/// <summary>
		/// ID 1 is excluded even when it appears in the assignable list, so IsAssignable(1) is
		/// false.
		/// </summary>
		internal bool IsAssignable(int ix)
		{
			bool RETURN = false;
			InitVisiblePeople();
			RETURN = g_AssignablePeople.Exists(Conversion.CStr(ix)) && !(1 == ix);
			return RETURN;
		}



		/// <summary>
		/// Keys are stored as strings, so the int is converted with CStr before the lookup.
		/// </summary>
		internal bool IsVisible(int ix)
		{
			bool RETURN = false;
			InitVisiblePeople();
			RETURN = g_VisiblePeople.Exists(Conversion.CStr(ix));
			return RETURN;
		}



		/// <summary>
		/// Builds the writable set on first use, then checks the project ID in its string form.
		/// </summary>
		internal bool IsProjectWritable(int ix)
		{
			bool RETURN = false;
			InitWritableProjects();
			RETURN = g_WritableProjects.Exists(Conversion.CStr(ix));
			return RETURN;
		}



		/// <summary>
		/// Loads a separate CPerson instance rather than g_me, sets the working-on case and commits
		/// with CacheClear.None. It returns false when the load fails; otherwise it returns the
		/// commit result.
		/// </summary>
		internal bool SetWorkingOn(int ixPerson, int ixBug)
		{
			CPerson oPerson = null;
			bool RETURN = false;
			oPerson = new CPerson();
			if (oPerson.Load(ixPerson))
			{
				oPerson.ixBugWorkingOn = ixBug;
				RETURN = oPerson.CommitWithCacheClearLevel(CacheClear.None);
			}
			return RETURN;
		}



		/// <summary>
		/// Uncached loader behind GetCPerson. -2 gives the maintenance service person, any other
		/// value below 1 gives null, and an ID that fails to load also gives null.
		/// </summary>
		[ReturnsObject]
		[CodeGeneratorAttribute("memoizable", "Person")]
		[CodeGeneratorAttribute("memoizable", "Person")]
		[UseAlias]
        internal CPerson RawGetCPerson(int ixPerson)
		{
			CPerson oPerson = null;
			CPerson RETURN = null;
			if (ixPerson == -2)
			{
				RETURN = CPerson.GetMaintenanceServicePerson();
			}
			else if (ixPerson < 1)
			{
				RETURN = null;
			}
			else
			{
				oPerson = new CPerson();
				RETURN = oPerson.Load(ixPerson) ? oPerson : null;
			}
			return RETURN;
		}



		/// <summary>
		/// Uncached loader behind FindPersonByName. It matches the full name exactly and returns -1
		/// for an empty name or when no row is found.
		/// </summary>
		[CodeGeneratorAttribute("memoizable", "Person")]
		[UseAlias]
		[CodeGeneratorAttribute("memoizable", "Person")]
		internal int RawFindPersonByName(string sFullName)
		{
			CCmd cmd = null;
			int RETURN = 0;
			RETURN = -1;
			if (Strings.Len(sFullName) > 0)
			{
				cmd = GetCmd("SELECT ixPerson   FROM Person  WHERE sFullName = ?", "S");
				cmd.SetParam(1,sFullName);
				RETURN = cmd.ExecuteScalarInt32(-1);
			}
			return RETURN;
		}



		/// <summary>
		/// Memoized wrapper around RawGetCPerson. For ixPerson 7 the key is the MD5 of FB_LANGUAGE
		/// + ":7", stored under "GetCPerson" with the "Person" dependency. Without a fragment cache
		/// it calls the raw method every time.
		/// </summary>
		internal CPerson GetCPerson(int ixPerson)
		{
			string sKeyName = null;
			string sKey = null;
			Object oReturnValue = null;
			string sCacheKeyList = null;
			CPerson RETURN = null;
			sKeyName = "GetCPerson";
			sKey = Strings.Join(new Object[]{ixPerson}, ",");
			if (g_oFragmentCache == null)
			{
				oReturnValue = RawGetCPerson(ixPerson);
			}
			else
			{
				sCacheKeyList = MD5Hash(FB_LANGUAGE + ":" + sKey);
				if (g_oFragmentCache.Retrieve(sKeyName, sCacheKeyList, ref oReturnValue, 1, false) != true)
				{
					oReturnValue = RawGetCPerson(ixPerson);
					g_oFragmentCache.Store(sKeyName, sCacheKeyList, oReturnValue, "Person", 1, false);
				}
			}
			RETURN = (CPerson)oReturnValue;
			return RETURN;
		}



		/// <summary>
		/// Same caching scheme as GetCPerson, keyed on the name. CLng turns the cached object back
		/// into an int.
		/// </summary>
		internal int FindPersonByName(string sFullName)
		{
			string sKeyName = null;
			string sKey = null;
			Object oReturnValue = null;
			string sCacheKeyList = null;
			int RETURN = 0;
			sKeyName = "FindPersonByName";
			sKey = Strings.Join(new Object[]{sFullName}, ",");
			if (g_oFragmentCache == null)
			{
				oReturnValue = RawFindPersonByName(sFullName);
			}
			else
			{
				sCacheKeyList = MD5Hash(FB_LANGUAGE + ":" + sKey);
				if (g_oFragmentCache.Retrieve(sKeyName, sCacheKeyList, ref oReturnValue, 1, false) != true)
				{
					oReturnValue = RawFindPersonByName(sFullName);
					g_oFragmentCache.Store(sKeyName, sCacheKeyList, oReturnValue, "Person", 1, false);
				}
			}
			RETURN = Conversion.CLng(oReturnValue);
			return RETURN;
		}


		/// <summary>
		/// Runs once, guarded by the flag; later calls return at once. It clears the person and
		/// filter caches plus the visible-people, assignable-people and writable-project sets.
		/// </summary>
		internal void CPerson_was()
		{
			if (CPerson_wasHasRun)
			{
				return;
			}
			CPerson_wasHasRun = true;
			g_me = null;
			g_my_filter = null;
			g_my_saved_filter = null;
			g_VisiblePeople = null;
			g_AssignablePeople = null;
			g_WritableProjects = null;
		}


		/// <summary>
		/// Maps a section to its ACL section name constant, which is the name written into
		/// permission token strings. Any other value returns null.
		/// </summary>
		[ExecuteAnywhere]
		internal string NameFromACLSection(ACLSection aclSect)
		{
			string sSectionName = null;
			ACLSection sectionSelected = ACLSection.Project;
			sectionSelected = aclSect;
			if (sectionSelected == ACLSection.Project)
			{
				sSectionName = ACL_PROJECT_SECTION_NAME;
			}
			else
			{
				if (sectionSelected == ACLSection.DiscussGroup)
				{
					sSectionName = ACL_DISCUSS_GROUP_SECTION_NAME;
				}
				else
				{
					if (sectionSelected == ACLSection.Mailbox)
					{
						sSectionName = ACL_MAILBOX_SECTION_NAME;
					}
					else
					{
						if (sectionSelected == ACLSection.Wiki)
						{
							sSectionName = ACL_WIKI_SECTION_NAME;
						}
					}
				}
			}
			return sSectionName;
		}



		/// <summary>
		/// Same mapping as NameFromACLSection, but returns the translated display string; any other
		/// value returns null.
		/// </summary>
		internal string TranslatedNameFromACLSection(ACLSection aclSect)
		{
			string sSectionName = null;
			ACLSection sectionSelected = ACLSection.Project;
			sectionSelected = aclSect;
			if (sectionSelected == ACLSection.Project)
			{
				sSectionName = FB_PROJECT;
			}
			else
			{
				if (sectionSelected == ACLSection.DiscussGroup)
				{
					sSectionName = FB_DISCUSSION_GROUP;
				}
				else
				{
					if (sectionSelected == ACLSection.Mailbox)
					{
						sSectionName = FB_MAILBOX;
					}
					else
					{
						if (sectionSelected == ACLSection.Wiki)
						{
							sSectionName = FB_WIKI;
						}
					}
				}
			}
			return sSectionName;
		}



		/// <summary>
		/// Creates the manager on first use. RefreshPermissionManager, RefreshSecurityToken and
		/// CPermissionManager_was null it so it is rebuilt.
		/// </summary>
		internal CPermissionManager GetPermissionManager()
		{
			CPermissionManager RETURN = null;
			if (g_pm == null)
			{
				g_pm = new CPermissionManager();
			}
			RETURN = g_pm;
			return RETURN;
		}



		internal void RefreshPermissionManager()
		{
			g_pm = null;
		}



		/// <summary>
		/// Uses string ==, so the match is exact and case-sensitive against the four section name
		/// constants.
		/// </summary>
		internal bool IsValidSectionName(string sSectionName)
		{
			bool RETURN = false;
			string sNameSelected = null;
			sNameSelected = sSectionName;
			if (sNameSelected == ACL_PROJECT_SECTION_NAME || sNameSelected == ACL_DISCUSS_GROUP_SECTION_NAME || sNameSelected == ACL_MAILBOX_SECTION_NAME || sNameSelected == ACL_WIKI_SECTION_NAME)
			{
				RETURN = true;
			}
			else
			{
				RETURN = false;
			}
			return RETURN;
		}



		/// <summary>
		/// Mailbox and any other value fall through to false.
		/// </summary>
		[ExecuteAnywhere]
		internal bool IsInheritedSection(ACLSection aclSect)
		{
			bool RETURN = false;
			switch (aclSect)
			{
				case ACLSection.Project:
				case ACLSection.Wiki:
				case ACLSection.DiscussGroup:
					RETURN = true;
					break;
				default:
					RETURN = false;
					break;
			}
			return RETURN;
		}



		/// <summary>
		/// For the current person the cached security token answers. Anyone else is queried through
		/// the permission manager and compared with &gt;=, so a queried level of 2 against a
		/// required level of 1 returns true.
		/// </summary>
		internal bool PersonHasPermission(int ixPerson, int ixEntity, ACLSection aclSect, int ACLPermissionLevel)
		{
			bool RETURN = false;
			if (ixPerson == GetPersonID())
			{
				RETURN = GetSecurityToken().Assert(aclSect, ixEntity, ACLPermissionLevel);
			}
			else
			{
				RETURN = GetPermissionManager().QueryForPerson(aclSect, ixEntity, ixPerson) >= ACLPermissionLevel;
			}
			return RETURN;
		}


		internal void CPermissionManager_was()
		{
			if (CPermissionManager_wasHasRun)
			{
				return;
			}
			CPermissionManager_wasHasRun = true;
			g_pm = null;
		}



		/// <summary>
		/// Loads the token for the current person ID on first use. RefreshSecurityToken drops both
		/// the token and the permission manager, so both are rebuilt together.
		/// </summary>
		internal CPermissionToken GetSecurityToken()
		{
			CPermissionToken RETURN = null;
			if (g_securitytoken == null)
			{
				g_securitytoken = new CPermissionToken();
				g_securitytoken.Load(GetPersonID());
			}
			RETURN = g_securitytoken;
			return RETURN;
		}



		internal void RefreshSecurityToken()
		{
			RefreshPermissionManager();
			g_securitytoken = null;
		}



		[CodeGeneratorAttribute("cacheable", "DiscussGroup,Mailbox,Project,Wiki,Person")]
		[CodeGeneratorAttribute("cacheable", "DiscussGroup,Mailbox,Project,Wiki,Person")]
		[UseAlias]
		internal string RawCPermissionToken_InternalGetSToken(int ixPerson)
		{
			System.Text.StringBuilder sb = null;
			CPermissionManager pm = null;
			string RETURN = null;
			sb = new System.Text.StringBuilder();
			pm = GetPermissionManager();
			if (IsNormalUser(ixPerson))
			{
				CPermissionToken_InternalSectionLoadByName(ACLSection.Project, sb, ixPerson, pm);
			}
			CPermissionToken_InternalSectionLoadByName(ACLSection.DiscussGroup, sb, ixPerson, pm);
			CPermissionToken_InternalSectionLoadByName(ACLSection.Wiki, sb, ixPerson, pm);
			RETURN = sb.ToString();
			return RETURN;
		}



		internal void CPermissionToken_InternalSectionLoadByName(ACLSection aclSect, System.Text.StringBuilder sb, int ixPerson, CPermissionManager pm)
		{
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			CCmd cmd = null;
			// Adds the two columns that CPermissionToken_InternalSectionLoad later reads by name,
			// iPermission and ixSection.
			query = pm.GetSectionsForPersonQuery(aclSect, ixPerson, 0);
			query.AddSelect("SectionID.iPermission");
			query.AddSelect("SectionID.ixSection");
			cmd = query.GetCommand();
			CPermissionToken_InternalSectionLoad(aclSect, sb, cmd.Execute(null));
		}



		/// <summary>
		/// Appends "{name|ixSection|permission}" for each row, then "[name|max]". Rows (3,2) and
		/// (8,4) give {N|3|2}{N|8|4}[N|4], where N is the section name. With no rows the max stays
		/// 0, giving "[N|0]". NullToZero turns null columns into 0, and the recordset is closed
		/// here.
		/// </summary>
		internal void CPermissionToken_InternalSectionLoad(ACLSection aclSect, System.Text.StringBuilder sb, RecordSet rs)
		{
			int iMax = 0;
			string sSecName = null;
			int p = 0;
			iMax = 0;
			sSecName = NameFromACLSection(aclSect);
			while (rs.EOF != true)
			{
				p = NullToZero(rs["iPermission"]);
				sb.Append("{" + sSecName + "|" + NullToZero(rs["ixSection"]) + "|" + p + "}");
				if (p > iMax)
				{
					iMax = p;
				}
				rs.MoveNext();
			}
			CloseRS(ref rs);
			sb.Append("[" + sSecName + "|" + iMax + "]");
		}



		/// <summary>
		/// Memoized wrapper around RawCPermissionToken_InternalGetSToken. It uses level 2 and the
		/// five-table dependency list, which must match the entry in
		/// GetFragmentCacheKeyAndDependencyArrays.
		/// </summary>
		internal string CPermissionToken_InternalGetSToken(int ixPerson)
		{
			string sKeyName = null;
			string sKey = null;
			Object oReturnValue = null;
			string sCacheKeyList = null;
			string RETURN = null;
			sKeyName = "CPermissionToken_InternalGetSToken";
			sKey = Strings.Join(new Object[]{ixPerson}, ",");
			if (g_oFragmentCache == null)
			{
				oReturnValue = RawCPermissionToken_InternalGetSToken(ixPerson);
			}
			else
			{
				sCacheKeyList = MD5Hash(FB_LANGUAGE + ":" + sKey);
				if (g_oFragmentCache.Retrieve(sKeyName, sCacheKeyList, ref oReturnValue, 2, false) != true)
				{
					oReturnValue = RawCPermissionToken_InternalGetSToken(ixPerson);
					g_oFragmentCache.Store(sKeyName, sCacheKeyList, oReturnValue, "DiscussGroup,Mailbox,Project,Wiki,Person", 2, false);
				}
			}
			RETURN = Conversion.CStr(oReturnValue);
			return RETURN;
		}


		/// <summary>
		/// Runs once, guarded by the flag, and only drops the security token.
		/// </summary>
		internal void CPermissionToken_was()
		{
			if (CPermissionToken_wasHasRun)
			{
				return;
			}
			CPermissionToken_wasHasRun = true;
			g_securitytoken = null;
		}



		/// <summary>
		/// Matches either the GetLDAPUserName form or the GetDomainUser form of the uid. The
		/// recordset is returned open, so the caller must close it.
		/// </summary>
		internal RecordSet GetLDAPUser(string sLDAPUid)
		{
			CCmd cmd = null;
			RecordSet RETURN = null;
			cmd = GetCmd("SELECT ixPerson FROM Person WHERE sLDAPUid = ? OR sLDAPUid = ?", "SS");
			cmd.SetParam(1,GetLDAPUserName(sLDAPUid));
			cmd.SetParam(2,GetDomainUser(sLDAPUid));
			RETURN = cmd.Execute(null);
			return RETURN;
		}


		/// <summary>
		/// Splits the server name on dots, maps each part through the lambda and joins the results
		/// with commas.
		/// </summary>
		internal string ActiveDirectoryDefaultDC(string sLDAPServer)
		{
			string[] aDNs = null;
			string[] aDNsDC = null;
			string RETURN = null;
			aDNs = Strings.Split(sLDAPServer, ".", null, null);
			aDNsDC = ObdaLor.Core.Arrays.MapString(aDNs, new Lambda_ActiveDirectoryDefaultDC_191().__Create(this));
			RETURN = Strings.Join(aDNsDC, ",");
			return RETURN;
		}



		// Search LDAP server for a given person.  Only login a user if
		// the person named in sPersonSearching exists and has the
		// password in sPassword.
		//
		// SearchResult contains 
		//    Path (the user name
		//    Properties.Item("FullName"
		//    Properties.Item("Mail"
		internal System.DirectoryServices.SearchResult FindLdap(string sPersonSearching, string sPassword, string sPerson, CLdapSettings[] rgldapSettings)
		{
			Wasabi.Runtime.Functional.Function<string,string,string,CLdapSettings[],System.DirectoryServices.SearchResult> Implementation = null;
			System.DirectoryServices.SearchResult RETURN = null;
			// Picks the Mono or the .NET implementation at run time on each call, then passes all
			// arguments through unchanged.
			Implementation = Information.IsRunningOnMono() ? new Wasabi.Runtime.Functional.Function<string,string,string,CLdapSettings[],System.DirectoryServices.SearchResult>(this.FindLdapMono) : new Wasabi.Runtime.Functional.Function<string,string,string,CLdapSettings[],System.DirectoryServices.SearchResult>(this.FindLdapDotNet);
			RETURN = Implementation(sPersonSearching, sPassword, sPerson, rgldapSettings);
			return RETURN;
		}


	
		/// <summary>
		/// Tries each settings entry in order, binding with the templated user name and the
		/// password. The first non-null search result clears errPassword and is returned. An
		/// exception stores its message in errPassword and moves on to the next entry. If no entry
		/// matches, the method returns null, and errPassword keeps the last exception message or
		/// its earlier value; an empty array returns null without touching it.
		/// </summary>
		internal System.DirectoryServices.SearchResult FindLdapMono(string sPersonSearching, string sPassword, string sPerson, CLdapSettings[] rgldapSettings)
		{
			CLdapSettings ldapSettings = null;
			System.DirectoryServices.DirectoryEntry de = null;
			System.DirectoryServices.SearchResult res = null;
			foreach (CLdapSettings ldapSettingsItem in rgldapSettings)
			{
				ldapSettings = ldapSettingsItem;
				try
				{
					de = new System.DirectoryServices.DirectoryEntry(ldapSettings.sUrl, LdapSubstituteUser(ldapSettings.sUserTemplate, LdapConvertUserName(sPersonSearching)), sPassword);
					res = LdapSearch(de, sPerson, ldapSettings);
					if (res != null)
					{
						errPassword = null;
						return res;
					}
				}
				catch (System.Exception e)
				{
					errPassword = e.Message;
				}
			}
			return null;
		}
	}
}
