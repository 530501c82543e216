using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one check-in tied to a case (a row of CVS): file sFile changed from
	/// revision sPrev to sNew in repository ixRepository. Whoever can read (edit) the case's
	/// project can read (edit) its check-ins.
	/// </summary>
	[CodeGenerator("activerecord", "CVS")]
	internal class CCVS : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "ixBug", "sFile", "sPrev", "sNew", "ixRepository" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixCVS = -1;
		private int m_ixBug;
		private string m_sFile = "";
		private string m_sPrev = "";
		private string m_sNew = "";
		private int m_ixRepository;

		internal override string sTable { get { return "CVS"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginCVSJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginCVSJoin)o).CVSJoinTables(); }

		public int ixCVS { get { return m_ixCVS; } set { m_ixCVS = value; } }
		public int ixBug { get { return m_ixBug; } set { m_ixBug = value; } }
		public string sFile { get { return m_sFile; } set { m_sFile = value; } }
		public string sPrev { get { return m_sPrev; } set { m_sPrev = value; } }
		public string sNew { get { return m_sNew; } set { m_sNew = value; } }
		public int ixRepository { get { return m_ixRepository; } set { m_ixRepository = value; } }

		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		public bool IsReadableByPerson(int ixPerson)
		{
			CPerson person = CPerson.GetPerson(ixPerson);
			return person != null && person.CanRead(ACLSection.Project, ProjectOfBug());
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		public bool IsWritableByPerson(int ixPerson)
		{
			CPerson person = CPerson.GetPerson(ixPerson);
			return person != null && person.CanWrite(ACLSection.Project, ProjectOfBug());
		}

		private int ProjectOfBug()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixProject FROM Bug WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			return cmd.ExecuteScalarInt32(0);
		}

		[ProxyRequireWrite]
		public bool Commit()
		{
			SaveRow();
			return true;
		}

		[ProxyRequireWrite]
		public bool Delete()
		{
			DeleteRow();
			return true;
		}

		/// <summary>How many check-ins case ixBug has.</summary>
		internal int CountForBug(int ixBug)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM CVS WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			return cmd.ExecuteScalarInt32(0);
		}

		/// <summary>
		/// The check-ins of case ixBug by repository and file, each with its repository's name,
		/// diff and log addresses and repository string.
		/// </summary>
		internal RecordSet ListNowForBug(int ixBug)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT CVS.ixCVS, CVS.sFile, CVS.sPrev, CVS.sNew, CVS.ixRepository, Repository.sName AS sRepositoryName, Repository.sDiffURL, Repository.sLogURL, Repository.sRepo"
				+ " FROM CVS LEFT JOIN Repository ON Repository.ixRepository = CVS.ixRepository WHERE CVS.ixBug = ? ORDER BY CVS.ixRepository, CVS.sFile, CVS.ixCVS", "I");
			cmd.SetParam(1, ixBug);
			return cmd.Execute();
		}

		internal Plugins.Entity.CCvs GetProxy()
		{
			return new Plugins.Entity.CCvs(this, IsReadable(), IsWritable(), null);
		}
	}
}
