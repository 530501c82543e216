/*
 * Writes a discussion group's pages as HTML straight into the response. The pages are the current
 * topic list, optionally narrowed to one month, the archive of months with their post counts, one
 * full thread, and an RSS 2.0 feed. One more method wraps a single comment in XML elements. Page
 * methods start with DiscussLayoutBegin. If that refuses, they call DiscussNotAccessible instead
 * and write no page body. On the normal path they finish with DiscussLayoutEnd. Topic rows come
 * from a CDiscussTopic: a List or Load call fills it, then GetNext steps through the rows.
 */
using System;
using System.Web;
using Wasabi.Runtime;
using ObdaLor.Search;
using System.Data.SqlClient;

namespace ObdaLor.DrataRa
{
internal partial class __Global : GlobalBase
{
	/// <summary>
	/// These strings are written straight into the markup. The FB_POST(S)_ ones first go through
	/// InsertIDURL, and the plural forms then go through Swap1 with a count.
	/// </summary>
	public string FB_DISCUSS_ARCHIVE;
	public string FB_EMAIL_SENT;
	public string FB_NEW_TOPIC;
	public string FB_NO_TOPICS;
	public string FB_OTHER_RECENT_TOPICS;
	public string FB_POST_AUTO_DELETED;
	public string FB_POST_HELD_FOR_APPROVAL;
	public string FB_POSTS_AUTO_DELETED;
	public string FB_POSTS_HELD_FOR_APPROVAL;
	public string FB_REPLY_TO_THIS_TOPIC;
	public string FB_THREAD_ARCHIVED;
	/// <summary>
	/// This value is passed to ListCurrentTopics, ListForRSS and ListThread.
	/// </summary>
	public string g_DiscussCookie;
	/// <summary>
	/// Builds "default.asp?name.group.topic", adding ".replies" and the focus suffix only when
	/// cReplies &gt; -1 and bIncludeCReplies is true. For example, "x", 3, 17, 5 with no focus
	/// gives "default.asp?x.3.17.5". The focus is never used without the reply count.
	/// </summary>
	internal string DiscussThreadURL(string sURLName,int ixDiscussGroup,int ixDiscussTopic,int? cReplies = null,int? ixTopicFocus = null,bool? bIncludeCReplies = null)
	{
		string DiscussThreadURL = "";
		// The value -1 means "omit": a null cReplies or ixTopicFocus becomes -1, so that part of
		// the URL is skipped.
		if(cReplies == null)	 cReplies = -1;
		if(ixTopicFocus == null)	 ixTopicFocus = -1;
		if(bIncludeCReplies == null)	 bIncludeCReplies = true;
		cReplies = Conversion.CLng(cReplies.Value);
		DiscussThreadURL = "default.asp?" + sURLName + "." + ixDiscussGroup + "." + ixDiscussTopic + ((cReplies > -1 && bIncludeCReplies.Value) ? "." + cReplies + (((ixTopicFocus .Value > -1) ? GetSTopicFocus(ixTopicFocus.Value) : "")) : "");
		return DiscussThreadURL;
	}
	
