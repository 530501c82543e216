/*
 * Maps one row of the ShipDate table onto an in-memory object and back. Load fills the fields from
 * the current row of a recordset. Commit writes them through an updatable keyset, inserting when
 * ixShipDate is -1 and updating otherwise, and Delete removes the row by key. Listing works as a
 * cursor kept in rsList: ListNow or List(query) builds a select from GetSelectQuery, InternalList
 * stores the recordset, and MoveNext reloads this same instance row by row until EOF and then
 * closes it. The four-argument constructor instead computes a new row from ship-date and
 * hours-remaining reports through Calculate, and the fields can be written to the current response
 * as a JavaScript object literal or as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Wasabi.Runtime;
using ADODB = Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	/// <summary>
	/// A ShipDate object encapsulates a row in the ShipDate table.
	/// The "ixShipDate" column is the primary key.
	/// </summary>
	
	[AlsoExistsOnClient]
	[CodeGenerator("ActiveRecord", "ShipDate")]
	[CodeGenerator("xmlserializable", "shipDate"), CodeGenerator("Serializable")]
	internal partial class CShipDate : CMarshalByRefObject, IJSSerializable, IXmlSerializable
	{
		/// <summary>
		/// Column list spliced into the raw SQL of ListForFixForProjectToday; it is set only by the
		/// parameterless constructor, which the other constructor reaches through this().
		/// </summary>
		[@NonSerialized, XmlNonSerialized]
		private string sFieldsJoin;

		/// <summary></summary>
		[ProxyRequireNone, ConvertToProperty, ProxyReadOnly]
		private int m_ixShipDate = -1;

		/// <summary></summary>
		[ConvertToProperty]
		private int m_ixFixFor = 0;

		/// <summary></summary>
		[ConvertToProperty]
		private int m_ixPriority = 7;

		/// <summary></summary>
		[ConvertToProperty]
		private DateTime m_dtCalc = Information.vbInvalidDate;

		/// <summary></summary>
		[ConvertToProperty]
		private DateTime m_dtLow = Information.vbInvalidDate;

		/// <summary></summary>
		[ConvertToProperty]
		private DateTime m_dtMid = Information.vbInvalidDate;

		/// <summary></summary>
		[ConvertToProperty]
		private DateTime m_dtHigh = Information.vbInvalidDate;

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsLow = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsMid = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsHigh = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsLowThis = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsMidThis = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private double m_hrsHighThis = Conversion.CDbl(0);

		/// <summary></summary>
		[ConvertToProperty]
		private DateTime m_dtOfficial = Information.vbInvalidDate;

		/// <summary></summary>
		[ConvertToProperty]
		private bool m_fCompleted = false;

		/// <summary>
		/// True only after Load has read a row; Load sets it back to false when given a null or
		/// exhausted recordset.
		/// </summary>
		[@NonSerialized, XmlNonSerialized]
		private bool m_fLoaded = false;

		/// <summary>
		/// Open cursor of the current list: set by InternalList, advanced by MoveNext, and closed
		/// by MoveNext once exhausted or by CloseList.
		/// </summary>
		[System.NonSerialized, @NonSerialized, XmlNonSerialized]
		private ADODB.RecordSet rsList = null;

		/// <summary>
		/// Makes the first MoveNext read the row the cursor already points at instead of stepping
		/// past it; every InternalList sets it back to true.
		/// </summary>
		[System.NonSerialized, XmlNonSerialized, @NonSerialized]
		private bool bBeforeFirstItem = true;

		/// <summary>
		/// Holds dynamic properties generated on-the-fly via "record.QueryField().
		/// The on-the-fly query fields are loaded into this dictionary when
		/// the object is loaded.
		/// </summary>
		[ConvertToProperty, XmlNonSerialized, @NonSerialized]
		private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();

		/// <summary>
		/// Default constructor which just initializes instance variables.
		/// </summary>
		internal CShipDate()
		{
			// Names the same ShipDate columns that ActiveRecord_FillQuery selects, so rows from
			// the raw query can be read by Load.
			sFieldsJoin = " ShipDate.ixShipDate AS ixShipDate, ShipDate.ixFixFor AS ixFixFor, ShipDate.ixPriority AS ixPriority, ShipDate.dtLow AS dtLow, ShipDate.dtMid AS dtMid, ShipDate.dtHigh AS dtHigh, ShipDate.hrsLow AS hrsLow, ShipDate.hrsMid AS hrsMid, ShipDate.hrsHigh AS hrsHigh, ShipDate.hrsLowThis AS hrsLowThis, ShipDate.hrsMidThis AS hrsMidThis, ShipDate.hrsHighThis AS hrsHighThis, ShipDate.dtCalc AS dtCalc, ShipDate.dtOfficial, ShipDate.fCompleted AS fCompleted ";
		}

		/// <summary>
		/// Initializes the instance variables from the given values and calculates the remaining ones
		/// </summary>
		/// <param name="ixFixFor">Queried</param>
		/// <param name="ixPriority">Queried</param>
		/// <param name="dtCalc">Queried</param>
		/// <param name="dtOfficial">Given value</param>
		internal CShipDate(int ixFixFor, int ixPriority, DateTime dtCalc, DateTime dtOfficial) : this()
		{
			// dtCalc must be set before Calculate runs, because Calculate passes it to the
			// ship-date report and uses it as the fallback for all three dates.
			this.dtCalc = dtCalc;

			// COMPUTE QUERIED FIELDS
			{
				// ixFixFor and ixPriority are the other inputs to both reports in Calculate, so
				// they are also set before the call.
				this.ixFixFor = ixFixFor;
				this.ixPriority = ixPriority;
				// Overwrites dtLow, dtMid, dtHigh, the six hour fields and fCompleted; any values
				// they held are lost.
				Calculate();
			}
			// dtOfficial is stored as given and plays no part in Calculate; ixShipDate stays -1,
			// so a later Commit inserts a new row.
			this.dtOfficial = dtOfficial;
		}

		#region IJSSerializable, IXmlSerializable Members

		/// <summary>
		/// Explicit interface members can only be called through the interface, so this internal
		/// method casts and forwards.
		/// </summary>
		[Picture]
		internal void Serialize()
		{
			((IJSSerializable)this).Serialize();
		}

		[Picture]
		internal void XmlSerialize([Optional] string[] rgFieldNames)
		{
			((IXmlSerializable)this).XmlSerialize(rgFieldNames);
		}

		/// <summary>
		/// Writes one JavaScript object literal straight to the response, with a TypeName tag first
		/// and then every data field escaped by EscapeForSerialization; unlike the XML form, no
		/// field subset can be chosen.
		/// </summary>
		[Picture]
		void IJSSerializable.Serialize()
		{
			__Global.__Current.Response.Write("{TypeName:'ObdaLor.DrataRa.CShipDate'");
			__Global.__Current.Response.Write(",ixShipDate:" + __Global.__Current.EscapeForSerialization(ixShipDate));
			__Global.__Current.Response.Write(",ixFixFor:" + __Global.__Current.EscapeForSerialization(ixFixFor));
			__Global.__Current.Response.Write(",ixPriority:" + __Global.__Current.EscapeForSerialization(ixPriority));
			__Global.__Current.Response.Write(",dtCalc:" + __Global.__Current.EscapeForSerialization(dtCalc));
			__Global.__Current.Response.Write(",dtLow:" + __Global.__Current.EscapeForSerialization(dtLow));
			__Global.__Current.Response.Write(",dtMid:" + __Global.__Current.EscapeForSerialization(dtMid));
			__Global.__Current.Response.Write(",dtHigh:" + __Global.__Current.EscapeForSerialization(dtHigh));
			__Global.__Current.Response.Write(",hrsLow:" + __Global.__Current.EscapeForSerialization(hrsLow));
			__Global.__Current.Response.Write(",hrsMid:" + __Global.__Current.EscapeForSerialization(hrsMid));
			__Global.__Current.Response.Write(",hrsHigh:" + __Global.__Current.EscapeForSerialization(hrsHigh));
			__Global.__Current.Response.Write(",hrsLowThis:" + __Global.__Current.EscapeForSerialization(hrsLowThis));
			__Global.__Current.Response.Write(",hrsMidThis:" + __Global.__Current.EscapeForSerialization(hrsMidThis));
			__Global.__Current.Response.Write(",hrsHighThis:" + __Global.__Current.EscapeForSerialization(hrsHighThis));
			__Global.__Current.Response.Write(",dtOfficial:" + __Global.__Current.EscapeForSerialization(dtOfficial));
			__Global.__Current.Response.Write(",fCompleted:" + __Global.__Current.EscapeForSerialization(fCompleted));
			__Global.__Current.Response.Write("}");
		}

		/// <summary>
		/// With no field list, the XML form falls back to the default field set below.
		/// </summary>
		void IXmlSerializable.XmlSerialize()
		{
			XmlSerialize(null);
		}

		[Picture]
		void IXmlSerializable.XmlSerialize(string[] rgFieldNames)
		{
			if (null == rgFieldNames)
				rgFieldNames = null;
			// Names in the default set with no matching case, such as sFieldsJoin, m_fLoaded,
			// rsList and dictQueryFields, produce no output.
			if (rgFieldNames == null)
				rgFieldNames = new string[] {"sFieldsJoin", "ixShipDate", "ixFixFor", "ixPriority", "dtCalc", "dtLow", "dtMid", "dtHigh", "hrsLow", "hrsMid", "hrsHigh", "hrsLowThis", "hrsMidThis", "hrsHighThis", "dtOfficial", "fCompleted", "m_fLoaded", "rsList", "bBeforeFirstItem", "dictQueryFields"};
			__Global.__Current.Response.Write("<shipDate>");
			// Each name is written at most once: its first occurrence is recorded here and later
			// duplicates are skipped.
			WasabiDictionary<bool> dictHandled = new WasabiDictionary<bool>();
			foreach (string sFieldName in rgFieldNames)
			{
				if (dictHandled[sFieldName]) continue;
				dictHandled[sFieldName] = true;
				// Output order follows rgFieldNames, so {"fCompleted", "ixShipDate"} writes
				// fCompleted before ixShipDate inside the shipDate element; unknown names are
				// ignored.
				switch (sFieldName)
				{
					case "ixShipDate":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixShipDate", ixShipDate));
						break;
					case "ixFixFor":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixFixFor", ixFixFor));
						break;
					case "ixPriority":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPriority", ixPriority));
						break;
					case "dtCalc":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtCalc", dtCalc));
						break;
					case "dtLow":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtLow", dtLow));
						break;
					case "dtMid":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtMid", dtMid));
						break;
					case "dtHigh":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtHigh", dtHigh));
						break;
					case "hrsLow":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsLow", hrsLow));
						break;
					case "hrsMid":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsMid", hrsMid));
						break;
					case "hrsHigh":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsHigh", hrsHigh));
						break;
					case "hrsLowThis":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsLowThis", hrsLowThis));
						break;
					case "hrsMidThis":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsMidThis", hrsMidThis));
						break;
					case "hrsHighThis":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("hrsHighThis", hrsHighThis));
						break;
					case "dtOfficial":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtOfficial", dtOfficial));
						break;
					case "fCompleted":
						__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fCompleted", fCompleted));
						break;
				}
			}
			__Global.__Current.Response.Write("</shipDate>");
		}

		#endregion

		#region Wasabi Generated Code - DO NOT MODIFY!!

		/// <summary>
		/// -1 marks an object that is not yet stored; Commit inserts in that case and then replaces
		/// it with the new database key.
		/// </summary>
		public int ixShipDate
		{
			get { return m_ixShipDate; }
			set { m_ixShipDate = value; }
		}

		public int ixFixFor
		{
			get { return m_ixFixFor; }
			set { m_ixFixFor = value; }
		}

		public int ixPriority
		{
			get { return m_ixPriority; }
			set { m_ixPriority = value; }
		}

		public DateTime dtCalc
		{
			get { return m_dtCalc; }
			set { m_dtCalc = value; }
		}

		public DateTime dtLow
		{
			get { return m_dtLow; }
			set { m_dtLow = value; }
		}

		public DateTime dtMid
		{
			get { return m_dtMid; }
			set { m_dtMid = value; }
		}

		public DateTime dtHigh
		{
			get { return m_dtHigh; }
			set { m_dtHigh = value; }
		}

		public Double hrsLow
		{
			get { return m_hrsLow; }
			set { m_hrsLow = value; }
		}

		public Double hrsMid
		{
			get { return m_hrsMid; }
			set { m_hrsMid = value; }
		}

		public Double hrsHigh
		{
			get { return m_hrsHigh; }
			set { m_hrsHigh = value; }
		}

		public Double hrsLowThis
		{
			get { return m_hrsLowThis; }
			set { m_hrsLowThis = value; }
		}

		public Double hrsMidThis
		{
			get { return m_hrsMidThis; }
			set { m_hrsMidThis = value; }
		}

		public Double hrsHighThis
		{
			get { return m_hrsHighThis; }
			set { m_hrsHighThis = value; }
		}

		public DateTime dtOfficial
		{
			get { return m_dtOfficial; }
			set { m_dtOfficial = value; }
		}

		public bool fCompleted
		{
			get { return m_fCompleted; }
			set { m_fCompleted = value; }
		}

		public bool fLoaded
		{
			get
			{
				bool fLoaded = false;
				fLoaded = m_fLoaded; return fLoaded;
			}

			set { m_fLoaded = value; }
		}

		internal WasabiDictionary<object> dictQueryFields
		{
			get { return m_dictQueryFields; }
			set { m_dictQueryFields = value; }
		}

		/// <summary>
		/// Returns true when rsList is null, and otherwise the cursor's own EOF.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool fDone = false;
				fDone = true;
				if (null == rsList)
				{
				} else
					fDone = rsList.EOF;
				return fDone;
			}
		}

		#endregion

		#region Additional methods

		// Calculates the queried instance variables based on the other instance variables
		private void Calculate()
		{
			// The ship-date report for this FixFor, priority and dtCalc supplies both the date
			// estimates and, through the size of rgdt, whether the row counts as completed.
			EBS.CShipDateReport rpt = new EBS.CShipDateReport(ixFixFor, ixPriority, dtCalc);
			// UBound plus one gives the element count: a UBound of 4 means five dates, and a
			// UBound of -1 gives 0, which selects the completed branch.
			int daysLeftLength = Information.UBound(rpt.rgdt) + 1;
			if (daysLeftLength > 0)
			{
				dtLow = rpt.dtLow();
				dtMid = rpt.dtMid();
				dtHigh = rpt.dtHigh();
				fCompleted = false;
			} else
			{
				// When no dates remain, all three estimates collapse to dtCalc and the row is
				// marked completed.
				dtLow = dtCalc;
				dtMid = dtCalc;
				dtHigh = dtCalc;
				fCompleted = true;
			}
			// The third argument selects between two hour reports: false feeds hrsLow, hrsMid and
			// hrsHigh, while the report built with true feeds the matching This fields.
			EBS.CHoursRemainingReport hrsRpt = new EBS.CHoursRemainingReport(ixFixFor, ixPriority, false);
			int hrsLeftLength = Information.UBound(hrsRpt.rghr) + 1;
			if (hrsLeftLength >= 0)
			{
				hrsLow = hrsRpt.hrLow();
				hrsMid = hrsRpt.hrMid();
				hrsHigh = hrsRpt.hrHigh();
			} else
			{
				hrsLow = Conversion.CDbl(0);
				hrsMid = Conversion.CDbl(0);
				hrsHigh = Conversion.CDbl(0);
			}
			EBS.CHoursRemainingReport hrsThisRpt = new EBS.CHoursRemainingReport(ixFixFor, ixPriority, true);
			hrsLeftLength = Information.UBound(hrsThisRpt.rghr) + 1;
			if (hrsLeftLength >= 0)
			{
				hrsLowThis = hrsThisRpt.hrLow();
				hrsMidThis = hrsThisRpt.hrMid();
				hrsHighThis = hrsThisRpt.hrHigh();
			} else
			{
				hrsLow = Conversion.CDbl(0);
				hrsMid = Conversion.CDbl(0);
				hrsHigh = Conversion.CDbl(0);
			}
		}

        /// <summary>
        /// Generates a list of ShipDate objects for the passed FixFor
        /// </summary>
        /// <returns></returns>
		internal bool ListForFixFor(int ixFixFor, int ixPriority)
		{
			string strCondition;
			string strOrderBy;
			// Both values are ints, so only digits and a sign enter the SQL text; for example, 12
			// and 3 give "(ShipDate.ixFixFor = 12 AND ShipDate.ixPriority = 3)".
			strCondition = "(ShipDate.ixFixFor = " + ixFixFor + " AND ShipDate.ixPriority = " + ixPriority + ")";
			strOrderBy = "ShipDate.ixShipDate ASC";
			// Rows come back in ascending key order; read them with MoveNext. A null limit becomes
			// -1 inside ListNow, which means no limit.
			bool flag = this.ListNow(strOrderBy, strCondition, null, null);

			return flag;
		}

		/// <summary>
		/// Gets the ShipDates for each FixFor in the project of the given FixFor for today's date
		/// </summary>
		/// <param name="ixFixFor"></param>
		/// <returns></returns>
		internal ADODB.RecordSet ListForFixForProjectToday(int ixFixFor)
		{
			// Selects ShipDate rows for every FixFor in the same project as the given FixFor,
			// filtered by the clause GetHourDiffClause builds for dtCalc. The recordset is
			// returned to the caller, who must close it, and it is not stored in rsList.
			CCmd cmd = __Global.__Current.GetCmd("SELECT " + sFieldsJoin + " FROM (ShipDate INNER JOIN FixFor ON ShipDate.ixFixFor = FixFor.ixFixFor) WHERE FixFor.ixProject = (SELECT ixProject FROM FixFor WHERE ixFixFor = ?) AND " + __Global.__Current.GetHourDiffClause("dtCalc", 24, true) + " ORDER BY ShipDate.ixFixFor ASC, ShipDate.ixPriority ASC, dtCalc ASC", "I");
			cmd.SetParam(1, ixFixFor);
			ADODB.RecordSet rs = cmd.Execute(null);
			return rs;
		}

		#endregion

		#region Generated By Wasabi





		#region ActiveRecord

		#region FillQuery

		/// <summary>
		/// The left join keeps ShipDate rows that have no matching FixFor, with a null ixProject;
		/// IsReadableByPerson reads ixProject through QueryField after Load has stored every
		/// column.
		/// </summary>
		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery oQuery) {
			ActiveRecord_FillQuery(oQuery);
			oQuery.AddLeftJoin("FixFor", "FixFor.ixFixFor = ShipDate.ixFixFor");
			oQuery.AddSelect("FixFor.ixProject AS ixProject");
		}

		#endregion	// FillQuery

        #region DBIsWriteable, DBIsReadable

        public bool IsReadable()
        {
            // Checks readability for the person of the current request.
            return IsReadableByPerson(__Global.__Current.GetPersonID());
        }

        [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson(int ixPerson)
        {
            // A person who is not a normal user gets false before any project check.
            if (!__Global.__Current.IsNormalUser(ixPerson)) return false;
            // A null project, as from an unmatched left join, maps to -1 and counts as readable
            // for any normal user; otherwise the project must appear in the list of projects the
            // person can see.
            int ixProject = Conversion.NullToNegativeOne(this.QueryField("ixProject"));
            return (-1 == ixProject || __Global.__Current.StringContainsInt(__Global.__Current.SQLUsersProjects(UAP.CanSeeProject,ixPerson),ixProject));
        }

        #endregion

		#region GetSelectQuery

		/// <summary>
		/// The base table must be "ShipDate", or ActiveRecord_FillQuery throws.
		/// </summary>
		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery() {
			Database.CSelectQuery result;
			result = new Database.CSelectQuery("ShipDate");
			this.FillQuery(result);
			return result;
		}

		#endregion

		internal void ActiveRecord_FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query) {
			// Column names are qualified with ShipDate, so a query built on another base table
			// could not use them.
			if(query.BaseTable != "ShipDate") {
				throw new ArgumentException("Base table of query must be \"ShipDate\"");
			}
			query.AddSelect("ShipDate.ixShipDate AS ixShipDate");
			query.AddSelect("ShipDate.ixFixFor AS ixFixFor");
			query.AddSelect("ShipDate.ixPriority AS ixPriority");
			query.AddSelect("ShipDate.dtCalc AS dtCalc");
			query.AddSelect("ShipDate.dtLow AS dtLow");
			query.AddSelect("ShipDate.dtMid AS dtMid");
			query.AddSelect("ShipDate.dtHigh AS dtHigh");
			query.AddSelect("ShipDate.hrsLow AS hrsLow");
			query.AddSelect("ShipDate.hrsMid AS hrsMid");
			query.AddSelect("ShipDate.hrsHigh AS hrsHigh");
			query.AddSelect("ShipDate.hrsLowThis AS hrsLowThis");
			query.AddSelect("ShipDate.hrsMidThis AS hrsMidThis");
			query.AddSelect("ShipDate.hrsHighThis AS hrsHighThis");
			query.AddSelect("ShipDate.dtOfficial AS dtOfficial");
			query.AddSelect("ShipDate.fCompleted AS fCompleted");
		}

		#endregion


		#region Load

		/// <summary>
		/// Loads the object with the given key (or the key from the request when it is -1) into memory.
		/// </summary>
		internal bool Load(int ixShipDate)
		{
			Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
			CCmd cmd = null;
			ADODB.RecordSet rs = null;
			bool fOpenedRS = false;
			bool fReturn = false;
			try
			{
				fReturn = false;
				int ixKey = ixShipDate;
				// A key of -1 makes Load read ixShipDate from the request; if that also yields -1,
				// no query runs, rs stays null, and Load(rs) returns false.
				if (ixKey == -1)
					ixKey = __Global.__Current.IntRequest("ixShipDate");
				if (ixKey != -1 && Information.IsNumeric(ixKey))
				{
					Database.CSelectQuery query = GetSelectQuery();
					query.AddWhere("ShipDate.ixShipDate = @SHIPDATE_ixShipDate");
					query.SetParam("SHIPDATE_ixShipDate", ixKey, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute(null);
					fOpenedRS = true;
				}
				fReturn = Load(rs);
			} finally
			{
				// Only recordsets opened here are closed, and the finally block closes them even
				// if Load throws.
				if (fOpenedRS) __Global.__Current.CloseRS(ref rs);
			}
			return fReturn;
		}

		/// <summary>
		/// Loads the object into memory from the current row of rs.
		/// If rs has more than one row in it, only the current row will be read.
		/// rs will not be closed.
		/// </summary>
		/// <returns>
		/// False if rs is missing or in an EOF state.
		/// True if the load was successful.
		/// </returns>
		internal bool Load(ADODB.RecordSet rs)
		{
			bool fDone = false;

			// BEGIN GENERATED CODE

			fDone = false;
			if (rs != null)
			{
				if (!rs.EOF)
				{
					ixShipDate = Conversion.CLng(rs["ixShipDate"].Value);
					ixFixFor = __Global.__Current.NullToZero(rs["ixFixFor"]);
					ixPriority = __Global.__Current.NullToZero(rs["ixPriority"]);
					dtCalc = (DateTime) __Global.__Current.NullToInvalidDate(rs["dtCalc"]);
					dtLow = (DateTime) __Global.__Current.NullToInvalidDate(rs["dtLow"]);
					dtMid = (DateTime) __Global.__Current.NullToInvalidDate(rs["dtMid"]);
					dtHigh = (DateTime) __Global.__Current.NullToInvalidDate(rs["dtHigh"]);
					hrsLow = __Global.__Current.NullToZeroDbl(rs["hrsLow"]);
					hrsMid = __Global.__Current.NullToZeroDbl(rs["hrsMid"]);
					hrsHigh = __Global.__Current.NullToZeroDbl(rs["hrsHigh"]);
					hrsLowThis = __Global.__Current.NullToZeroDbl(rs["hrsLowThis"]);
					hrsMidThis = __Global.__Current.NullToZeroDbl(rs["hrsMidThis"]);
					hrsHighThis = __Global.__Current.NullToZeroDbl(rs["hrsHighThis"]);
					dtOfficial = (DateTime) __Global.__Current.NullToInvalidDate(rs["dtOfficial"]);
					// Any nonzero stored value reads as true; null becomes 0 and so reads as
					// false.
					fCompleted = (0 == __Global.__Current.NullToZero(rs["fCompleted"])) ? false : true;
					// Replaces the query-field dictionary with every column of this row, including
					// extra columns such as ixProject.
					LoadQueryFields(rs);

					fDone = true;
					fLoaded = true;
				} else
				{
					// When there is no row, field values from any earlier load stay as they were;
					// only fLoaded reports the failure.
					fLoaded = false;
				}
			} else
			{
				fLoaded = false;
			}

			// END GENERATED CODE

			return fDone;
		}
		
		#endregion

        #region Commit

		/// <summary>
		/// Saves the object into the database, clearing all caches.
		/// </summary>
		/// <returns>True if the save was successful.</returns>
		[ProxyForceReload]
		[ProxyRequireWrite]
        public bool Commit()
        {
            // This overload clears all cache levels on save.
            return Commit(CacheClear.All);
        }

		/// <summary>
		/// Saves the object into the database. An ixShipDate of -1 inserts a new record.
		/// </summary>
		/// <returns>True if the save was successful.</returns>
		internal bool Commit(CacheClear nCacheClearLevel)
        {
			bool fDone = false;
			bool fInsert = false;
			ADODB.RecordSet rs = null;
			CCmd cmd = null;
			string sErr = null;
			bool bRsOpened = false;

			// START GENERATED CODE

			if (Conversion.CLng(ixShipDate) < 1 && Conversion.CLng(ixShipDate) != -1)
				throw new ArgumentOutOfRangeException("ixShipDate must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			bRsOpened = false;

			#region Commit

			{
				fDone = false;
				fInsert = false;
				// The same keyset query serves both cases: for an update it holds the existing
				// row, and for an insert AddNew appends a new row to it.
				cmd = __Global.__Current.GetCmd("SELECT * FROM ShipDate WHERE ixShipDate = ?", "I");
				cmd.SetParam(1, ixShipDate);
				rs = cmd.ExecuteKeyset();
				if (Conversion.CLng(ixShipDate) == (long) Conversion.CLng(-1))
				{
					rs.AddNew();
					fInsert = true;
				}
				else
				{
					if (rs.EOF)
					{
						// The recordset is closed before throwing, so a missing key leaves no
						// cursor open.
						__Global.__Current.CloseRS(ref rs);
						sErr = string.Format("ixShipDate={0} does not exist.", ixShipDate);
						throw new ArgumentOutOfRangeException(sErr);
					}
				}
				rs["ixFixFor"].Value = ixFixFor;
				rs["ixPriority"].Value = ixPriority;
				rs["dtCalc"].Value = dtCalc;
				rs["dtLow"].Value = dtLow;
				rs["dtMid"].Value = dtMid;
				rs["dtHigh"].Value = dtHigh;
				rs["hrsLow"].Value = hrsLow;
				rs["hrsMid"].Value = hrsMid;
				rs["hrsHigh"].Value = hrsHigh;
				rs["hrsLowThis"].Value = hrsLowThis;
				rs["hrsMidThis"].Value = hrsMidThis;
				rs["hrsHighThis"].Value = hrsHighThis;
				rs["dtOfficial"].Value = dtOfficial;
				// Stored as 1 or 0, which matches Load's test of zero against nonzero.
				rs["fCompleted"].Value = __Global.__Current.nIif(fCompleted, 1, 0);
				__Global.__Current.UpdateRS(rs, nCacheClearLevel);
				if (fInsert)
					ixShipDate = __Global.__Current.GetJustInsertedIx(rs, "ixShipDate");
				__Global.__Current.CloseRS(ref rs);
				fDone = true;

			}

			#endregion
			// END GENERATED CODE

			return fDone;
		}

		#endregion

        #region Delete

		/// <summary>
		/// Deletes the object from the database. It does not ask questions.
		/// </summary>
		/// <returns>True once the delete has been executed.</returns>
		[ProxyRequireWrite]
		public bool Delete()
		{
			CCmd cmd = null;
			bool fDone = false;

			// START GENERATED CODE

			fDone = false;
			cmd = __Global.__Current.GetCmd("DELETE FROM ShipDate WHERE ixShipDate = ?", "I");
			cmd.SetParam(1, ixShipDate);
			// Returns true once the statement has run, whether or not a row matched the key.
			cmd.ExecuteNonQuery(null);
			fDone = true;

			// END GENERATED CODE

			return fDone;
		}

		#endregion


		#region List

		/// <summary>
		/// A convenience function for ListNow.
		/// </summary>
		/// <param name="sConditions">A WHERE clause for the list.</param>
		/// <param name="sOrderBy">A ORDER BY clause for the list.</param>
		/// <returns>True if the list is ready to iterate through; False for any error.</returns>
		internal bool List(
			[Optional]
			string sConditions,
			[Optional]
			string sOrderBy)
		{
			bool fReturn = false;
			// Null arguments become empty strings, which ListNow treats as no condition and no
			// ordering.
			if (null == (object)sConditions)
				sConditions = "";
			if (null == sOrderBy)
				sOrderBy = "";
			fReturn = ListNow(sOrderBy: sOrderBy,
				sConditions: sConditions,
				rgNamedParams: null,
				cLimit: -1);
			return fReturn;
		}

		internal bool List(Database.CSelectQuery query)
		{
			// Runs the query at once and hands the open recordset to InternalList, which always
			// reports true.
			return InternalList(query.GetCommand().Execute(null));
		}

		#region ListNow

		internal bool ListNow(
			[Optional]
			string sOrderBy,
			[Optional]
			string sConditions,
			[Optional]
			ObdaLor.DrataRa.Database.CNamedQueryParam[] rgNamedParams,
			[Optional]
			int? cLimit)
		{
			Database.CSelectQuery query = null;
			Database.CNamedQueryParam param = null;
			bool fReturn = false;
			if (null == (object)sOrderBy)
				sOrderBy = "";
			if (null == (object)sConditions)
				sConditions = "";
			if (null == (object)rgNamedParams)
				rgNamedParams = null;
			if (!cLimit.HasValue) cLimit = -1;

			// START GENERATED CODE
			// load the object from the database
			fReturn = false;
			query = GetSelectQuery();
			// A limit is applied only when positive, so 0 and -1 both leave the list unlimited.
			if (cLimit > 0) query.Limit = cLimit.Value;
			// Empty strings add no WHERE or ORDER BY clause.
			if (Strings.Len(sConditions) > 0)
			{
				query.AddWhere(sConditions);
			}
			if (Strings.Len(sOrderBy) > 0)
			{
				query.AddOrderBy(sOrderBy);
			}
			if (rgNamedParams != null)
				foreach (Database.CNamedQueryParam tmp in rgNamedParams)
					query.SetParam(tmp);
			fReturn = this.List(query);

			// END GENERATED CODE

			return fReturn;
		}

		#endregion

		#endregion


		#region Count

		internal int Count(
			[Optional]
			string sConditions,
			[Optional]
			ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			int cReturn = 0;

			// When the caller passes a query, the condition is added to that same query object.
			if (null == (object)sConditions)
				sConditions = "";
			if (null == query)
				query = GetSelectQuery();

			if (Strings.Len(sConditions) > 0)
			{
				query.AddWhere(sConditions);
			}

			cReturn = query.Count();
			return cReturn;
		}

		#endregion


		private bool InternalList(ADODB.RecordSet rs)
		{
			bool fReturn = false;
			// Stores the cursor and rewinds the first-item flag so the next MoveNext reads the
			// current row.
			rsList = rs;
			bBeforeFirstItem = true;
			fReturn = true;
			return fReturn;
		}


		#region Iterator

		#region MoveNext

		/// <summary>
		/// Loads the next object from the database.
		/// You must have called the list method before using this method.
		/// </summary>
		/// <returns>
		/// False if the there are no more rows in the result or the result has been closed.
		/// True if the load was successful.
		/// </returns>
		internal bool MoveNext()
		{
			bool fDone = false;

			fDone = false;
			if (rsList == null)
			{
				// nothing else to do in this case
			} else
			{
				if (!rsList.EOF)
				{
					// The first call consumes the row the cursor already points at, and later
					// calls step forward first.
					if (bBeforeFirstItem)
						bBeforeFirstItem = false;
					else
						rsList.MoveNext();
					// Keeps advancing until a row loads into this instance or the cursor reaches
					// EOF.
					for (; !rsList.EOF; rsList.MoveNext())
					{
						if (Load(rsList))
						{
							fDone = true;
							break;
						}
					}
				}
				// Once no row loads, the cursor is closed, so callers that run MoveNext until it
				// returns false need not call CloseList.
				if (!fDone)
					__Global.__Current.CloseRS(ref rsList);
			}

			return fDone;
		}

		#endregion

		#region CloseList

		internal void CloseList()
		{
			// Lets a caller close the cursor when it stops iterating before MoveNext returns
			// false.
			__Global.__Current.CloseRS(ref rsList);
		}

		#endregion

		#endregion

		#region GetProxy

		internal Plugins.Entity.CShipDate GetProxy()
		{
			// The proxy records readability for the current person at the time it is wrapped.
			Plugins.Entity.CShipDate proxy = WrapWithProxy(this);
			return proxy;
		}

		#endregion


		#region Query Fields

		internal void LoadQueryFields(ADODB.RecordSet rs)
		{
			// A new dictionary drops fields from any earlier row, and lowercased keys make lookups
			// case-insensitive: "ixProject" is stored as "ixproject".
			dictQueryFields = new WasabiDictionary<object>();
			foreach (ADODB.Field field in rs.Fields)
				dictQueryFields[field.Name.ToLower()] = field.ValueOrNull;
		}

		internal void LoadQueryFields(IDictionary dict)
		{
			dictQueryFields = new WasabiDictionary<object>();
			foreach (DictionaryEntry kvp in dict)
				dictQueryFields[Convert.ToString(kvp.Key).ToLower()] = kvp.Value;
		}

		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			// The name is lowercased to match the keys written by LoadQueryFields.
			return dictQueryFields[sFieldName.ToLower()];
		}

		#endregion


		#region Class List Methods

		#region ListArray methods

		/// <summary>
		/// A temporary instance serves as the cursor; null arguments become empty strings, meaning
		/// no condition and no ordering.
		/// </summary>
		internal static ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy)
		{
			CShipDate oListTemp;
			if (null == (object)sConditions) sConditions = "";
			if (null == (object)sOrderBy) sOrderBy = "";
			oListTemp = new CShipDate();

			oListTemp.ListNow(sOrderBy, sConditions, null, -1);
			return InternalListArray(oListTemp);
		}

		internal static System.Collections.ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			CShipDate oListTemp;
			oListTemp = new CShipDate();
			oListTemp.List(query);
			return InternalListArray(oListTemp);
		}

		/// <summary>
		/// Each MoveNext loads the iterator itself, and then a fresh CShipDate reads the same
		/// current row from iterator.rsList, so every array element is a separate object. The loop
		/// ends when MoveNext closes the cursor.
		/// </summary>
		private static ArrayList InternalListArray(CShipDate iterator) {
			ArrayList array = new ArrayList();
			while(iterator.MoveNext()) {
				CShipDate item = new CShipDate();
				if(item.Load(iterator.rsList)) {
					array.Add(item);
				}
			}
			return array;
		}

		#endregion

		#endregion

		internal static ObdaLor.DrataRa.Plugins.Entity.CShipDate WrapWithProxy(CShipDate entity)
		{
			// Readability is evaluated once, when the entity is wrapped, and is passed into the
			// proxy.
			return new ObdaLor.DrataRa.Plugins.Entity.CShipDate(entity, entity.IsReadable());
		}

		#endregion
	}
}
