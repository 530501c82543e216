/*
 * Maps one row of the PasswordResetCode table to an object and adds cursor-style listing over many
 * rows. A single row is loaded by its index, or by a person and code pair through LoadCode, and
 * every path ends in Load(RecordSet), which copies the current row into the fields. Commit inserts
 * the row when ixPasswordResetCode is -1 and updates it when the index is positive. For lists,
 * List or ListNow stores an open recordset in rsList, and each MoveNext loads the next row into
 * this same object. The recordset is closed when MoveNext runs past the end or when CloseList is
 * called, so callers that stop early must call CloseList.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{

	[CodeGenerator("activerecord", "PasswordResetCode")]
	internal class CPasswordResetCode
	{
		/// <summary>
		/// -1 marks a record not yet stored; Commit then inserts it and writes back the new index.
		/// </summary>
		[ConvertToProperty()]
		[ProxyReadOnly()]
		[ProxyRequireNone()]
		private int m_ixPasswordResetCode;
		[ConvertToProperty()]
		private int m_ixPerson;
		[ProxyNameField("FB_PASSWORDRESETCODE")]
		[ConvertToProperty()]
		private string m_sPasswordResetCode;
		[@NonSerialized()]
		[XmlNonSerialized()]
		private bool m_fLoaded;
		/// <summary>
		/// Open recordset that List and MoveNext walk; it is null when no list is active and after
		/// it is closed.
		/// </summary>
		[System.NonSerialized()]
		[@NonSerialized()]
		[XmlNonSerialized()]
		private RecordSet rsList;
		/// <summary>
		/// True until the first MoveNext after a List call, so that call reads the current row
		/// instead of skipping it.
		/// </summary>
		[System.NonSerialized()]
		[@NonSerialized()]
		[XmlNonSerialized()]
		private bool bBeforeFirstItem;
		/// <summary>
		/// Every column of the last loaded row, keyed by lower-cased name, including columns
		/// outside the three mapped fields.
		/// </summary>
		[@NonSerialized()]
		[XmlNonSerialized()]
		[ConvertToProperty()]
		private WasabiDictionary<Object> m_dictQueryFields;

		/// <summary>
		/// With a recordset, the object loads its current row; otherwise it loads by index when one
		/// other than -1 is given. With neither, it stays blank with index -1, ready for an insert
		/// or for listing.
		/// </summary>
		internal CPasswordResetCode([Optional()]
			int? ixPasswordResetCode, [Optional()]
			RecordSet rs)
		{
			m_ixPasswordResetCode = -1;
			m_sPasswordResetCode = "";
			m_fLoaded = false;
			rsList = null;
			bBeforeFirstItem = true;
			m_dictQueryFields = new WasabiDictionary<Object>();
			if (!ixPasswordResetCode.HasValue)
			{
				ixPasswordResetCode = -1;
			}
			if (object.ReferenceEquals(rs, null))
			{
				rs = null;
			}
			if (rs != null)
			{
				Load(rs);
			}
			else
			{
				if (ixPasswordResetCode.Value != -1)
				{
					Load(ixPasswordResetCode.Value);
				}
			}
		}

		public int ixPasswordResetCode
		{
			get
			{
				return this.m_ixPasswordResetCode;
			}
			set
			{
				this.m_ixPasswordResetCode = value;
			}
		}

		public int ixPerson
		{
			get
			{
				return this.m_ixPerson;
			}
			set
			{
				this.m_ixPerson = value;
			}
		}

		public string sPasswordResetCode
		{
			get
			{
				return this.m_sPasswordResetCode;
			}
			set
			{
				this.m_sPasswordResetCode = value;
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
		/// Reports true when no list is open, so a caller looping on !EOF stops at once.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool functionReturnValue = false;
				functionReturnValue = true;
				if (rsList == null)
				{

				}
				else
					functionReturnValue = rsList.EOF;
				return functionReturnValue;
			}
		}

		internal WasabiDictionary<Object> dictQueryFields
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
		/// Selects the three mapped columns from PasswordResetCode; the callers below add their
		/// WHERE, ORDER BY and limit to it.
		/// </summary>
		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery()
		{
			ObdaLor.DrataRa.Database.CSelectQuery functionReturnValue = null;
			ObdaLor.DrataRa.Database.CSelectQuery ret = null;
			ret = new ObdaLor.DrataRa.Database.CSelectQuery("PasswordResetCode", null, false);
			ret.Validate = true;
			FillQuery(ret);
			functionReturnValue = ret;
			return functionReturnValue;
		}

		/// <summary>
		/// Commit writes nothing and returns false unless ixPerson is above 1; for example,
		/// ixPerson 0 or 1 leaves the table unchanged.
		/// </summary>
		internal bool ActiveRecord_BeforeCommit()
		{
			return this.ixPerson > 1;
		}

		/// <summary>
		/// Both the person and the code must match; when no row does, Load receives an empty
		/// recordset and returns false.
		/// </summary>
		internal bool LoadCode(int ixPerson, string sPasswordResetCode)
		{
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			bool functionReturnValue = false;
			query = GetSelectQuery();
			query.AddWhere("ixPerson = @ixPerson");
			query.AddWhere("sPasswordResetCode = @sPasswordResetCode");
			query.SetParamInt("ixPerson", ixPerson);
			query.SetParamString("sPasswordResetCode", sPasswordResetCode);
			functionReturnValue = Load(query.GetCommand().Execute(null));
			return functionReturnValue;
		}

		/// <summary>
		/// Throws when the base table differs, because the select columns below are qualified with
		/// the PasswordResetCode table name.
		/// </summary>
		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			if (query.BaseTable != "PasswordResetCode")
			{
				throw new System.ArgumentException("Base table of query must be \"PasswordResetCode\"");
			}
			query.AddSelect("PasswordResetCode.ixPasswordResetCode AS ixPasswordResetCode");
			query.AddSelect("PasswordResetCode.ixPerson AS ixPerson");
			query.AddSelect("PasswordResetCode.sPasswordResetCode AS sPasswordResetCode");
		}

		internal ObdaLor.DrataRa.Database.CSelectQuery ActiveRecord_GetSelectQuery()
		{
			ObdaLor.DrataRa.Database.CSelectQuery functionReturnValue = null;
			ObdaLor.DrataRa.Database.CSelectQuery ret = null;
			ret = new ObdaLor.DrataRa.Database.CSelectQuery("PasswordResetCode", null, null);
			FillQuery(ret);
			functionReturnValue = ret;
			return functionReturnValue;
		}
		/// <summary>
		/// When given -1, the index is read from the request instead. If that also gives -1, no
		/// query runs, rs stays null, and Load(rs) returns false and clears fLoaded.
		/// </summary>
		internal bool Load(int ixPasswordResetCode)
		{
			Error err = new Error();
			int ixT = 0;
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			CCmd cmdActiveRecord = null;
			RecordSet rs = null;
			bool functionReturnValue = false;
			bool rsOpen = false;
			try
			{
				functionReturnValue = false;
				ixT = ixPasswordResetCode;
				if (ixT == -1)
				{
					ixT = __Global.__Current.IntRequest("ixPasswordResetCode", null);
				}
				if (ixT != -1 & Information.IsNumeric(ixT))
				{
					query = GetSelectQuery();
					query.AddWhere("PasswordResetCode.ixPasswordResetCode = @PASSWORDRESETCODE_ixPasswordResetCode");
					query.SetParam("PASSWORDRESETCODE_ixPasswordResetCode", ixT, "I");
					cmdActiveRecord = query.GetCommand();
					rs = cmdActiveRecord.Execute(null);
					rsOpen = true;
				}
				functionReturnValue = Load(rs);
			}
			finally
			{
				// The recordset is closed only when this method opened it, even if Load throws.
				if (rsOpen)
				{
					__Global.__Current.CloseRS(ref rs);
				}
			}
			return functionReturnValue;
		}


		/// <summary>
		/// Returns false and clears fLoaded for a null or empty recordset. Otherwise it reads only
		/// the current row and leaves the cursor where it is, which MoveNext depends on.
		/// </summary>
		internal bool Load(RecordSet rs)
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			if (rs != null)
			{
				if (!rs.EOF)
				{
					ixPasswordResetCode = Wasabi.Runtime.Conversion.CLng(rs["ixPasswordResetCode"].Value);
					// NullToZero and NullToBlank turn database nulls into 0 and an empty string.
					ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					sPasswordResetCode = __Global.__Current.NullToBlank(rs["sPasswordResetCode"]);
					LoadQueryFields(rs);
					functionReturnValue = true;
					fLoaded = true;
					return functionReturnValue;
				}
			}
			fLoaded = false;

			return functionReturnValue;
		}

		[ProxyForceReload()]
		[ProxyRequireWrite()]
		public bool Commit()
		{
			return Commit(CacheClear.All);
		}

		/// <summary>
		/// The index must be -1 or at least 1; for example, 0 or -5 throws before any database
		/// work. The recordset is opened with a keyset so that AddNew and UpdateRS can write
		/// through it.
		/// </summary>
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			bool functionReturnValue = false;
			CCmd cmd = null;
			RecordSet rs = null;
			string sM = null;
			bool fSuccess = false;
			if (Wasabi.Runtime.Conversion.CLng(ixPasswordResetCode) < 1 && Wasabi.Runtime.Conversion.CLng(ixPasswordResetCode) != -1)
			{
				throw new System.ArgumentOutOfRangeException("ixPasswordResetCode must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			fSuccess = false;
			functionReturnValue = false;
			if (!ActiveRecord_BeforeCommit())
			{
				return fSuccess;
			}
			cmd = __Global.__Current.GetCmd("SELECT * FROM PasswordResetCode WHERE ixPasswordResetCode = ?", "I");
			cmd.SetParam(1, ixPasswordResetCode);
			rs = cmd.ExecuteKeyset();
			if (Wasabi.Runtime.Conversion.CLng(ixPasswordResetCode) == Wasabi.Runtime.Conversion.CLng(-1))
			{
				rs.AddNew();
				// The return value doubles as an insert flag: after UpdateRS it triggers reading
				// the generated index back into ixPasswordResetCode.
				functionReturnValue = true;
			}
			else
			{
				// A positive index with no matching row throws after the recordset has been
				// closed.
				if (rs.EOF)
				{
					__Global.__Current.CloseRS(ref rs);
					sM = String.Format("ixPasswordResetCode={0} does not exist.", ixPasswordResetCode);
					throw new System.ArgumentOutOfRangeException(sM);
				}
			}
			rs["ixPerson"].Value = ixPerson;
			rs["sPasswordResetCode"].Value = sPasswordResetCode;
			__Global.__Current.UpdateRS(rs, nCacheClearLevel);
			if (functionReturnValue)
			{
				ixPasswordResetCode = __Global.__Current.GetJustInsertedIx(rs, "ixPasswordResetCode");
			}
			__Global.__Current.CloseRS(ref rs);
			fSuccess = true;

			return fSuccess;
		}

		[ProxyRequireWrite()]
		public bool Delete()
		{
			CCmd cmd = null;
			bool functionReturnValue = false;
			functionReturnValue = false;
			cmd = __Global.__Current.GetCmd("DELETE FROM PasswordResetCode WHERE ixPasswordResetCode = ?", "I");
			cmd.SetParam(1, ixPasswordResetCode);
			cmd.ExecuteNonQuery(null);
			return functionReturnValue;
		}

		internal bool List([Optional()]
			string sConditions, [Optional()]
			string sOrderBy)
		{
			bool functionReturnValue = false;
			if (object.ReferenceEquals(sConditions, null))
			{
				sConditions = "";
			}
			if (object.ReferenceEquals(sOrderBy, null))
			{
				sOrderBy = "";
			}
			functionReturnValue = ListNow(sOrderBy, sConditions, null, null);
			return functionReturnValue;
		}

		internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			return InternalList(query.GetCommand().Execute(null));
		}

		/// <summary>
		/// Conditions and order are passed in as raw SQL text, and named parameters are bound in
		/// array order. The limit applies only when it is above zero, so the default -1 returns
		/// every row.
		/// </summary>
		internal bool ListNow([Optional()]
			string sOrderBy, [Optional()]
			string sConditions, [Optional()]
			ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams, [Optional()]
			int? cLimit)
		{
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.Database.CNamedQueryParam par = null;
			IEnumerator en;
			bool functionReturnValue = false;
			if (object.ReferenceEquals(sOrderBy, null))
			{
				sOrderBy = "";
			}
			if (object.ReferenceEquals(sConditions, null))
			{
				sConditions = "";
			}
			if (object.ReferenceEquals(rgNamedParams, null))
			{
				rgNamedParams = null;
			}
			if (!cLimit.HasValue)
			{
				cLimit = -1;
			}
			functionReturnValue = false;
			query = GetSelectQuery();
			if (cLimit.Value > 0)
			{
				query.Limit = cLimit.Value;
			}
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
				en = rgNamedParams.GetEnumerator();
				while (en.MoveNext())
				{
					par = (ObdaLor.DrataRa.Database.CNamedQueryParam)en.Current;
					query.SetParam(par);
				}
			}
			functionReturnValue = List(query);
			return functionReturnValue;
		}

		/// <summary>
		/// A caller's query is changed in place, because the conditions are added to that same
		/// object before counting.
		/// </summary>
		internal int Count([Optional()]
			string sConditions, [Optional()]
			Database.CSelectQuery query)
		{
			int functionReturnValue = 0;
			if (object.ReferenceEquals(sConditions, null))
			{
				sConditions = "";
			}
			if (object.ReferenceEquals(query, null))
			{
				query = GetSelectQuery();
			}
			if (Strings.Len(sConditions) > 0)
			{
				query.AddWhere(sConditions);
			}
			functionReturnValue = query.Count();
			return functionReturnValue;
		}
		/// <summary>
		/// Replaces rsList without closing any recordset already held there; it only resets the
		/// first-item flag.
		/// </summary>
		private bool InternalList(RecordSet rs)
		{
			bool functionReturnValue = false;
			rsList = rs;
			bBeforeFirstItem = true;
			functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// The first call after List keeps the cursor in place and later calls advance it first, so
		/// each row is visited once. Rows that fail to load are skipped. At the end, rsList is
		/// closed and false is returned.
		/// </summary>
		internal bool MoveNext()
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			if (rsList == null)
			{
				return functionReturnValue;
			}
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
						functionReturnValue = true;
						return functionReturnValue;
					}
					rsList.MoveNext();
				}
			}
			__Global.__Current.CloseRS(ref rsList);
			return functionReturnValue;
		}

		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}

		/// <summary>
		/// Field names are lower-cased, so QueryField("IXPERSON") finds the value stored under
		/// "ixperson". The dictionary is replaced on each row, so values from a previous row do not
		/// remain.
		/// </summary>
		internal void LoadQueryFields(RecordSet rs)
		{
			Field f = null;
			IEnumerator en;
			dictQueryFields = new WasabiDictionary<Object>();
			en = rs.Fields.GetEnumerator();
			while (en.MoveNext())
			{
				f = (Field)en.Current;
				dictQueryFields[Strings.LCase(f.Name)] = f.ValueOrNull;
			}
		}

		/// <summary>
		/// Fills the same lower-cased dictionary from any key-value collection, converting each key
		/// to a string.
		/// </summary>
		internal void LoadQueryFields(IDictionary dict)
		{
			DictionaryEntry de;
			IEnumerator en;
			dictQueryFields = new WasabiDictionary<Object>();
			en = dict.GetEnumerator();
			while (en.MoveNext())
			{
				de = (DictionaryEntry)en.Current;
				dictQueryFields[Strings.LCase(Wasabi.Runtime.Conversion.CStr(de.Key))] = de.Value;
			}
		}


		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			return dictQueryFields[Strings.LCase(sFieldName)];
		}

		/// <summary>
		/// Returns null when no row matches both the person and the code.
		/// </summary>
		internal static CPasswordResetCode GetResetCode(int ixPerson, string sPasswordResetCode)
		{
			CPasswordResetCode functionReturnValue = null;
			CPasswordResetCode PasswordResetCode = null;
			PasswordResetCode = new CPasswordResetCode(null, null);
			if (PasswordResetCode.LoadCode(ixPerson, sPasswordResetCode))
			{
				functionReturnValue = PasswordResetCode;
			}
			else
			{
				functionReturnValue = null;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Removes every code stored for the person in one statement, without loading any objects.
		/// </summary>
		internal static void DeleteAllForPerson(int ixPerson)
		{
			CCmd cmd = null;
			cmd = __Global.__Current.GetCmd(
				"DELETE " +
				"FROM " +
				"PasswordResetCode " +
				"WHERE " +
				"ixPerson = ?", "I");
			cmd.SetParam(1, ixPerson);
			cmd.ExecuteNonQuery(null);
		}
		internal static ArrayList ListArray([Optional()]
			string sConditions, [Optional()]
			string sOrderBy)
		{
			CPasswordResetCode iterator = null;
			ArrayList functionReturnValue = null;
			if (object.ReferenceEquals(sConditions, null))
			{
				sConditions = "";
			}
			if (object.ReferenceEquals(sOrderBy, null))
			{
				sOrderBy = "";
			}
			iterator = new CPasswordResetCode(null, null);
			iterator.ListNow(sOrderBy, sConditions, null, null);
			functionReturnValue = InternalListArray(iterator);
			return functionReturnValue;
		}

		internal static ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			CPasswordResetCode iterator = null;
			ArrayList functionReturnValue = null;
			iterator = new CPasswordResetCode(null, null);
			iterator.List(query);
			functionReturnValue = InternalListArray(iterator);
			return functionReturnValue;
		}

		/// <summary>
		/// Each MoveNext loads the row into the iterator itself. A new object then loads the same
		/// row from the iterator's recordset, so each list entry is a separate copy, and the
		/// iterator's recordset ends up closed.
		/// </summary>
		private static ArrayList InternalListArray(CPasswordResetCode iterator)
		{
			ArrayList objlist = null;
			CPasswordResetCode o = null;
			ArrayList functionReturnValue = null;
			objlist = new ArrayList();
			while (iterator.MoveNext())
			{
				o = new CPasswordResetCode(null, null);
				if (o.Load(iterator.rsList))
				{
					objlist.Add(o);
				}
			}
			functionReturnValue = objlist;
			return functionReturnValue;
		}
	}
}