	/// <summary>
	/// Lists a group's current topics and adds moderation notes for admins. It ends with links to
	/// start a new topic and to open the archive.
	/// </summary>
	internal void DiscussTopics(int ixDiscussGroup)
	{
		int nMonth=0;
		int nYear=0;
		CDiscussTopic d=null;
		int cUnreviewedUndecided=0;
		int cUnreviewedSpam=0;
		bool fHighlightHot=false;
		CDiscussGroup dg;
		
		bool context = ((DiscussLayoutBegin(ixDiscussGroup)));
		if (!context)
		{
			DiscussNotAccessible(ixDiscussGroup);
		}
		else
		{
		StartKBGridSpan();
		nMonth = 0;
		nYear = 0;
		// The month filter comes from the m and y query values, which the archive page's links
		// fill in. It is kept only if both are numeric and in 1-12 and 2000-2999. For example,
		// m=13&y=2010 resets both to 0, which is what ListCurrentTopics gets when there is no
		// filter.
		if (Information.IsNumeric(Request["m"]) && Information.IsNumeric(Request["y"]))
		{
			nMonth = (int)Conversion.CLng(Request["m"]);
			nYear = (int)Conversion.CLng(Request["y"]);
			if (nMonth < 1 || nMonth > 12 || nYear < 2000 || nYear > 2999)
			{
				nMonth = 0;
				nYear = 0;
			}
		}
		
		DiscussionSearchBox();
		
		d = new CDiscussTopic();
		// Sets the spam areas on d first, because the admin counts below read d.ixAreaUndecided
		// and d.ixAreaSpam.
		d.SetSpamAreasByGroup(ixDiscussGroup);
		
		// Only group admins see the held or auto-deleted post counts, and nothing is written when
		// both counts are 0.
		if (IsDiscussGroupAdmin(ixDiscussGroup))
		{
			cUnreviewedUndecided = d.CountUnreviewedPostsInArea(ixDiscussGroup, d.ixAreaUndecided);
			cUnreviewedSpam = d.CountUnreviewedPostsInArea(ixDiscussGroup, d.ixAreaSpam);
			if (cUnreviewedUndecided > 0 || cUnreviewedSpam > 0)
			{
				Response.Write("<div class=\"discussApprovalNotes\">");
				if (cUnreviewedUndecided > 0)
				{
					// A count of 1 uses the singular string. Larger counts use the plural string,
					// with the number put in by Swap1. For example, 4 held posts gives the plural
					// text with "4".
					if (cUnreviewedUndecided == 1)
					{
						Response.Write(InsertIDURL(FB_POST_HELD_FOR_APPROVAL , GetReviewURL(ixDiscussGroup, d.ixAreaUndecided), "idReviewHeldThreads"));
						Response.Write("<br />");
					}
					else
					{
						Response.Write(Swap1(InsertIDURL(FB_POSTS_HELD_FOR_APPROVAL , GetReviewURL(ixDiscussGroup, d.ixAreaUndecided), "idReviewHeldThreads"), Conversion.CStr(cUnreviewedUndecided)));
						Response.Write("<br />");
					}
				}
				if (cUnreviewedSpam > 0)
				{
					if (cUnreviewedSpam == 1)
					{
						Response.Write(InsertIDURL(FB_POST_AUTO_DELETED , GetReviewURL(ixDiscussGroup, d.ixAreaSpam), "idReviewDeletedThreads"));
						Response.Write("<br />");
					}
					else
					{
						Response.Write(Swap1(InsertIDURL(FB_POSTS_AUTO_DELETED , GetReviewURL(ixDiscussGroup, d.ixAreaSpam), "idReviewDeletedThreads"), Conversion.CStr(cUnreviewedSpam)));
						Response.Write("<br />");
					}
				}
				Response.Write("</div>");
			}
		}
		
		Response.Write("<div class=\"discussTopics\" id=\"containerDiscussTopics\">");
		
		// When ListCurrentTopics returns false, only FB_NO_TOPICS is shown. Otherwise the rows go
		// to ShowTopicList with hot-topic highlighting turned on.
		if (!d.ListCurrentTopics(ixDiscussGroup, g_DiscussCookie, GetRemoteAddress(), nMonth, nYear))
		{
			Response.Write(FB_NO_TOPICS);
		}
		else
		{
			fHighlightHot = true;
			ShowTopicList(d, fHighlightHot, true);
		}
		
			Response.Write("</div><div class=\"discussCommands\">\r\n\t\t\t");
			dg = GetReadonlyDiscussGroup(ixDiscussGroup);
			// The new-topic link is shown only when the group can be written to. Its
			// ixDiscussTopicParent=0 marks it as a top-level post. The archive link below is
			// always written.
			if (dg.CanWrite())
			{
				Response.Write("\r\n\t\t\t\t<a href=\"default.asp?pg=pgDiscussPost&amp;ixDiscussTopicParent=0&amp;ixDiscussGroup=");
				Response.Write(ixDiscussGroup);
				Response.Write("\"\r\n\t\t\t\t\tid=\"idNewTopic\" class=\"skinnyButton\">\r\n\t\t\t\t<img src=\"");
				Response.Write(StaticContentUrl("images/New.gif"));
				Response.Write("\" width=\"13\" height=\"14\" border=\"0\" alt=\"");
				Response.Write(FB_ICON_NEW);
				Response.Write("\" />\r\n\t\t\t\t");
				Response.Write(FB_NEW_TOPIC);
				Response.Write("</a>\r\n\t\t\t");
			}
			Response.Write("\r\n\t\t\t\t<a href=\"default.asp?pg=pgDiscussArchive&amp;ixDiscussGroup=");
			Response.Write(ixDiscussGroup);
			Response.Write("\"\r\n\t\t\t\t\tid=\"idOlderTopics\" class=\"skinnyButton\">\r\n\t\t\t\t<img src=\"");
			Response.Write(StaticContentUrl("images/Archive.gif"));
			Response.Write("\" width=\"13\" height=\"14\" border=\"0\" alt=\"");
			Response.Write(FB_ICON_NEW);
			Response.Write("\" />\r\n\t\t\t\t");
			Response.Write(FB_DISCUSS_ARCHIVE);
			Response.Write("</a>\r\n\t\t\t\t<br />&nbsp;");
			Response.Write("\r\n\t\t\t</div>\r\n\t\t\r\n\r\n\t");
		EndKBGridSpan();
		DiscussLayoutEnd();
		}
		
	}
	
