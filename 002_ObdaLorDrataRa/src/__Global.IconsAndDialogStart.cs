/*
 * Renders small pieces of HTML for page icons and for two-column dialog tables. Most methods work
 * the same way: null optional arguments are replaced with defaults (often one of the FB_ text
 * fields as title or alt text), the image path goes through StaticContentUrl, and an img tag,
 * sometimes inside an anchor, is built by string concatenation. The void methods write markup
 * straight to Response, while the *IconOnly methods and GetIconOnly return it as a string for the
 * caller to place. The dialog methods must be called in order: a DlgBegin variant opens a table
 * and tbody, each DlgItemBegin opens a row and leaves its data cell open, and DlgEnd closes the
 * tbody and table.
 */
namespace ObdaLor.DrataRa {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Web.UI;
    using Wasabi.Runtime;
    using System.Data.SqlClient;

    
    internal partial class __Global : GlobalBase {
        #region Fields
        /// <summary>
        /// Label text read by the icon methods as title and alt attributes. Nothing in this file
        /// assigns these fields, so they must be filled before rendering; a null field concatenates
        /// as empty text in C#.
        /// </summary>
        public string FB_ATTACHMENT;
        public string FB_ICON_COPY;
        public string FB_ICON_DELETE;
        public string FB_ICON_EDIT;
        public string FB_ICON_EMAIL;
        public string FB_ICON_NEW;
        public string FB_ICON_PLUS;
        public string FB_ICON_VIEW;
        public string FB_NOTIFICATIONS_EXIST;
        public string FB_PRINTABLE_STATEMENT;
        public string FB_STARRED_TITLE;
        public string FB_UNDELETE;
  #endregion
 
