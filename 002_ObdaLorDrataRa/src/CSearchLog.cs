/*
 * Wraps the SearchLog table as an active record: an instance holds one row's four columns. It
 * loads them by id or from a positioned RecordSet, and Commit writes them back, inserting when the
 * id is -1 and updating otherwise. The same instance can act as a cursor: List and ListNow open a
 * query into rsList, and each MoveNext loads the next row into the instance's own fields.
 * ListArray drives such a cursor to build separate loaded instances. GetRecentSearches returns the
 * current person's distinct search strings, newest first.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

#pragma warning disable 649
namespace ObdaLor.DrataRa
{
	[CodeGenerator("ActiveRecord", "SearchLog")]
	internal class CSearchLog
	{
#region Data Members
		[ProxyRequireNone]
		[ConvertToProperty]
		[ProxyReadOnly]
		int m_ixSearchLog = -1;
		[ConvertToProperty]
		int m_ixPerson = -1;
		[ConvertToProperty]
		string m_sSearchFor = "";
		[ConvertToProperty]
		int m_nLogType = 0;
		[@NonSerialized]
		[XmlNonSerialized]
		bool m_fLoaded = false;
		[System.NonSerialized]
		[XmlNonSerialized]
		Wasabi.Runtime.ADO.RecordSet rsList = null;
		[System.NonSerialized]
		[XmlNonSerialized]
		bool bBeforeFirstItem = true;
		[@NonSerialized]
		[ConvertToProperty]
		[XmlNonSerialized]
		WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();
#endregion

		/// <summary>
		/// A record set takes precedence and its current row is loaded; otherwise an id other than
		/// -1 is loaded from the database; with neither, the instance stays empty with id -1.
		/// </summary>
		internal CSearchLog([Optional] int? ixSearchLog, [Optional] RecordSet rs) 
		{
			if (!ixSearchLog.HasValue)
				ixSearchLog = -1;

			if (null == rs) rs = null;

			if (rs != null)
				Load(rs);
			else if (ixSearchLog != -1)
				Load(ixSearchLog.Value);
		}

#region Properties
		public int ixSearchLog
		{
			get					{	return m_ixSearchLog;  }
			set					{	m_ixSearchLog = value; }
		}
		public int ixPerson
		{
			get					{	return m_ixPerson;  }
			set					{	m_ixPerson = value; }
		}
		public string sSearchFor
		{
			get					{	return m_sSearchFor;  }
			set					{	m_sSearchFor = value; }
		}
		public int nLogType
		{
			get					{	return m_nLogType;  }
			set					{	m_nLogType = value; }
		}
		public bool fLoaded
		{
			get
			{
				bool retval = false;
				retval = m_fLoaded;

				return retval;
			}
			set					{	m_fLoaded = value; }
		}
		/// <summary>
		/// Reports true when no list is open, so a fresh instance starts at end of list.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool retval = false;
				retval = true;

				if (rsList != null)
					retval = rsList.EOF;

				return retval;
			}
		}
		internal WasabiDictionary<object> dictQueryFields
		{
			get					{	return m_dictQueryFields;  }
			set					{	m_dictQueryFields = value; }
		}
#endregion
		
		/// <summary>
		/// Groups rows by search text and orders the groups by their highest ixSearchLog, so each
		/// string appears once, most recently logged first. The MySQL branch aliases that maximum
		/// as sort and orders by the alias. Example: with nLimit 5 and three distinct strings, the
		/// loop stops at EOF with ix 2, and the array is trimmed to 3 entries.
		/// </summary>
		internal string[] GetRecentSearches([Optional] int? nLimit)
		{
			string sql = null;
			CCmd cmd = null;
			RecordSet rs = null;
			int ix = 0;
			string[] results = null;
			string[] retval = null;

			if (!nLimit.HasValue)
				nLimit = 5;

			if (__Global.__Current.g_fMySQL)
				sql = "SELECT sSearchFor, MAX(ixSearchLog) AS sort FROM SearchLog WHERE ixPerson = ? GROUP BY sSearchFor ORDER BY sort DESC;";
			else
				sql = "SELECT sSearchFor FROM SearchLog WHERE ixPerson = ? GROUP BY sSearchFor ORDER BY MAX(ixSearchLog) DESC";

			cmd = __Global.__Current.GetCmd(sql, "I");
			cmd.SetParam(1, __Global.__Current.GetPersonID());
			rs = cmd.Execute();

			ix = -1;
			// The array is sized to nLimit; ix counts filled slots starting from -1, and the loop
			// ends once ix reaches nLimit-1.
			results = new string[1 + (nLimit.Value - 1)];
			while (!rs.EOF && (ix != nLimit.Value-1))
			{
				ix++;
				results[ix] = (string) rs["sSearchFor"].Value;
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);

			// Drops unused slots; 1 + ix is the number of rows read.
			Array.Resize<string>(ref results, 1 + ix);
			retval = results;

			return retval;
		}


		/// <summary>
		/// Commit writes nothing when this returns false; the search text must be at most 255
		/// characters.
		/// </summary>
		internal bool ActiveRecord_BeforeCommit()
		{
			bool retval = false;

			retval = Strings.Len(sSearchFor) <= 255;
				
			return retval;
		}


		/// <summary>
		/// Throws unless the base table is SearchLog, because every select column is qualified with
		/// that table name.
		/// </summary>
		internal void FillQuery(CSelectQuery query)
		{
			if (query.BaseTable != "SearchLog")
				throw new ArgumentException("Base table of query must be \"SearchLog\"");
			
			query.AddSelect("SearchLog.ixSearchLog AS ixSearchLog");
			query.AddSelect("SearchLog.ixPerson AS ixPerson");
			query.AddSelect("SearchLog.sSearchFor AS sSearchFor");
			query.AddSelect("SearchLog.nLogType AS nLogType");
		}

		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery query = null;
			CSelectQuery retval = null;

			query = new CSelectQuery("SearchLog");
			FillQuery(query);
			retval = query;

			return retval;
		}
	
		/// <summary>
		/// An id of -1 falls back to the ixSearchLog request value. If that is also -1, no query
		/// runs and Load(null) returns false with fLoaded false. The record set opened here is
		/// closed in finally, even when loading throws.
		/// </summary>
		internal bool Load(int ixSearchLog)
		{
			Wasabi.Runtime.Error __exc__local__ = new Wasabi.Runtime.Error();
			int ixLoad = 0;
			CSelectQuery query = null;
			CCmd cmd = null;
			RecordSet rs = null;
			bool fRsManaged = false;
			bool retval = false;

			try
			{
				retval = false;

				ixLoad = ixSearchLog;
				if (ixLoad == -1) {
					// Without an explicit ixSearchLog, the id is read from the request
					ixLoad = __Global.__Current.IntRequest("ixSearchLog");
				}
				if (ixLoad != -1 && Information.IsNumeric(ixLoad))
				{
					query = GetSelectQuery();
					query.AddWhere("SearchLog.ixSearchLog = @SEARCHLOG_ixSearchLog");
					query.SetParam("SEARCHLOG_ixSearchLog", ixLoad, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					fRsManaged = true;
				}
				retval = Load(rs);
			}
			finally
			{
				if (fRsManaged) __Global.__Current.CloseRS(ref rs);
			}
			return retval;
		}
		/// <summary>
		/// Reads the row at the current position without advancing, and returns true only when a
		/// row was there.
		/// </summary>
		internal bool Load(RecordSet rs)
		{
			bool retval = false;
	
			retval = false;
			if (rs != null)
			{
				if (!rs.EOF)
				{
					// Only the id is converted directly; the other columns map database nulls to 0
					// or blank.
					ixSearchLog = Conversion.CLng(rs["ixSearchLog"].Value);
					ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					sSearchFor = __Global.__Current.NullToBlank(rs["sSearchFor"]);
					nLogType = __Global.__Current.NullToZero(rs["nLogType"]);
					LoadQueryFields(rs);
					retval = true;
					fLoaded = true;
				}
				else
				{
					fLoaded = false;
				}
			}
			else
			{
				fLoaded = false;
			}
			return retval;
		}

	[ProxyRequireWrite]
	[ProxyForceReload]
		public bool Commit()
		{
			return Commit(CacheClear.All);
		}
		/// <summary>
		/// Accepts only -1 or a positive id. Opens the row with a keyset cursor. For -1 it adds a
		/// new row; otherwise it throws if the id is absent. After UpdateRS with the given
		/// cache-clear level, a new row's generated id is copied into ixSearchLog. Returns false
		/// only when ActiveRecord_BeforeCommit rejects the record.
		/// </summary>
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			bool retval = false;
			CCmd cmd = null;
			RecordSet rs = null;
			string sError = null;
			bool fCloseRs = false;

			if (Conversion.CLng(ixSearchLog) < 1 && Conversion.CLng(ixSearchLog) != -1)
				throw new ArgumentOutOfRangeException("ixSearchLog must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
	
			fCloseRs = false;
			retval = false;
			if (ActiveRecord_BeforeCommit())
			{
				cmd = __Global.__Current.GetCmd("SELECT * FROM SearchLog WHERE ixSearchLog = ?", "I");
				cmd.SetParam(1, ixSearchLog);
				rs = cmd.ExecuteKeyset();
				// Here retval marks the insert case, so the generated id is read back after the
				// update.
				if (Conversion.CLng(ixSearchLog) == Conversion.CLng(-1)) {
					rs.AddNew();
					retval = true;
				}
				else 
				{
					if (rs.EOF) {
						// Closes the record set before throwing, because the throw skips the close
						// further down.
						__Global.__Current.CloseRS(ref rs);
						sError = string.Format("ixSearchLog={0} does not exist.", ixSearchLog);
						throw new ArgumentOutOfRangeException(sError);
					}
				}
		
				rs["ixPerson"].Value = ixPerson;
				rs["sSearchFor"].Value = sSearchFor;
				rs["nLogType"].Value = nLogType;
				__Global.__Current.UpdateRS(rs, nCacheClearLevel);
				if (retval) ixSearchLog = __Global.__Current.GetJustInsertedIx(rs, "ixSearchLog");
				__Global.__Current.CloseRS(ref rs);
		
				fCloseRs = true;
			}
	
			return fCloseRs;
		}


	[ProxyRequireWrite]
		public bool Delete()
		{
			CCmd cmd = null;
			bool retval = false;

			retval = false;
			cmd = __Global.__Current.GetCmd("DELETE FROM SearchLog WHERE ixSearchLog = ?", "I");
			cmd.SetParam(1, ixSearchLog);
			cmd.ExecuteNonQuery();

			return retval;
		}
		/// <summary>
		/// The argument order differs between the two methods: this one takes conditions then
		/// order, while ListNow takes order then conditions.
		/// </summary>
		internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
		{
			bool retval = false;

			if (null == sConditions) sConditions = "";
			if (null == sOrderBy) sOrderBy = "";

			retval = ListNow(sOrderBy, sConditions);
			return retval;
		}
		internal bool List(CSelectQuery query)
		{
			bool retval = false;

			retval = InternalList(query.GetCommand().Execute());
			return retval;
		}
		/// <summary>
		/// Builds the select from optional WHERE text, ORDER BY text and named parameters. The
		/// limit applies only when it is positive. The query is then opened as the current list.
		/// </summary>
		internal bool ListNow([Optional] string sOrderBy, [Optional] string sConditions, [Optional] CNamedQueryParam[] rgNamedParams, [Optional] int? cLimit)
		{
			CSelectQuery query = null;
			CNamedQueryParam param = null;
			bool retval = false;

			if (null == sOrderBy) sOrderBy = "";
			if (null == sConditions) sConditions = "";
			if (null == rgNamedParams) rgNamedParams = null;
			if (!cLimit.HasValue) cLimit = -1;
			
			retval = false;
			
			query = GetSelectQuery();
			if (cLimit > 0) query.Limit = cLimit.Value;
			if (Strings.Len(sConditions) > 0) {
				query.AddWhere(sConditions);
			}
			if (Strings.Len(sOrderBy) > 0) {
				query.AddOrderBy(sOrderBy);
			}
			if (rgNamedParams != null) {
				foreach (CNamedQueryParam param_loopVar in rgNamedParams) {
					param = param_loopVar;
					query.SetParam(param);
				}
			}
			retval = List(query);

			return retval;
		}
		internal int Count([Optional] string sConditions, [Optional] CSelectQuery query)
		{
			int retval = 0;

			if (null == sConditions) sConditions = "";
			if (null == query) query = GetSelectQuery();
			if (Strings.Len(sConditions) > 0) {
				query.AddWhere(sConditions);
			}

			retval = query.Count();
			return retval;
		}

		/// <summary>
		/// Starts a new iteration over rs, so the next MoveNext loads its current row.
		/// </summary>
		bool InternalList(RecordSet rs)
		{
			bool retval = false;
	
			rsList = rs;
			bBeforeFirstItem = true;
			retval = true;
	
			return retval;
		}
	
		/// <summary>
		/// The first call loads the row at the current position; later calls advance first. Rows
		/// that fail to load are skipped. At the end the list is closed and false is returned, so
		/// callers loop while it returns true.
		/// </summary>
		internal bool MoveNext()
		{
			bool retval = false;
	
			retval = false;
			if (rsList != null)
			{
				if (!rsList.EOF)
				{
					if (bBeforeFirstItem)
					{
						bBeforeFirstItem = false;
					}
					else 
					{
						rsList.MoveNext();
					}
					while (!rsList.EOF)
					{
						if (Load(rsList))
						{
							retval = true;
							return retval;
						}
						rsList.MoveNext();
					}
				}
				__Global.__Current.CloseRS(ref rsList);
			}
			return retval;
		}
	
		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}
	/// <summary>
	/// Replaces the dictionary so that columns of an earlier row do not linger.
	/// </summary>
	internal void LoadQueryFields(RecordSet rs)
	{
		Field field = null;

		dictQueryFields = new WasabiDictionary<object>();
		foreach (Field field_loopVar in rs.Fields) {
			field = field_loopVar;
			dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
		}
	}
	
	internal void LoadQueryFields(System.Collections.IDictionary dict)
	{
		System.Collections.DictionaryEntry kvp = new System.Collections.DictionaryEntry();

		dictQueryFields = new WasabiDictionary<object>();
		foreach (DictionaryEntry kvp_loopVar in dict) {
			kvp = kvp_loopVar;
			dictQueryFields[Strings.LCase(Conversion.CStr(kvp.Key))] = kvp.Value;
		}
	}

	/// <summary>
	/// The lookup ignores case, because both the stored keys and the requested name are lowercased.
	/// </summary>
	[ProxyRequireIgnore]
	public object QueryField(string sFieldName)
	{
		return dictQueryFields[Strings.LCase(sFieldName)];
	}

#region Arrays
	
	internal static System.Collections.ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy)
	{
		CSearchLog iterator = null;
		System.Collections.ArrayList retval = null;

		if (null == sConditions) sConditions = "";
		if (null == sOrderBy) sOrderBy = "";

		iterator = new CSearchLog();
		iterator.ListNow(sOrderBy, sConditions);
	
		retval = InternalListArray(iterator);
		return retval;
	}
	internal static System.Collections.ArrayList ListArray(CSelectQuery query)
	{
		CSearchLog iterator = null;
		System.Collections.ArrayList retval = null;

		iterator = new CSearchLog();
		iterator.List(query);
	
		retval = InternalListArray(iterator);
		return retval;
	}

	/// <summary>
	/// Each MoveNext loads the iterator itself; a new instance then reloads the same row from
	/// rsList, so every element holds its own copy of the fields. The iterator's list is closed
	/// when MoveNext returns false.
	/// </summary>
	static System.Collections.ArrayList InternalListArray(CSearchLog iterator)
	{
		System.Collections.ArrayList arr = null;
		CSearchLog item = null;
		System.Collections.ArrayList retval = null;

		arr = new System.Collections.ArrayList();
		while (iterator.MoveNext())
		{
			item = new CSearchLog();
			if (item.Load(iterator.rsList)) {
				arr.Add(item);
			}
		}
		retval = arr;

		return retval;
	}
#endregion
	}
}
