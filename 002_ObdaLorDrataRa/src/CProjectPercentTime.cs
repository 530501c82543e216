/*
 * Maps one row of ProjectPercentTime, which ties a person and a project to a percent, and keeps
 * the person's working schedule in step with it. An instance either holds a single record, loaded
 * by id or from a RecordSet and then committed or deleted, or acts as a cursor: List or ListNow
 * opens a result set and each MoveNext loads the next row into the same instance. Commit and
 * Delete call hooks in a set order: the before-hook validates and stores the percent currently
 * saved for the pair in m_nPercentLast, and the after-hook shifts the schedule's share for all
 * other projects by the difference. XmlSerialize writes chosen fields to the current HTTP
 * response.
 */
using System;
using System.Xml.Serialization;
using System.Web;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System.Web.Services;

namespace ObdaLor.DrataRa {
	[CodeGenerator("ActiveRecord", "ProjectPercentTime" )]
	[CodeGenerator("xmlserializable", "projectpercenttime" )]
	partial class CProjectPercentTime : IXmlSerializable{
		/// <summary>
		/// Percent stored for the same person/project pair just before a commit or delete, or 0
		/// when no row exists; it is the baseline for the schedule adjustment.
		/// </summary>
		int m_nPercentLast = 0;
		/// <summary>Get/Set method for the ixProjectPercentTime Property.</summary>
		[ProxyRequireNone]
		[ConvertToProperty]
		[ProxyReadOnly]
		int m_ixProjectPercentTime = -1;
		/// <summary>Get/Set method for the ixPerson Property.</summary>
		[ConvertToProperty]
		int m_ixPerson;
		/// <summary>Get/Set method for the ixProject Property.</summary>
		[ConvertToProperty]
		int m_ixProject;
		/// <summary>Get/Set method for the nPercent Property.</summary>
		[ConvertToProperty]
		int m_nPercent;
		[@NonSerialized]
		[XmlNonSerialized]
		bool m_fLoaded = false;
		[System.NonSerialized]
		[XmlNonSerialized]
		RecordSet rsList = null;
		[System.NonSerialized]
		[XmlNonSerialized]
		bool bBeforeFirstItem = true;
		[ConvertToProperty]
		[@NonSerialized]
		[XmlNonSerialized]
		WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();
		#region Constructor
		/// <summary>Constructor to create objects from scratch or from database.</summary>
		/// <param name="ixProjectPercentTime">Value of the |ixProjectPercentTime| field.</param>
		/// <param name="rs">[In] |RecordSet| (presumably an "active" one) that should be converted into a new object.</param>
		internal CProjectPercentTime([Optional] int? ixProjectPercentTime, [Optional] RecordSet rs) {
			// A RecordSet takes priority over the id; with neither, nothing is loaded, which is
			// how the cursor and empty instances in this class are made.
			if(ixProjectPercentTime == null) {
				ixProjectPercentTime = -1;
			}
			if (rs == null)
			{
				rs = null;
			}

			if (rs != null)
			{
				Load(rs);
			}
			else
			{
				if (ixProjectPercentTime != -1)
				{
					Load(ixProjectPercentTime.Value);
				}
			}
			
		}
		#endregion
		#region Get/Set Properties
		public int ixProjectPercentTime {
			get {
				return m_ixProjectPercentTime;
			}
			set {
				m_ixProjectPercentTime = value;
			}
		}
		public int ixPerson {
			get {
				return m_ixPerson;
			}
			set {
				m_ixPerson = value;
			}
		}
		public int ixProject {
			get {
				return m_ixProject;
			}
			set {
				m_ixProject = value;
			}
		}
		public int nPercent {
			get {
				return m_nPercent;
			}
			set {
				m_nPercent = value;
			}
		}
		public bool fLoaded {
			get {
				return m_fLoaded;
			}
			set {
				m_fLoaded = value;
			}
		}
		internal bool EOF {
			get {
				bool functionReturnValue = false;
				functionReturnValue = true;
				// With no list open EOF reports true, so callers treat it as an exhausted cursor.
				if (rsList == null) {
					// no list
				}
				else {
					functionReturnValue = rsList.EOF;
				}
				return functionReturnValue;
			}
		}
		internal WasabiDictionary<object> dictQueryFields {
			get {
				return m_dictQueryFields;
			}
			set {
				m_dictQueryFields = value;
			}
		}
		#endregion
		#region public Methods
		/// <summary>
		/// Opens a cursor over all rows of the person; the caller then reads them with MoveNext.
		/// </summary>
		internal void ListForPerson(int ixPerson)
		{
			ObdaLor.DrataRa.Database.CSelectQuery q = null;
			q = GetSelectQuery();
			q.AddWhere("ixPerson = @ixPerson");
			q.SetParamInt("ixPerson", ixPerson);
			List(q);
		}
		#endregion
		#region Private methods
		/// <summary>
		/// Runs a query for the current pair; if several rows match, the last one read wins. It
		/// must run before the write, because afterwards the table already holds the new value.
		/// </summary>
		private void SetnPercentLast()
		{
			ObdaLor.DrataRa.Database.CSelectQuery q = null;
			CProjectPercentTime ppt = null;

			m_nPercentLast = 0;

			q = GetPersonProjectQuery(ixPerson, ixProject);

			ppt = new CProjectPercentTime(null, null);
			ppt.List(q);

			while (ppt.MoveNext())
			{
				m_nPercentLast = ppt.nPercent;
			}
		}

