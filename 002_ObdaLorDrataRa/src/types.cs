/*
 * Declares two plain holders: CWriteGroup pairs a parameter string with an int-to-bool function
 * and starts empty, while SiteConfigTab bundles a tab's id, display text, callback, owning app and
 * an always-show flag.
 */
namespace ObdaLor.DrataRa
{
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Wasabi.Runtime;
    using Functional = Wasabi.Runtime.Functional;
    using System.Runtime.InteropServices;

    #region Standard Wasabi Types

    internal class CWriteGroup
    {
        #region Fields

        public string sParam;
        public Functional.Function<int,bool> fxn;

        #endregion

        // Defaults to null group
        internal CWriteGroup() 
        {
            // An empty parameter with a null function is what marks this default null group.
            sParam = "";
            fxn = null;
        }
    }

    internal class SiteConfigTab
    {
        #region Fields

        public string sId;
        public string sDisplay;
        public Functional.Sub<bool> fxn;
        public CApp app;
        public bool fAlwaysShow;

        #endregion

        internal SiteConfigTab( 
            string sId, 
            string sDisplay,             
            Functional.Sub<bool> fxn,
            CApp app, 
            [System.Runtime.InteropServices.Optional] bool? fAlwaysShow)
        {
            // An omitted or null fAlwaysShow becomes false, so the cast below never sees null.
            if (fAlwaysShow == null) { fAlwaysShow = false; }
            this.sId = sId; this.sDisplay = sDisplay; this.fxn = fxn; this.app = app; this.fAlwaysShow = (bool) fAlwaysShow;
        }
    }
    #endregion    
}
