/*
 * Builds and runs a select over the TimeInterval table. FillQuery registers the fields,
 * BuildWhereClause adds the chosen filters to the base clause, List returns proxies and ListIds
 * returns bare ids.
 */
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa.Database.Entity {
	/// <summary>
	/// Lists time intervals. By default it hides deleted ones and, from a user who is no
	/// administrator, other people's.
	/// </summary>
	[CodeGenerator("queryclass", "TimeInterval")]
	public class CTimeIntervalQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CTimeIntervalQuery() : base("TimeInterval")
		{
			new CTimeInterval().FillQuery(this);
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }
		public bool ExcludeDeleted { get { return m_ExcludeDeleted; } set { m_ExcludeDeleted = value; } }

		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			ArrayList listWhere = new ArrayList();
			string sExtra;
			// The current person's id is read once and serves both the admin test and the
			// parameter value.
			int ixMe = __Global.__Current.GetPersonID();
			if (ExcludeUnreadable && !__Global.__Current.IsAdmin(ixMe))
			{
				// A non-admin sees only their own rows. For person 7 this adds
				// TimeInterval.ixPerson = @ixPersonMe with the parameter set to 7, while an admin
				// gets no person filter at all.
				listWhere.Add("TimeInterval.ixPerson = @ixPersonMe");
				SetParamInt("ixPersonMe", ixMe);
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("TimeInterval.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				// With no base condition the extras open a new WHERE; otherwise they are joined to
				// it with AND. When the joined extras are empty, the base clause is returned
				// unchanged.
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CTimeInterval[] List()
		{
			RecordSet rs = InternalGetCommand().Execute();
			ArrayList list = new ArrayList();
			CTimeInterval interval;
			while (!rs.EOF)
			{
				interval = new CTimeInterval();
				interval.Load(rs);
				list.Add(CTimeInterval.WrapWithProxy(interval));
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (ObdaLor.DrataRa.Plugins.Entity.CTimeInterval[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CTimeInterval));
		}

		public int[] ListIds()
		{
			RecordSet rs = InternalGetCommand(" SELECT TimeInterval.ixInterval AS ix ").Execute();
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
