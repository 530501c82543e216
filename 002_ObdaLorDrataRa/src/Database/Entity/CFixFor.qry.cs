using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists milestones. By default it hides deleted ones and those of projects the logged-on user cannot read.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "FixFor")]
	public class CFixForQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CFixForQuery() : base("FixFor")
		{
			new ObdaLor.DrataRa.CFixFor().FillQuery(this);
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
				listWhere.Add(string.Format("(FixFor.ixProject < 1 OR FixFor.ixProject IN ({0}))", __Global.__Current.SQLUsersProjects(ACLPermission.Read)));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("FixFor.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CFixFor[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CFixFor rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CFixFor()))
			{
				list.Add(ObdaLor.DrataRa.CFixFor.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CFixFor[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CFixFor));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "FixFor");
		}

		internal ObdaLor.DrataRa.CFixFor[] ListUnsafe()
		{
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CFixFor[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CFixFor()).ToArray(typeof(ObdaLor.DrataRa.CFixFor));
			}
			finally
			{
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}

		/// <summary>
		/// The usual order of milestones: by date, undated ones last, then by name. With sTable
		/// the columns are those of that table (or alias) instead of FixFor.
		/// </summary>
		internal static string DefaultOrderBy(string sTable = null)
		{
			string s = sTable ?? "FixFor";
			return "CASE WHEN " + s + ".dt IS NULL THEN 1 ELSE 0 END, " + s + ".dt, " + s + ".sFixFor";
		}
	}
}
