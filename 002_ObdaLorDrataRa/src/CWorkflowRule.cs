/*
 * Holds one row of the WorkflowRule table as fields and moves it to and from the database: Load
 * reads a row (by id, by workflow/status/action, or from a caller's record set), Commit inserts
 * when the id is -1 and updates otherwise, and Delete removes by id. The same instance also acts
 * as a cursor: List, ListNow and List(query) store a record set in rsList, and each MoveNext loads
 * the next row into this object until the end, where the set is closed. ListArray copies each row
 * into its own new instance. Read and write checks let site admins through, use project-admin
 * status for rules with no workflow, and otherwise look up the person's readable or writable
 * workflows. Serialize writes the fields to the current response as a JavaScript object literal,
 * and static helpers resolve rules by action and test whether all rules for an action assign the
 * same way.
 */
namespace ObdaLor.DrataRa
{
	using System;
	using Wasabi.Runtime;
	
	[CodeGeneratorAttribute("activerecord", "WorkflowRule")]
	[AlsoExistsOnClientAttribute()]
	[CodeGeneratorAttribute("serializable")]
	internal class CWorkflowRule : CMarshalByRefObject, IJSSerializable
	{
		
		/// <summary>
		/// Set true whenever a list starts; MoveNext uses it so the first call loads the current
		/// row without advancing and every later call advances first.
		/// </summary>
		[System.NonSerialized()]
		[XmlNonSerializedAttribute()]
		private bool bBeforeFirstItem;
		
		/// <summary>
		/// Zero by default; the read and write checks treat any value below 1 as a rule tied to no
		/// workflow and fall back to project-admin status.
		/// </summary>
		[ConvertToPropertyAttribute()]
		[ProxyForceReload()]
		private int m_ixWorkflow;
		
		/// <summary>
		/// -1 marks a rule not yet stored: Commit inserts it and then replaces this with the new
		/// id, any positive value updates that row, and any other value makes Commit throw.
		/// </summary>
		[ConvertToPropertyAttribute()]
		[ProxyReadOnly()]
		[ProxyRequireNone()]
		private int m_ixWorkflowRule;
		
		[ConvertToPropertyAttribute()]
		private int m_ixStatus;
		
		/// <summary>
		/// Raw integer as stored; nWorkflowAction exposes it as the enum.
		/// </summary>
		[ConvertToPropertyAttribute()]
		private int m_nAction;
		
		/// <summary>
		/// Raw integer as stored; nWorkflowAssignTo exposes it as the enum.
		/// </summary>
		[ConvertToPropertyAttribute()]
		private int m_nAssignTo;
		
		[ConvertToPropertyAttribute()]
		private int m_ixPersonAssignTo;
		
		/// <summary>
		/// Stored as 1 or 0; Load reads any nonzero value as true.
		/// </summary>
		[ConvertToPropertyAttribute()]
		private bool m_fForceAssignTo;
		
		/// <summary>
		/// Becomes true only when Load(rs) read a row, and false whenever Load finds no row.
		/// </summary>
		[NonSerializedAttribute()]
		[XmlNonSerializedAttribute()]
		private bool m_fLoaded;
		
		/// <summary>
		/// Open record set while the instance is used as a list cursor: set by InternalList,
		/// advanced by MoveNext, and closed by MoveNext at the end or by CloseList.
		/// </summary>
		[System.NonSerialized()]
		[XmlNonSerializedAttribute()]
		private Wasabi.Runtime.ADO.RecordSet rsList;
		
		/// <summary>
		/// Every column of the last loaded row keyed by lower-cased name, including extra columns a
		/// caller's query selected; read through QueryField.
		/// </summary>
		[ConvertToPropertyAttribute()]
		[NonSerializedAttribute()]
		[XmlNonSerializedAttribute()]
		private Wasabi.Runtime.WasabiDictionary<object> m_dictQueryFields;
		
		/// <summary>
		/// A non-null record set takes priority over the id. With neither, the id stays -1 and
		/// nothing loads, giving a new unsaved rule. Example: new CWorkflowRule(5) runs Load(5),
		/// while new CWorkflowRule(null, rs) loads the current row of rs.
		/// </summary>
		internal CWorkflowRule(System.Nullable<int> ixWorkflowRule = null, Wasabi.Runtime.ADO.RecordSet rs = null)
		{
			this.m_ixWorkflow = 0;
			this.m_ixWorkflowRule = -1;
			this.m_ixStatus = 0;
			this.m_nAction = 0;
			this.m_nAssignTo = 0;
			this.m_ixPersonAssignTo = 0;
			this.m_fForceAssignTo = false;
			this.m_fLoaded = false;
			this.rsList = null;
			this.bBeforeFirstItem = true;
			this.m_dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
			if ((ixWorkflowRule == null))
			{
				ixWorkflowRule = -1;
			}
			if ((null == ((object)(rs))))
			{
				rs = ((Wasabi.Runtime.ADO.RecordSet)(null));
			}
			if (((rs != null)))
			{
				this.Load(rs);
			}
			else
			{
				if ((ixWorkflowRule != -1))
				{
					this.Load(ixWorkflowRule.Value);
				}
			}
		}
		
