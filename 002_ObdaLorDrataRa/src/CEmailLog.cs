/*
 * Represents one row of the EmailLog table and decides, at construction, whether a new email for a
 * person fits under the daily sending limit. The constructor counts that person's log rows from
 * the last 24 hours and sets fSent when fewer than the limit were sent. Load and Commit move one
 * record between the object and the database. List, ListNow and MoveNext turn the object into a
 * cursor: each MoveNext loads the next row into the same fields. ListArray drains that cursor into
 * separate objects.
 */
using ObdaLor.DrataRa.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using System.Xml.Serialization;
using Wasabi.Runtime.Functional;
namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
////////////////
//
// CEmailLog -- for administering the EmailLog table
//
[CodeGenerator("ActiveRecord", "EmailLog")]
internal class CEmailLog {
	public CEmailLog() : this(default(int?)) {}
	public CEmailLog([System.Runtime.InteropServices.Optional] int? ixPerson) : this(ixPerson, default(CBugEvent)) {}
	/// <summary>
	/// A missing person counts as 0, and a missing bug event gives ixBugEvent 0 with fAutoHeaders
	/// left false.
	/// </summary>
	public CEmailLog([System.Runtime.InteropServices.Optional] int? ixPerson, [System.Runtime.InteropServices.Optional] CBugEvent bugEvent) {
		CDispatcho disp = null;

		m_ixEmailLog = -1;
		m_dt = Wasabi.Runtime.Information.vbInvalidDate; // invalid date value
		m_ixPerson = 0;
		m_ixBugEvent = 0;
		m_fSent = false;
		m_fAutoHeaders = false;
		m_fLoaded = false;
		rsList = null;
		bBeforeFirstItem = true;
		dictQueryFields = new WasabiDictionary<object>();
		if (!(null != ixPerson)) {
			ixPerson = 0;
		}
		if (null == bugEvent) {
			bugEvent = null;
		}
		// ixPerson must be set before either GetCount call, since both filter on it.
		this.ixPerson = ixPerson.Value;
		ixBugEvent = bugEvent!=null?bugEvent.ixBugEvent:0;
		cNotSent = this.GetCount(0);
		dt = Wasabi.Runtime.Dates.UTCNow();
		fAutoHeaders = false;
		if (null!=bugEvent && bugEvent.fEmail && (null!=bugEvent.msgEmail)) {
			//see if there are headers
			disp = new CDispatcho();
			fAutoHeaders = disp.HasAutoHeaders(bugEvent.msgEmail);
		}
		// Mail flagged with auto headers gets one tenth of the configured daily maximum: with a
		// maximum of 100 the limit is 10, otherwise it stays 100.
		cLimit = fAutoHeaders ? Conversion.CLng(((double)__Global.__Current.g_config.cMaxDailyEmailNotifications/10)) : __Global.__Current.g_config.cMaxDailyEmailNotifications;
		// True only while the sent count for the last day is below the limit. With a limit of 10
		// and 10 already sent, fSent is false.
		fSent = (this.GetCount(1) < cLimit);
	}
	[ConvertToProperty] private int m_cNotSent;
	public int cNotSent {
		get { return m_cNotSent; }
		set { m_cNotSent = value; }
	} // cNotSent
	[ConvertToProperty] private int m_cLimit;
	public int cLimit {
		get { return m_cLimit; }
		set { m_cLimit = value; }
	} // cLimit
	[ConvertToProperty, ProxyReadOnly, ProxyRequireNone]
	private int m_ixEmailLog;
	public int ixEmailLog {
		get { return m_ixEmailLog; }
		set { m_ixEmailLog = value; }
	} // ixEmailLog
	[ConvertToProperty] private DateTime m_dt;
	public DateTime dt {
		get { return m_dt; }
		set { m_dt = value; }
	} // dt
	[ConvertToProperty] private int m_ixPerson;
	public int ixPerson {
		get { return m_ixPerson; }
		set { m_ixPerson = value; }
	} // ixPerson
	[ConvertToProperty] private int m_ixBugEvent;
	public int ixBugEvent {
		get { return m_ixBugEvent; }
		set { m_ixBugEvent = value; }
	} // ixBugEvent
	[ConvertToProperty] private bool m_fSent;
	public bool fSent {
		get { return m_fSent; }
		set { m_fSent = value; }
	} // fSent
	[ConvertToProperty] private bool m_fAutoHeaders;
	public bool fAutoHeaders {
		get { return m_fAutoHeaders; }
		set { m_fAutoHeaders = value; }
	} // fAutoHeaders
	[XmlNonSerialized, @NonSerialized] private bool m_fLoaded;
	public bool fLoaded {
		get {
			bool retval = default(bool);

			retval = m_fLoaded;
			return retval;
		}
		set { m_fLoaded = value; }
	} // fLoaded
	/// <summary>
	/// Reports true when no list is open, so callers see an empty cursor rather than a null error.
	/// </summary>
	internal bool EOF {
		get {
			bool retval = default(bool);

			retval = true;
			if (null == rsList) {
			} else retval = rsList.EOF;

			return retval;
		}
	} // EOF
	[XmlNonSerialized, ConvertToProperty, @NonSerialized] private WasabiDictionary<object> m_dictQueryFields;
	internal WasabiDictionary<object> dictQueryFields {
		get { return m_dictQueryFields; }
		set { m_dictQueryFields = value; }
	} // dictQueryFields

