namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Marks a method as the default entry point for an ASPX page</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class WebEntryPointAttribute : System.Attribute {

        /// <summary>
        /// The page name given to the constructor, read back through EntryPoint.
        /// </summary>
        private string mypage;

        /// <summary>
        /// <para>The server-side equivalent for the onload client function for that page. Will not be fired if there is a wasabi creator in the session.</para>
        /// </summary>
        public string EntryPoint {
            get {
                return mypage;
            }
        }

        /// <summary>
        /// <para>Marks a method as the default entry point for an ASPX page</para>
        /// </summary>
        /// <param name="aspx">Page</param>
        public WebEntryPointAttribute(string aspx) {
            mypage = aspx;
        }
    }
}
