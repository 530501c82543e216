/*
 * Builds and runs a select over the Status table. The constructor has a blank record register its
 * fields, BuildWhereClause adds the filters its two flags choose to the base clause, and List or
 * ListIds run the command and read every row. The flags are read only when the clause is built, so
 * set them before calling List or ListIds.
 */
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa.Database.Entity {
	/// <summary>
	/// Lists statuses. By default it hides deleted statuses, and all statuses from a user who
	/// cannot see cases.
	/// </summary>
	[CodeGenerator("queryclass", "Status")]
	public class CStatusQuery : CSelectQuery
	{
		/// <summary>
		/// Both filters start on, so a new query is filtered unless the caller turns them off.
		/// </summary>
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CStatusQuery() : base("Status")
		{
			new CStatus().FillQuery(this);
			// The readable filter in BuildWhereClause stands in for IgnorePermissions.
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }
		public bool ExcludeDeleted { get { return m_ExcludeDeleted; } set { m_ExcludeDeleted = value; } }

		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			ArrayList listWhere = new ArrayList();
			string sExtra;
			if (ExcludeUnreadable)
			{
				// This is not a per-row test: the whole result is kept (1 = 1) or emptied (1 = 0),
				// depending on whether the current person can see cases.
				listWhere.Add(__Global.__Current.CanSeeCases(__Global.__Current.GetPersonID()) ? "1 = 1" : "1 = 0");
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Status.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CStatus[] List()
		{
			RecordSet rs = InternalGetCommand().Execute();
			ArrayList list = new ArrayList();
			CStatus status;
			while (!rs.EOF)
			{
				status = new CStatus();
				status.Load(rs);
				list.Add(CStatus.WrapWithProxy(status));
				rs.MoveNext();
			}
			// The recordset is closed only after the last row is read, and each status is returned
			// wrapped in its proxy.
			__Global.__Current.CloseRS(ref rs);
			return (ObdaLor.DrataRa.Plugins.Entity.CStatus[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CStatus));
		}

		public int[] ListIds()
		{
			RecordSet rs = InternalGetCommand(" SELECT Status.ixStatus AS ix ").Execute();
			ArrayList list = new ArrayList();
			while (!rs.EOF)
			{
				list.Add(Conversion.CLng(rs["ix"].Value));
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (int[])list.ToArray(typeof(int));
		}
	}
}
