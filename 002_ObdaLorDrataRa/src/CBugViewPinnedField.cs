/*
 * Maps rows of the BugViewPinnedField table, each pairing a person, a plugin and a field name,
 * onto objects that can load, save, delete and iterate over those rows. One row is loaded by its
 * id, or by its person, field and plugin triple; Commit inserts when the id is -1 and otherwise
 * updates the existing row. Listing opens a recordset into rsList, and each MoveNext loads the
 * next row into the same object, closing the recordset once the rows run out. Every load also
 * copies all selected columns of the row into dictQueryFields under lowercased names, so
 * QueryField can read columns beyond the four mapped ones. PinForPerson inserts one row per key of
 * a dictionary, using a helper to split each key into a field and a plugin.
 */
using System;
using ObdaLor.DrataRa.Database;
namespace ObdaLor.DrataRa
{
    /// <summary>
    /// An id of -1 marks an object not yet stored; Commit turns that into an insert and then stores
    /// the new id here, and a positive id means Commit updates that row.
    /// </summary>
    [Wasabi.Runtime.CodeGenerator("ActiveRecord", "BugViewPinnedField")]
    class CBugViewPinnedField
    {
        // fixed fields
        [Wasabi.Runtime.ConvertToProperty()]
        [ProxyReadOnly()] 
        [ProxyRequireNone()]
        private int m_ixBugViewPinnedField = -1;

        // required fields
        [Wasabi.Runtime.ConvertToProperty()]
        private int m_ixPerson = 0;

        /// <summary>
        /// Starts at -1 until it is set or loaded; Commit writes whatever value this holds.
        /// </summary>
        [Wasabi.Runtime.ConvertToProperty()]
        private int m_ixPlugin = -1;

        /// <summary>
        /// Null until set or loaded; Load replaces a null column with a blank through NullToBlank,
        /// but Commit writes this value as it is.
        /// </summary>
        [Wasabi.Runtime.ConvertToProperty()]
        private string m_sField;

        // helper fields
        [XmlNonSerialized()]
        [NonSerialized()]
        private bool m_fLoaded = false;

        /// <summary>
        /// The open recordset of a listing. InternalList sets it, and MoveNext closes it when the
        /// rows run out, as does CloseList.
        /// </summary>
        [System.NonSerialized()]
        [XmlNonSerialized()]
        private Wasabi.Runtime.ADO.RecordSet rsList = null;

        /// <summary>
        /// True until the first MoveNext after a listing opens, so that call loads the row the
        /// cursor already points at instead of skipping it.
        /// </summary>
        [System.NonSerialized()]
        [XmlNonSerialized()]
        private bool bBeforeFirstItem = true;

        /// <summary>
        /// Column values of the last loaded row, keyed by lowercased column name; each load
        /// replaces the whole dictionary.
        /// </summary>
        [XmlNonSerialized()]
        [NonSerialized()]
        [Wasabi.Runtime.ConvertToProperty()]
        private Wasabi.Runtime.WasabiDictionary<object> m_dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();

        // constructor
        internal CBugViewPinnedField(int? ixBugViewPinnedField = null, Wasabi.Runtime.ADO.RecordSet rs = null)
        {
            // A missing id becomes -1, meaning there is no row to look up.
            if (ixBugViewPinnedField == null) {
                ixBugViewPinnedField = -1;
            }

            if (rs == null) {
                rs = null;
            }

            // A supplied recordset wins over the id, and its current row is loaded without moving
            // the cursor.
            if (rs != null) {
                Load(rs);
            } else {
                // Load(int) is skipped for -1 because Load(int) treats -1 as a request to read the
                // id from the request, which the constructor does not want.
                if (ixBugViewPinnedField != -1) {
                    this.Load((int)ixBugViewPinnedField);
                }
            }
        }

        // public properties
        public int ixBugViewPinnedField
        {
            get {
                return this.m_ixBugViewPinnedField;
            }
            set {
                this.m_ixBugViewPinnedField = (int)value;
            }
        }

        public int ixPerson
        {
            get {
                return this.m_ixPerson;
            }
            set {
                this.m_ixPerson = (int)value;
            }
        }

        public int ixPlugin
        {
            get {
                return this.m_ixPlugin;
            }
            set {
                this.m_ixPlugin = (int)value;
            }
        }

        public string sField
        {
            get {
                return this.m_sField;
            }
            set {
                this.m_sField = value;
            }
        }

