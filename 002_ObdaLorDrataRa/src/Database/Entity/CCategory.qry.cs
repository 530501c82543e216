/*
 * Select query over categories whose readable filter is all or nothing: it tests whether the
 * current person can see cases at all, not which categories. BuildWhereClause puts that filter and
 * the deleted filter after the caller's conditions. List wraps each record in its proxy and
 * ListIds reads only keys. ListUnsafe lifts only the readable filter for one run, leaving
 * ExcludeDeleted as set.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists categories. By default it hides deleted categories, and all of them from a user who cannot see cases.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "Category")]
	public class CCategoryQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CCategoryQuery() : base("Category")
		{
			new ObdaLor.DrataRa.CCategory().FillQuery(this);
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
				// The test is folded into a constant, "1 = 1" or "1 = 0". A person who cannot see
				// cases therefore gets no rows, while the clause stays valid SQL next to the other
				// conditions.
				listWhere.Add(string.Format("1 = {0}", __Global.__Current.CanSeeCases(__Global.__Current.GetPersonID()) ? "1" : "0"));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Category.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CCategory[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CCategory rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CCategory()))
			{
				list.Add(ObdaLor.DrataRa.CCategory.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CCategory[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CCategory));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "Category");
		}

		internal ObdaLor.DrataRa.CCategory[] ListUnsafe()
		{
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CCategory[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CCategory()).ToArray(typeof(ObdaLor.DrataRa.CCategory));
			}
			finally
			{
				// ExcludeUnreadable is restored in finally, so the query keeps its setting even
				// when listing throws.
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