        #region Functions
        [ExecuteAnywhere()]
        internal  string CategoryIconUrlFromType(int nIconType) {
            string sIconUrl = null;
            int VBSwitch1 = 0;

            VBSwitch1 = nIconType;
            if (VBSwitch1 == 1) {
                sIconUrl = StaticContentUrl("images/icon-bug.gif");
            } else if (VBSwitch1 == 2) {
                sIconUrl = StaticContentUrl("images/icon-feature.gif");
            } else if (VBSwitch1 == 3) {
                sIconUrl = StaticContentUrl("images/icon-inquiry.gif");
            } else if (VBSwitch1 == 4) {
                sIconUrl = StaticContentUrl("images/icon-scheduleitem.gif");
            } else if (VBSwitch1 == 5) {
                sIconUrl = StaticContentUrl("images/icon-bug-error.gif");
            } else if (VBSwitch1 == 6) {
                sIconUrl = StaticContentUrl("images/icon-wrench.gif");
            } else if (VBSwitch1 == 7) {
                sIconUrl = StaticContentUrl("images/icon-magnifier.gif");
            } else if (VBSwitch1 == 8) {
                sIconUrl = StaticContentUrl("images/icon-key.gif");
            } else if (VBSwitch1 == 9) {
                sIconUrl = StaticContentUrl("images/error.gif");
            } else {
                sIconUrl = null;
            }

            return sIconUrl;
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void CategoryIconImpl(int nIconType, int ixCategory, int ixAttachment, [Optional()]string sClass) {
            string sUrl = null;

            // The URL comes from CategoryIconUrl, which also receives the category and attachment
            // ids, not from CategoryIconUrlFromType. The src and title values are passed through
            // HtmlAttributeEncode. sClass is appended after the fixed catIcon class, and a null
            // sClass adds nothing.
            sUrl =  CategoryIconUrl(nIconType, ixCategory, ixAttachment);
            Response.Write("<img src=\"" + HtmlAttributeEncode(sUrl) + "\" " + "title=\"" + HtmlAttributeEncode(CategoryName(ixCategory)) + "\" " + "class=\"catIcon " + sClass + "\" height=\"16\" width=\"16\"/>");
        }
        
        [Picture()]
        internal  void CategoryIcon(int ixCategory, [Optional()]string sClass) {
            CCategory cat = null;

            // When the lookup gives null, the method writes no output at all. Otherwise the
            // category's own icon type and attachment icon id are handed to CategoryIconImpl along
            // with sClass.
            cat =  CCategory.GetCategory(ixCategory);
            if (cat != null) {
                CategoryIconImpl(cat.nIconType, cat.ixCategory, cat.ixAttachmentIcon, sClass);
            }
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void ActionButtonImg(string sCommand) {
            string img = "";

            // Commands are matched with ordinal, case-sensitive string equality, so "Close"
            // matches nothing. Several pairs share one image: edit and editClosed, resolve and
            // close, reactivate and reopen.
            string VBSwitch1 = sCommand;
            if (VBSwitch1 == "spam") {
                img = StaticContentUrl("images/ico-spam.gif");
            } else if (VBSwitch1 == "edit" || VBSwitch1 == "editClosed") {
                img = StaticContentUrl("images/Edit.gif");
            } else if (VBSwitch1 == "assign") {
                img = StaticContentUrl("images/ico-assign.gif");
            } else if (VBSwitch1 == "reply") {
                img = StaticContentUrl("images/ico-reply-sm.gif");
            } else if (VBSwitch1 == "forward") {
                img = StaticContentUrl("images/ico-forward-sm.gif");
            } else if (VBSwitch1 == "email") {
                img = StaticContentUrl("images/ico-email-sm.gif");
            } else if (VBSwitch1 == "resolve" || VBSwitch1 == "close") {
                img = StaticContentUrl("images/ico-resolve.gif");
            } else if (VBSwitch1 == "reactivate" || VBSwitch1 == "reopen") {
                img = StaticContentUrl("images/New.gif");
            }
            // An unmatched command leaves img as the empty string it started with, and this guard
            // then returns without writing anything.
            if (Len(img) == 0) {
                return;
            }
            Response.Write("<img src=\"" + img + "\" border=\"0\" />");
        }

        [ExecuteAnywhere()]
        [Picture()]
        internal  void DeleteIcon(string sURL) {
            // Only the URL is passed; DeleteIconJS fills the missing onclick, title and id itself,
            // with the title taken from FB_ICON_DELETE.
            DeleteIconJS(sURL);
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void UndeleteIcon(string sURL) {
            UndeleteIconJS(sURL);
        }

        [Picture(), ExecuteAnywhere()]
        internal  void DeleteIconJS(string sURL, [Optional()] string sJS, [Optional()] string sTitle, [Optional()] string sId) {
            if (null == sJS) {
                sJS = "";
            }
            if (null == sTitle) {
                sTitle = FB_ICON_DELETE;
            }
            if (null == sId) {
                sId = "";
            }

            Response.Write("<a href=\"" + sURL + "\" " + AttrIfNotBlank("onclick", sJS) + " " + AttrIfNotBlank("title", sTitle) + " " + AttrIfNotBlank("id", sId) + "><img src=\"" + StaticContentUrl("images/Delete.gif") + "\" width=\"13\" height=\"14\" border=\"0\" " + AttrIfNotBlank("alt", sTitle) + " /></a>");
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void UndeleteIconJS(string sURL, [Optional()] string sJS, [Optional()] string sTitle, [Optional()] string sId) {
            if (null == sJS) {
                sJS = "";
            }
            if (null == sTitle) {
                sTitle = FB_UNDELETE;
            }
            if (null == sId) {
                sId = "";
            }

            Response.Write("<a href=\"" + sURL + "\" " + AttrIfNotBlank("onclick", sJS) + " " + AttrIfNotBlank("title", sTitle) + " " + AttrIfNotBlank("id", sId) + "><img src=\"" + StaticContentUrl("images/Undelete.gif") + "\" width=\"13\" height=\"14\" border=\"0\" " + AttrIfNotBlank("alt", sTitle) + "/></a>");
        }
        
        [ExecuteAnywhere()]
        internal  string GetIconOnly(string sSrc, [Optional()] string sAlt, [Optional()] string sCSS, [Optional()] string sTitle) {
            string getIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = "";
            }
            if (null == sCSS) {
                sCSS = "";
            }
            if (null == sTitle) {
                sTitle = sAlt;
            }
            getIconOnlyRet = "<img src=\"" + sSrc + "\" width=\"13\" height=\"14\" border=\"0\" " + sIif(Len(sAlt) > 0, "alt=\"" + sAlt + "\"", "") + " " + sIif(sTitle != "", "title=\"" + sTitle + "\" ", "") + sIif(Len(sCSS) > 0, "style=\"" + sCSS + "\"", "") + " />";
            return getIconOnlyRet;
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void EditIcon(string sURL, [Optional()] string sProp) {
            if (null == sProp) {
                sProp = "";
            }
            Response.Write("<a href=\"" + sURL + "\" title=\"" + FB_ICON_EDIT + "\" " + sProp + ">" + GetIconOnly(StaticContentUrl("images/Edit.gif"), FB_ICON_EDIT) + "</a>");
        }
        
        [ExecuteAnywhere()]
        internal  string EditIconOnly([Optional()] string sAlt) {
            string editIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_ICON_EDIT;
            }
            editIconOnlyRet = GetIconOnly(StaticContentUrl("images/Edit.gif"), sAlt);
            return editIconOnlyRet;
        }
        
        [ExecuteAnywhere()]
        internal  string EditDisabledIconOnly([Optional()] string sTitle, [Optional()] string sAlt) {
            string editDisabledIconOnlyRet = null;
            if (null == sTitle) {
                sTitle = "";
            }
            if (null == sAlt) {
                sAlt = FB_ICON_EDIT;
            }

            if (sTitle != "") {
                editDisabledIconOnlyRet = GetIconOnly(StaticContentUrl("images/Edit_disabled.gif"), sAlt, "", sTitle);
            }
            else {
                editDisabledIconOnlyRet = GetIconOnly(StaticContentUrl("images/Edit_disabled.gif"), sAlt);
            }

            return editDisabledIconOnlyRet;
        }
        
        /// <summary>
        /// Each of the *IconOnly helpers below works like this one: a null alt becomes a fixed
        /// label field, and GetIconOnly is called with a fixed image path.
        /// </summary>
        internal  string NewIconOnly([Optional()] string sAlt) {
            string newIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_ICON_NEW;
            }
            newIconOnlyRet = GetIconOnly(StaticContentUrl("images/New.gif"), sAlt);
            return newIconOnlyRet;
        }
        
        internal  string DeleteIconOnly([Optional()] string sAlt) {
            string deleteIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_ICON_DELETE;
            }
            deleteIconOnlyRet = GetIconOnly(StaticContentUrl("images/Delete.gif"), sAlt);
            return deleteIconOnlyRet;
        }
        
        [ExecuteAnywhere()]
        internal  string UndeleteIconOnly([Optional()] string sAlt) {
            string undeleteIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_UNDELETE;
            }
            undeleteIconOnlyRet = GetIconOnly(StaticContentUrl("images/Undelete.gif"), sAlt);
            return undeleteIconOnlyRet;
        }
        
