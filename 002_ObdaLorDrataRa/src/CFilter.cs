/*
 * Describes and persists a case filter whose criteria sit in fields named after the Filter table's
 * columns, and after the FILTER_ columns of the Person table. Loops over rgsCriteria read and
 * write those fields through the FieldInfo that FieldFor returns, so that one list drives loading,
 * saving, comparing and building addresses. A filter is filled from a saved row (LoadByName, then
 * AfterLoad), from a person's current settings (LoadCurrent) or from request values
 * (LoadFromRequest), and it goes out through Save, SaveCurrent or ToUrl. The three sorts are
 * cached in an array and must be copied back into sort1..3 by StoreSorts before the fields are
 * written or compared. GetBugsQuery turns the criteria into a Bug query limited to readable
 * projects, with plugin conditions merged in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// A case filter: which cases a list shows (open or closed, by project, area, people, status,
	/// priority, milestone, category, dates, search text, tags ...), in which order (three sorts)
	/// and how (grid or list, flat or outline, a view). A saved filter is a row of the Filter table
	/// (fGlobal: shared with everyone); each person's current filter is kept in the FILTER_
	/// columns of their Person row. A criterion of -1 (or "") does not restrict.
	/// </summary>
	[CodeGenerator("activerecord", "Filter")]
	internal class CFilter : CActiveRecord, IPermissionable
	{
		// The criteria, saved both in Filter and (with the FILTER_ prefix) in Person.
		private static readonly string[] rgsCriteria = {
			"ixProject", "ixArea", "ixPersonOpenedBy", "ixPersonCommunityOpenedBy", "ixPersonAssignedTo", "ixPersonResolvedBy",
			"ixPersonClosedBy", "ixPersonLastEditedBy", "ixStatus", "ixPriority", "maxrecords", "sort1", "sort2", "sort3",
			"ixPluginSort1", "ixPluginSort2", "ixPluginSort3", "fDescendingSort1", "fDescendingSort2", "fDescendingSort3",
			"ixFixFor", "openInLast", "priorityRange", "sentBy", "sComputer", "sVersion", "resolvedInLast", "closedInLast",
			"dueInNext", "ixCategory", "fFlatView", "fNoParent", "fNoChildren", "fMissingEstimate", "fSubscribedBugs",
			"fSeenByMe", "sFilterName", "sSearchFor", "sTags", "sView" };
		/// <summary>
		/// Static initializers run in textual order, so rgsCriteria is already built here. With it,
		/// the 40 criteria plus these 3 give 43 columns. fOpenBugs and fClosedBugs are not among
		/// them, so FillQuery, AfterLoad and the extra UPDATE in Save handle them.
		/// </summary>
		private static readonly string[] rgsCols = Concat(rgsCriteria, new string[] { "ixPerson", "fGlobal", "fGridView" });

		/// <summary>
		/// -1 marks a filter that is not a saved row, such as a current filter. IsSaved needs a
		/// value above 0, and the permission checks let anyone read and write when it is below 1.
		/// </summary>
		[ProxyRequireNone, ProxyReadOnly] private int m_ixFilter = -1;
		private int m_ixPerson = -1;
		[ProxyNameField("FB_FILTER")] private string m_sFilterName = "";
		private bool m_fGlobal;
		private bool m_fGridView;
		/// <summary>
		/// -1 in any ix criterion means no restriction; AddEquals skips it.
		/// </summary>
		private int m_ixProject = -1, m_ixArea = -1, m_ixPersonOpenedBy = -1, m_ixPersonCommunityOpenedBy = -1, m_ixPersonAssignedTo = -1;
		private int m_ixPersonResolvedBy = -1, m_ixPersonClosedBy = -1, m_ixPersonLastEditedBy = -1, m_ixStatus = -1, m_ixPriority = -1;
		/// <summary>
		/// maxrecords 0 means no row limit. The day counts are off at -1 and count whole days from
		/// now at 0 or more. priorityRange 0 means exact priority.
		/// </summary>
		private int m_maxrecords, m_ixFixFor = -1, m_openInLast = -1, m_priorityRange, m_resolvedInLast = -1, m_closedInLast = -1, m_dueInNext = -1;
		private int m_ixCategory = -1;
		/// <summary>
		/// sort1..3 default to 0 and the plugin sort ids to -1, which matches what SetField gives
		/// for null columns.
		/// </summary>
		private int m_sort1, m_sort2, m_sort3, m_ixPluginSort1 = -1, m_ixPluginSort2 = -1, m_ixPluginSort3 = -1;
		private bool m_fDescendingSort1, m_fDescendingSort2, m_fDescendingSort3;
		/// <summary>
		/// An empty string restricts nothing; GetBugsQuery and AsText trim each one and skip
		/// blanks.
		/// </summary>
		private string m_sentBy = "", m_sComputer = "", m_sVersion = "", m_sSearchFor = "", m_sTags = "", m_sView = "";
		private bool m_fFlatView, m_fNoParent, m_fNoChildren, m_fMissingEstimate, m_fSubscribedBugs, m_fSeenByMe;
		/// <summary>
		/// The default shows open cases only. These two flags are stored as "ON"/"OFF" text,
		/// outside the regular columns.
		/// </summary>
		[NonActiveRecord] private bool m_fOpenBugs = true;
		[NonActiveRecord] private bool m_fClosedBugs;
		/// <summary>
		/// Cache of the three sorts. Null means it is rebuilt from sort1..3 on next use, so
		/// resetting it drops any SetFilterSort change not yet stored.
		/// </summary>
		[NonActiveRecord] private CFilterSort[] m_sort;

		/// <summary>The new name typed in the filter editor.</summary>
		internal string sFilterNewName = "";

		internal override string sTable { get { return "Filter"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginFilterJoin"; } }
		/// <summary>
		/// Casts the plugin object to IPluginFilterJoin, so any other object throws
		/// InvalidCastException.
		/// </summary>
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginFilterJoin)o).FilterJoinTables(); }

		/// <summary>
		/// Copies rg1 and then rg2 into one new array, leaving both inputs unchanged.
		/// </summary>
		private static string[] Concat(string[] rg1, string[] rg2)
		{
			string[] rg = new string[rg1.Length + rg2.Length];
			rg1.CopyTo(rg, 0);
			rg2.CopyTo(rg, rg1.Length);
			return rg;
		}

		public int ixFilter { get { return m_ixFilter; } set { m_ixFilter = value; } }
		public int ixPerson { get { return m_ixPerson; } set { m_ixPerson = value; } }
		public string sFilterName { get { return m_sFilterName; } set { m_sFilterName = value; } }
		public bool fGlobal { get { return m_fGlobal; } set { m_fGlobal = value; } }
		public bool fGridView { get { return m_fGridView; } set { m_fGridView = value; } }
		public bool fOpenBugs { get { return m_fOpenBugs; } set { m_fOpenBugs = value; } }
		public bool fClosedBugs { get { return m_fClosedBugs; } set { m_fClosedBugs = value; } }
		public int ixProject { get { return m_ixProject; } set { m_ixProject = value; } }
		public int ixArea { get { return m_ixArea; } set { m_ixArea = value; } }
		public int ixPersonOpenedBy { get { return m_ixPersonOpenedBy; } set { m_ixPersonOpenedBy = value; } }
		public int ixPersonCommunityOpenedBy { get { return m_ixPersonCommunityOpenedBy; } set { m_ixPersonCommunityOpenedBy = value; } }
		public int ixPersonAssignedTo { get { return m_ixPersonAssignedTo; } set { m_ixPersonAssignedTo = value; } }
		public int ixPersonResolvedBy { get { return m_ixPersonResolvedBy; } set { m_ixPersonResolvedBy = value; } }
		public int ixPersonClosedBy { get { return m_ixPersonClosedBy; } set { m_ixPersonClosedBy = value; } }
		public int ixPersonLastEditedBy { get { return m_ixPersonLastEditedBy; } set { m_ixPersonLastEditedBy = value; } }
		public int ixStatus { get { return m_ixStatus; } set { m_ixStatus = value; } }
		public int ixPriority { get { return m_ixPriority; } set { m_ixPriority = value; } }
		public int ixFixFor { get { return m_ixFixFor; } set { m_ixFixFor = value; } }
		public int ixCategory { get { return m_ixCategory; } set { m_ixCategory = value; } }
		public int maxrecords { get { return m_maxrecords; } set { m_maxrecords = value; } }
		public int openInLast { get { return m_openInLast; } set { m_openInLast = value; } }
		public int resolvedInLast { get { return m_resolvedInLast; } set { m_resolvedInLast = value; } }
		public int closedInLast { get { return m_closedInLast; } set { m_closedInLast = value; } }
		public int dueInNext { get { return m_dueInNext; } set { m_dueInNext = value; } }
		/// <summary>With ixPriority: 0 that priority only, 1 it or more urgent, 2 it or less urgent.</summary>
		public int priorityRange { get { return m_priorityRange; } set { m_priorityRange = value; } }
		public string sentBy { get { return m_sentBy; } set { m_sentBy = value; } }
		public string sComputer { get { return m_sComputer; } set { m_sComputer = value; } }
		public string sVersion { get { return m_sVersion; } set { m_sVersion = value; } }
		public string sSearchFor { get { return m_sSearchFor; } set { m_sSearchFor = value; } }
		public string sTags { get { return m_sTags; } set { m_sTags = value; } }
		public string sView { get { return m_sView; } set { m_sView = value; } }
		public bool fFlatView { get { return m_fFlatView; } set { m_fFlatView = value; } }
		public bool fNoParent { get { return m_fNoParent; } set { m_fNoParent = value; } }
		public bool fNoChildren { get { return m_fNoChildren; } set { m_fNoChildren = value; } }
		public bool fMissingEstimate { get { return m_fMissingEstimate; } set { m_fMissingEstimate = value; } }
		public bool fSubscribedBugs { get { return m_fSubscribedBugs; } set { m_fSubscribedBugs = value; } }
		public bool fSeenByMe { get { return m_fSeenByMe; } set { m_fSeenByMe = value; } }
		/// <summary>Not stored with filters.</summary>
		public int ixGroup { get { return 0; } set { } }

		/// <summary>The three sorts (built from sort1..3 on first use).</summary>
		internal CFilterSort[] sort
		{
			get
			{
				// Built only once, and only when null, so later edits through SetFilterSort live
				// in the array until StoreSorts copies them back.
				if (m_sort == null)
				{
					m_sort = new CFilterSort[] {
						new CFilterSort(m_sort1, m_ixPluginSort1, m_fDescendingSort1),
						new CFilterSort(m_sort2, m_ixPluginSort2, m_fDescendingSort2),
						new CFilterSort(m_sort3, m_ixPluginSort3, m_fDescendingSort3) };
				}
				return m_sort;
			}
		}

		/// <summary>
		/// iSort is 0, 1 or 2; any other value throws IndexOutOfRangeException.
		/// </summary>
		internal CFilterSort GetSort(int iSort)
		{
			return sort[iSort];
		}

		/// <summary>
		/// Only the array entry changes. sort1..3 follow at the next StoreSorts, which Save,
		/// SaveCurrent, IsEqual and ToUrlParameters call.
		/// </summary>
		internal void SetFilterSort(int iSort, CFilterSort filtersort)
		{
			sort[iSort] = filtersort;
		}

		/// <summary>The sorts go back into sort1..3 before a save.</summary>
		private void StoreSorts()
		{
			// With no array built, the sort fields already hold the current sorts.
			if (m_sort == null) return;
			m_sort1 = m_sort[0].iType; m_ixPluginSort1 = m_sort[0].ixPlugin; m_fDescendingSort1 = m_sort[0].fDescending;
			m_sort2 = m_sort[1].iType; m_ixPluginSort2 = m_sort[1].ixPlugin; m_fDescendingSort2 = m_sort[1].fDescending;
			m_sort3 = m_sort[2].iType; m_ixPluginSort3 = m_sort[2].ixPlugin; m_fDescendingSort3 = m_sort[2].fDescending;
		}

		internal CFilter Clone()
		{
			// MemberwiseClone is shallow, so the sort array is copied as well; replacing an entry
			// in the copy then leaves the original's array alone.
			CFilter filter = (CFilter)MemberwiseClone();
			if (m_sort != null) filter.m_sort = (CFilterSort[])m_sort.Clone();
			return filter;
		}

		// -------------------------------------------------------------
		// Permissions: a filter is its owner's; shared filters are read by all, and changed by
		// their owner and by administrators.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			// The parameter shadows the property, so this.ixPerson is the owner. Access is granted
			// for a shared filter, an unsaved one (ixFilter < 1), the owner or an administrator.
			return fGlobal || ixFilter < 1 || ixPerson == this.ixPerson || __Global.__Current.IsAdmin(ixPerson);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			// The same as IsReadableByPerson without fGlobal, so others can read a shared filter
			// but not change it.
			return ixFilter < 1 || ixPerson == this.ixPerson || __Global.__Current.IsAdmin(ixPerson);
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal CSelectQuery GetSelectQuery(bool fWithPluginFields)
		{
			CSelectQuery query = new CSelectQuery("Filter");
			if (fWithPluginFields)
			{
				// FillQuery also selects fOpenBugs and fClosedBugs, which AfterLoad needs; the
				// plain branch selects every Filter column as raw SQL.
				FillQuery(query);
			}
			else
			{
				query.DontValidate(() => query.AddSelect("Filter.*"));
			}
			return query;
		}

		internal override void FillQuery(CSelectQuery query)
		{
			base.FillQuery(query);
			// These two columns are not in rgsCols, so they are selected by alias here to reach
			// dictQueryFields.
			query.AddSelect("Filter.fOpenBugs AS fOpenBugs");
			query.AddSelect("Filter.fClosedBugs AS fClosedBugs");
		}

		protected override void AfterLoad(RecordSet rs)
		{
			// A missing value falls back to open ON and closed OFF. The test is a case-sensitive
			// == "ON", so any other text, "on" included, reads as false.
			m_fOpenBugs = Conversion.CStr(dictQueryFields["fopenbugs"] ?? "ON") == "ON";
			m_fClosedBugs = Conversion.CStr(dictQueryFields["fclosedbugs"] ?? "OFF") == "ON";
			// Drops the cached sorts so they rebuild from the sort fields just loaded.
			m_sort = null;
		}

		/// <summary>Loads the saved filter named sFilterName (the person's own first); its id, 0 when there is none.</summary>
		internal int LoadByName(string sFilterName, int? ixPerson = null)
		{
			CSelectQuery query = GetSelectQuery(true);
			RecordSet rs = null;
			// Matches the person's own filters and every shared filter with that name.
			query.AddWhere("Filter.sFilterName = @sFilterName AND (Filter.ixPerson = @ixPerson OR Filter.fGlobal = 1)");
			query.SetParamString("sFilterName", sFilterName ?? "");
			query.SetParamInt("ixPerson", ixPerson ?? __Global.__Current.GetPersonID());
			// Ascending fGlobal puts non-shared rows (0) before shared ones (1). With Limit 1, the
			// person's own unshared filter wins over a shared one of the same name.
			query.AddOrderBy("Filter.fGlobal");
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				// Returns 0 when no row matched; the finally block closes the recordset even if
				// Load throws.
				return Load(rs) ? ixFilter : 0;
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		/// <summary>Loads person ixPerson's (default: the logged-on user's) current filter.</summary>
		internal bool LoadCurrent(int? ixPerson)
		{
			// fGridView has no FILTER_ prefix in Person. The aliases give back bare names, so the
			// lowercased keys match the criteria names.
			StringBuilder sb = new StringBuilder("SELECT FILTER_fOpenBugs AS fOpenBugs, FILTER_fClosedBugs AS fClosedBugs, fGridView");
			CCmd cmd;
			RecordSet rs;
			// For example, this adds ", FILTER_ixProject AS ixProject".
			foreach (string sCol in rgsCriteria) sb.Append(", FILTER_" + sCol + " AS " + sCol);
			cmd = __Global.__Current.GetCmd(sb.Append(" FROM Person WHERE ixPerson = ?").ToString(), "I");
			cmd.SetParam(1, ixPerson ?? __Global.__Current.GetPersonID());
			rs = cmd.Execute();
			try
			{
				// An unknown person returns false and leaves every field unchanged.
				if (rs.EOF) return false;
				// Keys are lowercased here, as AfterLoad and the lookups below expect, for example
				// "fopenbugs".
				dictQueryFields = new WasabiDictionary<object>();
				foreach (Field fld in rs.Fields) dictQueryFields[Strings.LCase(fld.Name)] = fld.ValueOrNull;
				foreach (string sCol in rgsCriteria) SetField(sCol, dictQueryFields[Strings.LCase(sCol)]);
				SetField("fGridView", dictQueryFields["fgridview"]);
				// -1 marks it as not a saved filter, so IsSaved is false and the permission checks
				// pass.
				m_ixFilter = -1;
				m_ixPerson = ixPerson ?? __Global.__Current.GetPersonID();
				AfterLoad(rs);
				fLoaded = true;
				return true;
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		private void SetField(string sCol, object v)
		{
			FieldInfo fi = FieldFor(sCol);
			bool fNull = v == null || v is DBNull;
			// A null int becomes -1 for names starting with "ix" or ending with "InLast", and for
			// dueInNext; any other int becomes 0. So a null ixPluginSort1 or openInLast gives -1,
			// while a null sort1 or maxrecords gives 0. A bool is true only for a non-zero value,
			// and a null string becomes "".
			if (fi.FieldType == typeof(int)) fi.SetValue(this, fNull ? (sCol.StartsWith("ix") || sCol.EndsWith("InLast") || sCol == "dueInNext" ? -1 : 0) : Conversion.CLng(v));
			else if (fi.FieldType == typeof(bool)) fi.SetValue(this, !fNull && Conversion.CLng(v) != 0);
			else fi.SetValue(this, fNull ? "" : Conversion.CStr(v));
		}

		/// <summary>
		/// Takes the criteria of the filter form or a list address: each present value
		/// (fOpenBugs/fClosedBugs as "ON"/"OFF" or 1/0) replaces the current one.
		/// </summary>
		internal void LoadFromRequest()
		{
			var req = __Global.__Current.Request;
			string s;
			foreach (string sCol in rgsCriteria)
			{
				s = req[sCol];
				// Criteria absent from the request keep their current values, so a request can
				// change just one criterion.
				if (s == null) continue;
				FieldInfo fi = FieldFor(sCol);
				// Strings are taken as sent. Bools are true for "1", "on" or "true" in any case,
				// and false for anything else. Int text that is not numeric, such as "abc", is
				// ignored.
				if (fi.FieldType == typeof(string)) fi.SetValue(this, s);
				else if (fi.FieldType == typeof(bool)) fi.SetValue(this, s == "1" || s.Equals("on", StringComparison.OrdinalIgnoreCase) || s.Equals("true", StringComparison.OrdinalIgnoreCase));
				else if (Information.IsNumeric(s)) fi.SetValue(this, Conversion.CLng(s));
			}
			// These flags are not in rgsCriteria and follow OnFromRequest, so "OFF" or "0" both
			// give false.
			if (req["fOpenBugs"] != null) m_fOpenBugs = OnFromRequest(req["fOpenBugs"]);
			if (req["fClosedBugs"] != null) m_fClosedBugs = OnFromRequest(req["fClosedBugs"]);
			if (req["fGridView"] != null) m_fGridView = OnFromRequest(req["fGridView"]);
			if (req["fGlobal"] != null) m_fGlobal = OnFromRequest(req["fGlobal"]);
			if (req["sFilterNewName"] != null) sFilterNewName = req["sFilterNewName"];
			// A built-in view chosen by name is the grid (outline or flat) or the list it names.
			if (req["sView"] != null && m_sView != "" && UsesBuiltInView())
			{
				m_fGridView = m_sView.StartsWith("grid-");
				m_fFlatView = m_sView == "grid-flat";
			}
			// The request may have changed sort1..3, so the cached sorts are rebuilt on next use.
			m_sort = null;
		}

		private static bool OnFromRequest(string s)
		{
			// The same rule that bool criteria get in LoadFromRequest.
			return s == "1" || s.Equals("on", StringComparison.OrdinalIgnoreCase) || s.Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Saves the filter as person ixPerson's filter named sFilterName (replacing their filter
		/// of that name). A blank name is refused (errName).
		/// </summary>
		internal bool Save(string sFilterName, int ixPerson)
		{
			sFilterName = Strings.Trim(sFilterName ?? "");
			// A name longer than 40 characters after trimming is refused with the same error.
			if (sFilterName.Length == 0 || sFilterName.Length > 40)
			{
				__Global.__Current.errName = __Global.__Current.FB_FILTER_NAME_REQUIRED;
				return false;
			}
			// Looks for another of this person's filters with the same name. While ixFilter is -1,
			// the last condition excludes no real row.
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixFilter FROM Filter WHERE sFilterName = ? AND ixPerson = ? AND ixFilter <> ?", "SII");
			cmd.SetParam(1, sFilterName);
			cmd.SetParam(2, ixPerson);
			cmd.SetParam(3, ixFilter);
			// The query returns -1 when no row matches.
			int ixSameName = cmd.ExecuteScalarInt32(-1);
			// An unsaved filter takes over the id of the same-named row, which is how that filter
			// gets replaced. A filter already saved keeps its own id.
			if (ixSameName > 0 && ixFilter == -1)
			{
				ixFilter = ixSameName;
			}
			// A saved filter edited with a new name typed (sFilterNewName) takes that name.
			if (ixFilter > 0 && Strings.Len(Strings.Trim(sFilterNewName)) > 0)
			{
				sFilterName = Strings.Left(Strings.Trim(sFilterNewName), 40);
			}
			m_sFilterName = sFilterName;
			m_ixPerson = ixPerson;
			// The sort fields must be current before the row is written.
			StoreSorts();
			SaveRow();
			// This runs after SaveRow, so ixFilter must by then hold the row's id. The text is
			// "ON"/"OFF", as AfterLoad reads it.
			cmd = __Global.__Current.GetCmd("UPDATE Filter SET fOpenBugs = ?, fClosedBugs = ? WHERE ixFilter = ?", "SSI");
			cmd.SetParam(1, m_fOpenBugs ? "ON" : "OFF");
			cmd.SetParam(2, m_fClosedBugs ? "ON" : "OFF");
			cmd.SetParam(3, ixFilter);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>Saves the filter under sFilterName with rgGridColumns as its columns.</summary>
		internal bool SaveWithGridColumns(string sFilterName, int ixPerson, CGridColumn[] rgGridColumns)
		{
			// If the name is refused there is no row, so no columns are attached.
			if (!Save(sFilterName, ixPerson))
			{
				return false;
			}
			// ixFilter now holds the id of the row Save wrote.
			CGridColumnList.Replace(ixPerson, ixFilter, rgGridColumns);
			return true;
		}

		/// <summary>Makes the filter person ixPerson's current filter.</summary>
		internal bool SaveCurrent(int ixPerson)
		{
			// Writes the Person row only, so ixFilter is untouched; sFilterName goes into
			// FILTER_sFilterName like any other criterion.
			CUpdateQuery update = new CUpdateQuery("Person");
			object v;
			StoreSorts();
			foreach (string sCol in rgsCriteria)
			{
				v = FieldFor(sCol).GetValue(this);
				// Bools are stored as 1 or 0, ints as they are, and a null string as "". These are
				// the forms SetField reads back.
				if (v is bool) update.UpdateInt("FILTER_" + sCol, (bool)v ? 1 : 0);
				else if (v is int) update.UpdateInt("FILTER_" + sCol, (int)v);
				else update.UpdateString("FILTER_" + sCol, (string)v ?? "");
			}
			update.UpdateString("FILTER_fOpenBugs", m_fOpenBugs ? "ON" : "OFF");
			update.UpdateString("FILTER_fClosedBugs", m_fClosedBugs ? "ON" : "OFF");
			// This column has no prefix, matching LoadCurrent's select.
			update.UpdateInt("fGridView", m_fGridView ? 1 : 0);
			update.AddWhere("ixPerson = @ixPersonCurrent");
			update.SetParamInt("ixPersonCurrent", ixPerson);
			update.Execute();
			// Always returns true; nothing above reports failure.
			return true;
		}

		// -------------------------------------------------------------
		// Kinds and comparison
		// -------------------------------------------------------------
		internal bool IsSaved()
		{
			return ixFilter > 0;
		}

		internal bool IsSearchFilter()
		{
			// Search text made only of whitespace does not count.
			return Strings.Trim(sSearchFor ?? "").Length > 0;
		}

		/// <summary>Search text that may find wiki pages and discussions as well as cases.</summary>
		internal bool CanIncludeOtherSearchTypes()
		{
			// Other criteria, such as people, dates and tags, do not affect the result.
			return IsSearchFilter() && ixProject == -1 && ixArea == -1 && ixFixFor == -1 && ixStatus == -1 && ixPriority == -1 && ixCategory == -1;
		}

		/// <summary>The built-in list or grid shows the filter (not a plugin's view).</summary>
		internal bool UsesBuiltInView()
		{
			// An empty view counts as built-in, so a filter with no view chosen uses the list or
			// grid.
			return sView == "" || sView == "list" || sView == "grid-outline" || sView == "grid-flat";
		}

		/// <summary>The name of the logged-on user's current filter.</summary>
		internal string CurrentName()
		{
			CFilter filter = new CFilter();
			// If the person row is missing, LoadCurrent returns false and the name stays "".
			filter.LoadCurrent(null);
			return filter.sFilterName;
		}

		/// <summary>The same criteria (the name, owner, view and sharing aside; fIgnoreSorts: the sorts too).</summary>
		internal bool IsEqual(CFilter filter, bool? fIgnoreSorts = null)
		{
			object v1, v2;
			// Both filters copy their sorts into sort1..3 so the loop compares current sort
			// values.
			StoreSorts();
			filter.StoreSorts();
			// The open and closed flags are not criteria, so they are compared first.
			if (fOpenBugs != filter.fOpenBugs || fClosedBugs != filter.fClosedBugs) return false;
			foreach (string sCol in rgsCriteria)
			{
				if (sCol == "sFilterName" || sCol == "sView" || sCol == "fFlatView") continue;
				// "ort" matches exactly the nine sort criteria: sort1..3, ixPluginSort1..3 and
				// fDescendingSort1..3.
				if (fIgnoreSorts == true && (sCol.Contains("ort"))) continue;
				v1 = FieldFor(sCol).GetValue(this);
				v2 = filter.FieldFor(sCol).GetValue(filter);
				// object.Equals compares the boxed values, so strings must match exactly, case
				// included. ixPerson, fGlobal and fGridView are not criteria and are never
				// compared.
				if (!object.Equals(v1, v2)) return false;
			}
			return true;
		}

		// -------------------------------------------------------------
		// The cases
		// -------------------------------------------------------------

		/// <summary>
		/// The query of the cases the filter shows that the logged-on user may read: their ids
		/// (fIxOnly), their count (fCount) or all their columns, in the filter's order. Cases in
		/// spam areas are left out with fHideSpam.
		/// </summary>
		[ProxyRequireRead]
		public CSelectQuery GetBugsQuery(bool fIxOnly, bool fHideSpam, bool fCount)
		{
			__Global g = __Global.__Current;
			CSelectQuery query = new CSelectQuery("Bug");
			int ixMe = g.GetPersonID();
			if (fCount) query.AddSelect("COUNT(*) AS c");
			else if (fIxOnly) query.AddSelect("Bug.ixBug AS ixBug");
			else query.DontValidate(() => query.AddSelect("Bug.*"));
			// The read-permission project list always applies, whatever else the filter says.
			query.AddWhere("Bug.ixProject IN (" + g.SQLUsersProjects(ACLPermission.Read) + ")");
			// With exactly one flag set, only open or only closed cases match. Both set adds no
			// condition; neither set adds "1 = 0", which matches no case.
			if (fOpenBugs != fClosedBugs) query.AddWhere(fOpenBugs ? "Bug.fOpen = 1" : "Bug.fOpen = 0");
			else if (!fOpenBugs) query.AddWhere("1 = 0");
			AddEquals(query, "Bug.ixProject", ixProject);
			AddEquals(query, "Bug.ixArea", ixArea);
			AddEquals(query, "Bug.ixPersonOpenedBy", ixPersonOpenedBy);
			AddEquals(query, "Bug.ixPersonCommunityOpenedBy", ixPersonCommunityOpenedBy);
			AddEquals(query, "Bug.ixPersonAssignedTo", ixPersonAssignedTo);
			AddEquals(query, "Bug.ixPersonResolvedBy", ixPersonResolvedBy);
			AddEquals(query, "Bug.ixPersonClosedBy", ixPersonClosedBy);
			AddEquals(query, "Bug.ixPersonLastEditedBy", ixPersonLastEditedBy);
			AddEquals(query, "Bug.ixStatus", ixStatus);
			AddEquals(query, "Bug.ixFixFor", ixFixFor);
			AddEquals(query, "Bug.ixCategory", ixCategory);
			// ixPriority 3 with range 1 keeps priorities 1 to 3, and with range 2 it keeps 3 and
			// up. Any range other than 1 or 2 means exactly 3.
			if (ixPriority != -1)
			{
				query.AddWhere(priorityRange == 1 ? "Bug.ixPriority <= @ixPriority" : (priorityRange == 2 ? "Bug.ixPriority >= @ixPriority" : "Bug.ixPriority = @ixPriority"));
				query.SetParamInt("ixPriority", ixPriority);
			}
			// openInLast 7 keeps cases whose dtOpened is at or after the current UTC time minus 7
			// days; 0 means from now on, and -1 turns it off.
			AddSince(query, "Bug.dtOpened", "dtOpenedSince", openInLast);
			AddSince(query, "Bug.dtResolved", "dtResolvedSince", resolvedInLast);
			AddSince(query, "Bug.dtClosed", "dtClosedSince", closedInLast);
			// dueInNext 0 keeps cases due now or earlier, overdue ones included; cases with no due
			// date never match.
			if (dueInNext >= 0)
			{
				query.AddWhere("Bug.dtDue IS NOT NULL AND Bug.dtDue <= @dtDueBefore");
				query.SetParamDate("dtDueBefore", Dates.UTCNow().AddDays(dueInNext));
			}
			// Matches the trimmed text anywhere in the column.
			if (Strings.Trim(sentBy ?? "").Length > 0) query.AddSubstringLike("Bug.sCustomerEmail", Strings.Trim(sentBy));
			if (Strings.Trim(sComputer ?? "").Length > 0) query.AddSubstringLike("Bug.sComputer", Strings.Trim(sComputer));
			if (Strings.Trim(sVersion ?? "").Length > 0) query.AddSubstringLike("Bug.sVersion", Strings.Trim(sVersion));
			if (fNoParent) query.AddWhere("Bug.ixBugParent = 0");
			if (fNoChildren) query.DontValidate(() => query.AddWhere("NOT EXISTS (SELECT 1 FROM Bug BugChild WHERE BugChild.ixBugParent = Bug.ixBug)"));
			if (fMissingEstimate) query.AddWhere("Bug.hrsCurrEst = 0");
			// Both subqueries share the one @ixPersonMe parameter, which is set once.
			if (fSubscribedBugs || fSeenByMe)
			{
				if (fSubscribedBugs) query.DontValidate(() => query.AddWhere("Bug.ixBug IN (SELECT Subscriptions.ixBug FROM Subscriptions WHERE Subscriptions.ixPerson = @ixPersonMe)"));
				if (fSeenByMe) query.DontValidate(() => query.AddWhere("Bug.ixBug IN (SELECT BugView.ixBug FROM BugView WHERE BugView.ixPerson = @ixPersonMe)"));
				query.SetParamInt("ixPersonMe", ixMe);
			}
			AddTags(query);
			if (fHideSpam) query.DontValidate(() => query.AddWhere("Bug.ixArea NOT IN (SELECT Area.ixArea FROM Area WHERE Area.nType = 3)"));
			// Each plugin gets a proxy of this filter, and any query it returns is merged in. If a
			// plugin throws, its error is recorded and the query goes on without its part.
			foreach (CPlugin plugin in g.PluginCache().PluginsForInterface("IPluginFilterOptions"))
			{
				try
				{
					CSelectQuery queryPlugin = ((Plugins.Interfaces.IPluginFilterOptions)plugin.Instance).FilterOptionsQuery(WrapWithProxy(this));
					if (queryPlugin != null) CSelectQuery.Merge(query, queryPlugin);
				}
				catch (System.Exception e)
				{
					UI.PluginErrors.Add(e, plugin);
				}
			}
			// A count gets no limit or order, since a limit would cap the count and order does not
			// change it.
			if (!fCount)
			{
				if (maxrecords > 0) query.Limit = maxrecords;
				// Reading sort builds the array if needed; sorts for which IsValid is false are
				// skipped.
				foreach (CFilterSort filtersort in sort)
				{
					if (filtersort.IsValid()) g.Grid().AddSortToQuery(filtersort, query);
				}
			}
			return query;
		}

		private static void AddEquals(CSelectQuery query, string sColumn, int ix)
		{
			string sParam;
			if (ix == -1) return;
			// The parameter is named after the part past the dot, so "Bug.ixArea" binds as
			// "@f_ixArea" and each column gets its own name.
			sParam = "f_" + sColumn.Substring(sColumn.IndexOf('.') + 1);
			query.AddWhere(sColumn + " = @" + sParam);
			query.SetParamInt(sParam, ix);
		}

		private static void AddSince(CSelectQuery query, string sColumn, string sParam, int cDays)
		{
			// Any negative day count adds no condition.
			if (cDays < 0) return;
			query.AddWhere(sColumn + " >= @" + sParam);
			query.SetParamDate(sParam, Dates.UTCNow().AddDays(-cDays));
		}

		/// <summary>Cases carrying every tag of sTags (comma-separated).</summary>
		private void AddTags(CSelectQuery query)
		{
			// i counts only non-blank tags, so each gets its own parameter. For "ui, ,db" that
			// gives sTag1 "ui" and sTag2 "db", and a case must carry both.
			int i = 0;
			foreach (string s in (sTags ?? "").Split(','))
			{
				if (Strings.Trim(s).Length == 0) continue;
				i++;
				query.DontValidate(() => query.AddWhere("Bug.ixBug IN (SELECT TagAssociation.ixBug FROM TagAssociation INNER JOIN Tag ON Tag.ixTag = TagAssociation.ixTag WHERE Tag.sTag = @sTag" + i + ")"));
				query.SetParamString("sTag" + i, Strings.Trim(s));
			}
		}

		// -------------------------------------------------------------
		// Text and addresses
		// -------------------------------------------------------------

		/// <summary>The criteria as "name=value" pairs (those that restrict), for a list address.</summary>
		internal string ToUrlParameters()
		{
			List<string> list = new List<string>();
			object v;
			list.Add("fOpenBugs=" + (fOpenBugs ? "ON" : "OFF"));
			list.Add("fClosedBugs=" + (fClosedBugs ? "ON" : "OFF"));
			StoreSorts();
			foreach (string sCol in rgsCriteria)
			{
				v = FieldFor(sCol).GetValue(this);
				// Bools appear only when true. An int is left out at -1, and also at 0 when its
				// name does not start with "ix". So maxrecords=0 and sort1=0 drop out, but
				// ixStatus=0 stays. Strings appear only when non-empty, and are URL-encoded.
				if (v is bool) { if ((bool)v) list.Add(sCol + "=1"); }
				else if (v is int) { if ((int)v != -1 && !((int)v == 0 && !sCol.StartsWith("ix"))) list.Add(sCol + "=" + Conversion.CStr(v)); }
				else if (Conversion.CStr(v).Length > 0) list.Add(sCol + "=" + System.Web.HttpUtility.UrlEncode(Conversion.CStr(v)));
			}
			// The pairs are joined with "&". fOpenBugs and fClosedBugs always lead, so the result
			// is never empty.
			return string.Join("&", list.ToArray());
		}

		/// <summary>The address of the case list that shows this filter.</summary>
		[ProxyRequireRead]
		public string ToUrl()
		{
			return "default.asp?pg=pgList&pre=preSaveFilter&" + ToUrlParameters();
		}

		/// <summary>The filter in words: which cases, and the restrictions in force.</summary>
		[ProxyRequireRead]
		public string AsText(bool fPlainText)
		{
			__Global g = __Global.__Current;
			List<string> list = new List<string>();
			// Both flags give the plain cases wording, and open only gives the open wording; the
			// rest take the closed wording.
			list.Add(fOpenBugs && fClosedBugs ? g.FB_CASES : (fOpenBugs ? g.FB_OPEN_BUGZ : g.FB_CLOSED + " " + g.FB_CASES));
			if (ixProject != -1) list.Add(g.FB_PROJECT + ": " + g.GetProjectName(ixProject));
			// An area or milestone that cannot be loaded is left out of the text.
			if (ixArea != -1) { CArea area = new CArea(); if (area.Load(ixArea)) list.Add(g.FB_AREA + ": " + area.sArea); }
			if (ixPersonAssignedTo != -1) list.Add(g.FB_ASSIGNED_TO + ": " + PersonName(ixPersonAssignedTo));
			if (ixPersonOpenedBy != -1) list.Add(g.FB_OPENED_BY + ": " + PersonName(ixPersonOpenedBy));
			if (ixPersonResolvedBy != -1) list.Add(g.FB_RESOLVED_BY + ": " + PersonName(ixPersonResolvedBy));
			if (ixPersonClosedBy != -1) list.Add(g.FB_CLOSED_BY + ": " + PersonName(ixPersonClosedBy));
			if (ixCategory != -1) list.Add(g.FB_CATEGORY + ": " + g.CategoryName(ixCategory));
			if (ixFixFor != -1) { CFixFor ff = CFixFor.GetFixFor(ixFixFor); if (ff != null) list.Add(g.FB_FIX_FOR + ": " + ff.sFixFor); }
			if (IsSearchFilter()) list.Add(g.FB_SEARCH + ": " + sSearchFor);
			if (Strings.Trim(sTags ?? "").Length > 0) list.Add(g.FB_TAGS + ": " + sTags);
			string s = string.Join(", ", list.ToArray());
			return fPlainText ? s : g.UnicodeClean(s);
		}

		private static string PersonName(int ixPerson)
		{
			CPerson person = CPerson.GetPerson(ixPerson);
			// An unknown person shows as their id number.
			return person == null ? Conversion.CStr(ixPerson) : person.sFullName;
		}

		/// <summary>How the cases are shown: grid or list, flat or outline, or a plugin's view.</summary>
		[ProxyRequireRead]
		public string ViewOptionsAsText(bool fPlainText)
		{
			__Global g = __Global.__Current;
			// A non-built-in view shows its own name. Otherwise the grid wording is used when
			// fGridView is set or the name starts with "grid-", and the list wording when neither
			// holds.
			string s = !UsesBuiltInView() ? sView : ((fGridView || sView.StartsWith("grid-")) ? g.FB_FILTER_GRIDVIEW : g.FB_FILTER_LISTVIEW);
			return fPlainText ? s : g.UnicodeClean(s);
		}

		/// <summary>What the filter-option plugins add to the filter's description.</summary>
		internal static string GetPluginOptionsAsText(CFilter filter, bool fPlainText, bool fLeadingSeparator)
		{
			StringBuilder sb = new StringBuilder();
			foreach (CPlugin plugin in __Global.__Current.PluginCache().PluginsForInterface("IPluginFilterOptions"))
			{
				try
				{
					CFilterStringList list = ((Plugins.Interfaces.IPluginFilterOptions)plugin.Instance).FilterOptionsString(WrapWithProxy(filter));
					if (list == null) continue;
					foreach (string[] rgs in list)
					{
						if (string.IsNullOrEmpty(rgs[0])) continue;
						// Each piece after the first gets ", " in front. fLeadingSeparator puts
						// one before the first piece too, so the result can follow other text.
						if (sb.Length > 0 || fLeadingSeparator) sb.Append(", ");
						// Plain text uses rgs[0] as it is. Otherwise rgs[2] is used when there are
						// at least three elements, and a cleaned rgs[0] when there are fewer.
						sb.Append(fPlainText || rgs.Length < 3 ? (fPlainText ? rgs[0] : __Global.__Current.UnicodeClean(rgs[0])) : rgs[2]);
					}
				}
				catch (System.Exception e)
				{
					// A failing plugin is recorded and the loop goes on with the next one.
					UI.PluginErrors.Add(e, plugin);
				}
			}
			return sb.ToString();
		}

		/// <summary>A link that opens the list header's popup sPopup (Term, Refine, Views ...).</summary>
		internal static string LinkPop(string sHtml, string sPopup, bool fIsText, string sClass = null, bool? fToggle = null)
		{
			// The href is the fallback page. The onclick opens the popup at the element with id
			// listHeader and returns false, so the link is not followed. Toggling is on only when
			// fToggle is exactly true.
			return "<a href=\"default.asp?pg=pgFilter\" class=\"" + (sClass ?? "") + "\" onclick=\"popFilterPopup('" + sPopup + "', document.getElementById('listHeader'), event, this.textContent || this.innerText || this.innerHTML, " + (fToggle == true ? "true" : "false") + "); return false;\">" + (fIsText ? __Global.__Current.UnicodeClean(sHtml) : sHtml) + "</a>";
		}

		internal static string LinkPopHtml(string sHtml, string sPopup, string sTitle, string sId, string sClass)
		{
			// id and title are written only when given; the title is attribute-encoded and sHtml
			// goes in as it is.
			return "<a href=\"default.asp?pg=pgFilter\"" + (sId == null ? "" : " id=\"" + sId + "\"") + (sTitle == null ? "" : " title=\"" + __Global.__Current.HtmlAttributeEncode(sTitle) + "\"") + " class=\"" + (sClass ?? "") + "\" onclick=\"popFilterPopup('" + sPopup + "', document.getElementById('listHeader'), event, this.textContent || this.innerText || this.innerHTML, false); return false;\">" + sHtml + "</a>";
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CFilter GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CFilter WrapWithProxy(CFilter filter)
		{
			// Readable and writable are worked out for the logged-on user at the moment of
			// wrapping.
			return new Plugins.Entity.CFilter(filter, filter.IsReadable(), filter.IsWritable(), null);
		}
	}
}
