/*
 * Maps rows of the DBExport table onto objects of one class, which can load one row by key, save
 * or delete it, and walk many rows through a shared record-set cursor. Loading goes through a
 * generated select query whose column aliases match the names the Load method reads, so the query
 * builder and Load must stay in step. A List call opens the cursor in rsList, and each MoveNext
 * call loads the current row into this same instance. The static helpers ListArray and Latest
 * build a new, separately loaded object for each row.
 */
using System;
namespace ObdaLor.DrataRa
{
	using System.Collections;
	
	#region *** CDBEXPORT ***
	[Wasabi.Runtime.CodeGenerator("ActiveRecord", "DBExport")]
	internal class CDBExport
	{
		#pragma warning disable 0169
		/// <summary>
		/// Byte count kept as text because the column is written and read as a string; ixBytes
		/// converts it.
		/// </summary>
		private string sixBytes = "";
		#pragma warning restore 0169
		[Wasabi.Runtime.ConvertToProperty()]
		[ProxyReadOnly()]
		[ProxyRequireNone()]
		int m_ixDBExport = -1;
		[Wasabi.Runtime.ConvertToProperty()]
		System.DateTime m_dt = Wasabi.Runtime.Information.vbInvalidDate;
		[Wasabi.Runtime.ConvertToProperty()]
		int m_nDownloadTarget = 0;
		[Wasabi.Runtime.ConvertToProperty()]
		string m_sURL;
		[NonSerialized()]
		[XmlNonSerialized()]
		bool m_fLoaded = false;
		#region ** INTERNAL MEMBERS
		[System.NonSerialized()]
		[XmlNonSerialized()]
		Wasabi.Runtime.ADO.RecordSet rsList = null;
		[System.NonSerialized()]
		[XmlNonSerialized()]
		bool bBeforeFirstItem = true;
		[Wasabi.Runtime.ConvertToProperty()]
		[NonSerialized()]
		[XmlNonSerialized()]
		Wasabi.Runtime.WasabiDictionary<System.Object> m_dictQueryFields = new Wasabi.Runtime.WasabiDictionary<System.Object>();
		#endregion
		
		#region ** CONSTRUCTORS
		/// <summary>
		/// A record set takes precedence over the index, and nothing loads when neither is given.
		/// For example, new CDBExport(7) runs a query for key 7, while new CDBExport() leaves every
		/// field at its default.
		/// </summary>
		internal CDBExport(
		[System.Runtime.InteropServices.OptionalAttribute()]  System.Nullable<int> ixDBExport
		, [System.Runtime.InteropServices.OptionalAttribute()]  Wasabi.Runtime.ADO.RecordSet rs)
		{
			if (!ixDBExport.HasValue)
			{
				ixDBExport = -1;
			}
			if (rs != null)
			{
				Load(rs);
			}
			else
			{
				if (ixDBExport.Value != -1)
				{
					Load(ixDBExport.Value);
				}
			}
		}
		#endregion
		#region *** PROPERTIES
		public long ixBytes
		{
			get
			{
				// The size is stored as text in sixBytes. An empty string, which is both the
				// default and what a null column loads as, reads as zero.
				return System.String.IsNullOrEmpty(sixBytes) ? 0 : System.Convert.ToInt64(sixBytes);
			}
			set
			{
				// Stores the value as decimal text, so a round trip through ixBytes returns the
				// same number.
				sixBytes = System.Convert.ToString(value);
			}
		}
		public int ixDBExport
		{
			get
			{
				return m_ixDBExport;
			}
			set
			{
				m_ixDBExport = value;
			}
		}
		
		public System.DateTime dt
		{
			get
			{
				return m_dt;
			}
			set
			{
				m_dt = value;
			}
		}
		
		public int nDownloadTarget
		{
			get
			{
				return m_nDownloadTarget;
			}
			set
			{
				m_nDownloadTarget = value;
			}
		}
		
		public string sURL
		{
			get
			{
				return m_sURL;
			}
			set
			{
				m_sURL = value;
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
				// Reads as true when no list is open, otherwise as the cursor's own end-of-file
				// state.
				bool EOFRet = false;
				EOFRet = true;
				if (rsList == null)
				{} else EOFRet = rsList.EOF;
				return EOFRet;
			}
		}
		
		internal Wasabi.Runtime.WasabiDictionary<System.Object> dictQueryFields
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
		
