using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Project table. Who may read and write a project's cases
	/// is kept in the ACL table; the built-in public and community groups' levels there are the
	/// project's public and community permissions (fAllowPublicSubmit and fAllowCommunitySubmit
	/// stand for write access, which lets those users submit cases). The inbox project (fInbox)
	/// takes mail sorted by the mail sorter into its typed areas.
	/// </summary>
	[CodeGenerator("activerecord", "Project")]
	internal class CProject : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "sProject", "ixPersonOwner", "fDeleted", "fInbox", "ixWorkflow", "sPublicSubmitEmail" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixProject = -1;
		[ProxyNameField("FB_PROJECT")] private string m_sProject = "";
		private int m_ixPersonOwner = -1;
		private bool m_fDeleted;
		private bool m_fInbox;
		private int m_ixWorkflow = 1;
		private string m_sPublicSubmitEmail = "";
		[NonActiveRecord] private int m_ixGroup;
		[NonActiveRecord] private bool? m_fAllowPublicSubmit;
		[NonActiveRecord] private bool? m_fAllowCommunitySubmit;

		internal override string sTable { get { return "Project"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginProjectJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginProjectJoin)o).ProjectJoinTables(); }

		public int ixProject { get { return m_ixProject; } set { m_ixProject = value; } }
		public string sProject { get { return m_sProject; } set { m_sProject = value; } }
		public int ixPersonOwner { get { return m_ixPersonOwner; } set { m_ixPersonOwner = value; } }
		public bool fDeleted { get { return m_fDeleted; } set { m_fDeleted = value; } }
		public bool fInbox { get { return m_fInbox; } set { m_fInbox = value; } }
		public int ixWorkflow { get { return m_ixWorkflow; } set { m_ixWorkflow = value; } }
		public string sPublicSubmitEmail { get { return m_sPublicSubmitEmail; } set { m_sPublicSubmitEmail = value; } }
		/// <summary>The group the project belongs to (not stored; 0 for none).</summary>
		public int ixGroup { get { return m_ixGroup; } set { m_ixGroup = value; } }

		/// <summary>The public group's ACL level on this project.</summary>
		public int nPermissionPublic
		{
			get { return __Global.__Current.GetPermissionManager().QueryForGroup(ACLSection.Project, ixProject, CPermissionCollection.PUBLIC); }
		}

		/// <summary>The community group's ACL level on this project.</summary>
		public int nPermissionCommunity
		{
			get { return __Global.__Current.GetPermissionManager().QueryForGroup(ACLSection.Project, ixProject, CPermissionCollection.COMMUNITY); }
		}

		/// <summary>Anyone not logged on may submit cases; stored in the ACL on Commit.</summary>
		public bool fAllowPublicSubmit
		{
			get { return m_fAllowPublicSubmit ?? nPermissionPublic >= ACLPermission.Write; }
			set { m_fAllowPublicSubmit = value; }
		}

		/// <summary>Community users may submit cases; stored in the ACL on Commit.</summary>
		public bool fAllowCommunitySubmit
		{
			get { return m_fAllowCommunitySubmit ?? nPermissionCommunity >= ACLPermission.Write; }
			set { m_fAllowCommunitySubmit = value; }
		}

		internal static CProject GetProject(int ixProject)
		{
			return __Global.__Current.GetProject(ixProject);
		}

		// -------------------------------------------------------------
		// Permissions: readers of the project's cases read it; project admins change it.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return CanReadBugs(ixPerson) || AllowCommunityAccess(ixPerson, ACLPermission.Read);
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

		/// <summary>The logged-on user may read the project's cases.</summary>
		internal bool CanRead()
		{
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Project, ixProject, ACLPermission.Read);
		}

		[ProxyRequireNone]
		public bool CanReadBugs(int? ixPerson = null)
		{
			return __Global.__Current.PersonHasPermission(ixPerson ?? __Global.__Current.GetPersonID(), ixProject, ACLSection.Project, ACLPermission.Read);
		}

		[ProxyRequireNone]
		public bool CanWriteBugs(int? ixPerson = null)
		{
			return __Global.__Current.PersonHasPermission(ixPerson ?? __Global.__Current.GetPersonID(), ixProject, ACLSection.Project, ACLPermission.Write);
		}

		/// <summary>
		/// Person ixPerson is a community user and the community group has at least iPermission on
		/// this project.
		/// </summary>
		internal bool AllowCommunityAccess(int ixPerson, int iPermission)
		{
			return __Global.__Current.IsCommunityUser(ixPerson) && nPermissionCommunity >= iPermission;
		}

		/// <summary>
		/// Person ixPerson is a community user and the community group has at least iPermission on
		/// some project that is not deleted.
		/// </summary>
		internal static bool AllowAnyCommunityAccess(int ixPerson, int iPermission)
		{
			CCmd cmd;
			if (!__Global.__Current.IsCommunityUser(ixPerson))
			{
				return false;
			}
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM ACL INNER JOIN Project ON ACL.ixProject = Project.ixProject WHERE ACL.ixPermissionGroup = ? AND ACL.iPermission >= ? AND Project.fDeleted = 0", "II");
			cmd.SetParam(1, CPermissionCollection.COMMUNITY);
			cmd.SetParam(2, iPermission);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal bool LoadByName(string sProject)
		{
			return LoadWhere("Project.sProject = @sProject", "sProject", sProject);
		}

		/// <summary>Loads the inbox project (the first one, when there are several).</summary>
		internal bool LoadInbox()
		{
			return LoadWhere("Project.fInbox = 1 AND Project.fDeleted = 0", null, null);
		}

		private bool LoadWhere(string sWhere, string sParam, string sValue)
		{
			CSelectQuery query = GetSelectQuery();
			RecordSet rs = null;
			query.AddWhere(sWhere);
			if (sParam != null) query.SetParamString(sParam, sValue);
			query.AddOrderBy("Project.ixProject");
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

		internal static bool ExistsWithName(string sProject)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Project WHERE sProject = ?", "S");
			cmd.SetParam(1, sProject);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		/// <summary>True when project ixProject is marked deleted.</summary>
		internal bool IsDeleted(int ixProject)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT fDeleted FROM Project WHERE ixProject = ?", "I");
			cmd.SetParam(1, ixProject);
			return cmd.ExecuteScalarInt32(0) != 0;
		}

		/// <summary>
		/// The area new cases of the project go to: the first of its areas not deleted, by name,
		/// normal areas before sorter areas; -1 when it has none.
		/// </summary>
		internal int GetTopIxArea()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixArea FROM Area WHERE ixProject = ? AND fDeleted = 0 ORDER BY nType, sArea", "I");
			cmd.SetParam(1, ixProject);
			return cmd.ExecuteScalarInt32(-1);
		}

		// -------------------------------------------------------------
		// Mail sorting
		// -------------------------------------------------------------

		/// <summary>Mail is sorted into this project: it has the sorter's areas.</summary>
		internal bool IsAutoSorted()
		{
			return HasAutoSortAreas();
		}

		internal bool HasAutoSortAreas()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Area WHERE ixProject = ? AND nType IN (1, 2, 3) AND fDeleted = 0", "I");
			cmd.SetParam(1, ixProject);
			return cmd.ExecuteScalarInt32(0) >= 3;
		}

		/// <summary>
		/// Adds the sorter's areas the project lacks: not spam (1), undecided (2) and spam (3).
		/// </summary>
		internal void CreateAutoSortAreas()
		{
			string sErr = "";
			CArea area;
			string[] rgsNames = { __Global.__Current.FB_INBOX, __Global.__Current.FB_UNDECIDED, __Global.__Current.FB_SPAM };
			for (int nType = 1; nType <= 3; nType++)
			{
				area = new CArea();
				if (!area.LoadSingleFromType(nType, ixProject))
				{
					area.Create(rgsNames[nType - 1], ixProject, -1, nType, ref sErr);
				}
			}
		}

		/// <summary>A mailbox that is not deleted delivers into this project.</summary>
		[ProxyRequireRead]
		public bool IsReceivingEmail()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Mailbox WHERE ixProject = ? AND fDeleted = 0", "I");
			cmd.SetParam(1, ixProject);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Creates and loads a project named sProject owned by ixPersonOwner, with a first area
		/// named sAreaDefault (or FB_NEW_AREA); an inbox project also gets the sorter's areas.
		/// A blank name or one another project has is refused with errName set.
		/// </summary>
		internal bool CreateNewProject(string sProject, int ixPersonOwner, bool fInbox, string sAreaDefault, ref string errName, ref string errMain)
		{
			string sErr = "";
			sProject = Strings.Trim(sProject ?? "");
			if (sProject.Length == 0)
			{
				errName = __Global.__Current.FB_PROJECT_NAME;
				return false;
			}
			if (ExistsWithName(sProject))
			{
				errName = __Global.__Current.FB_PROJECT_NAME;
				return false;
			}
			m_ixProject = -1;
			m_sProject = Strings.Left(sProject, 128);
			m_ixPersonOwner = ixPersonOwner;
			m_fInbox = fInbox;
			m_fDeleted = false;
			if (!Commit())
			{
				errMain = __Global.__Current.FB_UNKNOWN_ERROR_DURING_COMMIT;
				return false;
			}
			new CArea().Create(string.IsNullOrEmpty(sAreaDefault) ? __Global.__Current.FB_NEW_AREA : sAreaDefault, ixProject, -1, 0, ref sErr);
			if (fInbox)
			{
				CreateAutoSortAreas();
			}
			return Load(ixProject);
		}

		/// <summary>
		/// Saves the row; a changed fAllowPublicSubmit or fAllowCommunitySubmit sets the public or
		/// community group's level to write (or none) on the project.
		/// </summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			CPermissionManager pm = __Global.__Current.GetPermissionManager();
			SaveRow();
			if (m_fAllowPublicSubmit.HasValue)
			{
				pm.SetPermissionForGroup(ACLSection.Project, CPermissionCollection.PUBLIC, ixProject, m_fAllowPublicSubmit.Value ? ACLPermission.Write : ACLPermission.None);
				m_fAllowPublicSubmit = null;
			}
			if (m_fAllowCommunitySubmit.HasValue)
			{
				pm.SetPermissionForGroup(ACLSection.Project, CPermissionCollection.COMMUNITY, ixProject, m_fAllowCommunitySubmit.Value ? ACLPermission.Write : ACLPermission.None);
				m_fAllowCommunitySubmit = null;
			}
			return true;
		}

		[ProxyRequireWrite]
		public bool Undelete()
		{
			m_fDeleted = false;
			return Commit();
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CProject GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CProject WrapWithProxy(CProject project)
		{
			return new Plugins.Entity.CProject(project, project.IsReadable(), project.IsWritable(), null);
		}
	}
}
