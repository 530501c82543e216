/*
 * Runs selects over the DbSessionData table, normally limited to rows of the current CDbSession.
 * The constructor sets the exclusion flags and has a new CDbSessionData fill in the query.
 * BuildWhereClause appends one session filter for each flag that is set onto the base clause. List
 * turns each row into a CDbSessionData, while ListIds reads only the row ids.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa.Database.Entity {
[
CodeGenerator("queryclass", "DbSessionData")
]
internal class CDbSessionDataQuery : CSelectQuery
{
	[
	ConvertToProperty
	] private bool m_ExcludeUnreadable;
	[
	ConvertToProperty
	] private bool m_ExcludeUnwritable;

	internal CDbSessionDataQuery() : base("DbSessionData", null, null)
	{
		CDbSessionData clsX = null;

		// By default a new query returns only the current session's rows; the writable filter
		// stays off.
		this.m_ExcludeUnreadable = true;
		this.m_ExcludeUnwritable = false;

		clsX = new CDbSessionData();
		clsX.FillQuery(this);
		this.UsesUnsafeDrataRaTable = false;
	}

	public bool ExcludeUnreadable
	{
		get
		{
			return this.m_ExcludeUnreadable;
		}
		set
		{
			this.m_ExcludeUnreadable = value;
		}
	}
	public bool ExcludeUnwritable
	{
		get
		{
			return this.m_ExcludeUnwritable;
		}
		set
		{
			this.m_ExcludeUnwritable = value;
		}
	}

	internal string GetReadableWhere()
	{
		string strWhereClause = null;

		// Both filters build the same session-id condition, so with both flags set it is added
		// twice.
		strWhereClause = "ixDbSession = " + CDbSession.Current.ixDbSession;

		return strWhereClause;
	}

	internal string GetWritableWhere()
	{
		string strWhereClause = null;

		strWhereClause = "ixDbSession = " + CDbSession.Current.ixDbSession;

		return strWhereClause;
	}
	internal override string BuildWhereClause()
	{
		string tstrWhereClause = null;
		System.Collections.ArrayList tWhereList = null;
		string strAddition = null;
		string strWhereClause = null;

		strWhereClause = base.BuildWhereClause();

		tWhereList = new System.Collections.ArrayList();

		// Flags are read at build time, so they can be changed after construction and before List
		// or ListIds.
		if (this.ExcludeUnreadable)
		{
			tWhereList.Add(this.GetReadableWhere());
		}
		if (this.ExcludeUnwritable)
		{
			tWhereList.Add(this.GetWritableWhere());
		}

		strAddition = this.WhereClause(tWhereList);
		if (!__Global.__Current.IsNothingOrEmpty(strAddition))
		{
			// An empty base gives " WHERE " plus the addition; a base such as " WHERE a = 1" gets
			// " AND " then the addition. With no addition, the base clause comes back unchanged.
			strWhereClause = ((__Global.__Current.IsNothingOrEmpty(strWhereClause)) ? " WHERE " : strWhereClause + " AND ") + strAddition;
		}

		tstrWhereClause = strWhereClause;

		return tstrWhereClause;
	}

	public CDbSessionData[] List()
	{
		CCmd tobjCmd_Internal = null;
		RecordSet tobjRS = null;
		System.Collections.ArrayList tobjOList = null;
		CDbSessionData tobjRec = null;
		CDbSessionData[] tobjOut = null;

		tobjCmd_Internal = this.InternalGetCommand(null, null, null, null, null, null, null, null);

		tobjRS = tobjCmd_Internal.Execute(null);

		tobjOList = new System.Collections.ArrayList();
		// Rows are read until EOF, and the recordset is closed before the list is turned into an
		// array.
		while (!tobjRS.EOF)
		{
			tobjRec = new CDbSessionData();
			tobjRec.Load(tobjRS);
			tobjOList.Add(tobjRec);
			tobjRS.MoveNext();
		}
		__Global.__Current.CloseRS(ref tobjRS);

		tobjOut = ObdaLor.Core.Arrays.ArrayFromICollectionCDbSessionData(tobjOList);

		return tobjOut;
	}

	public int[] ListIds()
	{
		CCmd tobjCmd_Internal = null;
		RecordSet tobjRS = null;
		System.Collections.ArrayList tobjOList = null;
		int[] ixOut = null;

		tobjCmd_Internal = this.InternalGetCommand(" SELECT DbSessionData.ixDbSessionData AS ix ", null, null, null, null, null, null, null);

		tobjRS = tobjCmd_Internal.Execute(null);

		tobjOList = new System.Collections.ArrayList();
		while (!tobjRS.EOF)
		{
			// "ix" is the alias given to ixDbSessionData in the SELECT passed above.
			tobjOList.Add(tobjRS["ix"].Value);
			tobjRS.MoveNext();
		}
		__Global.__Current.CloseRS(ref tobjRS);

		ixOut = ObdaLor.Core.Arrays.ArrayFromICollectionInt32(tobjOList);

		return ixOut;
	}
}
}
