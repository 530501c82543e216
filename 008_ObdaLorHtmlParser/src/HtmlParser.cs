/*
 * Sanitizes untrusted HTML by loading it into an HtmlAgilityPack document and cutting it down in
 * place. Scrub runs a fixed pipeline over that shared document: it prunes over-deep subtrees,
 * applies the element whitelist and blacklist, drops comments, and removes link and image URLs
 * whose scheme is not allowed. It then filters attributes and inline CSS against whitelists, and
 * finishes with a text pass that replaces script-like text. Other public methods walk the same
 * document to list hrefs or src values, rewrite image sources, add attributes to anchors, or blank
 * out attachment URLs that are not permitted. Initialize must run before any of them, and
 * RenderHtml serializes whatever state the document has reached; ExtractText is static and uses
 * its own document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using Wasabi.Runtime.Functional;

using HtmlAgilityPack;

namespace ObdaLor.HtmlParser {
	/// <summary>
	/// Each instance holds one parsed document in doc, and every method edits that document in
	/// place, so the order of calls decides the result.
	/// </summary>
	public sealed class HtmlParser {

		/// <summary>
		/// The document node counts as depth 1, so with this limit no kept node lies deeper than
		/// 500 levels; anything lower is removed together with its subtree.
		/// </summary>
		private const int MAX_NODE_DEPTH =500;

		/// <summary>
		/// Matches the opening of an event-handler attribute such as onclick= or onMouseOver =, in
		/// any case.
		/// </summary>
		private static Regex reJSAttribute = new Regex( @"on[a-z]+\s*=",
			RegexOptions.IgnoreCase | RegexOptions.Compiled );

		/// <summary>
		/// Allows CR or LF between the letters and whitespace before the colon, in any case; for
		/// example "Java\nScript :" matches.
		/// </summary>
		private static Regex reJavascript = new Regex( @"j[\r\n]*a[\r\n]*v[\r\n]*a[\r\n]*s[\r\n]*c[\r\n]*r[\r\n]*i[\r\n]*p[\r\n]*t[\s\r\n]*:",
			RegexOptions.IgnoreCase | RegexOptions.Compiled );
		/// <summary>
		/// Has three alternatives: an opening-to-closing script tag pair with anything between, the
		/// javascript-colon pattern above, or a lone opening script tag. The first alternative is
		/// greedy, so two script blocks and the text between them match as one span.
		/// </summary>
		private static Regex reJavascriptStrict = new Regex( @"(<[\s]*script[\s]*>[\s\S]*<[\s]*\/[\s]*script[\s]*>)|(" + reJavascript.ToString( ) + ")|(<[\\s]*script[\\s]*>)", RegexOptions.IgnoreCase | RegexOptions.Compiled );

		/// <summary>
		/// Matches "vb" only as a whole class token, and the bordering space goes with it: "link
		/// vb" becomes "link".
		/// </summary>
		private static Regex reVbClass = new Regex( "(^| )vb( |$)" );
		/// <summary>
		/// Used on a URL prefix after one round of entity decoding, so any entity still present
		/// there means the text was encoded twice; for example "&amp;amp;x;" decodes to "&amp;x;",
		/// which matches.
		/// </summary>
		private static Regex reCharacterReference = new Regex( @"&[a-z0-9#]+;", RegexOptions.IgnoreCase | RegexOptions.Compiled );
		/// <summary>
		/// Covers every ASCII control character, the space and DEL; these are stripped before a
		/// URL's scheme is judged.
		/// </summary>
		private static Regex reUrlIgnoredChars = new Regex( @"[\x00-\x20\x7f]", RegexOptions.Compiled );
		/// <summary>
		/// Compared exactly against a lowercased prefix, so scheme case in the input does not
		/// matter.
		/// </summary>
		private static readonly string[] rgLinkSchemes = { "http", "https", "ftp", "mailto" };
		/// <summary>
		/// Needs default.asp? followed by pg=pgDownload and ixAttachment=digits in either order.
		/// For "default.asp?ixAttachment=12&amp;pg=pgDownload", the number 12 lands in
		/// ixAttachment2; with pg first it lands in ixAttachment1.
		/// </summary>
		private static Regex reAttachmentURI = new Regex( "default.asp\\?.*(pg=pgDownload.*ixAttachment=(?<ixAttachment1>\\d+)|ixAttachment=(?<ixAttachment2>\\d+).*pg=pgDownload)" );

		/*
			Denotes which html element attributes are allowed to pass through the HTML scrubber.
			This list might need to be expanded if it turns out that the
			wiki uses other attributes that we have not allowed through.
		*/
		private static Dictionary<string, byte> dictWhiteListHTMLAttributes = new Dictionary<string, byte>( ) {
		    {"abbr", 0},
			{"accept", 0},
			{"accept-charset", 0},
			{"accesskey", 0},
			{"action", 0},
			{"align", 0},
			{"alink", 0},
			{"alt", 0},
			{"archive", 0},
			{"axis", 0},
			{"background", 0},
			{"bgcolor", 0},
			{"border", 0},
			{"cellpadding", 0},
			{"cellspacing", 0},
			{"char", 0},
			{"charoff", 0},
			{"charset", 0},
			{"checked", 0},
			{"cite", 0},
			{"class", 0},
			{"classid", 0},
			{"clear", 0},
			{"code", 0},
			{"codebase", 0},
			{"codetype", 0},
			{"color", 0},
			{"cols", 0},
			{"colspan", 0},
			{"compact", 0},
			{"content", 0},
			{"coords", 0},
			{"data", 0},
			{"datetime", 0},
			{"declare", 0},
			{"defer", 0},
			{"dir", 0},
			{"disabled", 0},
			{"enctype", 0},
			{"face", 0},
			{"fc_linktext", 0},
			{"fc_href", 0},
			{"fc_src", 0},
			{"fc_deleteme", 0},
			{"fc_keeptarget", 0},
			{"for", 0},
			{"frame", 0},
			{"frameborder", 0},
			{"headers", 0},
			{"height", 0},
			{"href", 0},
			{"hreflang", 0},
			{"hspace", 0},
			{"http-equiv", 0},
			{"id", 0},
			{"ismap", 0},
			{"label", 0},
			{"lang", 0},
			{"language", 0},
			{"link", 0},
			{"longdesc", 0},
			{"marginheight", 0},
			{"marginwidth", 0},
			{"maxlength", 0},
			{"media", 0},
			{"method", 0},
			{"multiple", 0},
			{"name", 0},
			{"nohref", 0},
			{"noresize", 0},
			{"noshade", 0},
			{"nowrap", 0},
			{"object", 0},
			{"plugin_type", 0},
			{"plugin_data", 0},
			{"plugin_content", 0},
			{"profile", 0},
			{"prompt", 0},
			{"readonly", 0},
			{"rel", 0},
			{"rev", 0},
			{"rows", 0},
			{"rowspan", 0},
			{"rules", 0},
			{"scheme", 0},
			{"scope", 0},
			{"scrolling", 0},
			{"selected", 0},
			{"shape", 0},
			{"size", 0},
			{"span", 0},
			{"src", 0},
			{"standby", 0},
			{"start", 0},
			{"style", 0},
			{"summary", 0},
			{"tabindex", 0},
			{"target", 0},
			{"text", 0},
			{"title", 0},
			{"type", 0},
			{"usemap", 0},
			{"valign", 0},
			{"value", 0},
			{"valuetype", 0},
			{"version", 0},
			{"vlink", 0},
			{"vspace", 0},
			{"width", 0}
		};

		/*
			Denotes which css properties are allowed to pass through the CSS scrubber
			in the HTML scrubber. This list might need to be expanded if it turns out that
			the wiki uses other CSS properties that we have not allowed through.
 		*/
		private static Dictionary<string, byte> dictWhiteListCSSProperties = new Dictionary<string, byte>() {
		    {"azimuth", 0},
			{"background", 0},
			{"background-attachment", 0},
			{"background-color", 0},
			{"background-position", 0},
			{"background-repeat", 0},
			{"border", 0},
			{"border-bottom", 0},
			{"border-bottom-color", 0},
			{"border-bottom-style", 0},
			{"border-bottom-width", 0},
			{"border-collapse", 0},
			{"border-color", 0},
			{"border-left", 0},
			{"border-left-color", 0},
			{"border-left-style", 0},
			{"border-left-width", 0},
			{"border-right", 0},
			{"border-right-color", 0},
			{"border-right-style", 0},
			{"border-right-width", 0},
			{"border-spacing", 0},
			{"border-style", 0},
			{"border-top", 0},
			{"border-top-color", 0},
			{"border-top-style", 0},
			{"border-top-width", 0},
			{"border-width", 0},
			{"bottom", 0},
			{"caption-side", 0},
			{"clear", 0},
			{"clip", 0},
			{"color", 0},
			{"counter-increment", 0},
			{"counter-reset", 0},
			{"direction", 0},
			{"display", 0},
			{"elevation", 0},
			{"empty-cells", 0},
			{"float", 0},
			{"font", 0},
			{"font-family", 0},
			{"font-size", 0},
			{"font-style", 0},
			{"font-variant", 0},
			{"font-weight", 0},
			{"height", 0},
			{"left", 0},
			{"letter-spacing", 0},
			{"line-height", 0},
			{"list-style", 0},
			{"list-style-position", 0},
			{"list-style-type", 0},
			{"margin", 0},
			{"margin-bottom", 0},
			{"margin-left", 0},
			{"margin-right", 0},
			{"margin-top", 0},
			{"max-height", 0},
			{"max-width", 0},
			{"min-height", 0},
			{"min-width", 0},
			{"orphans", 0},
			{"outline", 0},
			{"outline-color", 0},
			{"outline-style", 0},
			{"outline-width", 0},
			{"overflow", 0},
			{"padding", 0},
			{"padding-bottom", 0},
			{"padding-left", 0},
			{"padding-right", 0},
			{"padding-top", 0},
			{"page-break-after", 0},
			{"page-break-before", 0},
			{"page-break-inside", 0},
			{"pause", 0},
			{"pause-after", 0},
			{"pause-before", 0},
			{"pitch", 0},
			{"pitch-range", 0},
			{"position", 0},
			{"quotes", 0},
			{"richness", 0},
			{"right", 0},
			{"speak", 0},
			{"speak-header", 0},
			{"speak-numeral", 0},
			{"speak-punctuation", 0},
			{"speech-rate", 0},
			{"stress", 0},
			{"table-layout", 0},
			{"text-align", 0},
			{"text-decoration", 0},
			{"text-indent", 0},
			{"text-transform", 0},
			{"top", 0},
			{"unicode-bidi", 0},
			{"vertical-align", 0},
			{"visibility", 0},
			{"voice-family", 0},
			{"volume", 0},
			{"white-space", 0},
			{"widows", 0},
			{"width", 0},
			{"word-spacing", 0},
			{"z-index", 0}
		};

		/// <summary>
		/// Whitelist keeps the element and later checks its children; Blacklist deletes the element
		/// together with everything inside it.
		/// </summary>
		private enum NodeApproval {
			Whitelist = 1,
			Blacklist = 2
		}
		/* In RemoveNonWhiteListNodes, If a node name is not
		   in this dictionary OR HasNecessaryAncestors(node) is false,
		   we remove the tag and keep all of its children
		*/
		private static Dictionary<string, NodeApproval> dictNodeWhiteListBlackList = new Dictionary<string, NodeApproval>( ) {
			{"#text", NodeApproval.Whitelist},
			{"a", NodeApproval.Whitelist},
			{"address", NodeApproval.Whitelist},
			{"b", NodeApproval.Whitelist},
			{"blockquote", NodeApproval.Whitelist},
			{"body", NodeApproval.Whitelist},
			{"br", NodeApproval.Whitelist},
			{"caption", NodeApproval.Whitelist},
			{"code", NodeApproval.Whitelist},
			{"col", NodeApproval.Whitelist},
			{"colgroup", NodeApproval.Whitelist},
			{"dd", NodeApproval.Whitelist},
			{"div", NodeApproval.Whitelist},
			{"dl", NodeApproval.Whitelist},
			{"dt", NodeApproval.Whitelist},
			{"em", NodeApproval.Whitelist},
			{"h1", NodeApproval.Whitelist},
			{"h2", NodeApproval.Whitelist},
			{"h3", NodeApproval.Whitelist},
			{"h4", NodeApproval.Whitelist},
			{"h5", NodeApproval.Whitelist},
			{"h6", NodeApproval.Whitelist},
			{"h7", NodeApproval.Whitelist},
			{"hr", NodeApproval.Whitelist},
			{"html", NodeApproval.Whitelist},
			{"i", NodeApproval.Whitelist},
			{"img", NodeApproval.Whitelist},
			{"input", NodeApproval.Whitelist},
			{"li", NodeApproval.Whitelist},
			{"map", NodeApproval.Whitelist},
			{"ol", NodeApproval.Whitelist},
			{"p", NodeApproval.Whitelist},
			{"page", NodeApproval.Whitelist},
			{"pre", NodeApproval.Whitelist},
			{"q", NodeApproval.Whitelist},
			{"span", NodeApproval.Whitelist},
			{"strike", NodeApproval.Whitelist},
			{"s", NodeApproval.Whitelist},
			{"strong", NodeApproval.Whitelist},
			{"sub", NodeApproval.Whitelist},
			{"sup", NodeApproval.Whitelist},
			{"table", NodeApproval.Whitelist},
			{"tbody", NodeApproval.Whitelist},
			{"td", NodeApproval.Whitelist},
			{"tfoot", NodeApproval.Whitelist},
			{"th", NodeApproval.Whitelist},
			{"thead", NodeApproval.Whitelist},
			{"tr", NodeApproval.Whitelist},
			{"u", NodeApproval.Whitelist},
			{"ul", NodeApproval.Whitelist},
			{"dir", NodeApproval.Blacklist},
			{"embed", NodeApproval.Blacklist},
			{"event", NodeApproval.Blacklist},
			{"frame", NodeApproval.Blacklist},
			{"frameset", NodeApproval.Blacklist},
			{"head", NodeApproval.Blacklist},
			{"history", NodeApproval.Blacklist},
			{"import", NodeApproval.Blacklist},
			{"isIndex", NodeApproval.Blacklist},
			{"link", NodeApproval.Blacklist},
			{"meta", NodeApproval.Blacklist},
			{"namespace", NodeApproval.Blacklist},
			{"navigator", NodeApproval.Blacklist},
			{"object", NodeApproval.Blacklist},
			{"option", NodeApproval.Blacklist},
			{"param", NodeApproval.Blacklist},
			{"popup", NodeApproval.Blacklist},
			{"script", NodeApproval.Blacklist},
			{"select", NodeApproval.Blacklist},
			{"style", NodeApproval.Blacklist},
			{"textarea", NodeApproval.Blacklist},
			{"title", NodeApproval.Blacklist},
			{"userprofile", NodeApproval.Blacklist}
		};

