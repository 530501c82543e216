/*
 * Builds and runs a select over the WikiPage table with one optional filter: a page is kept only
 * when its wiki is readable to the current person. This query has no deleted filter. List returns
 * proxies, ListIds returns bare ids, and ListUnsafe returns the records themselves.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists wiki pages. By default it hides the pages of wikis the logged-on user cannot read.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "WikiPage")]
	public class CWikiPageQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;

		internal CWikiPageQuery() : base("WikiPage")
		{
			new ObdaLor.DrataRa.CWikiPage().FillQuery(this);
			// The readable filter in BuildWhereClause stands in for IgnorePermissions.
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }

		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			ArrayList listWhere = new ArrayList();
			string sExtra;
			if (ExcludeUnreadable)
			{
				// The test is on the page's wiki, not on the page itself: a page is kept only when
				// its ixWiki is among the wikis SQLUsersWikis yields for read.
				listWhere.Add(string.Format("WikiPage.ixWiki IN ({0})", __Global.__Current.SQLUsersWikis(ACLPermission.Read)));
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CWikiPage[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CWikiPage rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CWikiPage()))
			{
				list.Add(ObdaLor.DrataRa.CWikiPage.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CWikiPage[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CWikiPage));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "WikiPage");
		}

		internal ObdaLor.DrataRa.CWikiPage[] ListUnsafe()
		{
			// The flag is switched off for this call only and restored in finally, so the caller's
			// setting survives both a normal return and an exception.
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CWikiPage[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CWikiPage()).ToArray(typeof(ObdaLor.DrataRa.CWikiPage));
			}
			finally
			{
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
