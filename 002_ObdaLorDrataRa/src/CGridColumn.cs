using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the GridColumn table: a column of a person's case grid (a
	/// person's current columns have ixFilter -1; a saved filter's have its ixFilter, and the
	/// site defaults have ixPerson -1). iType is a GridColumnType for built-in columns
	/// (ixPlugin -1), else the plugin's own column type; iOrder is the position and pxWidth the
	/// width (0: the type's default).
	/// </summary>
	[CodeGenerator("activerecord", "GridColumn")]
	internal class CGridColumn : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "ixPerson", "ixFilter", "ixPlugin", "iType", "iOrder", "pxWidth", "fVisible" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixGridColumn = -1;
		private int m_ixPerson = -1;
		private int m_ixFilter = -1;
		private int m_ixPlugin = -1;
		private int m_iType = -1;
		private int m_iOrder = -1;
		private int m_pxWidth;
		private bool m_fVisible = true;
		[NonActiveRecord] private string m_sName;
		[NonActiveRecord] private string m_sTitle;
		[NonActiveRecord] private string m_sTitleAlt;
		[NonActiveRecord] private string m_sGroup = "";

		internal override string sTable { get { return "GridColumn"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }

		internal CGridColumn()
		{
		}

		/// <summary>A built-in column of type iType, not stored.</summary>
		internal CGridColumn(int iType)
		{
			m_iType = iType;
		}

		/// <summary>Loads column ixGridColumn when given, else starts a column of the given values.</summary>
		internal CGridColumn(int? ixGridColumn, int? ixPlugin, int? iType, bool? fVisible)
		{
			if (ixGridColumn.HasValue)
			{
				Load(ixGridColumn.Value);
				return;
			}
			m_ixPlugin = ixPlugin ?? -1;
			m_iType = iType ?? -1;
			m_fVisible = fVisible ?? true;
		}

		public int ixGridColumn { get { return m_ixGridColumn; } set { m_ixGridColumn = value; } }
		public int ixPerson { get { return m_ixPerson; } set { m_ixPerson = value; } }
		public int ixFilter { get { return m_ixFilter; } set { m_ixFilter = value; } }
		public int ixPlugin { get { return m_ixPlugin; } set { m_ixPlugin = value; } }
		public int iType { get { return m_iType; } set { m_iType = value; } }
		public int iOrder { get { return m_iOrder; } set { m_iOrder = value; } }
		public int pxWidth { get { return m_pxWidth; } set { m_pxWidth = value; } }
		public bool fVisible { get { return m_fVisible; } set { m_fVisible = value; } }

		/// <summary>The column's name (a plugin names its own columns).</summary>
		public string sName { get { return m_sName ?? BuiltInName((GridColumnType)m_iType); } set { m_sName = value; } }
		public string sTitle { get { return m_sTitle ?? sName; } set { m_sTitle = value; } }
		public string sTitleAlt { get { return m_sTitleAlt ?? sTitle; } set { m_sTitleAlt = value; } }
		public string sGroup { get { return m_sGroup; } set { m_sGroup = value; } }

		/// <summary>The sort of this column's values.</summary>
		internal CFilterSort SortType
		{
			get { return new CFilterSort(this); }
		}

		private static string BuiltInName(GridColumnType nType)
		{
			__Global g = __Global.__Current;
			switch (nType)
			{
				case GridColumnType.Category: return g.FB_CATEGORY;
				case GridColumnType.CaseNumber: return g.FB_CASE;
				case GridColumnType.Title: case GridColumnType.TitleComment: case GridColumnType.TitleEvent: return g.FB_TITLE;
				case GridColumnType.Status: return g.FB_STATUS;
				case GridColumnType.AssignedTo: return g.FB_ASSIGNED_TO;
				case GridColumnType.RemainingTime: return g.FB_REMAINING_TIME;
				case GridColumnType.Priority: return g.FB_PRIORITY;
				case GridColumnType.Project: return g.FB_PROJECT;
				case GridColumnType.Area: return g.FB_AREA;
				case GridColumnType.Custom1: return g.g_config.sCustom1;
				case GridColumnType.Custom2: return g.g_config.sCustom2;
				case GridColumnType.Occurrences: return g.FB_OCCURRENCES;
				case GridColumnType.Due: return g.FB_DUE;
				case GridColumnType.Correspondent: return g.FB_CORRESPONDENT;
				case GridColumnType.LastUpdated: return g.FB_LAST_UPDATED;
				case GridColumnType.FixFor: return g.FB_FIX_FOR;
				case GridColumnType.DateOpened: case GridColumnType.DateOpenedRev: return g.FB_DATE_OPENED;
				case GridColumnType.DateResolved: return g.FB_DATE_RESOLVED;
				case GridColumnType.DateClosed: return g.FB_DATE_CLOSED;
				case GridColumnType.ElapsedTime: return g.FB_ELAPSED;
				case GridColumnType.OpenedBy: case GridColumnType.CommunityOpenedBy: return g.FB_OPENED_BY;
				case GridColumnType.ResolvedBy: return g.FB_RESOLVED_BY;
				case GridColumnType.LastEditedBy: return g.FB_LASTEDITED_BY;
				case GridColumnType.EstimateCurrent: case GridColumnType.EstimateOriginal: return g.FB_ESTIMATE;
				case GridColumnType.LastSeenByMe: return g.FB_LAST_SEEN_BY_ME;
				case GridColumnType.Favorite: return g.FB_STARRED;
				case GridColumnType.ClosedBy: return g.FB_CLOSED_BY;
				case GridColumnType.Tags: return g.FB_TAGS;
				default: return "";
			}
		}

		// -------------------------------------------------------------
		// Permissions: a person's columns are theirs; admins also change the site defaults.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return ixPerson == this.ixPerson || this.ixPerson == -1 || __Global.__Current.IsAdmin(ixPerson);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return ixPerson == this.ixPerson || __Global.__Current.IsAdmin(ixPerson);
		}

		[ProxyRequireRead]
		public int DisplayWidth()
		{
			return pxWidth > 0 ? pxWidth : __Global.__Current.Grid().DefaultColWidth(iType);
		}

		// -------------------------------------------------------------
		// Loading and saving
		// -------------------------------------------------------------

		/// <summary>Loads person ixPerson's column of built-in type iType in filter ixFilter (-1: current).</summary>
		internal bool LoadByPerson(int ixPerson, int ixFilter, int iType)
		{
			CSelectQuery query = GetSelectQuery();
			RecordSet rs = null;
			query.AddWhere("GridColumn.ixPerson = @ixPerson AND GridColumn.ixFilter = @ixFilter AND GridColumn.iType = @iType AND GridColumn.ixPlugin = -1");
			query.SetParamInt("ixPerson", ixPerson);
			query.SetParamInt("ixFilter", ixFilter);
			query.SetParamInt("iType", iType);
			try
			{
				rs = query.GetCommand().Execute();
				return Load(rs);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		internal bool Create(int ixPerson, int ixFilter, int ixPlugin, int iType, int iOrder, int pxWidth, bool fVisible)
		{
			m_ixGridColumn = -1;
			m_ixPerson = ixPerson;
			m_ixFilter = ixFilter;
			m_ixPlugin = ixPlugin;
			m_iType = iType;
			m_iOrder = iOrder;
			m_pxWidth = pxWidth;
			m_fVisible = fVisible;
			SaveRow();
			return true;
		}

		/// <summary>Gives person ixPerson a copy of the site's default columns as their current ones.</summary>
		internal void CopyDefaultGlobalsToPerson(int ixPerson)
		{
			foreach (CGridColumn col in CGridColumnList.ListAsArray(-1, false))
			{
				new CGridColumn().Create(ixPerson, -1, col.ixPlugin, col.iType, col.iOrder, col.pxWidth, col.fVisible);
			}
		}

		[ProxyRequireWrite]
		public bool Delete()
		{
			DeleteRow();
			return true;
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CGridColumn GetProxy()
		{
			return new Plugins.Entity.CGridColumn(this, IsReadable(), IsWritable(), null);
		}
	}

	/// <summary>
	/// Sets of grid columns: a person's current columns (ixFilter -1) or a saved filter's. The
	/// grid editor posts the columns in order as "sGridColumns" (each "iType", or
	/// "ixPlugin_iType" for a plugin column) with their widths in "sGridColumnWidths".
	/// </summary>
	internal static class CGridColumnList
	{
		/// <summary>The columns of filter ix (fByFilter) or person ix's current ones, in order.</summary>
		internal static CGridColumn[] ListAsArray(int ix, bool fByFilter)
		{
			CGridColumn col = new CGridColumn();
			CSelectQuery query = col.GetSelectQuery();
			query.AddWhere(fByFilter ? "GridColumn.ixFilter = @ix" : "GridColumn.ixPerson = @ix AND GridColumn.ixFilter = -1");
			query.SetParamInt("ix", ix);
			query.AddOrderBy("GridColumn.iOrder");
			return (CGridColumn[])CActiveRecord.ListRecords(query, () => new CGridColumn()).ToArray(typeof(CGridColumn));
		}

		internal static int Count(int ixPerson)
		{
			return ListAsArray(ixPerson, false).Length;
		}

		/// <summary>The posted columns, for person ixPerson (not saved).</summary>
		internal static CGridColumn[] LoadFromRequest(int ixPerson)
		{
			ArrayList list = new ArrayList();
			string[] rgsCols = (__Global.__Current.Request["sGridColumns"] ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			string[] rgsWidths = (__Global.__Current.Request["sGridColumnWidths"] ?? "").Split(',');
			CGridColumn col;
			string[] rgs;
			for (int i = 0; i < rgsCols.Length; i++)
			{
				rgs = rgsCols[i].Trim().Split('_');
				col = new CGridColumn();
				col.ixPerson = ixPerson;
				col.ixPlugin = rgs.Length > 1 ? Conversion.CLng(rgs[0]) : -1;
				col.iType = Conversion.CLng(rgs[rgs.Length - 1]);
				col.iOrder = i;
				col.pxWidth = i < rgsWidths.Length && Information.IsNumeric(rgsWidths[i]) ? Conversion.CLng(rgsWidths[i]) : 0;
				list.Add(col);
			}
			return (CGridColumn[])list.ToArray(typeof(CGridColumn));
		}

		/// <summary>The posted columns become person ixPerson's current ones.</summary>
		internal static void SaveFromRequest(int ixPerson)
		{
			Replace(ixPerson, -1, LoadFromRequest(ixPerson));
		}

		/// <summary>Replaces the columns of (ixPerson, ixFilter) with rgCols.</summary>
		internal static void Replace(int ixPerson, int ixFilter, CGridColumn[] rgCols)
		{
			CCmd cmd = __Global.__Current.GetCmd("DELETE FROM GridColumn WHERE ixPerson = ? AND ixFilter = ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixFilter);
			cmd.ExecuteNonQuery();
			foreach (CGridColumn col in rgCols)
			{
				new CGridColumn().Create(ixPerson, ixFilter, col.ixPlugin, col.iType, col.iOrder, col.pxWidth, col.fVisible);
			}
		}

		/// <summary>Filter ixFilter's columns become person ixPerson's current ones.</summary>
		internal static void CopyFilterToPerson(int ixFilter, int ixPerson)
		{
			Replace(ixPerson, -1, ListAsArray(ixFilter, true));
		}

		/// <summary>Person ixPerson's current columns are those of filter ixFilter (types, order and widths).</summary>
		internal static bool IsViewEqual(int ixPerson, int ixFilter)
		{
			CGridColumn[] rgMine = ListAsArray(ixPerson, false);
			CGridColumn[] rgFilter = ListAsArray(ixFilter, true);
			if (rgMine.Length != rgFilter.Length) return false;
			for (int i = 0; i < rgMine.Length; i++)
			{
				if (rgMine[i].ixPlugin != rgFilter[i].ixPlugin || rgMine[i].iType != rgFilter[i].iType || rgMine[i].pxWidth != rgFilter[i].pxWidth) return false;
			}
			return true;
		}
	}
}
