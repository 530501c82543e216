/*
 * Builds the JavaScript and HTML fragments that the pages send to the browser. A client-side copy
 * of the lookup tables is made from recordsets: each list method runs a query, and RSAsJSList
 * turns the rows into a JavaScript array literal. RawGenerateJSDBCacheable puts these arrays into
 * a DatabaseCache constructor and writes the global settings and helper functions.
 * GenerateJSDBCacheable and its sibling wrappers reuse output from the fragment cache when one
 * exists and store freshly built output otherwise. The file also inlines plugin static JS and CSS
 * files, writes player-download markup, and finds the database engine from the stored connection
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.Scripting;
using Wasabi.Runtime.Web;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
    internal partial class __Global : GlobalBase
    {
        /// <summary>
        /// Names of the entities that get a generated client-side class, separated by pipes.
        /// RawGenerateJSDBCacheable splits this on "|" and passes each piece to AddEntity, so an
        /// added name must be wrapped in "|" like the others.
        /// </summary>
        public const String JSDB_ENTITIES =
            "|" +
            "Project" + "|" +
            "Area" + "|" +
            "Category" + "|" +
            "Status" + "|" +
            "Person" + "|" +
            "FixFor" + "|" +
            "Priority" + "|" +
            "Mailbox" + "|" +
            "WorkflowRule" + "|";

        /// <summary>
        /// Used both as the project ACL section name and as the DatabaseCache member name for the
        /// project list, so changing it renames the client-side property DB.Project.
        /// </summary>
        [ExecuteAnywhere]
        public const String ACL_PROJECT_SECTION_NAME = "Project";

        /// <summary>
        /// Used both as the mailbox ACL section name and as the DatabaseCache member name for the
        /// mailbox list.
        /// </summary>
        [ExecuteAnywhere]
        public const String ACL_MAILBOX_SECTION_NAME = "Mailbox";

        public String FB_FLASH_COPYRIGHT;

        /// <summary>
        /// Message template passed to Swap1 together with the download link from FlashUpdateLink.
        /// </summary>
        public String FB_GET_FLASH;

        /// <summary>
        /// Headline text for the player-download page and its HTML variant.
        /// </summary>
        public String FB_GET_FLASH_TITLE;

        /// <summary>
        /// Emitted into the page script as g_fHiddenSpans by RawGenerateJSDBCacheable.
        /// </summary>
        public bool g_fHiddenSpans;

        /// <summary>
        /// Joins the contents of a plugin's static JS files into one string, with each file
        /// followed by a line feed. Returns "" when the index matches no plugin or the plugin lacks
        /// IPluginStaticJS. A file that fails is replaced by a block comment holding the exception
        /// text, so one bad file does not stop the rest.
        /// </summary>
        internal String GenPluginStaticJS(int ixPlugin)
        {
            StringBuilder oRetVal = null;     // System.Text.StringBuilder
            FileSystem oFSO = null;           // Wasabi.Runtime.Scripting.FileSystem
            CPlugin oPlugin = null;           // ObdaLor.DrataRa.CPlugin
            IPluginStaticJS oInterface = null; // ObdaLor.DrataRa.Plugins.Interfaces.IPluginStaticJS
            String sJSFile = null;            // String
            IEnumerator eFiles = null;        // System.Collections.IEnumerator
            String sStaticFile = null;        // String
            String sRetVal = null;            // String
            oRetVal = new StringBuilder();
            oFSO = new FileSystem();
            // The plugin is looked up by index in the shared plugin cache, and a miss yields null.
            // The null check below covers that case.
            oPlugin = this.PluginCache().PluginByIx(ixPlugin);
            if ((oPlugin == null || !oPlugin.HasInterface("IPluginStaticJS"))) {
                sRetVal = "";
            }
            else {
                // The HasInterface check above makes this cast valid for the plugin's instance.
                oInterface = ((IPluginStaticJS)(oPlugin.Instance));
                eFiles = ((IEnumerable)oInterface.StaticJSFiles()).GetEnumerator();
                while ((eFiles.MoveNext())) {
                    sJSFile = ((String)(eFiles.Current));
                    try {
                        // Each name the plugin lists is resolved to a path and must exist and sit
                        // inside the plugin's static directory. A name such as "../x.js" that
                        // resolves outside that directory goes to the error branch and is never
                        // sent.
                        sStaticFile = oPlugin.StaticFilePath(sJSFile);
                        if ((oFSO.FileExists(sStaticFile) && this.IsPathUnderParentPath(sStaticFile, oPlugin.StaticDirectory))) {
                            // PictureOf captures what SendFileAbsolutePath writes for the file and
                            // returns it as a string, which is appended to the combined output.
                            oRetVal.Append((this.Response.PictureOf<String>(this.SendFileAbsolutePath, sStaticFile) + Strings.vbLf));
                        }
                        else {
                            throw new ArgumentException(("Invalid filename: " + sJSFile));
                        }
                    }catch (System.Exception e) {
                        // The error is wrapped in a JavaScript block comment, so it becomes inert
                        // text in the generated script.
                        oRetVal.Append(("/*" + Strings.vbLf));
                        oRetVal.Append(Strings.Replace(e.ToString(), "*/", "* /", null, null, null));
                        oRetVal.Append((Strings.vbLf + ("*/" + Strings.vbLf)));
                    }
                }
                sRetVal = oRetVal.ToString();
            }
            return sRetVal;
        }

        internal String GenPluginStaticCSS(int ixPlugin)
        {
            StringBuilder oRetVal = null;     // System.Text.StringBuilder
            FileSystem oFSO = null;           // Wasabi.Runtime.Scripting.FileSystem
            CPlugin oPlugin = null;           // ObdaLor.DrataRa.CPlugin
            IPluginStaticCSS oInterface = null; // ObdaLor.DrataRa.Plugins.Interfaces.IPluginStaticCSS
            String sJSFile = null;            // String
            IEnumerator eFiles = null;        // System.Collections.IEnumerator
            String sStaticFile = null;        // String
            String sRetVal = null;            // String
            oRetVal = new StringBuilder();
            oFSO = new FileSystem();
            oPlugin = this.PluginCache().PluginByIx(ixPlugin);
            if ((oPlugin == null || !oPlugin.HasInterface("IPluginStaticCSS"))) {
                sRetVal = "";
            }
            else {
                oInterface = ((IPluginStaticCSS)(oPlugin.Instance));
                eFiles = ((IEnumerable)oInterface.StaticCSSFiles()).GetEnumerator();
                while ((eFiles.MoveNext())) {
                    sJSFile = ((String)(eFiles.Current));
                    try {
                        // The same existence and under-static-directory checks as the JS path
                        // apply here.
                        sStaticFile = oPlugin.StaticFilePath(sJSFile);
                        if ((oFSO.FileExists(sStaticFile) && this.IsPathUnderParentPath(sStaticFile, oPlugin.StaticDirectory))) {
                            oRetVal.Append((this.Response.PictureOf<String>(this.SendFileAbsolutePath, sStaticFile) + Strings.vbLf));
                        }
                        else {
                            throw new ArgumentException(("Invalid filename: " + sJSFile));
                        }
                    }catch (System.Exception e) {
                        oRetVal.Append(("/*" + Strings.vbLf));
                        oRetVal.Append(Strings.Replace(e.ToString(), "*/", "* /", null, null, null));
                        oRetVal.Append((Strings.vbLf + ("*/" + Strings.vbLf)));
                    }
                }
                sRetVal = oRetVal.ToString();
            }
            return sRetVal;
        }

        internal void pluginPages_was()
        {
        }

        internal void GetFlashPage()
        {
            this.Response.Write("<p class=\"headline\">");
            this.Response.Write(this.FB_GET_FLASH_TITLE);
            this.Response.Write("</p>");
            this.Response.Write("<a href=\"");
            this.Response.Write(this.GetHttpProtocol());
            this.Response.Write("www.adobe.com/go/getflashplayer\" target=\"_blank\"><img src=\"");
            this.Response.Write(this.GetHttpProtocol());
            this.Response.Write("www.adobe.com/images/shared/download_buttons/get_flash_player.gif\" border=0></a>");
            this.Response.Write("<p>");
            // The localized template and the anchor from FlashUpdateLink are passed to Swap1 to
            // build the message paragraph.
            this.Response.Write(this.Swap1(this.FB_GET_FLASH, this.FlashUpdateLink()));
            this.Response.Write("</p>");
            this.Response.Write("<span class=\"copyright\">");
            this.Response.Write(this.FB_FLASH_COPYRIGHT);
        }

        /// <summary>
        /// Writes a 1×1 pixel object/embed pair that loads flash_graph/flash6detect.swf. The
        /// codebase and pluginspage URLs use the current protocol prefix.
        /// </summary>
        internal void RedirectIfNoFlash6()
        {
            this.Response.Write("\r\n\t\t<object classId=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"");
            this.Response.Write(this.GetHttpProtocol());
            this.Response.Write("download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=4,0,0,0\" width=\"1\" height=\"1\" id=\"flash_detection\" VIEWASTEXT>\r\n\t\t\t<param name=\"movie\" value=\"flash_graph/flash6detect.swf?allowFlashAutoInstall=true\" />\r\n\t\t\t<param name=\"wmode\" value=\"opaque\" />\r\n\t\t\t<param name=\"quality\" value=\"high\" />\r\n\t\t\t<param name=\"bgcolor\" value=\"#ffffff\" />\r\n\t\t\t<embed src=\"flash_graph/flash6detect.swf\" wmode=\"opaque\" width=\"1\" height=\"1\" name=\"graph\" type=\"application/x-shockwave-flash\" pluginspage=\"");
            this.Response.Write(this.GetHttpProtocol());
            this.Response.Write("www.macromedia.com/go/getflashplayer\" />\r\n\t\t</object> \r\n\t");
        }

        /// <summary>
        /// Builds the same content as GetFlashPage, using font tags and br breaks instead of page
        /// markup, and returns it as a string rather than writing it. Sizes and colours are fixed
        /// inline.
        /// </summary>
        internal String NoFlash7HTML()
        {
            String sTitle = null;       // String
            String sHyperlink = null;   // String
            String sMessage = null;     // String
            String sCopyright = null;   // String
            String sRetVal = null;      // String
            sTitle = ("<font size='16'><b>" + (this.FB_GET_FLASH_TITLE + "</b></font>"));
            // The update anchor is wrapped in blue underline font tags so it looks like a link in
            // this font-tag markup.
            sHyperlink = ("<font color='#0000FF'><u>" + (this.FlashUpdateLink() + "</u></font>"));
            sMessage = this.Swap1(this.FB_GET_FLASH, sHyperlink);
            sCopyright = ("<font size='10' color='#999999'>" + (this.FB_FLASH_COPYRIGHT + "</font>"));
            sRetVal = (("<font face='Verdana,Arial,Helvetica,sans-serif' size='14'>" + (sTitle + ("<br><br>" + (sMessage + ("<br><br>" + (sCopyright + "</font>")))))));
            return sRetVal;
        }

        /// <summary>
        /// Returns an anchor that opens the player download page in a new window. The protocol
        /// prefix appears twice, once in the href and once in the visible link text.
        /// </summary>
        internal String FlashUpdateLink()
        {
            String sRetVal = null; // String
            sRetVal = ("<a href=\"" + (this.GetHttpProtocol() + ("www.adobe.com/go/getflashplayer\" target=\"_blank\">" + (this.GetHttpProtocol() + "www.adobe.com/go/getflashplayer</a>"))));
            return sRetVal;
        }

        internal void flash_was()
        {
        }

        /// <summary>
        /// Writes one JavaScript assignment, "this.&lt;sProp&gt; = &lt;sValue&gt;;", followed by
        /// CRLF. It is used inside the DatabaseCache constructor. sValue is written verbatim, so it
        /// must already be valid script, such as the array literal from RSAsJSList.
        /// </summary>
        internal void AddMember(String sProp, String sValue)
        {
            this.Response.Write("this.");
            this.Response.Write(sProp);
            this.Response.Write(" = ");
            this.Response.Write(sValue);
            this.Response.Write(";\r\n");
        }

        /// <summary>
        /// Turns every remaining row of rs into a JavaScript array of object literals. Only the
        /// columns named in rgKeys are used, and they are written in that order. Keys starting with
        /// "f" are written as booleans: a stored 1 becomes true and 0 becomes false. For keys
        /// {"ixPriority","sPriority"} and two rows the result is
        /// "[{ixPriority:1,sPriority:...,get_fDeleted:function(){return this.fDeleted;}}" + CRLF +
        /// ",{...}" + CRLF + "]". An empty recordset gives "[]". The recordset is left at EOF, and
        /// closing it is the caller's job.
        /// </summary>
        internal String RSAsJSList(String[] rgKeys, RecordSet rs, Sub<StringBuilder, RecordSet> fxnExtra = null)
        {
            StringBuilder oRetVal = null; // System.Text.StringBuilder
            int iFirst = 0;               // Number
            int iLast = 0;                // Number
            bool bComma = false;          // Boolean
            bool fxnExtraExists = false;  // Boolean
            bool[] rgfFormat = null;      // Array
            int iFormat = 0;              // Number
            int iKey = 0;                 // Number
            String sKey = null;           // String
            Object oValue = null;         // Object
            String sRetVal = null;        // String
            oRetVal = new StringBuilder();
            iFirst = Information.LBound(rgKeys, null);
            iLast = Information.UBound(rgKeys, null);
            // bComma starts true so the first row gets no leading comma. It is cleared after each
            // row, so every later row is preceded by ",".
            bComma = true;
            fxnExtraExists = !(fxnExtra == null);
            // Format flags are computed once per key rather than once per cell. The array is sized
            // 1 + UBound, so it is indexed the same way as rgKeys.
            rgfFormat = new bool[(1 + iLast)];
            for (iFormat = iFirst; iFormat <= iLast; iFormat += 1) {
                // InStr is 1-based, so a result of 1 means the key name starts with "f". For
                // example, "fDeleted" is flagged and "sFrom" is not.
                rgfFormat[iFormat] = (Strings.InStr(rgKeys[iFormat], "f", null) == 1);
            }
            oRetVal.Append("[");
            while (!rs.EOF) {
                if (!(bComma)) {
                    oRetVal.Append(",");
                }
                bComma = false;
                oRetVal.Append("{");
                for (iKey = iFirst; iKey <= iLast; iKey += 1) {
                    sKey = rgKeys[iKey];
                    oValue = rs[sKey].ValueOrNull;
                    if (rgfFormat[iKey]) {
                        // A flagged value is turned into a boolean: any nonzero number becomes
                        // true.
                        oValue = (Conversion.CLng(oValue) != 0 && oValue != null);
                    }
                    if (!(iKey == iFirst)) {
                        oRetVal.Append(",");
                    }
                    // Each value goes through EscapeForSerialization, while the key is written
                    // bare as the property name.
                    oRetVal.Append((sKey + (":" + this.EscapeForSerialization(oValue))));
                }
                // Every object gets this getter, even when rgKeys has no fDeleted column.
                oRetVal.Append(",get_fDeleted:function(){return this.fDeleted;}");
                if (fxnExtraExists) {
                    // The optional callback can append more properties to the object before it is
                    // closed. It gets the current row, and the comma before each extra property is
                    // its own job, as FixForsAsJSList shows.
                    fxnExtra.Invoke(oRetVal, rs);
                }
                oRetVal.Append(("}" + Wasabi.Runtime.Strings.vbCrLf));
                rs.MoveNext();
            }
            oRetVal.Append("]");
            sRetVal = oRetVal.ToString();
            return sRetVal;
        }

        internal String ProjectsAsJSList(int? ixProjectExtra = null)
        {
            CProjectList oProjectList = null;   // ObdaLor.DrataRa.CProjectList
            RecordSet rs = null;                // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;              // String
            // A missing ixProjectExtra defaults to 0 before it is passed to ListWithProject.
            if (((ixProjectExtra == null))) {
                ixProjectExtra = 0;
            }
            oProjectList = new CProjectList();
            rs = oProjectList.ListWithProject(1, (int)(ixProjectExtra));
            sRetVal = this.RSAsJSList(new String[] {
                        "ixProject",
                        "sProject",
                        "ixPersonOwner",
                        "sPersonOwner",
                        "ixWorkflow"}, rs);
            // The recordset is closed once the text is built, because RSAsJSList has read it to
            // EOF and does not close it.
            this.CloseRS(ref rs);
            return sRetVal;
        }

        /// <summary>
        /// Same columns as ProjectsAsJSList, but the rows come from ListPublic. This is the project
        /// list used by GenerateJSDBPublic.
        /// </summary>
        internal String PublicProjectsAsJSList()
        {
            CProjectList oProjectList = null; // ObdaLor.DrataRa.CProjectList
            RecordSet rs = null;              // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;            // String
            oProjectList = new CProjectList();
            rs = oProjectList.ListPublic();
            sRetVal = this.RSAsJSList(new String[] {
                        "ixProject",
                        "sProject",
                        "ixPersonOwner",
                        "sPersonOwner",
                        "ixWorkflow"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String AreasAsJSList(int? ixProjectExtra = null)
        {
            CAreaList oAreaList = null; // ObdaLor.DrataRa.CAreaList
            RecordSet rs = null;        // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;      // String
            // Here the default is -1, not 0 as in ProjectsAsJSList. The -1 is also what the third
            // ListNow argument is tested against.
            if (((ixProjectExtra == null))) {
                ixProjectExtra = -1;
            }
            oAreaList = new CAreaList();
            oAreaList.Load((int)(ixProjectExtra));
            // The third argument is true only when the caller passed a project other than -1.
            rs = oAreaList.ListNow(null, true, !(ixProjectExtra == -1));
            sRetVal = this.RSAsJSList(new String[] {
                        "ixArea",
                        "sArea",
                        "ixProject",
                        "ixPersonOwner",
                        "sPersonOwner"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        /// <summary>
        /// Area list for GenerateJSDBPublic. Community users get only the areas that
        /// ListCommunityVisible returns for their person ID, and others get ListWithArea.
        /// </summary>
        internal String PublicAreasAsJSList()
        {
            CAreaList oAreaList = null; // ObdaLor.DrataRa.CAreaList
            RecordSet rs = null;        // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;      // String
            oAreaList = new CAreaList();
            oAreaList.Load(-1);
            if (this.IsCommunityUser()) {
                rs = oAreaList.ListCommunityVisible(2, this.GetPersonID());
            }
            else {
                rs = oAreaList.ListWithArea(-1, 2);
            }
            sRetVal = this.RSAsJSList(new String[] {
                        "ixArea",
                        "sArea",
                        "ixProject",
                        "ixPersonOwner",
                        "sPersonOwner"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String CategoriesAsJSList()
        {
            CCategoryQuery oCQ = null; // ObdaLor.DrataRa.Database.Entity.CCategoryQuery
            RecordSet rs = null;       // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;     // String
            oCQ = new CCategoryQuery();
            // The query runs with its default settings, and all its rows go into the list.
            rs = oCQ.GetCommand().Execute();
            sRetVal = this.RSAsJSList(new String[] {
                        "ixCategory",
                        "sCategory",
                        "ixStatusDefault",
                        "fIsScheduleItem",
                        "fDeleted",
                        "iOrder",
                        "nIconType",
                        "ixAttachmentIcon",
                        "ixStatusDefaultActive"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String StatusesAsJSList()
        {
            CStatusQuery oCQ = null; // ObdaLor.DrataRa.Database.Entity.CStatusQuery
            RecordSet rs = null;     // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;   // String
            oCQ = new CStatusQuery();
            // Rows are sorted by ixStatus. ExcludeDeleted is turned off, so deleted statuses are
            // included and their fDeleted value is emitted as a boolean.
            oCQ.AddOrderBy("Status.ixStatus");
            oCQ.ExcludeDeleted = false;
            rs = oCQ.GetCommand().Execute();
            sRetVal = this.RSAsJSList(new String[] {
                        "ixStatus",
                        "sStatus",
                        "ixCategory",
                        "fResolved",
                        "fDuplicate",
                        "fDeleted",
                        "iOrder"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        /// <summary>
        /// When fIncludeCommunity is not given it is treated as false. Whether the caller is an
        /// admin is passed to ListNow, so the rows can differ between admins and other users.
        /// </summary>
        internal String PeopleAsJSList(bool? fIncludeCommunity = null)
        {
            RecordSet rs = null;     // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;   // String
            if (((fIncludeCommunity == null))) {
                fIncludeCommunity = false;
            }
            rs = CPersonList.ListNow(true, this.IsAdmin(), true, (bool)(fIncludeCommunity), true, null, null, null, null);
            // Every "f" column here (fDeleted to fPaletteExpanded) is turned into a boolean by
            // RSAsJSList. sFrom starts with "s" and stays a string.
            sRetVal = this.RSAsJSList(new String[] {
                        "ixPerson",
                        "sFullName",
                        "sEmail",
                        "sPhone",
                        "fDeleted",
                        "fVirtual",
                        "fCommunity",
                        "fAdministrator",
                        "fNotify",
                        "fRecurseBugChildren",
                        "fPaletteExpanded",
                        "sFrom"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        /// <summary>
        /// Emits fix-for rows, and the callback adds a get_fInactive getter to each object. The
        /// getter is true when the row's dt is before getCurrentDay() or the stored fInactive
        /// equals TFixFor.FIX_FOR_INACTIVE.
        /// </summary>
        internal String FixForsAsJSList(int? ixProjectExtra = null)
        {
            Sub<StringBuilder, RecordSet> fixForInactiveSettingSub = null; // Wasabi.Runtime.Functional.Sub`2<System.Text.StringBuilder,Wasabi.Runtime.ADO.RecordSet>
            RecordSet rs = null;                 // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;               // String
            if (((ixProjectExtra == null))) {
                ixProjectExtra = -1;
            }
            fixForInactiveSettingSub = (StringBuilder oSB, RecordSet rsFixFor) => {
                bool fInactive = false;
                // The flag is compared against the stored column value, not against the boolean
                // that RSAsJSList writes for the fInactive key.
                fInactive = Conversion.CBool(Conversion.CLng(rsFixFor["fInactive"].ValueOrNull) == TFixFor.FIX_FOR_INACTIVE);
                // The fixed part is written as a literal true or false through sIif. The date
                // comparison is left to run in the browser each time the getter is called.
                oSB.Append((",get_fInactive:function() {return (this.dt < getCurrentDay() || " + (this.sIif(fInactive, "true", "false") + ");}")));
            };
            // A missing ixProjectExtra becomes -1 before it is passed to ListAll. Rows use
            // CFixForQuery's default ordering.
            rs = CFixForList.ListAll(true, (int)(ixProjectExtra), null, CFixForQuery.DefaultOrderBy());
            sRetVal = this.RSAsJSList(new String[] {
                        "ixFixFor",
                        "sFixFor",
                        "ixProject",
                        "dt",
                        "fInactive"}, rs, fixForInactiveSettingSub);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String PrioritiesAsJSList()
        {
            CPriorityList oPriorityList = null; // ObdaLor.DrataRa.CPriorityList
            RecordSet rs = null;                // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;              // String
            oPriorityList = new CPriorityList();
            rs = oPriorityList.ListNow();
            sRetVal = this.RSAsJSList(new String[] {
                        "ixPriority",
                        "sPriority"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String MailboxesAsJSList()
        {
            CMailboxList oMailboxList = null; // ObdaLor.DrataRa.CMailboxList
            RecordSet rs = null;              // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;            // String
            oMailboxList = new CMailboxList();
            // fAutoSort is written as a boolean, and sAliases stays a string.
            rs = oMailboxList.ListNow(true, null, null);
            sRetVal = this.RSAsJSList(new String[] {
                        "ixMailbox",
                        "sTemplate",
                        "sFullName",
                        "sEmail",
                        "ixProject",
                        "fAutoSort",
                        "sAliases"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        internal String WorkflowRuleAsJSList()
        {
            CWorkflowRuleQuery oCQ = null; // ObdaLor.DrataRa.Database.Entity.CWorkflowRuleQuery
            RecordSet rs = null;           // Wasabi.Runtime.ADO.RecordSet
            String sRetVal = null;         // String
            oCQ = new CWorkflowRuleQuery();
            rs = oCQ.GetCommand().Execute();
            sRetVal = this.RSAsJSList(new String[] {
                        "ixWorkflowRule",
                        "ixWorkflow",
                        "ixStatus",
                        "nAction",
                        "nAssignTo",
                        "ixPersonAssignTo",
                        "fForceAssignTo"}, rs);
            this.CloseRS(ref rs);
            return sRetVal;
        }

        /// <summary>
        /// Writes a script line that defines a client class for one entity. For "Project" it
        /// writes: var CProject = EntityClassGenerator("Project");
        /// </summary>
        internal void AddEntity(String sEntity)
        {
            this.Response.Write(("var C" + (sEntity + (" = EntityClassGenerator(\"" + (sEntity + ("\");\r\n" + ""))))));
        }

        /// <summary>
        /// Builds the uncached bug-view and field mapping output. The two arrays from rgBugView()
        /// and rgField() are serialized into the script variables rgBugView and rgField.
        /// GenerateStaticBugViewFieldMapping calls it through PictureOf and caches the result.
        /// </summary>
        [UseAlias]
        [CodeGenerator("cacheable", "")]
        [Picture]
        [CodeGenerator("cacheable", "")]
        internal void RawGenerateStaticBugViewFieldMapping()
        {
            this.Response.Write(" var rgBugView = ");
            this.Response.Write(this.EscapeForSerialization(this.rgBugView()));
            this.Response.Write("; ");
            this.Response.Write(" var rgField = ");
            this.Response.Write(this.EscapeForSerialization(this.rgField()));
            this.Response.Write("; ");
        }

        /// <summary>
        /// Writes the script header for a page. The two URL-prefix functions are written directly
        /// on each call, while everything after them comes from GenerateJSDBCacheable and may be a
        /// cached copy.
        /// </summary>
        [Picture]
        internal void GenerateJSDB()
        {
            this.Response.Write("\r\n\tfunction GetURLPrefixRequest() { return ");
            this.Response.Write(this.EscapeForSerialization(this.GetURLPrefixRequest()));
            this.Response.Write("; }\r\n\tfunction GetURLPrefix() { return ");
            this.Response.Write(this.EscapeForSerialization(this.GetURLPrefix()));
            this.Response.Write("; }\r\n\t");
            this.GenerateJSDBCacheable();
        }

        /// <summary>
        /// Returns the current UTC time, formatted by YYYYMMDDHHMMSS, for use as a key.
        /// JSDBCacheKey caches this value, so while a cached copy is returned the key stays at the
        /// time it was first made, not the time of the request.
        /// </summary>
        [CodeGenerator("cacheable", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule")]
        [UseAlias]
        [CodeGenerator("cacheable", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule")]
        internal String RawJSDBCacheKey()
        {
            String sRetVal = null; // String
            sRetVal = this.YYYYMMDDHHMMSS(Dates.UTCNow(), false);
            return sRetVal;
        }

        /// <summary>
        /// Writes the cacheable part of the script: settings flags, the g_config object, and the
        /// session helper functions. For normal users it also writes the bug-view mapping, the
        /// working schedule, the DatabaseCache constructor with one member per table, the DB
        /// instance, and a class per entity. GenerateJSDBCacheable captures this output and may
        /// serve it again from the fragment cache.
        /// </summary>
        [UseAlias]
        [CodeGenerator("cacheable", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule")]
        [Picture]
        [CodeGenerator("cacheable", "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule")]
        internal void RawGenerateJSDBCacheable()
        {
            String sEntity = null;             // String
            IEnumerator eEntities = null;      // System.Collections.IEnumerator
            this.Response.Write("var g_fExpert = ");
            this.Response.Write(this.EscapeForSerialization(this.g_fExpert));
            this.Response.Write(";\r\n\tvar g_fJS = true;\r\n\tvar g_fHiddenSpans = ");
            this.Response.Write(this.EscapeForSerialization(this.g_fHiddenSpans));
            this.Response.Write(";\r\n\tvar g_config = {sCustom1:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.sCustom1));
            this.Response.Write(",sCustom2:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.sCustom2));
            this.Response.Write(",fCustom1Visible:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.fCustom1Visible));
            this.Response.Write(",fCustom2Visible:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.fCustom2Visible));
            this.Response.Write(",sCustom1Help:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.sCustom1Help));
            this.Response.Write(",sCustom2Help:");
            this.Response.Write(this.EscapeForSerialization(this.g_config.sCustom2Help));
            this.Response.Write(",sSMTPServer:");
            // Writes one of two literal strings, depending on whether the site can send email.
            this.Response.Write(this.EscapeForSerialization(this.sIif(this.CanSiteSendEmail(), "someserver", "NONE")));
            this.Response.Write("};\r\n\r\n\tfunction GetPersonID() { return ");
            this.Response.Write(this.EscapeForSerialization(this.GetPersonID()));
            this.Response.Write("; }\r\n\tfunction IsAdmin() { return ");
            this.Response.Write(this.EscapeForSerialization(this.IsAdmin()));
            this.Response.Write("; }\r\n\tfunction IsCommunityOn() { return ");
            this.Response.Write(this.EscapeForSerialization(this.IsCommunityOn()));
            this.Response.Write(" }\r\n\tfunction GetSecurityToken() { return ");
            // Serialize is called on the token here, and its return value is not used. The
            // response text between the two writes comes from that call.
            this.GetSecurityToken().Serialize();
            this.Response.Write("; }\r\n\tfunction FB_CASE_InSiteLanguage() { return ");
            this.Response.Write(this.EscapeForSerialization(this.FB_CASE_InSiteLanguage()));
            this.Response.Write("; }\r\n\t");
            // The table data and entity classes are written only for normal users. Other users get
            // just the settings and helper functions above.
            if (this.IsNormalUser()) {
                this.GenerateStaticBugViewFieldMapping();
                this.Response.Write(" function GetWorkingSchedule() { return ");
                this.GetWorkingSchedule().Serialize();
                this.Response.Write("; } ");
                this.Response.Write(" function DatabaseCache() { ");
                this.AddMember(__Global.ACL_PROJECT_SECTION_NAME, this.ProjectsAsJSList());
                this.AddMember("Area", this.AreasAsJSList());
                this.AddMember("Category", this.CategoriesAsJSList());
                this.AddMember("Status", this.StatusesAsJSList());
                this.AddMember("Person", this.PeopleAsJSList());
                this.AddMember("FixFor", this.FixForsAsJSList());
                this.AddMember("Priority", this.PrioritiesAsJSList());
                this.AddMember(__Global.ACL_MAILBOX_SECTION_NAME, this.MailboxesAsJSList());
                this.AddMember("WorkflowRule", this.WorkflowRuleAsJSList());
                // DB is created right after the constructor is defined, so scripts that run later
                // can read the tables as DB.Project, DB.Area and so on.
                this.Response.Write(" };\r\n\t\tvar DB = new DatabaseCache();\r\n\t\t");
                // JSDB_ENTITIES starts and ends with "|", so the split returns an empty string at
                // each end as well as the names. Each piece is passed to AddEntity.
                eEntities = ((IEnumerable)Strings.Split(__Global.JSDB_ENTITIES, "|", null, null)).GetEnumerator();
                while ((eEntities.MoveNext())) {
                    sEntity = ((String)(eEntities.Current));
                    this.AddEntity(sEntity);
                }
                // This call is written after every entity class is declared, so those classes
                // already exist when it runs in the browser.
                this.Response.Write(" ExtentEntityClasses(); ");
            }
        }

        /// <summary>
        /// Script header for the public pages: an empty g_config and a DatabaseCache holding only
        /// the public project and area lists. No fragment cache is used, so it is built on every
        /// call.
        /// </summary>
        internal void GenerateJSDBPublic()
        {
            this.Response.Write("\r\n\tvar g_config = {};\r\n\tvar g_fJS = true;\r\n\tfunction DatabaseCache() { ");
            this.AddMember(__Global.ACL_PROJECT_SECTION_NAME, this.PublicProjectsAsJSList());
            this.AddMember("Area", this.PublicAreasAsJSList());
            this.Response.Write(" }; var DB = new DatabaseCache();\r\n\t");
        }

        /// <summary>
        /// Writes the bug-view and field mapping through the fragment cache when g_oFragmentCache
        /// is set, and builds it fresh each time when it is null. The cache key is the MD5 of
        /// FB_LANGUAGE plus ":" and an empty fragment key, so each language has its own cached
        /// copy.
        /// </summary>
        [Picture]
        internal void GenerateStaticBugViewFieldMapping()
        {
            String sCompCode = null; // String
            String sFragmentKey = null; // String
            Object vFragment = null; // Object
            String sFragmentKeyHash = null; // String
            sCompCode = "GenerateStaticBugViewFieldMapping";
            sFragmentKey = "";
            if ((this.g_oFragmentCache == null)) {
                vFragment = this.Response.PictureOf(this.RawGenerateStaticBugViewFieldMapping);
            }
            else {
                sFragmentKeyHash = this.MD5Hash((this.FB_LANGUAGE + (":" + sFragmentKey)));
                // On a cache miss the fragment is built and stored under the same key, and later
                // calls reuse the stored copy.
                if ((!(this.g_oFragmentCache.Retrieve(sCompCode, sFragmentKeyHash, ref vFragment, 2, false)))) {
                    vFragment = this.Response.PictureOf(this.RawGenerateStaticBugViewFieldMapping);
                    this.g_oFragmentCache.Store(sCompCode, sFragmentKeyHash, vFragment, "", 2, false);
                }
            }
            this.Response.Write(Conversion.CStr(vFragment));
        }

        /// <summary>
        /// Cached version of RawJSDBCacheKey, keyed by language like the other wrappers. It is
        /// stored with the same list of entity names that is passed to Store for
        /// GenerateJSDBCacheable.
        /// </summary>
        internal String JSDBCacheKey()
        {
            String sCompCode = null;      // String
            String sFragmentKey = null;   // String
            Object vFragment = null;      // Object
            String sFragmentKeyHash = null; // String
            String sRetVal = null;        // String
            sCompCode = "JSDBCacheKey";
            sFragmentKey = "";
            if ((this.g_oFragmentCache == null)) {
                vFragment = this.RawJSDBCacheKey();
            }
            else {
                sFragmentKeyHash = this.MD5Hash((this.FB_LANGUAGE + (":" + sFragmentKey)));
                if ((!(this.g_oFragmentCache.Retrieve(sCompCode, sFragmentKeyHash, ref vFragment, 2, false)))) {
                    vFragment = this.RawJSDBCacheKey();
                    this.g_oFragmentCache.Store(sCompCode, sFragmentKeyHash, vFragment, "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule", 2, false);
                }
            }
            sRetVal = Conversion.CStr(vFragment);
            return sRetVal;
        }

        /// <summary>
        /// Writes the output of RawGenerateJSDBCacheable. A copy from g_oFragmentCache for the
        /// current language is used when there is one. Otherwise the output is captured with
        /// PictureOf and stored before it is written.
        /// </summary>
        [Picture]
        internal void GenerateJSDBCacheable()
        {
            String sCompCode = null; // String
            String sFragmentKey = null; // String
            Object vFragment = null; // Object
            String sFragmentKeyHash = null; // String
            sCompCode = "GenerateJSDBCacheable";
            sFragmentKey = "";
            if ((this.g_oFragmentCache == null)) {
                vFragment = this.Response.PictureOf(this.RawGenerateJSDBCacheable);
            }
            else {
                sFragmentKeyHash = this.MD5Hash((this.FB_LANGUAGE + (":" + sFragmentKey)));
                if ((!(this.g_oFragmentCache.Retrieve(sCompCode, sFragmentKeyHash, ref vFragment, 2, false)))) {
                    vFragment = this.Response.PictureOf(this.RawGenerateJSDBCacheable);
                    // The entity-name list given to Store matches the one in the attributes on
                    // RawGenerateJSDBCacheable.
                    this.g_oFragmentCache.Store(sCompCode, sFragmentKeyHash, vFragment, "Project,Area,Category,Status,Person,FixFor,Priority,Setting,WorkingSchedule,Mailbox,WorkflowRule", 2, false);
                }
            }
            this.Response.Write(Conversion.CStr(vFragment));
        }

        internal void jsDBUtil_was()
        {
        }

        /// <summary>
        /// Names the database engine by testing the site's stored connection string against a list
        /// of patterns. The first match wins. If nothing matches, the method returns null.
        /// </summary>
        internal String DatabaseServerType()
        {
            String sDBConnection = null;         // String
            String[][] rgDBEngineTypes = null;   // Array
            IEnumerator arr = null;              // System.Collections.IEnumerator
            Object varDBEngineType = null;       // Object
            String[] rgDBEngineType = null;      // Array
            RegExp regExp = null;                // Wasabi.Runtime.RegExp
            String sRetVal = null;               // String
            // The registry key is the key prefix plus the site's mapped physical path, with
            // backslashes turned into forward slashes, then a trailing backslash.
            // sConnectionString is read under that key.
            sDBConnection = ObdaLor.Utilities.Registry.RegRead(((this.RegistryKeyPrefix() + Strings.Replace(this.Server.MapPath("."), "\\", "/", null, null, null)) + "\\"), "sConnectionString");
            // Each entry pairs a case-insensitive pattern with an engine name, and they are tested
            // in this order. The last entry catches any "Server=...;" string, so a MySQL driver
            // string with a Server part still matches the earlier MySQL entry first. For example,
            // "Provider=sqloledb; Data Source=x" matches the second entry.
            rgDBEngineTypes = new String[][] {
                        new String[] {
                                "Provider\\s*\\=\\s*Microsoft\\.Jet\\.OLEDB\\.4\\.0\\s*\\;",
                                "Microsoft Access"},
                        new String[] {
                                "Provider\\s*\\=\\s*sqloledb\\s*\\;",
                                "Microsoft SQL Server"},
                        new String[] {
                                "Driver\\s*\\=\\s*\\{MySQL",
                                "MySQL"},
                        new String[] {
                                "Server\\s*\\=\\s*\\S+\\s*\\;",
                                "Microsoft SQL Server"}};
            arr = rgDBEngineTypes.GetEnumerator();
            while (arr.MoveNext()) {
                varDBEngineType = arr.Current;
                rgDBEngineType = ((String[])(varDBEngineType));
                // A new RegExp is made for each entry, so the pattern and case setting do not
                // carry over from one test to the next.
                regExp = new RegExp(null);
                regExp.Pattern = rgDBEngineType[0];
                regExp.IgnoreCase = true;
                if (regExp.Test(sDBConnection)) {
                    sRetVal = rgDBEngineType[1];
                    break;
                }
            }
            return sRetVal;
        }
    }
}
