/*
 * Holds per-instance state and helpers on __Global for several features: objects built lazily and
 * then reused, the current user's pinned bug-view fields, and merging of nested-set ranges. Most
 * cached objects live in a private field with a paired _inited flag, so the first request builds
 * the value and later calls return that same object for the life of this __Global. The *_was
 * routines that have bodies reset shared state once each, guarded by the HasRun flags at the end
 * of the field list. Each nested Lambda_ class stores this __Global and any captured values in
 * __Create, then returns a delegate whose __Run calls back into __Global methods such as Logger,
 * NV or PluginTopHTML.
 */
using Wasabi.Runtime;
using _WSF = Wasabi.Runtime.Functional;
using _WSS = Wasabi.Runtime.Strings;
using _CV = Wasabi.Runtime.Conversion;
#pragma warning disable 108, 162, 219, 414

namespace ObdaLor
{
namespace DrataRa
{
internal partial class __Global : Wasabi.Runtime.GlobalBase
{
    /// <summary>
    /// Cache that CFixForDependency_was sets to null on its first run; no method here fills it.
    /// </summary>
    public Wasabi.Runtime.WasabiDictionary<CSetInt32> s_CFixForDependencyCacheDict;
    /// <summary>
    /// Editor returned by PercentTimeEditor. The paired flag, not a null check, decides whether it
    /// still has to be built.
    /// </summary>
    private CProjectPercentTimeEditor __PercentTimeEditor_pte;
    private bool __PercentTimeEditor_pte_inited;
    /// <summary>
    /// Milestone editors keyed by project id plus the any-project flag, created on first use by
    /// MilestoneEditor and kept for later calls.
    /// </summary>
    private System.Collections.Hashtable __MilestoneEditor_EMglobals;
    private bool __MilestoneEditor_EMglobals_inited;
    /// <summary>
    /// The one SetMilestoneDialog handed out by TheSetMilestoneDialog; CMilestoneEditor_was clears
    /// it on its first run.
    /// </summary>
    public SetMilestoneDialog g_TheSetMilestoneDialog;
    /// <summary>
    /// Pinned bug-view fields for the current user, built by BugViewPinnedFieldDict and read by
    /// SerializeBugViewPinnedFieldDict.
    /// </summary>
    private Wasabi.Runtime.WasabiDictionary<bool> __BugViewPinnedFieldDict_dict;
    private bool __BugViewPinnedFieldDict_dict_inited;
    private CKilnUtil __KilnUtil_kilnUtil;
    private bool __KilnUtil_kilnUtil_inited;
    /// <summary>
    /// Set to null by CDbSession_was. DbSession does not read this field; it returns
    /// CDbSession.Current.
    /// </summary>
    public CDbSession g_Session;
    private CLogger __Logger_singleton;
    private bool __Logger_singleton_inited;
    /// <summary>
    /// Group editor state that GroupEditor_was resets on its first run, setting the strings to
    /// empty and the indexes to zero.
    /// </summary>
    public string errGroupEditor;
    public string g_sGroupEditorView;
    public int g_ixGroupEditorGroupEdited;
    public int g_ixGroupEditorGroupMemberEdited;
    public string g_sGroupEditorGroupDomainEdited;
    /// <summary>
    /// Permission editor state that PermissionEditor_was resets on its first run, setting the
    /// strings to empty and the three change flags to false.
    /// </summary>
    public string errPermissionEditor;
    public string g_sixPersonOrGroupEdited;
    public bool g_fPermAllNormalChanged;
    public bool g_fPermAllCommunityChanged;
    public bool g_fPermAllPublicChanged;
    /// <summary>
    /// CFlash instance that Flash caches from CFlash.Instance on its first call.
    /// </summary>
    private CFlash __Flash_current;
    private bool __Flash_current_inited;

