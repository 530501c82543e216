/*
 * Persists one repository record (name, numeric type, diff and log URL templates, repo string,
 * random key, soft-delete flag) in the Repository table and lists such records. An instance is
 * either a single record or a cursor. As a record, Load fills it from an index or a recordset row
 * and Commit writes it back. As a cursor, ListNow or List stores an open recordset in rsList, and
 * each MoveNext reloads the instance's own fields from the next row. LoadOrCreateFromSRepo finds a
 * record by its repo string or creates one with default URL templates, and Serialize writes the
 * fields into the HTTP response as an object literal.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Caching;
using System.Xml.Serialization;
using Wasabi.Runtime;
using ADO = Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Entity;
using System.Security.Cryptography;
using CRepository_Plugin = ObdaLor.DrataRa.Plugins.Entity.CRepository;

namespace ObdaLor.DrataRa
{
	[CodeGenerator("Serializable")]
	[CodeGenerator("ActiveRecord", "Repository")]
	class CRepository : CMarshalByRefObject, IJSSerializable
	{
		/// <summary>
		/// A supplied recordset takes precedence over ixRepository; with neither, the instance
		/// stays empty with ixRepository -1, which Commit treats as an insert. Fields are reset
		/// before loading, so a failed Load leaves these defaults in place.
		/// </summary>
		internal CRepository([Optional] int? ixRepository, [Optional] ADO.RecordSet rs) : base()
		{

			sRandomKey = "";
			m_ixRepository = -1;
			m_sName = "";
			m_sDiffURL = "";
			m_sLogURL = "";
			m_sRepo = "";
			m_fDeleted = false;
			m_fLoaded = false;
			rsList = null;
			bBeforeFirstItem = true;
			m_dictQueryFields = new WasabiDictionary<object>();

			if (ixRepository == null)
			{
				ixRepository = -1;
			}


			if (rs == null)
			{
				rs = null;
			}


			if (rs != null)
			{
				this.Load(rs);
			}
			else
			{
				if (ixRepository != -1)
				{
					this.Load((int)ixRepository);
				}
			}


		}



		/// <summary>
		/// Wraps the stored integer nType: the getter maps it through RepositoryTypeFromInt and the
		/// setter stores the enum's numeric value.
		/// </summary>
		public RepositoryType Type
		{
			get
			{
				RepositoryType ret = RepositoryType.Unknown;
				ret = __Global.__Current.RepositoryTypeFromInt(nType);
				return ret;
			}
			set
			{
				nType = Conversion.CLng(value);
			}
		}
		/// <summary>
		/// Set by ActiveRecord_BeforeCommit only while still blank, then persisted and reloaded
		/// with the record.
		/// </summary>
		internal string sRandomKey;
		[ConvertToProperty]
		[ProxyRequireNone()]
		[ProxyReadOnly()]
		int m_ixRepository;

		public int ixRepository
		{
			get
			{
				return m_ixRepository;
			}
			set
			{
				m_ixRepository = value;
			}
		}

		[ConvertToProperty]
		string m_sName;

		public string sName
		{
			get
			{
				return m_sName;
			}
			set
			{
				m_sName = value;
			}
		}
		internal int nType;
		[ConvertToProperty]
		string m_sDiffURL;

		public string sDiffURL
		{
			get
			{
				return m_sDiffURL;
			}
			set
			{
				m_sDiffURL = value;
			}
		}

		[ConvertToProperty]
		string m_sLogURL;

		public string sLogURL
		{
			get
			{
				return m_sLogURL;
			}
			set
			{
				m_sLogURL = value;
			}
		}

		[ConvertToProperty]
		string m_sRepo;

		public string sRepo
		{
			get
			{
				return m_sRepo;
			}
			set
			{
				m_sRepo = value;
			}
		}
		bool m_fDeleted;

		public bool fDeleted
		{
			get
			{
				return (m_fDeleted);
			}
		}

		[@NonSerialized]
		[XmlNonSerialized]
		bool m_fLoaded;

		public bool fLoaded
		{
			get
			{
				return (m_fLoaded);
			}
			set
			{
				m_fLoaded = (value);
			}
		}
		[System.NonSerialized]
		[XmlNonSerialized]
		[@NonSerialized]
		ADO.RecordSet rsList;
		[System.NonSerialized]
		[XmlNonSerialized]
		[@NonSerialized]
		bool bBeforeFirstItem;
		/// <summary>
		/// True when no list is open, so a fresh instance reads as end-of-list.
		/// </summary>
		internal bool EOF
		{
			get
			{
				bool EOF = false;

				EOF = true;

				if (rsList == null)
				{

				}
				else
					EOF = (rsList.EOF);


				return EOF;
			}
		}

		/// <summary>
		/// Holds every column of the last loaded row, keyed by lowercased column name, and is read
		/// back through QueryField.
		/// </summary>
		[ConvertToProperty]
		[XmlNonSerialized]
		[@NonSerialized]
		WasabiDictionary<object> m_dictQueryFields;
		internal WasabiDictionary<object> dictQueryFields
		{
			get
			{
				return m_dictQueryFields;
			}
			set
			{
				m_dictQueryFields = (value);
			}
		}



		/// <summary>
		/// Searches by sRepo including deleted records, so a soft-deleted match is reloaded rather
		/// than duplicated. On a miss it fills this instance with defaults and commits, which
		/// inserts only when ixRepository is still -1, as on a fresh instance. Returns the result
		/// of Load or Commit.
		/// </summary>
		internal bool LoadOrCreateFromSRepo(string sRepoSearch, [Optional] RepositoryType? typeInit)
		{


			bool functionReturnValue = false;
			CRepository repo = null;
			string sServer = null;


			if (typeInit == null)
			{
				typeInit = RepositoryType.Unknown;
			}


			functionReturnValue = false;


			repo = new CRepository(default(int?), null);

			// A separate instance serves as the cursor, so this instance's fields change only
			// through the Load on a match.
			repo.ListNow(fIncludeDeleted: true, sConditions: "sRepo = @sRepo", rgNamedParams: new CNamedQueryParam[] { new CNamedQueryParam("sRepo", sRepoSearch, "S") }, cLimit: 1);


			if (!repo.EOF && repo.MoveNext())
			{
				functionReturnValue = this.Load(repo.ixRepository);
			}
			else
			{

				sRepo = sRepoSearch;
				nType = Conversion.CLng(typeInit.Value);
				// Example: for Mercurial the name becomes the type string, a space and
				// FB_REPOSITORY. It is then replaced by the server name from
				// RepositoryNameFromSRepo when that name is non-empty.
				sName = __Global.__Current.FB_REPOSITORY;
				if (typeInit != RepositoryType.Unknown)
				{
					sName = __Global.__Current.RepositorySTypeFromType(typeInit.Value) + " " + sName;
				}
				switch (typeInit)
				{
					// Templates keep the ^REPO, ^FILE, ^R1 and ^R2 tokens as literal text; types
					// other than Vault and Mercurial get no URLs here.
					case RepositoryType.Vault:
						sLogURL = "^REPO/VaultService/VaultWeb/VaultHistory.aspx?File=^FILE";
						sDiffURL = "^REPO/VaultService/VaultWeb/VaultDiff.aspx?File=^FILE&Object=^R1&Version=^R2";
						break;
					case RepositoryType.Mercurial:
						sLogURL = "^REPO/log/^R2/^FILE";
						sDiffURL = "^REPO/diff/^R2/^FILE";
						sServer = __Global.__Current.RepositoryNameFromSRepo(sRepo);
						if (Strings.Len(sServer) > 0)
						{
							sName = sServer;
						}
						break;
				}


				functionReturnValue = this.Commit();
			}


			return functionReturnValue;
		}

		/// <summary>
		/// Runs before each write. A key is generated only when none exists, from 16 random bytes
		/// formatted as a Guid string, so an existing key is never replaced. A false result would
		/// make Commit return without writing.
		/// </summary>
		bool ActiveRecord_BeforeCommit()
		{

			RNGCryptoServiceProvider rngCryptoServiceProvider = null;
			byte[] bytes = null;
			Guid guid;
			guid = default(Guid);

			bool functionReturnValue = false;

			functionReturnValue = false;

			if (sRandomKey == "")
			{
				rngCryptoServiceProvider = new RNGCryptoServiceProvider();
				bytes = new byte[16];
				rngCryptoServiceProvider.GetBytes(bytes);
				guid = new Guid(bytes);
				sRandomKey = guid.ToString();
			}

			functionReturnValue = true;


			return functionReturnValue;
		}


		/// <summary>
		/// Builds sLogURL and sDiffURL from sBaseURL for the current Type; nSVNType and nVSSType
		/// default to 1. On rejected input it sets errServer and returns false with the URLs
		/// unchanged. Types outside the switch return true with the URLs unchanged.
		/// </summary>
		internal bool AutoSetDiffLogURLs(string sBaseURL, ref string errServer, [Optional] int? nSVNType, [Optional] string sWebSVNRepoName, [Optional] int? nVSSType)
		{

			// This local shadows the sRepo property, so the stored repository string is never
			// modified here.
			string sRepo = null;
			bool functionReturnValue = false;

			if (nSVNType == null)
			{
				nSVNType = 1;
			}


			if (sWebSVNRepoName == null)
			{
				sWebSVNRepoName = "";
			}


			if (nVSSType == null)
			{
				nVSSType = 1;
			}


			// The base URL is checked for every type except VSS with nVSSType 1, whose templates
			// are relative and ignore sBaseURL.
			if (Type != RepositoryType.VSS || nVSSType == 2)
			{
				if (Strings.Len(sBaseURL) == 0)
				{
					errServer = __Global.__Current.FB_MUST_ENTER_URL;
					functionReturnValue = false;
					return functionReturnValue;
				}
				// URLs containing example.org are rejected like empty ones, but with
				// FB_INVALID_URL.
				if (Strings.InStr(sBaseURL, "example.org") > 0)
				{
					errServer = __Global.__Current.FB_INVALID_URL;
					functionReturnValue = false;
					return functionReturnValue;
				}
			}

			if (Strings.Right(sBaseURL, 1) == "/")
			{
				sBaseURL = Strings.Mid(sBaseURL, 1, Strings.Len(sBaseURL) - 1);
			}


			switch (Type)
			{
				case RepositoryType.CVS:
					sLogURL = sBaseURL + "^FILE";
					sDiffURL = sBaseURL + "^FILE?r1=^R1&r2=^R2";
					break;
				case RepositoryType.SVN:
					switch (nSVNType)
					{
						case 1: // nSVNWebSVN:

							sLogURL = sBaseURL + "/filedetails.php?path=%2F^FILE&rev=0&sc=1";
							sDiffURL = sBaseURL + "/diff.php?path=%2F^FILE&rev=^R2&sc=1";

							// The WebSVN repository name is URL-encoded and appended to both
							// templates.
							if (Strings.Len(sWebSVNRepoName) > 0)
							{
								sRepo = "&repname=" + __Global.__Current.Server.UrlEncode(sWebSVNRepoName);
								sLogURL += sRepo;
								sDiffURL += sRepo;
							}
							break;
						case 2: // nSVNFishEye:

							sLogURL = sBaseURL + "/log/^FILE";
							sDiffURL = sBaseURL + "/changeset?new=^R2%40^FILE&old=^R1%40^FILE";
							break;
					}
					break;
				case RepositoryType.Perforce:
					sLogURL = sBaseURL + "/@md=d&cd=//&c=6fI@/^R2?ac=10";
					sDiffURL = sBaseURL + "/@md=d&cd=//&c=6fI@/^R2?ac=10";
					break;
				case RepositoryType.VSS:
					switch (nVSSType)
					{
						case 1: // nVSSWeb:

							sLogURL = "default.asp?pg=pgShowVSSFileHist&FILE=^FILE";
							sDiffURL = "default.asp?pg=pgShowVSSFileDiff&FILE=^FILE&R1=^R1&R2=^R2";
							break;
						case 2: // nVSSFisheye:

							sLogURL = sBaseURL + "/dbview.srf?target=^FILE";
							sDiffURL = sBaseURL + "/diff.srf?target=^FILE&v1=^R1&v2=^R2";
							break;
					}
					break;
				case RepositoryType.TFS:
					sLogURL = sBaseURL + "/history.aspx?path=^FILE";
					sDiffURL = sBaseURL + "/diff.aspx?opath=^FILE&ocs=^R1&mpath=^FILE&mcs=^R2";
					break;
			}


			functionReturnValue = true;


			return functionReturnValue;
		}


		/// <summary>
		/// Counts ixBug values in the CVS table for rows whose ixRepository matches this record.
		/// </summary>
		internal int CountBugs()
		{
			CCmd c = null;
			int i = 0;

			c = __Global.__Current.GetCmd("SELECT COUNT(ixBug) FROM CVS WHERE ixRepository = ?", "I");
			c.SetParam(1, Conversion.CLng(ixRepository));
			i = c.ExecuteScalarInt32(0);
			return i;
		}

		/// <summary>
		/// Read and write access both reduce to the admin check; WrapWithProxy passes these results
		/// into the proxy.
		/// </summary>
		public bool IsReadable()
		{
			return __Global.__Current.IsAdmin();
		}

		public bool IsWritable()
		{
			return __Global.__Current.IsAdmin();
		}


		/// <summary>
		/// Adds the eight persisted columns, aliased to the names Load reads; queries on any other
		/// base table are rejected.
		/// </summary>
		internal void FillQuery(CSelectQuery query)
		{
			if (query.BaseTable != "Repository")
			{
				throw new ArgumentException("Base table of query must be \"Repository\"");
			}


			query.AddSelect("Repository.ixRepository AS ixRepository");
			query.AddSelect("Repository.sName AS sName");
			query.AddSelect("Repository.nType AS nType");
			query.AddSelect("Repository.sDiffURL AS sDiffURL");
			query.AddSelect("Repository.sLogURL AS sLogURL");
			query.AddSelect("Repository.sRandomKey AS sRandomKey");
			query.AddSelect("Repository.sRepo AS sRepo");
			query.AddSelect("Repository.fDeleted AS fDeleted");
		}

		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery GetSelectQuery = null;
			CSelectQuery query = null;

			query = new CSelectQuery("Repository");
			this.FillQuery(query);
			GetSelectQuery = query;
			return GetSelectQuery;
		}


		/// <summary>
		/// An index of -1 falls back to the ixRepository request parameter. If that is also -1, no
		/// query runs and Load(rs) receives null and returns false. The recordset is closed in
		/// finally only when this method opened it.
		/// </summary>
		internal bool Load(int ixRepository)
		{
			Error SaveError = new Error();

			int lIx = 0;
			CSelectQuery query = null;
			CCmd c = null;
			ADO.RecordSet rs = null;
			bool fWeNeedToCloseRs = false;

			bool functionReturnValue = false;

			functionReturnValue = false;

			try
			{
				fWeNeedToCloseRs = false;
				lIx = ixRepository;


				if ((lIx == -1))
				{
					lIx = __Global.__Current.IntRequest("ixRepository");
				}
				if (((lIx != -1)) && (Information.IsNumeric(lIx)))
				{
					query = this.GetSelectQuery();
					query.AddWhere("Repository.ixRepository = @REPOSITORY_ixRepository");
					query.SetParam("REPOSITORY_ixRepository", lIx, "I");
					c = query.GetCommand();
					rs = c.Execute();
					fWeNeedToCloseRs = true;
				}
				functionReturnValue = this.Load(rs);
			}
			finally
			{
				if (fWeNeedToCloseRs)
				{
					__Global.__Current.CloseRS(ref rs);
				}

			}






			return functionReturnValue;
		}





		/// <summary>
		/// Copies the current row into the fields, treating nulls as blank or zero, and marks the
		/// instance loaded. Null or EOF input returns false and clears fLoaded but leaves the other
		/// fields untouched.
		/// </summary>
		internal bool Load(ADO.RecordSet rs)
		{

			bool functionReturnValue = false;

			functionReturnValue = false;

			if (rs != null)
			{
				if (!rs.EOF)
				{
					ixRepository = Conversion.CLng(rs["ixRepository"].Value);
					sName = __Global.__Current.NullToBlank(rs["sName"]);
					nType = __Global.__Current.NullToZero(rs["nType"]);
					sDiffURL = __Global.__Current.NullToBlank(rs["sDiffURL"]);
					sLogURL = __Global.__Current.NullToBlank(rs["sLogURL"]);
					sRandomKey = __Global.__Current.NullToBlank(rs["sRandomKey"]);
					sRepo = __Global.__Current.NullToBlank(rs["sRepo"]);
					// Any non-zero stored value counts as deleted.
					m_fDeleted = (0 != __Global.__Current.NullToZero(rs["fDeleted"]));


					this.LoadQueryFields(rs);


					functionReturnValue = true;

					fLoaded = true;

					return functionReturnValue;
				}
			}
			fLoaded = false;


			return functionReturnValue;
		}


		/// <summary>
		/// Commits with CacheClear.All.
		/// </summary>
		[ProxyForceReload]
		[ProxyRequireWrite]
		public bool Commit()
		{
			bool Commit = false;

			Commit = (this.Commit(CacheClear.All));

			return Commit;
		}




		/// <summary>
		/// Writes the fields through a keyset recordset. An ixRepository of -1 inserts a new row
		/// and then reads back the generated index; a positive index updates that row; any other
		/// value throws. A positive index with no matching row closes the recordset and throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal bool Commit(CacheClear nCacheClearLevel)
		{
			bool functionReturnValue = false;

			CCmd c = null;
			ADO.RecordSet rs = null;
			string sErr = null;

			bool bSuccess = false;

			if (Conversion.CLng(ixRepository) < 1 && Conversion.CLng(ixRepository) != -1)
			{
				throw new ArgumentOutOfRangeException("ixRepository must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}

			bSuccess = false;


			functionReturnValue = false;

			if (!ActiveRecord_BeforeCommit())
			{

				return bSuccess;

			}

			// For -1 this selects no row, but the recordset is still needed for AddNew.
			c = __Global.__Current.GetCmd("SELECT * FROM Repository WHERE ixRepository = ?", "I");
			c.SetParam(1, ixRepository);
			rs = c.ExecuteKeyset();


			if (Conversion.CLng(ixRepository) == Conversion.CLng(-1))
			{
				rs.AddNew();
				// Doubles as the insert flag, so the new index is read back after UpdateRS.
				functionReturnValue = true;
			}
			else
			{
				if (rs.EOF)
				{
					__Global.__Current.CloseRS(ref rs);
					sErr = string.Format("ixRepository={0} does not exist.", ixRepository);
					throw new ArgumentOutOfRangeException(sErr);


				}
			}
			rs["sName"].Value = sName;
			rs["nType"].Value = nType;
			rs["sDiffURL"].Value = sDiffURL;
			rs["sLogURL"].Value = sLogURL;
			rs["sRandomKey"].Value = sRandomKey;
			rs["sRepo"].Value = sRepo;
			// The boolean is stored as 1 or 0.
			rs["fDeleted"].Value = __Global.__Current.nIif((fDeleted), 1, 0);


			__Global.__Current.UpdateRS(rs, nCacheClearLevel);

			if (functionReturnValue)
			{
				ixRepository = __Global.__Current.GetJustInsertedIx(rs, "ixRepository");
			}


			__Global.__Current.CloseRS(ref rs);


			bSuccess = true;

			return bSuccess;
		}




		[ProxyRequireWrite]
		public bool Delete()
		{

			bool functionReturnValue = false;

			functionReturnValue = false;

			// Soft delete: the row stays and only fDeleted is written.
			m_fDeleted = true;
			functionReturnValue = this.Commit();


			return functionReturnValue;
		}


		[ProxyRequireWrite]
		public bool Undelete()
		{

			bool functionReturnValue = false;

			functionReturnValue = false;

			// A record that is not deleted returns true without a write.
			if ((!m_fDeleted))
			{
				functionReturnValue = true;
			}
			else
			{

				m_fDeleted = false;
				functionReturnValue = this.Commit();

			}

			return functionReturnValue;
		}


		internal bool List([Optional] string sConditions, [Optional] string sOrderBy)
		{
			bool functionReturnValue = false;

			functionReturnValue = this.ListNow(fIncludeDeleted: false, sConditions: sConditions, sOrderBy: sOrderBy);
			return functionReturnValue;
		}

		internal bool List(CSelectQuery query)
		{
			return this.InternalList(query.GetCommand().Execute());
		}


		/// <summary>
		/// Builds on GetSelectQuery, then adds a limit (only when positive; the default -1 means
		/// none), the raw conditions, the ordering, the named parameters, and the fDeleted = 0
		/// filter unless fIncludeDeleted. The recordset is kept in rsList for MoveNext.
		/// </summary>
		internal bool ListNow([Optional] bool? fIncludeDeleted, [Optional] string sOrderBy, [Optional] string sConditions, [Optional] CNamedQueryParam[] rgNamedParams, [Optional] int? cLimit)
		{
			CSelectQuery query = null;
			CNamedQueryParam param = null;

			bool functionReturnValue = false;

			if (fIncludeDeleted == null)
			{
				fIncludeDeleted = false;
			}


			if (sOrderBy == null)
			{
				sOrderBy = "";
			}


			if (sConditions == null)
			{
				sConditions = "";
			}


			if (rgNamedParams == null)
			{
				rgNamedParams = null;
			}


			if (cLimit == null)
			{
				cLimit = -1;
			}


			functionReturnValue = false;

			query = this.GetSelectQuery();


			if (cLimit > 0)
			{
				query.Limit = (int)cLimit;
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
				foreach (CNamedQueryParam param_loopVariable in rgNamedParams)
				{
					param = param_loopVariable;
					query.SetParam(param);
				}
			}


			if (!((bool)fIncludeDeleted))
			{
				query.AddWhere("Repository.fDeleted = 0");
			}


			functionReturnValue = this.List(query);

			return functionReturnValue;
		}

		/// <summary>
		/// Counts non-deleted records.
		/// </summary>
		internal int Count()
		{
			int Count = 0;
			Count = this.Count(false);
			return Count;
		}


		/// <summary>
		/// Conditions and the deleted filter are added to the given query object itself, so a
		/// passed query is modified.
		/// </summary>
		internal int Count(bool fIncludeDeleted, [Optional] string sConditions, [Optional] CSelectQuery query)
		{

			int functionReturnValue = 0;

			if (sConditions == null)
			{
				sConditions = "";
			}


			if (query == null)
			{
				query = this.GetSelectQuery();
			}


			if (Strings.Len(sConditions) > 0)
			{
				query.AddWhere(sConditions);
			}

			if ((fIncludeDeleted == false))
			{
				query.AddWhere("Repository.fDeleted = 0");
			}


			functionReturnValue = query.Count();


			return functionReturnValue;
		}



		/// <summary>
		/// Resetting bBeforeFirstItem makes the first MoveNext load the current row instead of
		/// skipping it.
		/// </summary>
		bool InternalList(ADO.RecordSet rs)
		{
			bool functionReturnValue = false;
			this.rsList = rs;
			bBeforeFirstItem = true;
			functionReturnValue = true;
			return functionReturnValue;
		}

		/// <summary>
		/// Advances the cursor and loads the row into this instance. The first call after listing
		/// stays on the first row; later calls move one row first. At the end the recordset is
		/// closed and false returned. A caller that stops early leaves it open until CloseList.
		/// </summary>
		internal bool MoveNext()
		{

			bool MoveNext = false;

			MoveNext = false;

			if (rsList == null)
			{
				return MoveNext;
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


				// Rows that fail to load are skipped until one loads or EOF is reached.
				for (; !rsList.EOF; rsList.MoveNext())
				{
					if (this.Load(rsList))
					{
						MoveNext = true;
						return MoveNext;
					}
				}
			}


			__Global.__Current.CloseRS(ref rsList);



			return MoveNext;
		}


		internal void CloseList()
		{


			__Global.__Current.CloseRS(ref rsList);
		}

		internal CRepository_Plugin GetProxy()
		{
			CRepository_Plugin GetProxy = null;

			GetProxy = WrapWithProxy(this);

			return GetProxy;
		}



		/// <summary>
		/// Replaces the dictionary rather than merging, so columns from an earlier row do not
		/// linger.
		/// </summary>
		internal void LoadQueryFields(ADO.RecordSet rs)
		{
			ADO.Field field = null;

			dictQueryFields = new WasabiDictionary<object>();


			foreach (ADO.Field field_loopVariable in rs.Fields)
			{
				field = field_loopVariable;
				dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;

			}
		}

		internal void LoadQueryFields(IDictionary dict)
		{
			DictionaryEntry entry;
			entry = default(DictionaryEntry);


			dictQueryFields = new WasabiDictionary<object>();


			foreach (DictionaryEntry entry_loopVariable in dict)
			{
				entry = entry_loopVariable;
				dictQueryFields[Strings.LCase(Conversion.CStr(entry.Key))] = entry.Value;

			}
		}

		/// <summary>
		/// The lookup lowercases the name, so "sName" and "SNAME" find the same entry.
		/// </summary>
		[ProxyRequireIgnore()]
		public object QueryField(string sFieldName)
		{
			object functionReturnValue = null;

			functionReturnValue = dictQueryFields[Strings.LCase(sFieldName)];

			return functionReturnValue;
		}

		[Picture]
		internal void Serialize()
		{
			IJSSerializable i = this;
			i.Serialize();
		}


		/// <summary>
		/// Writes an object literal with TypeName and each persisted field, each value passed
		/// through EscapeForSerialization. The flag is emitted under the key m_fDeleted.
		/// </summary>
		[Picture]
		void IJSSerializable.Serialize()
		{

			__Global.__Current.Response.Write(@"{TypeName:'ObdaLor.DrataRa.CRepository'");

			__Global.__Current.Response.Write(",sRandomKey:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sRandomKey));

			__Global.__Current.Response.Write(",nType:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(nType));

			__Global.__Current.Response.Write(",ixRepository:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.ixRepository));

			__Global.__Current.Response.Write(",sName:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sName));

			__Global.__Current.Response.Write(",sDiffURL:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sDiffURL));

			__Global.__Current.Response.Write(",sLogURL:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sLogURL));

			__Global.__Current.Response.Write(",sRepo:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sRepo));

			__Global.__Current.Response.Write(",m_fDeleted:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(m_fDeleted));

			__Global.__Current.Response.Write("}");
		}

		/// <summary>
		/// Runs ListNow on a throwaway cursor and copies every row into a separate instance; by
		/// default deleted records are excluded.
		/// </summary>
		internal static System.Collections.ArrayList ListArray([Optional] string sConditions, [Optional] string sOrderBy, [Optional] bool? fIncludeDeleted)
		{

			CRepository temp = null;
			System.Collections.ArrayList functionReturnValue = null;

			if (sConditions == null)
			{
				sConditions = "";
			}


			if (sOrderBy == null)
			{
				sOrderBy = "";
			}


			if (fIncludeDeleted == null)
			{
				fIncludeDeleted = false;
			}


			temp = new CRepository(default(int?), null);
			temp.ListNow(fIncludeDeleted: fIncludeDeleted, sOrderBy: sOrderBy, sConditions: sConditions);
			functionReturnValue = CRepository.InternalListArray(temp);

			return functionReturnValue;
		}

		internal static ArrayList ListArray(CSelectQuery query)
		{
			CRepository temp = null;
			System.Collections.ArrayList functionReturnValue = null;
			temp = new CRepository(default(int?), null);
			temp.List(query);
			functionReturnValue = CRepository.InternalListArray(temp);

			return functionReturnValue;
		}



		/// <summary>
		/// The cursor has already loaded each row into itself. A new instance is loaded from the
		/// same current row, so each list entry is independent of the cursor, which MoveNext closes
		/// at the end.
		/// </summary>
		static ArrayList InternalListArray(CRepository iterator)
		{
			System.Collections.ArrayList ret = null;
			CRepository item = null;

			System.Collections.ArrayList functionReturnValue = null;

			ret = new System.Collections.ArrayList();


			while (iterator.MoveNext())
			{


				item = new CRepository(default(int?), null);
				if (item.Load(iterator.rsList))
				{
					ret.Add(item);
				}

			}


			functionReturnValue = ret;


			return functionReturnValue;
		}




		/// <summary>
		/// The proxy receives the entity with its read and write permissions as computed at wrap
		/// time.
		/// </summary>
		internal static CRepository_Plugin WrapWithProxy(CRepository entity)
		{
			CRepository_Plugin functionReturnValue = null;

			functionReturnValue = new CRepository_Plugin(entity, entity.IsReadable(), entity.IsWritable(), null);

			return functionReturnValue;

		}



	}




}
