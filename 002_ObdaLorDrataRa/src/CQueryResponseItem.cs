namespace ObdaLor.DrataRa
{
    /// <summary>
    /// CQueryResponseItem. A single format item in the user's query response
    /// -- its display text and its url.
    /// </summary>
    class CQueryResponseItem
    {
        /// <summary>
        /// The text shown for this item; sUrl is its link, and both start empty rather than null.
        /// </summary>
        public string s;
        public string sUrl;

        /// <summary>
        /// Constructor
        /// </summary>
        internal CQueryResponseItem()
        {
            this.s = "";
            this.sUrl = "";
        }
    }
}
