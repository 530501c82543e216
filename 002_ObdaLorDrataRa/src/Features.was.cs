namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The module start-ups of the search, estimate, wiki, list and mail feature classes, which
	/// DrataRaClasses_inc calls once per request; none of these modules has start-up work.
	/// </summary>
	internal partial class __Global
	{
		internal void CFullTextIndexer_was() { }
		internal void CQueryParser_was() { }
		internal void testQueryParser_was() { }
		internal void CWorkingSchedule_was() { }
		internal void CEstimator_was() { }
		internal void CPurger_was() { }
		internal void CDispatcho_was() { }
		internal void CSorterSetting_was() { }
		internal void CFilterOption_was() { }
		internal void CLanguage_was() { }
		internal void CDiffDisplay_was() { }
		internal void CDiffEngine_was() { }
		internal void CDocList_was() { }
		internal void CWikiPageInfoBlock_was() { }
		internal void CGrid_was() { }
		internal void CMiniGrid_was() { }
	}
}
