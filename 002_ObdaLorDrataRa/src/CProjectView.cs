using System;
using Wasabi.Runtime;
using System.Collections;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
namespace ObdaLor.DrataRa {
	/// <summary>
	/// Active record for one ProjectView row, which holds one person's last chart settings for one
	/// project; ixProjectView of -1 means the row is not yet in the database.
	/// </summary>
	[CodeGenerator("ActiveRecord","ProjectView")]
	internal class CProjectView
	{
		/* Constructors */
		
		internal CProjectView( [System.Runtime.InteropServices.Optional] int? ixProjectView, [System.Runtime.InteropServices.Optional] RecordSet rs ) 
		{
			// With neither an id nor a recordset the object stays empty with ixProjectView -1, so
			// a later Commit inserts a new row.
			if (!ixProjectView.HasValue)
				ixProjectView = -1;
			
			if( rs == null )
				rs = null;
			
			// A supplied recordset wins over the id: its current row is loaded and the id argument
			// is ignored.
			if( rs != null )
			{
				Load( rs );
			}
			else
			{
				if( ixProjectView.Value != -1 )
				{
					Load( ixProjectView.Value );
				}
			}
		}

		/* Public Properties */

		/// <summary>
		/// integer (Ix)
		/// </summary>
		public int ixProjectView
		{
			get 
			{
				return m_ixProjectView;
			}
			set 
			{
				m_ixProjectView = value;
			}
		}

		/// <summary>
		/// integer
		/// </summary>
		public int ixPerson
		{
			get 
			{
				return m_ixPerson;
			}
			set 
			{
				m_ixPerson = value;
			}
		}

		/// <summary>
		/// integer
		/// </summary>
		public int ixProject
		{
			get 
			{
				return m_ixProject;
			}
			set 
			{
				m_ixProject = value;
			}
		}

		/// <summary>
		/// integer
		/// </summary>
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

		/// <summary>
		/// integer
		/// </summary>
		public int ixPriority
		{
			get 
			{
				return m_ixPriority;
			}
			set 
			{
				m_ixPriority = value;
			}
		}

		/// <summary>
		/// integer
		/// </summary>
		public int nGraphType
		{
			get 
			{
				return m_nGraphType;
			}
			set 
			{
				m_nGraphType = value;
			}
		}

		public bool fLoaded
		{
			get 
			{
				return m_fLoaded;
			}
			set
			{
				m_fLoaded = value;
			}
		}