	/// <summary>
	/// Writes the RSS 2.0 envelope, with channel pubDate set to the current UTC time in RFC 822
	/// form, and lets DiscussRSSContents add the items. If the group cannot be found, nothing at
	/// all is written.
	/// </summary>
	[ Wasabi.Runtime.CodeGenerator("cacheableglobal","DiscussTopic, DiscussGroup, Person") ] 
	[ Wasabi.Runtime.CodeGenerator("cacheableglobal","DiscussTopic, DiscussGroup, Person") ] 
	[ Wasabi.Runtime.UseAlias() ] 
	[ Wasabi.Runtime.Picture() ] 
	internal void RawDiscussRSS(int ixDiscussGroup)
	{
		CDiscussGroup dg;
		
		dg = GetReadonlyDiscussGroup(ixDiscussGroup);
		if (dg == null)
		{
			return;
		}
		
			Response.Write("\r\n\t\t<rss version=\"2.0\">\r\n\t\t <channel>\r\n\t\t  <title>");
			Response.Write(EncXML(dg.sFullName));
			Response.Write("</title>\r\n\t\t  <link>");
			Response.Write((GetURLPrefix() + "/?" + dg.sURLName));
			Response.Write("</link>\r\n\t\t  <description>");
			Response.Write(EncXML(dg.sTagLineHTML));
			Response.Write("</description>\r\n\t\t  <pubDate>");
			Response.Write(GetRFC822Date(Dates.UTCNow()));
			Response.Write("</pubDate>\r\n\t\t  <generator>Example Software DrataRa ");
			Response.Write(CURRENT_VERSION);
			Response.Write("</generator>\r\n\t");
		// DiscussRSSContents looks the group up again for itself, so it can also be called on its
		// own.
		DiscussRSSContents(ixDiscussGroup);
		Response.Write("\r\n\t\t </channel>\r\n\t\t</rss>\r\n\t");
	}
	/// <summary>
	/// Writes one item for each listed row whose spam state is NonSpam; flagged rows are silently
	/// skipped. The link is the URL prefix, "/" and the thread URL without a reply count.
	/// </summary>
	internal void DiscussRSSContents(int ixDiscussGroup)
	{
		CDiscussGroup dg;
		CDiscussTopic d=null;
		
		dg = GetReadonlyDiscussGroup(ixDiscussGroup);
		if (dg == null)
		{
			return;
		}
		
		d = new CDiscussTopic();
		if (d.ListForRSS( ixDiscussGroup, g_DiscussCookie ))
		{
			while (d.GetNext())
			{
				if (d.nSpamState == SpamState.NonSpam)
				{
					Response.Write("\r\n\t\t\t\t<item>\r\n\t\t\t\t\t<title>");
					Response.Write(EncXML(d.sHeadline));
					Response.Write("</title>\r\n\t\t\t\t\t<link>");
					Response.Write(GetURLPrefix());
					Response.Write("/");
					Response.Write(GetThreadURLNoReplies(dg, d));
					Response.Write("</link>\r\n\t\t\t\t\t<description>");
					// The author name in bold and the post text are XML-encoded together. The post
					// text has already gone through StripBelow32 and link translation. The item
					// description therefore holds escaped HTML.
					Response.Write(EncXML(("<strong>" + d.sFullName + ": </strong>" + TranslateTextIntoLinksImpl(0,StripBelow32(d.sPost),IsNormalUser(),false,false,IsNormalUser(),-1 ))));
					Response.Write("\r\n\t\t\t\t\t</description>\r\n\t\t\t\t\t<pubDate>");
					Response.Write(GetRFC822Date(d.dt));
					Response.Write("</pubDate>\r\n\t\t\t\t</item>\r\n\t\t\t");
				}
			}
		}
	}
	