		private void AdjustWorkingScheduleFromnPercentLast(int nPercentNew)
		{
			CWorkingSchedule wks = null;

			wks = new CWorkingSchedule();
			wks.Load(ixPerson);

			// Example: schedule share 50, old percent 20, new 30 gives 50 - 10 = 40; on delete the
			// new value is 0, so 50 + 20 = 70. The result is clamped to the range 0 to 100.
			wks.nPercentTimeAllOtherProjects = Wasabi.Runtime.Math.Min(Wasabi.Runtime.Math.Max(wks.nPercentTimeAllOtherProjects - (nPercentNew - m_nPercentLast), 0), 100);

			wks.Save();
		}
		#endregion
		#region Events
		/// <summary>
		/// Checks run in order: percent range, person exists, project exists, old value captured,
		/// pair unique, total within 100. Any failure throws an ArgumentException instead of
		/// returning false.
		/// </summary>
		bool ActiveRecord_BeforeCommit() {
			bool functionReturnValue = false;


			if (nPercent < 0 || nPercent > 100)
			{
				throw new ArgumentException(__Global.__Current.FB_PERCENT_TIME_ERR_BETWEEN_0_100);
			}

			// Check that the person and project exist.
			CPerson person = null;
			CProject project = null;
			person = new CPerson();
			project = new CProject();

			if (!person.Load(ixPerson))
			{
				throw new ArgumentException(__Global.__Current.FB_PERSON_NOT_EXIST);
			}
			if (!project.Load(ixProject))
			{
				throw new ArgumentException(__Global.__Current.FB_NO_SUCH_PROJECT);
			}

			// Get the nPercent value right before commit for adjusting working schedule
			SetnPercentLast();

			if (!Unique(ixPerson, ixProject, ixProjectPercentTime))
			{
				throw new ArgumentException(__Global.__Current.FB_PERCENT_TIME_ERR_ALREADY_PROTECTED);
			}

			int nTotalProtectedTime = 0;
			// Example: other projects sum to 70 and this record asks for 40, giving 110, which is
			// rejected with 110 in the message; excluding this project keeps its old value from
			// being counted twice.
			nTotalProtectedTime = nPercent + GetTotalProtectedTimeExcluding(ixPerson, ixProject);
			if (nTotalProtectedTime > 100)
			{
				throw new ArgumentException(__Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_ERR_TOO_MUCH_TIME, Conversion.CStr(nTotalProtectedTime)));
			}

			// OK, passed all checks, commit
			functionReturnValue = true;

			return functionReturnValue;
		}

		void ActiveRecord_AfterCommit()
		{
			// Update the working schedule
			this.AdjustWorkingScheduleFromnPercentLast(nPercent);

		}

		/// <summary>
		/// Captures the stored percent so the after-delete step can return it to the schedule.
		/// </summary>
		bool ActiveRecord_BeforeDelete() {
			bool functionReturnValue = false;

			SetnPercentLast();

			functionReturnValue = true;

			return functionReturnValue;
		}

		void ActiveRecord_AfterDelete()
		{
			this.AdjustWorkingScheduleFromnPercentLast(0);
		}
		#endregion
		#region Database Methods