    /// <summary>
    /// Merges the overlapping [iSetLeft, iSetRight] ranges in the list into disjoint ranges. The
    /// merge is only correct when the input is ordered by iSetLeft ascending, because each item is
    /// compared only with the range currently open. Every output item carries the ixBugRoot of the
    /// first input item. An empty list returns an empty list.
    /// </summary>
    internal System.Collections.ArrayList CondenseNestedSetDescendentResultSection(System.Collections.ArrayList listNestedSetResult) {
        int leftLast = 0;
        int rightLast = 0;
        int ixBugRoot = 0;
        System.Collections.ArrayList returnList = null;
        CNestedSetQueryResult qrItem = null;
        System.Collections.IEnumerator _6;
        System.Collections.ArrayList _output0 = null;
        // The -1 starting values make the first item always open a new range, since any iSetLeft
        // of 0 or more is greater than -1.
        leftLast = -1;
        rightLast = -1;
        ixBugRoot = -1;
        returnList = new System.Collections.ArrayList();
        for (_6 = ((System.Collections.IEnumerable) listNestedSetResult).GetEnumerator(); _6.MoveNext(); ) {
            qrItem = (CNestedSetQueryResult) _6.Current;
            if (ixBugRoot < 0) {
                ixBugRoot = qrItem.ixBugRoot;
            }
            // A left bound equal to rightLast counts as overlap. Only a strictly greater left
            // bound closes the open range. For example, (2,5),(3,8),(10,12) gives (2,8) and
            // (10,12), while (2,5),(6,9) stays as two ranges.
            if (qrItem.iSetLeft > rightLast) {
                /* No overlap with the current range */
                if ((rightLast > 0) && (leftLast <= rightLast)) {
                    /* We have a valid range. Add it */
                    returnList.Add(new CNestedSetQueryResult(-1, -1, ixBugRoot, leftLast, rightLast));
                }
                /* Start a new range */
                leftLast = qrItem.iSetLeft;
                // Open a new range. In the example above, (10,12) replaces (2,8) once (2,8) has
                // been added.
                rightLast = qrItem.iSetRight;
            }
            else {
                /* We have overlap. Expand the range if it needs it */
                if (qrItem.iSetRight > rightLast) {
                    // A range nested inside the open one, such as (3,4) inside (2,8), leaves
                    // rightLast unchanged.
                    rightLast = qrItem.iSetRight;
                }
            }
        }
        // The last open range is never closed inside the loop, so it is added here. The rightLast
        // > 0 test also means nothing is added for an empty list, and a range ending at 0 or below
        // is never output.
        if ((rightLast > 0) && (leftLast <= rightLast)) {
            /* We have a valid range. Add it */
            returnList.Add(new CNestedSetQueryResult(-1, -1, ixBugRoot, leftLast, rightLast));
        }
        _output0 = returnList;
        return _output0;
    }

    internal void CBugOutlineQuery_was() {
    }

    internal void BugOutlineUpdate_was() {
    }

    internal void CFixForDependency_was() {
        // Runs once per __Global; later calls leave the cache as it is.
        if (CFixForDependency_wasHasRun) {
            return ;
        }
        CFixForDependency_wasHasRun = true;
        s_CFixForDependencyCacheDict = null;
    }

    [Wasabi.Runtime.UseAliasAttribute()]
    [Wasabi.Runtime.CodeGeneratorAttribute("generatesets", "Int32,String,ObdaLor.DrataRa.EBS.CWarning")]
    internal void RawSetGen() {
    }

    internal void CSet_was() {
    }

    internal void CTuple_was() {
    }

    internal void CProjectPercentTime_was() {
    }

    internal void CMiniTable_was() {
    }

    /// <summary>
    /// Lazily creates one editor per __Global instance. ixPerson is used only on the first call,
    /// and later calls return that same editor even if they pass a different person. A request
    /// that names no person (int.MinValue) edits the person logged on.
    /// </summary>
    internal CProjectPercentTimeEditor PercentTimeEditor(int ixPerson) {
        // The ixPerson argument is still resolved on every call, but it only matters on the first
        // call.
        CProjectPercentTimeEditor _output0 = null;
        if (ixPerson == int.MinValue) {
            ixPerson = GetPersonID();
        }
        if (!__PercentTimeEditor_pte_inited) {
            __PercentTimeEditor_pte = new CProjectPercentTimeEditor(ixPerson);
            __PercentTimeEditor_pte_inited = true;
        }
        _output0 = __PercentTimeEditor_pte;
        return _output0;
    }

    internal void CProjectPercentTimeEditor_was() {
    }

    /// <summary>
    /// Returns one CMilestoneEditor per (ixProject, fAnyProject) pair, creating it on first request
    /// and keeping it in the hashtable. For example, project 12 with the flag set and project 12
    /// without it get two separate editors.
    /// </summary>
    internal CMilestoneEditor MilestoneEditor(int ixProject, bool fAnyProject) {
        string sKey = null;
        CMilestoneEditor me = null;
        CMilestoneEditor _output0 = null;
        if (!__MilestoneEditor_EMglobals_inited) {
            __MilestoneEditor_EMglobals = new System.Collections.Hashtable();
            __MilestoneEditor_EMglobals_inited = true;
        }
        // The key joins the project number and the text from SFromBool with a hyphen, such as
        // "12-" followed by that text, so each flag value gets its own cache slot.
        sKey = _CV.CStr(ixProject) + "-" + SFromBool(fAnyProject);
        if (!__MilestoneEditor_EMglobals.ContainsKey(sKey)) {
            me = new CMilestoneEditor(ixProject, fAnyProject);
            __MilestoneEditor_EMglobals[sKey] = me;
        }
        // Read back from the table so a newly created editor and an existing one come out of the
        // same path.
        _output0 = (CMilestoneEditor) __MilestoneEditor_EMglobals[sKey];
        return _output0;
    }

