/*
 * Serves RSS 2.0 or Atom 0.3 feeds over the HTTP response. Rss writes the XML declaration and then
 * picks one handler from the request parameters. Each handler checks read access and may fall back
 * to RSSCheckLogIn, which writes a complete logon feed itself when login fails, so the handler
 * only has to return. Output is built by StartFeed, FeedEntry and EndFeed, which must run in that
 * order with the same bAtom flag. WrapAsFeed bundles the three calls around a content callback and
 * uses Atom when the feed parameter equals "atom".
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	internal partial class __Global : GlobalBase
	{

		/// <summary>
		/// Text written into feeds. FB_EDITED_BY and FB_TAG_HISTORY_FOR are templates filled with
		/// one value through Swap1.
		/// </summary>
		public string FB_EDITED_BY;

		/// <summary>
		/// Put in front of the wiki page id to form each wiki entry's RSS category.
		/// </summary>
		public string FB_RSS_CATEGORY_WIKI_PREFIX;

		public string FB_RSS_DESCRIPTION;

		/// <summary>
		/// Sent through SendErrorFeed when a handler finds its required id parameter empty.
		/// </summary>
		public string FB_RSS_ERROR_ARGS;

		/// <summary>
		/// Passed to InsertURL with the logon page URL to form the description of the logon entry.
		/// </summary>
		public string FB_RSS_LOG_ON;

		/// <summary>
		/// Added after " - " to the logon entry title only when submitted credentials were
		/// rejected.
		/// </summary>
		public string FB_RSS_UNABLE_TO_LOG_ON;

		public string FB_TAG_HISTORY_FOR;

		/// <summary>
		/// Writes errMain and errText inside a red, bold div only when errMain is not empty, then
		/// clears both so a second call writes nothing until a new error is set.
		/// </summary>
		internal void ForceError()
		{
			if (!(errMain=="")) {
				Response.Write("\r\n\t\t<div style=\"color:red; font-weight:bold\">");
				Response.Write(errMain);
				Response.Write("<br><br>");
				Response.Write(errText);
				Response.Write("</div>\r\n\t\t");
				errMain = "";
				errText = "";
			}
		}

		internal void forceError_was()
		{
		}

		/// <summary>
		/// Only the first matching branch runs. A request that carries both ixDiscussGroup and
		/// ixWikiPage gets the discussion feed, and a request with none of the tested parameters
		/// falls through to the bug feed.
		/// </summary>
		internal void Rss()
		{
			string sOut = null;
			Response.Clear();
			Response.ExpiresAbsolute = new DateTime(629218764000000000, DateTimeKind.Local);
			Response.ContentType = "text/xml; charset=utf-8";
			sOut = GetSBugs("ixBug");
			// The XML declaration is written once here, so StartFeed and the handlers never write
			// their own.
			Response.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
			// A parameter counts as present when the length of IntRequest's result is above zero.
			if (Wasabi.Runtime.Strings.Len(IntRequest("ixDiscussGroup", null)) > 0) {
				RssForDiscuss(IntRequest("ixDiscussGroup", null));
			}
			else if ((Wasabi.Runtime.Strings.Len(this.Request["searchFor"]) > 0) || (Wasabi.Runtime.Strings.Len(IntRequest("ixFilter", null)) > 0) || (BoolRequest("fUnsavedFilter"))) {
				RssForFilterOrSearch();
			}
			else if (Wasabi.Runtime.Strings.Len(IntRequest("ixWikiPage", null)) > 0) {
				RssForWikiPage();
			}
			else if (Wasabi.Runtime.Strings.Len(IntRequest("ixTag", null)) > 0) {
				RssForTagHistory();
			}
			else 
				RssForBug();
			// Ends the response once the chosen handler has written its output.
			Response.End();
		}

		/// <summary>
		/// The Atom branch ignores sCategory and the enclosure arguments and writes all three
		/// dates. The RSS branch writes only dtModified, as pubDate. sUrl, sAuthor and sID are
		/// written unescaped, which is why the wiki links below already contain &amp;amp;. Titles
		/// have &amp;nbsp; turned into spaces and go through WriteStripBelow32.
		/// </summary>
		internal void FeedEntry(bool bAtom, string sTitle, string sUrl, string sDesc, string sAuthor, string sCategory, string sID, DateTime dtIssue, DateTime dtModified, DateTime dtCreated, string sEnclosureURL, string sEnclosureLength, string sEnclosureType)
		{
			string[] enclosureURLs = new string[0];
			string[] enclosureLengths = new string[0];
			string[] enclosureTypes = new string[0];
			int i = 0;
			int to = 0;
			int by = 0;
			if (bAtom) {
				Response.Write("\r\n\t\t<entry>\r\n\t\t\t<title>");
				WriteStripBelow32(Wasabi.Runtime.Strings.Replace(sTitle, "&nbsp;", " ", null, null, null));
				Response.Write("</title>\r\n\t\t\t<link rel=\"alternate\" type=\"text/html\" href=\"");
				Response.Write(sUrl);
				Response.Write("\" />\r\n\t\t\t<content type=\"text/html\"><![CDATA[");
				WriteStripBelow32(sDesc);
				Response.Write("]]></content>\r\n\t\t\t<author><name>");
				Response.Write(sAuthor);
				Response.Write("</name></author>\r\n\t\t\t<id>");
				Response.Write(sID);
				Response.Write("</id>\r\n\t\t\t<issued>");
				Response.Write(GetUniversalDate(dtIssue));
				Response.Write("</issued>\r\n\t\t\t<modified>");
				Response.Write(GetUniversalDate(dtModified));
				Response.Write("</modified>\r\n\t\t\t<created>");
				Response.Write(GetUniversalDate(dtCreated));
				Response.Write("</created>\r\n\t\t</entry>\r\n\t");
			}
			else {
				Response.Write("\r\n\t\t<item>\r\n\t\t\t<title>");
				WriteStripBelow32(Wasabi.Runtime.Strings.Replace(sTitle, "&nbsp;", " ", null, null, null));
				Response.Write("</title>\r\n\t\t\t<link>");
				Response.Write(sUrl);
				Response.Write("</link>\r\n\t\t\t<description><![CDATA[");
				WriteStripBelow32(sDesc);
				Response.Write("]]></description>\r\n\t\t\t<author>");
				Response.Write(sAuthor);
				Response.Write("</author>\r\n\t\t\t<category>");
				Response.Write(sCategory);
				Response.Write("</category>\r\n\t\t\t<guid>");
				Response.Write(sID);
				Response.Write("</guid>\r\n\t\t\t<pubDate>");
				Response.Write(GetRFC822Date(dtModified));
				Response.Write("</pubDate>\t\r\n\t\t\t");
				if (Wasabi.Runtime.Strings.Len(sEnclosureURL) > 0) {
					// Enclosures arrive as three parallel newline-separated lists. For example,
					// URLs "a\nb", lengths "10\n20" and types "x\ny" give two enclosure elements,
					// (a,10,x) and (b,20,y). The lengths and types lists need at least as many
					// entries as the URL list, or the indexing below fails.
					enclosureURLs = Wasabi.Runtime.Strings.Split(sEnclosureURL, Wasabi.Runtime.Strings.vbLf, null, null);
					enclosureLengths = Wasabi.Runtime.Strings.Split(sEnclosureLength, Wasabi.Runtime.Strings.vbLf, null, null);
					enclosureTypes = Wasabi.Runtime.Strings.Split(sEnclosureType, Wasabi.Runtime.Strings.vbLf, null, null);
					i = 0;
					to = getCount(enclosureURLs) - 1;
					by = 1;
					for (; i <= to; i += by) {
						// Empty URL slots are skipped, so a trailing newline does not produce an
						// empty enclosure.
						if (Wasabi.Runtime.Strings.Len(enclosureURLs[i]) > 0) {
							this.Response.Write("\r\n\t\t\t\t\t\t\t<enclosure url=\"");
							Response.Write(enclosureURLs[i]);
							Response.Write("\"\r\n\t\t\t\t\t\t\t\t\tlength=\"");
							Response.Write(enclosureLengths[i]);
							Response.Write("\"\r\n\t\t\t\t\t\t\t\t\ttype=\"");
							Response.Write(enclosureTypes[i]);
							Response.Write("\" />\r\n\t\t\t\t\t\t\t");
						}
					}
				}

				Response.Write("\r\n\t\t</item>\r\n\t");
			}

		}

		/// <summary>
		/// Closes only what StartFeed opened for the same bAtom value.
		/// </summary>
		internal void EndFeed(bool bAtom)
		{
			if (bAtom) {
				Response.Write("\r\n\t\t</feed>\r\n\t\t");
			}
			else 
				Response.Write("\r\n\t\t\t</channel>\r\n\t\t</rss>\r\n\t\t");
		}

		/// <summary>
		/// Login is tried in this order: an existing session, then sEmail or sPassword from the
		/// request, then a ticket. The ticket is tried only when fCheckTicket is true and the user
		/// is still not logged on. A missing argument is treated as false.
		/// </summary>
		internal bool RSSCheckLogIn([System.Runtime.InteropServices.Optional] bool? fCheckTicket)
		{
			string sReason = null;
			bool fLoggedOn = false;
			CBug bugForTicket = null;
			bool fFormWasSubmitted;
			if (!fCheckTicket.HasValue) {
				fCheckTicket = false;
			}

			fLoggedOn = false;
			fFormWasSubmitted = false;
			if (IsAnyUser()) {
				fLoggedOn = true;
			}

			sReason = "";
			// A value in either field starts a login attempt. It uses LDAP when the configured
			// auth type is LDAP and name and password otherwise, and the security token is
			// refreshed after each successful login.
			if ((Wasabi.Runtime.Strings.Len(this.Request["sEmail"]) > 0) || (Wasabi.Runtime.Strings.Len(this.Request["sPassword"]) > 0)) {
				fFormWasSubmitted = false;
				if (IsLDAPAuthType(this.g_config.iAuthType)) {
					fLoggedOn = CPersonList.LogonLDAP(this.Request["sEmail"], this.Request["sPassword"], true);
					if (fLoggedOn) {
						RefreshSecurityToken();
					}

				}
				else if (CPersonList.LogonWithName(this.Request["sEmail"], this.Request["sPassword"], true, ref fFormWasSubmitted, false)) {
					fLoggedOn = true;
					if (fLoggedOn) {
						RefreshSecurityToken();
					}

				}
				else 
					sReason = " - " + FB_RSS_UNABLE_TO_LOG_ON;
			}

			// Allow access by ticket if that's what we're calling for and the user isn't logged on.
			if (!fLoggedOn && fCheckTicket.Value) {
				if (Wasabi.Runtime.Strings.Len(this.Request["sTicket"]) > 0) {
					bugForTicket = new CBug();
					// Whether the ticket loads a case decides access here. The loaded case itself
					// is not used again.
					fLoggedOn = bugForTicket.LoadFromTicket(this.Request["sTicket"]);
				}
			}

			// On failure this writes a whole one-entry feed that points to the logon page, in the
			// format the request asked for. Callers must not write anything more.
			if (fLoggedOn==false) {
				StartFeed(Request["feed"]=="atom", FB_RSS_TITLE, GetURLPrefix()+"/default.asp?pg=pgLogon");
				// The entry id gets a value from GetUniqueID, so each logon entry can carry its
				// own guid.
				FeedEntry(Request["feed"]=="atom", FB_LOG_ON+sReason, GetURLPrefix()+"/default.asp?pg=pgLogon", InsertURL(FB_RSS_LOG_ON, GetURLPrefix()+"/default.asp?pg=pgLogon"), "feed@tracker.example", FB_LOG_ON, GetURLPrefix()+"/default.asp?unique="+GetUniqueID(3), Dates.UTCNow(), Dates.UTCNow(), Dates.UTCNow(), "", "", "");
				EndFeed(Request["feed"]=="atom");
			}

			return fLoggedOn;
		}

		/// <summary>
		/// The feed holds a single entry with an empty link, and the message is used for both its
		/// description and its category. The entry is always built in RSS form.
		/// </summary>
		internal void SendErrorFeed(string sError)
		{
			WrapAsFeed(FB_RSS_TITLE, new Sub(() =>FeedEntry(false, "Error", "", sError, "", sError, "", Dates.UTCNow(), Dates.UTCNow(), Dates.UTCNow(), "", "", "")));
		}

		/// <summary>
		/// If the group fails to load, nothing is written after the XML declaration. CanRead is
		/// checked again after login because logging on can change the result. If login succeeds
		/// and the group is still unreadable, the callback does not run and the body stays empty.
		/// </summary>
		internal void CheckThenDelegateDiscussRSS(int ixDiscussGroup, Sub<int> fxnDiscussRSS)
		{
			CDiscussGroup group = null;
			group = new CDiscussGroup();
			if (group.Load(ixDiscussGroup, null)==false) {
				return;
			}

			if (group.CanRead()==false) {
				if (RSSCheckLogIn()==false) {
					return;
				}

			}

			if (group.CanRead()) {
				fxnDiscussRSS.Invoke(ixDiscussGroup);
			}

		}

		/// <summary>
		/// Feed of the group through the DiscussRSS callback, which is called only after the read
		/// check passes.
		/// </summary>
		internal void RssForDiscuss(int ixDiscussGroup)
		{
			CheckThenDelegateDiscussRSS(ixDiscussGroup, new Sub<int>(DiscussRSS));
		}

		/// <summary>
		/// Same access check as RssForDiscuss, but the content comes from DiscussRSSContents.
		/// </summary>
		internal void RssForDiscussContents(int ixDiscussGroup)
		{
			CheckThenDelegateDiscussRSS(ixDiscussGroup, new Sub<int>(DiscussRSSContents));
		}

		internal void StartFeed(bool bAtom, string sTitle, string sUrl)
		{
			if (bAtom) {
				Response.Write("\r\n\t\t<feed version=\"0.3\">\r\n\t\t\t<title>");
				WriteStripBelow32(UnicodeClean(Wasabi.Runtime.Strings.Replace(sTitle, "&nbsp;", " ", null, null, null)));
				Response.Write("</title>\r\n\t\t\t<link rel=\"alternate\" type=\"text/html\" href=\"");
				Response.Write(sUrl);
				Response.Write("\" />\r\n\t\t");
			}
			else {
				Response.Write("\r\n\t\t<rss version=\"2.0\">\r\n\t\t\t<channel>\r\n\t\t\t\t<title>");
				WriteStripBelow32(UnicodeClean(Wasabi.Runtime.Strings.Replace(sTitle, "&nbsp;", " ", null, null, null)));
				Response.Write("</title>\r\n\t\t\t\t<link>");
				Response.Write(UnicodeClean(sUrl));
				Response.Write("</link>\r\n\t\t\t\t<description>");
				Response.Write(FB_RSS_DESCRIPTION);
				Response.Write("</description>\r\n\t\t\t\t<language>en-us</language>\r\n\t\t\t\t<copyright>Copyright 2000-2004 ObdaLor Software</copyright>\r\n\t\t");
			}

		}

		/// <summary>
		/// Needs a login with no ticket fallback. If the tag fails to load, the method returns
		/// after RSSCheckLogIn without writing a feed. The entries are written by the callback
		/// built from this object and the loaded tag.
		/// </summary>
		internal void RssForTagHistory()
		{
			CTag tag = null;
			if (RSSCheckLogIn()==false) {
				return;
			}

			tag = new CTag();
			if (tag.Load(IntRequest("ixTag", null))==false) {
				return;
			}

			if (Wasabi.Runtime.Strings.Len(IntRequest("ixTag", null)) == 0) {
				SendErrorFeed(FB_RSS_ERROR_ARGS);
			}
			else
WrapAsFeed(Swap1(FB_TAG_HISTORY_FOR, UnicodeClean(tag.sTag)), new Lambda_RssForTagHistory_82().__Create(this, tag));
		}

		/// <summary>
		/// The feed link is always just the site prefix, whatever the content.
		/// </summary>
		internal void WrapAsFeed(string sName, Sub fxnFeedContent)
		{
			StartFeed(Request["feed"]=="atom", sName, GetURLPrefix());
			fxnFeedContent.Invoke();
			EndFeed(Request["feed"]=="atom");
		}

		/// <summary>
		/// Returns null in three cases: the page does not load, the page is unreadable and login
		/// fails (the logon feed is already written), or the page is still unreadable after login
		/// (nothing is written).
		/// </summary>
		internal CWikiPage GetWikiPageForRSS(int ixWikiPage)
		{
			CWikiPage wp = null;
			wp = new CWikiPage();
			if (wp.Load(ixWikiPage, null, null, null)==false) {
				return null;
			}

			if (wp.CanRead()==false) {
				if (RSSCheckLogIn()==false) {
					return null;
				}

			}

			if (wp.CanRead()==false) {
				return null;
			}

			return wp;
		}

		/// <summary>
		/// One entry per revision, newest first because of the nRevision DESC ordering. Revision
		/// 1's date becomes the created date of every entry, the revision's own date is the
		/// modified date, and the issue date is the current time.
		/// </summary>
		internal void RssForWikiPage()
		{
			CWikiPage wp = null;
			if (Wasabi.Runtime.Strings.Len(IntRequest("ixWikiPage", null)) == 0) {
				SendErrorFeed(FB_RSS_ERROR_ARGS);
			}
			else {
				wp = GetWikiPageForRSS(IntRequest("ixWikiPage", null));
				if (wp == null) {
					return;
				}

				WrapAsFeed(UnicodeClean(wp.sHeadline), new Sub(() =>
				{
					CRevision initialRev = new CRevision();
					initialRev.LoadByNRevision(wp.ixWikiPage, 1, null);
					bool fCanWrite = wp.CanWrite();
					CRevision rev = new CRevision();
					rev.ListNow("Revision.nRevision DESC", "Revision.ixWikiPage = @ixWikiPage", new CNamedQueryParam[] { new CNamedQueryParam("ixWikiPage", wp.ixWikiPage, "I") });
					while (rev.MoveNext()) {
						// Don't create a link for a "out-of-permission" wiki page.
						string sLink = GetURLPrefix() + "/default.asp?pg=pgWikiDiff&amp;ixWikiPage=" + wp.ixWikiPage + "&amp;nRevision1=" + rev.nRevision;
						string sRealLink=null;
						// Users who can write get the diff link. Others get the short page link.
						// The diff link is still used as each entry's id, so ids stay unique per
						// revision.
						if (fCanWrite) {
							sRealLink = sLink;
						}
						else {
							sRealLink = GetURLPrefix() + "/?W" + wp.ixWikiPage;
						}

						string sEditedBy = HtmlParser.HtmlParser.ExtractText(rev.PrettyEditor);
						// The description reads as the filled FB_EDITED_BY text, followed by ": "
						// and the revision comment when one exists.
						string sComment = Swap1(FB_EDITED_BY, UnicodeClean(sEditedBy));
						if (Wasabi.Runtime.Strings.Len(rev.sComment) > 0) {
							sComment = sComment+": "+UnicodeClean(rev.sComment);
						}

						FeedEntry(Request["feed"]=="atom", XmlEscapeForSerializationValue(rev.sTitle), sRealLink, sComment, XmlEscapeForSerializationValue(sEditedBy), FB_RSS_CATEGORY_WIKI_PREFIX + wp.ixWikiPage, sLink, Dates.UTCNow(), rev.dt, initialRev.dt, "", "", "");
					}
				}));
			}

		}

		/// <summary>
		/// Writes the same revision entries as RssForWikiPage but no feed header or footer, so the
		/// caller must have called StartFeed and must call EndFeed.
		/// </summary>
		internal void RssForWikiPageContents(int ixWikiPage)
		{
			CWikiPage wp = null;
			CRevision initialRev = null;
			bool fCanWrite = false;
			CRevision rev = null;
			string sLink = null;
			string sRealLink = null;
			string sEditedBy = null;
			string sComment = null;
			wp = GetWikiPageForRSS(ixWikiPage);
			if (wp == null) {
				return;
			}

			initialRev = new CRevision();
			initialRev.LoadByNRevision(wp.ixWikiPage, 1, null);
			fCanWrite = wp.CanWrite();
			rev = new CRevision();
			rev.ListNow("Revision.nRevision DESC", "Revision.ixWikiPage = @ixWikiPage", new CNamedQueryParam[] { new CNamedQueryParam("ixWikiPage", wp.ixWikiPage, "I") });
			while (rev.MoveNext()) {
				// Don't create a link for a "out-of-permission" wiki page.
				sLink = this.GetURLPrefix()+"/default.asp?pg=pgWikiDiff&amp;ixWikiPage="+wp.ixWikiPage+"&amp;nRevision1="+rev.nRevision;
				if (fCanWrite) {
					sRealLink = sLink;
				}
				else {
					sRealLink = this.GetURLPrefix()+"/?W"+wp.ixWikiPage;
				}

				sEditedBy = HtmlParser.HtmlParser.ExtractText(rev.PrettyEditor);
				sComment = Swap1(FB_EDITED_BY, UnicodeClean(sEditedBy));
				if (Wasabi.Runtime.Strings.Len(rev.sComment) > 0) {
					sComment = sComment+": "+UnicodeClean(rev.sComment);
				}

				FeedEntry((this.Request["feed"] == "atom"), this.XmlEscapeForSerializationValue(rev.sTitle), sRealLink, sComment, this.XmlEscapeForSerializationValue(sEditedBy), (FB_RSS_CATEGORY_WIKI_PREFIX + wp.ixWikiPage), sLink, Dates.UTCNow(), rev.dt, initialRev.dt, "", "", "");
			}
		}

		/// <summary>
		/// Accepts a ticket in place of a login. Access comes from project read rights for normal
		/// users or project community access for community users. If neither grants access, a
		/// ticket in the request can. When both user checks apply, the community result overwrites
		/// the normal one.
		/// </summary>
		internal void RssForBug()
		{
			CBug bug = null;
			CPerson person = null;
			CBugEvent curBugEvent = null;
			CBugEventList curEvents = null;
			string sText = null;
			string sEmailLine = null;
			string sLink = null;
			bool fViewingAllowed = false;
			bool fValidBug = false;
			string sTitle = null;
			if (RSSCheckLogIn(true)==false) {
				return;
			}

			if (Wasabi.Runtime.Strings.Len(IntRequest("ixBug", null)) == 0) {
				SendErrorFeed(FB_RSS_ERROR_ARGS);
			}
			else {
				bug = new CBug();
				person = new CPerson();
				curBugEvent = new CBugEvent();
				curEvents = new CBugEventList();
				fViewingAllowed = false;
				// The ixBug value from IntRequest is converted to a string for Load.
				fValidBug = bug.Load(Wasabi.Runtime.Conversion.CStr(IntRequest("ixBug", null)));
				sTitle=FB_RSS_TITLE;
				if (fValidBug)
				{
					if (IsNormalUser())
					{
						fViewingAllowed=GetMe().CanRead(ACLSection.Project, bug.ixProject);
					}
					if (IsCommunityUser())
					{
						fViewingAllowed=CProject.GetProject(bug.ixProject).AllowCommunityAccess(GetPersonID(), 1);
					}
					if (fViewingAllowed==false)
					{
						fViewingAllowed=bug.LoadFromTicket(this.Request["sTicket"]);
					}

					if (fViewingAllowed)
					{
						// The case title is shown only when viewing is allowed. Otherwise the feed
						// keeps the generic FB_RSS_TITLE.
						sTitle=FB_CASE+" "+Wasabi.Runtime.Conversion.CStr(bug.ixBug)+": "+UnicodeClean (bug.sTitle);
					}
				}

				WrapAsFeed(sTitle, new Sub(() =>
				{
					// A missing case and a forbidden case both get the same single invalid-case
					// entry, so the feed does not show which one applies.
					if (fValidBug && fViewingAllowed) {
						new Lambda_RssForBug_84().__Create(this, fValidBug, fViewingAllowed, curEvents, bug, "", "", "", curBugEvent, person).Invoke();
					} else {
						FeedEntry(Request["feed"] == "atom", UnicodeClean(FB_CASE + " " + IntRequest("ixBug", null) + ": <" + this.FB_INVALID_CASE + ">"), "", "", "", "", GetURLPrefix() + "/default.asp?e3", Dates.UTCNow(), Dates.UTCNow(), Dates.UTCNow(), "", "", "");
					}
				}));
			}
		}

		internal void RssForFilterOrSearch()
		{
			bool fFilterSpecified = false;
			bool fSearchingFor = false;
			int count = 0;
			CBugList list = null;
			string sFilterName = null;
			string sLink = null;
			string idList = null;
			RecordSet rs = null;
			object searchHits = null;
			BugOutlineMode mode = BugOutlineMode.Flat;
			CBugOutline outline = null;
			object[] curResultsIn = null;
			CFilter filter = null;
			CFullTextIndexer indexer = null;
			if (RSSCheckLogIn()==false) {
				return;
			}

			fFilterSpecified = !(Wasabi.Runtime.Strings.Len(this.IntRequest("ixFilter", null))==0);
			fSearchingFor = !(Wasabi.Runtime.Strings.Len(this.Request["searchFor"])==0);
			count = 0;
			list = new CBugList();
			sFilterName = "";
			sLink = "";
			idList = "";
			mode = BugOutlineMode.Flat;
			if (fSearchingFor) {
				// All three hit sets are fetched, but only the bug hits at index 0 feed the list.
				// When there are no bug hits, "-1" is used as the id list.
				curResultsIn = new object[] {GetSearchHits(0, count, false, __Global.SEARCH_TYPE_BUG), GetSearchHits(0, count, false, __Global.SEARCH_TYPE_WIKIPAGE), GetSearchHits(0, count, false, __Global.SEARCH_TYPE_DISCUSSTOPIC)};
				// An outline axis in the parsed query switches the output from a flat list to a
				// hierarchy.
				if (QueryParser().HasAxis("outline")) {
					mode = BugOutlineMode.Hierarchy;
				}
				idList = curResultsIn[0] == null ? "-1" : Wasabi.Runtime.Dynamic.Invoke<string>("method", curResultsIn[0], "GetIndexListAsString", new object[] {int.MaxValue});
				rs = list.QueryIn(idList).GetCommand().Execute();
				outline = new CBugOutline(mode);
				outline.LoadFromRS(rs, idList);
				sLink = GetURLPrefix()+"/default.asp?pg=pgList"+SearchString();
			}
			else {
				outline = new CBugOutline(mode);
				filter = new CFilter();
				// Uses the saved filter when ixFilter is given. Otherwise the filter is built from
				// the request parameters.
				if (fFilterSpecified) {
					filter.Load(IntRequest("ixFilter", null));
				}
				else
					filter.LoadFromRequest();
				// A search filter goes through the full-text indexer and then QueryIn. Any other
				// filter is run directly by FilterListNow.
				if (filter.IsSearchFilter()) {
					indexer = new CFullTextIndexer();
					searchHits = indexer.FilterNow(filter, false, 0);
					// Then filter out all of the non-bugs
					idList = Wasabi.Runtime.Dynamic.Invoke<string>("method", searchHits, "GetIndexListAsString", new object[] {int.MaxValue});
					rs = list.QueryIn(idList).GetCommand().Execute();
					outline.LoadFromRS(rs, idList);
				}
				else {
					rs = list.FilterListNow(filter, true);
					outline.LoadFromRS(rs);
				}

				sFilterName = filter.sFilterName;
				sLink = this.GetURLPrefix()+"/default.asp?pg=pgList&amp;pre=preLoadFilter&amp;ixFilter="+IntRequest("ixFilter", null);
			}

			// The record set is closed before the feed is written. By this point the outline has
			// already loaded every row it needs.
			CloseRS(ref rs);
			// The search path never sets a name, so a search feed always falls back to
			// FB_RSS_TITLE.
			if (Wasabi.Runtime.Strings.Len(sFilterName) == 0) {
				sFilterName = FB_RSS_TITLE;
			}

			this.WrapAsFeed(sFilterName, new Sub(delegate()
			{
				// If they're running a real search, we don't ever want to give out more than CIndexerInterop.knMaxBugFeedResults
				if (fSearchingFor && (Wasabi.Runtime.Dynamic.Invoke<int>("property", curResultsIn[0], "Count", new object[0]) > CIndexerInterop.knMaxBugFeedResults)) {
					// Only show that many bugs
					outline.ExceedsLimit(CIndexerInterop.knMaxBugFeedResults);
				}

				// Writes the entries from the loaded outline after any limit has been applied.
				new Lambda_RssForFilterOrSearch_85().__Create(this, null, outline).Invoke();
			}));
		}

		internal void rss2_was()
		{
		}

		/// <summary>
		/// Returns "inline" when ContentTypeIsInline accepts the type and "attachment" otherwise.
		/// </summary>
		internal string GetDisposition(string sContentType)
		{
			string sRetVal = null;
			sRetVal = "attachment";
			if (ContentTypeIsInline(sContentType)) {
				sRetVal = "inline";
			}

			return sRetVal;
		}

		internal void ContentDispositionHeader(string sContentType, string sFileName)
		{
			// Only for Internet Explorer is the file name URL-encoded before it goes into the
			// quoted filename value.
			Response.Addheader(__Global.msgContentDisposition, GetDisposition(sContentType)+"; filename=\""+(IsIE()?Url.UrlEncode(sFileName):sFileName)+"\"");
		}
	}
}