		internal void FillQuery(ObdaLor.DrataRa.Database.CSelectQuery query) {
			// The column list below is qualified with this table name, so any other base table is
			// refused.
			if (query.BaseTable != "ProjectPercentTime") {
				throw new ArgumentException("Base table of query must be \"ProjectPercentTime\"");
			}
			query.AddSelect("ProjectPercentTime.ixProjectPercentTime AS ixProjectPercentTime");
			query.AddSelect("ProjectPercentTime.ixPerson AS ixPerson");
			query.AddSelect("ProjectPercentTime.ixProject AS ixProject");
			query.AddSelect("ProjectPercentTime.nPercent AS nPercent");
		}

		internal ObdaLor.DrataRa.Database.CSelectQuery GetSelectQuery() {
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.Database.CSelectQuery functionReturnValue = null;
			query = new ObdaLor.DrataRa.Database.CSelectQuery("ProjectPercentTime");

			this.FillQuery(query);

			functionReturnValue = query;
			return functionReturnValue;
		}
		/// <summary>
		/// An id of -1 means the id comes from the request field "ixProjectPercentTime". If it is
		/// still -1, no query runs, rs stays null and Load(rs) returns false. The result set is
		/// closed in finally only when this method opened it.
		/// </summary>
		internal bool Load(int ixProjectPercentTime) {
			Error wex = new Error();
			int id = 0;
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			CCmd cmd = null;
			RecordSet rs = null;
			bool fMustCloseRS = false;
			bool functionReturnValue = false;


			try {
				functionReturnValue = false;

				id = ixProjectPercentTime;
				if (id == -1) {
					id = __Global.__Current.IntRequest("ixProjectPercentTime");
				}

				if (id != -1 && Information.IsNumeric(id)) {

					query = GetSelectQuery();
					query.AddWhere("ProjectPercentTime.ixProjectPercentTime = @PROJECTPERCENTTIME_ixProjectPercentTime");
					query.SetParam("PROJECTPERCENTTIME_ixProjectPercentTime", id, "I");
					cmd = query.GetCommand();
					rs = cmd.Execute();
					fMustCloseRS = true;
				}
				functionReturnValue = Load(rs);

			}
			finally
			{
				if (fMustCloseRS) {
					__Global.__Current.CloseRS(ref rs);
				}
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Reads only the current row and does not advance it; null person, project and percent
		/// columns become 0. Returns true and sets fLoaded on success, otherwise clears fLoaded.
		/// </summary>
		internal bool Load(RecordSet rs) {
			bool functionReturnValue = false;
			functionReturnValue = false;
			if (rs != null) {
				if (!rs.EOF) {
					this.ixProjectPercentTime = Conversion.CLng(rs["ixProjectPercentTime"].Value);
					this.ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					this.ixProject = __Global.__Current.NullToZero(rs["ixProject"]);
					this.nPercent = __Global.__Current.NullToZero(rs["nPercent"]);
					LoadQueryFields(rs);

					functionReturnValue = true;
					this.fLoaded = true;
					return functionReturnValue;
				}
			}
			this.fLoaded = false;
			return functionReturnValue;
		}

		[ProxyRequireWrite]
		[ProxyForceReload]
		public bool Commit() {
			return Commit(CacheClear.All);
		}

		/// <summary>
		/// 	Inserts new ProjectPercentTime into the datase, or updates the existing one.
		/// </summary>
		/// <returns>	[Out, retval] True when comitted successfully; false otherwise.</returns>
		/// <remarks>
		/// Update `ixProjectPercentTime' after insert.
		/// 	Adds a new record to the table and initializes it with the current properties of the object.
		/// </remarks>
		internal bool Commit(CacheClear nCacheClearLevel) {
			bool functionReturnValue = false;
			CCmd cmd = null;
			RecordSet rsMe = null;
			string sErr = null;

			// Zero and negative ids other than -1 are refused, for example 0 throws.
			if (Conversion.CLng(ixProjectPercentTime) < 1 && Conversion.CLng(ixProjectPercentTime) != -1)
			{
				throw new ArgumentOutOfRangeException("ixProjectPercentTime must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			bool fInsert = false;
			functionReturnValue = false;

			// Nothing is written when the hook returns false.
			if (!ActiveRecord_BeforeCommit())
			{
				return functionReturnValue;
			}

			cmd = __Global.__Current.GetCmd( "SELECT * FROM ProjectPercentTime WHERE ixProjectPercentTime = ?", "I");
			cmd.SetParam(1, ixProjectPercentTime);
			// Opened as a keyset so the row can be added or changed in place and then saved by
			// UpdateRS.
			rsMe = cmd.ExecuteKeyset();





			if (Conversion.CLng(ixProjectPercentTime) == Conversion.CLng(-1)) {
				rsMe.AddNew();
				fInsert = true;
			} else {
				// An update of an id with no row closes the result set before throwing.
				if (rsMe.EOF) {
					__Global.__Current.CloseRS(ref rsMe);
					sErr = string.Format("ixProjectPercentTime={0} does not exist.", ixProjectPercentTime);
					throw new ArgumentOutOfRangeException(sErr);
				}



			}

			rsMe["ixPerson"].Value = this.ixPerson;
			rsMe["ixProject"].Value = this.ixProject;
			rsMe["nPercent"].Value = this.nPercent;
			__Global.__Current.UpdateRS(rsMe, nCacheClearLevel);

			if (fInsert) {
				// The new id is stored so a later Commit updates this row instead of inserting
				// another.
				ixProjectPercentTime = __Global.__Current.GetJustInsertedIx(rsMe, "ixProjectPercentTime");
			}


			__Global.__Current.CloseRS(ref rsMe);
			functionReturnValue = true;

			// Runs only after the write succeeds and uses m_nPercentLast captured by the
			// before-hook.
			ActiveRecord_AfterCommit();
			return functionReturnValue;
		}
		/// <summary>
		/// 	Deletes a ProjectPercentTime from the database.
		/// </summary>
		/// <returns>	[Out] |true| if the ProjectPercentTime record was deleted successfully; |false| otherwise.</returns>
		[ProxyRequireWrite]
		public bool Delete()
		{
			CCmd cmd = null;
			bool functionReturnValue = false;
			functionReturnValue = false;
			if (!ActiveRecord_BeforeDelete())
			{
				return functionReturnValue;
			}

			cmd = __Global.__Current.GetCmd( "DELETE FROM ProjectPercentTime WHERE ixProjectPercentTime = ?", "I");
			cmd.SetParam(1, ixProjectPercentTime);
			cmd.ExecuteNonQuery();
			functionReturnValue = true;

			ActiveRecord_AfterDelete();
			return functionReturnValue;
		}
		/// <summary>
		/// Forwards to ListNow with the arguments in its order, order-by first.
		/// </summary>
		internal bool List(
			[Optional]
		string sConditions,
			[Optional]
		string sOrderBy)
		{
			bool functionReturnValue = false;
			if (sConditions == null) {
				sConditions = "";
			}
			if (sOrderBy == null) {
				sOrderBy = "";
			}
			functionReturnValue = ListNow(sOrderBy, sConditions);
			return functionReturnValue;
		}


		internal bool List(ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			return InternalList(query.GetCommand().Execute());
		}
		/// <summary>
		/// The limit is applied only when above 0; the default -1 means no limit. Named parameters
		/// are applied in array order.
		/// </summary>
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
			ObdaLor.DrataRa.Database.CSelectQuery query = null;
			ObdaLor.DrataRa.Database.CNamedQueryParam param = null;
			IEnumerator en = null;
			bool functionReturnValue = false;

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

			functionReturnValue = false;
			query = GetSelectQuery();
			if (cLimit > 0) {
				query.Limit = cLimit.Value;
			}
			if ((Strings.Len(sConditions) > 0)) {
				query.AddWhere(sConditions);
			}
			if ((Strings.Len(sOrderBy) > 0)) {
				query.AddOrderBy(sOrderBy);
			}
			if ((rgNamedParams != null)) {
				en = rgNamedParams.GetEnumerator();
				while (en.MoveNext()) {
					param = (ObdaLor.DrataRa.Database.CNamedQueryParam)(en.Current);
					query.SetParam(param);
				}
			}
			functionReturnValue = List(query);
			return functionReturnValue;
		}
		internal int Count(
			[Optional]
		string sConditions,
			[Optional]
		ObdaLor.DrataRa.Database.CSelectQuery query)
		{
			int functionReturnValue = 0;
			if (sConditions == null) {
				sConditions = "";
			}
			if (query == null) {
				query = GetSelectQuery();
			}
			// When a query is passed in, the conditions are added to that same object.
			if ((Strings.Len(sConditions) > 0)) {
				query.AddWhere(sConditions);
			}
			functionReturnValue = query.Count();
			return functionReturnValue;
		}


		/// <summary>
		/// Resets the cursor state so the next MoveNext reads the first row instead of skipping it.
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
		/// The first call reads the current row and later calls advance first; rows that fail Load
		/// are skipped. Example: three rows give true three times, and the fourth call returns
		/// false and closes the result set.
		/// </summary>
		internal bool MoveNext() {
			bool functionReturnValue = false;
			functionReturnValue = false;
			if (rsList == null) {
			}
			else {
				if (!rsList.EOF) {
					if (bBeforeFirstItem) {
						bBeforeFirstItem = false;
					}
					else {
						rsList.MoveNext();
					}
					while (!rsList.EOF) {
						if (Load(rsList)) {
							functionReturnValue = true;
							return functionReturnValue;
						}
						rsList.MoveNext();
					}
				}
				__Global.__Current.CloseRS(ref rsList);
			}
			return functionReturnValue;
		}

		internal void CloseList()
		{
			__Global.__Current.CloseRS(ref rsList);
		}

		/// <summary>
		/// Replaces the dictionary on every load; lowercase keys make QueryField lookups
		/// case-insensitive.
		/// </summary>
		internal void LoadQueryFields(RecordSet rs) {
			Field rsField;
			rsField = null;
			IEnumerator rsEn;
			rsEn = null;
			this.dictQueryFields = new WasabiDictionary<object>();
			rsEn = rs.Fields.GetEnumerator();
			while (rsEn.MoveNext()) {
				rsField = (Field)(rsEn.Current);
				this.dictQueryFields[Strings.LCase(rsField.Name)] = rsField.ValueOrNull;
			}
		}
		internal void LoadQueryFields(IDictionary dict) {
			DictionaryEntry dictEntry;
			dictEntry = new DictionaryEntry();
			IEnumerator en;
			en = null;
			this.dictQueryFields = new WasabiDictionary<object>();
			en = dict.GetEnumerator();
			while (en.MoveNext()) {
				dictEntry = (DictionaryEntry)(en.Current);
				this.dictQueryFields[Strings.LCase(Conversion.CStr(dictEntry.Key))] = dictEntry.Value;
			}
		}
		/// <summary>
		/// 	Allows client code to retrieve non-ProjectPercentTime fields returned by CProjectPercentTime as a result of a query.
		/// </summary>
		/// <param name="sFieldName">	[In] Name of the query-result field to retrieve (case-insensitive).</param>
		/// <returns>	[Out, retval] Object representing the value of the field whose name matches the |sFieldName| string, Null if the field is not there.</returns>
		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			return dictQueryFields[Strings.LCase(sFieldName)];
		}





		#endregion

		#region XmlSerializable Methods
		[Picture]
		internal void XmlSerialize([Optional]
		string[] rgFieldNames)
		{
			IXmlSerializable xmlSerializable = null;

			if (rgFieldNames == null) {
				rgFieldNames = null;
			}
			xmlSerializable = this;
			xmlSerializable.XmlSerialize(rgFieldNames);
		}
		void IXmlSerializable.XmlSerialize() {
			XmlSerialize(null);
		}


		/// <summary>
		/// A null list means the default set of names; dictPrinted keeps a name listed twice from
		/// being written twice. Names without a case below, such as rsList or dictQueryFields,
		/// write nothing, and the whole output is wrapped in a projectpercenttime element.
		/// </summary>
		[Picture] void IXmlSerializable.XmlSerialize([Optional] string[] rgFieldNames) {
			WasabiDictionary<bool> dictPrinted = null;
			string sField = null;
			IEnumerator enField = null;

			if (rgFieldNames == null) {
				rgFieldNames = null;
			}
			if (rgFieldNames == null) {
				// null rgFieldNames means: print out everything.
				string[] listString = { "m_nPercentLast", "ixProjectPercentTime", "ixPerson", "ixProject", "nPercent", "m_fLoaded", "rsList", "bBeforeFirstItem", "dictQueryFields" };
				rgFieldNames = listString;
			}
			__Global.__Current.Response.Write("<projectpercenttime>");
			dictPrinted = new WasabiDictionary<bool>();

			enField = rgFieldNames.GetEnumerator();
			while (enField.MoveNext()) {
				sField = (string) enField.Current;
				if (!dictPrinted[sField]) {
					dictPrinted[sField] = true;

					switch (sField) {
						case "m_nPercentLast":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("m_nPercentLast", m_nPercentLast));
							break;
						case "ixProjectPercentTime":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProjectPercentTime", ixProjectPercentTime));
							break;
						case "ixPerson":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPerson", ixPerson));
							break;
						case "ixProject":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProject", ixProject));
							break;
						case "nPercent":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nPercent", nPercent));
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</projectpercenttime>");

		}

		#endregion
	}
}
