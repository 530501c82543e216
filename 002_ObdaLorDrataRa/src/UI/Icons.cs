/*
 * Produces HTML strings for icons and a collapsible accordion box. It also declares the data types
 * plugins use for wiki template placeholders, wiki views, view menu items, editor menu links, and
 * navigation and side links, plus a helper that records plugin errors. Nearly everything reads the
 * per-request context through __Global.__Current: image paths go through its StaticContentUrl,
 * captions come from its FB_ text fields, and markup goes to its Response. Most icon methods
 * funnel into Icon, which turns an attribute dictionary into an img tag via Response.PictureOf and
 * RenderTag. CAccordionBox writes its parts to Response in a fixed order and returns the resulting
 * string from RenderHtml, while the two editor link classes write themselves as JavaScript object
 * literals.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa.UI
{
    using Exception = System.Exception;
    /// <summary>
    /// Holds only static helpers; each returns either a full tag string or a URL, and several tag
    /// methods pass their matching Url method's result on to Icon.
    /// </summary>
    public class Icons 
    {
				#region PRIVATE CONSTRUCTOR
		/// <summary>
		/// Private so no instance can be made; every member is static.
		/// </summary>
		private Icons() {}
		#endregion
        
		public static string NewIcon() 
		{
			// The tag comes ready-made from the context's NewIconOnly; Icon is not involved.
			return __Global.__Current.NewIconOnly();
		}

		public static string EditIconUrl() 
		{
			// Returns the relative path as written, without passing it through StaticContentUrl as
			// most other paths here are.
			return "images/Edit.gif";
		}

		public static string EditIcon() 
		{
			return __Global.__Current.EditIconOnly();
		}

		public static string CopyIcon()
		{
			// Uses the FB_COPY text both as alt and as title, and passes empty width and height so
			// Icon leaves those attributes out.
			return Icon(__Global.__Current.StaticContentUrl("images/copy.gif"), String.Empty, String.Empty, __Global.__Current.FB_COPY, __Global.__Current.FB_COPY );
		}

		public static string EditDisabledIcon() 
		{
			// Passes an empty title, which the overload below forwards unchanged.
			return EditDisabledIcon("");
		}

		public static string EditDisabledIcon( [Optional] string sTitle) 
		{
			// A null title becomes an empty string before it reaches EditDisabledIconOnly, so that
			// method never receives null from here.
			if( sTitle == null )
				sTitle = "";
			return __Global.__Current.EditDisabledIconOnly(sTitle);
		}

		public static string DeleteIcon() 
		{
			return __Global.__Current.DeleteIconOnly();
		}

		public static string UndeleteIcon() 
		{
			return __Global.__Current.UndeleteIconOnly();
		}

		public static string DeleteDisabledIcon()
		{
			return __Global.__Current.DeleteDisabledIconOnly();
		}

		public static string CalendarIcon() 
		{
			// The context's CalendarIcon is wrapped in a Sub and run through Response.PictureOf,
			// whose string result is returned; ClockIcon below works the same way.
			return __Global.__Current.Response.PictureOf(new Sub(__Global.__Current.CalendarIcon));
		}

		public static string ClockIcon() 
		{
			return __Global.__Current.Response.PictureOf(new Sub( __Global.__Current.ClockIcon));
		}

		/// <summary>
		/// Builds a fresh array of five tooltips ordered from tiny to huge; its positions 0 to 4
		/// line up with the level StrengthIcon computes.
		/// </summary>
		private static string[] rgsToolTips() 
		{
			return new string[] { __Global.__Current.FB_TINY_CHANGE, __Global.__Current.FB_MINOR_CHANGE, __Global.__Current.FB_MEDIUM_CHANGE, __Global.__Current.FB_MAJOR_CHANGE, __Global.__Current.FB_HUGE_CHANGE };
		}

		/// <summary>
		/// Maps a strength value onto one of five levels, 0 to 4, and emits an img tag with class
		/// strength, the matching rangeN.png image and the tooltip for that level.
		/// </summary>
		public static string StrengthIcon(double dblStrength) 
		{
      int ix;
			double tIndex;
			string sToolTip;
            string sImg; 
			ix = 0;

			// Counts how many of the four ascending thresholds the value strictly exceeds, and
			// that count is the level. For 0.5, only 0.1 and 0.4 are exceeded, giving ix = 2,
			// image range2.png and the FB_MEDIUM_CHANGE tooltip. Exactly 0.1 gives 0, anything
			// above 0.9 gives 4, and NaN fails every comparison and gives 0.
			foreach (double tIndex_loopVariable in new double[] { 0.1, 0.4, 0.6, 0.9 }) 
			{
				tIndex = tIndex_loopVariable;
                if (((double)dblStrength > (double)(tIndex)))
                {
                    ix++;
                }
			}

			// With four thresholds ix can only be 0 to 4, so this index stays within the five-item
			// array.
			sToolTip = rgsToolTips()[ix];

			// The tag is built by concatenation rather than through Icon, so no border attribute
			// is added here.
			sImg = "<img class=\"strength\" src=\"" + __Global.__Current.StaticContentUrl("images/range" + ix + ".png") + "\" title=\"" + sToolTip + "\" />";
				
			return sImg;
		}

		public static string WidgetIcon() 
		{
			return Icon( WidgetIconUrl(),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string WidgetIconUrl() 
		{
			// Passes null, which the overload below treats as true.
			return WidgetIconUrl(default(bool?));
		}

		public static string WidgetIconUrl( [Optional] bool? fAllowStaticContentUrl) 
		{
			// Null means true, so the path goes through StaticContentUrl; only an explicit false
			// returns the bare relative path.
			if( fAllowStaticContentUrl == null )
				fAllowStaticContentUrl = true;
			if( fAllowStaticContentUrl.Value )
				return __Global.__Current.StaticContentUrl("images/wikiBlockIcon.png");
			else
				return ("images/wikiBlockIcon.png");
		}

		public static string BugIcon() 
		{
			string sRet;
			sRet = Icon(BugIconUrl(),String.Empty, String.Empty,String.Empty,String.Empty);
			return sRet;
		}

		internal static string BugIconUrl() 
		{
			string sRet;
			sRet = __Global.__Current.StaticContentUrl("images/icon-bug.gif");
			return sRet;
		}

		/// <summary>
		/// Builds an img tag from src plus optional size, alt and title. src and border=0 are
		/// always set; each optional value is added only when IsNothingOrEmpty reports it holds
		/// something, so callers pass String.Empty to leave an attribute out.
		/// </summary>
		internal static string Icon(string sSrc, [Optional] string sWidth, [Optional] string sHeight, [Optional] string sAlt, [Optional] string sTitle ) 
		{
			WasabiDictionary<string> hAttr;
			string sRet;
			hAttr = new WasabiDictionary<string>();

			hAttr["src"] = sSrc; 
			hAttr["border"] = "0"; 
			
			if( !__Global.__Current.IsNothingOrEmpty(sWidth) ) 
				hAttr["width"] = sWidth;

			if( !__Global.__Current.IsNothingOrEmpty(sHeight)  ) 
				hAttr["height"] = sHeight;
			if( !__Global.__Current.IsNothingOrEmpty(sAlt)  ) 
				hAttr["alt"] = sAlt;
			if( !__Global.__Current.IsNothingOrEmpty(sTitle) ) 
				hAttr["title"] = sTitle;

			// RenderTag is handed to Response.PictureOf with the tag name, the attribute
			// dictionary and null, and the string it yields is the result.
			sRet = __Global.__Current.Response.PictureOf<string, WasabiDictionary<string>, string>(__Global.__Current.RenderTag, "img", hAttr, null);
			return sRet;
		}

		public static string ErrorIcon()
		{
			return Icon( __Global.__Current.StaticContentUrl("images/error.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		internal static string ErrorSmallIcon()
		{
			return Icon( __Global.__Current.StaticContentUrl("images/error_small.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string InformationIcon()
		{
			return Icon( __Global.__Current.StaticContentUrl("images/information.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		internal static string InformationSmallIcon()
		{
			return Icon( __Global.__Current.StaticContentUrl("images/info.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string CategoryIcon(CategoryIconType nIconType) 
		{
			// Fixes the size at 16 by 16 by passing the number converted to the string "16" for
			// both width and height.
			return Icon(CategoryIconUrl(nIconType), Conversion.CStr(16), Conversion.CStr(16), String.Empty, String.Empty);
		}
        
		public static string CategoryIconUrl(CategoryIconType nIconType) 
		{
			// The enum is converted to a long with Conversion.CLng, and the context maps that
			// number to a URL.
			return __Global.__Current.CategoryIconUrlFromType(Conversion.CLng(nIconType));
		}

		public static string UpArrowIcon() 
		{
			return Icon(__Global.__Current.StaticContentUrl("images/icon-up.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}
		
		public static string DownArrowIcon()
		{
			return Icon(__Global.__Current.StaticContentUrl("images/icon-down.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string PlusIcon()
		{
            return Icon(__Global.__Current.StaticContentUrl("images/plus.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}
        
		public static string MinusIcon()
		{
            return Icon(__Global.__Current.StaticContentUrl("images/minus.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string NavArrowBlue()
		{
            return Icon(__Global.__Current.StaticContentUrl("images/nav_arrow_blue.gif"),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string NavArrowBlack()
		{
      return Icon(__Global.__Current.StaticContentUrl("images/nav_arrow_black.gif"), String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string NavArrowBlueSmallUrl()
		{
			return __Global.__Current.StaticContentUrl("images/nav_arrow_blue_sm.gif");
		}

		public static string NavArrowBlueSmallUpUrl()
		{
			return __Global.__Current.StaticContentUrl("images/nav_arrow_blue_sm_up.gif");
		}

		public static string NavArrowBlueSmall()
		{
            // Reuses NavArrowBlueSmallUrl, so the tag and the URL method point at the same image;
            // the Up and Black small variants follow the same pattern.
            return Icon(NavArrowBlueSmallUrl(), String.Empty, String.Empty, String.Empty, String.Empty);
		}

		public static string NavArrowBlueSmallUp()
		{
            return Icon(NavArrowBlueSmallUpUrl(),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string NavArrowBlackSmall()
		{
            return Icon(NavArrowBlackSmallUrl(), String.Empty, String.Empty, String.Empty, String.Empty);
		}

		public static string NavArrowBlackSmallUrl()
		{
			return __Global.__Current.StaticContentUrl("images/nav_arrow_black_sm.gif");
		}

		public static string AttachmentIcon()
		{
            return Icon(AttachmentIconUrl(), String.Empty, String.Empty, String.Empty, String.Empty);
		}

		public static string AttachmentIconUrl()
		{
			// Relative path returned as is, like LoadingIconUrl and SaveIconUrl, so the tags built
			// from these three reach Icon without StaticContentUrl.
			return("images/attachment.gif");
		}

		public static string LoadingIcon()
		{
            return Icon(LoadingIconUrl(), String.Empty, String.Empty, String.Empty, String.Empty);
		}
		
		public static string LoadingIconUrl()
		{
      return("images/throbber.gif");
		}

		public static string SaveIcon()
		{
            return Icon(SaveIconUrl(), String.Empty, String.Empty, String.Empty, String.Empty);
		}

		public static string SaveIconUrl()
		{
            return ("images/disk.png");
		}

		public static string GroupIcon()
		{
			return Icon(GroupIconUrl(),String.Empty, String.Empty,String.Empty,String.Empty);
		}

		public static string GroupIconUrl()
		{
			return __Global.__Current.StaticContentUrl("images/group.png");
		}
    }

    /// <summary>
    /// Renders a titled box whose body toggles open and shut through Accordion.toggle on the
    /// client. The title and contents are HTML strings written straight to Response, and each
    /// RenderHtml call writes container, header, body and optional hiding script in that order.
    /// </summary>
    [Serializable]
    public class CAccordionBox 
    {
        /// <summary>
        /// Set by ContainerBegin on each render and used by every later step to tie the header
        /// link, the icon spans, the body div and the hiding script together; it is null until the
        /// first render.
        /// </summary>
        private string sId;

		private string sHtmlAccordionTitle;
		private string sHtmlContents;
		private bool fHide;

		internal CAccordionBox(string sHtmlAccordionTitle, string sHtmlContents, [Optional] bool? fHide) 
		{
			// A null fHide is taken as false, so the box starts open unless hiding is asked for.
			if( fHide == null )
				fHide = false;
			// The Accordion script package is tagged at most once per context: the shared
			// g_fAccordionJSTagged flag is set after the first box, so later boxes skip the tag.
			if (!__Global.__Current.g_fAccordionJSTagged) 
			{
				__Global.__Current.JSPackageTag("Accordion");
				__Global.__Current.g_fAccordionJSTagged = true;
			}
			this.sHtmlAccordionTitle = sHtmlAccordionTitle;
			this.sHtmlContents = sHtmlContents;
			this.fHide = fHide.Value;
		}

		private void ContainerBegin()
		{
			// Must run before Header, DivBegin and DivEnd, which all write sId; a new id is drawn
			// on every call, so rendering the same box twice yields two boxes with different ids.
			sId = __Global.__Current.GetUniqueID(30);
			__Global.__Current.Response.Write("<div class=\"accordionContainer\">");
		}

		private void ContainerEnd()
		{
			__Global.__Current.Response.Write("</div>");
		}

		private void Header()
		{
			// The link calls Accordion.toggle with the id and returns false so the click does not
			// follow the href.
			__Global.__Current.Response.Write("<a class=\"accordion\" href=\"javascript: void(0);\" onclick=\"Accordion.toggle('");
			__Global.__Current.Response.Write(sId);
			__Global.__Current.Response.Write("'); return false;\">");

					__Global.__Current.Response.Write("<h3>");
                    
					// Both icons are written: plus starts hidden and minus visible, matching a
					// body that starts open. Their ids, accordionIcon_plus and accordionIcon_minus
					// followed by sId, are what DivEnd's script targets.
					__Global.__Current.Response.Write("<span class=\"accordionIcon\" id=\"accordionIcon_plus");
					__Global.__Current.Response.Write(sId);
					__Global.__Current.Response.Write("\" style=\"display: none\">");
					__Global.__Current.Response.Write(Icons.PlusIcon());
					__Global.__Current.Response.Write("</span>");

					__Global.__Current.Response.Write("<span class=\"accordionIcon\" id=\"accordionIcon_minus");
					__Global.__Current.Response.Write(sId);
					__Global.__Current.Response.Write("\">");
					__Global.__Current.Response.Write(Icons.MinusIcon());
					__Global.__Current.Response.Write("</span>");

					__Global.__Current.Response.Write(sHtmlAccordionTitle);
					__Global.__Current.Response.Write("</h3>");

			__Global.__Current.Response.Write("</a>");
		}

		private void DivBegin()
		{
			// The body id is accordion_ followed by sId, the name the hiding script refers to.
			__Global.__Current.Response.Write("<div id=\"accordion_");
			__Global.__Current.Response.Write(sId);
			__Global.__Current.Response.Write("\" class=\"accordionBody\">");
		}

		/// <summary>
		/// When fHide is true, a script written right after the body hides the body and the minus
		/// icon and shows the plus icon, so the box appears collapsed although the markup before it
		/// is the same as for an open box.
		/// </summary>
		private void DivEnd(bool fHide)
		{
			__Global.__Current.Response.Write("</div>");
			if (fHide) {
				__Global.__Current.Response.Write(@"
			<script type=""text/javascript"">
				$(""#accordion_");
				__Global.__Current.Response.Write(sId);
				__Global.__Current.Response.Write(@""").css(""display"", ""none"");
				$(""#accordionIcon_minus");
				__Global.__Current.Response.Write(sId);
				__Global.__Current.Response.Write(@""").css(""display"", ""none"");
				$(""#accordionIcon_plus");
				__Global.__Current.Response.Write(sId);
				__Global.__Current.Response.Write(@""").css(""display"", """");
			</script>
			");
			}
		}

		[Picture]
		private void RenderHtmlInner()
		{
			// Order matters: ContainerBegin sets sId before anything writes it, and the closing
			// steps mirror the opening ones so the divs nest correctly.
			ContainerBegin();
			Header();
			DivBegin();
			__Global.__Current.Response.Write(sHtmlContents);
			DivEnd(fHide);
			ContainerEnd();
		}

        public string RenderHtml() 
		{
            // Runs RenderHtmlInner through Response.PictureOf and returns the string it yields.
            return __Global.__Current.Response.PictureOf(new Sub(this.RenderHtmlInner));
		}
    }

	/// <summary>
	/// Base for template placeholders; subclasses render for an article page and for non-article
	/// use. Its three values sit in private fields marked ConvertToProperty, each paired with a
	/// property of the same name without the m_ prefix.
	/// </summary>
	public abstract class CWikiTemplatePlaceholder : MarshalByRefObject
	{
		[ConvertToProperty]
		private string m_sId;

		[ConvertToProperty]
		private string m_sDescription;

		[ConvertToProperty]
		private int m_ixPlugin;

		abstract public string ArticleRender(ObdaLor.DrataRa.Plugins.Entity.CWikiPage wikiPage, WikiRenderType nRenderType);
		abstract public string NonArticleRender(ObdaLor.DrataRa.Plugins.Entity.CWiki wiki, string sHeadline);

		/// <summary>
		/// Only id and description are set here; ixPlugin keeps 0 until internal code assigns it.
		/// </summary>
		protected CWikiTemplatePlaceholder(string sId, string sDescription) {
			this.sId = sId;
			this.sDescription = sDescription;
		}

		/// <summary>
		/// The placeholder id - defines how to call it in the template macro. Must
		/// be unique across all plugins (even if it's overridden).
		/// </summary>
		public string sId
		{
			get { return m_sId; }
			set { m_sId = value; }
		}
		/// <summary>
		/// A user friendly description of the placeholder displayed in the wiki template editor 
		/// </summary>
		public string sDescription
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		/// <summary>
		/// Internal, so only this assembly can set which plugin the placeholder belongs to.
		/// </summary>
		internal int ixPlugin
		{
			get { return m_ixPlugin; }
			set { m_ixPlugin = value; }
		}
	}

	/// <summary>
	/// Base for wiki views; subclasses supply a page count and the rendered HTML for the given
	/// wiki, page and filter arguments, and views sort by CompareTo.
	/// </summary>
	public abstract class CWikiView : MarshalByRefObject, IComparable
	{
		
		[ConvertToProperty]
		private string m_sId;

		[ConvertToProperty]
		private string m_sName;

		[ConvertToProperty]
		private WikiViewType m_nViewType;

		[ConvertToProperty]
		private string m_sIconUrl;

		[ConvertToProperty]
		private bool m_fFilterBar;

		[ConvertToProperty]
		private bool m_fFilterIncomplete;

		[ConvertToProperty]
		private int m_ixPriority;

		[ConvertToProperty]
		private int m_ixPlugin;

		public static int WIKIVIEW_PAGECOL_TITLE_INDEX = 400;
		public static int WIKIVIEW_PAGECOL_RECENTLY_CHANGED = 300;
		public static int WIKIVIEW_PAGECOL_PAGE_HIERARCHY = 200;
		public static int WIKIVIEW_PAGECOL_INCOMPLETE = 100;

		public static int WIKIVIEW_ATTRIB_TAGS = 100;



		abstract public int PageCount(int ixWiki, string sFilterText, bool fShowIncomplete);
		abstract public string Render(int ixWiki, int ixPage, string sFilterText, bool fShowIncomplete );

		/// <summary>
		/// The two- and three-argument constructors give priority 0, both filter flags false and a
		/// null icon URL; the two-argument one also defaults the view type to PageCollection.
		/// </summary>
		protected CWikiView(string sId, string sName)
		{
			this.sId = sId;
			this.sName = sName;
			this.nViewType = WikiViewType.PageCollection;
			this.ixPriority = 0;
		}

		protected CWikiView(string sId, string sName, WikiViewType nViewType)
		{
			this.sId = sId;
			this.sName = sName;
			this.nViewType = nViewType;
			this.ixPriority = 0;
		}

		protected CWikiView(string sId, string sName, WikiViewType nViewType, 
			string sIconUrl)
		{
			this.sId = sId;
			this.sName = sName;
			this.nViewType = nViewType;
			this.sIconUrl = sIconUrl;
			this.ixPriority = 0;
		}
		
		protected CWikiView(string sId, string sName, WikiViewType nViewType, 
			string sIconUrl, bool fFilterBar, bool fFilterIncomplete, int ixPriority)
		{
			this.sId = sId;
			this.sName = sName;
			this.nViewType = nViewType;
			this.sIconUrl = sIconUrl;
			this.fFilterBar = fFilterBar;
			this.fFilterIncomplete = fFilterIncomplete;
			this.ixPriority = ixPriority;
		}

		/// <summary>
		/// The view id - defines how to call it in the header & footer. Must
		/// be unique across all plugins (even if it's overridden).
		/// </summary>
		public string sId
		{
			get { return m_sId; }
			set { m_sId = value; }
		}

		public string sName
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public WikiViewType nViewType
		{
			get { return m_nViewType; }
			set { m_nViewType = value; }
		}

		public string sIconUrl
		{
			get { return m_sIconUrl; }
			set { m_sIconUrl = value; }
		}

		public bool fFilterBar
		{
			get { return m_fFilterBar; }
			set { m_fFilterBar = value; }
		}
		public bool fFilterIncomplete
		{
			get { return m_fFilterIncomplete; }
			set { m_fFilterIncomplete = value; }
		}
		public int ixPriority
		{
			get { return m_ixPriority; }
			set { m_ixPriority = value; }
		}

		internal int ixPlugin
		{
			get { return m_ixPlugin; }
			set { m_ixPlugin = value; }
		}

		/// <summary>
		/// Orders views by descending priority, then by name via Strings.StrComp. An argument that
		/// is not a CWikiView fails the cast and is reported as ArgumentException.
		/// </summary>
		public int CompareTo(Object o)
		{
			CWikiView other;
			int nRes;

			try
			{
				other = (CWikiView)o;
			}
			catch( InvalidCastException )
			{
				throw new ArgumentException();
			}

			// For priorities 5 on this view and 2 on the other, 2 - 5 = -3, so this view sorts
			// ahead.
			if( ixPriority == other.ixPriority )
				nRes = Strings.StrComp(sName, other.sName, null);
			else
				//want greater priority to smaller in the arraylist
				nRes = other.ixPriority - ixPriority;
			
			return nRes;
		}

		public string Url(int ixWiki)
		{
			string sRet;
			// The link is built from the wiki number and this view's sId, so sId must be set for
			// the URL to name the view.
			sRet = ObdaLor.DrataRa.Url.WikiViewUrl(ixWiki, this.sId);
			return sRet;
		}

	}
  
	/// <summary>
	/// Plain data for one view menu entry; the fields are public and filled by the constructor.
	/// </summary>
	[Serializable]
	public sealed class CViewMenuItem
	{
		public string sText;
		public string sDescription;
		public string sSmallIconSrc;
		public string sLargeIconSrc;
		public ViewMenuCategory nCategory;
		public string sView;
		public bool fSupportsSearch;

		public CViewMenuItem(string sView, string sDescription, ViewMenuCategory nCategory, string sText, string sSmallIconSrc, string sLargeIconSrc) : this(sView, sDescription, nCategory, sText, sSmallIconSrc, sLargeIconSrc, default(bool?))
		{
		}

        public CViewMenuItem(string sView, string sDescription, ViewMenuCategory nCategory, string sText, string sSmallIconSrc, string sLargeIconSrc, [Optional] bool? fSupportsSearch) 
		{
			// fSupportsSearch defaults to true when null, which is what the six-argument
			// constructor passes.
			if( fSupportsSearch == null )
				fSupportsSearch = true;
			this.sView = sView;
			this.nCategory = nCategory;
			this.sText = sText;
			this.sDescription = sDescription;
			this.sSmallIconSrc = sSmallIconSrc;
			this.sLargeIconSrc = sLargeIconSrc;
			this.fSupportsSearch = fSupportsSearch.Value;
		}
	}


    /// <summary>
    /// Describes an entry for the editor's insert menu and writes itself as a JavaScript object
    /// literal tagged with its type name.
    /// </summary>
    [CodeGenerator("serializable")]
	internal class CWysiwygInsertMenuLink : IJSSerializable
	{
        public string sDisplay;
		internal int ixPlugin;
		internal string ixLink;

        internal CWysiwygInsertMenuLink(int ixPlugin, int ixLink, string sDisplay) 
		{
			this.ixPlugin = ixPlugin;
			// The link number is stored as text via Conversion.CStr, so ixLink holds a string, not
			// a number.
			this.ixLink = Conversion.CStr(ixLink);
			this.sDisplay = sDisplay;
		}

        /// <summary>
        /// Gives internal callers a direct Serialize; it forwards to the explicit interface
        /// implementation, which is otherwise reachable only through IJSSerializable.
        /// </summary>
        [Picture]
        internal void Serialize()
        {
            ((IJSSerializable) this).Serialize();
        }

        [Picture]
        void IJSSerializable.Serialize()
        {
            // Every field value passes through EscapeForSerialization, while the keys and TypeName
            // are fixed text.
            __Global.__Current.Response.Write("{TypeName:\'ObdaLor.DrataRa.UI.CWysiwygInsertMenuLink\'");
			__Global.__Current.Response.Write(",sDisplay:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.sDisplay));
			__Global.__Current.Response.Write(",ixPlugin:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.ixPlugin));
			__Global.__Current.Response.Write(",ixLink:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.ixLink));
			__Global.__Current.Response.Write("}");
        }
    }

    [Serializable] [CodeGenerator("serializable")]
    public class CWysiwygContextMenuLink : IJSSerializable 
	{
        public string sDisplay;
        public string sTagName;
        public string sAttribute;
        public string sAttributeValue;
		/// <summary>
		/// No constructor here sets these two; unless assigned elsewhere they serialize with their
		/// defaults, 0 and null.
		/// </summary>
		internal int ixPlugin;
		internal string ixLink;

        /// <summary>
        /// The shorter constructors chain to the full one, passing null for the missing attribute
        /// and attribute value.
        /// </summary>
        public CWysiwygContextMenuLink(string sDisplay, string sTagName) : this(sDisplay, sTagName, default(string))
		{
		}

        public CWysiwygContextMenuLink(string sDisplay, string sTagName, [Optional] string sAttribute) : this(sDisplay, sTagName, sAttribute, default(string))
		{
		}
        
        public CWysiwygContextMenuLink(string sDisplay, string sTagName, [Optional] string sAttribute, [Optional] string sAttributeValue) 
		{
			this.sDisplay = sDisplay;
			this.sTagName = sTagName;
			this.sAttribute = sAttribute;
			this.sAttributeValue = sAttributeValue;
		}

        [Picture]
        internal void Serialize()
        {
            ((IJSSerializable)this).Serialize();
        }

        [Picture]
        void IJSSerializable.Serialize()
        {
            __Global.__Current.Response.Write("{TypeName:\'ObdaLor.DrataRa.UI.CWysiwygContextMenuLink\'");
			__Global.__Current.Response.Write(",sDisplay:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.sDisplay));
			__Global.__Current.Response.Write(",sTagName:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.sTagName));
			__Global.__Current.Response.Write(",sAttribute:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.sAttribute));
			__Global.__Current.Response.Write(",sAttributeValue:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.sAttributeValue));
			__Global.__Current.Response.Write(",ixPlugin:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.ixPlugin));
			__Global.__Current.Response.Write(",ixLink:");
			__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.ixLink));
			__Global.__Current.Response.Write("}");
        }
    }

	/// <summary>
	/// A navigation link whose alt text falls back to the display text; sId may stay null.
	/// </summary>
	[Serializable]
    public class CNavMenuLink
    {
        public string sDisplay;
        public string sDisplayAlt;
        public string sUrl;
		public string sId;

		public CNavMenuLink(string sDisplay, string sUrl) : this(sDisplay, sUrl, default(string))
		{
		}

		public CNavMenuLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt) : this(sDisplay, sUrl, sDisplayAlt, default(string))
		{
		}
        
        public CNavMenuLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt, [Optional] string sId) 
		{
			// A null alt text is replaced by sDisplay, so sDisplayAlt is null only when sDisplay
			// is.
			if( sDisplayAlt == null )
				sDisplayAlt = sDisplay;
			this.sDisplay = sDisplay;
			this.sUrl = sUrl;
			this.sDisplayAlt = sDisplayAlt;
			this.sId = sId;
		}
		
		/// <summary>
		/// Returns a new comparer on each call.
		/// </summary>
		internal static CNavMenuLinkComparer SortComparer() 
		{
            CNavMenuLinkComparer ncmlc;
            ncmlc = new CNavMenuLinkComparer();
            return ncmlc;
		}

    }

    /// <summary>
    /// Same shape as CNavMenuLink with an icon URL and click handler added; each shorter
    /// constructor chains to the next, passing null for the rest.
    /// </summary>
    [Serializable]
    public class CBugSideLink 
	{
        public string sDisplay;
        public string sDisplayAlt;
        public string sUrl;
		public string sId;
        public string sIconUrl;
        public string sOnClick;

		public CBugSideLink(string sDisplay, string sUrl) : this(sDisplay, sUrl, default(string))
		{
		}

        public CBugSideLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt) : this(sDisplay, sUrl, sDisplayAlt, default(string))
		{
		}

		public CBugSideLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt, [Optional] string sId) : this(sDisplay, sUrl, sDisplayAlt, sId, default(string))
		{
		}

		public CBugSideLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt, [Optional] string sId, [Optional] string sIconUrl) : this(sDisplay, sUrl, sDisplayAlt, sId, sIconUrl, default(string))
		{
		}
        
        public CBugSideLink(string sDisplay, string sUrl, [Optional] string sDisplayAlt, [Optional] string sId, [Optional] string sIconUrl, [Optional] string sOnClick) 
		{
			// Alt text falls back to sDisplay as in CNavMenuLink; sIconUrl and sOnClick stay null
			// when not given.
			if( sDisplayAlt == null )
				sDisplayAlt = sDisplay;
            if (sIconUrl == null)
                sIconUrl = null;
            if (sOnClick == null)
                sOnClick = null;
			this.sDisplay = sDisplay;
			this.sUrl = sUrl;
			this.sDisplayAlt = sDisplayAlt;
			this.sId = sId;
			this.sIconUrl = sIconUrl;
			this.sOnClick = sOnClick;
		}
    }

    /// <summary>
    /// Reports a plugin failure: each overload resolves what it can about the plugin and passes on
    /// to the three-argument Add, which logs and records the error.
    /// </summary>
    internal class PluginErrors 
	{
		public PluginErrors()
		{
		}

		internal static void Add(Exception ex, int ixPlugin) 
		{
            CPlugin pInfo;

            // Looks the index up in PluginCache; when nothing is found, the index itself, as text,
            // becomes the plugin name.
            pInfo = (CPlugin)(__Global.__Current.PluginCache().PluginByIx(ixPlugin));
            if (pInfo == null) 
			{
				Add(ex,  Conversion.CStr(ixPlugin), default(CPlugin));
			}
			else 
			{
				Add(ex, pInfo);
			}
		}

		internal static void Add(Exception ex, CPlugin plugin) 
		{
            // A null plugin is reported under the fixed name Unknown Plugin; otherwise its
            // SDisplayName is used.
            if (plugin == null) 
			{
				Add(ex, "Unknown Plugin", default(CPlugin));
			}
			else 
			{
				Add(ex, plugin.SDisplayName , plugin);
			}
		}

        internal static void Add(Exception ex, string sPlugin, [Optional] CPlugin plugin) 
		{
            string sError;
			if( plugin == null )
				plugin = null;
			// The message text depends on IsAnyAppPlugin: FB_ERROR_IN when it returns true for the
			// plugin, FB_PLUGIN_ERROR otherwise, and that text is passed to Swap1 with sPlugin.
			sError = __Global.__Current.Swap1(__Global.__Current.Apps().IsAnyAppPlugin(plugin) ? __Global.__Current.FB_ERROR_IN : __Global.__Current.FB_PLUGIN_ERROR, sPlugin);
            // The log entry gets the message plus the full exception text, while PageErrors
            // receives the message, exception and plugin separately.
            __Global.__Current.Logger().LogIt(sError + " " + ex.ToString());
            PageErrors.Add(sError, ex, plugin);
		}
    }
}
