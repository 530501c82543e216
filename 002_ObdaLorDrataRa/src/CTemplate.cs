namespace ObdaLor.DrataRa
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Web;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using Wasabi.Runtime.Functional;
	
	using ObdaLor.DrataRa.UI;
	using ObdaLor.DrataRa.Database;
	using ObdaLor.DrataRa.Plugins.Interfaces;

	using RegExp = Wasabi.Runtime.RegExp;
	using ObdaLor.DrataRa.Plugins.Entity;

	[CodeGenerator("ActiveRecord", "Template")]
	internal class CTemplate : CMarshalByRefObject, IDiffable
	{
		[ProxyReadOnly, ConvertToProperty] private DateTime m_dtLatestRevision;
		[ProxyReadOnly, ConvertToProperty] private bool m_fReadOnly;
		internal bool fShowArticleBar = false;
		internal bool fIgnoreReadOnly = false;

		internal string sComment;

		private int m_nRevision = 0;
		private int m_ixRevision = 0;

		private string m_sBody;
		private RegExp reSection = null;
		private CRevision	oRevision = null;
		private bool	bSkipNextRevision	= false;



		private WasabiDictionary<string[]> __DictPlaceholderAliases_dictAliases;
		private bool __DictPlaceholderAliases_dictAliases_inited;
		private WasabiDictionary<string> __DictPlaceholderAliasesReversed_dictAliasesReversed;
		private bool __DictPlaceholderAliasesReversed_dictAliasesReversed_inited;
		private WasabiDictionary<string> __DictPlaceholderDescriptions_dictDescriptions;
		private bool __DictPlaceholderDescriptions_dictDescriptions_inited;
		private WasabiDictionary<Function<CWiki, CWikiPage, CWikiPage, bool, string>> __DictPlaceholderLambdas_dictLambdas;
		private bool __DictPlaceholderLambdas_dictLambdas_inited;
		private WasabiDictionary<CWikiTemplatePlaceholder> __PluginTemplatePlaceholders_dictPlaceholders;
		private bool __PluginTemplatePlaceholders_dictPlaceholders_inited;

		/// <summary>
		/// Creates a template with default values, loading the given record when its ID is positive.
		/// </summary>
		internal CTemplate([Optional] int? ixTemplateInit)
		{
			idiff = this;
			m_ixTemplate = -1;
			m_fDeleted = false;

			m_fLoaded = false;
			rsList = null;
			bBeforeFirstItem = true;

			m_dictQueryFields = new WasabiDictionary<object>();

			if(!ixTemplateInit.HasValue)
				ixTemplateInit = -1;

			// Every construction runs this, but it returns at once unless the stored template
			// version is below 9 or a caller forces it. Templates it builds while updating do not
			// recurse, because the version is committed before they are constructed.
			UpdateDefaultTemplates(null);

			// Set the default values for the object
			SetDefaults();

			// Load the specified template(s) into this object
			if ( ixTemplateInit.Value > 0 )
				Load(ixTemplateInit.Value);
		}

		public DateTime dtLatestRevision
		{
			get { return m_dtLatestRevision; }
			set { m_dtLatestRevision = value; }
		}

		public bool fReadOnly
		{
			get { return m_fReadOnly; }
			set { m_fReadOnly = value; }
		}

		/// <summary>
		/// The HTML section of the template body
		/// </summary>
		public string Html
		{
			get
			{
				string sReturn = null;

				// The getter trims and strips carriage returns, so the padding spaces added by
				// SetSectionSubmatch do not show up. Bodies that differ only in CRs read the same.
				sReturn = Strings.Replace(Strings.Trim(GetSectionSubmatch(0)), Strings.vbCr, "", null, null, null);

				return sReturn;
			}
			set
			{
				SetSectionSubmatch(0, value);
			}
		}

		/// <summary>
		/// The CSS section of the template body
		/// </summary>
		public string Css
		{
			get
			{
				string sReturn = null;

				sReturn = Strings.Replace(Strings.Trim(GetSectionSubmatch(2)), Strings.vbCr, "", null, null, null);

				return sReturn;
			}
			set
			{
				SetSectionSubmatch(2, value);
			}
		}

		public int ixRevision
		{
			get { return m_ixRevision; }
			set { m_ixRevision = value; }
		}

		public int nRevision
		{
			get { return m_nRevision; }
			set { m_nRevision = value; }
		}

		public string sBody
		{
			get { return m_sBody; }
			set { m_sBody = value; }
		}

		internal bool IsDraftLoaded
		{
			get { return false; }
		}

		internal int NRevisionDraft
		{
			get { return nRevision; }
		}

		public int ixTemplate
		{
			get { return m_ixTemplate; }
			set { m_ixTemplate = value; }
		}

		public string sTemplate
		{
			get { return m_sTemplate; }
			set { m_sTemplate = value; }
		}

		public bool fDeleted
		{
			get { return m_fDeleted; }
		}

		public bool fLoaded
		{
			get { return m_fLoaded; }
			set { m_fLoaded = value; }
		}

		internal bool EOF
		{
			get
			{
				bool fReturn = true;

				if (rsList != null)
					fReturn = rsList.EOF;

				return fReturn;
			}
		}

		internal WasabiDictionary<object> dictQueryFields
		{
			get { return m_dictQueryFields; }
			set { m_dictQueryFields = value; }
		}

		/// <summary>
		/// Sets the default values of a new template
		/// </summary>
		private void SetDefaults()
		{
			bSkipNextRevision = false;
			ixTemplate = -1;
			ixRevision = -1;
			nRevision = -1;
			sTemplate = __Global.__Current.FB_8_DEFAULT_TEMPLATE_HEADLINE;
			sBody = CDefaultTemplate.TemplateBody();
			sComment = "";
			// This is a fixed placeholder date for a template that has not been loaded.
			dtLatestRevision = new DateTime(2000, 1, 1, 7, 0, 0, DateTimeKind.Local);
			fReadOnly = false;

			// Splits the body into its HTML and CSS sections around the delimiter
			reSection = new RegExp();
			reSection.Global = false;
			reSection.IgnoreCase = false;
			// Both groups are greedy, so group 1 runs up to the last delimiter in the body.
			// Submatch 0 is the HTML part, 1 is the delimiter and 2 is the CSS part. A body
			// without the delimiter matches nothing.
			reSection.Pattern = "^([\\s\\S]*)(" + __Global.__Current.EscapeForRegExp("$FB_TEMPLATE_DELIMITER$") + ")([\\s\\S]*)$";
		}

		/// <summary>
		/// Fills a query object before performing a select on the corresponding table, joining the latest
		/// revision of each template.
		/// </summary>
		/// <param name="oQuery">The query object about to be executed.</param>
		internal void FillQuery(CSelectQuery oQuery)
		{
			ActiveRecord_FillQuery(oQuery);
			oQuery.AddLeftJoin("Revision", "Template.ixRevision = Revision.ixRevision", null);
			// The left join keeps templates that have no revision. Their revision number and date
			// come back null and become 0 and the invalid date in Load.
			oQuery.AddSelect("Revision.nRevision as nRevision");
			oQuery.AddSelect("Revision.dt as dtLatestRevision");
		}

		/// <summary>
		/// Adds the columns of the Template table to a query whose base table is Template.
		/// </summary>
		/// <param name="query">The query object about to be executed.</param>
		internal void ActiveRecord_FillQuery(CSelectQuery query)
		{
			// The selected columns are qualified with Template, so any other base table is
			// rejected rather than producing a broken query.
			if (query.BaseTable != "Template")
				throw new ArgumentException("Base table of query must be \"Template\"");

			query.AddSelect("Template.ixTemplate AS ixTemplate");
			query.AddSelect("Template.ixRevision AS ixRevision");
			query.AddSelect("Template.sTemplate AS sTemplate");
			query.AddSelect("Template.sBody AS sBody");
			query.AddSelect("Template.fDeleted AS fDeleted");
			query.AddSelect("Template.fShowArticleBar AS fShowArticleBar");
			query.AddSelect("Template.fReadOnly AS fReadOnly");
		}

		/// <summary>
		/// This  is a wrapper around <see cref="FillQuery"/> that populates the columns that
		/// are part of this table and sets the <code>Template</code> query name as the base table.
		/// </summary>
		/// <returns>A starting point for any query object when preforming a select on this table</returns>
		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery query = new CSelectQuery("Template", null);
			this.FillQuery(query);

			return query;
		}

		/// <summary>
		/// Saves the object's internal state to the database.  A new row will be inserted if this instance
		/// represents a new object.
		/// </summary>
		/// <returns>True on success</returns>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			return Commit(CacheClear.All);
		}

		/// <summary>
		/// Saves the template with the given revision comment.
		/// </summary>
		[ProxyRequireWrite]
		public bool CommitWithComment(string sComment)
		{
			bool fReturn = false;

			this.sComment = sComment;
			fReturn = Commit();

			return fReturn;
		}

		/// <summary>
		/// Saves the template without recording a new revision.
		/// </summary>
		[ProxyRequireWrite]
		public bool CommitNoRevision()
		{
			bool fReturn = false;

			bSkipNextRevision = true;
			fReturn = Commit();

			return fReturn;
		}

		/// <summary>
		/// Saves the object's internal state to the database.  A new row will be inserted if this instance
		/// represents a new object.
		/// </summary>
		/// <param name="nCacheClearLevel">The cache clear level passed on when the record is updated</param>
		/// <returns>True on success</returns>
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			bool fReturn				= false;
			CCmd cmd					= null;
			RecordSet rs				= null;
			string sError				= null;
			bool fCommitted				= false;

			// 0 and negatives other than -1 are rejected before any query runs. -1 means insert,
			// and a positive value means update an existing row.
			if ( ixTemplate < 1 && ixTemplate != -1)
				throw new ArgumentOutOfRangeException("ixTemplate must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");

			fCommitted = false;

			fReturn = false;
			if(!ActiveRecord_BeforeCommit())
			{
				return fCommitted;
			}

			// Get a keyset to the record to update
			cmd = __Global.__Current.GetCmd("SELECT * FROM Template WHERE ixTemplate = ?", "I");
			cmd.SetParam(1, ixTemplate);
			rs = cmd.ExecuteKeyset();

			if( ixTemplate == -1)
			{
				// Insert a new record based on this object's state
				rs.AddNew();
				// Here fReturn only records that this was an insert, so the generated key is
				// fetched after UpdateRS. It is not the method's result; fCommitted is.
				fReturn = true;
			}
			else
			{
				// Ensure the record already exists
				if(rs.EOF)
				{
					__Global.__Current.CloseRS(ref rs);
					sError = String.Format("ixTemplate={0} does not exist.", ixTemplate);
					throw new ArgumentOutOfRangeException(sError);
				}
			}
			
			// Set the values on the RecordSet
			rs["ixRevision"].Value = ixRevision; 
			rs["sTemplate"].Value = sTemplate; 
			rs["sBody"].Value = sBody; 
			rs["fDeleted"].Value = __Global.__Current.nIif(fDeleted, 1, 0); 
			rs["fShowArticleBar"].Value = __Global.__Current.nIif(fShowArticleBar, 1, 0);
			rs["fReadOnly"].Value = __Global.__Current.nIif(fReadOnly, 1, 0);

			__Global.__Current.UpdateRS(rs, nCacheClearLevel);

			// if this was an insert, get the auto-generated ixTemplate value from the db
			if ( fReturn )
				ixTemplate = __Global.__Current.GetJustInsertedIx(rs, "ixTemplate");

			__Global.__Current.CloseRS(ref rs);

			fCommitted = true;

			// This must be called even if fReturn is false
			ActiveRecord_AfterCommit();
		
			// return value is whether the update occurred so return TRUE if the write is a success			
			return fCommitted;
		}

		/// <summary>
		/// Marks this object as deleted and saves it to the database
		/// </summary>
		/// <returns>True on success</returns>
		[ProxyRequireWrite]
		public bool Delete()
		{
			bool fReturn = false;
			
			fReturn = false;
			if(!ActiveRecord_BeforeDelete())
				return fReturn;
			
			// Deletion is soft: the row stays and only fDeleted is set.
			m_fDeleted = true;
			fReturn = Commit();

			return fReturn;
		}

		/// <summary>
		/// Restores a record that has already been deleted, and restores it to the database
		/// </summary>
		/// <returns>True on success</returns>
		[ProxyRequireWrite]
		public bool Undelete()
		{
			bool	fReturn;
			
			fReturn = false;
			
			// Undeleting a live template is a no-op that reports success without a write.
			if(!m_fDeleted)
			{
				fReturn = true;
				return fReturn;
			}
			
			m_fDeleted = false;
			fReturn = Commit();

			return fReturn;
		}
		
		/// <summary>
		/// List the records of this type
		/// </summary>
		/// <param name="sConditions">Additional SQL conditions to filter the records returned. This should not
		/// be passed by user input and may also be left blank for no additional filtering</param>
		/// <param name="sOrderBy">A comma separated list of expressions to order the results by.  Suitable for
		/// placement in the SQL ORDER BY clause.</param>
		/// <returns>True on a successful query</returns>
		internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
		{
			bool	fReturn;

			if( sConditions == null)
				sConditions = "";
			if( sOrderBy == null)
				sOrderBy = "";

			fReturn = ListNow( sOrderBy : sOrderBy , sConditions : sConditions, rgNamedParams : null );
			
			return fReturn;
		}

		/// <summary>
		/// This function lists the records of this type by executing a SELECT query against the site's database.
		/// It stores a result set and iterates over this result set with linear movement using the MoveNext
		/// function.
		/// </summary>
		/// <param name="query">The query object returned by <see cref="GetSelectQuery"/> with any extra constraints 
		/// added to the object.  No extra SELECT, WHERE, or FROM clauses should be added, but WHEREs can be added
		/// to the object by calling the <code>AddWhere</code> member function on the query object.</param>
		/// <returns></returns>
		internal bool List(CSelectQuery query)
		{
			bool	fReturn						= false;

			fReturn = InternalList(query.GetCommand().Execute());

			return fReturn;
		}

		internal bool ListNow([Optional] bool? fIncludeDeleted, [Optional] string sOrderBy, [Optional] string sConditions, [Optional] CNamedQueryParam[] rgNamedParams, [Optional] int? cLimit)
		{
			CSelectQuery query								= null;

			bool fReturn									= false;
			
			if(fIncludeDeleted == null)
				fIncludeDeleted = false;
			
			if(sOrderBy == null)
				sOrderBy = "";

			if(sConditions == null)
				sConditions = "";

			if(rgNamedParams == null)
				rgNamedParams = null;
			
			if(cLimit == null)
				cLimit = -1;
			
			fReturn = false;

			query = GetSelectQuery();

			// A limit of zero or less, including the -1 default, means no limit.
			if(cLimit.Value > 0)
				query.Limit = cLimit.Value;

			if(Strings.Len(sConditions) > 0)
				query.AddWhere(sConditions);

			if(Strings.Len(sOrderBy) > 0)
				query.AddOrderBy(sOrderBy);

			if(rgNamedParams != null)
			{
				foreach ( CNamedQueryParam pParam in rgNamedParams )
				{
					query.SetParam(pParam);
				}
			}

			// Deleted templates are excluded unless the caller asks for them, on top of any given
			// conditions.
			if (fIncludeDeleted.Value == false)
				query.AddWhere("Template.fDeleted = 0");

			fReturn = List(query);

			return fReturn;
		}

		/// <summary>
		/// Closes the list that was opened when the object was initially instantiated. This function should be 
		/// called when the object will not be iterated through any further.
		/// </summary>
		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}