        /// <summary>
        /// Load sets this to whether its last call found a row, so a failed load clears it.
        /// </summary>
        public bool fLoaded
        {
            get {
                return this.m_fLoaded;
            }
            set {
                this.m_fLoaded = (bool)value;
            }
        }

        // internal properties
        internal bool EOF
        {
            // Reports true when no list is open, whether it was never opened or has already been
            // closed by MoveNext or CloseList.
            get {
                bool returnFunc = false;
                returnFunc = true;
                if (this.rsList != null) {
                    returnFunc = this.rsList.EOF;
                }
                return returnFunc;
            }
        }

        internal Wasabi.Runtime.WasabiDictionary<object> dictQueryFields
        {
            get {
                return this.m_dictQueryFields;
            }
            set {
                this.m_dictQueryFields = value;
            }
        }

        // public methods
        public bool LoadFromField(string sField, int ixPlugin, int ixPerson)
        {
            // Returns true only when a row matches all three values; if several match, only the
            // first is loaded into this object.
            CSelectQuery query = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            bool returnFunc = false;

            query = new CSelectQuery("BugViewPinnedField");

            query.AddWhere("ixPerson = @ixPerson");
            query.AddWhere("sField = @sField");
            query.AddWhere("ixPlugin = @ixPlugin");

            query.SetParamInt("ixPerson", ixPerson);
            query.SetParamString("sField", sField);
            query.SetParamInt("ixPlugin", ixPlugin);

            rs = query.GetCommand().Execute();

            // On no match Load is not called, so the object keeps its previous values and fLoaded.
            if (!rs.EOF) {
                returnFunc = this.Load(rs);
            }

            // The recordset is closed whether or not a row was found.
            __Global.__Current.CloseRS(ref rs);
            return returnFunc;
        }

        /// <summary>
        /// Deletes by the current ixPerson, sField and ixPlugin rather than by id, so every row
        /// sharing that triple is removed.
        /// </summary>
        public void Delete()
        {
            CDeleteQuery query = null;

            query = new CDeleteQuery("BugViewPinnedField");
            query.AddWhere("ixPerson = @ixPerson");
            query.AddWhere("sField = @sField");
            query.AddWhere("ixPlugin = @ixPlugin");

            query.SetParamInt("ixPerson", ixPerson);
            query.SetParamString("sField", sField);
            query.SetParamInt("ixPlugin", ixPlugin);

            query.GetCommand().ExecuteNonQuery();
        }

        internal void FillQuery(CSelectQuery query)
        {
            // The select columns below are qualified with this table name, so a query on another
            // base table would not work with them.
            if (query.BaseTable != "BugViewPinnedField")
            {
                throw new System.ArgumentException("Base table of query must be \"BugViewPinnedField\"");
            }

            query.AddSelect("BugViewPinnedField.ixBugViewPinnedField AS ixBugViewPinnedField");
            query.AddSelect("BugViewPinnedField.ixPerson AS ixPerson");
            query.AddSelect("BugViewPinnedField.ixPlugin AS ixPlugin");
            query.AddSelect("BugViewPinnedField.sField AS sField");
        }

        /// <summary>
        /// Each call builds a fresh query, so callers can add where clauses without affecting one
        /// another.
        /// </summary>
        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery query = null;
            CSelectQuery returnFunc = null;

            query = new CSelectQuery("BugViewPinnedField");
            FillQuery(query);

            returnFunc = query;
            return returnFunc;
        }
        // internal methods
        internal bool Load(int ixBugViewPinnedField)
        {
            // Returns true only if a row with the given id was found and loaded.
            int ixSearch = 0;
            CSelectQuery query = null;
            CCmd cmd = null;
            Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
            bool fCleanupNeeded = false;

            bool returnFunc = false;
            returnFunc = false;

            try {
                ixSearch = ixBugViewPinnedField;
                // An id of -1 is replaced by the integer request value named ixBugViewPinnedField.
                if (ixSearch == -1) {
                    ixSearch = __Global.__Current.IntRequest("ixBugViewPinnedField");
                }

                // If the id is still -1, rs stays null and the Load(rs) call below returns false
                // and clears fLoaded.
                if (ixSearch != -1 && Wasabi.Runtime.Information.IsNumeric(ixSearch)) {
                    query = GetSelectQuery();
                    query.AddWhere("BugViewPinnedField.ixBugViewPinnedField = @BUGVIEWPINNEDFIELD_ixBugViewPinnedField");
                    query.SetParam("BUGVIEWPINNEDFIELD_ixBugViewPinnedField", ixSearch, "I");

                    cmd = query.GetCommand();
                    rs = cmd.Execute();
                    // Set so the finally block closes only a recordset this method actually
                    // opened.
                    fCleanupNeeded = true;
                }

                returnFunc = Load(rs);

            } finally {
                if (fCleanupNeeded) {
                    __Global.__Current.CloseRS(ref rs);
                }
            }
            return returnFunc;

        }

