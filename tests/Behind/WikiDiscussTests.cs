/*
 * Drives the wiki and discussion-group pages of a running site as a browser would, using a
 * BehindSite per signed-on or anonymous user. Each test reads the page last fetched (sBody,
 * sLocation, nStatus) to find the next form or link and posts back what it found. Form rebuilds a
 * form's posted fields from the HTML and lets a test override some of them. Link takes the address
 * of a matching link. Some tests wait for background work by fetching heartbeat.asp until a result
 * shows, and some check the database or the mail directory directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests.Behind
{
	// Wikis and discussion groups on the copy of the site behind the licence check, through their
	// pages' own forms and links.
	public class WikiDiscussTests
	{
		// The fields of the form on the last page that holds sMarker, as a browser posts them
		// (text, hidden, checked boxes, selected options, textareas; no buttons), with the values
		// of rgOverride (name, value, ...) put in or added.
		static object[] Form(BehindSite site, string sMarker, params object[] rgOverride)
		{
			// The marker can be any text inside the form, such as a hidden field's value or an
			// attribute pair; the form is the nearest "<form" before it.
			int ich = site.sBody.IndexOf(sMarker);
			Assert.True(ich >= 0, "the page has a form with " + sMarker);
			int ichStart = site.sBody.LastIndexOf("<form", ich);
			int ichEnd = site.sBody.IndexOf("</form>", ich);
			// With no closing tag after the marker, the form runs to the end of the page.
			string sForm = site.sBody.Substring(ichStart, (ichEnd < 0 ? site.sBody.Length : ichEnd) - ichStart);
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			// Group 1 is the tag name and group 2 its attributes. For a select, group 3 holds its
			// options. For a textarea, group 4 holds its text. The lookbehinds let the optional
			// tail match only after the matching opening tag.
			foreach (Match m in Regex.Matches(sForm, "<(input|select|textarea)\\b([^>]*)>(?:(?<=<select[^>]*>)(.*?)</select>|(?<=<textarea[^>]*>)(.*?)</textarea>)?", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				string sAttrs = m.Groups[2].Value, sName = Attr(sAttrs, "name"), sType = (Attr(sAttrs, "type") ?? "text").ToLower();
				// This mirrors what a browser sends: no nameless fields, no buttons or file
				// inputs, and radio buttons and checkboxes only when marked checked.
				if (sName == null || sType == "submit" || sType == "file" || ((sType == "radio" || sType == "checkbox") && !sAttrs.Contains("checked"))) continue;
				// Textarea text is HTML-decoded, so "Tom &amp; Jerry" comes back as "Tom & Jerry",
				// which is what a browser would submit.
				string sValue = m.Groups[1].Value == "select" ? SelectedOption(m.Groups[3].Value)
					: m.Groups[1].Value == "textarea" ? HttpUtility.HtmlDecode(m.Groups[4].Value) : Attr(sAttrs, "value") ?? "";
				list.Add(new KeyValuePair<string, object>(sName, sValue));
			}
			for (int i = 0; i < rgOverride.Length; i += 2)
			{
				// An override drops every field of that name, then adds one pair at the end.
				// Several checked boxes sharing a name become one value, and overridden fields are
				// posted after the rest.
				list.RemoveAll(kv => kv.Key == (string)rgOverride[i]);
				list.Add(new KeyValuePair<string, object>((string)rgOverride[i], rgOverride[i + 1]));
			}
			List<object> rg = new List<object>();
			// The flat name, value, name, value array is the shape site.Post takes, and the same
			// shape callers search with Array.IndexOf.
			foreach (KeyValuePair<string, object> kv in list) { rg.Add(kv.Key); rg.Add(kv.Value); }
			return rg.ToArray();
		}

		static string Attr(string sAttrs, string sName)
		{
			// This takes only double-quoted values; an attribute that is missing or not quoted
			// gives null, which Form treats as "no name" or as type "text".
			Match m = Regex.Match(sAttrs, "\\b" + sName + "\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		static string SelectedOption(string sOptions)
		{
			// The option marked selected wins; otherwise the first option with a value is used, as
			// a browser posts it. No option at all gives "".
			Match m = Regex.Match(sOptions, "<option[^>]*value=\"([^\"]*)\"[^>]*selected", RegexOptions.IgnoreCase);
			if (!m.Success) m = Regex.Match(sOptions, "<option[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : "";
		}

		// The href (decoded) of the first link on the last page that matches sPattern.
		static string Link(BehindSite site, string sPattern)
		{
			// sPattern is a regular expression matched against raw HTML, so "?" must be escaped
			// and "&" written as "&amp;". The decoded result can be fetched directly.
			Match m = Regex.Match(site.sBody, "href=\"(" + sPattern + ")\"");
			Assert.True(m.Success, "the page links to " + sPattern);
			return HttpUtility.HtmlDecode(m.Groups[1].Value);
		}

		/// <summary>
		/// The prefix plus 8 hex digits from a new GUID keeps names and search words from clashing
		/// with earlier runs on the same database.
		/// </summary>
		static string Unique(string sPrefix) { return sPrefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

		// A new wiki made through pgEditWiki; its root page's short address ("default.asp?W12").
		static string NewWiki(BehindSite site, string sName)
		{
			site.Get("default.asp?pg=pgEditWiki");
			// "OK" is added by hand because Form leaves out submit buttons.
			site.Post("default.asp", Form(site, "preSaveWiki", "sWiki", sName, "sTagLineHTML", "tag of " + sName, "OK", "OK"));
			Assert.Contains(sName, site.sBody);
			// The lookahead picks the link whose text is exactly the new name, so with
			// "Wiki1a2b3c4d" it returns that wiki's "default.asp?W12" and not another wiki's
			// address.
			return Link(site, "default.asp\\?W\\d+(?=\"[^>]*>" + sName + "<)");
		}

		// Saves wiki page sShort (its short address) through its edit form.
		static void SaveWikiPage(BehindSite site, string sShort, string sHeadline, string sBody, string sTags = "")
		{
			// sShort must start with "default.asp?W"; the rest is the page number the edit page
			// takes.
			site.Get("default.asp?pg=pgWiki&command=edit&ixWikiPage=" + sShort.Substring("default.asp?W".Length));
			site.Post("default.asp", Form(site, "preSaveWikiPage", "sHeadline", sHeadline, "sBody", sBody, "sTags", sTags));
			// Only the status is checked. Callers confirm the content by fetching the page again.
			Assert.Equal(200, site.nStatus);
		}

		[Fact]
		public void AWikiPageIsWrittenLinkedComparedAttachedAndFound()
		{
			BehindSite site = BehindSite.Admin();
			string sWiki = Unique("Wiki"), sWord = Unique("zq");
			string sRoot = NewWiki(site, sWiki);
			site.Get(sRoot);
			Assert.Contains("tag of " + sWiki, site.sBody);

			// A second page, from the editor's New link, written and linked from the first.
			site.Get("default.asp?pg=pgWiki&command=edit&ixWikiPage=" + sRoot.Substring("default.asp?W".Length));
			// The editor's script sets elLink1.href to the new-page action. Fetching it creates
			// the page and answers with a redirect to the new page's short address.
			site.Get(Regex.Match(site.sBody, "elLink1.href = \"(default.asp\\?pre=preWikiNewPage[^\"]*)\"").Groups[1].Value);
			// sLocation starts with "/", and the helpers expect the relative "default.asp?W…"
			// form.
			string sSecond = site.sLocation.TrimStart('/');
			SaveWikiPage(site, sSecond, "Second " + sWiki, "The second page " + sWord);
			// Saving the front page twice, with only the link text changed, creates the two
			// revisions that the diff below compares.
			SaveWikiPage(site, sRoot, "Front " + sWiki, "See <a href=\"" + sSecond + "\">the second</a>.", "alpha, beta");
			SaveWikiPage(site, sRoot, "Front " + sWiki, "See <a href=\"" + sSecond + "\">the second page</a>.", "alpha, beta");
			site.Get(sRoot);
			Assert.Contains("the second page", site.sBody);
			Assert.Contains("beta", site.sBody);

			// The page list counts the link; the history compares the two versions.
			string ixWiki = Regex.Match(site.sBody, "name=\"ixWiki\" value=\"(\\d+)\"").Groups[1].Value;
			site.Get("default.asp?pg=pgWikiPageList&ixWiki=" + ixWiki);
			// The page list shows how many pages link to each page, here 1 after the second page's
			// title.
			Assert.Matches("Second " + sWiki + "(?s:.)*?>1</a>", site.sBody);
			site.Get(sRoot.Replace("?W", "?pg=pgWiki&command=history&ixWikiPage="));
			site.Get(Link(site, "default.asp\\?pg=pgWikiDiff[^\"]*nRevision1=2[^\"]*"));
			// The diff shows the page source HTML-escaped, with the old body in a del element and
			// the new ending in an ins element.
			Assert.Contains("<del>See &lt;a href=&quot;" + sSecond + "&quot;&gt;the second&lt;/a&gt;.</del>", site.sBody);
			Assert.Contains("the second page&lt;/a&gt;.</ins>", site.sBody);

			// A file through the editor's upload form, then in the wiki's attachment list.
			site.Get(sRoot.Replace("?W", "?pg=pgWiki&command=edit&ixWikiPage="));
			// The upload form's own fields are kept, and the file is appended as File1.
			List<object> rg = new List<object>(Form(site, "preWikiUpload"));
			rg.AddRange(new object[] { "File1", new FileField(sWord + ".txt", Encoding.UTF8.GetBytes("attached")) });
			site.Post("default.asp", rg.ToArray());
			Assert.Contains(sWord + ".txt", site.sBody);
			site.Get("default.asp?pg=pgWikiAttachmentList&ixWiki=" + ixWiki);
			Assert.Contains(sWord + ".txt", site.sBody);

			// Search, once the heartbeat has indexed the pages.
			for (int i = 0; i < 5 && !site.sBody.Contains("Second " + sWiki); i++)
			{
				new BehindSite().Get("heartbeat.asp");
				site.Get("default.asp?pg=pgSearchWiki&ixWiki=" + ixWiki + "&qWiki=" + sWord);
			}
			Assert.Contains("Second " + sWiki, site.sBody);
		}

		[Fact]
		public void AOneLineEditUnderTheSameTitleIsATinyChange()
		{
			BehindSite site = BehindSite.Admin();
			string sWiki = Unique("Wiki");
			string sRoot = NewWiki(site, sWiki);
			// A ten-line body in which only one line ("five") changes on the second save, under
			// the same headline.
			string sBody = "one\ntwo\nthree\nfour\nfive\nsix\nseven\neight\nnine\nten";
			SaveWikiPage(site, sRoot, "Plan " + sWiki, sBody);
			SaveWikiPage(site, sRoot, "Plan " + sWiki, sBody.Replace("five", "5"));
			site.Get(sRoot.Replace("?W", "?pg=pgWiki&command=history&ixWikiPage="));
			// The history marks that revision with the "Tiny change" title and not "Minor change".
			Assert.Contains("title=\"Tiny change\"", site.sBody);
			Assert.DoesNotContain("title=\"Minor change\"", site.sBody);
		}

		[Fact]
		public void TheEditorHoldsABodyWithAClosingTextareaTagAndAnAmpersandAsSaved()
		{
			BehindSite site = BehindSite.Admin();
			string sRoot = NewWiki(site, Unique("Wiki"));
			// The body holds the text that would end the editor's textarea and a bare ampersand.
			// It comes back intact only if the edit page escapes both.
			string sBody = "Tom & Jerry</textarea> end";
			SaveWikiPage(site, sRoot, "Edit " + sRoot, sBody);
			site.Get("default.asp?pg=pgWiki&command=edit&ixWikiPage=" + sRoot.Substring("default.asp?W".Length));
			object[] rg = Form(site, "preSaveWikiPage");
			// The value follows its name in the flat pairs array.
			Assert.Equal(sBody, rg[Array.IndexOf(rg, "sBody") + 1]);
		}

		[Fact]
		public void PagesAndWikisAreDeletedAndWikisUndeleted()
		{
			BehindSite site = BehindSite.Admin();
			string sWiki = Unique("Wiki");
			string sRoot = NewWiki(site, sWiki);
			site.Get("default.asp?pg=pgEditWiki");
			// An empty name is refused with this message, the same one the numeric and colon names
			// get further down.
			site.Post("default.asp", Form(site, "preSaveWiki", "sWiki", "", "OK", "OK"));
			Assert.Contains("Wiki toplevel duplicate name", site.sBody);

			site.Get("default.asp?pg=pgWiki&command=edit&ixWikiPage=" + sRoot.Substring("default.asp?W".Length));
			site.Get(Regex.Match(site.sBody, "elLink1.href = \"(default.asp\\?pre=preWikiNewPage[^\"]*)\"").Groups[1].Value);
			// The new page's number is what follows "?W" in the redirect address.
			string ixPage = site.sLocation.Substring(site.sLocation.IndexOf("?W") + 2);
			site.Get(site.sLocation.TrimStart('/'));
			string ixWiki = Regex.Match(site.sBody, "name=\"ixWiki\" value=\"(\\d+)\"").Groups[1].Value;
			site.Get("default.asp?pg=pgDeleteWikiPage&ixWiki=" + ixWiki + "&ixWikiPage=" + ixPage);
			site.Post("default.asp", Form(site, "preDeleteWikiPage", "OK", "Yes"));
			site.Get("default.asp?W" + ixPage);
			// A page that still exists links to its history. The missing link shows that the page
			// is gone.
			Assert.DoesNotContain("ixWikiPage=" + ixPage + "&amp;command=history", site.sBody);

			site.Get("default.asp?pg=pgDeleteWiki&ixWiki=" + ixWiki);
			site.Post("default.asp", Form(site, "preDeleteWiki", "OK", "Yes"));
			Assert.DoesNotContain(">" + sWiki + "<", site.sBody);
			site.Get("default.asp?pg=pgUndeleteWikis");
			Assert.Contains(sWiki, site.sBody);
			// The undelete form is found by the hidden or checkbox field carrying this wiki's
			// number, and is posted to the undelete page's own address.
			site.Post("default.asp?pg=pgUndeleteWikis", Form(site, "name=\"ixWiki\" value=\"" + ixWiki + "\""));
			site.Get("default.asp?pg=pgListWikis");
			Assert.Contains(">" + sWiki + "<", site.sBody);
		}

		[Fact]
		public void NumericAndColonWikiNamesAreRefused()
		{
			BehindSite site = BehindSite.Admin();
			// A name of only digits and a name with a colon are both refused.
			foreach (string sName in new[] { "42", "ops:team" })
			{
				site.Get("default.asp?pg=pgEditWiki");
				site.Post("default.asp", Form(site, "preSaveWiki", "sWiki", sName, "OK", "OK"));
				Assert.Contains("Wiki toplevel duplicate name", site.sBody);
			}
		}

		[Fact]
		public void TextToImageDrawsAPicture()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgTextToImage&sText=" + Unique("block"));
			Assert.Equal(200, site.nStatus);
			// A PNG file starts with byte 0x89 followed by "PNG", so bytes 1 to 3 spell PNG.
			Assert.Equal("PNG", Encoding.ASCII.GetString(site.rgbBody, 1, 3));
			// The IEND chunk type is followed only by its 4-byte CRC, so its index plus 8 must
			// equal the length. With 1000 bytes, "IEND" sits at 992. ASCII decoding keeps one
			// character per byte, so the string index matches the byte index.
			Assert.Equal(site.rgbBody.Length, Encoding.ASCII.GetString(site.rgbBody).IndexOf("IEND") + 8);
		}

		[Fact]
		public void AWikiPagesSubscriberIsMailedWhenAnotherPersonSavesIt()
		{
			BehindSite site = MailTests.AdminWithMail();
			string sWord = Unique("zq"), sEmail = sWord + "@example.org";
			PeopleTests.NewPerson(site, "Sub " + sWord, sEmail, 0, "Pw" + sWord);
			string sRoot = NewWiki(site, Unique("Wiki"));
			BehindSite subscriber = new BehindSite();
			// The subscriber is a second signed-on session, so the change is made by someone else.
			Assert.True(subscriber.LogOn(sEmail, "Pw" + sWord));
			subscriber.Get(sRoot);
			subscriber.Get(Link(subscriber, "default.asp\\?pre=preSubscribe[^\"]*"));
			SaveWikiPage(site, sRoot, "Front " + sWord, "Changed by Ada " + sWord);
			string sMail = null;
			// Mail goes out on heartbeats, so the test runs up to five heartbeats and looks for a
			// message to the subscriber whose subject has the new headline.
			for (int i = 0; i < 5 && sMail == null; i++)
			{
				MailTests.Heartbeat(site);
				sMail = MailTests.SentMail(sEmail, "Front " + sWord);
			}
			Assert.Contains("Ada Admin edited the article \"Front " + sWord + "\"", sMail);
		}
			// A new discussion group made through pgDiscussGroup (no approval needed); its id.
		static string NewGroup(BehindSite site, string sUrlName)
		{
			site.Get("default.asp?pg=pgDiscussGroup&ixDiscussGroup=0");
			site.Post("default.asp", Form(site, "preDiscussSubmitGroup", "sFullName", "Group " + sUrlName, "sURLName", sUrlName, "sTagLineHTML", "tag " + sUrlName,
				"fRequireApproval", "0", "OK", "OK"));
			// The first group matches the group's edit link. The match may not cross another edit
			// link before it reaches a link ending in "?" plus the URL name, so the number belongs
			// to that group's row. No such row gives "".
			return Regex.Match(site.sBody, "pg=pgDiscussGroup&amp;ixDiscussGroup=(\\d+)\"(?:(?!pg=pgDiscussGroup&amp;)(?s:.))*?\\?" + sUrlName + "\"").Groups[1].Value;
		}

		// Posts the post form of the last page (a new topic or a reply); the thread's address.
		static string PostTopic(BehindSite site, params object[] rgField)
		{
			site.Post("default.asp", Form(site, "preDiscussSubmitReply", rgField));
			// A post that is accepted answers with a redirect. A refused post re-renders the form
			// with status 200 and fails here.
			Assert.Equal(302, site.nStatus);
			// The redirect points at the thread, in the same relative form the other helpers use.
			return site.sLocation.TrimStart('/');
		}

		[Fact]
		public void TopicsArePostedRepliedFoundAndTurnedIntoACase()
		{
			BehindSite site = BehindSite.Admin();
			string sUrlName = Unique("g"), sWord = Unique("zq");
			string ixGroup = NewGroup(site, sUrlName);
			site.Get("default.asp?pg=pgDiscussCustomize");
			site.Post("default.asp", Form(site, "preDiscussCustomize", "sBottomHTML", "bottom " + sUrlName));

			site.Get("default.asp?" + sUrlName);
			site.Get(Link(site, "default.asp\\?pg=pgDiscussPost[^\"]*"));
			// Posting with an empty headline and body brings the form back with the Headline label
			// in red.
			site.Post("default.asp", Form(site, "preDiscussSubmitReply", "sHeadline", "", "sPost", ""));
			Assert.Contains("<h3 style=\"color:red\">Headline</h3>", site.sBody);
			string sThread = PostTopic(site, "sHeadline", "Topic " + sWord, "sPost", "The first post " + sWord);
			site.Get(sThread);
			// The same post link on the thread page opens a reply form instead of a new-topic
			// form.
			site.Get(Link(site, "default.asp\\?pg=pgDiscussPost[^\"]*"));
			PostTopic(site, "sPost", "A reply " + sWord);
			site.Get(sThread);
			Assert.Contains("The first post " + sWord, site.sBody);
			Assert.Contains("A reply " + sWord, site.sBody);
			Assert.Contains("bottom " + sUrlName, site.sBody);
			site.Get("default.asp?pg=pgDiscussTopics&ixDiscussGroup=" + ixGroup);
			Assert.Contains("Topic " + sWord, site.sBody);
			site.Get("default.asp?pg=pgDiscussArchive&ixDiscussGroup=" + ixGroup);
			// The archive lists this year followed, within 40 non-digits, by a count of (1).
			Assert.Matches(System.DateTime.UtcNow.Year + "\\D{0,40}\\(1\\)", site.sBody);

			// The moderator deletes the reply; the post becomes a new case.
			site.Get(sThread);
			MatchCollection mcDelete = Regex.Matches(site.sBody, "href=\"(default.asp\\?pre=preDiscussDelete[^\"]*)\"");
			// The reply is the last post, so its delete link is the last one on the page.
			site.Get(HttpUtility.HtmlDecode(mcDelete[mcDelete.Count - 1].Groups[1].Value));
			site.Get(sThread);
			Assert.Contains("Undelete", site.sBody);
			// The new-case link comes pre-filled: the topic's headline is the title, and
			// ixDiscussTopic is kept in the form.
			site.Get(Link(site, "default.asp\\?pg=pgEditBug&amp;command=new&amp;ixDiscussTopic=\\d+"));
			Assert.Contains("value=\"Topic " + sWord + "\"", site.sBody);
			Assert.Contains("name=\"ixDiscussTopic\"", site.sBody);

			site.Get("default.asp?pg=pgSearchDiscussGroup&ixDiscussGroup=" + ixGroup + "&sSearchFor=" + sWord);
			// Up to ten heartbeats are run until the search lists the topic title.
			for (int i = 0; i < 10 && !site.sBody.Contains("Topic " + sWord + "<"); i++)
			{
				new BehindSite().Get("heartbeat.asp");
				site.Get("default.asp?pg=pgSearchDiscussGroup&ixDiscussGroup=" + ixGroup + "&sSearchFor=" + sWord);
			}
			Assert.Contains("Topic " + sWord + "<", site.sBody);
		}

		[Fact]
		public void AGroupFormRefusedForAMissingNameKeepsTheEditedPostHelp()
		{
			BehindSite site = BehindSite.Admin();
			string sHelp = Unique("Post help ");
			site.Get("default.asp?pg=pgDiscussGroup&ixDiscussGroup=0");
			// The full name is left empty so the form is refused. The help text typed into the
			// same form must come back in it.
			site.Post("default.asp", Form(site, "preDiscussSubmitGroup", "sFullName", "", "sURLName", Unique("g"), "sPostHelpHTML", sHelp, "OK", "OK"));
			Assert.Contains("name=\"sPostHelpHTML\"", site.sBody);
			Assert.Contains(sHelp, site.sBody);
		}

		[Fact]
		public void AVisitorPostsWhereTheGroupAllowsItAndGroupsAreDeleted()
		{
			BehindSite site = BehindSite.Admin();
			string sUrlName = Unique("g"), sWord = Unique("zq");
			string ixGroup = NewGroup(site, sUrlName);
			BehindSite visitor = new BehindSite();
			visitor.Get("default.asp?pg=pgDiscussPost&ixDiscussTopicParent=0&ixDiscussGroup=" + ixGroup);
			// Before the group's public permission is changed, a visitor gets no post form.
			Assert.DoesNotContain("preDiscussSubmitReply", visitor.sBody);

			site.Get("default.asp?pg=pgDiscussGroup&ixDiscussGroup=" + ixGroup);
			// The group page holds its permission links as single-quoted strings written with
			// &#39;. This picks the public-table link carrying iPermission=2, and fetching it
			// applies the permission that lets the visitor post below.
			site.Get(HttpUtility.HtmlDecode(Regex.Match(site.sBody, "&#39;(default.asp\\?pg=pgPermissions[^&]*?(?:&amp;[^&#]*?)*?sView=PermissionsTablePublic[^#]*?iPermission=2[^#]*?)&#39;").Groups[1].Value));
			visitor.Get("default.asp?" + sUrlName);
			visitor.Get(Link(visitor, "default.asp\\?pg=pgDiscussPost[^\"]*"));
			// A visitor has no account, so the form also takes a name and an email address.
			string sThread = PostTopic(visitor, "sFullName", "Vera Visitor", "sEmail", "vera@example.org", "sHeadline", "Visit " + sWord, "sPost", "From outside " + sWord);
			site.Get(sThread);
			Assert.Contains("From outside " + sWord, site.sBody);
			Assert.Contains("Vera Visitor", site.sBody);

			site.Get("default.asp?pg=pgDeleteDiscussGroup&ixDiscussGroup=" + ixGroup);
			site.Post("default.asp", Form(site, "preDeleteDiscussGroup", "OK", "Yes"));
			site.Get("default.asp?pg=pgDiscussGroups");
			Assert.DoesNotContain(sUrlName, site.sBody);
		}

		// Deleting a group is a site admin's step: another admin of the group leaves it and its three
		// areas whole.
		[Fact]
		public void AGroupAdminWhoIsNoSiteAdminDeletesNeitherTheGroupNorItsAreas()
		{
			BehindSite site = BehindSite.Admin();
			string sUrlName = Unique("g"), sEmail = sUrlName + "@example.org";
			string ixGroup = NewGroup(site, sUrlName);
			int ixPerson = PeopleTests.NewPerson(site, "Gus " + sUrlName, sEmail, 0, "Pw" + sUrlName);
			site.Get("default.asp?pg=pgPermissions&aclSect=2&sView=AddMember&ixSection=" + ixGroup + "&fCommunity=0");
			// This adds Gus to the group's member list.
			PeopleTests.PostForm(site, "preEditPermissions", "sixPersonOrGroup", "Person" + ixPerson, "OK", "OK");
			site.Get("default.asp?pg=pgDiscussGroup&ixDiscussGroup=" + ixGroup);
			// The permission link for Gus with iPermission=3 is taken from the group page, and
			// fAlaCarte=1 is added before applying it.
			site.Get(HttpUtility.HtmlDecode(Regex.Match(site.sBody, "default.asp\\?pg=pgPermissions[^\"']*?sixPersonOrGroup=Person" + ixPerson + "&amp;iPermission=3&amp;fCommunity=0").Value) + "&fAlaCarte=1");

			BehindSite gus = new BehindSite();
			Assert.True(gus.LogOn(sEmail, "Pw" + sUrlName));
			gus.Get("default.asp?pg=pgDeleteDiscussGroup&ixDiscussGroup=" + ixGroup);
			// Gus's delete request is posted, and its effect is judged only through the database.
			gus.Post("default.asp", Form(gus, "preDeleteDiscussGroup", "OK", "Yes"));
			MySql.Data.MySqlClient.MySqlConnectionStringBuilder csb = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("DRATARA_TEST_DB") ?? "Server=127.0.0.1;Uid=dratara;Pwd=dratara");
			csb.Database = Environment.GetEnvironmentVariable("BEHIND_DB") ?? "dratara_behind";
			using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(csb.ConnectionString))
			{
				conn.Open();
				// The query joins the group to whichever of its three areas are not deleted. "0 3"
				// means the group is not deleted and all three areas remain.
				Assert.Equal("0 3", Convert.ToString(new MySql.Data.MySqlClient.MySqlCommand("SELECT CONCAT(g.fDeleted, ' ', COUNT(*)) FROM DiscussGroup g JOIN Area a ON a.ixArea IN (g.ixAreaSpam, g.ixAreaNonSpam, g.ixAreaUndecided) AND a.fDeleted = 0 WHERE g.ixDiscussGroup = " + ixGroup + " GROUP BY g.fDeleted", conn).ExecuteScalar()));
			}
		}

		[Fact]
		public void APrivateReplyReachesTheAuthorOnceAndOnePastTheDailyCountIsRefused()
		{
			BehindSite site = MailTests.AdminWithMail();
			string sUrlName = Unique("g"), sWord = Unique("zq"), sAuthor = sWord + "@example.org";
			string ixGroup = NewGroup(site, sUrlName);
			site.Get("default.asp?pg=pgDiscussGroup&ixDiscussGroup=" + ixGroup);
			// The same public-permission step as in the visitor test, so the anonymous visitor can
			// start a topic.
			site.Get(HttpUtility.HtmlDecode(Regex.Match(site.sBody, "&#39;(default.asp\\?pg=pgPermissions[^&]*?(?:&amp;[^&#]*?)*?sView=PermissionsTablePublic[^#]*?iPermission=2[^#]*?)&#39;").Groups[1].Value));
			BehindSite visitor = new BehindSite();
			visitor.Get("default.asp?pg=pgDiscussPost&ixDiscussTopicParent=0&ixDiscussGroup=" + ixGroup);
			string sThread = PostTopic(visitor, "sFullName", "Vera Visitor", "sEmail", sAuthor, "sHeadline", "Ask " + sWord, "sPost", "Mail me " + sWord);
			string ixTopic = Regex.Match(visitor.Get(sThread), "discussTopic(\\d+)").Groups[1].Value;

			// The rule counts a day's mail from one address, and the tests' visitors all come from
			// 127.0.0.1: the mail of earlier runs is dated a day back.
			MySql.Data.MySqlClient.MySqlConnectionStringBuilder csb = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("DRATARA_TEST_DB") ?? "Server=127.0.0.1;Uid=dratara;Pwd=dratara");
			csb.Database = Environment.GetEnvironmentVariable("BEHIND_DB") ?? "dratara_behind";
			using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(csb.ConnectionString))
			{
				conn.Open();
				// This moves every stored mail record back a day, not only this run's. The rule
				// then counts only the mail sent below.
				new MySql.Data.MySqlClient.MySqlCommand("UPDATE DiscussEmail SET dt = DATE_SUB(dt, INTERVAL 1 DAY)", conn).ExecuteNonQuery();
			}

			// Another visitor answers privately seven times, the first form sent twice (as a refresh).
			BehindSite sender = new BehindSite();
			for (int i = 1; i <= 7; i++)
			{
				sender.Get(sThread);
				sender.Get(HttpUtility.HtmlDecode(Regex.Match(sender.sBody, "default.asp\\?pg=pgComposeEmailReply[^\"]*").Value));
				object[] rgForm = Form(sender, "preDiscussEmailReply", "sFullName", "Sam", "sFrom", "sam@example.org", "sSubject", "Re " + i + " " + sWord, "sMessage", "Privately " + sWord, "OK", "OK");
				sender.Post("default.asp", rgForm);
				// The identical form is posted a second time, as a browser refresh would.
				if (i == 1) sender.Post("default.asp", rgForm);
				// The first six replies are sent and the seventh is refused.
				Assert.Contains(i < 7 ? "Email sent" : "Too many emails", sender.sBody);
			}
			string sMail = null;
			for (int i = 0; i < 5 && sMail == null; i++)
			{
				MailTests.Heartbeat(site);
				// The search uses "Re 6" so the test waits until the last allowed reply has
				// arrived.
				sMail = MailTests.SentMail(sAuthor, "Subject: Re 6 " + sWord);
			}
			Assert.Contains("Privately " + sWord, sMail);
			// Every file in the mailbox is read. The unique word ties the matches to this run.
			string[] rgsMail = System.Array.ConvertAll(System.IO.Directory.GetFiles(MailTests.sRun + "/mail/catchall/Maildir/new"), System.IO.File.ReadAllText);
			// The form sent twice produced one mail, and the refused seventh produced none.
			Assert.Single(rgsMail, sFile => sFile.Contains("Subject: Re 1 " + sWord));
			Assert.DoesNotContain(rgsMail, sFile => sFile.Contains("Subject: Re 7 " + sWord));
		}
	}
}
