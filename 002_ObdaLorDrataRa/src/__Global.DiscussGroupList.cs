/*
 * Renders the discussion-group pages by writing HTML straight to this.Response: the group list,
 * the layout form and its submit handler, group search results, topic lists, and the URLs that
 * link threads and review pages. Two dialog-list helpers wrap raw renderers in a fragment cache
 * keyed by the language and every argument. Most page methods read state shared on the partial
 * __Global class, such as this.ixDiscussGroup and this.Request. CanRead, CanWrite,
 * IsDiscussGroupAdmin and IsSiteAdmin decide what each viewer sees. Topic rows and review links
 * get their targets from GetThreadURL and GetSTopicFocus.
 */
namespace ObdaLor.DrataRa {
    
    
    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        /// <summary>
        /// Writes the area drop-down produced by RawDlgListOfAreasImpl, reusing cached HTML when
        /// g_oFragmentCache exists. The cache key is every argument joined with commas, so calls
        /// that differ in any argument, sTabIndex or sOnChange included, get separate entries. When
        /// g_oFragmentCache is null the picture is rendered on every call and nothing is stored.
        /// </summary>
        [Wasabi.Runtime.Picture()]
        internal void DlgListOfAreasImpl(int ixProject, string sFieldName, int iPermission, int ixArea, bool bUsersDefault, string sWildcard, bool bNoChange, string sClass, int dx, string sOnChange, bool bFakeArea, [System.Runtime.InteropServices.Optional()] string sTabIndex) {
            string sFunctionName = default(string);
            string sFragmentKey = default(string);
            global::System.Object oFragment = default(global::System.Object);
            string sFragmentHash = default(string);
            sFunctionName = "DlgListOfAreasImpl";
            sFragmentKey = global::Wasabi.Runtime.Strings.Join(new object[] {
                    ixProject,
                    sFieldName,
                    iPermission,
                    ixArea,
                    bUsersDefault,
                    sWildcard,
                    bNoChange,
                    sClass,
                    dx,
                    sOnChange,
                    bFakeArea,
                    sTabIndex}, ",");
            if ((g_oFragmentCache == null)) {
                oFragment = this.Response.PictureOf(((global::Wasabi.Runtime.Functional.Sub<int, string, int, int, bool, string, bool, string, int, string, bool, string>)(this.RawDlgListOfAreasImpl)), ixProject, sFieldName, iPermission, ixArea, bUsersDefault, sWildcard, bNoChange, sClass, dx, sOnChange, bFakeArea, sTabIndex);
            }
            else {
                // Prefixing FB_LANGUAGE gives the same arguments in two languages different keys,
                // and the MD5 digest gives a fixed-length key however long the joined arguments
                // are.
                sFragmentHash = MD5Hash(((FB_LANGUAGE + ":") 
                                + sFragmentKey));
                // On a miss the picture is rendered, then stored under the same function name and
                // hash with the tag string "Area, Project", so the next identical call can read it
                // back.
                if ((g_oFragmentCache.Retrieve(sFunctionName, sFragmentHash, ref oFragment, 2, false) == false)) {
                    oFragment = this.Response.PictureOf(((global::Wasabi.Runtime.Functional.Sub<int, string, int, int, bool, string, bool, string, int, string, bool, string>)(this.RawDlgListOfAreasImpl)), ixProject, sFieldName, iPermission, ixArea, bUsersDefault, sWildcard, bNoChange, sClass, dx, sOnChange, bFakeArea, sTabIndex);
                    g_oFragmentCache.Store(sFunctionName, sFragmentHash, oFragment, "Area, Project", 2, false);
                }
            }
            // Both branches leave the rendered HTML in oFragment, which is converted to a string
            // and written once.
            this.Response.Write(global::Wasabi.Runtime.Conversion.CStr(oFragment));
        }

        /// <summary>
        /// Same cache pattern as DlgListOfAreasImpl, for the list rendered by RawDlgListOfFixFors.
        /// All ten arguments, the three optional ones included, go into the key.
        /// </summary>
        [Wasabi.Runtime.Picture()]
        internal void DlgListOfFixFors(int ixFixFor, string sWildcard, bool bNoChange, bool fIncludeInactive, int ixProject, string sClass, int dx, [System.Runtime.InteropServices.Optional()] string sTabIndex, [System.Runtime.InteropServices.Optional()] bool? fShowProject, [System.Runtime.InteropServices.Optional()] bool? fDisabled) {
            string sFunctionName = default(string);
            string sFragmentKey = default(string);
            global::System.Object oFragment = default(global::System.Object);
            string sFragmentHash = default(string);
            sFunctionName = "DlgListOfFixFors";
            sFragmentKey = global::Wasabi.Runtime.Strings.Join(new object[] {
                    ixFixFor,
                    sWildcard,
                    bNoChange,
                    fIncludeInactive,
                    ixProject,
                    sClass,
                    dx,
                    sTabIndex,
                    fShowProject,
                    fDisabled}, ",");
            if ((g_oFragmentCache == null)) {
                oFragment = this.Response.PictureOf(((global::Wasabi.Runtime.Functional.Sub<int, string, bool, bool, int, string, int, string, bool?, bool?>)(this.RawDlgListOfFixFors)), ixFixFor, sWildcard, bNoChange, fIncludeInactive, ixProject, sClass, dx, sTabIndex, fShowProject, fDisabled);
            }
            else {
                sFragmentHash = MD5Hash(((FB_LANGUAGE + ":") 
                                + sFragmentKey));
                if ((g_oFragmentCache.Retrieve(sFunctionName, sFragmentHash, ref oFragment, 2, false) == false)) {
                    oFragment = this.Response.PictureOf(((global::Wasabi.Runtime.Functional.Sub<int, string, bool, bool, int, string, int, string, bool?, bool?>)(this.RawDlgListOfFixFors)), ixFixFor, sWildcard, bNoChange, fIncludeInactive, ixProject, sClass, dx, sTabIndex, fShowProject, fDisabled);
                    // Stored with the tag string "FixFor" instead of "Area, Project".
                    g_oFragmentCache.Store(sFunctionName, sFragmentHash, oFragment, "FixFor", 2, false);
                }
            }
            this.Response.Write(global::Wasabi.Runtime.Conversion.CStr(oFragment));
        }

