/*
 * Maps one row of the FixForDependency table, a pair saying that the FixFor ixFixFor depends on
 * the FixFor ixFixForDependsOn, onto an object that can load, insert, update, delete and iterate
 * over such rows. Queries are built by GetSelectQuery and FillQuery, and Load(RecordSet) copies
 * the current row into the fields. Listing keeps an open RecordSet in rsList, and MoveNext walks
 * it, reloading this same object on each row. Commit validates through ActiveRecord_BeforeCommit
 * before writing. Both Commit and Delete reset a dictionary shared on __Global.__Current, which
 * the static dependency-set methods rebuild lazily from the whole table.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa
{
    [CodeGeneratorAttribute("ActiveRecord","FixForDependency")]
    internal class CFixForDependency
    {
        /// <summary>
        /// Primary key of the row; -1 means not yet stored, so Commit inserts a new row and then
        /// writes the generated key back here.
        /// </summary>
        [ProxyRequireNone()]
        [ConvertToPropertyAttribute()]
        [ProxyReadOnly()]
        private int m_ixFixForDependency;
        [ConvertToPropertyAttribute()]
        private int m_ixFixFor;
        [ConvertToPropertyAttribute()]
        private int m_ixFixForDependsOn;
        /// <summary>
        /// Set by Load(RecordSet): true only after a row was copied in, false after a load from a
        /// null or exhausted recordset.
        /// </summary>
        [@NonSerialized]
        [XmlNonSerialized()]
        private bool m_fLoaded;
        /// <summary>
        /// Open recordset from the last List call, walked by MoveNext; null until a list is
        /// started.
        /// </summary>
        [System.NonSerialized]
        [@NonSerialized]
        [XmlNonSerialized()]
        private RecordSet rsList;
        /// <summary>
        /// True right after a list is opened, so the first MoveNext loads the current row without
        /// advancing past it.
        /// </summary>
        [System.NonSerialized]
        [@NonSerialized]
        [XmlNonSerialized()]
        private bool bBeforeFirstItem;
        /// <summary>
        /// Every column of the last loaded row, keyed by lowercase column name, so QueryField can
        /// return extra columns that a custom query selected.
        /// </summary>
        [ConvertToPropertyAttribute()]
        [XmlNonSerialized()]
        [@NonSerialized]
        private WasabiDictionary<object> m_dictQueryFields;
        /// <summary>
        /// A recordset, when given, takes precedence over a key. With neither, or with a key of -1,
        /// nothing is loaded and the object stays a new record with key -1. Unlike Load(int), the
        /// constructor does not fall back to the request value for -1.
        /// </summary>
        internal CFixForDependency(int? ixFixForDependency = null, RecordSet rs = null)
        {
            m_ixFixForDependency = -1;
            m_fLoaded = false;
            rsList = null;
            bBeforeFirstItem = true;
            m_dictQueryFields = new WasabiDictionary<object>();
            if (ixFixForDependency == null)
            {
                ixFixForDependency = -1;
            }
            if (rs == null)
            {
                rs = null;
            }
            if (rs != null)
            {
                Load(rs);
            }
            else if (ixFixForDependency.Value != -1)
            {
                Load(ixFixForDependency.Value);
            }
        }
        public int ixFixForDependency
        {
            get
            {
                return m_ixFixForDependency;
            }
            set
            {
                m_ixFixForDependency = value;
            }
        }
        public int ixFixFor
        {
            get
            {
                return m_ixFixFor;
            }
            set
            {
                m_ixFixFor = value;
            }
        }
        public int ixFixForDependsOn
        {
            get
            {
                return m_ixFixForDependsOn;
            }
            set
            {
                m_ixFixForDependsOn = value;
            }
        }
        public bool fLoaded
        {
            get
            {
                bool fLoaded = default(bool);
#line 59
                fLoaded = m_fLoaded;
                return fLoaded;
            }
            set
            {
                m_fLoaded = value;
            }
        }
        /// <summary>
        /// Reports true when no list is open, so callers see an unstarted list as already finished.
        /// </summary>
        internal bool EOF
        {
            get
            {
                bool EOF = default(bool);
#line 69
                EOF = true;
                if (rsList == null)
                {
                }
                else
                    EOF = rsList.EOF;
                return EOF;
            }
        }
        internal WasabiDictionary<object> dictQueryFields
        {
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
        /// Throws FieldException on the first rule broken and otherwise returns true. Both FixFor
        /// rows must load, the two keys must differ, the pair must not already be stored, and
        /// ixFixFor must not be strictly before ixFixForDependsOn per CFixFor.IsStrictlyBefore. The
        /// existence checks run first, so a pair such as 4 and 4 with no FixFor 4 reports the
        /// missing FixFor, not the self-dependency.
        /// </summary>
        private bool ActiveRecord_BeforeCommit()
        {
            bool ActiveRecord_BeforeCommit = default(bool);
            CFixFor objFixFor = default(CFixFor);
            CFixFor objFixForDependsOn = default(CFixFor);
            ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
#line 100
            objFixFor = new CFixFor();
            if (!(objFixFor.Load(ixFixFor)))
            {
                throw new ObdaLor.DrataRa.Exception.FieldException(Strings.FormatString("FixFor does not exist: {0}", new object[] { ixFixFor }));
            }
            objFixForDependsOn = new CFixFor();
            if (!(objFixForDependsOn.Load(ixFixForDependsOn)))
            {
                throw new ObdaLor.DrataRa.Exception.FieldException(Strings.FormatString("FixFor does not exist: {0}", new object[] { ixFixForDependsOn }));
            }
            if (ixFixFor == ixFixForDependsOn)
            {
                throw new ObdaLor.DrataRa.Exception.FieldException(Strings.FormatString("FixFor cannot depend on itself: {0}", new object[] { ixFixFor }));
            }
            // Counts stored rows with exactly this pair of keys; any match counts, whatever its
            // ixFixForDependency.
            query = new ObdaLor.DrataRa.Database.CSelectQuery("FixForDependency");
            query.AddWhere(" ixFixFor = @ixFixFor AND ixFixForDependsOn = @ixFixForDependsOn ");
            query.SetParamInt("ixFixFor", ixFixFor);
            query.SetParamInt("ixFixForDependsOn", ixFixForDependsOn);
            if (query.Count() > 0)
            {
                throw new ObdaLor.DrataRa.Exception.FieldException(Strings.FormatString("FixFor {0} already depends on {1}", new object[] { ixFixFor, ixFixForDependsOn }));
            }
            if (objFixFor.IsStrictlyBefore(objFixForDependsOn))
            {
                throw new ObdaLor.DrataRa.Exception.FieldException(Strings.FormatString("FixFor {0} comes before {1} in the fixfor execution order", new object[] { ixFixFor, ixFixForDependsOn }));
            }
            ActiveRecord_BeforeCommit = true;
            return ActiveRecord_BeforeCommit;
        }
        /// <summary>
        /// Dropping the cache forces the next GetCachedDependencySet to rebuild it from the table,
        /// so it reflects the row just written.
        /// </summary>
        private void ActiveRecord_AfterCommit()
        {
#line 110
            __Global.__Current.s_CFixForDependencyCacheDict = null;
        }
        /// <summary>
        /// Clearing the cache here keeps later dependency lookups from returning the deleted pair.
        /// </summary>
        private void ActiveRecord_AfterDelete()
        {
#line 115
            __Global.__Current.s_CFixForDependencyCacheDict = null;
        }
        /// <summary>
        /// The aliases match the column names that Load(RecordSet) reads, so any query passed
        /// through here can feed Load, List and ListArray. Queries on any other base table throw
        /// ArgumentException before anything is added.
        /// </summary>
        internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query)
        {
            if (!(query.BaseTable == "FixForDependency"))
            {
                throw new System.ArgumentException("Base table of query must be \"FixForDependency\"");
            }
            query.AddSelect("FixForDependency.ixFixForDependency AS ixFixForDependency");
            query.AddSelect("FixForDependency.ixFixFor AS ixFixFor");
            query.AddSelect("FixForDependency.ixFixForDependsOn AS ixFixForDependsOn");
        }
        /// <summary>
        /// Returns a fresh query on each call, so callers may add WHERE clauses, limits and
        /// parameters without affecting other callers.
        /// </summary>
        internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery()
        {
            ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
            ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery = default(ObdaLor.DrataRa.Database.CSelectQuery);
#line 199
            query = new ObdaLor.DrataRa.Database.CSelectQuery("FixForDependency");
            FillQuery(query);
            GetSelectQuery = query;
            return GetSelectQuery;
        }
        /// <summary>
        /// A key of -1 is replaced by the integer request value ixFixForDependency. If that is also
        /// -1, no query runs, rs stays null and Load(RecordSet) returns false. Otherwise the row is
        /// selected by key, and the finally block closes the recordset only when it was opened
        /// here.
        /// </summary>
        internal bool Load(int ixFixForDependency)
        {
            bool fResult = default(bool);
            Error err = default(Error);
            int ixFixForDependencyLocal = default(int);
            ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
            CCmd cmd = default(CCmd);
            RecordSet rs = default(RecordSet);
            bool fClose = default(bool);
            try
            {
                fResult = false;
                ixFixForDependencyLocal = ixFixForDependency;
                if (ixFixForDependencyLocal == -1)
                {
#line 38
                    ixFixForDependencyLocal = __Global.__Current.IntRequest("ixFixForDependency");
                }
                if (ixFixForDependencyLocal != -1 && Information.IsNumeric(ixFixForDependencyLocal))
                {
#line 45
                    query = GetSelectQuery();
                    query.AddWhere("FixForDependency.ixFixForDependency = @FIXFORDEPENDENCY_ixFixForDependency");
                    query.SetParam("FIXFORDEPENDENCY_ixFixForDependency", ixFixForDependencyLocal, "I");
#line 49
                    cmd = query.GetCommand();
                    rs = cmd.Execute();
                    fClose = true;
                }
                fResult = Load(rs);
            }
            finally
            {
                if (fClose)
                    __Global.__Current.CloseRS(ref rs);
            }
            return fResult;
        }
        /// <summary>
        /// Reads only the current row and does not move the cursor, which lets MoveNext and
        /// InternalListArray control iteration. On a null or exhausted recordset the fields keep
        /// their old values, but fLoaded becomes false.
        /// </summary>
        internal bool Load(RecordSet rs)
        {
            bool Load = default(bool);
#line 57
            Load = false;
            if (rs != null)
            {
                if (!rs.EOF)
                {
                    ixFixForDependency = Conversion.CLng(rs["ixFixForDependency"].Value);
                    ixFixFor = __Global.__Current.NullToZero(rs["ixFixFor"]);
                    ixFixForDependsOn = __Global.__Current.NullToZero(rs["ixFixForDependsOn"]);
                    // Replaces the query-field dictionary with this row's columns, so values from
                    // a previous row never remain.
                    LoadQueryFields(rs);
                    Load = true;
                    fLoaded = true;
                    return Load;
                }
            }
#line 68
            fLoaded = false;
            return Load;
        }
        /// <summary>
        /// Passes CacheClear.All as the level handed on to UpdateRS.
        /// </summary>
        [ProxyRequireWrite()]
        [ProxyForceReload()]
        public bool Commit()
        {
            bool fResult = default(bool);
#line 163
            fResult = Commit(CacheClear.All);
            return fResult;
        }
        /// <summary>
        /// A key of -1 inserts and any key of 1 or more updates; 0 or other negatives throw
        /// ArgumentOutOfRangeException before validation. For example, key 12 with no stored row 12
        /// closes the keyset and throws. Key -1 adds a row, writes both foreign keys, saves it,
        /// then reads the generated key back into ixFixForDependency. The return is true once the
        /// row is saved and closed.
        /// </summary>
        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool Commit = default(bool);
            CCmd cmd = default(CCmd);
            RecordSet rs = default(RecordSet);
            string sMessage = null;
            bool fClose = default(bool);
#line 76
            if (Conversion.CLng(ixFixForDependency) < 1 && Conversion.CLng(ixFixForDependency) != -1)
            {
                throw new System.ArgumentOutOfRangeException("ixFixForDependency must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            fClose = false;
            Commit = false;
#line 85
            // ActiveRecord_BeforeCommit throws rather than returning false, so reaching the write
            // means all dependency rules hold.
            if (!ActiveRecord_BeforeCommit())
            {
#line 87
                return fClose;
            }
#line 88
            // A keyset recordset is opened even for an insert with key -1, where it finds no row,
            // because AddNew and the field writes below go through it.
            cmd = __Global.__Current.GetCmd("SELECT * FROM FixForDependency WHERE ixFixForDependency = ?", "I");
            cmd.SetParam(1, ixFixForDependency);
            rs = cmd.ExecuteKeyset();
#line 96
            if (Conversion.CLng(ixFixForDependency) == Conversion.CLng(-1))
            {
                rs.AddNew();
                // Commit doubles here as the is-insert flag, telling the code after UpdateRS to
                // fetch the generated key.
                Commit = true;
            }
            else if (rs.EOF)
            {
                __Global.__Current.CloseRS(ref rs);
                sMessage = string.Format("ixFixForDependency={0} does not exist.", ixFixForDependency);
                throw new System.ArgumentOutOfRangeException(sMessage);
            }
            rs["ixFixFor"].Value = ixFixFor;
            rs["ixFixForDependsOn"].Value = ixFixForDependsOn;
            __Global.__Current.UpdateRS(rs, nCacheClearLevel);
            if (Commit)
            {
                ixFixForDependency = __Global.__Current.GetJustInsertedIx(rs, "ixFixForDependency");
            }
            __Global.__Current.CloseRS(ref rs);
            fClose = true;
            // Runs only after the recordset is closed, clearing the dependency cache so later
            // lookups see the new pair.
            ActiveRecord_AfterCommit();
            return fClose;
        }
        /// <summary>
        /// Deletes by the current key without checking that a row exists or was loaded, then clears
        /// the dependency cache. The return is true whenever the command completes.
        /// </summary>
        [ProxyRequireWrite()]
        public bool Delete()
        {
            bool Delete = default(bool);
            CCmd cmd = default(CCmd);
#line 178
            Delete = false;
            cmd = __Global.__Current.GetCmd("DELETE FROM FixForDependency WHERE ixFixForDependency = ?", "I");
            cmd.SetParam(1, ixFixForDependency);
            cmd.ExecuteNonQuery();
            ActiveRecord_AfterDelete();
            Delete = true;
            return Delete;
        }
        /// <summary>
        /// Passes order-by first because ListNow takes its arguments in that order; null arguments
        /// become empty strings, which add no clause.
        /// </summary>
        internal bool List(string sConditions = null, string sOrderBy = null)
        {
            bool List = default(bool);
#line 205
            if (sConditions == null)
            {
                sConditions = "";
            }
            if (sOrderBy == null)
            {
                sOrderBy = "";
            }
            List = ListNow(sOrderBy, sConditions);
            return List;
        }
        /// <summary>
        /// Runs the query and hands the recordset to InternalList; rows are read afterwards with
        /// MoveNext.
        /// </summary>
        internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
        {
            bool List = default(bool);
#line 223
            List = InternalList(query.GetCommand().Execute());
            return List;
        }
        /// <summary>
        /// Only a positive cLimit sets query.Limit, so null, 0 and -1 all mean no limit. Conditions
        /// and order-by are appended as raw SQL text. Each named parameter is set on the query, so
        /// the conditions can refer to it.
        /// </summary>
        internal bool ListNow(string sOrderBy = null, string sConditions = null, ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)
        {
            bool ListNow = default(bool);
            ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
#line 233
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
                cLimit = -1;
            }
            ListNow = false;
            query = GetSelectQuery();
            if (cLimit.Value > 0)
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
            if (rgNamedParams != null)
            {
                foreach (ObdaLor.DrataRa.Database.CNamedQueryParam queryParam in rgNamedParams)
                    query.SetParam(queryParam);
            }
            ListNow = List(query);
            return ListNow;
        }
        /// <summary>
        /// When a query is passed in, non-empty conditions are added to that same query object, so
        /// the caller's query is changed too.
        /// </summary>
        internal int Count(string sConditions = null, ObdaLor.DrataRa.Database.CSelectQuery query = null)
        {
            int Count = default(int);
#line 276
            if (sConditions == null)
            {
                sConditions = "";
            }
            if (query == null)
            {
                query = GetSelectQuery();
            }
            if (Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }
            Count = query.Count();
            return Count;
        }
        /// <summary>
        /// Replaces any previous list reference and resets bBeforeFirstItem, so the next MoveNext
        /// starts on the recordset's current row.
        /// </summary>
        private bool InternalList(RecordSet rs)
        {
            bool InternalList = default(bool);
#line 304
            rsList = rs;
            bBeforeFirstItem = true;
            InternalList = true;
            return InternalList;
        }
        /// <summary>
        /// Loads the next row into this object and returns true, or closes the list and returns
        /// false. The first call after List loads the current row without moving; later calls move
        /// first. For two rows: call one loads row 1, call two moves to and loads row 2, and call
        /// three moves to EOF, closes the recordset and returns false.
        /// </summary>
        internal bool MoveNext()
        {
            bool MoveNext = default(bool);
#line 314
            MoveNext = false;
            if (rsList == null)
            {
            }
            else
            {
                if (!(rsList.EOF))
                {
#line 326
                    if (bBeforeFirstItem)
                    {
                        bBeforeFirstItem = false;
                    }
                    else
                    {
                        rsList.MoveNext();
                    }
#line 328
                    // Rows that Load rejects are skipped until one loads or the recordset ends.
                    for (; !(rsList.EOF); rsList.MoveNext())
                    {
#line 329
                        if (Load(rsList))
                        {
                            MoveNext = true;
                            return MoveNext;
                        }
                    }
                }
#line 332
                __Global.__Current.CloseRS(ref rsList);
            }
            return MoveNext;
        }
        /// <summary>
        /// Lets a caller stop before MoveNext reaches the end, which is the point where MoveNext
        /// would close the recordset itself.
        /// </summary>
        internal void CloseList()
        {
#line 336
            __Global.__Current.CloseRS(ref rsList);
        }
        /// <summary>
        /// Keys are lowercased so QueryField can look them up in any case.
        /// </summary>
        internal void LoadQueryFields(RecordSet rs)
        {
            Field f = default(Field);
#line 342
            dictQueryFields = new WasabiDictionary<object>();
            foreach (Field f_loopVariable in rs.Fields)
            {
                f = f_loopVariable;
                dictQueryFields[Strings.LCase(f.Name)] = f.ValueOrNull;
            }
        }
        /// <summary>
        /// Fills the same dictionary from any key-value map, converting the keys to lowercase
        /// strings.
        /// </summary>
        internal void LoadQueryFields(IDictionary dict)
        {
            DictionaryEntry de = new DictionaryEntry();
#line 351
            dictQueryFields = new WasabiDictionary<object>();
            foreach (DictionaryEntry de_loopVariable in dict)
            {
                de = de_loopVariable;
                dictQueryFields[Strings.LCase(Conversion.CStr(de.Key))] = de.Value;
            }
        }
        /// <summary>
        /// Lowercases the name before lookup, so IXFIXFOR and ixfixfor find the same column.
        /// </summary>
        [ProxyRequireIgnore()]
        public object QueryField(string sFieldName)
        {
            object QueryField = default(object);
#line 360
            QueryField = dictQueryFields[Strings.LCase(sFieldName)];
            return QueryField;
        }
        /// <summary>
        /// Returns a copy of the cached set, so callers may change it without altering the cache
        /// shared by later lookups.
        /// </summary>
        internal static CSetInt32 GetDependencySet(int ixFixFor)
        {
            CSetInt32 GetDependencySet = default(CSetInt32);
#line 366
            GetDependencySet = GetCachedDependencySet(ixFixFor).Clone();
            return GetDependencySet;
        }
        /// <summary>
        /// Makes the stored dependencies of ixFixFor equal the given set by inserting the missing
        /// pairs and deleting the extra ones. Both differences use the set read before any change,
        /// even though each Add clears the cache. Example: stored {3, 5} and desired {5, 7}: 7 is
        /// added through Add, 3 is removed through Remove, and 5 is left alone.
        /// </summary>
        internal static void SetDependencySet(int ixFixFor, CSetInt32 setixFixForDep)
        {
            CSetInt32 setixFixForDepCur = default(CSetInt32);
            int ixFixForDepDifference = default(int);
            setixFixForDepCur = GetCachedDependencySet(ixFixFor);
            // Each Add commits, so a pair that breaks a rule in ActiveRecord_BeforeCommit throws
            // and stops here. Earlier inserts stay in place, and no removals are done.
            foreach (int ixFixForDepDifference_loopVariable in setixFixForDep.Difference(setixFixForDepCur).ToArray())
            {
                ixFixForDepDifference = ixFixForDepDifference_loopVariable;
#line 370
                Add(ixFixFor, ixFixForDepDifference);
            }
            foreach (int ixFixForDepDifference_loopVariable in setixFixForDepCur.Difference(setixFixForDep).ToArray())
            {
                ixFixForDepDifference = ixFixForDepDifference_loopVariable;
#line 373
                Remove(ixFixFor, ixFixForDepDifference);
            }
        }
        /// <summary>
        /// A new object has key -1, so Commit inserts a row and runs all validation.
        /// </summary>
        private static bool Add(int ixFixFor, int ixFixForDependsOn)
        {
            bool Add = default(bool);
            CFixForDependency objFixForDependency = default(CFixForDependency);
#line 376
            objFixForDependency = new CFixForDependency();
            objFixForDependency.ixFixFor = ixFixFor;
            objFixForDependency.ixFixForDependsOn = ixFixForDependsOn;
            Add = objFixForDependency.Commit();
            return Add;
        }
        /// <summary>
        /// Deletes every row with this pair, not just one, by walking a list and deleting each row
        /// as MoveNext loads it.
        /// </summary>
        private static void Remove(int ixFixFor, int ixFixForDependsOn)
        {
            CFixForDependency frepList = default(CFixForDependency);
            ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
#line 384
            frepList = new CFixForDependency();
            query = frepList.GetSelectQuery();
            query.AddWhere("ixFixFor = @ixFixFor AND ixFixForDependsOn = @ixFixForDependsOn");
            query.SetParamInt("ixFixFor", ixFixFor);
            query.SetParamInt("ixFixForDependsOn", ixFixForDependsOn);
            frepList.List(query);
            while (frepList.MoveNext())
            {
#line 388
                frepList.Delete();
            }
        }
        /// <summary>
        /// Returns the shared cached set itself, not a copy, or a new empty set that is not stored
        /// when ixFixFor has no dependencies. When the cache is null, it is rebuilt from every row
        /// of the table, keyed by ixFixFor as a string. Example: rows 4→2, 4→3 and 6→4 give "4" →
        /// {2, 3} and "6" → {4}; asking for 9 returns an empty set.
        /// </summary>
        private static CSetInt32 GetCachedDependencySet(int ixFixFor)
        {
            CSetInt32 GetCachedDependencySet = default(CSetInt32);
            CFixForDependency objFixForDependency = default(CFixForDependency);
#line 156
            if (__Global.__Current.s_CFixForDependencyCacheDict == null)
            {
                __Global.__Current.s_CFixForDependencyCacheDict = new WasabiDictionary<CSetInt32>();
                objFixForDependency = new CFixForDependency();
                objFixForDependency.List((string)null, "FixForDependency.ixFixFor");
                while (objFixForDependency.MoveNext())
                {
                    if (!(__Global.__Current.s_CFixForDependencyCacheDict.Exists(Conversion.CStr(objFixForDependency.ixFixFor))))
                    {
                        __Global.__Current.s_CFixForDependencyCacheDict[Conversion.CStr(objFixForDependency.ixFixFor)] = new CSetInt32();
                    }
                    __Global.__Current.s_CFixForDependencyCacheDict[Conversion.CStr(objFixForDependency.ixFixFor)].Add(objFixForDependency.ixFixForDependsOn);
                }
            }
            GetCachedDependencySet = __Global.__Current.s_CFixForDependencyCacheDict.Exists(Conversion.CStr(ixFixFor)) ? __Global.__Current.s_CFixForDependencyCacheDict[Conversion.CStr(ixFixFor)] : new CSetInt32();
            return GetCachedDependencySet;
        }
        /// <summary>
        /// Returns every matching row as a separate loaded object; null conditions and order-by add
        /// no clauses.
        /// </summary>
        internal static ArrayList ListArray(string sConditions = null, string sOrderBy = null)
        {
            ArrayList ListArray = default(ArrayList);
            CFixForDependency iterator = default(CFixForDependency);
#line 175
            if (sConditions == null)
            {
                sConditions = "";
            }
            if (sOrderBy == null)
            {
                sOrderBy = "";
            }
            iterator = new CFixForDependency();
            iterator.ListNow(sOrderBy, sConditions);
            ListArray = InternalListArray(iterator);
            return ListArray;
        }
        internal static ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
        {
            ArrayList ListArray = default(ArrayList);
            CFixForDependency iterator = default(CFixForDependency);
#line 189
            iterator = new CFixForDependency();
            iterator.List(query);
            ListArray = InternalListArray(iterator);
            return ListArray;
        }
        /// <summary>
        /// Each row is loaded into a fresh object from the iterator's current row, so the list
        /// holds independent objects while the iterator itself ends up holding the last row. When
        /// the list is exhausted, MoveNext closes it, so no CloseList call is needed.
        /// </summary>
        private static ArrayList InternalListArray(CFixForDependency iterator)
        {
            ArrayList InternalListArray = default(ArrayList);
            ArrayList arrRetVal = default(ArrayList);
            CFixForDependency obj = default(CFixForDependency);
            arrRetVal = new ArrayList();
            while (iterator.MoveNext())
            {
                obj = new CFixForDependency();
                if (obj.Load(iterator.rsList))
                {
                    arrRetVal.Add(obj);
                }
            }
            InternalListArray = arrRetVal;
            return InternalListArray;
        }
    }
}
