/*
 * Checks HtmlParser on one shared page holding scripts, handlers, unsafe links, attachment links
 * and images. Each test parses the page afresh through Parse, then calls one operation and
 * inspects either RenderHtml or the lists from FindLinks and FindReferences. Scrub removes
 * dangerous markup. Other calls remove tags, rewrite sources, classify links or strip unpermitted
 * attachments. Static ExtractText turns markup into plain text.
 */
using Wasabi.Runtime.Functional;
using Xunit;

namespace Tests.HtmlParser
{
	public class HtmlParserTests
	{
		/// <summary>
		/// Every feature the tests below need sits in this one page: an inline handler, a style
		/// with a behavior url, a script, a comment, a javascript link, a wikiNew/vb attachment
		/// link, an external link, two images, and stray font and td tags.
		/// </summary>
		const string sPage = "<html><head><title>T</title></head><body>"
			+ "<p onclick=\"steal()\" style=\"color:red;behavior:url(x.htc)\">Hi <b>there</b></p>"
			+ "<script>alert(1)</script><!-- note -->"
			+ "<a href=\"javascript:alert(1)\">bad</a>"
			+ "<a class=\"wikiNew vb\" href=\"default.asp?pg=pgDownload&ixAttachment=7\">att</a>"
			+ "<a href=\"http://example.com/x\">ex</a>"
			+ "<img src=\"cat.gif\"><img src=\"default.asp?ixAttachment=9&pg=pgDownload\">"
			+ "<font>f</font><td>cell</td></body></html>";

		/// <summary>
		/// Initialize has to run before any other call on the parser.
		/// </summary>
		static ObdaLor.HtmlParser.HtmlParser Parse(string sHtml)
		{
			var hp = new ObdaLor.HtmlParser.HtmlParser();
			hp.Initialize(sHtml);
			return hp;
		}

		[Fact]
		public void ScrubDropsScriptsCommentsHandlersAndUnsafeLinks()
		{
			var hp = Parse(sPage);
			hp.Scrub();
			// Head and title vanish, the font and td tags are stripped but their text stays, and
			// the onclick handler and behavior declaration go. The javascript link loses its href,
			// and the script and comment are removed.
			Assert.Equal("<html><body><p style=\"color:red\">Hi <b>there</b></p><a>bad</a>"
				+ "<a class=\"wikiNew vb\" href=\"default.asp?pg=pgDownload&ixAttachment=7\">att</a>"
				+ "<a href=\"http://example.com/x\">ex</a>"
				+ "<img src=\"cat.gif\"><img src=\"default.asp?ixAttachment=9&pg=pgDownload\">fcell</body></html>", hp.RenderHtml());
		}

		[Fact]
		public void ScrubNeutralisesScriptTextLeftInContent()
		{
			var hp = Parse("<p><code>javascript :go()</code></p>");
			hp.Scrub();
			// Script text that survives as content is broken up: the space and colon go and an
			// underscore splits the word.
			Assert.Equal("<p><code>java_scriptgo()</code></p>", hp.RenderHtml());
		}

		[Fact]
		public void RemoveNodeTypeRemovesEveryNodeOfThatName()
		{
			var hp = Parse(sPage);
			hp.RemoveNodeType("script");
			hp.RemoveNodeType("a");
			string s = hp.RenderHtml();
			Assert.DoesNotContain("<script", s);
			Assert.DoesNotContain("<a ", s);
			// Comments are not touched by RemoveNodeType.
			Assert.Contains("<!-- note -->", s);
		}

		[Fact]
		public void FindLinksAndFindReferences()
		{
			var hp = Parse(sPage);
			// The page has not been scrubbed, so the javascript href is still listed. Links come
			// from anchors and references from img sources, both in document order.
			Assert.Equal(new[] { "javascript:alert(1)", "default.asp?pg=pgDownload&ixAttachment=7", "http://example.com/x" }, hp.FindLinks());
			Assert.Equal(new[] { "cat.gif", "default.asp?ixAttachment=9&pg=pgDownload" }, hp.FindReferences());
		}

		[Fact]
		public void RewriteImgSourcesKeepsSourceWhenFunctionGivesNothing()
		{
			var hp = Parse(sPage);
			// An empty result from the function leaves that image's source as it was.
			hp.RewriteImgSources(new Function<string, string>(s => s == "cat.gif" ? "/img/cat.gif" : ""));
			Assert.Equal(new[] { "/img/cat.gif", "default.asp?ixAttachment=9&pg=pgDownload" }, hp.FindReferences());
		}

		[Fact]
		public void ClassifyLinksDropsWikiNewAndVbClassesAndAddsAttributes()
		{
			var hp = Parse(sPage);
			hp.ClassifyLinks(new Function<string, string>(s => s.StartsWith("http") ? "class=\"ext\" target=\"_blank\"" : ""));
			string sHtml = hp.RenderHtml();
			// The wikiNew and vb classes are stripped, which leaves an empty class attribute.
			// Attributes returned by the function are appended after the existing ones.
			Assert.Contains("<a class=\"\" href=\"default.asp?pg=pgDownload&ixAttachment=7\">", sHtml);
			Assert.Contains("<a href=\"http://example.com/x\" class=\"ext\" target=\"_blank\">", sHtml);
		}

		[Fact]
		public void RemoveUnpermittedAttachmentReferencesMarksOthers()
		{
			var hp = Parse(sPage);
			// Attachment 9 is not in the permitted list, so its img source becomes NOT_PERMITTED.
			// The link to permitted attachment 7 stays as it was.
			hp.RemoveUnpermittedAttachmentReferences(new[] { 7 });
			Assert.Equal(new[] { "cat.gif", "NOT_PERMITTED" }, hp.FindReferences());
			Assert.Contains("default.asp?pg=pgDownload&ixAttachment=7", hp.FindLinks());
		}

		[Fact]
		public void ExtractTextDecodesEntities()
		{
			// Tags are dropped and &lt; and &gt; are decoded into angle brackets.
			Assert.Equal("a <b> c", ObdaLor.HtmlParser.HtmlParser.ExtractText("<p>a &lt;b&gt; <i>c</i></p>"));
		}

		[Fact]
		public void InitializeDropsNulsAndEscapesServerTags()
		{
			var hp = Parse("<p>a\0b <% Response.End %></p>");
			// The NUL character is dropped and the opening of the server tag is escaped as &lt;%.
			Assert.Equal("<p>ab &lt;% Response.End %></p>", hp.RenderHtml());
		}
	}
}
