/*
 * Select query over projects that by default keeps to projects the current user can read and that
 * are not deleted. BuildWhereClause appends those two filters after the caller's conditions. List
 * wraps each record in its proxy and ListIds reads only keys. ListUnsafe turns off only
 * ExcludeUnreadable for one run, leaving the deleted filter as set.
 */
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists projects. By default it hides deleted projects and those the logged-on user cannot read.
	/// ListUnsafe returns the records themselves, without those filters.
	/// </summary>
	[CodeGenerator("queryclass", "Project")]
	public class CProjectQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;
		private bool m_ExcludeDeleted = true;

		internal CProjectQuery() : base("Project")
		{
			new ObdaLor.DrataRa.CProject().FillQuery(this);
			// The readable filter in BuildWhereClause stands in for IgnorePermissions.
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }
		public bool ExcludeDeleted { get { return m_ExcludeDeleted; } set { m_ExcludeDeleted = value; } }

		/// <summary>
		/// The extras are bracketed and joined with AND like the caller's conditions. For example,
		/// with only ExcludeDeleted on and base " WHERE ( a )" the result is " WHERE ( a ) AND (
		/// Project.fDeleted = 0 )". With both flags off, the base clause comes back as is.
		/// </summary>
		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			ArrayList listWhere = new ArrayList();
			string sExtra;
			if (ExcludeUnreadable)
			{
				listWhere.Add(string.Format("Project.ixProject IN ({0})", __Global.__Current.SQLUsersProjects(ACLPermission.Read)));
			}
			if (ExcludeDeleted)
			{
				listWhere.Add("Project.fDeleted = 0");
			}
			sExtra = WhereClause(listWhere);
			if (sExtra.Length > 0)
			{
				sWhere = (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
			}
			return sWhere;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CProject[] List()
		{
			ArrayList list = new ArrayList();
			foreach (ObdaLor.DrataRa.CProject rec in CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CProject()))
			{
				list.Add(ObdaLor.DrataRa.CProject.WrapWithProxy(rec));
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CProject[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CProject));
		}

		public int[] ListIds()
		{
			return CActiveRecord.ListIds(this, "Project");
		}

		internal ObdaLor.DrataRa.CProject[] ListUnsafe()
		{
			bool fExcludeUnreadable = ExcludeUnreadable;
			ExcludeUnreadable = false;
			try
			{
				return (ObdaLor.DrataRa.CProject[])CActiveRecord.ListRecords(this, () => new ObdaLor.DrataRa.CProject()).ToArray(typeof(ObdaLor.DrataRa.CProject));
			}
			finally
			{
				// Restored in finally, so the query keeps its setting even when listing throws.
				ExcludeUnreadable = fExcludeUnreadable;
			}
		}
	}
}
