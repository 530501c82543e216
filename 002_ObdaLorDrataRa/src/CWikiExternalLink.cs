/*
 * Maps rows of the WikiExternalLink table onto an active-record object that loads, saves, deletes
 * and lists them. Each row ties a wiki page to an href and carries a direction flag. Every read
 * goes through GetSelectQuery, which selects the table's own columns and left-joins WikiPage for
 * ixWiki; Load(RecordSet) then copies the current row into the fields and keeps all its columns as
 * lowercase query fields. The same instance also works as a cursor: a List method stores a record
 * set, and each MoveNext call loads one row until the set is exhausted and closed. Commit inserts
 * when the key is -1 and updates when it is positive, but only after ActiveRecord_BeforeCommit
 * accepts the href, and the read and write checks resolve the page's wiki through the memoized
 * ixWiki property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Web;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Database;
using ObdaLor.Plugins;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa {
    [CodeGenerator("ActiveRecord", "WikiExternalLink")]
    internal class CWikiExternalLink : CMarshalByRefObject {    
        
        /// <summary>
        /// Memo state for ixWiki: the page key the cached value was computed for, and the cached
        /// wiki key itself; int.MinValue in either one marks a value not computed yet.
        /// </summary>
        private bool __ixWiki_memo_ixWikiPage_inited = false;        
        private int __ixWiki_memo_ixWikiPage;        
        private bool __ixWiki_memo_ixWiki_inited = false;        
        private int __ixWiki_memo_ixWiki;
        /// <summary>
        /// Primary key; -1 means the row is not stored yet, and Commit treats -1 as an insert and
        /// any positive value as an update.
        /// </summary>
        [ConvertToPropertyAttribute]
        [ProxyReadOnly]
        [ProxyRequireNone]
        private int m_ixWikiExternalLink;
        [ConvertToPropertyAttribute]
        private int m_ixWikiPage;
        [ConvertToPropertyAttribute]
        private string m_sHref;
        /// <summary>
        /// Together with ixWikiPage this flag is part of every filter in ListAll, SetFromLinks,
        /// Count and ActiveRecord_BeforeCommit.
        /// </summary>
        [ConvertToPropertyAttribute]
        private bool m_fToWikiPage;
        /// <summary>
        /// Set to true by Load(RecordSet) only when a row was actually read; ixWiki checks it
        /// before trusting the query fields.
        /// </summary>
        [@NonSerialized, XmlNonSerialized]
        private bool m_fLoaded;
        
        /// <summary>
        /// Record set of the current listing; MoveNext walks it and closes it once it runs out.
        /// </summary>
        [System.NonSerialized,
         XmlNonSerialized]
        private RecordSet rsList;
        
        /// <summary>
        /// True until the first MoveNext after a listing opens, so that call reads the row already
        /// under the cursor instead of skipping it.
        /// </summary>
        [System.NonSerialized,
         XmlNonSerialized]
        private bool bBeforeFirstItem;
        
        /// <summary>
        /// Every column of the last loaded row, keyed by lowercased name, including joined columns
        /// such as ixWiki.
        /// </summary>
        [@NonSerialized, ConvertToPropertyAttribute,
         XmlNonSerialized]        
        private WasabiDictionary<object> m_dictQueryFields;        
        
        /// <summary>
        /// A supplied record set wins and its current row is loaded; otherwise a key other than -1
        /// is loaded from the database, and null or -1 leaves an empty, unsaved object. Skipping
        /// Load for -1 matters because Load(-1) would fall back to a request parameter.
        /// </summary>
        internal CWikiExternalLink(int? ixWikiExternalLink = -1, RecordSet rs = null) {
            m_ixWikiExternalLink = -1;
            m_ixWikiPage = 0;
            m_fToWikiPage = false;
            m_fLoaded = false;
            rsList = null;
            
            bBeforeFirstItem = true;
            
            m_dictQueryFields = new WasabiDictionary<Object>();
            
            // Default arguments
            if (ixWikiExternalLink == null) ixWikiExternalLink = -1;
            if (rs == null) rs = null;
            if (rs != null)
            {
                Load(rs);
            }
            else
            {
                if (ixWikiExternalLink != -1)
                {
                    Load((int)ixWikiExternalLink);
                }
            }
            
        }
        
        /* 
            In order to implement this query-based property, we need to do a 
            query to find its value, so we should memo-ize it, otherwise we'll
            end up issuing a query every time it's accessed.
        */
        internal int ixWiki
        {
            get
            {
                int returnValue = 0;
                
                // Check to see if the memoization fields have been initialized.  If they haven't,
                // make sure they are.
                
                if (!__ixWiki_memo_ixWikiPage_inited)
                {
                    // Starting the remembered page key at int.MinValue makes it differ from any
                    // ordinary ixWikiPage, so the first read always fills the memo.
                    __ixWiki_memo_ixWikiPage = int.MinValue;            
                    __ixWiki_memo_ixWikiPage_inited = true;
                }
                
                if (!__ixWiki_memo_ixWiki_inited)
                {
                    __ixWiki_memo_ixWiki = int.MinValue;            
                    __ixWiki_memo_ixWiki_inited = true;
                }
                
                // If the key has changed, invalidate the memo

                if (this.ixWikiPage != __ixWiki_memo_ixWikiPage)
                {
                    // Example: after ixWiki was read for page 5, setting ixWikiPage to 7 clears
                    // the cached wiki here, so the next step computes it again for page 7.
                    __ixWiki_memo_ixWiki = int.MinValue;
                }
                
                // If memoization is needed (it's needed if it has not been memoized
                // and it's not been invalidated), do that now.
                
                if (__ixWiki_memo_ixWiki == int.MinValue)
                {
                    // Remember the key we used to memoize (in case we later want to invalidate)
                    // Note that if the entity is loaded, we don't have to query our own value.
                    
                    __ixWiki_memo_ixWikiPage = ixWikiPage;

                    // Reuses the ixWiki column joined in by FillQuery, but only if the loaded row
                    // had a value for it and its ixWikiPage still equals the current key; a
                    // changed key, or a left join that found no WikiPage row, sends control to the
                    // lookup below.
                    if (this.fLoaded && this.QueryField("ixWiki") != null && Conversion.NullToNegativeOne(this.QueryField("ixWikiPage")) == __ixWiki_memo_ixWikiPage)
                    {
                        __ixWiki_memo_ixWiki = Conversion.NullToNegativeOne(this.QueryField("ixWiki"));
                    }
                    else
                    {
                        // Separate lookup through CWikiPage, the query the memo exists to avoid
                        // repeating on every access.
                        __ixWiki_memo_ixWiki = CWikiPage.IxWikiForWikiPage(this.__ixWiki_memo_ixWikiPage);
                    }

                }
                
                returnValue = __ixWiki_memo_ixWiki;
                
                return returnValue;
            }            
        }
        
        
        public int ixWikiExternalLink {
            get
            {
                return m_ixWikiExternalLink;
            }
            set
            {
                m_ixWikiExternalLink = value;
            }
        }
        
        public int ixWikiPage {
            get
            {
                return m_ixWikiPage;
            }
            set
            {
                m_ixWikiPage = value;
            }
        }
        
        public string sHref {
            get
            {
                return m_sHref;
            }
            set
            {
                m_sHref = value;
            }
        }
        
        public bool fToWikiPage {
            get
            {
                return m_fToWikiPage;
            }
            set
            {
                m_fToWikiPage = value;
            }
        }
        
        public bool fLoaded {
            get
            {
                return m_fLoaded;
            }
            set
            {
                m_fLoaded = value;
            }
        }
        
        /// <summary>
        /// With no open listing the cursor counts as finished, so EOF is true before any List call.
        /// </summary>
        internal bool EOF {
            get {
                bool returnValue = false;
                
                returnValue = true;
                if (rsList == null)
                {
                    return returnValue;
                }
                
                returnValue = rsList.EOF;
                
                return returnValue;
            }
        }
        
        internal WasabiDictionary<Object> dictQueryFields {
            get
            {
                return m_dictQueryFields;
            }
            set
            {
                m_dictQueryFields = value;
            }
        }

        /// <summary>
        /// Opens a listing of every row with this object's ixWikiPage and fToWikiPage, so both must
        /// be set first; read the rows with MoveNext.
        /// </summary>
        internal bool ListAll()
        {
            CCmd oCmd = null;
            bool returnValue = false;
            
            oCmd = __Global.__Current.GetCmd("SELECT * FROM WikiExternalLink WHERE ixWikiPage = ? AND fToWikiPage = ?","II");
            oCmd.SetParam(1, ixWikiPage);
            oCmd.SetParam(2, fToWikiPage);

            returnValue = this.InternalList(oCmd.Execute());
            
            return returnValue;
        }       
        
        /// <summary>
        /// Replaces the stored rows for a page: fixes ixWikiPage and fToWikiPage = false on this
        /// object, deletes the existing rows for that pair, then saves each non-empty string as a
        /// new row.
        /// </summary>
        internal void SetFromLinks(int ixWikiPage, string[] rgsExternalLink)
        {
            CCmd oCmd = null;
            string sExternalLink = null;

            this.ixWikiPage = ixWikiPage;
            this.fToWikiPage = false;

            oCmd = __Global.__Current.GetCmd("DELETE FROM WikiExternalLink WHERE ixWikiPage = ? AND fToWikiPage = ?", "II");
            oCmd.SetParam(1, this.ixWikiPage);
            oCmd.SetParam(2, this.fToWikiPage);
            oCmd.ExecuteNonQuery();

            foreach (object sExternalLinkCT in rgsExternalLink)
            {
                sExternalLink = (string)sExternalLinkCT;
                if (Wasabi.Runtime.Strings.Len(sExternalLink) > 0)
                {
                    // Resetting the key to -1 before each Commit makes every entry an insert;
                    // otherwise the key written back by the previous insert would turn this into
                    // an update of that row. Commit can still skip an entry when
                    // ActiveRecord_BeforeCommit rejects it, such as a second copy of an href
                    // already saved in this loop.
                    this.ixWikiExternalLink = -1;
                    this.sHref = sExternalLink;
                    this.Commit();
                }
            }
        }
        
        /// <summary>
        /// Counts rows for the given page and flag without touching this object's fields; the flag
        /// is bound as an integer through IntFromBool.
        /// </summary>
        internal int Count(int ixWikiPage, bool fToWikiPage)
        {
            CSelectQuery oQuery = null;
            int returnValue = 0;

            oQuery = new CSelectQuery("WikiExternalLink");
            oQuery.AddSelect("COUNT(ixWikiExternalLink)");
            oQuery.AddWhere("ixWikiPage = @ixWikiPage");
            oQuery.AddWhere("fToWikiPage = @fToWikiPage");
            oQuery.SetParamInt("ixWikiPage", ixWikiPage);
            oQuery.SetParamInt("fToWikiPage", __Global.__Current.IntFromBool(fToWikiPage));

            returnValue = oQuery.GetCommand().ExecuteScalarInt32(0);

            return returnValue;

        }
        
        
        
        /// <summary>
        /// Gate run by Commit, where false stops the save. It refuses hrefs that IsExternal rejects
        /// and hrefs already stored, matched with LIKE, for the same page and flag. For example,
        /// committing the same external href twice for page 5 stores it once.
        /// </summary>
        internal bool ActiveRecord_BeforeCommit()
        {
            CCmd oCmd = null;
            bool returnValue = false;

            if (!IsExternal(sHref))
            {
                returnValue = false;
            }
            else
            {
                oCmd = __Global.__Current.GetCmd("SELECT COUNT(ixWikiExternalLink) FROM WikiExternalLink WHERE ixWikiPage = ? AND fToWikiPage = ? AND sHref LIKE ?", "IIS");
                oCmd.SetParam(1, ixWikiPage);
                oCmd.SetParam(2, fToWikiPage);
                oCmd.SetParam(3, sHref);

                returnValue = oCmd.ExecuteScalarInt32(0) == 0;
            }
            
            return returnValue;
        }
        
        /// <summary>
        /// Adds the standard columns, then left-joins WikiPage so each row also carries its page's
        /// ixWiki, which the ixWiki property and the permission checks read without another query.
        /// The left join keeps links whose page row is absent, with a null ixWiki.
        /// </summary>
        internal void FillQuery(CSelectQuery oQuery)
        {
            ActiveRecord_FillQuery(oQuery);

            oQuery.AddLeftJoin("WikiPage", "WikiPage.ixWikiPage = WikiExternalLink.ixWikiPage");
            oQuery.AddSelect("WikiPage.ixWiki as ixWiki");

		}
	
        public bool IsReadable() {
            return IsReadableByPerson(__Global.__Current.GetPersonID());
        }
        
        [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson(int ixPerson) {
            // An unsaved object (key below 1) is readable by anyone; otherwise the person needs
            // Read on the wiki that owns the page, and resolving ixWiki may cost a query.
            return ixWikiExternalLink < 1 || __Global.__Current.PersonHasPermission(ixPerson, ixWiki, ACLSection.Wiki, ACLRight.Read);
        }
        
        public bool IsWritable() {
            return IsWritableByPerson(__Global.__Current.GetPersonID());
        }
        
        [ProxyRequireCanSee("ixPerson")]
        public bool IsWritableByPerson(int ixPerson) {
            // Same rule as for reading, but with the Write right.
            return ixWikiExternalLink < 1 || __Global.__Current.PersonHasPermission(ixPerson, ixWiki, ACLSection.Wiki, ACLRight.Write);
        }

        /// <summary>
        /// Rejects queries built on another table because every column reference is qualified with
        /// WikiExternalLink; the aliases match the names Load(RecordSet) reads.
        /// </summary>
        internal void ActiveRecord_FillQuery(CSelectQuery query)
        {
            if (query.BaseTable != "WikiExternalLink")
            {
                throw new System.ArgumentException("Base table of query must be \"WikiExternalLink\"");
            }
            
            query.AddSelect("WikiExternalLink.ixWikiExternalLink AS ixWikiExternalLink");
            query.AddSelect("WikiExternalLink.ixWikiPage AS ixWikiPage");
            query.AddSelect("WikiExternalLink.sHref AS sHref");
            query.AddSelect("WikiExternalLink.fToWikiPage AS fToWikiPage");
        }
        
        /// <summary>
        /// Builds a fresh query with the columns and the WikiPage join but no filter; callers add
        /// WHERE, ORDER BY or a limit.
        /// </summary>
        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery queryReturnValue = null;
            CSelectQuery query = null;
            
            query = new CSelectQuery("WikiExternalLink");
            
            FillQuery(query);
            
            queryReturnValue = query;
            
            return queryReturnValue;
        }
        
        /// <summary>
        /// -1 means the key is taken from the request parameter ixWikiExternalLink; when that also
        /// gives -1, no query runs, and Load(null) leaves the object unloaded and returns false.
        /// </summary>
        internal bool Load(int ixWikiExternalLink)
        {
            Error oError = new Error();
            int ixTempWikiExternalLink = 0;
            CSelectQuery oQuery = null;
            
            CCmd oCmd = null;
            
            RecordSet rs = null;
            bool bCloseRecordSet = false;
            bool returnValue = false;
            
            try {
            
            // If the key has not been provided as a method parameter,
            // see if it's there in a URL parameter.

            ixTempWikiExternalLink = ixWikiExternalLink;
            if (ixTempWikiExternalLink == -1)
            {
                ixTempWikiExternalLink = __Global.__Current.IntRequest("ixWikiExternalLink");
            }
            
            if (ixTempWikiExternalLink != -1 && Information.IsNumeric(ixTempWikiExternalLink))
            {            
                oQuery = GetSelectQuery();
                oQuery.AddWhere("WikiExternalLink.ixWikiExternalLink = @WIKIEXTERNALLINK_ixWikiExternalLink");
                oQuery.SetParam("WIKIEXTERNALLINK_ixWikiExternalLink", ixTempWikiExternalLink, "I");
                
                oCmd = oQuery.GetCommand();
                
                rs = oCmd.Execute();
                bCloseRecordSet = true;
            }
            
            returnValue = Load(rs);
            
            } finally {
                // Only a record set opened here is closed; Load has already copied everything it
                // needs from it, query fields included.
                if (bCloseRecordSet)
                {
                    __Global.__Current.CloseRS(ref rs);
                }
            }
            
            return returnValue;
            
        }
        
        /// <summary>
        /// Copies the row under the cursor without advancing it. Null columns become 0, an empty
        /// string or false, and fToWikiPage is true for any nonzero value. On a null or exhausted
        /// set it returns false and clears fLoaded, leaving the other fields as they were.
        /// </summary>
        internal bool Load(RecordSet rs)
        {
            bool returnValue = false;

            returnValue = false;
            
            if (rs != null)
            {
                if (!rs.EOF)
                {
                    this.ixWikiExternalLink = Wasabi.Runtime.Conversion.CLng((object)rs["ixWikiExternalLink"].Value);
                    this.ixWikiPage = __Global.__Current.NullToZero(rs["ixWikiPage"]);
                    this.sHref = __Global.__Current.NullToBlank(rs["sHref"]);
                    this.fToWikiPage = 0 != __Global.__Current.NullToZero(rs["fToWikiPage"]);
                    this.LoadQueryFields(rs);
                    
                    returnValue = true;
                    fLoaded = true;
                    
                    return returnValue;
                }
            }

            fLoaded = false;
            
            return returnValue;
        }
        
        [ProxyRequireWrite]
        [ProxyForceReload]
        public bool Commit()
        {
            return this.Commit(CacheClear.All);
        }
        
        /// <summary>
        /// Save flow: validate the key, ask ActiveRecord_BeforeCommit, open a keyset on the row,
        /// add or update it, write it through UpdateRS with the given cache-clear level, and read
        /// back the new key after an insert.
        /// </summary>
        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool returnValue = false;
            bool bInsert = false;
            CCmd oCmd = null;
            RecordSet rs = null;
            string sError = null;
            
            // Example: a key of 0 or -5 throws here, -1 inserts, and 12 updates row 12.
            if (Wasabi.Runtime.Conversion.CLng(ixWikiExternalLink) < 1 && Wasabi.Runtime.Conversion.CLng(ixWikiExternalLink) != -1)
            {
                throw new System.ArgumentOutOfRangeException("ixWikiExternalLink must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            
            // Set default return value to false
            
            returnValue = false;
            
            if (!ActiveRecord_BeforeCommit())
            {
                return returnValue;
            }

            oCmd = __Global.__Current.GetCmd("SELECT * FROM WikiExternalLink WHERE ixWikiExternalLink = ?","I");
            oCmd.SetParam(1, this.ixWikiExternalLink);
            // For a key of -1 this query finds no row and serves only as the target of AddNew.
            rs = oCmd.ExecuteKeyset();
            
            if (Wasabi.Runtime.Conversion.CLng(ixWikiExternalLink) == Wasabi.Runtime.Conversion.CLng(-1))
            {
                rs.AddNew();
                bInsert = true;
            }
            else
            {
                // A positive key with no row, for instance one deleted in the meantime, closes the
                // set and throws instead of inserting.
                if (rs.EOF)
                {
                    // We're trying to commit an update to a record that does not exist; we must be committing a deleted item.

                    __Global.__Current.CloseRS(ref rs);
                    
                    sError = string.Format("ixWikiExternalLink={0} does not exist.", ixWikiExternalLink);
                    throw new System.ArgumentOutOfRangeException(sError);
                }
            }
            
            rs["ixWikiPage"].Value = ixWikiPage;
            rs["sHref"].Value = sHref;
            // The flag is stored as 1 or 0.
            rs["fToWikiPage"].Value = __Global.__Current.nIif(fToWikiPage, 1, 0);
            
            __Global.__Current.UpdateRS(rs, nCacheClearLevel);
            
            // If it's new, we need to get back the ix.
            
            if (bInsert)
            {
                // Writing the new key back means a second Commit on this object updates the row
                // just inserted.
                ixWikiExternalLink = __Global.__Current.GetJustInsertedIx(rs, "ixWikiExternalLink");
            }
            
            __Global.__Current.CloseRS(ref rs);
            
            returnValue = true;

            return returnValue;
        }
        
        [ProxyRequireWrite]
        public bool Delete()
        {
            CCmd oCmd = null;
            bool returnValue = false;
            
            returnValue = false;
            
            // Removes the row with the current key; the object's fields are left as they were, so
            // ixWikiExternalLink still holds the deleted key.
            oCmd = __Global.__Current.GetCmd("DELETE FROM WikiExternalLink WHERE ixWikiExternalLink = ?","I");
            oCmd.SetParam(1, ixWikiExternalLink);
            oCmd.ExecuteNonQuery(); // returns value we don't need
            
            return returnValue;
        }
        
        /// <summary>
        /// sConditions is a raw WHERE fragment and sOrderBy a raw ORDER BY fragment; a blank or
        /// null value adds nothing. No named parameters or limit are passed.
        /// </summary>
        internal bool List(string sConditions = "", string sOrderBy = "")
        {            
            bool returnValue = false;

            if (null == sConditions) sConditions = "";
            if (null == sOrderBy) sOrderBy = "";
            
            returnValue = ListNow(sOrderBy, sConditions, null, null);

            return returnValue;
        }
        internal bool List(CSelectQuery query)
        {
            return this.InternalList(query.GetCommand().Execute());
        }
        /// <summary>
        /// A cLimit of null, -1 or 0 means no limit; only a positive value sets Limit. Each
        /// CNamedQueryParam is bound on the query, so sConditions can refer to it by name.
        /// </summary>
        internal bool ListNow(
            string sOrderBy = "", 
            string sConditions = "", 
            ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams = null, int? cLimit = -1)
        {
            CSelectQuery oQuery = null;
              
            CNamedQueryParam oParam = null;
            bool returnValue = false;

            if (null == sOrderBy) sOrderBy = "";
            if (null == sConditions) sConditions = "";
            if (null == rgNamedParams) rgNamedParams = null;
            if (cLimit == null) cLimit = -1;

            returnValue = false;            
            
            oQuery = GetSelectQuery();            
            
            if (cLimit > 0)
            {
                oQuery.Limit = cLimit.Value;
            }
            
            if (Wasabi.Runtime.Strings.Len(sConditions) > 0)
            {
                oQuery.AddWhere(sConditions);
            }
            
            if (Wasabi.Runtime.Strings.Len(sOrderBy) > 0)
            {
                oQuery.AddOrderBy(sOrderBy);
            }
            
            if (rgNamedParams != null)
            {
                foreach (object oParamCT in rgNamedParams) {
                    oParam = (CNamedQueryParam)oParamCT;
                    oQuery.SetParam(oParam);
                }
            }
            
            returnValue = List(oQuery);
            
            return returnValue;
        }

        /// <summary>
        /// Every listing path ends here: the set becomes rsList and the cursor goes back to "before
        /// first", so the next MoveNext starts with the current row.
        /// </summary>
        private bool InternalList(RecordSet rs)
        {
            bool returnValue = false;

            rsList = rs;
            bBeforeFirstItem = true;
            returnValue = true;

            return returnValue;
        }
        
        /// <summary>
        /// Use as List, then while (MoveNext()) read this object's fields. The first call loads the
        /// row that is already current, and later calls advance first; rows that Load rejects are
        /// skipped. With no listing open, or once the rows run out, it returns false, closing the
        /// set in the second case, so callers that stop early should call CloseList.
        /// </summary>
        internal bool MoveNext() {
            bool returnValue = false;
            
            returnValue = false;

            if (rsList == null)
            {
                return returnValue;
            }
            
            if (!rsList.EOF)
            {
                if (bBeforeFirstItem)
                {
                    bBeforeFirstItem = false;
                }
                else
                {
                    rsList.MoveNext();
                }
                
                for (; !rsList.EOF;  rsList.MoveNext())
                {
                    if (Load(rsList))
                    {
                        returnValue = true;
                        return returnValue;
                    }
                }
            }

            __Global.__Current.CloseRS(ref rsList);
            
            return returnValue;
        }

        /// <summary>
        /// Closes the listing for callers that leave a MoveNext loop before it ends.
        /// </summary>
        internal void CloseList() {
            
            __Global.__Current.CloseRS(ref rsList);
        }
        
        /// <summary>
        /// Wraps this entity as a plugin proxy through WrapWithProxy.
        /// </summary>
        internal ObdaLor.DrataRa.Plugins.Entity.CWikiExternalLink GetProxy() {
            return WrapWithProxy(this);
        }
        
        /// <summary>
        /// Rebuilds the dictionary rather than merging into it, so columns from an earlier row
        /// never linger; names are lowercased, which makes QueryField lookups ignore case.
        /// </summary>
        internal void LoadQueryFields(RecordSet rs)
        {
            Field oField = null;
            
            dictQueryFields = new WasabiDictionary<Object>();

            foreach (object oFieldCT in rs.Fields) {
                oField = (Field)oFieldCT;
                dictQueryFields[Wasabi.Runtime.Strings.LCase(oField.Name)] = oField.ValueOrNull;
            }
        }
        
        /// <summary>
        /// Same as the record-set version but from a plain dictionary, with keys converted to
        /// strings and lowercased.
        /// </summary>
        internal void LoadQueryFields(IDictionary dict)
        {
            DictionaryEntry oDictionaryEntry = new DictionaryEntry(); 
            
            dictQueryFields = new WasabiDictionary<Object>();

            foreach (object oDictionaryEntryCT in dict)
            {
                oDictionaryEntry = (DictionaryEntry)oDictionaryEntryCT;
                dictQueryFields[Wasabi.Runtime.Strings.LCase(Wasabi.Runtime.Conversion.CStr(oDictionaryEntry.Key))] = oDictionaryEntry.Value;
            }
        }
        
        [ProxyRequireIgnore]
        public object QueryField(string sFieldName)
        {
            // Lowercasing matches what LoadQueryFields stored; for example, QueryField("IXWIKI")
            // reads the "ixwiki" entry.
            return dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
        }
        
        /// <summary>
        /// An href counts as external only if it begins with a protocol, neither it nor the current
        /// request URL prefix starts with the other, and it has no case-insensitive match for
        /// "/default.asp". A relative path, for example, fails at the first test.
        /// </summary>
        internal static bool IsExternal(string sHref)
        {
            RegExp rePattern = null;
            bool returnValue = false;

            if (!__Global.__Current.StartsWithProtocol(sHref))
            {
                returnValue = false;
            }
            else if (__Global.__Current.StartsWith(sHref, __Global.__Current.GetURLPrefixRequest()))
            {
                returnValue = false;
            }
            else if (__Global.__Current.StartsWith(__Global.__Current.GetURLPrefixRequest(), sHref))
            {
                returnValue = false;
            }
            else
            {
                    rePattern = new RegExp();
                    rePattern.IgnoreCase = true;
                    rePattern.Pattern = "/default\\.asp";
                    returnValue = !rePattern.Test(sHref);
            }
            
            return returnValue;
        }
               
        /// <summary>
        /// Lists into independent objects in one call; the local iterator is read to the end, so
        /// MoveNext closes its record set.
        /// </summary>
        internal static ArrayList ListArray(string sConditions = "", string sOrderBy = "")
        {
            CWikiExternalLink oIterator = null;
            ArrayList arrayReturnValue = null;
            
            if (null == sConditions) sConditions = "";
            if (null == sOrderBy) sOrderBy = "";
            
            oIterator = new CWikiExternalLink();
            oIterator.ListNow(sOrderBy, sConditions, null, null);
             
           arrayReturnValue = InternalListArray(oIterator);
            
           return arrayReturnValue;            
        }

        internal static ArrayList ListArray(CSelectQuery query)
        {
            CWikiExternalLink oIterator = null;
            ArrayList arrayReturnValue = null;
            
            oIterator = new CWikiExternalLink();
            oIterator.List(query);
            
            arrayReturnValue = InternalListArray(oIterator);

            return arrayReturnValue;
        }

        /// <summary>
        /// MoveNext already loads the iterator; each element is a separate new object loaded from
        /// the same current row, so entries share no state with the iterator or with each other.
        /// </summary>
        private static ArrayList InternalListArray(CWikiExternalLink iterator)
        {
            ArrayList arr = null;
            CWikiExternalLink oWikiExternalLink = null;
            ArrayList arrayReturnValue = null;

            arr = new ArrayList();
            
            while(iterator.MoveNext())
            {
                oWikiExternalLink = new CWikiExternalLink();
                if (oWikiExternalLink.Load(iterator.rsList))
                {
                    arr.Add(oWikiExternalLink);
                }
            }

            arrayReturnValue = arr;

            return arrayReturnValue;
        }
        
        /// <summary>
        /// Readable and writable flags are evaluated once, for the current person, when the proxy
        /// is built.
        /// </summary>
        internal static ObdaLor.DrataRa.Plugins.Entity.CWikiExternalLink WrapWithProxy(CWikiExternalLink entity) {
            return new ObdaLor.DrataRa.Plugins.Entity.CWikiExternalLink(
                                entity, 
                                entity.IsReadable(),
                                entity.IsWritable());                         
        }
    }
}
