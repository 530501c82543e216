/*
 * Defines the shared state of __Global, the class every page file extends: request values that
 * entry points such as StartDefault fill in, and the FB_ message strings the pages write out.
 * __Current gives each thread its own lazily built instance and runs entrypoints_was on it before
 * returning it. __RESET discards the calling thread's instance, so the next __Current access
 * builds a new one. entrypoints_was calls each page's _was hook in a fixed order and uses a flag
 * to skip repeat runs.
 */
using Wasabi.Runtime;
using ObdaLor.Licensing;
using System;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	public const string msgContentType = "Content-Type";

    #region Fields
    /// <summary>
    /// ThreadStatic gives every thread a separate instance, so these fields carry over between
    /// requests served on one thread but are never seen by another thread. A field initializer
    /// would run only for the first thread, which is why __Current tests for null instead.
    /// </summary>
    [ThreadStatic]
    static private __Global __current;

    public string sAjaxError;
    public string sCommand;
    public string sBugs;
    public string sTicket;
    public int ixDiscussTopicParent; // for creating a new discussion topic
    public int ixDiscussTopic;
    public int ixDiscussTopicToReview;
    public bool fReviewMode;
    public int ixDiscussGroup;
    public int g_ixWikiPage;
    public int g_ixTemplate;
    public bool fNewBugNotification;
    public bool fPictureUpload;
    public bool fEmailSent;
    public bool fAlaCarte;
    public bool fSpeedyEntry;
    public bool fHTMLWrap;
    public string pgParentLoad; // new bug parent load for internal edit
    public string sParentLoadArgs;		// arguments for parent load
    public int ixScreenshotTry;
    public bool g_fJS;
    public CSiteConfiguration g_config;
    public bool g_fDrataRaInitialized;

    #endregion

    #region Caching

    public static __Global __Current
    {
        get
        {
            if (null == __current)
            {
                __current = new __Global();
                __current.entrypoints_was();
            }

            return __current;
        }
    }

    #endregion // Caching
    #region Reset

    public static void __RESET()
    {
        __current = null;
    }

    #endregion // Reset
	#region ASP Page Properties
	#endregion // ASP Page Properties

    public Wasabi.Runtime.WasabiDictionary<int> dictPreToPg;
    public string sRedirect;
    public string sHTMLSQLResult;
    public string FB_ATTACH_ANOTHER;
    public string FB_ATTACH_FILE;
    public string FB_CANCEL;
    public string FB_LICENSE_ERROR;
    public string FB_NO_MATCHING_NAME_OR_EMAIL;
    public string FB_NOT_PROPER_PASSWORD;
    public string FB_PROVIDE_NAME_OR_EMAIL;

    internal void entrypoints_was()
    {
        // The flag is set before any hook runs, so a nested call made from inside a hook returns
        // at once.
        if (entrypoints_wasHasRun)
            return;
        entrypoints_wasHasRun = true;

        attach_was();
        cvsSubmit_was();
        tfsSubmit_was();
        default_was();
        internalError_was();
        jsDB_was();
        scoutSubmit_was();
        snippetJSData_was();
        styles_was();
        unitTest_was();
        api_was();
        staticJS_was();
        crash_was();
        helloWorld_was();
        Err404_was();
        bugData_was();
        heartbeat_was();
        diagnostics_was();
        rebuildMetaphone_was();
        updateVersion_was();
        setupUpgradeDB_was();
        CPluginModule_was();
        backwardcompat_was();
        Includes_was();
    }
}
}