// AncestorIs and HasNecessaryAncestors are used to make sure
// specific nodes have the given ancestors. Valid cases include
// Table children in a table etc

		private static bool AncestorIs (HtmlNode node, string tag) {
			// Walks up the parent chain recursively, so a table at any height counts. A td inside
			// tr inside tbody inside table is true, and the walk ends false once it passes the
			// document node, whose parent is null.
			HtmlNode Parent = node.ParentNode;
			return (Parent != null && (Parent.Name.Equals( tag ) || AncestorIs( Parent, tag )));
		}

		// This dictionary holds the "parent" node in the case described above
		private static Dictionary<string, string> RequiredAncestor = new Dictionary<string, string>( ) {
			{"caption", "table"},
			{"col", "table"},
			{"colgroup", "table"},
			{"tbody", "table"},
			{"td", "table"},
			{"th", "table"},
			{"thead", "table"},
			{"tfoot", "table"},
			{"tr", "table"}
		};

		private static bool HasNecessaryAncestors (HtmlNode node) {
			// Names without an entry in RequiredAncestor always pass; a td with no table above it
			// fails and is unwrapped by RemoveNonWhitelistNodes, so its contents survive.
			return !RequiredAncestor.ContainsKey( node.Name ) || AncestorIs( node, RequiredAncestor[node.Name] );
		}


		/// <summary>
		/// Accepts rgb() with digits, whitespace, commas and percent signs inside, such as rgb(10%,
		/// 20, 30).
		/// </summary>
		private const string sreCSSRGB = @"rgb\([0-9\s,%]+\)";
		/// <summary>
		/// One permitted character of an ordinary CSS value. Dots, quotes, slashes, colons and
		/// parentheses are outside it, so "1.5em" and "url(x)" fail reCSSValue while "10px" and
		/// "#ff0000" pass.
		/// </summary>
		private const string sreCSSNORMAL = @"[0-9a-z\s_\-,\#\%]";
		// CSS doesn't have a consistent grammar, unfortunately...
		// Combine the RGB() regex with the default one...
		private static Regex reCSSValue =
			new Regex( string.Format( @"^({0}|{1})+$", sreCSSRGB, sreCSSNORMAL ),
			RegexOptions.IgnoreCase | RegexOptions.Compiled );

		// The HTML document which will be scrubbed
		private HtmlDocument doc;

		/// <summary>
		/// Initializes the external HTML to be parsed and scrubbed
		/// </summary>
		/// <param name="sHTML">HTML (as a string) to scrub</param>
		public void Initialize( string sHTML ) {
			sHTML = sHTML.Replace( "\0", "" ); // Parser can crash without this
			sHTML = sHTML.Replace( "<%", "&lt;%" ); // don't parse programming into wiki-html
			// A fresh document replaces any earlier one, so edits made to previously loaded HTML
			// are discarded.
			this.doc = new HtmlDocument( );
			this.doc.LoadHtml( sHTML );
		}

		/// <summary>
		/// Collects the href of every anchor that has one, in document order, and optionally merges
		/// attribute markup returned by the callback into each anchor.
		/// </summary>
		private string[] FindLinksImpl ( Function<string, string> fxnLinkAttributes ) {

			// Called before Initialize, there is no document, so the result is an empty array
			// rather than an exception.
			if ( this.doc == null ) { return new string[0]; }

			HtmlNodeCollection nodes = this.doc.DocumentNode.SelectNodes( "//a[@href]" );
			// SelectNodes yields null, not an empty collection, when nothing matches.
			if ( nodes == null ) { return new string[0]; }

			ArrayList alUrls = new ArrayList( );

			HtmlAttribute att;
			foreach ( HtmlNode node in nodes ) {

				att = node.Attributes["href"];
				if ( att != null ) {

					if ( fxnLinkAttributes != null ) {
						// The callback receives the raw href and returns attribute markup such as
						// class="ext" title="x"; an empty string adds nothing.
						TransferAttributeStringToNode(
							fxnLinkAttributes.Invoke( att.Value ),
							node
						);
					}
					// att was read before the transfer, which swaps in new attribute objects, so
					// the recorded URL is the original href even if the callback string supplied a
					// new one.
					alUrls.Add( att.Value );
				}
			}

			// Converts the untyped ArrayList into the string array callers expect.
			return (string[])alUrls.ToArray( typeof( string ) );

		}

		private void TransferAttributeStringToNode ( string sAttributes, HtmlNode nodeTarget ) {

			// An empty attribute string means there is nothing to merge.
			if ( sAttributes.Length == 0 || nodeTarget == null ) { return; }

			// ListEmDiff's ClassifyWikiDocHtml function does this via string
			// manipulations against the html rather than using a dom
			// As such, we have to build up a fake "span" node and then
			// assign its attributes to the real node, because adding the
			// attributes directly would create parsing errors if, say,
			// the json blob was specified
			HtmlNode nodeFake = HtmlNode.CreateNode(
				String.Format( "<span {0}></span>", sAttributes )
			);

			// Each parsed attribute replaces the one with the same name. Removing it first avoids
			// duplicates, so class="ext" merged onto an anchor with class="old" leaves only
			// class="ext".
			foreach ( HtmlAttribute att in nodeFake.Attributes ) {
				nodeTarget.Attributes.Remove( att.Name );
				nodeTarget.Attributes.Append( att );
			}
			
		}

		/// <summary>
		/// Takes one XPath step, such as "script" or "comment()", and removes every match together
		/// with its subtree; the parent check skips a match that has no parent.
		/// </summary>
		public void RemoveNodeType( string sNodeName ) {
			HtmlNodeCollection nodeToRm = this.doc.DocumentNode.SelectNodes( "//" + sNodeName );
			if ( nodeToRm != null ) {
				foreach ( HtmlNode p in nodeToRm ) {
					if ( p.ParentNode != null ) { p.ParentNode.RemoveChild( p ); }
				}
			}
		}

		private void RemoveCommentNodes( ) {
			// comment() is the XPath node test for HTML comments, so all of them are deleted
			// wherever they sit.
			RemoveNodeType( "comment()" );
		}

		/// <summary>
		/// Iterates through the html document and removes any nodes that aren't in the white list.
		/// If a node is in the black list, it's removed with all of its children.
		/// </summary>
		/// <param name="root">Node to start the traversal</param>
		private void RemoveNonWhitelistNodes( HtmlNode root ) {
			// A root without children has nothing to filter.
			if ( root == null || root.ChildNodes == null || root.ChildNodes.Count == 0 ) { return; }

			// queueParentNodes holds approved nodes whose children still need checking; queueNodes
			// holds the candidates currently being judged.
			Queue<HtmlNode> queueParentNodes = new Queue<HtmlNode>( );
			Queue<HtmlNode> queueNodes = new Queue<HtmlNode>( );

			// Seed the BFS search			
			queueParentNodes.Enqueue( root );

			HtmlNode parentNode = null;
			HtmlNode node = null;

			while ( queueParentNodes.Count > 0 ) {
				parentNode = queueParentNodes.Dequeue();
				// All children of an approved parent are queued before any of them is removed or
				// unwrapped.
				foreach ( HtmlNode child in parentNode.ChildNodes ) {
					queueNodes.Enqueue(child);
				}

				while ( queueNodes.Count > 0 ) {
					node = queueNodes.Dequeue();

					// Remove the node if its not white listed or if it doesn't
					// have the correct ancestors
					if ( !dictNodeWhiteListBlackList.ContainsKey( node.Name ) || !HasNecessaryAncestors( node ) ) {
						// Children are queued before the unwrap moves them into this node's
						// parent, which is parentNode, so they are judged in the same inner loop
						// as direct children of parentNode. That is why the blacklist branch can
						// remove them from parentNode. For example, in font>(script, b) under
						// body, the font is unwrapped, the script is deleted, and the b is kept.
						foreach ( HtmlNode child in node.ChildNodes ) { queueNodes.Enqueue( child ); }
						RemoveNodeAndKeepChildren( node );
						continue;
					} else if ( dictNodeWhiteListBlackList[node.Name] == NodeApproval.Blacklist ) {
						// The whole subtree goes with it, so its children are never visited.
						parentNode.RemoveChild( node );
						continue;
					}

					// An approved node becomes a parent in turn, and its children are judged in a
					// later round.
					queueParentNodes.Enqueue(node);
				}
			}

		}


		/// <summary>
		/// Moves each child in after the previously moved one, which keeps their order, then
		/// deletes the emptied node: font(a, b(c)) becomes a, b(c) in the font's place. The only
		/// caller passes child nodes, so parent is set.
		/// </summary>
		private void RemoveNodeAndKeepChildren( HtmlNode node ) {
			HtmlNode parent = node.ParentNode;
			if ( node.ChildNodes != null ) {
				HtmlNode nodeLast = node;
				foreach ( HtmlNode child in node.ChildNodes ) {
					parent.InsertAfter( child, nodeLast );
					nodeLast = child;
				}
			}
			parent.RemoveChild( node );
		}

		/// <summary>
		/// A missing or empty link is accepted; otherwise the scheme must be allowed and the text
		/// must also match the pattern below.
		/// </summary>
		private bool IsWhitelistedLink( string sLink ) {
			if ( string.IsNullOrEmpty( sLink ) ) { return true; }
			if ( !HasPermittedScheme( sLink ) ) { return false; }
			return Regex.IsMatch( sLink.ToLowerInvariant( ), @"(?:^#|(?:[a-z0-9_\-]+\.)|\?)|(?:^(?:https?|ftp)://)" );
			/* ... the above regex checks for any of the following:

				^# ....for html anchors pointing on the same page
				[a-z0-9_\-]+\. .... src="cat.gif" or href="wiki.asp"
				\? ... QueryStrings, even w/out junk-filenames
				^(?:https?|ftp):// ... for referring to all other HTTP stuffs

				Everything (incld. whitespace) past the :// will be matched
				...we can't be sure that there's no Java after the :// if we
				use [^:]*:
			*/
		}

		// A link either has no scheme (relative) or one of rgLinkSchemes, judged
		// the way a browser reads it: entities decoded, whitespace and controls dropped.
		private static bool HasPermittedScheme( string sLink ) {
			string sDecoded = reUrlIgnoredChars.Replace( HttpUtility.HtmlDecode( sLink ), "" ).ToLowerInvariant( );
			// A scheme can only come before the first slash, question mark or hash, so "a/b:c" has
			// the prefix "a" and counts as relative.
			int ichEnd = sDecoded.IndexOfAny( new char[] { '/', '?', '#' } );
			string sPrefix = ichEnd < 0 ? sDecoded : sDecoded.Substring( 0, ichEnd );
			// An entity left after decoding makes the prefix impossible to judge, so the link is
			// refused.
			if ( reCharacterReference.IsMatch( sPrefix ) ) { return false; }
			int ichColon = sPrefix.IndexOf( ':' );
			// Without a colon the link is relative and allowed; otherwise the text before the
			// first colon must equal one of rgLinkSchemes, so "ftp:" passes and "data:" does not.
			return ichColon < 0 || Array.IndexOf( rgLinkSchemes, sPrefix.Substring( 0, ichColon ) ) >= 0;
		}

		/// <summary>
		/// An image whose src fails IsWhitelistedLink keeps its element and other attributes and
		/// loses only src.
		/// </summary>
		private void RemoveDangerousImgNodes( ) {
			HtmlNodeCollection nodes = this.doc.DocumentNode.SelectNodes( "//img[@src]" );
			if ( nodes != null ) {
				foreach ( HtmlNode node in nodes ) {
					if ( !IsWhitelistedLink( node.Attributes["src"].Value ) ) {
						node.Attributes.Remove( "src" );
					}
				}
			}
		}
		/// <summary>
		/// As with images, only the href goes, so the anchor and its text stay.
		/// </summary>
		private void RemoveDangerousLinkNodes( ) {
			HtmlNodeCollection nodes = this.doc.DocumentNode.SelectNodes( "//a[@href]" );
			if ( nodes != null ) {
				foreach ( HtmlNode node in nodes ) {
					if ( !IsWhitelistedLink( node.Attributes["href"].Value ) ) {
						node.Attributes.Remove( "href" );
					}
				}
			}
		}

		/// <summary>
		/// The callback maps each src of an img or input to a new value; a null or empty result
		/// leaves the original in place.
		/// </summary>
		public void RewriteImgSources( Function<string, string> fxnImgSource ) {
			if ( fxnImgSource == null ) { return; }
			HtmlNodeCollection nodes = this.doc.DocumentNode.SelectNodes("//img[@src] | //input[@src]");

			string sValueCurrent, sValueNew;
			if ( nodes != null ) {
				foreach ( HtmlNode node in nodes ) {
					sValueCurrent = node.Attributes["src"].Value;
					sValueNew = fxnImgSource.Invoke( sValueCurrent );

					if ( sValueNew != null && sValueNew.Length > 0 ) {
						node.Attributes["src"].Value = sValueNew;
					}
				}
			}
		}

		/// <summary>
		/// Lists hrefs without any callback, so the document is not changed.
		/// </summary>
		public string[] FindLinks( ) { return FindLinksImpl( null ); }

		/// <summary>
		/// Breadth-first walk from the document node that collects the src of any element. Values
		/// come level by level rather than in source order, and duplicates are kept.
		/// </summary>
		public string[] FindReferences() {
			List<string> references = new List<string>();

			Queue<HtmlNode> queueNodes = new Queue<HtmlNode>();
			queueNodes.Enqueue(this.doc.DocumentNode);
			while (queueNodes.Count > 0) {
				HtmlNode node = queueNodes.Dequeue();
				string src = node.GetAttributeValue("src", null);
				if (src != null) {
					references.Add(src);
				}
				foreach (HtmlNode child in node.ChildNodes) {
					queueNodes.Enqueue(child);
				}
			}

			return references.ToArray();
		}

		/// <summary>
		/// On anchors with an href, removes the wikiNew text and the vb class token from class,
		/// then merges attribute markup from the callback.
		/// </summary>
		public void ClassifyLinks( Function<string, string> fxnLinkAttributes ) {

			if ( this.doc == null ) { return; }

			HtmlNodeCollection nodes = this.doc.DocumentNode.SelectNodes( "//a[@href]" );
			if ( nodes == null ) { return; }

			HtmlAttribute attHref, attClass;
			string sClass;
			foreach ( HtmlNode node in nodes ) {
				attHref = node.Attributes["href"];
				if ( attHref != null ) {

					attClass = node.Attributes["class"];
					if ( attClass != null ) {
						sClass = attClass.Value;
						// A plain substring removal, so it also cuts inside longer class names:
						// "wikiNewPage" becomes "Page".
						sClass = sClass.Replace( "wikiNew", "" );
						// "vb" is a noop, remove. Can be e.g. 'vb', 'vb ', ' vb' 
						sClass = reVbClass.Replace( sClass, "" );
						// The class attribute is written back even when it ends up empty.
						node.Attributes["class"].Value = sClass;
					}

					if ( fxnLinkAttributes != null ) {
						TransferAttributeStringToNode(
							fxnLinkAttributes.Invoke( attHref.Value ),
							node
						);
					}

				}
			}

		}

		// Do all the magic.
		public void Scrub( ) {

			// Nothing to scrub until Initialize has loaded a document.
			if ( this.doc == null ) { return; }

			// Depth pruning runs first so that the recursive and breadth-first passes below work
			// on a tree no deeper than MAX_NODE_DEPTH.
			RemoveOverlyDeepNodes( this.doc.DocumentNode, 1 );
			// Element filtering comes before the link and attribute passes, so those passes never
			// spend work on nodes that are about to be deleted.
			RemoveNonWhitelistNodes( this.doc.DocumentNode );
			RemoveCommentNodes( ); 
			RemoveDangerousLinkNodes( );
			RemoveDangerousImgNodes( );
			// Attribute filtering starts at the document node and visits every surviving element.
			RemoveDangerousAttributes( this.doc.DocumentNode );
			// This must be the last step...
			FinalScrub( );

		}

		//This functions removes all references to attachments that were included by users who are not authorized
		//to see them.
		public void RemoveUnpermittedAttachmentReferences(int[] ixPermittedAttachments) {
			// Used as a set: the keys are the permitted indexes and the values are ignored, which
			// makes each lookup constant time.
			Dictionary<int, int> PermittedAttachments = new Dictionary<int, int> ();

			foreach (int ixPermittedAttachment in ixPermittedAttachments) {
				// Assigning by index instead of Add lets repeated indexes in the input collapse
				// without an exception.
				PermittedAttachments[ixPermittedAttachment] = 0;
			}
			
			Queue<HtmlNode> queueNodes = new Queue<HtmlNode> ();
			// Starting at the document node means every element in the tree is examined.
			queueNodes.Enqueue (this.doc.DocumentNode);

			while (queueNodes.Count > 0) {
				HtmlNode node = queueNodes.Dequeue ();
				// Only src and href are checked for attachment URLs.
				string[] rgAttributes = new string[2]; 
				rgAttributes[0] = "src";
				rgAttributes[1] = "href";
				foreach (string sAttribute in rgAttributes) {
					string s = node.GetAttributeValue (sAttribute, null);
					if (s != null) {
						Match match = reAttachmentURI.Match (s);
						// Uses whichever named group matched. If neither matched, ixAttachment2
						// fails the check below and the attribute stays as it is.
						string sgroup = match.Groups["ixAttachment1"].Success ? "ixAttachment1" : "ixAttachment2";
						if (match.Groups[sgroup].Success) {
							//we use negation of the acceptance list because the ix's are provided in an unordered array.
							//we've effectively shifted the O(n) complexity to the loop above.
							if (!PermittedAttachments.ContainsKey (int.Parse (match.Groups[sgroup].Value))) {
								// The URL is overwritten and the element kept. With permitted {3,
								// 7}, an href "default.asp?pg=pgDownload&ixAttachment=9" becomes
								// NOT_PERMITTED.
								node.SetAttributeValue (sAttribute, "NOT_PERMITTED");
							}
						}
					}
				}
				foreach (HtmlNode child in node.ChildNodes) {
					queueNodes.Enqueue (child);
				}
			}
		}

						

		/// <summary>
		/// Returns -1 once cDepth passes MAX_NODE_DEPTH, which makes the caller delete that child
		/// and its subtree. A child at depth 501 is dropped, so a depth-500 node keeps none.
		/// Otherwise it returns cDepth for a leaf, or the value from the last child kept; Scrub
		/// ignores this value.
		/// </summary>
		private int RemoveOverlyDeepNodes ( HtmlNode node, int cDepth ) {
			if ( cDepth > MAX_NODE_DEPTH ) {
				return( -1 );
			}

			// Takes a snapshot of the children because removing a child inside the loop would
			// otherwise change the live ChildNodes collection.
			List<HtmlNode> list = new List<HtmlNode>();
			foreach ( HtmlNode n in node.ChildNodes ) {
				list.Add( n );
			}

			int cRet = cDepth;
			int cRetTmp;
			foreach ( HtmlNode n in list ) {
				cRetTmp = RemoveOverlyDeepNodes ( n, cDepth + 1 );
				if ( cRetTmp == -1 ) {
					node.RemoveChild( n );
				} else {
					cRet = cRetTmp;
				}
			}
			return ( cRet );
		}

		/// <summary>
		/// Serializes the document, and only when reJavascriptStrict matches does it replace every
		/// match with java_script and reparse the result through InnerHtml. The colon belongs to
		/// the match, so text "javascript: tips" becomes "java_script tips".
		/// </summary>
		private void FinalScrub( ) {
			string sCurrent = this.doc.DocumentNode.WriteContentTo( );
			if ( reJavascriptStrict.IsMatch( sCurrent ) ) {
				// Tell the browser to not parse scripts
				this.doc.DocumentNode.InnerHtml = reJavascriptStrict.Replace(
					sCurrent,
					"java_script"
				);
			}
		}

		/// <summary>
		/// Breadth-first walk from root in which every attribute of every node is normalized,
		/// checked against the whitelist, and, for URL and style attributes, checked further.
		/// </summary>
		private void RemoveDangerousAttributes( HtmlNode root ) {

			if ( root == null ) { return; }

			Queue<HtmlNode> queueNodes = new Queue<HtmlNode>( );
			Queue<HtmlAttribute> queueAttributes = new Queue<HtmlAttribute>( );

			// Seed the BFS search			
			queueNodes.Enqueue( root );

			HtmlNode node = null;
			HtmlAttribute attribute = null;

			while ( queueNodes.Count > 0 ) {
				node = queueNodes.Dequeue();
				// Attributes are copied into a queue first because some of them are removed while
				// the node is being processed.
				foreach ( HtmlAttribute att in node.Attributes ) { queueAttributes.Enqueue( att ); }
				
				while ( queueAttributes.Count > 0 ) {
					attribute = queueAttributes.Dequeue();

					// lowercase, strip any quotes and trim, leaving <p style=" color:   red; ">Hi</p>
					// to get a clean attrib. value for this nested loop
					attribute.Name = attribute.Name.Replace("'", "").Replace("\"", "").Trim().ToLower();
					// Double quotes in a value become &quot; so they cannot close the attribute
					// when it is written out.
					attribute.Value = attribute.Value.Replace("\"", "&quot;").Trim();

					// Any attribute not on dictWhiteListHTMLAttributes is dropped, with no other
					// check.
					if ( !dictWhiteListHTMLAttributes.ContainsKey( attribute.Name ) ) {
						node.Attributes.Remove( attribute );
						continue;
					}

					// URL-valued attributes must carry a permitted scheme (or none)
					if ( ( attribute.Name == "background" || attribute.Name == "longdesc" || attribute.Name == "cite"
						|| ( attribute.Name == "src" && node.Name == "input" ) )
						&& !HasPermittedScheme( attribute.Value ) ) {
						// The earlier link passes never see these URL-valued attributes, so a
						// disallowed scheme here drops the attribute; for example
						// background="data:x" is removed.
						node.Attributes.Remove( attribute );
						continue;
					}

					// Deal with the CSS in the style attribute
					if ( attribute.Name == "style" ) {
						// Get rid of any invaild CSS declarations in the attribute's value.
						attribute.Value = sGetSafeDeclaration( attribute.Value );
						// If after getting rid of them there isn't anything left then remove the whole attribute
						if ( String.IsNullOrEmpty( attribute.Value ) ) {
							// A style whose declarations were all rejected is removed entirely
							// rather than left empty.
							node.Attributes.Remove( attribute );
							continue;
						}
					}
				}

				// Children are queued only after their parent's attributes are settled, so every
				// node in the tree is visited once.
				foreach ( HtmlNode child in node.ChildNodes ) {
					queueNodes.Enqueue(child);
				}
			}
		}

		/// <summary>
		/// This will strip any invalid css declarations from the sUnsafeDeclaration. The declarations are
		/// expected to conform to the css spec found here: http://www.w3.org/TR/REC-CSS1/#ranges
		/// 
		/// For example:
		/// Calling the function with a style declaration of "color:green;white-space:nowrap;alert;background"
		/// will return a string of "color:green; white-space:nowrap" because neither alert nor background
		/// has a value.
		/// </summary>
		/// <param name="sUnsafeDeclaration">A string of css-properties to be scrubbed.</param>
		/// <returns></returns>
		private static string sGetSafeDeclaration( string sUnsafeDeclaration ) {

			// Null or empty input comes back unchanged.
			if ( String.IsNullOrEmpty( sUnsafeDeclaration ) ) { return sUnsafeDeclaration; }


			// A trailing semicolon produces an empty piece, which the length check below discards.
			string[] rgDeclarations = sUnsafeDeclaration.Split(';');
			StringBuilder builder = new StringBuilder( );

			foreach ( string sDeclaration in rgDeclarations ) {

				var rgProperties = sDeclaration.Trim( ).Split( ':' );

				//each declaration must have a property and (property) value for us to keep it.
				if ( rgProperties.Length != 2 ) { continue; }

				//clean up the strings as needed.
				string sProperty = rgProperties[0].ToLower( ).Trim( );
				// The value keeps its spaces, which reCSSValue allows, so "color: red" is
				// rewritten as "color: red".
				string sValue = rgProperties[1];

				//only pass through properties that are in the lists that we've created
				//and only values of accepted types
				if ( dictWhiteListCSSProperties.ContainsKey( sProperty ) && reCSSValue.IsMatch( sValue ) ) {
					// Declarations are joined with "; " and no trailing semicolon is added.
					if ( builder.Length > 0 ) { builder.Append( "; " ); }
					builder.Append( string.Format( "{0}:{1}", sProperty, sValue ) );
				}
			}
			return builder.ToString( );
		}

		public string RenderHtml( ) {
			// The first false stops a byte order mark from being written; the second false means
			// invalid characters are replaced rather than raising an exception.
			Encoding utf8NoBOM = new UTF8Encoding( false, false );

			// trim byte order mark
			MemoryStream ms = new MemoryStream( );
			StreamWriter writer = new StreamWriter( ms, utf8NoBOM );
			doc.Save( writer );
			// StreamWriter buffers its output, so without Flush the memory stream could be missing
			// the end of the document.
			writer.Flush( );
			// The bytes are decoded with the same UTF-8 encoding they were written in.
			string sRet = Encoding.UTF8.GetString( ms.ToArray( ) );
			ms.Close( );
			return sRet;
		}

		/// <summary>
		/// Parses its own document, independent of Initialize and Scrub, and returns the text
		/// content. InnerText leaves entities encoded, so HtmlDecode turns "&lt;b&gt;a &amp;amp;
		/// b&lt;/b&gt;" into "a &amp; b".
		/// </summary>
		public static string ExtractText ( string sHtml ) {
			HtmlDocument doc = new HtmlDocument( );
			doc.LoadHtml( sHtml );
			return ( HttpUtility.HtmlDecode( doc.DocumentNode.InnerText ) );
		}

	}
}
