/*
 * Gathers the settings and results of one list or search page: the constructor reads the search
 * and subcase flags from the request, takes the current filter and fills defaults, and IsFlatView
 * then picks the layout from the search state or that filter.
 */
namespace ObdaLor.DrataRa
{

	class ListDetails
	{
		public int nGroupBy;
		public bool fGridView;
		public bool fIgnoreMax;
		public bool fSearch;
		public CFilter cf;
        public CGridColumn[] rgGridColumns;
		public bool fHideSpam;
        public int nSearchLimit;
        public int nSearchLimitOther;
        public bool fSearchTimeout;
        public string sErrors;

        // results count flags
        public bool fTypeBugs;
        public bool fTypeWikiPages;
        public bool fTypeDiscussTopics;
        public bool fExplicitType;
        
        // search results
        public CBugOutline outline;
        public string sWikiResults;
        public int cWikiResults;
        public string sDiscussResults;
        public int cDiscussResults;
        public int cSearchTotal;
        public bool fSearchTotalIsExact;
        public bool fShowAllSubcases;
        public int ixPageNum;

        public ListDetails()
		{
            // Any search value of 1 or more turns search mode on; 0 or below leaves it off.
            fSearch = __Global.__Current.IntRequest("search") >= 1;
            cf = __Global.__Current.GetMyFilter();
            rgGridColumns = new CGridColumn[0];
            fHideSpam = true;
            nSearchLimit = 200;
            // The other search limit starts equal to the main one, so both are 200.
            nSearchLimitOther = nSearchLimit;
            fSearchTimeout = false;
            sErrors = "";
            sWikiResults = "";
            sDiscussResults = "";
            cSearchTotal = 0;
            fSearchTotalIsExact = true;
            fShowAllSubcases = __Global.__Current.BoolRequest("fShowAllSubcases");
            ixPageNum = 0;
        }

        public bool IsFlatView()
        {
            bool fFlat;

            if (this.fSearch)
            {
                fFlat = __Global.__Current.SearchIsFlatView();
            }
            else
            {
                // An explicit view string wins: only grid-flat counts as flat, so grid-outline or
                // any other non-empty view gives false.
                if ( !( cf.sView == "") )
                {
                    fFlat = ( cf.sView == "grid-flat" );
                }
                else
                {
                    // With no view string, the list is flat when the filter says flat or is not a
                    // grid view, e.g. fFlatView false and fGridView false gives true.
                    fFlat = ( cf.fFlatView || ! cf.fGridView );
                }
            }

            return fFlat;
        }
	}
}