	/// <summary>
	/// Shows one link per month that ListMonthsForArchive returns. Each link goes back to the
	/// topics page with m and y, which DiscussTopics checks. The link reads as the month name and
	/// year, with the row's count c in grey.
	/// </summary>
	internal void DiscussArchive(int ixDiscussGroup)
	{
		CDiscussTopic d=null;
		
		bool context = ((DiscussLayoutBegin(ixDiscussGroup)));
		if (!context)
		{
			DiscussNotAccessible(ixDiscussGroup);
		}
		else
		{
			Response.Write("\t\r\n\t\t");
			d = new CDiscussTopic();
			// When there are no months, the empty message is written without the grid span. The
			// closing "</div>" below is written in both cases.
			if (!d.ListMonthsForArchive(ixDiscussGroup))
			{
				DiscussionSearchBox();
				Response.Write("<div class=\"discussTopics\">");
				Response.Write(FB_NO_TOPICS);
				Response.Write("</div>");
			}
			else
			{
				StartKBGridSpan();
				
				DiscussionSearchBox();
				
				Response.Write("<div class=\"discussTopics\">");
				while (d.GetNext())
				{
					Response.Write("\r\n\t\t\t\t\t<span>\r\n\t\t\t\t\t<a class=\"discussTopic\" href=\"default.asp?pg=pgDiscussTopics&amp;ixDiscussGroup=");
					Response.Write(ixDiscussGroup);
					Response.Write("&amp;m=");
					Response.Write(d.m);
					Response.Write("&amp;y=");
					Response.Write(d.y);
					Response.Write("\">");
					Response.Write((MonthName(d.m) + " " + d.y));
					Response.Write("</a>\r\n\t\t\t\t\t<span style=\"color:#aaa\"> (");
					Response.Write(d.c);
					Response.Write(")</span>\r\n\t\t\t\t\t</span><br />\r\n\t\t\t\t");
				}
				Response.Write("</div>");
				
				EndKBGridSpan();
			}
			Response.Write("\r\n\t\t</div>\r\n\t");
			DiscussLayoutEnd();
		}
	}
	
