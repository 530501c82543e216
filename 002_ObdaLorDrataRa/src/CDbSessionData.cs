/*
 * Maps one row of the DbSessionData table, a keyed value tied to a session, onto an object that
 * can be loaded by id, committed as an insert or update, deleted, or filled row by row from a
 * query. The value is kept in two forms: m_oValue is what callers see through Value, and m_sValue
 * is the text stored in the sValue column. Each form is built lazily from the other by
 * SerializeValue and DeserializeValue, and fSerialized says whether the text is Base64 of a
 * serialized object or a plain string. Listing methods keep an open recordset in rsList, and
 * MoveNext loads its rows one at a time into this same instance.
 */
using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
    [CodeGenerator("activerecord", "DbSessionData")]
    internal class CDbSessionData
    {
        /// <summary>
        /// Object form of the stored value. It is null while only the text form is current, until
        /// DeserializeValue fills it.
        /// </summary>
        object m_oValue;
        /// <summary>
        /// Text form written to the sValue column. It is null while only the object form is
        /// current, until SerializeValue fills it.
        /// </summary>
        string m_sValue;
        /// <summary>
        /// A value of -1 marks a record that has not been inserted yet; Commit relies on this to
        /// choose between insert and update.
        /// </summary>
        [ConvertToProperty, ProxyRequireNone, ProxyReadOnly]
        int m_ixDbSessionData;
        [ConvertToProperty]
        int m_ixDbSession;
        [ConvertToProperty]
        string m_sKey;
        [ConvertToProperty]
        bool m_fSerialized;
        [XmlNonSerialized, @NonSerialized]
        bool m_fLoaded; 
        /// <summary>
        /// Recordset opened by List or ListNow. MoveNext advances it and closes it once the rows
        /// run out.
        /// </summary>
        [System.NonSerialized, XmlNonSerialized]
        RecordSet rsList;
        /// <summary>
        /// Stays true until the first MoveNext after a new list, so that call loads the current row
        /// instead of stepping past it.
        /// </summary>
        [System.NonSerialized, XmlNonSerialized]
        bool bBeforeFirstItem; 
        /// <summary>
        /// Holds every column of the last loaded row, keyed by its lower-cased name. This includes
        /// columns beyond the five mapped fields when a query selects more.
        /// </summary>
        [@NonSerialized, XmlNonSerialized, ConvertToProperty]
        WasabiDictionary<object> m_dictQueryFields;

        /// <summary>
        /// Starts as an unsaved record, with ixDbSessionData -1, an empty key and no value.
        /// </summary>
        internal CDbSessionData()
        {
            m_oValue = null;
            m_sValue = null;
            m_ixDbSessionData = -1;
            m_ixDbSession = 0;
            m_sKey = "";
            m_fSerialized = false;
            m_fLoaded = false;
            rsList = null;
            bBeforeFirstItem = true;
            m_dictQueryFields = new WasabiDictionary<object>();
            fSerialized = false;
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor, then sets the key. The row
        /// stays unsaved until Commit.
        /// </summary>
        public CDbSessionData(string sKey)
        {
            m_oValue = null;
            m_sValue = null;
            m_ixDbSessionData = -1;
            m_ixDbSession = 0;
            m_sKey = "";
            m_fSerialized = false;
            m_fLoaded = false;
            rsList = null;
            bBeforeFirstItem = true;
            m_dictQueryFields = new WasabiDictionary<object>();
            fSerialized = false;
            this.sKey = sKey;
        }


        /*  read-write, optional, DbValue  */
        public object Value
        {
            get
            {
                object a = null;
                
                DeserializeValue();
                a = m_oValue;
                
                return a;
            }
            
            set
            {
                // Only values whose type is marked serializable are accepted, because any
                // non-string value is later turned into Base64 by SerializeValue. Null is allowed.
                if(value != null && !value.GetType().IsSerializable)
                {
                    throw new System.Runtime.Serialization.SerializationException("Object is not marked as serializable.");
                }
                // Strings are stored as plain text and every other value as serialized data. For
                // example, assigning "abc" leaves fSerialized false, while assigning a
                // serializable non-string object sets it true.
                fSerialized = value != null && Strings.LCase(Information.TypeName(value)) != "string";
                // The text form is cleared first because the sValue setter also nulls m_oValue;
                // doing it after the next line would throw away the new value.
                sValue = null;
                m_oValue = value;
            }
        }
        // NOTE: Clients should check fSerialized to determine if this value is serialized or not.
        //  You can use the standard getter to automatically deserialize the value.
        //  The setter will perform the serialization once Update is called.
        private string sValue
        {
            // Reading sValue builds the column text on demand, so Commit, which reads it, is where
            // a pending object actually gets serialized.
            get
            {
                string a = null;
                
                SerializeValue();
                a = m_sValue;
                
                return a;
            }
            set
            {
                // Assigning text drops any cached object, so the next Value read rebuilds it from
                // this text.
                m_oValue = null;
                m_sValue = value;
            }
        }

        /*  
         *  Accessors
         */

        /*  read-write, PRIMARY KEY, ROWID, Int  */

        public int ixDbSessionData
        {
            get
            {
                return m_ixDbSessionData;
            }

            set
            {
                m_ixDbSessionData = value;
            }
        }

        /*  read-write, optional, FK(DbSession), Int  */

        public int ixDbSession
        {
            get
            {
                return m_ixDbSession;
            }

            set
            {
                m_ixDbSession = value;
            }
        }

        /*  read-write, optional, String  */

        public string sKey
        {
            get
            {
                return m_sKey;
            }

            set
            {
                m_sKey = value;
            }
        }

        /*  read-write, optional, Boolean  */

        public bool fSerialized
        {
            get
            {
                return m_fSerialized;
            }

            set
            {
                m_fSerialized = value;
            }
        }
        
        public bool fLoaded
        {
            get
            {
                bool a = false;
                
                a = m_fLoaded;
                
                return a;
            }
            
            set
            {
                m_fLoaded = value;
            }
        }

        /// <summary>
        /// Reports true when no list is open, including after MoveNext has run past the last row
        /// and closed the recordset.
        /// </summary>
        internal bool EOF
        {
            get
            {
                bool a = false;
                
                a = true;
                if(!(rsList == null))
                {
                     a = rsList.EOF;
                }
                
                return a;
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
        
        /*
         *  Worker functions
         */
         
        private void SerializeValue()
        {
            // Text that is already present wins. Otherwise a serialized object becomes Base64, and
            // anything else, including a plain string, is converted with CStr.
            if(!(m_sValue == null))
            {
            }
            else if(!(m_oValue == null) && fSerialized)
            {
                m_sValue = Core.Serialization.SerializeObjectToBase64(m_oValue);
            }
            else
            {
                m_sValue = Conversion.CStr(m_oValue);
            }
        }
        
        private void DeserializeValue()
        {
            // Works as the mirror of SerializeValue: a cached object wins, serialized text is
            // decoded, and unserialized text is used as the value itself.
            if(!(m_oValue == null))
            {
            }
            else if(!(m_sValue == null) && fSerialized)
            {
                m_oValue = Core.Serialization.DeserializeObjectFromBase64(m_sValue);
            }
            else
            {
                m_oValue = m_sValue;
            }
        }

        /// <summary>
        /// Decodes serialized values right after loading so Value is ready to read. It also runs
        /// when a load finds no row, using whatever fSerialized held before.
        /// </summary>
        private void ActiveRecord_AfterLoad()
        {
            if (fSerialized)
            {
                DeserializeValue();
            }
        }

        /*
         *  B layer worker functions
         */
        
        internal void FillQuery(CSelectQuery query)
        {
            // Callers may pass their own query, so its base table is checked before the five
            // columns are added. Load(RecordSet) reads these columns by these aliases.
            if(!(query.BaseTable == "DbSessionData"))
            {
                throw new ArgumentException("Base table of query must be \"DbSessionData\"");
            }
            query.AddSelect("DbSessionData.ixDbSessionData AS ixDbSessionData");
            query.AddSelect("DbSessionData.ixDbSession AS ixDbSession");
            query.AddSelect("DbSessionData.sKey AS sKey");
            query.AddSelect("DbSessionData.sValue AS sValue");
            query.AddSelect("DbSessionData.fSerialized AS fSerialized");
        }

        /* internal */ 
        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery a = null;
            CSelectQuery b = null;
            
            // Builds a fresh query on DbSessionData with the mapped columns and no conditions,
            // which callers then extend.
            a = new CSelectQuery("DbSessionData", null, null);
            FillQuery(a);
            b = a;
            
            return b;
        }
        
        internal bool Load(int ixDbSessionData)
        {
            Error a = new Error();
            int b = 0;
            CSelectQuery c = null;
            CCmd d = null;
            RecordSet e = null;
            bool f = false;
            bool g = false;
            
            try
            {
                g = false;

                // An id of -1 means the id is read from the request parameter "ixDbSessionData".
                // If that also gives -1, no query runs, Load(null) below returns false and fLoaded
                // is cleared.
                b = ixDbSessionData;
                if(b == -1)
                {
                    b = __Global.__Current.IntRequest("ixDbSessionData", null);
                }
                if (b != -1 && Information.IsNumeric(b))
                {
                    c = GetSelectQuery();
                    c.AddWhere("DbSessionData.ixDbSessionData = @DBSESSIONDATA_ixDbSessionData");
                    c.SetParam("DBSESSIONDATA_ixDbSessionData", b, "I");
                    d = c.GetCommand();
                    e = d.Execute();
                    f = true;
                }
                // Load(e) fills the fields from the first row, if there is one. The finally block
                // closes the recordset only when one was opened.
                g = Load(e);
            }
            finally
            {
                if(f)
                {
                    __Global.__Current.CloseRS(ref e);
                }
            }
            return g;
        }

        /* internal */ 
        internal bool Load(RecordSet rs)
        {
            bool a = false;
            
            a = false;
            // A null or empty recordset leaves every field as it was except fLoaded, and the
            // method returns false.
            if(!(rs == null))
            {
                 if(!rs.EOF)
                 {
                     ixDbSessionData = Conversion.CLng(rs["ixDbSessionData"].Value);
                     ixDbSession = __Global.__Current.NullToZero(rs["ixDbSession"]);
                     sKey = __Global.__Current.NullToBlank(rs["sKey"]);
                     // Setting sValue drops any previously cached object. fSerialized is read next
                     // so that ActiveRecord_AfterLoad knows how to decode the value.
                     sValue = __Global.__Current.NullToBlank(rs["sValue"]);
                     fSerialized = 0 != __Global.__Current.NullToZero(rs["fSerialized"]);
                     // Load up query fields, etc.
                     LoadQueryFields(rs);
                     a = true;
                     fLoaded = true;
                     ActiveRecord_AfterLoad();
                     return a;
                 }
            }
            fLoaded = false;
            ActiveRecord_AfterLoad();
            
            return a;
        }
        
        [ProxyRequireWrite]
        [ProxyForceReload]
        public bool Commit()
        {
            bool a = false;

            // Uses the broadest cache-clearing level.
            a = Commit(CacheClear.All);

            return a;
        }
        /* internal */ 
        internal  bool Commit(CacheClear nCacheClearLevel)
        {
            bool a = false;
            CCmd b = null;
            RecordSet c = null;
            string d = null;
            bool e = false;

            // Only -1 or a positive id is allowed. For example, 0 or -5 throws here, -1 inserts a
            // new row and 42 updates row 42.
            if((Conversion.CLng(ixDbSessionData) < 1 && Conversion.CLng(ixDbSessionData) != -1))
            {
                throw new System.ArgumentOutOfRangeException("ixDbSessionData must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            e = false;
            a = false;
            // For -1 this select matches no row and only supplies an updatable keyset for the new
            // row; for any other id it must find the existing row.
            b = __Global.__Current.GetCmd("SELECT * FROM DbSessionData WHERE ixDbSessionData = ?", "I");
            b.SetParam(1, ixDbSessionData);
            c = b.ExecuteKeyset();
            if(Conversion.CLng(ixDbSessionData) == Conversion.CLng(-1))
            {
                c.AddNew();
                a = true;
            }
            else
            {
                if(c.EOF)
                {
                    // The recordset is closed before throwing, so the missing-row error does not
                    // leave it open.
                    __Global.__Current.CloseRS(ref c);
                    d = string.Format("ixDbSessionData={0} does not exist.", ixDbSessionData);
                    throw new System.ArgumentOutOfRangeException(d);
                }
            }
            c["ixDbSession"].Value = ixDbSession;
            c["sKey"].Value = sKey;
            // Reading sValue runs SerializeValue, so an object assigned through Value is encoded
            // at this point.
            c["sValue"].Value = sValue;
            // The flag is stored as 1 or 0, and Load treats any nonzero value as true.
            c["fSerialized"].Value = __Global.__Current.nIif(fSerialized, 1, 0);
            __Global.__Current.UpdateRS(c, nCacheClearLevel);
            //After update, set any autonumbers for class knowledge
            if(a)
            {
                // After an insert the generated id is read back, so a later Commit on this object
                // updates the same row instead of inserting another.
                ixDbSessionData = __Global.__Current.GetJustInsertedIx(c, "ixDbSessionData");
            }
            __Global.__Current.CloseRS(ref c);
            e = true;
            return e;
        }

        [ProxyRequireWrite]
        public bool Delete()
        {
            CCmd a = null;
            bool b = false;

            b = false;
            // Deletes the row with the current id. The in-memory fields, including
            // ixDbSessionData, stay as they were.
            a = __Global.__Current.GetCmd("DELETE FROM DbSessionData WHERE ixDbSessionData = ?", "I");
            a.SetParam(1, ixDbSessionData);
            a.ExecuteNonQuery();
            
            return b;
        }

        /* internal */ 
        internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
        {
            bool a = false;
            
            if((sConditions == null))
            {
                sConditions = "";
            }
            if((sOrderBy == null))
            {
                sOrderBy = "";
            }
            // ListNow takes sOrderBy first, which is why the arguments appear in this order.
            a = ListNow(sOrderBy, sConditions, null, null);

            return a;
        }

        /* internal */ 
        internal bool List(CSelectQuery query)
        {
            bool a = false;
            
            // InternalList only stores the recordset; no row is loaded until MoveNext is called.
            a = InternalList(query.GetCommand().Execute());

            return a;
        }

        /* internal */ 
        internal bool ListNow([Optional] string sOrderBy, [Optional] string sConditions, [Optional] CNamedQueryParam[] rgNamedParams, [Optional] int? cLimit)
        {
            CSelectQuery a = null;
            CNamedQueryParam b = null;
            System.Collections.IEnumerator c = null;
            bool d = false;

            if((sOrderBy == null))
            {
                sOrderBy = "";
            }
            if((sConditions == null))
            {
                sConditions = "";
            }
            if((rgNamedParams == null))
            {
                rgNamedParams = null;
            }
            // A missing limit becomes -1, and any limit of zero or less adds no Limit to the
            // query, so every matching row is returned.
            if(((!cLimit.HasValue)))
            {
                cLimit = -1;
            }
            d = false;
            a = GetSelectQuery();
            if(cLimit.Value > 0)
            {
                a.Limit = cLimit.Value;
            }
            if(Strings.Len(sConditions) > 0)
            {
                // sConditions is added verbatim as a where clause. Named parameters it refers to
                // are bound from rgNamedParams below.
                a.AddWhere(sConditions);
            }
            if(Strings.Len(sOrderBy) > 0)
            {
                a.AddOrderBy(sOrderBy);
            }
            if(!(rgNamedParams == null))
            {
                c = rgNamedParams.GetEnumerator();
                while(c.MoveNext())
                {
                    b = (CNamedQueryParam)c.Current;
                    a.SetParam(b);
                }
            }
            d = List(a);
            
            return d;
        }

        /* internal */ 
        internal int Count([Optional] string sConditions, [Optional] CSelectQuery query)
        {
            int a = 0;
            
            if((sConditions == null))
            {
                sConditions = "";
            }
            // When a query is passed in, the conditions are added to that same object, so the
            // caller's query keeps the extra where clause afterwards.
            if((query == null))
            {
                query = GetSelectQuery();
            }
            if(Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }
            a = query.Count();

            return a;
        }

        bool InternalList(RecordSet rs)
        {
            bool a = false;

            rsList = rs;
            // Resets the flag so the first MoveNext on the new recordset loads the row it starts
            // on.
            bBeforeFirstItem = true;
            a = true;

            return a;
        }
        /* internal */ 
        internal bool MoveNext()
        {
            bool a = false;
            
            a = false;
            if(!(rsList == null))
            {
                if(!rsList.EOF)
                {
                    // The first call uses the row the recordset is already on, and later calls
                    // step past the row loaded last time. With two rows, the first call loads row
                    // 1, the second advances and loads row 2, and the third reaches EOF, closes
                    // the recordset and returns false.
                    if(bBeforeFirstItem)
                    {
                        bBeforeFirstItem = false;
                    }
                    else
                    {
                        rsList.MoveNext();
                    }
                    while (!rsList.EOF)
                    {
                        if(Load(rsList))
                        {
                            a = true;
                            return a;
                        }
                        rsList.MoveNext();
                    }
                }
                // Runs once the rows are exhausted, so callers that iterate to the end do not need
                // CloseList.
                __Global.__Current.CloseRS(ref rsList);
            }
            return a;
        }

        /* internal */ 
        internal void CloseList()
        {
            // Closes the open recordset when an iteration stops early.
            __Global.__Current.CloseRS(ref rsList);
        }


        /* internal */ 
        internal void LoadQueryFields(RecordSet rs)
        {
            Field a = null;
            System.Collections.IEnumerator b = null;

            // A new dictionary replaces the old one, so columns from an earlier row or query do
            // not linger. Names are lower-cased to make QueryField case-insensitive.
            dictQueryFields = new WasabiDictionary<object>();
            b = rs.Fields.GetEnumerator();
            while(b.MoveNext())
            {
                a = (Field) b.Current;
                dictQueryFields[Strings.LCase(a.Name)] = a.ValueOrNull;
            }
        }
        /* internal */ 
        internal void LoadQueryFields(System.Collections.IDictionary dict)
        {
            System.Collections.DictionaryEntry a = default(System.Collections.DictionaryEntry);
            System.Collections.IEnumerator b = null;

            // Works like the recordset overload but reads from any dictionary, turning each key
            // into a lower-cased string.
            dictQueryFields = new WasabiDictionary<object>();
            b = dict.GetEnumerator();
            while(b.MoveNext())
            {
                a = (System.Collections.DictionaryEntry) b.Current;
                dictQueryFields[Strings.LCase(Conversion.CStr(a.Key))] = a.Value;
            }
        }

        [ProxyRequireIgnore]
        public object QueryField(string sFieldName)
        {
            object a = null;

            // Lower-casing matches how LoadQueryFields stored the names, so "SKEY" and "sKey" find
            // the same entry.
            a = dictQueryFields[Strings.LCase(sFieldName)];

            return a;
        }
        /* internal */ 
        internal static System.Collections.ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy)
        {
            CDbSessionData a = null;
            System.Collections.ArrayList b = null;
            
            if((sConditions == null))
            {
                sConditions = "";
            }
            if((sOrderBy == null))
            {
                sOrderBy = "";
            }

            // A temporary instance serves as the cursor, and each row is copied into its own
            // object so the results do not depend on it.
            a = new CDbSessionData();
            a.ListNow(sOrderBy, sConditions, null, null);
            b = InternalListArray(a);

            return b;
        }

        /* internal */ 
        internal static System.Collections.ArrayList ListArray(CSelectQuery query)
        {
            CDbSessionData a = null;
            System.Collections.ArrayList b = null;
            
            a = new CDbSessionData();
            a.List(query);
            b = InternalListArray(a);

            return b;
        }

        static System.Collections.ArrayList InternalListArray(CDbSessionData iterator)
        {
            System.Collections.ArrayList a = null;
            CDbSessionData b = null;
            System.Collections.ArrayList c = null;
            
            a = new System.Collections.ArrayList();
            // After each successful MoveNext the iterator's recordset still sits on the row just
            // loaded, so loading a new instance from it copies that row. MoveNext closes the
            // recordset after the last row, which ends the loop.
            while(iterator.MoveNext())
            {
                b = new CDbSessionData();
                if(b.Load(iterator.rsList))
                {
                    a.Add(b);
                }
            }
            c = a;

            return c;
        }
    }
}
