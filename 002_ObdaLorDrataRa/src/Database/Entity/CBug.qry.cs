/*
 * Two select queries, one over cases and one over case events, each keeping to projects the
 * current user can read unless ExcludeUnreadable is cleared. BuildWhereClause appends that filter
 * from the project ids the permission manager returns. For events the filter goes through a
 * subquery on Bug. List loads the rows and wraps each record in its proxy, and ListIds reads only
 * the key column.
 */
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa.Database.Entity {
	/// <summary>
	/// Lists cases. By default it keeps to the projects the current user can read.
	/// </summary>
	[CodeGenerator("queryclass", "Bug")]
	public class CBugQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;

		internal CBugQuery() : base("Bug")
		{
			new CBug().FillQuery(this);
			// The readable filter in BuildWhereClause stands in for IgnorePermissions.
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }

		/// <summary>
		/// With the flag off, the caller's conditions go through untouched. Otherwise, with ids
		/// "3,7" and no other condition the result is " WHERE ( Bug.ixProject IN (3,7) )". With "
		/// WHERE ( a )" it is " WHERE ( a ) AND ( Bug.ixProject IN (3,7) )".
		/// </summary>
		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			string sIds;
			if (!ExcludeUnreadable)
			{
				return sWhere;
			}
			// A list of numbers only ("4,9,-1").
			sIds = __Global.__Current.GetPermissionManager().GetSectionIDsForPerson(ACLSection.Project, __Global.__Current.GetPersonID(), 1);
			return (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + "( Bug.ixProject IN (" + sIds + ") )";
		}

		/// <summary>
		/// The cases, as the records themselves (for DrataRa's own use).
		/// </summary>
		internal CBug[] ListUnsafe()
		{
			// Unlike ListUnsafe in the other query classes, this one leaves ExcludeUnreadable as
			// set, so it lists only readable cases unless the caller cleared the flag.
			RecordSet rs = InternalGetCommand().Execute();
			ArrayList list = new ArrayList();
			CBug bug;
			try
			{
				while (!rs.EOF)
				{
					bug = new CBug();
					bug.Load(rs);
					list.Add(bug);
					rs.MoveNext();
				}
			}
			finally
			{
				// Closed in finally, so the record set is released even when Load throws part way
				// through.
				__Global.__Current.CloseRS(ref rs);
			}
			return (CBug[])list.ToArray(typeof(CBug));
		}

		public ObdaLor.DrataRa.Plugins.Entity.CBug[] List()
		{
			return CBug.WrapWithProxyArray(ListUnsafe());
		}

		public int[] ListIds()
		{
			// Runs the same conditions with only the key selected, read back through its alias ix.
			// An empty result gives an empty array.
			RecordSet rs = InternalGetCommand(" SELECT Bug.ixBug AS ix ").Execute();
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

	/// <summary>
	/// Lists case events. By default it keeps to the events of cases in projects the current user
	/// can read.
	/// </summary>
	[CodeGenerator("queryclass", "BugEvent")]
	public class CBugEventQuery : CSelectQuery
	{
		private bool m_ExcludeUnreadable = true;

		internal CBugEventQuery() : base("BugEvent")
		{
			new CBugEvent().FillQuery(this);
			UsesUnsafeDrataRaTable = false;
		}

		public bool ExcludeUnreadable { get { return m_ExcludeUnreadable; } set { m_ExcludeUnreadable = value; } }

		/// <summary>
		/// Events have no project column, so the readable filter tests the event's case instead.
		/// For example, ids "3,7" with no other condition give " WHERE ( BugEvent.ixBug IN (SELECT
		/// Bug.ixBug FROM Bug WHERE Bug.ixProject IN (3,7)) )".
		/// </summary>
		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			string sIds;
			if (!ExcludeUnreadable)
			{
				return sWhere;
			}
			sIds = __Global.__Current.GetPermissionManager().GetSectionIDsForPerson(ACLSection.Project, __Global.__Current.GetPersonID(), 1);
			return (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + "( BugEvent.ixBug IN (SELECT Bug.ixBug FROM Bug WHERE Bug.ixProject IN (" + sIds + ")) )";
		}

		public ObdaLor.DrataRa.Plugins.Entity.CBugEvent[] List()
		{
			RecordSet rs = InternalGetCommand().Execute();
			ArrayList list = new ArrayList();
			CBugEvent evt;
			try
			{
				while (!rs.EOF)
				{
					evt = new CBugEvent();
					evt.LoadFromRS(rs);
					list.Add(CBugEvent.WrapWithProxy(evt));
					rs.MoveNext();
				}
			}
			finally
			{
				// Closed in finally, so the record set is released even when LoadFromRS throws.
				__Global.__Current.CloseRS(ref rs);
			}
			return (ObdaLor.DrataRa.Plugins.Entity.CBugEvent[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CBugEvent));
		}

		public int[] ListIds()
		{
			RecordSet rs = InternalGetCommand(" SELECT BugEvent.ixBugEvent AS ix ").Execute();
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
