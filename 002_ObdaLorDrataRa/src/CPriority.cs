/*
 * Loads, edits, inserts, deletes and lists rows of the Priority table, and writes them as XML to
 * the current response. Single rows come in through `Load(int)` or `Load(RecordSet)`, which fill
 * the id, name, default flag and a dictionary of every returned column. Listing keeps an open
 * recordset in `rsList`, so `List`/`ListNow` must run before repeated `MoveNext` calls, each of
 * which reloads this same instance. `ListArray` drains such a listing into separate entities. Read
 * access follows the person's right to see cases, write access requires an admin.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DateTime;
using ObdaLor.AppDomainTools;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Entity;
#pragma warning disable 1591
// ---------------------- CPriority ----------------------
namespace ObdaLor.DrataRa {
    [CodeGenerator("xmlserializable", "priority")]
    [AlsoExistsOnClient]
    [CodeGenerator("activerecord", "Priority")]
    internal class CPriority : CMarshalByRefObject, IPermissionable, IXmlSerializable {
        /// <summary>
        /// Field names written when `XmlSerialize` gets no list; the constructor sets them to the
        /// id and name, so `fDefault` is only written when asked for by name.
        /// </summary>
        string[] DefaultXmlFields;

        /// <summary>
        /// -1 marks an entity that has no row yet; `Commit` inserts when it sees -1 and updates for
        /// any positive id.
        /// </summary>
        [ProxyRequireNone()] [ProxyReadOnly()] [ConvertToProperty()]private int m_ixPriority;
        [ConvertToProperty()][ProxyNameField("FB_PRIORITY")]private string m_sPriority;
        [ConvertToProperty()]private bool m_fDefault;
        [XmlNonSerialized]
        [@NonSerialized]bool m_fLoaded;
        [XmlNonSerialized]
        [@NonSerialized]RecordSet rsList = null;
        [XmlNonSerialized]
        [@NonSerialized]bool bBeforeFirstItem = true;
        [XmlNonSerialized]
        [@NonSerialized]
        [ConvertToProperty()]WasabiDictionary < object > m_dictQueryFields = new WasabiDictionary<object> ();

        /// <summary>
        /// A given recordset wins over the id. A null id becomes -1, and with neither argument
        /// nothing is loaded, leaving a blank entity (-1, "", false) fit for inserting through
        /// `Commit` or for driving a listing.
        /// </summary>
        internal CPriority (int? ixPriority, RecordSet rs) {
            DefaultXmlFields = new string[] {"ixPriority", "sPriority"};
            m_ixPriority = -1;
            m_sPriority = "";
            m_fDefault = false;
            m_fLoaded = false;
            if (!ixPriority.HasValue) {
                ixPriority = -1;
            }
            if (null == rs) {
                rs = null;
            }
            if (null != rs) {
                Load(rs);
            }
            else {
                if (ixPriority.Value != -1) {
                    Load(ixPriority.Value);
                }
            }
        }

        // -------------------------------------------------------------
        // PROPERTIES (now with get; and set;)
        // -------------------------------------------------------------
        public int ixPriority { get {return m_ixPriority;} set {m_ixPriority = value;} }
        public string sPriority { get {return m_sPriority;} set {m_sPriority = value;} }
        public bool fDefault { get {return m_fDefault;} set {m_fDefault = value;} }
        public bool fLoaded { get {bool _ = false; _ = m_fLoaded; return _;} set {m_fLoaded = value;} }
        /// <summary>
        /// True when no listing is open; otherwise mirrors the recordset's end flag.
        /// </summary>
        internal bool EOF { get {bool _ = false; _ = true; if (null == rsList) {} else _ = rsList.EOF; return _;} }
        internal WasabiDictionary < object > dictQueryFields { get {return m_dictQueryFields;} set {m_dictQueryFields = value;} }

        // -------------------------------------------------------------
        // Utilities
        // -------------------------------------------------------------

        internal bool LoadByName (string sPriority) {
            CCmd Cmd = null;
            RecordSet Rs = null;
            bool LoadByName = false;
            LoadByName = false;
            Cmd = __Global.__Current.GetCmd( "SELECT ixPriority " + "  FROM Priority " + " WHERE sPriority = ? " + " ORDER BY ixPriority DESC", "S");
            Cmd.SetParam(1, sPriority);
            Rs = Cmd.Execute();
            if (!Rs.EOF) {
                LoadByName = Load((int) Rs["ixPriority"].Value);
            }
            __Global.__Current.CloseRS(ref Rs);
            return LoadByName;
        }

        // -------------------------------------------------------------
        // Stored Procedures
        // -------------------------------------------------------------
        internal bool Modify(string sNewPriority, ref string sError) {
            CCmd Cmd = null;
            bool fSuccess = false;
            fSuccess = false;
            sNewPriority = Wasabi.Runtime.Strings.Trim(sNewPriority);
            if (Wasabi.Runtime.Strings.Len(sNewPriority) > 255) {
                sNewPriority = Wasabi.Runtime.Strings.Left(sNewPriority, 255);
            }
            if (0 == Wasabi.Runtime.Strings.Len(sNewPriority)) {
                sError = __Global.__Current.FB_PRIORITY_LABEL_MUST_EXIST;
            }
            else {
                Cmd = __Global.__Current.GetCmd( "UPDATE Priority " + " SET " + "  sPriority = ? " + " WHERE ixPriority = ?", "SI");
                Cmd.SetParam(1, sNewPriority);
                Cmd.SetParam(2, ixPriority);
                Cmd.ExecuteNonQuery();
                sPriority = sNewPriority;
                fSuccess = true;
            }
            return fSuccess;
        }

        // -------------------------------------------------------------
        // Permissions
        // -------------------------------------------------------------

        public bool IsReadable () {
            // Checks the person of the current request; `IsWritable` below does the same for
            // writes.
            return IsReadableByPerson(__Global.__Current.GetPersonID());
        }

        [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson (int ixPerson) {
            // Any person allowed to see cases may read priorities.
            return __Global.__Current.CanSeeCases(ixPerson);
        }

        public bool IsWritable () {
            return IsWritableByPerson(__Global.__Current.GetPersonID());
        }

        [ProxyRequireCanSee("ixPerson")]
        public bool IsWritableByPerson (int ixPerson) {
            // Only admins may change priorities; `WrapWithProxy` passes this result on to the
            // proxy.
            return __Global.__Current.IsAdmin(ixPerson);
        }

        // -------------------------------------------------------------
        // GetSelectQuery()
        // -------------------------------------------------------------
        internal void FillQuery (CSelectQuery query) {
            // Guards against filling a query built on another table, which would make the column
            // aliases below meaningless.
            if (query.BaseTable != "Priority") {
                throw new System.ArgumentException("Base table of query must be \"Priority\"");
            }

            // The aliases match the names `Load(RecordSet)` reads back.
            query.AddSelect("Priority.ixPriority AS ixPriority");
            query.AddSelect("Priority.sPriority AS sPriority");
            query.AddSelect("Priority.fDefault AS fDefault");
        }

        internal CSelectQuery GetSelectQuery () {
            CSelectQuery _ = null;
            CSelectQuery query = null;
            query = new CSelectQuery("Priority");
            FillQuery(query);
            _ = query;
            return _;
        }

        // -------------------------------------------------------------
        // GENERIC FUNCTIONS
        // -------------------------------------------------------------
        [AlsoExistsOnClient()]
        internal bool Load(int ixPriority) {
            Error Errors = new Error();
            int Local_ixPriority = 0;
            CSelectQuery Query = null;
            CCmd Cmd = null;
            RecordSet Rs = null;
            bool RecordSetOpen = false;
            bool Load = false;
            try {
                Load = false;
                Local_ixPriority = ixPriority;
                if (Local_ixPriority == -1) {
                    Local_ixPriority = __Global.__Current.IntRequest("ixPriority");
                }
                if (Local_ixPriority != -1 && Information.IsNumeric(Local_ixPriority)) {
                    Query = GetSelectQuery();
                    Query.AddWhere("Priority.ixPriority = @PRIORITY_ixPriority");
                    Query.SetParam("PRIORITY_ixPriority", Local_ixPriority, "I");
                    Cmd = Query.GetCommand();
                    Rs = Cmd.Execute();
                    RecordSetOpen = true;
                }
                Load = this.Load(Rs);
            }
            finally {
                if (RecordSetOpen) {
                    __Global.__Current.CloseRS(ref Rs);
                }
            }
            return Load;
        }

        /// <summary>
        /// Reads only the current row and never advances the recordset. On null or EOF it clears
        /// `fLoaded` but keeps the earlier field values. A NULL name becomes "" and a NULL default
        /// flag becomes false.
        /// </summary>
        internal bool Load(RecordSet rs) {
            bool Load = false;
            Load = false;
            if (null != rs) {
                if (!rs.EOF) {
                    ixPriority = Conversion.CLng(rs["ixPriority"].Value);
                    sPriority = __Global.__Current.NullToBlank(rs["sPriority"]);
                    fDefault = (0 != __Global.__Current.NullToZero(rs["fDefault"]));
                    LoadQueryFields(rs);
                    Load = true;
                    fLoaded = true;
                }
                else {
                    fLoaded = false;
                }
            }
            else {
                fLoaded = false;
            }
            return Load;
        }

        [ProxyRequireWrite()]
        [ProxyForceReload()]
        public bool Commit () {
            // Clears every cache level after writing.
            return Commit(CacheClear.All);
        }

        /// <summary>
        /// Inserts when the id is -1 and updates when it is positive. Ids of 0 or other negatives
        /// throw before any query. For an update of id 7 with no such row, the recordset is closed
        /// and "ixPriority=7 does not exist." is thrown.
        /// </summary>
        internal bool Commit(CacheClear nCacheClearLevel) {
            bool fSuccess = false;
            CCmd Cmd = null;
            RecordSet Rs = null;
            string sMessage = null;
            bool RecordSetOpen = false;
            if (Conversion.CLng(ixPriority) < 1 && Conversion.CLng(ixPriority) != -1) {
                throw new System.ArgumentOutOfRangeException("ixPriority must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }

            RecordSetOpen = false;
            fSuccess = false;
            Cmd = __Global.__Current.GetCmd( "SELECT * FROM Priority " + "WHERE ixPriority = ?", "I");
            Cmd.SetParam(1, ixPriority);
            // A keyset recordset is used so the row can be edited or added and saved through
            // `UpdateRS`; for -1 the select matches nothing and only serves as the target of
            // `AddNew`.
            Rs = Cmd.ExecuteKeyset();
            if (Conversion.CLng(ixPriority) == Conversion.CLng(-1) ) {
                Rs.AddNew();
                fSuccess = true;
            }
            else {
                if (Rs.EOF) {
                    __Global.__Current.CloseRS(ref Rs);
                    string format = "ixPriority={0} does not exist.";
                    object[] args = new object[1];
                    args[0] = ixPriority;
                    sMessage = String.Format(format, args);
                    throw new System.ArgumentOutOfRangeException(sMessage);
                }
            }

            Rs["sPriority"].Value = sPriority;
            Rs["fDefault"].Value = __Global.__Current.nIif(fDefault, 1, 0);
            __Global.__Current.UpdateRS(Rs, nCacheClearLevel);
            // At this point `fSuccess` only means an insert happened, so the new id is read back
            // into `ixPriority`.
            if (fSuccess) {
                ixPriority = __Global.__Current.GetJustInsertedIx(Rs, "ixPriority");
            }
            __Global.__Current.CloseRS(ref Rs);
            RecordSetOpen = true;
            // The return value is reassigned here, so any path that reaches this line returns
            // true, update or insert.
            fSuccess = RecordSetOpen;
            return fSuccess;
        }

        [ProxyRequireWrite()]
        public bool Delete () {
            CCmd Cmd = null;
            bool Delete = false;
            Delete = false;
            // Only the database row is removed; the fields in memory keep their values, including
            // the deleted id.
            Cmd = __Global.__Current.GetCmd( "DELETE FROM Priority " + "WHERE ixPriority = ?", "I");
            Cmd.SetParam(1, ixPriority);
            Cmd.ExecuteNonQuery();
            // Delete returns true once the DELETE statement has run.
            Delete = true;
            return Delete;
        }

        // -------------------------------------------------------------
        // LIST Prototypes
        // -------------------------------------------------------------
        internal bool List(string sConditions = "", string sOrderBy = "") {
            bool List = false;

            if (null == sConditions) {
                sConditions = "";
            }
            if (null == sOrderBy) {
                sOrderBy = "";
            }

            List = ListNow(sOrderBy, sConditions);
            return List;
        }

        internal bool List (CSelectQuery query) {
            // Runs the query at once and stores the recordset as the current listing.
            return InternalList(query.GetCommand().Execute());
        }

        /// <summary>
        /// `sConditions` is raw SQL added as a WHERE clause, and `sOrderBy` is given without "ORDER
        /// BY". A null or non-positive `cLimit` means no limit. Named parameters bind placeholders
        /// used in the conditions; for example, "fDefault = 1" with limit 5 lists at most five
        /// default priorities.
        /// </summary>
        internal bool ListNow (string sOrderBy = "", string sConditions = "", CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)  {
            CSelectQuery Query = null;
            CNamedQueryParam Param = null;
            bool ListNow = false;
            if (null == sOrderBy) {
                sOrderBy = "";
            }
            if (null == sConditions) {
                sConditions = "";
            }
            if (null == rgNamedParams) {
                rgNamedParams = null;
            }
            if (!cLimit.HasValue) {
                cLimit = -1;
            }

            ListNow = false;
            Query = GetSelectQuery();
            if (cLimit.Value > 0) {
                Query.Limit = cLimit.Value;
            }

            if (Strings.Len(sConditions) > 0) {
                Query.AddWhere(sConditions);
            }

            if (Strings.Len(sOrderBy) > 0) {
                Query.AddOrderBy(sOrderBy);
            }

            // if we have any named parameters, set those now
            if (rgNamedParams != null) {
                foreach (CNamedQueryParam Param_loopVariable in rgNamedParams) {
                    Param = Param_loopVariable;
                    Query.SetParam(Param);
                }
            }

            ListNow = List(Query);
            return ListNow;
        }

        internal int Count (string sConditions = "", CSelectQuery query = null) {
            int _ = 0;
            if (null == sConditions) {
                sConditions = "";
            }
            // A caller's query is used as given, and the conditions below are added to that same
            // object.
            if (null == query) {
                // can be overridden by already created query.
                query = GetSelectQuery();
            }

            if (Strings.Len(sConditions) > 0) {
                query.AddWhere(sConditions);
            }

            // Runs a count over the query rather than opening a listing, so `rsList` is untouched.
            _ = query.Count();
            return _;
        }

        private bool InternalList (RecordSet rs) {
            bool InternalList = false;
            // Resets the first-item flag so a new listing starts at its first row.
            rsList = rs;
            bBeforeFirstItem = true;
            InternalList = true;
            return InternalList;
        }

        /// <summary>
        /// The first call loads the current row without moving; later calls advance first. Rows
        /// that fail to load are skipped. At the end the list is closed and false returned. With
        /// two rows: call one loads row 1, call two moves and loads row 2, call three hits EOF,
        /// closes and returns false.
        /// </summary>
        internal bool MoveNext () {
            bool MoveNext = false;
            MoveNext = false;
            if (null == rsList) {
            }
            else {
                if (!rsList.EOF) {
                    if (bBeforeFirstItem) {
                        bBeforeFirstItem = false;
                    }
                    else {
                        rsList.MoveNext();
                    }

                    while (!rsList.EOF) {
                        if (this.Load(rsList)) {
                            MoveNext = true;
                            return MoveNext;
                        }
                        rsList.MoveNext();
                    }
                }

                __Global.__Current.CloseRS(ref rsList);
            }

            return MoveNext;
        }

        internal void CloseList () {
            // Lets callers stop before the end without leaving the recordset open.
            __Global.__Current.CloseRS(ref rsList);
        }

        // return a proxied version of this entity
        internal ObdaLor.DrataRa.Plugins.Entity.CPriority GetProxy () {
            // The proxy gets read and write flags computed for the current person at this moment.
            return WrapWithProxy(this);
        }

        // -------------------------------------------------------------
        // QueryField functions
        // -------------------------------------------------------------

        /// <summary>
        /// Load the query fields dictionary with all fields from this query.
        /// </summary>
        /// <param name="rs">Recordset containing query results.</param>
        internal void LoadQueryFields (RecordSet rs) {
            Field fld = null;
            dictQueryFields = new WasabiDictionary<object> ();
            foreach (Field fld_loopVariable in rs.Fields) {
                fld = fld_loopVariable;
                dictQueryFields[Strings.LCase(fld.Name)] = fld.ValueOrNull;
            }
        }

        /// <summary>
        /// Load the query fields dictionary with all fields from this query.
        /// </summary>
        /// <param name="dict">Dictionary containing query results.</param>
        internal void LoadQueryFields (IDictionary dict) {
            // Same as the recordset form, with keys turned into strings before lower-casing.
            DictionaryEntry kvp = new DictionaryEntry();
            dictQueryFields = new WasabiDictionary<object> ();
            foreach (DictionaryEntry kvp_loopVariable in dict) {
                kvp = kvp_loopVariable;
                dictQueryFields[Strings.LCase(Conversion.CStr(kvp.Key))] = kvp.Value;
            }
        }

        /// <summary>
        /// Look up a query field by name.
        /// </summary>
        /// <param name="sFieldName">Name of the query field. Not case-sensitive.</param>
        /// <returns>The value of the query field.</returns>
        [ProxyRequireIgnore()]
        public object QueryField(string sFieldName)
        {
            // Lower-cases the name to match the keys stored by `LoadQueryFields`.
            return dictQueryFields[Strings.LCase(sFieldName)];
        }
                
        // -------------------------------------------------------------
        // XML Serialization
        // -------------------------------------------------------------
        [Picture()]
        internal void XmlSerialize(string[] rgFieldNames = null) {
            IXmlSerializable This = null;
            if (null == rgFieldNames) {
                rgFieldNames = null;
            }

            This = this;
            // Goes through the interface, where the default field list and the XML writing live.
            This.XmlSerialize(rgFieldNames);
        }

        void IXmlSerializable.XmlSerialize () {
            this.XmlSerialize(null);
        }

        [Picture()]
        void IXmlSerializable.XmlSerialize(string[] rgFieldNames = null) {
            WasabiDictionary<bool> dictFieldsSerialized = null;
            string sField = null;
            if (null == rgFieldNames) {
                rgFieldNames = null;
            }

            if (null == rgFieldNames) {
                rgFieldNames = DefaultXmlFields;
            }

            __Global.__Current.Response.Write("<priority>");
            dictFieldsSerialized = new WasabiDictionary<bool> ();
            foreach (string sField_loopVariable in rgFieldNames) {
                sField = sField_loopVariable;
                // Names already written are recorded, so a list like ["sPriority", "sPriority"]
                // writes the element once.
                if (!dictFieldsSerialized[sField]) {
                    dictFieldsSerialized[sField] = true;
                    switch(sField)
                    {
                        case "DefaultXmlFields":
                            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("DefaultXmlFields", DefaultXmlFields));
                            break;
                        case "ixPriority":
                            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPriority", ixPriority));
                            break;
                        case "sPriority":
                            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sPriority", sPriority));
                            break;
                        case "fDefault":
                            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fDefault", fDefault));
                            break;
                    }

                }
            }

            __Global.__Current.Response.Write("</priority>");
        }

        /// <summary>
        /// List items in this table in array form.
        /// </summary>
        /// <param name="sConditions">Conditions to apply to this list.</param>
        /// <param name="sOrderBy">SQL to order the table by. Do not include "order by". Useful for sorting by built-in functions like BIG_FIRST_COLUMN.</param>
        /// <returns>A list of entities matching the specified criteria</returns>
        internal static ArrayList ListArray (string sConditions = "", string sOrderBy = "") {
            CPriority iterator = null;
            ArrayList _ = null;
            if (null == sConditions) {
                sConditions = "";
            }
            if (null == sOrderBy) {
                sOrderBy = "";
            }

            iterator = new CPriority(null, null);
            iterator.ListNow(sOrderBy, sConditions);
            _ = InternalListArray(iterator);
            return _;
        }

        /// <summary>
        /// List items in this table in array form.
        /// </summary>
        /// <param name="query">The query to filter our list results by (this query must be
        /// already configured and ready for building into a command)</param>
        /// <returns>A list of entities matching the specified criteria</returns>
        internal static ArrayList ListArray (CSelectQuery query) {
            CPriority iterator = null;
            ArrayList _ = null;
            iterator = new CPriority(null, null);
            iterator.List(query);
            _ = InternalListArray(iterator);
            return _;
        }

        /// <summary>
        /// List items in this table in array form, backend.
        /// </summary>
        private static ArrayList InternalListArray (CPriority iterator) {
            ArrayList _ = null;
            CPriority entity = null;
            ArrayList list = null;
            list = new ArrayList();
            while (iterator.MoveNext()) {
                entity = new CPriority(null, null);
                if (entity.Load(iterator.rsList)) {
                    list.Add(entity);
                }
            }

            _ = list;
            return _;
        }
        
        /// wrap this entity with a proxy object
        internal static ObdaLor.DrataRa.Plugins.Entity.CPriority WrapWithProxy(CPriority entity) {
            return new ObdaLor.DrataRa.Plugins.Entity.CPriority( entity,
                                          entity.IsReadable(),
                                          entity.IsWritable(),
                                          null);
        }
    }
}