        /// <summary>
        /// Run-once guard: the first call sets dlg_wasHasRun and resets the shared counter
        /// nDlgOkConfirmations to 0. Later calls return at once and leave the counter as it is.
        /// </summary>
        internal void dlg_was() {
            if (dlg_wasHasRun) return;
            dlg_wasHasRun = true;
            nDlgOkConfirmations = 0;
        }

        /// <summary>
        /// Sets sTitleOut to the title of a discussion page. The topics, post, archive and search
        /// pages use the group's full name through FormatDiscussTitle. The thread page uses the
        /// HTML title of topic ixDiscussTopicParent. If the group isn't found, can't be read, or pg
        /// names any other page, sTitleOut keeps the value the caller passed in.
        /// </summary>
        internal void DiscussGetTitle(string pg, int ixDiscussGroup, int ixDiscussTopicParent, ref string sTitleOut) {
            global::ObdaLor.DrataRa.CDiscussGroup cdg = default(global::ObdaLor.DrataRa.CDiscussGroup);
            global::ObdaLor.DrataRa.CDiscussTopic cdt = default(global::ObdaLor.DrataRa.CDiscussTopic);
            cdg = this.GetReadonlyDiscussGroup(ixDiscussGroup, null);
            string Switch_7_temp = pg;
            if (Switch_7_temp == "pgDiscussTopics" || Switch_7_temp == "pgDiscussPost" || Switch_7_temp == "pgDiscussArchive" || Switch_7_temp=="pgSearchDiscussGroup") {
                if ((cdg != null)) {
                    if (cdg.CanRead()) {
                        sTitleOut = this.FormatDiscussTitle(cdg.sFullName);
                    }
                }
                return;
            }
            else if(Switch_7_temp=="pgDiscussThread") {
                if ((cdg != null)) {
                    if (cdg.CanRead()) {
                        // The thread title comes from the topic through GetHtmlTitle, not from the
                        // group name.
                        cdt = new global::ObdaLor.DrataRa.CDiscussTopic();
                        cdt.GetHtmlTitle(ixDiscussTopicParent, ref sTitleOut);
                    }
                }
            }
        }
        /// <summary>
        /// When IsAnyUser is true, appends " - " and FB_DRATARA, so "Tips" becomes "Tips - "
        /// followed by that text. Otherwise the title is returned unchanged.
        /// </summary>
        internal string FormatDiscussTitle(string sTitle) {
            string functionReturnValue = null;
            if (this.IsAnyUser()) {
                functionReturnValue = ((sTitle + " - ") 
                            + FB_DRATARA);
            }
            else {
                functionReturnValue = sTitle;
            }
            return functionReturnValue;
        }
        
