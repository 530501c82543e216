/*
 * Builds and runs a select over the Wiki table, filtered by a readable-wikis subquery and the
 * deleted flag. List wraps each record that CActiveRecord.ListRecords returns in its proxy,
 * ListIds returns ids only, and ListUnsafe returns the bare records.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists wikis. By default it hides deleted wikis and those the logged-on user cannot read.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "Wiki")]
	public class CWikiQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CWikiQuery() : base("Wiki")
		{
			new ObdaLor.DrataRa.CWiki().FillQuery(this);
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
				// The readable wikis come from SQLUsersWikis for read permission and are placed
				// inside IN as SQL text, so the test runs in the database.
				listWhere.Add(string.Format("Wiki.ixWiki IN ({0})", __Global.__Current.SQLUsersWikis(ACLPermission.Read)));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Wiki.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CWiki[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CWiki rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CWiki()))
			{
				list.Add(ObdaLor.DrataRa.CWiki.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CWiki[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CWiki));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "Wiki");
		}

		internal ObdaLor.DrataRa.CWiki[] ListUnsafe()
		{
			// Only the readable filter is lifted here, and ExcludeDeleted keeps its value. The old
			// setting is restored in finally, so the query is left as it was even if loading
			// throws.
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CWiki[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CWiki()).ToArray(typeof(ObdaLor.DrataRa.CWiki));
			}
			finally
			{
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