        /// <summary>
        /// Reads the current row without moving the cursor; null person and plugin columns become 0
        /// and a null field becomes blank.
        /// </summary>
        internal bool Load(Wasabi.Runtime.ADO.RecordSet rs)
        {
            bool returnFunc = false;
            returnFunc = false;
            if (rs != null && !rs.EOF) {
                this.ixBugViewPinnedField = Wasabi.Runtime.Conversion.CLng(rs.Fields["ixBugViewPinnedField"].Value);
                this.ixPerson = __Global.__Current.NullToZero(rs.Fields["ixPerson"]);
                this.ixPlugin = __Global.__Current.NullToZero(rs.Fields["ixPlugin"]);
                this.sField = __Global.__Current.NullToBlank(rs.Fields["sField"]);
                // Copies every column of the row, including any extra ones a custom query
                // selected, into dictQueryFields.
                this.LoadQueryFields(rs);

                returnFunc = true;
                this.fLoaded = true;
            } else {
                this.fLoaded = false;
            }
            return returnFunc;
        }

        /// <summary>
        /// Clears every cache level; the internal overload lets callers choose a narrower level.
        /// </summary>
        [ProxyRequireWrite]
        [ProxyForceReload]
        public bool Commit()
        {
            return this.Commit(CacheClear.All);
        }

        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool returnFunc = false;
            CCmd cmd = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            string sErr = "";
            bool nCleanup = false;

