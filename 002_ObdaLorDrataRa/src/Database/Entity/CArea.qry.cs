/*
 * Builds and runs a select over Area rows. The constructor fills the columns from a blank CArea.
 * BuildWhereClause then puts the read and deleted filters, chosen by the two flags, after the
 * caller's own conditions, and the List methods run the result. List and ListIds honour both
 * flags. ListUnsafe clears only ExcludeUnreadable for its one run, so deleted areas stay hidden
 * unless ExcludeDeleted is cleared too.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists areas. By default it hides deleted areas and those of projects the logged-on user cannot read.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "Area")]
	public class CAreaQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CAreaQuery() : base("Area")
		{
			new ObdaLor.DrataRa.CArea().FillQuery(this);
			// The readable filter in BuildWhereClause stands in for IgnorePermissions.
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }
		public bool ExcludeDeleted { get { return m_ExcludeDeleted; } set { m_ExcludeDeleted = value; } }

		/// <summary>
		/// Each extra condition is bracketed like the base ones. For example, base " WHERE ( a )"
		/// with both flags on gives " WHERE ( a ) AND ( Area.ixProject IN (…) ) AND ( Area.fDeleted
		/// = 0 )". With both flags off, the base clause comes back unchanged.
		/// </summary>
		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			ArrayList listWhere = new ArrayList();
			string sExtra;
			if (ExcludeUnreadable)
			{
				listWhere.Add(string.Format("Area.ixProject IN ({0})", __Global.__Current.SQLUsersProjects(ACLPermission.Read)));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Area.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CArea[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CArea rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CArea()))
			{
				list.Add(ObdaLor.DrataRa.CArea.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CArea[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CArea));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "Area");
		}

		internal ObdaLor.DrataRa.CArea[] ListUnsafe()
		{
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CArea[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CArea()).ToArray(typeof(ObdaLor.DrataRa.CArea));
			}
			finally
			{
				// The flag is restored in finally, so the query keeps its setting even when
				// listing throws.
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
