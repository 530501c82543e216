namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using ObdaLor.DrataRa.Database;
	using ObdaLor.DrataRa.Plugins.Interfaces;
	using ObdaLor.DrataRa.Search;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// Full-text search over cases, wiki pages and discussion threads. Changes are noted in
	/// IndexDelta (MarkAsChanged, RemoveFromIndex) or found past each index's watermark (new
	/// case events, wiki revisions, discussion posts); the heartbeat folds them into the index,
	/// and searches read it. A discussion thread is indexed under its first post.
	/// </summary>
	internal class CFullTextIndexer
	{
		/// <summary>Items folded into one index per heartbeat.</summary>
		private const int kcMaxPerHeartbeat = 200;
		/// <summary>Hits asked for when a search sets no limit.</summary>
		private const int kcUnlimited = 100000;
		private static readonly string[] rgsTypes = { __Global.SEARCH_TYPE_BUG, __Global.SEARCH_TYPE_WIKIPAGE, __Global.SEARCH_TYPE_DISCUSSTOPIC };
		private static readonly Regex reTag = new Regex("<[^>]*>", RegexOptions.Compiled);

		/// <summary>The index the last search read; its listSort holds the search's orderby sorts.</summary>
		internal CIndexerInterop oSearcher;

		private static string TypeOf(string sType)
		{
			sType = sType ?? __Global.SEARCH_TYPE_BUG;
			if (System.Array.IndexOf(rgsTypes, sType) < 0)
				throw new System.ArgumentException("Unknown search type: " + sType);
			return sType;
		}

		private static void AddDelta(int ix, string sType, bool fDeleted)
		{
			CCmd cmd = __Global.__Current.GetCmd("INSERT INTO IndexDelta (sType, ix, fDeleted) VALUES (?, ?, ?)", "SII");
			cmd.SetParam(1, TypeOf(sType));
			cmd.SetParam(2, ix);
			cmd.SetParam(3, fDeleted ? 1 : 0);
			cmd.ExecuteNonQuery();
		}

		/// <summary>Notes that item ix of sType (null for a case) must be indexed again.</summary>
		internal static void MarkAsChanged(int ix, string sType)
		{
			AddDelta(ix, sType, false);
		}

		internal static void RemoveFromIndex(int ix, string sType)
		{
			AddDelta(ix, sType, true);
		}

		/// <summary>Notes every item of sType (every thread, for discussions) as changed.</summary>
		internal static void MarkAllAsChanged(string sType)
		{
			sType = TypeOf(sType);
			CCmd cmd = __Global.__Current.GetCmd(string.Format("INSERT INTO IndexDelta (sType, ix, fDeleted) SELECT ?, ix{0}, 0 FROM {0}{1}",
				sType, sType == __Global.SEARCH_TYPE_DISCUSSTOPIC ? " WHERE ixDiscussTopicParent = 0" : ""), "S");
			cmd.SetParam(1, sType);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Empties the index of sType (null: all three), so the heartbeat builds it again from
		/// the start. The items that failed before are tried again when fRetryFailed.
		/// </summary>
		internal void Reset(string sType, bool fRetryFailed)
		{
			foreach (string s in sType == null ? rgsTypes : new string[] { TypeOf(sType) })
			{
				CIndexerInterop index = new CIndexerInterop(s);
				index.Load();
				HashSet<int> setFailed = index.setFailed;
				index.Clear();
				if (!fRetryFailed)
					index.setFailed = setFailed;
				index.Save();
				CCmd cmd = __Global.__Current.GetCmd("DELETE FROM IndexDelta WHERE sType = ?", "S");
				cmd.SetParam(1, s);
				cmd.ExecuteNonQuery();
			}
		}

		internal static int[] GetBugBlacklist()
		{
			CIndexerInterop index = new CIndexerInterop(__Global.SEARCH_TYPE_BUG);
			index.Load();
			List<int> list = new List<int>(index.setFailed);
			list.Sort();
			return list.ToArray();
		}

		/// <summary>
		/// Where the changes of a kind are found: table, the item a row changes, the row's change
		/// number (the watermark runs over it) and a condition on the rows.
		/// </summary>
		private static string[] Source(string sType)
		{
			if (sType == __Global.SEARCH_TYPE_BUG)
				return new string[] { "BugEvent", "ixBug", "ixBugEvent", "" };
			if (sType == __Global.SEARCH_TYPE_WIKIPAGE)
				return new string[] { "Revision", "ixWikiPage", "ixRevision", " AND ixWikiPage > 0" };
			return new string[] { "DiscussTopic", "ixDiscussTopicParent", "ixDiscussTopic", "" };
		}

		/// <summary>Changes of the index's kind not yet in it.</summary>
		private static int CountRemaining(CIndexerInterop index)
		{
			string[] rgs = Source(index.sType);
			CCmd cmd = __Global.__Current.GetCmd(string.Format("SELECT COUNT(*) FROM {0} WHERE {2} > ?{3}", rgs), "I");
			cmd.SetParam(1, index.ixWatermark);
			int c = cmd.ExecuteScalarInt32();
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM IndexDelta WHERE sType = ?", "S");
			cmd.SetParam(1, index.sType);
			return c + cmd.ExecuteScalarInt32();
		}

		internal void GetStats(ref int cFetched, ref int cRemaining, ref int nWikiCount, ref int nWikiTotal, ref int nBugEventCount, ref int nBugEventTotal, ref int nBugCount, ref int nBugTotal, ref string sSize, ref bool fSkip)
		{
			int[] rgcDone = new int[3], rgcRemaining = new int[3];
			long cb = 0;
			fSkip = false;
			for (int i = 0; i < 3; i++)
			{
				CIndexerInterop index = new CIndexerInterop(rgsTypes[i]);
				index.Load();
				rgcDone[i] = index.Count;
				rgcRemaining[i] = CountRemaining(index);
				cb += index.cbSize;
				fSkip = fSkip || index.IsLocked();
			}
			nBugCount = rgcDone[0];
			nBugTotal = rgcRemaining[0];
			nWikiCount = rgcDone[1];
			nWikiTotal = rgcRemaining[1];
			nBugEventCount = rgcDone[2];
			nBugEventTotal = rgcRemaining[2];
			cFetched = rgcDone[0] + rgcDone[1] + rgcDone[2];
			cRemaining = rgcRemaining[0] + rgcRemaining[1] + rgcRemaining[2];
			sSize = (cb / 1024) + " KB";
		}

		/// <summary>
		/// Folds up to kcMaxPerHeartbeat changes of each kind into the indexes. An item that
		/// fails is left out for good (see GetBugBlacklist) and its error goes to the
		/// notifications. True when changes are left for the next heartbeat.
		/// </summary>
		internal bool HeartbeatUpdateIndex(CNotification oNotification, string sMessageToLog)
		{
			bool fMoreWork = false;
			string sKey = System.Guid.NewGuid().ToString();
			foreach (string sType in rgsTypes)
			{
				CIndexerInterop index = new CIndexerInterop(sType);
				index.Load();
				if (!index.Lock(sKey))
					continue;
				try
				{
					fMoreWork = UpdateIndex(index, oNotification) || fMoreWork;
					index.Save();
				}
				finally
				{
					index.Unlock();
				}
			}
			return fMoreWork;
		}

		private bool UpdateIndex(CIndexerInterop index, CNotification oNotification)
		{
			Dictionary<int, bool> dictChanged = new Dictionary<int, bool>();
			List<int> listDeltas = new List<int>();
			RecordSet rs;
			CCmd cmd;
			int ixDoc;
			bool fMore = false;
			cmd = __Global.__Current.GetCmd("SELECT ixIndexDelta, ix, fDeleted FROM IndexDelta WHERE sType = ? ORDER BY ixIndexDelta", "S");
			cmd.SetParam(1, index.sType);
			rs = cmd.Execute();
			for (; !rs.EOF && dictChanged.Count < kcMaxPerHeartbeat; rs.MoveNext())
			{
				listDeltas.Add(Conversion.CLng(rs["ixIndexDelta"].Value));
				dictChanged[Conversion.CLng(rs["ix"].Value)] = Conversion.CLng(rs["fDeleted"].Value) != 0;
			}
			fMore = !rs.EOF;
			__Global.__Current.CloseRS(ref rs);
			cmd = __Global.__Current.GetCmd(string.Format("SELECT {1} AS ixDoc, {2} AS ixMark FROM {0} WHERE {2} > ?{3} ORDER BY {2}", Source(index.sType)), "I");
			cmd.SetParam(1, index.ixWatermark);
			rs = cmd.Execute();
			for (; !rs.EOF; rs.MoveNext())
			{
				ixDoc = Conversion.CLng(rs["ixDoc"].Value);
				if (ixDoc == 0)
					ixDoc = Conversion.CLng(rs["ixMark"].Value);
				if (!dictChanged.ContainsKey(ixDoc))
				{
					if (dictChanged.Count >= 2 * kcMaxPerHeartbeat)
					{
						fMore = true;
						break;
					}
					dictChanged[ixDoc] = false;
				}
				index.ixWatermark = Conversion.CLng(rs["ixMark"].Value);
			}
			__Global.__Current.CloseRS(ref rs);
			foreach (KeyValuePair<int, bool> kv in dictChanged)
			{
				if (kv.Value || index.setFailed.Contains(kv.Key))
				{
					index.Remove(kv.Key);
					continue;
				}
				try
				{
					CIndexerInterop.CDocument doc = BuildDocument(index.sType, kv.Key);
					if (doc == null)
						index.Remove(kv.Key);
					else
						index.Add(kv.Key, doc);
				}
				catch (System.Exception ex)
				{
					index.Remove(kv.Key);
					index.setFailed.Add(kv.Key);
					oNotification.AddNotificationUniqueURL(__Global.__Current.FB_STATS_SEARCH_UNAVAILABLE, index.sType + " " + kv.Key + ": " + ex.Message, "");
				}
			}
			foreach (int ixDelta in listDeltas)
			{
				cmd = __Global.__Current.GetCmd("DELETE FROM IndexDelta WHERE ixIndexDelta = ?", "I");
				cmd.SetParam(1, ixDelta);
				cmd.ExecuteNonQuery();
			}
			return fMore;
		}

		private static RecordSet Query(string sSql, int ix)
		{
			CCmd cmd = __Global.__Current.GetCmd(sSql, "I");
			cmd.SetParam(1, ix);
			return cmd.Execute();
		}

		/// <summary>Adds each row's columns to the document, the column's field named in rgsFields.</summary>
		private static bool AddRows(CIndexerInterop.CDocument doc, string sSql, int ix, params string[] rgsFields)
		{
			bool fAny = false;
			RecordSet rs = Query(sSql, ix);
			for (; !rs.EOF; rs.MoveNext())
			{
				fAny = true;
				for (int i = 0; i < rgsFields.Length; i++)
					doc.AddText(rgsFields[i], reTag.Replace(Conversion.CStr(rs[i].Value) ?? "", " "), null);
			}
			__Global.__Current.CloseRS(ref rs);
			return fAny;
		}

		/// <summary>The document of one item, or null when the item is gone.</summary>
		private static CIndexerInterop.CDocument BuildDocument(string sType, int ix)
		{
			CIndexerInterop.CDocument d = new CIndexerInterop.CDocument();
			if (sType == __Global.SEARCH_TYPE_BUG)
			{
				if (!AddRows(d, "SELECT Bug.ixBug, Bug.sTitle, Bug.sVersion, Bug.sComputer, Bug.sCustomerEmail, Project.sProject, Area.sArea, PO.sFullName, PA.sFullName, Status.sStatus, Priority.sPriority, FixFor.sFixFor, Category.sCategory FROM Bug"
					+ " LEFT JOIN Project ON Project.ixProject = Bug.ixProject LEFT JOIN Area ON Area.ixArea = Bug.ixArea"
					+ " LEFT JOIN Person PO ON PO.ixPerson = Bug.ixPersonOpenedBy LEFT JOIN Person PA ON PA.ixPerson = Bug.ixPersonAssignedTo"
					+ " LEFT JOIN Status ON Status.ixStatus = Bug.ixStatus LEFT JOIN Priority ON Priority.ixPriority = Bug.ixPriority"
					+ " LEFT JOIN FixFor ON FixFor.ixFixFor = Bug.ixFixFor LEFT JOIN Category ON Category.ixCategory = Bug.ixCategory WHERE Bug.ixBug = ?", ix,
					"case", "title", "version", "computer", "submitter", "project", "area", "openedby", "assignedto", "status", "priority", "fixfor", "category"))
					return null;
				AddRows(d, "SELECT s FROM BugEvent WHERE ixBug = ?", ix, "content");
				AddRows(d, "SELECT Tag.sTag FROM Tag INNER JOIN TagAssociation ON TagAssociation.ixTag = Tag.ixTag WHERE TagAssociation.ixBug = ?", ix, "tag");
				foreach (CPlugin plugin in __Global.__Current.PluginCache().PluginsForInterface("IPluginFullTextIndexBug"))
				{
					CBug bug = new CBug();
					bug.Load(Conversion.CStr(ix));
					((IPluginFullTextIndexBug)plugin.Instance).FullTextIndexBug(CBug.WrapWithProxy(bug), new CBugIndex(d));
				}
			}
			else if (sType == __Global.SEARCH_TYPE_WIKIPAGE)
			{
				if (!AddRows(d, "SELECT sHeadline, sBody FROM WikiPage WHERE ixWikiPage = ?", ix, "title", "content"))
					return null;
				AddRows(d, "SELECT Tag.sTag FROM Tag INNER JOIN TagAssociation ON TagAssociation.ixTag = Tag.ixTag WHERE TagAssociation.ixWikiPage = ?", ix, "tag");
				foreach (CPlugin plugin in __Global.__Current.PluginCache().PluginsForInterface("IPluginFullTextIndexWikiPage"))
				{
					CWikiPage page = new CWikiPage();
					page.Load(ix);
					((IPluginFullTextIndexWikiPage)plugin.Instance).FullTextIndexWikiPage(CWikiPage.WrapWithProxy(page), new CWikiPageIndex(d));
				}
			}
			else
			{
				if (!AddRows(d, "SELECT sHeadline, ixDiscussGroup, sPost, sFullName FROM DiscussTopic WHERE ixDiscussTopic = ? AND ixPersonDeletedBy = 0", ix, "title", "group", "content", "author"))
					return null;
				AddRows(d, "SELECT sPost, sFullName FROM DiscussTopic WHERE ixDiscussTopicParent = ? AND ixPersonDeletedBy = 0", ix, "content", "author");
			}
			return d;
		}

		/// <summary>
		/// The query that limits hits of sType to what the reader may see (and, for a filter, to
		/// what the filter selects).
		/// </summary>
		private static CSelectQuery ReadableQuery(string sType)
		{
			CSelectQuery query = new CSelectQuery(sType);
			query.IgnorePermissions = true;
			if (sType == __Global.SEARCH_TYPE_BUG)
				query.AddWhere("Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1, null) + ")");
			else if (sType == __Global.SEARCH_TYPE_WIKIPAGE)
				query.AddWhere("WikiPage.ixWiki IN (" + __Global.__Current.SQLUsersWikis(1, null) + ")");
			else
				query.AddWhere("DiscussTopic.ixPersonDeletedBy = 0");
			return query;
		}

		private CSortReducingHits Hits(string sType, string sSearchFor, string sGroup, CSelectQuery query, int nMax, int ixPageNum, bool fShowErrors)
		{
			CQueryParser parser = new CQueryParser();
			CQueryToken oToken;
			CSelectQuery querySort;
			if (parser.Parse(sSearchFor ?? ""))
				oToken = parser.oToken;
			else
			{
				// Text that does not parse is an error to report, or else searched as plain words.
				if (fShowErrors)
					throw new System.ArgumentException(__Global.__Current.FB_SEARCH + ": " + sSearchFor);
				oToken = new CQueryToken();
				oToken.nType = 3;
				oToken.sValue = sSearchFor;
			}
			oSearcher = new CIndexerInterop(sType);
			oSearcher.Load();
			ObdaLor.Search.Interfaces.IHits hits = new CListHits(oSearcher.Search(oToken, sGroup));
			querySort = (CSelectQuery)query.Clone();
			querySort.ClearSelect();
			querySort.AddSelect(string.Format("{0}.ix{0}", sType));
			foreach (CFilterSort sort in oSearcher.listSort)
				__Global.__Current.Grid().AddSortToQuery(sort, querySort);
			querySort.AddOrderBy(string.Format("{0}.ix{0} DESC", sType));
			return new CSortReducingHits(sType, query, querySort, nMax > 0 ? nMax : kcUnlimited, oSearcher.listSort.Count > 0 ? (CFilterSort)oSearcher.listSort[0] : null, hits, ixPageNum);
		}

		/// <summary>
		/// Searches items of sType (sGroup: a discussion group's ix, "-1" for all) for sSearchFor:
		/// at most nMax hits from page ixPageNum.
		/// </summary>
		internal object Search(string sSearchFor, int nMax, int ixPageNum, bool fShowErrors, string sType, string sGroup)
		{
			sType = TypeOf(sType);
			return Hits(sType, sSearchFor, sGroup == null || sGroup == "-1" ? null : "group:" + sGroup, ReadableQuery(sType), nMax, ixPageNum, fShowErrors);
		}

		/// <summary>
		/// Runs a saved search filter: its search text over the cases the filter selects (spam
		/// too when fIncludeSpam), a page of its maximum count unless fIgnoreMax.
		/// </summary>
		internal object FilterNow(CFilter filter, bool fIgnoreMax, int ixPageNum, bool fShowErrors = false, bool fIncludeSpam = false)
		{
			CSelectQuery query = new CBugList().FilterListQuery(filter, !fIncludeSpam, true, 0, null, false);
			query.IgnorePermissions = true;
			query.AddWhere("Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1, null) + ")");
			return Hits(__Global.SEARCH_TYPE_BUG, filter.sSearchFor, null, query, fIgnoreMax ? -1 : filter.maxrecords, ixPageNum, fShowErrors);
		}

		private class CListHits : ObdaLor.Search.Interfaces.IHits
		{
			private List<int> list;

			internal CListHits(List<int> list)
			{
				this.list = list;
			}

			public int Count
			{
				get { return list.Count; }
			}

			public int this[int ix]
			{
				get { return ix < list.Count ? list[ix] : -1; }
			}
		}
	}

	internal partial class __Global
	{
		private CQueryParser g_queryParser;
		private string g_sSearchFor;

		/// <summary>The parser of the current request's search.</summary>
		internal CQueryParser QueryParser()
		{
			if (g_queryParser == null)
				g_queryParser = new CQueryParser();
			return g_queryParser;
		}

		/// <summary>
		/// The current search text: sSearchFor once it is given, otherwise the request's
		/// searchFor. It is parsed, so QueryParser() answers about it.
		/// </summary>
		internal string GetSearchString(string sSearchFor = null)
		{
			if (sSearchFor != null)
				g_sSearchFor = sSearchFor;
			if (g_sSearchFor == null)
				g_sSearchFor = Request["searchFor"] ?? "";
			QueryParser().Parse(g_sSearchFor);
			return g_sSearchFor;
		}

		/// <summary>The current search as a URL parameter, with sAppend added to the text; HTML-encoded when fHtml is nonzero.</summary>
		internal string SearchStringImpl(int fHtml, string sAppend)
		{
			string s = "&searchFor=" + UrlEncode(GetSearchString() + sAppend);
			return fHtml != 0 ? HtmlAttributeEncode(s) : s;
		}

		internal string SearchString()
		{
			return SearchStringImpl(0, "");
		}

		/// <summary>
		/// Which kinds of item the current search asks for: type: axes name them (case(s),
		/// wiki, discuss), and with none all three are searched.
		/// </summary>
		internal void GetSearchInfo(ref bool fTypeBugs, ref bool fTypeWikiPages, ref bool fTypeDiscussTopics, ref bool fExplicitType)
		{
			string sType = Strings.LCase(QueryParser().AxisValue("type") ?? "");
			fExplicitType = sType.Length > 0;
			fTypeBugs = !fExplicitType || sType.StartsWith("case") || sType.StartsWith("bug");
			fTypeWikiPages = !fExplicitType || sType.StartsWith("wiki");
			fTypeDiscussTopics = !fExplicitType || sType.StartsWith("discuss");
		}

		/// <summary>
		/// The current search's hits of sType (cases by default): at most nLimit (none when not
		/// positive) from page ixPageNum. fShowErrors reports a search that does not parse.
		/// </summary>
		internal object GetSearchHits(int nLimit, int ixPageNum, bool fShowErrors, object sType = null, CFullTextIndexer indexer = null)
		{
			if (indexer == null)
				indexer = new CFullTextIndexer();
			return indexer.Search(GetSearchString(), nLimit, ixPageNum, fShowErrors, (string)sType, null);
		}

		/// <summary>Files the full-text index is kept in, in the current generation.</summary>
		internal int CountIndexFiles()
		{
			int c = 0;
			using (ObdaLor.Database.IndexFileFactory factory = CIndexerInterop.Factory())
				foreach (string sType in new string[] { SEARCH_TYPE_BUG, SEARCH_TYPE_WIKIPAGE, SEARCH_TYPE_DISCUSSTOPIC })
					c += factory.GetFiles(sType, false).Length;
			return c;
		}
	}
}