#region Iterator-Related Methods using RecordSets

		/// <summary>
		/// Helper function to do the work of the List methods.
		/// </summary>
		/// <param name="rs">The RecordSet to iterate over.</param>
		/// <returns>True</returns>
		private bool InternalList(RecordSet rs)
		{
			// set return value
			bool fReturn = false;

			// Set up the look
			rsList = rs;
			bBeforeFirstItem = true;


			fReturn = true;

			// return success
			return fReturn;
		}

		/// <summary>
		/// This function attempts to move to the next record in the list.  If it is successful
		/// then this object's state will have been replaced with the next records data.  This
		/// function should be called in a while loop until it returns false which indicates that
		/// there are no more records in the list.
		/// </summary>
		/// <returns>True if there are more items in the list, false otherwise</returns>
		internal bool MoveNext()
		{
			bool fReturn = false;

			fReturn = false;
			if(rsList == null) return fReturn;

			if( !rsList.EOF)
			{
				// Move to the next record
				if (bBeforeFirstItem)
					bBeforeFirstItem = false;
				else
					rsList.MoveNext();
				
				// Rows whose template fails to load are skipped, so one bad row does not end the
				// iteration.
				for(  ; !rsList.EOF ; rsList.MoveNext() )
				{
					if(LoadByRS(rsList))
					{
						// Success
						fReturn = true;
						break;
					}
				}

			}
			
			// Reaching the end closes the list, so no separate CloseList call is needed after a
			// loop that ran to the end.
			if( rsList == null || rsList.EOF )
				__Global.__Current.CloseRS(ref rsList);
				
			return fReturn;
		}

