/*
 * Sorts user-entered hrefs into wiki page, case, attachment and external URL links. The
 * constructor builds case-insensitive regexes that the Try methods share. Each Try method runs one
 * regex against the href and returns the numeric id through its ref parameter, leaving that
 * parameter unchanged on failure. GetAttributesFromHref checks for a wiki page link first, then a
 * case link, and builds HTML attribute text through __Global.__Current. SplitHrefsIntoArrays runs
 * the classifiers independently over the input, so one href can count as more than one kind; an
 * absolute case link, for example, is also an external link.
 */
using System;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;


using ObdaLor.Core;
namespace ObdaLor.DrataRa
{
	// The CWikiURLParser object is used for trapping URLs from User-Entered text
	// and translating them into Links to Wiki Pages, DrataRa Cases, DrataRa Downloads,
	// or just plain external URLs (defined to be any other absolute URL).
	
	// This is what the URL's look like:
	// Wiki:  [Domain Name?][WebURLproc?]?Pg=PgWiki&(&ixWikiPage = [ixWikiPage] (the later is optional)
	// Case:  [Domain Name?][WebURLproc?]?ixBug=[ixBug]
	
	// External:  [Does not match any of the above patterns].
	// Attachment: [Domain Name?][WebURLproc?]?Pg=PgDownload&(&c)ixAttachment = [ixAttachment]
	
	internal class CWikiURLParser
	{
		public CWikiURLParser()
		{
			
			reWikiRequest = new RegExp();
			// Matches either a query after default.asp that contains pg=pgWiki&, or an href that
			// ends in default.asp?W and digits, such as default.asp?W12.
			reWikiRequest.Pattern = "(default\\.asp?[\\S]*pg=pgWiki&)|(default\\.asp\\?W[\\d]+$)";
			reWikiRequest.IgnoreCase = true;
			
			reDomain = new RegExp();
			// Matches the scheme and the host up to the first slash or question mark;
			// TryWikiPageLink uses it to compare the host with the site's URL prefix.
			reDomain.Pattern = "https?://([^/\\?]*)";
			reDomain.IgnoreCase = true;
			
			reCaseRequest = new RegExp();
			// The case id must directly follow "default.asp?"; "default.asp?123" gives group 1 =
			// "123".
			reCaseRequest.Pattern = "default\\.asp\\?([\\d]+)";
			reCaseRequest.IgnoreCase = true;
			
			reIxWikiPage = new RegExp();
			// The id lands in group 1 for the "ixWikiPage=7" form and in group 2 for the "?W12"
			// form; TryWikiPageLink takes whichever group is non-empty.
			reIxWikiPage.Pattern = "[?&]{1}ixWikiPage=([\\d]+)|\\?W([\\d]+)";
			reIxWikiPage.IgnoreCase = true;
			
			reWebRequest = new RegExp();
			reWebRequest.Pattern = "([\\w]+://.*)";
			reWebRequest.IgnoreCase = true;
			
			
			
			reImageRequest = new RegExp();
			// Parameters must appear in exactly this order; group 1 is the attachment id and group
			// 2 is the file name, which runs up to the next '&'.
			reImageRequest.Pattern = "default\\.asp\\?pg=pgDownload\\&pgType=pgWikiAttachment\\&ixAttachment=([\\d]+)\\&sFileName=([^&]+)";
			reImageRequest.IgnoreCase = true;
			
			reAttachmentRequest = new RegExp();
			// The optional "amp;" allows HTML-escaped "&amp;" separators, which moves the id into
			// the second group.
			reAttachmentRequest.Pattern = "default\\.asp\\?pg=pgDownload.*\\&(amp;)?ixAttachment=([\\d]+)";
			reAttachmentRequest.IgnoreCase = true;
			
			
			
		}
		
		
		
		private RegExp reWikiRequest;
		
		private RegExp reCaseRequest;
		
		private RegExp reIxWikiPage;
		
		private RegExp reWebRequest;
		
		
		
		private RegExp reImageRequest;
		
		private RegExp reAttachmentRequest;
		
		private RegExp reDomain;
		