        internal  string DeleteDisabledIconOnly([Optional()] string sAlt) {
            string deleteDisabledIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_ICON_DELETE;
            }
            deleteDisabledIconOnlyRet = GetIconOnly(StaticContentUrl("images/DeleteDisabled.gif"), sAlt);
            return deleteDisabledIconOnlyRet;
        }
        
        internal  string ViewIconOnly([Optional()] string sAlt) {
            string viewIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_ICON_VIEW;
            }
            viewIconOnlyRet = GetIconOnly(StaticContentUrl("images/Topics.gif"), sAlt);
            return viewIconOnlyRet;
        }
        
        internal  string HistoryIconOnly([Optional()] string sAlt) {
            string historyIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_HISTORY;
            }
            historyIconOnlyRet = GetIconOnly(StaticContentUrl("images/hist.gif"), sAlt);
            return historyIconOnlyRet;
        }
        
        internal  string InfoIconOnly([Optional()] string sAlt) {
            string infoIconOnlyRet = null;
            if (null == sAlt) {
                sAlt = FB_INFO;
            }
            infoIconOnlyRet = GetIconOnly(StaticContentUrl("images/info.gif"), sAlt);
            return infoIconOnlyRet;
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void EditIconJS(string sURL, string sJS) {
            Response.Write("<a href=\"" + sURL + "\" " + "onclick=\"" + sJS + "\" " + "title=\"" + FB_ICON_EDIT + "\">" + GetIconOnly(StaticContentUrl("images/Edit.gif"), FB_ICON_EDIT) + "</a>");
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void ExpandIcon(string sUrl, string sJS, string sAlt) {
            Response.Write("<a href=\"" + sUrl + "\" " + "onclick=\"" + sJS + "\" " + "title=\"" + sAlt + "\">" + "<img src=\"" + StaticContentUrl("images/ico-expand.gif") + "\" border=\"0\" />" + "</a>");
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void NewIcon(string sURL) {
            // NewIcon and NewIconJS write the same anchor and image; the JS variant only adds the
            // onclick attribute.
            Response.Write("<a href=\"" + sURL + "\" " + "title=\"" + FB_ICON_NEW + "\">" + "<img src=\"" + StaticContentUrl("images/New.gif") + "\" " + "width=\"13\" height=\"14\" " + "border=\"0\" " + "alt=\"" + FB_ICON_NEW + "\" /></a>");
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void NewIconJS(string sURL, string sJS) {
            Response.Write("<a href=\"" + sURL + "\" " + "onclick=\"" + sJS + "\" " + "title=\"" + FB_ICON_NEW + "\">" + "<img src=\"" + StaticContentUrl("images/New.gif") + "\" " + "width=\"13\" height=\"14\" " + "border=\"0\" " + "alt=\"" + FB_ICON_NEW + "\" /></a>");
        }
        
        [Picture(), ExecuteAnywhere()]
        internal  void CopyIcon(string sURL, string sTitle) {
            // Both null and empty titles fall back to FB_ICON_COPY, and the result is used for the
            // anchor title and the image alt.
            if (sTitle == null || Len(sTitle) == 0) {
                sTitle = FB_ICON_COPY;
            }
            Response.Write("<a href=\"" + sURL + "\" " + "title=\"" + sTitle + "\">" + "<img src=\"" + StaticContentUrl("images/copy.gif") + "\" " + "width=\"13\" height=\"14\" " + "border=\"0\" " + "alt=\"" + sTitle + "\" /></a>");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void EmailIcon(string sEmailAddress) {
            // The address passes through UnicodeClean before it is placed in the mailto href. This
            // image is 14 by 11, not the 13 by 14 used by most action icons.
            Response.Write("<a href=\"mailto:" + UnicodeClean(sEmailAddress) + "\" " + "title=\"" + FB_ICON_EMAIL + "\">" + "<img src=\"" + StaticContentUrl("images/Email.gif") + "\" " + "width=\"14\" height=\"11\" " + "border=\"0\" " + "alt=\"" + FB_ICON_EMAIL + "\" /></a>");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal void AttachmentIcon(bool fDeleted) {
            // With fDeleted true, the style becomes "padding-right:10px;
            // filter:alpha(opacity=50);". With false, IIf yields null, which concatenates as
            // nothing and leaves only the padding.
            Response.Write("<img src=\"" + StaticContentUrl("images/attachment.gif") + "\" " + "alt=\"" + FB_ATTACHMENT + "\" " + "width=\"16\" height=\"16\" " + "align=\"left\" " + "border=\"0\" " + "style=\"padding-right:10px" + IIf(fDeleted, "; filter:alpha(opacity=50);", null) + "\" />");
        }
        
        internal void AttachmentIconWiki() {
            // Unlike AttachmentIcon, there is no deleted state here; layout comes from the
            // attachmentIconWiki class instead of inline padding and alignment.
            Response.Write("<img src=\"" + StaticContentUrl("images/attachment.gif") + "\" " + " alt=\"" + FB_ATTACHMENT + "\"" + " width=\"16\" " + " height=\"16\" " + " border=\"0\" " + " class=\"attachmentIconWiki\" " + "/>");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void PlusIcon([Optional()] string sId) {
            if (null == sId) {
                sId = "";
            }
            // PlusIcon and MinusIcon differ only in the flag passed. PlusMinusIcon repeats the
            // null check, so it can also be called directly without an id.
            PlusMinusIcon(true, sId);
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal void MinusIcon([Optional()] string sId) {
            if (null == sId) {
                sId = "";
            }
            PlusMinusIcon(false, sId);
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void PlusMinusIcon(bool fPlus, [Optional()] string sId) {
            if (null == sId) {
                sId = "";
            }
            // The flag chooses the file name, so true gives images/plus.gif and false gives
            // images/minus.gif. The alt text is FB_ICON_PLUS in both cases.
            Response.Write("<img src=\"" + StaticContentUrl("images/" + sIif(fPlus, "plus", "minus") + ".gif") + "\" class=\"smallicon\" alt=\"" + FB_ICON_PLUS + "\" " + AttrIfNotBlank("id", sId) + " />");
        }

        [ExecuteAnywhere()]
        [Picture()]
        internal  void RSSIcon(string sURL) {
            Response.Write("<a href=\"" + sURL + "\" " + "title=\"" + FB_RSS_TITLE + "\">" + "<img src=\"" + StaticContentUrl("images/rss.gif") + "\" " + "border=\"0\" height=\"16\" width=\"16\" alt=\"" + FB_RSS_TITLE + "\" />" + "</a>");
        }
        
        [Picture()]
        internal  void RSSSmallIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/rss.gif") + "\" border=\"0\" width=\"16\" height=\"16\" />");
        }
        
        [Picture()]
        internal  void RSSTextIcon(string sURL, string sTitle, [Optional()] string sProps) {
            if (null == sProps) {
                sProps = "";
            }
            Response.Write("<a href=\"" + sURL + "\" " + "title=\"" + sTitle + "\">" + "<img src=\"" + StaticContentUrl("images/rsstext.gif") + "\" " + "border=\"0\" width=\"36\" height=\"14\" alt=\"" + sTitle + "\" " + sProps + "/>" + "</a>");
        }
        
        [Picture()]
        internal  void AdminNotificationsIcon(int cNotifications) {
            // The count is converted with CStr and substituted into FB_NOTIFICATIONS_EXIST by
            // Swap1, so a count of 3 puts "3" into the tooltip text.
            Response.Write("<img class=\"admin_exclam\" src=\"" + StaticContentUrl("images/exclamation.gif") + "\" title=\"" + Swap1(FB_NOTIFICATIONS_EXIST, CStr(cNotifications)) + "\" />");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void CalendarIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/icon-cal.gif") + "\" border=\"0\" />");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void ClockIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/icon-clock.gif") + "\" border=\"0\" />");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void ArrowIcon(string sLeftRight) {
            // The argument becomes the file name prefix, so "right" gives images/rightArrow.gif.
            // Any other text forms a different path unchecked, and the two wrappers below pass
            // only lowercase "right" and "left".
            Response.Write("<img src=\"" + StaticContentUrl("images/" + sLeftRight + "Arrow.gif") + "\" border=\"0\" alt=\"\" width=\"16\" height=\"11\" />");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void RightArrowIcon() {
            ArrowIcon("right");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void LeftArrowIcon() {
            ArrowIcon("left");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void TreeRightIcon([Optional()] string sID) {
            if (null == sID) {
                sID = "";
            }
            // The id attribute is written only when sID is nonempty. Only the width is set, so the
            // height comes from the image itself.
            Response.Write("<img src=\"" + StaticContentUrl("images/t_r.gif") + "\" border=\"0\" width=\"9\" " + sIif(Len(sID) > 0, "id=\"" + sID + "\" ", "") + "/>");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void TreeDownIcon([Optional()] string sID) {
            if (null == sID) {
                sID = "";
            }
            Response.Write("<img src=\"" + StaticContentUrl("images/t_d.gif") + "\" border=\"0\" width=\"9\" " + sIif(Len(sID) > 0, "id=\"" + sID + "\" ", "") + "/>");
        }
        
        [ExecuteAnywhere()]
        [Picture()]
        internal  void OutlineIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/outline.gif") + "\" border=\"0\" width=\"16\" height=\"16\" />");
        }
        
        [Picture()]
        internal  void FlatIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/flat.gif") + "\" border=\"0\" width=\"16\" height=\"16\" />");
        }
        
        [Picture()]
        internal  void ColumnsSmallIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/columns.gif") + "\" border=\"0\" width=\"16\" height=\"16\" />");
        }
        
        [Picture()]
        internal  void DiskSmallIcon(bool fSaved) {
            // The flag picks between images/disk_saved.gif and images/disk_unsaved.gif.
            Response.Write("<img src=\"" + StaticContentUrl("images/disk_" + IIf(fSaved, "saved", "unsaved") + ".gif") + "\" border=\"0\" width=\"16\" height=\"16\" />");
        }
        
        internal void FavoriteIcon() {
            Response.Write("<img class=\"favoritesIcon\" src=\"" + StaticContentUrl("images/starFull.gif") + "\" border=\"0\" alt=\"" + FB_STARRED_TITLE + "\" />");
        }
        
        internal void DiscussTopicIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/discuss.gif") + "\" class=\"noBorder\">");
        }
        
        internal void WikiPageIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/wikiDoc.gif") + "\" class=\"noBorder\">");
        }
        
        internal void ReportIcon() {
            Response.Write("<img src=\"" + StaticContentUrl("images/report.gif") + "\" class=\"noBorder\">");
        }
        
        internal void StatementIcon(string sStatementToken) {
            // The token is URL-encoded with Server.UrlEncode before it goes into the statement.asp
            // query string, and target _blank opens the link in a new window.
            Response.Write("<a href=\"statement.asp?sStatementToken=" + Server.UrlEncode(sStatementToken) + "\" title=\"" + FB_PRINTABLE_STATEMENT + "\" target=\"_blank\">" + "<img src=\"" + StaticContentUrl("images/statement.gif") + "\" class=\"noBorder\" alt=\"" + FB_PRINTABLE_STATEMENT + "\">" + "</a>");
        }

        internal void icons_was() {
        }

        /// <summary>
        /// Must be paired with a later DlgEnd, which closes the table and tbody opened here. A null
        /// caption is not equal to "", so it still writes an empty caption paragraph; pass "" to
        /// leave the paragraph out.
        /// </summary>
        internal void DlgBegin(string sCaption) {
            Response.Write("\r\n" + "	");
            if (sCaption != "") {
                Response.Write("\r\n" + "		<p class=\"dlg\">" + sCaption + "</p>\r\n" + "	");
            }
            Response.Write("\r\n" + "	<table cellspacing=\"0\">\r\n" + "		<tbody>\r\n");
        }
        
        /// <summary>
        /// sWidth is inserted into a CSS width declaration, so it needs a unit or percentage, for
        /// example "400px" or "100%".
        /// </summary>
        internal void DlgBeginWithWidth(string sCaption, string sWidth) {
            Response.Write("\r\n" + "	");
            if (sCaption != "") {
                Response.Write("\r\n" + "		<p class=\"dlg\">" + sCaption + "</p>\r\n" + "	");
            }
            Response.Write("\r\n" + "	<table cellspacing=\"0\" style=\"width:" + sWidth + "\">\r\n" + "		<tbody>\r\n");
        }
        
        /// <summary>
        /// The caption paragraph is displayed inline with sHtmlWidget after it, followed by a
        /// spacing break. The widget is written only inside the caption branch, so an empty caption
        /// drops the widget as well.
        /// </summary>
        internal void DlgBeginWithWidgetAndWidth(string sCaption, string sWidth, string sHtmlWidget) {
            Response.Write("\r\n" + "	");
            if (sCaption != "") {
                Response.Write("\r\n" + "		<p class=\"dlg\" style=\"display:inline\">" + sCaption + "</p> &nbsp;" + sHtmlWidget + "\r\n" + "		<br style=\"margin-bottom:18px\" />\r\n" + "	");
            }
            Response.Write("\r\n" + "	<table cellspacing=\"0\" style=\"width:" + sWidth + "\">\r\n" + "		<tbody>\r\n");
        }
        
        internal void DlgEnd() {
            // Closes only the tbody and table from a DlgBegin variant. Any cells or rows still
            // open from DlgItemBegin must be closed before this call.
            Response.Write("\r\n" + "		</tbody>\r\n" + "	</table>\r\n");
        }
        
        [Picture()]
        internal void DlgItemBegin(string sLabel, [Optional()] string sId, [Optional()] string sWidth, [Optional()] string sRowStyle, [Optional()] bool? fError, [Optional()] string sClass) {
            if (null == sId) {
                sId = "";
            }
            if (null == sWidth) {
                sWidth = "";
            }
            if (null == sRowStyle) {
                sRowStyle = "";
            }
            // fError is nullable so that an omitted argument arrives as null. Setting it to false
            // here keeps fError.Value below from failing.
            if (null == fError) {
                fError = false;
            }
            if (null == sClass) {
                sClass = "";
            }
            Response.Write("<tr " + AttrIfNotBlank("id", sId) + " " + AttrIfNotBlank("style", sRowStyle) + " " + AttrIfNotBlank("class", sClass) + ">" + "<th class=\"dlg\" valign=\"top\">");
            // For IE6 the label is written unchanged. For other browsers each hyphen is followed
            // by ChrW(8203), so "e-mail" becomes "e-", that character, then "mail".
            if (IsIE6()) {
                Response.Write(sLabel);
            }
            else {
                Response.Write(Replace(sLabel, "-", "-" + ChrW(8203), null, null, null));
            }

            // A true fError adds the dlgItemError class to the cell. The width style is added only
            // when sWidth is nonempty, and the cell stays open after this write.
            Response.Write("</th>" + "<td class=\"dlg" + sIif(fError.Value, " dlgItemError", null) + "\" " + sIif(Len(sWidth) > 0, "style=\"width:" + sWidth + ";\"", "") + ">");
        }
        
        internal void DlgItemBeginWithWidth(string sLabel, string sWidth) {
            // Passes a null id and leaves the remaining arguments out; DlgItemBegin turns those
            // nulls into empty strings and false.
            DlgItemBegin(sLabel, null, sWidth);
        }
        
        internal void DlgItemBeginWithId(string sLabel, string sId, [Optional()] string sClass) {
            if (null == sClass) {
                sClass = "";
            }
            // default(bool?) is null, which DlgItemBegin turns into false, so this row is never
            // marked as an error.
            DlgItemBegin(sLabel, sId, null, null, default(bool?), sClass);
        }
  #endregion

    }
}
