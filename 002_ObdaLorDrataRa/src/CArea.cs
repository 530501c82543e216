using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Area table. An area belongs to a project. nType is 0 for
	/// a normal area; the areas of an auto-sorted (mail-sorting) project are 1 (not spam),
	/// 2 (undecided: where new mail lands) and 3 (spam), and cDoc counts the cases the sorter
	/// has learned from in each.
	/// </summary>
	[CodeGenerator("activerecord", "Area")]
	internal class CArea : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "ixProject", "ixPersonOwner", "sArea", "fDeleted", "nType", "cDoc" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixArea = -1;
		private int m_ixProject;
		private int m_ixPersonOwner = -1;
		[ProxyNameField("FB_AREA")] private string m_sArea = "";
		private bool m_fDeleted;
		private int m_nType;
		private int m_cDoc;
		[NonActiveRecord] private string m_sProject = "";

		internal override string sTable { get { return "Area"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginAreaJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginAreaJoin)o).AreaJoinTables(); }

		public int ixArea { get { return m_ixArea; } set { m_ixArea = value; } }
		public int ixProject { get { return m_ixProject; } set { m_ixProject = value; } }
		public int ixPersonOwner { get { return m_ixPersonOwner; } set { m_ixPersonOwner = value; } }
		public string sArea { get { return m_sArea; } set { m_sArea = value; } }
		public bool fDeleted { get { return m_fDeleted; } set { m_fDeleted = value; } }
		public int nType { get { return m_nType; } set { m_nType = value; } }
		public int cDoc { get { return m_cDoc; } set { m_cDoc = value; } }
		/// <summary>The name of the area's project (read with the area).</summary>
		public string sProject { get { return m_sProject; } }

		internal override void FillQuery(CSelectQuery query)
		{
			base.FillQuery(query);
			query.AddLeftJoin("Project", "Project.ixProject = Area.ixProject");
			query.AddSelect("Project.sProject AS sProject");
		}

		protected override void AfterLoad(RecordSet rs)
		{
			m_sProject = Conversion.CStr(dictQueryFields["sproject"] ?? "");
		}

		// -------------------------------------------------------------
		// Permissions: whoever can read the project reads its areas; project admins change them.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return __Global.__Current.PersonHasPermission(ixPerson, ixProject, ACLSection.Project, ACLPermission.Read);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return __Global.__Current.IsSectionAdmin(ACLSection.Project, ixProject, ixPerson);
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------

		/// <summary>
		/// Loads the (first, by id) area of type nType in project ixProject.
		/// </summary>
		internal bool LoadSingleFromType(int nType, int ixProject)
		{
			CSelectQuery query = GetSelectQuery();
			RecordSet rs = null;
			query.AddWhere("Area.nType = @nType");
			query.AddWhere("Area.ixProject = @ixProject");
			query.AddOrderBy("Area.ixArea");
			query.SetParamInt("nType", nType);
			query.SetParamInt("ixProject", ixProject);
			query.Limit = 1;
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

		/// <summary>
		/// True when area ixArea of project ixProject is of type nType.
		/// </summary>
		internal bool MatchesType(int ixArea, int ixProject, int nType)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Area WHERE ixArea = ? AND ixProject = ? AND nType = ?", "III");
			cmd.SetParam(1, ixArea);
			cmd.SetParam(2, ixProject);
			cmd.SetParam(3, nType);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		internal int GetProjectFromArea(int ixArea)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixProject FROM Area WHERE ixArea = ?", "I");
			cmd.SetParam(1, ixArea);
			return cmd.ExecuteScalarInt32(-1);
		}

		/// <summary>
		/// The note the area list shows beside an area of an auto-sorted project: the sorter's
		/// name for its type ("" for a normal area).
		/// </summary>
		internal string GetNotesForType(int nType)
		{
			switch (nType)
			{
				case 2: return __Global.__Current.FB_UNDECIDED;
				case 3: return __Global.__Current.FB_SPAM;
				default: return "";
			}
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Adds a new area named sArea (trimmed; blank is refused with sErr set) to project
		/// ixProject.
		/// </summary>
		internal bool Create(string sArea, int ixProject, int ixPersonOwner, int nType, ref string sErr)
		{
			sArea = Strings.Trim(sArea ?? "");
			if (sArea.Length == 0)
			{
				sErr = __Global.__Current.FB_AREA_NAME;
				return false;
			}
			m_ixArea = -1;
			m_sArea = Strings.Left(sArea, 50);
			m_ixProject = ixProject;
			m_ixPersonOwner = ixPersonOwner;
			m_nType = nType;
			m_cDoc = 0;
			m_fDeleted = false;
			return Commit();
		}

		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			SaveRow();
			return true;
		}

		/// <summary>Marks the area deleted; its cases keep it.</summary>
		[ProxyRequireWrite]
		public bool Delete()
		{
			m_fDeleted = true;
			return Commit();
		}

		[ProxyRequireWrite]
		public bool Undelete()
		{
			m_fDeleted = false;
			return Commit();
		}

		// -------------------------------------------------------------
		// Mail sorter counts
		// -------------------------------------------------------------
		internal void IncrementDocCount()
		{
			AddToDocCount(1);
		}

		internal void DecrementDocCount()
		{
			AddToDocCount(-1);
		}

		private void AddToDocCount(int n)
		{
			CCmd cmd = __Global.__Current.GetCmd("UPDATE Area SET cDoc = cDoc + ? WHERE ixArea = ?", "II");
			cmd.SetParam(1, n);
			cmd.SetParam(2, ixArea);
			cmd.ExecuteNonQuery();
			m_cDoc += n;
		}

		/// <summary>
		/// The cases learned in all the sorted areas (types 1 and 3) of this area's project.
		/// </summary>
		internal int SumCDoc()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT SUM(cDoc) FROM Area WHERE ixProject = ? AND nType IN (1, 3)", "I");
			cmd.SetParam(1, ixProject);
			return cmd.ExecuteScalarInt32(0);
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CArea GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CArea WrapWithProxy(CArea area)
		{
			return new Plugins.Entity.CArea(area, area.IsReadable(), area.IsWritable(), null);
		}
	}
}