    /// <summary>
    /// Reuses a single dialog across calls. The first call fixes the bug list it was built for.
    /// </summary>
    internal SetMilestoneDialog TheSetMilestoneDialog(string sBugs) {
        SetMilestoneDialog _output0 = null;
        if (g_TheSetMilestoneDialog == null) {
            g_TheSetMilestoneDialog = new SetMilestoneDialog(sBugs);
        }
        // Any later call that passes a different sBugs string throws NotImplementedException
        // instead of returning the dialog. This holds until CMilestoneEditor_was clears the field
        // on its first run.
        if (!(g_TheSetMilestoneDialog.sBugs == sBugs)) {
            throw new System.NotImplementedException("sBugs changed");
        }
        _output0 = g_TheSetMilestoneDialog;
        return _output0;
    }

    internal void CMilestoneEditor_was() {
        if (CMilestoneEditor_wasHasRun) {
            return ;
        }
        CMilestoneEditor_wasHasRun = true;
        // Clearing the dialog lets the next TheSetMilestoneDialog call build a new one for
        // whatever bug list it receives.
        g_TheSetMilestoneDialog = null;
    }

    internal void CSimulation_was() {
    }

    internal void CShipDateGraph_was() {
    }

    internal void CPastShipDateGraph_was() {
    }

    internal void CUserShipDateGraph_was() {
    }

    internal void CUserTimelineGraph_was() {
    }

    internal void CBurnDownGraph_was() {
    }

    internal void CEstimateImprovementGraph_was() {
    }

    /// <summary>
    /// Writes the pinned-field keys as a brace-wrapped, comma-separated list of escaped keys, each
    /// followed by ":true", such as {key1:true,key2:true}. Only the keys are read, so every entry
    /// is written as true whatever its stored value. An empty dictionary gives "{}".
    /// </summary>
    internal string SerializeBugViewPinnedFieldDict() {
        Wasabi.Runtime.WasabiDictionary<bool> bvpfs = null;
        string[] keys = null;
        System.Text.StringBuilder sb = null;
        bool fFirst = false;
        string dictKey = null;
        System.Collections.IEnumerator _7;
        string _output0 = null;
        bvpfs = BugViewPinnedFieldDict();
        keys = bvpfs.Keys();
        sb = new System.Text.StringBuilder();
        sb.Append("{");
        fFirst = true;
        for (_7 = ((System.Collections.IEnumerable) keys).GetEnumerator(); _7.MoveNext(); ) {
            dictKey = (string) _7.Current;
            // fFirst suppresses the comma before the first key, so there is no leading separator.
            if (!fFirst) {
                sb.Append(",");
            }
            sb.Append(EscapeForSerialization(dictKey) + ":true");
            fFirst = false;
        }
        sb.Append("}");
        _output0 = sb.ToString();
        return _output0;
    }

    /// <summary>
    /// Builds the current user's pinned-field set once and then returns the cached dictionary. Each
    /// key comes from GetPinnedFieldDictKey and each value is true.
    /// </summary>
    internal Wasabi.Runtime.WasabiDictionary<bool> BugViewPinnedFieldDict() {
        ObdaLor.DrataRa.Database.CSelectQuery spq = null;
        CBugViewPinnedField bvpf = null;
        Wasabi.Runtime.WasabiDictionary<bool> _output0 = null;
        // The flag only sets the field to null once. After that, the null check below decides
        // whether to build.
        if (!__BugViewPinnedFieldDict_dict_inited) {
            __BugViewPinnedFieldDict_dict = null;
            __BugViewPinnedFieldDict_dict_inited = true;
        }
        if (__BugViewPinnedFieldDict_dict == null) {
            __BugViewPinnedFieldDict_dict = new Wasabi.Runtime.WasabiDictionary<bool>();
            
            // Users for whom IsNormalUser is false get the standard three fields. Nothing is read
            // from the table for them.
            if (!(IsNormalUser())) {
                __BugViewPinnedFieldDict_dict = StandardBugViewPinnedFieldDict();
                _output0 = __BugViewPinnedFieldDict_dict;
                return _output0;
            }
            spq = new ObdaLor.DrataRa.Database.CSelectQuery("BugViewPinnedField");
            spq.AddWhere("ixPerson = @ixPerson");
            spq.SetParamString("ixPerson", _CV.CStr(GetPersonID()));
            bvpf = new CBugViewPinnedField();
            bvpf.List(spq);
            // With no stored rows and an unmodified palette, the standard set is used and passed
            // to PinForPerson with the person's id. If there are no rows but the palette was
            // modified, the loop below adds nothing and the dictionary stays empty.
            if (bvpf.EOF && !GetMe().fPaletteModified) {
                __BugViewPinnedFieldDict_dict = StandardBugViewPinnedFieldDict();
                CBugViewPinnedField.PinForPerson(__BugViewPinnedFieldDict_dict, GetPersonID());
                _output0 = __BugViewPinnedFieldDict_dict;
                return _output0;
            }
            // Each stored row adds its field and plugin key. Duplicate rows just set the same key
            // to true again.
            while (bvpf.MoveNext()) {
                __BugViewPinnedFieldDict_dict[GetPinnedFieldDictKey(bvpf.sField, bvpf.ixPlugin)] = true;
            }
        }
        _output0 = __BugViewPinnedFieldDict_dict;
        return _output0;
    }

