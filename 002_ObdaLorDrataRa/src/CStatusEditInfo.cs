/*
 * Carries a status index plus active-only, resolved-only and wildcard values; the empty
 * constructor leaves them at zero, false and null.
 */
namespace ObdaLor.DrataRa
{
    using System.Web;
    using System.Web.SessionState;
    using Wasabi.Runtime;

    #region CStatusEditInfo
	// coupled with CStatusEditorApp
    [ExecuteAnywhere]
    internal class CStatusEditInfo
    {
        #region Fields
        public int ixStatus;
        public bool fActiveOnly;
        public bool fResolvedOnly;
        public string sWildcard;
        #endregion

        public CStatusEditInfo() { }
    }

    #endregion
}