#endregion

		/// <summary>
		/// Populates this object by loading the template whose ID is in the current record of the record set.
		/// </summary>
		/// <param name="rs">The record set to take the template ID from.</param>
		/// <returns>True on success</returns>
		internal bool LoadByRS(RecordSet rs)
		{
			bool fReturn = false;

			fReturn = Load((int)rs["ixTemplate"].Value);

			return fReturn;
		}

		private IDiffable idiff;

		[ProxyReadOnly, ConvertToProperty, ProxyRequireNone]
		private int m_ixTemplate;

		[ConvertToProperty, ProxyNameField("FB_TEMPLATE")]
		private string				m_sTemplate	= null;

		private bool				m_fDeleted	= false;

		[XmlNonSerialized, @NonSerialized]
		private bool m_fLoaded;

		[System.NonSerialized, @NonSerialized, XmlNonSerialized]
		private RecordSet rsList;

		[System.NonSerialized, @NonSerialized, XmlNonSerialized]
		private bool bBeforeFirstItem;

		[@NonSerialized, XmlNonSerialized, ConvertToProperty]
		private WasabiDictionary<object> m_dictQueryFields;

		/// <summary>
		/// Load up the current state of the object from the database based on the primary key
		/// </summary>
		/// <param name="ixTemplate">The primary key for the item to be loaded. A value of 
		/// zero or less copies the body of the default template into this object.</param>		
		/// <returns>True on success</returns>
		internal bool Load(int ixTemplate)
		{
			int ixTemplateLoad = 0;
			CTemplate oTemplate = null;
			CSelectQuery query;
			RecordSet rs;
			bool fReturn = false;
			
			fReturn = false;
			fLoaded = false;

			// A missing ID only copies the body of the default template. fLoaded stays false, the
			// ID stays as it was and the result is false, so callers still treat this as a new
			// template.
			if ( ixTemplate <= 0 )
			{
				// If we don't have a template ID, load the default one
				ixTemplateLoad = GetDefaultIxTemplate();

				// Load a copy of the body
				if ( ixTemplateLoad > 0 )
				{
					oTemplate = new CTemplate(null);
					oTemplate.Load(ixTemplateLoad);
					sBody = oTemplate.sBody;
				}
			}
			else
			{
				query = GetSelectQuery();
				query.AddWhere("Template.ixTemplate = @ixTemplate");
				query.SetParamInt("ixTemplate", ixTemplate);
				rs = query.GetCommand().Execute();

				fReturn = Load(rs);

				__Global.__Current.CloseRS(ref rs);
			}

			return fReturn;
		}

		internal bool Load(RecordSet rs)
		{
			// fOk -> if the call succeeded no matter how the template looked
			bool fReturn = false;

			// Load was not successful, so it must say so
			fReturn = false;
			// The record set is closed here only when it is empty. Load(int) closes it again after
			// this returns.
			if(rs.EOF)
			{
				__Global.__Current.CloseRS(ref rs);
			}
			else
			{
				// Set all of the internal variables with values from the db
				this.ixTemplate = __Global.__Current.NullToZero(rs["ixTemplate"]);
				this.ixRevision = __Global.__Current.NullToZero(rs["ixRevision"]);
				this.sTemplate = __Global.__Current.NullToBlank(rs["sTemplate"]);
				this.sBody = __Global.__Current.NullToBlank(rs["sBody"]);
				this.m_fDeleted = __Global.__Current.NullToBool(rs["fDeleted"]);
				this.nRevision = __Global.__Current.NullToZero(rs["nRevision"]);
				this.dtLatestRevision = __Global.__Current.NullToInvalidDate(rs["dtLatestRevision"]);
				this.fShowArticleBar = __Global.__Current.NullToBool(rs["fShowArticleBar"]);
				this.fReadOnly = __Global.__Current.NullToBool(rs["fReadOnly"]);
				
				// The object is loaded, so it must say so
				fLoaded = true;

				// The call succeeded, so it must say so
				fReturn = true;
			}

			return fReturn;
		}
		
		/// <summary>
		/// Try loading up an old revision. Requests beyond the latest revision load the latest revision.
		/// </summary>
		/// <param name="nRevisionRequest">The revision number that the page should be reset to.</param>
		/// <returns>True on success.</returns>
		internal bool LoadOldRevision(int nRevisionRequest)
		{
			CRevision		oRevision				= null;
			bool			fSuccess				= false;
			
			fSuccess = false;
			
			// An unsaved template has no revisions to load.
			if(ixTemplate < 0 )
				return fSuccess;

			if( !__Global.__Current.OurIsNumeric(nRevisionRequest))
				nRevisionRequest = nRevision;
			
			// A request above the latest revision is clamped down to it. For example, a request
			// for 12 on a template at revision 9 loads revision 9.
			if( Conversion.CLng(nRevision) < Conversion.CLng(nRevisionRequest))
				nRevisionRequest = nRevision;

			oRevision = new CRevision();
			oRevision.LoadByNRevision(ixTemplate, nRevisionRequest, false);

			// Copy it over if it indeed loaded
			if(Conversion.CLng(oRevision.ixTemplate) == Conversion.CLng(ixTemplate))
			{
				fSuccess = oRevision.TransferStateTo( this,false );
			}

			return fSuccess;
		}

		/// <summary>
		/// Returns the number of records in the database
		/// </summary>
		/// <returns>The number of templates in the database that are not deleted</returns>
		internal int Count()
		{
			CCmd cmdCount				= null;
			int cReturn				= 0;

			cmdCount = __Global.__Current.GetCmd("SELECT COUNT(ixTemplate) FROM Template WHERE fDeleted = 0", "");

			cReturn				= Conversion.CLng(cmdCount.ExecuteScalarDef(0));

			return cReturn;
		}

		/// <summary>
		/// Returns a submatch of the body split around the section delimiter, or an empty string
		/// if the body has no delimiter.
		/// </summary>
		private string GetSectionSubmatch(int n)
		{
			MatchCollection matches = null;
			string sReturn = null;

			sReturn = "";
			matches = reSection.Execute(sBody);

			// A body without the delimiter yields an empty string here, not the whole body.
			if (__Global.__Current.sizeOfMatches(matches) != 0)
				sReturn = __Global.__Current.GetSubMatchAt(n, __Global.__Current.GetMatchAt(0, matches));

			return sReturn;
		}

		/// <summary>
		/// Replaces the HTML (0) or CSS (2) section of the body.
		/// </summary>
		private void SetSectionSubmatch(int n, string s)
		{
			string sReplacement = null;

			if (n == 0)
				sReplacement = s + " $2 $3";
			else if (n == 2)
				sReplacement = "$1 $2 " + s;
			else
				return;

			// With no delimiter in the body, the pattern does not match and the body stays
			// unchanged, so the setter has no effect. The delimiter is kept, padded with spaces.
			// For example, setting Html to "X" on "A$FB_TEMPLATE_DELIMITER$B" gives "X
			// $FB_TEMPLATE_DELIMITER$ B".
			sBody = reSection.Replace(sBody, sReplacement);
		}

		/// <summary>
		/// This method is called before a record is committed to the database.  If it returns FALSE, the commit
		/// will be aborted.
		/// 
		/// This function is used to do specialized data validation, etc before an object is saved to the database.
		/// </summary>
		bool ActiveRecord_BeforeCommit()
		{
			// Return TRUE unless there is some reason this record should not be inserted - in that
			// case return FALSE
			bool fReturn = false;

			fReturn = false;

			// Enforce read-only first
			if ( !fIgnoreReadOnly && fReadOnly )
				throw new System.Exception(__Global.__Current.FB_READ_ONLY_TEMPLATE_EDIT_ERROR);

			// Otherwise only admins can edit
			if ( !fIgnoreReadOnly && !__Global.__Current.IsTemplateAdmin(ixTemplate) )
				return fReturn;
			
			// Trim off whitespace from the template name
			sTemplate = Strings.Trim(sTemplate);

			fShowArticleBar = ShouldShowArticleBar();

			// No empty names
			if ( Strings.Len(sTemplate) == 0 )
				__Global.__Current.errName = __Global.__Current.FB_TEMPLATE_EMPTY_NAME;
			// No name conflicts
			else if ( NameConflict() )
				__Global.__Current.errName = __Global.__Current.FB_TEMPLATE_DUPLICATE_NAME;
			// No naughty HTML
			else if ( !VerifyHTML() )
				__Global.__Current.errMain = __Global.__Current.FB_TEMPLATE_HTML_FORBIDDEN_TAGS;
			else
			{
				// The revision is saved before the template row exists. For a new template,
				// ixTemplate is still -1, so ActiveRecord_AfterCommit has to point the revision at
				// the generated ixTemplate afterwards.
				oRevision = new CRevision();

				if ( !bSkipNextRevision )
				{
					if (oRevision.Save(this,false,sComment))
					{
						ixRevision = oRevision.ixRevision;
					}
				}

				// The skip flag applies to a single commit only and is cleared whether or not a
				// revision was saved.
				bSkipNextRevision = false;

				fReturn = true;
			}

			return fReturn;
		}

		internal bool ShouldShowArticleBar()
		{
			string sArticleCommands = null;

			string		sTemplateHTML = null;
			RegExp		reAC = null;

			bool		fReturn			= false;

			sArticleCommands = Conversion.CStr(TemplatePlaceholder.ArticleCommands);

			sTemplateHTML = Html;
			
			reAC = TemplateVariableRegExp("article_commands", true);

			// The bar is shown only when the HTML has no $article_commands$ placeholder, matched
			// case-insensitively. Other aliases of that placeholder are not tested.
			fReturn = !(reAC.Test(sTemplateHTML));

			return fReturn;
		}

		/// <summary>
		/// This method is called after a record was successfully saved to the database.  It will not
		/// be called if the commit fails.
		/// </summary>
		void ActiveRecord_AfterCommit()
		{
			// If it was new, update the ixTemplate of the revision we just inserted
			if ( Conversion.CLng(oRevision.ixRevision) > 0 && Conversion.CLng(oRevision.ixTemplate) < 0)
			{
				oRevision.ixTemplate = ixTemplate;
				oRevision.Commit();
			}
		}

		/// <summary>
		/// Tells whether the current template is being used by any wiki
		/// </summary>
		/// <returns>True if the template is being used by some wiki, false otherwise.</returns>
		[ProxyRequireRead]
		public bool InUse()
		{
			string sWiki = null;
			bool fReturn = false;

			fReturn = InUse(ref sWiki);

			return fReturn;
		}

		/// <summary>
		/// Tells whether the current template is being used by any wiki
		/// </summary>
		/// <param name="sWiki">Filled with the name of one wiki that the template
		/// is being used by.</param>
		/// <returns>True if the template is being used by some wiki, false otherwise.</returns>
		internal bool InUse(ref string sWiki)
		{
			CCmd cmd = null;
			RecordSet rs	= null;
			bool fReturn = false;

			fReturn = false;

			// If this is a new template, clearly it couldn't be in use
			if(!fLoaded)
			{
				return fReturn;
			}

			// Check if template is in use
			cmd = __Global.__Current.GetCmd("SELECT sWiki FROM Wiki WHERE ixTemplate = ? AND fDeleted = 0", "I");
			cmd.SetParam(1, ixTemplate);
			rs = cmd.Execute();

			if(!rs.EOF)
			{
				sWiki = __Global.__Current.NullToBlank(rs["sWiki"]);

				// The template is in use!
				fReturn = true;
			}

			__Global.__Current.CloseRS(ref rs);
			return fReturn;
		}

		/// <summary>
		/// Before deleting a record, make sure that it's ok to delete - template must not be in use and there must
		/// be other templates remaining (so there is a default).
		/// </summary>
		bool ActiveRecord_BeforeDelete()
		{
			bool fCanDelete			= false;
			string sWiki			= null;
			
			fCanDelete = false;

			// The read-only check comes before the admin check, so built-in templates refuse
			// deletion with an error even for admins.
			if(fReadOnly)
				throw new System.Exception(__Global.__Current.FB_READ_ONLY_TEMPLATE_DELETE_ERROR);

			// Only admins can do this
			if(!__Global.__Current.IsAdmin())
				return fCanDelete;

			// Prevent someone from deleting the last template
			if(Count() <= 1)
			{
				__Global.__Current.errMain = __Global.__Current.FB_CANNOT_DELETE_LAST_TEMPLATE;
				return fCanDelete;
			}

			// Don't allow this operation if the template is in use by any wiki
			sWiki = "";
			if(InUse(ref sWiki))
			{
				__Global.__Current.errMain = __Global.__Current.Swap1(__Global.__Current.FB_CANNOT_DELETE_USED_TEMPLATE, sWiki);
				return fCanDelete;
			}

			// Guess not, it's OK to delete
			fCanDelete = true;
			return fCanDelete;
		}

		bool NameConflict()
		{
			CCmd cmd	= null;
			RecordSet rs	= null;
			bool fReturn	= false;

			// Other deleted templates may share the name. Only live templates other than this one
			// count as a conflict.
			cmd = __Global.__Current.GetCmd("SELECT ixTemplate FROM Template WHERE ixTemplate <> ? AND sTemplate = ? AND fDeleted = 0", "IS");
			cmd.SetParam(1, ixTemplate);
			cmd.SetParam(2, sTemplate);
			rs = cmd.Execute();

			// No repeats found?  Then great.
			fReturn = (rs.EOF == false);

			__Global.__Current.CloseRS(ref rs);
			return fReturn;
		}

		internal void BuildFromRequest()
		{
			string sHtml = null;
			string sCss = null;

			// Get the data provided by the user
			sHtml = __Global.__Current.g_CReqWrap.FormInput("sHtml");
			sCss = __Global.__Current.g_CReqWrap.FormInput("sCss");

			// No padding is added around the delimiter here. The Html and Css getters trim their
			// sections either way.
			this.sBody = sHtml + "$FB_TEMPLATE_DELIMITER$" + sCss;
			this.sTemplate = __Global.__Current.g_CReqWrap.FormInput("sTemplate");
			this.sComment = __Global.__Current.g_CReqWrap.FormInput("sComment");
		}

		internal bool VerifyHTML()
		{
			RegExp regexp	= null;
			bool fReturn	= false;

			regexp = new RegExp();
			regexp.IgnoreCase = true;
			regexp.Multiline = true;

			// Document-level html, head and body tags are rejected in either opening or closing
			// form, in any case and with spaces inside. For example, "< /BODY >" fails the check.
			regexp.Pattern = "<\\s*\\/?\\s*html\\s*>|<\\s*\\/?\\s*head\\s*>|<\\s*\\/?\\s*body\\s*>";
			fReturn = regexp.Test(Html) == false;

			return fReturn;
		}

		[ProxyRequireRead]
		public string URL()
		{
			string sUrl = null;

			sUrl = "default.asp?pg=pgEditTemplate&ixTemplate=" + Conversion.CStr(ixTemplate);

			return sUrl;
		}

		internal void SetSafeName([Optional] string s)
		{
			int ix						= 0;
			CSelectQuery qry			= null;
			RecordSet rs				= null;
			WasabiDictionary<bool> dict	= null;

			if (s == null)
				s = "";

			// An empty name falls back to the generic template label.
			if(Strings.Len(s) == 0)
				s  = __Global.__Current.FB_TEMPLATE;

			ix = 2;
			this.sTemplate = s;

			qry = new CSelectQuery("Template");
			qry.AddSelect("sTemplate");

			// Only names that start with the base name are fetched, which is enough for the "(n)"
			// suffix check below.
			qry.AddPrefixLike("sTemplate", sTemplate);	
			qry.AddWhere("fDeleted = 0");

			rs = qry.GetCommand().Execute();

			// Add it to the dictionary so that it and other existing names are prevented
			dict = new WasabiDictionary<bool>();
			while(!rs.EOF)
			{
				dict[__Global.__Current.NullToBlank(rs["sTemplate"])] = true;
				rs.MoveNext();
			}
			rs.Close();

			// Try incrementing the ix until we come across an item that isn't in there so there's no conflicts
			while(dict.Exists(sTemplate))
			{
				this.sTemplate = s + " (" + Conversion.CStr(ix) + ")";
				ix++;
			}
		}

		/// <summary>
		/// Tells whether the current user can read the template
		/// </summary>
		/// <returns>True if allowed.</returns>
		public bool IsReadable()
		{
			bool		fSuccess	= false;

			fSuccess = IsReadableByPerson(__Global.__Current.GetPersonID());

			return fSuccess;
		}

		/// <summary>
		/// Tells whether the specified user can read the template
		/// </summary>
		/// <param name="ixPerson">The person to check for.</param>
		/// <returns>True if allowed.</returns>
		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			CPerson		oPerson			= null;
			bool		fSuccess		= false;

			// Site admins can always read. Everyone else needs admin rights on some wiki section,
			// and an unknown person reads nothing.
			if(__Global.__Current.IsSiteAdmin(ixPerson))
			{
				return true;
			}

			if(ixPerson == __Global.__Current.GetPersonID())
			{
				oPerson = __Global.__Current.GetMe();
			}
			else
			{
				oPerson = CPerson.GetPerson(ixPerson);
			}

			fSuccess = (oPerson != null) ? oPerson.IsAdminOfAny(ACLSection.Wiki) : false;

			return fSuccess;
		}

		/// <summary>
		/// Tells whether the current user can modify the template
		/// </summary>
		/// <returns>True if allowed.</returns>
		public bool IsWritable()
		{
			bool		fSuccess	= false;

			fSuccess = IsWritableByPerson(__Global.__Current.GetPersonID());

			return fSuccess;
		}

		/// <summary>
		/// Tells whether the specified user can modify the template
		/// </summary>
		/// <param name="ixPerson">The person to check for.</param>
		/// <returns>True if allowed.</returns>
		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			bool		fSuccess		= false;

			// A template that has not been saved yet is always writable
			fSuccess = ((ixTemplate == -1) || __Global.__Current.StringContainsInt(__Global.__Current.SQLUsersWritableTemplates(ixPerson), ixTemplate));

			return fSuccess;
		}

		/// <summary>
		/// Sets this template as the default template for new wikis
		/// </summary>
		/// <returns>True on success</returns>
		[ProxyRequireWrite]
		public bool SetDefault()
		{
			bool		fSuccess		= false;

			fSuccess = SetDefaultIxTemplate(ixTemplate);

			return fSuccess;
		}

		/// <summary>
		/// Finds out whether this is the default template
		/// </summary>
		/// <returns> whether this is the default template</returns>
		[ProxyRequireRead]
		public bool IsDefault()
		{
			bool		fReturn		= false;

			fReturn = (ixTemplate == GetDefaultIxTemplate());

			return fReturn;
		}

		/// <summary>
		/// Saves a copy of this template under a free name, together with its attachment references.
		/// </summary>
		/// <returns>A copy of this template</returns>
		internal CTemplate CopyInternal()
		{
			CTemplate oCopy					= null;
			CCmd cmd						= null;
			RecordSet rs					= null;
			CInsertQuery query				= null;
			CTemplate oReturn				= null;

			// Copy it, set it up with our template name, and get rid of the ixTemplate
			oCopy = new CTemplate(null);
			oCopy.SetSafeName(sTemplate);
			oCopy.sBody = sBody;
			oCopy.ixTemplate = -1;
			// The copy is always editable, even when it is made from a built-in read-only
			// template.
			oCopy.fReadOnly = false;

			// Save the copy
			oCopy.Commit();

			// Copy the attachment references so they are inherited by the new template
			cmd = __Global.__Current.GetCmd("SELECT ixAttachment, fLatest FROM AttachmentReference WHERE ixTemplate = ?", "I");
			cmd.SetParam(1, ixTemplate);
			rs = cmd.Execute();

			while( !rs.EOF )
			{
				query = new CInsertQuery("AttachmentReference");
				query.InsertInt("ixAttachment", (int)rs["ixAttachment"].Value);
				query.InsertInt("ixTemplate", oCopy.ixTemplate);
				query.InsertInt("fLatest", (int)rs["fLatest"].Value);

				query.GetCommand().ExecuteNonQuery();

				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);

			oReturn = oCopy;

			// Return it
			return oReturn;
		}

		/// <summary>
		/// Returns a Template entity that contains a copy of this instance
		/// </summary>
		/// <returns> a Template entity that contains a copy of this instance</returns>
		[ProxyRequireRead]
		public ObdaLor.DrataRa.Plugins.Entity.CTemplate Copy()
		{
			CTemplate pTemplate = null;

			pTemplate = CopyInternal();

			return WrapWithProxy(pTemplate);
		}

		/// <summary>
		/// Returns an instance of CTemplate wrapped in its proxy entity
		/// </summary>
		/// <returns> an instance of CTemplate wrapped in its proxy entity</returns>
		internal ObdaLor.DrataRa.Plugins.Entity.CTemplate GetProxy()
		{
			CTemplate template = null;

			template = this;

			return WrapWithProxy(template);
		}

		/// <summary>
		/// Stash a recordset's fields in the external dictionary
		/// </summary>
		/// <param name="rs"></param>
		internal void LoadQueryFields(RecordSet rs)
		{
			dictQueryFields = new WasabiDictionary<object>();

			foreach ( Field pField in rs.Fields )
			{
				// Keys are lowercased here and in QueryField, so field lookups ignore case.
				dictQueryFields[Strings.LCase(pField.Name)] = pField.ValueOrNull;
			}
		}
		internal void LoadQueryFields(IDictionary dict)
		{
			dictQueryFields = new WasabiDictionary<object>();

			foreach ( DictionaryEntry propField in dict )
			{
				dictQueryFields[Strings.LCase(Conversion.CStr(propField.Key))] = propField.Value;
			}
		}

		/// <summary>
		/// Get a field from the query
		/// </summary>
		/// <param name="sFieldName"></param>
		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			object o;
			o = dictQueryFields[Strings.LCase(sFieldName)];
			return o;
		}

		int IDiffable.ixParent
		{
			// Templates have no parent and no tags, so the diff sees constant values here.
			get { return 0; }
		}

		int IDiffable.ixPrimary
		{
			get { return ixTemplate; }
			set { ixTemplate = value; }
		}

		string IDiffable.sPrimary
		{
			get { return sTemplate; }
			set { sTemplate = value; }
		}

		string IDiffable.sPrimaryRaw
		{
			get { return sTemplate; }
		}

		string[] IDiffable.rgsTagsAdded
		{
			get { return new string[0]; }
		}

		string[] IDiffable.rgsTagsRemoved
		{
			get { return new string[0]; }
		}

		/// <summary>
		/// Writing is checked against wiki write access in any section, not the per-template admin
		/// check used by Commit.
		/// </summary>
		bool IDiffable.CanWrite()
		{
			return __Global.__Current.GetSecurityToken().AssertAny(ACLSection.Wiki, ACLAccess.Write);
		}

		bool IDiffable.LoadByIx(int ixTemplateInit)
		{
			return this.Load(ixTemplateInit);
		}

		/// <summary>
		/// Returns the ID of the currently active default Template.
		/// </summary>
		/// <returns>The ID of the currently active default Template.</returns>
		internal static int GetDefaultIxTemplate()
		{
			int				ixTemplate				= 0;
			CSelectQuery	query					= null;
			RecordSet		rs						= null;
			int				ixReturn				= 0;

			ixTemplate = __Global.__Current.g_config.ixDefaultTemplate;

			// -1 means no default is configured. The first read-only template found becomes the
			// default and is stored in the config, so the query only runs until a default is
			// saved. With no read-only template, -1 is returned and nothing is stored.
			if ( ixTemplate == -1 )
			{
				// We'll just go for the first read-only template in the db (which should be sufficient)
				query = new CSelectQuery("Template");
				query.AddSelect("ixTemplate");
				query.AddWhere("fReadOnly = 1");
				query.Limit = 1;

				rs = query.GetCommand().Execute();
				if ( rs.EOF )
				{
					ixReturn = -1;
					return ixReturn;
				}

				ixTemplate = (int)rs["ixTemplate"].Value;
				__Global.__Current.CloseRS(ref rs);

				// Commit
				__Global.__Current.g_config.ixDefaultTemplate = ixTemplate;
				__Global.__Current.g_config.Commit();
			}

			// Return what we've got
			ixReturn = ixTemplate;

			return ixReturn;
		}

		/// <summary>
		/// Sets the ID of the default Template to be used when creating a new Wiki.
		/// </summary>
		/// <returns>True on success</returns>
		internal static bool SetDefaultIxTemplate(int ixTemplate)
		{
			bool	fReturn	= false;

			__Global.__Current.g_config.ixDefaultTemplate = ixTemplate;
			__Global.__Current.g_config.Commit();

			fReturn = true;

			return fReturn;
		}

		/// <summary>
		/// Updates the built-in default templates to the current template body.
		/// Unless forced, this runs only once per site, when the stored template version is older than the
		/// current one.  Each read-only template named with the default template headline gets the current
		/// default template body.
		/// </summary>
		internal static void UpdateDefaultTemplates([Optional] bool? fForce)
		{
			CCmd cmd			= null;
			RecordSet rs		= null;
			ArrayList list		= null;
			CLogger logger		= null;
			CTemplate oTemplate	= null;
			

			//Check the version of the template
			if (fForce == null)
				fForce = false;
			
			if( fForce.Value == false)
			{
				if(__Global.__Current.g_config == null || __Global.__Current.g_config.cTemplateVersion >= 9)
					return;
			}

			logger = __Global.__Current.Logger();
			logger.LogIt(Strings.FormatString("UpdateDefaultTemplates START: Updating from template version {0} to {1} (fForce = {2})...", __Global.__Current.g_config.cTemplateVersion, 9, fForce.Value), default(int?));

			// Update the config version
			__Global.__Current.g_config.cTemplateVersion = 9;
			__Global.__Current.g_config.Commit();

			// Find all default templates using the user-visible name and ReadOnly as the tell-tell signs.
			// Update the body of each one.
			cmd = __Global.__Current.GetCmd("SELECT ixTemplate FROM Template WHERE fReadOnly = 1 AND sTemplate = ?", "S");
			cmd.SetParam(1, __Global.__Current.FB_8_DEFAULT_TEMPLATE_HEADLINE);
			rs = cmd.Execute();

			list = new ArrayList();
			while (!rs.EOF)
			{
				list.Add((int)rs["ixTemplate"].Value);
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);

			// Do autoupdate (have to reget an object)
			foreach (int ixTemp in list)
			{
				oTemplate = new CTemplate(null);
				oTemplate.Load(ixTemp);
				oTemplate.sBody = CDefaultTemplate.TemplateBody();

				// bypass the read-only check
				oTemplate.fIgnoreReadOnly = true;
				oTemplate.Commit();
			}

			logger = __Global.__Current.Logger();
			logger.LogIt(Strings.FormatString("UpdateDefaultTemplates FINISH: {0} template(s) updated.", list.Count), default(int?));
		}

		/// <summary>
		/// Make an array of all Templates from the database
		/// </summary>
		/// <param name="sConditions">Any additional where conditions for which templates to select</param>
		/// <param name="sOrderBy"> Ordering for which template is returned</param>
		/// <param name="fIncludeDeleted">Whether or not to include deleted Templates</param>
		/// <returns>An array of Templates in order requested</returns>
		internal static ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy, [Optional] bool? fIncludeDeleted)
		{
			CTemplate oTemplate				= null;
			ArrayList rgReturn					= null;

			if(sConditions == null)
				sConditions = "";
			if(sOrderBy == null)
				sOrderBy = "";
			if(fIncludeDeleted == null)
				fIncludeDeleted = false;

			oTemplate = new CTemplate(null);
			oTemplate.ListNow( fIncludeDeleted, sOrderBy, sConditions);

			rgReturn = InternalListArray(oTemplate);

			return rgReturn;
		}

		internal static ArrayList ListArray(CSelectQuery query)
		{
			CTemplate oTemplate				= null;
			ArrayList rgReturn					= null;

			oTemplate = new CTemplate(null);
			oTemplate.List(query);

			rgReturn = InternalListArray(oTemplate);

			return rgReturn;
		}

		private static ArrayList InternalListArray(CTemplate iterator)
		{
			ArrayList rgReturn				= null;
			CTemplate oTemplate				= null;
			ArrayList o2Return				= null;

			rgReturn = new ArrayList();

			// MoveNext has already loaded the row into the iterator. A fresh object is loaded from
			// the same current row so that each array entry is a separate instance.
			while(iterator.MoveNext())
			{
				oTemplate = new CTemplate(null);

				if ( oTemplate.LoadByRS(iterator.rsList) )
					rgReturn.Add(oTemplate);
			}

			o2Return = rgReturn;

			return o2Return;
		}

		internal static ObdaLor.DrataRa.Plugins.Entity.CTemplate WrapWithProxy(CTemplate entity)
		{
			ObdaLor.DrataRa.Plugins.Entity.CTemplate oWrappedEntity = null;

			oWrappedEntity = new ObdaLor.DrataRa.Plugins.Entity.CTemplate(entity, entity.IsReadable(), entity.IsWritable(), null);

			return oWrappedEntity;
		}
		internal RegExp TemplateVariableRegExp(string sAlias, [Optional] bool? fGlobal)
		{
			RegExp expRegExp;

			if(fGlobal == null)
				fGlobal = true;
			
			expRegExp = new RegExp();
			expRegExp.Global = fGlobal.Value;
			expRegExp.IgnoreCase = true;
			expRegExp.Pattern = __Global.__Current.EscapeForRegExp("$" + sAlias + "$");
			
			return expRegExp;
		}

		// Renders a placeholder supplied by a plugin.  A failing plugin is logged
		// and its placeholder renders as an empty string.
		internal string RenderIPluginPlaceholders(string sIdentifier, CWiki wiki, CWikiPage wikiPage, WikiRenderType nRenderType)
		{
			CWikiTemplatePlaceholder placeholder							= null;
			string sContent												= null;

			placeholder = PluginTemplatePlaceholders[sIdentifier];
			if ( placeholder == null )
				sContent = "";
			else
			{
				try
				{
					// Non-article renders give the plugin only the wiki and the headline, not the
					// page itself.
					if(nRenderType == WikiRenderType.NonArticle)
					{
						// non-article render
						sContent = placeholder.NonArticleRender(CWiki.WrapWithProxy(wiki), wikiPage.sHeadline);
					}
					else
					{
						// article render
						sContent = placeholder.ArticleRender(CWikiPage.WrapWithProxy(wikiPage), nRenderType);
					}
				}
				catch(System.Exception e)
				{
					// A failing plugin is recorded against its own ID, and the rest of the
					// template still renders.
					PluginErrors.Add(e, placeholder.ixPlugin);
					sContent = "";
				}
			}

			return sContent;
		}


        [ProxyRequireFunction("AssertCanReadWikiPage(wikipage)",
            "Requires that the current user be able to read the given wiki page.")]
        [ProxyRequireRead]
		public string FillTemplate(ObdaLor.DrataRa.Plugins.Entity.CWikiPage wikipage)
        {
            string result = null;

            result = FillWith(wikipage.inner);

            return result;
        }

		internal string FillWith(CWikiPage oWikiPage, [Optional] bool? fSearch, [Optional] string sBodyOverride, [Optional] WikiRenderType? nRenderType)
		{
			CWiki					oWiki					= null;
			CWikiPage				oWikiPageRoot			= null;

			string					sReturn					= null;
			bool					fArticleRender			= false;
			RegExp					expAllVars				= null;

			if (fSearch == null)
				fSearch = false;
			if (sBodyOverride == null)
				sBodyOverride = null;
			if (nRenderType == null)
				nRenderType = WikiRenderType.NonArticle;
							
			oWiki = new CWiki(oWikiPage.ixWiki);
			// The root page is null when the wiki does not load, and the home URL and home
			// headline renderers need it.
			oWikiPageRoot = oWiki.fLoaded ? __Global.__Current.LoadWikiPage(oWiki.ixWikiPageRoot) : null;

			sReturn = Html;

			// Any render type other than NonArticle counts as an article render for the built-in
			// placeholders. Plugins get the exact render type.
			fArticleRender = (nRenderType.Value != WikiRenderType.NonArticle);
			
			expAllVars = new RegExp();
			// The lazy quantifier stops each match at the nearest closing $. For example, "$a$b$"
			// matches "$a$" and leaves "b$". Only letters, digits and underscores may appear
			// between the dollars.
			expAllVars.Pattern = "\\$[a-zA-Z0-9_]+?\\$";
			expAllVars.Global = true;
			sReturn = expAllVars.Replace(sReturn, new Function<Match, string>(
				delegate(Match match)
				{
					// Remove leading and trailing $$
					string sAlias = match.Value;
					sAlias = sAlias.Substring(1, sAlias.Length - 2);
					
					string sPlaceholder = DictPlaceholderAliasesReversed[sAlias];
					Function<CWiki, CWikiPage, CWikiPage, bool, string> lambdaRender = null;

					string sRet = null;
					
					if ( sPlaceholder != null )
					{
						
						lambdaRender = DictPlaceholderLambdas[sPlaceholder];
						
						// The caller may supply the body to render in place of the page's own
						if ( sAlias == "body" && sBodyOverride != null)
							sRet = sBodyOverride;
						else if ( lambdaRender != null )
							sRet = lambdaRender(oWiki, oWikiPage, oWikiPageRoot, fArticleRender);
						else
							sRet = "";
					
					}
					else
					{
						// Anything else may be a placeholder supplied by a plugin
						sRet = RenderIPluginPlaceholders(sAlias, oWiki, oWikiPage, nRenderType.Value);
					}
				
					return sRet;
				}));
				
			return sReturn;
		}

		internal string RenderWikiViewLinks(CWikiView[] rgViews, CWikiPage oWikiPage)
		{
			StringBuilder html				= null;
			string sView					= null;
			string sReturn					= null;

			html = new StringBuilder("<ul class=\"wiki-page-browse-menu\">");

			// Determine if the current view is selected
			sView = __Global.__Current.UnicodeClean(__Global.__Current.Request["sView"]);

			foreach(CWikiView oWikiView in rgViews)
			{
				try
				{
					html.AppendFormat(
					"\n\t\t\t\t\t<li ixPriority={6}>" +
					"\n\t\t\t\t\t\t<a href=\"{0}\" class=\"{5}\">" +
					"\n\t\t\t\t\t\t\t<img src=\"{1}\" alt=\"{2}\" title=\"{3}\" />" +
					"\n\t\t\t\t\t\t\t{4}" +
					"\n\t\t\t\t\t\t</a>" +
					"\n\t\t\t\t\t</li>",
					HttpUtility.HtmlAttributeEncode(oWikiView.Url(oWikiPage.ixWiki)),
					HttpUtility.HtmlAttributeEncode(oWikiView.sIconUrl),
					HttpUtility.HtmlAttributeEncode(oWikiView.sId),
					HttpUtility.HtmlAttributeEncode(oWikiView.sName),
					__Global.__Current.UnicodeClean(oWikiView.sName),
					(sView == oWikiView.sId) ? "wiki-page-current" : "",
					oWikiView.ixPriority);
				}
				catch(System.Exception e)
				{
					PluginErrors.Add(e, oWikiView.ixPlugin);
				}
			}
			html.Append("</ul>");

			sReturn = html.ToString();
			return sReturn;
		}

		internal WasabiDictionary<string[]> DictPlaceholderAliases
		{
			get
			{
				WasabiDictionary<string[]> dictReturn = null;

				if ( !__DictPlaceholderAliases_dictAliases_inited )
				{
					__DictPlaceholderAliases_dictAliases = null;
					__DictPlaceholderAliases_dictAliases_inited = true;
				}

				if ( __DictPlaceholderAliases_dictAliases == null )
				{
					__DictPlaceholderAliases_dictAliases = new WasabiDictionary<string[]>();
					// Aliases are matched against the text between the dollar signs exactly.
					// FillWith does not change case, so templates must use these lowercase forms.
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.Headline)] = new string[]{"headline"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.Body)] = new string[]{"body"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.Url)] = new string[]{"url"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.HomeUrl)] = new string[]{"homeurl", "home_url"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.HomeHeadline)] = new string[]{"homeheadline", "home_headline"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.Search)] = new string[]{"search"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.RecentUrl)] = new string[]{"recenturl"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.LastModified)] = new string[]{"lastmodified"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.LastModifiedBy)] = new string[]{"lastmodified_by"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.SubscribeLink)] = new string[]{"subscribelink", "subscribe_link"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.SubscribeLinkTerse)] = new string[]{"subscribe_link_terse"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.RssLink)] = new string[]{"rsslink", "rss_link"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.RssUrl)] = new string[]{"rss_url"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.WikiName)] = new string[]{"wikiname", "wiki_name"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.WikiTagline)] = new string[]{"wikitagline", "wiki_tagline"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.Tags)] = new string[]{"tags_horizontal", "tags"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.TagsVertical)] = new string[]{"tags_vertical"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.RevisionNumber)] = new string[]{"revision_number"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.IncomingLinks)] = new string[]{"incoming_links"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.OutgoingLinks)] = new string[]{"outgoing_links"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.ArticleCommands)] = new string[]{"article_commands", "articlecommands"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.NewLink)] = new string[]{"new_link", "newlink"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.WikiPageCollectionLinks)] = new string[]{"wiki_page_collection_links", "wikipagecollectionlinks"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.WikiAttributeLinks)] = new string[]{"wiki_attribute_links", "wikiattributelinks"};
					__DictPlaceholderAliases_dictAliases[Conversion.CStr(TemplatePlaceholder.WikiRootLink)] = new string[]{"wiki_root_link", "wikirootlink"};
				}

				dictReturn = __DictPlaceholderAliases_dictAliases;

				return dictReturn;
		
			}
		}

		internal WasabiDictionary<string> DictPlaceholderAliasesReversed
		{
			get
			{
				string[] rgsPlaceholderAliases = null;
				string sPlaceholder = null;
				string sAlias = null;
				System.Collections.IEnumerator enumPlaceholders = null;
				string[] rgsAliases = null;
				System.Collections.IEnumerator enumAliases = null;
				WasabiDictionary<string> dictReturn = null;

				if ( !__DictPlaceholderAliasesReversed_dictAliasesReversed_inited )
				{
					__DictPlaceholderAliasesReversed_dictAliasesReversed = null;
					__DictPlaceholderAliasesReversed_dictAliasesReversed_inited = true;
				}

				if ( __DictPlaceholderAliasesReversed_dictAliasesReversed == null )
				{
					__DictPlaceholderAliasesReversed_dictAliasesReversed = new WasabiDictionary<string>();
					rgsPlaceholderAliases = DictPlaceholderAliases.Keys();

					enumPlaceholders = rgsPlaceholderAliases.GetEnumerator();

					while ( enumPlaceholders.MoveNext() )
					{
						sPlaceholder = (string)enumPlaceholders.Current;
						rgsAliases = DictPlaceholderAliases[sPlaceholder];

						enumAliases = rgsAliases.GetEnumerator();

						while ( enumAliases.MoveNext() )
						{
							sAlias = (string)enumAliases.Current;
							// Aliases are the keys here, so an alias listed under two placeholders
							// would map to the last one enumerated. Each alias must stay unique
							// across placeholders.
							__DictPlaceholderAliasesReversed_dictAliasesReversed[sAlias] = sPlaceholder;
						}
					}
				}

				dictReturn = __DictPlaceholderAliasesReversed_dictAliasesReversed;

				return dictReturn;
		
			}
		}

		internal WasabiDictionary<string> DictPlaceholderDescriptions
		{
			get
			{
				WasabiDictionary<string> dictReturn = null;

				if ( !__DictPlaceholderDescriptions_dictDescriptions_inited )
				{
					__DictPlaceholderDescriptions_dictDescriptions = null;
					__DictPlaceholderDescriptions_dictDescriptions_inited = true;
				}

				if ( __DictPlaceholderDescriptions_dictDescriptions == null )
				{
					__DictPlaceholderDescriptions_dictDescriptions = new WasabiDictionary<string>();
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.Headline)] = __Global.__Current.FB_TEMPLATE_CONTENT_HEADLINE;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.Body)] = __Global.__Current.FB_TEMPLATE_CONTENT_BODY;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.Url)] = __Global.__Current.FB_TEMPLATE_CONTENT_URL;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.HomeUrl)] = __Global.__Current.FB_TEMPLATE_CONTENT_HOME_URL;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.HomeHeadline)] = __Global.__Current.FB_TEMPLATE_CONTENT_HOME_HEADLINE;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.Search)] = __Global.__Current.FB_TEMPLATE_CONTENT_SEARCH;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.RecentUrl)] = __Global.__Current.FB_TEMPLATE_CONTENT_RECENTURL;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.LastModified)] = __Global.__Current.FB_TEMPLATE_CONTENT_LASTMODIFIED;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.LastModifiedBy)] = __Global.__Current.FB_TEMPLATE_CONTENT_LASTMODIFIED_BY;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.SubscribeLink)] = __Global.__Current.FB_TEMPLATE_CONTENT_SUBSCRIBE_LINK;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.SubscribeLinkTerse)] = __Global.__Current.FB_TEMPLATE_CONTENT_SUBSCRIBE_LINK_TERSE;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.RssLink)] = __Global.__Current.FB_TEMPLATE_CONTENT_RSS_LINK;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.RssUrl)] = __Global.__Current.FB_TEMPLATE_CONTENT_RSS_URL;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.WikiName)] = __Global.__Current.FB_TEMPLATE_CONTENT_WIKI_NAME;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.WikiTagline)] = __Global.__Current.FB_TEMPLATE_CONTENT_WIKI_TAGLINE;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.Tags)] = __Global.__Current.FB_TEMPLATE_CONTENT_TAGS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.TagsVertical)] = __Global.__Current.FB_TEMPLATE_CONTENT_TAGS_VERTICAL;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.RevisionNumber)] = __Global.__Current.FB_TEMPLATE_CONTENT_REVISION_NUMBER;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.IncomingLinks)] = __Global.__Current.FB_TEMPLATE_CONTENT_INCOMING_LINKS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.OutgoingLinks)] = __Global.__Current.FB_TEMPLATE_CONTENT_OUTGOING_LINKS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.WikiPageCollectionLinks)] = __Global.__Current.FB_TEMPLATE_CONTENT_WIKI_PAGE_COLLECTION_LINKS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.WikiAttributeLinks)] = __Global.__Current.FB_TEMPLATE_CONTENT_WIKI_ATTRIBUTE_LINKS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.NewLink)] = __Global.__Current.FB_TEMPLATE_CONTENT_NEW_LINK;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.ArticleCommands)] = __Global.__Current.FB_TEMPLATE_CONTENT_ARTICLE_COMMANDS;
					__DictPlaceholderDescriptions_dictDescriptions[Conversion.CStr(TemplatePlaceholder.WikiRootLink)] = __Global.__Current.FB_TEMPLATE_CONTENT_WIKI_ROOT_LINK;
				}

				dictReturn = __DictPlaceholderDescriptions_dictDescriptions;

				return dictReturn;
		
			}
		}

		internal WasabiDictionary<Function<CWiki, CWikiPage, CWikiPage, bool, string>> DictPlaceholderLambdas
		{
			get
			{
				WasabiDictionary<Function<CWiki, CWikiPage, CWikiPage, bool, string>> dictReturn = null;

				if ( !__DictPlaceholderLambdas_dictLambdas_inited )
				{
					__DictPlaceholderLambdas_dictLambdas = null;
					__DictPlaceholderLambdas_dictLambdas_inited = true;
				}

				if ( __DictPlaceholderLambdas_dictLambdas == null )
				{
					__DictPlaceholderLambdas_dictLambdas = new WasabiDictionary<Function<CWiki, CWikiPage, CWikiPage, bool, string>>();
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.Headline)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.UnicodeClean(oWikiPage.PrettyHeadline);
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.Body)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = oWikiPage.BodyForView;
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.Url)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.HtmlAttributeEncode(oWikiPage.URL()) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.HomeUrl)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.HtmlAttributeEncode(oWikiPageRoot.URL());
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.HomeHeadline)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.UnicodeClean(oWikiPageRoot.PrettyHeadline);
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.Search)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.Response.PictureOf(new Sub<int>(CWikiEditor.WikiSearchBox), oWiki.ixWiki);
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.RecentUrl)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.HtmlAttributeEncode(oWiki.URLRecentChanges());
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.LastModified)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							// Outside an article there is no page revision, so the current time is
							// shown.
							sRet = fArticleRender ? __Global.__Current.CTZsDateFromUTC(oWikiPage.dtLatestRevision) : __Global.__Current.CTZsDateFromUTC(Dates.UTCNow());
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.LastModifiedBy)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							CRevision oRevision				= null;
						
							if(fArticleRender)
							{
								oRevision = new CRevision();
								if(oRevision.Load(oWikiPage.ixRevision))
								{
									sRet = oRevision.Editor;
								}
								else
								{
									sRet = __Global.__Current.FB_DRATARA;
								}
							}
							else
							{
								sRet = __Global.__Current.FB_DRATARA;
							}
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.SubscribeLink)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.SubscribeLinkContent("view", oWikiPage.ixWikiPage, false, null) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.SubscribeLinkTerse)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.SubscribeLinkContent("view", oWikiPage.ixWikiPage, false, true) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.RssLink)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.Response.PictureOf(new Sub<string, string, string>(__Global.__Current.RSSTextIcon), CWikiPage.RssUrl(oWikiPage.ixWikiPage), __Global.__Current.FB_RSS_WIKI_TITLE, null) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.RssUrl)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? CWikiPage.RssUrl(oWikiPage.ixWikiPage) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.WikiName)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = __Global.__Current.UnicodeClean(oWiki.sWiki);
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.WikiTagline)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = oWiki.sTagLineHTML;
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.Tags)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.Response.PictureOf(new Sub<string[], bool, bool?, bool?, string, string, int?, bool?>(__Global.__Current.TagWidget), oWikiPage.ListTagsAsArray(), true, null, null, null, null, oWiki.ixWiki, null) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.TagsVertical)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.Response.PictureOf(new Sub<string[], bool, bool?, bool?, string, string, int?, bool?>(__Global.__Current.TagWidget), oWikiPage.ListTagsAsArray(), true, false, null, null, null, oWiki.ixWiki, null) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.RevisionNumber)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? Conversion.CStr(oWikiPage.nRevision) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.IncomingLinks)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.Response.PictureOf(new Sub<CWikiPage>(__Global.__Current.ShowInboundWikiPagesAndCases), oWikiPage) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.OutgoingLinks)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = fArticleRender ? __Global.__Current.Response.PictureOf(new Sub<CWikiPage>(__Global.__Current.ShowOutboundWikiPagesAndCases), oWikiPage) : "";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.ArticleCommands)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						string sTemp = null;
						WasabiDictionary<string> pHTML = null;
						string sSubscribe = null;
						string sRSS = null;
						
						// Readers without access get nothing, not a list of controls. The format
						// indices run in reverse, so the list shows the star first and the view
						// link last.
						if( !oWikiPage.CanRead())
						{
							sRet = "";
						}
						else
						{
							sTemp = "";
							pHTML = __Global.__Current.CreateArticleBarLinks(oWikiPage.HasDraft());

							sSubscribe = fArticleRender ? __Global.__Current.SubscribeLinkContent("view", oWikiPage.ixWikiPage, false, true) : "";
							sRSS = __Global.__Current.Response.PictureOf(new Sub<string>(__Global.__Current.RSSIcon), CWikiPage.RssUrl(oWikiPage.ixWikiPage));
	
							sRet = string.Format("<ul id=\"wiki-page-controls\" class=\"HideFromNonArticlePages\">" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-star\">{6}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-rss\">{5}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-subscribe\">{4}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-info\">{3}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-history\">{2}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-edit\">{1}</li>" +
						"\n\t\t\t\t\t\t<li class=\"wiki-page-control-view\">{0}</li>" +
						"\n\t\t\t\t\t</ul> ", pHTML["view"], pHTML["edit"], pHTML["history"], pHTML["info"], sSubscribe, sRSS, oWikiPage.GetFavoritesIconHtml());
						}
					
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.NewLink)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							// The link appears only for a loaded wiki the current user can write
							// to.
							if(oWiki.fLoaded && oWiki.CanWrite())
							{
								sRet = "<a href=\"default.asp?" + __Global.__Current.EncodedProtectedUrlPre("preWikiNewPage") + "&amp;ixWikiPageParent=" +
									oWikiPage.ixWikiPage + "&amp;ixWiki=" + oWiki.ixWiki + "\">" + __Global.__Current.FB_NEW_ARTICLE + "</a>";
							}
							else
							{
								sRet = "";
							}
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.WikiRootLink)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							// The visible name is shortened to 25 characters. The full name stays
							// in the title attribute.
							sRet = "<a href=\"" + oWiki.URL() + "\" class=\"wikiRootLink\" title=\"" +
								HttpUtility.HtmlAttributeEncode(oWiki.sWiki) + "\">" + __Global.__Current.Ellide(oWiki.sWiki, 25, true) +
								"<span>&nbsp;</span></a>";
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.WikiPageCollectionLinks)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = RenderWikiViewLinks(CWikiViewIndex.GetWikiViews(WikiViewType.PageCollection), oWikiPage);
						
						return sRet;
						};
					__DictPlaceholderLambdas_dictLambdas[Conversion.CStr(TemplatePlaceholder.WikiAttributeLinks)] = delegate (CWiki oWiki,CWikiPage oWikiPage,CWikiPage oWikiPageRoot,bool fArticleRender){string sRet = null;
						
							sRet = RenderWikiViewLinks(CWikiViewIndex.GetWikiViews(WikiViewType.Attribute), oWikiPage);
						
						return sRet;
						};
				}

				dictReturn = __DictPlaceholderLambdas_dictLambdas;

				return dictReturn;
		
			}
		}

		internal WasabiDictionary<CWikiTemplatePlaceholder> PluginTemplatePlaceholders
		{
			get
			{
				CPlugin[] rgPlugins = null;
				CPlugin plugin = null;
				System.Collections.IEnumerator enumPlugins = null;
				IPluginWikiTemplatePlaceholder pluginPlaceholder = null;
				CWikiTemplatePlaceholder placeholder = null;
				System.Collections.IEnumerator enumPlaceholders = null;
				WasabiDictionary<CWikiTemplatePlaceholder> dictReturn = null;

				// Like the other placeholder dictionaries, this is built once per CTemplate
				// instance on first use, not shared between instances.
				if ( !__PluginTemplatePlaceholders_dictPlaceholders_inited )
				{
					__PluginTemplatePlaceholders_dictPlaceholders = null;
					__PluginTemplatePlaceholders_dictPlaceholders_inited = true;
				}

				if ( __PluginTemplatePlaceholders_dictPlaceholders == null )
				{
					__PluginTemplatePlaceholders_dictPlaceholders = new WasabiDictionary<CWikiTemplatePlaceholder>();
					rgPlugins = __Global.__Current.PluginCache(null, null).PluginsForInterface("IPluginWikiTemplatePlaceholder");

					enumPlugins = rgPlugins.GetEnumerator();

					while ( enumPlugins.MoveNext() )
					{
						plugin = (CPlugin)enumPlugins.Current;
					
						// If a plugin fails partway, the placeholders it already added stay
						// registered. The other plugins are still read.
						try
						{
							pluginPlaceholder = (IPluginWikiTemplatePlaceholder)plugin.Instance;

							enumPlaceholders = pluginPlaceholder.WikiTemplatePlacehoders().GetEnumerator();

							while ( enumPlaceholders.MoveNext() )
							{
								placeholder = (CWikiTemplatePlaceholder)enumPlaceholders.Current;
								placeholder.ixPlugin = plugin.ixPlugin;
								// Each placeholder object is sponsored so that it stays reachable
								// across the remoting boundary while this dictionary holds it.
								__Global.__Current.RemotingSponsor(null).Sponsor(placeholder);

								// Placeholders are keyed by sId, so a later plugin with the same
								// ID replaces an earlier one.
								__PluginTemplatePlaceholders_dictPlaceholders[placeholder.sId] = placeholder;
							}
						}
						catch(System.Exception e)
						{
							// Log the exception as an exception to the user and continue processing the
							// rest of the plugins - this one is corrupt.
							PluginErrors.Add(e, plugin.ixPlugin);
						}
					}
				}

				dictReturn = __PluginTemplatePlaceholders_dictPlaceholders;

				return dictReturn;
		
			}
		}
	}
}