		#endregion
		#region *** METHODS
		/// <summary>
		/// For example, 1536 stored bytes gives "1.5" followed by the second entry of
		/// FB_FILE_SIZES, as traced in FormatSize.
		/// </summary>
		public string Size()
		{
			return FormatSize(ixBytes);
		}
		//This is an internal method. There may be other literature for this method elsewhere.
		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			//Check the base table of the query.
			if (query.BaseTable != "DBExport")
			{
				// The column references below are qualified with DBExport, so a query based on
				// another table would not resolve them.
				throw new System.ArgumentException("Base table of query must be \"DBExport\"");
			}
			
			//Build the new core query.
			query.AddSelect("DBExport.ixDBExport AS ixDBExport");
			query.AddSelect("DBExport.dt AS dt");
			query.AddSelect("DBExport.nDownloadTarget AS nDownloadTarget");
			query.AddSelect("DBExport.sURL AS sURL");
			query.AddSelect("DBExport.sixBytes AS sixBytes");
		}
		//This is an internal method. There may be other literature for this method elsewhere.
		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery()
		{
			ObdaLor.DrataRa.Database.CSelectQuery GetSelectQueryRet = null;
			// A new query on each call, so a caller's added WHERE or ORDER BY text never carries
			// over to later calls.
			var query = new ObdaLor.DrataRa.Database.CSelectQuery("DBExport");
			FillQuery(query);
			GetSelectQueryRet = query;
			return GetSelectQueryRet;
		}
		
		internal bool Load(int ixDBExport)
		{
			Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
			int ixSafe = 0;
			#region ** LOCAL VARIABLES REQUIRED FOR FLUSH
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			bool fCloseRS = false;
			#endregion
			bool LoadRet = false;
			try
			{
			LoadRet = false;
			ixSafe = ixDBExport;
			// -1 means no key was passed, so the key is looked up from the current request
			// instead.
			if (ixSafe == -1)
			{
				ixSafe = ObdaLor.DrataRa.__Global.__Current.IntRequest("ixDBExport");
			}
			// If the key is still -1, no query runs and rs stays null, so Load(rs) below returns
			// false and sets fLoaded to false.
			if (ixSafe != -1 && Wasabi.Runtime.Information.IsNumeric(ixSafe))
			{
				query = GetSelectQuery();
				query.AddWhere("DBExport.ixDBExport = @DBEXPORT_ixDBExport");
				query.SetParam("DBEXPORT_ixDBExport", ixSafe, "I");
				cmd = query.GetCommand();
				rs = cmd.Execute();
				fCloseRS = true;
			}
			LoadRet = Load(rs);
			}
			finally
			{
				// The record set is closed only if this method opened it; the finally block still
				// closes it when Load throws.
				if (fCloseRS)
				{
					ObdaLor.DrataRa.__Global.__Current.CloseRS(ref rs);
				}
			}
			return LoadRet;
		}
		