	/// <summary>
	/// Counts this person's rows with the given sent flag (0 or 1) whose dt falls within the 24
	/// hours before now in UTC.
	/// </summary>
	private int GetCount(int fSent) {
		CSelectQuery query = null;
		int retval = default(int);

		query = new CSelectQuery("EmailLog");
		query.AddWhere("ixPerson = @ixPerson AND fSent = @fSent AND dt > @dt");
		query.SetParamInt("ixPerson", ixPerson);
		query.SetParamInt("fSent", fSent);
		query.SetParamDate("dt", Wasabi.Runtime.Dates.UTCNow().AddDays(-1));
		retval = query.Count();

		return retval;
	} // GetCount
	/// <summary>
	/// Throws unless the query is rooted on EmailLog, because the select columns are qualified with
	/// that table name.
	/// </summary>
	internal  void FillQuery(CSelectQuery query) {
		if (!(query.BaseTable == "EmailLog")) {
			throw new System.ArgumentException("Base table of query must be \"EmailLog\"");
		}
		query.AddSelect("EmailLog.ixEmailLog AS ixEmailLog");
		query.AddSelect("EmailLog.dt AS dt");
		query.AddSelect("EmailLog.ixPerson AS ixPerson");
		query.AddSelect("EmailLog.ixBugEvent AS ixBugEvent");
		query.AddSelect("EmailLog.fSent AS fSent");
		query.AddSelect("EmailLog.fAutoHeaders AS fAutoHeaders");
	} // FillQuery
	internal  CSelectQuery GetSelectQuery() {
		CSelectQuery selQuery = null;
		CSelectQuery retval = default(CSelectQuery);

		selQuery = new CSelectQuery("EmailLog");
		FillQuery(selQuery);
		retval = selQuery;

		return retval;
	} // GetSelectQuery
	/// <summary>
	/// A value of -1 takes the id from the request. When no id is found, rs stays null, and
	/// Load(rs) returns false and clears fLoaded.
	/// </summary>
	internal bool Load(int ixEmailLog)
	{
		Error werr = new Error();
		int ixEmailLogLocal = default(int);
		CSelectQuery query = null;
		Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
		bool fCloseRS = default(bool);
		bool retval = default(bool);

		fCloseRS = false;
		try {
			retval = false;
			ixEmailLogLocal=ixEmailLog;
			if (-1==ixEmailLogLocal) {
				ixEmailLogLocal=__Global.__Current.IntRequest("ixEmailLog");
			}
			if (-1!=ixEmailLogLocal && Information.IsNumeric(ixEmailLogLocal)) {
				query = GetSelectQuery();
				query.AddWhere("EmailLog.ixEmailLog = @EMAILLOG_ixEmailLog");
				query.SetParam("EMAILLOG_ixEmailLog", ixEmailLogLocal, "I");
				rs = query.GetCommand().Execute();
				fCloseRS = true;
			}
			retval = Load(rs);
		} finally {
			// Only a recordset opened here is closed, and it is closed even when loading throws.
			if (fCloseRS) __Global.__Current.CloseRS(ref rs);
		}
		return retval;
	}
	/// <summary>
	/// Reads the current row without advancing it. Null columns become an invalid date or 0, and
	/// any nonzero flag reads as true.
	/// </summary>
	internal bool Load(Wasabi.Runtime.ADO.RecordSet rs)
	{
		bool retval = default(bool);

		retval = false;
		if (null != rs) {
			if (!rs.EOF) {
				ixEmailLog = Conversion.CLng(rs["ixEmailLog"].Value);
				dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
				ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
				ixBugEvent = __Global.__Current.NullToZero(rs["ixBugEvent"]);
				fSent = 0!=__Global.__Current.NullToZero(rs["fSent"]);
				fAutoHeaders = 0!=__Global.__Current.NullToZero(rs["fAutoHeaders"]);
				// Every column of the row is also kept under its lower-cased name, including
				// columns that a custom query added through a join.
				LoadQueryFields(rs);
				retval = true;
				fLoaded = true;
				return retval;
			}
		}
		fLoaded = false;
		return retval;
	}
	[ProxyRequireWrite, ProxyForceReload]
	public bool Commit()
	{
		bool retval = default(bool);

		// Clears all cache levels. Internal callers can pass a narrower level through the
		// overload.
		retval = Commit(CacheClear.All);
		return retval;
	}
	/// <summary>
	/// An id of -1 inserts a new row, and a positive id updates the existing one. Zero and other
	/// negatives throw before the database is touched.
	/// </summary>
	internal bool Commit(CacheClear nCacheClearLevel)
	{
		bool retval = default(bool);
		CCmd cmdCommit = null;
		Wasabi.Runtime.ADO.RecordSet rs = default(Wasabi.Runtime.ADO.RecordSet);
		string sErrorString = null;
		bool fSuccess = default(bool);

		fSuccess=false;
		if (Conversion.CLng(ixEmailLog)<1 && Conversion.CLng(ixEmailLog)!=-1) {
			throw new System.ArgumentOutOfRangeException("ixEmailLog must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
		}
		retval = false;
		cmdCommit = __Global.__Current.GetCmd("SELECT * FROM EmailLog WHERE ixEmailLog = ?", "I");
		cmdCommit.SetParam(1, ixEmailLog);
		rs = cmdCommit.ExecuteKeyset();
		// retval marks the insert case so the new key can be read back after the update.
		if (Conversion.CLng(ixEmailLog)==Conversion.CLng(-1)) {
			rs.AddNew();
			retval = true;
		}
		else {
			// A positive id with no matching row closes the recordset and throws instead of
			// inserting.
			if (rs.EOF) {
				__Global.__Current.CloseRS(ref rs);
				sErrorString = string.Format("ixEmailLog={0} does not exist.", ixEmailLog);
				throw new System.ArgumentOutOfRangeException(sErrorString);
			}
		}
		rs["dt"].Value = dt;
		rs["ixPerson"].Value = ixPerson;
		rs["ixBugEvent"].Value = ixBugEvent;
		// The booleans are stored as 1 or 0.
		rs["fSent"].Value = __Global.__Current.nIif(fSent, 1, 0);
		rs["fAutoHeaders"].Value = __Global.__Current.nIif(fAutoHeaders, 1, 0);
		__Global.__Current.UpdateRS(rs, nCacheClearLevel);

		if (retval) {
			ixEmailLog = __Global.__Current.GetJustInsertedIx(rs, "ixEmailLog");
		}
		__Global.__Current.CloseRS(ref rs);
		fSuccess=true;
		return fSuccess;
	}
	[ProxyRequireWrite]
	public bool Delete()
	{
		CCmd cmdDelete = null;
		bool retval = default(bool);

		retval = false;
		cmdDelete = __Global.__Current.GetCmd("DELETE FROM EmailLog WHERE ixEmailLog = ?", "I");
		cmdDelete.SetParam(1, ixEmailLog);
		cmdDelete.ExecuteNonQuery();

		return retval;
	}

	internal bool List([System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] string sOrderBy) {
		bool retval = default(bool);

		if (null == sConditions) {
			sConditions = "";
		}
		if (null == sOrderBy) {
			sOrderBy = "";
		}
		// The arguments are passed in reverse order because ListNow takes the order first.
		retval = ListNow(sOrderBy, sConditions);
		return retval;
	} // List
	internal bool List(CSelectQuery query) {
		bool retval = default(bool);

		retval = InternalList(query.GetCommand().Execute());
		return retval;
	} // List
	/// <summary>
	/// The conditions and order strings are added to the query as raw SQL text. A missing cLimit
	/// becomes -1, and only a positive value sets a row limit.
	/// </summary>
	internal bool ListNow([System.Runtime.InteropServices.Optional] string sOrderBy, [System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] CNamedQueryParam[] rgNamedParams, [System.Runtime.InteropServices.Optional] int? cLimit) {
		CSelectQuery query = null;
		bool retval = default(bool);

		if (null == sOrderBy) {
			sOrderBy = "";
		}
		if (null == sConditions) {
			sConditions = "";
		}
		if (null == rgNamedParams) {
			rgNamedParams = null;
		}
		if (!(null != cLimit)) {
			cLimit = -1;
		}
		retval = false;
		query = GetSelectQuery();
		if (cLimit.Value>0) {
			query.Limit = cLimit.Value;
		}
		if (Strings.Len(sConditions)>0) {
			query.AddWhere(sConditions);
		}
		if (Strings.Len(sOrderBy)>0) {
			query.AddOrderBy(sOrderBy);
		}
		if (null != rgNamedParams) {
			foreach (CNamedQueryParam  namedParam in rgNamedParams) {
				query.SetParam(namedParam);
			}
		}
		retval = List(query);
		return retval;
	} // ListNow
	/// <summary>
	/// A supplied query is changed in place, because the conditions are added to it.
	/// </summary>
	internal int Count([System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] CSelectQuery query) {
		int retval = default(int);

		if (null == sConditions) {
			sConditions = "";
		}
		if (null == query) {
			query = GetSelectQuery();
		}
		if (Strings.Len(sConditions)>0) {
			query.AddWhere(sConditions);
		}
		retval = query.Count();
		return retval;
	} // Count

	[System.NonSerialized, @NonSerialized, XmlNonSerialized]
	private Wasabi.Runtime.ADO.RecordSet rsList;
	[System.NonSerialized, XmlNonSerialized, @NonSerialized]
	private bool bBeforeFirstItem;

	/// <summary>
	/// Only stores the recordset. The first MoveNext then reads the current row instead of skipping
	/// it.
	/// </summary>
	private bool InternalList(Wasabi.Runtime.ADO.RecordSet rs) {
		bool retval = default(bool);

		rsList = rs;
		bBeforeFirstItem = true;

		retval = true;
		return retval;
	} // InternalList

	/// <summary>
	/// Advances and loads the next row that Load accepts into this object, then returns true. Once
	/// it passes the end it closes the recordset and returns false, so EOF becomes true.
	/// </summary>
	internal bool MoveNext() {
		bool retval = default(bool);

		retval = false;
		if (null == rsList) {
		} else {
			if (rsList.EOF) {
				__Global.__Current.CloseRS(ref rsList);
			} else {
				if (bBeforeFirstItem) {
					bBeforeFirstItem = false;
				} else {
					rsList.MoveNext();
				}
				for (; !rsList.EOF; rsList.MoveNext())
				{
					if (Load(rsList)) {
						retval = true;
						return retval;
					}
				}
				__Global.__Current.CloseRS(ref rsList);
			}
		}
		return retval;
	} // MoveNext
	internal void CloseList() {
		__Global.__Current.CloseRS(ref rsList);
	} // CloseList

	internal void LoadQueryFields(Wasabi.Runtime.ADO.RecordSet rs) {
		dictQueryFields = new WasabiDictionary<object>();
		foreach (Wasabi.Runtime.ADO.Field  field in rs.Fields) {
			dictQueryFields[field.Name.ToLower()] = field.ValueOrNull;
		}
	} // LoadQueryFields
	/// <summary>
	/// Keys are lower-cased here too, so that QueryField matches them in any case.
	/// </summary>
	internal  void LoadQueryFields(IDictionary dict) {
		dictQueryFields = new WasabiDictionary<object>();
		foreach (DictionaryEntry  entry in dict) {
			dictQueryFields[Conversion.CStr(entry.Key).ToLower()] = entry.Value;
		}
	} // LoadQueryFields
	[ProxyRequireIgnore]
	public object QueryField(string sFieldName) {
		object retval = default(object);

		// The name is lower-cased so that lookups match the keys stored by LoadQueryFields.
		retval = dictQueryFields[Strings.LCase(sFieldName)];
		return retval;
	} // QueryField

	internal static ArrayList ListArray([System.Runtime.InteropServices.Optional] string sConditions, [System.Runtime.InteropServices.Optional] string sOrderBy) {
		CEmailLog iterator = null;
		ArrayList retval = default(ArrayList);

		if (null == sConditions) {
			sConditions = "";
		}
		if (null == sOrderBy) {
			sOrderBy = "";
		}
		// Creating each object through the parameterless constructor also runs its two count
		// queries for person 0.
		iterator = new CEmailLog();
		iterator.ListNow(sOrderBy, sConditions);
		retval = InternalListArray(iterator);
		return retval;
	} // ListArray
	internal static ArrayList ListArray(CSelectQuery query) {
		CEmailLog iterator = null;
		ArrayList retval = default(ArrayList);

		iterator = new CEmailLog();
		iterator.List(query);
		retval = InternalListArray(iterator);
		return retval;
	} // ListArray
	/// <summary>
	/// The iterator loads each row into itself, and a fresh object then loads the same current row,
	/// so every list entry is independent.
	/// </summary>
	private static ArrayList InternalListArray(CEmailLog iterator) {
		ArrayList rgarr = null;
		CEmailLog rec = null;
		ArrayList retval = default(ArrayList);

		rgarr = new ArrayList();
		while (iterator.MoveNext())
		{
			rec = new CEmailLog();
			if (rec.Load(iterator.rsList)) {
				rgarr.Add(rec);
			}
		}
		retval = rgarr;
		return retval;
	} // InternalListArray

} // CEmailLog
}
