using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
    /// <summary>
    ///		The tag association class models the TagAssociation table in the database.
    ///		A tag association is the data structure that connects a tag value with a
    ///		work item (a bug or a wiki page).
    /// </summary>
    [CodeGenerator("ActiveRecord", "TagAssociation")]
	internal class CTagAssociation
	{
        // Private Fields with Default initializers
        [ConvertToProperty, ProxyReadOnly, ProxyRequireNone]
        private int m_ixTagAssociation = -1;
        [ConvertToProperty] 
        private int m_ixTag = 0;
        [ConvertToProperty] 
        private int m_ixBug = -1;
        /// <summary>
        /// Contains the page we're tagging (or -1 if our object is not a tagged wikipage).
        /// </summary>
        [ConvertToProperty] 
        private int m_ixWikiPage = -1;


        // private fields not automatically included in the Load method
        [@NonSerialized, XmlNonSerialized]
        private bool m_fLoaded = false;
        
        /// <summary>
        /// Member variables used for iteration.
        /// </summary>
        [System.NonSerialized, XmlNonSerialized]
        private RecordSet rsList = null;
        [System.NonSerialized, XmlNonSerialized]
        private bool bBeforeFirstItem = true;

        /// <summary>
        ///  Stores the field selected in FillQuery.
        /// </summary>
        [@NonSerialized, XmlNonSerialized, ConvertToProperty]
        private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();
        
        /// <summary>
        /// Default constructor. If ixTagAssociation=-1, just initializes fields to defaults, otherwise
		/// loads the data from the database into the object.
		/// This constructor should also pick up data from the request in the case that the
		/// primary key is specified in the querystring. However, currently this is not
		/// supported because if you specify a 0 or blank ixTagAssociation then nothing is
		/// loaded. This should not be a problem since this iterator is really only ever
		/// used to iterate objects.
		/// </summary>
        internal CTagAssociation([AspectOf.Optional] int? ixTagAssociation, [AspectOf.Optional] RecordSet rs)
		{
			//Initialize Fields with Defaults
            if (ixTagAssociation == null) ixTagAssociation = -1;
            if (rs == null) rs = null;
			
			if (rs != null)
			{
				// Initialize from recordset
				Load(rs);
			}
			else
			{
				// Initialize from database
				if (ixTagAssociation != -1)
				{
					Load(ixTagAssociation.Value);
				}
			}
		}
		
		#region Public Properties
        public int ixTagAssociation
        {
            get { return m_ixTagAssociation; }
            set { m_ixTagAssociation = value;}
        }

        /// <summary>
        /// The tag being linked.
        /// </summary>
        public int ixTag
        {
            get { return m_ixTag; }
            set { m_ixTag = value;}
        }

		/// <summary>
		/// The bug case that the tag is associated with. If this is a tagged WikiPage
		/// then ixBug will be -1. Don't expect the reverse to be the case though.
		/// </summary>
        public int ixBug
        {
            get { return m_ixBug; }
            set { m_ixBug = value;}
        }

        /// <summary>
        /// The pages that this tag is associated with. If this is a tag on a
        /// Bug then ixWikiPage will be -1. 
        /// </summary>
        public int ixWikiPage
        {
            get { return m_ixWikiPage; }
            set { m_ixWikiPage = value; }
        }

        /// <summary>
        /// Boolean containing whether a row has been loaded into the class or not.
        /// PRIVATE (not entirely private, but really there should be no reason to ever
        /// use this normally)
        /// 
        /// Note that it IS conceivably important to the workings of these classes and
        /// so is explicitly serialized despite the inconsistency.
        /// </summary>	
        public bool fLoaded
        {
            get {bool a = m_fLoaded; return a;}
            set { m_fLoaded = value;}
        }

        /// <summary>
        /// In an iterator, notes whether the current row is the last row in the set.
        /// If this is true, no data will be loaded into the object.
        /// </summary>	
        internal bool EOF
        {
            get
            {
                bool retval = false;
                retval = true;
                if (rsList == null)
                {
                    // Do nothing
                    return retval; 
                }
                retval = rsList.EOF;
                
                return retval;
            }
        }
        
        /// <summary>
        /// Contains a mapping of key => value for every unknown field present
        /// in a query. At the moment any unknown fields become a part of every
        /// subsequent Save... be careful!
        /// </summary>
        internal WasabiDictionary<object> dictQueryFields
        {
            get { return m_dictQueryFields; }
            set { m_dictQueryFields = value;}
        }
		#endregion
		
		#region Public SQL Methods

        /// <summary>
        /// Loads a TagAssociation object from the database with all of the key
        /// values specified. If the object was not a part of the database before
        /// then we create a new association and commit it to the database. 
        /// </summary>
        /// <param name="ixTag"> The Tag to load</param>
        /// <returns></returns>
        public bool LoadFromAssociation(int ixTag)
        {
            return this.LoadFromAssociation(ixTag, null);
        }
        /// <summary>
        /// Loads a TagAssociation object from the database with all of the key
        /// values specified. If the object was not a part of the database before
        /// then we create a new association and commit it to the database. 
        /// </summary>
        /// <param name="ixTag"> The Tag to load</param>
        /// <param name="ixBug"> The bug to load (-1 requests that we not load on bug)</param>
        /// <returns></returns>
        public bool LoadFromAssociation(int ixTag, [AspectOf.Optional] int? ixBug)
        {
            return this.LoadFromAssociation(ixTag, ixBug, null);
        }
        /// <summary>
        /// Loads a TagAssociation object from the database with all of the key
        /// values specified. If the object was not a part of the database before
        /// then we create a new association and commit it to the database. 
        /// </summary>
        /// <param name="ixTag"> The Tag to load</param>
        /// <param name="ixBug"> The bug to load (-1 requests that we not load on bug)</param>
        /// <param name="ixWikiPage"> The wikiPage to load (-1 requests that we not load on a wikiPage)</param>
        /// <returns></returns>
        public bool LoadFromAssociation(int ixTag, [AspectOf.Optional] int? ixBug, [AspectOf.Optional] int? ixWikiPage)
        {
            return this.LoadFromAssociation(ixTag, ixBug, ixWikiPage, null);
        }
        /// <summary>
        /// Loads a TagAssociation object from the database with all of the key
        /// values specified. If the object was not a part of the database before
        /// then we create a new association and commit it to the database. 
        /// </summary>
        /// <param name="ixTag"> The Tag to load</param>
        /// <param name="ixBug"> The bug to load (-1 requests that we not load on bug)</param>
        /// <param name="ixWikiPage"> The wikiPage to load (-1 requests that we not load on a wikiPage)</param>
        /// <param name="fCreate"> If the task of loading the TagAssociation fails, should we create a new association?
        /// The answer defaults to "We should".</param>
        /// <returns></returns>
        public bool LoadFromAssociation(int ixTag, [AspectOf.Optional] int? ixBug, [AspectOf.Optional] int? ixWikiPage, [AspectOf.Optional] bool? fCreate)
        {
            // Missing ixBug and ixWikiPage become -1, meaning "not this kind of item", and a
            // missing fCreate becomes true, so a bare call creates the link when it is absent.
            if (ixBug == null) ixBug = -1;
            if (ixWikiPage == null) ixWikiPage = -1;
            if (fCreate == null) fCreate = true;
            bool retval = false;

            // At least one item must be named. With both at -1 the method returns false and never
            // touches the database.
            if (ixBug == -1 && ixWikiPage == -1)
            {
                return retval;
            }
            // Naming both a bug and a wiki page returns false with nothing stored. A row holds
            // exactly one item and leaves the other index at -1.
            if (ixBug >= 0 && ixWikiPage >= 0)
            {
                // This is equivalent to 'Tagging' a wikipage - don't save it in the database!
                // At most there would be a WikiText property that would have to have the 'tag'
                // stored in it.
                return retval;
            }

            // The search matches all three columns exactly, including the unused one. This only
            // finds rows that store -1 in the column for the other kind of item, which is what the
            // create branch below writes.
            String searchConditions = "ixTag = @ixTag AND ixBug = @ixBug AND ixWikiPage = @ixWikiPage";
            CNamedQueryParam[] namedParams = {
                                                 new CNamedQueryParam("ixTag", ixTag, "I"),
                                                 new CNamedQueryParam("ixBug", ixBug, "I"),
                                                 new CNamedQueryParam("ixWikiPage", ixWikiPage, "I"),
                                             };

            // A hit loads the first matching row into this object through MoveNext, and the method
            // returns true without writing anything. Calling it twice does not create a duplicate
            // row.
            if (this.ListNow(null, searchConditions, namedParams, null))
            {
                if (this.MoveNext())
                {
                    retval = true;
                    return retval;
                }
            }

            // This object's ixTagAssociation is still -1 only if it was never loaded. Reusing an
            // object that already holds a row turns Commit into an update of that row instead of
            // an insert.
            if (fCreate.Value)
            {
                this.ixTag = ixTag;
                this.ixBug = ixBug.Value;
                this.ixWikiPage = ixWikiPage.Value;
                this.Commit();
                retval = true;
            }
            return retval;
        }
        
        /// <summary>
		/// Delete's whatever TagAssociation bound to this object.
		/// </summary>
		public void Delete()
		{
            // Only a positive key can name a stored row. -1 (never saved) and 0 are skipped
            // silently, and no reindex is flagged.
            if (!(this.ixTagAssociation > 0)) return;
            CCmd cmd = __Global.__Current.GetCmd("DELETE FROM TagAssociation WHERE ixTagAssociation = ?", "I");
            cmd.SetParam(1, ixTagAssociation);
            cmd.ExecuteNonQuery();

            // This runs after the row is gone, using the ixBug and ixWikiPage still held in
            // memory. Those fields must not be cleared before this call.
            this.MarkTagAsChanged();
		}
        /// <summary>
        /// Marks any associated item as changed in the search engine's index.
        /// </summary>
        public void MarkTagAsChanged() {
            string sType = null;
            int ixFullTextObject = 0;

            // The bug takes precedence. The wiki page is used only when ixBug is negative.
            if (this.ixBug >= 0) {
                sType = "Bug";
                ixFullTextObject = this.ixBug;
            }
            else if (this.ixWikiPage >= 0) {
                sType = "WikiPage";
                ixFullTextObject = this.ixWikiPage;
            }
            // If both indices are negative, this still runs with 0 and a null type. What that does
            // is up to CFullTextIndexer.
            CFullTextIndexer.MarkAsChanged(ixFullTextObject, sType);
        }

        private void ActiveRecord_AfterCommit()
        {
            MarkTagAsChanged();
        }

		#endregion

		#region Public Generic Methods in SQL layer

        /// <summary>
		/// Produces the list of fields needed to instantiate a single instance of <c>CTagAssociation</c> and
		/// appends them to the <c>SELECT</c> clause of a <see cref="ObdaLor.DrataRa.Database.CSelectQuery">CSelectQuery</see> or a descendant.
		/// </summary>
		/// <param name="query">A <see cref="ObdaLor.DrataRa.Database.CSelectQuery">CSelectQuery</see> or a descendant to modify.</param>
        internal void FillQuery(CSelectQuery query)
        {
            // The select lines are qualified with "TagAssociation.", so they need that table as
            // the base of the query. Any other base table is rejected here, before anything is
            // added.
            if (query.BaseTable !="TagAssociation")
            {
                throw new ArgumentException("Base table of query must be \"TagAssociation\"");
            }
            
            // Each column gets an alias equal to its bare name, because Load(RecordSet) reads the
            // fields by exactly these names.
            query.AddSelect("TagAssociation.ixTagAssociation AS ixTagAssociation");
            query.AddSelect("TagAssociation.ixTag AS ixTag");
            query.AddSelect("TagAssociation.ixBug AS ixBug");
            query.AddSelect("TagAssociation.ixWikiPage AS ixWikiPage");
        }

	    /// <summary>
		/// Returns a query object that will select all the necesary database fields
		/// to construct this tag association.
		/// </summary>
		/// <returns></returns>
	    internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery retval = null;
            CSelectQuery query = null;
            query = new CSelectQuery("TagAssociation");
            FillQuery(query);
            retval = query;
            return retval;
        }

	    /// <summary>
		/// Loads a TagAssociation object by primary key value.
		/// </summary>
		/// <param name="ixTagAssociation"></param>
		/// <returns></returns>
		///
	    internal bool Load(int ixTagAssociation)
		{
            Error objError = new Error();
            int l = 0;
            CSelectQuery query = null;
            CCmd cmd = null;
            RecordSet rs = null;
            bool fRSValid = false;
            bool retval = false;

            try {
                retval = false;
                l = ixTagAssociation;
                // -1 means no key was passed, so the key is taken from the request's
                // "ixTagAssociation" value instead.
                if (l == -1)
                {
                    l = __Global.__Current.IntRequest("ixTagAssociation");
                }
                // If the key is still -1, no query runs. rs stays null, and Load(rs) returns false
                // and clears fLoaded.
                if ((l != -1) && (Information.IsNumeric(l)))
                {
                    query = GetSelectQuery();
                    query.AddWhere("TagAssociation.ixTagAssociation = @TAGASSOCIATION_ixTagAssociation");
                    query.SetParam("TAGASSOCIATION_ixTagAssociation", l, "I");
                    cmd = query.GetCommand();
                    rs = cmd.Execute();
                    fRSValid = true;
                }
                retval = Load(rs);
            }
            finally {
                // Only a recordset opened here is closed here. When no query ran, rs is null and
                // nothing needs closing.
                if (fRSValid)
                {
                    __Global.__Current.CloseRS(ref rs);
                }
            }
            return retval;
		}

		/// <summary>
		/// Fills the object from the values in a recordset.
		/// Requires: rs is a record set with values for ixTagAssociation, ixTag, ixBug, ixWikiPage
		/// </summary>
		/// <param name="rs">Any record set with the fields above.</param>
		/// <returns>True if successful.</returns>
        internal bool Load(RecordSet rs)
	    {
	        bool retval =false;
		        
            retval = false;
            if (rs != null)
            {
                if (!rs.EOF)
                {
                    // Only the primary key is read with a direct conversion. The other three
                    // columns map NULL to 0, so a NULL ixBug or ixWikiPage loads as 0, not -1, and
                    // MarkTagAsChanged would then treat it as item 0.
                    ixTagAssociation = Conversion.CLng(rs["ixTagAssociation"].Value);
                    ixTag = __Global.__Current.NullToZero(rs["ixTag"]);
                    ixBug = __Global.__Current.NullToZero(rs["ixBug"]);
                    ixWikiPage = __Global.__Current.NullToZero(rs["ixWikiPage"]);
                    
                    // Every field in the row is copied into dictQueryFields, including the four
                    // mapped columns just above, under lower-case names.
                    LoadQueryFields(rs);

                    retval = true;
                    fLoaded = true;
                    return retval;
                }
            }

            // A null or exhausted recordset leaves the previous field values in place but marks
            // the object as not loaded.
            fLoaded = false;
            return retval;
	    }

		#endregion
		
		
		#region Save Data Methods

        /// <summary>
		/// Saves the object, clearing the whole cache.
		/// </summary>
		/// <returns>True if successful.</returns>
		[ProxyForceReload, ProxyRequireWrite]
		public bool Commit()
		{
            return Commit(CacheClear.All);
		}

	    /// <summary>
		/// TagAssociation table save. Inserts a new record when ixTagAssociation is -1,
		/// otherwise updates the existing one.
		/// </summary>
		/// <param name="nCacheClearLevel">The amount of the cache to be flushed when we commit.</param>
		/// <returns>True if successful.</returns>
        internal bool Commit(CacheClear nCacheClearLevel)
        {
            bool retval = false;
            CCmd cmd = null;
            RecordSet rs = null;
            string sErrorDescription = null;

            // Only -1 (insert) or a positive key (update) is accepted. For example, 0 or -5 throws
            // before any SQL runs.
            if (Conversion.CLng(ixTagAssociation) < 1 && Conversion.CLng(ixTagAssociation) != -1)
            {
                throw new ArgumentOutOfRangeException("ixTagAssociation must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }

            retval = false;
            // The same keyed select serves both paths. For -1 it matches no row, and it is opened
            // only so AddNew can append to it.
            cmd = __Global.__Current.GetCmd("SELECT * FROM TagAssociation WHERE ixTagAssociation = ?", "I");
            cmd.SetParam(1, ixTagAssociation);
            rs = cmd.ExecuteKeyset();
            // In this method retval doubles as the "was an insert" flag until line 475. It decides
            // whether the new key is read back.
            if (Conversion.CLng(ixTagAssociation) == Conversion.CLng(-1))
            {
                rs.AddNew();
                retval = true;
            }
            else
            {
                if (rs.EOF)
                {
                    // The recordset is closed before throwing, because the exception skips the
                    // close at the end of the method.
                    __Global.__Current.CloseRS(ref rs);
                    sErrorDescription = string.Format("ixTagAssociation={0} does not exist.", this.ixTagAssociation);
                    throw new ArgumentOutOfRangeException(sErrorDescription);
                }
            }

            // Only these three columns are written. The key comes from the database, and
            // dictQueryFields is never written back.
            rs["ixTag"].Value = ixTag;
            rs["ixBug"].Value = ixBug;
            rs["ixWikiPage"].Value = ixWikiPage;
            
            __Global.__Current.UpdateRS(rs, nCacheClearLevel);
            if (retval)
            {
                // The generated key is read after UpdateRS has stored the row and before the
                // recordset is closed. After this, a second Commit on the same object updates
                // instead of inserting again.
                ixTagAssociation = __Global.__Current.GetJustInsertedIx(rs, "ixTagAssociation");
            }
            __Global.__Current.CloseRS(ref rs);

            retval = true;
            // Reindexing is flagged only after the row is saved and the recordset closed. An
            // exception thrown above skips it.
            ActiveRecord_AfterCommit();

            return retval;
		}
        #endregion

        #region Iterator Methods


		/// <summary>
		/// Prepares to list all tag associations. The actual list will begin.
		/// Optionally sets the WHERE and ORDERBY conditions. 
		/// </summary>
	    internal bool List([AspectOf.Optional] string sConditions, [AspectOf.Optional] string sOrderBy)
	    {
	        bool retval = false;
            if (sConditions == null) sConditions = "";
            if (sOrderBy == null) sOrderBy = "";
            // The arguments are passed in swapped order, because ListNow takes sOrderBy first.
            retval = ListNow(sOrderBy, sConditions, null, null);
            return retval;
	    }

        /// <summary>
        /// Lists the objects based on a query object.
        /// Note that query needs to have NO WHERE clauses; instead, any number of
        /// whereParams objects can be passed in to limit the listed set.
        /// </summary>
        /// <param name="query"> The query object to execute </param>
        /// <returns></returns>
	    internal bool List(CSelectQuery query)
        {
            // The command's result set is held open in rsList until MoveNext runs off the end or
            // CloseList is called.
            return InternalList(query.GetCommand().Execute());
        }
        
        /// <summary>
        /// Retrieves a list of objects immediately. This only lasts beyond the parent
        /// method until the next call is made on the bug class.
        /// </summary>
        /// <param name="sOrderBy"></param>
        /// <param name="sConditions"></param>
        /// <returns></returns>
        internal bool ListNow([AspectOf.Optional] string sOrderBy, [AspectOf.Optional] string sConditions,
                            [AspectOf.Optional] CNamedQueryParam[] rgNamedParams, [AspectOf.Optional] int? cLimit)
        {
            CSelectQuery query = null;
            CNamedQueryParam func1_param = null;
            IEnumerator func1_iter = null;
            bool retval = false;
            if (sOrderBy == null) sOrderBy = "";
            if (sConditions == null) sConditions = "";
            if (rgNamedParams == null) rgNamedParams = null;
            if (cLimit == null) cLimit = -1;
            retval = false;
            query = GetSelectQuery();
            // The -1 default means no limit. Any value of 0 or less also adds no limit.
            if (cLimit > 0)
            {
                query.Limit = cLimit.Value;
            }
            // sConditions is SQL text added without changes. Values should go in through
            // rgNamedParams and @name placeholders, as LoadFromAssociation does.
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
                func1_iter = rgNamedParams.GetEnumerator();
                while (func1_iter.MoveNext())
                {
                    func1_param = (CNamedQueryParam)func1_iter.Current;
                    query.SetParam(func1_param);
                }
            }
            retval = this.List(query);
            return retval;
        }

	    /// <summary>
	    /// Returns a count of TagAssociations that meet sConditions.
        /// Either supply sConditions OR a query that's all set to go.
	    /// </summary>
	    internal int Count([AspectOf.Optional] string sConditions, [AspectOf.Optional] CSelectQuery query)
	    {
	        int retval = 0;
            if (sConditions == null) sConditions = "";
            // A query passed in is changed in place when sConditions is not empty. The caller's
            // object gains that WHERE clause.
            if (query == null)
            {
                query = GetSelectQuery();
            }
            if (Strings.Len(sConditions) > 0)
            {
                query.AddWhere(sConditions);
            }
            retval = query.Count();
            
            return retval;
	    }

        /// <summary>
        /// Stores the result set to iterate over.
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
	    private bool InternalList(RecordSet rs)
        {
            bool retval = false;
            rsList = rs;
            // The recordset starts on its first row, so the first MoveNext must load that row
            // without stepping past it.
            bBeforeFirstItem = true;
            retval = true;
            return retval;
        }


	    /// <summary>
	    /// Steps to the next item. Returns true if the next item was able
        /// to be loaded into the object, false otherwise.
	    /// </summary>
        internal bool MoveNext()
        {
            bool retval = false;
            retval = false;
            if (rsList == null)
            {
                // Do nothing
                return retval;
            }
            
            // An empty list, or one already used up, goes straight to the close below and returns
            // false.
            if (!(rsList.EOF))
            {
                
                if (bBeforeFirstItem)
                {
                    // We have a record, because we don't move to the first item until the 
                    // list function!
                    bBeforeFirstItem = false;
                }
                else
                {
                    // We want to move to the next item on every subsequent call
                    rsList.MoveNext();
                }
                                    
                // Found a row that can be loaded
                while (!rsList.EOF)
                {
                    // Rows that fail to load are skipped. Load only fails at EOF, though, so in
                    // practice this loads the first row reached.
                    if (this.Load(rsList))
                    {
                        retval = true;
                        return retval;
                    }
                    rsList.MoveNext();
                }
            }
            
            // Close the list if we run off the end
            __Global.__Current.CloseRS(ref rsList);

            return retval;
        }

        /// <summary>
        /// Closes the current list.
        /// </summary>
        internal void CloseList()
        {
            __Global.__Current.CloseRS(ref rsList);
        }

        #endregion

        #region Query Helper Methods
        /// <summary>
        /// Loads the fields that weren't automatically handled into a dictionary
        /// that can be handled later.
        /// </summary>
        /// <param name="rs"></param>
        internal void LoadQueryFields(RecordSet rs)
        {
            Field field = null;
            IEnumerator iter = null;

            
            this.dictQueryFields = new WasabiDictionary<object>();
            
            iter = rs.Fields.GetEnumerator();
            while (iter.MoveNext())
            {
                field = (Field) iter.Current;
                // Keys are stored in lower case, and QueryField lowers its argument, so lookups
                // ignore case. Fields whose names differ only by case overwrite each other, and
                // the last one wins.
                this.dictQueryFields[field.Name.ToLower()] = field.ValueOrNull;
            }
        }

	    /// <summary>
	    /// Loads the dictionary "query fields" from any dictionary. For example,
	    /// this may be used to parse out the results from a search.
	    /// </summary>
	    internal void LoadQueryFields(IDictionary dict)
	    {
	        DictionaryEntry entry = new DictionaryEntry();
	        IEnumerator iter = null;

            this.dictQueryFields = new WasabiDictionary<object>();
            iter = dict.GetEnumerator();
            while (iter.MoveNext())
            {
                entry = (DictionaryEntry) iter.Current;
                // Keys are converted with CStr and lowered, the same way as the recordset
                // overload, so QueryField behaves the same for both sources.
                this.dictQueryFields[Conversion.CStr(entry.Key).ToLower()] = entry.Value;
            }
	    }

	    /// <summary>
	    /// Given the name of an unknown field, returns the value of that field.
	    /// Unknown fields will only exist if you've created a custom query.
	    /// Conversely, if this class was loaded by a normal method, then
	    /// no fields are unknown and this method will probably fail.
	    /// </summary>
	    /// <param name="sFieldName">The name of the unknown field as it was
		/// specified in the query (either alias, select or calculated field).</param>
	    /// <returns></returns>
	    [ProxyRequireIgnore]
	    public object QueryField(string sFieldName)
	    {
	        // A name that was not in the loaded row or dictionary gives whatever the indexer
	        // returns for a missing key, which may be an error, not null.
	        return this.dictQueryFields[sFieldName.ToLower()];
	    }

        #endregion


        #region Static Methods
   	
        /// <summary>
	    /// Returns an ArrayList object of CTagAssociation objects from specified conditions.
	    /// </summary>
        internal static ArrayList ListArray([AspectOf.Optional] string sConditions, [AspectOf.Optional] string sOrderBy)
		{
	        CTagAssociation iterator = null;
	        ArrayList retval = null;

            if (sConditions == null) sConditions = "";
            if (sOrderBy == null) sOrderBy = "";
            // A null key and null recordset build an empty object with defaults. Nothing is loaded
            // from the database or the request.
            iterator = new CTagAssociation(null, null);
            iterator.ListNow(sOrderBy, sConditions, null, null);
            retval = InternalListArray(iterator);
            return retval;
		}

        /// <summary>
        /// Returns an ArrayList of CTagAssociation objects from a query.
        /// </summary>
        internal static ArrayList ListArray(CSelectQuery query)
        {
            CTagAssociation iterator = null;
            ArrayList retval = null;

            iterator = new CTagAssociation(null, null);
            iterator.List(query);
            retval = InternalListArray(iterator);
            return retval;
        }

        /// <summary>
        /// Implements ListArray for any query.
        /// </summary>
        private static ArrayList InternalListArray(CTagAssociation iterator)
        {
            ArrayList arrRet = null;
            CTagAssociation tagassociation = null;
            ArrayList retval = null;
            arrRet = new ArrayList();
            while (iterator.MoveNext())
            {
                // Each result gets its own object, loaded from the iterator's current row. Keeping
                // the iterator itself would leave every list entry pointing at the same object
                // that keeps changing.
                tagassociation = new CTagAssociation(null, null);
                // do an actual load into the object returned from the iterator
                if (tagassociation.Load(iterator.rsList))
                {
                    arrRet.Add(tagassociation);
                }
                
            }
            retval = arrRet;
            return retval;
        }
        #endregion
	}
}
