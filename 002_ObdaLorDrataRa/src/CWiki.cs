using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Wiki table. A wiki has a root page (ixWikiPageRoot), made
	/// with the wiki, and a template that lays out its pages. Who reads and writes its pages is
	/// kept in the ACL table; the built-in public and community groups' levels there are its
	/// public and community permissions. Wiki names are unique among the wikis not deleted.
	/// </summary>
	[CodeGenerator("activerecord", "Wiki")]
	internal class CWiki : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "sWiki", "sTagLineHTML", "ixWikiPageRoot", "ixTemplate", "fDeleted" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixWiki = -1;
		[ProxyNameField("FB_WIKI")] private string m_sWiki = "";
		private string m_sTagLineHTML = "";
		private int m_ixWikiPageRoot;
		private int m_ixTemplate = 1;
		private bool m_fDeleted;
		[NonActiveRecord] private int m_ixGroup;
		[NonActiveRecord] private int m_ixDictionary;

		internal override string sTable { get { return "Wiki"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginWikiJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginWikiJoin)o).WikiJoinTables(); }

		internal CWiki()
		{
		}

		internal CWiki(int? ixWiki)
		{
			if (ixWiki.HasValue) Load(ixWiki.Value);
		}

		public int ixWiki { get { return m_ixWiki; } set { m_ixWiki = value; } }
		public string sWiki { get { return m_sWiki; } set { m_sWiki = value; } }
		public string sTagLineHTML { get { return m_sTagLineHTML; } set { m_sTagLineHTML = value; } }
		public int ixWikiPageRoot { get { return m_ixWikiPageRoot; } set { m_ixWikiPageRoot = value; } }
		public int ixTemplate { get { return m_ixTemplate; } set { m_ixTemplate = value; } }
		public bool fDeleted { get { return m_fDeleted; } }
		/// <summary>The group the wiki belongs to (not stored; 0 for none).</summary>
		public int ixGroup { get { return m_ixGroup; } set { m_ixGroup = value; } }
		/// <summary>The spelling dictionary (no longer stored; 0).</summary>
		public int ixDictionary { get { return m_ixDictionary; } set { m_ixDictionary = value; } }

		public int nPermissionPublic
		{
			get { return __Global.__Current.GetPermissionManager().QueryForGroup(ACLSection.Wiki, ixWiki, CPermissionCollection.PUBLIC); }
		}

		public int nPermissionCommunity
		{
			get { return __Global.__Current.GetPermissionManager().QueryForGroup(ACLSection.Wiki, ixWiki, CPermissionCollection.COMMUNITY); }
		}

		// -------------------------------------------------------------
		// Permissions: readers of the wiki's pages read it; wiki admins change it.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return CanReadWikiPages(ixPerson);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return __Global.__Current.IsSectionAdmin(ACLSection.Wiki, ixWiki, ixPerson);
		}

		/// <summary>The logged-on user may read the wiki's pages.</summary>
		internal bool CanRead()
		{
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Wiki, ixWiki, ACLPermission.Read);
		}

		internal bool CanWrite()
		{
			return __Global.__Current.GetSecurityToken().Assert(ACLSection.Wiki, ixWiki, ACLPermission.Write);
		}

		[ProxyRequireNone]
		public bool CanReadWikiPages(int? ixPerson = null)
		{
			return __Global.__Current.PersonHasPermission(ixPerson ?? __Global.__Current.GetPersonID(), ixWiki, ACLSection.Wiki, ACLPermission.Read);
		}

		[ProxyRequireNone]
		public bool CanWriteWikiPages(int? ixPerson = null)
		{
			return __Global.__Current.PersonHasPermission(ixPerson ?? __Global.__Current.GetPersonID(), ixWiki, ACLSection.Wiki, ACLPermission.Write);
		}

		/// <summary>The wikis, not deleted, that the logged-on user may read.</summary>
		internal int CountReadable()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Wiki WHERE fDeleted = 0 AND ixWiki IN (" + __Global.__Current.SQLUsersWikis(ACLPermission.Read) + ")");
			return cmd.ExecuteScalarInt32(0);
		}

		// -------------------------------------------------------------
		// Loading and lists
		// -------------------------------------------------------------
		internal bool LoadByName(string sWiki)
		{
			CSelectQuery query = GetSelectQuery();
			RecordSet rs = null;
			query.AddWhere("Wiki.sWiki = @sWiki AND Wiki.fDeleted = 0");
			query.SetParamString("sWiki", sWiki);
			query.AddOrderBy("Wiki.ixWiki");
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

		private CSelectQuery ListQuery(bool fIncludeDeleted, string sOrderBy, string sConditions, CNamedQueryParam[] rgNamedParams, int? cLimit)
		{
			CSelectQuery query = GetSelectQuery();
			query.AddWhere("Wiki.ixWiki IN (" + __Global.__Current.SQLUsersWikis(ACLPermission.Read) + ")");
			if (!fIncludeDeleted) query.AddWhere("Wiki.fDeleted = 0");
			if (!string.IsNullOrEmpty(sConditions)) query.DontValidate(() => query.AddWhere(sConditions));
			if (!string.IsNullOrEmpty(sOrderBy)) query.DontValidate(() => query.AddOrderBy(sOrderBy));
			if ((cLimit ?? -1) > 0) query.Limit = cLimit.Value;
			if (rgNamedParams != null)
			{
				foreach (CNamedQueryParam param in rgNamedParams) query.SetParam(param);
			}
			return query;
		}

		/// <summary>
		/// Lists the wikis the logged-on user may read (deleted ones only with fIncludeDeleted)
		/// that match sConditions, for stepping through with MoveNext.
		/// </summary>
		internal bool ListNow(bool? fIncludeDeleted = null, string sOrderBy = null, string sConditions = null, CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)
		{
			return List(ListQuery(fIncludeDeleted ?? false, sOrderBy, sConditions, rgNamedParams, cLimit));
		}

		internal static ArrayList ListArray(string sConditions = null, string sOrderBy = null, bool? fIncludeDeleted = null)
		{
			return ListRecords(new CWiki().ListQuery(fIncludeDeleted ?? false, sOrderBy, sConditions, null, null), () => new CWiki());
		}

		/// <summary>The wiki's pages (fExcludeNoContentArticles: only those with a body).</summary>
		[ProxyRequireRead]
		public int GetArticleCount(bool fExcludeNoContentArticles)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM WikiPage WHERE ixWiki = ?" + (fExcludeNoContentArticles ? " AND " + __Global.__Current.GetSqlStringLengthClause("sBody") + " > 0" : ""), "I");
			cmd.SetParam(1, ixWiki);
			return cmd.ExecuteScalarInt32(0);
		}

		[ProxyRequireRead]
		public string URL()
		{
			return "default.asp?W" + Conversion.CStr(ixWikiPageRoot);
		}

		/// <summary>The feed of the wiki's recent changes.</summary>
		internal string URLRecentChanges()
		{
			return "default.asp?pg=pgRss&ixWiki=" + Conversion.CStr(ixWiki);
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>Another wiki not deleted has this name.</summary>
		private bool NameTaken()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Wiki WHERE sWiki = ? AND ixWiki <> ? AND fDeleted = 0", "SI");
			cmd.SetParam(1, sWiki);
			cmd.SetParam(2, ixWiki);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		/// <summary>
		/// Saves the wiki; a new one also gets its root page, headed with the wiki's name. A name
		/// IsValidWikiName refuses, or one another wiki has, is refused with errName set.
		/// </summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			CWikiPage pageRoot;
			sWiki = Strings.Trim(sWiki ?? "");
			if (sWiki.Length > 128 || !fDeleted && !__Global.__Current.IsValidWikiName(sWiki))
			{
				__Global.__Current.errName = __Global.__Current.FB_WIKI_TOPLEVEL_DUPLICATE_NAME;
				return false;
			}
			if (!fDeleted && NameTaken())
			{
				__Global.__Current.errName = __Global.__Current.FB_WIKI_TOPLEVEL_DUPLICATE_NAME;
				return false;
			}
			SaveRow();
			if (ixWikiPageRoot < 1)
			{
				pageRoot = new CWikiPage();
				pageRoot.ixWiki = ixWiki;
				pageRoot.sHeadline = sWiki;
				pageRoot.CommitNoRevision();
				ixWikiPageRoot = pageRoot.ixWikiPage;
				SaveColumn("ixWikiPageRoot");
			}
			return true;
		}

		[ProxyRequireWrite]
		public bool Delete()
		{
			m_fDeleted = true;
			return Commit();
		}

		/// <summary>Restores the wiki; refused (errName) when another wiki has taken its name.</summary>
		[ProxyRequireWrite]
		public bool Undelete()
		{
			if (NameTaken())
			{
				__Global.__Current.errName = __Global.__Current.FB_WIKI_TOPLEVEL_DUPLICATE_NAME;
				return false;
			}
			m_fDeleted = false;
			return Commit();
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CWiki GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CWiki WrapWithProxy(CWiki wiki)
		{
			return new Plugins.Entity.CWiki(wiki, wiki.IsReadable(), wiki.IsWritable(), null);
		}
	}
}