    /// <summary>
    /// Returns a new dictionary on each call, holding priority, estimate and tags, each with plugin
    /// index -1.
    /// </summary>
    internal Wasabi.Runtime.WasabiDictionary<bool> StandardBugViewPinnedFieldDict() {
        Wasabi.Runtime.WasabiDictionary<bool> dictBugViewPinnedField = null;
        Wasabi.Runtime.WasabiDictionary<bool> _output0 = null;
        dictBugViewPinnedField = new Wasabi.Runtime.WasabiDictionary<bool>();
        dictBugViewPinnedField[GetPinnedFieldDictKey("priority", -1)] = true;
        dictBugViewPinnedField[GetPinnedFieldDictKey("estimate", -1)] = true;
        dictBugViewPinnedField[GetPinnedFieldDictKey("tags", -1)] = true;
        _output0 = dictBugViewPinnedField;
        return _output0;
    }

    [Wasabi.Runtime.ExecuteAnywhereAttribute()]
    internal string GetPinnedFieldDictKey(string sField, int ixPlugin) {
        return sField + "_" + ixPlugin;
    }

    /// <summary>
    /// Splits a key at its last underscore, so a field name that contains underscores still comes
    /// back whole. For "priority_-1" (length 11), InStrRev gives the 1-based position 9, Left takes
    /// 8 characters ("priority"), and Right takes 11 - 9 = 2 characters ("-1"), which CLng turns
    /// into -1.
    /// </summary>
    internal void SplitPinnedFieldDictKey(string sKey, ref string sField, ref int ixPlugin) {
        int ixSep = 0;
        ixSep = _WSS.InStrRev(sKey, "_");
        sField = _WSS.Left(sKey, ixSep - 1);
        ixPlugin = _CV.CLng(_WSS.Right(sKey, _WSS.Len(sKey) - ixSep));
    }

    internal void CBugViewPinnedField_was() {
    }

    internal void DrataRaEventLog_was() {
    }

    internal void CPasswordResetCode_was() {
    }

    /// <summary>
    /// Creates the CKilnUtil on the first call and returns that same object on every later call.
    /// </summary>
    internal CKilnUtil KilnUtil() {
        CKilnUtil _output0 = null;
        if (!__KilnUtil_kilnUtil_inited) {
            __KilnUtil_kilnUtil = new CKilnUtil();
            __KilnUtil_kilnUtil_inited = true;
        }
        _output0 = __KilnUtil_kilnUtil;
        return _output0;
    }

    internal void KilnUtil_was() {
    }

    internal void Serialization_was() {
    }

    /// <summary>
    /// Reads the current session from CDbSession each time; it is not cached here.
    /// </summary>
    internal CDbSession DbSession() {
        return CDbSession.Current;
    }

    internal void CDbSession_was() {
        // Runs once per __Global, so a session stored in g_Session after the first run is not
        // cleared by later calls.
        if (CDbSession_wasHasRun) {
            return ;
        }
        CDbSession_wasHasRun = true;
        g_Session = null;
    }

    internal void CDbSessionData_was() {
    }

    /// <summary>
    /// Creates one CLogger per __Global on the first call. Logit and the RunDrataRa callback write
    /// through that same logger.
    /// </summary>
    internal CLogger Logger() {
        CLogger _output0 = null;
        if (!__Logger_singleton_inited) {
            __Logger_singleton = new CLogger();
            __Logger_singleton_inited = true;
        }
        _output0 = __Logger_singleton;
        return _output0;
    }

    internal void Logit(string s) {
        Logger().LogIt(s);
    }

    internal void CLogger_was() {
    }

    [Wasabi.Runtime.CodeGeneratorAttribute("generategraphs", "Int32")]
    [Wasabi.Runtime.UseAliasAttribute()]
    internal void RawGraphGen() {
    }

    internal void CGraph_was() {
    }

    internal void CDBExport_was() {
    }

    internal void GroupEditor_was() {
        // The HasRun guard makes the reset happen once, so editor state set after it survives
        // later calls.
        if (GroupEditor_wasHasRun) {
            return ;
        }
        GroupEditor_wasHasRun = true;
        errGroupEditor = "";
        g_sGroupEditorView = "";
        g_ixGroupEditorGroupEdited = 0;
        g_ixGroupEditorGroupMemberEdited = 0;
        g_sGroupEditorGroupDomainEdited = "";
    }