	/// <summary>
	/// Loads the thread before starting the layout. If ListThread fails, the group list is shown
	/// instead and the method returns without calling DiscussLayoutBegin.
	/// </summary>
	internal void DiscussThread(int ixDiscussGroup,int ixDiscussTopicParent,bool fEmailSent,bool fReviewMode,int ixDiscussTopicToReview)
	{
		CDiscussTopic d=null;
		string sHeadline=null;
		int cDays=0;
		System.DateTime dtLastPost=new System.DateTime();
		CPerson p=null;
		int ixLastViewedDiscussTopic=0;
		bool fArchived=false;
		CDiscussGroup dg;
		d = new CDiscussTopic();
		if (!d.ListThread(ixDiscussTopicParent, g_DiscussCookie, GetRemoteAddress()))
		{
			DiscussListGroups();
			return;
		}
		
		bool context = ((DiscussLayoutBegin(ixDiscussGroup, ixDiscussTopicParent)));
		if (!context)
		{
			DiscussNotAccessible(ixDiscussGroup);
			return;
		}
		else
		{
		if (fEmailSent)
		{
			Response.Write("\r\n\t\t<div class=\"bugTip\" style=\"width:300px; margin-bottom:1em;\">\r\n\t\t\t");
			Response.Write(FB_EMAIL_SENT);
			Response.Write("\r\n\t\t</div>\t\r\n\t");
		}
		
		Response.Write("\r\n\t<div class=\"discussThread\">\r\n\t");
		sHeadline = null;
		// This day count sets the age at which the thread counts as archived further down.
		cDays = d.GetDaysHomePageForGroup(ixDiscussGroup);
		// The person is loaded only for signed-in users. Anonymous viewers pass an unloaded
		// CPerson to ShowSingleComment.
		p = new CPerson();
		if (IsAnyUser())
		{
			p.Load(GetPersonID());
		}
		ixLastViewedDiscussTopic = 0;
		while (d.GetNext())
		{
			// For non-admins, a spam-flagged row reached while sHeadline is still null ends the
			// page at once. The page is closed without commands, without a view record and without
			// a subscription link.
			if (!IsDiscussGroupAdmin(ixDiscussGroup) && d.nSpamState != SpamState.NonSpam && sHeadline == null)
			{
				Response.Write("\r\n\t\t\t</div>\r\n\t\t");
				
				DiscussLayoutEnd();
				
				return;
			}
			Response.Write("<div id=\"containerDiscussTopic");
			Response.Write(d.ixDiscussTopic);
			Response.Write("\">");
			// sHeadline and dtLastPost are passed by ref. What this call leaves in them is used
			// for the reply link's headline and for the archived check.
			ShowSingleComment( d, p, ixDiscussGroup, ixDiscussTopicParent, fReviewMode, ixDiscussTopicToReview, ref sHeadline, ref dtLastPost );
			
			Response.Write("</div>");
			// Remembers the last row the viewer may see, and RecordView stores it. If no row
			// qualifies, 0 is recorded.
			if (d.nSpamState == SpamState.NonSpam || IsDiscussGroupAdmin(ixDiscussGroup))
			{
				ixLastViewedDiscussTopic = d.ixDiscussTopic;
			}
		}
		// The thread counts as archived when the last post is at or before now minus cDays. With
		// cDays = 30, a post from 31 days ago is archived, and one from 29 days ago is not. If
		// dtLastPost is never set, its default value also counts as archived.
		fArchived = (dtLastPost <= Dates.DateAdd("d" , -cDays , Dates.UTCNow()));
		d.RecordView(GetPersonID(), ixLastViewedDiscussTopic);
		Response.Write("\r\n\t\t<div class=\"discussCommands\">\r\n\r\n\t\t\t");
		if (fArchived)
		{
			Response.Write("\r\n\t\t\t\t\r\n\t\t\t\t<p><i>");
			Response.Write(FB_THREAD_ARCHIVED);
			Response.Write("</i></p>\r\n\t\t\t\r\n\t\t\t");
		}
		Response.Write("\r\n\r\n\t\t\t<a href=\"default.asp?pg=pgDiscussTopics&amp;ixDiscussGroup=");
		Response.Write(ixDiscussGroup);
		Response.Write("\"\r\n\t\t\t\tid=\"idOtherTopics\" class=\"skinnyButton\">\r\n\t\t\t\t<img src=\"");
		Response.Write(StaticContentUrl("images/Topics.gif"));
		Response.Write("\" alt=\"");
		Response.Write(FB_OTHER_RECENT_TOPICS);
		Response.Write("\" width=\"13\" height=\"14\" border=\"0\" />\r\n\t\t\t\t");
		Response.Write(FB_OTHER_RECENT_TOPICS);
		Response.Write("\r\n\t\t\t</a>\r\n\t\t\t\r\n\t\t\t");
		// The reply link needs the thread to be not archived and the group to be writable. The
		// headline is URL-encoded into the link's query.
		if (!fArchived)
		{
			dg = GetReadonlyDiscussGroup(ixDiscussGroup);
			if (dg.CanWrite())
			{
				Response.Write("\r\n\t\t\t\t\t<a href=\"default.asp?pg=pgDiscussPost&amp;ixDiscussTopicParent=");
	Response.Write(ixDiscussTopicParent);
	Response.Write("&amp;ixDiscussGroup=");
	Response.Write(ixDiscussGroup);
	Response.Write("&amp;sHeadline=");
	Response.Write(Server.UrlEncode((sHeadline)));
	Response.Write("\"\r\n\t\t\t\t\tid=\"idReplyToTopic\" class=\"skinnyButton\">\r\n\t\t\t\t\t\t<img src=\"");
	Response.Write(StaticContentUrl("images/Edit.gif"));
	Response.Write("\" alt=\"");
	Response.Write(FB_REPLY_TO_THIS_TOPIC);
	Response.Write("\"  width=\"13\" height=\"14\" border=\"0\" />\r\n\t\t\t\t\t\t");
	Response.Write(FB_REPLY_TO_THIS_TOPIC);
	Response.Write("\r\n\t\t\t\t\t</a>\r\n\t\t\t\t");
			}
		}
		Response.Write("\r\n\t\t\t<br />&nbsp;");
		Response.Write("\r\n\r\n\t\t</div>\r\n\t\t\r\n\t\t");
		// Only signed-in users get the subscribe link for this topic.
		if (IsAnyUser())
		{
			Response.Write("<div>");
			SubscribeLink2("view", ixDiscussTopicParent, SubscriptionType.DiscussTopic, null, ixDiscussGroup);
			Response.Write("</div>");
		}
		Response.Write("\r\n\t\t\r\n\t</div>\r\n\t");
		DiscussLayoutEnd();
		}
		
	}
	
