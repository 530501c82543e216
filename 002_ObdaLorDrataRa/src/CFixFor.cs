using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the FixFor table: a milestone of a project, or of every
	/// project when ixProject is below 1. dt is its release date and dtStart its start date
	/// (vbInvalidDate for none: an undated milestone comes after every dated one). It may depend on
	/// other milestones (FixForDependency), which must not come after it.
	/// </summary>
	[CodeGenerator("activerecord", "FixFor")]
	internal class CFixFor : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "sFixFor", "dt", "fDeleted", "ixProject", "fInactive", "dtStart", "sStartNote" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixFixFor = -1;
		[ProxyNameField("FB_FIX_FOR")] private string m_sFixFor = "";
		private System.DateTime m_dt = Information.vbInvalidDate;
		private bool m_fDeleted;
		private int m_ixProject = -1;
		private bool m_fInactive;
		private System.DateTime m_dtStart = Information.vbInvalidDate;
		private string m_sStartNote = "";
		[NonActiveRecord] private string m_sProject = "";
		[NonActiveRecord] private CSetInt32 m_setixFixForDependency;

		internal override string sTable { get { return "FixFor"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginFixForJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginFixForJoin)o).FixForJoinTables(); }

		public int ixFixFor { get { return m_ixFixFor; } set { m_ixFixFor = value; } }
		public string sFixFor { get { return m_sFixFor; } set { m_sFixFor = value; } }
		public System.DateTime dt { get { return m_dt; } set { m_dt = value; } }
		public bool fDeleted { get { return m_fDeleted; } set { m_fDeleted = value; } }
		public int ixProject { get { return m_ixProject; } set { m_ixProject = value; } }
		public bool fInactive { get { return m_fInactive; } set { m_fInactive = value; } }
		public System.DateTime dtStart { get { return m_dtStart; } set { m_dtStart = value; } }
		public string sStartNote { get { return m_sStartNote; } set { m_sStartNote = value; } }
		/// <summary>The project's name, "" for a milestone of every project.</summary>
		public string sProject { get { return m_sProject; } }

		/// <summary>The milestones this one depends on (read on first use, saved by Commit).</summary>
		public CSetInt32 setixFixForDependency
		{
			get
			{
				if (m_setixFixForDependency == null)
				{
					m_setixFixForDependency = ixFixFor > 0 ? CFixForDependency.GetDependencySet(ixFixFor) : new CSetInt32(null);
				}
				return m_setixFixForDependency;
			}
			set { m_setixFixForDependency = value; }
		}

		/// <summary>The milestones that depend on this one.</summary>
		internal CSetInt32 setixFixForDependsOnMe
		{
			get
			{
				CSetInt32 set = new CSetInt32(null);
				CCmd cmd = __Global.__Current.GetCmd("SELECT ixFixFor FROM FixForDependency WHERE ixFixForDependsOn = ?", "I");
				RecordSet rs;
				cmd.SetParam(1, ixFixFor);
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					set.Add(Conversion.CLng(rs["ixFixFor"].Value));
					rs.MoveNext();
				}
				__Global.__Current.CloseRS(ref rs);
				return set;
			}
		}

		internal override void FillQuery(CSelectQuery query)
		{
			base.FillQuery(query);
			query.AddLeftJoin("Project", "Project.ixProject = FixFor.ixProject");
			query.AddSelect("Project.sProject AS sProject");
		}

		protected override void AfterLoad(RecordSet rs)
		{
			m_sProject = Conversion.CStr(dictQueryFields["sproject"] ?? "");
			m_setixFixForDependency = null;
		}

		/// <summary>Milestone ixFixFor, null when it does not load.</summary>
		internal static CFixFor GetFixFor(int ixFixFor)
		{
			return __Global.__Current.GetCFixFor(ixFixFor);
		}

		// -------------------------------------------------------------
		// Permissions: a milestone of every project is seen by whoever sees cases and changed by
		// site admins; a project's, by the project's readers and admins.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			if (ixProject < 1)
			{
				return __Global.__Current.CanSeeCases(ixPerson);
			}
			return __Global.__Current.PersonHasPermission(ixPerson, ixProject, ACLSection.Project, ACLPermission.Read);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			if (ixProject < 1)
			{
				return __Global.__Current.IsAdmin(ixPerson);
			}
			return __Global.__Current.IsSectionAdmin(ACLSection.Project, ixProject, ixPerson);
		}

		/// <summary>The logged-on user may change (delete, undelete) this milestone.</summary>
		internal bool CanEdit
		{
			get { return IsWritable(); }
		}

		// -------------------------------------------------------------
		// Dates and order
		// -------------------------------------------------------------

		/// <summary>True when ctzsdt, a date typed in the user's time zone, is a date.</summary>
		internal static bool CheckDate(string ctzsdt)
		{
			return !string.IsNullOrEmpty(ctzsdt) && Information.IsDate(ctzsdt);
		}

		/// <summary>True when ctzsdt is blank or None, as the form shows and asks for no date: "(None)".</summary>
		internal static bool IsNoDate(string ctzsdt)
		{
			string s = Strings.Trim(ctzsdt ?? "").Trim('(', ')');
			return s.Length == 0 || string.Equals(s, __Global.__Current.FB_NONE, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The UTC time of ctzsdt, a date typed in the user's time zone.</summary>
		internal static System.DateTime DtFromCTZsDate(string ctzsdt)
		{
			return __Global.__Current.UTCFromCTZ(Conversion.CDate(ctzsdt));
		}

		private static System.DateTime SortDate(System.DateTime dt)
		{
			return dt == Information.vbInvalidDate ? System.DateTime.MaxValue : dt;
		}

		/// <summary>This milestone's release comes before ff's (an undated one comes last).</summary>
		internal bool IsStrictlyBefore(CFixFor ff)
		{
			return SortDate(dt) < SortDate(ff.dt);
		}

		/// <summary>This milestone depends on ff, directly or through others.</summary>
		internal bool DependsOn(CFixFor ff)
		{
			System.Collections.Generic.HashSet<int> setSeen = new System.Collections.Generic.HashSet<int>();
			System.Collections.Generic.Queue<int> queue = new System.Collections.Generic.Queue<int>(setixFixForDependency.ToArray());
			int ix;
			while (queue.Count > 0)
			{
				ix = queue.Dequeue();
				if (ix == ff.ixFixFor) return true;
				if (!setSeen.Add(ix)) continue;
				foreach (int ixNext in CFixForDependency.GetDependencySet(ix).ToArray()) queue.Enqueue(ixNext);
			}
			return false;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Adds a milestone to project ixProject (-1: every project); see Modify for the checks.
		/// </summary>
		internal bool Create(int ixProject, string sFixFor, string sDt, bool fInactive, string sDtStart, string sStartNote, ref string sMessage, ref string sDateMessage, ref string sStartAfterMessage)
		{
			m_ixFixFor = -1;
			m_ixProject = ixProject;
			return Modify(sFixFor, sDt, fInactive, sDtStart, sStartNote, ref sMessage, ref sDateMessage, ref sStartAfterMessage);
		}

		/// <summary>
		/// Sets the fields from the typed values and saves. The name must not be blank nor taken by
		/// another milestone of the project (sMessage); the dates, when given, must be dates
		/// (sDateMessage) and the start must not come after the release (sStartAfterMessage).
		/// Nothing is saved when a check fails.
		/// </summary>
		internal bool Modify(string sFixFor, string sDt, bool fInactive, string sDtStart, string sStartNote, ref string sMessage, ref string sDateMessage, ref string sStartAfterMessage)
		{
			System.DateTime dtNew = Information.vbInvalidDate;
			System.DateTime dtStartNew = Information.vbInvalidDate;
			CCmd cmd;
			bool fOk = true;
			sFixFor = Strings.Trim(sFixFor ?? "");
			if (sFixFor.Length == 0 || sFixFor.Length > 255)
			{
				sMessage = __Global.__Current.FB_FIX_FOR_NAME;
				fOk = false;
			}
			else
			{
				cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM FixFor WHERE sFixFor = ? AND ixProject = ? AND ixFixFor <> ? AND fDeleted = 0", "SII");
				cmd.SetParam(1, sFixFor);
				cmd.SetParam(2, ixProject);
				cmd.SetParam(3, ixFixFor);
				if (cmd.ExecuteScalarInt32(0) > 0)
				{
					sMessage = __Global.__Current.FB_FIX_FOR_NAME;
					fOk = false;
				}
			}
			if (!IsNoDate(sDt))
			{
				if (CheckDate(sDt)) dtNew = DtFromCTZsDate(sDt);
				else { sDateMessage = __Global.__Current.FB_DATE; fOk = false; }
			}
			if (!IsNoDate(sDtStart))
			{
				if (CheckDate(sDtStart)) dtStartNew = DtFromCTZsDate(sDtStart);
				else { sStartAfterMessage = __Global.__Current.FB_DATE; fOk = false; }
			}
			if (fOk && dtStartNew != Information.vbInvalidDate && dtNew != Information.vbInvalidDate && dtStartNew > dtNew)
			{
				sStartAfterMessage = __Global.__Current.FB_START_AFTER;
				fOk = false;
			}
			if (!fOk)
			{
				return false;
			}
			m_sFixFor = sFixFor;
			m_dt = dtNew;
			m_fInactive = fInactive;
			m_dtStart = dtStartNew;
			m_sStartNote = Strings.Left(sStartNote ?? "", 255);
			return Commit();
		}

		/// <summary>Saves the row and the dependency set.</summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			CSetInt32 setDeps = m_setixFixForDependency;
			SaveRow();
			if (setDeps != null)
			{
				CFixForDependency.SetDependencySet(ixFixFor, setDeps);
			}
			return true;
		}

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
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CFixFor GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CFixFor WrapWithProxy(CFixFor fixfor)
		{
			return new Plugins.Entity.CFixFor(fixfor, fixfor.IsReadable(), fixfor.IsWritable(), null);
		}
	}
}
