/*
 * Loads, lists and saves discussion posts, one post or thread head at a time. ListCurrentTopics,
 * ListDiscussTopicsByDate, ListForRSS, ListThread, ListMonthsForArchive and SearchTopics each
 * build a query or a search, open the shared recordset rs (or the hit list oHits), set bListing
 * flags and report whether anything was found. Callers then call GetNext repeatedly, and it copies
 * the next row into this object's fields in the way those flags select. Spam handling depends on
 * SetSpamAreasByGroup loading the group's three sort areas before GetSpamStateByArea runs. Commit,
 * SetDeleted and Train write in this order: PluginBeforeCommit, the database update,
 * pluginJoin.Commit, then PluginAfterCommit.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Exception;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// An instance is either one loaded post or a cursor over a listing. The listing state (rs,
	/// oHits, ixHit, the bListing flags and the reader identity fields) is overwritten by every
	/// List or Search call, so one instance walks only one listing at a time.
	/// </summary>
	[CodeGenerator("queryfields", "DiscussTopic")]
	[CodeGenerator("plugincommit", "DiscussTopic")]
	[CodeGenerator("xmlserializable", "post")]
	[CodeGenerator("pluginjoin", "DiscussTopic")]
	class CDiscussTopic : CMarshalByRefObject, IXmlSerializable

	{
	//Private Fields
		[ProxyRequireNone]
		[ConvertToProperty]
		[ProxyReadOnly]
		private int m_ixDiscussTopic;

		/// <summary>
		/// GetSpamAreasByGroup, permission checks, the home-page day window and the plugin commits
		/// all key off this group id. GetNext resets it from the row in thread and search listings.
		/// </summary>
		[ProxyForceReload]
		[ConvertToProperty]
		private int m_ixDiscussGroup;

		[ConvertToProperty]
		private string m_sHeadline;

		/// <summary>
		/// 0 for a thread head; otherwise the id of the head. Commit, SetDeleted and RecordView use
		/// it to find the head of the thread, and AddExtraCluesToTokenBag only adds
		/// &lt;NOHEADLINE&gt; when it is 0.
		/// </summary>
		[ConvertToProperty]
		private int m_ixDiscussTopicParent;

		[ConvertToProperty]
		private string m_sFullName;

		[ConvertToProperty]
		private string m_sURL;

		/// <summary>
		/// In thread listings GetNext trims this value and blanks it when WellFormedEmail rejects
		/// it. LoadFromRS stores the raw column.
		/// </summary>
		[ConvertToProperty]
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		private string m_sEmail;

		/// <summary>
		/// Keeps the untrimmed address as entered (or the registered address).
		/// AddExtraCluesToTokenBag uses this field, not sEmail, for its EMAIL clues.
		/// </summary>
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private string m_sEmailSupplied;

		[ConvertToProperty]
		private System.DateTime m_dt;

		/// <summary>
		/// GetNext compares it with sUniqueIDReader to let a reader see their own held posts.
		/// AddExtraCluesToTokenBag splits it into UID and UIDDT tokens.
		/// </summary>
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private string m_sUniqueID;

		/// <summary>
		/// UniquePostExists looks posts up by this value and maps a match to its thread head.
		/// </summary>
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private string m_sUniquePost;

		[ConvertToProperty]
		private string m_sPost;

		[ConvertToProperty]
		private int m_ixPerson;

		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private int m_ixArea;

		[ConvertToProperty]
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		private string m_sUserAgent;

		/// <summary>
		/// Set to true when the post's ixPerson joins to a Person row (sFullNameAuth is not null);
		/// anonymous posts get false.
		/// </summary>
		[ConvertToProperty]
		private bool m_fAuthorized;

		/// <summary>
		/// Only computed for registered authors in thread listings and in LoadFromRS, through the
		/// group's IsModerator check.
		/// </summary>
		[ConvertToProperty]
		[ProxyReadOnly]
		private bool m_fModerator;

		/// <summary>
		/// SetDeleted writes the acting person here in both directions (spam and non-spam). The
		/// unreviewed-post queries only count rows where it is 0.
		/// </summary>
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private int m_ixPersonDeletedBy;

		[ConvertToProperty]
		private string m_sPersonDeletedBy;

		/// <summary>
		/// Last topic id this reader viewed in the thread, taken from the DiscussTopicView join; 0
		/// when the reader has no view row.
		/// </summary>
		[ConvertToProperty]
		[ProxyReadOnly]
		private int m_ixDiscussTopicLastView;

		/// <summary>
		/// Highest id of a reply that passes the spam filter. When no reply passes, it is the
		/// topic's own id.
		/// </summary>
		[ConvertToProperty]
		private int m_ixDiscussTopicLatest;

		[ConvertToProperty]
		private bool m_fTrained;

		/// <summary>
		/// Derived from ixArea by GetSpamStateByArea. GetNext can then override it to NonSpam for
		/// the post's own author.
		/// </summary>
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[XmlNonSerialized]
		[ConvertToProperty]
		private SpamState m_nSpamState;

		/// <summary>
		/// -1 until a listing or CountReplies fills it.
		/// </summary>
		[ProxyReadOnly]
		[ConvertToProperty]
		private int m_cReplies;

		/// <summary>
		/// Stays -1 unless a search row's ixTopicFocus differs from its ixDiscussTopic.
		/// </summary>
		internal int ixTopicFocus;

		/// <summary>
		/// These three area ids are filled by SetSpamAreasByGroup. GetSpamStateByArea compares
		/// ixArea against them, so they must belong to the topic's group before it is called.
		/// </summary>
		[ConvertToProperty]
		[ProxyReadOnly]
		private int m_ixAreaSpam;
		
		[ProxyReadOnly]
		[ConvertToProperty]
		private int m_ixAreaNonSpam;

		[ConvertToProperty]
		[ProxyReadOnly]
		private int m_ixAreaUndecided;

		/// <summary>
		/// GetNext fills these from the c, m and y columns of the ListMonthsForArchive query.
		/// ThreadsQuery reads m and y as a month and year filter whenever y is nonzero.
		/// </summary>
		internal int c;
		internal int m;
		internal int y;

		/// <summary>
		/// The cursor shared between the List methods and GetNext. It is null or closed when a
		/// listing is empty or finished.
		/// </summary>
		[XmlNonSerialized]
		private Wasabi.Runtime.ADO.RecordSet rs;
		
		/// <summary>
		/// The search result object from CFullTextIndexer.Search. GetNext reads hit ids from its
		/// Item property, indexed by ixHit.
		/// </summary>
		[XmlNonSerialized]
		private object oHits;
		
		/// <summary>
		/// The next hit index that GetNext will query in a search listing.
		/// </summary>
		[XmlNonSerialized]
		private int ixHit;
		
		/// <summary>
		/// Each List or Search method sets these flags, and GetNext branches on them.
		/// ListMonthsForArchive sets only the archive and search flags.
		/// </summary>
		[XmlNonSerialized]
		private bool bListingThread;
		
		[XmlNonSerialized]
		private bool bListingArchive;
		
		[XmlNonSerialized]
		private bool bListingSearch;
		
		[XmlNonSerialized]
		private bool bListingForRss;
		
		[XmlNonSerialized]
		private bool bListingCurrent;
		
		//Guid/cookie for current user -- can be passed in, if user didn't initiate the request
		[XmlNonSerialized]
		private string sUniqueIDReader;
		
		/// <summary>
		/// Holds the reader's address while a listing is set up. GetNext (thread rows) and
		/// LoadFromRS replace it with the poster's stored address.
		/// </summary>
		[XmlNonSerialized]
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		[ConvertToProperty]
		private string m_sRemoteIP;
		
		/// <summary>
		/// During a listing this holds the reader's subnet, which GetNext compares with each row's
		/// sRemoteSubNetIP. After LoadFromRS it is the post's stored subnet.
		/// </summary>
		[XmlNonSerialized]
		private string sRemoteSubNetIP;

		/// <summary>
		/// XmlSerialize writes these names when it is given no field list.
		/// </summary>
		internal string[] DefaultXmlFields;
		
		/// <summary>
		/// Plugin-table columns and values for this topic. The pluginJoin property rebuilds it on
		/// demand when it is null.
		/// </summary>
		[XmlNonSerialized]
		[@NonSerialized]
		internal CPluginJoin m_pluginJoin;
		
		/// <summary>
		/// The plugins that accepted the current commit, in acceptance order. PluginBeforeCommit
		/// creates it and RollbackCommit pops it.
		/// </summary>
		[@NonSerialized]
		[XmlNonSerialized]
		private System.Collections.Stack stackPluginCommit;

		/// <summary>
		/// Every column of the last loaded row, keyed by lower-cased name, read through QueryField.
		/// </summary>
		[XmlNonSerialized]
		[ConvertToProperty]
		[@NonSerialized]
		private WasabiDictionary<object> m_dictQueryFields;

		//Constructor
		internal CDiscussTopic()
		{
			// Nine names, covering what a public reader sees; email, IP and user-agent values are
			// left out.
			DefaultXmlFields = new string[9]{"ixDiscussTopic", "ixDiscussTopicParent",
				"sHeadline", "sFullName", "sURL", "dt", "sPost",
				"fModerator", "fAuthorized"};
			
			// The plugin join is cleared here, and the last line of the constructor builds a fresh
			// one through the property setter.
			this.m_pluginJoin = null;
			this.stackPluginCommit = null;

			m_dictQueryFields = new WasabiDictionary<object>();
			// -1 marks a topic that has never been saved. Commit throws for any other value, and
			// Load and GetNext replace it with a real id.
			ixDiscussTopic = -1;
			ixPersonDeletedBy = 0;
			ixTopicFocus = -1;
			nSpamState = SpamState.Undecided;
			// By default the reader is the current request's discussion cookie. The listing
			// methods may replace it with a value that is passed in.
			sUniqueIDReader = __Global.__Current.g_DiscussCookie;
			// -1 means the replies have not been counted yet.
			cReplies = -1;
			this.pluginJoin = NewPluginDiscussTopicJoin();
		}

		public int ixDiscussTopic{get{return m_ixDiscussTopic;}set{m_ixDiscussTopic = value;}}
		public int ixDiscussGroup{get{return m_ixDiscussGroup;}set{m_ixDiscussGroup = value;}}
		public string sHeadline{get{return m_sHeadline;}set{m_sHeadline = value;}}
		public int ixDiscussTopicParent{get{return m_ixDiscussTopicParent;}set{m_ixDiscussTopicParent = value;}}
		public string sFullName{get{return m_sFullName;}set{m_sFullName = value;}}
		public string sURL{get{return m_sURL;}set{m_sURL = value;}}
		public string sEmail{get{return m_sEmail;}set{m_sEmail = value;}}
		public string sEmailSupplied{get{return m_sEmailSupplied;}set{m_sEmailSupplied = value;}}
		public System.DateTime dt{get{return m_dt;}set{m_dt = value;}}
		public string sUniqueID{get{return m_sUniqueID;}set{m_sUniqueID = value;}}
		public string sUniquePost{get{return m_sUniquePost;}set{m_sUniquePost = value;}}
		public string sPost{get{return m_sPost;}set{m_sPost = value;}}
		public int ixPerson{get{return m_ixPerson;}set{m_ixPerson = value;}}
		public int ixArea{get{return m_ixArea;}set{m_ixArea = value;}}
		public string sUserAgent{get{return m_sUserAgent;}set{m_sUserAgent = value;}}
		public bool fAuthorized{get{return m_fAuthorized;}set{m_fAuthorized = value;}}
		public bool fModerator{get{return m_fModerator;}set{m_fModerator = value;}}
		public int ixPersonDeletedBy{get{return m_ixPersonDeletedBy;}set{m_ixPersonDeletedBy = value;}}
		internal string sPersonDeletedBy{get{return m_sPersonDeletedBy;}set{m_sPersonDeletedBy = value;}}
		public int ixDiscussTopicLastView{get{return m_ixDiscussTopicLastView;}set{m_ixDiscussTopicLastView = value;}}
		internal int ixDiscussTopicLatest{get{return m_ixDiscussTopicLatest;}set{m_ixDiscussTopicLatest = value;}}
		public bool fTrained{get{return m_fTrained;}set{m_fTrained = value;}}
		public SpamState nSpamState{get{return m_nSpamState;}set{m_nSpamState = value;}}
		internal int cReplies{get{return m_cReplies;}set{m_cReplies = value;}}
		public int ixAreaSpam{get{return m_ixAreaSpam;}set{m_ixAreaSpam = value;}}
		public int ixAreaNonSpam{get{return m_ixAreaNonSpam;}set{m_ixAreaNonSpam = value;}}
		public int ixAreaUndecided{get{return m_ixAreaUndecided;}set{m_ixAreaUndecided = value;}}
		public string sRemoteIP{get{return m_sRemoteIP;}set{m_sRemoteIP = value;}}
		/// <summary>
		/// Reads never return null: a null join, whether it was never built or set to null, is
		/// rebuilt with NewPluginDiscussTopicJoin the first time it is read.
		/// </summary>
		internal CPluginJoin pluginJoin{get{CPluginJoin pluginJoinRet = null; if (this.m_pluginJoin == null){this.m_pluginJoin = this.NewPluginDiscussTopicJoin();}pluginJoinRet = this.m_pluginJoin; return pluginJoinRet;}set{this.m_pluginJoin = value;}}
		internal WasabiDictionary<object> dictQueryFields{get{return m_dictQueryFields;}set{m_dictQueryFields = value;}}

		// Copy the object
		internal virtual object Clone()
		{
			// The clone gets null rs and oHits, so it cannot step through or close the source's
			// listing. Every other member comes from MemberwiseClone.
			CDiscussTopic objClone = null;
			object Clone = null;
			objClone = (CDiscussTopic)MemberwiseClone(false);
			objClone.rs = null;
			objClone.oHits = null;
			Clone = objClone;
			return Clone;
		}

		//GetSpamStateByArea
		//Arguments
		//	ixArea              Integer
		internal SpamState GetSpamStateByArea(int ixArea)
		{
			// Compares ixArea with the group areas in this order: spam, undecided, non-spam. For
			// example, with spam 7, undecided 8 and non-spam 9, an ixArea of 8 gives Undecided and
			// 12 raises error 8. The areas must already be loaded for the topic's group.
			SpamState GetSpamStateByArea = SpamState.Spam;
			if (ixArea == ixAreaSpam)
			{
				GetSpamStateByArea = SpamState.Spam;
			}
			else if (ixArea == ixAreaUndecided)
			{
				GetSpamStateByArea = SpamState.Undecided;
			}
			else if (ixArea == ixAreaNonSpam)
			{
				GetSpamStateByArea = SpamState.NonSpam;
			}
			else
			{
				Error.RaiseException(8, "CDiscussTopic.asp", "Topic area is not a sort area for this Discussion Group");
			}

			return GetSpamStateByArea;
		}

		//FillQueryBase
		//This is for when CDiscussTopic is forming just one part of the query,
		//and some sort of "outer" function will fill in the columns that are specific
		//to the caller
		//Arguments
		//	query               CSelectQuery
		private void FillQueryBase(CSelectQuery query)
		{
			CSelectQuery q = null;

			// Every column and join here is qualified with the DiscussTopic table, so any other
			// base table is rejected with error 200.
			if (query.BaseTable != "DiscussTopic")
			{
				Error.RaiseException(200, "CDiscussTopic.FillQuery", "Base Table of Query must be \"DiscussTopic\"");
			}

			q = query;
			// Columns needed both by thread listings and by single posts. FillQuery and
			// ThreadsQuery each add their own on top.
			q.AddSelect("DiscussTopic.ixArea AS ixArea");
			q.AddSelect("DiscussTopic.sFullName AS sFullName");
			q.AddSelect("DiscussTopic.sHeadline AS sHeadline");
			q.AddSelect("DiscussTopic.sRemoteIP AS sRemoteIP");
			q.AddSelect("DiscussTopic.sRemoteSubNetIP AS sRemoteSubNetIP");
			q.AddSelect("DiscussTopic.sUniqueID AS sUniqueID");
			q.AddSelect("DiscussTopicView.ixDiscussTopicLast AS ixDiscussTopicLastView");
			// A non-null sFullNameAuth is what GetNext and LoadFromRS treat as a registered
			// author.
			q.AddSelect("Person.sFullName AS sFullNameAuth");
			
			// A left join, so anonymous posts with no matching Person row still come back.
			q.AddLeftJoin("Person", "DiscussTopic.ixPerson = Person.ixPerson", "Person");
			// Joins the current person's view rows whose ixDiscussTopicFirst matches either the
			// topic or its parent. This gives both the thread head and each reply the reader's
			// last-viewed id for the whole thread.
			q.AddLeftJoinSelect(CSelectQuery.SimpleSelectWhere("DiscussTopicView", "DiscussTopicView.ixPerson = @DISCUSSTOPICVIEW_ixPerson AND DiscussTopicView.ixDiscussTopicFirst <> 0"),
				"DiscussTopicView", "    DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopic OR DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopicParent ");
			
			// Set here so every query built on FillQueryBase carries the viewer's id. Callers do
			// not pass it.
			q.SetParam("DISCUSSTOPICVIEW_ixPerson", __Global.__Current.GetPersonID(), "I");
		}
					
		//FillQuery
		//Arguments
		//	query               CSelectQuery
		internal void FillQuery(CSelectQuery query)
		{
			CSelectQuery q1 = null, q2 = null;
			
			// The base columns come first; then ixDiscussTopic is merged in through a separate
			// DiscussTopic query; then the post-level columns are appended.
			FillQueryBase(query);

			q1 = new CSelectQuery("DiscussTopic");
			q1.AddSelect("DiscussTopic.ixDiscussTopic AS ixDiscussTopic");
			
			CSelectQuery.Merge(query, q1);
			
			q2 = query;
			q2.AddSelect("DiscussTopic.dt AS dt");
			q2.AddSelect("DiscussTopic.fTrained AS fTrained");
			q2.AddSelect("DiscussTopic.ixDiscussGroup AS ixDiscussGroup");
			q2.AddSelect("DiscussTopic.ixDiscussTopicParent AS ixDiscussTopicParent");
			q2.AddSelect("DiscussTopic.ixPerson AS ixPerson");
			q2.AddSelect("DiscussTopic.sEmail AS sEmail");
			q2.AddSelect("DiscussTopic.sPost AS sPost");
			q2.AddSelect("DiscussTopic.sURL AS sURL");
			q2.AddSelect("DiscussTopic.sUserAgent AS sUserAgent");
			// ixPersonAuth is what GetNext and LoadFromRS pass to IsModerator.
			q2.AddSelect("Person.ixPerson AS ixPersonAuth");
			q2.AddSelect("Person2.sFullName AS sPersonDeletedBy");
			
			// Person is joined a second time under the alias Person2, so the deleting person's
			// name does not collide with the author's Person row.
			q2.AddLeftJoin("Person", "DiscussTopic.ixPersonDeletedBy = Person2.ixPerson", "Person2");
			
			// The plugin join adds its own columns last, which lets pluginJoin.Load find them in
			// the same row.
			pluginJoin.FillQuery(query);
		}
				
		//PostsQuery
		//Gets a query that pretty much gives you everything on a page with one row per part
		private CSelectQuery PostsQuery()
		{
			CSelectQuery query = null;
			CSelectQuery PostsQuery = null;
			// Single-post query with the full column set. ListThread and Load add their own WHERE
			// clauses to it.
			query = new CSelectQuery("DiscussTopic");
			FillQuery(query);
			PostsQuery = query;
			return PostsQuery;
		}

		//ThreadsQuery
		//Returns a query that pretty much gives you everything on a "threads" 
		//page, with the exception of fields that need to be set for moderators
		//only (IP addresses and email addresses)
		//Arguments
		//	ixDiscussGroup      Integer
		private CSelectQuery ThreadsQuery(int ixDiscussGroup)
		{
			// Reads the fields m and y rather than parameters, so the caller must store them
			// first. A nonzero y keeps only that month and year. Otherwise the window comes from
			// the group's cDaysHomePage minus one: a 30-day setting passes 29 to GetDateAddClause
			// with IgnoreToday true.
			string sDateFilter = null;
			CSelectQuery query = null;
			CSelectQuery q1 = null;
			CSelectQuery ThreadsQuery = null;

			//Date filter
			if (y != 0)
			{
				// Filter by the month
				sDateFilter = "Month(DiscussTopic.dt) = " + Conversion.CLng(m) + " AND Year(DiscussTopic.dt) = " + Conversion.CLng(y);
			}
			else
			{
				// Use the DiscussGroup.cDaysHomePage setting
				sDateFilter = __Global.__Current.GetDateAddClause("DiscussTopic.dt" /*Expression*/, GetDaysHomePageForGroup(ixDiscussGroup) - 1 /*Value*/, true /*IgnoreToday*/);
			}

			// Leaves out FillQuery's post-level columns (email, post body, user agent), which
			// keeps thread lists lighter.
			query = new CSelectQuery("DiscussTopic");
			FillQueryBase(query);
			
			q1 = new CSelectQuery("DiscussTopic");
			q1.AddSelect("DiscussTopic.ixDiscussTopic AS ixDiscussTopic");
			
			CSelectQuery.Merge(query, q1);

			query.AddSelect("DiscussTopic.ixDiscussTopicParent AS ixDiscussTopicParent");

			// Only thread heads (parent 0) of the group pass this clause.
			// @DISCUSSTOPIC_ixDiscussGroup stays unbound here, so every caller must SetParam it
			// before executing.
			query.DontValidate(() => query.AddWhere(" DiscussTopic.ixDiscussGroup = @DISCUSSTOPIC_ixDiscussGroup AND DiscussTopic.ixDiscussTopicParent = 0 AND " + sDateFilter));

			//ORDER and GROUP, which would be common to callers, goes in the outer functions (e.g. ListCurrentTopics)
			ThreadsQuery = query;
			// Returned without ORDER BY or GROUP BY; each caller adds those for its own
			// aggregates.
			return ThreadsQuery;
		}

		//ListCurrentTopics
		//Arguments
		//	ixDiscussGroup      Integer
		//Return Value          Boolean
		internal bool ListCurrentTopics(int ixDiscussGroup)
		{
			bool ListCurrentTopics = false;
			// Uses the current request's cookie and address. Month and year of 0 select the
			// recent-days window instead of a calendar month.
			ListCurrentTopics = this.ListCurrentTopics(ixDiscussGroup, __Global.__Current.g_DiscussCookie,  __Global.__Current.GetRemoteAddress(), 0, 0);
			return ListCurrentTopics;
		}

		//ListCurrentTopics
		//Arguments
		//	ixDiscussGroupSrc      Integer
		//	sUniqueID           String
		//	sRemoteAddr         String
		//	m                   Integer
		//	y                   Integer
		//Return Value          Boolean
		internal bool ListCurrentTopics(int ixDiscussGroupSrc, string sUniqueID, string sRemoteAddr, int m, int y)
		{
			CSelectQuery query = null;
			bool ListCurrentTopics = false;

			if (!Information.IsNumeric(ixDiscussGroup)) {
				//Quick check, so this function can be left without CLng
			} else {
				//Cache things, so we'll know what to do in GetNext

				ixDiscussGroup = ixDiscussGroupSrc;

				// The reader's cookie and subnet are cached for GetNext. It uses them to show
				// posts from the same subnet or cookie as NonSpam to this reader.
				sUniqueIDReader = sUniqueID;
				sRemoteIP = sRemoteAddr;
				sRemoteSubNetIP = __Global.__Current.GetIPSubNet( sRemoteAddr );

				// Must happen before ThreadsQuery, which reads these fields to choose the date
				// filter.
				this.m = m;
				this.y = y;

				//Store the spam areas, if we don't already have them for this group

				SetSpamAreasByGroup(ixDiscussGroup);

				query = ThreadsQuery(ixDiscussGroup);

				query.DontValidate(() => {
					// Each child row adds 1 unless it is missing or caught by the spam filter.
					// Example: head 10 with reply 11 (visible) and reply 12 (spam) gives cReplies
					// 1.
					query.AddSelect("SUM(" + __Global.__Current.GetSqlIIF("(DiscussTopicChild.ixDiscussTopic Is NULL OR " + __Global.__Current.GetDiscussSpamFilterClauseAllAreas("DiscussTopicChild") + ")", "0", "1") + ") AS cReplies");
					// Filtered or missing children contribute the head's own id. In the same
					// example MAX(10, 11) gives ixDiscussTopicLatest 11, and a thread with no
					// visible replies gets 10.
					query.AddSelect("MAX(" + __Global.__Current.GetSqlIIF("(DiscussTopicChild.ixDiscussTopic Is NULL OR " + __Global.__Current.GetDiscussSpamFilterClauseAllAreas("DiscussTopicChild") + ")", "DiscussTopic.ixDiscussTopic", "DiscussTopicChild.ixDiscussTopic") + ") AS ixDiscussTopicLatest");
				});

				// One row per child reply (or one row with nulls for a head with none). The
				// grouping below folds these rows back into one row per thread.
				query.AddLeftJoin("DiscussTopic", "DiscussTopic.ixDiscussTopic = DiscussTopicChild.ixDiscussTopicParent", "DiscussTopicChild");

				// This list must name every non-aggregated column selected by FillQueryBase and
				// ThreadsQuery. Adding a column there requires adding it here as well.
				query.AddGroupBy("DiscussTopic.ixDiscussTopic, DiscussTopic.ixDiscussTopicParent, DiscussTopic.sHeadline, DiscussTopic.sFullName, DiscussTopic.dt, DiscussTopic.ixArea, Person.sFullName, DiscussTopic.sUniqueID, DiscussTopic.sRemoteIP, DiscussTopic.sRemoteSubNetIP, DiscussTopicView.ixDiscussTopicLast");
				// Newest threads first, by id.
				query.AddOrderBy("DiscussTopic.ixDiscussTopic DESC");

				//@DISCUSSTOPIC_ixDiscussGroup filled in above in ThreadsQuery

				query.SetParam("DISCUSSTOPIC_ixDiscussGroup", ixDiscussGroup, "I");
				// The parameter that ThreadsQuery left open is bound on the line above, just
				// before execution.
				rs = query.GetCommand().Execute();
				bListingArchive = false;
				bListingThread = false;
				bListingSearch = false;
				bListingForRss = false;
				// Only bListingCurrent is true, so GetNext takes its final branch and reads
				// cReplies and ixDiscussTopicLatest.
				bListingCurrent = true;
				ListCurrentTopics = !rs.EOF;
				// An empty listing closes the recordset at once and returns false, so GetNext is
				// not needed.
				if (rs.EOF) __Global.__Current.CloseRS(ref rs);
			}

			return ListCurrentTopics;
		}

		//ListDiscussTopicsByDate
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussGroup      Integer
		//	iMonth              Integer
		//	iYear               Integer
		//Return Value          Boolean
		internal bool ListDiscussTopicsByDate(int ixDiscussGroup, int iMonth, int iYear)
		{
			bool ListDiscussTopicsByDate = false;

			// Same listing, restricted to one calendar month through the m and y fields.
			ListDiscussTopicsByDate = ListCurrentTopics(ixDiscussGroup, __Global.__Current.g_DiscussCookie,  __Global.__Current.GetRemoteAddress(), iMonth, iYear);

			return ListDiscussTopicsByDate;
		}

		//SearchTopics
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussGroupInit     Integer
		//	sSearchFor          String
		//	fShowErrors         Boolean
		//  nMax				Integer
		//Return Value          Boolean
		internal bool SearchTopics(int ixDiscussGroupInit, string sSearchFor, System.Nullable<bool> fShowErrors = null, System.Nullable<int> nMax = null)
		{
			CFullTextIndexer ft = null;
			bool SearchTopics = false;

			// When not given, errors are shown and at most 50 hits are requested.
			if (!fShowErrors.HasValue) {
				fShowErrors = true;
			}

			if (!nMax.HasValue) {
				nMax = 50;
			}

			// Stored before the numeric check, because that check reads the field.
			ixDiscussGroup = ixDiscussGroupInit;

			sUniqueIDReader = __Global.__Current.g_DiscussCookie;
			sRemoteIP = __Global.__Current.GetRemoteAddress();
			sRemoteSubNetIP = __Global.__Current.GetIPSubNet( sRemoteIP );

			if (!Information.IsNumeric(ixDiscussGroup)) {
				//Quick check, so this function can be left without CLng(ixDiscussGroup);
			} else {
				//Store the spam and "other" areas, if we don't already have them for this group

				if (ixDiscussGroup != -1) {
					// With a group id of -1 the area lookup is skipped. The id is still passed to
					// the search as the string "-1".
					SetSpamAreasByGroup(ixDiscussGroup);
				}

				ft = new CFullTextIndexer();
				// The search works on the DiscussTopic index with the given maximum, and the group
				// id is passed as a string.
				oHits = ft.Search(sSearchFor, nMax.Value, 0, fShowErrors.Value, "DiscussTopic", Conversion.CStr( ixDiscussGroup));

				// GetNext starts at the first hit.
				ixHit = 0;
				bListingArchive = false;
				bListingThread = false;
				bListingForRss = false;
				bListingSearch = true;
				bListingCurrent = false;
				// True only when a hit list came back and its CountFast count is above zero.
				SearchTopics = !(oHits == null) && Dynamic.Invoke<CHitCount>("property", oHits, "CountFast", new object[0]).c > 0;

				// Clearing rs sends GetNext into the search branch, which opens one recordset per
				// hit.
				rs = null;
			}

			return SearchTopics;
		}

		//ListForRss
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussGroupInit     Integer
		//	sUniqueID           String
		//Return Value          Boolean
		internal bool ListForRSS(int ixDiscussGroupInit, string sUniqueID)
		{
			CSelectQuery query = null;
			bool ListForRSS = false;

			// RSS requests use fixed IP strings instead of the request's address, so the subnet
			// check in GetNext matches only rows stored with that same value.
			sUniqueIDReader = sUniqueID;
			sRemoteIP = "0.0.0.0";
			sRemoteSubNetIP = "0.0.0";

			if (!Information.IsNumeric(ixDiscussGroupInit)) {
				//Quick check, so this function can be left without CLng
			} else {
				//Cache things, so we'll know what to do in GetNext

				ixDiscussGroup = ixDiscussGroupInit;

				//Store the spam areas, if we don't already have them for this group
				SetSpamAreasByGroup(ixDiscussGroup);

				query = ThreadsQuery(ixDiscussGroup);
				
				// No aggregates are added, so no GROUP BY is needed. The post body and date are
				// selected for the feed items.
				query.AddSelect("DiscussTopic.dt As dt");
				query.AddSelect("DiscussTopic.sPost As sPost");
				query.AddOrderBy("DiscussTopic.ixDiscussTopic DESC");

				//@DISCUSSTOPIC_ixDiscussGroup filled in above in ThreadsQuery
				query.SetParam("DISCUSSTOPIC_ixDiscussGroup", ixDiscussGroup, "I");
				rs = query.GetCommand().Execute();
				bListingArchive = false;
				bListingThread = false;
				// bListingForRss makes GetNext copy sPost, dt and ixArea but not the reply
				// statistics.
				bListingForRss = true;
				bListingSearch = false;
				bListingCurrent = false;
				ListForRSS = !rs.EOF;
				if (rs.EOF) __Global.__Current.CloseRS(ref rs);
			}
			return ListForRSS;
		}

		//ListThread
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussTopic      Integer
		//Return Value          Boolean
		internal bool ListThread(int ixDiscussTopic)
		{
			bool ListThread = false;
			// Uses the current request's cookie and address as the reader identity.
			ListThread = this.ListThread(ixDiscussTopic, __Global.__Current.g_DiscussCookie,  __Global.__Current.GetRemoteAddress());
			return ListThread;
		}

		//ListThread
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussTopicParent Integer
		//	sUniqueID           String
		//	sRemoteAddr         String
		//Return Value          Boolean
		internal bool ListThread(int ixDiscussTopicParent, string sUniqueID, string sRemoteAddr)
		{
			CSelectQuery query = null;
			CSelectQuery q1 = null;
			bool ListThread = false;

			sUniqueIDReader = sUniqueID;
			sRemoteIP = sRemoteAddr;
			sRemoteSubNetIP = __Global.__Current.GetIPSubNet( sRemoteAddr );

			if (!Information.IsNumeric(ixDiscussTopicParent)) {
				//Quick check, so this function can be left without CLng
			} else {
				ixDiscussTopicParent = Conversion.CLng(ixDiscussTopicParent);
	
				// The full post query, including the plugin-join columns that GetNext hands to
				// pluginJoin.Load.
				query = PostsQuery();
				
				q1 = new CSelectQuery("DiscussTopic");
				q1.AddSelect("DiscussTopic.ixDiscussTopic AS ixDiscussTopic");
				CSelectQuery.Merge(query, q1);
				// The registered author's email, which GetNext prefers over the email typed into
				// the post.
				query.AddSelect("Person.sEmail AS sEmailAuth");
				
				// Matches the head itself and all of its replies. Passing the id of a reply
				// instead returns just that reply, plus any posts whose parent equals that id.
				query.AddWhere(" DiscussTopic.ixDiscussTopicParent = @DISCUSSTOPIC_ixDiscussTopicParent OR DiscussTopic.ixDiscussTopic = @DISCUSSTOPIC_ixDiscussTopicParent ");
				// Ascending id order puts the head first and then the replies in posting order.
				query.AddOrderBy("DiscussTopic.ixDiscussTopic ASC");

				query.SetParam("DISCUSSTOPIC_ixDiscussTopicParent", ixDiscussTopicParent, "I");
				rs = query.GetCommand().Execute();
				bListingArchive = false;
				bListingThread = true;
				bListingSearch = false;
				bListingForRss = false;
				bListingCurrent = false;
				// The group is only known once a row is read, so the spam areas are loaded from
				// the first row's ixDiscussGroup.
				if (rs.EOF) __Global.__Current.CloseRS(ref rs);
				else {
					//Store the spam areas, if we don't already have them for this group
					SetSpamAreasByGroup((int)rs["ixDiscussGroup"].Value);
					ListThread = true;
				}
			}
			return ListThread;
		}

		// GetNext
		// Returns true if there was another record, false if not.
		// Advances and closes the session recordset
		internal bool GetNext()
		{
			string sql = null;
			CCmd cmd = null;
			CDiscussGroup group = null;
			bool GetNext = false;

			if (bListingSearch) {
				GetNext = false;
				rs = null;
				// Hits are read from indexes 0 to 49. Once ixHit reaches 50 the hit list is
				// dropped and the listing ends.
				if (ixHit >= 50)
				{
					oHits = null;
				} else {
					while (ixHit < 50) {
						// Three positional parameters, in order: the viewer for DiscussTopicView,
						// the hit id for the Stats reply count, and the hit id for the main row.
						// The Stats subquery counts replies that are not caught by the spam
						// filter, and ixTopicFocus repeats the row's own id.
						sql = @"    SELECT ixDiscussTopic, ixDiscussTopic AS ixTopicFocus, ixDiscussGroup, 
           DiscussTopic.ixDiscussTopicParent, 
           sHeadline, 
           DiscussTopic.sFullName AS sFullName, 
           DiscussTopic.sEmail AS sEmail, 
           DiscussTopic.sUserAgent AS sUserAgent,
           Person.sFullName AS sFullNameAuth, 
           Person.sEmail AS sEmailAuth, 
           sURL, 	  	       DiscussTopic.dt, 
           DiscussTopic.ixArea AS ixArea,
           sUniqueID, 
           sRemoteIP, 
           sRemoteSubNetIP,
           Person2.sFullName AS sPersonDeletedBy, 
           DiscussTopicView.ixDiscussTopicLast AS ixDiscussTopicLastView, 
           Stats.cReplies AS cReplies, 
           Stats.ixDiscussTopicLatest AS ixDiscussTopicLatest, 
           sPost 
      FROM ((((DiscussTopic 
      LEFT JOIN Person ON DiscussTopic.ixPerson = Person.ixPerson) 
      LEFT JOIN Person AS Person2 ON DiscussTopic.ixPersonDeletedBy = Person2.ixPerson) 
      LEFT JOIN (SELECT * FROM DiscussTopicView WHERE ixPerson = ? AND DiscussTopicView.ixDiscussTopicFirst <> 0) AS DiscussTopicView 
        ON (DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopic OR DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopicParent)) 
      LEFT JOIN (SELECT ixDiscussTopicParent, COUNT(ixDiscussTopic) AS cReplies, MAX(ixDiscussTopic) AS ixDiscussTopicLatest FROM DiscussTopic WHERE ixDiscussTopicParent = ? AND NOT (" + __Global.__Current.GetDiscussSpamFilterClauseAllAreas() + @") GROUP BY ixDiscussTopicParent) AS Stats 
        ON (Stats.ixDiscussTopicParent = DiscussTopic.ixDiscussTopic)) 
     WHERE ixDiscussTopic = ? ";

						cmd = __Global.__Current.GetCmd(sql, "III" /*sParams*/);
						cmd.SetParam(1, __Global.__Current.GetPersonID());
						cmd.SetParam(2, Dynamic.Invoke<int>("property", oHits, "Item", new object[] { ixHit }));
						cmd.SetParam(3, Dynamic.Invoke<int>("property", oHits, "Item", new object[] { ixHit }));
						// ixHit advances before the query runs. A hit whose topic no longer
						// returns a row is skipped by the loop, and the next GetNext call resumes
						// after the hit it returned.
						ixHit++;
						rs = cmd.Execute();
						// Stops at the first hit that still has a row, so each call yields one
						// topic.
						if (rs != null && !rs.EOF)
						{
							break;
						}
						rs = null;
					}
				}
			}

			// No recordset (empty or finished listing) ends the iteration and clears the hit list.
			if (rs == null)
			{
				GetNext = false;
				oHits = null;
			} else if (rs.EOF) {
				GetNext = false;
				oHits = null;
				__Global.__Current.CloseRS(ref rs);
			} else {
				// Archive rows carry only the count, month and year, so none of the topic fields
				// are touched.
				if (bListingArchive) {
					c = Conversion.CLng(rs["c"].Value);
					m = Conversion.CLng(rs["m"].Value);
					y = Conversion.CLng(rs["y"].Value);
				} else {
					//Assign the fields that we know already

					ixDiscussTopic = (int)rs["ixDiscussTopic"].Value;
					// These fields are copied for every listing type. Thread and search rows then
					// reload the group areas, because those rows carry their own ixDiscussGroup.
					ixDiscussTopicParent = (int)rs["ixDiscussTopicParent"].Value;
					sHeadline = __Global.__Current.NullToBlank(rs["sHeadline"]);
					ixDiscussTopicLastView = __Global.__Current.NullToZero(rs["ixDiscussTopicLastView"]);

					if( bListingSearch || bListingThread ) {
						ixDiscussGroup = (int)rs["ixDiscussGroup"].Value;

						//Store the spam areas, if we don't already have them for this group
						SetSpamAreasByGroup(ixDiscussGroup);
					}

					//Get the name to display
					if (rs["sFullNameAuth"].IsNull) {
						// Anonymous post: the name typed into the post is shown, and both
						// authorization flags are cleared.
						sFullName = __Global.__Current.NullToBlank(rs["sFullName"]);
						fAuthorized = false;
						fModerator = false;
					}
					else {
						// Registered author: the account name replaces the typed name.
						sFullName = (string)rs["sFullNameAuth"].Value;
						fAuthorized = true;
						// Only thread listings compute fModerator for registered authors. Other
						// listings leave the field as it was after the previous row.
						if (bListingThread) {
							group = __Global.__Current.GetReadonlyDiscussGroup(ixDiscussGroup);
							if (group == null) {
								fModerator = false;
							} else {
								fModerator = group.IsModerator((int)rs["ixPersonAuth"].Value);
							}
						}
					}

					// A null ixArea becomes 0 before the lookup, and GetSpamStateByArea raises
					// when the value is none of the group's three areas.
					nSpamState = GetSpamStateByArea(__Global.__Current.NullToZero(rs["ixArea"]));

					// For readers who are not group admins, a held post is shown as NonSpam when
					// it came from the reader's own subnet or carries the reader's cookie.
					if (nSpamState != SpamState.NonSpam && !__Global.__Current.IsDiscussGroupAdmin(ixDiscussGroup)) {
						if (__Global.__Current.NullToBlank(rs["sRemoteSubNetIP"]) == sRemoteSubNetIP || (string)rs["sUniqueID"].Value == sUniqueIDReader) {
							nSpamState = SpamState.NonSpam;
						}
					}
					
					// RSS rows carry only the extra post body and date on top of the common
					// fields.
					if (bListingForRss) {
						sPost = (string)rs["sPost"].Value;
						dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
						ixArea = __Global.__Current.NullToZero(rs["ixArea"]);
					} else if (bListingThread) {
						sPost = (string)rs["sPost"].Value;
						ixDiscussGroup = (int)rs["ixDiscussGroup"].Value;
						dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
						ixArea = __Global.__Current.NullToZero(rs["ixArea"]);
						
						sURL = __Global.__Current.NullToBlank(rs["sURL"]);

						// Anonymous email is kept raw in sEmailSupplied, then trimmed and blanked
						// if WellFormedEmail rejects it. A registered author's account email is
						// used unchanged for both fields.
						if (rs["sEmailAuth"].IsNull) {
							sEmail = __Global.__Current.NullToBlank(rs["sEmail"]);
							sEmailSupplied = sEmail;
							sEmail = Strings.Trim(sEmail);
							if (!__Global.__Current.WellFormedEmail(sEmail)) sEmail = "";
						}
						else {
							sEmail = __Global.__Current.NullToBlank(rs["sEmailAuth"]);
							sEmailSupplied = sEmail;
						}

						sUserAgent = __Global.__Current.NullToBlank(rs["sUserAgent"]);
						sRemoteIP = __Global.__Current.NullToBlank(rs["sRemoteIP"]);
						sPersonDeletedBy = __Global.__Current.NullToBlank(rs["sPersonDeletedBy"]);

						// Thread rows come from PostsQuery, so the plugin columns are present for
						// pluginJoin.Load.
						pluginJoin.Load(rs);
					} else if (bListingSearch) {
						sPost = (string)rs["sPost"].Value;
						ixDiscussGroup = (int)rs["ixDiscussGroup"].Value;
						dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
						ixArea = __Global.__Current.NullToZero(rs["ixArea"]);

						//Store the spam areas, if we don't already have them for this group
						SetSpamAreasByGroup(ixDiscussGroup);

						// ixTopicFocus equals ixDiscussTopic in the search SQL, so this assignment
						// only happens when the two differ.
						if ((int)rs["ixTopicFocus"].Value != ixDiscussTopic) {
							ixTopicFocus = (int)rs["ixTopicFocus"].Value;
						}

						cReplies = Conversion.CLng(__Global.__Current.NullToZero(rs["cReplies"]));
						ixDiscussTopicLatest = Conversion.CLng(__Global.__Current.NullToZero(rs["ixDiscussTopicLatest"]));
						// A thread with no counted replies reports itself as its latest post.
						if (ixDiscussTopicLatest == 0) ixDiscussTopicLatest = ixDiscussTopic;
					} else {
						// Current-topic rows take the SUM and MAX aggregates built in
						// ListCurrentTopics.
						cReplies = Conversion.CLng(__Global.__Current.NullToZero(rs["cReplies"]));
						ixDiscussTopicLatest = Conversion.CLng(__Global.__Current.NullToZero(rs["ixDiscussTopicLatest"]));
					}
				
					// Keeps every column of the row available through QueryField, including ones
					// with no dedicated field.
					LoadQueryFields(rs);
				}

				// Search recordsets hold one row each and are replaced on the next call, so only
				// recordset listings advance here.
				if( !bListingSearch ) rs.MoveNext();
				GetNext = true;
			}
			return GetNext;
		}

		//ListMonthsForArchive
		//Stores data for iteration, to be used with GetNext.
		//Arguments
		//	ixDiscussGroup      Integer
		//Return Value          Boolean
		internal bool ListMonthsForArchive(int ixDiscussGroup)
		{
			CCmd cmd = null;
			bool ListMonthsForArchive = false;
			ListMonthsForArchive = false;

			if (!Information.IsNumeric(ixDiscussGroup)) {
				//Quick check, so this function can be left without CLng
			} else {
				//Store the spam areas, if we don't already have them for this group
				SetSpamAreasByGroup(ixDiscussGroup);

				// One row per month that has at least one non-spam thread head, newest month
				// first. c is the number of heads in that month.
				cmd = __Global.__Current.GetCmd(@"   SELECT COUNT(*) AS c,
           MONTH(dt) AS m,
           YEAR(dt) AS y
      FROM DiscussTopic
     WHERE ixArea = ?
       AND ixDiscussGroup = ?
       AND ixDiscussTopicParent = 0
  GROUP BY MONTH(dt), YEAR(dt)
  ORDER BY YEAR(dt) DESC, MONTH(dt) DESC " 
				, "II" /*sParams*/);

				cmd.SetParam(1, ixAreaNonSpam);
				cmd.SetParam(2, ixDiscussGroup);
				rs = cmd.Execute();
				// Only the archive and search flags are set, which is enough for GetNext to read
				// c, m and y.
				bListingArchive = true;
				bListingSearch = false;
				if (rs.EOF) __Global.__Current.CloseRS(ref rs);
				else ListMonthsForArchive = true;
			}
			return ListMonthsForArchive;
		}

		//SetSpamAreasByGroup
		//Arguments
		//	ixDiscussGroup         Integer
		internal void SetSpamAreasByGroup(int ixDiscussGroup)
		{
			CDiscussGroup group = null;
			// When the group cannot be read, the method returns early and the three area fields
			// keep their earlier values.
			group = __Global.__Current.GetReadonlyDiscussGroup(ixDiscussGroup, true);

			if (group == null) return;
			
			ixAreaNonSpam = group.ixAreaNonSpam;
			ixAreaSpam = group.ixAreaSpam;
			ixAreaUndecided = group.ixAreaUndecided;
		}

		//GetDaysHomePageForGroup
		//Arguments
		//	ixDiscussGroup      Integer
		//Return Value          Integer
		internal int GetDaysHomePageForGroup(int ixDiscussGroup)
		{
			CCmd cmd = null;
			int GetDaysHomePageForGroup = 0;
			cmd = __Global.__Current.GetCmd(@" SELECT cDaysHomePage
    FROM DiscussGroup
   WHERE ixDiscussGroup = ?", "I" /*sParams*/);
			cmd.SetParam(1, ixDiscussGroup);
			// ExecuteScalarDef is given 30 as its default value.
			GetDaysHomePageForGroup = Conversion.CLng(cmd.ExecuteScalarDef(30));
			return GetDaysHomePageForGroup;
		}

		//UniquePostExists
		//Arguments
		//	sUniquePost         String
		//Return Value          Integer
		internal int UniquePostExists(string sUniquePost)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			int UniquePostExists = 0;
			// Only the first matching row is read.
			cmd = __Global.__Current.GetCmd(@" SELECT ixDiscussTopicParent, ixDiscussTopic
    FROM DiscussTopic
   WHERE sUniquePost = ?", "S" /*sParams*/);
			cmd.SetParam(1, sUniquePost);
			rs = cmd.Execute();
			if (rs.EOF) {
				UniquePostExists = 0;
			} else {
				// Returns the thread head: a post with parent 0 returns its own id, and a reply
				// with parent 42 returns 42. 0 means no post has that sUniquePost.
				if ( (int)rs["ixDiscussTopicParent"].Value == 0) {
					UniquePostExists = (int)rs["ixDiscussTopic"].Value;
				} else {
					UniquePostExists = (int)rs["ixDiscussTopicParent"].Value;
				}
			}

			__Global.__Current.CloseRS(ref rs);
			return UniquePostExists;
		}

		//Commit
		//Saves the CDiscussTopic to the database. If you are adding a new topic, you must
		//set values for all fields.
		[ProxyRequireWrite]
		[ProxyForceReload]
		public bool Commit()
		{
			RecordSet rs = null;
			CCmd cmd = null;
			bool Commit = false;

			// Only unsaved topics (ixDiscussTopic -1, as set by the constructor) can be committed;
			// anything else throws.
			if (ixDiscussTopic != -1) throw new DrataRaException("Commit is only allowed on new discuss topics.");
			
			if (ixDiscussTopic == -1)
			{
				// A plugin that cancels here stops the commit before anything is written.
				if (!PluginBeforeCommit()) return false;

				rs = __Global.__Current.GetRS();
				// No row has id 0, so this opens an empty keyset recordset with optimistic
				// locking, ready for AddNew.
				rs.Open("SELECT * FROM DiscussTopic WHERE ixDiscussTopic = 0",
						__Global.__Current.dbGlobal, 1 /*adOpenKeyset*/, 3 /*adLockOptimistic*/);
				
				rs.AddNew();
				rs["ixDiscussGroup"].Value = ixDiscussGroup;
				rs["ixDiscussTopicParent"].Value = ixDiscussTopicParent;
				// Characters below code 32 are stripped, then the value is cut to 128 characters;
				// sURL and sEmail get the same treatment.
				rs["sFullName"].Value = Strings.Left(__Global.__Current.StripBelow32(sFullName), 128);
				rs["sURL"].Value = Strings.Left(__Global.__Current.StripBelow32(sURL), 128);
				rs["sEmail"].Value = Strings.Left(__Global.__Current.StripBelow32(sEmail), 128);
				rs["dt"].Value = dt;
				rs["sUniqueID"].Value = sUniqueID;
				rs["sUniquePost"].Value = sUniquePost;
				rs["sPost"].Value = sPost;
				rs["ixPerson"].Value = ixPerson;
				rs["ixArea"].Value = ixArea;
				rs["fTrained"].Value = __Global.__Current.IntFromBool(fTrained);
				rs["sRemoteIP"].Value = sRemoteIP;
				// The subnet is derived from sRemoteIP at save time, and GetNext later compares it
				// with each reader's subnet.
				rs["sRemoteSubNetIP"].Value = __Global.__Current.GetIPSubNet(sRemoteIP);
				rs["sUserAgent"].Value = sUserAgent;
				rs["ixPersonDeletedBy"].Value = ixPersonDeletedBy;
							
				__Global.__Current.UpdateRS(rs);

				// The new id is needed by every step below: the index mark, the headline update,
				// the plugin commit, RecordView and the subscriber emails.
				this.ixDiscussTopic = __Global.__Current.GetJustInsertedIx(rs, "ixDiscussTopic");
				__Global.__Current.CloseRS(ref rs);
				
				// The full-text index is marked under the thread head id, so a new reply makes its
				// whole thread stale in the index.
				CFullTextIndexer.MarkAsChanged(__Global.__Current.nIif(ixDiscussTopicParent != 0, ixDiscussTopicParent, this.ixDiscussTopic), "DiscussTopic");
				
				// The headline is written with a separate parameterized UPDATE after the insert,
				// keyed on the new id.
				cmd = __Global.__Current.GetCmd("UPDATE DiscussTopic SET sHeadline = ? WHERE ixDiscussTopic = ?"
						, "SI" /*sParams*/);
				cmd.SetParam(1, sHeadline);
				cmd.SetParam(2, ixDiscussTopic);
				cmd.ExecuteNonQuery();
				
				pluginJoin.Commit(ixDiscussTopic);

				PluginAfterCommit();
				
				// RecordView marks the poster as having read up to this post. EmailSubscribers
				// then notifies the thread's subscribers.
				RecordView();
				EmailSubscribers();
				Commit = true;				
			} else {
				Commit = false;
			}
			return Commit;
		}
		
		//MarkSpam
		//Marks the current DiscussTopic as spam
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		public bool MarkSpam()
		{
			// Moves the topic into the group's spam area through SetDeleted(true).
			return SetDeleted(true);
		}
		
		//MarkNonSpam
		//Marks the current DiscussTopic as NonSpam
		[ProxyRequireFunction("AssertDiscussAdmin", "Requires that the current user be an administrator for this discussion group.")]
		public bool MarkNonSpam()
		{
			// Moves the topic into the group's non-spam area through SetDeleted(false).
			return SetDeleted(false);
		}
		
		//SetDeleted
		//Arguments
		//	fDeletedInit      Boolean
		//Return Value          Boolean
		internal bool SetDeleted(bool fDeletedInit)
		{
			CTrainingRequest tr = null;
			CDiscussGroup dg = null;
			int ixAreaNew = 0;
			int ixAreaOld = 0;
			bool fTrain = false;
			CCmd cmd = null;
			bool SetDeleted = false;
			tr = new CTrainingRequest();
			dg = __Global.__Current.GetReadonlyDiscussGroup(ixDiscussGroup);

			// Without a readable group the areas are unknown, and nothing is changed.
			if (dg == null) return false;

			// Spam moves from the non-spam area to the spam area, and non-spam moves the other
			// way. The old area passed to training is the opposite area, not ixArea.
			if (fDeletedInit) {
				ixAreaNew = dg.ixAreaSpam;
				ixAreaOld = dg.ixAreaNonSpam;
			} else {
				ixAreaNew = dg.ixAreaNonSpam;
				ixAreaOld = dg.ixAreaSpam;
			}

			fTrain = false;
			// A training request is queued only when the area actually changes.
			if (ixAreaNew != this.ixArea) {
				tr.Insert(-1, ixDiscussTopic, ixAreaOld, ixAreaNew);
				fTrain = true;
			}

			this.ixArea = ixAreaNew;
			
			if (!PluginBeforeCommit()) return false;

			// ixPersonDeletedBy is set to the acting person in both directions, so restoring a
			// post does not reset it to 0.
			cmd = __Global.__Current.GetCmd(@"UPDATE DiscussTopic
   SET ixArea = ?,
       ixPersonDeletedBy = ?
 WHERE ixDiscussTopic = ?" 
, "III" /*sParams*/);
			cmd.SetParam(1, ixAreaNew);
			cmd.SetParam(2, __Global.__Current.GetPersonID());
			cmd.SetParam(3, this.ixDiscussTopic);
			cmd.ExecuteNonQuery();

			pluginJoin.Commit(ixDiscussTopic);
			PluginAfterCommit();

			// The index is marked under the thread head only when a training request was queued.
			if (fTrain) {
				CFullTextIndexer.MarkAsChanged(__Global.__Current.nIif(ixDiscussTopicParent != 0, ixDiscussTopicParent, this.ixDiscussTopic), "DiscussTopic");
			}
			
			SetDeleted = true;

			return SetDeleted;
		}
		
		//Load
		//Load the CDiscussTopic from the database, given an ID
		//Arguments
		//	ixDiscussTopic      Integer
		//Return Value          Boolean
		internal bool Load(int ixDiscussTopic)
		{
			CSelectQuery query = null;
			bool Load = false;
			Load = false;
			query = PostsQuery();
			// The inner join means a topic whose group row is missing does not load.
			query.AddInnerJoin("DiscussGroup", "DiscussTopic.ixDiscussGroup = DiscussGroup.ixDiscussGroup", "DiscussGroup");
			
			query.AddWhere("DiscussTopic.ixDiscussTopic = @DISCUSSTOPIC_ixDiscussTopic");
			query.SetParam("DISCUSSTOPIC_ixDiscussTopic", ixDiscussTopic, "I");
			rs = query.GetCommand().Execute();
			if (!rs.EOF) {
				Load = LoadFromRS(rs);
			}
			
			// The shared rs field is used and then closed, which ends any listing that was in
			// progress on this instance.
			__Global.__Current.CloseRS(ref rs);
			return Load;
		}

		//LoadFromRS
		//Arguments
		//	rs                  RecordSet
		//Return Value          Boolean
		internal bool LoadFromRS(RecordSet rs)
		{
			CDiscussGroup group = null;

			this.ixDiscussTopic = (int)rs["ixDiscussTopic"].Value;
			this.ixDiscussGroup = (int)rs["ixDiscussGroup"].Value;

			group = __Global.__Current.GetReadonlyDiscussGroup(ixDiscussGroup);

			// Returns false after ixDiscussTopic and ixDiscussGroup have already been overwritten.
			if (group == null) return false;

			this.sHeadline = __Global.__Current.NullToBlank(rs["sHeadline"]);
			if (rs["sFullNameAuth"].IsNull) {
				this.sFullName = __Global.__Current.NullToBlank(rs["sFullName"]);
				this.fAuthorized = false;
				this.fModerator = false;
			} else {
				this.sFullName = (string)rs["sFullNameAuth"].Value;
				this.fAuthorized = true;
				this.fModerator = group.IsModerator((int)rs["ixPersonAuth"].Value);
			}
			
			// Unlike a thread listing, both email fields get the raw stored column with no
			// well-formed check.
			this.sEmailSupplied = __Global.__Current.NullToBlank(rs["sEmail"]);
			this.sEmail = __Global.__Current.NullToBlank(rs["sEmail"]);
			this.sURL = __Global.__Current.NullToBlank(rs["sURL"]);
			this.sUniqueID = (string)rs["sUniqueID"].Value;
			this.ixDiscussTopicParent = (int)rs["ixDiscussTopicParent"].Value;
			this.sRemoteIP = __Global.__Current.NullToBlank(rs["sRemoteIP"]);
			this.sRemoteSubNetIP = __Global.__Current.NullToBlank(rs["sRemoteSubNetIP"]);
			this.sUserAgent = (string)rs["sUserAgent"].Value;
			this.dt = __Global.__Current.NullToInvalidDate(rs["dt"]);
			// fTrained is true only when the stored value is exactly 1.
			this.fTrained = __Global.__Current.NullToZero(rs["fTrained"]) == 1;
			this.ixArea = __Global.__Current.NullToZero(rs["ixArea"]);
			this.sPost = (string)rs["sPost"].Value;
			this.ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
			this.sPersonDeletedBy = __Global.__Current.NullToBlank(rs["sPersonDeletedBy"]);
			this.ixDiscussTopicLastView = __Global.__Current.NullToZero(rs["ixDiscussTopicLastView"]);
			// The areas must be loaded before the next line, which raises for an area outside the
			// group.
			this.SetSpamAreasByGroup(this.ixDiscussGroup);
			this.nSpamState = GetSpamStateByArea(this.ixArea);

			// The row from PostsQuery carries the plugin columns, and the query-field dictionary
			// is rebuilt from all columns.
			this.pluginJoin.Load(rs);
			this.LoadQueryFields(rs);

			return true;
		}

		//LoadFromURLName
		//Arguments
		//	sURLNameInit        String
		//Return Value          Boolean
		internal bool LoadFromURLName(string sURLNameInit)
		{
			string[] SplitString = null;
			bool LoadFromURLName = false;

			LoadFromURLName = false;
			// Expects at least three dot-separated parts, such as "Forum.5.123": it loads topic
			// 123 and succeeds only if that topic's group id is 5. The first part is not checked.
			SplitString = Strings.Split(sURLNameInit, ".");

			if (Information.UBound(SplitString, 1) < 2) {
			} else {
				if (!(Information.IsNumeric(SplitString[1]) && Information.IsNumeric(SplitString[2])))
				{
					//Request should be something like: DiscussGroupName.DiscussGroupID.DiscussTopicID	
				} else if (!Load(Conversion.CLng(SplitString[2]))) {
				} else if (ixDiscussGroup != Conversion.CLng(SplitString[1])) {
				} else {
					LoadFromURLName = true;
				}
			}
			return LoadFromURLName;
		}

		//Train
		//Arguments
		//	ixDiscussTopicInit  Integer
		//  ixAreaFrom			Integer
		//	ixAreaTo			Integer
		//Return Value          Boolean
		internal bool Train(int ixDiscussTopicInit, int ixAreaFrom, int ixAreaTo) 
		{
			CBayesianLearner obj = null;
			CTokenizer tokenizer = null;
			CTokenBag tokenBag = null;
			CCmd cmd = null;
			bool Train = false;

			Train = false;

			if (!Load(ixDiscussTopicInit)) {
			} else {
				// Identical from and to areas return false without learning anything.
				if (ixAreaFrom == ixAreaTo) return Train;

				obj = new CBayesianLearner();
				tokenizer = new CTokenizer();

				tokenBag = tokenizer.GetTokenBag(sPost, DocType.Discuss);
				AddExtraCluesToTokenBag(tokenizer, tokenBag);
				// The previous fTrained value is passed before it is set to true, so the learner
				// is told whether this post was trained before.
				obj.LearnTokens(tokenBag, ixAreaTo, ixAreaFrom, fTrained, true);
				fTrained = true;

				// A plugin that cancels leaves the learner already updated but the database flag
				// unwritten.
				if (!PluginBeforeCommit()) return false;

				cmd = __Global.__Current.GetCmd("UPDATE DiscussTopic SET fTrained = 1 WHERE ixDiscussTopic = ?", "I" /*sParams*/);
				cmd.SetParam(1, ixDiscussTopic);
				cmd.ExecuteNonQuery();

				pluginJoin.Commit(ixDiscussTopic);
				PluginAfterCommit();

				Train = true;
			}

			return Train;
		}

		//AddExtraCluesToTokenBag
		//Arguments
		//	tokenizer           CTokenizer
		//	tokenBag            CTokenBag
		internal void AddExtraCluesToTokenBag(CTokenizer tokenizer, CTokenBag tokenBag)
		{
			//Strings
			tokenizer.AddNonHTMLTokens(sHeadline, "HEADLINE");
			// <NOHEADLINE> is added only for thread heads, since replies are saved with whatever
			// headline they are given.
			if (Strings.Len(Strings.Trim(sHeadline)) == 0 && ixDiscussTopicParent == 0) {
				tokenBag.Add("<NOHEADLINE>");
			}
			tokenizer.AddNonHTMLTokens(sFullName, "FULLNAME");
			if (Strings.Len(Strings.Trim(sFullName)) == 0) {
				tokenBag.Add("<NOFULLNAME>");
			}
			// The URL is wrapped in an anchor tag so that the tokenizer's link rules see it, even
			// when it is empty.
			tokenizer.AddLinkTokens("<a href=\"" + sURL + "\">");
			if (Strings.Len(Strings.Trim(sURL)) == 0) {
				tokenBag.Add("<NOURL>");
			}
			
			//Email
			tokenBag.Add("EMAIL:" + sEmailSupplied);
			// An empty address adds both <NOEMAIL> and, if WellFormedEmail rejects it,
			// <BOGUSEMAIL>.
			if (Strings.Len(Strings.Trim(sEmailSupplied)) == 0) {
				tokenBag.Add("<NOEMAIL>");
			}
			if (!__Global.__Current.WellFormedEmail(sEmailSupplied)) {
				tokenBag.Add("<BOGUSEMAIL>");
			} else {
				// Splits at the first "@": an address "a@b" adds EMAILUSER:a and EMAILDOMAIN:b.
				tokenBag.Add("EMAILUSER:" + Strings.Left(sEmailSupplied, Strings.InStr(sEmailSupplied, "@", null) - 1));
				tokenBag.Add("EMAILDOMAIN:" + Strings.Mid(sEmailSupplied, Strings.InStr(sEmailSupplied, "@", null) + 1));
			}
			
			//GUIDs
			tokenBag.Add("UID:" + Strings.Left(sUniqueID, 14));
			// UID takes the first 14 characters of sUniqueID, and UIDDT takes everything from the
			// 16th character on, skipping the 15th.
			tokenBag.Add("UIDDT:" + Strings.Mid(sUniqueID, 16));

			//Post
			tokenBag.Add("POSTLEN:" + Strings.Len(__Global.__Current.SuperTrim(sPost)));

			//Numeric values
			tokenBag.Add("GROUP:" + Conversion.CStr(ixDiscussGroup));
			// Group, parent, IP and subnet become exact-match tokens.
			tokenBag.Add("PARENT:" + Conversion.CStr(ixDiscussTopicParent));
			tokenBag.Add("IP:" + sRemoteIP);
			tokenBag.Add("SUBNET:" + sRemoteSubNetIP);

			if (Strings.Len(Strings.Trim(sUserAgent)) == 0) {
				tokenBag.Add("<NOUSERAGENT>");
			} else {
				// Only the first 30 characters of the user agent are used.
				tokenBag.Add("USERAGENT:" + Strings.Left(sUserAgent, 30));
			}
		}

		//GetHtmlTitle
		//Arguments
		//	ixDiscussTopic      Integer
		//	sTitleOut           String
		internal void GetHtmlTitle(int ixDiscussTopic, ref string sTitleOut)
		{
			CCmd cmd = null;
			RecordSet rs = null;

			if (!Information.IsNumeric(ixDiscussTopic)) {
				
			} else {
				// Joins the group to get its name. s1 is the group name and s2 the headline.
				cmd = __Global.__Current.GetCmd(@"    SELECT DiscussTopic.sHeadline AS s2,
           DiscussGroup.sFullName AS s1
      FROM DiscussTopic INNER JOIN DiscussGroup ON DiscussTopic.ixDiscussGroup = DiscussGroup.ixDiscussGroup
     WHERE ixDiscussTopic = ? " 
, "I" /*sParams*/);
				cmd.SetParam(1, ixDiscussTopic);
				rs = cmd.Execute();
				// The title is "GroupName - Headline" passed through FormatDiscussTitle. When the
				// topic is not found, sTitleOut is left unchanged.
				if (!rs.EOF) sTitleOut = __Global.__Current.FormatDiscussTitle( __Global.__Current.NullToBlank(rs["s1"]) + " - " + __Global.__Current.NullToBlank(rs["s2"]));
				__Global.__Current.CloseRS(ref rs);
			}
		}

		//CountReplies
		//Arguments
		//	ixDiscussTopicParent Integer
		//Return Value          Integer
		internal int CountReplies(int ixDiscussTopicParent)
		{
			CCmd cmd = null;
			int CountReplies = 0;
			// Loads the areas for this object's own group, not for the group of the topic id
			// passed in.
			SetSpamAreasByGroup(ixDiscussGroup);

			// Same per-child SUM as ListCurrentTopics, restricted to one thread head id.
			cmd = __Global.__Current.GetCmd(@"   SELECT sum(" + __Global.__Current.GetSqlIIF("(DiscussTopicChild.ixDiscussTopic Is Null OR " + __Global.__Current.GetDiscussSpamFilterClauseAllAreas("DiscussTopicChild") + ")", "0", "1") + @") AS cReplies
      FROM (DiscussTopic 
 LEFT JOIN DiscussTopic AS DiscussTopicChild ON DiscussTopic.ixDiscussTopic = DiscussTopicChild.ixDiscussTopicParent)
 LEFT JOIN Person ON DiscussTopic.ixPerson = Person.ixPerson
     WHERE DiscussTopic.ixDiscussTopic = ?
  GROUP BY DiscussTopic.ixDiscussTopic, DiscussTopic.sHeadline, DiscussTopic.sFullName, DiscussTopic.dt, DiscussTopic.ixArea, Person.sFullName, DiscussTopic.sUniqueID, DiscussTopic.sRemoteSubNetIP
  ORDER BY DiscussTopic.ixDiscussTopic DESC
", "I" /*sParams*/);

			cmd.SetParam(1, ixDiscussTopicParent);
			// The count is also stored in cReplies, and a missing value becomes 0.
			cReplies = Conversion.CLng(cmd.ExecuteScalarDef(0));
			
			CountReplies = cReplies;

			return CountReplies;
		}
		
		//GetNextUnreviewedPostInArea
		//Arguments
		//	ixDiscussGroupInit     Integer
		//	ixAreaInit          Integer
		//Return Value          Integer
		internal int GetNextUnreviewedPostInArea(int ixDiscussGroupInit, int ixAreaInit)
		{
			string sDateFilter = null;
			string sTop1 = null;
			string sLimit1 = null;
			CCmd cmd = null;
			int ixDiscussTopicLowest = 0;
			RecordSet rs = null;
			int ixDiscussTopicEnd = 0;
			int GetNextUnreviewedPostInArea = 0;

			// The group argument only picks the day window; the area id alone decides which posts
			// count.
			sDateFilter = __Global.__Current.GetDateAddClause("DiscussTopic.dt" /*Expression*/, GetDaysHomePageForGroup(ixDiscussGroupInit) - 1 /*Value*/, true /*IgnoreToday*/);

			//SQL Server Syntax
			sTop1 = "";
			// SQL Server takes TOP 1 after SELECT, and MySQL takes LIMIT 1 at the end. Exactly one
			// of the two is non-empty.
			if (!__Global.__Current.g_fMySQL) sTop1 = " TOP 1 ";

			//MySQL Syntax
			sLimit1 = "";
			if (__Global.__Current.g_fMySQL) sLimit1 = " LIMIT 1 ";

			// -1 is returned when neither query finds a post.
			ixDiscussTopicLowest = -1;

			cmd = __Global.__Current.GetCmd("SELECT " + sTop1 + @" DiscussTopic.ixDiscussTopic AS ixDiscussTopic
         FROM DiscussTopic
        WHERE DiscussTopic.ixArea = ? 
         AND " + sDateFilter + @"
         AND DiscussTopic.ixDiscussTopicParent = 0 
         AND DiscussTopic.ixPersonDeletedBy = 0 "  + sLimit1
, "I" /*sParams*/);

			cmd.SetParam(1, ixAreaInit);
			rs = cmd.Execute();
			if (!rs.EOF) ixDiscussTopicLowest = Conversion.CLng((int)rs["ixDiscussTopic"].Value);
			__Global.__Current.CloseRS(ref rs);

			// The date filter names DiscussTopic, which is the parent here, so replies are chosen
			// by their thread head's date.
			cmd = __Global.__Current.GetCmd("SELECT " + sTop1 + @" DiscussTopicChild.ixDiscussTopic AS ixDiscussTopic
         FROM DiscussTopic 
        INNER JOIN DiscussTopic AS DiscussTopicChild ON DiscussTopic.ixDiscussTopic = DiscussTopicChild.ixDiscussTopicParent
        WHERE DiscussTopicChild.ixArea = ? 
         AND " + sDateFilter + @"
         AND DiscussTopicChild.ixPersonDeletedBy = 0 " + sLimit1
, "I" /*sParams*/);

			cmd.SetParam(1, ixAreaInit);
			rs = cmd.Execute();
			if (!rs.EOF) {
				ixDiscussTopicEnd = Conversion.CLng((int)rs["ixDiscussTopic"].Value);
				// Keeps the smaller of the two ids found. For example, a head 40 and a reply 35
				// give 35.
				if (ixDiscussTopicLowest == -1 || ixDiscussTopicEnd < ixDiscussTopicLowest ) {
					ixDiscussTopicLowest = ixDiscussTopicEnd;
				}
			}
			__Global.__Current.CloseRS(ref rs);

			GetNextUnreviewedPostInArea = ixDiscussTopicLowest;
			return GetNextUnreviewedPostInArea;
		}

		//CountUnreviewedPostsInArea
		//Arguments
		//	ixDiscussGroupToCount     Integer
		//	ixAreaToCount       Integer
		//Return Value          Integer
		internal int CountUnreviewedPostsInArea(int ixDiscussGroupToCount, int ixAreaToCount)
		{
			string sDateFilter = null;
			CCmd cmd = null;
			int cTopics = 0;
			int cPosts = 0;
			int CountUnreviewedPostsInArea = 0;

			// Same window and filters as GetNextUnreviewedPostInArea, with counts instead of ids.
			sDateFilter = __Global.__Current.GetDateAddClause("DiscussTopic.dt" /*Expression*/, GetDaysHomePageForGroup(ixDiscussGroupToCount) - 1 /*Value*/, true /*IgnoreToday*/);

			cmd = __Global.__Current.GetCmd(@"SELECT COUNT(DiscussTopic.ixDiscussTopic) 
        FROM DiscussTopic
        WHERE DiscussTopic.ixArea = ? 
         AND " + sDateFilter + @"
         AND DiscussTopic.ixDiscussTopicParent = 0 
         AND DiscussTopic.ixPersonDeletedBy = 0" 
, "I" /*sParams*/);

			cmd.SetParam(1, ixAreaToCount);
			cTopics = Conversion.CLng(cmd.ExecuteScalarInt32(0));

			cmd = __Global.__Current.GetCmd(@"SELECT COUNT(DiscussTopicChild.ixDiscussTopic) 
        FROM DiscussTopic 
        INNER JOIN DiscussTopic AS DiscussTopicChild ON DiscussTopic.ixDiscussTopic = DiscussTopicChild.ixDiscussTopicParent
        WHERE DiscussTopicChild.ixArea = ? 
         AND " + sDateFilter + @"
         AND DiscussTopicChild.ixPersonDeletedBy = 0"
, "I" /*sParams*/);

			cmd.SetParam(1, ixAreaToCount);
			cPosts = Conversion.CLng(cmd.ExecuteScalarInt32(0));

			// Thread heads and replies are added: 3 heads and 5 replies give 8.
			CountUnreviewedPostsInArea = cTopics + cPosts;
			return CountUnreviewedPostsInArea;
		}
		
		//RecordView
		//Record that the topic has been viewed by the current user. If ixDiscussTopic is omitted
		//the current topic is marked as being read
		//Arguments
		//	ixPerson            Integer
		//	ixDiscussTopic      Integer
		internal void RecordView(int? ixPerson = null, int? ixDiscussTopic = null)
		{
			int ixDiscussTopicFirst = 0;
			CCmd cmd = null;
			RecordSet rs = null;
			int ixDiscussTopicLast = 0;
			System.DateTime dtLast;
			dtLast = default(System.DateTime);

			if (!ixPerson.HasValue) {
				ixPerson = __Global.__Current.GetPersonID();
			}

			if (!ixDiscussTopic.HasValue) {
				ixDiscussTopic = this.ixDiscussTopic;
			}

			// Person ids below 2 and topic ids below 1 are ignored, so nothing is recorded for
			// them.
			if (ixPerson < 2 || ixDiscussTopic < 1) return;
			// Views are stored per thread, keyed by the head id, using this object's parent even
			// when a different ixDiscussTopic is passed.
			ixDiscussTopicFirst = ixDiscussTopicParent;
			if (ixDiscussTopicFirst == 0) ixDiscussTopicFirst = ixDiscussTopic.Value;
			if (ixDiscussTopicFirst < 1) return;

			cmd = __Global.__Current.GetCmd("SELECT * FROM DiscussTopicView WHERE ixDiscussTopicFirst = ? AND ixPerson = ?"
					, "II" /*sParams*/);
			cmd.SetParam(1, ixDiscussTopicFirst);
			cmd.SetParam(2, ixPerson.Value);
			rs = cmd.Execute();
			
			// No row means the reader has never viewed this thread.
			if (rs.EOF) {
				ixDiscussTopicLast = 0;
				dtLast = Information.vbInvalidDate;
			} else {
				ixDiscussTopicLast = (int)rs["ixDiscussTopicLast"].Value;
				dtLast = __Global.__Current.NullToInvalidDate(rs["dt"]);
			}
			
			__Global.__Current.CloseRS(ref rs);

			//Don't update a "later" view with an "earlier" view (in other words, one where ixDiscussTopicLast is a higher number)
			//The user probably opened up a couple items on page at a time, in separate windows. So, the GUID shows well enough that
			//all was "read" in any order, but the actual "last viewed" was the top of the page.
			//Given the assumption that ixDiscussTopics are assigned in sequence, we use that to determine which is "later"
			if (ixDiscussTopicLast > ixDiscussTopic) return;

			// An existing row (last id above 0) is updated in place; otherwise a new row is
			// inserted.
			if (ixDiscussTopicLast > 0) {
				ixDiscussTopicLast = ixDiscussTopic.Value;
				dtLast = Dates.UTCNow();

				cmd = __Global.__Current.GetCmd(@"UPDATE DiscussTopicView
   SET ixDiscussTopicLast = ?,
       dt = ?
 WHERE ixPerson = ?
   AND ixDiscussTopicFirst = ?"
, "IDII" /*sParams*/);
				cmd.SetParam(1, ixDiscussTopicLast);
				cmd.SetParam(2, dtLast);
				cmd.SetParam(3, ixPerson.Value);
				cmd.SetParam(4, ixDiscussTopicFirst);
				cmd.ExecuteNonQuery();
			} else {
				ixDiscussTopicLast = ixDiscussTopic.Value;
				dtLast = Dates.UTCNow();

				cmd = __Global.__Current.GetCmd(@"INSERT INTO DiscussTopicView(
  ixPerson,
  ixDiscussTopicFirst,
  ixDiscussTopicLast,
  dt
) VALUES ( ?, ?, ?, ?)"
, "IIID" /*sParams*/);
				cmd.SetParam(1, ixPerson.Value);
				cmd.SetParam(2, ixDiscussTopicFirst);
				cmd.SetParam(3, ixDiscussTopicLast);
				cmd.SetParam(4, dtLast);
				cmd.ExecuteNonQuery();

				// Called after the insert so that the view table keeps one row per person and
				// thread.
				__Global.__Current.EnsureUniqueView("DiscussTopic", ixDiscussTopicFirst, ixPerson.Value);
			}
		}

		//EmailSubscribers
		//
		// EmailSubscribers is a clever way of ensuring that our subscribers receive emails
		// in their own language even if the person sending the email sends in another language.
		// It wraps RawEmailSubscribers with LoadLanguageExplicit for the person receiving the email 
		// (according to the global variable __Global.__Current.FB_LANGUAGE). When RawEmailSubscribers
		// completes, EmailSubscribers reloads the language to what we had before.
		private void EmailSubscribers()
		{				
			string sLang;
			string sLocale;
			
			sLang = __Global.__Current.FB_LANGUAGE;
			sLocale = Strings.GetLocale();
					
			RawEmailSubscribers();
			
			__Global.__Current.LoadLanguageExplicit(sLang, sLocale);
		}

		//GetRecordsetForSearch
		//Arguments
		//	rs                  RecordSet
		//	ixDiscussTopic      Integer
		//Return Value          Boolean
		internal bool GetRecordsetForSearch(ref RecordSet rs, int ixDiscussTopic)
		{
			CCmd cmd = null;
			string sChildFilter = null;
			bool GetRecordsetForSearch = false;

			// The reader identity fields are set from the current request before the numeric
			// check, as in the other listing setups.
			sUniqueIDReader = __Global.__Current.g_DiscussCookie;
			sRemoteIP = __Global.__Current.GetRemoteAddress();
			sRemoteSubNetIP = __Global.__Current.GetIPSubNet( sRemoteIP );

			if (!Information.IsNumeric(ixDiscussTopic)) {
				//Quick check, so this function can be left without CLng
			} else {
				// Replies count unless they are missing or caught by the spam filter, which is
				// built against the group's own ixAreaNonSpam column.
				sChildFilter = "(DiscussTopicChild.ixDiscussTopic IS NULL OR " + __Global.__Current.GetDiscussSpamFilterClause("DiscussGroup.ixAreaNonSpam", "DiscussTopicChild") + ")";

				// Positional parameters: the topic for PostSource, the viewer for
				// DiscussTopicView, and the topic again for Main. Only thread heads (parent 0)
				// return a row.
				cmd = __Global.__Current.GetCmd(@"SELECT Main.*, PostSource.sPost FROM (SELECT sPost FROM DiscussTopic WHERE ixDiscussTopic = ?) AS PostSource, (
    SELECT DiscussTopic.ixDiscussTopic AS ixDiscussTopic,
           DiscussTopic.ixDiscussTopicParent AS ixDiscussTopicParent,
           DiscussTopic.sHeadline AS sHeadline,
           DiscussTopic.sFullName AS sFullName,
           Person.sFullName AS sFullNameAuth,
           Person.ixPerson AS ixPerson,
           DiscussGroup.sURLName AS sURLName,
           DiscussGroup.ixDiscussGroup AS ixDiscussGroup,
           DiscussGroup.sFullName AS sGroupName,
           DiscussTopic.dt AS dt,
           DiscussTopic.ixArea AS ixArea,
           DiscussTopic.sUniqueID AS sUniqueID,
           DiscussTopic.sRemoteSubNetIP AS sRemoteSubNetIP,
           DiscussTopicView.ixDiscussTopicLast AS ixDiscussTopicLastView,
           SUM(" + __Global.__Current.GetSqlIIF(sChildFilter, "0", "1") + @") AS cReplies,
           MAX(" + __Global.__Current.GetSqlIIF(sChildFilter, "DiscussTopic.ixDiscussTopic", "DiscussTopicChild.ixDiscussTopic") + @") AS ixDiscussTopicLatest
      FROM ((((DiscussTopic
 INNER JOIN DiscussGroup ON DiscussTopic.ixDiscussGroup = DiscussGroup.ixDiscussGroup)
 LEFT JOIN DiscussTopic AS DiscussTopicChild ON DiscussTopic.ixDiscussTopic = DiscussTopicChild.ixDiscussTopicParent)
 LEFT JOIN Person ON DiscussTopic.ixPerson = Person.ixPerson)
 LEFT JOIN (SELECT * FROM DiscussTopicView WHERE ixPerson = ? AND ixDiscussTopicFirst <> 0) AS DiscussTopicView ON (DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopic OR DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopicParent))
     WHERE DiscussTopic.ixDiscussTopic = ?
       AND DiscussTopic.ixDiscussTopicParent = 0
  GROUP BY DiscussTopic.dt, DiscussGroup.sURLName, DiscussGroup.ixDiscussGroup, DiscussGroup.sFullName, Person.ixPerson, DiscussTopic.ixDiscussTopic, DiscussTopic.ixDiscussTopicParent, DiscussTopic.sHeadline, DiscussTopic.sFullName, DiscussTopic.dt, DiscussTopic.ixArea, Person.sFullName, DiscussTopic.sUniqueID, DiscussTopic.sRemoteSubNetIP, DiscussTopicView.ixDiscussTopicLast ) AS Main"
, "III" /*sParams*/);
				cmd.SetParam(1, ixDiscussTopic);
				cmd.SetParam(2, __Global.__Current.GetPersonID());
				cmd.SetParam(3, ixDiscussTopic);
				rs = cmd.Execute();
				// The recordset is returned open through the ref parameter, and the caller closes
				// it.
				GetRecordsetForSearch = !rs.EOF;
			}
			return GetRecordsetForSearch;
		}

		//IsReadable
		//Return Value          Boolean
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		//IsReadableByPerson
		//Arguments
		//	ixPerson            Integer
		//Return Value          Boolean
		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			// A topic with no group (id below 1) is readable by everyone. Otherwise the person
			// must be an admin or hold level 1 permission on the group.
			return ixDiscussGroup < 1 || __Global.__Current.IsAdmin(ixPerson) || __Global.__Current.PersonHasPermission(ixPerson, ixDiscussGroup, ACLSection.DiscussGroup, 1);
		}

		//IsWritable
		//Return Value          Boolean
		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		//IsWritableByPerson
		//Arguments
		//	ixPerson            Integer
		//Return Value          Boolean
		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			// Same rule as reading, but it needs level 2 permission on the group.
			return ixDiscussGroup < 1 || __Global.__Current.IsAdmin(ixPerson) || __Global.__Current.PersonHasPermission(ixPerson, ixDiscussGroup, ACLSection.DiscussGroup, 2);
		}

		//GetProxy
		//Returns an Object Model proxy for this topic
		internal ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic GetProxy()
		{
			// Wraps this instance with the current user's read and write rights, computed at the
			// moment of wrapping.
			return WrapWithProxy(this);
		}

		//XmlSerialize
		//Writes the CDiscussTopic as an XML document
		[Picture]
		internal void XmlSerialize(string[] rgFieldNames = null)
		{
			IXmlSerializable serializable = null;
			serializable = this;
			// Calls through the interface so that the explicit IXmlSerializable implementation
			// runs.
			serializable.XmlSerialize(rgFieldNames);
		}

		//NewPluginDiscussTopicJoin
		//Builds the join of plugin tables for DiscussTopic
		internal CPluginJoin NewPluginDiscussTopicJoin()
		{
			CPlugin[] rgPlugins = null;
			CPluginJoinSchema[] rgSchemas = null;
			CPlugin plugin = null;
			string[] rgTables = null;
			int i = 0;

			rgPlugins = __Global.__Current.PluginCache().PluginsForInterface("IPluginDiscussTopicJoin");
			// One slot per plugin: three plugins give UBound 2 and an array of 3. A plugin whose
			// table lookup throws leaves its slot null.
			rgSchemas = new CPluginJoinSchema[1 + Information.UBound(rgPlugins)];

			for (i = Information.LBound(rgPlugins); i <= Information.UBound(rgPlugins); i++) {
				plugin = rgPlugins[i];
				IPluginDiscussTopicJoin instance = (IPluginDiscussTopicJoin)plugin.Instance;
				try {
					// The lambda is handed to JoinTablesForPlugin, which returns the plugin's
					// table names for DiscussTopic.
					rgTables = __Global.__Current.PluginCache().JoinTablesForPlugin(plugin, "DiscussTopic", () => instance.DiscussTopicJoinTables());
					rgSchemas[i] = new CPluginJoinSchema(plugin, "DiscussTopic", rgTables);
				} catch (System.Exception e) {
					// A failing plugin is recorded in PluginErrors and the rest are still
					// processed.
					PluginErrors.Add(e, plugin);
				}
			}

			return new CPluginJoin("DiscussTopic", rgSchemas);
		}

		//GetPluginField
		//Arguments
		//	sPluginId           String
		//	sKey                String
		[ProxyRequireRead]
		public object GetPluginField(string sPluginId, string sKey)
		{
			// Reads from the current plugin values held by pluginJoin.
			return pluginJoin.GetField(sPluginId, sKey);
		}

		//SetPluginField
		//Arguments
		//	sPluginId           String
		//	sKey                String
		//	vValue              Variant
		[ProxyRequireWrite]
		public void SetPluginField(string sPluginId, string sKey, object vValue)
		{
			// Changes only the in-memory join; pluginJoin.Commit during a commit writes it.
			pluginJoin.SetField(sPluginId, sKey, vValue);
		}

		//GetPluginFieldOrig
		//Arguments
		//	sPluginId           String
		//	sKey                String
		[ProxyRequireRead]
		public object GetPluginFieldOrig(string sPluginId, string sKey)
		{
			// The original value, as distinct from the current one read by GetPluginField.
			return pluginJoin.GetOrigField(sPluginId, sKey);
		}

		//GetAllPluginFields
		[ProxyRequireRead]
		public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields()
		{
			return pluginJoin.GetAll();
		}

		//RollbackCommit
		//Tells every plugin that already accepted the commit that it has been cancelled
		private void RollbackCommit()
		{
			CPlugin plugin = null;
			IPluginDiscussTopicCommit instance = null;
			// Last accepted, first told: if A, B and C accepted, the order is C, B, A. A plugin
			// that throws is logged and the rest are still notified.
			while (stackPluginCommit.Count > 0) {
				plugin = (CPlugin)stackPluginCommit.Pop();
				instance = (IPluginDiscussTopicCommit)plugin.Instance;
				try {
					instance.DiscussTopicCommitRollback(WrapWithProxy(this));
				} catch (System.Exception e) {
					PluginErrors.Add(e, plugin);
				}
			}
		}

		//PluginBeforeCommit
		//Return Value          Boolean (false if a plugin cancelled the commit)
		private bool PluginBeforeCommit()
		{
			IPluginDiscussTopicCommit instance = null;
			bool fCancel = false;

			// A fresh stack for every commit, so only plugins from this attempt are rolled back.
			stackPluginCommit = new System.Collections.Stack();
			foreach (CPlugin plugin in __Global.__Current.PluginCache().PluginsForInterface("IPluginDiscussTopicCommit")) {
				instance = (IPluginDiscussTopicCommit)plugin.Instance;
				fCancel = false;
				try {
					// An exception is logged and fCancel stays false, so a throwing plugin does
					// not cancel the commit.
					fCancel = !instance.DiscussTopicCommitBefore(WrapWithProxy(this));
				} catch (System.Exception e) {
					PluginErrors.Add(e, plugin);
				}
				// The plugin that cancelled is not on the stack, so only the plugins before it
				// receive a rollback.
				if (fCancel) {
					RollbackCommit();
					return false;
				}
				stackPluginCommit.Push(plugin);
			}
			return true;
		}

		//PluginAfterCommit
		private void PluginAfterCommit()
		{
			IPluginDiscussTopicCommit instance = null;
			// Every registered commit plugin is told, not only those on the stack.
			foreach (CPlugin plugin in __Global.__Current.PluginCache().PluginsForInterface("IPluginDiscussTopicCommit")) {
				instance = (IPluginDiscussTopicCommit)plugin.Instance;
				try {
					instance.DiscussTopicCommitAfter(WrapWithProxy(this));
				} catch (System.Exception e) {
					PluginErrors.Add(e, plugin);
				}
			}
		}

		//LoadQueryFields
		//Arguments
		//	rs                  RecordSet
		internal void LoadQueryFields(RecordSet rs)
		{
			// Keys are lower-cased, so QueryField is not case sensitive. A later column with the
			// same name replaces an earlier one.
			dictQueryFields = new WasabiDictionary<object>();
			foreach (Field field in rs.Fields) {
				dictQueryFields[Strings.LCase(field.Name)] = field.ValueOrNull;
			}
		}

		//LoadQueryFields
		//Arguments
		//	dict                IDictionary
		internal void LoadQueryFields(System.Collections.IDictionary dict)
		{
			dictQueryFields = new WasabiDictionary<object>();
			foreach (System.Collections.DictionaryEntry entry in dict) {
				// Keys are converted with CStr and lower-cased in the same way as the recordset
				// version.
				dictQueryFields[Strings.LCase(Conversion.CStr(entry.Key))] = entry.Value;
			}
		}

		//QueryField
		//Arguments
		//	sFieldName          String
		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			// The name is lower-cased to match the keys stored by LoadQueryFields.
			return dictQueryFields[Strings.LCase(sFieldName)];
		}

		//RawEmailSubscribers()
		//Sends notification emails to subscribers.
		[UseAlias]
		[CodeGenerator("LanguageSave")]
		private void RawEmailSubscribers()
		{

            Error vError = new Error();
			int ixDiscussTopicHead = 0;
			RecordSet rs = null;
			bool fRSOpen = false;
			CDiscussGroup discussGroup = null;
			int ixDiscussTopicLastView = 0;
			string sURLPost = null, sURLUnsubscribe = null;
			string sFullNameSender = null;
			bool IncludeUser = false;
			string sSubject = null;
			int ixTemp = 0;
			string sBody = null;
			string sTmp = null, sStatus = null;
            
            try {
                // Subscriptions are held per thread, so a reply notifies the subscribers of its
                // head.
                ixDiscussTopicHead = ixDiscussTopicParent == 0 ? ixDiscussTopic : ixDiscussTopicParent;
                rs = CPersonList.ListSubscribersToDiscussTopic(ixDiscussTopicHead);
                fRSOpen = true;
    
                discussGroup = new CDiscussGroup();
                discussGroup.Load(ixDiscussGroup);
    
                // The reply count of the thread becomes the last segment of the post link.
                ixDiscussTopicLastView = this.CountReplies(ixDiscussTopicHead);
    
                // The link has the form "/default.asp?name.group.head.count", for example
                // ".../default.asp?Forum.5.42.3".
                sURLPost = __Global.__Current.GetURLPrefix() + "/default.asp?" + discussGroup.sURLName + "." + 
                    discussGroup.ixDiscussGroup + "." + ixDiscussTopicHead + "." + ixDiscussTopicLastView;
    
                sURLUnsubscribe = __Global.__Current.GetURLPrefix() + "/default.asp?pre=preUnsubscribe&pg=pgDiscussThread&ixDiscussTopicParent=" + ixDiscussTopicHead + "&ixDiscussGroup=" + ixDiscussGroup;
                sFullNameSender = Strings.Trim(sFullName);
    
                // A blank name after trimming shows the localized anonymous-user text.
                if (Strings.Len(sFullNameSender) == 0) {
                    sFullNameSender = __Global.__Current.FB_AN_ANONYMOUS_USER;
                }
    
                while (!rs.EOF) {
                    IncludeUser = true;
    
                    // The person who made this post does not receive a notification.
                    if ((int)rs["ixPerson"].Value == ixPerson) {
                        IncludeUser = false;
                    }
    
                    //When it's time to send the email to this user, we first load the language for that user
                    if (IncludeUser) {
    
                        // The recipient's language is loaded before the subject and body are
                        // built, so FB_ strings come out in that language.
                        __Global.__Current.LoadLanguageForPerson((int)rs["ixPerson"].Value);
    
                        sSubject = __Global.__Current.Swap1(__Global.__Current.FB_DISCUSS_TOPIC_REPLY_TITLE, sHeadline);
                        
                        // QuickSnip is given a limit of 1024 characters for the post body in the
                        // email.
                        ixTemp = 1024;
    
                        sBody = __Global.__Current.SwapN(__Global.__Current.FB_DISCUSS_TOPIC_REPLY_BODY, sFullNameSender, sHeadline, discussGroup.sFullName,
                                ObdaLor.Core.Strings.QuickSnip(sPost, ixTemp), sURLPost, sURLUnsubscribe);
                        
                        // Sent from the configured reply address to the subscriber's email column.
                        __Global.__Current.SendDetailedEmail(__Global.__Current.g_config.sReplyEmail, (string)rs["sEmail"].Value, "", "", "", sSubject, sBody, "", -1, "", true, ref sTmp, false, MailType.Other, 0, ref sStatus);
                    }
    
                    rs.MoveNext();
                }
                
            } finally {
                // The subscriber recordset is closed even when a send throws.
                if (fRSOpen) __Global.__Current.CloseRS(ref rs);
            }
		}

		#region IXmlSerializable example, Implements
		//XmlSerialize
		//Writes the CDiscussTopic as an XML document
		void IXmlSerializable.XmlSerialize()
		{
			// Passing null selects DefaultXmlFields.
			XmlSerialize(null);
		}

		//XmlSerialize
		//Writes the CDiscussTopic as an XML document
		[Picture]
		void IXmlSerializable.XmlSerialize( /*Optional*/ string[] rgFieldNames)
		{
			WasabiDictionary<bool> hashedFields = null;
			string sField = null;
			System.Collections.IEnumerator enumerator = null;
			if (null == rgFieldNames) {
				rgFieldNames = null;
			}
			// A null list falls back to the nine default names.
			if (rgFieldNames == null) rgFieldNames = DefaultXmlFields;
			
			__Global.__Current.Response.Write("<post>");
			hashedFields = new WasabiDictionary<bool>();

			enumerator = ((System.Collections.IEnumerable)rgFieldNames).GetEnumerator();
			while (enumerator.MoveNext()) {
				sField = (string)enumerator.Current;
				// Names seen before are skipped, so a list with a repeated name writes that
				// element once.
				if (!hashedFields[sField]) {
					hashedFields[sField] = true;
                    // Names with no case below, such as nSpamState or sRemoteIP, write nothing.
                    // The elements appear in the order of the requested list.
                    switch (sField)
					{
						case "ixDiscussTopic" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixDiscussTopic", this.ixDiscussTopic)); 
							break;
						case "ixDiscussGroup" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixDiscussGroup", this.ixDiscussGroup)); 
							break;
						case "sHeadline" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sHeadline", this.sHeadline)); 
							break;
						case "ixDiscussTopicParent" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixDiscussTopicParent", this.ixDiscussTopicParent)); 
							break;
						case "sFullName" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sFullName", this.sFullName)); 
							break;
						case "sURL" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sURL", this.sURL)); 
							break;
						case "sEmail" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sEmail", this.sEmail)); 
							break;
						case "sEmailSupplied" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sEmailSupplied", this.sEmailSupplied)); 
							break;
						case "dt" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dt", this.dt)); 
							break;
						case "sUniqueID" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sUniqueID", this.sUniqueID)); 
							break;
						case "sUniquePost" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sUniquePost", this.sUniquePost)); 
							break;
						case "sPost" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sPost", this.sPost)); 
							break;
						case "ixPerson" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPerson", this.ixPerson)); 
							break;
						case "ixArea" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixArea", this.ixArea)); 
							break;
						case "sUserAgent" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sUserAgent", this.sUserAgent)); 
							break;
						case "fAuthorized" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fAuthorized", this.fAuthorized)); 
							break;
						case "fModerator" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fModerator", this.fModerator)); 
							break;
						case "ixPersonDeletedBy" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPersonDeletedBy", this.ixPersonDeletedBy)); 
							break;
						case "sPersonDeletedBy" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sPersonDeletedBy", this.sPersonDeletedBy)); 
							break;
						case "ixDiscussTopicLastView" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixDiscussTopicLastView", this.ixDiscussTopicLastView)); 
							break;
						case "ixDiscussTopicLatest" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixDiscussTopicLatest", this.ixDiscussTopicLatest)); 
							break;
						case "fTrained" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fTrained", this.fTrained)); 
							break;
						case "cReplies" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("cReplies", this.cReplies)); 
							break;
						case "ixTopicFocus" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixTopicFocus", this.ixTopicFocus)); 
							break;
						case "ixAreaSpam" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixAreaSpam", this.ixAreaSpam)); 
							break;
						case "ixAreaNonSpam" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixAreaNonSpam", this.ixAreaNonSpam)); 
							break;
						case "ixAreaUndecided" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixAreaUndecided", this.ixAreaUndecided)); 
							break;
						case "c" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("c", this.c)); 
							break;
						case "m" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("m", this.m)); 
							break;
						case "y" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("y", this.y)); 
							break;
						case "DefaultXmlFields" :							 __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("DefaultXmlFields", this.DefaultXmlFields)); 
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</post>");
		}
		#endregion
		//End Implements

		/// <summary>
		/// Creates an Object Model proxy for the topic
		/// </summary>
		internal static ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic WrapWithProxy(CDiscussTopic topic)
		{
			// Both rights are evaluated for the current user when the proxy is created.
			return new ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic(topic, topic.IsReadable(), topic.IsWritable());
		}
	}
}
