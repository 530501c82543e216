/*
 * Select query over people, filtered by the deleted flag and by the list of people the permission
 * manager makes visible to the current person; each filter can be switched off. BuildWhereClause
 * appends those filters after the caller's conditions. List wraps each record in its proxy and
 * ListIds reads only keys. ListUnsafe lifts only the visibility filter for one run, so deleted
 * people stay hidden unless ExcludeDeleted is cleared too.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists people. By default it hides deleted people and those the logged-on user cannot see.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "Person")]
	public class CPersonQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CPersonQuery() : base("Person")
		{
			new ObdaLor.DrataRa.CPerson().FillQuery(this);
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
				// The visible ids go inside IN (...). With no other condition and both flags on,
				// the clause reads " WHERE ( Person.ixPerson IN (…) ) AND ( Person.fDeleted = 0
				// )".
				listWhere.Add(string.Format("Person.ixPerson IN ({0})", __Global.__Current.GetPermissionManager().GetVisiblePersonIDsForPerson(__Global.__Current.GetPersonID())));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Person.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CPerson[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CPerson rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CPerson()))
			{
				list.Add(ObdaLor.DrataRa.CPerson.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CPerson[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CPerson));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "Person");
		}

		internal ObdaLor.DrataRa.CPerson[] ListUnsafe()
		{
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CPerson[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CPerson()).ToArray(typeof(ObdaLor.DrataRa.CPerson));
			}
			finally
			{
				// Restored in finally, so the query keeps its setting even when listing throws.
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