        /// <summary>
        /// Returns the sUniqueID cookie. If the cookie is missing, empty or longer than JS_GRAPHS
        /// characters, VeryUniqueID supplies a new value. That value is set as a cookie expiring
        /// cPixStatusBarHeight years after the current UTC time and is returned in the same
        /// request.
        /// </summary>
        internal string DiscussCookie() {
            string functionReturnValue = null;
            functionReturnValue = this.GetRequestCookie("sUniqueID");
            if (((global::Wasabi.Runtime.Strings.Len(functionReturnValue) == 0) 
                        || (global::Wasabi.Runtime.Strings.Len(functionReturnValue) > JS_GRAPHS))) {
                functionReturnValue = VeryUniqueID();
                this.SetResponseCookie("sUniqueID", functionReturnValue, global::Wasabi.Runtime.Dates.DateAdd("yyyy", cPixStatusBarHeight, global::Wasabi.Runtime.Dates.UTCNow()));
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Writes the table of active discussion groups for viewers who hold read permission on any
        /// group; everyone else gets MainMenuDiscuss(true). Each row has an edit icon for admins of
        /// that group, a delete icon for site admins, the linked group name, the permission cells
        /// and a tagline. Site admins also get a footer row linking to a new group.
        /// </summary>
        internal void DiscussListGroups() {
            global::ObdaLor.DrataRa.CDiscussGroup cdg = default(global::ObdaLor.DrataRa.CDiscussGroup);
            string sTagLine = default(string);
            if (this.GetSecurityToken().AssertAny(global::ObdaLor.DrataRa.ACLSection.@DiscussGroup, global::ObdaLor.DrataRa.Permission.@Read)) {
                this.Response.Write("\r\n\t\t<p class=\"headline\">");
                this.Response.Write(FB_DISCUSSION_GROUPS);
                this.Response.Write("</p>\r\n\t\t<p>");
                this.Response.Write(FB_DISCUSSION_GROUPS_DESCRIBE);
                this.Response.Write("</p>\r\n\t\t");
                this.StartKBGridSpan();
                this.Response.Write("\r\n\t\t<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"biglist\" style=\"backgrou" +
                        "nd-color:white;\">\r\n\t\t\t<thead>\r\n\t\t\t\t<tr>\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_DISCUSS_CONFIGURE);
                this.Response.Write("</th>\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_DELETE);
                this.Response.Write("</th>\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_DISCUSSION_GROUP);
                this.Response.Write("</th>\r\n\t\t\t\t\t");
                // The community permission header appears only when IsCommunityOn is true, so the
                // number of columns depends on that setting.
                if (this.IsCommunityOn()) {
                    this.Response.Write("\r\n\t\t\t\t\t\t<th><nobr>");
                    this.Response.Write(FB_PERMISSIONS_COMMUNITY);
                    this.Response.Write("</nobr></th>\r\n\t\t\t\t\t");
                }
                this.Response.Write("\r\n\t\t\t\t\t<th><nobr>");
                this.Response.Write(FB_PERMISSIONS_PUBLIC);
                this.Response.Write("</nobr></th>\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_TAGLINE);
                this.Response.Write("</th>\r\n\t\t\t\t</tr>\r\n\t\t\t</thead>\r\n\t\t\t<tbody>\r\n\t\t\t");
                // ListActive fills the records. EOF straight after it means there are no active
                // groups: one empty row is written here, and the loop below writes nothing.
                cdg = new global::ObdaLor.DrataRa.CDiscussGroup();
                cdg.ListActive();
                if (cdg.EOF) {
                    this.EmptyRow(5);
                }
                while (cdg.GetNext()) {
                    // The tagline is cut to 100 by QuickSnip before cleaning, and carriage returns
                    // become spaces.
                    sTagLine = this.UnicodeCleanCrToSpace(ObdaLor.Core.Strings.QuickSnip(cdg.sTagLineHTML, 100));
                    this.Response.Write("\r\n\t\t\t\t\t<tr ");
                    this.Response.Write(this.ZebraClass(null));
                    this.Response.Write(">\r\n\t\t\t\t\t\t<td align=\"left\">");
                    if (this.IsDiscussGroupAdmin(cdg.ixDiscussGroup)) {
                        this.EditIcon(("default.asp?pg=pgDiscussGroup&amp;ixDiscussGroup=" + global::Wasabi.Runtime.Conversion.CStr(cdg.ixDiscussGroup)), null);
                    }
                    else {
                        this.Response.Write("&nbsp;");
                    }
                    this.Response.Write("</td>\r\n\t\t\t\t\t\t<td align=\"left\">");
                    if (this.IsSiteAdmin(this.GetPersonID())) {
                        this.DeleteIcon(("default.asp?pg=pgDeleteDiscussGroup&amp;ixDiscussGroup=" 
                                        + global::Wasabi.Runtime.Conversion.CStr(cdg.ixDiscussGroup)));
                    }
                    else {
                        this.Response.Write("&nbsp;");
                    }
                    this.Response.Write("</td>\r\n\t\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t<a href=\"default.asp?");
                    // sURLName is written directly after "default.asp?" as the group's query
                    // string.
                    this.Response.Write(cdg.sURLName);
                    this.Response.Write("\">");
                    this.Response.Write(this.UnicodeClean(cdg.sFullName));
                    this.Response.Write("</a>\r\n\t\t\t\t\t\t</td>");
                    // Writes the per-group permission cells that sit under the community and
                    // public headers.
                    this.ColumnsSimpleOrGroupPermissions(cdg);
                    this.Response.Write("<td>\r\n\t\t\t\t\t\t\t");
                    // A blank tagline is replaced by &nbsp; so the cell is not empty.
                    this.Response.Write(this.sIif((global::Wasabi.Runtime.Strings.Len(sTagLine) > 0), sTagLine, "&nbsp;"));
                    this.Response.Write("\r\n\t\t\t\t\t\t</td>\r\n\t\t\t\t\t</tr>\r\n\t\t\t\t");
                }
                if (this.IsSiteAdmin(this.GetPersonID())) {
                    this.Response.Write("<tr class=\"");
                    this.Response.Write(this.ZebraFooterClass());
                    this.Response.Write("\">\r\n\t\t\t\t\t<th align=\"left\">\r\n\t\t\t\t\t\t");
                    // ixDiscussGroup=0 in the group page URL stands for a new group.
                    this.NewIcon("default.asp?pg=pgDiscussGroup&amp;ixDiscussGroup=0");
                    this.Response.Write("\r\n\t\t\t\t\t</th>\r\n\t\t\t\t\t<th colspan=\"5\" align=\"left\">\r\n\t\t\t\t\t\t<a href=\"default.asp?" +
                            "pg=pgDiscussGroup&amp;ixDiscussGroup=0\">");
                    this.Response.Write(FB_NEW_DISCUSSION_GROUP);
                    this.Response.Write("</a>\r\n\t\t\t\t\t</th>\r\n\t\t\t\t</tr>");
                }
                this.Response.Write("</tbody>\r\n\t\t\r\n\t\t</table>\r\n\t\t");
                this.EndKBGridSpan();
                this.Response.Write("\r\n\r\n\t\t<p>");
                this.Response.Write(this.InsertURL(FB_DISCUSS_CUSTOMIZE_LINK, "default.asp?pg=pgDiscussCustomize"));
                this.Response.Write("</p>\r\n\t");
            }
            else {
                this.MainMenuDiscuss(true);
            }
        }
        /// <summary>
        /// Renders the layout form, prefilled from the stored CDiscussLayout: top HTML, bottom
        /// HTML, CSS, and the left sidebar and main widths in pixels. The form posts to default.asp
        /// with pg=pgDiscussGroups. Its field names sTopHTML, sBottomHTML, sStylesCSS,
        /// cPixelsLeftSidebar and cPixelsMain must match what DiscussCustomizeSubmit reads from the
        /// request.
        /// </summary>
        internal void DiscussCustomize() {
            global::ObdaLor.DrataRa.CDiscussLayout cdl = default(global::ObdaLor.DrataRa.CDiscussLayout);
            cdl = new global::ObdaLor.DrataRa.CDiscussLayout();
            cdl.Load();
            this.Response.Write("\r\n\t<form action=\"default.asp\" method=\"post\">\r\n\t\t");
            // Emits what ProtectedFormPre produces for preDiscussCustomize. The hidden pg field
            // that follows names the page shown after the post.
            this.Response.Write(this.ProtectedFormPre("preDiscussCustomize"));
            this.Response.Write("\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"pgDiscussGroups\">\r\n\t\t\r\n\t\t");
            this.DlgBegin(FB_DISCUSS_APPEARANCE);
            this.Response.Write("\t\r\n\t\t\r\n\t\t\t<p>");
            this.Response.Write(FB_DISCUSS_APPEARANCE_EXPLAIN);
            this.Response.Write("</p>\r\n\r\n\t\t\t");
            this.DlgItemBegin(FB_DISCUSS_APPEARANCE_TOP);
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t\t<textarea class=\"dlg\"\r\n\t\t\t\t\t\tname=\"sTopHTML\" \r\n\t\t\t\t\t\tstyle=\"width:50" +
                    "0px\"\r\n\t\t\t\t\t\trows=\"6\" \r\n\t\t\t\t\t\tcols=\"60\" \r\n\t\t\t\t\t\twrap=\"virtual\">");
            // The stored HTML goes through UnicodeCleanTextArea before it is placed between the
            // textarea tags.
            this.Response.Write(this.UnicodeCleanTextArea(cdl.sTopHTML));
            this.Response.Write("</textarea>\r\n\t\t\t\t\r\n\t\t\t\t");
            this.DlgInstructions(FB_DISCUSS_APPEARANCE_TOP_INSTRUCT);
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            this.DlgItemBegin(FB_DISCUSS_APPEARANCE_BOTTOM);
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t\t<textarea class=\"dlg\"\r\n\t\t\t\t\t\tname=\"sBottomHTML\" \r\n\t\t\t\t\t\tstyle=\"widt" +
                    "h:500px\"\r\n\t\t\t\t\t\trows=\"6\" \r\n\t\t\t\t\t\tcols=\"60\" \r\n\t\t\t\t\t\twrap=\"virtual\">");
            this.Response.Write(this.UnicodeCleanTextArea(cdl.sBottomHTML));
            this.Response.Write("</textarea>\r\n\t\t\t\t\r\n\t\t\t\t");
            this.DlgInstructions(FB_DISCUSS_APPEARANCE_BOTTOM_INSTRUCT);
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            this.DlgItemBegin(FB_DISCUSS_APPEARANCE_CSS);
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t\t<textarea class=\"dlg\"\r\n\t\t\t\t\t\tname=\"sStylesCSS\" \r\n\t\t\t\t\t\tstyle=\"width" +
                    ":500px\"\r\n\t\t\t\t\t\trows=\"6\" \r\n\t\t\t\t\t\tcols=\"60\" \r\n\t\t\t\t\t\twrap=\"virtual\">");
            this.Response.Write(this.UnicodeCleanTextArea(cdl.sStylesCSS));
            this.Response.Write("</textarea>\r\n\t\t\t\t\r\n\t\t\t\t");
            this.DlgInstructions(FB_DISCUSS_APPEARANCE_CSS_INSTRUCT);
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            this.DlgItemBegin(FB_DISCUSS_APPEARANCE_LEFTPX);
            // maxlength 5 limits only what the browser accepts. DiscussCustomizeSubmit checks and
            // clamps the value again on the server.
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\tsize=\"10\" \r\n\t" +
                    "\t\t\t\tmaxlength=\"5\" \r\n\t\t\t\t\tname=\"cPixelsLeftSidebar\" \r\n\t\t\t\t\tvalue=\"");
            this.Response.Write(this.UnicodeClean(global::Wasabi.Runtime.Conversion.CStr(cdl.cPixelsLeftSidebar)));
            this.Response.Write("\" />\r\n\r\n\t\t\t\t");
            this.DlgInstructions(FB_DISCUSS_APPEARANCE_LEFTPX_INSTRUCT);
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t");
            this.DlgItemBegin(FB_DISCUSS_APPEARANCE_MAINPX);
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\tsize=\"10\" \r\n\t" +
                    "\t\t\t\tmaxlength=\"5\" \r\n\t\t\t\t\tname=\"cPixelsMain\" \r\n\t\t\t\t\tvalue=\"");
            this.Response.Write(this.UnicodeClean(global::Wasabi.Runtime.Conversion.CStr(cdl.cPixelsMain)));
            this.Response.Write("\" />\r\n\r\n\t\t\t\t");
            this.DlgInstructions(FB_DISCUSS_APPEARANCE_MAINPX_INSTRUCT);
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t");
            this.DlgOKCancel();
            this.Response.Write("\r\n\r\n\t\t\r\n\t\t");
            this.DlgEnd();
            this.Response.Write("\r\n\t\r\n\t</form>\r\n");
        }

        /// <summary>
        /// Builds a new CDiscussLayout from the posted form and commits it, replacing all five
        /// settings without loading the old ones. A width that isn't numeric falls back to 125 for
        /// the sidebar or 600 for the main area, and a negative width is raised to 0. For example,
        /// "-40" gives 0, "abc" gives 125 for the sidebar, and "300" gives 300. No upper bound is
        /// applied here.
        /// </summary>
        internal void DiscussCustomizeSubmit() {
            global::ObdaLor.DrataRa.CDiscussLayout cdl = default(global::ObdaLor.DrataRa.CDiscussLayout);
            cdl = new global::ObdaLor.DrataRa.CDiscussLayout();
            cdl.sTopHTML = this.Request["sTopHTML"];
            cdl.sBottomHTML = this.Request["sBottomHTML"];
            cdl.sStylesCSS = this.Request["sStylesCSS"];
            // These defaults apply whenever the posted field isn't numeric, including when it is
            // missing.
            cdl.cPixelsLeftSidebar = 125;
            cdl.cPixelsMain = 600;
            if (global::Wasabi.Runtime.Information.IsNumeric(this.Request["cPixelsLeftSidebar"])) {
                cdl.cPixelsLeftSidebar = global::Wasabi.Runtime.Conversion.CLng(this.Request["cPixelsLeftSidebar"]);
                if ((cdl.cPixelsLeftSidebar < 0)) {
                    cdl.cPixelsLeftSidebar = 0;
                }
            }
            if (global::Wasabi.Runtime.Information.IsNumeric(this.Request["cPixelsMain"])) {
                cdl.cPixelsMain = global::Wasabi.Runtime.Conversion.CLng(this.Request["cPixelsMain"]);
                if ((cdl.cPixelsMain < 0)) {
                    cdl.cPixelsMain = 0;
                }
            }
            // Commit runs on every call, so a post with empty textareas stores empty top HTML,
            // bottom HTML and CSS.
            cdl.Commit();
        }
        
        /// <summary>
        /// Maps a spam state to the class suffix used by ShowTopicList: Spam gives "Spam",
        /// Undecided gives "Undecided" and NonSpam gives "". Any other value leaves sStyleLabel
        /// null, so the caller's "discuss" plus the result is plain "discuss" in that case as well.
        /// </summary>
        internal string GetTopicDisplayClass(global::ObdaLor.DrataRa.SpamState nSpamState) {
            string sStyleLabel = default(string);
            global::ObdaLor.DrataRa.SpamState Switch_12_temp = default(global::ObdaLor.DrataRa.SpamState);
            Switch_12_temp = nSpamState;
            if (Switch_12_temp == global::ObdaLor.DrataRa.SpamState.Spam) {
                sStyleLabel = "Spam";
            }
            else {
                if (Switch_12_temp == global::ObdaLor.DrataRa.SpamState.Undecided) {
                    sStyleLabel = "Undecided";
                }
                else {
                    if (Switch_12_temp == global::ObdaLor.DrataRa.SpamState.NonSpam) {
                        sStyleLabel = "";
                    }
                }
            }
            return sStyleLabel;
        }
        
        /// <summary>
        /// Writes one line per topic from the query already run in cdt, advancing with GetNext
        /// until the records end. Topics not marked NonSpam are shown only to admins of
        /// this.ixDiscussGroup, with the class "discussSpam" or "discussUndecided". With
        /// bShowCComment set, the first record's count uses the worded FB text and later records
        /// use "(n)". For example, replies of 1 and then 4 give the single-comment text, then
        /// "(4)".
        /// </summary>
        internal void ShowTopicList(global::ObdaLor.DrataRa.CDiscussTopic cdt, bool fFirstComment, bool bShowCComment) {
            global::ObdaLor.DrataRa.CDiscussGroup cdg = default(global::ObdaLor.DrataRa.CDiscussGroup);
            string sClass = default(string);
            string sHeadline = default(string);
            // The group comes from the shared field this.ixDiscussGroup, not from the topics.
            // GetThreadURL reloads cdg when a topic belongs to another group, so cdg can change
            // during the loop.
            cdg = this.GetReadonlyDiscussGroup(this.ixDiscussGroup, null);

            while (cdt.GetNext()) {
                if (((cdt.nSpamState == global::ObdaLor.DrataRa.SpamState.NonSpam) 
                                   || this.IsDiscussGroupAdmin(this.ixDiscussGroup))) {
                    sClass = ("discuss" + this.GetTopicDisplayClass(cdt.nSpamState));
                    // A headline that is empty or only whitespace is shown as FB_NO_HEADLINE.
                    if ((global::Wasabi.Runtime.Strings.Len(global::Wasabi.Runtime.Strings.Trim(cdt.sHeadline)) == 0)) {
                        sHeadline = FB_NO_HEADLINE;
                    }
                    else {
                        sHeadline = cdt.sHeadline;
                    }
                    this.Response.Write("\t\t\r\n\t\t\t<span>\r\n\t\t");
                    if (this.IsAnyUser()) {
                        // A reply is favorited through its parent topic id, so a reply and its
                        // thread share one favorite.
                        this.FavoriteToggleIcon(SEARCH_TYPE_DISCUSSTOPIC, ((cdt.ixDiscussTopicParent != 0) 
                                        ? cdt.ixDiscussTopicParent : cdt.ixDiscussTopic));
                        this.Response.Write("&nbsp;");
                    }
                    this.Response.Write(this.DiscussTopicLinkWithClass(this.GetThreadURL(cdg, cdt), sHeadline, sClass, cdt.ixDiscussTopicLatest, cdt.ixDiscussTopicLastView));
                    this.Response.Write("\r\n\t\t\t<em>");
                    this.Response.Write(this.UnicodeClean(cdt.sFullName));
                    this.Response.Write("</em>\r\n\t\t\t<span style=\"color:#aaa\">\r\n\t\t\t");
                    if (bShowCComment) {
                        if (fFirstComment) {
                            // In the worded form, exactly one reply uses FB_COMMENT_COUNT. Every
                            // other count, 0 included, is put into FB_COMMENTS_COUNT through
                            // Swap1.
                            if ((global::Wasabi.Runtime.Conversion.CLng(cdt.cReplies) == 1)) {
                                this.Response.Write(FB_COMMENT_COUNT);
                            }
                            else {
                                this.Response.Write(this.Swap1(FB_COMMENTS_COUNT, global::Wasabi.Runtime.Conversion.CStr(cdt.cReplies)));
                            }
                        }
                        else {
                            this.Response.Write((("(" 
                                        + cdt.cReplies) 
                                        + ")"));
                        }
                    }
                    this.Response.Write("\r\n\t\t\t</span>\r\n\t\t\t</span>\r\n\t\t\t<br />\r\n\t\t");
                }
                // Cleared after every record, shown or skipped, so if a non-admin can't see the
                // first record, no row uses the worded count.
                fFirstComment = false;
            }
        }
        
        /// <summary>
        /// Renders the search results page for one group. If DiscussLayoutBegin returns false,
        /// DiscussNotAccessible is shown and nothing else is written. An empty search string shows
        /// FB_SEARCH_ERROR without querying, and a search with no match shows FB_NO_TOPICS_FOUND.
        /// Below the results come a new-topic link, only when the group can be written, and an
        /// archive link in every case; DiscussLayoutEnd then closes the layout.
        /// </summary>
        internal void SearchDiscussGroup(int ixDiscussGroup, string sSearchFor) {
            global::ObdaLor.DrataRa.CDiscussTopic cdt = default(global::ObdaLor.DrataRa.CDiscussTopic);
            bool bSomeTopicsFound = default(bool);
            bool fFirstComment = default(bool);
            string sMessage = default(string);
            global::ObdaLor.DrataRa.CDiscussGroup cdgCanWrite = default(global::ObdaLor.DrataRa.CDiscussGroup);
            if ((this.DiscussLayoutBegin(ixDiscussGroup, null) == false)) {
                this.DiscussNotAccessible(ixDiscussGroup);
                return ;
            }
            this.StartKBGridSpan();
            cdt = new global::ObdaLor.DrataRa.CDiscussTopic();
            bSomeTopicsFound = false;
            fFirstComment = true;
            sMessage = "";
            if ((sSearchFor == "")) {
                sMessage = FB_SEARCH_ERROR;
            }
            else {
                // The query SearchTopics runs in cdt is what ShowTopicList later walks with
                // GetNext. Its result chooses between showing the list and showing a message.
                if (cdt.SearchTopics(ixDiscussGroup, sSearchFor)) {
                    bSomeTopicsFound = true;
                }
                else {
                    sMessage = FB_NO_TOPICS_FOUND;
                }
            }
            // The search box is written above the results in every case and shows the submitted
            // qDiscuss text again.
            this.DiscussionSearchBox();
            this.Response.Write("<div class=\"discussTopics\" id=\"containerDiscussTopics\">");
            
            if (bSomeTopicsFound) {
                // fFirstComment is still true here, so the first topic found gets the worded
                // comment count.
                this.ShowTopicList(cdt, fFirstComment, true);
            }
            else {
                this.Response.Write("<span style=\"color:red;\">");
                this.Response.Write(sMessage);
                this.Response.Write("</span><br /> ");
            }
    
            this.Response.Write("</div>");

            this.EndKBGridSpan();
            this.Response.Write("<div class=\"discussCommands\">\r\n\r\n\t\t\t");
            // The group is fetched again after the list, and its CanWrite decides whether the
            // new-topic button appears. ixDiscussTopicParent=0 in that link starts a new thread.
            cdgCanWrite = this.GetReadonlyDiscussGroup(ixDiscussGroup, null);
            if (cdgCanWrite.CanWrite()) {
                this.Response.Write("\r\n\t\t\t\t<a href=\"default.asp?pg=pgDiscussPost&amp;ixDiscussTopicParent=0&amp;ix" +
                        "DiscussGroup=");
                this.Response.Write(ixDiscussGroup);
                this.Response.Write("\"\r\n\t\t\t\t\tid=\"idNewTopic\" class=\"skinnyButton\">\r\n\t\t\t\t<img sr" +
                        "c=\"");
                this.Response.Write(this.StaticContentUrl("images/New.gif"));
                this.Response.Write("\" width=\"13\" height=\"14\" border=\"0\" alt=\"");
                this.Response.Write(FB_ICON_NEW);
                this.Response.Write("\" />\r\n\t\t\t\t");
                this.Response.Write(FB_NEW_TOPIC);
                this.Response.Write("</a>\r\n\t\t\t");
            }
            this.Response.Write("\r\n\t\t\t\t<a href=\"default.asp?pg=pgDiscussArchive&amp;ixDiscussGroup=");
            this.Response.Write(ixDiscussGroup);
            this.Response.Write("\"\r\n\t\t\t\t\tid=\"idOlderTopics\" class=\"skinnyButton\">\r\n\t\t\t\t<img sr" +
                    "c=\"");
            this.Response.Write(this.StaticContentUrl("images/Archive.gif"));
            this.Response.Write("\" width=\"13\" height=\"14\" border=\"0\" alt=\"");
            this.Response.Write(FB_ICON_NEW);
            this.Response.Write("\" />\r\n\t\t\t\t");
            this.Response.Write(FB_DISCUSS_ARCHIVE);
            this.Response.Write("</a>\r\n\t\t\t\t<br />&nbsp;");
            this.Response.Write("\r\n\t\t\t</div>\r\n\t\t\r\n\r\n\t");
            this.DiscussLayoutEnd();
        }
            
        /// <summary>
        /// Writes a GET form that sends qDiscuss to pgSearchDiscussGroup for the group in the
        /// shared field this.ixDiscussGroup, so that field must hold the current group before this
        /// is called. The text box is refilled with the current request's qDiscuss after
        /// UnicodeClean.
        /// </summary>
        internal void DiscussionSearchBox() {
            this.Response.Write("<div class=\"discussSearch\">");
            this.Response.Write("<form method=\"get\" action=\"default.asp\" style=\"display: inline\">");
            this.Response.Write("<input type=\"hidden\" name=\"ixDiscussGroup\" value=\"");
            this.Response.Write(this.ixDiscussGroup);
            this.Response.Write("\" />");
            this.Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgSearchDiscussGroup\" />");
            this.Response.Write("<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\">");
            this.Response.Write("<tr>");
            this.Response.Write("<td><label for=\"discussSearchFor\">");
            this.Response.Write(FB_SEARCH_THIS_GROUP);
            this.Response.Write("</label></td>");
            this.Response.Write("</tr>");
            this.Response.Write("<tr>");
            this.Response.Write("<td><input type=\"text\" name=\"qDiscuss\" class=\"dlgText\" id=\"discussSearchFor\" value=\"");
            this.Response.Write(this.UnicodeClean(this.Request["qDiscuss"]));
            this.Response.Write("\"/></td>");
            this.Response.Write("<td><input type=\"submit\" class=\"skinnyButton\" value=\"");
            this.Response.Write(FB_DISCUSS_SEARCH);
            this.Response.Write("\" />&nbsp;</td>");
            this.Response.Write("</tr>");
            this.Response.Write("</table>");
            this.Response.Write("</form>");
            this.Response.Write("</div>");
        }
        
