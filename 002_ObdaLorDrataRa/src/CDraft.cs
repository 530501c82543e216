namespace ObdaLor.DrataRa
{
	using System;
	using System.Collections;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using ObdaLor.DrataRa.Database;


	/// <summary>
	/// CDraft Class
	/// </summary>
	[CodeGenerator("ActiveRecord","Draft")]
	internal class CDraft
	{
		/// <summary>
		/// Constructors
		/// </summary>
		/// <param name="ixDraft"></param>
		/// <param name="rs"></param>
		internal CDraft(int? ixDraft = null, RecordSet rs = null)
		{
			//
			// (Built-ins provide default values)
			//
			m_ixDraft = -1;
			m_ixPerson = 0;
			m_ixItem = 0;
			m_nRevision = 0;
			m_dt = Information.vbInvalidDate;
			m_fLoaded = false;
            rsList = null;
            bBeforeFirstItem = true;
           	m_dictQueryFields = new WasabiDictionary<object>();
			if(ixDraft.HasValue == false) ixDraft = -1;
			if(rs == null) rs = null;
			if(rs != null)
			{
				Load(rs);
			}
			else if(ixDraft.Value != -1)
			{
				Load(ixDraft.Value);
			}
		}
		
		[ProxyReadOnly]
		[ConvertToProperty]
		[ProxyRequireNone]
		private int m_ixDraft;

		/// <summary>
		/// Internal AutoIncrement unique ID for the Draft.
		/// </summary>
		public int ixDraft
		{
			get { return m_ixDraft; }
			set { m_ixDraft = value; }
		}
		
		[ConvertToProperty]
		private int m_ixPerson;

		/// <summary>
		/// Person who authored the Draft.
		/// </summary>
		public int ixPerson
		{
			get { return m_ixPerson; }
			set { m_ixPerson = value; }
		}
		
		[ConvertToProperty]
		private int m_ixItem;

		/// <summary>
		/// Item to which the Draft was sent.
		/// </summary>
		public int ixItem
		{
			get { return m_ixItem; }
			set { m_ixItem = value; }
		}
		
		[ConvertToProperty]
		private int m_nRevision;

		/// <summary>
		/// Revision of the item at the time the person
		/// started editing.
		/// </summary>
		public int nRevision
		{
			get { return m_nRevision; }
			set { m_nRevision = value; }
		}
		
		[ConvertToProperty]
		private String m_sType;

		/// <summary>
		/// Type of item (i.e. Bug)
		/// </summary>
		public String sType
		{
			get { return m_sType; }
			set { m_sType = value; }
		}
		
		[ProxyNameField("FB_DRAFT")]
		[ConvertToProperty]
		private String m_sDraft;

		/// <summary>
		/// The draft itself.
		/// </summary>
		public String sDraft
		{
			get { return m_sDraft; }
			set { m_sDraft = value; }
		}
		
		[ConvertToProperty]
		private DateTime m_dt;

		/// <summary>
		/// The date and time of when the Draft 
		/// was saved. An empty date indicates
		/// that this is still draft.
		/// </summary>
		public DateTime dt
		{
			get { return m_dt; }
			set { m_dt = value; }
		}
		
		[XmlNonSerialized]
		[@NonSerialized]
		private bool m_fLoaded;

		public bool fLoaded
		{
			get
			{
				bool RetVal = false;
				RetVal = m_fLoaded;

				return RetVal;
			}
			set { m_fLoaded = value; }
		}

		/// <summary>
		/// True when there is no list open or the list is at its end.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool RetVal = false;
				RetVal = true;
				if(rsList != null) RetVal = rsList.EOF;

				return RetVal;
			}
		}

		[ConvertToProperty]
		[@NonSerialized]
		[XmlNonSerialized]
		private WasabiDictionary<object> m_dictQueryFields;

		internal WasabiDictionary<object> dictQueryFields
		{
			get { return m_dictQueryFields; }
			set { m_dictQueryFields = value; }
		}
		#region Methods
		/// <summary>
		/// LoadFromRequest
		/// </summary>
		/// <returns></returns>
		internal bool LoadFromRequest()
		{
			int ixBug = 0;
			int ixWikiPage = 0;
			int ixDiscussTopic = 0;
			bool RetVal = false;

			RetVal = false;
			// Anonymous requests return false without touching the database, since a draft is
			// always tied to a person.
			if(__Global.__Current.IsAnyUser() == false) return RetVal;
			ixPerson = __Global.__Current.GetPersonID();
			ixBug = __Global.__Current.IntRequest("ixBug");
			ixWikiPage = __Global.__Current.IntRequest("ixWikiPage");
			ixDiscussTopic = __Global.__Current.IntRequest("ixDiscussTopic");
			// The order of these checks sets priority: a wiki page ID wins over a bug ID, and a
			// bug ID wins over a discussion topic ID.
			if(ixWikiPage != int.MinValue)
			{
				ixItem = ixWikiPage;
				sType = "WikiPage";
			}
			else if(ixBug != int.MinValue)
			{
				ixItem = ixBug;
				sType = "Bug";
			}
			else if(ixDiscussTopic != int.MinValue)
			{
				ixItem = ixDiscussTopic;
				sType = "DiscussTopic";
			}
			else
			{
				return RetVal;
			}

			RetVal = LoadIfExists();

			return RetVal;
		}

		/// <summary>
		/// SaveFromRequest
		/// </summary>
		/// <returns></returns>
		internal bool SaveFromRequest()
		{
			bool RetVal = false;

			RetVal = false;
			if(__Global.__Current.IsAnyUser() == false) return RetVal;
			ixPerson = __Global.__Current.GetPersonID();
			sType = __Global.__Current.Request["sType"];
			ixItem = __Global.__Current.IntRequest("ixItem");

			// Only these three types are accepted; any other sType returns false before anything
			// is read or written.
			if(!(sType == "DiscussTopic" || sType == "Bug" || sType == "WikiPage"))
			{
				return RetVal;
			}

			// Loading first picks up the existing ixDraft, so Commit updates that row; when no
			// draft exists, ixDraft stays -1 and Commit inserts a new one.
			LoadIfExists();

			sDraft = __Global.__Current.Request["sDraft"];
			nRevision = __Global.__Current.IntRequest("nRevision");

			Commit();

			RetVal = true;
			return RetVal;
		}

		/// <summary>
		/// Load the draft, if one exists.
		/// </summary>
		/// <returns></returns>
		internal bool LoadIfExists()
		{
			Error loc_err = new Error();

			CCmd cmd;
			RecordSet ors = null;
			bool loc_CloseRS = false;
			bool RetVal = false;

			try
			{
				RetVal = false;

				// The lookup key is person, item and type together, so each person holds at most
				// one draft per item of each type.
				cmd = __Global.__Current.GetCmd("SELECT ixDraft FROM Draft WHERE ixPerson = ? AND ixItem = ? AND sType = ?", "IIS");
				cmd.SetParam(1, ixPerson);
				cmd.SetParam(2, ixItem);
				cmd.SetParam(3, sType);			
				ors = cmd.Execute();
				loc_CloseRS = true;
				
				if(!ors.EOF)
				{
				RetVal = Load((int)ors["ixDraft"].Value);
				}
			}
			finally
			{
				if(loc_CloseRS) __Global.__Current.CloseRS(ref ors);
			}

			return RetVal;
		}

		/// <summary>
		/// ActiveRecord_BeforeCommit
		/// </summary>
		/// <returns></returns>
		internal bool ActiveRecord_BeforeCommit()
		{
			bool RetVal = false;

			// Stamping dt on every commit makes dt the time of last save, which the trim after
			// commit sorts by.
			dt = Dates.UTCNow();
			RetVal = true;

			return RetVal;
		}

		/// <summary>
		/// ActiveRecord_AfterCommit
		/// </summary>
		internal void ActiveRecord_AfterCommit()
		{
			//
			// Space Restriction - At most 10 Drafts per person!
			//
			CCmd cmd;
			int cCount;
			string sql;
			int ixDraftFirst;

			// The count uses the current user's ID rather than this draft's ixPerson, so the cap
			// applies to whoever is signed in.
			cmd = __Global.__Current.GetCmd("SELECT COUNT(ixDraft) FROM Draft WHERE ixPerson = ?", "I");
			cmd.SetParam(1, __Global.__Current.GetPersonID());
			cCount = Conversion.CLng(cmd.ExecuteScalarDef(0));
			// Only one draft, the oldest by dt, is removed per commit, so the limit of ten holds
			// only if no path inserts without committing through here.
			if(cCount > 10)
			{
				// Get the Drafts Oldest Draft for this person
				sql = "SELECT ixDraft FROM Draft WHERE ixPerson = ? ORDER BY dt ASC";				
				// The limit of 1 keeps only the oldest row; with dt set on every commit, that is
				// the draft saved least recently.
				sql = __Global.__Current.InsertQueryLimits(sql, 1);
				cmd = __Global.__Current.GetCmd(sql, "I");
				cmd.SetParam(1, __Global.__Current.GetPersonID());
				ixDraftFirst = cmd.ExecuteScalarInt32(0);
				
				// perform the delete
				cmd = __Global.__Current.GetCmd("DELETE FROM Draft WHERE ixDraft = ?", "I");
				cmd.SetParam(1, ixDraftFirst);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Delete this Draft record.
		/// </summary>
		internal void Delete()
		{
			CCmd cmd;
			cmd = __Global.__Current.GetCmd("DELETE FROM Draft WHERE ixDraft = ?", "I");
			cmd.SetParam(1, this.ixDraft);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Fills a <see cref="Wasabi.Runtime.ADO.SelectQuery"/> for this class.
		/// </summary>
		/// <param name="query">An open select query to fill.</param>
		/// <exception cref="ArgumentException">Thrown when the 
		/// query's base table is not <c>Draft</c>.</exception>
		internal void FillQuery(CSelectQuery query)
		{
			if(query.BaseTable != "Draft") 
				throw new ArgumentException("Base table of query must be \"Draft\"");

			query.AddSelect("Draft.ixDraft AS ixDraft");
			query.AddSelect("Draft.ixPerson AS ixPerson");
			query.AddSelect("Draft.ixItem AS ixItem");
			query.AddSelect("Draft.nRevision AS nRevision");
			query.AddSelect("Draft.sType AS sType");
			query.AddSelect("Draft.sDraft AS sDraft");
			query.AddSelect("Draft.dt AS dt");
		}

		/// <summary>
		/// Creates a new select query to enumerate all fields for this object.
		/// </summary>
		/// <returns>A select query that can be further augmented for extended queries.</returns>
		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery query;
			CSelectQuery RetVal;

			query = new CSelectQuery("Draft");
			FillQuery(query);
			RetVal = query;

			return RetVal;
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="ixDraft"></param>
		/// <returns></returns>
		internal bool Load(int ixDraft)
		{
			Error loc_err = new Error();

			int ixDraftLocal = 0;
			CSelectQuery query;
			CCmd cmd;
			RecordSet rs = null;
			bool loc_CloseRS = false;
			bool RetVal = false;
			
			try
			{
				RetVal = false;
				ixDraftLocal = ixDraft;
				// A value of -1 falls back to the ixDraft request parameter; if that is also -1,
				// rs stays null and Load returns false.
				if(ixDraftLocal == -1) ixDraftLocal = __Global.__Current.IntRequest("ixDraft");
				if((ixDraftLocal != -1) && Information.IsNumeric(ixDraftLocal))
				{
					query = this.GetSelectQuery();
					query.AddWhere("Draft.ixDraft = @DRAFT_ixDraft");
					query.SetParam("DRAFT_ixDraft", ixDraftLocal, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					loc_CloseRS = true;
				}

				// Load(RecordSet) accepts null, so a missing ID simply leaves fLoaded false.
				RetVal = Load(rs);
			}
			finally
			{
				if(loc_CloseRS) __Global.__Current.CloseRS(ref rs);
			}

			return RetVal;
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="rs"></param>
		/// <returns></returns>
		internal bool Load(RecordSet rs)
		{
			bool RetVal = false;

			RetVal = false;
			if((rs != null))
			{
				if(!rs.EOF)
				{
					this.ixDraft = Conversion.CLng(rs["ixDraft"].Value);
					this.ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					this.ixItem = __Global.__Current.NullToZero(rs["ixItem"]);
					this.nRevision = __Global.__Current.NullToZero(rs["nRevision"]);
					this.sType = __Global.__Current.NullToBlank(rs["sType"]);
					this.sDraft = __Global.__Current.NullToBlank(rs["sDraft"]);
					this.dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
					LoadQueryFields(rs);
					RetVal = true;
					this.fLoaded = true;
				}
				else
				{
					this.fLoaded = false;
				}
			}
			else
			{
				this.fLoaded = false;
			}

			return RetVal;
		}

		/// <summary>
		/// Commit
		/// </summary>
		/// <returns></returns>
		[ProxyForceReload()]
		[ProxyRequireWrite()]
		public bool Commit()
		{
			bool RetVal = false;

			RetVal = Commit(CacheClear.All);

			return RetVal;
		}

		/// <summary>
		/// Commit
		/// </summary>
		/// <param name="nCacheClearLevel"></param>
		/// <returns></returns>
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			CCmd cmd;
			RecordSet rs;
			string sMessage;
			bool loc_succeeded = false;
			bool fNew;
			bool RetVal = false;

			// Ensure that the ixDraft is valid
			if ((Conversion.CLng(ixDraft) < 1) && (Conversion.CLng(ixDraft)!=-1))
				throw new ArgumentOutOfRangeException("ixDraft must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");

			loc_succeeded = false;
			RetVal = false;
			if(!ActiveRecord_BeforeCommit()) return RetVal;

			cmd = __Global.__Current.GetCmd("SELECT * FROM Draft WHERE ixDraft = ?", "I");
			cmd.SetParam(1, ixDraft);
			rs = cmd.ExecuteKeyset();

			fNew = false;
			// With ixDraft of -1 the select above matches no row, so AddNew starts a fresh record
			// in the same recordset.
			if(Conversion.CLng(ixDraft) == Conversion.CLng(-1))
			{
				rs.AddNew();
				fNew = true;
			}
			else
			{
				// Bugfix 2551, crash when trying to replay a macro:
				// The target object with the specified ixDraft may
				// not exist in the database, in which case rs.EOF==true,
				// and the update crashes.
				// Must check for EOF here, and throw an error for any
				// nonexistent ixDraft object values supplied.
				if(rs.EOF)
				{
					// Clean up AND throw the exception
					__Global.__Current.CloseRS(ref rs);
					sMessage = string.Format("ixDraft={0} does not exist.", (object)ixDraft);
					throw new ArgumentOutOfRangeException(sMessage);
				}
			}

			rs["ixPerson"].Value = ixPerson;
			rs["ixItem"].Value = ixItem;
			rs["nRevision"].Value = nRevision;
			rs["sType"].Value = sType;
			rs["sDraft"].Value = sDraft;
			rs["dt"].Value = dt;

			__Global.__Current.UpdateRS(rs, nCacheClearLevel);
			if(fNew)
			{
				// The new ID is read back only for inserts, so a later Commit on this object
				// updates the row instead of inserting a second one.
				this.ixDraft = __Global.__Current.GetJustInsertedIx(rs, "ixDraft");
			}
			__Global.__Current.CloseRS(ref rs);
			loc_succeeded = true;

			// Trimming runs after the row is written and closed, so the row just saved counts
			// toward the limit of ten.
			ActiveRecord_AfterCommit();
			
			RetVal = loc_succeeded;
			// success!
			return RetVal;
		}

		/// <summary>
		/// List
		/// </summary>
		/// <param name="sConditions"></param>
		/// <param name="sOrderBy"></param>
		/// <returns></returns>
		internal bool List(string sConditions = null, string sOrderBy = null)
		{
			bool RetVal = false;

			if(sConditions == null) sConditions = "";
			if(sOrderBy == null) sOrderBy = "";
			
			RetVal = this.ListNow(sOrderBy, sConditions, null);
			
			return RetVal;
		}

		internal bool List(CSelectQuery query)
		{		
			bool RetVal = false;
			
			RetVal = this.InternalList(query.GetCommand().Execute());
			
			return RetVal;
		}

		/// <summary>
		/// ListNow
		/// </summary>
		/// <param name="sOrderBy"></param>
		/// <param name="sConditions"></param>
		/// <param name="rgNamedParams"></param>
		/// <param name="cLimit"></param>
		/// <returns></returns>
		internal bool ListNow(string sOrderBy = null, string sConditions = null, CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)
		{
			CSelectQuery query;
			CNamedQueryParam param;
			bool RetVal = false;

			if(sOrderBy == null) sOrderBy = "";
			if(sConditions == null) sConditions = "";
			if(rgNamedParams == null) rgNamedParams = null;
			if(cLimit.HasValue == false) cLimit = -1;

			RetVal = false;
			query = this.GetSelectQuery();
			if(cLimit.Value > 0) query.Limit = cLimit.Value;
			if(Strings.Len(sConditions) != 0) query.AddWhere(sConditions);
			if(Strings.Len(sOrderBy) != 0) query.AddOrderBy(sOrderBy);

			if(rgNamedParams != null)
			{
				foreach(CNamedQueryParam param_loopVariable in rgNamedParams)
				{
					param = param_loopVariable;
				query.SetParam(param);
				}
			}
			
			RetVal = this.List(query);
			
			return RetVal;
		}

		/// <summary>
		/// Count
		/// </summary>
		/// <param name="sConditions"></param>
		/// <param name="query"></param>
		/// <returns></returns>
		internal int Count(string sConditions = null, CSelectQuery query = null)
		{
			int RetVal = 0;

			if(sConditions == null) sConditions = "";
			if(query == null) query = this.GetSelectQuery();

			if(Strings.Len(sConditions) != 0) query.AddWhere(sConditions);
			RetVal = query.Count();
			
			return RetVal;
		}
		
		/// <summary>
		/// InternalList
		/// </summary>
		/// <param name="rs"></param>
		/// <returns></returns>
		private bool InternalList(RecordSet rs)
		{
			bool RetVal = false;

			this.rsList = rs;
            this.bBeforeFirstItem = true;
			RetVal = true;
			
			return RetVal;
		}

		/// <summary>
		/// MoveNext
		/// </summary>
		/// <returns></returns>
		internal bool MoveNext()
		{
			bool RetVal = false;

			RetVal = false;
			if(this.rsList == null) return RetVal;
			
			if(!this.rsList.EOF)
			{
				// The first call reads the current row without advancing, because a newly opened
				// list is already positioned on it.
				if(this.bBeforeFirstItem)
				{
					this.bBeforeFirstItem = false;
				}
				else
				{
					this.rsList.MoveNext();
				}

				while(!this.rsList.EOF)
				{
					if(this.Load(this.rsList))
					{
						RetVal = true;
						return RetVal;
					}
					this.rsList.MoveNext();
				}
			}
			
			// all done -- close the Recordset
			__Global.__Current.CloseRS(ref rsList);
			
			return RetVal;
		}

		/// <summary>
		/// CloseList
		/// </summary>
		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}
		
		[System.NonSerialized()]
		[XmlNonSerialized()]
		private RecordSet rsList;
		
		[System.NonSerialized()]
		[XmlNonSerialized()]
		private bool bBeforeFirstItem;

		/// <summary>
		/// LoadQueryFields
		/// </summary>
		/// <param name="rs"></param>
		internal void LoadQueryFields(RecordSet rs)
		{
			Field field;

			dictQueryFields = new WasabiDictionary<object>();
			foreach(Field field_loopVariable in rs.Fields)
			{
				field = field_loopVariable;
				// Keys are lowercased here and in QueryField, so lookups ignore case.
				dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
			}
		}

		/// <summary>
		/// LoadQueryFields
		/// </summary>
		/// <param name="dict"></param>
		internal void LoadQueryFields(IDictionary dict)
		{
			DictionaryEntry current = new DictionaryEntry();

			dictQueryFields = new WasabiDictionary<object>();
			foreach(DictionaryEntry current_loopVariable in dict)
			{
				current = current_loopVariable;
				dictQueryFields[Strings.LCase(Conversion.CStr(current.Key))] = current.Value;
			}
		}

		/// <summary>
		/// QueryField
		/// </summary>
		/// <param name="sFieldName"></param>
		/// <returns></returns>
		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			object RetVal = default(object);

			RetVal = dictQueryFields[Strings.LCase(sFieldName)];
			
			return RetVal;
		}

		/// <summary>
		/// ListArray
		/// </summary>
		/// <param name="sConditions"></param>
		/// <param name="sOrderBy"></param>
		/// <returns></returns>
		internal static ArrayList ListArray(string sConditions = null, string sOrderBy = null)
		{
			CDraft snappy;
			ArrayList RetVal = default(ArrayList);

			if(sConditions == null) sConditions = "";
			if(sOrderBy == null) sOrderBy = "";

			snappy = new CDraft(null, null);
			snappy.ListNow(sOrderBy, sConditions, null);
			
			RetVal = InternalListArray(snappy);
			
			return RetVal;
		}

		/// <summary>
		/// ListArray
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		internal static ArrayList ListArray(CSelectQuery query)
		{
			CDraft snappy;
			ArrayList RetVal = default(ArrayList);

			snappy = new CDraft(null, null);
			snappy.List(query);
			
			RetVal = InternalListArray(snappy);
			
			return RetVal;
		}
		
		/// <summary>
		/// InternalListArray
		/// </summary>
		/// <param name="iterator"></param>
		/// <returns></returns>
		private static ArrayList InternalListArray(CDraft iterator)
		{
			ArrayList list;
			ArrayList RetVal = default(ArrayList);

			list = new ArrayList();
			CDraft obj;

			while(iterator.MoveNext())
			{
				obj = new CDraft(null, null);
				// Each element is a separate object loaded from the iterator's current row, so the
				// list does not share the iterator's state.
				if(obj.Load(iterator.rsList))
				{
				list.Add(obj);
				}
			}

			RetVal = list;
			return RetVal;
		}
		#endregion
	}
}