	/// <summary>
	/// Writes one comment as an ixDiscussTopic element followed by its HTML in an sHTML CDATA
	/// block. Nothing is written unless the topic loads and IsReadable returns true.
	/// </summary>
	internal void ShowSingleCommentAlaCarte(int ixDiscussTopic, int ixDiscussGroup, int ixDiscussTopicParent, bool fReviewMode, int ixDiscussTopicToReview)
	{
		CDiscussTopic d=null;
		CPerson p=null;
		string sHeadline=null;
		System.DateTime dtLastPost=new System.DateTime();
		
		d = new CDiscussTopic();
		if (d.Load(ixDiscussTopic) && d.IsReadable())
		{
			XMLElement("ixDiscussTopic", Conversion.CStr(ixDiscussTopic));
			XMLCDataStart("sHTML");
			
			p = new CPerson();
			if (IsAnyUser())
			{
				p.Load(GetPersonID());
			}
			sHeadline = null;
			// Replies, which have a non-zero parent, pass a single space as the headline, while
			// thread roots pass null. This is the same null-versus-set difference that the thread
			// loop checks.
			if (d.ixDiscussTopicParent != 0)
			{
				sHeadline = " ";
			}
			ShowSingleComment( d, p, ixDiscussGroup, ixDiscussTopicParent, fReviewMode, ixDiscussTopicToReview, ref sHeadline, ref dtLastPost );
			
			XMLCDataStop("sHTML");
		}
	}
}
}
