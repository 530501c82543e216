/*
 * Loads, saves and lists wiki pages together with their revisions, drafts, views, tags and links.
 * Loading runs the base query plus the joins in FillQuery, and AfterLoad copies the joined
 * revision, wiki and last-view columns into fields that are never written back. Save records a
 * revision first, then the row, then gives a new page's revision its id, rebuilds the page's
 * outgoing links from the body, and applies the tag changes UpdateTags staged. The link methods
 * read WikiLink and WikiExternalLink back, optionally keeping only what the current security token
 * may read.
 */
using System;
using System.Collections;
using System.Text;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the WikiPage table: a page of a wiki, under a parent page.
	/// Every save records a revision (Revision table; ixRevision is the latest, nRevision its
	/// number) unless told not to. A person may keep an unsaved draft of a page (Draft table),
	/// and each person's last view of a page is kept in WikiPageView. Links from and to the page
	/// are kept in WikiLink (other wiki pages) and WikiExternalLink (cases and other addresses).
	/// Readers and writers of the wiki read and write its pages.
	/// </summary>
	[CodeGenerator("activerecord", "WikiPage")]
	internal class CWikiPage : CActiveRecord, IPermissionable, IDiffable
	{
		/// <summary>
		/// The stored columns, handed to the base class through rgsColumns; the NonActiveRecord
		/// fields below are not among them and are filled from the joins in FillQuery.
		/// </summary>
		private static readonly string[] rgsCols = { "ixWikiPageParent", "ixRevision", "ixWiki", "sHeadline", "sBody" };

		/// <summary>
		/// -1 marks a page never saved; Save tests exactly this value to know the page is new.
		/// </summary>
		[ProxyRequireNone, ProxyReadOnly] private int m_ixWikiPage = -1;
		private int m_ixWikiPageParent;
		private int m_ixRevision;
		private int m_ixWiki;
		[ProxyNameField("FB_WIKI_PAGE")] private string m_sHeadline = "";
		private string m_sBody = "";
		/// <summary>
		/// Filled by AfterLoad from the Revision row that WikiPage.ixRevision points at.
		/// </summary>
		[NonActiveRecord] private int m_nRevision;
		[NonActiveRecord] private System.DateTime m_dtLatestRevision = Information.vbInvalidDate;
		[NonActiveRecord] private int m_ixTemplate;
		[NonActiveRecord] private int m_ixWikiPageRoot;
		/// <summary>
		/// Filled from the current person's WikiPageView row; 0 when there is none.
		/// </summary>
		[NonActiveRecord] private int m_ixRevisionLastView;
		[NonActiveRecord] private System.DateTime m_dtLastView = Information.vbInvalidDate;
		/// <summary>
		/// The revision number stored with the draft, set only by LoadDraft.
		/// </summary>
		[NonActiveRecord] private int m_nRevisionDraft;
		[NonActiveRecord] private bool m_fDraftLoaded;
		/// <summary>
		/// Tag changes waiting for the next Save, which applies them and then empties both arrays.
		/// </summary>
		[NonActiveRecord] private string[] m_rgsTagsAdded = new string[0];
		[NonActiveRecord] private string[] m_rgsTagsRemoved = new string[0];

		internal CWikiPage()
		{
		}

		/// <summary>
		/// Whether Load found the page is not kept; callers must check the loaded state themselves.
		/// </summary>
		internal CWikiPage(int ixWikiPage)
		{
			Load(ixWikiPage);
		}

		internal override string sTable { get { return "WikiPage"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginWikiPageJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginWikiPageJoin)o).WikiPageJoinTables(); }

		public int ixWikiPage { get { return m_ixWikiPage; } set { m_ixWikiPage = value; } }
		public int ixWikiPageParent { get { return m_ixWikiPageParent; } set { m_ixWikiPageParent = value; } }
		public int ixRevision { get { return m_ixRevision; } set { m_ixRevision = value; } }
		public int ixWiki { get { return m_ixWiki; } set { m_ixWiki = value; } }
		public string sHeadline { get { return m_sHeadline; } set { m_sHeadline = value; } }
		public string sBody { get { return m_sBody; } set { m_sBody = value; } }
		public int nRevision { get { return m_nRevision; } set { m_nRevision = value; } }
		public System.DateTime dtLatestRevision { get { return m_dtLatestRevision; } }
		/// <summary>The template of the page's wiki.</summary>
		public int ixTemplate { get { return m_ixTemplate; } }
		public int ixWikiPageRoot { get { return m_ixWikiPageRoot; } }
		/// <summary>The revision the logged-on user last viewed (0: never).</summary>
		public int ixRevisionLastView { get { return m_ixRevisionLastView; } set { m_ixRevisionLastView = value; } }
		public System.DateTime dtLastView { get { return m_dtLastView; } }
		public int ixWikiDictionary { get { return 0; } }
		internal int nRevisionDraft { get { return m_nRevisionDraft; } }
		/// <summary>The body is the logged-on user's draft, not the saved text.</summary>
		internal bool IsDraftLoaded { get { return m_fDraftLoaded; } }
		public string[] rgsTagsAdded { get { return m_rgsTagsAdded; } }
		public string[] rgsTagsRemoved { get { return m_rgsTagsRemoved; } }

		// IDiffable: the page is the revisions' subject.
		int IDiffable.ixParent { get { return ixWiki; } }
		/// <summary>
		/// The setter lets revision code give the page its id.
		/// </summary>
		int IDiffable.ixPrimary { get { return ixWikiPage; } set { ixWikiPage = value; } }
		string IDiffable.sPrimary { get { return sHeadline; } set { sHeadline = value; } }
		string IDiffable.sPrimaryRaw { get { return sHeadline; } }
		bool IDiffable.LoadByIx(int ix) { return Load(ix); }

		/// <summary>The headline as shown: the page's number when it has none.</summary>
		internal string PrettyHeadline
		{
			// A page 42 whose headline is blank or only spaces shows as "42".
			get { return Strings.Trim(sHeadline ?? "").Length > 0 ? sHeadline : Conversion.CStr(ixWikiPage); }
		}

		internal string BodyForView { get { return sBody; } }
		internal string BodyForEdit { get { return sBody; } }

		/// <summary>The class of links to the page: "unread" when it changed since the user last viewed it.</summary>
		internal string LinkClass
		{
			// Last viewed revision 7 with latest 9 gives "unread"; 0 (never viewed) gives "", so a
			// page the user never opened is not marked.
			get { return ixRevisionLastView > 0 && ixRevisionLastView < ixRevision ? "unread" : ""; }
		}

		/// <summary>
		/// Left joins let a page load even when its revision, wiki or view row is missing; those
		/// columns then come back null and AfterLoad turns them into 0 or vbInvalidDate.
		/// </summary>
		internal override void FillQuery(CSelectQuery query)
		{
			base.FillQuery(query);
			query.AddLeftJoin("Revision", "Revision.ixRevision = WikiPage.ixRevision");
			query.AddSelect("Revision.nRevision AS nRevision");
			query.AddSelect("Revision.dt AS dtLatestRevision");
			query.AddLeftJoin("Wiki", "Wiki.ixWiki = WikiPage.ixWiki");
			query.AddSelect("Wiki.ixTemplate AS ixTemplate");
			query.AddSelect("Wiki.ixWikiPageRoot AS ixWikiPageRoot");
			// The person test sits in the join condition rather than the WHERE clause, so a page
			// this person never viewed still loads, with null view columns.
			query.AddLeftJoin("WikiPageView", "WikiPageView.ixWikiPage = WikiPage.ixWikiPage AND WikiPageView.ixPerson = @ixPersonViewing");
			query.AddSelect("WikiPageView.ixRevision AS ixRevisionLastView");
			query.AddSelect("WikiPageView.dt AS dtLastView");
			// The join above needs this parameter, bound to the logged-on person, so the last-view
			// fields are always that person's.
			query.SetParamInt("ixPersonViewing", __Global.__Current.GetPersonID());
		}

		protected override void AfterLoad(RecordSet rs)
		{
			// Draft state and staged tags are reset on every load, so a reloaded page carries no
			// draft flag or old tag change into the next Save.
			m_nRevision = Field("nrevision");
			m_ixTemplate = Field("ixtemplate");
			m_ixWikiPageRoot = Field("ixwikipageroot");
			m_ixRevisionLastView = Field("ixrevisionlastview");
			m_dtLatestRevision = DateField("dtlatestrevision");
			m_dtLastView = DateField("dtlastview");
			m_fDraftLoaded = false;
			m_rgsTagsAdded = new string[0];
			m_rgsTagsRemoved = new string[0];
		}

		/// <summary>
		/// Reads a joined column; a null or DBNull value gives 0, so a never-viewed page has
		/// ixRevisionLastView 0.
		/// </summary>
		private int Field(string sName)
		{
			object v = dictQueryFields[sName];
			return v == null || v is DBNull ? 0 : Conversion.CLng(v);
		}

		/// <summary>
		/// As Field, but a null or DBNull value gives vbInvalidDate.
		/// </summary>
		private System.DateTime DateField(string sName)
		{
			object v = dictQueryFields[sName];
			return v == null || v is DBNull ? Information.vbInvalidDate : Conversion.CDate(v);
		}

		// -------------------------------------------------------------
		// Permissions
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			// Access is decided by the page's wiki (ixWiki) in the Wiki ACL section; pages have no
			// permissions of their own.
			return __Global.__Current.PersonHasPermission(ixPerson, ixWiki, ACLSection.Wiki, ACLPermission.Read);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return __Global.__Current.PersonHasPermission(ixPerson, ixWiki, ACLSection.Wiki, ACLPermission.Write);
		}

		internal bool CanRead()
		{
			// Unlike IsReadableByPerson, this asks the current request's security token rather
			// than looking up an arbitrary person.
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Wiki, ixWiki, ACLPermission.Read);
		}

		public bool CanWrite()
		{
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Wiki, ixWiki, ACLPermission.Write);
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------

		/// <summary>
		/// Loads page ixWikiPage; with fLoadDraft the logged-on user's draft replaces the body,
		/// with fRecordView the view is recorded, and with fCheckRead a page the user may not read
		/// is not loaded.
		/// </summary>
		internal bool Load(int ixWikiPage, bool? fLoadDraft, bool? fRecordView, bool? fCheckRead = null)
		{
			// The page must load before the read check, since CanRead needs the loaded ixWiki; a
			// refused page is marked not loaded. Only true turns a flag on: null and false behave
			// the same.
			if (!Load(ixWikiPage) || (fCheckRead == true && !CanRead()))
			{
				fLoaded = false;
				return false;
			}
			// The draft and the view come after loading, since both need ixWikiPage and RecordView
			// stores the loaded ixRevision.
			if (fLoadDraft == true) LoadDraft();
			if (fRecordView == true) RecordView();
			return true;
		}

		internal bool LoadFromRS(RecordSet rs)
		{
			return Load(rs);
		}

		/// <summary>Loads the page headed sHeadline in wiki ixWiki.</summary>
		internal bool LoadByHeadline(int ixWiki, string sHeadline)
		{
			// Headlines match exactly within one wiki; with duplicates, ordering by id and a limit
			// of 1 picks the lowest id. A null headline is matched as "".
			CSelectQuery query = GetSelectQuery();
			RecordSet rs = null;
			query.AddWhere("WikiPage.ixWiki = @ixWiki AND WikiPage.sHeadline = @sHeadline");
			query.SetParamInt("ixWiki", ixWiki);
			query.SetParamString("sHeadline", sHeadline ?? "");
			query.AddOrderBy("WikiPage.ixWikiPage");
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				return Load(rs);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		internal static int IxWikiForWikiPage(int ixWikiPage)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixWiki FROM WikiPage WHERE ixWikiPage = ?", "I");
			cmd.SetParam(1, ixWikiPage);
			// Gives -1 when no such page exists.
			return cmd.ExecuteScalarInt32(-1);
		}

		/// <summary>
		/// Loads revision nRevisionRequest of the page (the latest one when the request is past
		/// it) as its headline and body.
		/// </summary>
		internal bool LoadOldRevision(int nRevisionRequest)
		{
			CRevision revision = new CRevision();
			// An unsaved page has no revisions to load.
			if (ixWikiPage < 1)
			{
				return false;
			}
			// A request past the latest is clamped: asking for 12 when nRevision is 9 loads
			// revision 9.
			if (nRevisionRequest > nRevision)
			{
				nRevisionRequest = nRevision;
			}
			revision.LoadByNRevision(ixWikiPage, nRevisionRequest, true);
			// The result is false unless the loaded revision belongs to this page. On success this
			// object's headline and body are replaced, so a following Save stores them.
			return revision.ixWikiPage == ixWikiPage && revision.TransferStateTo(this, true);
		}

		/// <summary>The page as it was at revision nRevision (the page itself when that does not load).</summary>
		internal CWikiPage GetNRevision(int nRevision)
		{
			// A fresh copy is loaded so this object keeps its current text; when the old revision
			// does not load, this page itself is returned.
			CWikiPage page = new CWikiPage();
			page.Load(ixWikiPage);
			if (!page.LoadOldRevision(nRevision))
			{
				return this;
			}
			return page;
		}

		// -------------------------------------------------------------
		// Drafts and views
		// -------------------------------------------------------------
		private CDraft GetDraft()
		{
			// Drafts are keyed by person, item and the type "WikiPage". For anyone IsAnyUser
			// refuses, the && stops before LoadIfExists and the result is null.
			CDraft draft = new CDraft();
			draft.ixPerson = __Global.__Current.GetPersonID();
			draft.ixItem = ixWikiPage;
			draft.sType = "WikiPage";
			return __Global.__Current.IsAnyUser() && draft.LoadIfExists() ? draft : null;
		}

		[ProxyRequireRead]
		public bool HasDraft()
		{
			return GetDraft() != null;
		}

		private void LoadDraft()
		{
			CDraft draft = GetDraft();
			if (draft != null)
			{
				// Only the body is replaced; the headline stays the saved one. IsDraftLoaded and
				// nRevisionDraft let callers tell the draft apart from the saved text.
				sBody = draft.sDraft;
				m_nRevisionDraft = draft.nRevision;
				m_fDraftLoaded = true;
			}
		}

		[ProxyRequireWrite]
		public void DeleteDraft()
		{
			CDraft draft = GetDraft();
			if (draft != null) draft.Delete();
		}

		[ProxyRequireRead]
		public void RecordView()
		{
			RecordViewByPerson(__Global.__Current.GetPersonID());
		}

		/// <summary>Notes that person ixPerson has seen the page's latest revision, now.</summary>
		[ProxyRequireCanSee("ixPerson")]
		public void RecordViewByPerson(int ixPerson)
		{
			CCmd cmd;
			// Person ids below 2 and unsaved pages are not recorded.
			if (ixPerson < 2 || ixWikiPage < 1)
			{
				return;
			}
			// Tries to update the existing row and inserts only when none changed, so each person
			// and page keep at most one WikiPageView row as long as all writes go through here.
			cmd = __Global.__Current.GetCmd("UPDATE WikiPageView SET ixRevision = ?, dt = ? WHERE ixPerson = ? AND ixWikiPage = ?", "IDII");
			cmd.SetParam(1, ixRevision);
			cmd.SetParam(2, Dates.UTCNow());
			cmd.SetParam(3, ixPerson);
			cmd.SetParam(4, ixWikiPage);
			if (cmd.ExecuteNonQuery(CacheClear.None) == 0)
			{
				cmd = __Global.__Current.GetCmd("INSERT INTO WikiPageView (ixPerson, ixWikiPage, ixRevision, dt) VALUES (?, ?, ?, ?)", "IIID");
				cmd.SetParam(1, ixPerson);
				cmd.SetParam(2, ixWikiPage);
				cmd.SetParam(3, ixRevision);
				cmd.SetParam(4, Dates.UTCNow());
				cmd.ExecuteNonQuery(CacheClear.None);
			}
			// The in-memory value follows only for the logged-on user, since FillQuery loads the
			// last view of that person alone.
			if (ixPerson == __Global.__Current.GetPersonID())
			{
				m_ixRevisionLastView = ixRevision;
			}
		}

		/// <summary>A page nobody has written: at most its first revision, with no body.</summary>
		internal bool IsUnchanged()
		{
			// nRevision 1 with a body of spaces counts as unchanged; so does nRevision 0, as for a
			// root page saved through CommitNoRevision.
			return nRevision <= 1 && Strings.Trim(sBody ?? "").Length == 0;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			return Save(true, "");
		}

		[ProxyRequireWrite]
		public bool CommitWithComment(string sComment)
		{
			return Save(true, sComment);
		}

		[ProxyRequireWrite]
		public bool CommitNoRevision()
		{
			// CWiki.Commit saves a new wiki's root page this way, so that page starts without a
			// revision.
			return Save(false, "");
		}

		/// <summary>Makes revision nRevision's headline and body the page's latest revision.</summary>
		[ProxyRequireWrite]
		public bool CommitFromOldRevision(int nRevision, string sComment)
		{
			// When the old revision does not load, nothing is saved; otherwise it is stored as a
			// new revision on top of the history.
			return LoadOldRevision(nRevision) && Save(true, sComment);
		}

		/// <summary>
		/// Records a revision (unless fRevision is false, or nothing changed) and saves the row and
		/// the tag changes. A new page's first revision gets the page's new id.
		/// </summary>
		private bool Save(bool fRevision, string sComment)
		{
			CRevision revision = null;
			// This must be read before SaveRow, which gives a new page its id.
			bool fNew = ixWikiPage == -1;
			// Trimmed and cut to 128 characters before the revision records it, so the revision
			// and the row hold the same headline.
			sHeadline = Strings.Left(Strings.Trim(sHeadline ?? ""), 128);
			if (fRevision)
			{
				revision = new CRevision();
				// The revision is saved before the row so the row is written pointing at it; when
				// revision.Save returns false, ixRevision and nRevision keep their old values.
				if (revision.Save(this, true, sComment))
				{
					ixRevision = revision.ixRevision;
					nRevision = revision.nRevision;
				}
			}
			SaveRow();
			// A new page's revision was saved before the page had an id; here it gets that id and
			// is committed again.
			if (fNew && revision != null && revision.ixRevision > 0)
			{
				revision.ixWikiPage = ixWikiPage;
				revision.Commit();
			}
			// Links are rebuilt from the body on every save, with or without a revision.
			SaveLinks();
			// Tags are applied after SaveRow because SetTag needs the page's id; the arrays are
			// then emptied so a later save does not apply them again.
			foreach (string sTag in m_rgsTagsAdded) SetTag(sTag, true);
			foreach (string sTag in m_rgsTagsRemoved) SetTag(sTag, false);
			m_rgsTagsAdded = new string[0];
			m_rgsTagsRemoved = new string[0];
			return true;
		}

		/// <summary>
		/// Saves the edit form: headline, body and comment; the user's draft is dropped.
		/// sResult gets the new revision number and sResultSecondary the page's address.
		/// </summary>
		internal bool SaveFromRequest(ref string sResult, ref string sResultSecondary, ref bool fAutoMerged)
		{
			var req = __Global.__Current.Request;
			// Without write access nothing from the form is applied.
			if (!CanWrite())
			{
				return false;
			}
			// A field missing from the form leaves the current value; sTags is staged through
			// UpdateTags and applied by the commit below.
			if (req["sHeadline"] != null) sHeadline = req["sHeadline"];
			if (req["sBody"] != null) sBody = req["sBody"];
			if (req["sTags"] != null) UpdateTags(__Global.__Current.TagsRequest());
			fAutoMerged = false;
			if (!CommitWithComment(req["sComment"] ?? ""))
			{
				return false;
			}
			// The draft is dropped and subscribers are mailed only after the commit succeeds.
			DeleteDraft();
			EmailSubscribers();
			sResult = Conversion.CStr(nRevision);
			sResultSecondary = URL();
			return true;
		}

		/// <summary>
		/// Mails each subscriber of the page but its editor, in his own language, that the page
		/// changed, as CDiscussTopic mails the subscribers of a topic.
		/// </summary>
		private void EmailSubscribers()
		{
			__Global g = __Global.__Current;
			// The current language and locale are kept first, because LoadLanguageForPerson
			// switches them for each recipient; the sender's name is read once, before the loop.
			string sLang = g.FB_LANGUAGE, sLocale = Strings.GetLocale(), sFullNameSender = g.GetMe().sFullName, sError = null;
			string sURLUnsubscribe = g.GetURLPrefix() + "/default.asp?pre=preUnsubscribe&pg=pgWiki&command=view&ixWikiPage=" + ixWikiPage;
			RecordSet rs = CPersonList.ListSubscribersToWikiPage(ixWikiPage);
			while (!rs.EOF)
			{
				// The editor is skipped by comparing with the logged-on person's id.
				if (Conversion.CLng(rs["ixPerson"].Value) != g.GetPersonID())
				{
					g.LoadLanguageForPerson(Conversion.CLng(rs["ixPerson"].Value));
					// Subject and body are built after the recipient's language loads, so each
					// mail uses that person's texts.
					g.SendEmail(g.g_config.sReplyEmail, g.NullToBlank(rs["sEmail"]), g.Swap1(g.FB_ARTICLE_CHANGED, PrettyHeadline),
						g.SwapN(g.FB_ARTICLE_EMAIL_BODY, sFullNameSender, PrettyHeadline, g.GetURLPrefix() + "/" + URL()) + "\n\n" + g.Swap1(g.FB_EMAIL_SUBSCRIBE_OUT_ARTICLE, sURLUnsubscribe),
						MailType.Other, 0, ref sError);
				}
				rs.MoveNext();
			}
			g.CloseRS(ref rs);
			// Puts back the language and locale that were current before the loop.
			g.LoadLanguageExplicit(sLang, sLocale);
		}

		/// <summary>Removes the page with its revisions, views, links, tags, subscriptions and drafts.</summary>
		[ProxyRequireWrite]
		public void DeletePermanently()
		{
			// The rows that point at the page through ixWikiPage, ixWikiPageFrom or Draft.ixItem
			// go first; the WikiPage row itself is deleted last.
			string[] rgsSql = {
				"DELETE FROM Revision WHERE ixWikiPage = ?", "DELETE FROM WikiPageView WHERE ixWikiPage = ?",
				"DELETE FROM WikiLink WHERE ixWikiPageFrom = ?", "DELETE FROM WikiExternalLink WHERE ixWikiPage = ?",
				"DELETE FROM TagAssociation WHERE ixWikiPage = ?", "DELETE FROM Subscriptions WHERE ixWikiPage = ?",
				"DELETE FROM Draft WHERE sType = 'WikiPage' AND ixItem = ?", "DELETE FROM WikiPage WHERE ixWikiPage = ?" };
			CCmd cmd;
			foreach (string sSql in rgsSql)
			{
				cmd = __Global.__Current.GetCmd(sSql, "I");
				cmd.SetParam(1, ixWikiPage);
				cmd.ExecuteNonQuery();
			}
		}

		[ProxyRequireWrite]
		public bool Delete()
		{
			// Pages have no deleted flag: unlike CWiki.Delete, this removes the page for good.
			DeletePermanently();
			return true;
		}

		// -------------------------------------------------------------
		// Tags
		// -------------------------------------------------------------
		[ProxyRequireRead]
		public string[] ListTagsAsArray()
		{
			ArrayList list = new ArrayList();
			// Ordered by tag name; a null tag comes back as "".
			CCmd cmd = __Global.__Current.GetCmd("SELECT Tag.sTag FROM TagAssociation INNER JOIN Tag ON Tag.ixTag = TagAssociation.ixTag WHERE TagAssociation.ixWikiPage = ? ORDER BY Tag.sTag", "I");
			RecordSet rs;
			cmd.SetParam(1, ixWikiPage);
			rs = cmd.Execute();
			while (!rs.EOF)
			{
				list.Add(__Global.__Current.NullToBlank(rs["sTag"]));
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>The page's tags become rgsTagsNew on the next save (also recorded in that revision).</summary>
		[ProxyRequireWrite]
		public void UpdateTags(string[] rgsTagsNew)
		{
			ArrayList listOld = new ArrayList(ListTagsAsArray());
			ArrayList listNew = new ArrayList();
			// A null array counts as empty, so every current tag is staged for removal.
			foreach (string s in rgsTagsNew ?? new string[0])
			{
				// Names are trimmed, blanks dropped and duplicates kept once. Example: current
				// {"a","b"} and new {" b","c","c",""} give listNew {"b","c"}.
				if (Strings.Trim(s).Length > 0 && !listNew.Contains(Strings.Trim(s))) listNew.Add(Strings.Trim(s));
			}
			m_rgsTagsAdded = (string[])new ArrayList(listNew.ToArray()).ToArray(typeof(string));
			// From that example, added becomes {"c"} and removed {"a"}; the comparison is
			// case-sensitive, so "A" and "a" count as different tags.
			m_rgsTagsAdded = Array.FindAll(m_rgsTagsAdded, s => !listOld.Contains(s));
			m_rgsTagsRemoved = Array.FindAll((string[])listOld.ToArray(typeof(string)), s => !listNew.Contains(s));
		}

		private void SetTag(string sTag, bool fAttach)
		{
			// Looks the tag up by name, giving -1 when there is none.
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixTag FROM Tag WHERE sTag = ?", "S");
			int ixTag;
			cmd.SetParam(1, sTag);
			ixTag = cmd.ExecuteScalarInt32(-1);
			if (ixTag < 1)
			{
				// Removing a tag that does not exist does nothing; attaching one creates it first
				// and takes its new id.
				if (!fAttach) return;
				cmd = __Global.__Current.GetCmd("INSERT INTO Tag (sTag) VALUES (?)", "S");
				cmd.SetParam(1, sTag);
				cmd.ExecuteNonQuery();
				ixTag = __Global.__Current.GetJustInsertedIx(null, null);
			}
			// Wiki page associations are stored with ixBug -1. Attaching does not check for an
			// existing row; UpdateTags stages only tags the page does not already have.
			cmd = __Global.__Current.GetCmd(fAttach ? "INSERT INTO TagAssociation (ixTag, ixBug, ixWikiPage) VALUES (?, -1, ?)" : "DELETE FROM TagAssociation WHERE ixTag = ? AND ixWikiPage = ?", "II");
			cmd.SetParam(1, ixTag);
			cmd.SetParam(2, ixWikiPage);
			cmd.ExecuteNonQuery();
		}

		// -------------------------------------------------------------
		// Links
		// -------------------------------------------------------------
		/// <summary>
		/// The links of the page's body, kept anew: to other wiki pages in WikiLink, to cases and
		/// other addresses in WikiExternalLink (fToWikiPage 0).
		/// </summary>
		private void SaveLinks()
		{
			CWikiURLParser parser = new CWikiURLParser();
			int[] rgixWikiPage = null, rgixBug = null, rgixAttachment = null;
			string[] rgsExternal = null;
			ArrayList listDone = new ArrayList();
			CCmd cmd;
			// The scrubber finds the hrefs in the body, and the parser splits them into arrays
			// indexed like rgsHref.
			__Global.__Current.GetScrubber().Initialize(sBody ?? "");
			string[] rgsHref = __Global.__Current.GetScrubber().FindLinks();
			parser.SplitHrefsIntoArrays(rgsHref, ref rgixWikiPage, ref rgixBug, ref rgixAttachment, ref rgsExternal);
			// Outgoing rows are cleared and written anew. Only fToWikiPage 0 rows go, so the
			// fToWikiPage 1 rows that LinkedExternal reads as inbound are kept.
			cmd = __Global.__Current.GetCmd("DELETE FROM WikiLink WHERE ixWikiPageFrom = ?", "I");
			cmd.SetParam(1, ixWikiPage);
			cmd.ExecuteNonQuery();
			cmd = __Global.__Current.GetCmd("DELETE FROM WikiExternalLink WHERE ixWikiPage = ? AND fToWikiPage = 0", "I");
			cmd.SetParam(1, ixWikiPage);
			cmd.ExecuteNonQuery();
			for (int i = 0; i < rgsHref.Length; i++)
			{
				// Each distinct href gives one row: a body linking page 5 twice and one case gives
				// one WikiLink row to 5 and one WikiExternalLink row.
				if (listDone.Contains(rgsHref[i])) continue;
				listDone.Add(rgsHref[i]);
				if (rgixWikiPage[i] > 0)
				{
					cmd = __Global.__Current.GetCmd("INSERT INTO WikiLink (ixWikiPageFrom, ixWikiPageTo) VALUES (?, ?)", "II");
					cmd.SetParam(1, ixWikiPage);
					cmd.SetParam(2, rgixWikiPage[i]);
					cmd.ExecuteNonQuery();
				}
				else if (rgixBug[i] > 0 || Strings.Len(rgsExternal[i]) > 0)
				{
					cmd = __Global.__Current.GetCmd("INSERT INTO WikiExternalLink (ixWikiPage, sHref, fToWikiPage) VALUES (?, ?, 0)", "IS");
					cmd.SetParam(1, ixWikiPage);
					cmd.SetParam(2, rgsHref[i]);
					cmd.ExecuteNonQuery();
				}
			}
		}

		private int[] LinkedWikiPages(bool fInbound, bool fReadableOnly)
		{
			ArrayList list = new ArrayList();
			// Inbound joins the linking page (ixWikiPageFrom), outbound the linked one
			// (ixWikiPageTo); the inner join drops links whose other page no longer exists.
			CCmd cmd = __Global.__Current.GetCmd(fInbound
				? "SELECT WikiPage.ixWikiPage AS ix, WikiPage.ixWiki AS ixWiki FROM WikiLink INNER JOIN WikiPage ON WikiPage.ixWikiPage = WikiLink.ixWikiPageFrom WHERE WikiLink.ixWikiPageTo = ?"
				: "SELECT WikiPage.ixWikiPage AS ix, WikiPage.ixWiki AS ixWiki FROM WikiLink INNER JOIN WikiPage ON WikiPage.ixWikiPage = WikiLink.ixWikiPageTo WHERE WikiLink.ixWikiPageFrom = ?", "I");
			RecordSet rs;
			cmd.SetParam(1, ixWikiPage);
			rs = cmd.Execute();
			while (!rs.EOF)
			{
				// With fReadableOnly each linked page is kept only when the token may read its
				// wiki.
				if (!fReadableOnly || __Global.__Current.GetSecurityToken().Assert(ACLSection.Wiki, Conversion.CLng(rs["ixWiki"].Value), ACLPermission.Read))
				{
					list.Add(Conversion.CLng(rs["ix"].Value));
				}
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (int[])list.ToArray(typeof(int));
		}

		/// <summary>
		/// The WikiExternalLink rows into (fInbound) or out of the page: their case numbers
		/// (fCases), or the ids of those that are not case links.
		/// </summary>
		private int[] LinkedExternal(bool fInbound, bool fCases, bool fReadableOnly)
		{
			ArrayList list = new ArrayList();
			CWikiURLParser parser = new CWikiURLParser();
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixWikiExternalLink, sHref FROM WikiExternalLink WHERE ixWikiPage = ? AND fToWikiPage = ?", "II");
			RecordSet rs;
			int ixBug;
			cmd.SetParam(1, ixWikiPage);
			// fToWikiPage 1 selects the inbound rows and 0 the outbound ones that SaveLinks
			// writes.
			cmd.SetParam(2, fInbound ? 1 : 0);
			rs = cmd.Execute();
			while (!rs.EOF)
			{
				ixBug = 0;
				// TryCaseLink's answer is compared with fCases, so one pass keeps either the case
				// links or all the others; the case number comes back through ixBug.
				if (parser.TryCaseLink(__Global.__Current.NullToBlank(rs["sHref"]), ref ixBug) == fCases)
				{
					// Non-case links give the row id; case links give the case number, filtered by
					// CanReadCase only with fReadableOnly.
					if (!fCases) list.Add(Conversion.CLng(rs["ixWikiExternalLink"].Value));
					else if (!fReadableOnly || CanReadCase(ixBug)) list.Add(ixBug);
				}
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (int[])list.ToArray(typeof(int));
		}

		private static bool CanReadCase(int ixBug)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixProject FROM Bug WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			// Read access follows the case's project; a missing case passes -1 to Assert.
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Project, cmd.ExecuteScalarInt32(-1), ACLPermission.Read);
		}

		/// <summary>
		/// The counts are the lengths of these lists, so a count with fReadableOnly runs the same
		/// permission checks. The external lists are never filtered.
		/// </summary>
		[ProxyRequireRead] public int[] ListInboundWikiPages(bool fReadableOnly) { return LinkedWikiPages(true, fReadableOnly); }
		[ProxyRequireRead] public int[] ListOutboundWikiPages(bool fReadableOnly) { return LinkedWikiPages(false, fReadableOnly); }
		[ProxyRequireRead] public int CountInboundWikiPages(bool fReadableOnly) { return ListInboundWikiPages(fReadableOnly).Length; }
		[ProxyRequireRead] public int CountOutboundWikiPages(bool fReadableOnly) { return ListOutboundWikiPages(fReadableOnly).Length; }
		[ProxyRequireRead] public int[] ListInboundCases(bool fReadableOnly) { return LinkedExternal(true, true, fReadableOnly); }
		[ProxyRequireRead] public int[] ListOutboundCases(bool fReadableOnly) { return LinkedExternal(false, true, fReadableOnly); }
		[ProxyRequireRead] public int CountInboundCases(bool fReadableOnly) { return ListInboundCases(fReadableOnly).Length; }
		[ProxyRequireRead] public int CountOutboundCases(bool fReadableOnly) { return ListOutboundCases(fReadableOnly).Length; }
		[ProxyRequireRead] public int[] ListInboundExternal() { return LinkedExternal(true, false, false); }
		[ProxyRequireRead] public int[] ListOutboundExternal() { return LinkedExternal(false, false, false); }
		[ProxyRequireRead] public int CountInboundExternal() { return ListInboundExternal().Length; }
		[ProxyRequireRead] public int CountOutboundExternal() { return ListOutboundExternal().Length; }

		/// <summary>Lists the pages linking to this one, for MoveNext; false when there are none.</summary>
		internal bool ListInboundLinks()
		{
			return ListLinked("WikiLink.ixWikiPageTo", "WikiLink.ixWikiPageFrom");
		}

		internal bool ListOutboundLinks()
		{
			return ListLinked("WikiLink.ixWikiPageFrom", "WikiLink.ixWikiPageTo");
		}

		private bool ListLinked(string sThisEnd, string sOtherEnd)
		{
			CSelectQuery query = GetSelectQuery();
			// The link's other end is joined to WikiPage, so the listed rows are the linked pages,
			// by headline, for stepping through with MoveNext.
			query.AddInnerJoin("WikiLink", sOtherEnd + " = WikiPage.ixWikiPage");
			query.AddWhere(sThisEnd + " = @ixWikiPageLinked");
			query.SetParamInt("ixWikiPageLinked", ixWikiPage);
			query.AddOrderBy("WikiPage.sHeadline");
			List(query);
			return !EOF;
		}

		// -------------------------------------------------------------
		// Search and lists
		// -------------------------------------------------------------

		/// <summary>The pages of wiki (only those no page links to, with fOrphansOnly), by headline.</summary>
		internal static CWikiPageQuery QueryByWiki(CWiki wiki, bool fOrphansOnly)
		{
			CWikiPageQuery query = new CWikiPageQuery();
			query.AddWhere("WikiPage.ixWiki = @ixWikiOfPages");
			query.SetParamInt("ixWikiOfPages", wiki.ixWiki);
			// cInboundLink adds to each row the number of pages linking to it.
			query.DontValidate(() => query.AddSelect("(SELECT COUNT(*) FROM WikiLink WHERE WikiLink.ixWikiPageTo = WikiPage.ixWikiPage) AS cInboundLink"));
			if (fOrphansOnly)
			{
				// The root page is left out of the orphans, as are pages with any incoming
				// WikiLink.
				query.AddWhere("WikiPage.ixWikiPage <> @ixWikiPageRootOfWiki");
				query.DontValidate(() => query.AddWhere("NOT EXISTS (SELECT 1 FROM WikiLink WHERE WikiLink.ixWikiPageTo = WikiPage.ixWikiPage)"));
				query.SetParamInt("ixWikiPageRootOfWiki", wiki.ixWikiPageRoot);
			}
			query.AddOrderBy("WikiPage.sHeadline");
			return query;
		}

		/// <summary>Restricts query to headlines starting with (or, fSubstringSearch, containing) sTitle.</summary>
		internal static void AddWikiWordSearchParamsInternal(CSelectQuery query, string sTitle, bool fSubstringSearch)
		{
			// A prefix match by default; fSubstringSearch matches anywhere in the headline.
			if (fSubstringSearch) query.AddSubstringLike("WikiPage.sHeadline", sTitle);
			else query.AddPrefixLike("WikiPage.sHeadline", sTitle);
		}

		/// <summary>
		/// Lists the pages the logged-on user may read whose headline or body contains
		/// sSearchFor, for MoveNextSearch; false when there are none.
		/// </summary>
		internal bool SearchArticles(string sSearchFor)
		{
			CSelectQuery query = GetSelectQuery();
			// Limited to wikis the user may read and that are not deleted.
			query.AddWhere("WikiPage.ixWiki IN (" + __Global.__Current.SQLUsersWikis(ACLPermission.Read) + ")");
			query.AddWhere("Wiki.fDeleted = 0");
			query.AddSubstringLike("WikiPage.sHeadline", sSearchFor);
			query.AddOrderBy("WikiPage.sHeadline");
			List(query);
			return !EOF;
		}

		internal bool MoveNextSearch()
		{
			return MoveNext();
		}

		internal string URL()
		{
			// Page 42 gives "default.asp?W42"; CWiki.URL builds the same form from ixWikiPageRoot,
			// so a wiki's address is its root page's.
			return "default.asp?W" + Conversion.CStr(ixWikiPage);
		}

		string IDiffable.URL()
		{
			return URL();
		}

		internal static string RssUrl(int ixWikiPage)
		{
			return "default.asp?pg=pgRss&ixWikiPage=" + Conversion.CStr(ixWikiPage);
		}

		// -------------------------------------------------------------
		// HTML
		// -------------------------------------------------------------
		[ProxyRequireRead]
		public string GetWikiPageLinkHtml()
		{
			// The address is attribute-encoded and the headline passed through UnicodeClean;
			// LinkClass marks pages changed since the user's last view.
			return "<a href=\"" + __Global.__Current.HtmlAttributeEncode(URL()) + "\" class=\"" + LinkClass + "\">" + __Global.__Current.UnicodeClean(PrettyHeadline) + "</a>";
		}

		internal static string RenderWikiPageListItem(CWikiPage page)
		{
			// Writes the item to the response and also returns it; RenderWikiPageListInternal only
			// builds the string.
			string s = "<li>" + page.GetWikiPageLinkHtml() + "</li>";
			__Global.__Current.Response.Write(s);
			return s;
		}

		/// <summary>The pages as a list of links.</summary>
		internal static string RenderWikiPageListInternal(ArrayList rgWikiPages)
		{
			StringBuilder sb = new StringBuilder("<ul class=\"wikiPageList\">");
			foreach (CWikiPage page in rgWikiPages)
			{
				sb.Append("<li>").Append(page.GetWikiPageLinkHtml()).Append("</li>");
			}
			return sb.Append("</ul>").ToString();
		}

		/// <summary>The start of the body as plain text (at most 200 characters).</summary>
		[ProxyRequireRead]
		public string GetBodyPreviewHtml()
		{
			// Tags become spaces, entities are decoded and runs of whitespace collapse to one
			// space; a 250-character text yields its first 200 characters plus "...".
			string s = System.Text.RegularExpressions.Regex.Replace(sBody ?? "", "<[^>]*>", " ");
			s = System.Text.RegularExpressions.Regex.Replace(System.Web.HttpUtility.HtmlDecode(s), "\\s+", " ").Trim();
			return __Global.__Current.UnicodeClean(s.Length > 200 ? s.Substring(0, 200) + "..." : s);
		}

		[ProxyRequireRead]
		public string GetLatestComment()
		{
			CRevision revision = new CRevision();
			// Empty when the latest revision does not load.
			return revision.Load(ixRevision) ? revision.sComment : "";
		}

		/// <summary>Who changed the page last and when.</summary>
		[ProxyRequireRead]
		public string LastEditSummaryHtml()
		{
			CRevision revision = new CRevision();
			if (!revision.Load(ixRevision))
			{
				return "";
			}
			// The revision's date is stored in UTC and shown in the user's time zone.
			return revision.EditorLink() + " " + __Global.__Current.CTZsDateFromUTC(revision.dt);
		}

		/// <summary>The star that marks the page a favorite of the logged-on user.</summary>
		[ProxyRequireRead]
		public string GetFavoritesIconHtml()
		{
			return __Global.__Current.Response.PictureOf<string, int, string, bool?, string>(new Wasabi.Runtime.Functional.Sub<string, int, string, bool?, string>(__Global.__Current.FavoriteToggleIcon), __Global.SEARCH_TYPE_WIKIPAGE, ixWikiPage, null, null, null);
		}

		/// <summary>The subscribe and unsubscribe links of the page.</summary>
		[ProxyRequireRead]
		public string SubscribeLink()
		{
			return __Global.__Current.Response.PictureOf<string, object, SubscriptionType, bool?, int?>(new Wasabi.Runtime.Functional.Sub<string, object, SubscriptionType, bool?, int?>(__Global.__Current.SubscribeLink2), "view", ixWikiPage, SubscriptionType.WikiPage, null, null);
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CWikiPage GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CWikiPage WrapWithProxy(CWikiPage page)
		{
			// Readability and writability are computed once, for the logged-on user, when the
			// proxy is made.
			return new Plugins.Entity.CWikiPage(page, page.IsReadable(), page.IsWritable(), null);
		}
	}
}
