namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		// The last arguments and result of each GridContent* cell
		// (__Global.ListSortsAndCachedCells.cs): a row whose key fields repeat the previous row's
		// reuses its html. The keys start out null so the first call always renders.
		public int? g_cacheLast_GridContentAssignedTo_fopen, g_cacheLast_GridContentAssignedTo_ixpersonassignedto;
		public string g_cacheLast_GridContentAssignedTo_Result;
		public int? g_cacheLast_GridContentOpenedBy_ixpersonopenedby;
		public string g_cacheLast_GridContentOpenedBy_Result;
		public int? g_cacheLast_GridContentCommunityOpenedBy_ixpersoncommunityopenedby;
		public string g_cacheLast_GridContentCommunityOpenedBy_Result;
		public int? g_cacheLast_GridContentDoneBy_ixpersondoneby;
		public string g_cacheLast_GridContentDoneBy_Result;
		public int? g_cacheLast_GridContentFixFor_ixfixfor;
		public string g_cacheLast_GridContentFixFor_Result;
		public int? g_cacheLast_GridContentPriority_ixpriority;
		public string g_cacheLast_GridContentPriority_Result;
		public bool? g_cacheLast_GridContentStatus_fmarkup, g_cacheLast_GridContentStatus_fclosed;
		public int? g_cacheLast_GridContentStatus_ixstatus, g_cacheLast_GridContentStatus_nstatussort;
		public string g_cacheLast_GridContentStatus_Result;
		public bool? g_cacheLast_GridContentCategory_fmarkup;
		public int? g_cacheLast_GridContentCategory_ixcategory;
		public string g_cacheLast_GridContentCategory_Result;
	}
}
