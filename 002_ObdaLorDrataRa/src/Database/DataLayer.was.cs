namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The module set-up of the data-layer files (__Global.IncludesAndHtmlHeader.cs runs each once
	/// a request). Only the schema keeps module-level state: the loaded table list and table names.
	/// </summary>
	internal partial class __Global
	{
		internal void CSchema_was()
		{
			if (CSchema_wasHasRun)
			{
				return;
			}
			CSchema_wasHasRun = true;
			g_schema = null;
			g_dictTableNames = null;
		}

		internal void CSetting_was() { }
		internal void CTable_was() { }
		internal void CColumn_was() { }
		internal void CIndex_was() { }
		internal void CDispatcher_was() { }
		internal void CSQLRunner_was() { }
		internal void CCmd_was() { }
		internal void CDBUpdateLogger_was() { }
		internal void CQuery_was() { }
		internal void CWhereQuery_was() { }
		internal void CSelectQuery_was() { }
		internal void CDeleteQuery_was() { }
		internal void CInsertQuery_was() { }
		internal void CInsertSelectQuery_was() { }
		internal void CUpdateQuery_was() { }
		internal void CSqlValidator_was() { }
		internal void CTimeInterval_was() { }
		internal void CTimeIntervalList_was() { }
		internal void CMarshalByRefObject_was() { }
		internal void CTag_was() { }
		internal void CTagAssociation_was() { }
		internal void CTagEvent_was() { }
		internal void CPriority_was() { }
	}
}
