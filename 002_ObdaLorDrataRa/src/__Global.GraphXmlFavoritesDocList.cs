using ObdaLor.Core;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.Xml;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// RGB value used for axis gridlines when a caller gives no colour.
		/// </summary>
		public const int GRAPH_COLOR_GRIDLINE = 0xd6d6d6;
		public string FB_GRAPH_LOADING_DATA;
		public string FB_GRAPH_NO_DATA;
		public string FB_GRAPH_PRINT_TIP;
		public string FB_ME;
		public string FB_NONE;
		public string FB_RECENT;
		public string FB_SEARCH_AXIS_ORDER_BY;
		public string FB_SEARCH_AXIS_STARREDBY;
		public string FB_SEARCH_AXIS_VIEWEDBY;
		public string FB_STARRED;
		/// <summary>
		/// Creates an xml representation of a Date axis
		/// </summary>
		/// <param name="ctzmsLower">the Milliseconds since 1/1/1970 CTZ for the lower bound</param>
		/// <param name="ctzmsUpper">the Milliseconds since 1/1/1970 CTZ for the upper bound</param>
		/// <param name="sTooltip">the Tooltip label of the axis</param>
		/// <param name="sTitle">the Title of the axis</param>
		/// <param name="nGridColor">the color of the graph gridlines</param>
		/// <returns>a string of the format "<str type=...", representing the Axis</returns>
		internal string XMLDateAxis(double ctzmsLower, double ctzmsUpper, string sTooltip, string sTitle, int? nGridColor = null)
		{
			double nNow = default(double);
			double ctzmsSpan = default(double);
			double ctzmsSplit = default(double);
			string sReturn = null;
			if (!nGridColor.HasValue)
			{
				nGridColor = GRAPH_COLOR_GRIDLINE;
			}
			// Negative bounds mean "now": either bound below zero is replaced by the current CTZ
			// milliseconds, so passing -1 for both gives a window centred on the present.
			nNow = CTZmsSinceEpochFromUTC(Dates.UTCNow());
			if (ctzmsLower < 0)
			{
				ctzmsLower = nNow;
			}
			if (ctzmsUpper < 0)
			{
				ctzmsUpper = nNow;
			}
			// The span is taken as an absolute value, so reversed bounds are accepted and only
			// their distance matters for the minimum-width check.
			ctzmsSpan = Wasabi.Runtime.Math.Abs(ctzmsLower - ctzmsUpper);
			// 1.728e+08 ms is 48 hours. A narrower range is widened symmetrically to exactly 48
			// hours so the axis never collapses; e.g. a 12-hour span (4.32e+07) gets 6.48e+07
			// added on each side.
			if (ctzmsSpan < 1.728e+08)
			{
				ctzmsSplit = 1.728e+08 - ctzmsSpan;
				ctzmsLower = ctzmsLower - (ctzmsSplit / 2);
				ctzmsUpper = ctzmsUpper + (ctzmsSplit / 2);
			}
			// Bounds are written with CStr, not the serialization escaping used for numeric axes,
			// so they reach the graph as plain numbers.
			sReturn = "<str name='sType'><![CDATA[Date]]></str><obj name='oDateStyle'>" + XMLDateAxisLocalization() + "</obj><num name='oLower'>" + Conversion.CStr(ctzmsLower) + "</num><num name='oUpper'>" + Conversion.CStr(ctzmsUpper) + "</num>";
			// An empty tooltip or title leaves that element out entirely; the same rule holds for
			// every axis builder below.
			if (!("".Equals(sTooltip)))
			{
				sReturn = sReturn + XMLAxisTooltip(sTooltip);
			}
			if (!("".Equals(sTitle)))
			{
				sReturn = sReturn + XMLAxisTitle(sTitle);
			}
			// Grid colour defaults to GRAPH_COLOR_GRIDLINE when the caller passes none, and is
			// always emitted last.
			sReturn = sReturn + "<obj name='oGridStyle'>" + XMLNumber("nColor", nGridColor.Value) + "</obj>";
			return sReturn;
		}
		/// <summary>
		/// Creates an xml representation of a Label axis
		/// The Label axis consists of four parallel arrays:
		/// 	1) (required) labels displayed on the axis along with the current formatting
		/// 	2) href to navigate to when the label is clicked (Blank String if no href for this label index)
		/// 	3) tooltip to display when the label is rolled over (Blank String if no tooltip for this label index)
		///
		/// The Label axis may truncate the display of labels provided the following axis attributes are used:
		/// 	1) (required) fTruncate
		/// 	2) (required) nTruncate
		/// 	3) (required) sTruncateAppend
		///
		/// The sTooltip and sTitle are generic arguments that apply to all Axis xml representation custimizations.  They
		/// are provided here in an attempt to remain consistent with Date and Numeric axis xml representations.
		/// </summary>
		/// <param name="rglabel">the (optionally formatted) labels for the axis</param>
		/// <param name="sTooltip">the tooltip to display when you rollover the axis itself</param>
		/// <param name="sTitle">the axis title for the entire axis</param>
		/// <param name="fTruncate">true to truncate the labels, false otherwise</param>
		/// <param name="sTruncateAppend">the string to append on truncation</param>
		/// <param name="nTruncate">the number of characters to show when truncated</param>
		/// <returns>a string of the format "<str type=...", consisting of four parallel lists of xml arrays</returns>
		internal string XMLLabelAxis(CGraphLabel[] rglabel, string sTooltip, string sTitle, bool? fTruncate = null, string sTruncate = null, int? nTruncate = null, string sTruncateAppend = null)
		{
			Function<string, string> mapXMLCData = default(Function<string, string>);
			Function<CGraphLabel, string> mapSTemp = default(Function<CGraphLabel, string>);
			Function<CGraphFormat, string> mapXMLCDataCGF = default(Function<CGraphFormat, string>);
			Function<CGraphLabel, string> mapOTemp = default(Function<CGraphLabel, string>);
			Function<CGraphLabel, string> mapSTempCData = default(Function<CGraphLabel, string>);
			Function<CGraphLabel, string> mapSTempTooltip = default(Function<CGraphLabel, string>);
			string sLabels = null;
			string sFormat = null;
			string sHrefs = null;
			string sTooltips = null;
			string sReturn = null;
			// Defaults: truncation on, sTruncate sent as the literal text "undefined", 20
			// characters kept, and "..." appended.
			if (!fTruncate.HasValue)
			{
				fTruncate = true;
			}
			if (sTruncate == null)
			{
				sTruncate = "undefined";
			}
			if (!nTruncate.HasValue)
			{
				nTruncate = 20;
			}
			if (sTruncateAppend == null)
			{
				sTruncateAppend = "...";
			}
			// Each mapper wraps one field of a label in CDATA so the four arrays built below stay
			// parallel: element i of every array belongs to rglabel[i].
			mapXMLCData = delegate(string s){return XMLCData(s);};
			mapSTemp = delegate(CGraphLabel item){return XMLCData(item.sTemplate);};
			mapXMLCDataCGF = delegate(CGraphFormat item){return XMLCData(item.ToString());};
			// The format object is serialized through its ToString and placed in CDATA like the
			// other fields.
			mapOTemp = delegate(CGraphLabel item){return mapXMLCDataCGF(item.oFormat);};
			mapSTempCData = delegate(CGraphLabel item){return mapXMLCData(item.sHref);};
			mapSTempTooltip = delegate(CGraphLabel item){return mapXMLCData(item.sTooltip);};
			// Truncation settings follow directly after the labels array, before the format, href
			// and tooltip arrays.
			sLabels = "<array name='rgsLabels'>" + Strings.Join(ObdaLor.Core.Arrays.MapCGraphLabelToString(rglabel, mapSTemp), "") + "</array>";
			sLabels = sLabels + XMLBool("fTruncate", fTruncate.Value) + "<str name='sTruncate'>" + XMLCData(sTruncate) + "</str><num name='nTruncate'>" + nTruncate.Value + "</num><str name='sTruncateAppend'>" + XMLCData(sTruncateAppend) + "</str>";
			sFormat = "<array name='rgoLabelFormat'>" + Strings.Join(ObdaLor.Core.Arrays.MapCGraphLabelToString(rglabel, mapOTemp), "") + "</array>";
			sHrefs = "<array name='rgsHref'>" + Strings.Join(ObdaLor.Core.Arrays.MapCGraphLabelToString(rglabel, mapSTempCData), "") + "</array>";
			sTooltips = "<array name='rgsTooltip'>" + Strings.Join(ObdaLor.Core.Arrays.MapCGraphLabelToString(rglabel, mapSTempTooltip), "") + "</array>";
			sReturn = "<str name='sType'><![CDATA[Label]]></str>";
			if (!("".Equals(sTooltip)))
			{
				sReturn = sReturn + XMLAxisTooltip(sTooltip);
			}
			if (!("".Equals(sTitle)))
			{
				sReturn = sReturn + XMLAxisTitle(sTitle);
			}
			// Type, optional tooltip and title come first, then the four arrays in a fixed order:
			// labels, formats, hrefs, tooltips.
			sReturn = sReturn + sLabels + sFormat + sHrefs + sTooltips;
			return sReturn;
		}
		/// <summary>
		/// Creates an xml representation of a Numeric axis
		/// The Numeric axis may be styled with bar images and text styling.  To do this
		/// representation, the caller must provide the attributes in an xml block.  The
		/// Numeric axis values are returned from the server as a series of images and formatted
		/// text. Thus, the entire xml block used to construct the Flash graph remains agnostic
		/// of the effect numeric range attributes.  This characteristic distinguishes the Numeric
		/// axis from the Date and Label axis types.
		/// </summary>
		/// <param name="nLower">the lower bound of this axis</param>
		/// <param name="nUpper">the upper bound of this axis</param>
		/// <param name="sTooltip">the tooltip to show when rolling over the axis itself</param>
		/// <param name="sTitle">the title to show the axis itself</param>
		/// <param name="nPadding">the padding between</param>
		/// <param name="fImage">if true, indicates that images should be used to the left of the (optional) text</param>
		/// <param name="nImageWidth">the width of the image in pixels</param>
		/// <param name="nImageHeight">the height of the image in pixels</param>
		/// <param name="fAlignLeft">if true, indicates that text should be rendered to the left of the images</param>
		/// <returns>a string of the format "<str type=...", representing the Axis</returns>
		internal string XMLNumericAxis(double nLower, double nUpper, string sTooltip, string sTitle, int? nPadding = null, bool? fImage = null, string nImageWidth = null, string nImageHeight = null, bool? fAlignLeft = null)
		{
			string sReturn = null;
			if (!nPadding.HasValue)
			{
				nPadding = 0;
			}
			if (!fImage.HasValue)
			{
				fImage = false;
			}
			if (!fAlignLeft.HasValue)
			{
				fAlignLeft = true;
			}
			// Equal bounds would give a zero-width range; widening by 0.5 each way gives a span of
			// 1, e.g. 7..7 becomes 6.5..7.5.
			if ((nLower == nUpper))
			{
				// stretch out the range towards end-points so we
				// always have a non-zero range
				nLower = nLower - 0.5;
				nUpper = nUpper + 0.5;
			}
			sReturn = "<str name='sType'>" + XMLCData("Numeric") + "</str><obj name='oNumericStyle'>" + XMLNumericAxisLocalization() + "</obj>";
			sReturn = sReturn + "<num name='oLower'>" + EscapeForSerialization((object)(nLower)) + "</num><num name='oUpper'>" + EscapeForSerialization((object)(nUpper)) + "</num>";
			if (!("".Equals(sTooltip)))
			{
				sReturn = sReturn + XMLAxisTooltip(sTooltip);
			}
			if (!("".Equals(sTitle)))
			{
				// Only the numeric axis passes the padding and image layout options on to the
				// title; the other axes use the title defaults.
				sReturn = sReturn + XMLAxisTitle(sTitle, nPadding, fImage, nImageWidth, nImageHeight, fAlignLeft);
			}
			return sReturn;
		}
		/// <summary>
		/// Creates an xml representation of a Percent axis
		///
		/// This is a subset of the Number axis because we know the lower and upper bounds of a percent and also
		/// any other axis can create image bars to represent their numerical values, which will render just fine.
		/// </summary>
		/// <param name="sTooltip">the tooltip to show when rolling over the axis itself</param>
		/// <param name="sTitle">the title to show the axis itself</param>
		/// <returns>a string of the format "<str type=...", representing the Axis</returns>
		internal string XMLPercentAxis(string sTooltip, string sTitle)
		{
			string sReturn = null;
			// No bounds are written here, unlike the numeric axis; only type, numeric style,
			// tooltip and title.
			sReturn = "<str name='sType'><![CDATA[Percent]]></str><obj name='oNumericStyle'>" + XMLNumericAxisLocalization() + "</obj>";
			if (!("".Equals(sTooltip)))
			{
				sReturn = sReturn + XMLAxisTooltip(sTooltip);
			}
			if (!("".Equals(sTitle)))
			{
				sReturn = sReturn + XMLAxisTitle(sTitle);
			}
			return sReturn;
		}
		/// <summary>
		/// Creates an xml representation of the axis title
		/// </summary>
		/// <param name="sTitle">the title of the axis itself</param>
		/// <param name="nPadding">the padding between</param>
		/// <param name="fImage">if true, indicates that images should be used to the left of the (optional) text</param>
		/// <param name="nImageWidth">the width of the image in pixels</param>
		/// <param name="nImageHeight">the height of the image in pixels</param>
		/// <param name="fAlignLeft">if true, indicates that text should be rendered to the left of the images</param>
		/// <returns>a string representing the Axis title portion of the entire axis</returns>
		internal string XMLAxisTitle(string sTitle, int? nPadding = null, bool? fImage = null, string nImageWidth = null, string nImageHeight = null, bool? fAlignLeft = null)
		{
			string sReturn = null;
			if (!nPadding.HasValue)
			{
				nPadding = 0;
			}
			if (!fImage.HasValue)
			{
				fImage = false;
			}
			if (!fAlignLeft.HasValue)
			{
				fAlignLeft = true;
			}
			// The title format object is always enabled; padding defaults to 0.
			sReturn = "<obj name='oTitleFormat'>" + "<bool name='fEnabled' val='true'/>" + "<num name='nPadding'>" + nPadding.Value + "</num>";
			// Image sizes are only emitted when fImage is true and are inserted as given, without
			// escaping.
			if (fImage.Value)
			{
				sReturn = sReturn + "<bool name='fImage' val='true'/>" + "<num name='nImageWidth'>" + nImageWidth + "</num>" + "<num name='nImageHeight'>" + nImageHeight + "</num>";
			}
			// Left alignment also adds fixed text styling: italic, size 11, grey 0x666666. Right
			// alignment gets neither.
			if (fAlignLeft.Value)
			{
				sReturn = sReturn + "<str name='sAlign'>left</str>";
				sReturn = sReturn + "<obj name='oTextFormat'>" + "<bool name='fItalic' val='true'/>" + "<num name='nSize'>" + 11 + "</num>" + "<num name='nColor'>" + 0x666666 + "</num>" + "</obj>";
			}
			// The format object closes before the title string, so both are siblings inside the
			// axis.
			sReturn = sReturn + "</obj>" + "<str name='sTitle'>" + XMLCData(sTitle) + "</str>";
			return sReturn;
		}
		/// <summary>
		/// Creates an xml representation of the axis tooltip
		/// </summary>
		/// <param name="sTooltip">the tooltip label</param>
		/// <returns>a string representing the Axis tooltip portion of the entire axis</returns>
		internal string XMLAxisTooltip(string sTooltip)
		{
			return "<str name='sTooltipLabel'>" + XMLCData(sTooltip) + "</str>";
		}
		/// <summary>
		/// Generates xml for the Padding whitespace around the Graph.
		/// The entire xml object is returned as a formatted string that can be used as part of
		/// a graph.  It is safe to call this method AFTER an XMLxxxxAxis method is called since
		/// padding defaults to zero pixels in all four dimensions
		/// </summary>
		/// <param name="nLeftPadding">padding of this many pixels</param>
		/// <param name="nRightPadding">padding of this many pixels</param>
		/// <param name="nTopPadding">padding of this many pixels</param>
		/// <param name="nBottomPadding">padding of this many pixels</param>
		/// <returns>a string consisting of a FB padding object</returns>
		internal string XMLPadding(int nLeftPadding, int nRightPadding, int nTopPadding, int nBottomPadding)
		{
			string sReturn = null;
			string sLeft = null;
			string sRight = null;
			string sTop = null;
			string sBottom = null;
			sLeft = "<num name='nLeftPadding'>" + nLeftPadding + "</num>";
			sRight = "<num name='nRightPadding'>" + nRightPadding + "</num>";
			sTop = "<num name='nTopPadding'>" + nTopPadding + "</num>";
			sBottom = "<num name='nBottomPadding'>" + nBottomPadding + "</num>";
			sReturn = sLeft + sRight + sTop + sBottom;
			return sReturn;
		}
		/// <summary>
		/// Generates xml for whole chart properties. This is the xml format that generally
		/// goes in the initial html header. Backgrounds also have borders which are attached
		/// to the four border colors of the flash graph's stage.
		/// </summary>
		/// <param name="nColor">full RGB triple (like HTML colors)</param>
		/// <returns>a string representing the serialized format of a background object</returns>
		internal string XMLBackground(int nColor)
		{
			return "<obj name='oBackground'>" + XMLBool("fVisible", true) + XMLNumber("nColor", nColor) + "</obj>";
		}
		/// <summary>
		/// Stream a bool object as xml. 
		/// </summary>
		/// <param name="sName">Object name to display, is enclosed w/in an XML bool element</param>
		/// <param name="fVal">Boolean value</param>
		/// <returns>a string representing a serialized bool</returns>
		internal string XMLBool(string sName, bool fVal)
		{
			return Strings.FormatString("<bool name='{0}' val='{1}'/>", sName, fVal ? "true" : "false");
		}
		/// <summary>
		/// Stream a number object as xml. 
		/// </summary>
		/// <param name="sName">Object name to display, is enclosed w/in an XML num element</param>
		/// <param name="nVal">Number value</param>
		/// <returns>a string representing a serialized number object</returns>
		internal string XMLNumber(string sName, int nVal)
		{
			return Strings.FormatString("<num name='{0}'>{1}</num>", sName, nVal);
		}
		/// <summary>
		/// Stream a string object as xml
		/// </summary>
		/// <param name="sName">Object name to display, is enclosed w/in an xml str element</param>
		/// <param name="sVal">String value</param>
		/// <returns>a string representing a serialized string object</returns>
		internal string XMLString(string sName, string sVal)
		{
			return Strings.FormatString("<str name='{0}'>{1}</str>", sName, XMLCData(sVal));
		}
		/// <summary>
		/// Creates a <![CDATA[ wrapping of the string passed in.
		/// </summary>
		/// <param name="sData">the string enclosed within the cdata element</param>
		/// <returns>a serialized string set off as CDATA</returns>
		internal string XMLCData(string sData)
		{
			// The data is inserted unchanged, so a value containing "]]>" would end the CDATA
			// section early.
			return "<![CDATA[" + sData + "]]>";
		}
		/// <summary>
		/// Generate a flash id for identifying this graph
		/// </summary>
		/// <returns>A flash id for identifying the graph</returns>
		internal int GetFlashId()
		{
			// The id is a random number from GetRnd(1, 1000000); two graphs on one page are not
			// guaranteed distinct ids.
			return GetRnd(1, 1000000);
		}
		/// <summary>
		/// Draw a flash graph
		/// </summary>
		/// <param name="lcId">The local ID for the graph</param>
		/// <param name="sXML">The XML which specifies the graph</param>
		/// <param name="sWidth">The width of the graph <em>Note: cascade between multiple</em></param>
		/// <param name="sHeight">The height of the graph <em>Note: cascade between multiple</em></param>
		internal void WriteFlash(int lcId, string sXML, string sWidth, string sHeight)
		{
			string sParams = null;
			string sDefaults = null;
			// An empty XML string makes the graph show the localized no-data message instead of
			// loading a graph.
			if ((sXML == ""))
			{
				sParams = "lcId=" + lcId + "&sError=" + Server.UrlEncode(FB_GRAPH_NO_DATA);
			}
			else
			{
				sParams = "lcId=" + lcId + "&xml=" + Server.UrlEncode(sXML);
			}
			// The loading message is appended in both cases.
			sParams = sParams + "&sMessageLoading=" + Server.UrlEncode(FB_GRAPH_LOADING_DATA);
			sDefaults = "sNoFlash7=" + Server.UrlEncode(NoFlash7HTML());
			Response.Write("\r\n\t\t");
			Response.Write("<div id=\"graphPrintTip\">\r\n\t\t\t");
			Response.Write(FB_GRAPH_PRINT_TIP);
			Response.Write("\t\r\n\t\t</div>\r\n\t\t");
			// The script proxy and the embedded graph must use the same lcId so the JavaScript
			// gateway can reach this graph.
			Response.Write("<script language=\"javascript\">\r\n\t\t<!--\r\n\t\t\tvar oProxy = new GraphProxy('flash_graph/JavaScriptFlashGateway.swf', ");
			Response.Write(lcId);
			Response.Write(");\r\n\t\t-->\r\n\t\t</script>\r\n\t\t");
			Response.Write("<object classId=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"");
			Response.Write(GetHttpProtocol());
			Response.Write("fpdownload.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=7,0,0,0\" width=\"");
			Response.Write(sWidth);
			Response.Write("\" height=\"");
			Response.Write(sHeight);
			Response.Write("\" id=\"graph\" align=\"middle\" VIEWASTEXT>\r\n\t\t\t");
			// The object and embed tags carry the same movie, size and flashvars so either plugin
			// path renders the same graph.
			Response.Write("<param name=\"allowScriptAccess\" value=\"always\" />\r\n\t\t\t<param name=\"movie\" value=\"flash_graph/graph.swf?");
			Response.Write(sDefaults);
			Response.Write("\" />\r\n\t\t\t<param name=\"quality\" value=\"high\" />\r\n\t\t\t");
			Response.Write("<param name=\"bgcolor\" value=\"#ffffff\" />\r\n\t\t\t<param name=\"wmode\" value=\"opaque\" />\r\n\t\t\t");
			Response.Write("<param name=\"flashvars\" value=\"");
			Response.Write(sParams);
			Response.Write("\" />\r\n\t\t\t");
			Response.Write("<embed id=\"idEmbeddedGraph\" src=\"flash_graph/graph.swf?");
			Response.Write(sDefaults);
			Response.Write("\" wmode=\"opaque\" width=\"");
			Response.Write(sWidth);
			Response.Write("\" height=\"");
			Response.Write(sHeight);
			Response.Write("\" name=\"graph\" align=\"middle\" allowScriptAccess=\"always\" type=\"application/x-shockwave-flash\" pluginspage=\"");
			Response.Write(GetHttpProtocol());
			Response.Write("www.macromedia.com/go/getflashplayer\" flashvars=\"");
			Response.Write(sParams);
			Response.Write("\"/>\r\n\t\t");
			Response.Write("</object>\r\n\t");
		}
		internal void graph_was()
		{
		}
		internal string ViewedBySearch()
		{
			//Favorites search (most recent views)
			return FBUrlPathEncode(BuildAxis(FB_SEARCH_AXIS_VIEWEDBY, FB_ME) + " " + BuildAxis(FB_SEARCH_AXIS_ORDER_BY, "-lastViewed"));
		}
		internal string StarredBySearch()
		{
			return FBUrlPathEncode(BuildAxis(FB_SEARCH_AXIS_STARREDBY, FB_ME));
		}
		internal void FavoritesPopupContent()
		{
			Error oError = new Error();
			CBugList oBugList = null;
			RecordSet rs = null;
			bool fOpened = false;
			try
			{
				Response.Write("<div style=\"padding: 5px 4px 5px 4px\">");
				Response.Write("<div class=\"headline\"><a class=\"favoritesHeadline\" href=\"default.asp?pre=preMultiSearch&amp;search=2&amp;searchFor=");
				// The popup cleans the search string with UnicodeClean, while the full page writes
				// it as returned.
				Response.Write(UnicodeClean(StarredBySearch()));
				Response.Write("\" onclick='return FavoritesList.delayedClick(this);'>");
				Response.Write(FB_STARRED);
				Response.Write("</a></div>");
				if (CountFavorites() == 0)
				{
					Response.Write("<div class=\"noFavorites\">");
					Response.Write(FB_NONE);
					Response.Write("</div>");
				}
				else
				{
					FavoritesTable(false, "popFav");
				}
				Response.Write("&nbsp;<br/>");
				Response.Write("<div class=\"headline\"><a class=\"favoritesHeadline\" href=\"default.asp?pre=preMultiSearch&amp;search=2&amp;searchFor=");
				Response.Write(UnicodeClean(ViewedBySearch()));
				Response.Write("\" onclick='return FavoritesList.delayedClick(this);'>");
				Response.Write(FB_RECENT);
				Response.Write("</a></div>");
				oBugList = new CBugList();
				// Both lists show at most 10 recent items.
				rs = oBugList.ListAllRecent(10);
				// The flag is set only after the record set exists, so the finally block closes
				// only an opened set.
				fOpened = true;
				if (rs.EOF)
				{
					Response.Write("<div class=\"noFavorites\">");
					Response.Write(FB_NONE);
					Response.Write("</div>");
				}
				else
				{
					BugListTable(rs, false, "popRec");
				}
				Response.Write("</div>");
			}
			finally
			{
				if (fOpened)
				{
					CloseRS(ref rs);
				}
			}
		}
		internal void FavoritesPage()
		{
			Response.Write("<span id=\"pgFavorites\">");
			FavoritesPageContents();
			Response.Write("</span>");
		}
		internal void FavoritesPageContents()
		{
			Error oError = new Error();
			CBugList oBugList = null;
			RecordSet rs = null;
			bool fOpened = false;
			try
			{
				Response.Write("<div class=\"headline\"><a class=\"headline\" href=\"default.asp?pre=preMultiSearch&amp;search=2&amp;searchFor=");
				Response.Write(StarredBySearch());
				Response.Write("\">");
				Response.Write(FB_STARRED);
				Response.Write("</a></div>");
				if (CountFavorites() == 0)
				{
					Response.Write("<div class=\"noFavorites\">");
					Response.Write(FB_NONE);
					Response.Write("</div>");
				}
				else
				{
					FavoritesTable(true, "pgFav");
				}
				Response.Write("&nbsp;<br/>");
				Response.Write("<div class=\"headline\"><a class=\"headline\" href=\"default.asp?pre=preMultiSearch&amp;search=2&amp;searchFor=");
				Response.Write(ViewedBySearch());
				Response.Write("\">");
				Response.Write(FB_RECENT);
				Response.Write("</a></div>");
				oBugList = new CBugList();
				rs = oBugList.ListAllRecent(10);
				fOpened = true;
				if (rs.EOF)
				{
					Response.Write("<div class=\"noFavorites\">");
					Response.Write(FB_NONE);
					Response.Write("</div>");
				}
				else
				{
					BugListTable(rs, true, "pgRec");
				}
			}
			finally
			{
				if (fOpened)
				{
					CloseRS(ref rs);
				}
			}
		}
		internal void FavoritesTable(bool? fNoJS = null, string sIdPrefix = null)
		{
			Error oError = new Error();
			CDocList oDocList = null;
			RecordSet rs = null;
			bool fOpened = false;
			try
			{
				if (!fNoJS.HasValue)
				{
					fNoJS = false;
				}
				if (sIdPrefix == null)
				{
					sIdPrefix = "";
				}
				oDocList = new CDocList();
				rs = oDocList.ListItems(GetixDocListFavorites());
				fOpened = true;
				// Favorites use the "ixItem" column and show positions, and passing the doc list
				// index makes each row editable.
				BugListTable(rs, fNoJS, sIdPrefix, GetixDocListFavorites(), "ixItem", true);
			}
			finally
			{
				if (fOpened)
				{
					CloseRS(ref rs);
				}
			}
		}
		/// <summary>
		/// Writes an HTML table of bugs
		/// </summary>
		/// <param name="rs">the bug list to show</param>
		/// <param name="fNoJS">true if we can't user JavaScript (at the moment, this just makes
		///                  the table fit on the page)</param>
		/// <param name="sIdPrefix">a string with which to prefix element ids</param>
		/// <param name="ixDocList">an index to the docList if this table is editable, -1 or null otherwise</param>
		/// <param name="sIxName">the key on rs that identifies the index to draw, or null for [ixBug, ixWikiPage]
		///                   Must not be null if this table is editable, or DB will error
		///                   Should be one of ixBug, ixWikiPage, CDocList.CDOCLIST_IX_ITEM
		/// </param>
		/// <param name="fShowPos">true if we want to use DocList and show the position of each item (used on prefs)</param>
		internal void BugListTable(RecordSet rs, bool? fNoJS = null, string sIdPrefix = null, int? ixDocList = null, string sIxName = null, bool? fShowPos = null)
		{
			string ixBugColumn = null;
			string ixWikiPageColumn = null;
			string ixDiscussTopicColumn = null;
			int ix = 0;
			int nPos = 0;
			if (!fNoJS.HasValue)
			{
				fNoJS = false;
			}
			if (sIdPrefix == null)
			{
				sIdPrefix = "";
			}
			if (!ixDocList.HasValue)
			{
				ixDocList = -1;
			}
			if (sIxName == null)
			{
				// Null stays null here; it selects the default per-type columns below.
				sIxName = null;
			}
			if (!fShowPos.HasValue)
			{
				fShowPos = false;
			}
			ixBugColumn = "ixBug";
			ixWikiPageColumn = "ixWikiPage";
			ixDiscussTopicColumn = "ixDiscussTopic";
			// One given column name replaces all three per-type id columns.
			if (sIxName != null)
			{
				ixBugColumn = sIxName;
				ixWikiPageColumn = sIxName;
				ixDiscussTopicColumn = sIxName;
			}
			Response.Write("<table class=\"biglist\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\" style=\"");
			Response.Write(sIif(fNoJS.Value, "width: 600px", ""));
			Response.Write("\">");
			ix = 0;
			// -1 means no position; it is only replaced when fShowPos is set.
			nPos = -1;
			// ix counts only rows actually written, so rows hidden by permission checks leave no
			// gaps in numbering.
			while ((!(rs.EOF)))
			{
				if (fShowPos.Value)
				{
					nPos = Conversion.CLng(rs["nPos"].Value);
				}
				string field;
				field=(string)rs["sType"].Value;
					if (field==SEARCH_TYPE_BUG)
					{
						// Bug rows appear only for normal users, and wiki and discussion rows for
						// any user who passes the ACL check on that row's wiki or group.
						if (IsNormalUser())
						{
							DocListRow(ix, SEARCH_TYPE_BUG, Conversion.CLng(rs[ixBugColumn].Value), ixDocList.Value, nPos, NullToBlank(rs["sBugTitle"]), "default.asp?" + rs[ixBugColumn].Value, NullToZero(rs["ixBugEventLatest"]), NullToZero(rs["ixBugEventLastView"]), fNoJS.Value, sIdPrefix, NullToZero(rs["fFavorite"]) != 0);
							ix++;
						}
					}
					else if (field==SEARCH_TYPE_WIKIPAGE)
					{
						if (IsAnyUser())
						{
							if (GetSecurityToken().Assert(ACLSection.Wiki, NullToZero(rs["ixWiki"]), ACLPermission.Read))
							{
								DocListRow(ix, SEARCH_TYPE_WIKIPAGE, Conversion.CLng(rs[ixWikiPageColumn].Value), ixDocList.Value, nPos, NullToBlank(rs["sWikiHeadline"]), "default.asp?W" + rs[ixWikiPageColumn].Value, NullToZero(rs["ixRevisionLatest"]), NullToZero(rs["ixRevisionLastView"]), fNoJS.Value, sIdPrefix, NullToZero(rs["fFavorite"]) != 0);
								ix++;
							}
						}
					}
					else if (field==SEARCH_TYPE_DISCUSSTOPIC)
					{
						if (IsAnyUser())
						{
							//Only add to the table if it is enabled for the viewing user
							if (!(rs["ixDiscussGroup"].IsNull))
							{
								if (GetSecurityToken().Assert(ACLSection.DiscussGroup, Conversion.CLng(rs["ixDiscussGroup"].Value), ACLPermission.Read))
								{
									DocListRow(ix, SEARCH_TYPE_DISCUSSTOPIC, Conversion.CLng(rs[ixDiscussTopicColumn].Value), ixDocList.Value, nPos, NullToBlank(rs["sDiscussHeadline"]), DiscussThreadURL((string)rs["sURLName"].Value, (int)rs["ixDiscussGroup"].Value, Conversion.CLng(rs[ixDiscussTopicColumn].Value), Conversion.CLng(NullToZero(rs["cReplies"]))), Conversion.CLng(NullToZero(rs["ixDiscussTopicLatest"])), Conversion.CLng(NullToZero(rs["ixDiscussTopicLastView"])), fNoJS.Value, sIdPrefix, NullToZero(rs["fFavorite"]) != 0);
									ix++;
								}
							}
						}
					}
				// The record set is advanced for every row, written or skipped, so the loop always
				// ends at EOF.
				rs.MoveNext();
			}
			Response.Write("</table>");
		}
		/// <summary>
		/// Generates a single HTML row in the BugList
		/// </summary>
		/// <param name="ixRow">an integer representation of the current row count, relative to the container</param>
		/// <param name="sType">the type of the document list item, as one of the SEARCH_TYPE constants</param>
		/// <param name="ixItem">the index of the item, ixBug, ixWikiPage, or ixDiscussTopic</param>
		/// <param name="ixDocList">the index to the docList containing these items, or -1 if it is not editable</param>
		/// <param name="nPos">the position of the item within the docList, or -1 if not shown</param>
		/// <param name="sTitle">the item title</param>
		/// <param name="sURL">the link to the item</param>
		/// <param name="ixLatest">the latest event (ixBugEvent) in the item, or ixRevisionLatest, or ixDiscussTopicLatest</param>
		/// <param name="ixLastView">the latest viewed event (ixBugEvent) in the item, or ixRevisionLastView, or ixDiscussTopicLastView</param>
		/// <param name="fNoJS">true if this is rendered w/o JavaScript, false if JavaScript can be assumed</param>
		/// <param name="sIdPrefix">a prefix used to identify favorites lists from themselves</param>
		/// <param name="fFavorite">true if this item is a favorite, false otherwise</param>
		internal void DocListRow(int ixRow, string sType, int ixItem, int ixDocList, int nPos, string sTitle, string sURL, int ixLatest, int ixLastView, bool fNoJS, string sIdPrefix = null, bool? fFavorite = null)
		{
			bool fEditable = false;
			string sUniqueId = null;
			if (sIdPrefix == null)
			{
				sIdPrefix = "";
			}
			// Any doc list index of 0 or more makes the row movable and adds the toolbar; -1 marks
			// a read-only row.
			if (ixDocList > -1)
			{
				fEditable = true;
			}
			else
			{
				fEditable = false;
			}
			// An empty prefix gives no id on the row or its link. Otherwise the id is
			// prefix_type_item, e.g. "pgFav_Bug_42".
			sUniqueId = sIif(!(sIdPrefix.Equals("")), sIdPrefix + "_" + sType + "_" + ixItem, "");
			Response.Write("\r\n\t\t");
			Response.Write("<tr ");
			Response.Write(AttrIfNotBlank("id", sUniqueId));
			Response.Write(" ");
			Response.Write(ZebraClass(null));
			Response.Write(" ");
			Response.Write(sIif(fEditable, DocListMoveActions(sType, ixItem, ixDocList, nPos) + "style='cursor: move'", ""));
			Response.Write(">\r\n\t\t\t");
			Response.Write("<td>\r\n\t\t\t\t");
			FavoriteToggleIcon(sType, ixItem, null, fFavorite);
			Response.Write("\r\n\t\t\t");
			Response.Write("</td>\r\n\t\t\t");
			Response.Write("<td align=\"center\">\r\n\t\t\t\t");
			DocListIcon(sType, ixItem, sURL, ixLatest, ixLastView, "onclick='return FavoritesList.delayedClick(this);'");
			Response.Write("\r\n\t\t\t");
			Response.Write("</td>\r\n\t\t\t");
			Response.Write("<td class=\"caseTitle\" width=\"100%\">\r\n\t\t\t\t");
			Response.Write("<div>\r\n\t\t\t\t\t");
			Response.Write("<nobr>\r\n\t\t\t\t\t\t");
			DocListLink(sType, ixItem, sTitle, sURL, ixLatest, ixLastView, sIif(!("".Equals(sUniqueId)), sUniqueId + "_link", ""), "onclick='return FavoritesList.delayedClick(this);'");
			Response.Write("\r\n\t\t\t\t\t");
			Response.Write("</nobr>\r\n\t\t\t\t");
			Response.Write("</div>\r\n\t\t\t");
			Response.Write("</td>\r\n\t\t\t");
			if (fEditable)
			{
				DocListToolbar(fNoJS, sType, ixItem, ixDocList, nPos, sUniqueId);
			}
			Response.Write("\r\n\t\t");
			Response.Write("</tr>\r\n\t");
		}
		/// <summary>
		/// Writes an HTML image used to identify the type of document list item for bugs, wiki pages, and discussion topics
		/// </summary>
		/// <param name="sType">the type of the document list item, as one of the SEARCH_TYPE constants</param>
		/// <param name="ixItem">the index of the item, ixBug, ixWikiPage, or ixDiscussTopic</param>
		/// <param name="sURL">the link to the item</param>
		/// <param name="ixLatest">the latest event (ixBugEvent) in the item, or ixRevisionLatest, or ixDiscussTopicLatest</param>
		/// <param name="ixLastView">the latest viewed event (ixBugEvent) in the item, or ixRevisionLastView, or ixDiscussTopicLastView</param>
		/// <param name="sParams">passed in as part of the <a href="here"...</a> tag</param>
		internal void DocListIcon(string sType, int ixItem, string sURL, int ixLatest, int ixLastView, string sParams = null)
		{
			if (sParams == null)
			{
				sParams = "";
			}
			string field;
			field=sType;
				// A type matching none of the SEARCH_TYPE constants writes nothing.
				if (field==SEARCH_TYPE_BUG)
				{
					Response.Write(BugLinkWithProperties(sURL, ixItem, Conversion.CStr(ixItem), sParams, ixLatest, ixLastView));
				}
				else if (field==SEARCH_TYPE_WIKIPAGE)
				{
					Response.Write("<a href=\"");
					Response.Write(sURL);
					Response.Write("\" ");
					Response.Write(sParams);
					Response.Write(" class=\"");
					Response.Write(GetWikiLinkClass(ixLatest, ixLastView));
					Response.Write("\">");
					WikiPageIcon();
					Response.Write("</a>");
				}
				else if (field==SEARCH_TYPE_DISCUSSTOPIC)
				{
					Response.Write("<a href=\"");
					Response.Write(sURL);
					Response.Write("\" ");
					Response.Write(sParams);
					Response.Write(" class=\"");
					Response.Write(GetDiscussLinkClass(ixLatest, ixLastView));
					Response.Write("\">");
					DiscussTopicIcon();
					Response.Write("</a>");
				}
		}
		/// <summary>
		/// Writes an HTML link, styled as a document link, for bugs, wiki pages, and discussion topics
		/// </summary>
		/// <param name="sType">the type of the document list item, as one of the SEARCH_TYPE constants</param>
		/// <param name="ixItem">the index of the item, ixBug, ixWikiPage, or ixDiscussTopic</param>
		/// <param name="sTitle">the item title</param>
		/// <param name="sURL">the link to the item</param>
		/// <param name="ixLatest">the latest event (ixBugEvent) in the item, or ixRevisionLatest, or ixDiscussTopicLatest</param>
		/// <param name="ixLastView">the latest viewed event (ixBugEvent) in the item, or ixRevisionLastView, or ixDiscussTopicLastView</param>
		/// <param name="sId">passed in as part of the <a id="here"...</a> tag</param>
		/// <param name="sParams">passed in as part of the <a href="here"...</a> tag</param>
		internal void DocListLink(string sType, int ixItem, string sTitle, string sURL, int ixLatest, int ixLastView, string sId = null, string sParams = null)
		{
			if (sId == null)
			{
				sId = "";
			}
			if (sParams == null)
			{
				sParams = "";
			}
			string field;
			field=sType;
				if (field==SEARCH_TYPE_BUG)
				{
					// Bug titles are cleaned with UnicodeClean before output, as are wiki and
					// discussion titles below.
					Response.Write(BugLinkWithProperties(sURL, ixItem, UnicodeClean(sTitle), AttrIfNotBlank("id", sId) + " " + sParams, ixLatest, ixLastView, false));
				}
				else if (field==SEARCH_TYPE_WIKIPAGE)
				{
					Response.Write("<a ");
					Response.Write(AttrIfNotBlank("id", sId));
					Response.Write(" href=\"");
					Response.Write(sURL);
					Response.Write("\" ");
					Response.Write(sParams);
					Response.Write(" class=\"");
					Response.Write(GetWikiLinkClass(ixLatest, ixLastView));
					Response.Write("\">");
					Response.Write(UnicodeClean(sTitle));
					Response.Write("</a>");
				}
				else if (field==SEARCH_TYPE_DISCUSSTOPIC)
				{
					Response.Write("<a ");
					Response.Write(AttrIfNotBlank("id", sId));
					Response.Write(" href=\"");
					Response.Write(sURL);
					Response.Write("\" ");
					Response.Write(sParams);
					Response.Write("  class=\"");
					Response.Write(GetDiscussLinkClass(ixLatest, ixLastView));
					Response.Write("\">");
					Response.Write(UnicodeClean(sTitle));
					Response.Write("</a>");
				}
		}
	}
}
