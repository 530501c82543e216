/*
 * Represents one row of the DiscussGroup table and the operations on it. It can load a group by id
 * or URL name, walk the current user's groups, check and save edits, soft-delete a group, and
 * answer permission questions. Loading and listing copy columns into the public fields, and Save
 * writes those fields back; when ixDiscussGroup is 0 it inserts a new row plus three areas named
 * Spam, NonSpam and Undecided. Listing works as a cursor: ListActive stores a record set in the rs
 * field, and each GetNext call copies one row until it closes that set at the end. Permission
 * levels, sidebar and post help HTML, and the moderator set are fetched lazily and cached per
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa {
    [CodeGenerator("PublicAndCommunityPermissions", "DiscussGroup")]
    class CDiscussGroup 
    {
        /// <summary>
        /// Zero means the group has not been saved yet; Save treats 0 as an insert and any other
        /// value as an update of that row.
        /// </summary>
        public int ixDiscussGroup;
        public string sFullName;
        public string sURLName;
        public string sTagLineHTML;
        public bool fDeleted;
        public int ixAreaSpam;
        public int ixAreaNonSpam;
        public int ixAreaUndecided;
        public bool fRequireApproval;
        public int cDaysHomePage;
        public int nPermissionNormal;
        private string m_sPostHelpHTML;
        private string m_sSidebarHTML;
        /// <summary>
        /// Cursor shared by ListActive, GetNext and EOF; it is null until ListActive runs and is
        /// closed through CloseRS when GetNext reaches the end.
        /// </summary>
        private RecordSet rs;
        /// <summary>
        /// Cache of person ids, as strings, that IsModerator found at permission level 3 or above
        /// for this group; built on the first call and reused after that.
        /// </summary>
        private WasabiDictionary<bool> __IsModerator_dictAdmins;
        private bool __IsModerator_dictAdmins_inited;
        /// <summary>
        /// int.MinValue marks the permission level as not yet loaded, so the getters know to query
        /// the permission manager.
        /// </summary>
        private int nPermissionPublicInternal;
        private int nPermissionCommunityInternal;

        /// <summary>
        /// Defaults for a new group are approval required and 30 for cDaysHomePage. Assigning
        /// sPostHelpHTML goes through its setter, which fills the cache with the standard
        /// instructions text.
        /// </summary>
        internal CDiscussGroup()
        {
            // Neither nPermissionNormal nor the value 2 is read anywhere else in this class.
            this.nPermissionNormal = 2;
            this.m_sPostHelpHTML = null;
            this.m_sSidebarHTML = null;
            this.rs = null;
            this.nPermissionPublicInternal = int.MinValue;
            this.nPermissionCommunityInternal = int.MinValue;

            ixDiscussGroup = 0;            
            fDeleted = false;
            fRequireApproval = true;
            cDaysHomePage = 30;
            sPostHelpHTML = __Global.__Current.FB_POST_MESSAGE_INSTRUCT;
        }

        public string sSidebarHTML
        {
            // A null cache means not fetched yet. If no row matches (for example id 0 on a new
            // group), the getter returns null and leaves the cache null, so the next read queries
            // again.
            get
            {
                CCmd cmd = null;
                string functionReturnValue = null;
                RecordSet rs = null;
                /* Discussion Group Sidebar */
                if (m_sSidebarHTML != null)
                {
                    functionReturnValue = m_sSidebarHTML;
                    return functionReturnValue;
                }
                cmd = __Global.__Current.GetCmd(
                    @"  SELECT sSidebarHTML 
                    FROM DiscussGroup
                    WHERE ixDiscussGroup = ?", "I");
                cmd.SetParam(1, ixDiscussGroup);
                // This uses a local record set, so the rs field that ListActive and GetNext use as
                // their cursor is left untouched during a listing.
                rs = cmd.Execute();
                if (rs.EOF)
                {
                    __Global.__Current.CloseRS(ref rs);
                }
                else
                {
                    // NullToBlank turns a database null into a value that can be cached. Later
                    // reads then return it without another query.
                    m_sSidebarHTML = __Global.__Current.NullToBlank(rs["sSidebarHTML"]);
                    functionReturnValue = m_sSidebarHTML;
                    __Global.__Current.CloseRS(ref rs);
                }
                return functionReturnValue;
            }
            set
            {
                m_sSidebarHTML = value;
            }
        }

        public string sPostHelpHTML
        {
            get
            {
                CCmd cmd = null;
                string functionReturnValue = null;
                /* Cached */
                if (m_sPostHelpHTML != null)
                {
                    functionReturnValue = m_sPostHelpHTML;
                    return functionReturnValue;
                }
                cmd = __Global.__Current.GetCmd(
                    @"  SELECT sPostHelpHTML
                    FROM DiscussGroup
                    WHERE ixDiscussGroup = ?", "I");
                cmd.SetParam(1, ixDiscussGroup);
                // This uses the shared rs field; the constructor preloads the cache, so this runs
                // only after the value was set to null.
                rs = cmd.Execute();
                if (rs.EOF)
                {
                    __Global.__Current.CloseRS(ref rs);
                }
                else
                {
                    m_sPostHelpHTML = __Global.__Current.NullToBlank(rs["sPostHelpHTML"]);
                    functionReturnValue = m_sPostHelpHTML;
                    __Global.__Current.CloseRS(ref rs);
                }
                return functionReturnValue;
            }
            set
            {
                m_sPostHelpHTML = value;
            }
        }

        /// <summary>
        /// True when no listing has been opened or the cursor is past its last row. GetNext does
        /// the same EOF check before it reads, so callers can use either one to stop.
        /// </summary>
        public bool EOF
        {
            get
            {
                bool functionReturnValue = false;
                if (rs != null)
                    functionReturnValue = rs.EOF;
                else
                    functionReturnValue = true;
                return functionReturnValue;
            }
        }
        
        public int nPermissionPublic 
        {
            get 
            {
                int functionReturnValue = 0;
                // Either getter loads both levels in one InternalLoadPermissions call, so after
                // one read the other returns its cached value with no query.
                if (this.nPermissionPublicInternal == int.MinValue)
                {
                    this.InternalLoadPermissions();
                }
                functionReturnValue = this.nPermissionPublicInternal;
                return functionReturnValue;
            }
        }
        
        public int nPermissionCommunity 
        {
            get 
            {
                int functionReturnValue = 0;
                if (this.nPermissionCommunityInternal == int.MinValue)
                {
                    this.InternalLoadPermissions();
                }
                functionReturnValue = this.nPermissionCommunityInternal;
                return functionReturnValue;
            }
        }

    /// <summary>
    /// Passing null makes the other overload treat fAllowDeleted as false, so deleted groups are
    /// not found.
    /// </summary>
    public bool Load(int ixDiscussGroupToLoad)
    {
        return Load(ixDiscussGroupToLoad, null);
    }

    /// <summary>
    /// Returns false and leaves every field unchanged when no row matches. On success it copies the
    /// selected columns into the fields and sets ixDiscussGroup to the requested id.
    /// </summary>
    public bool Load(int ixDiscussGroupToLoad, [Optional] bool? fAllowDeleted)
    {
        string sDeletedSql = null;
        CCmd cmd = null;
        RecordSet rs = null;
        bool functionReturnValue = false;
        if (!fAllowDeleted.HasValue) { fAllowDeleted = false; }
        if (!Information.IsNumeric(ixDiscussGroupToLoad))
        {
            return functionReturnValue;
        }
        ixDiscussGroupToLoad = Conversion.CLng(ixDiscussGroupToLoad);
        sDeletedSql = "";
        // When deleted rows are not allowed, the extra filter is appended after the parameter
        // placeholder, so the single id parameter is unchanged.
        if (!fAllowDeleted.Value)
        {
            sDeletedSql = " AND fDeleted = 0 ";
        }
        cmd = __Global.__Current.GetCmd(
            @"   SELECT sFullName, 
                        sURLName, 
                        ixAreaSpam, 
                        ixAreaNonSpam, 
                        ixAreaUndecided,
                        fRequireApproval, 
                        sTagLineHTML, 
                        sPostHelpHTML,
                        cDaysHomePage
                  FROM DiscussGroup 
                 WHERE ixDiscussGroup = ? " + sDeletedSql, "I");
        cmd.SetParam(1, ixDiscussGroupToLoad);
        rs = cmd.Execute();
        if (rs.EOF)
        {
            __Global.__Current.CloseRS(ref rs);
            functionReturnValue = false;
            return functionReturnValue;
        }
        ixDiscussGroup = ixDiscussGroupToLoad;
        sFullName = (string)rs["sFullName"].Value;
        sURLName = (string)rs["sURLName"].Value;
        sTagLineHTML = __Global.__Current.NullToBlank(rs["sTagLineHTML"]);
        // Assigning through the property setter replaces the post help cache with the stored text,
        // so a later read does not query again.
        sPostHelpHTML = __Global.__Current.NullToBlank(rs["sPostHelpHTML"]);
        ixAreaSpam = (int)rs["ixAreaSpam"].Value;
        ixAreaNonSpam = (int)rs["ixAreaNonSpam"].Value;
        ixAreaUndecided = (int)rs["ixAreaUndecided"].Value;
        // Only a stored value that converts to 1 counts as true; 0 or any other number gives
        // false.
        fRequireApproval = ((Conversion.CLng(rs["fRequireApproval"].Value)) == 1);
        fDeleted = false;
        cDaysHomePage = (int)rs["cDaysHomePage"].Value;
        __Global.__Current.CloseRS(ref rs);
        functionReturnValue = true;
        return functionReturnValue;
    }

    /// <summary>
    /// Finds the id of the non-deleted group with this exact URL name, then loads it with the
    /// one-argument Load. The lookup record set is closed only after Load returns. Returns false
    /// when no group matches.
    /// </summary>
    public bool LoadFromURLName(string sURLNameInit)
    {       
        CCmd cmd = null;
        RecordSet rs = null;
        bool functionReturnValue = false;
        functionReturnValue = false;
        cmd = __Global.__Current.GetCmd(
            @"   SELECT ixDiscussGroup 
                    FROM DiscussGroup 
                    WHERE sURLName = ?
                    AND fDeleted = 0", "S");
        cmd.SetParam(1, sURLNameInit);
        rs = cmd.Execute();
        if (!rs.EOF)
        {
            functionReturnValue = Load((int)rs["ixDiscussGroup"].Value);
        }
        __Global.__Current.CloseRS(ref rs);
        return functionReturnValue;
    }

    /// <summary>
    /// Starts a listing. The record set is kept in the rs field for GetNext, and the return is true
    /// when at least one row exists. Example: with no visible groups it returns false, and the
    /// first GetNext closes the empty set and returns false.
    /// </summary>
    public bool ListActive()
    {
        bool functionReturnValue = false;
        rs = ListNow();
        functionReturnValue = !rs.EOF;
        return functionReturnValue;
    }

    /// <summary>
    /// Lists non-deleted groups whose ids appear in the list built by SQLUsersDiscussGroups(1),
    /// ordered by full name. The caller owns the returned record set and must close it.
    /// </summary>
    public RecordSet ListNow()
    {
        CCmd cmd = null;
        RecordSet rs = null;
        cmd = __Global.__Current.GetCmd(
            @"   SELECT ixDiscussGroup,
                       sFullName,
                       sURLName,
                        sTagLineHTML,
                        sPostHelpHTML
                  FROM DiscussGroup
                 WHERE fDeleted = 0
                       AND ixDiscussGroup IN (" + __Global.__Current.SQLUsersDiscussGroups(1) + @")
              ORDER BY sFullName ASC", "");
        rs = cmd.Execute();
        return rs;
    }

    /// <summary>
    /// Requires ListActive to have run first, because it reads the rs field directly. Each call
    /// copies the current row into the public fields, then moves forward. At the end it closes the
    /// cursor and returns false.
    /// </summary>
    public bool GetNext()
    {
        bool functionReturnValue = false;
        if (rs.EOF)
        {
            functionReturnValue = false;
            __Global.__Current.CloseRS(ref rs);
        }
        else
        {
            ixDiscussGroup = (int)rs["ixDiscussGroup"].Value;
            sFullName = (string)rs["sFullName"].Value;
            sURLName = (string)rs["sURLName"].Value;
            sTagLineHTML = __Global.__Current.NullToBlank(rs["sTagLineHTML"]);
            sPostHelpHTML = __Global.__Current.NullToBlank(rs["sPostHelpHTML"]);
            // The permission levels cached for the previous row belong to another group, so they
            // are marked not loaded and the next read queries for this row's id.
            ResetPermissions();
            rs.MoveNext();
            functionReturnValue = true;
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Both uniqueness checks always run, so a single call can set both errFullName and errURLName.
    /// Rows with the same id and deleted rows are excluded, so a group may keep its own name and
    /// may reuse a deleted group's name or URL. For a new group (id 0) every non-deleted group is
    /// compared.
    /// </summary>
    public bool CheckProperties()
    {
        CCmd cmd = null;
        RecordSet rs = null;
        bool functionReturnValue = false;
        functionReturnValue = true;

        // fullname must be unique among discussion groups
        cmd = __Global.__Current.GetCmd(@"SELECT ixDiscussGroup 
              FROM DiscussGroup
             WHERE sFullName = ?
               AND ixDiscussGroup <> ?
               AND fDeleted = 0 ", "SI");
        cmd.SetParam(1, sFullName);
        cmd.SetParam(2, ixDiscussGroup);

        rs = cmd.Execute();
        if (!rs.EOF)
        {
            functionReturnValue = false;
            __Global.__Current.errFullName = __Global.__Current.FB_DISCUSS_GROUP_NAME_EXISTS;
        }

        __Global.__Current.CloseRS(ref rs);

        cmd = __Global.__Current.GetCmd(@"SELECT ixDiscussGroup 
              FROM DiscussGroup
             WHERE sURLName = ?
               AND ixDiscussGroup <> ?
               AND fDeleted = 0 ", "SI");
        cmd.SetParam(1, sURLName);
        cmd.SetParam(2, ixDiscussGroup);

        rs = cmd.Execute();
        if (!rs.EOF)
        {
            functionReturnValue = false;
            __Global.__Current.errURLName =  __Global.__Current.FB_DISCUSS_GROUP_URL_EXISTS;
        }

        __Global.__Current.CloseRS(ref rs);

        return functionReturnValue;
    }

    /// <summary>
    /// Returns false without writing anything if validation fails. For a new group the current
    /// person must be a site admin; for an existing group they must be an admin of that group. Only
    /// site admins can change fDeleted on an existing row.
    /// </summary>
    public bool Save()
    {
        bool functionReturnValue = false;
        CArea caSpam = null;
        CArea caNonSpam = null;
        CArea caUndecided = null;
        string sErr = null;
        string sName = null;
        RecordSet rs = null;
        CCmd cmd = null;
        bool fRestoreDeleted = false;
        fRestoreDeleted = false;
        functionReturnValue = false;

        if (!CheckProperties())
        {
            return functionReturnValue;
        }

        if (ixDiscussGroup == 0)
        {
            if (!__Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID()))
            {
                return functionReturnValue;
            }
        }
        else
        {
            if (!__Global.__Current.IsDiscussGroupAdmin(ixDiscussGroup))
            {
                return functionReturnValue;
            }
        }

        fRestoreDeleted = __Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID());
        
        // The new group's id is not known until after the insert. So the three areas are created
        // first with placeholder names, their ids are stored in the new row, and then they are
        // renamed. Example: if the insert gets id 17, the areas become "Spam - Discussion Group
        // 17" and so on, and are then committed.
        if (ixDiscussGroup == 0)
        {
            caSpam = new CArea();
            caNonSpam = new CArea();
            caUndecided = new CArea();
            sErr = "";
            sName = "discussion group being created";
            caSpam.Create("Spam - " + sName, 0, -1, 3, ref sErr);
            caNonSpam.Create("NonSpam - " + sName, 0, -1, 1, ref sErr);
            caUndecided.Create("Undecided - " + sName, 0, -1, 2, ref sErr);       
            rs = __Global.__Current.GetRS();
            // Opens an updatable keyset cursor filtered to id 0, so AddNew has a record set with
            // the table's columns to append the new row to.
            rs.Open("SELECT * FROM DiscussGroup WHERE ixDiscussGroup = 0", __Global.__Current.dbGlobal, Wasabi.Runtime.ADO.CursorTypeEnum.adOpenKeyset, Wasabi.Runtime.ADO.LockTypeEnum.adLockOptimistic);
            rs.AddNew();
            rs["sFullName"].Value = sFullName;
            rs["sURLName"].Value = sURLName;
            rs["sTagLineHTML"].Value = sTagLineHTML;
            // Reading sSidebarHTML here goes through the getter. If nothing was set and no stored
            // row exists, the getter returns null.
            rs["sSidebarHTML"].Value = sSidebarHTML;
            rs["sPostHelpHTML"].Value = sPostHelpHTML;
            rs["fRequireApproval"].Value = __Global.__Current.IntFromBool(fRequireApproval);
            rs["cDaysHomePage"].Value = cDaysHomePage;
            rs["fDeleted"].Value = 0;
            rs["ixAreaSpam"].Value = caSpam.ixArea;
            rs["ixAreaNonSpam"].Value = caNonSpam.ixArea;
            rs["ixAreaUndecided"].Value = caUndecided.ixArea;
            __Global.__Current.UpdateRS(rs);
            // The id is read back from the record set after UpdateRS. The area names below depend
            // on it.
            ixDiscussGroup = __Global.__Current.GetJustInsertedIx(rs, "ixDiscussGroup");
            sName = "Discussion Group " + ixDiscussGroup;
            caSpam.sArea = "Spam - " + sName;
            caSpam.Commit();
            caNonSpam.sArea = "NonSpam - " + sName;
            caNonSpam.Commit();
            caUndecided.sArea = "Undecided - " + sName;
            caUndecided.Commit();
            __Global.__Current.CloseRS(ref rs);
        }
        else
        {
            rs = __Global.__Current.GetRS();
            if (!Information.IsNumeric(ixDiscussGroup))
            {
                return functionReturnValue;
            }
            // The id is put straight into the SQL text here, not passed as a parameter.
            rs.Open("SELECT * FROM DiscussGroup WHERE ixDiscussGroup = " + Conversion.CStr(ixDiscussGroup), __Global.__Current.dbGlobal, Wasabi.Runtime.ADO.CursorTypeEnum.adOpenKeyset, Wasabi.Runtime.ADO.LockTypeEnum.adLockOptimistic);
            rs["sFullName"].Value = sFullName;
            rs["sURLName"].Value = sURLName;
            rs["sTagLineHTML"].Value = sTagLineHTML;
            rs["sSidebarHTML"].Value = sSidebarHTML;
            rs["sPostHelpHTML"].Value = sPostHelpHTML;
            rs["fRequireApproval"].Value = __Global.__Current.IntFromBool(fRequireApproval);
            rs["cDaysHomePage"].Value = cDaysHomePage;
            if (fRestoreDeleted)
            {
                rs["fDeleted"].Value = __Global.__Current.IntFromBool(fDeleted);
            }            
            __Global.__Current.UpdateRS(rs);
            __Global.__Current.CloseRS(ref rs);
            // After a site admin marks the group deleted, every topic of the group is removed from
            // the full-text index. If the topic query returns null, Save returns false even though
            // the row update is already written.
            if (fRestoreDeleted && fDeleted) 
            {
                // deleted
                cmd = __Global.__Current.GetCmd("SELECT ixDiscussTopic FROM DiscussTopic WHERE ixDiscussGroup = ?", "I");
                cmd.SetParam(1, ixDiscussGroup);
                rs = cmd.Execute();
                if ((rs == null))
                {
                    return functionReturnValue;
                }
                while (!rs.EOF)
                {
                    CFullTextIndexer.RemoveFromIndex((int)rs["ixDiscussTopic"].Value, "DiscussTopic");
                    rs.MoveNext();

                }
            }

        }
        functionReturnValue = true;
        return functionReturnValue;
    }

    /// <summary>
    /// Returns without doing anything unless the current person is both an admin of this group and
    /// a site admin. The group's three areas are loaded and deleted, then the row is soft-deleted
    /// through Save, which applies fDeleted because the caller is a site admin.
    /// </summary>
    public void Delete()
    {
        CArea caSpam = null;
        CArea caNonSpam = null;
        CArea caUndecided = null;
        CTrainingRequest tr = null;
        if (!__Global.__Current.IsDiscussGroupAdmin(ixDiscussGroup) || !__Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID()))
        {
            return;
        }
        caSpam = new CArea();
        caNonSpam = new CArea();
        caUndecided = new CArea();
        caSpam.Load(ixAreaSpam);
        caNonSpam.Load(ixAreaNonSpam);
        caUndecided.Load(ixAreaUndecided);
        caSpam.Delete();
        caNonSpam.Delete();
        caUndecided.Delete();

        fDeleted = true;
        Save();

        tr = new CTrainingRequest();
        // Uses the spam area id still held in the field after that area was deleted above.
        tr.Insert(-1, -1, ixAreaSpam, -1);      
    }
    /// <summary>
    /// Counts every non-deleted group regardless of who can see it; CountReadable and CountWritable
    /// limit the count by permission.
    /// </summary>
    public int CountGroups()
    {
        CCmd cmd = null;
        int functionReturnValue = 0;
        
        cmd = __Global.__Current.GetCmd(
            @"SELECT COUNT(*)
                FROM DiscussGroup
                WHERE fDeleted = 0 ", "");

        functionReturnValue = Conversion.CLng(cmd.ExecuteScalarInt32(0));

        return functionReturnValue;
    }

        public bool IsModerator(int ixPerson)
        {
            ObdaLor.DrataRa.Database.CSelectQuery query = null;
            RecordSet rs = null;
            bool functionReturnValue = false;
            // Forces the cache to start as null the first time, so the block below builds it.
            if (!__IsModerator_dictAdmins_inited)
            {
                __IsModerator_dictAdmins = null;
                __IsModerator_dictAdmins_inited = true;
            }
            if (__IsModerator_dictAdmins == null)
            {
                __IsModerator_dictAdmins = new WasabiDictionary<bool>();
                // Fetches people at permission level 3 or above on this group and records each
                // one. Example: person 42 is stored under the key "42", which is the same string
                // the lookup below builds from its argument.
                query = __Global.__Current.GetPermissionManager().GetPeopleWithOrAboveQuery(ObdaLor.DrataRa.ACLSection.DiscussGroup, this.ixDiscussGroup, 3);
                query.AddSelect("Person.ixPerson");
                rs = query.GetCommand().Execute();
                while (!rs.EOF)
                {
                    __IsModerator_dictAdmins[Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng((int)rs["ixPerson"].Value))] = true;
                    rs.MoveNext();                    
                }
                __Global.__Current.CloseRS(ref rs);
            }
            functionReturnValue = __IsModerator_dictAdmins.Exists(Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(ixPerson)));
            return functionReturnValue;
        }

        
        [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson(int ixPerson)
        {
            return __Global.__Current.PersonHasPermission(ixPerson, ixDiscussGroup, ACLSection.DiscussGroup, ACLPermission.Read);
        }

        [ProxyRequireCanSee("ixPerson")]
        public bool IsWritableByPerson(int ixPerson)
        {
            // Uses the same level 3 that IsModerator queries with, not ACLPermission.Write.
            return __Global.__Current.PersonHasPermission(ixPerson, ixDiscussGroup, ACLSection.DiscussGroup, 3);
        }

        /// <summary>
        /// Rebuilds ACL entries for every row, deleted ones included. Public gets Write when
        /// fPublic is set and None otherwise, while Community and IxHavePermProject always get
        /// Write. Rows whose id reads as zero are skipped.
        /// </summary>
        internal void BackFillPermissions()
        {
            Error err = new Error();
            CCmd cmd = null;
            RecordSet rsGroups = null;
            CPermissionManager pm = null;
            int ix = 0;

            cmd = __Global.__Current.GetCmd(@"SELECT ixDiscussGroup AS ix, fPublic FROM DiscussGroup", "");
            // An error while running the query is caught and recorded in err, and the method then
            // returns with no change. This covers, for example, a table that has no fPublic
            // column.
            err.Resume = true;
            try
            {
                rsGroups = cmd.Execute();
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            if (err.Number != 0 || rsGroups == null)
            {
                return;
            }
            err.Resume = false;
            err.Clear();
            pm = __Global.__Current.GetPermissionManager();
            while (!rsGroups.EOF)
            {
                ix = __Global.__Current.NullToZero(rsGroups["ix"]);
                if (ix != 0)
                {
                    if (__Global.__Current.NullToBool(rsGroups["fPublic"]))
                    {
                        pm.SetPermissionForGroup(ACLSection.DiscussGroup, CPermissionCollection.PUBLIC, ix, ACLPermission.Write);
                    }
                    else
                    {
                        pm.SetPermissionForGroup(ACLSection.DiscussGroup, CPermissionCollection.PUBLIC, ix, ACLPermission.None);
                    }
                    pm.SetPermissionForGroup(ACLSection.DiscussGroup, CPermissionCollection.COMMUNITY, ix, ACLPermission.Write);
                    pm.SetPermissionForGroup(ACLSection.DiscussGroup, CPermissionGroup.IxHavePermProject, ix, ACLPermission.Write);
                }
                rsGroups.MoveNext();
            }
        }


        public bool IsReadable()
        {
            return IsReadableByPerson(__Global.__Current.GetPersonID());
        }

        public bool IsWritable()
        {
            return IsWritableByPerson(__Global.__Current.GetPersonID());
        }

        /// <summary>
        /// Unlike IsReadable, this checks the current request's security token through
        /// PermissionsOk, not a person lookup.
        /// </summary>
        internal bool CanRead()
        {
            return PermissionsOk(ACLPermission.Read);
        }

        internal bool CanWrite()
        {
            return PermissionsOk(ACLPermission.Write);
        }

        // I really wish I could call this IsReadable, but it will break pages that use CDiscussGroup
        internal bool PermissionsOk(int iPermissionRequested)
        {
            return __Global.__Current.GetSecurityToken().Assert(ACLSection.DiscussGroup, ixDiscussGroup, iPermissionRequested);
        }

        /// <summary>
        /// Replaces both cached levels in one call, with the public level first and then the
        /// community level, for the current ixDiscussGroup.
        /// </summary>
        private void InternalLoadPermissions()
        {
            CPermissionManager pm = null;
            pm = __Global.__Current.GetPermissionManager();
            nPermissionPublicInternal = pm.QueryForGroup(ObdaLor.DrataRa.ACLSection.DiscussGroup, ixDiscussGroup, CPermissionCollection.PUBLIC);
            nPermissionCommunityInternal = pm.QueryForGroup(ObdaLor.DrataRa.ACLSection.DiscussGroup, ixDiscussGroup, CPermissionCollection.COMMUNITY);
        }


        /// <summary>
        /// Call this whenever ixDiscussGroup changes on a reused instance; otherwise the getters
        /// keep returning the levels of the earlier group.
        /// </summary>
        internal void ResetPermissions()
        {
            nPermissionPublicInternal = int.MinValue;
            nPermissionCommunityInternal = int.MinValue;
        }

        // Delete all permissions.  This is frighteningly dangerous
        private void DeleteAllPermissions()
        {
            CPermissionManager pm = null;
            pm = __Global.__Current.GetPermissionManager();
            pm.CleanSection(ACLSection.DiscussGroup, ixDiscussGroup);
        }

        internal int CountReadable()
        {
            return CountReadable(__Global.__Current.GetPersonID());
        }
        
        /// <summary>
        /// The permission manager returns the ids this person can read as text, which is placed
        /// directly inside the IN list. The count then drops deleted groups.
        /// </summary>
        internal int CountReadable(int ixPerson)
        {
            string sIxs = null;
            CCmd cmd = null;
            int functionReturnValue = 0;
            sIxs = __Global.__Current.GetPermissionManager().GetSectionIDsForPerson(ACLSection.DiscussGroup, ixPerson, ACLPermission.Read);
            cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM DiscussGroup WHERE ixDiscussGroup IN (" + sIxs + @") AND fDeleted = 0", "");
            functionReturnValue = cmd.ExecuteScalarInt32(0);
            return functionReturnValue;
        }

        internal int CountWritable()
        {
            return CountWritable(__Global.__Current.GetPersonID());
        }
        
        /// <summary>
        /// Same as CountReadable but with the ids the person can write, so the result counts only
        /// non-deleted groups that person can write to.
        /// </summary>
        internal int CountWritable(int ixPerson)
        {
            string sIxs = null;
            CCmd cmd = null;
            int functionReturnValue = 0;
            sIxs = __Global.__Current.GetPermissionManager().GetSectionIDsForPerson(ACLSection.DiscussGroup, ixPerson, ACLPermission.Write);
            cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM DiscussGroup WHERE ixDiscussGroup IN (" + sIxs + @") AND fDeleted = 0", "");
            functionReturnValue = cmd.ExecuteScalarInt32(0);
            return functionReturnValue;
        }
       
    }


}
