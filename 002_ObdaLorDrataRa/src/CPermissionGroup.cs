namespace ObdaLor.DrataRa
{
    using ObdaLor.Core;
    using ObdaLor.DrataRa.Database;
    using ObdaLor.DrataRa.Database.Entity;
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Functional;

    /// <summary>
    /// The CPermissionGroup class represents a group of users with permissions to
    /// view or submit certain projects and/or wikis. The group is a list of users,
    /// (or @a@ for any community user), and a list of ACL sections.
    /// </summary>
    [CodeGenerator("ActiveRecord", "PermissionGroup")]
    internal partial class CPermissionGroup
    {
        private bool frgpersonMemberLoaded=false; CPerson[] m_rgpersonMember = new CPerson[0]; internal CPerson[] rgpersonMember
        {
            get
            {
            CPerson [] retVal = default(CPerson[]);
                // The first read runs MemberQuery with the group's ID and fCommunity at that
                // moment. Later changes to them are not reflected until Load resets the cache.
                if (!frgpersonMemberLoaded) { m_rgpersonMember=this.MemberQuery().ListUnsafe(); frgpersonMemberLoaded = true; }
                retVal = m_rgpersonMember;
                return retVal;
            }        }
        private bool frgwildcardMemberLoaded=false; string[] m_rgwildcardMember = new string[0]; internal string[] rgwildcardMember
        {
            get
            {
            string [] retVal = default(string[]);
                // The wildcard cache is loaded once and is not cleared by ActiveRecord_BeforeLoad.
                if (!frgwildcardMemberLoaded) { m_rgwildcardMember=this.LoadWildcardMembers(); frgwildcardMemberLoaded = true; }
                retVal = m_rgwildcardMember;
                return retVal;
            }        }
        [ConvertToProperty, ProxyRequireNone, ProxyReadOnly]
        private int m_ixPermissionGroup=-1; public int ixPermissionGroup{get{return m_ixPermissionGroup;} set{ m_ixPermissionGroup = value; }}
        [ConvertToProperty]
        private string m_sName=""; public string sName{get{return m_sName;} set{ m_sName = value; }}
        [ConvertToProperty]
        private string m_sNotes=""; public string sNotes{get{return m_sNotes;} set{ m_sNotes = value; }}
        private bool m_fDeleted=false; public bool fDeleted
        {
            get
            {
                return m_fDeleted;
            }        }
        [ConvertToProperty]
        private bool m_fCommunity=false; public bool fCommunity{get{return m_fCommunity;} set{ m_fCommunity = value; }}
        [XmlNonSerialized, @NonSerialized]
        private bool m_fLoaded=false; public bool fLoaded
        {
            get
            {
                return m_fLoaded;
            }
            set
            {
                m_fLoaded = value;
            }
        }
        [@NonSerialized, XmlNonSerialized]
        private Wasabi.Runtime.ADO.RecordSet rsList=null;
        [@NonSerialized, XmlNonSerialized]
        private bool bBeforeFirstItem=true;
        internal bool EOF
        {
            get
            {
            bool retVal = default(bool);
                retVal = true;
                if ((rsList == null)) {
                    // Nothing to do.
                }
                else{
                    retVal = rsList.EOF;
                }
                return retVal;
            }        }
        [ConvertToProperty, @NonSerialized, XmlNonSerialized]
        private WasabiDictionary<object> m_dictQueryFields=new WasabiDictionary<object>(); internal WasabiDictionary<object> dictQueryFields{get{return m_dictQueryFields;} set{ m_dictQueryFields = value; }}
                /// <summary>
        /// \brief
        /// Constructs a PermissionGroup object.
        /// </summary>
        /// <param name="rs">will Load the object if provided, otherwise if ixPermissionGroup is supplied Loads the object with that ID</param>
        /// <param name="ixPermissionGroup">the ID of the PermissionGroup to Load, or null to construct a new PermissionGroup (-1, do not use -1)</param>
        internal CPermissionGroup(
            [Optional] 
            int? ixPermissionGroup, 
            [Optional] 
            Wasabi.Runtime.ADO.RecordSet rs)
        {
            if (!(ixPermissionGroup != null))
            {
                ixPermissionGroup = -1;
            }
            // rs takes precedence. The ID is used only when no recordset is given, and -1 leaves
            // an unloaded object ready for insert.
            if ((null == rs))
            {
                rs = null;
            }
            if ((rs != null))
            {
                Load(rs);
            }
            else
            {
                if ((ixPermissionGroup != -1))
                {
                    Load(ixPermissionGroup.Value);
                }
            }
        }
        
        internal bool ActiveRecord_BeforeLoad()
        {
            bool retVal = default(bool);
            this.frgpersonMemberLoaded = false;
            this.m_rgpersonMember = null;
            retVal = true;
            return retVal;
        }
        
        /// <summary>
        /// Called automatically before a PermissionGroup object is updated or inserted.
        /// </summary>
        internal bool ActiveRecord_BeforeCommit()
        {
            return NameIsOK();
        }
                /// <summary>
        /// Called by the Commit method to insure that:
        /// - sName is not blank
        /// - sName is not equal to the name of another group
        /// - sName is not equal to one of the builtin groups ("All community users", etc.)
        /// </summary>
        internal bool NameIsOK()
        {
            bool retVal = default(bool);
            CSelectQuery query = default(CSelectQuery);
            CSetString builtinGroupSet = default(CSetString);
            // An empty name fails first and does not reach the database query.
            if ((Strings.Len(this.sName) == 0))
            {
                __Global.__Current.errName = __Global.__Current.FB_ENTER_NAME;
                retVal = false;
            }
            else{
                query = this.GetSelectQuery();
                query.AddWhere("sName = @sName");
                // Excluding the group's own row lets a group be saved again under its unchanged
                // name. A new group with ID -1 matches no row, so nothing is excluded.
                query.AddWhere("ixPermissionGroup <> @ixPermissionGroup");
                query.SetParamString("sName", sName);
                query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
                // Count is called with fIncludeDeleted true, so the name of a soft-deleted group
                // still blocks reuse.
                if ((this.Count(true, null, query) > 0))
                {
                    __Global.__Current.errName = __Global.__Current.FB_GROUP_NAME_EXISTS;
                    retVal = false;
                }
                else{
                    // The builtin names come from the current localized strings, so the conflict
                    // check follows the active language.
                    builtinGroupSet = new CSetString(new string[] {
                                __Global.__Current.FB_ALL_NORMAL_USERS, 
                                __Global.__Current.FB_ALL_COMMUNITY_USERS, 
                                __Global.__Current.FB_ANONYMOUS_USERS, 
                                __Global.__Current.FB_SITE_ADMINISTRATORS});
                    if (builtinGroupSet.Contains(sName))
                    {
                        // The error lists all builtin names, joined with ", ".
                        __Global.__Current.errName = __Global.__Current.Swap1(__Global.__Current.FB_GROUP_NAME_BUILTIN_CONFLICT, __Global.__Current.UnicodeClean(Strings.Join(builtinGroupSet.ToArray(), ", ")));
                        retVal = false;
                    }
                    else{
                        retVal = true;
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Returns true if the PermissionGroup contains the specified person.
        /// </summary>
        /// <param name="ixPerson"> the ID of the Person</param>
        internal bool PersonIsInGroup(int ixPerson)
        {
            bool retVal = default(bool);
            CPerson person = default(CPerson);
            // This scans the cached member array, so rows inserted after the first read are not
            // seen.
            System.Collections.IEnumerator memberEnumerator = this.rgpersonMember.GetEnumerator();
            while (memberEnumerator.MoveNext())
            {
                person = (CPerson)memberEnumerator.Current;
                if ((person.ixPerson == ixPerson))
                {
                    retVal = true;
                    return retVal;
                }
            }
            retVal = false;
            return retVal;
        }
                /// <summary>
        /// Returns a CSelectQuery object computing a set of users who are members of this
        /// PermissionGroup.  If this PermissionGroup is a community group, then only
        /// community users will be listed.
        /// </summary>
        internal CPersonQuery MemberQuery()
        {
            CPersonQuery retVal = default(CPersonQuery);
            CPersonQuery query = default(CPersonQuery);
            query = new CPersonQuery();
            query.AddInnerJoin("PermissionGroupMember", 
                    "Person.ixPerson = PermissionGroupMember.ixPerson", 
                    null);
            // Only people whose fCommunity matches the group's are listed. A member row of the
            // other kind stays in the table but is hidden.
            query.AddWhere("Person.fCommunity = @fCommunity");
            query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
            query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
            query.SetParamInt("fCommunity", __Global.__Current.IntFromBool(fCommunity));
            query.AddOrderBy("Person.sFullName");
            retVal = query;
            return retVal;
        }
                // --------------------------------------------------------------------
        // LoadWildcardMembers
        //
        // Loads the e-mail domains that are members of this group.
        // --------------------------------------------------------------------        
        private string[] LoadWildcardMembers()
        {
            string[] retVal = default(string[]);
            CSelectQuery query = default(CSelectQuery);
            ArrayList wildcardList = default(ArrayList);
            RecordSet rs = default(RecordSet);

            string[] wildcardMemberList = default(string[]);            
            query = new CSelectQuery("EmailWildcard");
            query.AddSelect("EmailWildcard.sEmailDomain");
            query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
            query.SetParamInt("ixPermissionGroup", this.ixPermissionGroup);
            wildcardList = new System.Collections.ArrayList();
            
            rs = query.GetCommand().Execute();
            while ((rs.EOF == false)) {
                wildcardList.Add(__Global.__Current.NullToBlank(rs["sEmailDomain"]));
                rs.MoveNext();
            }
            __Global.__Current.CloseRS(ref rs);

            wildcardMemberList = Arrays.ArrayFromICollectionString(wildcardList);
            
            retVal = wildcardMemberList;
            return retVal;
        }

        // =====================================================================    
        // Database Generic Functions
        //
        
        // ---------------------------------------------------------------------
        // FillQuery
        //
        //   Given a select query that includes the table "PermissionGroup",
        //   fills the query with the canonical list of columns needed to 
        //   load a permission group.
        // ---------------------------------------------------------------------
        internal void FillQuery(CSelectQuery query)
        {
            // Column names are qualified with "PermissionGroup", so any other base table would
            // produce an invalid select.
            if ((query.BaseTable != "PermissionGroup"))
            {
                throw new ArgumentException("Base table of query must be \"PermissionGroup\"");
            }
            query.AddSelect("PermissionGroup.ixPermissionGroup AS ixPermissionGroup");    
            query.AddSelect("PermissionGroup.sName AS sName");
            query.AddSelect("PermissionGroup.sNotes AS sNotes");
            query.AddSelect("PermissionGroup.fDeleted AS fDeleted");
            query.AddSelect("PermissionGroup.fCommunity AS fCommunity");
        }
    
        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery retVal = default(CSelectQuery);
            CSelectQuery query = default(CSelectQuery);

            query = new CSelectQuery("PermissionGroup");
            
            this.FillQuery(query);
            
            retVal = query;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // Load
        //
        // Load the database representation into this object.
        // ---------------------------------------------------------------------
        internal bool Load(int ixPermissionGroup)
        {
            bool retVal = default(bool);
            Wasabi.Runtime.Error cr = new Wasabi.Runtime.Error();
            int ixPermissionGroupLocal = 0;
            CSelectQuery query = default(CSelectQuery);
            CCmd cmd = default(CCmd);
            RecordSet rs = null;
            bool bCloseRsOnExit = false;

            try {
                retVal = false;
                
                ixPermissionGroupLocal = ixPermissionGroup;
                // -1 falls back to the ixPermissionGroup request parameter.
                if ((ixPermissionGroupLocal == -1))
                {
                    ixPermissionGroupLocal = __Global.__Current.IntRequest("ixPermissionGroup", null);
                }
            
                // If neither source supplies an ID, rs stays null and Load(rs) marks the object as
                // not loaded.
                if (ixPermissionGroupLocal != -1 && Information.IsNumeric(ixPermissionGroupLocal)) {
                                        
                    query = GetSelectQuery();
                    query.AddWhere("PermissionGroup.ixPermissionGroup = @PERMISSIONGROUP_ixPermissionGroup");
                    query.SetParam("PERMISSIONGROUP_ixPermissionGroup", (object)ixPermissionGroupLocal, "I");

                    cmd = query.GetCommand();
                    rs = cmd.Execute();
                    bCloseRsOnExit = true;
                }
            
                retVal = this.Load(rs);
            } finally { if (bCloseRsOnExit) { __Global.__Current.CloseRS(ref rs); } }
            return retVal;
        }
                // ---------------------------------------------------------------------
        // Load
        //
        // Load the database representation into this object.
        // This is useful to reconstitute an instance from the recordset returned by
        // a List (see below).
        // ---------------------------------------------------------------------
        internal bool Load(RecordSet rs)
        {
            bool retVal = default(bool);
            retVal = false;
            // BeforeLoad clears the cached members, so rgpersonMember queries again for the newly
            // loaded ID.
            if ((ActiveRecord_BeforeLoad() == false))
            {
                return retVal;
            }
            if ((rs != null))
            {
                if ((rs.EOF == false))
                {
                    // Fields not copied here remain reachable through QueryField, which
                    // LoadQueryFields fills from every column in the row.
                    this.ixPermissionGroup = Conversion.CLng(rs["ixPermissionGroup"].Value);
                    this.sName = __Global.__Current.NullToBlank(rs["sName"]);
                    this.sNotes = __Global.__Current.NullToBlank(rs["sNotes"]);
                    this.m_fDeleted = (__Global.__Current.NullToZero(rs["fDeleted"]) != 0);
                    this.fCommunity = (__Global.__Current.NullToZero(rs["fCommunity"]) != 0);
                    
                    this.LoadQueryFields(rs);
                    
                    retVal = true;
                    this.fLoaded = true;
                    return retVal;
                }
            }
            // An empty or null recordset leaves the previous field values in place. Only fLoaded
            // tells the caller that the load failed.
            this.fLoaded = false;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // Commit
        //
        // Commit this changes to the database.  Inserts a new row if the current
        // ixPermissionGroup value is -1.  Updates the row if the current ixPermissionGroup
        // is a positive integer.
        // ---------------------------------------------------------------------
        [ProxyRequireWrite, ProxyForceReload]
        public bool Commit()
        {
            return this.Commit(CacheClear.All);            
        }    
        
        

        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool retVal = default(bool);
            CCmd cmd = default(CCmd);
            RecordSet rs = default(RecordSet);
            string strErr = null;
            bool bCommited = false;
            
            // 0 and values below -1 are rejected. -1 means insert and a positive ID means update.
            if ((Conversion.CLng(this.ixPermissionGroup) < 1 
                && Conversion.CLng(this.ixPermissionGroup) != -1))
            {
                throw new ArgumentOutOfRangeException("ixPermissionGroup must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            bCommited = false;
            // Every commit, including Delete and Undelete, first passes the name checks in
            // NameIsOK. A group with an invalid name cannot be soft-deleted.
            if ((ActiveRecord_BeforeCommit() == false))
            {
                return bCommited;
            }
            cmd = __Global.__Current.GetCmd("SELECT * FROM PermissionGroup WHERE ixPermissionGroup = ?", "I");
            cmd.SetParam(1, this.ixPermissionGroup);
            rs = cmd.ExecuteKeyset();
            // retVal marks an insert. It is what triggers reading back the new ID after UpdateRS.
            if ((Conversion.CLng(this.ixPermissionGroup) == Conversion.CLng(-1)))
            {
                rs.AddNew();
                retVal = true;
            }
            else{
                // Updating a positive ID that has no row throws, instead of inserting.
                if ((rs.EOF == true))
                {
                    __Global.__Current.CloseRS(ref rs);
                    strErr = string.Format("ixPermissionGroup={0} does not exist.", this.ixPermissionGroup);
                    throw new ArgumentOutOfRangeException(strErr);
                }
            }
            rs["sName"].Value = (object)this.sName;
            rs["sNotes"].Value = (object)this.sNotes;
            rs["fDeleted"].Value = (object)__Global.__Current.nIif(this.fDeleted, 1, (int?)0);
            rs["fCommunity"].Value = (object)__Global.__Current.nIif(this.fCommunity, 1, (int?)0);
            // UpdateRS must run before GetJustInsertedIx, because the ID only exists once the row
            // is written.
            __Global.__Current.UpdateRS(rs, nCacheClearLevel);
            if ((retVal == true))
            {
                /* this is an insert.  Get back the ixPermissionGroup value as set in the database */
                this.ixPermissionGroup = __Global.__Current.GetJustInsertedIx(rs, "ixPermissionGroup");
            }
            __Global.__Current.CloseRS(ref rs);
            bCommited = true;
            return bCommited;
        }
                // ---------------------------------------------------------------------
        // Delete
        //
        //  Deletes this PermissionGroup (marking it as deleted, preserving it in
        //  the database).
        // ---------------------------------------------------------------------
        [ProxyRequireWrite]
        public bool Delete()
        {
            bool retVal = default(bool);
            retVal = false;
            // The row is kept and only flagged. ListNow and Count skip it unless deleted groups
            // are requested.
            this.m_fDeleted = true;
            retVal = this.Commit();
            return retVal;
        }

        // ---------------------------------------------------------------------
        // Undelete
        //
        //  Un-Deletes this PermissionGroup (restoring it if it was previously marked as deleted).
        // ---------------------------------------------------------------------
        [ProxyRequireWrite]
        public bool Undelete()
        {
            bool retVal = default(bool);
            retVal = false;
            // A group that is not deleted returns true without a database write.
            if ((this.m_fDeleted == false))
            {
                retVal = true;
                return retVal;
            }
            this.m_fDeleted = false;
            retVal = this.Commit();
            return retVal;
        }

        // ---------------------------------------------------------------------
        // List
        //               
        // List associated records in Database
        // ---------------------------------------------------------------------
        internal bool List(
            [Optional]
            string sConditions, 
            [Optional]
            string sOrderBy)
        {
            bool retVal = default(bool);
            if ((null == sConditions))
            {
                sConditions = "";
            }
            if ((null == sOrderBy))
            {
                sOrderBy = "";
            }
            retVal = this.ListNow(null, sOrderBy, sConditions, null, null);
            return retVal;
        }
        
        internal bool List(CSelectQuery query)
        {
            return this.InternalList(query.GetCommand().Execute());
        }
        
        // Returns true on success, false on failure.
        // If successful, call MoveNext() repeatedly; each call that returns true
        // loads this object with the next PermissionGroup of the list.
        internal bool ListNow(
            [Optional]
            bool? fIncludeDeleted, 
            [Optional]
            string sOrderBy, 
            [Optional]
            string sConditions, 
            [Optional]
            CNamedQueryParam[] rgNamedParams, 
            [Optional]
            int? cLimit)
        {
            bool retVal = default(bool);
            CSelectQuery query = default(CSelectQuery);
            CNamedQueryParam namedParam = default(CNamedQueryParam);
            
            if ((fIncludeDeleted == null))
            {
                fIncludeDeleted = false;
            }
            if ((null == sOrderBy))
            {
                sOrderBy = "";
            }
            if ((null == sConditions))
            {
                sConditions = "";
            }
            if ((null == rgNamedParams))
            {
                rgNamedParams = null;
            }
            if ((cLimit == null))
            {
                cLimit = -1;
            }
            retVal = false;
            
            query = GetSelectQuery();
            // cLimit defaults to -1, and any value of 0 or less means no limit.
            if ((cLimit.Value > 0))
            {
                query.Limit = cLimit.Value;
            }
            if ((Strings.Len(sConditions) > 0))
            {
                query.AddWhere(sConditions);
            }

            if ((Strings.Len(sOrderBy) > 0))
            {
                query.AddOrderBy(sOrderBy);
            }
            if ((rgNamedParams != null))
            {
                System.Collections.IEnumerator paramEnumerator = rgNamedParams.GetEnumerator();
                while (paramEnumerator.MoveNext())
                {
                    namedParam = (CNamedQueryParam)paramEnumerator.Current;
                    query.SetParam(namedParam);
                }
            }
            // Deleted groups are filtered out by default. Pass fIncludeDeleted true to include
            // them.
            if ((fIncludeDeleted.Value == false))
            {
                query.AddWhere("PermissionGroup.fDeleted = 0");
            }
            retVal = this.List(query);
            return retVal;
        }
        
        // ---------------------------------------------------------------------
        // Count
        //
        //   Counts associated records in Database.
        // ---------------------------------------------------------------------
        internal int Count()
        {
            return this.Count(false, null, null);
        }
        
        internal int Count(
            bool fIncludeDeleted, 
            [Optional]
            string sConditions,
            [Optional]
            Database.CSelectQuery query)
        {
            int retVal = default(int);
            if ((null == sConditions))
            {
                sConditions = "";
            }
            // A query passed in is changed in place by the conditions added below.
            if ((null == query))
            {
                query = GetSelectQuery();
            }
            if ((Strings.Len(sConditions) > 0))
            {
                query.AddWhere(sConditions);
            }
            if ((fIncludeDeleted == false))
            {
                query.AddWhere("PermissionGroup.fDeleted = 0");
            }
            retVal = query.Count();
            return retVal;
        }
        
        // ---------------------------------------------------------------------
        // InternalList
        // ---------------------------------------------------------------------
        // PRIVATE UTILITY FUNCTION
        //         Given a recordset, this function sets up the iterator state used for
        //         iterating over a retrieved list with MoveNext.
        // ---------------------------------------------------------------------
        private bool InternalList(RecordSet rs)
        {
            bool retVal = default(bool);
            this.rsList = rs;
            this.bBeforeFirstItem = true;
            retVal = true;
            return retVal;
        }

        internal bool MoveNext()
        {
            bool retVal = default(bool);
            retVal = false;
            // Before List, or after the list has been exhausted and closed, MoveNext just returns
            // false.
            if ((rsList == null))
            {
                return retVal;
            }
            if ((rsList.EOF == false))
            {
                /* The first call reads the record the recordset is already on;
                 * every later call moves to the next record first.
                 */
                if (this.bBeforeFirstItem)
                {
                    this.bBeforeFirstItem = false;
                }
                else{
                    /* The first item has already been pre-loaded, so we're told to move. */    
                    rsList.MoveNext();
                }
                while ((rsList.EOF == false))
                {
                    if (this.Load(rsList))
                    {
                        retVal = true;
                        return retVal;
                    }
                    rsList.MoveNext();
                }
            }
            /* Nothing found, close the recordset because we didn't call CloseList in the caller */
            __Global.__Current.CloseRS(ref rsList);
            return retVal;
        }
                // ---------------------------------------------------------------------
        // CloseList
        // Implicitly called by MoveNext when the iterator is complete.  Must be
        // explicitly called by any user of MoveNext() who doesn't call MoveNext()
        // until it is EOF.
        // ---------------------------------------------------------------------
        internal void CloseList()
        {
            __Global.__Current.CloseRS(ref rsList);
        }
        
        // --------------------------------------------------------------------
        // LoadQueryFields     
        // 
        // 
        // Given a recordset, load into a Wasabi dictionary all fields in the RecordSet
        // regardless of the underlying database table.
        // --------------------------------------------------------------------
        internal void LoadQueryFields(RecordSet rs)
        {
            Field field = default(Field);
            // Keys are lower-cased, so QueryField lookups ignore case. Each Load replaces the
            // dictionary, so fields from an earlier row do not survive.
            dictQueryFields = new WasabiDictionary<object>();
            System.Collections.IEnumerator fieldEnumerator = rs.Fields.GetEnumerator();
            while (fieldEnumerator.MoveNext())
            {
                field = (Field)fieldEnumerator.Current;
                dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
            }
        }
        
        // --------------------------------------------------------------------
        // LoadQueryFields     
        // 
        // 
        // Given a dictionary as passed in by a member of CCmd, load into a 
        // Wasabi dictionary all fields.
        // --------------------------------------------------------------------
        internal void LoadQueryFields(IDictionary dict)
        {
            DictionaryEntry field = default(DictionaryEntry);
            dictQueryFields = new WasabiDictionary<object>();
            System.Collections.IEnumerator entryEnumerator = dict.GetEnumerator();
            while (entryEnumerator.MoveNext())
            {
                field = (DictionaryEntry)entryEnumerator.Current;
                dictQueryFields[Strings.LCase(Conversion.CStr(field.Key))] = field.Value;
            }
        }
        
        /// <summary>
        /// Get a QueryField from this Wasabi.Runtime.ADO.RecordSet Load. These fields are stored in the 
        /// dictQueryFields dictionary so that we can access all queried fields rather than just the
        /// ones explicitly loaded in the Load function.
        /// </summary>
        /// <param name="sFieldName"> the name of the field</param>
        /// <returns>the value of the field, or null if it doesn't exist</returns>
        [ProxyRequireIgnore]
        public object QueryField(string sFieldName)
        {
            // The name is lower-cased to match the keys stored by LoadQueryFields.
            return dictQueryFields[Strings.LCase(sFieldName)];
        }
        
        // ---------------------------------------------------------------------
        // AddMembersToPermissionGroup
        // Adds the people with the ixPeople's to the group, as long as these people
        // either match the fCommunity property of the group and as long as these people
        // are not already in the group.
        // ---------------------------------------------------------------------
        internal static bool AddMembersToPermissionGroup(int ixPermissionGroup, int[] rgIxPeople)
        {
            bool retVal = default(bool);
            CPermissionGroup permissionGroup = default(CPermissionGroup);
            CSelectQuery peopleQuery = default(CSelectQuery);
            RecordSet rs = default(RecordSet);
            int ixPerson = 0;
            CInsertQuery query = default(CInsertQuery);
            
            permissionGroup = new CPermissionGroup(null, null);
            // An empty ID array, or a group that fails to load, returns false before anything is
            // inserted.
            if (((Information.UBound(rgIxPeople) == -1) 
                        || permissionGroup.Load(ixPermissionGroup) != true))
            {
                retVal = false;
                return retVal;
            }
            peopleQuery = new CSelectQuery("Person");
            peopleQuery.AddSelect("ixPerson");
            // The IDs are joined into the IN list, so rgIxPeople must not be empty. The early
            // return above guarantees that.
            peopleQuery.AddWhere(string.Format("ixPerson IN ({0})", Strings.Join(rgIxPeople, ", ")));
            // People whose community flag differs from the group's are silently skipped, and so
            // are unknown IDs.
            peopleQuery.AddWhere("fCommunity = @fCommunity");
            peopleQuery.SetParamInt("fCommunity", __Global.__Current.IntFromBool(permissionGroup.fCommunity));
            
            rs = peopleQuery.GetCommand().Execute();
            while ((rs.EOF == false))
            {
                ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);

                // People who are already members are skipped, so the method can be repeated
                // without creating duplicate member rows.
                if ((permissionGroup.PersonIsInGroup(ixPerson) == false)) {
                    query = new CInsertQuery("PermissionGroupMember");
                    query.InsertInt("ixPermissionGroup", ixPermissionGroup);
                    query.InsertInt("ixPerson", ixPerson);
                    query.Execute();
                }
                rs.MoveNext();
            }
            retVal = true;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // RemoveMembersFromPermissionGroup
        // Removes the people with the ixPeople's from the group.  Currently I don't see
        // a reason to ensure that the members are actually in the group.
        // ---------------------------------------------------------------------
        internal static bool RemoveMembersFromPermissionGroup(int ixPermissionGroup, int[] rgIxPeople)
        {
            bool retVal = default(bool);
            string stringPersonIds = null;
            CDeleteQuery query = default(CDeleteQuery);
            
            // An empty rgIxPeople produces an empty IN list.
            stringPersonIds = Strings.Join(rgIxPeople, ",");
            query = new CDeleteQuery("PermissionGroupMember");
            query.AddWhere(string.Format("PermissionGroupMember.ixPerson IN ({0})", stringPersonIds));
            query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
            query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
            query.Execute();
            retVal = true;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // AddWildcardMemberToPermissionGroup
        // Adds an email domain to the group.  Only applies for community enabled
        // groups.
        // ---------------------------------------------------------------------
        internal static bool AddWildcardMemberToPermissionGroup(int ixPermissionGroup, string sEmailDomain)
        {
            bool retVal = default(bool);
            CSelectQuery query = default(CSelectQuery);
            RecordSet rs = null;
            bool bCloseRsOnExit = false;
            CPermissionGroup permissionGroup = default(CPermissionGroup);
            CInsertQuery insertQuery = default(CInsertQuery);
            try {
                
                // An empty domain returns false without touching the database.
                if ((sEmailDomain == ""))
                {
                    return retVal;
                }
            
                query = new CSelectQuery("EmailWildcard");
                query.AddSelect("ixEmailWildcard");
                query.AddWhere("sEmailDomain = @sEmailDomain");
                query.SetParamString("sEmailDomain", sEmailDomain);
                query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
                query.SetParamString("ixPermissionGroup", Conversion.CStr(ixPermissionGroup));
                
                rs = query.GetCommand().Execute();
                bCloseRsOnExit = true;

                // If the domain already exists, then we should just return false.
                if ((rs.EOF == false))
                {
                    return retVal;
                }
            
                // The recordset is closed and its flag cleared before the group load, so the
                // finally block does not close it twice.
                __Global.__Current.CloseRS(ref rs);
                bCloseRsOnExit = false;
                

                permissionGroup = new CPermissionGroup(null, null);
                // Wildcards are accepted only for an existing community group. A normal group
                // returns false.
                if (((permissionGroup.Load(ixPermissionGroup) == false) 
                            || (permissionGroup.fCommunity == false)))
                {
                    retVal = false;
                    return retVal;
                }

                insertQuery = new CInsertQuery("EmailWildcard");
                insertQuery.InsertInt("ixPermissionGroup", ixPermissionGroup);
                insertQuery.InsertString("sEmailDomain", sEmailDomain);
                insertQuery.Execute();
    
                retVal = true;
            } finally { if (bCloseRsOnExit) { __Global.__Current.CloseRS(ref rs); } }
            return retVal;
        }
                // ---------------------------------------------------------------------
        // RemoveWildcardMemberFromPermissionGroup
        // Removes an email domain from the group.  Only applies for community enabled
        // groups.
        // ---------------------------------------------------------------------
        internal static bool RemoveWildcardMemberFromPermissionGroup(int ixPermissionGroup, string sDomain)
        {
            bool retVal = default(bool);
            CDeleteQuery query = default(CDeleteQuery);
            
            query = new CDeleteQuery("EmailWildcard");
            // This deletes by exact domain and ID without checking the group's community flag.
            // Removing an absent domain still returns true.
            query.AddWhere("EmailWildcard.sEmailDomain = @sDomain");
            query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
            query.SetParamString("sDomain", sDomain);
            query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
            query.Execute();
            retVal = true;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // ListPermissionGroupIDsQuery 
        // 
        // Returns a query object that lists the permission groups (by integer ID)
        // that a particular person is a member of.
        // 
        // @param fIncludeWildcard specifies whether or not a community user is a
        //    part of a group via a wildcard.   If null, assumes true.
        // 
        // ---------------------------------------------------------------------
        internal static CSelectQuery ListPermissionGroupIDsQuery(
            int ixPerson, 
            [Optional]
            bool? fIncludeWildcard)
        {
            CSelectQuery retVal = default(CSelectQuery);
            CSelectQuery query = default(CSelectQuery);
            CSelectQuery query2 = default(CSelectQuery);
            string sDomain = null;
            
            if ((fIncludeWildcard == null))
            {
                fIncludeWildcard = true;
            }
            query = new CSelectQuery("PermissionGroup");
            query.AddSelect("PermissionGroup.ixPermissionGroup");
            query.AddInnerJoin("PermissionGroupMember", 
                    "PermissionGroupMember.ixPermissionGroup = PermissionGroup.ixPermissionGroup", 
                    null);
            query.AddInnerJoin("Person", "Person.ixPerson = PermissionGroupMember.ixPerson", null);
            query.AddWhere("PermissionGroupMember.ixPerson = @ixPerson");
            query.AddWhere("PermissionGroup.fDeleted = 0");
            // Direct membership counts only when the group's community flag equals the person's.
            // Deleted groups are excluded.
            query.AddWhere("PermissionGroup.fCommunity = Person.fCommunity");
            query.SetParamInt("ixPerson", ixPerson);
            // The wildcard branch applies only to community users and matches by the exact domain
            // of their e-mail address.
            if ((__Global.__Current.IsCommunityUser(ixPerson) && fIncludeWildcard.Value))
            {
                query2 = new CSelectQuery("PermissionGroup");
                sDomain = GetUserDomain(ixPerson);
                query2.AddSelect("PermissionGroup.ixPermissionGroup");
                query2.AddInnerJoin("EmailWildcard", 
                        "PermissionGroup.ixPermissionGroup = EmailWildcard.ixPermissionGroup", 
                        null);
                query2.AddWhere("EmailWildcard.sEmailDomain = @sEmailDomain");
                query2.SetParamString("sEmailDomain", sDomain);
            }
            query.AddUnion(query2);
            
            retVal = query;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // ListPermissionGroupsQuery
        // 
        // Returns a query object that lists the permission groups that a particular
        // person is a member of.
        // 
        // @param fIncludeWildcard specifies whether or not a community user is a
        //    part of a group via a wildcard.   If null, assumes true.
        // ---------------------------------------------------------------------
        internal static CSelectQuery ListPermissionGroupsQuery(
            int ixPerson, 
            [Optional]
            bool? fIncludeWildcard)
        {
            CSelectQuery retVal = default(CSelectQuery);
            CSelectQuery query = default(CSelectQuery);
            CPermissionGroup permissionGroup = default(CPermissionGroup);
            CSelectQuery query2 = default(CSelectQuery);
            
            if ((fIncludeWildcard == null))
            {
                fIncludeWildcard = true;
            }
            query = new CSelectQuery("PermissionGroup");
            permissionGroup = new CPermissionGroup(null, null);
            
            permissionGroup.FillQuery(query);
            // The ID query becomes a subquery, so one result row is returned per group even if a
            // person matches both directly and by wildcard.
            query.AddWhereIn("PermissionGroup.ixPermissionGroup", ListPermissionGroupIDsQuery(ixPerson, fIncludeWildcard));
            query2 = query;
            
            retVal = query2;
            return retVal;
        }
                // ---------------------------------------------------------------------
        // RemoveFromAllPermissionGroups
        // Removes a single member from all permission groups.
        // ---------------------------------------------------------------------
        internal static bool RemoveFromAllPermissionGroups(int ixPerson)
        {
            bool retVal = default(bool);
            CDeleteQuery query = default(CDeleteQuery);
            
            query = new CDeleteQuery("PermissionGroupMember");
            // This removes the person from every group, including deleted groups and groups of the
            // other community kind.
            query.AddWhere("ixPerson = @ixPerson");
            query.SetParamInt("ixPerson", ixPerson);
            query.Execute();
            retVal = true;
            return retVal;
        }
        
        // --------------------------------------------------------------------
        // GetUserDomain
        //
        // Returns the domain that a community user's email address is in.
        // For example, for "user@example.com" it would return "example.com".
        // 
        // ix: IN person
        // --------------------------------------------------------------------
        internal static string GetUserDomain(int ixPerson)
        {
            string retVal = default(string);
            CPerson person = default(CPerson);
            string emailDomain = null;

            int iAtMark = 0;
            
            person = CPerson.GetPerson(ixPerson);
            emailDomain = "";
            // An unknown person, or an address without "@", yields "".
            if ((person == null))
            {
                retVal = emailDomain;
                return retVal;
            }
            iAtMark = Strings.InStr(person.sEmail, "@", null);
            if ((iAtMark > 0))
            {
                emailDomain = Strings.Mid(person.sEmail, iAtMark + 1, null);
            }
            retVal = emailDomain;
            return retVal;
        }

        
        // ---
        // PRIVATE FUNCTIONS BELOW:
        // ---
        
        /// <summary>
        /// Creates a permission group object for a particular section.  If there is
        /// at most one member and no wildcard, or the group can't be saved, the
        /// permissions are granted to each member directly and null is returned.
        /// </summary>
        private static CPermissionGroup BackfillCreatePermissionGroup(
            ICollection memberList, 
            ArrayList wildcardList, 
            bool fCommunity, 
            int iPermission, 
            string sGroupName, 
            string sGroupNotes, 
            WasabiDictionary<ArrayList> groupSubsections)
        {
            Function<string, int, bool> fxnPublicOrCommunitySubmitCheck = new Function<string, int, bool>(
                delegate(string sPublicOrCommunity, int ixProject)
                {
                    CCmd cmd2 = default(CCmd);
                    bool retVal = default(bool);
                    try {
                        // sPublicOrCommunity is only ever "Public" or "Community", which selects
                        // the column fAllowPublicSubmit or fAllowCommunitySubmit.
                        cmd2 = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Project WHERE fAllow" + 
                                sPublicOrCommunity + "Submit = 1 AND ixProject = ?", "I");
                        cmd2.SetParam(1, ixProject);
                        // ixProject picks at most one row, so a count of exactly 1 means the flag
                        // is set. A failing query counts as not allowed.
                        retVal = cmd2.ExecuteScalarInt32(0) == 1;
                    } catch (System.Exception) { retVal = false; }
                    return retVal;
                    
                });
            Function<int, bool> fxnHasCommunityOrAnonSubmit = new Function<int, bool>(
                delegate(int ixProject)
                {
                    return fxnPublicOrCommunitySubmitCheck("Public", ixProject) 
                                || fxnPublicOrCommunitySubmitCheck("Community", ixProject);
                });

            string sDisplayName = null;
            CPermissionManager permissionManager = default(CPermissionManager);
            CPermissionGroup permissionGroup = default(CPermissionGroup);
            Sub<ACLSection, int> fxnCallbackWriteMembers = new Sub<ACLSection, int>(
                delegate(ACLSection aclSect, int ixSection)
                {
                    // For community groups a project grant is written only at level 2 (write), and
                    // only when the project allows public or community submission. Otherwise the
                    // section is skipped.
                    if (((aclSect == ACLSection.Project) 
                                && (fCommunity == true)))
                    {
                        if (((iPermission != 2) 
                                    || (fxnHasCommunityOrAnonSubmit(ixSection) == false)))
                        {
                            return;
                        }
                    }
            
                    // permissionGroup is assigned below before this callback is invoked, so its
                    // ixPermissionGroup is the ID of the just-committed group.
                    permissionManager.SetPermissionForGroup(aclSect, permissionGroup.ixPermissionGroup, ixSection, iPermission);
                });
                
            Sub<ACLSection, int> fxnCallbackWriteMembers2 = new Sub<ACLSection, int>(
                    delegate(ACLSection aclSect, int ixSection)
                    {
                        int ixMember = default(int);
                        if (((aclSect == ACLSection.Project) 
                                    && (fCommunity == true)))
                        {
                            if (((iPermission != 2) 
                                        || (fxnHasCommunityOrAnonSubmit(ixSection) == false)))
                            {
                                return;
                            }
                        }

                        IEnumerator memberEnumerator = memberList.GetEnumerator();
                        while (memberEnumerator.MoveNext())
                        {
                            ixMember = (int)memberEnumerator.Current;
                            // Without a group, each member gets the same grant as a direct
                            // per-person ACL entry.
                            permissionManager.SetPermissionForPerson(aclSect, ixMember, ixSection,
                                    iPermission);
                        }
                    });                

            permissionManager = __Global.__Current.GetPermissionManager();

            // A permission group is created if there is more than one member or
            // any wildcard at all.
            if (memberList.Count > 1 || wildcardList.Count != 0) {
                sDisplayName = "";
                if (fCommunity) { sDisplayName =  "Community ";}
                switch (iPermission) {
                    case 1: sDisplayName += "Read"; break; 
                    case 2: sDisplayName += "Write"; break;
                    // Community level 3 adds no suffix, so the group keeps the bare group name.
                    case 3: if (!fCommunity) { sDisplayName +="Admin";} break;                        
                }
                if (Strings.Len(sDisplayName) != 0) {
                    // For example, group "Dev" at community level 2 becomes "Dev (Community
                    // Write)".
                    sDisplayName = string.Format(@"{0} ({1})", sGroupName, sDisplayName);
                } else {
                    sDisplayName = sGroupName;
                }
                permissionGroup = new CPermissionGroup(null, null);
                permissionGroup.sName = sDisplayName;
                permissionGroup.sNotes = sGroupNotes;
                permissionGroup.fCommunity = fCommunity;
                // If Commit fails, for example because NameIsOK rejects a duplicate or builtin
                // name, control falls through to the direct per-member grants below.
                if (permissionGroup.Commit() == true) {
                    string sWildCard = null;
                    // Grants are written only after Commit, because they need the
                    // ixPermissionGroup assigned on insert.
                    IterateGroupSubsections(groupSubsections, 
                            fxnCallbackWriteMembers);
                    AddMembersToPermissionGroup(permissionGroup.ixPermissionGroup, 
                            Arrays.ArrayFromICollectionInt32(memberList));

                    IEnumerator wildcardEnumerator = wildcardList.GetEnumerator();
                    while (wildcardEnumerator.MoveNext())
                    {
                        sWildCard = (string)wildcardEnumerator.Current;
                        // The group was committed with the same fCommunity, so wildcards are
                        // stored only for community groups. Duplicates and empty strings are
                        // ignored.
                        AddWildcardMemberToPermissionGroup(permissionGroup.ixPermissionGroup, 
                                sWildCard);
                    }
                    return permissionGroup;
                }
            }
            // This is reached both for small member lists and for a failed group commit. In both
            // cases null is returned.
            IterateGroupSubsections(groupSubsections, 
                    fxnCallbackWriteMembers2);
            return null;
        }
                
        /// <summary>
        /// Gets a list of integers representing the sections that directly refer to a group
        /// (e.g. a project, a wiki, etc.)
        /// </summary>
        private static ArrayList BackfillGetGroupSubsectionList(string sSectionName, int ixGroup)
        {
            CSelectQuery query = default(CSelectQuery);
            ArrayList resultArray = default(ArrayList);
            RecordSet rs = null;
            int ixSectionCurrent = 0;
            ArrayList retVal = default(ArrayList);

            query = new CSelectQuery(sSectionName);
            query.AddSelect("ix" + sSectionName);
            query.AddWhere("ixGroup = " + ixGroup);
            
            resultArray = new ArrayList();
            try {
                rs = query.GetCommand().Execute();
            } catch (System.Exception) { retVal = resultArray; return retVal; }
            while ((rs.EOF == false))
            {
                ixSectionCurrent = __Global.__Current.NullToZero(rs["ix" + sSectionName]);
                // Null section IDs read as 0 and are skipped.
                if ((ixSectionCurrent != 0))
                {
                    resultArray.Add(ixSectionCurrent);
                }
                rs.MoveNext();
            }
            __Global.__Current.CloseRS(ref rs);
            
            retVal = resultArray;
            return retVal;
        }
        
        /// <summary>
        /// Get the wildcards that belong to this group as a collection of strings.
        /// </summary>
        private static ArrayList BackfillGetWildcards(int ixGroup, [Optional] int? iPermission)
        {
            ArrayList retVal = default(ArrayList);
            ArrayList arGroupList = default(ArrayList);
            CSelectQuery query = default(CSelectQuery);
            RecordSet rs = null;
            string wildcardString = null;

            if ((iPermission == null))
            {
                // -1 means no filter on the permission level. Any value of 0 or more restricts the
                // wildcards to that level.
                iPermission = -1;
            }
            arGroupList = new ArrayList();
            query = new CSelectQuery("EmailWildcard");
            query.AddSelect("sEmailDomain");
            query.AddWhere("ixGroup = @ixGroup");
            query.SetParamInt("ixGroup", ixGroup);
            if ((iPermission.Value >= 0))
            {
                query.AddWhere("iPermission = @iPermission");
                query.SetParamInt("iPermission", iPermission.Value);
            }
            try {
                rs = query.GetCommand().Execute();
            } catch (System.Exception) { retVal = arGroupList; return retVal; }

            while ((rs.EOF == false))
            {
                wildcardString = __Global.__Current.NullToBlank(rs["sEmailDomain"]);
                // Blank and null domains are dropped, so an empty string never becomes a wildcard.
                if ((wildcardString != ""))
                {
                    arGroupList.Add(wildcardString);
                }
                rs.MoveNext();
            }
            __Global.__Current.CloseRS(ref rs);
            
            retVal = arGroupList;
            return retVal;
        }
        
        /// <summary>
        /// Iterates all the sections the group has permissions on.  For each one, the
        /// integer identifier of the section and the ACLSection associated are handed
        /// to the callback given by the caller.
        /// </summary>
        private static void IterateGroupSubsections(
            WasabiDictionary<System.Collections.ArrayList> groupSubsections, 
            Wasabi.Runtime.Functional.Sub<ACLSection, int> fxnCallback)
        {
            
            // A null dictionary means no sections, and the callback is never called.
            if ((groupSubsections != null))
            {
                IEnumerator sectionEnumerator = groupSubsections.Keys().GetEnumerator();
                while (sectionEnumerator.MoveNext())
                {
                    System.String sSectionName = (System.String)sectionEnumerator.Current;
                    // Keys are the numeric ACLSection values stored as strings, so they are
                    // converted back to the enum here.
                    ACLSection aclSectionType = (ACLSection)Conversion.CLng(sSectionName);
                    
                    IEnumerator idEnumerator = groupSubsections[sSectionName].GetEnumerator();
                    while (idEnumerator.MoveNext())
                    {
                        System.Int32 iIntegerIdOfCall = (System.Int32)idEnumerator.Current;
                        fxnCallback(aclSectionType, iIntegerIdOfCall);
                    }
                }
            }
        }
                
        /// <summary>
        /// Generates a Permission group from the group given, given that either there are wildcards or the person
        /// count [that is, members in the group, not affected by permissions] exceeds cCreateIfLargerThan.
        /// </summary>
        private static CPermissionGroup BackfillPopulateSinglePermissionGroup(
            int ixGroup, 
            bool fCommunity, 
            bool fAclUsesIxGroup, 
            [Optional] 
            int? iPermission, 
            [Optional]
            WasabiDictionary<System.Collections.ArrayList> groupSubsections, 
            [Optional] 
            int? cCreateIfLargerThan)
        {
            string sSideOfJoin = null;
            CSelectQuery query = default(CSelectQuery);
            RecordSet rs = null;
            ArrayList memberList = default(ArrayList);
            string groupName = null;
            string groupNotes = null;
            int ixPerson = 0;
            ArrayList communityWildcardList = default(ArrayList);
            CPermissionGroup retVal = default(CPermissionGroup);

            if ((iPermission == null))
            {
                 iPermission = -1;
            }
            if ((null == groupSubsections))
            {
                groupSubsections = null;
            }
            if ((cCreateIfLargerThan == null))
            {
                cCreateIfLargerThan = -1;
            }
            // Depending on the schema, the ACL refers to the group by an ixGroup column or by a
            // 'Group' section row keyed on ixSection.
            if (fAclUsesIxGroup)
            {
                sSideOfJoin = "ACL.ixGroup = Groups.ixGroup";
            }
            else{
                sSideOfJoin = "ACL.sSectionName = 'Group' AND Groups.ixGroup = ACL.ixSection";
            }
            query = new CSelectQuery("Groups");
            // A level above -1 matches only that permission. Otherwise any positive permission
            // matches.
            if (iPermission.Value > -1)
            {
                query.AddLeftJoin("ACL", sSideOfJoin + " AND ACL.iPermission = @ACL_iPermission", null);
                query.SetParamInt("ACL_iPermission", iPermission.Value);
            }
            else{
                query.AddLeftJoin("ACL", sSideOfJoin + " AND ACL.iPermission > 0", null);
            }
            // Both joins are left joins, so an existing group still returns one row without ACL
            // entries or people. Its null ixPerson reads as 0 and is skipped below.
            query.AddLeftJoin("Person", "ACL.ixPerson = Person.ixPerson AND Person.fCommunity = @fCommunity AND Person.fDeleted = 0", null);
            query.SetParamInt("fCommunity", Conversion.CLng(fCommunity));
            query.AddSelect("Groups.sName AS sGroupName");
            query.AddSelect("Groups.sNotes AS sGroupNotes");
            query.AddSelect("Person.ixPerson");
            query.AddWhere("Groups.ixGroup = @ixGroup");
            query.SetParamInt("ixGroup", ixGroup);

            // Build the list of all of the people who are in this group, also get the first row
            // to find the groupname and group notes.  we assume all rows with this sName will have
            // the same grouPname and group notes.

            rs = query.GetCommand().Execute();
            
            memberList = new ArrayList();
            // No rows means that the group doesn't exist; nothing is created then.
            if ((rs.EOF == false))
            {
                // The name and notes are taken from the first row, because every row repeats the
                // same Groups columns.
                groupName = __Global.__Current.NullToBlank(rs["sGroupName"]);
                groupNotes = __Global.__Current.NullToBlank(rs["sGroupNotes"]);
                while ((rs.EOF == false))
                {
                    ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
                    if ((ixPerson != 0))
                    {
                        memberList.Add(ixPerson);
                    }
                    rs.MoveNext();
                }
            
                __Global.__Current.CloseRS(ref rs);
                
                // Get the list of all wildcard community users for whom this group applies.
                if ((fCommunity == true))
                {
                    // Only community groups carry e-mail wildcards, so the normal pass always sees
                    // an empty list.
                    communityWildcardList = BackfillGetWildcards(ixGroup, iPermission);
                }
                else{
                    communityWildcardList = new ArrayList();
                }
                
                // The default cCreateIfLargerThan of -1 makes this test always false, so every
                // existing group is passed on. BackfillCreatePermissionGroup then applies its own
                // more-than-one-member rule.
                if ((memberList.Count <= cCreateIfLargerThan.Value 
                            && communityWildcardList.Count == 0))
                {
                    return retVal;
                }

                retVal = BackfillCreatePermissionGroup(memberList, 
                        communityWildcardList, fCommunity, iPermission.Value, groupName, 
                        groupNotes, groupSubsections);
            }
            else
            {
                // No row means ixGroup does not exist, so null is returned and nothing is created.
                __Global.__Current.CloseRS(ref rs);
            }
            return retVal;
        }
                
        
        /// <summary>
        /// Copies the ACL entries of a section into ACL rows keyed by the section's own ID column.
        /// </summary>
        private static void BackfillUpdateACLSectionForPermissionGroups(string sSectionName)
        {
            CSelectQuery query = default(CSelectQuery);
            CInsertSelectQuery insertSelect = default(CInsertSelectQuery);

            query = new CSelectQuery("ACL");
            query.AddSelect("ixPerson");
            query.AddSelect("ixSection");
            query.AddSelect("iPermission");
            query.AddWhere("sSectionName = @sSectionName");
            // Rows with ixSection 0 name no concrete section and are not copied.
            query.AddWhere("ixSection <> 0");
            query.SetParamString("sSectionName", sSectionName);
    
            insertSelect = new CInsertSelectQuery("ACL");
            insertSelect.SelectQuery = query;
            insertSelect.AddInsertIntoColumn("ixPerson");
            // The target column is built from the section name, so sSectionName must match an ACL
            // column suffix.
            insertSelect.AddInsertIntoColumn("ix" + sSectionName);
            insertSelect.AddInsertIntoColumn("iPermission");

            insertSelect.Execute();            
        }       
        
        internal static void BackfillUpdateACLForPermissionGroups()
        {
            CUpdateQuery updateQuery = default(CUpdateQuery);

            // Each call copies that section's rows into its own ix<Section> column, for example
            // ixProject for "Project".
            BackfillUpdateACLSectionForPermissionGroups("Project");
            BackfillUpdateACLSectionForPermissionGroups("Wiki");
            BackfillUpdateACLSectionForPermissionGroups("DiscussGroup");

            // Finally, ACL rows with a negative ixPerson refer to permission groups:
            // move the value to ixPermissionGroup and set ixPerson to 0.
            updateQuery = new CUpdateQuery("ACL");
            // After the section copies, an ACL row with a negative ixPerson holds a permission
            // group. The value moves to ixPermissionGroup and ixPerson is set to 0, so the row no
            // longer names a person.
            updateQuery.AddWhere("ixPerson < 0");
            updateQuery.UpdateValue("ixPermissionGroup", "ixPerson");
            updateQuery.UpdateInt("ixPerson", 0);
            updateQuery.Execute();
        }
        
        internal static CPermissionGroup[] BackfillPopulatePermissionGroupFromGroup(
                int ixGroup, 
                int iAllPermission, 
                bool fACLUsesIxGroup)
        {
            WasabiDictionary<ArrayList> groupSubsections = default(WasabiDictionary<ArrayList>);
            bool bCreateGroup = false;
            int iPer = 0;
            bool fCommunityPass = false;
            string sProjectKey = null;
            string sWikiKey = null;
            string sDiscussGroupKey = null;
            CPermissionManager permissionManager = default(CPermissionManager);
            Sub<ACLSection, int> fxnCallback = new Sub<ACLSection, int>(
                delegate(ACLSection aclSect, int ixSection) { 
                    // -1 is passed as the group ID for the 'All' grant. It stands for every user,
                    // not for a stored permission group.
                    permissionManager.SetPermissionForGroup(aclSect, -1, ixSection, iAllPermission);
                });
            System.Collections.ArrayList permissionGroups = default(System.Collections.ArrayList);

            // A zero ixGroup returns null, not an empty array. Callers must check for null.
            if ((ixGroup == 0))
            {
                return null;
            }
            sProjectKey = Conversion.CStr(Conversion.CLng(ACLSection.Project));
            sWikiKey = Conversion.CStr(Conversion.CLng(ACLSection.Wiki));
            sDiscussGroupKey = Conversion.CStr(Conversion.CLng(ACLSection.DiscussGroup));
            groupSubsections = new WasabiDictionary<ArrayList>();
            groupSubsections[sProjectKey] = BackfillGetGroupSubsectionList("Project", ixGroup);
            groupSubsections[sWikiKey] = BackfillGetGroupSubsectionList("Wiki", ixGroup);
            groupSubsections[sDiscussGroupKey] = BackfillGetGroupSubsectionList("DiscussGroup", ixGroup);
                
            // When no section refers to the group, no per-level group is built, but the project
            // check below still runs.
            bCreateGroup = groupSubsections[sProjectKey].Count != 0 
                    || groupSubsections[sWikiKey].Count != 0 
                    || groupSubsections[sDiscussGroupKey].Count != 0;

            // Having the 'All' permission grants every section of the group to all users
            // up to that permission level.
            if ((iAllPermission != 0))
            {
                permissionManager = __Global.__Current.GetPermissionManager();
                // This runs before any per-level group exists, so the 'All' grant does not depend
                // on whether a group gets created.
                IterateGroupSubsections(groupSubsections, fxnCallback);
            }

            permissionGroups = new System.Collections.ArrayList();
            
            // Generate the permission groups for the normal and the community users,
            // for each permission level that the 'All' permission doesn't cover.
            if (bCreateGroup)
            {
                for (int iCom = 0; iCom <= 1; iCom += 1)
                {
                    for (iPer = 1; iPer <= 3; iPer += 1)
                    {
                        fCommunityPass = Conversion.CBool(iCom);
                        // The community pass never builds level 3 (admin). The normal pass only
                        // builds levels above iAllPermission. For example, iAllPermission = 1
                        // builds normal Write and Admin, plus community Read and Write.
                        // iAllPermission = 0 builds all three normal levels.
                        if ((fCommunityPass && iPer != 3) || (!fCommunityPass && iPer > iAllPermission)) 
                        {
                            CPermissionGroup returnedGroup = BackfillPopulateSinglePermissionGroup(ixGroup, fCommunityPass, fACLUsesIxGroup, iPer, groupSubsections, null);
                            if (!object.ReferenceEquals(returnedGroup, null))
                                permissionGroups.Add(returnedGroup);
                        }
                    }
                }
            }
            
            // If no project refers to the group directly, create a group for the normal
            // users when they outnumber the members of the first normal-user group above.
            if ((groupSubsections[sProjectKey].Count == 0))
            {
                int memberCount = 0;
                // Only the first normal-user group counts, and memberCount stays 0 if there is
                // none.
                foreach (CPermissionGroup permissionGroup in permissionGroups) {
                    if (permissionGroup.fCommunity == false) {
                        CPerson[] members = permissionGroup.rgpersonMember;
                        // UBound - LBound + 1 gives the element count. An empty member array has
                        // UBound -1, so the count is 0.
                        memberCount = Information.UBound(members) - Information.LBound(members) + 1;
                        break;
                    }
                }                
                // No iPermission is passed here, so the ACL join accepts every level above 0. With
                // cCreateIfLargerThan set to memberCount, the group is built only if wildcards
                // exist or the normal users outnumber the first normal group found above. For
                // example, 4 members against 3 creates a group, while 3 against 3 does not.
                CPermissionGroup returnedGroup = BackfillPopulateSinglePermissionGroup(ixGroup, false, fACLUsesIxGroup, cCreateIfLargerThan: memberCount);
                if (!object.ReferenceEquals(returnedGroup, null))
                    permissionGroups.Add(returnedGroup);                
            }
            return (CPermissionGroup[])permissionGroups.ToArray(typeof(CPermissionGroup));        
        }
        
        // ---                                        
        // PUBLIC FUNCTIONS BELOW
        // ---
                
        // --------------------------------------------------------------------
        // ListArray    
        // 
        // This is here to look almost like the code that was available for 
        // ASP pages, but gives more benefits.  You call it exactly the same
        // way you'd call CPermissionGroup's .ListNow(), except that it returns
        // an array list of CPermissionGroup instances.
        // --------------------------------------------------------------------
        internal static ArrayList ListArray([Optional] string sConditions,
            [Optional] string sOrderBy,
            [Optional] bool? fIncludeDeleted)
        {
            ArrayList retVal = default(ArrayList);
            CPermissionGroup list = default(CPermissionGroup);
            
            if ((null == sConditions))
            {
                sConditions = "";
            }
            if ((null == sOrderBy))
            {
                sOrderBy = "";
            }
            if ((fIncludeDeleted == null))
            {
                fIncludeDeleted = false;
            }
            list = new CPermissionGroup(null, null);
            
            // The defaults exclude deleted groups and apply no ordering or extra conditions.
            list.ListNow(fIncludeDeleted, sOrderBy, sConditions);
            retVal = InternalListArray(list);
            return retVal;
        }
        
        // --------------------------------------------------------------------
        // ListArray    
        // 
        // Lists using a CSelectQuery as initialized with GetSelectQuery.
        // This is here to look almost like the code that was available for 
        // ASP pages, but gives more benefits.  You call it exactly the same
        // way you'd call CPermissionGroup's .ListNow(), except that it returns
        // an array list of CPermissionGroup instances.
        // --------------------------------------------------------------------
        internal static ArrayList ListArray(CSelectQuery query)
        {
            ArrayList retVal = default(ArrayList);
            CPermissionGroup list = default(CPermissionGroup);
            
            list = new CPermissionGroup(null, null);
            list.List(query);
            retVal = InternalListArray(list);
            return retVal;
        }

        // --------------------------------------------------------------------
        // InternalListArray     
        // 
        // Grab List Contents as ArrayList
        // --------------------------------------------------------------------
        private static ArrayList InternalListArray(CPermissionGroup iterator)
        {
            ArrayList retVal = default(ArrayList);
            ArrayList al = default(ArrayList);
            CPermissionGroup entity = default(CPermissionGroup);

            al = new ArrayList();
            // The loop runs to the end, so MoveNext closes the recordset itself.
            while (iterator.MoveNext())
            {
                entity = new CPermissionGroup(null, null);
                // A fresh entity is loaded from the same current row for each result. The iterator
                // object is overwritten on every MoveNext, so it cannot be stored itself.
                if (entity.Load(iterator.rsList))
                {
                    al.Add(entity);
                }
            }
            retVal = al;
            return retVal;
        }
    }
}
