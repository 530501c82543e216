/*
 * Maps one row of the TagEvent table to an object, and also walks a list of such rows. A single
 * row is read by Load (by key or from an open RecordSet), written by Commit (insert when
 * ixTagEvent is -1, otherwise update) and removed by Delete. For lists, List or ListNow builds a
 * CSelectQuery from FillQuery's columns and stores the RecordSet in rsList; each MoveNext then
 * reloads this same object from the next row until the set is exhausted and closed. ListArray runs
 * that loop to completion and copies every row into its own CTagEvent.
 */
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa
{
    [CodeGenerator("ActiveRecord", "TagEvent")]
    internal class CTagEvent
    {
        /// <summary>
        /// -1 marks a record not yet stored; Commit inserts in that case and then replaces it with
        /// the generated key.
        /// </summary>
        [ConvertToProperty]
        [ProxyRequireNone]
        [ProxyReadOnly]
        private int m_ixTagEvent = -1;

        [ConvertToProperty]
        private int m_ixTag;

        [ConvertToProperty]
        private bool m_fAdded;

        /// <summary>
        /// The -1 default only holds for new objects; Load writes 0 here when the column is NULL,
        /// because it goes through NullToZero.
        /// </summary>
        [ConvertToProperty]
        private int m_ixBugEvent = -1;

        [ConvertToProperty]
        private int m_ixRevision = -1;

        [ConvertToProperty]
        private string m_sTags;

        [@NonSerialized]
        [XmlNonSerialized]
        private bool m_fLoaded;

        /// <summary>
        /// The open RecordSet of the current list, owned by this object and closed by MoveNext at
        /// the end of the rows or by CloseList.
        /// </summary>
        [System.NonSerialized]
        [@NonSerialized]
        [XmlNonSerialized]
        private RecordSet rsList=null;

        /// <summary>
        /// True until the first MoveNext after a list is opened, so that first call reads the row
        /// the RecordSet already stands on instead of skipping it.
        /// </summary>
        [System.NonSerialized]
        [@NonSerialized]
        [XmlNonSerialized]
        private bool bBeforeFirstItem=true;

        /// <summary>
        /// Every column of the last loaded row, keyed by lower-cased name, so QueryField can also
        /// return extra columns that a custom query selected.
        /// </summary>
        [@NonSerialized]
        [XmlNonSerialized]
        [ConvertToProperty]
        private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();

        /// <summary>
        /// A given RecordSet wins over a key. With neither, the object stays empty and unloaded,
        /// with ixTagEvent -1, ready to be filled and inserted by Commit.
        /// </summary>
        internal CTagEvent([Optional] int? ixTagEvent, [Optional] RecordSet rs)
        {
            ixTagEvent = ixTagEvent ?? -1;
            rs = null == rs ? null : rs;

            if (null != rs)
            {
                Load(rs);
            }
            else if (ixTagEvent.Value != -1)
            {
                Load(ixTagEvent.Value);
            }
        }

        /// <summary>
        /// Views sTags as an array split on ":", so setting {"a","b"} stores "a:b" and reading that
        /// returns the two parts again.
        /// </summary>
        internal string[] rgsTags
        {
            get
            {
                return __Global.__Current.SplitTags(sTags, ":", true);
            }
            set
            {
                this.sTags = Strings.Join(value, ":");
            }
        }

        public int ixTagEvent
        {
            get { return m_ixTagEvent; }
            set { m_ixTagEvent = value; }
        }

        public int ixTag
        {
            get { return m_ixTag; }
            set { m_ixTag = value; }
        }

        public bool fAdded
        {
            get { return m_fAdded; }
            set { m_fAdded = value; }
        }

        public int ixBugEvent
        {
            get { return m_ixBugEvent; }
            set { m_ixBugEvent = value; }
        }

        public int ixRevision
        {
            get { return m_ixRevision; }
            set { m_ixRevision = value; }
        }

        public string sTags
        {
            get { return m_sTags; }
            set { m_sTags = value; }
        }

        public bool fLoaded
        {
            get
            {
                return this.m_fLoaded;
            }
            set { this.m_fLoaded = value; }
        }

        /// <summary>
        /// True when no list is open, so callers see an empty list rather than a null reference.
        /// </summary>
        internal bool EOF
        {
            get
            {
                bool command = false;
                command = true;
                if (null == this.rsList)
                {
                    return command;
                }
                command = this.rsList.EOF;
                return command;
            }
        }

        internal WasabiDictionary<object> dictQueryFields
        {
            get { return m_dictQueryFields; }
            set { m_dictQueryFields = value; }
        }

        /// <summary>
        /// Throws for a query built on any other base table, because the selected columns are
        /// qualified with "TagEvent." and aliased to the names Load reads.
        /// </summary>
        internal void FillQuery(CSelectQuery query)
        {
            if (query.BaseTable != "TagEvent")
            {
                throw new ArgumentException("Base table of query must be \"TagEvent\"");
            }
            query.AddSelect("TagEvent.ixTagEvent AS ixTagEvent");
            query.AddSelect("TagEvent.ixTag AS ixTag");
            query.AddSelect("TagEvent.fAdded AS fAdded");
            query.AddSelect("TagEvent.ixBugEvent AS ixBugEvent");
            query.AddSelect("TagEvent.ixRevision AS ixRevision");
            query.AddSelect("TagEvent.sTags AS sTags");
        }

        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery command = null;
            CSelectQuery query = null;
            command = new CSelectQuery("TagEvent", null, null);
            FillQuery(command);
            query = command;
            return query;
        }

        /// <summary>
        /// With -1 the key is taken from the "ixTagEvent" request value instead. If that is also
        /// -1, no query runs, rs stays null, and Load(rs) returns false and clears fLoaded.
        /// </summary>
        internal bool Load(int ixTagEvent)
        {
            Error error = new Error();
            int ixTagEvent2 = 0;
            CSelectQuery query = null;
            CCmd command = null;
            RecordSet rs = null;
            bool OpenCurrentRecordSet = false;
            bool Load = false;
            try
            {
                Load = false;
                ixTagEvent2 = ixTagEvent;
                if (ixTagEvent2 == -1)
                {
                    ixTagEvent2 = __Global.__Current.IntRequest("ixTagEvent", null);
                }
                if (ixTagEvent2 != -1 && Information.IsNumeric(ixTagEvent2))
                {
                    query = this.GetSelectQuery();
                    query.AddWhere("TagEvent.ixTagEvent = @TAGEVENT_ixTagEvent");
                    query.SetParam("TAGEVENT_ixTagEvent", ixTagEvent2, "I");
                    command = query.GetCommand();
                    rs = command.Execute(null);
                    OpenCurrentRecordSet = true;
                }
                Load = this.Load(rs);
            }
            finally
            {
                // Only a RecordSet opened here is closed here; when no query ran there is nothing
                // to close.
                if (OpenCurrentRecordSet)
                {
                    __Global.__Current.CloseRS(ref rs);
                }
            }
            return Load;
        }

        /// <summary>
        /// Returns true and sets fLoaded only when rs holds a current row. A null or exhausted
        /// RecordSet leaves the fields unchanged and sets fLoaded to false.
        /// </summary>
        internal bool Load(RecordSet rs)
        {
            bool Load = false;
            Load = false;
            if (null != rs)
            {
                if (rs.EOF==false)
                {
                    this.ixTagEvent = Conversion.CLng(rs["ixTagEvent"].Value);
                    this.ixTag = __Global.__Current.NullToZero(rs["ixTag"]);
                    // Any non-zero stored value, for example 1 or -1, reads as true, and NULL
                    // reads as false.
                    this.fAdded = 0 == __Global.__Current.NullToZero(rs["fAdded"]) ? false : true;
                    this.ixBugEvent = __Global.__Current.NullToZero(rs["ixBugEvent"]);
                    this.ixRevision = __Global.__Current.NullToZero(rs["ixRevision"]);
                    this.sTags = __Global.__Current.NullToBlank(rs["sTags"]);
                    // Done last so the query-field dictionary reflects the same row as the typed
                    // fields.
                    this.LoadQueryFields(rs);
                    Load=true;
                    this.fLoaded = true;
                    return Load;
                }
            }
            this.fLoaded = false;
            return Load;
        }

        /// <summary>
        /// Clears all cache levels; use the overload to clear less.
        /// </summary>
        [ProxyForceReload]
        [ProxyRequireWrite]
        public bool Commit()
        {
            bool Commit = false;
            Commit = this.Commit(CacheClear.All);
            return Commit;
        }

        /// <summary>
        /// Reopens the row through a keyset so the same code path can both add and update. Here
        /// Commit is true only for an insert, which decides whether the new key is read back. The
        /// method returns true after a successful write and throws otherwise.
        /// </summary>
        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool Commit = false;
            CCmd command = null;
            RecordSet rs = null;
            string str = null;
            bool complete = false;
            // Accepts -1 (insert) or a key of 1 or more. For example, 0 and -5 both throw before
            // any database access.
            if ((Conversion.CLng(this.ixTagEvent) < 1) && Conversion.CLng(this.ixTagEvent) != -1)
            {
                throw new ArgumentOutOfRangeException("ixTagEvent must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            complete = false;
            Commit = false;
            command = __Global.__Current.GetCmd("SELECT * FROM TagEvent WHERE ixTagEvent = ?", "I");
            command.SetParam(1, this.ixTagEvent);
            rs = command.ExecuteKeyset();
            // For an insert the select matches no row for -1, and AddNew appends a blank row to
            // the same keyset.
            if (Conversion.CLng(this.ixTagEvent) == Conversion.CLng(-1))
            {
                rs.AddNew();
                Commit = true;
            }
            else
            {
                if (rs.EOF)
                {
                    // Closed before the throw so the failed lookup does not leave the RecordSet
                    // open.
                    __Global.__Current.CloseRS(ref rs);
                    str = string.Format("ixTagEvent={0} does not exist.", this.ixTagEvent);
                    throw new ArgumentOutOfRangeException(str);
                }
            }
            rs["ixTag"].Value = this.ixTag;
            // The boolean is stored as an integer, 1 or 0, which Load turns back into a boolean
            // with its zero test.
            rs["fAdded"].Value = __Global.__Current.nIif(this.fAdded, 1, 0);
            rs["ixBugEvent"].Value = this.ixBugEvent;
            rs["ixRevision"].Value = this.ixRevision;
            rs["sTags"].Value = this.sTags;
            // Must run before GetJustInsertedIx, since the key only exists once the row is
            // written.
            __Global.__Current.UpdateRS(rs, nCacheClearLevel);
            if (Commit)
            {
                this.ixTagEvent = __Global.__Current.GetJustInsertedIx(rs, "ixTagEvent");
            }
            __Global.__Current.CloseRS(ref rs);
            complete = true;
            return complete;
        }

        /// <summary>
        /// Removes the row whose key is ixTagEvent; the fields of this object are left as they are.
        /// </summary>
        [ProxyRequireWrite]
        public bool Delete()
        {
            CCmd query = null;
            bool Delete = false;
            Delete = false;
            query = __Global.__Current.GetCmd("DELETE FROM TagEvent WHERE ixTagEvent = ?", "I");
            query.SetParam(1, this.ixTagEvent);
            query.ExecuteNonQuery(null);
            return Delete;
        }

        /// <summary>
        /// Note the swapped order: this takes conditions first, while ListNow takes the ordering
        /// first.
        /// </summary>
        internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
        {
            bool List = false;
            if (null == sConditions)
                {
                sConditions = "";
            }
            if (null == sOrderBy)
                {
                sOrderBy = "";
            }
            List = this.ListNow(sOrderBy, sConditions, null, null);
            return List;
        }

        /// <summary>
        /// Only opens the list and resets the cursor; rows are read by MoveNext.
        /// </summary>
        internal bool List(CSelectQuery query)
        {
            return InternalList(query.GetCommand().Execute(null));
        }

        /// <summary>
        /// cLimit defaults to -1, and only values above 0 set a limit, so 0 also means no limit.
        /// Each named parameter is bound to the query before it runs.
        /// </summary>
        internal bool ListNow([Optional] string sOrderBy, [Optional] string sConditions, [Optional] CNamedQueryParam[] rgNamedParams, [Optional] int? cLimit)
        {
            CSelectQuery query = null;
            CNamedQueryParam namedParam = null;
            IEnumerator enumerator = null;
            bool ListNow = false;
            if (null == sOrderBy)
                {
                sOrderBy = "";
            }
            if (null == sConditions)
                {
                sConditions = "";
            }
            rgNamedParams = null == rgNamedParams ? null : rgNamedParams;
            cLimit = cLimit ?? -1;
            ListNow = false;
            query = this.GetSelectQuery();
            if (cLimit > 0)
            {
                query.Limit = cLimit.Value;
            }
            if (Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }
            if (Strings.Len(sOrderBy) > 0)
            {
                query.AddOrderBy(sOrderBy);
            }
            if (null != rgNamedParams)
            {
                enumerator = rgNamedParams.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    namedParam = (CNamedQueryParam)enumerator.Current;
                    query.SetParam(namedParam);
                }
            }
            ListNow = this.List(query);
            return ListNow;
        }

        /// <summary>
        /// A query passed in is changed in place, because the conditions are added to it before
        /// counting.
        /// </summary>
        internal int Count([Optional] string sConditions, [Optional] CSelectQuery query)
        {
            int Count = 0;
            if (null == sConditions)
                {
                sConditions = "";
            }
            if (null == query)
            {
                query = this.GetSelectQuery();
            }
            if (Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }
            Count = query.Count();
            return Count;
        }

        private bool InternalList(RecordSet rs)
        {
            bool InternalList = false;
            this.rsList = rs;
            this.bBeforeFirstItem = true;
            InternalList = true;
            return InternalList;
        }

        /// <summary>
        /// Each call advances rsList and reloads this object from the new row, returning false once
        /// the rows run out. A row that fails to load is skipped. On reaching the end the RecordSet
        /// is closed and rsList becomes null, so later calls return false and EOF reads true.
        /// </summary>
        internal bool MoveNext()
        {
            bool MoveNext = false;
            MoveNext = false;
            if (null == this.rsList)
            {
                return MoveNext;
            }
            if (this.rsList.EOF==false)
            {
                // The first call consumes the row the RecordSet already points at; every later
                // call moves on one row first.
                if (this.bBeforeFirstItem==true)
                {
                    this.bBeforeFirstItem = false;
                }
                else
                {
                    this.rsList.MoveNext();
                }
                while (this.rsList.EOF==false)
                {
                    if (this.Load(this.rsList)==true)
                    {
                        MoveNext = true;
                        return MoveNext;
                    }
                    this.rsList.MoveNext();
                }
            }
            __Global.__Current.CloseRS(ref this.rsList);
            return MoveNext;
        }

        /// <summary>
        /// Closes the list early, for callers that stop before MoveNext reaches the end.
        /// </summary>
        internal void CloseList()
        {
            __Global.__Current.CloseRS(ref this.rsList);
        }

        /// <summary>
        /// Builds a new dictionary, so no column from an earlier row or query is left behind. Names
        /// are lower-cased, so "ixTag" is stored as "ixtag".
        /// </summary>
        internal void LoadQueryFields(RecordSet rs)
        {
            Field field = null;
            IEnumerator enumerator = null;
            this.dictQueryFields = new WasabiDictionary<object>();
            enumerator = rs.Fields.GetEnumerator();
            while (enumerator.MoveNext())
            {
                field = (Field)enumerator.Current;
                this.dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
            }
        }

        /// <summary>
        /// Same as the RecordSet version, but for an in-memory dictionary; each key is turned into
        /// a string and lower-cased.
        /// </summary>
        internal void LoadQueryFields(IDictionary dict)
        {
            DictionaryEntry field;
            field = new DictionaryEntry();
            IEnumerator enumerator = null;
            this.dictQueryFields = new WasabiDictionary<object>();
            enumerator = dict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                field = (DictionaryEntry)enumerator.Current;
                this.dictQueryFields[Strings.LCase(Conversion.CStr(field.Key))] = field.Value;
            }
        }

        /// <summary>
        /// Lower-cases the name to match the keys LoadQueryFields stores, so "IXTAG" and "ixTag"
        /// find the same value.
        /// </summary>
        [ProxyRequireIgnore]
        public object QueryField(string sFieldName)
        {
            return m_dictQueryFields[Strings.LCase(sFieldName)];
        }

        /// <summary>
        /// Runs the list at once and returns a separate CTagEvent per row, with the RecordSet
        /// already closed.
        /// </summary>
        internal static ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy)
        {
            CTagEvent iterator = null;
            ArrayList ListArray = null;
            if (null == sConditions)
                {
                sConditions = "";
            }
            if (null == sOrderBy)
                {
                sOrderBy = "";
            }
            iterator = new CTagEvent(null, null);
            iterator.ListNow(sOrderBy, sConditions, null, null);
            ListArray = InternalListArray(iterator);
            return ListArray;
        }

        internal static ArrayList ListArray(CSelectQuery query)
        {
            CTagEvent iterator = null;
            ArrayList ListArray = null;
            iterator = new CTagEvent(null, null);
            iterator.List(query);
            ListArray = InternalListArray(iterator);
            return ListArray;
        }

        /// <summary>
        /// The iterator itself is overwritten on every row, so each row is loaded a second time
        /// from the same current position into a new object, giving one independent object per
        /// element. After MoveNext returns false the list is closed.
        /// </summary>
        private static ArrayList InternalListArray(CTagEvent iterator)
        {
            ArrayList listArray = null;
            CTagEvent obj2 = null;
            ArrayList InternalListArray = null;
            listArray = new ArrayList();
            while (iterator.MoveNext())
            {
                obj2 = new CTagEvent(null, null);
                if (obj2.Load(iterator.rsList)==true)
                {
                    listArray.Add(obj2);
                }
            }
            InternalListArray = listArray;
            return InternalListArray;
        }
    }
}