            // Only -1 or a positive id may pass: 0 or -5 throw here, while 7 leads to an update
            // and -1 to an insert.
            if (Wasabi.Runtime.Conversion.CLng(this.ixBugViewPinnedField) < 1 && Wasabi.Runtime.Conversion.CLng(this.ixBugViewPinnedField) != -1)
            {
                throw new System.ArgumentOutOfRangeException("ixBugViewPinnedField must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }

            nCleanup = false;
            returnFunc = false;
            // The same keyset select serves both paths; for an insert it supplies the recordset
            // that AddNew appends to.
            cmd = __Global.__Current.GetCmd("SELECT * FROM BugViewPinnedField WHERE ixBugViewPinnedField = ?", "I");
            cmd.SetParam(1, this.ixBugViewPinnedField);
            rs = cmd.ExecuteKeyset();

            // Here returnFunc marks that this is an insert, which tells the code below to read
            // back the new id.
            if (Wasabi.Runtime.Conversion.CLng(this.ixBugViewPinnedField) == Wasabi.Runtime.Conversion.CLng(-1))
            {
                rs.AddNew();
                returnFunc = true;
            } else
            {
                // An update of an id with no row closes the recordset before throwing.
                if (rs.EOF)
                {
                    __Global.__Current.CloseRS(ref rs);
                    sErr = string.Format("ixBugViewPinnedField={0} does not exist.", this.ixBugViewPinnedField);
                    throw new System.ArgumentOutOfRangeException(sErr);
                }
            }

            // Only these three columns are written; the id column is left to the database.
            rs.Fields["ixPerson"].Value = this.ixPerson;
            rs.Fields["ixPlugin"].Value = this.ixPlugin;
            rs.Fields["sField"].Value = this.sField;

            __Global.__Current.UpdateRS(rs, nCacheClearLevel);

            // Storing the generated id means a second Commit on this object updates the row
            // instead of inserting another.
            if (returnFunc)
            {
                this.ixBugViewPinnedField = __Global.__Current.GetJustInsertedIx(rs, "ixBugViewPinnedField");
            }
            __Global.__Current.CloseRS(ref rs);

            // Returns true whenever no exception was thrown.
            nCleanup = true;
            return nCleanup;
        }

        internal bool List(string sConditions = null, string sOrderBy = null)
        {
            bool returnFunc = false;

            if (sConditions == null)
            {
                sConditions = "";
            }

            if (sOrderBy == null)
            {
                sOrderBy = "";
            }

            // ListNow takes the sort order first, so the arguments are passed in the opposite
            // order from this method's own parameters.
            returnFunc = this.ListNow(sOrderBy, sConditions);
            return returnFunc;

        }

        internal bool List(CSelectQuery query)
        {
            bool returnFunc = false;

            // Runs the query at once and hands the recordset to InternalList; the rows are read
            // later through MoveNext.
            returnFunc = this.InternalList(query.GetCommand().Execute());
            return returnFunc;
        }

        internal bool ListNow(string sOrderBy = null, string sConditions = null, CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)
        {
            CSelectQuery query = null;
            CNamedQueryParam param = null;
            System.Collections.IEnumerator enumNamed = null;
            bool returnFunc = false;

            if (sOrderBy == null)
            {
                sOrderBy = "";
            }

            if (sConditions == null)
            {
                sConditions = "";
            }

            if (rgNamedParams == null)
            {
                rgNamedParams = null;
            }

            if (cLimit == null)
            {
                // A null limit becomes -1; only a positive limit is applied, so 0 or -1 means no
                // limit.
                cLimit = -1;
            }

            returnFunc = false;
            query = GetSelectQuery();

            if (cLimit > 0)
            {
                query.Limit = cLimit.Value;
            }

            // sConditions is raw SQL added as a where clause, and the named parameters below bind
            // values that it refers to.
            if (Wasabi.Runtime.Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }

            if (Wasabi.Runtime.Strings.Len(sOrderBy) > 0)
            {
                query.AddOrderBy(sOrderBy);
            }

            if (rgNamedParams != null)
            {
                enumNamed = rgNamedParams.GetEnumerator();
                while (enumNamed.MoveNext())
                {
                    param = (CNamedQueryParam)enumNamed.Current;
                    query.SetParam(param);
                }
            }
            returnFunc = List(query);
            return returnFunc;
        }

        /// <summary>
        /// When a query is passed in, the conditions are added to that same query object, so the
        /// caller's query is changed.
        /// </summary>
        internal int Count(string sConditions = null, CSelectQuery query = null)
        {
            int returnFunc = 0;
            if (sConditions == null)
            {
                sConditions = "";
            }

            if (query == null)
            {
                query = GetSelectQuery();
            }

            if (Wasabi.Runtime.Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }

            returnFunc = query.Count();
            return returnFunc;
        }

        /// <summary>
        /// Resets the before-first flag so the next MoveNext loads the recordset's current row
        /// instead of advancing past it.
        /// </summary>
        private bool InternalList(Wasabi.Runtime.ADO.RecordSet rs)
        {
            bool returnFunc = false;
            this.rsList = rs;
            this.bBeforeFirstItem = true;
            returnFunc = true;
            return returnFunc;
        }

        /// <summary>
        /// For a list of rows A and B, the first call loads A and returns true, the second advances
        /// to B and returns true, and the third advances to the end, closes the recordset and
        /// returns false.
        /// </summary>
        internal bool MoveNext()
        {
            bool returnFunc = false;
            returnFunc = false;
            if (this.rsList != null)
            {
                if (!this.rsList.EOF)
                {
                    if (this.bBeforeFirstItem)
                    {
                        this.bBeforeFirstItem = false;
                    }
                    else
                    {
                        this.rsList.MoveNext();
                    }
                    // Loops until a row loads; Load only fails at end of file, so this returns on
                    // the first row it reaches.
                    while (!this.rsList.EOF)
                    {
                        if (this.Load(this.rsList))
                        {
                            returnFunc = true;
                            return returnFunc;
                        }
                        this.rsList.MoveNext();
                    }
                }
                // Reached once the rows are exhausted; closing here means later calls return false
                // and EOF reports true.
                __Global.__Current.CloseRS(ref this.rsList);
            }
            return returnFunc;
        }

        /// <summary>
        /// Lets a caller stop before MoveNext has reached the end and still release the recordset.
        /// </summary>
        internal void CloseList()
        {
            __Global.__Current.CloseRS(ref this.rsList);
        }

        internal void LoadQueryFields(Wasabi.Runtime.ADO.RecordSet rs)
        {
            Wasabi.Runtime.ADO.Field fld = null;
            System.Collections.IEnumerator enumRs = null;
            this.dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
            enumRs = rs.Fields.GetEnumerator();
            while (enumRs.MoveNext()) {
                fld = (Wasabi.Runtime.ADO.Field)enumRs.Current;
                // Names are lowercased, so a column named sField is stored as sfield.
                this.dictQueryFields[Wasabi.Runtime.Strings.LCase(fld.Name)] = fld.ValueOrNull;
            }
        }

        /// <summary>
        /// Fills dictQueryFields from a dictionary instead of a recordset, converting each key to a
        /// lowercased string the same way.
        /// </summary>
        internal void LoadQueryFields(System.Collections.IDictionary dict)
        {
            System.Collections.DictionaryEntry kvp = default(System.Collections.DictionaryEntry);
            System.Collections.IEnumerator enumDict = null;

            this.dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
            enumDict = dict.GetEnumerator();
            while (enumDict.MoveNext())
            {
                kvp = (System.Collections.DictionaryEntry)enumDict.Current;
                this.dictQueryFields[Wasabi.Runtime.Strings.LCase(Wasabi.Runtime.Conversion.CStr(kvp.Key))] = kvp.Value;
            }
        }

        [ProxyRequireIgnore()]
        public object QueryField(string sFieldName)
        {
            // The name is lowercased before lookup, so QueryField("sField") and
            // QueryField("SFIELD") read the same entry.
            return this.dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
        }

        /// <summary>
        /// Only the keys are used; the bool values are ignored.
        /// </summary>
        public static void PinForPerson(Wasabi.Runtime.WasabiDictionary<bool> dictsKeys, int ixPerson)
        {
            string[] sKeys = null;
            string sField = null;
            int ixPlugin = 0;
            string sKey = null;
            System.Collections.IEnumerator enumsKeys = null;
            CBugViewPinnedField pinned = null;

            sKeys = dictsKeys.Keys();
            enumsKeys = sKeys.GetEnumerator();
            while (enumsKeys.MoveNext())
            {
                sKey = (string)enumsKeys.Current;
                // Splits each key into its field name and plugin id, writing both into the local
                // variables through ref parameters.
                __Global.__Current.SplitPinnedFieldDictKey(sKey, ref sField, ref ixPlugin);
                // A new object has id -1, so each Commit inserts a new row without checking for an
                // existing one.
                pinned = new CBugViewPinnedField();
                pinned.ixPerson = ixPerson;
                pinned.sField = sField;
                pinned.ixPlugin = ixPlugin;
                pinned.Commit();
            }
        }

        internal static System.Collections.ArrayList ListArray(string sConditions = null, string sOrderBy = null)
        {
            CBugViewPinnedField iterator = null;
            System.Collections.ArrayList returnFunc = null;

            if (sConditions == null)
            {
                sConditions = "";
            }

            if (sOrderBy == null)
            {
                sOrderBy = "";
            }

            // A throwaway object serves only as the cursor; the list holds separate objects.
            iterator = new CBugViewPinnedField();
            iterator.ListNow(sOrderBy, sConditions);
            returnFunc = CBugViewPinnedField.InternalListArray(iterator);
            return returnFunc;
        }

        internal static System.Collections.ArrayList ListArray(CSelectQuery query)
        {
            CBugViewPinnedField iterator = null;
            System.Collections.ArrayList returnFunc = null;

            iterator = new CBugViewPinnedField();
            iterator.List(query);
            returnFunc = CBugViewPinnedField.InternalListArray(iterator);
            return returnFunc;
        }

        /// <summary>
        /// Each MoveNext loads the row into the iterator, and a new object then loads that same
        /// current row from the iterator's recordset, so each element is an independent copy.
        /// </summary>
        private static System.Collections.ArrayList InternalListArray(CBugViewPinnedField iterator)
        {
            System.Collections.ArrayList returnFunc = null;
            CBugViewPinnedField obj = null;
            System.Collections.ArrayList retVal = null;

            retVal = new System.Collections.ArrayList();
            while (iterator.MoveNext())
            {
                obj = new CBugViewPinnedField();
                // Load does not move the cursor, so the iterator's next MoveNext still advances
                // correctly.
                if (obj.Load(iterator.rsList))
                {
                    retVal.Add(obj);
                }
            }
            returnFunc = retVal;
            return returnFunc;
        }

    }
}
