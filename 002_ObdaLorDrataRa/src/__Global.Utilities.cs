/*
 * Gathers helpers that the page code of the partial global class calls while it builds a response.
 * Many of them write HTML or JavaScript fragments straight to Response. Methods marked Picture can
 * be captured as a string through Response.PictureOf, as the GenJsFxnMapString and
 * GenJSGlobalsString wrappers do. Others shape data: SQL row limits, decimal strings, comma lists,
 * paths and base64 cookie dumps. The Complete* family ends the response with a one-character
 * status code, so nothing more is written after it. A few helpers keep state between calls in
 * shared fields: the priority cache, the current sort state and lazily built regular expressions.
 */
using System;
using System.DirectoryServices;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	internal partial class __Global : GlobalBase
	{
		#region Methods

		/// <summary>
		/// Looks up a priority by its index in s_dictPriority, under keys such as "ix5" for index
		/// 5. On a miss it loads the priority and stores the result under that key even when Load
		/// fails, in which case the stored and returned value is null.
		/// </summary>
		internal CPriority GetCachedPriority(int ix)
		{
			CPriority priority = null;
			CPriority rtn = null;
			if (s_dictPriority.Exists("ix" + ix))
			{
				priority = s_dictPriority["ix" + ix];
			}
			else
			{
				priority = new CPriority(null, null);
				if (!priority.Load(ix))
					priority = null;
				s_dictPriority["ix" + ix] = priority;
			}
			rtn = priority;
			return rtn;
		}

		/// <summary>
		/// Deletes the named file only when it exists and DateDiff counts more than 7 day
		/// boundaries between its creation date and ServerNow. A file created 8 days earlier is
		/// removed; one created 7 days earlier is kept.
		/// </summary>
		internal void DeleteOldLog(string sFileName)
		{
			Wasabi.Runtime.Scripting.FileSystem fso = null;
			Wasabi.Runtime.Scripting.File f = null;
			fso = new Wasabi.Runtime.Scripting.FileSystem();
			if (fso.FileExists(sFileName))
			{
				f = fso.GetFile(sFileName);
				if (Dates.DateDiff("d", f.DateCreated, ServerNow()) > 7.0)
					fso.DeleteFile(sFileName);
			}

		}

		internal int GetPageNum()
		{
			int nPageNum = 0;
			int rtn = 0;
			// IntRequest's Int32.MinValue result is mapped to page 0, so callers always get a
			// usable page number.
			nPageNum = IntRequest("ixPageNum");
			if (nPageNum == Int32.MinValue)
				nPageNum = 0;
			rtn = nPageNum;
			return rtn;
		}
		/// <summary>
		/// Adds a row limit to a query, leaving it unchanged when nMax is below 1. MySQL gets a
		/// trailing LIMIT clause. Other databases get TOP inserted after the first SELECT or SELECT
		/// DISTINCT, because Global is false. For example, "SELECT DISTINCT a FROM t" with 10
		/// becomes "SELECT DISTINCT TOP 10 a FROM t".
		/// </summary>
		internal string InsertQueryLimits(string sQuery, int nMax)
		{
			RegExp regexp = null;
			string rtn = null;
			rtn = sQuery;
			if (Information.IsNumeric(nMax))
			{
				if (!(nMax < 1))
				{
					if (g_fMySQL)
					{
						rtn = sQuery + " LIMIT " + nMax;
					}
					else
					{
						regexp = new RegExp();
						regexp.IgnoreCase = true;
						regexp.Global = false;
						// The DISTINCT alternative comes first, so TOP lands after DISTINCT
						// instead of splitting it from SELECT.
						regexp.Pattern = "(SELECT\\s*DISTINCT|SELECT)";
						rtn = regexp.Replace(sQuery, "$1 TOP " + nMax);
					}
				}
			}
			return rtn;
		}
		internal string CharsForJavaScript(string s)
		{
			RegExp regexp = null;
			MatchCollection ms = null;
			Match m = null;
			string sMatch = null;
			string sMatchCode = null;
			Object m_ = null;
			string rtn = null;
			regexp = new RegExp();
			regexp.IgnoreCase = true;
			regexp.Global = true;
			regexp.Pattern = "&#\\d{1,4};";
			ms = regexp.Execute(s);
			m_ = ms.GetEnumerator();
			while (((System.Collections.IEnumerator)m_).MoveNext())
			{
				m = (Match)((System.Collections.IEnumerator)m_).Current;
				sMatch = m.Value;
				// Strips the leading "&#" and trailing ";" from a match, e.g. "&#233;" becomes
				// "233".
				sMatchCode = Strings.Right(sMatch, Strings.Len(sMatch) - 2);
				sMatchCode = Strings.Left(sMatchCode, Strings.Len(sMatchCode) - 1);
				// Returning here gives back rtn, which is still null at this point, not the partly
				// converted string.
				if (!Information.IsNumeric(sMatchCode))
					return rtn;
				sMatchCode = Conversion.Hex(sMatchCode);
				while (Strings.Len(sMatchCode) < 4)
				{
					sMatchCode = "0" + sMatchCode;
				}
				sMatchCode = "\\u" + sMatchCode;
				// The regex is reused with the matched entity as its pattern, and Global is still
				// true, so every copy of that entity is replaced at once. Later matches of the
				// same entity then find nothing left to replace.
				regexp.Pattern = sMatch;
				s = regexp.Replace(s, sMatchCode);
			}
			rtn = s;
			return rtn;
		}
		/// <summary>
		/// Get "..", mapped to a physical path.
		/// </summary>
		internal string MapPathDotDot()
		{
			// Each step runs in its own try block, and caught exceptions are loaded into err. A
			// failing Server.MapPath therefore leaves sDotDot empty, and the method returns "".
			Error err = new Error();
			string sDotDot = null;
			string rtn = null;
			err.Resume = true;
			try
			{
				rtn = "";
			}
			catch (System.Exception __exception)
			{
				err.LoadFromException(__exception);
			}
			try
			{
				sDotDot = "";
			}
			catch (System.Exception __exception)
			{
				err.LoadFromException(__exception);
			}
			try
			{
				sDotDot = this.Server.MapPath("..");
			}
			catch (System.Exception __exception)
			{
				err.LoadFromException(__exception);
			}
			try
			{
				if (Strings.StrComp(sDotDot, "", null) == 0)
					return rtn;
			}
			catch (System.Exception __exception)
			{
				if (err.Resume = true)
					err.LoadFromException(__exception);
				else
					throw;
			}
			try
			{
				rtn = sDotDot;
			}
			catch (System.Exception __exception)
			{
				err.LoadFromException(__exception);
			}
			return rtn;
		}

		/// <summary>
		/// Returns a "1" or "0", e.g. for xhtml id's that would not start with a letter if we did true/false.
		/// </summary>
		internal string SFromBool(bool f)
		{
			string rtn = null;
			if (f)
				rtn = "1";
			else
				rtn = "0";
			return rtn;
		}
		internal string NoFollow()
		{
			return "rel=\"nofollow\"";
		}
		[ExecuteAnywhere()]
		internal string DisabledIfTrue(bool f, [Optional] string sDisabledBackwardCompat)
		{
			string rtn = null;
			if (null == sDisabledBackwardCompat)
				sDisabledBackwardCompat = "1";
			if (f)
				rtn = "disabled='" + sDisabledBackwardCompat + "'";
			else
				rtn = "";
			return rtn;
		}
		/// <summary>
		/// Rebuilds a double from its string form by splitting at the first "." and adding the
		/// fraction digits divided by a power of ten. A string with no "." returns d unchanged, and
		/// one with two dots returns 0.
		/// </summary>
		internal double ConvertDecimalLocale(double d)
		{
			string sD = null;
			string[] rgs = null;
			double nDivisor = 0;
			int n = 0;
			int nStart = 0;
			int nStop = 0;
			int nStep = 0;
			double rtn = 0;
			sD = Conversion.CStr(d);
			rtn = (double)d;
			if (Strings.InStr(sD, ".") == 0)
				return rtn;
			rgs = Strings.Split(sD, ".", 2);
			if (Strings.InStr(rgs[1], ".") != 0)
			{
				rtn = Conversion.CDbl(0);
				return rtn;
			}
			// nDivisor is 10 to the power of the count of decimal digits, e.g. "3.25" gives a
			// divisor of 100, so the result is 3 + 25/100 = 3.25.
			nDivisor = 1;
			nStart = 1;
			nStop = Strings.Len(rgs[1]);
			nStep = 1;
			n = nStart;
			for (; !(n > nStop); n += nStep)
			{
				nDivisor *= 10;
			}
			// The integer part replaces rtn only when it is numeric. For "-3.25" the integer part
			// -3 loses 25/100, giving -3.25, because a leading "-" makes the fraction subtract.
			if (Information.IsNumeric(rgs[0]))
				rtn = Conversion.CDbl(rgs[0]);
			if (Information.IsNumeric(rgs[1]))
			{
				if (StartsWith(rgs[0], "-"))
					rtn = Conversion.CDbl(rtn) - Conversion.CDbl(Conversion.CDbl(rgs[1]) / nDivisor);
				else
					rtn = Conversion.CDbl(rtn) + Conversion.CDbl(Conversion.CDbl(rgs[1]) / nDivisor);
			}
			return rtn;
		}
		/// <summary>
		/// Writes a script block that sets window.location to sRefreshURL after nMillis
		/// milliseconds. The URL is placed inside a single-quoted string within the setTimeout
		/// argument.
		/// </summary>
		internal void AddJSRefreshPage(string sRefreshURL, int nMillis)
		{
			this.Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tsetTimeout(\"window.location='");
			this.Response.Write(sRefreshURL);
			this.Response.Write("';\", ");
			this.Response.Write(nMillis);
			this.Response.Write(");\r\n\t//-->\r\n\t</script>\r\n");
		}
		internal Wasabi.Runtime.ADOXWrapper.Catalog GetADOXCatalog()
		{
			Wasabi.Runtime.ADOXWrapper.Catalog cat = null;
			Wasabi.Runtime.ADOXWrapper.Catalog rtn = null;
			cat = new Wasabi.Runtime.ADOXWrapper.Catalog();
			rtn = cat;
			return rtn;
		}
		/// <summary>
		/// Returns a one-character string with character code 1.
		/// </summary>
		internal string ImpossibleGroupHeading()
		{
			return Strings.Chr(1);
		}
		/// <summary>
		/// Returns 0 for unsorted, 1 for ascending and 2 for descending, judged by whether the
		/// shared SortState equals a filter sort built for this column. When ixPlugin is -1 the
		/// column type is first mapped through SortFromColType; otherwise it is used as the view
		/// column directly.
		/// </summary>
		internal int GetSortState(int iColType, int ixPlugin)
		{
			int iViewCol = 0;
			CFilterSort fs = null;
			int rtn = 0;
			rtn = 0;
			if (ixPlugin == -1)
				iViewCol = SortFromColType(iColType);
			else
				iViewCol = iColType;
			fs = new CFilterSort(iViewCol, ixPlugin);
			if (!(SortState == null))
			{
				if (SortState.IsEqual(fs, true))
				{
					if (SortState.fDescending)
						rtn = 2;
					else
						rtn = 1;
				}
			}
			return rtn;
		}
		/// <summary>
		/// Stores the sort that GetSortState later compares against.
		/// </summary>
		internal void SetSortState(CFilterSort sort)
		{
			SortState = sort;
		}
		internal string CurrentFilterName()
		{
			CFilter f = null;
			string rtn = null;
			f = new CFilter();
			rtn = f.CurrentName();
			return rtn;
		}
		internal string CancelIEDrags()
		{
			return @"ondragstart=""return false;"" ondrag=""return false;"" ondragend=""return false;""";
		}
		[Picture()]
		internal void ClickMask(string sId, string sOnClick)
		{
			// The browser check is requested only when ServerVariables is present.
			ClickMaskImpl(sId, sOnClick, new Nullable<bool>(!(this.Request.ServerVariables == null)));
		}
		[ExecuteAnywhere()]
		internal void ClickMaskImpl(string sId, string sOnClick, [Optional] Nullable<bool> fCheckBrowser)
		{
			bool fMouseEvents = false;
			if (!fCheckBrowser.HasValue)
				fCheckBrowser = false;
			fMouseEvents = false;
			if (fCheckBrowser.Value)
				fMouseEvents = IsIE();
			if (!fCheckBrowser.Value || fMouseEvents)
			{
				this.Response.Write("<img src=\"");
				this.Response.Write(StaticContentUrl("images/spacer.gif"));
				this.Response.Write("\" id=\"");
				this.Response.Write(sId);
				this.Response.Write("Img\" style=\"");
				this.Response.Write(CSSClickMask());
				this.Response.Write("\" alt=\"\" galleryimg=\"no\" onmousedown=\"");
				this.Response.Write(sOnClick);
				this.Response.Write("\" />");
			}
			if (!fCheckBrowser.Value || !fMouseEvents)
			{
				this.Response.Write("<div id=\"");
				this.Response.Write(sId);
				this.Response.Write("Div\" style=\"");
				this.Response.Write(CSSClickMask());
				this.Response.Write("\" onmousedown=\"");
				this.Response.Write(sOnClick);
				this.Response.Write("\">&nbsp;</div>");
			}
		}
		[ExecuteAnywhere()]
		internal string CSSClickMask()
		{
			return "display:none;position:absolute;top:0px;left:0px;height:0px;width:0px;z-index:1;";
		}
		internal void PopupMgrValue(string sVal)
		{
			this.Response.Write("\r\n\t<script>theMgr.add('");
			this.Response.Write(sVal);
			this.Response.Write("');</script>\r\n");
		}
		[ExecuteAnywhere()]
		internal string InlineStyleLoadingDiv(bool bVisible, int iZIndex)
		{
			// Builds the style of a loading overlay at 0.4 opacity and the given z-index.
			// display:none is added when bVisible is false.
			return "position:absolute;" + ObdaLor.Core.Css.StyleOpacity(0.4) + "z-index:" + iZIndex + ";" + sIif(bVisible, "", "display:none;");
		}
		/// <summary>
		/// In à la carte mode the target page and arguments are saved in pgParentLoad and
		/// sParentLoadArgs, and pg becomes "pgLoadParent", with no redirect. Otherwise the method
		/// either redirects to default.asp with pg and the arguments, or just switches pg when
		/// fRedir is false.
		/// </summary>
		internal void NextPage(string pgNext, string sArgs = "", bool fRedir = true)
		{
			if (fAlaCarte)
			{
				pg = "pgLoadParent";
				pgParentLoad = pgNext;
				sParentLoadArgs = sArgs;
				return;
			}
			if (fRedir)
				this.Response.Redirect("default.asp?pg=" + pgNext + "&" + sArgs);
			else
				pg = pgNext;
		}
		/// <summary>
		/// Serializes each request cookie as name, value and expiry joined by tabs, one cookie per
		/// line. The text is ASCII-encoded, converted to base64 and URL-encoded so it can be passed
		/// in a query string.
		/// </summary>
		internal string GetBase64EncodedCookies()
		{
			HttpCookieCollection cookies = null;
			string s = null;
			HttpCookie cookie = null;
			string sCookieName = null;
			Object cookie_ = null;
			byte[] data = null;
			string rtn = null;
			cookies = this.Request.Cookies;
			s = "";
			cookie_ = cookies.GetEnumerator();
			while (((System.Collections.IEnumerator)cookie_).MoveNext())
			{
				sCookieName = (string)((System.Collections.IEnumerator)cookie_).Current;
				cookie = cookies[sCookieName];
				s += cookie.Name;
				s += Strings.vbTab;
				s += cookie.Value;
				s += Strings.vbTab;
				s += cookie.Expires;
				s += Strings.vbLf;
			}
			data = Encoding.ASCII.GetBytes(s);
			rtn = this.Server.UrlEncode(Convert.ToBase64String(data));
			return rtn;
		}
		internal string Underscores(int n)
		{
			return RepeatingChar("_", n);
		}
		/// <summary>
		/// Gives "" when n is not numeric or is 0 or less; otherwise n copies of c.
		/// </summary>
		internal string RepeatingChar(string c, int n)
		{
			string rtn = null;
			rtn = "";
			if (!OurIsNumeric(n))
				return rtn;
			if (n > 0)
				rtn = Strings.String(n, c);
			return rtn;
		}
		internal void FixIEReflow(string sId)
		{
			// The script is written only when the server detects IE6, and the script checks
			// window.ie6 again in the browser. It pins the element's width to its current
			// offsetWidth in pixels.
			if (IsIE6())
			{
				this.Response.Write("<script>\r\n\t\t\tif (window.ie6)\r\n\t\t\t{\r\n\t\t\t\tvar oElem = elById('");
				this.Response.Write(sId);
				this.Response.Write("');\r\n\t\t\t\tif (oElem) oElem.style.width = oElem.offsetWidth + 'px';\r\n\t\t\t}\r\n\t\t</script>");
			}
		}
		/// <summary>
		/// Notes whether pre was "preLogon" before GetArgsForShortUrl overwrites pre, pg and
		/// sCommand. When a short code was given and the request was already at logon, pre is
		/// restored and sRedirect is set to default.asp with the full query string.
		/// </summary>
		internal void SetArgsForShortUrl(string sShort, ref string sRedirect)
		{
			bool fAlreadyAtDefault = false;
			fAlreadyAtDefault = pre == "preLogon";
			GetArgsForShortUrl(sShort, ref pre, ref pg, ref sCommand);
			if (Strings.Len(sShort) > 0 && fAlreadyAtDefault)
			{
				pre = "preLogon";
				sRedirect = "default.asp?" + this.Request.QueryStringFull;
			}
		}
		/// <summary>
		/// Maps the three known short codes to initial pre, page and command values. An unknown
		/// code leaves all three ref arguments as they were, and the view-case code does not set
		/// sPreInit.
		/// </summary>
		internal void GetArgsForShortUrl(string sShort, ref string sPreInit, ref string sPgInit, ref string sCommandInit)
		{
			string s = null;
			s = sShort;
			if (s == PGX_LOAD_FILTER)
			{
				sPreInit = "preLoadFilter";
				sPgInit = "pgList";
			}
			else
			{
				if (s == PGX_SAVE_FILTER)
				{
					sPreInit = "preSaveCurrentFilter";
					sPgInit = "pgList";
				}
				else
				{
					if (s == PGX_VIEW_CASE)
					{
						sPgInit = "pgEditBug";
						sCommandInit = "view";
					}
				}
			}
		}
		[ExecuteAnywhere()]
		internal string JsFxn(string[] c)
		{
			return c[1];
		}
		internal string GenJsFxnMapString()
		{
			// Captures the output of GenJsFxnMap as a string instead of writing it to the
			// response.
			return this.Response.PictureOf(new Sub(GenJsFxnMap));
		}
		[Picture()]
		internal void GenJsFxnMap()
		{
			GenJsFxn(JS_THEMGR_HIDEALLPOPUPS);
			GenJsFxn(JS_CANCEL);
			GenJsFxn(JS_HANDLEFILTERSAVEASKEYDOWN);
			GenJsFxn(JS_HANDLEFILTERSAVEASCLICK);
			GenJsFxn(JS_REPAIRFOCUS);
			GenJsFxn(JS_DOPOPUPCLICK);
			GenJsFxn(JS_HANDLEFILTERCHANGEKEYDOWN);
			GenJsFxn(JS_HANDLEFILTERCHANGECLICK);
			GenJsFxn(JS_TOGGLEFILTERREFINE);
			GenJsFxn(JS_GIVETEXTBOXFOCUS);
			GenJsFxn(JS_GRIDCONTROL_TOGGLECOLUMN);
			GenJsFxn(JS_ISKEY);
			GenJsFxn(JS_FLIPCHECKBOX);
			GenJsFxn(JS_KEYMANAGER_BROWSEGRIDROWS);
			GenJsFxn(JS_SELECTIONMANAGER_GRIDGROUPERCLICK);
			GenJsFxn(JS_SELECTIONMANAGER_DOSELECTGROUP);
			GenJsFxn(JS_MOUSEDOWNCOLHEADER);
			GenJsFxn(JS_MOUSEMOVECOLHEADER);
			GenJsFxn(JS_DBLCLICKCOLHEADER);
			GenJsFxn(JS_MOUSEDOWNGRIDROW);
			GenJsFxn(JS_MOUSEOVERGRIDROW);
			GenJsFxn(JS_MOUSEOUTGRIDROW);
			GenJsFxn(JS_MOUSEUPGRIDROW);
			GenJsFxn(JS_DBLCLICKGRIDROW);
			GenJsFxn(JS_SELECTIONMANAGER_LASTCLICKFROMCHECKBOX);
			GenJsFxn(JS_KEYPRESSGRIDCHECKBOX);
			GenJsFxn(JS_MOUSEOVERCASEID);
			GenJsFxn(JS_MOUSEOUTCASEID);
			GenJsFxn(JS_FAVORITESICONS_REGISTER);
			GenJsFxn(JS_FAVORITESICONS_TOGGLE);
			GenJsFxn(JS_SELECTIONMANAGER_BLOCKCLICK);
			GenJsFxn(JS_GRIDCONTROL_ENABLECOLLINKS);
		}
		/// <summary>
		/// Writes a wrapper function named by c[1] that forwards all arguments to the function path
		/// in c[0]. The owner passed to apply is the text before the first dot, or "this" when
		/// there is no dot. For example, {"a.b", "f"} writes "function f(){return
		/// a.b.apply(a,arguments);}".
		/// </summary>
		internal void GenJsFxn(string[] c)
		{
			string obOwner = null;
			string sFxn = null;
			obOwner = "this";
			sFxn = c[0];
			if (Strings.InStr(sFxn, ".") > 0)
				obOwner = Strings.Left(sFxn, Strings.InStr(sFxn, ".") - 1);
			this.Response.Write("function ");
			this.Response.Write(c[1]);
			this.Response.Write("(){return ");
			this.Response.Write(sFxn);
			this.Response.Write(".apply(");
			this.Response.Write(obOwner);
			this.Response.Write(",arguments);}");
		}
		[Picture()]
		internal void GenJSGlobals()
		{
			// Declares _u as a short name for undefined and serializes JS_VERSION into the page.
			this.Response.Write("\r\nvar _u = undefined;\r\nvar JS_VERSION = ");
			this.Response.Write(EscapeForSerialization(JS_VERSION));
			this.Response.Write(";\r\n");
		}
		internal string GenJSGlobalsString()
		{
			return this.Response.PictureOf(new Sub(GenJSGlobals));
		}
		/// <summary>
		/// Returns the spacer image for any state other than 1 or 2. Column type 15 swaps the two
		/// states before choosing between the up arrow (state 1) and the down arrow.
		/// </summary>
		internal string GetSortArrowSrc(int iSortState, int iColType)
		{
			string rtn = null;
			rtn = StaticContentUrl("images/spacer.gif");
			if (iSortState != 1 && iSortState != 2)
				return rtn;
			if (iColType == 15)
				iSortState = nIif(iSortState == 1, 2, 1);
			rtn = sIif(iSortState == 1, ObdaLor.DrataRa.UI.Icons.NavArrowBlueSmallUpUrl(), ObdaLor.DrataRa.UI.Icons.NavArrowBlueSmallUrl());
			return rtn;
		}
		internal string FixSlashes(string s)
		{
			return Strings.Replace(s, "\\", "/");
		}
		/// <summary>
		/// Empty arguments give false, and on Windows both paths are lowercased first. For example,
		/// with parent "C:\a", the path "C:\a\b" passes because the rest starts with "\". The path
		/// "C:\ab" fails because the rest "b" starts with no separator.
		/// </summary>
		internal bool IsPathUnderParentPath(string sPath, string sParentPath)
		{
			bool rtn = false;
			rtn = false;
			if (Strings.Len(sPath) == 0 || Strings.Len(sParentPath) == 0)
				return rtn;
			if (Information.IsRunningWindows())
			{
				sPath = Strings.LCase(sPath);
				sParentPath = Strings.LCase(sParentPath);
			}
			// The path must begin with the parent path, and what follows must hold no ".." so it
			// cannot climb back out. Names are compared without case on Windows. The parent path
			// must be followed by a separator unless it ends in one or the paths are equal.
			if (Strings.InStr(sPath, sParentPath) == 1 && Strings.InStr(sPath.Substring(sParentPath.Length), "..") == 0
				&& (sPath.Length == sParentPath.Length || EndsWith(sParentPath, "/") || EndsWith(sParentPath, "\\")
					|| StartsWith(sPath.Substring(sParentPath.Length), "/") || StartsWith(sPath.Substring(sParentPath.Length), "\\")))
				rtn = true;
			return rtn;
		}
		internal bool StartsWith(string s, string sStart)
		{
			// A null string gives false.
			return (null != s) && s.StartsWith(sStart);
		}
		internal bool EndsWith(string s, string sEnd)
		{
			return (null != s) && s.EndsWith(sEnd);
		}
		[ExecuteAnywhere()]
		internal double dblMax(double a, double b)
		{
			// On a tie b is returned, as in the other min and max helpers.
			return (double)((a > b) ? a : b);
		}
		internal DateTime DateMax(DateTime a, DateTime b)
		{
			return (a > b) ? a : b;
		}
		[ExecuteAnywhere()]
		internal double dblMin(double a, double b)
		{
			return (double)((a < b) ? a : b);
		}
		internal DateTime DateMin(DateTime a, DateTime b)
		{
			return (a < b) ? a : b;
		}
		/// <summary>
		/// Clamps n into the range. For example, (1, 10, 15) gives 10 and (1, 10, -3) gives 1. If
		/// nLower is above nUpper, nLower wins.
		/// </summary>
		internal int LimitToRange(int nLower, int nUpper, int n)
		{
			return Wasabi.Runtime.Math.Max(nLower, Wasabi.Runtime.Math.Min(nUpper, n));
		}
		/// <summary>
		/// A name is rejected when it is empty, numeric, or contains ":" or "@".
		/// </summary>
		internal bool IsValidWikiName(string sName)
		{
			bool rtn = false;
			rtn = true;
			if (Strings.Len(sName) == 0)
				rtn = false;
			else if (OurIsNumeric(sName))
				rtn = false;
			else if (Strings.InStr(sName, ":") > 0 || Strings.InStr(sName, "@") > 0)
				rtn = false;
			return rtn;
		}
		/// <summary>
		/// Escapes only "/", "$", "(" and ")"; other regex metacharacters pass through unchanged.
		/// </summary>
		internal string EscapeForRegExp(string s)
		{
			string rtn = null;
			rtn = Strings.Replace(s, "/", "\\/");
			rtn = Strings.Replace(rtn, "$", "\\$");
			rtn = Strings.Replace(rtn, "(", "\\(");
			rtn = Strings.Replace(rtn, ")", "\\)");
			return rtn;
		}
		internal string EscapeForVBRegExpVars(string s)
		{
			// Doubles each "$" so the text is taken literally as a regex replacement string.
			return Strings.Replace(s, "$", "$$");
		}
		/// <summary>
		/// Pads on the left until the length reaches nDigits; longer strings are returned
		/// unchanged.
		/// </summary>
		internal string LeadingZeros(string s, int nDigits)
		{
			string rtn = null;
			rtn = s;
			while (Strings.Len(rtn) < nDigits)
			{
				rtn = "0" + rtn;
			}
			return rtn;
		}
		/// <summary>
		/// Removes zeros at the start of the string and after each comma. "007,010" becomes "7,10",
		/// and "0" becomes "".
		/// </summary>
		internal string StripLeadingZeros(string s)
		{
			string rtn = null;
			if (!__StripLeadingZeros_re_inited)
			{
				__StripLeadingZeros_re = null;
				__StripLeadingZeros_re_inited = true;
			}
			if (__StripLeadingZeros_re == null)
			{
				__StripLeadingZeros_re = new RegExp();
				__StripLeadingZeros_re.IgnoreCase = true;
				__StripLeadingZeros_re.Global = true;
				__StripLeadingZeros_re.Pattern = "(^|,)0+";
			}
			rtn = __StripLeadingZeros_re.Replace(s, "$1");
			return rtn;
		}
		/// <summary>
		/// Splits on commas and keeps the first occurrence of each item in its original order. For
		/// example, "a,b,a" gives "a,b".
		/// </summary>
		internal string RemoveDuplicates(string s)
		{
			string[] rgs = null;
			Wasabi.Runtime.WasabiDictionary<bool> dictSeen = null;
			System.Collections.ArrayList alNoDups = null;
			string sItem = null;
			Object sItem_ = null;
			string rtn = null;
			rgs = Strings.Split(s, ",");
			dictSeen = new WasabiDictionary<bool>();
			alNoDups = new System.Collections.ArrayList();
			sItem_ = ((System.Collections.IEnumerable)rgs).GetEnumerator();
			while (((System.Collections.IEnumerator)sItem_).MoveNext())
			{
				sItem = (string)((System.Collections.IEnumerator)sItem_).Current;
				if (!dictSeen.Exists(sItem))
				{
					alNoDups.Add(sItem);
					dictSeen[sItem] = true;
				}
			}
			rtn = Strings.Join((object[])alNoDups.ToArray(), ",");
			return rtn;
		}
		/// <summary>
		/// The regex object is cached, but its pattern is rebuilt on each call from sAllow. For
		/// example, "12-34a" with "-" allowed gives "12-34".
		/// </summary>
		internal string StripNonNumeric(string s, [Optional] string sAllow)
		{
			string rtn = null;
			if (null == sAllow)
				sAllow = "";
			if (!__StripNonNumeric_re_inited)
			{
				__StripNonNumeric_re = null;
				__StripNonNumeric_re_inited = true;
			}
			if (__StripNonNumeric_re == null)
			{
				__StripNonNumeric_re = new RegExp();
				__StripNonNumeric_re.Global = true;
			}
			__StripNonNumeric_re.Pattern = "[^0-9" + EscapeForRegExp(sAllow) + "]";
			rtn = __StripNonNumeric_re.Replace(s, "");
			return rtn;
		}
		/// <summary>
		/// The heartbeat status codes are "+" more work, "-" no work, "#" locked, "!" error and "X"
		/// not allowed; each goes through CompleteHB.
		/// </summary>
		internal void CompleteMoreWork([Optional] string sFlashMsg)
		{
			if (null == sFlashMsg)
				sFlashMsg = "";
			CompleteHB("+", sFlashMsg);
		}
		internal void CompleteNoWork([Optional] string sFlashMsg)
		{
			if (null == sFlashMsg)
				sFlashMsg = "";
			CompleteHB("-", sFlashMsg);
		}
		internal void CompleteLocked([Optional] string sFlashMsg)
		{
			if (null == sFlashMsg)
				sFlashMsg = "";
			CompleteHB("#", FB_HEARTBEAT_LOCKED + "<br /> " + sFlashMsg);
		}
		internal void CompleteError(string sErr, [Optional] string sFlashMsg)
		{
			if (null == sFlashMsg)
				sFlashMsg = "";
			// The flash message, when present, comes before the error with a line break between
			// them.
			CompleteHB("!", sIif(sFlashMsg == "", "", sFlashMsg + "<br />") + sErr);
		}
		internal void CompleteNotAllowed([Optional] string sFlashMsg)
		{
			if (null == sFlashMsg)
				sFlashMsg = "";
			CompleteHB("X", sFlashMsg);
		}
		/// <summary>
		/// Writes the code and any non-empty extra text in bold, then calls Response.End, so no
		/// later output reaches the client.
		/// </summary>
		internal void CompleteHB(string sCode, [Optional] string sExtra)
		{
			if (null == sExtra)
				sExtra = "";
			this.Response.Write(sCode);
			if (!(sExtra == ""))
				this.Response.Write(" <b>" + sExtra + "</b>");
			this.Response.End();
		}
		/// <summary>
		/// Also sets the remoting sponsor's lifespan, when one exists, to nSec times
		/// MAX_HIT_STEP_COUNT.
		/// </summary>
		internal void SetScriptTimeout(int nSec)
		{
			CRemotingSponsor rsp = null;
			this.Server.ScriptTimeout = nSec;
			rsp = RemotingSponsor(false);
			if (!(rsp == null))
				rsp.nMsMaxLifespan = nSec * MAX_HIT_STEP_COUNT;
		}
		/// <summary>
		/// Like the deprecated TypeName/Typeof Is, but doesn't care about case.
		/// </summary>
		internal bool IsTypeName(object o, string sType)
		{
			// Compares the runtime type name and sType ignoring case.
			return Strings.LCase(Information.TypeName(o)) == Strings.LCase(sType);
		}
		internal bool ContainsAdvancedTables(string sHTML)
		{
			bool rtn = false;
			// The regex is built once and its pattern set while it is still empty. Later calls
			// reuse it.
			if (!__ContainsAdvancedTables_reAdvancedTable_inited)
			{
				__ContainsAdvancedTables_reAdvancedTable = new RegExp();
				__ContainsAdvancedTables_reAdvancedTable_inited = true;
			}
			if (Strings.Len(__ContainsAdvancedTables_reAdvancedTable.Pattern) == 0)
			{
				__ContainsAdvancedTables_reAdvancedTable.Global = true;
				__ContainsAdvancedTables_reAdvancedTable.IgnoreCase = true;
				// Matches, without regard to case and as little text as possible, a table that has
				// colSpan or rowSpan somewhere before its closing tag.
				__ContainsAdvancedTables_reAdvancedTable.Pattern = "<[\\s]*table[\\s\\S]*?(colSpan|rowSpan)[\\s\\S]*?<[\\s]*\\/table[\\s]*>";
			}
			rtn = __ContainsAdvancedTables_reAdvancedTable.Test(sHTML);
			return rtn;
		}
		internal void SimpleError(string s)
		{
			// Writes the message as a red heading only when it is non-empty.
			if (Strings.Len(s) > 0)
			{
				this.Response.Write("<h3 style=\"color:red\">");
				this.Response.Write(s);
				this.Response.Write("</h3>");
			}
		}
		/// <summary>
		/// Show a nicer-looking error message if the string is non-empty.
		/// </summary>
		internal void BugTipWarning(string s)
		{
			if (Strings.Len(s) > 0)
				BugTip(FB_WARNING_HEADLINE, s, true);
		}
		[Picture(), ExecuteAnywhere()]
		internal void UploadFrame(string sId, bool fIncludeSrc)
		{
			// Writes a zero-size, borderless iframe whose name and id are both sId. The src is set
			// to veryblank.html only when fIncludeSrc is true.
			this.Response.Write("\r\n\t<iframe \r\n\tname=\"");
			this.Response.Write(sId);
			this.Response.Write("\"\r\n\tid=\"");
			this.Response.Write(sId);
			this.Response.Write("\"\r\n");
			if (fIncludeSrc)
				this.Response.Write("\r\n\tsrc=\"veryblank.html\"\r\n");
			this.Response.Write("\r\n\theight=\"0\" \r\n\twidth=\"0\" \r\n\tframeborder=\"0\" \r\n\thspace=\"0\" \r\n\tvspace=\"0\" \r\n\tclass=\"noborder\" \r\n\tscrolling=\"no\" \r\n\tmarginwidth=0\r\n\tmarginheight=0\r\n\tstyle=\"position:relative;overflow:hidden;\" \r\n\tnoresize></iframe>\r\n");
		}
		[Picture(), ExecuteAnywhere()]
		internal void MoreResultsRow(int cMax, [Optional] string sHrefIgnoreMax, [Optional] Nullable<bool> fNarrowSearch)
		{
			string sMsg = null;
			if (null == sHrefIgnoreMax)
				sHrefIgnoreMax = null;
			if (!fNarrowSearch.HasValue)
				fNarrowSearch = true;
			if ((sHrefIgnoreMax == null))
			{
				sMsg = Swap1(sIif(fNarrowSearch.Value, FB_MORE_RESULTS_NARROW_SEARCH, FB_MORE_RESULTS), Conversion.CStr(cMax));
			}
			else
			{
				sMsg = Swap1(InsertURL(sIif(fNarrowSearch.Value, FB_MORE_RESULTS_NARROW_SEARCH_URL, FB_MORE_RESULTS_URL), sHrefIgnoreMax), Conversion.CStr(cMax));
			}
			this.Response.Write("<tr class=\"r-end more-results\"><td align=\"center\" colSpan=\"999\">");
			this.Response.Write(sMsg);
			this.Response.Write("</td></tr>");
		}
		[ExecuteAnywhere(), Picture()]
		internal void NoResultsRow([Optional] Nullable<int> nColSpan)
		{
			// A missing column span defaults to 999 so the cell spans the whole table.
			if (!nColSpan.HasValue)
				nColSpan = 999;
			this.Response.Write("<tr class=\"r-end more-results\"><td align=\"center\" colSpan=\"");
			this.Response.Write(nColSpan.Value);
			this.Response.Write("\">");
			this.Response.Write(FB_NONE);
			this.Response.Write("</td></tr>");
		}
		/// <summary>
		/// Generate a xml attribute iff it's not blank, with a space appended so you can just blindly append it next to another tag
		/// 
		/// <example>
		/// (AttrIfNotBlank("id", "myimg") + "src=\"something.gif\" />"
		/// 
		/// </example>
		/// </summary>
		[ExecuteAnywhere()]
		internal string AttrIfNotBlank(string sAttr, string sValue)
		{
			return sIif(!IsNothingOrEmpty(sValue), sAttr + "=\"" + sValue + "\" ", "");
		}
		#endregion
	}
}