    internal void PermissionEditor_was() {
        // Same one-time guard as GroupEditor_was, applied to the permission editor fields.
        if (PermissionEditor_wasHasRun) {
            return ;
        }
        PermissionEditor_wasHasRun = true;
        errPermissionEditor = "";
        g_sixPersonOrGroupEdited = "";
        g_fPermAllNormalChanged = false;
        g_fPermAllCommunityChanged = false;
        g_fPermAllPublicChanged = false;
    }

    internal void DebugQueryInformation_was() {
    }

    internal void CEmailLog_was() {
    }

    /// <summary>
    /// CFlash.Instance is called only on the first request, and its result is returned on every
    /// later call.
    /// </summary>
    internal CFlash Flash() {
        CFlash _output0 = null;
        if (!__Flash_current_inited) {
            __Flash_current = CFlash.Instance();
            __Flash_current_inited = true;
        }
        _output0 = __Flash_current;
        return _output0;
    }

    internal void CFlash_was() {
    }

    /// <summary>
    /// Each flag records that the matching run-once routine has executed. In this part of the
    /// class, CFixForDependency_was, CMilestoneEditor_was, CDbSession_was, GroupEditor_was and
    /// PermissionEditor_was read and set their flags.
    /// </summary>
    private bool entrypoints_wasHasRun = false;
    private bool default_wasHasRun = false;
    private bool internalError_wasHasRun = false;
    private bool scoutSubmit_wasHasRun = false;
    private bool Includes_wasHasRun = false;
    private bool DrataRaClasses_incHasRun = false;
    private bool editRepositories_wasHasRun = false;
    private bool dlgBugEditing_wasHasRun = false;
    private bool editFavorites_wasHasRun = false;
    private bool actionToken_wasHasRun = false;
    private bool fileType_wasHasRun = false;
    private bool dlg_wasHasRun = false;
    private bool PackagedJS_wasHasRun = false;
    private bool CAccordionBox_wasHasRun = false;
    private bool util_wasHasRun = false;
    private bool showVSSdiff_wasHasRun = false;
    private bool lang_wasHasRun = false;
    private bool res_en_US_lang_wasHasRun = false;
    private bool res_de_DE_lang_wasHasRun = false;
    private bool res_pt_BR_lang_wasHasRun = false;
    private bool res_fr_FR_lang_wasHasRun = false;
    private bool res_es_ES_lang_wasHasRun = false;
    private bool res_pig_lang_wasHasRun = false;
    private bool res_altpig_lang_wasHasRun = false;
    private bool langdecl_wasHasRun = false;
    private bool CLocalizer_wasHasRun = false;
    private bool testFragmentCache_wasHasRun = false;
    private bool testLock_wasHasRun = false;
    private bool preheader_wasHasRun = false;
    private bool CPerson_wasHasRun = false;
    private bool CPermissionManager_wasHasRun = false;
    private bool CPermissionToken_wasHasRun = false;
    private bool CCategory_wasHasRun = false;
    private bool CFullTextIndexer_wasHasRun = false;
    private bool CStatus_wasHasRun = false;
    private bool CPriorityList_wasHasRun = false;
    private bool CSchema_wasHasRun = false;
    private bool CPersonList_wasHasRun = false;
    private bool CDBUpdateLogger_wasHasRun = false;
    private bool CContactCache_wasHasRun = false;
    private bool CGridColumn_wasHasRun = false;
    private bool CGridColumnList_wasHasRun = false;
    private bool stylesWiki_wasHasRun = false;
    private bool CPluginAPI_wasHasRun = false;
    private bool PluginEditor_wasHasRun = false;
    private bool CBugOutline_wasHasRun = false;
    private bool CFixForDependency_wasHasRun = false;
    private bool CMilestoneEditor_wasHasRun = false;
    private bool CDbSession_wasHasRun = false;
    private bool GroupEditor_wasHasRun = false;
    private bool PermissionEditor_wasHasRun = false;

    /// <summary>
    /// Each Lambda_ class follows the same pattern: __Create stores the __Global and any captured
    /// values in fields, then returns a delegate bound to __Run. The delegate therefore uses those
    /// stored values whenever it runs.
    /// </summary>
    internal class Lambda_RunDrataRa_0 {
        private __Global __this;

        internal _WSF.Sub<int, string, string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub<int, string, string, string>(__Run);
        }

        /// <summary>
        /// Logs one line per step. A cStep of 0 is labelled "START", and any other value is
        /// labelled "END  ", which has two trailing spaces so both labels are five characters wide.
        /// For example, (0, "x", "a", "b") logs "START x: pre=a : pg=b".
        /// </summary>
        private void __Run(int cStep, string s, string pre, string pg) {
            CLogger logger = null;
            string sFormat = null;
            object[] rgArgs = null;
            logger = __this.Logger();
            sFormat = "{0} {1}: pre={2} : pg={3}";
            rgArgs = new object[4];
            rgArgs[0] = cStep == 0 ? "START" : "END  ";
            rgArgs[1] = s;
            rgArgs[2] = pre;
            rgArgs[3] = pg;
            logger.LogIt(_WSS.FormatString(sFormat, rgArgs));
        }
    }