		internal bool EOF
		{
			get 
			{
				bool __EOF = false;
				// With no list open this reports end of list, so callers can test EOF before List
				// without a null check.
				__EOF = true;
				if( rsList == null ) {}
				else
					__EOF = rsList.EOF;
				return __EOF;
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

		/* Public Methods */

		public bool LoadByPersonAndProject( int ixPerson, int ixProject )
		{
			CCmd cmd = null;
			int ixProjectView = 0;
			RecordSet rs = null;
			bool fLoaded = false;
		
			fLoaded = false;

			// Looks up only the key, then loads through Load(int) so every field is read the same
			// way as elsewhere.
			cmd = __Global.__Current.GetCmd("SELECT ixProjectView FROM ProjectView WHERE ixPerson = ? AND ixProject = ?","II");
			cmd.SetParam(1,ixPerson);
			cmd.SetParam(2,ixProject);
			ixProjectView = 0;
			rs = cmd.Execute();
			if( !rs.EOF )
				ixProjectView = (int)(rs["ixProjectView"].Value);
			__Global.__Current.CloseRS( ref rs );
			
			// An unmatched person/project pair leaves the object untouched and returns false, so
			// the caller can still fill it in and insert it.
			if( ixProjectView > 0 )
				fLoaded = Load(ixProjectView);

			return fLoaded;
		}

		/// <summary>
		/// Replaces an unknown graph type before the record is committed.
		/// </summary>
		/// <returns>bool</returns>
		private bool ActiveRecord_BeforeCommit()
		{
			bool success = false;

			success = false;
			
			// Only values above 6 are replaced; zero and negative graph types pass through
			// unchanged. For example 9 is stored as 2.
			if( nGraphType > 6 ) //make sure that they don't update with a nonsense graph type
				nGraphType = 2;

			success = true;

			return success;
		}

		/// <summary>
		/// Adds the select-fields (and dependancies) in this active record's class to a query.
		/// </summary>
		/// <param name="query">
		/// The query to modify (by reference)
		/// </param>
		internal void FillQuery( CSelectQuery query )
		{
			//base table of query must be "ProjectView"
			if( query.BaseTable != "ProjectView" )
			{
				// The select list names columns as ProjectView.x, so any other base table would
				// produce a query that cannot bind.
				throw new ArgumentException("Base table of query must be \"ProjectView\"");
			}

			query.AddSelect("ProjectView.ixProjectView AS ixProjectView");
			query.AddSelect("ProjectView.ixPerson AS ixPerson");
			query.AddSelect("ProjectView.ixProject AS ixProject");
			query.AddSelect("ProjectView.ixFixFor AS ixFixFor");
			query.AddSelect("ProjectView.ixPriority AS ixPriority");
			query.AddSelect("ProjectView.nGraphType AS nGraphType");
		}

		/// <summary>
		/// Gets a simple SELECT-only query for this active record, including any convenience joins.
		/// </summary>
		/// <returns>
		/// The query
		/// </returns>
		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery query = null;
			CSelectQuery __query = null;

			query = new CSelectQuery("ProjectView");

			FillQuery( query );

			__query = query;
			return __query;
		}

		/// <summary>
		/// Load the record identified by the primary key.
		/// </summary>
		/// <param name="ixProjectView">
		/// integer (int)
		/// </param>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		internal bool Load( int ixProjectView )
		{
			Error err = new Error();

			int __ixProjectView = 0;
			CSelectQuery query = null;
			CCmd cmd = null;
			RecordSet rs = null;
			bool fQuery = false;
			bool __Load = false;

			try {
				__Load = false;

				__ixProjectView = ixProjectView;
				// An id of -1 means take the id from the request field ixProjectView instead.
				if( __ixProjectView == -1 )
					__ixProjectView = __Global.__Current.IntRequest("ixProjectView");

				// If no id is found, rs stays null, Load(rs) then returns false, and fLoaded is
				// cleared.
				if( __ixProjectView != -1 && Information.IsNumeric(__ixProjectView) )
				{
					query = GetSelectQuery();
					query.AddWhere("ProjectView.ixProjectView = @PROJECTVIEW_ixProjectView");
					query.SetParam("PROJECTVIEW_ixProjectView",__ixProjectView,"I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					fQuery = true;
				}

				__Load = Load( rs );
			}finally{
				// Only a recordset opened here is closed; when no query ran there is nothing to
				// release.
				if( fQuery )
					__Global.__Current.CloseRS(ref rs);
			}
			return __Load;
		}
		

		/// <summary>
		/// Load the first row from a recordset into the current object instance (for internal use only).
		/// </summary>
		/// <param name="rs">
		/// RecordSet (ADODB.Recordset)
		/// </param>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		internal bool Load( RecordSet rs )
		{
			bool __Load = false;
			__Load = false;
			if( rs != null )
			{
				if( !rs.EOF )
				{
					// The key column is converted directly, while the other columns go through
					// NullToZero, so a null in them loads as 0.
					ixProjectView = Conversion.CLng(rs["ixProjectView"].Value);
					ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					ixProject = __Global.__Current.NullToZero(rs["ixProject"]);
					ixFixFor = __Global.__Current.NullToZero(rs["ixFixFor"]);
					ixPriority = __Global.__Current.NullToZero(rs["ixPriority"]);
					nGraphType = __Global.__Current.NullToZero(rs["nGraphType"]);
					// Every column of the row, including joined or extra columns, is copied into
					// dictQueryFields for QueryField.
					LoadQueryFields( rs );

					__Load = true;
					fLoaded = true;
				}
				else
					fLoaded = false;
			}
			else
				fLoaded = false;
			return __Load;
		}

		/// <summary>
		/// Commit the object to the database.
		/// </summary>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		[ProxyRequireWrite]
		[ProxyForceReload]
		public bool Commit() 
		{
			return this.Commit(CacheClear.All);
		}
		
		internal bool Commit(CacheClear nCacheClearLevel) 
		{
			bool __Commit = false;
			CCmd cmd = null;
			RecordSet rs = null;
			string sError = null;
			bool __fooTestFlag__ = false;
			
			// Accepts only a positive id (update) or -1 (insert); 0 and other negatives throw
			// before any database work.
			if( Conversion.CLng(ixProjectView) < 1 && Conversion.CLng(ixProjectView) != -1 )
			{
				throw new System.ArgumentOutOfRangeException("ixProjectView must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			__fooTestFlag__ = false;
			
				__Commit = false;

				// The hook may rewrite nGraphType, so it must run before the values are copied
				// into the recordset.
				if( !this.ActiveRecord_BeforeCommit() )
					return __fooTestFlag__;

				// The same keyed select serves both cases; with -1 it matches no row, and AddNew
				// appends to the empty keyset.
				cmd = __Global.__Current.GetCmd("SELECT * FROM ProjectView WHERE ixProjectView = ?","I");
				cmd.SetParam(1,ixProjectView);		
				rs = cmd.ExecuteKeyset();
				
				if( Conversion.CLng(ixProjectView) == Conversion.CLng(-1) )
				{						
					rs.AddNew();
					
					// __Commit here only marks an insert, so the new key is read back after the
					// update.
					__Commit = true;
				}
				else
				{
					if( rs.EOF )
					{
						// The recordset is closed before the throw because nothing else releases
						// it on this path.
						__Global.__Current.CloseRS( ref rs );
						sError = String.Format("ixProjectView={0} does not exist.", ixProjectView);
						throw new System.ArgumentOutOfRangeException(sError);
					}
				}
				
				rs["ixPerson"].Value = ixPerson;
				rs["ixProject"].Value = ixProject;
				rs["ixFixFor"].Value = ixFixFor;
				rs["ixPriority"].Value = ixPriority;
				rs["nGraphType"].Value = nGraphType;
				__Global.__Current.UpdateRS( rs, nCacheClearLevel );
				if( __Commit )
				{
					// The generated key is copied back so that a second Commit updates this row
					// instead of inserting again.
					ixProjectView = __Global.__Current.GetJustInsertedIx(rs, "ixProjectView");
				}
				__Global.__Current.CloseRS( ref rs );

				__fooTestFlag__ = true;
			
			return __fooTestFlag__;
		}
		
		/// <summary>
		/// Delete the object from the database.
		/// </summary>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		[ProxyRequireWrite]
		public bool Delete() 
		{
			CCmd cmd = null;
			bool __Delete = false;
			
			__Delete = false;
			
			cmd = __Global.__Current.GetCmd("DELETE FROM ProjectView WHERE ixProjectView = ?","I");
			cmd.SetParam(1,ixProjectView);
			cmd.ExecuteNonQuery();
			
			// Returns false even after the delete has run.
			return __Delete;
		}

		/* Iterator methods */
		/// <summary>
		/// List all objects in a filtered condition.
		/// </summary>
		/// <param name="sConditions">
		/// <para>String (VBString) (default: "") (named optional)</para>
		/// The constraints placed on the query. Make sure to be specific when naming fields because the query joins in other table names which have field names that may overlap.
		/// </param>
		/// <param name="sOrderBy">
		/// <para>String (VBString) (default: "") (named optional)</para>
		/// </param>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		internal bool List( [System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] string sOrderBy ) 
		{
			bool __List = false;
			
			if( null == (object)sConditions )
				sConditions = "";
			if( null == (object)sOrderBy )
				sOrderBy = "";
			
			// ListNow takes order-by first, so the arguments are swapped here on purpose.
			__List = ListNow( sOrderBy, sConditions, (CNamedQueryParam[])null, (int?)null );
			return __List;
		}

		/// <summary>
		/// List all objects returned by a query.
		/// </summary>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		internal bool List(CSelectQuery query)
		{
			bool __List = false;

			__List = InternalList( query.GetCommand().Execute() );

			return __List;
		}

		internal bool ListNow( [System.Runtime.InteropServices.Optional] string sOrderBy, [System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] CNamedQueryParam[] rgNamedParams, [System.Runtime.InteropServices.Optional] int? cLimit )
		{
			CSelectQuery query = null;
			CNamedQueryParam param = null;
			IEnumerator rg_ITER_1 = null;
			bool fList = false;
			
				if( null == (object)sOrderBy )
					sOrderBy = "";

				if( null == (object)sConditions )
					sConditions = "";
				if( null == rgNamedParams )
					rgNamedParams = null;

				if( !cLimit.HasValue )
					cLimit = -1;
					
				fList = false;
				
				query = GetSelectQuery();
				// A limit of zero or less, including the default -1, means no row limit.
				if( cLimit.Value > 0 )
					query.Limit = cLimit.Value;
				if( Strings.Len(sConditions) > 0 )
					query.AddWhere(sConditions);
				if( Strings.Len(sOrderBy) > 0 )
					query.AddOrderBy(sOrderBy);
				if( rgNamedParams != null ) {
					rg_ITER_1 = ((ICollection)rgNamedParams).GetEnumerator();
					while( rg_ITER_1.MoveNext() ) {
						param = (CNamedQueryParam)rg_ITER_1.Current;
						query.SetParam(param);
					}
				}
					
				fList = List( query );
			
			return fList;
		}

		/// <summary>
		/// returns # of matches
		/// </summary>
		/// <param name="query">
		/// <para>CSelectQuery (default: Nothing) (named optional)</para>
		/// </param>
		/// <returns>
		/// int
		/// </returns>
		internal int Count( [System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] CSelectQuery query ) 
		{
			int __Count = 0;
			
			if( null == (object)sConditions )
				sConditions = "";
			if( null == query )
				query = GetSelectQuery();
			
			if( Strings.Len(sConditions) > 0 )
				query.AddWhere(sConditions);
			
			__Count = query.Count();
			
			return __Count;
		}

		/// <summary>
		/// Internal list iterator method.
		/// </summary>
		/// <param name="rs">
		/// RecordSet (ADODB.Recordset)
		/// </param>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		private bool InternalList( RecordSet rs )
		{
			bool __List = false;
			rsList = rs;
			// The cursor already sits on the first row, so the first MoveNext must not advance it.
			bBeforeFirstItem = true;
			__List = true;
			return __List;
		}

		/// <summary>
		/// Need to call this before doing anything else after a call to List().
		/// </summary>
		/// <returns>
		/// Boolean (VBBoolean)
		/// </returns>
		internal bool MoveNext()
		{
			bool __MoveNext = false;
			__MoveNext = false;
			if( rsList == null ) {}
			else
			{
				if( !rsList.EOF )
				{
					if( bBeforeFirstItem )
					{
						bBeforeFirstItem = false;
					}
					else
					{
						rsList.MoveNext();
					}
					// Rows that fail to load are skipped rather than ending the list.
					for(;(!(rsList.EOF));rsList.MoveNext() )
					{
						if( Load(rsList) )
						{
							__MoveNext = true;
							return __MoveNext;
						}
					}
				}
				// Reaching the end closes the recordset and sets rsList to null, so EOF reports
				// true afterwards.
				__Global.__Current.CloseRS( ref rsList );
			}
			return __MoveNext;
		}

		/// <summary>
		/// Closes the list (resets internal variables). Call if leaving a list before calling MoveNext() on its end.
		/// </summary>
		internal void CloseList()
		{
			__Global.__Current.CloseRS( ref rsList );
		}

		/// <summary>
		/// Loads all query-generated information from a recordset into the dictQueryFields member.
		/// </summary>
		/// <param name="rs">
		/// a recordset
		/// </param>
		internal void LoadQueryFields( RecordSet rs )
		{
			Field field = default( Field );
			IEnumerator rg_ITER_1 = null;

			dictQueryFields = new WasabiDictionary<object>();

			rg_ITER_1 = ((IEnumerable)rs.Fields).GetEnumerator();
			while( rg_ITER_1.MoveNext() ) {
				field = (Field)rg_ITER_1.Current;
				// Keys are lower-cased so that QueryField lookups ignore case.
				dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
			}
		}

		/// <summary>
		/// Loads all query-generated information from a dictionary into the dictQueryFields member.
		/// </summary>
		/// <param name="dict">
		/// a dictionary
		/// </param>
		internal void LoadQueryFields( IDictionary dict )
		{
			DictionaryEntry field = default( DictionaryEntry );
			IEnumerator rg_ITER_1 = null;
			dictQueryFields = new WasabiDictionary<object>();

			rg_ITER_1 = ((ICollection)dict).GetEnumerator();
			while( rg_ITER_1.MoveNext() ) {
				field = (DictionaryEntry)rg_ITER_1.Current;
				dictQueryFields[Strings.LCase(Conversion.CStr(field.Key))] = field.Value;
			}
		}

		[ProxyRequireIgnore]
		public object QueryField( string sFieldName )
		{
			return dictQueryFields[Strings.LCase(sFieldName)];
		}

		/* Static members */

		/// <summary>
		/// Creates or updates the current user's view settings for the project of a fix-for
		/// </summary>
		/// <param name="nGraphType">
		/// integer (Int)
		/// </param>
		/// <param name="ixFixFor">
		/// integer (Int)
		/// </param>
		/// <param name="ixPriority">
		/// integer (Int)
		/// </param>
		public static void RecordView( int nGraphType, int ixFixFor, int ixPriority )
		{
			CFixFor fixfor = null;
			CProjectView projectview = null;

			fixfor = __Global.__Current.GetCachedFixFor(ixFixFor);
			if( fixfor != null )
			{
				// Loads any row the user already has for the project; if none exists, the object
				// stays at -1 and Commit inserts one.
				projectview = new CProjectView( null, null );
				projectview.LoadByPersonAndProject( __Global.__Current.GetPersonID(), fixfor.ixProject );

				// Person and project are set after the load so that a new row still gets them.
				projectview.ixPerson = __Global.__Current.GetPersonID();
				projectview.ixProject = fixfor.ixProject;
				projectview.nGraphType = nGraphType;
				projectview.ixFixFor = ixFixFor;
				projectview.ixPriority = ixPriority;

				// Nothing happens when the fix-for is unknown; otherwise each call writes one row
				// per person and project.
				projectview.Commit();
			}
		}


		/// <summary>
		///  List all objects in a filtered condition.
		/// </summary>
		/// <param name="sConditions">
		/// SQL Query of the WHERE Condition to ProjectView, used to filter returned recordset
		/// </param>
		/// <param name="sOrderBy">
		/// SQL Query of the ORDER BY CONDITION. Sorts records of ProjectView. 
		/// </param>
		internal static ArrayList ListArray( [System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] string sOrderBy )
		{
			CProjectView iter = null;
			ArrayList rgProjectView = null;
			
			if( null == (object)sConditions )
				sConditions = "";
			if( null == (object)sOrderBy )
				sOrderBy = "";

			iter = new CProjectView( null, null );
			iter.ListNow( sOrderBy, sConditions );
			
			rgProjectView = InternalListArray(iter);
			
			return rgProjectView;
		}

		internal static ArrayList ListArray( CSelectQuery query )
		{
			CProjectView iter = null;
			ArrayList rgProjectView = null;
			
			iter = new CProjectView( null, null );
			iter.List(query);
			
			rgProjectView = InternalListArray(iter);
			
			return rgProjectView;
		}

		private static ArrayList InternalListArray( CProjectView iterator )
		{
			ArrayList __list = null;
			CProjectView tempProjectView = null;
			ArrayList projectProjectView = null;
			
			__list = new ArrayList();
			while( iterator.MoveNext() )
			{
				tempProjectView = new CProjectView( null, null );
				// Each row goes into a fresh object, because the iterator object is overwritten on
				// every step.
				if( tempProjectView.Load( iterator.rsList ) )
				{
					__list.Add(tempProjectView);
				}
			}
			projectProjectView = __list;
			
			return projectProjectView;
		}

		/* Private Members */

		[ProxyRequireNone][ProxyReadOnly]
		private int m_ixProjectView = -1;
		private int m_ixPerson = 0;
		private int m_ixProject = 0;
		private int m_ixFixFor = 0;
		private int m_ixPriority = 0;
		private int m_nGraphType = 0;
		[@NonSerialized][XmlNonSerialized] private bool m_fLoaded = false;
		[@NonSerialized][XmlNonSerialized] private RecordSet rsList = null;
		[@NonSerialized][XmlNonSerialized] private bool bBeforeFirstItem = true;
		[@NonSerialized][XmlNonSerialized] private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();
	}
}