		public int ixWorkflow
		{
			get
			{
				return this.m_ixWorkflow;
			}
			set
			{
				this.m_ixWorkflow = value;
			}
		}
		
		/// <summary>
		/// The getter converts nAction only when it is a defined member of the enum; any other
		/// integer, such as an unknown stored code, reads back as Edit. The setter stores the
		/// enum's integer value.
		/// </summary>
		public ObdaLor.DrataRa.WorkflowAction nWorkflowAction
		{
			get
			{
				object __Enum_OriginalType = null;
				System.Type __Enum_ObjectType = null;
				ObdaLor.DrataRa.WorkflowAction localReturn = ObdaLor.DrataRa.WorkflowAction.@Edit;
				__Enum_OriginalType = ObdaLor.DrataRa.WorkflowAction.@Edit;
				__Enum_ObjectType = ((System.Type)(__Enum_OriginalType.GetType()));
				if (Enum.IsDefined(__Enum_ObjectType, nAction))
				{
					localReturn = ((ObdaLor.DrataRa.WorkflowAction)(Enum.ToObject(__Enum_ObjectType, nAction)));
				}
				else
				{
					localReturn = ObdaLor.DrataRa.WorkflowAction.@Edit;
				}
				return localReturn;
			}
			set
			{
				nAction = Wasabi.Runtime.Conversion.CLng(value);
			}
		}
		
		/// <summary>
		/// The getter converts nAssignTo only when it is a defined member of the enum; any other
		/// integer reads back as IxPersonAssignTo. The setter stores the enum's integer value.
		/// </summary>
		public ObdaLor.DrataRa.WorkflowAssignTo nWorkflowAssignTo
		{
			get
			{
				object __Enum_OriginalType = null;
				System.Type __Enum_ObjectType = null;
				ObdaLor.DrataRa.WorkflowAssignTo localReturn = ObdaLor.DrataRa.WorkflowAssignTo.@IxPersonAssignTo;
				__Enum_OriginalType = ObdaLor.DrataRa.WorkflowAssignTo.@IxPersonAssignTo;
				__Enum_ObjectType = ((System.Type)(__Enum_OriginalType.GetType()));
				if (Enum.IsDefined(__Enum_ObjectType, nAssignTo))
				{
					localReturn = ((ObdaLor.DrataRa.WorkflowAssignTo)(Enum.ToObject(__Enum_ObjectType, nAssignTo)));
				}
				else
				{
					localReturn = ObdaLor.DrataRa.WorkflowAssignTo.@IxPersonAssignTo;
				}
				return localReturn;
			}
			set
			{
				nAssignTo = Wasabi.Runtime.Conversion.CLng(value);
			}
		}
		
		public int ixWorkflowRule
		{
			get
			{
				return this.m_ixWorkflowRule;
			}
			set
			{
				this.m_ixWorkflowRule = value;
			}
		}
		
		public int ixStatus
		{
			get
			{
				return this.m_ixStatus;
			}
			set
			{
				this.m_ixStatus = value;
			}
		}
		
		public int nAction
		{
			get
			{
				return this.m_nAction;
			}
			set
			{
				this.m_nAction = value;
			}
		}
		
		public int nAssignTo
		{
			get
			{
				return this.m_nAssignTo;
			}
			set
			{
				this.m_nAssignTo = value;
			}
		}
		
		public int ixPersonAssignTo
		{
			get
			{
				return this.m_ixPersonAssignTo;
			}
			set
			{
				this.m_ixPersonAssignTo = value;
			}
		}
		
		public bool fForceAssignTo
		{
			get
			{
				return this.m_fForceAssignTo;
			}
			set
			{
				this.m_fForceAssignTo = value;
			}
		}
		
		public bool fLoaded
		{
			get
			{
				return this.m_fLoaded;
			}
			set
			{
				this.m_fLoaded = value;
			}
		}
		
