/*
 * Maps rows of the Holiday table to objects and back. Load fills the fields from a record set,
 * either found by id or passed in, and Commit validates the fields before inserting or updating
 * the row. Delete removes the row when the caller owns it or is an admin. The list methods turn
 * one instance into a cursor: they keep an open record set in rsList, and each MoveNext reloads
 * the instance from the next row. ListArray uses that cursor to return separate instances. Column
 * values from the last loaded row are kept in dictQueryFields under lower-cased names.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System.Collections;
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	[Serializable(), CodeGenerator("ActiveRecord", "Holiday")]
	internal class CHoliday
	{
		/// <summary>
		/// A value of -1 means the holiday is not stored yet: Commit inserts when it is -1 and
		/// updates when it is 1 or more.
		/// </summary>
		[ConvertToProperty(), ProxyRequireNone(), ProxyReadOnly()]
		private int m_ixHoliday;
		
		[ConvertToProperty()]
		private int m_ixPerson;
		
		[ProxyNameField("FB_HOLIDAY"), ConvertToProperty()]
		private string m_sHoliday;
		
		[ConvertToProperty()]
		private DateTime m_dtHoliday;
		
		[ConvertToProperty()]
		private DateTime m_dtHolidayEnd;
		
		/// <summary>
		/// Becomes true only when Load(rs) actually read a row.
		/// </summary>
		[@NonSerialized(), XmlNonSerialized()]
		private bool m_fLoaded;
		
		[System.NonSerialized(), XmlNonSerialized()]
		private RecordSet rsList;
		
		/// <summary>
		/// True right after a list is opened, so the first MoveNext reads the current row instead
		/// of skipping past it.
		/// </summary>
		[System.NonSerialized(), XmlNonSerialized()]
		private bool bBeforeFirstItem;

		/// <summary>
		/// Holds every column of the last loaded row, keyed by lower-cased column name.
		/// </summary>
		[ConvertToProperty(), @NonSerialized(), XmlNonSerialized()]
		private WasabiDictionary<object> m_dictQueryFields;
		/// <summary>
		/// A record set takes precedence over an id, and with neither (or an id of -1) nothing is
		/// loaded. For example, passing id 5 loads holiday 5, while passing nothing leaves
		/// ixHoliday at -1, ready for an insert.
		/// </summary>
		internal CHoliday([Optional] int? ixHoliday, [Optional] RecordSet rs)
		{
			m_ixHoliday = -1;
			m_ixPerson = 0;
			// Unset dates use the same marker that Load writes for null date columns.
			m_dtHoliday = Information.vbInvalidDate;
			m_dtHolidayEnd = Information.vbInvalidDate;
			m_fLoaded = false;
			rsList = null;
			bBeforeFirstItem = true;
			m_dictQueryFields = new WasabiDictionary<object>();

			if (ixHoliday == null) {
				ixHoliday = -1;
			}
			if (rs == null) {
				rs = null;
			}

			if (rs != null) {
				Load(rs);
			} else {
				if (ixHoliday.Value != -1) {
					Load(ixHoliday.Value);
				}
			}
		}

		//Properties with "not_zoned" because StringTemplate (used by DrataRa 
		//emailing) mistakenly zones DateTime property access if accessing
		//a property with *any* case-insensitive substring 'date'
		public System.DateTime notzdtHoliday
		{
			get {
				return dtHoliday;
			}
			set {
				dtHoliday = value;
			}
		}
		public System.DateTime notzdtHolidayEnd
		{
			get {
				return dtHolidayEnd;
			}
			set {
				dtHolidayEnd = value;
			}
		}
		public int ixHoliday
		{
			get {
				return m_ixHoliday;
			}
			set {
				m_ixHoliday = value;
			}
		}
		public int ixPerson
		{
			get {
				return m_ixPerson;
			}
			set {
				m_ixPerson = value;
			}
		}
		public string sHoliday
		{
			get {
				return m_sHoliday;
			}
			set {
				m_sHoliday = value;
			}
		}
		public DateTime dtHoliday
		{
			get {
				return m_dtHoliday;
			}
			set {
				m_dtHoliday = value;
			}
		}
		public DateTime dtHolidayEnd
		{
			get {
				return m_dtHolidayEnd;
			}
			set {
				m_dtHolidayEnd = value;
			}
		}
		public bool fLoaded
		{
			get {
				return m_fLoaded;
			}
			set {
				m_fLoaded = value;
			}
		}
		//---Needed for List function --------
		internal bool EOF
		{
			// Reports true when no list record set is held; otherwise it passes on that record
			// set's EOF.
			get {
				bool EOF = false;
				EOF = true;
				if (rsList == null) {
				} else {
					EOF = rsList.EOF;
				}
				
				return EOF;
			}
		}
		internal WasabiDictionary<object> dictQueryFields
		{
			get {
				return m_dictQueryFields;
			}
			set {
				m_dictQueryFields = value;
			}
		}

		/// <summary>
		/// Commit calls this, and any error text is written into the shared fields on
		/// __Global.__Current.
		/// </summary>
		private bool ActiveRecord_BeforeCommit()
		{
			return CheckFields(ref __Global.__Current.errName, ref __Global.__Current.errDate2);
		}

		internal bool CheckFields(ref string errName, ref string errDate2)
		{
			// The && chain stops at the first failing check, so only that check's message is set;
			// a failed CheckAuth sets no message at all.
			return CheckAuth() && CheckDates(ref errDate2) && CheckName(ref errName);
		}
		internal bool CheckAuth()
		{
			// Passes when the current person owns the holiday or is an admin.
			return __Global.__Current.GetPersonID() == ixPerson || __Global.__Current.IsAdmin();
		}
		internal bool CheckDates(ref string errDate2)
		{
			bool CheckDates = false;
			CheckDates = false;
			// The end must be strictly after the start, so a start and end at the same instant
			// fail.
			if (dtHolidayEnd <= dtHoliday) {
				errDate2 = __Global.__Current.FB_END_BEFORE_START;

			} else {
				CheckDates = true;
			}
			return CheckDates;
		}
		internal bool CheckName(ref string errName)
		{
			bool CheckName = false;
			CheckName = false;
			// Because the name is trimmed first, a name made only of spaces counts as empty.
			if (Strings.Len(Strings.Trim(sHoliday)) == 0) {
				errName = __Global.__Current.FB_HOLIDAY_NEED_NAME;

			} else {
				CheckName = true;
			}
			return CheckName;
		}

		/// <summary>
		/// Widens the range so it covers whole days, moving the start to the start of its day and
		/// the end to the end of its day.
		/// </summary>
		internal void AllDay()
		{
			dtHoliday = __Global.__Current.DayStart(dtHoliday);
			dtHolidayEnd = __Global.__Current.DayEnd(dtHolidayEnd);
		}
		internal bool Delete()
		{
			CCmd cmd = null;

			bool Delete = false;
			Delete = false;
			// Without authorisation this returns false and runs no command; with it, the result is
			// true whether or not a row matched.
			if (! CheckAuth()) {
			} else {
				cmd = __Global.__Current.GetCmd("DELETE FROM Holiday WHERE ixHoliday = ?", "I");
				cmd.SetParam(1, ixHoliday);
				cmd.ExecuteNonQuery();
				cmd = null;
				Delete = true;
			}
			return Delete;
		}
		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			// All selected columns are qualified with "Holiday", so they only resolve against that
			// base table.
			if (query.BaseTable != "Holiday") {
				throw new ArgumentException("Base table of query must be \"Holiday\"");
			}
			query.AddSelect("Holiday.ixHoliday AS ixHoliday");
			query.AddSelect("Holiday.ixPerson AS ixPerson");
			query.AddSelect("Holiday.sHoliday AS sHoliday");
			query.AddSelect("Holiday.dtHoliday AS dtHoliday");
			query.AddSelect("Holiday.dtHolidayEnd AS dtHolidayEnd");
		}

		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery()
		{
			ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery = null;
			ObdaLor.DrataRa.Database.CSelectQuery query = null;

			query = new ObdaLor.DrataRa.Database.CSelectQuery("Holiday");
			FillQuery(query);
			GetSelectQuery = query;
			return GetSelectQuery;
		}
		internal bool Load(int ixHoliday)
		{
			Error err = new Error();
			int ixExisting = 0;
			Database.CSelectQuery query = null;
			CCmd cmd = null;
			RecordSet rs = null;

			bool wasOpen = false;
			bool Load = false;
			try {
				Load = false;
				ixExisting = ixHoliday;

				// An id of -1 means the id is read from the request value "ixHoliday". If that
				// also gives -1, rs stays null and Load(rs) returns false.
				if (ixExisting == -1) {
					ixExisting = __Global.__Current.IntRequest("ixHoliday");
				}
				if (ixExisting != -1 & Information.IsNumeric(ixExisting)) {
					query = GetSelectQuery();
					query.AddWhere("Holiday.ixHoliday = @HOLIDAY_ixHoliday");
					query.SetParam("HOLIDAY_ixHoliday", ixExisting, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					// Records that a record set was opened, so the finally block closes it even if
					// Load(rs) throws.
					wasOpen = true;
				}
				Load = this.Load(rs);
			} finally { if (wasOpen) { __Global.__Current.CloseRS(ref rs); } }

			return Load;
		}
		internal bool Load(RecordSet rs)
		{
			bool Load = false;
			Load = false;
			// Reads only the current row and does not advance it. Null columns become 0, a blank
			// string or the invalid date. On a null record set or EOF the fields are left as they
			// were and fLoaded becomes false.
			if (rs != null) {
				if (! rs.EOF) {
					ixHoliday = Conversion.CLng(rs["ixHoliday"].Value);
					ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					sHoliday = __Global.__Current.NullToBlank(rs["sHoliday"]);
					dtHoliday = __Global.__Current.NullToInvalidDate(rs["dtHoliday"]);
					dtHolidayEnd = __Global.__Current.NullToInvalidDate(rs["dtHolidayEnd"]);

					LoadQueryFields(rs);

					Load = true;
					fLoaded = true;
					return Load;
				}
			}
			fLoaded = false;

			return Load;
		}
		
		[ProxyRequireWrite(), ProxyForceReload()]
		public bool Commit()
		{
			bool Commit = false;
			// The public entry point clears every cache level after writing.
			Commit = this.Commit(CacheClear.All);
			return Commit;
		}
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			bool Commit = false;

			CCmd cmd = null;
			RecordSet rs = null;
			string BadIndexLabel = null;

			bool wasOpen = false;

			// Only -1 or ids of 1 and above are accepted. For example, 0 or -2 throw here, before
			// any database work.
			if (Conversion.CLng(ixHoliday) < 1 && Conversion.CLng(ixHoliday) != -1) {
				throw new ArgumentOutOfRangeException("ixHoliday must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
            
			wasOpen = false;
			Commit = false;
			// When validation fails, this returns false without touching the database; the
			// messages sit in the global error fields.
			if (! ActiveRecord_BeforeCommit()) {
			} else {
				// The same select serves inserts too: with -1 it matches no row, and AddNew then
				// appends a new row to the keyset.
				cmd = __Global.__Current.GetCmd("SELECT * FROM Holiday WHERE ixHoliday = ?", "I");
				cmd.SetParam(1, ixHoliday);
				rs = cmd.ExecuteKeyset();
				if (Conversion.CLng(ixHoliday) == Conversion.CLng(- 1)) {
					rs.AddNew();
					// Commit marks insert mode so the new id is read back after the update; the
					// method's result is wasOpen, not this flag.
					Commit = true;
				} else {
					if (rs.EOF) {
						__Global.__Current.CloseRS(ref rs);
						BadIndexLabel = string.Format("ixHoliday={0} does not exist.", ixHoliday);
						throw new ArgumentOutOfRangeException(BadIndexLabel);
					}
				}
				rs["ixPerson"].Value = ixPerson;
				rs["sHoliday"].Value = sHoliday;
				rs["dtHoliday"].Value = dtHoliday;
				rs["dtHolidayEnd"].Value = dtHolidayEnd;
				__Global.__Current.UpdateRS(rs, nCacheClearLevel);
				if (Commit) {
					ixHoliday = __Global.__Current.GetJustInsertedIx(rs, "ixHoliday");
				}
				__Global.__Current.CloseRS(ref rs);
				wasOpen = true;
			}
			// True whenever validation passed and the row was written, for both inserts and
			// updates.
			return wasOpen;
		}

		internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
		{
			bool List = false;
			if (sConditions == null) {sConditions = "";}
			if (sOrderBy == null) {sOrderBy = "";}
			// ListNow takes the order first, so the two arguments are passed in swapped order
			// here.
			List = ListNow(sOrderBy, sConditions);
			return List;
		}
		internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			// Runs the query and stores the cursor but loads no row; the first MoveNext loads it.
			return InternalList(query.GetCommand().Execute());
		}
		internal bool ListNow(
			[Optional] string sOrderBy, [Optional] string sConditions,
			[Optional] ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams,
			[Optional] int ? cLimit)
		{
			Database.CSelectQuery query = null;
			Database.CNamedQueryParam paramOne = null;
			IEnumerator paramEnum = null;
			bool ListNow = false;

			if (sOrderBy == null) {
				sOrderBy = "";
			}
			if (sConditions == null) {
				sConditions = "";
			}
			if (rgNamedParams == null) {
				rgNamedParams = null;
			}
			if (cLimit == null) {
				cLimit = -1;
			}
			ListNow = false;
			query = GetSelectQuery();
			// cLimit defaults to -1, and only a positive value sets a limit, so 0 also means no
			// limit.
			if (cLimit > 0) {
				query.Limit = cLimit.GetValueOrDefault();
			}
			// sConditions is added as raw WHERE text, and the named parameters bind the
			// placeholders it contains.
			if (Strings.Len(sConditions) > 0) {
				query.AddWhere(sConditions);
			}
			if (Strings.Len(sOrderBy) > 0) {
				query.AddOrderBy(sOrderBy);
			}
			if (rgNamedParams != null) {
				paramEnum = rgNamedParams.GetEnumerator();
				while (paramEnum.MoveNext()) {
					paramOne = (Database.CNamedQueryParam) paramEnum.Current;
					query.SetParam(paramOne);
				}
			}
			ListNow = List(query);
			return ListNow;
		}
		internal int Count([Optional] string sConditions
			, [Optional] ObdaLor.DrataRa.Database.CSelectQuery query
			)
		{
			int Count = 0;
			if (sConditions == null) {
				sConditions = "";
			}
			if (query == null) {
				query = GetSelectQuery();
			}
			// When a query is passed in, the conditions are added to that caller's query object
			// itself.
			if (Strings.Len(sConditions) > 0) {
				query.AddWhere(sConditions);
			}
			Count = query.Count();
			return Count;
		}
		
		/// <summary>
		/// Resets bBeforeFirstItem so the next MoveNext returns the first row of the new record
		/// set.
		/// </summary>
		private bool InternalList(RecordSet rs)
		{
			bool InternalList = false;
			rsList = rs;
			bBeforeFirstItem = true;
			InternalList = true;
			return InternalList;
		}
		internal bool MoveNext()
		{
			bool MoveNext = false;
			MoveNext = false;
			if (rsList == null) {
				//pass to return false
			} else {
				if (! rsList.EOF) {
					// The first call stays on the current row, and later calls step past the row
					// returned last time.
					if (bBeforeFirstItem) {
						bBeforeFirstItem = false;
					} else {
						rsList.MoveNext();
					}
					// While not at EOF, Load succeeds for any row, so this returns on the first
					// row it reaches.
					while (! (rsList.EOF)) {
						if (Load(rsList)) {
							MoveNext = true;
							return MoveNext;
						}
						rsList.MoveNext();
					}
				}
				// The record set is closed here once the end is reached, so a caller that iterates
				// to the end need not call CloseList.
				__Global.__Current.CloseRS(ref rsList);
			}
			return MoveNext;
		}
		/// <summary>
		/// For callers that stop iterating before MoveNext returns false.
		/// </summary>
		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}
		
		internal void LoadQueryFields(RecordSet rs)
		{
			//'Load name/value pairs from extra select columns
			//'Could be done in Load(rs), but we only want to loop through recordset once
			//'If you want to reference these values, do it like the following example:
			//'    ? active.dictQueryFields("columnname")

			Field fieldOne = null;
			IEnumerator fieldEnum = null;

            // A fresh dictionary for each row stops values from an earlier row from lingering. It
            // includes the five mapped columns, for example under "ixholiday".
            dictQueryFields = new WasabiDictionary<object>();
			fieldEnum = ((IEnumerable) rs.Fields).GetEnumerator();
			while (fieldEnum.MoveNext()) {
				fieldOne = (Field) fieldEnum.Current;
				dictQueryFields[Strings.LCase(fieldOne.Name)] = fieldOne.ValueOrNull;
			}
		}
		internal void LoadQueryFields(IDictionary dict)
		{
			//'Load name/value pairs from extra select columns
			//'If you want to reference these values, do it like the following example:
			//'    ? active.dictQueryFields("columnname")

			DictionaryEntry entryOne = default(DictionaryEntry);
			IEnumerator dictEnum = null;

            // Keys are converted with CStr and then lower-cased, so two keys that differ only in
            // case end up as one entry holding the later value.
            dictQueryFields = new WasabiDictionary<object>();
			dictEnum = ((IEnumerable) dict).GetEnumerator();
			while (dictEnum.MoveNext()) {
				entryOne = (DictionaryEntry) dictEnum.Current;
				dictQueryFields[Strings.LCase(Conversion.CStr(entryOne.Key))] = entryOne.Value;
			}
		}

		//These are technically unnecessary (since you could access query fields via the property directly),
		//but these make a nicer API.
		
		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			// Lower-casing the name matches how LoadQueryFields stored the keys, which makes the
			// lookup case-insensitive.
			return dictQueryFields[Strings.LCase(sFieldName)];
		}

		/// <summary>
		/// The conditions and order are passed on to ListNow in the order that method expects.
		/// </summary>
		internal static System.Collections.ArrayList ListArray([Optional] string sConditions
			, [Optional] string sOrderBy)
		{
			CHoliday active = null;
            System.Collections.ArrayList ListArray = null;

			if (sConditions == null) { sConditions = ""; }
			if (sOrderBy == null) { sOrderBy = ""; }
			
			active = new CHoliday();
			active.ListNow(sOrderBy, sConditions);
			ListArray = InternalListArray(active);
			return ListArray;
		}

        internal static ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			CHoliday active = null;
            ArrayList ListArray = null;

			active = new CHoliday();
			active.List(query);
			ListArray = InternalListArray(active);
			return ListArray;
		}
		
		/// <summary>
		/// After each MoveNext the cursor is still on the row it just loaded, so a new instance
		/// loads that same row. The iterator's record set is closed by its final MoveNext.
		/// </summary>
		private static ArrayList InternalListArray(CHoliday iterator)
		{
			ArrayList rgList = null;
			CHoliday active = null;
			ArrayList InternalListArray = null;

			rgList = new ArrayList();
			while (iterator.MoveNext()) {
				active = new CHoliday();
				// Reading rsList of another instance is allowed here because both instances are of
				// the same class.
				if (active.Load(iterator.rsList)) {
					rgList.Add(active);
				}
			}
			InternalListArray = rgList;
			return InternalListArray;
		}
	}
}
