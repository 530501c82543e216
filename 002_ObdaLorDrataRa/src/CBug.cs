using System;
using System.Collections;
using System.Text;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one case (a row of the Bug table), with the names of its project, area,
	/// milestone, priority, category, status and assignee read along. The actions (Create, Edit,
	/// Assign, Resolve, Close, Reopen, Reactivate) save the case and add one BugEvent recording who
	/// did what, the note and the changes; each returns the new ixBugEvent, or 0 when nothing was
	/// saved.
	/// </summary>
	[CodeGenerator("activerecord", "Bug")]
	internal class CBug : CMarshalByRefObject
	{
		// Columns of Bug.
		public int ixBug = 0;
		public bool fOpen = true;
		public System.DateTime dtOpened = Information.vbInvalidDate;
		public string sTitle = "";
		public string sOriginalTitle = "";
		public int ixBugEventLatestText;
		public string sLatestTextSummary = "";
		public int ixProject;
		public int ixArea;
		public int ixPersonOpenedBy;
		public int ixPersonCommunityOpenedBy;
		public int ixPersonAssignedTo;
		public int ixPersonResolvedBy;
		public int ixPersonClosedBy;
		public int ixPersonLastEditedBy;
		public int ixStatus;
		public int ixPriority;
		public int ixFixFor;
		public string sVersion = "";
		public string sComputer = "";
		public double hrsOrigEst;
		public double hrsCurrEst;
		public double hrsElapsed;
		public double hrsElapsedExtra;
		public int c;
		public string sCustomerEmail = "";
		public int ixCategory;
		public System.DateTime dtResolved = Information.vbInvalidDate;
		public System.DateTime dtClosed = Information.vbInvalidDate;
		public int ixMailbox;
		public int ixBugEventLatest;
		public bool fEstLocked;
		public string sTicket = "";
		public string sReleaseNotes = "";
		public int ixDiscussTopic;
		public System.DateTime dtDue = Information.vbInvalidDate;
		public int ixBugParent;
		public int ixBugRoot;
		public int iSetLeft;
		public int iSetRight = 1;

		// Read along with the row (joined tables), for display.
		[NonActiveRecord] public string sProject = "";
		[NonActiveRecord] public string sArea = "";
		[NonActiveRecord] public string sFixFor = "";
		[NonActiveRecord] public System.DateTime dtFixFor = Information.vbInvalidDate;
		[NonActiveRecord] public string sPriority = "";
		[NonActiveRecord] public string sCategory = "";
		[NonActiveRecord] public string sStatus = "";
		[NonActiveRecord] public string sPersonAssignedTo = "";
		[NonActiveRecord] public bool fResolved;
		[NonActiveRecord] public bool fDeleted;
		[NonActiveRecord] public System.DateTime dtLastUpdated = Information.vbInvalidDate;
		[NonActiveRecord] public int ixBugEventLastView;

		// The category and status the case had when loaded (-2 for a new case).
		[NonActiveRecord] public int ixCategoryOrig = -2;
		[NonActiveRecord] public int ixStatusOrig = -2;
		// Set by callers that do not want the acting user told about his own change.
		[NonActiveRecord] public bool fNoSelfNotification = true;

		private bool fEditable = true;
		private CPluginJoin m_pluginJoin;
		private CBug bugOrig;
		private string[] rgsTagsRequest;
		// The tags added (true) or removed (false) since the last save, for its event's TagEvent rows.
		private ArrayList listTagChanges = new ArrayList();
		private int[] rgixChildrenRequest;
		private bool fDescendentsSummed;
		private double m_hrsOrigEstDescendentSum, m_hrsCurrEstDescendentSum, m_hrsElapsedDescendentSum, m_hrsElapsedExtraDescendentSum, m_hrsRemainingDescendentSum;
		private bool m_fEstLockedDescendent;

		static private __Global g { get { return __Global.__Current; } }

		internal CBug()
		{
		}

		/// <summary>
		/// The plugin tables joined to Bug (IPluginBugJoin), with the case's values in them.
		/// </summary>
		internal CPluginJoin pluginJoin
		{
			get
			{
				if (m_pluginJoin == null)
				{
					CPlugin[] rgPlugins = g.PluginCache().PluginsForInterface("IPluginBugJoin");
					CPluginJoinSchema[] rgSchemas = new CPluginJoinSchema[rgPlugins.Length];
					for (int i = 0; i < rgPlugins.Length; i++)
					{
						CPlugin plugin = rgPlugins[i];
						Plugins.Interfaces.IPluginBugJoin instance = (Plugins.Interfaces.IPluginBugJoin)plugin.Instance;
						try
						{
							rgSchemas[i] = new CPluginJoinSchema(plugin, "Bug", g.PluginCache().JoinTablesForPlugin(plugin, "Bug", () => instance.BugJoinTables()));
						}
						catch (System.Exception e)
						{
							UI.PluginErrors.Add(e, plugin);
						}
					}
					m_pluginJoin = new CPluginJoin("Bug", rgSchemas);
				}
				return m_pluginJoin;
			}
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal void FillQuery(CSelectQuery query)
		{
			foreach (string s in new string[] { "ixBug", "fOpen", "dtOpened", "sTitle", "sOriginalTitle", "ixBugEventLatestText", "sLatestTextSummary", "ixProject", "ixArea", "ixPersonOpenedBy", "ixPersonCommunityOpenedBy", "ixPersonAssignedTo", "ixPersonResolvedBy", "ixPersonClosedBy", "ixPersonLastEditedBy", "ixStatus", "ixPriority", "ixFixFor", "sVersion", "sComputer", "hrsOrigEst", "hrsCurrEst", "hrsElapsed", "hrsElapsedExtra", "c", "sCustomerEmail", "ixCategory", "dtResolved", "dtClosed", "ixMailbox", "ixBugEventLatest", "fEstLocked", "sTicket", "sReleaseNotes", "ixDiscussTopic", "dtDue", "ixBugParent", "ixBugRoot", "iSetLeft", "iSetRight" })
			{
				query.AddSelect("Bug." + s + " AS " + s);
			}
			query.AddLeftJoin("Project", "Project.ixProject = Bug.ixProject");
			query.AddLeftJoin("Area", "Area.ixArea = Bug.ixArea");
			query.AddLeftJoin("FixFor", "FixFor.ixFixFor = Bug.ixFixFor");
			query.AddLeftJoin("Priority", "Priority.ixPriority = Bug.ixPriority");
			query.AddLeftJoin("Category", "Category.ixCategory = Bug.ixCategory");
			query.AddLeftJoin("Status", "Status.ixStatus = Bug.ixStatus");
			query.AddLeftJoin("Person", "Person.ixPerson = Bug.ixPersonAssignedTo");
			query.AddLeftJoin("BugEvent", "BugEvent.ixBugEvent = Bug.ixBugEventLatest");
			query.AddSelect("Project.sProject AS sProject");
			query.AddSelect("Project.fDeleted AS fProjectDeleted");
			query.AddSelect("Area.sArea AS sArea");
			query.AddSelect("FixFor.sFixFor AS sFixFor");
			query.AddSelect("FixFor.dt AS dtFixFor");
			query.AddSelect("Priority.sPriority AS sPriority");
			query.AddSelect("Category.sCategory AS sCategory");
			query.AddSelect("Status.sStatus AS sStatus");
			query.AddSelect("Status.fResolved AS fResolved");
			query.AddSelect("Person.sFullName AS sPersonAssignedTo");
			query.AddSelect("BugEvent.dt AS dtLastUpdated");
			pluginJoin.FillQuery(query);
		}

		private bool LoadWhere(string sWhere, string sParam, object value, string sType)
		{
			CSelectQuery query = new CSelectQuery("Bug");
			RecordSet rs = null;
			query.IgnorePermissions = true;
			FillQuery(query);
			query.AddWhere(sWhere);
			query.SetParam(sParam, value, sType);
			try
			{
				rs = query.GetCommand().Execute();
				return Load(rs);
			}
			finally
			{
				g.CloseRS(ref rs);
			}
		}

		/// <summary>
		/// Loads case sBug (its number as text); false when sBug is no number or no such case.
		/// </summary>
		internal bool Load(string sBug)
		{
			int ix;
			fEditable = true;
			if (!int.TryParse(Strings.Trim(sBug ?? ""), out ix) || ix < 1)
			{
				return false;
			}
			return LoadWhere("Bug.ixBug = @ixBug", "ixBug", ix, "I");
		}

		/// <summary>
		/// Loads the case for display only: IsEditable stays false.
		/// </summary>
		internal bool LoadNonEditable(string sBug)
		{
			bool fLoaded = Load(sBug);
			fEditable = false;
			return fLoaded;
		}

		/// <summary>
		/// Loads the case a customer's ticket names, read-only; false for a blank or unknown ticket.
		/// </summary>
		internal bool LoadFromTicket(string sTicket)
		{
			fEditable = false;
			sTicket = Strings.Trim(sTicket ?? "");
			if (!System.Text.RegularExpressions.Regex.IsMatch(sTicket, sReTicket))
			{
				return false;
			}
			// The customer holds the ticket's short form (SingleTicketFromFullTicket), its start.
			return LoadWhere("Bug.ixBug = @ixBug", "ixBug", Conversion.CLng(Strings.Split(sTicket, "_")[0]), "I")
				&& this.sTicket.StartsWith(sTicket, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A ticket, whole or short: the case number, "_" and at least 8 letters and digits.</summary>
		internal const string sReTicket = "^[0-9]{1,9}_[0-9A-Za-z]{8,}$";

		/// <summary>
		/// A case opened by mail or by a visitor gets its ticket: the case number, "_" and 16
		/// letters and digits, of which the customer is given the first 8.
		/// </summary>
		private void IssueTicket()
		{
			sTicket = ixBug + "_" + g.GetUniqueID(16).ToLowerInvariant();
			CCmd cmd = g.GetCmd("UPDATE Bug SET sTicket = ? WHERE ixBug = ?", "SI");
			cmd.SetParam(1, sTicket);
			cmd.SetParam(2, ixBug);
			cmd.ExecuteNonQuery();
		}

		internal bool Load(RecordSet rs)
		{
			if (rs == null || rs.EOF)
			{
				return false;
			}
			ixBug = g.NullToZero(rs["ixBug"]);
			fOpen = 0 != g.NullToZero(rs["fOpen"]);
			dtOpened = g.NullToInvalidDate(rs["dtOpened"]);
			sTitle = g.NullToBlank(rs["sTitle"]);
			sOriginalTitle = g.NullToBlank(rs["sOriginalTitle"]);
			ixBugEventLatestText = g.NullToZero(rs["ixBugEventLatestText"]);
			sLatestTextSummary = g.NullToBlank(rs["sLatestTextSummary"]);
			ixProject = g.NullToZero(rs["ixProject"]);
			ixArea = g.NullToZero(rs["ixArea"]);
			ixPersonOpenedBy = g.NullToZero(rs["ixPersonOpenedBy"]);
			ixPersonCommunityOpenedBy = g.NullToZero(rs["ixPersonCommunityOpenedBy"]);
			ixPersonAssignedTo = g.NullToZero(rs["ixPersonAssignedTo"]);
			ixPersonResolvedBy = g.NullToZero(rs["ixPersonResolvedBy"]);
			ixPersonClosedBy = g.NullToZero(rs["ixPersonClosedBy"]);
			ixPersonLastEditedBy = g.NullToZero(rs["ixPersonLastEditedBy"]);
			ixStatus = g.NullToZero(rs["ixStatus"]);
			ixPriority = g.NullToZero(rs["ixPriority"]);
			ixFixFor = g.NullToZero(rs["ixFixFor"]);
			sVersion = g.NullToBlank(rs["sVersion"]);
			sComputer = g.NullToBlank(rs["sComputer"]);
			hrsOrigEst = g.NullToZeroDbl(rs["hrsOrigEst"]);
			hrsCurrEst = g.NullToZeroDbl(rs["hrsCurrEst"]);
			hrsElapsed = g.NullToZeroDbl(rs["hrsElapsed"]);
			hrsElapsedExtra = g.NullToZeroDbl(rs["hrsElapsedExtra"]);
			c = g.NullToZero(rs["c"]);
			sCustomerEmail = g.NullToBlank(rs["sCustomerEmail"]);
			ixCategory = g.NullToZero(rs["ixCategory"]);
			dtResolved = g.NullToInvalidDate(rs["dtResolved"]);
			dtClosed = g.NullToInvalidDate(rs["dtClosed"]);
			ixMailbox = g.NullToZero(rs["ixMailbox"]);
			ixBugEventLatest = g.NullToZero(rs["ixBugEventLatest"]);
			fEstLocked = 0 != g.NullToZero(rs["fEstLocked"]);
			sTicket = g.NullToBlank(rs["sTicket"]);
			sReleaseNotes = g.NullToBlank(rs["sReleaseNotes"]);
			ixDiscussTopic = g.NullToZero(rs["ixDiscussTopic"]);
			dtDue = g.NullToInvalidDate(rs["dtDue"]);
			ixBugParent = g.NullToZero(rs["ixBugParent"]);
			ixBugRoot = g.NullToZero(rs["ixBugRoot"]);
			iSetLeft = g.NullToZero(rs["iSetLeft"]);
			iSetRight = g.NullToZero(rs["iSetRight"]);
			sProject = g.NullToBlank(rs["sProject"]);
			fDeleted = 0 != g.NullToZero(rs["fProjectDeleted"]);
			sArea = g.NullToBlank(rs["sArea"]);
			sFixFor = g.NullToBlank(rs["sFixFor"]);
			dtFixFor = g.NullToInvalidDate(rs["dtFixFor"]);
			sPriority = g.NullToBlank(rs["sPriority"]);
			sCategory = g.NullToBlank(rs["sCategory"]);
			sStatus = g.NullToBlank(rs["sStatus"]);
			fResolved = 0 != g.NullToZero(rs["fResolved"]);
			sPersonAssignedTo = g.NullToBlank(rs["sPersonAssignedTo"]);
			dtLastUpdated = g.NullToInvalidDate(rs["dtLastUpdated"]);
			ixCategoryOrig = ixCategory;
			ixStatusOrig = ixStatus;
			ixBugEventLastView = LastViewedEvent();
			pluginJoin.Load(rs);
			fDescendentsSummed = false;
			bugOrig = (CBug)MemberwiseClone();
			return true;
		}

		private int LastViewedEvent()
		{
			CCmd cmd = g.GetCmd("SELECT MAX(ixBugEvent) FROM BugView WHERE ixBug = ? AND ixPerson = ?", "II");
			cmd.SetParam(1, ixBug);
			cmd.SetParam(2, g.GetPersonID());
			return cmd.ExecuteScalarInt32(0);
		}

		// -------------------------------------------------------------
		// Permissions
		// -------------------------------------------------------------
		internal bool CanRead()
		{
			return g.GetMe().CanRead(ACLSection.Project, ixProject);
		}

		/// <summary>
		/// Whether the case may be changed here: it was not loaded read-only and the user can
		/// write its project.
		/// </summary>
		internal bool IsEditable
		{
			get { return fEditable && g.GetMe().CanWrite(ACLSection.Project, ixProject); }
		}

		internal void MakeReadOnly()
		{
			fEditable = false;
		}

		// -------------------------------------------------------------
		// Questions about the case
		// -------------------------------------------------------------

		/// <summary>
		/// True for a case that came in by e-mail (it belongs to a mailbox).
		/// </summary>
		internal bool IsEmail()
		{
			return ixMailbox > 0;
		}

		/// <summary>
		/// True when the case was opened by an incoming e-mail (its first event is an e-mail).
		/// </summary>
		internal bool IsOriginalInquiry()
		{
			CCmd cmd = g.GetCmd("SELECT fEmail FROM BugEvent WHERE ixBug = ? ORDER BY ixBugEvent", "I");
			cmd.SetParam(1, ixBug);
			return 0 != cmd.ExecuteScalarInt32(0);
		}

		internal bool HasChildren
		{
			get
			{
				CCmd cmd = g.GetCmd("SELECT COUNT(*) FROM Bug WHERE ixBugParent = ?", "I");
				cmd.SetParam(1, ixBug);
				return ixBug > 0 && cmd.ExecuteScalarInt32(0) > 0;
			}
		}

		internal bool HasAncestors
		{
			get { return ixBugParent > 0; }
		}

		/// <summary>
		/// The date of the case's latest event.
		/// </summary>
		internal System.DateTime GetLastEventDate()
		{
			return dtLastUpdated;
		}

		internal string GetReleaseNotes()
		{
			return sReleaseNotes;
		}

		/// <summary>
		/// The latest e-mail event of the case, or null.
		/// </summary>
		internal CBugEvent LastExternalEmailEvent
		{
			get
			{
				CBugEvent evt = new CBugEvent();
				return evt.LoadFromLastExternalEmail(ixBug) ? evt : null;
			}
		}

		// -------------------------------------------------------------
		// Subcases
		// -------------------------------------------------------------
		internal int[] ChildIds(int ixBugOf)
		{
			ArrayList list = new ArrayList();
			RecordSet rs = null;
			CCmd cmd = g.GetCmd("SELECT ixBug FROM Bug WHERE ixBugParent = ? ORDER BY ixBug", "I");
			cmd.SetParam(1, ixBugOf);
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					list.Add(g.NullToZero(rs["ixBug"]));
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			return (int[])list.ToArray(typeof(int));
		}

		/// <summary>
		/// Sums the estimates and elapsed time of all subcases, at any depth, once per load.
		/// </summary>
		private void SumDescendents()
		{
			Queue queue = new Queue(ChildIds(ixBug));
			Hashtable setSeen = new Hashtable();
			CBug bug;
			if (fDescendentsSummed)
			{
				return;
			}
			m_hrsOrigEstDescendentSum = m_hrsCurrEstDescendentSum = m_hrsElapsedDescendentSum = m_hrsElapsedExtraDescendentSum = m_hrsRemainingDescendentSum = 0;
			m_fEstLockedDescendent = false;
			while (queue.Count > 0)
			{
				int ix = (int)queue.Dequeue();
				bug = new CBug();
				if (setSeen.ContainsKey(ix) || ix == ixBug || !bug.Load(Conversion.CStr(ix)))
				{
					continue;
				}
				setSeen[ix] = true;
				m_hrsOrigEstDescendentSum += bug.hrsOrigEst;
				m_hrsCurrEstDescendentSum += bug.hrsCurrEst;
				m_hrsElapsedDescendentSum += bug.hrsElapsed;
				m_hrsElapsedExtraDescendentSum += bug.hrsElapsedExtra;
				m_hrsRemainingDescendentSum += System.Math.Max(0, bug.hrsCurrEst - bug.hrsElapsed);
				m_fEstLockedDescendent = m_fEstLockedDescendent || bug.fEstLocked;
				foreach (int ixChild in ChildIds(ix))
				{
					queue.Enqueue(ixChild);
				}
			}
			fDescendentsSummed = true;
		}

		internal double hrsOrigEstDescendentSum { get { SumDescendents(); return m_hrsOrigEstDescendentSum; } }
		internal double hrsCurrEstDescendentSum { get { SumDescendents(); return m_hrsCurrEstDescendentSum; } }
		internal double hrsElapsedDescendentSum { get { SumDescendents(); return m_hrsElapsedDescendentSum; } }
		internal double hrsElapsedExtraDescendentSum { get { SumDescendents(); return m_hrsElapsedExtraDescendentSum; } }
		internal double hrsRemainingDescendentSum { get { SumDescendents(); return m_hrsRemainingDescendentSum; } }
		internal bool fEstLockedDescendent { get { SumDescendents(); return m_fEstLockedDescendent; } }

		/// <summary>
		/// Whether this case may become a subcase of bugParent: the parent is not the case itself
		/// nor one of its subcases (which would make a loop).
		/// </summary>
		internal bool CanAppendToParent(CBug bugParent)
		{
			CBug bug = bugParent;
			Hashtable setSeen = new Hashtable();
			while (bug != null && bug.ixBug > 0 && !setSeen.ContainsKey(bug.ixBug))
			{
				if (bug.ixBug == ixBug)
				{
					return false;
				}
				setSeen[bug.ixBug] = true;
				if (bug.ixBugParent < 1)
				{
					break;
				}
				int ixParent = bug.ixBugParent;
				bug = new CBug();
				if (!bug.LoadNonEditable(Conversion.CStr(ixParent)))
				{
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// A new subcase takes the project, area, milestone and priority of its parent.
		/// </summary>
		internal void InheritParentProperties(string sBugParent)
		{
			CBug bugParent = new CBug();
			if (!bugParent.LoadNonEditable(sBugParent))
			{
				return;
			}
			ixBugParent = bugParent.ixBug;
			ixProject = bugParent.ixProject;
			ixArea = bugParent.ixArea;
			ixFixFor = bugParent.ixFixFor;
			ixPriority = bugParent.ixPriority;
		}

		/// <summary>
		/// Remembers the subcases the edit form lists; they are stored with the next action.
		/// </summary>
		internal void StoreChildrenFromRequest(int[] rgixChildren)
		{
			rgixChildrenRequest = rgixChildren;
		}

		/// <summary>
		/// Makes exactly the cases rgixChildren the subcases of this case: listed cases get this
		/// case as parent (unless that would make a loop), subcases not listed are detached.
		/// </summary>
		internal void UpdateChildren(int[] rgixChildren)
		{
			CBug bugChild;
			Hashtable setKeep = new Hashtable();
			if (ixBug < 1 || rgixChildren == null)
			{
				rgixChildrenRequest = rgixChildren;
				return;
			}
			foreach (int ix in rgixChildren)
			{
				bugChild = new CBug();
				if (ix == ixBug || !bugChild.LoadNonEditable(Conversion.CStr(ix)) || !bugChild.CanAppendToParent(this))
				{
					continue;
				}
				setKeep[ix] = true;
				BugOutlineUpdate.AppendToParent(ix, ixBug);
			}
			foreach (int ix in ChildIds(ixBug))
			{
				if (!setKeep.ContainsKey(ix))
				{
					BugOutlineUpdate.RemoveFromParent(ix);
				}
			}
			rgixChildrenRequest = null;
			fDescendentsSummed = false;
		}

		// -------------------------------------------------------------
		// Tags
		// -------------------------------------------------------------
		internal void StoreTagsFromRequest(string[] rgsTags)
		{
			rgsTagsRequest = rgsTags;
		}

		/// <summary>
		/// The tags the form sent, if any, else the case's stored tags.
		/// </summary>
		internal string[] ListTagsAsArrayFromRequestOrDB()
		{
			return rgsTagsRequest ?? CTag.ListForBug(ixBug);
		}

		/// <summary>
		/// Makes the case's tags rgsTags. rgsKeep (bulk edits) names tags every edited case had
		/// before; a tag of this case not in rgsTags is only removed when it is among them, so tags
		/// that only some of the cases had survive a bulk edit.
		/// </summary>
		internal void UpdateTagsInternal(string[] rgsTags, string[] rgsKeep)
		{
			Hashtable setNew = new Hashtable(StringComparer.OrdinalIgnoreCase);
			Hashtable setShared = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (rgsTags == null)
			{
				return;
			}
			if (ixBug < 1)
			{
				// A new case has no number yet: its tags are stored with its first save.
				rgsTagsRequest = rgsTags;
				return;
			}
			foreach (string s in rgsTags)
			{
				if (Strings.Len(Strings.Trim(s)) > 0)
				{
					setNew[Strings.Trim(s)] = true;
				}
			}
			if (rgsKeep != null)
			{
				foreach (string s in rgsKeep)
				{
					setShared[Strings.Trim(s)] = true;
				}
			}
			foreach (string s in CTag.ListForBug(ixBug))
			{
				if (!setNew.ContainsKey(s) && (rgsKeep == null || setShared.ContainsKey(s)))
				{
					listTagChanges.Add(new object[] { CTag.IxTag(s, false), false });
					CTag.Detach(s, ixBug);
				}
			}
			ArrayList listBefore = new ArrayList(CTag.ListForBug(ixBug));
			foreach (string s in setNew.Keys)
			{
				CTag.Attach(s, ixBug);
				if (!listBefore.Contains(s))
				{
					listTagChanges.Add(new object[] { CTag.IxTag(s, false), true });
				}
			}
			rgsTagsRequest = null;
		}

		// -------------------------------------------------------------
		// Category and status
		// -------------------------------------------------------------
		private static bool CategoryExists(int ix)
		{
			CCmd cmd = g.GetCmd("SELECT COUNT(*) FROM Category WHERE ixCategory = ? AND fDeleted = 0", "I");
			cmd.SetParam(1, ix);
			return ix > 0 && cmd.ExecuteScalarInt32(0) > 0;
		}

		/// <summary>
		/// The category of status ix and whether it is a resolved one; false when there is none.
		/// </summary>
		private static bool StatusInfo(int ix, out int ixCategoryOf, out bool fResolvedOf)
		{
			RecordSet rs = null;
			CCmd cmd = g.GetCmd("SELECT ixCategory, fResolved FROM Status WHERE ixStatus = ?", "I");
			ixCategoryOf = 0;
			fResolvedOf = false;
			cmd.SetParam(1, ix);
			try
			{
				rs = cmd.Execute();
				if (rs.EOF)
				{
					return false;
				}
				ixCategoryOf = g.NullToZero(rs["ixCategory"]);
				fResolvedOf = 0 != g.NullToZero(rs["fResolved"]);
				return true;
			}
			finally
			{
				g.CloseRS(ref rs);
			}
		}

		/// <summary>
		/// The default status of the category for the kind asked (Category.ixStatusDefault for
		/// resolved, ixStatusDefaultActive for active); failing that its first status of that kind,
		/// then its first status at all.
		/// </summary>
		private static int DefaultStatus(int ixCategoryOf, bool fResolvedKind)
		{
			int ixCat, ix;
			bool fRes;
			CCmd cmd = g.GetCmd("SELECT " + (fResolvedKind ? "ixStatusDefault" : "ixStatusDefaultActive") + " FROM Category WHERE ixCategory = ?", "I");
			cmd.SetParam(1, ixCategoryOf);
			ix = cmd.ExecuteScalarInt32(0);
			if (StatusInfo(ix, out ixCat, out fRes) && ixCat == ixCategoryOf && fRes == fResolvedKind)
			{
				return ix;
			}
			cmd = g.GetCmd("SELECT ixStatus FROM Status WHERE ixCategory = ? AND fResolved = ? AND fDeleted = 0 ORDER BY iOrder, ixStatus", "II");
			cmd.SetParam(1, ixCategoryOf);
			cmd.SetParam(2, fResolvedKind ? 1 : 0);
			ix = cmd.ExecuteScalarInt32(0);
			if (ix > 0)
			{
				return ix;
			}
			cmd = g.GetCmd("SELECT ixStatus FROM Status WHERE ixCategory = ? ORDER BY fDeleted, iOrder, ixStatus", "I");
			cmd.SetParam(1, ixCategoryOf);
			return cmd.ExecuteScalarInt32(0);
		}

		/// <summary>
		/// Leaves the case with an existing category and a status of that category fitting the
		/// action: resolving needs a resolved status; creating, reopening and reactivating an
		/// active one; other actions keep the kind the status had. An unknown category falls back
		/// to the original one, then to the first category.
		/// </summary>
		private static void CleanDataCategoryAndStatus(CBug bug, BugAction nAction)
		{
			int ixCat;
			bool fRes;
			bool fStatusOk = StatusInfo(bug.ixStatus, out ixCat, out fRes);
			bool fWantResolved;
			CCmd cmd;
			if (!CategoryExists(bug.ixCategory))
			{
				if (CategoryExists(bug.ixCategoryOrig))
				{
					bug.ixCategory = bug.ixCategoryOrig;
				}
				else if (fStatusOk && CategoryExists(ixCat))
				{
					bug.ixCategory = ixCat;
				}
				else
				{
					cmd = g.GetCmd("SELECT ixCategory FROM Category WHERE fDeleted = 0 ORDER BY iOrder, ixCategory");
					bug.ixCategory = cmd.ExecuteScalarInt32(0);
				}
			}
			switch (nAction)
			{
				case BugAction.Resolve:
					fWantResolved = true;
					break;
				case BugAction.Create:
				case BugAction.CreateFromEmail:
				case BugAction.Reopen:
				case BugAction.Reactivate:
					fWantResolved = false;
					break;
				default:
					if (fStatusOk)
					{
						fWantResolved = fRes;
					}
					else
					{
						int ixCatOrig;
						bool fResOrig;
						fWantResolved = StatusInfo(bug.ixStatusOrig, out ixCatOrig, out fResOrig) && fResOrig;
					}
					break;
			}
			if (!fStatusOk || ixCat != bug.ixCategory || fRes != fWantResolved)
			{
				bug.ixStatus = DefaultStatus(bug.ixCategory, fWantResolved);
			}
		}

		internal static void UnitTest_CleanDataCategoryAndStatus(CBug bug, BugAction nAction)
		{
			CleanDataCategoryAndStatus(bug, nAction);
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------
		private static readonly string[] rgsColumns = new string[] { "fOpen", "dtOpened", "sTitle", "sOriginalTitle", "ixBugEventLatestText", "sLatestTextSummary", "ixProject", "ixArea", "ixPersonOpenedBy", "ixPersonCommunityOpenedBy", "ixPersonAssignedTo", "ixPersonResolvedBy", "ixPersonClosedBy", "ixPersonLastEditedBy", "ixStatus", "ixPriority", "ixFixFor", "sVersion", "sComputer", "hrsOrigEst", "hrsCurrEst", "hrsElapsed", "hrsElapsedExtra", "c", "sCustomerEmail", "ixCategory", "dtResolved", "dtClosed", "ixMailbox", "ixBugEventLatest", "fEstLocked", "sTicket", "sReleaseNotes", "ixDiscussTopic", "dtDue" };

		private object ColumnValue(string sColumn)
		{
			object v = GetType().GetField(sColumn).GetValue(this);
			return v is bool ? (object)((bool)v ? 1 : 0) : v;
		}

		private static string ParamType(object v)
		{
			if (v is int) return "I";
			if (v is double) return "F";
			if (v is System.DateTime) return "D";
			return CQuery.StringParamCode((string)v);
		}

		/// <summary>
		/// Writes the case's columns: a new row when ixBug is 0 (taking the new number), else an
		/// update of row ixBug.
		/// </summary>
		private void CommitRow()
		{
			object v;
			if (ixBug < 1)
			{
				CInsertQuery insert = new CInsertQuery("Bug");
				foreach (string s in rgsColumns)
				{
					v = ColumnValue(s);
					insert.InsertValue(s, "@" + s);
					insert.SetParam(s, v, ParamType(v));
				}
				ixBug = insert.Execute();
			}
			else
			{
				CUpdateQuery update = new CUpdateQuery("Bug");
				foreach (string s in rgsColumns)
				{
					v = ColumnValue(s);
					update.UpdateValue(s, "@" + s);
					update.SetParam(s, v, ParamType(v));
				}
				update.AddWhere("ixBug = @ixBugKey");
				update.SetParamInt("ixBugKey", ixBug);
				update.Execute();
			}
		}

		private static string NameOf(string sTable, string sColumn, int ix)
		{
			CCmd cmd = g.GetCmd("SELECT " + sColumn + " FROM " + sTable + " WHERE ix" + sTable + " = ?", "I");
			cmd.SetParam(1, ix);
			return Conversion.CStr(cmd.ExecuteScalarDef(""));
		}

		/// <summary>
		/// The automatic description of what changed since the case was loaded, one line a field.
		/// </summary>
		private string DescribeChanges()
		{
			StringBuilder sb = new StringBuilder();
			if (bugOrig == null)
			{
				return "";
			}
			Action<string, string, string> line = (sField, sOld, sNew) =>
			{
				if ((sOld ?? "") != (sNew ?? ""))
				{
					sb.Append(sField + " changed from '" + sOld + "' to '" + sNew + "'.\r\n");
				}
			};
			line("Title", bugOrig.sTitle, sTitle);
			if (bugOrig.ixProject != ixProject) line("Project", bugOrig.sProject, NameOf("Project", "sProject", ixProject));
			if (bugOrig.ixArea != ixArea) line("Area", bugOrig.sArea, NameOf("Area", "sArea", ixArea));
			if (bugOrig.ixFixFor != ixFixFor) line("Milestone", bugOrig.sFixFor, NameOf("FixFor", "sFixFor", ixFixFor));
			if (bugOrig.ixPriority != ixPriority) line("Priority", bugOrig.sPriority, NameOf("Priority", "sPriority", ixPriority));
			if (bugOrig.ixCategory != ixCategory) line("Category", bugOrig.sCategory, NameOf("Category", "sCategory", ixCategory));
			if (bugOrig.ixStatus != ixStatus) line("Status", bugOrig.sStatus, NameOf("Status", "sStatus", ixStatus));
			line("Version", bugOrig.sVersion, sVersion);
			line("Computer", bugOrig.sComputer, sComputer);
			line("Customer email", bugOrig.sCustomerEmail, sCustomerEmail);
			line("Estimate", Conversion.CStr(bugOrig.hrsCurrEst), Conversion.CStr(hrsCurrEst));
			if (bugOrig.dtDue != dtDue) line("Due date", bugOrig.dtDue == Information.vbInvalidDate ? "" : Conversion.CStr(bugOrig.dtDue), dtDue == Information.vbInvalidDate ? "" : Conversion.CStr(dtDue));
			if (bugOrig.ixBugParent != ixBugParent) line("Parent", Conversion.CStr(bugOrig.ixBugParent), Conversion.CStr(ixBugParent));
			return sb.ToString();
		}

		/// <summary>
		/// Saves the case for an action by ixPerson and records the event. sVerb names the event
		/// (see CBugEvent.EventType). Returns the new ixBugEvent.
		/// </summary>
		private int Save(BugAction nAction, string sVerb, int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal, System.DateTime? dtEvent)
		{
			CBugEvent evt = new CBugEvent();
			System.DateTime dt = dtEvent ?? Dates.UTCNow();
			string sChanges;
			CleanDataCategoryAndStatus(this, nAction);
			if (ixBug < 1 && Strings.Len(sOriginalTitle) == 0)
			{
				sOriginalTitle = sTitle;
			}
			ixPersonLastEditedBy = ixPerson;
			// The first estimate a case gets is its original estimate (as the upgrade to 607 sets it).
			if (hrsOrigEst == 0) hrsOrigEst = hrsCurrEst;
			sChanges = DescribeChanges();
			CommitRow();
			// The parent is stored with the nested set that places the case under it.
			if ((bugOrig == null ? 0 : bugOrig.ixBugParent) != ixBugParent)
			{
				if (ixBugParent > 0) BugOutlineUpdate.AppendToParent(ixBug, ixBugParent); else BugOutlineUpdate.RemoveFromParent(ixBug);
			}
			if (bugOrig == null || bugOrig.sTitle != sTitle)
			{
				UpdateTitleWords();
			}
			pluginJoin.Commit(ixBug);
			sStatus = NameOf("Status", "sStatus", ixStatus);
			evt.ixBug = ixBug;
			evt.sVerb = sVerb;
			evt.dt = dt;
			evt.ixPerson = ixPerson;
			evt.s = sEvent ?? "";
			evt.fEmail = fEmail;
			evt.fExternal = fExternal;
			evt.sChanges = sChanges;
			evt.ixPersonAssignedTo = ixPersonAssignedTo;
			evt.sStatus = sStatus;
			evt.Commit();
			ixBugEventLatest = evt.ixBugEvent;
			if (Strings.Len(Strings.Trim(evt.s)) > 0)
			{
				ixBugEventLatestText = evt.ixBugEvent;
				sLatestTextSummary = Strings.Left(evt.s, 255);
			}
			CommitRow();
			CAttachmentLink(sAttachments, evt.ixBugEvent);
			if (rgsTagsRequest != null)
			{
				UpdateTagsInternal(rgsTagsRequest, null);
			}
			if (rgixChildrenRequest != null)
			{
				UpdateChildren(rgixChildrenRequest);
			}
			foreach (object[] rg in listTagChanges)
			{
				CCmd cmdTag = g.GetCmd("INSERT INTO TagEvent (ixTag, fAdded, ixBugEvent, ixRevision, sTags) VALUES (?, ?, ?, -1, '')", "III");
				cmdTag.SetParam(1, (int)rg[0]);
				cmdTag.SetParam(2, (bool)rg[1] ? 1 : 0);
				cmdTag.SetParam(3, evt.ixBugEvent);
				cmdTag.ExecuteNonQuery();
			}
			listTagChanges.Clear();
			dtLastUpdated = dt;
			ixCategoryOrig = ixCategory;
			ixStatusOrig = ixStatus;
			bugOrig = (CBug)MemberwiseClone();
			g.NotifyOfBugEvent(this, evt);
			return evt.ixBugEvent;
		}

		/// <summary>
		/// The ixAttachment of each entry of sAttachments: an id as it is, or the path of a file
		/// the case form uploaded (one a line, as SubmitBug gives them), stored as a new attachment.
		/// </summary>
		private static ArrayList AttachmentIds(string sAttachments)
		{
			ArrayList list = new ArrayList();
			int ix;
			foreach (string s in (sAttachments ?? "").Split('\n'))
			{
				if (!int.TryParse(Strings.Trim(s), out ix) && Strings.Len(Strings.Trim(s)) > 0)
				{
					ix = new CAttachment().BuildFromUploadedFile(Strings.Trim(s));
				}
				if (ix > 0)
				{
					list.Add(ix);
				}
			}
			return list;
		}

		/// <summary>
		/// The words of the title in TitleWord (as StartBackfillTitleWords fills it), for title
		/// suggestions.
		/// </summary>
		private void UpdateTitleWords()
		{
			Hashtable setSeen = new Hashtable(StringComparer.OrdinalIgnoreCase);
			string sWord;
			int ixWord;
			CCmd cmd = g.GetCmd("DELETE FROM TitleWord WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			cmd.ExecuteNonQuery();
			foreach (string s in (sTitle ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
			{
				sWord = Strings.Left(s.Trim(".,;:!?\"'()[]{}<>".ToCharArray()), 30);
				if (sWord.Length == 0 || setSeen.ContainsKey(sWord))
				{
					continue;
				}
				setSeen[sWord] = true;
				cmd = g.GetCmd("SELECT ixWord FROM TitleWordWord WHERE sWord = ?", "S");
				cmd.SetParam(1, sWord);
				ixWord = cmd.ExecuteScalarInt32(0);
				if (ixWord < 1)
				{
					CInsertQuery insert = new CInsertQuery("TitleWordWord");
					insert.InsertString("sWord", sWord);
					ixWord = insert.Execute();
				}
				cmd = g.GetCmd("INSERT INTO TitleWord (ixBug, ixWord) VALUES (?, ?)", "II");
				cmd.SetParam(1, ixBug);
				cmd.SetParam(2, ixWord);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Ties the attachments sAttachments (see AttachmentIds) to event ixBugEvent.
		/// </summary>
		private static void CAttachmentLink(string sAttachments, int ixBugEvent)
		{
			CCmd cmd;
			foreach (int ix in AttachmentIds(sAttachments))
			{
				cmd = g.GetCmd("INSERT INTO AttachmentReference (ixAttachment, ixBugEvent, ixWikiPage, ixTemplate, fLatest) VALUES (?, ?, -1, -1, 0)", "II");
				cmd.SetParam(1, ix);
				cmd.SetParam(2, ixBugEvent);
				cmd.ExecuteNonQuery();
			}
		}

		private string AssigneeName()
		{
			return NameOf("Person", "sFullName", ixPersonAssignedTo);
		}

		/// <summary>
		/// Applies an action to the open subcases too, when fRecurse asks for it.
		/// </summary>
		private void Recurse(bool? fRecurse, Func<CBug, int> fx)
		{
			CBug bugChild;
			if (!(fRecurse ?? false))
			{
				return;
			}
			foreach (int ix in ChildIds(ixBug))
			{
				bugChild = new CBug();
				if (bugChild.Load(Conversion.CStr(ix)) && bugChild.fOpen)
				{
					fx(bugChild);
				}
			}
		}

		/// <summary>
		/// Opens the case (a new row) with an active status.
		/// </summary>
		internal int Create(int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal, bool? fNotify = null, bool? fPublic = null, System.DateTime? dtEvent = null)
		{
			System.DateTime dt = dtEvent ?? Dates.UTCNow();
			if (ixBug > 0)
			{
				return 0;
			}
			fOpen = true;
			dtOpened = dt;
			ixPersonOpenedBy = ixPerson;
			bugOrig = null;
			int ixBugEvent = Save(fEmail ? BugAction.CreateFromEmail : BugAction.Create, "Opened", ixPerson, sEvent, sAttachments, fEmail, fExternal, dt);
			if (ixBugEvent > 0 && (fEmail || fPublic == true))
			{
				IssueTicket();
			}
			return ixBugEvent;
		}

		internal int Edit(int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal, bool? fRecurse = null, bool? fNotify = null)
		{
			if (ixBug < 1)
			{
				return 0;
			}
			return Save(BugAction.Edit, "Edited", ixPerson, sEvent, sAttachments, fEmail, fExternal, null);
		}

		/// <summary>
		/// Records the assignment to ixPersonAssignedTo (set by the caller).
		/// </summary>
		internal int Assign(int ixPerson, string sEvent = "", string sAttachments = "", bool fEmail = false, bool fExternal = false, bool? fNotify = null)
		{
			if (ixBug < 1 || !fOpen)
			{
				return 0;
			}
			return Save(BugAction.Assign, "Assigned to " + AssigneeName(), ixPerson, sEvent, sAttachments, fEmail, fExternal, null);
		}

		/// <summary>
		/// Gives an open case a resolved status, recording who resolved it and when.
		/// </summary>
		internal int Resolve(int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal, bool? fRecurse = null)
		{
			if (ixBug < 1 || !fOpen)
			{
				return 0;
			}
			Recurse(fRecurse, bug => bug.Resolve(ixPerson, "", "", false, false, true));
			ixPersonResolvedBy = ixPerson;
			dtResolved = Dates.UTCNow();
			return Save(BugAction.Resolve, "Resolved", ixPerson, sEvent, sAttachments, fEmail, fExternal, null);
		}

		/// <summary>
		/// Closes a resolved case.
		/// </summary>
		internal int Close(int ixPerson, string sEvent, bool fEmail, bool fExternal, bool? fRecurse = null)
		{
			int ixCat;
			bool fRes;
			if (ixBug < 1 || !fOpen || !(StatusInfo(ixStatus, out ixCat, out fRes) && fRes))
			{
				return 0;
			}
			Recurse(fRecurse, bug => bug.fResolved ? bug.Close(ixPerson, "", false, false, true) : 0);
			fOpen = false;
			ixPersonClosedBy = ixPerson;
			dtClosed = Dates.UTCNow();
			int ixBugEvent = Save(BugAction.Close, "Closed", ixPerson, sEvent, "", fEmail, fExternal, null);
			CPersonList.StopAllWorkOnBug(ixBug);
			return ixBugEvent;
		}

		/// <summary>
		/// Opens a closed case again, with an active status.
		/// </summary>
		internal int Reopen(int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal, bool? fNotify = null)
		{
			if (ixBug < 1 || fOpen)
			{
				return 0;
			}
			fOpen = true;
			dtResolved = Information.vbInvalidDate;
			dtClosed = Information.vbInvalidDate;
			return Save(BugAction.Reopen, "Reopened (assigned to " + AssigneeName() + ")", ixPerson, sEvent, sAttachments, fEmail, fExternal, null);
		}

		/// <summary>
		/// Gives a resolved but still open case an active status again.
		/// </summary>
		internal int Reactivate(int ixPerson, string sEvent, string sAttachments, bool fEmail, bool fExternal)
		{
			if (ixBug < 1 || !fOpen)
			{
				return 0;
			}
			dtResolved = Information.vbInvalidDate;
			return Save(BugAction.Reactivate, "Reactivated (assigned to " + AssigneeName() + ")", ixPerson, sEvent, sAttachments, fEmail, fExternal, null);
		}

		/// <summary>
		/// Sends mail from the case (sCommand "reply", "forward" or "email"): the message, with
		/// the attachments sAttachments (see AttachmentIds) and those of event
		/// ixBugEventAttachment not in sOmitAtt, goes to the mail queue and is recorded on the case
		/// as its text. Its subject names the case ("(Case 12) ", as the program's other mail does)
		/// unless it already does, so an answer to it joins the case. Returns the new ixBugEvent, 0
		/// with sError set when the message cannot be made (a bad address).
		/// </summary>
		internal int Email(string sCommand, int ixPerson, string sEvent, string sSubject, string sFrom, string sTo, string sCC, string sBCC, string sInReplyTo, string sAttachments, int ixBugEventAttachment, string sOmitAtt, ref string sError, bool fEmail, bool fExternal, bool? fNotify = null)
		{
			Wasabi.Runtime.Mail.MailMessage msg = new Wasabi.Runtime.Mail.MailMessage();
			ArrayList listAttachments = new ArrayList();
			ArrayList listOmit = new ArrayList((sOmitAtt ?? "").Replace(" ", "").Split(','));
			CAttachment att;
			CCmd cmd;
			RecordSet rs = null;
			string sRaw, sAtt, sCase = "(" + g.FB_CASE_InSiteLanguage() + " " + g.g_config.sCasePrefix + ixBug + ")";
			int ix, ixBugEvent;
			BugAction nAction = sCommand == "reply" ? BugAction.EmailReply : sCommand == "forward" ? BugAction.EmailForward : BugAction.Email;
			if (ixBug < 1)
			{
				return 0;
			}
			foreach (int ixAtt in AttachmentIds(sAttachments))
			{
				listAttachments.Add(Conversion.CStr(ixAtt));
			}
			if (ixBugEventAttachment > 0)
			{
				cmd = g.GetCmd("SELECT ixAttachment FROM AttachmentReference WHERE ixBugEvent = ?", "I");
				cmd.SetParam(1, ixBugEventAttachment);
				try
				{
					for (rs = cmd.Execute(); !rs.EOF; rs.MoveNext())
					{
						sAtt = Conversion.CStr(g.NullToZero(rs["ixAttachment"]));
						if (!listOmit.Contains(sAtt) && !listAttachments.Contains(sAtt))
						{
							listAttachments.Add(sAtt);
						}
					}
				}
				finally
				{
					g.CloseRS(ref rs);
				}
			}
			try
			{
				msg.SetFrom(sFrom, true);
				msg.AddAddresses(msg.To, sTo, true);
				msg.AddAddresses(msg.CC, sCC, true);
				msg.AddAddresses(msg.Bcc, sBCC, true);
				msg.Subject = (sSubject ?? "").IndexOf(sCase, StringComparison.OrdinalIgnoreCase) < 0 ? sCase + " " + sSubject : sSubject;
				if (Strings.Len(sInReplyTo) > 0)
				{
					msg.Headers["In-Reply-To"] = sInReplyTo;
					msg.Headers["References"] = sInReplyTo;
				}
				msg.SetBody(sEvent ?? "");
				foreach (string s in listAttachments)
				{
					att = new CAttachment();
					if (att.Load(Conversion.CLng(s)))
					{
						msg.Attachments.Add(new System.Net.Mail.Attachment(new System.IO.MemoryStream(att.rgbData ?? new byte[0]), att.sFileName));
					}
				}
				sRaw = msg.Raw();
			}
			catch (FormatException e)
			{
				sError = e.Message;
				return 0;
			}
			ixBugEvent = Save(nAction, nAction == BugAction.EmailReply ? "Replied" : nAction == BugAction.EmailForward ? "Forwarded" : "Emailed", ixPerson, sRaw,
				string.Join("\n", (string[])listAttachments.ToArray(typeof(string))), fEmail, fExternal, null);
			if (nAction != BugAction.Email)
			{
				cmd = g.GetCmd("UPDATE Bug SET " + (nAction == BugAction.EmailReply ? "fReplied" : "fForwarded") + " = 1 WHERE ixBug = ?", "I");
				cmd.SetParam(1, ixBug);
				cmd.ExecuteNonQuery();
			}
			new CMailQueue().QueueRawMessage(sRaw, MailType.EmailEvent, ixBug);
			return ixBugEvent;
		}

		/// <summary>
		/// Notes on the case that mail for it could not be delivered.
		/// </summary>
		internal void ErrorSending(string sError)
		{
			Save(BugAction.Edit, "Edited", g.GetPersonID(), sError, "", false, true, null);
		}

		/// <summary>
		/// Teaches the e-mail sorter that the case's first e-mail belongs in ixAreaTo rather than
		/// ixAreaFrom; a move within one area teaches nothing.
		/// </summary>
		internal bool Train(int ixAreaFrom, int ixAreaTo)
		{
			CBugEvent evt = new CBugEvent();
			CCmd cmd = g.GetCmd("SELECT fTrained FROM Bug WHERE ixBug = ?", "I");
			bool fTrained;
			if (ixAreaFrom == ixAreaTo || !evt.LoadFromFirstEmail(ixBug))
			{
				return false;
			}
			cmd.SetParam(1, ixBug);
			fTrained = 0 != cmd.ExecuteScalarInt32(0);
			// Sorting mode (the areas of the auto-sorted project, spam among them), not the
			// spam-or-not mode of discussion posts.
			new CBayesianLearner().LearnTokens(new CTokenizer().GetTokenBag(evt.s, DocType.Email), ixAreaTo, ixAreaFrom, fTrained, false);
			cmd = g.GetCmd("UPDATE Bug SET fTrained = 1 WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Marks the case's latest event as seen by the current user.
		/// </summary>
		internal void RecordView()
		{
			int ixPerson = g.GetPersonID();
			CCmd cmd = g.GetCmd("UPDATE BugView SET ixBugEvent = ?, dt = ? WHERE ixBug = ? AND ixPerson = ?", "IDII");
			cmd.SetParam(1, ixBugEventLatest);
			cmd.SetParam(2, Dates.UTCNow());
			cmd.SetParam(3, ixBug);
			cmd.SetParam(4, ixPerson);
			if (ixPerson < 1 || ixBug < 1)
			{
				return;
			}
			if (cmd.ExecuteNonQuery() < 1)
			{
				cmd = g.GetCmd("INSERT INTO BugView (ixPerson, ixBug, ixBugEvent, dt) VALUES (?, ?, ?, ?)", "IIID");
				cmd.SetParam(1, ixPerson);
				cmd.SetParam(2, ixBug);
				cmd.SetParam(3, ixBugEventLatest);
				cmd.SetParam(4, Dates.UTCNow());
				cmd.ExecuteNonQuery();
			}
			ixBugEventLastView = ixBugEventLatest;
		}

		// -------------------------------------------------------------
		// Output
		// -------------------------------------------------------------

		/// <summary>
		/// Writes the case as a script object literal (window.goBug of the edit page).
		/// </summary>
		[Picture]
		internal void Serialize()
		{
			g.Response.Write("{TypeName:'ObdaLor.DrataRa.CBug'");
			foreach (string s in new string[] { "ixBug", "fOpen", "sTitle", "ixProject", "sProject", "ixArea", "sArea", "ixPersonAssignedTo", "sPersonAssignedTo", "ixStatus", "sStatus", "fResolved", "ixPriority", "sPriority", "ixFixFor", "sFixFor", "ixCategory", "sCategory", "sVersion", "sComputer", "sCustomerEmail", "hrsOrigEst", "hrsCurrEst", "hrsElapsed", "ixBugParent", "ixMailbox", "ixBugEventLatest", "ixBugEventLastView", "c" })
			{
				g.Response.Write("," + s + ":" + g.EscapeForSerialization(GetType().GetField(s).GetValue(this)));
			}
			g.Response.Write("}");
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal static Plugins.Entity.CBug WrapWithProxy(CBug bug)
		{
			return bug == null ? null : new Plugins.Entity.CBug(bug, bug.CanRead(), bug.CanRead() && g.GetMe().CanWrite(ACLSection.Project, bug.ixProject), null);
		}

		internal static Plugins.Entity.CBug[] WrapWithProxyArray(CBug[] rgBug)
		{
			Plugins.Entity.CBug[] rg = new Plugins.Entity.CBug[rgBug == null ? 0 : rgBug.Length];
			for (int i = 0; i < rg.Length; i++)
			{
				rg[i] = WrapWithProxy(rgBug[i]);
			}
			return rg;
		}
	}
}