		/// <summary>
		/// True when no list record set is held; otherwise the record set's own EOF.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool localReturn = false;
				localReturn = true;
				if ((null == ((object)(this.rsList)))) {}
				else
					localReturn = this.rsList.EOF;
				return localReturn;
			}
		}
		
		internal Wasabi.Runtime.WasabiDictionary<object> dictQueryFields
		{
			get
			{
				return this.m_dictQueryFields;
			}
			set
			{
				this.m_dictQueryFields = value;
			}
		}
		
		/// <summary>
		/// Loads the first rule matching the workflow, status and action triple; with no match it
		/// returns false and fLoaded becomes false. The record set is closed right after Load, so
		/// any further matching rows are ignored.
		/// </summary>
		internal bool LoadFromAction(int ixWorkflow, int ixStatus, int nAction)
		{
			bool localReturn = false;
			ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
			Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
			bool __localReturn = false;
			
			query = this.GetSelectQuery();
			query.AddWhere("ixWorkflow = @ixWorkflow");
			query.AddWhere("ixStatus = @ixStatus");
			query.AddWhere("nAction = @nAction");
			query.SetParamInt("ixWorkflow", ixWorkflow);
			query.SetParamInt("ixStatus", ixStatus);
			query.SetParamInt("nAction", nAction);
			rs = query.GetCommand().Execute();
			localReturn = this.Load(rs);
			__Global.__Current.CloseRS(ref rs);
			__localReturn = localReturn;
			return __localReturn;
		}
		
		/// <summary>
		/// Checks read access for the current person.
		/// </summary>
		public bool IsReadable()
		{
			return this.IsReadableByPerson(__Global.__Current.GetPersonID());
		}
		
		/// <summary>
		/// Site admins always pass. For a rule whose ixWorkflow is below 1, the person must be an
		/// admin of some project; the current person comes from GetMe and anyone else is loaded by
		/// id. Otherwise StringContainsInt tests whether ixWorkflow occurs in the string
		/// SQLUsersReadableWorkflows returns for that person.
		/// </summary>
		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			bool localReturn = false;
			ObdaLor.DrataRa.CPerson pPerson = default(ObdaLor.DrataRa.CPerson);
			if (__Global.__Current.IsSiteAdmin(ixPerson))
			{
				localReturn = true;
			}
			else
			{
				if ((this.ixWorkflow < 1))
				{
					if ((ixPerson == __Global.__Current.GetPersonID()))
					{
						pPerson = __Global.__Current.GetMe();
					}
					else
					{
						pPerson = CPerson.GetPerson(ixPerson);
					}
					localReturn = pPerson.IsAdminOfAny(ObdaLor.DrataRa.ACLSection.@Project);
				}
				else
				{
					localReturn = __Global.__Current.StringContainsInt(__Global.__Current.SQLUsersReadableWorkflows(ixPerson), this.ixWorkflow);
				}
			}
			return localReturn;
		}
		
		/// <summary>
		/// Checks write access for the current person.
		/// </summary>
		public bool IsWritable()
		{
			return this.IsWritableByPerson(__Global.__Current.GetPersonID());
		}
		
		/// <summary>
		/// Same shape as IsReadableByPerson, but the workflow case uses SQLUsersWritableWorkflows,
		/// so a person may read a rule they cannot change.
		/// </summary>
		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			bool localReturn = false;
			ObdaLor.DrataRa.CPerson pPerson = default(ObdaLor.DrataRa.CPerson);
			if (__Global.__Current.IsSiteAdmin(ixPerson))
			{
				localReturn = true;
			}
			else
			{
				if ((this.ixWorkflow < 1))
				{
					if ((ixPerson == __Global.__Current.GetPersonID()))
					{
						pPerson = __Global.__Current.GetMe();
					}
					else
					{
						pPerson = CPerson.GetPerson(ixPerson);
					}
					localReturn = pPerson.IsAdminOfAny(ObdaLor.DrataRa.ACLSection.@Project);
				}
				else
				{
					localReturn = __Global.__Current.StringContainsInt(__Global.__Current.SQLUsersWritableWorkflows(ixPerson), this.ixWorkflow);
				}
			}
			return localReturn;
		}
		
		/// <summary>
		/// Adds the seven entity columns with aliases equal to the names Load reads. Throws when
		/// the query is rooted on another table, because every select names WorkflowRule columns.
		/// </summary>
		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			if ((query.BaseTable != "WorkflowRule"))
			{
				throw new System.ArgumentException("Base table of query must be \"WorkflowRule\"");
			}
			query.AddSelect("WorkflowRule.ixWorkflowRule AS ixWorkflowRule");
			query.AddSelect("WorkflowRule.ixWorkflow AS ixWorkflow");
			query.AddSelect("WorkflowRule.ixStatus AS ixStatus");
			query.AddSelect("WorkflowRule.nAction AS nAction");
			query.AddSelect("WorkflowRule.nAssignTo AS nAssignTo");
			query.AddSelect("WorkflowRule.ixPersonAssignTo AS ixPersonAssignTo");
			query.AddSelect("WorkflowRule.fForceAssignTo AS fForceAssignTo");
		}
		
		/// <summary>
		/// Returns a fresh WorkflowRule query with the entity columns; callers then add where
		/// clauses, order and limit.
		/// </summary>
		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery()
		{
			ObdaLor.DrataRa.Database.CSelectQuery localReturn = default(ObdaLor.DrataRa.Database.CSelectQuery);
			ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
			
			query = new ObdaLor.DrataRa.Database.CSelectQuery("WorkflowRule", null, null);
			this.FillQuery(query);
			localReturn = query;
			return localReturn;
		}
		
		/// <summary>
		/// An id of -1 means the id is taken from the request parameter ixWorkflowRule. If it is
		/// still -1, no query runs, Load(null) returns false and fLoaded becomes false. The record
		/// set is closed in finally only when it was opened here.
		/// </summary>
		[AlsoExistsOnClientAttribute()]
		internal bool Load(int ixWorkflowRule)
		{
			bool localReturn = false;
			Error error = new Error();
			int localR = default(int);
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			bool __Closepg_rs = false;
			try
			{
				localR = ixWorkflowRule;
				if ((localR == -1))
				{
					localR = __Global.__Current.IntRequest("ixWorkflowRule");
				}
				if (((localR != -1) 
							&& Wasabi.Runtime.Information.IsNumeric(localR)))
				{
					query = this.GetSelectQuery();
					query.AddWhere("WorkflowRule.ixWorkflowRule = @WORKFLOWRULE_ixWorkflowRule");
					query.SetParam("WORKFLOWRULE_ixWorkflowRule", localR, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					__Closepg_rs = true;
				}
				localReturn = this.Load(rs);
			}
			finally
			{
				if (__Closepg_rs)
				{
					__Global.__Current.CloseRS(ref rs);
				}
			}
			return localReturn;
		}
		
		/// <summary>
		/// Reads the current row without moving the cursor. The id is converted directly, while the
		/// other numeric columns pass through NullToZero so database nulls become 0. Returns true
		/// and sets fLoaded for a row; a null or exhausted record set returns false.
		/// </summary>
		internal bool Load(Wasabi.Runtime.ADO.RecordSet rs)
		{
			bool localReturn = false;
			localReturn = false;
			if (((rs != null) 
						&& !rs.EOF))
			{
				this.ixWorkflowRule = Wasabi.Runtime.Conversion.CLng(rs["ixWorkflowRule"].Value);
				this.ixWorkflow = __Global.__Current.NullToZero(rs["ixWorkflow"]);
				this.ixStatus = __Global.__Current.NullToZero(rs["ixStatus"]);
				this.nAction = __Global.__Current.NullToZero(rs["nAction"]);
				this.nAssignTo = __Global.__Current.NullToZero(rs["nAssignTo"]);
				this.ixPersonAssignTo = __Global.__Current.NullToZero(rs["ixPersonAssignTo"]);
				this.fForceAssignTo = !((0 == __Global.__Current.NullToZero(rs["fForceAssignTo"])));
				// Captures every column of the row, not only the seven mapped fields, so joined or
				// computed columns stay reachable through QueryField.
				this.LoadQueryFields(rs);
				localReturn = true;
				this.fLoaded = true;
			}
			else
			{
				this.fLoaded = false;
			}
			return localReturn;
		}
		
		/// <summary>
		/// Saves and clears all cache levels.
		/// </summary>
		[ProxyForceReload()]
		[ProxyRequireWrite()]
		public bool Commit()
		{
			return this.Commit(ObdaLor.DrataRa.CacheClear.@All);
		}
		
		/// <summary>
		/// Opens a keyset record set for the current id: -1 adds a new row, and a positive id must
		/// already exist or an exception is thrown. Writes six columns, saves with UpdateRS at the
		/// given cache level and, for an insert, reads back the generated id. Example: a new rule
		/// with id -1 is inserted, then gets its real id, so a second Commit updates that same row.
		/// </summary>
		internal bool Commit(ObdaLor.DrataRa.CacheClear nCacheClearLevel)
		{
			bool localReturn = false;
			ObdaLor.DrataRa.CCmd cmd = default(ObdaLor.DrataRa.CCmd);
			Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
			string errorString = default(string);
			bool __localReturn = false;
			
			// Example: 0 or -2 throw here, while 12 and -1 pass.
			if (((Wasabi.Runtime.Conversion.CLng(this.ixWorkflowRule) < 1) 
						&& (Wasabi.Runtime.Conversion.CLng(this.ixWorkflowRule) != -1)))
			{
				throw new System.ArgumentOutOfRangeException("ixWorkflowRule must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			__localReturn = false;
			localReturn = false;
			// For an insert this select looks up -1, and its record set supplies the updatable set
			// that AddNew is called on.
			cmd = __Global.__Current.GetCmd("SELECT * FROM WorkflowRule WHERE ixWorkflowRule = ?", "I");
			cmd.SetParam(1, this.ixWorkflowRule);
			rs = cmd.ExecuteKeyset();
			if ((Wasabi.Runtime.Conversion.CLng(this.ixWorkflowRule) == Wasabi.Runtime.Conversion.CLng(-1)))
			{
				rs.AddNew();
				// Marks the insert so the new id is read back after the update.
				localReturn = true;
			}
			else
			{
				if (rs.EOF)
				{
					// The record set is closed before throwing so it is not left open.
					__Global.__Current.CloseRS(ref rs);
					errorString = string.Format("ixWorkflowRule={0} does not exist.", this.ixWorkflowRule);
					throw new System.ArgumentOutOfRangeException(errorString);
				}
			}
			rs["ixWorkflow"].Value = this.ixWorkflow;
			rs["ixStatus"].Value = this.ixStatus;
			rs["nAction"].Value = this.nAction;
			rs["nAssignTo"].Value = this.nAssignTo;
			rs["ixPersonAssignTo"].Value = this.ixPersonAssignTo;
			// The boolean is written as 1 or 0, which Load reads back through its nonzero test.
			rs["fForceAssignTo"].Value = __Global.__Current.nIif(this.fForceAssignTo, 1, 0);
			__Global.__Current.UpdateRS(rs, nCacheClearLevel);
			if (localReturn)
			{
				// Must follow UpdateRS, because the new id comes from the saved row.
				this.ixWorkflowRule = __Global.__Current.GetJustInsertedIx(rs, "ixWorkflowRule");
			}
			__Global.__Current.CloseRS(ref rs);
			__localReturn = true;
			return __localReturn;
		}
		
		/// <summary>
		/// Issues a parameterized delete for the row whose id equals ixWorkflowRule; the instance's
		/// fields are not changed.
		/// </summary>
		[ProxyRequireWrite()]
		public bool Delete()
		{
			ObdaLor.DrataRa.CCmd cmd = default(ObdaLor.DrataRa.CCmd);
			bool localReturn = false;
			
			localReturn = false;
			cmd = __Global.__Current.GetCmd("DELETE FROM WorkflowRule WHERE ixWorkflowRule = ?", "I");
			cmd.SetParam(1, this.ixWorkflowRule);
			cmd.ExecuteNonQuery();
			return localReturn;
		}
		
		/// <summary>
		/// Null arguments become empty strings, meaning no filter and no ordering. ListNow takes
		/// order-by first and conditions second, the reverse of this method's parameter order.
		/// </summary>
		internal bool List(string sConditions = null, string sOrderBy = null)
		{
			bool localReturn = false;
			if (((null == ((object)(sConditions)))))
			{
				sConditions = "";
			}
			if (((null == ((object)(sOrderBy)))))
			{
				sOrderBy = "";
			}
			localReturn = this.ListNow(sOrderBy, sConditions, null, null);
			return localReturn;
		}
		
		/// <summary>
		/// Runs the query and hands the record set to InternalList; no row is loaded until the
		/// first MoveNext.
		/// </summary>
		internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			bool localReturn = false;
			Wasabi.Runtime.ADO.RecordSet z_results = default(Wasabi.Runtime.ADO.RecordSet);
			z_results = query.GetCommand().Execute();
			localReturn = InternalList(z_results);
			return localReturn;
		}
		
		internal bool ListNow(string sOrderBy = null, string sConditions = null, ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams = null, System.Nullable<int> cLimit = null)
		{
			ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery);
			ObdaLor.DrataRa.Database.CNamedQueryParam param = default(ObdaLor.DrataRa.Database.CNamedQueryParam);
			System.Collections.IEnumerator __enum0 = default(System.Collections.IEnumerator);
			bool localReturn = false;
			
			if (((null == ((object)(sOrderBy)))))
			{
				sOrderBy = "";
			}
			if (((null == ((object)(sConditions)))))
			{
				sConditions = "";
			}
			if (((null == ((object[])(rgNamedParams)))))
			{
				rgNamedParams = ((ObdaLor.DrataRa.Database.CNamedQueryParam[])(null));
			}
			if ((cLimit == null))
			{
				cLimit = -1;
			}
			localReturn = false;
			query = this.GetSelectQuery();
			if ((cLimit.Value > 0))
			{
				query.Limit = cLimit.Value;
			}
			if ((Wasabi.Runtime.Strings.Len(sConditions) > 0))
			{
				query.AddWhere(sConditions);
			}
			if ((Wasabi.Runtime.Strings.Len(sOrderBy) > 0))
			{
				query.AddOrderBy(sOrderBy);
			}
			if (((rgNamedParams != null)))
			{
				__enum0 = ((System.Collections.IEnumerable)(rgNamedParams)).GetEnumerator();
				while (__enum0.MoveNext())
				{
					param = ((ObdaLor.DrataRa.Database.CNamedQueryParam)(__enum0.Current));
					query.SetParam(param);
				}
			}
			localReturn = this.List(query);
			return localReturn;
		}
		
		/// <summary>
		/// When the caller passes a query, the condition is added to that same query object, so the
		/// caller's query keeps the extra where clause. Example: Count("ixWorkflow = 3") counts the
		/// rules of workflow 3.
		/// </summary>
		internal int Count(string sConditions = null, ObdaLor.DrataRa.Database.CSelectQuery query = null)
		{
			int localReturn = default(int);
			if (((null == ((object)(sConditions)))))
			{
				sConditions = "";
			}
			if (((null == query)))
			{
				query = this.GetSelectQuery();
			}
			if ((Wasabi.Runtime.Strings.Len(sConditions) > 0))
			{
				query.AddWhere(sConditions);
			}
			localReturn = query.Count();
			return localReturn;
		}
		
		/// <summary>
		/// Resets bBeforeFirstItem so the next MoveNext reads the first row instead of skipping it.
		/// </summary>
		private bool InternalList(Wasabi.Runtime.ADO.RecordSet rs)
		{
			bool localReturn = false;
			this.rsList = rs;
			this.bBeforeFirstItem = true;
			localReturn = true;
			return localReturn;
		}
		
		/// <summary>
		/// The first call after a list starts loads the current row without advancing, and each
		/// later call advances first. Load succeeds on any row that is not at EOF, so the inner
		/// loop returns at the first row it reaches. When the rows run out, or the set is already
		/// at EOF, the record set is closed and false is returned; a null rsList also returns
		/// false. Typical use: List(...) then while (MoveNext()) read the fields.
		/// </summary>
		internal bool MoveNext()
		{
			bool localReturn = false;
			localReturn = false;
			if ((null == ((object)(this.rsList)))) {}
			else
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
					while (!this.rsList.EOF)
					{
						if (this.Load(this.rsList))
						{
							localReturn = true;
							return localReturn;
						}
						this.rsList.MoveNext();
					}
				}
				__Global.__Current.CloseRS(ref this.rsList);
			}
			return localReturn;
		}
		
		/// <summary>
		/// For callers that stop iterating before MoveNext returns false, which is the only other
		/// place the list record set is closed.
		/// </summary>
		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref this.rsList);
		}
		
		/// <summary>
		/// Wraps this entity with read and write flags computed for the current person.
		/// </summary>
		internal ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule GetProxy()
		{
			return ObdaLor.DrataRa.CWorkflowRule.WrapWithProxy(this);
		}
		
		/// <summary>
		/// Rebuilds the dictionary from every field of the current row. Keys are lower-cased so
		/// QueryField lookups ignore case, and values come from ValueOrNull.
		/// </summary>
		internal void LoadQueryFields(Wasabi.Runtime.ADO.RecordSet rs)
		{
			Wasabi.Runtime.ADO.Field field = default(Wasabi.Runtime.ADO.Field);
			System.Collections.IEnumerator __enum0 = default(System.Collections.IEnumerator);
			this.dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
			__enum0 = ((System.Collections.IEnumerable)(rs.Fields)).GetEnumerator();
			while (__enum0.MoveNext())
			{
				field = ((Wasabi.Runtime.ADO.Field)(__enum0.Current));
				this.dictQueryFields[Wasabi.Runtime.Strings.LCase(field.Name)] = field.ValueOrNull;
			}
		}
		
		/// <summary>
		/// Keys are converted to strings and lower-cased, so a later key that differs from an
		/// earlier one only in case overwrites it.
		/// </summary>
		internal void LoadQueryFields(System.Collections.IDictionary dict)
		{
			System.Collections.DictionaryEntry entry = default(System.Collections.DictionaryEntry);
			System.Collections.IEnumerator __enum0 = default(System.Collections.IEnumerator);
			entry = default(System.Collections.DictionaryEntry);
			this.dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
			__enum0 = ((System.Collections.IEnumerable)(dict)).GetEnumerator();
			while (__enum0.MoveNext())
			{
				entry = ((System.Collections.DictionaryEntry)(__enum0.Current));
				this.dictQueryFields[Wasabi.Runtime.Strings.LCase(Wasabi.Runtime.Conversion.CStr(entry.Key))] = entry.Value;
			}
		}
		
		/// <summary>
		/// Lower-cases the name before lookup so it matches the keys LoadQueryFields stored.
		/// </summary>
		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			return this.dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
		}
		
		/// <summary>
		/// Calls the explicit interface implementation through a cast, since it cannot be called by
		/// name on the class.
		/// </summary>
		[PictureAttribute()]
		internal void Serialize()
		{
			ObdaLor.DrataRa.IJSSerializable __pCast = default(ObdaLor.DrataRa.IJSSerializable);
			__pCast = this;
			__pCast.Serialize();
		}
		
		/// <summary>
		/// Writes a TypeName tag and then the seven fields in a fixed order, with unquoted keys and
		/// each value passed through EscapeForSerialization.
		/// </summary>
		[PictureAttribute()]
		void IJSSerializable.Serialize()
		{
			Wasabi.Runtime.Web.Response __withvar0 = __Global.__Current.Response;
			__withvar0.Write("{TypeName:\'ObdaLor.DrataRa.CWorkflowRule\'");
			__withvar0.Write(",ixWorkflow:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.ixWorkflow));
			__withvar0.Write(",ixWorkflowRule:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.ixWorkflowRule));
			__withvar0.Write(",ixStatus:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.ixStatus));
			__withvar0.Write(",nAction:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.nAction));
			__withvar0.Write(",nAssignTo:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.nAssignTo));
			__withvar0.Write(",ixPersonAssignTo:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.ixPersonAssignTo));
			__withvar0.Write(",fForceAssignTo:");
			__withvar0.Write(__Global.__Current.EscapeForSerialization(this.fForceAssignTo));
			__withvar0.Write("}");
		}
		
		/// <summary>
		/// Maps the bug action, for this status, to a workflow action; all three overloads end in
		/// GetCWorkflowRule with the integer action.
		/// </summary>
		internal static CWorkflowRule GetWorkflowRule(int ixWorkflow, int ixStatus, ObdaLor.DrataRa.BugAction nBugAction)
		{
			return CWorkflowRule.GetWorkflowRule(ixWorkflow, ixStatus, __Global.__Current.WorkflowActionFromBugAction(nBugAction, ixStatus));
		}
		
		internal static CWorkflowRule GetWorkflowRule(int ixWorkflow, int ixStatus, ObdaLor.DrataRa.WorkflowAction nWorkflowAction)
		{
			return CWorkflowRule.GetWorkflowRule(ixWorkflow, ixStatus, Wasabi.Runtime.Conversion.CLng(nWorkflowAction));
		}
		
		internal static CWorkflowRule GetWorkflowRule(int ixWorkflow, int ixStatus, int nAction)
		{
			return __Global.__Current.GetCWorkflowRule(ixWorkflow, ixStatus, nAction);
		}
		
		/// <summary>
		/// Maps the bug action for the status to a workflow action, then resolves the default rule
		/// for it.
		/// </summary>
		internal static CWorkflowRule DefaultWorkflowRule(ObdaLor.DrataRa.BugAction nBugAction, int ixStatus)
		{
			return CWorkflowRule.DefaultWorkflowRule(__Global.__Current.WorkflowActionFromBugAction(nBugAction, ixStatus));
		}
		
		internal static CWorkflowRule DefaultWorkflowRule(ObdaLor.DrataRa.WorkflowAction nWorkflowAction)
		{
			return __Global.__Current.DefaultWorkflowRule(Wasabi.Runtime.Conversion.CLng(nWorkflowAction));
		}
		
		/// <summary>
		/// Passes the enum's integer value to the global formatter.
		/// </summary>
		internal static string WorkflowAssignToString(ObdaLor.DrataRa.WorkflowAssignTo nWorkflowAssignTo)
		{
			return __Global.__Current.WorkflowAssignToString(Wasabi.Runtime.Conversion.CLng(nWorkflowAssignTo));
		}
		
		/// <summary>
		/// True when every status effectively assigns nWorkflowAssignTo for this workflow and
		/// action. First, any stored rule with a different nAssignTo gives false. Then live
		/// statuses in live categories whose resolved flag matches the action (Resolve selects
		/// resolved statuses, other actions unresolved ones) and that have no rule are counted; if
		/// any exist, the answer is whether the default rule assigns the same way, otherwise true.
		/// Example: three open statuses have matching rules and a fourth has none, so the default
		/// rule decides.
		/// </summary>
		internal static bool AllRulesAssignTo(int ixWorkflow, ObdaLor.DrataRa.WorkflowAction nWorkflowAction, ObdaLor.DrataRa.WorkflowAssignTo nWorkflowAssignTo)
		{
			Wasabi.Runtime.Functional.Function<ObdaLor.DrataRa.Database.CSelectQuery> newQuery = null;
			ObdaLor.DrataRa.Database.CSelectQuery queryRule = default(ObdaLor.DrataRa.Database.CSelectQuery);
			ObdaLor.DrataRa.Database.CSelectQuery queryStatus = default(ObdaLor.DrataRa.Database.CSelectQuery);
			ObdaLor.DrataRa.Database.CSelectQuery queryRuleCount = default(ObdaLor.DrataRa.Database.CSelectQuery);
			CWorkflowRule defaultRule = default(CWorkflowRule);
			bool localReturn = false;
			
			
			// Builds a new base query on each call, so the clauses added for the count and for the
			// subquery never mix.
			newQuery = delegate { ObdaLor.DrataRa.Database.CSelectQuery query = default(ObdaLor.DrataRa.Database.CSelectQuery); query = new ObdaLor.DrataRa.Database.CSelectQuery("WorkflowRule", null, null);
				query.AddWhere("ixWorkflow = @ixWorkflow");
				query.AddWhere("nAction = @nAction");
				query.SetParamInt("ixWorkflow", ixWorkflow);
				query.SetParamInt("nAction", Wasabi.Runtime.Conversion.CLng(nWorkflowAction));
				return query;
			};
			queryRule = newQuery();
			queryRule.AddWhere("nAssignTo <> @nAssignTo");
			queryRule.SetParamInt("nAssignTo", Wasabi.Runtime.Conversion.CLng(nWorkflowAssignTo));
			if ((queryRule.Count() > 0))
			{
				localReturn = false;
			}
			else
			{
				// Check for missing WorkflowRules
				queryStatus = new ObdaLor.DrataRa.Database.CSelectQuery("Status", null, null);
				queryStatus.AddSelect("Status.ixStatus");
				queryStatus.AddInnerJoin("Category", "Category.ixCategory = Status.ixCategory", null);
				queryStatus.AddWhere("Status.fDeleted = 0");
				queryStatus.AddWhere("Category.fDeleted = 0");
				queryStatus.AddWhere(("Status.fResolved = " 
								+ (nWorkflowAction == WorkflowAction.@Resolve ? "1" : "0")));
				queryRuleCount = newQuery();
				queryRuleCount.AddSelect("WorkflowRule.ixStatus");
				// The rule query is added as text to a NOT IN clause, and its parameters are
				// copied so @ixWorkflow and @nAction also bind in the outer query; both steps run
				// inside DontValidate.
				queryStatus.DontValidate(delegate { queryStatus.AddWhere(Wasabi.Runtime.Strings.FormatString("Status.ixStatus NOT IN ({0})", queryRuleCount.ToStringSafe()));
					queryStatus.CopyParams(queryRuleCount);
				});
				if ((queryStatus.Count() > 0))
				{
					defaultRule = DefaultWorkflowRule(nWorkflowAction);
					localReturn = (defaultRule.nWorkflowAssignTo == nWorkflowAssignTo);
				}
				else
				{
					localReturn = true;
				}
			}
			return localReturn;
		}
		
		/// <summary>
		/// Runs the list on a throwaway cursor instance and copies each row into its own new
		/// instance; the argument order is the same as in List.
		/// </summary>
		internal static System.Collections.ArrayList ListArray(string sConditions = null, string sOrderBy = null)
		{
			ObdaLor.DrataRa.CWorkflowRule it = default(ObdaLor.DrataRa.CWorkflowRule);
			System.Collections.ArrayList localReturn = null;
			if (((null == ((object)(sConditions)))))
			{
				sConditions = "";
			}
			if (((null == ((object)(sOrderBy)))))
			{
				sOrderBy = "";
			}
			it = new ObdaLor.DrataRa.CWorkflowRule(null, null);
			it.ListNow(sOrderBy, sConditions, null, null);
			localReturn = CWorkflowRule.InternalListArray(it);
			return localReturn;
		}
		
		/// <summary>
		/// Same as the string overload, but runs a caller-built query.
		/// </summary>
		internal static System.Collections.ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			ObdaLor.DrataRa.CWorkflowRule it = default(ObdaLor.DrataRa.CWorkflowRule);
			System.Collections.ArrayList localReturn = null;
			it = new ObdaLor.DrataRa.CWorkflowRule(null, null);
			it.List(query);
			localReturn = CWorkflowRule.InternalListArray(it);
			return localReturn;
		}
		
		/// <summary>
		/// After each MoveNext the iterator's rsList still sits on the row it just loaded, so Load
		/// on a fresh instance reads that same row and each element is a separate object. No rows
		/// give an empty list.
		/// </summary>
		private static System.Collections.ArrayList InternalListArray(ObdaLor.DrataRa.CWorkflowRule iterator)
		{
			System.Collections.ArrayList rgReturn = null;
			ObdaLor.DrataRa.CWorkflowRule anEntity = default(ObdaLor.DrataRa.CWorkflowRule);
			System.Collections.ArrayList localReturn = null;
			
			rgReturn = new System.Collections.ArrayList();
			while (iterator.MoveNext())
			{
				anEntity = new ObdaLor.DrataRa.CWorkflowRule(null, null);
				if (anEntity.Load(iterator.rsList))
				{
					rgReturn.Add(anEntity);
				}
			}
			localReturn = rgReturn;
			return localReturn;
		}
		
		/// <summary>
		/// The read and write flags are computed once, for the current person, when the wrapper is
		/// created.
		/// </summary>
		internal static ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule WrapWithProxy(ObdaLor.DrataRa.CWorkflowRule entity)
		{
			return new ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule(entity, entity.IsReadable(), entity.IsWritable(), null);
		}
	}
}
