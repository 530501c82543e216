/*
 * Builds two kinds of page output: project graph data, and revision history for wiki pages and
 * templates. For graphs, GraphFlashVars fills in defaults and calls GraphFlashXml, which picks a
 * graph builder by type. Its XML, warnings and height then go into GraphJsXml, whose [Picture]
 * worker GraphJsXmlImpl writes the script-side XML, including the legend from GraphLegend. The
 * result comes back as a URL-encoded query string. For history, ShowHistoryOf writes a table of
 * revisions; each row carries a JavaScript descriptor that fills the chooser form
 * RevisionChooserPane writes after the table. ShowSourceDiff loads two revisions of one page or
 * template and prints their differences.
 */
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Wasabi.Runtime;
using static Wasabi.Runtime.Conversion;
using ObdaLor.AppDomainTools;
using ObdaLor.Plugins;
using ObdaLor.HtmlParser;
using ObdaLor.DateTime;
using ObdaLor.DiffPatch;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa {
    partial class __Global {
        // Have graphs display a minimum height, otherwise the legend looks all squeezed; this may change
        public const int MIN_GRAPH_HEIGHT = 400;

        /// <summary>
        /// Returns the query string handed to the graph renderer: either xml= with the graph XML or
        /// sMessage= with the no-data text, followed by jsdata= holding the script XML, with every
        /// value URL-encoded.
        /// </summary>
        internal string GraphFlashVars(int nGraphType, int ixFixFor, int ixPriority) {
            string graphXml = null;
            int nHeight = 0;
            string gfxml;
            string flashvars;

            // The defaults used here, for a value the request does not give, are -1 for the
            // milestone, graph type 2 (the user timeline) and priority 3.
            if (!Information.IsNumeric(ixFixFor) || ixFixFor == int.MinValue) {
                // int.MinValue is treated the same as a non-numeric value and replaced by the
                // default.
                ixFixFor = -1;
            }
            if (!Information.IsNumeric(nGraphType) || nGraphType == int.MinValue) {
                nGraphType = 2;
            }
            if (!Information.IsNumeric(ixPriority) || ixPriority == int.MinValue) {
                ixPriority = 3;
            }
            // Height starts at the minimum and is passed by reference, so the builders for graph
            // types 2 and 6 can change it before GraphJsXml reports it.
            nHeight = MIN_GRAPH_HEIGHT;
            // graphXml receives the HTML warnings from GraphFlashXml's sHTMLWarnings parameter,
            // not graph XML; this call must come before GraphJsXml because it fills both the
            // warnings and the height that GraphJsXml embeds.
            gfxml = GraphFlashXml(nGraphType, ixFixFor, ixPriority, ref graphXml, ref nHeight);
            string jsxml = GraphJsXml(gfxml, nGraphType, ixFixFor, ixPriority, graphXml, nHeight);

            // flashvars to send to the renderer
            if (IsNothingOrEmpty(gfxml)) {
                // A null or empty result (milestone not cached, permission check failed,
                // unsupported type, or a builder returning nothing) sends the no-data message in
                // place of the xml parameter; the script data is still sent.
                flashvars = Strings.FormatString("sMessage={0}&jsdata={1}", Url.UrlEncode(FB_GRAPH_NO_DATA), Url.UrlEncode(jsxml));
            } else {
                flashvars = Strings.FormatString("xml={0}&jsdata={1}", Url.UrlEncode(gfxml), Url.UrlEncode(jsxml));
            }

            // Record this view of project graphs.
            CProjectView.RecordView(nGraphType, ixFixFor, ixPriority);

            return flashvars;
        }

        /// <summary>
        /// Chooses the graph builder by type: 1, 6, 3, 4, 5 and 2 each call their own URL method,
        /// and type 2 is built for the id GetPersonID returns. Only types 1, 2 and 6 can fill
        /// sHTMLWarnings, and only 2 and 6 can change nPxHeight; any other type yields null.
        /// </summary>
        internal string GraphFlashXml(int nGraphType, int ixFixFor, int ixPriority, ref string sHTMLWarnings, ref int nPxHeight) {

            // bail out if there is no such milestone or user can't view project detils
            CFixFor fixfor = GetCachedFixFor(ixFixFor);
            // When the milestone is not in the cache, or the security token fails the project
            // check at level 1 for the milestone's project, null is returned and no builder runs.
            if (fixfor == null || !GetSecurityToken().Assert(ACLSection.Project, fixfor.ixProject, 1)) {
                return null;
            }

            string sXmlGraph;
            switch (nGraphType) {
            case 1:
                sXmlGraph = URLShipDateGraph(ixFixFor, ixPriority, ref sHTMLWarnings);
                break;
            case 6:
                sXmlGraph = URLUserShipDateGraph(ixFixFor, ixPriority, ref sHTMLWarnings, ref nPxHeight);
                break;
            case 3:
                sXmlGraph = URLPastShipDatesGraph(ixFixFor, ixPriority);
                break;
            case 4:
                sXmlGraph = URLBurnDownChart(ixFixFor, ixPriority);
                break;
            case 5:
                sXmlGraph = URLBurnDownThisChart(ixFixFor, ixPriority);
                break;
            case 2:
                sXmlGraph = URLUserTimelineGraph(
                    ixFixFor,
                    ixPriority,
                    ref sHTMLWarnings,
                    ref nPxHeight,
                    GetPersonID());
                break;
            default:
                sXmlGraph = null;
                break;
            }
            return sXmlGraph;
        }

        /// <summary>
        /// Returns, as a string, the markup GraphJsXmlImpl writes, obtained through
        /// Response.PictureOf; sHTMLWarnings and nPxHeight should be the values GraphFlashXml left
        /// in its ref arguments.
        /// </summary>
        internal string GraphJsXml(string sGraphXml, int nGraphType, int ixFixFor, int ixPriority, string sHTMLWarnings, int nPxHeight) {
            string sXml;

            sXml = Response.PictureOf(GraphJsXmlImpl, sGraphXml, nGraphType, ixFixFor, ixPriority, sHTMLWarnings, nPxHeight);

            return sXml;
        }


        /// <summary>
        /// Only types 2, 1 and 6 get a legend: type 2 passes true to DetailGraphLegend, and types 1
        /// and 6 pass false, all with the same warnings. Any other type returns null.
        /// </summary>
        internal string GraphLegend(int nGraphType, string sHTMLWarnings) {
            string sHTML;

            switch (nGraphType) {
            case 2:
                sHTML = Response.PictureOf(DetailGraphLegend, true, sHTMLWarnings);
                break;
            case 6:
            case 1:
                sHTML = Response.PictureOf(DetailGraphLegend, false, sHTMLWarnings);
                break;
            default:
                sHTML = null;
                break;
            }
            return sHTML;
        }

        // Insert the data for the graph into the javascript
        [Picture] internal void GraphJsXmlImpl(string sGraphXml, int nGraphType, int ixFixFor, int ixPriority, string sHTMLWarnings, int nPxHeight) {
            // The XML elements are emitted between AlaCarteStart(true) and AlaCarteStop(true); any
            // new element belongs between the two calls.
            AlaCarteStart(true);
            XMLElement("nGraphType", CStr(nGraphType));
            XMLElement("ixFixFor", CStr(ixFixFor));
            XMLElement("ixPriority", CStr(ixPriority));
            // The error text is set only when there is no graph XML, so for a successful graph
            // sHTMLError is an empty string.
            XMLCDataElement("sHTMLError", IsNothingOrEmpty(sGraphXml) ? GraphNoDataError(nGraphType) : "");
            XMLCDataElement("sHTMLLegend", GraphLegend(nGraphType, sHTMLWarnings));
            XMLCDataElement("nPxHeight", CStr(nPxHeight));
            // Ship dates are looked up only when the milestone is cached; otherwise an empty
            // JavaScript array literal is sent. The project id for the lookup comes from
            // CFixFor.GetFixFor.
            XMLCDataElement("sJsRgShipDate", GetCachedFixFor(ixFixFor) == null ? "[]" : ShipDateJSRg(CFixFor.GetFixFor(ixFixFor).ixProject, ixPriority));
            AlaCarteStop(true);
        }
        /// <summary>
        /// Display strings used by the revision history table, the chooser pane and the diff
        /// failure message.
        /// </summary>
        public string FB_CHANGES;
        public string FB_CLICK_TO_COMPARE;
        public string FB_COMPARE;
        public string FB_COMPARE_REVISION_TO;
        public string FB_COMPARE_TO;
        public string FB_EDITOR;
        public string FB_GO;
        public string FB_LATEST;
        public string FB_PREVIOUS;
        public string FB_REVISION;
        public string FB_REVISION_NUMBER;
        public string FB_REVISION_OVERFLOW;
        public string FB_WIKI_DIFF_FAILURE;




        internal void projectHomepage_was() {
        }

        /// <summary>
        /// Writes an HTML table of the revisions of one wiki page (fWikiPage true) or template,
        /// newest revision number first, followed by the chooser pane. By default at most 200 rows
        /// are shown; the request value fIgnoreMax=1 lifts the limit.
        /// </summary>
        internal void ShowHistoryOf(IDiffable oSubject, bool fWikiPage) {
            /* 
				oSubject - IDiffable - either a CWikipage or a CTemplate

				compare revisions, and display pretty little chart showing diffs inline	
			*/
            
            bool fIgnoreMax = IntRequest("fIgnoreMax") == 1;
            CRevision oRevision = new CRevision();
            int max = 200;
            // One row more than max is requested so the code can tell whether more exist. With 250
            // revisions, 201 rows come back and 200 are written; the loop's 201st MoveNext lands
            // on a row, so EOF is false and the overflow link appears. With exactly 200, the 201st
            // MoveNext fails and no link is written. With fIgnoreMax, -1 is passed as the limit.
            oRevision.ListNow("Revision.nRevision DESC", ((fWikiPage ? "Revision.ixWikiPage" : "Revision.ixTemplate") + " = @ixPrimary"), new CNamedQueryParam[] { new CNamedQueryParam("ixPrimary", oSubject.ixPrimary, "I") }, fIgnoreMax ? -1 : max + 1);
            Response.Write("\r\n\t<div class=\"historyWiki\">\r\n\t<table class=\"biglist\" cellspacing=\"0\">\r\n\t<thead>\r\n\t<tr>\r\n\t<th align=\"left\">");
            Response.Write(FB_REVISION);
            Response.Write("</th>\r\n\t<th align=\"left\">");
            Response.Write(FB_EDIT);
            Response.Write("</th>\r\n\t<th align=\"left\">");
            Response.Write(FB_CHANGES);
            Response.Write("</th>\r\n\t<th align=\"left\">");
            Response.Write(FB_COMPARE);
            Response.Write("</th>\r\n\t<th align=\"left\">");
            Response.Write(FB_DATE);
            Response.Write("</th>\r\n\t<th align=\"left\">");
            Response.Write(FB_EDITOR);
            Response.Write("</th>\r\n\t<th align=\"left\" width=\"100%\">");
            Response.Write(FB_CHANGE_HEADER);
            Response.Write("</th>\r\n\t</tr>\r\n\t</thead>\r\n\t<tbody>\r\n\t");
            int iCount = 0;
            string sRev1Info;
            string sRev2Info;
            string sJSChooser;
            // MoveNext is evaluated before the count check, so when the limit stops the loop the
            // cursor already sits on the extra row; the EOF test after the loop relies on that
            // order.
            while (oRevision.MoveNext() && (fIgnoreMax || iCount < max)) {
                iCount += 1;
                sRev1Info = "";
                // If there's a preceding version for the upper part of the diff, record its number
                if (oRevision.nRevision > 1) {
                    // sRev1Info is a diff URL giving only nRevision1; revision 1 has no
                    // predecessor, so for it the value stays empty.
                    sRev1Info = (fWikiPage ? "default.asp?pg=pgWikiDiff&amp;ixWikiPage=" + oRevision.ixWikiPage + "&amp;nRevision1=" + oRevision.nRevision : "default.asp?pg=pgTemplateDiff&amp;ixTemplate=" + oRevision.ixTemplate + "&amp;nRevision1=" + oRevision.nRevision);
                }
                // If this version isn't the newest, record the newest version number for the lower part of the diff
                sRev2Info = "";
                if (oRevision.ixRevision != oSubject.ixRevision) {
                    // sRev2Info compares this revision with the subject's current revision number;
                    // for the current revision itself it stays empty.
                    sRev2Info = (fWikiPage ? "default.asp?pg=pgWikiDiff&amp;ixWikiPage=" + oRevision.ixWikiPage + "&amp;nRevision1=" + oRevision.nRevision + "&amp;nRevision2=" + oSubject.nRevision : "default.asp?pg=pgTemplateDiff&amp;ixTemplate=" + oRevision.ixTemplate + "&amp;nRevision1=" + oRevision.nRevision + "&amp;nRevision2=" + oSubject.nRevision);
                }

                // A JavaScript array of id, tag and value entries passed to ShowEditPaneJS for the
                // ChooserTable pane; the ids match the span, links and hidden inputs
                // RevisionChooserPane writes. String values are quoted and numeric ones are not,
                // and the id that does not apply (template for a wiki page, or wiki page for a
                // template) is set to 0.
                sJSChooser = "[{'sId' : 'nRevisionChooser', 'sTag' : 'span', 'value' : '" + CStr(oRevision.nRevision) + "'}, {'sId' : 'idRevPrevChooser', 'sTag' : 'a', 'value' : '" + sRev1Info + "'}, {'sId' : 'idRevLatestChooser', 'sTag' : 'a', 'value' : '" + sRev2Info + "'}, {'sId' : 'nRevision1', 'sTag' : 'input', 'value' : " + CStr(oRevision.nRevision) + "}, {'sId' : 'ixTemplate', 'sTag' : 'input', 'value' : " + CStr(nIif(fWikiPage, 0, oRevision.ixTemplate)) + "}, {'sId' : 'ixWikiPage', 'sTag' : 'input', 'value' : " + CStr(nIif(fWikiPage, oRevision.ixWikiPage, 0)) + "}, {'sId' : 'pg', 'sTag' : 'input', 'value' : '" + sIif(fWikiPage, "pgWikiDiff" , "pgTemplateDiff") + "'}]";

                Response.Write("\r\n\t\t<tr ");
                Response.Write(ZebraClass());
                Response.Write(">\r\n\t\t<td><nobr>\r\n\t\t");
                // Revision number
                if (fWikiPage) {
                    Response.Write("\r\n\t\t    <a ");
                    Response.Write(NoFollow());
                    Response.Write(" href=\"");
                    Response.Write("default.asp?W" + oRevision.ixWikiPage + "&amp;nRevision=" + oRevision.nRevision);
                    Response.Write("\" title=\"");
                    Response.Write(FB_EDIT);
                    Response.Write("\">");
                    Response.Write(oRevision.nRevision);
                    Response.Write("</a>\r\n\t\t");
                } else {
                    Response.Write("\r\n\t\t\t<a ");
                    Response.Write(NoFollow());
                    Response.Write(" href=\"default.asp?pg=pgEditTemplate&amp;ixTemplate=");
                    Response.Write(oRevision.ixTemplate);
                    Response.Write("&amp;nRevision=");
                    Response.Write(oRevision.nRevision);
                    Response.Write("\" title=\"");
                    Response.Write(FB_EDIT_TEMPLATE);
                    Response.Write("\">");
                    Response.Write(oRevision.nRevision);
                    Response.Write("</a>\r\n\t\t");
                }
                Response.Write("\r\n\t\t</nobr></td>\r\n\t\t<td align=\"center\"><nobr>\r\n\t\t");
                
                // Link to edit this revision
                if (fWikiPage) {
                    Response.Write("\r\n\t\t\t");
                    EditIcon("default.asp?pg=pgWiki&amp;command=edit&amp;ixWikiPage=" + oRevision.ixWikiPage + "&amp;nRevision=" + oRevision.nRevision, NoFollow());
                    Response.Write("\r\n\t\t");
                } else {
                    Response.Write("\r\n\t\t\t");
                    EditIcon("default.asp?pg=pgEditTemplate&amp;ixTemplate=" + oRevision.ixTemplate + "&amp;nRevision=" + oRevision.nRevision, NoFollow());
                    Response.Write("\r\n\t\t");
                }
                Response.Write("\r\n\t\t</nobr></td>\r\n\t\t<td>\r\n\t\t");
                // Link to diff just this revision against its preceding version, unless the revision /is/ version 1
                if (oRevision.nRevision > 1) {
                    Response.Write("\r\n\t\t\t");
                    Response.Write(oRevision.ChangeLink(fWikiPage));
                    Response.Write("\r\n\t\t");
                } else {
                    Response.Write("\r\n\t\t\t&nbsp;\r\n\t\t");
                }
                Response.Write("\r\n\t\t</td>\r\n\t\t<td>");
                
                // Link to diff any two revisions
                Response.Write(oRevision.ChangeLink(fWikiPage, FB_CLICK_TO_COMPARE, FB_COMPARE_TO, "onclick=\"" + ShowEditPaneJS("ChooserTable", sJSChooser) + "\""));
                Response.Write("\r\n\t\t<td><nobr>");
                Response.Write(CTZsDateFromUTC(oRevision.dt));
                Response.Write("</nobr></td>\r\n\t\t<td><nobr>");
                Response.Write(oRevision.Editor);
                Response.Write("</nobr></td>\r\n\t\t<td width=\"100%\">");
                Response.Write(oRevision.StrengthDisplay());
                // The comment is written only when non-empty, and it passes through UnicodeClean
                // first.
                if (Strings.Len(oRevision.sComment) > 0) {
                    Response.Write(UnicodeClean(oRevision.sComment));
                }
                Response.Write("</td>\r\n\t\t</tr>\r\n\t");
            }
            if (oRevision.EOF == false) {
                // Dispaly link to let them view all of the revisions
                string sURL;
                if (fWikiPage) {
                    sURL = "default.asp?pg=pgWiki&ixWikiPage=" + oSubject.ixPrimary + "&command=history&fIgnoreMax=1";
                } else {
                    sURL = "default.asp?pg=pgEditTemplate&ixTemplate=" + oSubject.ixPrimary + "&command=history&fIgnoreMax=1";
                }
                // Swap1 places the limit (200) into the overflow message, and the link reopens the
                // history with fIgnoreMax=1 so every revision is listed.
                Response.Write("<tr " + ZebraClass() + "><td colSpan=\"7\" align=\"center\">" + InsertURL(Swap1(FB_REVISION_OVERFLOW, CStr(max)), sURL) + "</td></tr>");
            }
            Response.Write("</tbody></table></div>");
            // The pane is written once, after the table, since every row's chooser script refers
            // to its element ids.
            RevisionChooserPane();
        }

        /// <summary>
        /// Writes a GET form to default.asp inside the ChooserTable pane. Its hidden pg,
        /// nRevision1, ixTemplate and ixWikiPage inputs start as empty or 0 and take a row's
        /// chooser values. The user types the second revision number into nRevision2, so the
        /// submitted query names the diff page and both revisions.
        /// </summary>
        internal void RevisionChooserPane() {
            Response.Write("\r\n\t<form style=\"display:inline;\" method=\"GET\" action=\"default.asp\">\r\n\t");
            EditableTablePaneBegin("ChooserTable");
            Response.Write("\t\r\n\t\t");
            EditablePaneBegin();
            Response.Write("\r\n\t\t\t<nobr><h2>");
            Response.Write(Swap1(FB_COMPARE_REVISION_TO, "<span id=\"nRevisionChooser\">&nbsp;</span>"));
            Response.Write("</h2></nobr><br/>\r\n\r\n\t\t\t");
            Response.Write(InsertIDStyleURL("[" + FB_PREVIOUS + "]", "javascript:void 0;", "idRevPrevChooser", "padding-right:1em;"));
            Response.Write("\r\n\t\t\t");
            Response.Write(InsertIDURL("[" + FB_LATEST + "]", "javascript:void 0;", "idRevLatestChooser"));
            Response.Write("<br/><br/>\r\n\t\t\t\r\n\t\t\t<nobr>\r\n\t\t\t<input type=\"hidden\" id=\"nRevision1\" name=\"nRevision1\" value=\"0\"/>\r\n\t\t\t<input type=\"hidden\" id=\"ixTemplate\" name=\"ixTemplate\" value=\"0\"/>\r\n\t\t\t<input type=\"hidden\" id=\"ixWikiPage\" name=\"ixWikiPage\" value=\"0\"/>\r\n\t\t\t<input type=\"hidden\" id=\"pg\" name=\"pg\" value=\"\"/>\r\n\t\t\t");
            Response.Write(FB_REVISION_NUMBER);
            Response.Write(" <input type=\"text\" autocomplete=\"OFF\" size=\"3\" maxlength=\"10\" name=\"nRevision2\" value=\"\" />&nbsp;\r\n\t\t\t<input type=\"submit\" value=\"");
            Response.Write(FB_GO);
            Response.Write("\" class=\"dlgButton\" />&nbsp;\r\n\t\t\t<input type=\"button\" value=\"");
            Response.Write(FB_CANCEL);
            // Cancel hides the popup through FancyPopupManager.hide() and submits nothing.
            Response.Write("\" class=\"dlgButton\" onclick=\"javascript:FancyPopupManager.hide();\"/>\r\n\t\t\t</nobr>\r\n\t\t");
            PaneEnd();
            Response.Write("\r\n\t");
            EditableTablePaneEnd();
            Response.Write("\r\n\t</form>\r\n");
        }

        /// <summary>
        /// Prints the diff between two revisions of the wiki page or template ixSource, or
        /// FB_WIKI_DIFF_FAILURE when either revision fails to load or the two don't belong to the
        /// same item. A request value below 1 picks a default: nRevision1 falls back to the latest
        /// revision, and nRevision2 to the one just before the loaded upper revision.
        /// </summary>
        internal void ShowSourceDiff(int ixSource, int nRevision1, int nRevision2, bool fWikiPage) {	
            /* 
				Dispaly the differences between 2 revisions
				The differences are between the upper revision and the
				selected revision or the preceding revision depending
				on which was requested
			*/
            CRevision oUpper = new CRevision();
            CRevision oLower = new CRevision();

            bool fRevisionsAreInvalid = false;
            if (! OurIsNumeric(nRevision1)) {
                nRevision1 = -1;
            }
            if (! OurIsNumeric(nRevision2)) {
                nRevision2 = -1;
            }
            // If it's too small, load the most recent revision
            if (CLng(nRevision1) < 1) {
                if (! oUpper.LoadLatest(ixSource, fWikiPage)) {
                    fRevisionsAreInvalid = true;
                }
            } else {
                // Load the specific version that was requested
                if (! oUpper.LoadByNRevision(ixSource, nRevision1, fWikiPage)) {
                    fRevisionsAreInvalid = true;
                }
            }
            // If it's too small, load the preceding version
            if (CLng(nRevision2) < 1) {
                // Example: nRevision1 = 0 loads the latest revision, say revision 7, and
                // nRevision2 = -1 then loads revision 6. If the upper revision is 1, the lower
                // number becomes 0.
                int nNewRevision2 = nRevision2;
                if (! OurIsNumeric(nNewRevision2)) {
                    nNewRevision2 = oUpper.nRevision - 1;
                }
                if (nNewRevision2 < 1) {
                    nNewRevision2 = oUpper.nRevision - 1;
                }
                if (! oLower.LoadByNRevision(ixSource, nNewRevision2, fWikiPage)) {
                    fRevisionsAreInvalid = true;
                }
            } else {
                // Load the specified revision
                if (! oLower.LoadByNRevision(ixSource, nRevision2, fWikiPage)) {
                    fRevisionsAreInvalid = true;
                }
            }
            // Abort if something's wrong
            if (fWikiPage) {
                // Besides load failures, the pair is rejected unless both revisions carry the same
                // wiki page id and that id is at least 1; the template branch applies the same
                // rule to ixTemplate.
                if (oUpper.ixWikiPage != oLower.ixWikiPage || oUpper.ixWikiPage < 1 || oLower.ixWikiPage < 1) {
                    fRevisionsAreInvalid = true;
                }
            } else {
                if (oUpper.ixTemplate != oLower.ixTemplate || oUpper.ixTemplate < 1 || oLower.ixTemplate < 1) {
                    fRevisionsAreInvalid = true;
                }
            }
            if (fRevisionsAreInvalid) {
                // Something was wrong with the specified revision numbers.
                Response.Write(FB_WIKI_DIFF_FAILURE);
            } else {

                // After this step oUpper holds whichever revision has the smaller ixRevision, so
                // the result does not depend on which of the two numbers was given first.
                if (oUpper.ixRevision > oLower.ixRevision) {
                    // Ensure the upper is really the upper by swapping references :)
                    CRevision oSwap = oUpper;
                    oUpper = oLower;
                    oLower = oSwap;
                }
                // Wiki pages and templates use different printing methods on CDiffDisplay, and
                // both receive the revision with the smaller id first.
                CDiffDisplay oCDiff = new CDiffDisplay();
                if (fWikiPage) {
                    oCDiff.PrettyPrintFromRevisions(oUpper, oLower);
                } else {
                    oCDiff.PrettyPrintTemplateFromRevisions(oUpper, oLower);
                }
                if (fWikiPage) {
                    // Record the diff as a view of the lower revision in the wiki, so the
                    // View History page will remember that someone's checked it.
                    CWikiPage oWeb = new CWikiPage();
                    oWeb.ixWikiPage = ixSource;
                    // The view is recorded only when the lower revision loads into the page
                    // object, with ixRevisionLastView set to that revision's id.
                    if (oWeb.LoadOldRevision(oLower.nRevision)) {
                        oWeb.ixRevisionLastView = oLower.ixRevision;
                        oWeb.RecordView();
                    }
                }
            }
        }

        internal void history_was() {
        }


    }
}
