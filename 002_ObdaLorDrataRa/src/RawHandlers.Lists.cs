using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	// The Raw pre and page handlers of the case lists: the current filter and its criteria,
	// saved filters, searches and the droplist suggestions.
	internal partial class __Global : GlobalBase
	{
		private CFilterEditor __FilterEditor_editor;

		/// <summary>
		/// One filter editor per request, like BugEditor().
		/// </summary>
		internal CFilterEditor FilterEditor()
		{
			if (__FilterEditor_editor == null)
			{
				__FilterEditor_editor = new CFilterEditor();
			}
			return __FilterEditor_editor;
		}

		/// <summary>
		/// Makes filter the user's current filter, for the list that follows as well.
		/// </summary>
		internal void MakeCurrentFilter(CFilter filter)
		{
			FilterEditor().SetCurrentFilter(GetPersonID(), filter);
			SetMyFilter(filter);
		}

		/// <summary>
		/// The current filter with the criteria the request carries changed.
		/// </summary>
		internal void ChangeCurrentFilterFromRequest()
		{
			CFilter filter = GetMyFilter();
			filter.LoadFromRequest();
			MakeCurrentFilter(filter);
		}

		/// <summary>
		/// A new filter (open cases, everything else unset) with the criteria the request
		/// carries, such as "show cases assigned to me" (ixPersonAssignedTo).
		/// </summary>
		internal CFilter NewFilterFromRequest()
		{
			CFilter filter = new CFilter();
			filter.ixPerson = GetPersonID();
			filter.LoadFromRequest();
			return filter;
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilter()
		{
			string pgAction = FilterEditor().PreSaveFilter();
			if (pgAction != null)
			{
				pg = pgAction;
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterEZ()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterRecent()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterScheduleItem()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterFixFor()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterProject()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterPriority()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterSentBy()
		{
			MakeCurrentFilter(NewFilterFromRequest());
		}

		/// <summary>
		/// The user's open cases due by the end of today (the escalation report links here).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterDueToday()
		{
			CFilter filter = NewFilterFromRequest();
			filter.ixPersonAssignedTo = GetPersonID();
			filter.dueInNext = 1;
			MakeCurrentFilter(filter);
		}

		/// <summary>
		/// The user's open cases already past due.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterPastDue()
		{
			CFilter filter = NewFilterFromRequest();
			filter.ixPersonAssignedTo = GetPersonID();
			filter.dueInNext = 0;
			MakeCurrentFilter(filter);
		}

		/// <summary>
		/// The open cases of the inbox project.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveInboxFilter()
		{
			CFilter filter = NewFilterFromRequest();
			CProject project = new CProject();
			if (project.LoadInbox())
			{
				filter.ixProject = project.ixProject;
			}
			MakeCurrentFilter(filter);
		}

		/// <summary>
		/// The cases the mail sorter put in the spam area (area type 3) of a project.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreOpenSpamFilter()
		{
			CFilter filter = NewFilterFromRequest();
			CArea area = new CArea();
			if (area.LoadSingleFromType(3, IntRequest("ixProject")))
			{
				filter.ixProject = area.ixProject;
				filter.ixArea = area.ixArea;
			}
			MakeCurrentFilter(filter);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterChangeView()
		{
			ChangeCurrentFilterFromRequest();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSearchChangeView()
		{
			ChangeCurrentFilterFromRequest();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterChangeSort()
		{
			ChangeCurrentFilterFromRequest();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSearchChangeSort()
		{
			ChangeCurrentFilterFromRequest();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveCurrentFilter()
		{
			ChangeCurrentFilterFromRequest();
		}

		/// <summary>
		/// Switches the current filter between the list and the grid.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveFilterSwapDisplayMode()
		{
			CFilter filter = GetMyFilter();
			filter.fGridView = !filter.fGridView;
			filter.sView = "";
			MakeCurrentFilter(filter);
		}

		/// <summary>
		/// Saves the current filter under the name typed (sFilterName) and keeps it current.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveCurrentFilterAs()
		{
			CFilter filter = GetMyFilter();
			filter.ixFilter = -1;
			if (filter.Save(Request["sFilterName"], GetPersonID()))
			{
				MakeCurrentFilter(filter);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveSearchAsFilter()
		{
			CFilter filter = NewFilterFromRequest();
			filter.sSearchFor = Request["searchFor"] ?? "";
			if (filter.Save(Request["sFilterName"], GetPersonID()))
			{
				MakeCurrentFilter(filter);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreLoadFilter()
		{
			FilterEditor().SetCurrentFilter(GetPersonID(), IntRequest("ixFilter"));
		}

		/// <summary>
		/// The filter ixFilter, when the user may change it (his own, or any for an admin).
		/// </summary>
		internal CFilter WritableFilterRequest()
		{
			CFilter filter = new CFilter();
			if (filter.Load(IntRequest("ixFilter")) && (filter.ixPerson == GetPersonID() || IsAdmin()))
			{
				return filter;
			}
			return null;
		}

		/// <summary>
		/// Shares the filter with everybody (fGlobal=1) or makes it private again.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreShareFilter()
		{
			CFilter filter = WritableFilterRequest();
			if (filter != null)
			{
				filter.fGlobal = BoolRequest("fGlobal");
				filter.Save(filter.sFilterName, filter.ixPerson);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteFilter()
		{
			CFilter filter = WritableFilterRequest();
			if (filter != null)
			{
				filter.DeleteRow();
			}
		}

		// -------------------------------------------------------------
		// Searches
		// -------------------------------------------------------------

		/// <summary>
		/// The search typed (searchFor) becomes the current filter: a search of all open and
		/// closed cases, with the view the user had.
		/// </summary>
		internal void SearchFromRequest()
		{
			CFilter filter = NewFilterFromRequest();
			filter.sSearchFor = Strings.Trim(Request["searchFor"] ?? "");
			filter.fClosedBugs = true;
			filter.fGridView = GetMyFilter().fGridView;
			MakeCurrentFilter(filter);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSearch()
		{
			SearchFromRequest();
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpreMultiSearch()
		{
			SearchFromRequest();
		}

		/// <summary>
		/// Logs a search, or how the user liked its results (nLogType 1 happy, 2 unhappy).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreStoreSearchLog()
		{
			CSearchLog log = new CSearchLog();
			log.ixPerson = GetPersonID();
			log.sSearchFor = Request["searchFor"] ?? "";
			log.nLogType = IntRequest("nLogType") == int.MinValue ? 0 : IntRequest("nLogType");
			log.Commit();
		}

		/// <summary>
		/// Empties the search indexes (ResetSearch asked), so the heartbeat builds them again.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreResetSearch()
		{
			pg = Request["pgBack"];
			if (Request["OK"] == FB_YES)
			{
				new CFullTextIndexer().Reset(null, true);
			}
		}

		/// <summary>
		/// Frees the update locks of the search indexes (UnlockSearch asked).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreForceUnlockSearch()
		{
			CIndexerInterop index;

			pg = Request["pgBack"];
			if (Request["OK"] == FB_YES)
			{
				foreach (string sType in new string[] { SEARCH_TYPE_BUG, SEARCH_TYPE_WIKIPAGE, SEARCH_TYPE_DISCUSSTOPIC })
				{
					index = new CIndexerInterop(sType);
					index.Load();
					index.Unlock();
				}
			}
		}

		/// <summary>
		/// Makes the mail sorter forget what it learned (ResetSorter asked).
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreResetSorter()
		{
			pg = Request["pgBack"];
			if (Request["OK"] == FB_YES)
			{
				new CBayesianLearner().Reset();
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreResetStatistics()
		{
			new CBayesianLearner().ResetStatistics(IntRequest("ixProject"));
		}

		// -------------------------------------------------------------
		// Pages
		// -------------------------------------------------------------

		/// <summary>
		/// The cases of the current filter, as a list or a grid; ala carte requests get the list
		/// alone.
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgList()
		{
			bool fGridView = GetMyFilter().fGridView;
			bool fIgnoreMax = IntRequest("fIgnoreMax") == 1;
			int ixPageNum = IntRequest("ixPageNum") == int.MinValue ? 0 : IntRequest("ixPageNum");

			if (!IsNormalUser())
			{
				CommunityViewList();
			}
			else if (fAlaCarte)
			{
				ListBugsAlaCarte(fGridView, fIgnoreMax, ixPageNum);
			}
			else
			{
				ListBugs(fGridView, fIgnoreMax, ixPageNum);
			}
		}

		[CodeGenerator("defaultrunner", "Community"), UseAlias]
		internal void RawpgCommunityList()
		{
			CommunityViewList();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgFilter()
		{
			FilterEditor().PgFilter();
		}

		/// <summary>
		/// The search box on a page of its own.
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgSearch()
		{
			SearchBar();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgSearchDiscussGroup()
		{
			SearchDiscussGroup(IntRequest("ixDiscussGroup"), Request["sSearchFor"]);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgSearchWiki()
		{
			CWikiEditor.SearchWiki(IntRequest("ixWiki"), Request["sSearchFor"]);
		}

		/// <summary>
		/// How to search: the search box and the axes a search can name ("axis:value").
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgSearchHelp()
		{
			string sAxis;

			SearchBar();
			DlgBegin(FB_SEARCH_TITLE);
			foreach (int iType in System.Enum.GetValues(typeof(CGrid.SortTypes)))
			{
				sAxis = CFilterSort.SearchAliasLocalized(iType);
				if (Strings.Len(sAxis) > 0)
				{
					DlgItemBegin(UnicodeClean(sAxis) + ":");
					Response.Write(UnicodeClean(CFilterSort.SearchAliasInvariant(iType)) + ":");
					DlgItemEnd();
				}
			}
			DlgEnd();
		}

		/// <summary>
		/// The user's saved filters: each loads the list, and may be shared or deleted.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgManageFilters()
		{
			RecordSet rs = new CFilterList().ListOwned(GetPersonID());
			int ixFilter;
			bool fGlobal;

			DlgBegin(FB_MANAGE_FILTERS);
			while (!rs.EOF)
			{
				ixFilter = Conversion.CLng(rs["ixFilter"].Value);
				fGlobal = Conversion.CLng(rs["fGlobal"].Value) != 0;
				DlgItemBegin("<a href=\"default.asp?pg=pgList&amp;pre=preLoadFilter&amp;ixFilter=" + ixFilter + "\">" + UnicodeClean(Conversion.CStr(rs["sFilterName"].Value)) + "</a>");
				Response.Write("<input type=\"checkbox\" " + CheckedIfTrue(fGlobal) + " onclick=\"location.href='default.asp?pg=pgManageFilters&amp;" + EncodedProtectedUrlPre("preShareFilter") + "&amp;ixFilter=" + ixFilter + "&amp;fGlobal=" + IntFromBool(!fGlobal) + "'\" title=\"" + FB_SHARED_FILTER_LIST + "\" /> ");
				DeleteIcon("default.asp?pg=pgManageFilters&amp;" + EncodedProtectedUrlPre("preDeleteFilter") + "&amp;ixFilter=" + ixFilter);
				DlgItemEnd();
				rs.MoveNext();
			}
			CloseRS(ref rs);
			DlgEnd();
		}

		// -------------------------------------------------------------
		// Droplist suggestions: an ala carte reply of <suggestion><ix/><s/></suggestion>
		// -------------------------------------------------------------

		internal void WriteSuggestions(IEnumerable rgSuggestions)
		{
			AlaCarteStart();
			foreach (string[] rgs in rgSuggestions)
			{
				XMLElementStart("suggestion");
				XMLElement("ix", rgs[0]);
				XMLElement("s", rgs[1]);
				XMLElementStop("suggestion");
			}
			AlaCarteStop();
		}

		/// <summary>
		/// The first ten rows of query as suggestions: the id column and the text column.
		/// </summary>
		internal ArrayList SuggestionsFromQuery(CSelectQuery query, string sIdColumn, string sTextColumn)
		{
			ArrayList list = new ArrayList();
			RecordSet rs;
			query.Limit = 10;
			rs = query.GetCommand().Execute();
			while (!rs.EOF)
			{
				list.Add(new string[] { Conversion.CStr(rs[sIdColumn].Value), Conversion.CStr(rs[sTextColumn].Value) });
				rs.MoveNext();
			}
			CloseRS(ref rs);
			return list;
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgBugTitleSuggestions()
		{
			WriteSuggestions(BugTitleSuggestions(Request["sTitle"], 10));
		}

		/// <summary>
		/// People the user can see whose name or address starts with sEmail.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEmailSuggestions()
		{
			CSelectQuery query = new CSelectQuery("Person");
			string sAssignablePeople = null;
			query.AddSelect("Person.sEmail, Person.sFullName");
			query.AddWhere("Person.fDeleted = 0 AND Person.sEmail <> ''");
			query.AddWhere("Person.ixPerson IN (" + SQLUsersPeople(ref sAssignablePeople) + ")");
			query.DontValidate(() => query.AddWhere("(Person.sEmail LIKE @sPrefix OR Person.sFullName LIKE @sPrefix)"));
			query.SetParamString("sPrefix", (Request["sEmail"] ?? "") + "%");
			query.AddOrderBy("Person.sFullName");
			WriteSuggestions(SuggestionsFromQuery(query, "sEmail", "sFullName"));
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgTagSuggestions()
		{
			CSelectQuery query = new CSelectQuery("Tag");
			query.AddSelect("Tag.ixTag, Tag.sTag");
			query.AddPrefixLike("Tag.sTag", Request["sTag"]);
			query.AddOrderBy("Tag.sTag");
			WriteSuggestions(SuggestionsFromQuery(query, "ixTag", "sTag"));
		}

		/// <summary>
		/// Pages of the wikis the user can read whose headline holds sHeadline.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgWikiPageTitleSuggestions()
		{
			CSelectQuery query = new CSelectQuery("WikiPage");
			query.AddSelect("WikiPage.ixWikiPage, WikiPage.sHeadline");
			query.AddWhere("WikiPage.ixWiki IN (" + SQLUsersWikis(1) + ")");
			query.AddSubstringLike("WikiPage.sHeadline", Request["sHeadline"] ?? "");
			query.AddOrderBy("WikiPage.sHeadline");
			WriteSuggestions(SuggestionsFromQuery(query, "ixWikiPage", "sHeadline"));
		}
	}
}