		private string GetAttributesWikiPage( int ixWikiPage)
		{
			string sAttributes = null;
			
			
			
			// Wraps the class name returned for this page in a class="..." attribute.
			sAttributes = "class=\"" + __Global.__Current.WikiPageLinkClass(ixWikiPage) + "\"";
			
			return sAttributes;
		}
		
		private string GetAttributesCase( int ixBug)
		{
			string sAttributes = null;
			
			// Builds the case's hover attribute text from the id converted to a string.
			sAttributes = __Global.__Current.CaseIdHoverJS(Conversion.CStr(ixBug));
			
			return sAttributes;
		}
		
		public bool TryAttachment( string sHref, ref int ixAttachment)
		{
			Wasabi.Runtime.MatchCollection matches = null;
			
			string ixTemp = null;
			
			bool TryAttachmentRet = false;
			
			
			matches = reAttachmentRequest.Execute(sHref);
			
			if (matches.Count > 0)
			{
				ixTemp = matches[0].SubMatches[1].Value;
				if (Strings.Len(ixTemp) > 0)
				{
					ixAttachment = Conversion.CLng(ixTemp);
					TryAttachmentRet = true;
					return TryAttachmentRet;
				}
			}
			
			TryAttachmentRet = false;
			
			return TryAttachmentRet;
		}
		
		public bool TryWikiAttachment( string sHref,
				ref int ixAttachment,
				ref string sFileName)
		{
			Wasabi.Runtime.MatchCollection matches = null;
			
			string ixTemp = null;
			
			bool TryWikiAttachmentRet = false;
			
			
			// Matches only the strict image-attachment form, so hrefs with reordered parameters
			// return false here but can still pass TryAttachment.
			matches = reImageRequest.Execute(sHref);
			
			if (matches.Count > 0)
			{
				ixTemp = matches[0].SubMatches[0].Value;
				if (Strings.Len(ixTemp) > 0)
				{
					ixAttachment = Conversion.CLng(ixTemp);
					sFileName = matches[0].SubMatches[1].Value;
					TryWikiAttachmentRet = true;
					return TryWikiAttachmentRet;
				}
			}
			
			TryWikiAttachmentRet = false;
			
			return TryWikiAttachmentRet;
		}
		
		public bool TryWikiPageLink( string sHref, ref int ixWikiPage)
		{
			Wasabi.Runtime.MatchCollection matches = null;
			Wasabi.Runtime.MatchCollection ixMatches = null;
			string ixTemp = null;
			
			string sDomain = null;
			string sURLPrefix = null;
			bool TryWikiPageLinkRet = false;
			
			
			// A relative wiki href has no scheme and host, so the domain checks below are skipped
			// and only the page id decides the result.
			if (reWikiRequest.Test(sHref))
			{
				matches = reDomain.Execute(sHref);
				if (matches.Count > 0)
				{
					sDomain = matches[0].Value.ToLower();
					
					if (sDomain == "localhost")
					{
						TryWikiPageLinkRet = false;
						return TryWikiPageLinkRet;
					}
					
					sURLPrefix = __Global.__Current.GetURLPrefix().ToLower();
					// Both sides are lowercased for comparison; the host check applies only when a
					// URL prefix is configured, and a link is rejected when that prefix does not
					// contain the matched scheme-and-host text.
					if (Strings.Len(sURLPrefix) > 0 && !sURLPrefix.Contains(sDomain))
					{
						TryWikiPageLinkRet = false;
						return TryWikiPageLinkRet;
					}
				}
				
				ixMatches = reIxWikiPage.Execute(sHref);
				if (ixMatches.Count > 0)
				{
					// "default.asp?W12" leaves group 1 empty, so "12" comes from group 2;
					// "...&ixWikiPage=7" gives 7 from group 1.
					ixTemp = (Strings.Len(ixMatches[0].SubMatches[0].Value) > 0 ? ixMatches[0].SubMatches[0].Value : ixMatches[0].SubMatches[1].Value);
					if (Strings.Len(ixTemp) > 0)
					{
						ixWikiPage = Conversion.CLng(ixTemp);
						TryWikiPageLinkRet = true;
						return TryWikiPageLinkRet;
					}
				}
			}
			
			TryWikiPageLinkRet = false;
			
			return TryWikiPageLinkRet;
		}
		