		internal bool Load(Wasabi.Runtime.ADO.RecordSet rs)
		{
			#region ** LOCAL VARIABLES REQUIRED FOR FLUSH
			#endregion
			bool LoadRet = false;
			{
			LoadRet = false;
			// Reads only the cursor's current row and never moves the cursor, which lets MoveNext
			// and InternalListArray load the same row more than once. On null or EOF the earlier
			// field values are kept and only fLoaded is cleared.
			if (rs != null)
			{
				if (!rs.EOF)
				{
					ixDBExport = Wasabi.Runtime.Conversion.CLng(rs["ixDBExport"].Value);
					dt = ObdaLor.DrataRa.__Global.__Current.NullToInvalidDate(rs["dt"]);
					nDownloadTarget = ObdaLor.DrataRa.__Global.__Current.NullToZero(rs["nDownloadTarget"]);
					sURL = ObdaLor.DrataRa.__Global.__Current.NullToBlank(rs["sURL"]);
					sixBytes = ObdaLor.DrataRa.__Global.__Current.NullToBlank(rs["sixBytes"]);
					// Also copies every returned column, including any extra ones a caller added
					// to the query, for use by QueryField.
					LoadQueryFields(rs);
					LoadRet = true;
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
			}
			return LoadRet;
		}
		
		[ProxyForceReload()]
		[ProxyRequireWrite()]
		public bool Commit()
		{
			// The parameterless overload clears at the All cache level.
			return Commit(ObdaLor.DrataRa.CacheClear.All);
		}
		internal bool Commit(ObdaLor.DrataRa.CacheClear nCacheClearLevel)
		{
			#region ** LOCAL VARIABLES REQUIRED FOR FLUSH
			ObdaLor.DrataRa.CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			string sErr = null;
			bool CommitRet = false;
			#endregion
			CommitRet = false;
			// Only -1 or a value of 1 or more passes. For example, 0 or -5 throws here, before any
			// command runs.
			if (Wasabi.Runtime.Conversion.CLng(ixDBExport) < 1 && Wasabi.Runtime.Conversion.CLng(ixDBExport) != -1)
			{
				throw new System.ArgumentOutOfRangeException("ixDBExport must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			{
			CommitRet = false;
			cmd = ObdaLor.DrataRa.__Global.__Current.GetCmd("SELECT * FROM DBExport WHERE ixDBExport = ?", "I");
			cmd.SetParam(1, ixDBExport);
			// When the key is -1 this matches no row, and AddNew then adds a blank row to the
			// keyset for insertion.
			rs = cmd.ExecuteKeyset();
			if (Wasabi.Runtime.Conversion.CLng(ixDBExport) == Wasabi.Runtime.Conversion.CLng(-1))
			{
				rs.AddNew();
			}
			else
			{
				if (rs.EOF)
				{
					// The record set is closed before the throw, because the exception bypasses
					// the close further down.
					ObdaLor.DrataRa.__Global.__Current.CloseRS(ref rs);
					sErr = System.String.Format("ixDBExport={0} does not exist.", ixDBExport);
					throw new System.ArgumentOutOfRangeException(sErr);
				}
			}
			// The key column is never written here; an insert gets its key from the database.
			rs["dt"].Value = dt;
			rs["nDownloadTarget"].Value = nDownloadTarget;
			rs["sURL"].Value = sURL;
			rs["sixBytes"].Value = sixBytes;
			ObdaLor.DrataRa.__Global.__Current.UpdateRS(rs, nCacheClearLevel);
			if (ixDBExport == -1)
			{
				// Reads back the database-assigned key so later Commit or Delete calls act on the
				// new row.
				ixDBExport = ObdaLor.DrataRa.__Global.__Current.GetJustInsertedIx(rs, "ixDBExport");
			}
			ObdaLor.DrataRa.__Global.__Current.CloseRS(ref rs);
			CommitRet = true;
			}
			return CommitRet;
		}
		
		[ProxyRequireWrite()]
		public bool Delete()
		{
			#region ** LOCAL VARIABLES REQUIRED FOR FLUSH
			ObdaLor.DrataRa.CCmd cmd = null;
			bool DeleteRet = false;
			#endregion
			DeleteRet = false;
			// Deletes by the current key but leaves the field values, fLoaded and the return value
			// unchanged.
			cmd = ObdaLor.DrataRa.__Global.__Current.GetCmd("DELETE FROM DBExport WHERE ixDBExport = ?", "I");
			cmd.SetParam(1, ixDBExport);
			cmd.ExecuteNonQuery();
			return DeleteRet;
		}
		
		#region ** LIST
		internal bool List(
		[System.Runtime.InteropServices.OptionalAttribute()]  string sConditions
		, [System.Runtime.InteropServices.OptionalAttribute()]  string sOrderBy)
		{
			bool ListRet = false;
			if (null == sConditions)
			{
				sConditions = "";
			}
			if (null == sOrderBy)
			{
				sOrderBy = "";
			}
			// ListNow takes the order text first, so the two strings swap places here.
			ListRet = ListNow(sOrderBy, sConditions);
			return ListRet;
		}
		//This is an internal method. There may be other literature for this method elsewhere.
		internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			// Only stores the executed record set; rows are read later through MoveNext.
			return InternalList(query.GetCommand().Execute());
		}
		internal bool ListNow(
		[System.Runtime.InteropServices.OptionalAttribute()]  string sOrderBy
		, [System.Runtime.InteropServices.OptionalAttribute()]  string sConditions
		, [System.Runtime.InteropServices.OptionalAttribute()]  ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams
		, [System.Runtime.InteropServices.OptionalAttribute()]  System.Nullable<int> cLimit)
		{
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.Database.CNamedQueryParam Param = null;
			System.Collections.IEnumerator UDTEnumerator = null;
			bool ListNowRet = false;
			if (null == sOrderBy)
			{
				sOrderBy = "";
			}
			if (null == sConditions)
			{
				sConditions = "";
			}
			if (null == rgNamedParams)
			{
				rgNamedParams = null;
			}
			if (!cLimit.HasValue)
			{
				cLimit = -1;
			}
			{
			ListNowRet = false;
			query = GetSelectQuery();
			// Zero or a negative limit, including the -1 default, leaves the query without a row
			// limit.
			if (cLimit.Value > 0)
			{
				query.Limit = cLimit.Value;
			}
			if (Wasabi.Runtime.Strings.Len(sConditions) > 0)
			{
				// The condition text is added as raw WHERE text; values should go in through
				// rgNamedParams.
				query.AddWhere(sConditions);
			}
			if (Wasabi.Runtime.Strings.Len(sOrderBy) > 0)
			{
				query.AddOrderBy(sOrderBy);
			}
			if (rgNamedParams != null)
			{
				UDTEnumerator = rgNamedParams.GetEnumerator();
				while (UDTEnumerator.MoveNext())
				{
					Param = (ObdaLor.DrataRa.Database.CNamedQueryParam)UDTEnumerator.Current;
					query.SetParam(Param);
				}
			}
			ListNowRet = List(query);
			}
			return ListNowRet;
		}
		internal int Count(
		[System.Runtime.InteropServices.OptionalAttribute()]  string sConditions
		, [System.Runtime.InteropServices.OptionalAttribute()]  ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			int CountRet = 0;
			if (null == sConditions)
			{
				sConditions = "";
			}
			// When the caller passes a query, sConditions is added to that same object, so the
			// caller's query keeps the extra WHERE clause afterwards.
			if (null == query)
			{
				query = GetSelectQuery();
			}
			if (Wasabi.Runtime.Strings.Len(sConditions) > 0)
			{
				query.AddWhere(sConditions);
			}
			CountRet = query.Count();
			return CountRet;
		}
		private bool InternalList(Wasabi.Runtime.ADO.RecordSet rs)
		{
			bool InternalListRet = false;
			rsList = rs;
			bBeforeFirstItem = true;
			InternalListRet = true;
			return InternalListRet;
		}
		internal bool MoveNext()
		{
			bool MoveNextRet = false;
			{
			MoveNextRet = false;
			if (rsList == null)
			{}else
			{
			if (!rsList.EOF)
			{
				// The first call stays on the row where the cursor opened; each later call first
				// steps past the row returned before.
				if (bBeforeFirstItem)
				{
					bBeforeFirstItem = false;
				}else
				{
					rsList.MoveNext();
				}
				// Rows that Load rejects are skipped until one loads or the cursor reaches its
				// end.
				while (!(rsList.EOF))
				{
					if (Load(rsList))
					{
						MoveNextRet = true;
						return MoveNextRet;
					}
					rsList.MoveNext();
				}
			}
			// Reached only when no row was returned; the cursor is closed and rsList is reset, so
			// later calls return false.
			ObdaLor.DrataRa.__Global.__Current.CloseRS(ref rsList);
			}
			}
			return MoveNextRet;
		}
		/// <summary>
		/// Closes the cursor early for callers that stop reading before MoveNext returns false.
		/// </summary>
		internal void CloseList()
		{
			ObdaLor.DrataRa.__Global.__Current.CloseRS(ref rsList);
		}
		
		//This is an internal method. There may be other literature for this method elsewhere.
		internal void LoadQueryFields(Wasabi.Runtime.ADO.RecordSet rs)
		{
			Wasabi.Runtime.ADO.Field f = null;
			System.Collections.IEnumerator UDTEnumerator = null;
			// A new dictionary replaces the one from the previous row, so values never carry over
			// between rows.
			dictQueryFields = new Wasabi.Runtime.WasabiDictionary<System.Object>();
			UDTEnumerator = rs.Fields.GetEnumerator();
			while (UDTEnumerator.MoveNext())
			{
				f = (Wasabi.Runtime.ADO.Field)UDTEnumerator.Current;
				// Keys are lower-cased here and in QueryField, which makes the lookup
				// case-insensitive.
				dictQueryFields[Wasabi.Runtime.Strings.LCase(f.Name)] = f.ValueOrNull;
			}
		}
		
		//This is an internal method. There may be other literature for this method elsewhere.
		internal void LoadQueryFields(System.Collections.IDictionary dict)
		{
			System.Collections.DictionaryEntry kv = new System.Collections.DictionaryEntry();
			System.Collections.IEnumerator UDTEnumerator = null;
			dictQueryFields = new Wasabi.Runtime.WasabiDictionary<System.Object>();
			UDTEnumerator = dict.GetEnumerator();
			while (UDTEnumerator.MoveNext())
			{
				kv = (System.Collections.DictionaryEntry)UDTEnumerator.Current;
				// Same lower-casing as the record-set overload; keys are turned into strings
				// first.
				dictQueryFields[Wasabi.Runtime.Strings.LCase(Wasabi.Runtime.Conversion.CStr(kv.Key))] = kv.Value;
			}
		}
		
		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			return dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
		}
		#endregion
		
		
		public static CDBExport Latest()
		{
			#region ** LOCAL VARIABLES
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			System.Collections.ArrayList rgList = null;
			CDBExport Latest = null;
			#endregion
			{
			// Keeps only rows whose dt is later than the cutoff set below, which is 14 days before
			// the current UTC time.
			query = ObdaLor.DrataRa.Database.CSelectQuery.SimpleSelectWhere("DBExport", "@dt < DBExport.dt");
			query.SetParamDate("dt", System.DateTime.UtcNow.AddDays(-14));
			query.AddOrderBy("DBExport.dt DESC");
			// With newest-first order and a one-row limit, the list holds at most the single
			// newest export; the method returns null when none is that recent.
			query.Limit = 1;
			rgList = ListArray(query);
			if (0 < rgList.Count)
			{
				Latest = (CDBExport)rgList[0];
			}
			else
			{
				Latest = null;
			}
			}
			return Latest;
		}
		
		public static string FormatSize(long ixValue)
		{
			int i = 0;
			double dblValue = 0;
			string FormatSizeRet = null;
			i = 0;
			dblValue = ixValue;
			// Divides by 1024 until the value is under 1024 or the last index of FB_FILE_SIZES is
			// reached. For example, 1536 gives one pass, leaving 1.5 with i at 1, and 500 gives no
			// pass with i at 0.
			while (i < Wasabi.Runtime.Information.UBound(ObdaLor.DrataRa.__Global.__Current.FB_FILE_SIZES) && dblValue >= 1024)
			{
				dblValue = (double)(dblValue / 1024);
				i = i + 1;
			}
			// The "0.##" format keeps at most two decimal places, so 1.5 prints as "1.5" and 3.0
			// as "3".
			FormatSizeRet = System.String.Format("{0:0.##} {1}", dblValue, ObdaLor.DrataRa.__Global.__Current.FB_FILE_SIZES[i]);
			return FormatSizeRet;
		}
		//This is an internal method. There may be other literature for this method elsewhere.
		internal static System.Collections.ArrayList ListArray(
		[System.Runtime.InteropServices.OptionalAttribute()]  string sConditions
		, [System.Runtime.InteropServices.OptionalAttribute()]  string sOrderBy)
		{
			CDBExport it = null;
			System.Collections.ArrayList ListArrayRet = null;
			if (null == sConditions)
			{
				sConditions = "";
			}
			if (null == sOrderBy)
			{
				sOrderBy = "";
			}
			it = new CDBExport();
			it.ListNow(sOrderBy, sConditions);
			ListArrayRet = InternalListArray(it);
			return ListArrayRet;
		}
		//This is an internal method. There may be other literature for this method elsewhere.
		internal static System.Collections.ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			CDBExport it = null;
			System.Collections.ArrayList ListArrayRet = null;
			it = new CDBExport();
			it.List(query);
			ListArrayRet = InternalListArray(it);
			return ListArrayRet;
		}
		private static System.Collections.ArrayList InternalListArray(CDBExport iterator)
		{
			System.Collections.ArrayList rgRet = null;
			CDBExport o = null;
			System.Collections.ArrayList InternalListArrayRet = null;
			rgRet = new System.Collections.ArrayList();
			while (iterator.MoveNext())
			{
				o = new CDBExport();
				// MoveNext has already loaded the iterator itself; a new object reads the same
				// current row so each list entry is a separate instance.
				if (o.Load(iterator.rsList))
				{
					rgRet.Add(o);
				}
			}
			InternalListArrayRet = rgRet;
			return InternalListArrayRet;
		}
		#endregion
	}
	#endregion
}