        /// <summary>
        /// Builds the thread URL without the reply count by passing false to GetThreadURL.
        /// </summary>
        internal string GetThreadURLNoReplies(global::ObdaLor.DrataRa.CDiscussGroup cdg, global::ObdaLor.DrataRa.CDiscussTopic cdt) {
            return this.GetThreadURL(cdg, cdt, false);
        }
        /// <summary>
        /// Builds a topic's thread link through DiscussThreadURL. A top-level topic links to
        /// itself. A reply links to its parent thread with ixTopicFocus set to the reply's id, so
        /// reply 15 of topic 10 gets the URL of thread 10 focused on 15. A null bIncludeCReplies is
        /// treated as true.
        /// </summary>
        internal string GetThreadURL(global::ObdaLor.DrataRa.CDiscussGroup cdg, global::ObdaLor.DrataRa.CDiscussTopic cdt, bool? bIncludeCReplies = null) {
            global::ObdaLor.DrataRa.CDiscussTopic cdtLabels = default(global::ObdaLor.DrataRa.CDiscussTopic);
            string functionReturnValue = default(string);
            if (!bIncludeCReplies.HasValue) {
                bIncludeCReplies = true;
            }
            // When the topic belongs to another group, the caller's cdg object is reloaded in
            // place, so the caller sees cdg changed after the call.
            if ((cdg.ixDiscussGroup != cdt.ixDiscussGroup)) {
                cdg.Load(cdt.ixDiscussGroup, null);
            }
            if ((cdt.ixDiscussTopicParent == 0)) {
                // A negative cReplies is replaced by a fresh count; a value of zero or more is
                // used as it is. For a reply, the parent's replies are always counted again.
                if ((global::Wasabi.Runtime.Conversion.CLng(cdt.cReplies) < 0)) {
                    cdt.CountReplies(cdt.ixDiscussTopic);
                }
                functionReturnValue = DiscussThreadURL(cdg.sURLName, cdg.ixDiscussGroup, cdt.ixDiscussTopic, cdt.cReplies, cdt.ixTopicFocus, bIncludeCReplies);
            }
            else {
                // A separate topic object holds the parent, so the caller's cdt, which may still
                // be looping, keeps its own fields.
                cdtLabels = new global::ObdaLor.DrataRa.CDiscussTopic();
                cdtLabels.Load(cdt.ixDiscussTopicParent);
                cdtLabels.ixTopicFocus = cdt.ixDiscussTopic;
                cdtLabels.CountReplies(cdtLabels.ixDiscussTopic);
                functionReturnValue = DiscussThreadURL(cdg.sURLName, cdg.ixDiscussGroup, cdtLabels.ixDiscussTopic, cdtLabels.cReplies, cdtLabels.ixTopicFocus, bIncludeCReplies);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the page anchor for a topic. 42 gives "#discussTopic42", while any value below
        /// 0, such as -1, gives "". Zero counts as valid and gives "#discussTopic0".
        /// </summary>
        internal string GetSTopicFocus(int ixTopicFocus) {
            string functionReturnValue = null;
            functionReturnValue = "";
            if (ixTopicFocus > -1)
            {
                functionReturnValue = "#discussTopic" + ixTopicFocus;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the thread URL for the next post awaiting review in the given group and area, or
        /// "" when GetNextUnreviewedPostInArea returns 0 or less. SetSpamAreasByGroup runs first,
        /// on the same cdt, before the lookup. For reply 15 of topic 10 in group 7 the result is
        /// "default.asp?pg=pgDiscussThread&amp;fReviewMode=1&amp;ixDiscussTopicParent=10&amp;ixDiscussTopicToReview=15&amp;ixDiscussGroup=7&amp;#discussTopic15".
        /// </summary>
        internal string GetNextUnreviewedPostURL(int ixDiscussGroup, int ixArea) {
            global::ObdaLor.DrataRa.CDiscussTopic cdt = default(global::ObdaLor.DrataRa.CDiscussTopic);
            int ixDiscussTopicNextToReview = new int();
            int ixDiscussTopicParent = new int();
            string functionReturnValue = null;
            functionReturnValue = "";
            cdt = new global::ObdaLor.DrataRa.CDiscussTopic();
            cdt.SetSpamAreasByGroup(ixDiscussGroup);
            ixDiscussTopicNextToReview = cdt.GetNextUnreviewedPostInArea(ixDiscussGroup, ixArea);
            if (ixDiscussTopicNextToReview > 0) {
                cdt.Load(ixDiscussTopicNextToReview);
                ixDiscussTopicParent = cdt.ixDiscussTopicParent;
                // A top-level post is its own thread parent. A reply keeps its parent's id and
                // focuses on itself.
                if (ixDiscussTopicParent == 0) {
                    ixDiscussTopicParent = cdt.ixDiscussTopic;
                }
                else {
                    cdt.ixTopicFocus = cdt.ixDiscussTopic;
                }
                functionReturnValue = "default.asp?pg=pgDiscussThread"
                    + "&fReviewMode=1"
                    + "&ixDiscussTopicParent=" + ixDiscussTopicParent
                    + "&ixDiscussTopicToReview=" + cdt.ixDiscussTopic
                    + "&ixDiscussGroup=" + ixDiscussGroup + "&" + GetSTopicFocus(cdt.ixDiscussTopic);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the link that runs preDiscussReviewTopics and then shows pgDiscussTopics. Group
        /// 7 and area 3 give
        /// "default.asp?pre=preDiscussReviewTopics&amp;pg=pgDiscussTopics&amp;ixDiscussGroup=7&amp;ixAreaReview=3".
        /// </summary>
        internal string GetReviewURL(int ixDiscussGroup, int ixArea) {
            string functionReturnValue = null;
            functionReturnValue = "default.asp?pre=preDiscussReviewTopics"
                + "&pg=pgDiscussTopics&ixDiscussGroup=" + ixDiscussGroup;
            functionReturnValue += "&ixAreaReview=" + ixArea;
            return functionReturnValue;
        }

        /// <summary>
        /// Same as GetReviewURL but with pre=preMoveDiscussReviewTopics, adding the topic to move
        /// and fDeleted as an integer, for example "&amp;ixDiscussTopic=15&amp;fDeleted=1".
        /// </summary>
        internal string GetMoveAndReviewURL(int ixDiscussGroup, int ixArea, int ixDiscussTopicToMove, int fDeleted) {
            string functionReturnValue = null;
            functionReturnValue = "default.asp?pre=preMoveDiscussReviewTopics"
                + "&pg=pgDiscussTopics&ixDiscussGroup=" + ixDiscussGroup;
            functionReturnValue += "&ixAreaReview=" + ixArea;
            functionReturnValue += "&ixDiscussTopic=" + ixDiscussTopicToMove;
            functionReturnValue += "&fDeleted=" + fDeleted;
            return functionReturnValue;
        }
    }
}