		public bool TryCaseLink( string sHref, ref int ixBug)
		{
			Wasabi.Runtime.MatchCollection matches = null;
			
			string ixTemp = null;
			
			bool TryCaseLinkRet = false;
			
			
			// Unlike wiki links, case links get no domain check, so a matching href on any host is
			// accepted.
			matches = reCaseRequest.Execute(sHref);
			
			if (matches.Count > 0)
			{
				ixTemp = matches[0].SubMatches[0].Value;
				if (Strings.Len(ixTemp) > 0)
				{
					ixBug = Conversion.CLng(ixTemp);
					TryCaseLinkRet = true;
					return TryCaseLinkRet;
				}
			}
			
			TryCaseLinkRet = false;
			
			return TryCaseLinkRet;
		}
		
		public bool TryExternalLink( string sHref)
		{
			Wasabi.Runtime.MatchCollection matches = null;
			
			string ixTemp = null;
			
			bool TryExternalLinkRet = false;
			
			
			// Returns true for any absolute URL, including wiki and case links, so callers must
			// test the specific kinds first.
			matches = reWebRequest.Execute(sHref);
			
			if (matches.Count > 0)
			{
				ixTemp = matches[0].SubMatches[0].Value;
				if (Strings.Len(ixTemp) > 0)
				{
					TryExternalLinkRet = true;
					return TryExternalLinkRet;
				}
			}
			
			
			TryExternalLinkRet = false;
			
			return TryExternalLinkRet;
		}
		
		
		public string GetAttributesFromHref( string sHref)
		{
			int ixWikiPage = 0;
			int ixBug = 0;
			string GetAttributesFromHrefRet = null;
			
			// Wiki links are checked before case links. Attachments, external links and unmatched
			// hrefs all get an empty string, not null.
			if (TryWikiPageLink(sHref, ref ixWikiPage))
			{
				GetAttributesFromHrefRet = GetAttributesWikiPage(ixWikiPage);
			}
			else
			{
				if (TryCaseLink(sHref, ref ixBug))
				{
					GetAttributesFromHrefRet = GetAttributesCase(ixBug);
				}
				else
				{
					GetAttributesFromHrefRet = "";
				}
			}
			
			return GetAttributesFromHrefRet;
		}
		
		public void SplitHrefsIntoArrays( string[] rgsHref,
				ref int[] rgixWikiPageLink,
				ref int[] rgixBugLink,
				ref int[] rgixAttachment,
				ref string[] rgsExternalLink)
		{
			
			
			// The delegate returns -1 for an href that is not a wiki page link.
			rgixWikiPageLink = Arrays.MapStringToInt32(rgsHref, delegate(string s) {
				int ix = 0;
				int RetVal;
				{
					if (TryWikiPageLink(s, ref ix))
					{
						RetVal = ix;
					}
					else
					{
						RetVal = -1;
					}
					
				}
				return RetVal;
			});
			
			rgixBugLink = Arrays.MapStringToInt32(rgsHref, delegate(string s) {
				int ix = 0;
				int RetVal;
				{
					if (TryCaseLink(s, ref ix))
					{
						RetVal = ix;
					}
					else
					{
						RetVal = -1;
					}
					
				}
				return RetVal;
			});
			
			rgixAttachment = Arrays.MapStringToInt32(rgsHref, delegate(string s) {
				int ix = 0;
				int RetVal;
				{
					if (TryAttachment(s, ref ix))
					{
						RetVal = ix;
					}
					else
					{
						RetVal = -1;
					}
					
				}
				return RetVal;
			});
			
			
			// External entries keep the whole original href; non-matching hrefs become an empty
			// string rather than -1.
			rgsExternalLink = Arrays.MapString(rgsHref, delegate(string s) {
				string sRet;
				{
					
					if (TryExternalLink(s))
					{
						sRet = s;
					}
					else
					{
						sRet = "";
					}
					return sRet;
				}
			});
		}
	}
}
