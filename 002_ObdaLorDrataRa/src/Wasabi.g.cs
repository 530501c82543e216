using System;
using System.Collections;
using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Wasabi.Runtime.Scripting;

namespace ObdaLor.DrataRa {
    partial class __Global : GlobalBase {
        internal string BugEventHeaderContent(int evt, bool fExternal, int ixPerson, int ixPersonAssignedTo, string sStatus, string sVerb, int ixBug, bool fAllowLinks, bool? fForEmailArg = null) {
            if (fForEmailArg == null) {
                fForEmailArg = false;
            }
            bool fForEmail;
            fForEmail = fForEmailArg.Value;
            CBug bug;
            bug = new CBug();
            string sPerson;
            string sPersonAssignedTo;
            if (fForEmail) {
                sPerson = GetPersonRawName(ixPerson);
                sPersonAssignedTo = GetPersonRawName(ixPersonAssignedTo);
            }
            else if (fAllowLinks) {
                sPerson = GetPerson(ixPerson);
                sPersonAssignedTo = GetPerson(ixPersonAssignedTo);
            }
            else {
                sPerson = GetPersonName(ixPerson);
                sPersonAssignedTo = GetPersonName(ixPersonAssignedTo);
            }
            if (ixPerson > 0 && !GetPermissionManager().CanSee(GetPersonID(), ixPerson)) {
                sPerson = string.Concat(FB_USER, " ", ixPerson);
            }
            if (ixPersonAssignedTo > 0 && !GetPermissionManager().CanSee(GetPersonID(), ixPersonAssignedTo)) {
                sPersonAssignedTo = string.Concat(FB_USER, " ", ixPersonAssignedTo);
            }
            if (sPersonAssignedTo == "" && (evt == 3 || evt == 4 || evt == 5)) {
                sPersonAssignedTo = GetNameFromSVerb(sVerb, null);
                if (!fForEmail) {
                    sPersonAssignedTo = UnicodeClean(sPersonAssignedTo);
                }
            }
            if (!fForEmail) {
                sStatus = UnicodeClean(sStatus);
            }
            string sDeletedName;
            string result = null;
            if (fForEmail) {
                switch (evt) {
                    case 1:
                        if (fExternal) {
                            if (bug.LoadNonEditable(Conversion.CStr(ixBug)) && bug.ixPersonCommunityOpenedBy != 0) {
                                result = Swap1(FB_BUGEVENT_EMAIL_COMMUNITY_OPENED, GetPerson(bug.ixPersonCommunityOpenedBy));
                            }
                            else {
                                result = FB_BUGEVENT_EMAIL_POSTED;
                            }
                        }
                        else {
                            result = Swap1(FB_BUGEVENT_EMAIL_OPENED, sPerson);
                        }
                        break;
                    case 2:
                        result = Swap1(FB_BUGEVENT_EMAIL_EDITED, sPerson);
                        break;
                    case 3:
                        result = Swap2(FB_BUGEVENT_EMAIL_ASSIGNED, sPersonAssignedTo, sPerson);
                        break;
                    case 4:
                        result = Swap2(FB_BUGEVENT_EMAIL_REACTIVATED, sPersonAssignedTo, sPerson);
                        break;
                    case 5:
                        result = Swap2(FB_BUGEVENT_EMAIL_REOPENED, sPersonAssignedTo, sPerson);
                        break;
                    case 6:
                        result = Swap1(FB_BUGEVENT_EMAIL_CLOSED, sPerson);
                        break;
                    case 7:
                        result = Swap1(FB_BUGEVENT_EMAIL_MOVED, sPerson);
                        break;
                    case 14:
                        if (!IsNothingOrEmpty(sStatus) && !IsNothingOrEmpty(sPersonAssignedTo)) {
                            result = Swap3(FB_BUGEVENT_EMAIL_RESOLVED, sStatus, sPersonAssignedTo, sPerson);
                        }
                        else {
                            result = Swap2(FB_BUGEVENT_EMAIL_UNKNOWN, sVerb, sPerson);
                        }
                        break;
                    case 8:
                    case 15:
                        result = Swap2(FB_BUGEVENT_EMAIL_UNKNOWN, sVerb, sPerson);
                        break;
                    case 9:
                        result = Swap1(FB_BUGEVENT_EMAIL_REPLIED, sPerson);
                        break;
                    case 10:
                        result = Swap1(FB_BUGEVENT_EMAIL_FORWARDED, sPerson);
                        break;
                    case 11:
                        result = FB_BUGEVENT_EMAIL_RECEIVED;
                        break;
                    case 12:
                        result = fAllowLinks ? Swap1(InsertURL(FB_BUGEVENT_EMAIL_SORTED_URL, "default.asp?pg=pgAboutPrediction&ixBug=%1"), Conversion.CStr(ixBug)) : FB_BUGEVENT_EMAIL_SORTED;
                        break;
                    case 13:
                        result = FB_BUGEVENT_EMAIL_NOT_SORTED;
                        break;
                    case 16:
                        result = Swap1(FB_BUGEVENT_EMAIL_EDITED, sPerson);
                        break;
                    case 17:
                        sDeletedName = GetNameFromSVerb(sVerb, null);
                        result = Swap2(FB_BUGEVENT_DELETED, sDeletedName, sPerson);
                        break;
                }
            }
            else {
                switch (evt) {
                    case 1:
                        if (fExternal) {
                            if (bug.LoadNonEditable(Conversion.CStr(ixBug)) && bug.ixPersonCommunityOpenedBy != 0) {
                                result = Swap1(FB_BUGEVENT_COMMUNITY_OPENED, GetPerson(bug.ixPersonCommunityOpenedBy));
                            }
                            else {
                                result = FB_BUGEVENT_POSTED;
                            }
                        }
                        else {
                            result = Swap1(FB_BUGEVENT_OPENED, sPerson);
                        }
                        break;
                    case 2:
                        result = Swap1(FB_BUGEVENT_EDITED, sPerson);
                        break;
                    case 3:
                        result = Swap2(FB_BUGEVENT_ASSIGNED, sPersonAssignedTo, sPerson);
                        break;
                    case 4:
                        result = Swap2(FB_BUGEVENT_REACTIVATED, sPersonAssignedTo, sPerson);
                        break;
                    case 5:
                        result = Swap2(FB_BUGEVENT_REOPENED, sPersonAssignedTo, sPerson);
                        break;
                    case 6:
                        result = Swap1(FB_BUGEVENT_CLOSED, sPerson);
                        break;
                    case 7:
                        result = Swap1(FB_BUGEVENT_MOVED, sPerson);
                        break;
                    case 14:
                        if (!IsNothingOrEmpty(sStatus) && !IsNothingOrEmpty(sPersonAssignedTo)) {
                            result = Swap3(FB_BUGEVENT_RESOLVED, sStatus, sPersonAssignedTo, sPerson);
                        }
                        else {
                            result = Swap2(FB_BUGEVENT_UNKNOWN, sVerb, sPerson);
                        }
                        break;
                    case 8:
                    case 15:
                        result = Swap2(FB_BUGEVENT_UNKNOWN, sVerb, sPerson);
                        break;
                    case 9:
                        result = Swap1(FB_BUGEVENT_REPLIED, sPerson);
                        break;
                    case 10:
                        result = Swap1(FB_BUGEVENT_FORWARDED, sPerson);
                        break;
                    case 11:
                        result = FB_BUGEVENT_RECEIVED;
                        break;
                    case 12:
                        result = fAllowLinks ? Swap1(InsertURL(FB_BUGEVENT_SORTED_URL, "default.asp?pg=pgAboutPrediction&ixBug=%1"), Conversion.CStr(ixBug)) : FB_BUGEVENT_SORTED;
                        break;
                    case 13:
                        result = FB_BUGEVENT_NOT_SORTED;
                        break;
                    case 16:
                        result = Swap1(FB_BUGEVENT_EDITED, sPerson);
                        break;
                    case 17:
                        sDeletedName = GetNameFromSVerb(sVerb, null);
                        sDeletedName = UnicodeClean(sDeletedName);
                        result = Swap2(FB_BUGEVENT_DELETED, sDeletedName, sPerson);
                        break;
                }
            }
            return result;
        }
        internal void CBugEvent_was() {
        }
        internal void CBugScoutInfo_was() {
        }
        internal Wasabi.Runtime.ADO.RecordSet StatusListSource() {
            ObdaLor.DrataRa.Database.CSelectQuery queryStatus;
            queryStatus = new ObdaLor.DrataRa.Database.CSelectQuery("Status", null, null);
            CStatus status;
            status = new CStatus();
            status.FillQuery(queryStatus);
            Wasabi.Runtime.ADO.RecordSet result = queryStatus.GetCommand().Execute();
            return result;
        }
        internal void CStatusList_was() {
        }
        [ReturnsObject]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [Wasabi.Runtime.UseAliasAttribute]
        internal CStatus RawGetCStatus(int ixStatus) {
            if (ixStatus < 1) {
                return null;
            }
            CStatus cstatus = new CStatus();
            if (!cstatus.Load(ixStatus)) {
                return null;
            }
            return (cstatus);
        }
        internal CStatus GetCStatus(int ixStatus) {
            string sCacheName;
            string sArgs;
            string sCacheKey;
            object result = null;
            sCacheName = "GetCStatus";
            sArgs = Strings.Join(new object[] { ixStatus }, ",");
            if (this.g_oFragmentCache == null) {
                result = RawGetCStatus(ixStatus);
            }
            else {
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sArgs);
                if (!this.g_oFragmentCache.Retrieve(sCacheName, sCacheKey, ref result, 1, false)) {
                    result = RawGetCStatus(ixStatus);
                    this.g_oFragmentCache.Store(sCacheName, sCacheKey, result, "Status", 1, false);
                }
            }
            return (CStatus)(result);
        }
        internal ObdaLor.DrataRa.Plugins.Entity.CStatus GetCStatusByName(string sStatus, int ixCategory) {
            string sCacheName;
            string sArgs;
            string sCacheKey;
            object result = null;
            sCacheName = "GetCStatusByName";
            sArgs = Strings.Join(new object[] { sStatus, ixCategory }, ",");
            if (this.g_oFragmentCache == null) {
                result = RawGetCStatusByName(sStatus, ixCategory);
            }
            else {
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sArgs);
                if (!this.g_oFragmentCache.Retrieve(sCacheName, sCacheKey, ref result, 1, false)) {
                    result = RawGetCStatusByName(sStatus, ixCategory);
                    this.g_oFragmentCache.Store(sCacheName, sCacheKey, result, "Status", 1, false);
                }
            }
            return (ObdaLor.DrataRa.Plugins.Entity.CStatus)(result);
        }
        internal int StatusNextIOrder(int ixCategory, bool fResolved) {
            string sCacheName;
            string sArgs;
            string sCacheKey;
            object result = null;
            sCacheName = "StatusNextIOrder";
            sArgs = Strings.Join(new object[] { ixCategory, fResolved }, ",");
            if (this.g_oFragmentCache == null) {
                result = RawStatusNextIOrder(ixCategory, fResolved);
            }
            else {
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sArgs);
                if (!this.g_oFragmentCache.Retrieve(sCacheName, sCacheKey, ref result, 1, false)) {
                    result = RawStatusNextIOrder(ixCategory, fResolved);
                    this.g_oFragmentCache.Store(sCacheName, sCacheKey, result, "Status", 1, false);
                }
            }
            return Conversion.CLng(result);
        }
        internal string StatusResolvedInClause() {
            string sCacheName;
            string sArgs;
            string sCacheKey;
            object result = null;
            sCacheName = "StatusResolvedInClause";
            sArgs = "";
            if (this.g_oFragmentCache == null) {
                result = RawStatusResolvedInClause();
            }
            else {
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sArgs);
                if (!this.g_oFragmentCache.Retrieve(sCacheName, sCacheKey, ref result, 1, false)) {
                    result = RawStatusResolvedInClause();
                    this.g_oFragmentCache.Store(sCacheName, sCacheKey, result, "Status", 1, false);
                }
            }
            return Conversion.CStr(result);
        }
        internal string StatusActiveInClause() {
            string sCacheName;
            string sArgs;
            string sCacheKey;
            object result = null;
            sCacheName = "StatusActiveInClause";
            sArgs = "";
            if (this.g_oFragmentCache == null) {
                result = RawStatusActiveInClause();
            }
            else {
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sArgs);
                if (!this.g_oFragmentCache.Retrieve(sCacheName, sCacheKey, ref result, 1, false)) {
                    result = RawStatusActiveInClause();
                    this.g_oFragmentCache.Store(sCacheName, sCacheKey, result, "Status", 1, false);
                }
            }
            return Conversion.CStr(result);
        }
        internal void CStatus_was() {
            if (this.CStatus_wasHasRun) {
            }
            else {
                CStatus_wasHasRun = true;
                g_dictStatusNames = null;
            }
        }
        [ReturnsObject]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [Wasabi.Runtime.UseAliasAttribute]
        internal ObdaLor.DrataRa.Plugins.Entity.CStatus RawGetCStatusByName(string sStatus, int ixCategory) {
            if (sStatus == null || ixCategory < 1) {
                return null;
            }
            ObdaLor.DrataRa.Database.Entity.CStatusQuery q;
            q = new ObdaLor.DrataRa.Database.Entity.CStatusQuery();
            q.AddWhere("sStatus = @sStatus");
            q.AddWhere("ixCategory = @ixCategory");
            q.SetParamString("sStatus", sStatus);
            q.SetParamInt("ixCategory", ixCategory);
            q.AddOrderBy("Status.fDeleted ASC");
            q.ExcludeDeleted = false;
            ObdaLor.DrataRa.Plugins.Entity.CStatus[] stus;
            stus = q.List();
            return Information.UBound(stus, null) > -1 ? stus[0] : null;
        }
        [CodeGeneratorAttribute("memoizable", "Status")]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [Wasabi.Runtime.UseAliasAttribute]
        internal int RawStatusNextIOrder(int ixCategory, bool fResolved) {
            CCmd qStatus;
            qStatus = GetCmd("SELECT Max(iOrder) FROM Status WHERE ixCategory = ? AND fResolved = ?", "II");
            qStatus.SetParam(1, ixCategory);
            qStatus.SetParam(2, IntFromBool(fResolved));
            int result;
            result = qStatus.ExecuteScalarInt32(-1) + 1;
            return result;
        }
        [CodeGeneratorAttribute("memoizable", "Status")]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [Wasabi.Runtime.UseAliasAttribute]
        internal string RawStatusResolvedInClause() {
            ObdaLor.DrataRa.Database.Entity.CStatusQuery q;
            q = new ObdaLor.DrataRa.Database.Entity.CStatusQuery();
            q.AddSelect("ixStatus");
            q.AddWhere("fResolved = 1");
            string result;
            result = q.GetCommand().ExecuteInClause();
            return result;
        }
        [CodeGeneratorAttribute("memoizable", "Status")]
        [CodeGeneratorAttribute("memoizable", "Status")]
        [Wasabi.Runtime.UseAliasAttribute]
        internal string RawStatusActiveInClause() {
            ObdaLor.DrataRa.Database.Entity.CStatusQuery q;
            q = new ObdaLor.DrataRa.Database.Entity.CStatusQuery();
            q.AddSelect("ixStatus");
            q.AddWhere("fResolved = 0");
            string result;
            result = q.GetCommand().ExecuteInClause();
            return result;
        }
        [ExecuteAnywhereAttribute]
        internal void InitStatusNames() {
            if (g_dictStatusNames == null) {
                g_dictStatusNames = new WasabiDictionary<string[]>();
                Wasabi.Runtime.ADO.RecordSet rs;
                rs = (Wasabi.Runtime.ADO.RecordSet)(StatusListSource());
                while (!rs.EOF) {
                    int ixCurrentStatus;
                    ixCurrentStatus = NullToZero(rs["ixStatus"]);
                    string sCurrentStatusName;
                    sCurrentStatusName = NullToBlank(rs["sStatus"]);
                    string sCurrentStatusNameClosed;
                    sCurrentStatusNameClosed = sCurrentStatusName;
                    if (ixCurrentStatus > 1) {
                        string[] rgsm;
                        rgsm = Strings.Split(sCurrentStatusNameClosed, "(", null, null);
                        if (Information.UBound(rgsm, null) == 0) {
                            sCurrentStatusNameClosed = FB_CLOSED + " (" + (string)(sCurrentStatusNameClosed) + ")";
                        }
                        else {
                            string[] rgsmb;
                            rgsmb = Strings.Split(rgsm[1], ")", null, null);
                            sCurrentStatusNameClosed = FB_CLOSED + " (" + (string)(rgsmb[0]) + ")";
                        }
                    }
                    g_dictStatusNames[Conversion.CStr(ixCurrentStatus)] = new string[] { sCurrentStatusName, sCurrentStatusNameClosed };
                    rs.MoveNext();
                }
                CloseRS(ref rs);
            }
        }
        [ExecuteAnywhereAttribute]
        internal string NoCheckStatusName(int ixStatus, bool fClosed) {
            if (g_dictStatusNames == null) {
                InitStatusNames();
            }
            string[] saStatus;
            saStatus = g_dictStatusNames[Conversion.CStr(ixStatus)];
            string result;
            if (saStatus == null) {
                result = FB_VARIOUS;
            }
            else {
                if (fClosed) {
                    result = saStatus[1];
                }
                else {
                    result = saStatus[0];
                }
            }
            return result;
        }
        internal string StatusName(int ixStatus, bool fClosed) {
            string result = null;
            if (CanSeeCases()) {
                result = NoCheckStatusName(ixStatus, fClosed);
            }
            else result = FB_VARIOUS;
            return result;
        }
        internal CStatus GetStatus(int ixStatus) {
            return CStatus.GetStatus(ixStatus);
        }
        [ExecuteAnywhereAttribute]
        internal bool IsResolvedStatus(int ixStatus) {
            bool result = false;
            CStatus cs;
            cs = GetStatus(ixStatus);
            result = (cs != null && cs.fResolved == true);
            return result;
        }
        internal void CPriorityList_was() {
            if (this.CPriorityList_wasHasRun) {
            }
            else {
                CPriorityList_wasHasRun = true;
                s_ixDefaultPriority = -1;
            }
        }
        internal int GetDefaultPriority() {
            if (s_ixDefaultPriority == -1) {
                CCmd cmd;
                cmd = GetCmd("SELECT ixPriority FROM Priority WHERE fDefault = 1", "");
                s_ixDefaultPriority = cmd.ExecuteScalarInt32();
            }
            return s_ixDefaultPriority;
        }
        internal string GetTempUploadDirectory(bool? fScreenshot = null) {
            if (fScreenshot == null) {
                fScreenshot = false;
            }
            FileSystem fso;
            fso = new FileSystem();
            string sFolder;
            sFolder = CombinePathList(new string[] { Server.MapPath(".."), "FileUploads" });
            if (!fso.FolderExists(sFolder)) {
                fso.CreateFolder(sFolder);
            }
            return sFolder;
        }
        internal FileUpload PrepareFileUpload(string sFolderTmp, int? cbUploadMax = null) {
            if (cbUploadMax == null) {
                cbUploadMax = g_config.cbUploadMax;
            }
            return new FileUpload(sFolderTmp, cbUploadMax.Value);
        }
        internal void CFileUpload_was() {
        }
        internal BugEditMode BugEditModeFromString(string s) {
            if (s == null || Conversion.CStr(s) == "") {
                return (BugEditMode.View);
            }
            string sL;
            sL = Strings.LCase(s);
            BugEditMode __select3 = default(BugEditMode);
            if (sL == "view") {
                __select3 = (BugEditMode.View);
            }
            else if ((sL == "publicnew") || (sL == "new")) {
                __select3 = BugEditMode.Create;
            }
            else if (sL == "edit") {
                __select3 = BugEditMode.Edit;
            }
            else if (sL == "move") {
                __select3 = BugEditMode.Edit;
            }
            else if (sL == "assign") {
                __select3 = BugEditMode.Assign;
            }
            else if (sL == "resolve") {
                __select3 = BugEditMode.Resolve;
            }
            else if (sL == "reopen") {
                __select3 = BugEditMode.Reopen;
            }
            else if (sL == "reactivate") {
                __select3 = BugEditMode.Reactivate;
            }
            else if (sL == "close") {
                __select3 = BugEditMode.Close;
            }
            else if ((sL == "newemail") || (sL == "newmail")) {
                __select3 = BugEditMode.EmailCreate;
            }
            else if (sL == "email") {
                __select3 = BugEditMode.Email;
            }
            else if (sL == "reply") {
                __select3 = BugEditMode.EmailReply;
            }
            else if (sL == "forward") {
                __select3 = BugEditMode.EmailForward;
            }
            else {
                __select3 = BugEditMode.Edit;
            }
            return __select3;
        }
        internal string StringFromBugEditMode(BugEditMode nBugEditMode) {
            string result = null;
            BugEditMode __select4 = nBugEditMode;
            if (__select4 == BugEditMode.View) {
                result = "view";
            }
            else if (__select4 == BugEditMode.Create) {
                result = "new";
            }
            else if (__select4 == BugEditMode.Edit) {
                result = "edit";
            }
            else if (__select4 == BugEditMode.Assign) {
                result = "assign";
            }
            else if (__select4 == BugEditMode.Resolve) {
                result = "resolve";
            }
            else if (__select4 == BugEditMode.Reopen) {
                result = "reopen";
            }
            else if (__select4 == BugEditMode.Reactivate) {
                result = "reactivate";
            }
            else if (__select4 == BugEditMode.Close) {
                result = "close";
            }
            else if (__select4 == BugEditMode.Email) {
                result = "email";
            }
            else if (__select4 == BugEditMode.EmailCreate) {
                result = "newmail";
            }
            else if (__select4 == BugEditMode.EmailReply) {
                result = "reply";
            }
            else if (__select4 == BugEditMode.EmailForward) {
                result = "forward";
            }
            else {
                result = "edit";
            }
            return result;
        }
        [ExecuteAnywhereAttribute]
        internal bool AllowBugTitleSuggestions(string sTitle) {
            return OurIsNumeric(sTitle) || Strings.Len(sTitle) > 3;
        }
        internal object[] BugTitleSuggestions(string sTitle, int cLimit) {
            if (!AllowBugTitleSuggestions(sTitle)) {
                return new object[] { };
            }
            string[] rgsWords;
            rgsWords = Strings.Split(sTitle, null, null, null);
            System.Collections.ArrayList alSuggestions;
            alSuggestions = new System.Collections.ArrayList();
            ObdaLor.DrataRa.Database.CSelectQuery queryBug;
            queryBug = new ObdaLor.DrataRa.Database.CSelectQuery(SEARCH_TYPE_BUG, null, null);
            queryBug.Validate = false;
            queryBug.AddSelect("DISTINCT Bug.ixBug, Bug.sTitle, Bug.fOpen, Bug.ixBugEventLatest");
            queryBug.Limit = cLimit;
            queryBug.AddWhere("ixProject IN (" + SQLUsersProjects(1) + ")");
            queryBug.AddWhere("ixArea NOT IN (SELECT ixArea FROM Area WHERE nType = " + 3 + ")");
            if (OurIsNumeric(sTitle)) {
                ObdaLor.DrataRa.Database.CSelectQuery queryBugz;
                queryBugz = (ObdaLor.DrataRa.Database.CSelectQuery)(queryBug.Clone());
                queryBugz.AddWhere("ixBug = @ixBug");
                queryBugz.SetParamInt("ixBug", Conversion.CLng(sTitle));
                Wasabi.Runtime.ADO.RecordSet rsNum;
                rsNum = (Wasabi.Runtime.ADO.RecordSet)(queryBugz.GetCommand().Execute());
                if (!rsNum.EOF) {
                    alSuggestions.Add(new string[] { Conversion.CStr((int)(rsNum["ixBug"].Value)), Conversion.CStr((int)(rsNum["ixBug"].Value)) + ": " + (string)(rsNum["sTitle"].Value) });
                }
                CloseRS(ref rsNum);
            }
            if (Strings.Len(sTitle) < 4) {
                return alSuggestions.ToArray();
            }
            for (int Index = Information.LBound(rgsWords, null), _to = Information.UBound(rgsWords, null), _step = 1; Index <= _to; Index += _step) {
                string sWord;
                sWord = StripTitleWordPrefix(rgsWords[Index]);
                string sTitleWord;
                sTitleWord = "TitleTable" + Index;
                string sWordWord;
                sWordWord = "WordTable" + Index;
                queryBug.AddPrefixLike(sWordWord + ".sWord", sWord);
                queryBug.AddInnerJoin("TitleWord", sTitleWord + ".ixBug = Bug.ixBug", sTitleWord);
                queryBug.AddInnerJoin("TitleWordWord", sWordWord + ".ixWord = " + sTitleWord + ".ixWord", sWordWord);
            }
            queryBug.AddSubstringLike("sTitle", sTitle);
            queryBug.AddOrderBy("Bug.fOpen DESC");
            queryBug.AddOrderBy("Bug.ixBugEventLatest DESC");
            Wasabi.Runtime.ADO.RecordSet rs;
            rs = (Wasabi.Runtime.ADO.RecordSet)(queryBug.GetCommand().Execute());
            while (!rs.EOF) {
                alSuggestions.Add(new string[] { Conversion.CStr((int)(rs["ixBug"].Value)), Conversion.CStr((int)(rs["ixBug"].Value)) + ": " + (string)(rs["sTitle"].Value) });
                rs.MoveNext();
            }
            CloseRS(ref rs);
            return alSuggestions.ToArray();
        }
        internal object[] MapBugToLinkData(ObdaLor.DrataRa.CBug[] rgBugs) {
            System.Collections.ArrayList alOut;
            alOut = new System.Collections.ArrayList();
            foreach (ObdaLor.DrataRa.CBug bug in rgBugs) {
                WasabiDictionary<object> dictOut = BugToLinkData(bug);
                if (dictOut != null) {
                    alOut.Add(dictOut);
                }
            }
            return alOut.ToArray();
        }
        internal WasabiDictionary<object> BugToLinkData(ObdaLor.DrataRa.CBug bug) {
            if (bug == null) {
                return null;
            }
            WasabiDictionary<object> dictOut;
            dictOut = new WasabiDictionary<object>();
            dictOut["ixBug"] = bug.ixBug;
            if (bug.ixBug == -1) {
                dictOut["sTitle"] = bug.sTitle;
                return dictOut;
            }
            if (!bug.CanRead()) {
                return dictOut;
            }
            dictOut["ixProject"] = bug.ixProject;
            dictOut["sTitle"] = bug.sTitle;
            dictOut["ixBugEventLatest"] = bug.ixBugEventLatest;
            dictOut["ixBugEventLastView"] = bug.ixBugEventLastView;
            dictOut["fResolved"] = bug.fResolved;
            dictOut["fOpen"] = bug.fOpen;
            return dictOut;
        }
        internal string EscapePluginFieldNameForXML(string sField) {
            string result = null;
            if (rePluginFieldEscaper == null) {
                rePluginFieldEscaper = new Regex("[^a-zA-Z0-9_]");
            }
            string sWasfield;
            sWasfield = rePluginFieldEscaper.Replace(Strings.Replace(sField, "@", "_at_"), "_");
            result = sWasfield;
            return result;
        }
        internal void CBug_was() {
        }
        internal void CMailbox_was() {
        }
    }
}