    internal class Lambda_ShowErrorPage_1 {
        private __Global __this;

        internal _WSF.Function<string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<string, string>(__Run);
        }

        /// <summary>
        /// Wraps the given text in an HTML comment, so "oops" becomes "&lt;!--oops--&gt;".
        /// </summary>
        private string __Run(string s) {
            string sFormat = null;
            object[] rgArgs = null;
            string _output0 = null;
            sFormat = "<!--{0}-->";
            rgArgs = new object[1];
            rgArgs[0] = s;
            _output0 = _WSS.FormatString(sFormat, rgArgs);
            return _output0;
        }
    }

    internal class Lambda_AutomaticallySubmitError_2 {
        private __Global __this;

        internal _WSF.Sub<string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub<string, string>(__Run);
        }

        /// <summary>
        /// Appends one pair to sAutomaticPostData in form-encoded style. Only the value goes
        /// through Server.UrlEncode, and an "&amp;" is inserted only when text is already present.
        /// For example, ("a","b c") then ("d","e") gives "a=b+c&amp;d=e".
        /// </summary>
        private void __Run(string sKey, string sValue) {
            if (_WSS.Len(__this.sAutomaticPostData) > 0) {
                __this.sAutomaticPostData = __this.sAutomaticPostData + "&";
            }
            __this.sAutomaticPostData = __this.sAutomaticPostData + sKey + "=" + __this.Server.UrlEncode(sValue);
        }
    }

    internal class Lambda_DisplayErrorSubmitForm_3 {
        private __Global __this;

        internal _WSF.Sub<string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub<string, string>(__Run);
        }

        /// <summary>
        /// Passes each key and value pair straight to NV.
        /// </summary>
        private void __Run(string sKey, string sValue) {
            __this.NV(sKey, sValue);
        }
    }

    internal class Lambda_StartStyles_4 {
        private __Global __this;

        internal _WSF.Function<string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<string, string>(__Run);
        }

        /// <summary>
        /// The plugin number arrives as a string and is converted with CLng before calling
        /// GenPluginStaticCSS.
        /// </summary>
        private string __Run(string s) {
            return __this.GenPluginStaticCSS(_CV.CLng(s));
        }
    }

    internal class Lambda_StaticJS_7 {
        private __Global __this;

        internal _WSF.Function<string, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<string, string>(__Run);
        }

        /// <summary>
        /// Same conversion as the styles callback, but it calls GenPluginStaticJS.
        /// </summary>
        private string __Run(string s) {
            return __this.GenPluginStaticJS(_CV.CLng(s));
        }
    }

    internal class Lambda_Versions_12 {
        private __Global __this;

        internal _WSF.Function<string[], string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<string[], string>(__Run);
        }

        /// <summary>
        /// Joins the strings with commas and URL-encodes the whole result. For example, {"a","b"}
        /// becomes the encoded form of "a,b".
        /// </summary>
        private string __Run(string[] rgs) {
            return Url.UrlEncode(string.Join(",", rgs));
        }
    }

    internal class Lambda_Versions_13 {
        private __Global __this;

        internal _WSF.Function<CPlugin, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<CPlugin, string>(__Run);
        }

        /// <summary>
        /// Returns the plugin's number as a string.
        /// </summary>
        private string __Run(CPlugin plugin) {
            return _CV.CStr(plugin.ixPlugin);
        }
    }

    internal class Lambda_Versions_14 {
        private __Global __this;

        internal _WSF.Function<CPlugin, string> __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Function<CPlugin, string>(__Run);
        }

        /// <summary>
        /// Returns the version string from the plugin's attributes.
        /// </summary>
        private string __Run(CPlugin plugin) {
            return plugin.Attributes.sVersion;
        }
    }

    internal class Lambda_MainBannerPlatform_15 {
        private __Global __this;

        internal _WSF.Sub __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub(__Run);
        }

        /// <summary>
        /// Parameterless callback that renders the app navigation links.
        /// </summary>
        private void __Run() {
            __this.NavAppLinks();
        }
    }

    internal class Lambda_MainBannerPlatform_16 {
        private __Global __this;

        internal _WSF.Sub __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub(__Run);
        }

        /// <summary>
        /// Parameterless callback that renders the platform's main navigation links.
        /// </summary>
        private void __Run() {
            __this.NavMainLinksPlatform();
        }
    }

    internal class Lambda_MainBanner_17 {
        private __Global __this;

        internal _WSF.Sub __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub(__Run);
        }

        /// <summary>
        /// Parameterless callback that renders the search bar.
        /// </summary>
        private void __Run() {
            __this.SearchBar();
        }
    }

    internal class Lambda_MainBanner_18 {
        private __Global __this;

        internal _WSF.Sub __Create(__Global __this) {
            this.__this = __this;
            return new _WSF.Sub(__Run);
        }

        /// <summary>
        /// Parameterless callback that renders the main navigation links.
        /// </summary>
        private void __Run() {
            __this.NavMainLinks();
        }
    }

    internal class Lambda_PluginTopHTML_19 {
        private __Global __this;
        private CBug[] rgoBug;
        private bool fPublic;

        /// <summary>
        /// Captures the bug array and the public flag. Each time the delegate runs on a plugin, it
        /// wraps the bugs with CBug.WrapWithProxyArray and asks the plugin for its top view items.
        /// </summary>
        internal _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]> __Create(__Global __this, CBug[] rgoBug, bool fPublic) {
            this.__this = __this;
            this.rgoBug = rgoBug;
            this.fPublic = fPublic;
            return new _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]>(__Run);
        }

        private ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[] __Run(ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay i) {
            return i.BugDisplayViewTop(CBug.WrapWithProxyArray(rgoBug), fPublic);
        }
    }

    internal class Lambda_PluginTopHTML_20 {
        private __Global __this;
        private CBug[] rgoBug;
        private BugEditMode nMode;
        private bool fPublic;

        /// <summary>
        /// Same as the top view callback, but it also captures the edit mode and asks the plugin
        /// for its top edit items.
        /// </summary>
        internal _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]> __Create(__Global __this, CBug[] rgoBug, BugEditMode nMode, bool fPublic) {
            this.__this = __this;
            this.rgoBug = rgoBug;
            this.nMode = nMode;
            this.fPublic = fPublic;
            return new _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]>(__Run);
        }

        private ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[] __Run(ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay i) {
            return i.BugDisplayEditTop(CBug.WrapWithProxyArray(rgoBug), nMode, fPublic);
        }
    }

    internal class Lambda_PluginLeftHTML_21 {
        private __Global __this;
        private CBug[] rgoBug;
        private bool fPublic;

        /// <summary>
        /// Captures the bugs and the public flag, and asks each plugin for its left-column view
        /// items.
        /// </summary>
        internal _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]> __Create(__Global __this, CBug[] rgoBug, bool fPublic) {
            this.__this = __this;
            this.rgoBug = rgoBug;
            this.fPublic = fPublic;
            return new _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]>(__Run);
        }

        private ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[] __Run(ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay i) {
            return i.BugDisplayViewLeft(CBug.WrapWithProxyArray(rgoBug), fPublic);
        }
    }

    internal class Lambda_PluginLeftHTML_22 {
        private __Global __this;
        private CBug[] rgoBug;
        private BugEditMode nMode;
        private bool fPublic;

        /// <summary>
        /// Captures the bugs, edit mode and public flag, and asks each plugin for its left-column
        /// edit items.
        /// </summary>
        internal _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]> __Create(__Global __this, CBug[] rgoBug, BugEditMode nMode, bool fPublic) {
            this.__this = __this;
            this.rgoBug = rgoBug;
            this.nMode = nMode;
            this.fPublic = fPublic;
            return new _WSF.Function<ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay, ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[]>(__Run);
        }

        private ObdaLor.DrataRa.UI.Dialog.CBugDisplayDialogItem[] __Run(ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugDisplay i) {
            return i.BugDisplayEditLeft(CBug.WrapWithProxyArray(rgoBug), nMode, fPublic);
        }
    }

    internal class Lambda_RenderPublicBug_23 {
        private __Global __this;
        private CBug[] rgBugProxy;
        private string sCommand;

        /// <summary>
        /// Renders the plugin top HTML for a public bug, passing null as the person.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBugProxy, string sCommand) {
            this.__this = __this;
            this.rgBugProxy = rgBugProxy;
            this.sCommand = sCommand;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginTopHTML(rgBugProxy, sCommand, null);
        }
    }

    internal class Lambda_RenderPublicBug_24 {
        private __Global __this;
        private CBug[] rgBugProxy;
        private string sCommand;

        /// <summary>
        /// Renders the plugin left HTML for a public bug, passing null as the person.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBugProxy, string sCommand) {
            this.__this = __this;
            this.rgBugProxy = rgBugProxy;
            this.sCommand = sCommand;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginLeftHTML(rgBugProxy, sCommand, null);
        }
    }

    internal class Lambda_RenderPublicBug_25 {
        private __Global __this;
        private CBug[] rgBugProxy;
        private string sCommand;

        /// <summary>
        /// Renders the plugin bug-link HTML for a public bug, passing null as the person.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBugProxy, string sCommand) {
            this.__this = __this;
            this.rgBugProxy = rgBugProxy;
            this.sCommand = sCommand;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginBugLinkHTML(rgBugProxy, sCommand, null);
        }
    }

    internal class Lambda_EditBugPage_26 {
        private __Global __this;
        private CBug[] rgBug;
        private string sCommand;
        private CPerson cp;

        /// <summary>
        /// Same as the public top-HTML callback, except it passes the captured CPerson instead of
        /// null.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBug, string sCommand, CPerson cp) {
            this.__this = __this;
            this.rgBug = rgBug;
            this.sCommand = sCommand;
            this.cp = cp;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginTopHTML(rgBug, sCommand, cp);
        }
    }

    internal class Lambda_EditBugPage_27 {
        private __Global __this;
        private CBug[] rgBug;
        private string sCommand;
        private CPerson cp;

        /// <summary>
        /// Same as the public left-HTML callback, except it passes the captured CPerson.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBug, string sCommand, CPerson cp) {
            this.__this = __this;
            this.rgBug = rgBug;
            this.sCommand = sCommand;
            this.cp = cp;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginLeftHTML(rgBug, sCommand, cp);
        }
    }

    internal class Lambda_EditBugPage_28 {
        private __Global __this;
        private CBug[] rgBug;
        private string sCommand;
        private CPerson cp;

        /// <summary>
        /// Same as the public bug-link callback, except it passes the captured CPerson.
        /// </summary>
        internal _WSF.Function<string> __Create(__Global __this, CBug[] rgBug, string sCommand, CPerson cp) {
            this.__this = __this;
            this.rgBug = rgBug;
            this.sCommand = sCommand;
            this.cp = cp;
            return new _WSF.Function<string>(__Run);
        }

        private string __Run() {
            return __this.PluginBugLinkHTML(rgBug, sCommand, cp);
        }
    }

    internal class Lambda_PersonTypeTabs_29 {
        private __Global __this;
        private int nPxInstructions;

        /// <summary>
        /// Captures the instruction width in pixels and passes it to DlgInstructionsWidth as a
        /// string along with the instruction text.
        /// </summary>
        internal _WSF.Sub<string> __Create(__Global __this, int nPxInstructions) {
            this.__this = __this;
            this.nPxInstructions = nPxInstructions;
            return new _WSF.Sub<string>(__Run);
        }

        private void __Run(string sInstructions) {
            __this.DlgInstructionsWidth(sInstructions, _CV.CStr(nPxInstructions));
        }
    }

    internal class Lambda_PersonTypeTabs_30 {
        private __Global __this;
        private CPerson cp;

        internal _WSF.Sub<string, string> __Create(__Global __this, CPerson cp) {
            this.__this = __this;
            this.cp = cp;
            return new _WSF.Sub<string, string>(__Run);
        }

        /// <summary>
        /// Writes script that binds both "#tab_" + sID and "#rdo_" + sID to the same click handler.
        /// The handler is fxnCheck when IsPasswordUpgrade is true for the captured person and
        /// account type, and fxnUncheck otherwise. For example, sID "x" with an upgrade gives
        /// $('#tab_x').click(fxnCheck);.
        /// </summary>
        private void __Run(string sID, string sAccountType) {
            string sFxn = null;
            sFxn = __this.IsPasswordUpgrade(cp, sAccountType) ? "fxnCheck" : "fxnUncheck";
            __this.Response.Write("\r\n\t\t\t\t\t\t$('#tab_");
            __this.Response.Write(sID);
            __this.Response.Write("').click(");
            __this.Response.Write(sFxn);
            __this.Response.Write(");\r\n\t\t\t\t\t\t$('#rdo_");
            __this.Response.Write(sID);
            __this.Response.Write("').click(");
            __this.Response.Write(sFxn);
            __this.Response.Write(");\r\n\t\t\t\t\t");
        }
    }

    internal class Lambda_ClonePersonForm_31 {
        private __Global __this;
        private CProject proj;

        internal _WSF.Function<int, bool> __Create(__Global __this, CProject proj) {
            this.__this = __this;
            this.proj = proj;
            return new _WSF.Function<int, bool>(__Run);
        }

        /// <summary>
        /// Loads the given project into the captured CProject and returns Load's result, which
        /// changes the shared object that the name callback reads.
        /// </summary>
        private bool __Run(int ixProj) {
            return proj.Load(ixProj);
        }
    }

    internal class Lambda_ClonePersonForm_32 {
        private __Global __this;
        private CProject proj;

        internal _WSF.Function<string> __Create(__Global __this, CProject proj) {
            this.__this = __this;
            this.proj = proj;
            return new _WSF.Function<string>(__Run);
        }

        /// <summary>
        /// Returns the name of the project currently loaded in the captured CProject. When both
        /// ClonePersonForm callbacks are built with the same CProject, this is the project the load
        /// callback loaded most recently.
        /// </summary>
        private string __Run() {
            return proj.sProject;
        }
    }

    internal partial class Lambda_ClonePersonForm_33 {
        private __Global __this;
        private CDiscussGroup dgroup;
    }
}
}
}
