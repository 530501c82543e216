/*
 * Renders HTML pieces of a case view straight to Response: a compact popup summary of a case, the
 * attachment list of a bug event, subscribe and unsubscribe links, action buttons, label and value
 * detail rows, mail headers and a status drop-down. Attachment rendering, whether as an XML reply
 * or inside an editable container, passes each attachment through ForEachBugEventAttachment to
 * ShowSingleBugEventAttachment. That method keeps a dictionary on this object so the attachment
 * warning for an email event is written only once. SubscribeLinkContent captures SubscribeLink
 * output as a string instead of writing it, and DlgListOfStatuses builds its options from the
 * record set that DlgListOfStatusesSource returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa {
    using DateTime = System.DateTime;
    partial class __Global:GlobalBase {

        #pragma warning disable 0169
        #pragma warning disable 0219
        /// <summary>
        /// Keys are bug event ids turned into strings; a key is present once the attachment warning
        /// for that event has been written, so later attachments of the same event skip it.
        /// </summary>
        private WasabiDictionary<bool> __ShowSingleBugEventAttachment_dictWarned;
        /// <summary>
        /// Set true when the dictionary is first created in ShowSingleBugEventAttachment; until
        /// then the dictionary field is null and must not be read.
        /// </summary>
        private bool __ShowSingleBugEventAttachment_dictWarned_inited;
        /// <summary>
        /// Display strings written into the markup below; FB_BY is a template that Swap1 fills with
        /// the author, and the others are written as they stand.
        /// </summary>
        public String FB_ALL_ACTIVE_STATUSES;
        public String FB_ALL_RESOLUTIONS;
        public String FB_BY;
        public String FB_DELETED;
        public String FB_LATEST_COMMENT;
        public String FB_NO_CHANGE;
        public String FB_SUBSCRIBE;
        public String FB_SUBSCRIBE_DISCUSSTOPIC;
        public String FB_SUBSCRIBE_PLURAL;
        public String FB_SUBSCRIBE_TERSE;
        public String FB_SUBSCRIBE_WIKIPAGE;
        public String FB_UNSUBSCRIBE;
        #pragma warning restore 0169
        #pragma warning restore 0219

        /// <summary>
        /// Writes the popup card for one case. The date shown starts as the case's last event date
        /// and is replaced by the date of its latest text event when that event loads. The author
        /// shown is then either the customer email or the name of the event's person.
        /// </summary>
        internal void IdPopupDetails(CBug cb) {
            String sBy = null;
            CBugEvent be = null;
            DateTime dtCreatedString = new DateTime();

            sBy = "";
            be = new CBugEvent();
            dtCreatedString = cb.GetLastEventDate();

            // If the latest text event cannot be loaded, sBy stays empty, so the "by" part is left
            // out and the last event date is shown.
            if(be.Load(cb.ixBugEventLatestText)) {
                dtCreatedString = be.dt;
                // Only an email event whose evt is 11 takes its author from the case's customer
                // email. Every other loaded event uses the person stored on the event.
                if(be.fEmail && be.evt == 11) {
                    sBy = UnicodeClean(ExtractEmail((cb.sCustomerEmail)));
                }
                else {
                    sBy = GetPersonName(be.ixPerson);
                }
            }
            Response.Write("<div style=\"width:100%; overflow:hidden;\">");
            Response.Write("<table cellspacing=\"0\" cellpadding=\"0\" class=\"caseIdPopupTitle\" width=\"425\"><tbody>");
            IdAndTitleMini(cb.ixBug, cb.sTitle, cb.c);
            ProjectAndAreaMini(cb.sProject, cb.sArea);
            Response.Write("</tbody></table>");
            Response.Write("<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\" width=\"425\"><tbody>");
            Response.Write("<tr><td class=\"bottomBorder\" colspan=\"2\"></td></tr>");
            StatusRowMini(cb.ixBug, cb.ixStatus, cb.fOpen);
            AssignedToRowMini(cb.ixPersonAssignedTo);
            CategoryRowMini(cb.ixCategory);
            FixForRowMini(cb.sFixFor, cb.dtFixFor);
            PriorityRowMini(cb.sPriority, cb.ixPriority);
            OtherCustomerCasesRowMini(cb.sCustomerEmail);
            Response.Write("<tr><td colspan=\"2\" class=\"description\">");
            Response.Write("<span class=\"editInstructions\">");
            // The author suffix is added only when sBy is non-empty, so an unknown author shows
            // just the "latest comment" label and the date.
            Response.Write((FB_LATEST_COMMENT + sIif(((Strings.Len(sBy) > 0)), (" " + Swap1(FB_BY, sBy)), "")));
            Response.Write("&nbsp;<span class=\"date\" dir=\"ltr\">");
            Response.Write(CTZsDateFromUTC(dtCreatedString));
            Response.Write("</span></span>");
            Response.Write("<div class=\"bugEventMini\">");
            Response.Write(UnicodeClean(cb.sLatestTextSummary));
            Response.Write("</div>");
            Response.Write("</td></tr>");
            Response.Write("<tr><td colspan=\"2\" class=\"emptyActionButtons\">");
            // The outline link needs both a case with children or ancestors and a normal user. In
            // every other case a fixed 12px spacer fills the cell so the row keeps its height.
            if(((cb.HasChildren) || (cb.HasAncestors)) && IsNormalUser()) {
                OutlineLink(cb.ixBug);
            }
            else {
                Response.Write("<div style=\"height:12px;overflow:hidden;\">&nbsp;</div>");
            }
            Response.Write("</td></tr>");
            Response.Write("</table></div>");
        }

        /// <summary>
        /// Answers a request with XML: the two ids as elements, then the attachment HTML of the
        /// event inside a CDATA section named sHTML.
        /// </summary>
        internal void BugEventAttachmentListAlaCarte(int ixBugEvent, String ixBug) {
            CBugEvent evCur = null;

            // A non-numeric ixBug returns before any XML is written, so the caller gets an empty
            // reply and not a partial one.
            if(!Information.IsNumeric(ixBug)) {
                return;
            }
            if(!Information.IsNumeric(ixBugEvent)) {
                return;
            }
            XMLElement("ixBugEvent", Conversion.CStr(ixBugEvent));
            XMLElement("ixBug", ixBug);
            XMLCDataStart("sHTML");
            evCur = new CBugEvent();
            // The result of Load is not checked here; ForEachBugEventAttachment is given the event
            // as it stands after the call.
            evCur.Load(Conversion.CLng(ixBugEvent));
            // The same callback is passed twice, so every attachment this enumeration reports is
            // drawn by ShowSingleBugEventAttachment.
            ForEachBugEventAttachment(evCur, new Sub<CBugEvent, int, String, bool>(this.ShowSingleBugEventAttachment), new Sub<CBugEvent, int, String, bool>(this.ShowSingleBugEventAttachment));
            XMLCDataStop("sHTML");
        }
        [Picture()]
        internal void ShowBugEventAttachments(CBugEvent ev) {
            // The container id is "AttachmentList_" followed by the event id, for example
            // AttachmentList_42, so each event's list has its own id.
            EditableTableContainerBegin(("AttachmentList_" + ev.ixBugEvent));
            ForEachBugEventAttachment(ev, new Sub<CBugEvent, int, String, bool>(this.ShowSingleBugEventAttachment), new Sub<CBugEvent, int, String, bool>(this.ShowSingleBugEventAttachment));
            EditableTableContainerEnd();
        }

        /// <summary>
        /// Writes one attachment as a paragraph. A live attachment gets either an inline image or a
        /// link with an icon, name and size, plus a delete icon. A deleted one gets an icon, its
        /// name and the deleted label, with no link.
        /// </summary>
        internal void ShowSingleBugEventAttachment(CBugEvent be, int ixAttachment, String sFileName, bool fDeleted) {
            bool fInline = false;


            // Lazy creation: the dictionary lives for this object, so the warn-once rule covers
            // all events rendered through it, not just one call.
            if(!__ShowSingleBugEventAttachment_dictWarned_inited) {
                __ShowSingleBugEventAttachment_dictWarned = new WasabiDictionary<bool>();
                __ShowSingleBugEventAttachment_dictWarned_inited = true;
            }
            fInline = InlineAttachment(sFileName);
            // Only attachments of email events get the warning and the renaming below; attachments
            // of other events keep their name and inline choice.
            if(be.fEmail) {
                // The warning comes before the first non-inline attachment of an email event.
                // Marking the event right after means a second or third attachment of the same
                // event gets no second warning.
                if(((!fInline) && (!__ShowSingleBugEventAttachment_dictWarned.Exists(Conversion.CStr(be.ixBugEvent))))) {
                    ShowAttachmentWarning();
                    __ShowSingleBugEventAttachment_dictWarned[Conversion.CStr(be.ixBugEvent)] = true;
                }
                // A non-empty name that fails TrustFromPublic is renamed with AppendUnsafe and
                // forced to a plain link, even if it would have shown inline. ExtensionAddedMsg
                // later gets this changed name.
                if((Strings.Len(sFileName) > 0) && !TrustFromPublic(sFileName)) {
                    sFileName = AppendUnsafe(sFileName);
                    fInline = false;
                }
            }
            Response.Write(" <p class=\"bugEvent\"> ");
            if(!fDeleted) {
                if(fInline) {
                    Response.Write("\r\n");
                    Response.Write("\t\t\t<span class=\"dropShadow\">\r\n");
                    // The inline form wraps an image in a link, and both point to the same
                    // download URL. The URL carries the event id, the attachment id, sTicket and
                    // the path-encoded file name.
                    Response.Write("\t\t\t\t<a href=\"default.asp?pg=pgDownload&amp;pgType=pgFile&amp;ixBugEvent=");
                    Response.Write(be.ixBugEvent);
                    Response.Write("&amp;ixAttachment=");
                    Response.Write(ixAttachment);
                    Response.Write("&amp;sTicket=");
                    Response.Write(sTicket);
                    Response.Write("&amp;sFileName=");
                    Response.Write(FBUrlPathEncode(sFileName));
                    Response.Write("\"\r\n");
                    Response.Write("\t\t\t\t\ttarget=\"altfilewindow\"  title=\"");
                    Response.Write(FB_CLICK_FOR_FULL);
                    Response.Write("\">\r\n");
                    Response.Write("\t\t\t\t\t<img src=\"default.asp?pg=pgDownload&amp;pgType=pgFile&amp;ixBugEvent=");
                    Response.Write(be.ixBugEvent);
                    Response.Write("&amp;ixAttachment=");
                    Response.Write(ixAttachment);
                    Response.Write("&amp;sTicket=");
                    Response.Write(sTicket);
                    Response.Write("&amp;sFileName=");
                    Response.Write(FBUrlPathEncode(sFileName));
                    Response.Write("\" \r\n");
                    Response.Write("\t\t\t\t\t\tborder=\"0\" inline=\"yes\" />\r\n");
                    Response.Write("\t\t\t\t</a>\r\n");
                    Response.Write("\t\t\t</span>\r\n");
                    Response.Write("\t\t\t");
                }
                else {
                    Response.Write("\r\n");
                    Response.Write("\t\t\t<a href=\"default.asp?pg=pgDownload&amp;pgType=pgFile&amp;ixBugEvent=");
                    Response.Write(be.ixBugEvent);
                    Response.Write("&amp;ixAttachment=");
                    Response.Write(ixAttachment);
                    Response.Write("&amp;sTicket=");
                    Response.Write(sTicket);
                    Response.Write("&amp;sFileName=");
                    Response.Write(FBUrlPathEncode(sFileName));
                    Response.Write("\" \r\n");
                    // The plain link opens in the named window altfilewindow. The size comes from
                    // GetFileSize for this event and attachment and is shown through
                    // ReadableBytes.
                    Response.Write("\t\t\ttarget=\"altfilewindow\">\r\n");
                    Response.Write("\t\t\t\t");
                    AttachmentIcon(false);
                    Response.Write("\r\n");
                    Response.Write("\t\t\t\t");
                    Response.Write(UnicodeClean(sFileName));
                    Response.Write(" (");
                    Response.Write(ReadableBytes(GetFileSize(sFileName, be.ixBugEvent, ixAttachment)));
                    Response.Write(")</a>\r\n");
                    Response.Write("\t\t\t");
                }
                // Outside the edit command the delete icon is wrapped in a span hidden with
                // display:none, so it is in the page but not shown. In edit mode it is written
                // unwrapped.
                if(!((sCommand == "edit"))) {
                    Response.Write("<span style=\"display:none;\" class=\"attachmentDeleteIcon\">");
                }
                // The link goes to pgDeleteFile for this event and attachment. The script form
                // comes from ShowDeleteAttachmentJS with the file name quoted for JavaScript, and
                // the element id is "att_" plus the attachment id.
                DeleteIconJS(("default.asp?pg=pgDeleteFile&amp;ixBugEvent=" + be.ixBugEvent +
                 "&amp;ixAttachment=" + ixAttachment), ShowDeleteAttachmentJS(ixAttachment, SingleQuoteForJavascript(sFileName), be.ixBug, SEARCH_TYPE_BUG, Conversion.CStr(be.ixBugEvent)), null, ("att_" + Conversion.CStr(ixAttachment)));
                if(!((sCommand == "edit"))) {
                    Response.Write(" </span> ");
                }
                ExtensionAddedMsg(sFileName);
            }
            else {
                Response.Write("\r\n\t\t");
                AttachmentIcon(true);
                Response.Write("\r\n\t\t");
                Response.Write(UnicodeClean(sFileName));
                Response.Write("&nbsp;<span class=\"bugWeeComment\">");
                Response.Write(FB_DELETED);
                Response.Write("</span>\r\n");
                Response.Write("\t");
            }
            Response.Write(" </p> ");
        }

        /// <summary>
        /// Turns a byte count into a KB or MB label, using decimal units of 1000. Zero gives "0 KB"
        /// and any other count below 1000, negatives included, gives "1 KB".
        /// </summary>
        internal string ReadableBytes(int i) {
            string sRet = null;
            if(i == 0) {
                sRet = "0 KB";
            }
            else {
                if(i < 0x3e8) {
                    sRet = "1 KB";
                }
                else {
                    // From 1000 to 999999 the count is divided by 1000 and rounded by CLng; for
                    // example 2345 gives 2.345 and then "2 KB". From 1000000 up the divisor is
                    // 1000000, so 2600000 gives "3 MB".
                    if(i < 0xf4240) {
                        sRet = Conversion.CStr(Conversion.CLng(i / 1000.0)) + " KB";
                    }
                    else {
                        sRet = Conversion.CStr(Conversion.CLng(i / 1000000.0)) + " MB";
                    }
                }
            }
            return sRet;
        }
        [Picture()]
        [ExecuteAnywhere()]
        internal void SubscribeLink(String sCommand, object ix, bool fBugs, [Optional() ] bool? fTerse) {
            if(!(fTerse.HasValue)) {
                fTerse = false;
            }
            SubscribeLink2(sCommand, ix, fBugs ? SubscriptionType.Bug : SubscriptionType.WikiPage, fTerse);
        }
        [Picture()]
        [ExecuteAnywhere()]
        internal void SubscribeLink2(String sCommand, object ix, SubscriptionType nSubType, [Optional() ] bool? fTerse, [Optional() ] int? ixDiscussGroup) {
            CPerson me = null;
            bool fSubscribe = false;
            String sURL = null;
            String sLinkText = null;

            if(!(fTerse.HasValue)) {
                fTerse = false;
            }
            if(!(ixDiscussGroup.HasValue)) {
                ixDiscussGroup = 0;
            }
            // Case subscriptions need a normal user, and every type needs some user. Either
            // failure writes nothing.
            if(((nSubType) == SubscriptionType.Bug) && !IsNormalUser()) {
                return;
            }
            if(!IsAnyUser()) {
                return;
            }
            // Nothing is written when QueryPageNew is true for the command, or when the SMTP
            // server is set to "NONE".
            if(!QueryPageNew(sCommand)) {
                if(g_config.sSMTPServer == "NONE") {
                    return;
                }
                me = GetMe();
                switch(nSubType) {
                    // Each type sets the label, asks the current person whether they are already
                    // subscribed, and builds the URL tail that both links append after their pre=
                    // parameter.
                    case SubscriptionType.DiscussTopic: {
                        sLinkText = FB_SUBSCRIBE_DISCUSSTOPIC;
                        fSubscribe = me.IsSubscribedToDiscussTopic(Conversion.CLng(ix));
                        sURL = ("&amp;pg=pgDiscussThread&amp;&amp;ixDiscussTopicParent=" + ix + "&amp;ixDiscussGroup=" +
                         ixDiscussGroup.Value);
                        break; }
                    case SubscriptionType.Bug: {
                        // BugCount receives ix as a string, and a count above 1 picks the plural
                        // label.
                        if((BugCount(Conversion.CStr(ix)) > 1)) {
                            sLinkText = FB_SUBSCRIBE_PLURAL;
                        }
                        else {
                            sLinkText = FB_SUBSCRIBE;
                        }
                        fSubscribe = me.IsSubscribedToBug(Conversion.CStr(ix));
                        sURL = ("&amp;pg=pgEditBug&amp;command=view&amp;ixBug=" + ix);
                        break; }
                    case SubscriptionType.WikiPage: {
                        sLinkText = FB_SUBSCRIBE_WIKIPAGE;
                        fSubscribe = me.IsSubscribedToWikiPage(Conversion.CLng(ix));
                        sURL = ("&amp;pg=pgWiki&amp;command=view&amp;ixWikiPage=" + ix);
                        break; }
                }
                // The terse label replaces the type label whenever fTerse is true. It does not
                // change the unsubscribe label.
                if(fTerse.Value) {
                    sLinkText = FB_SUBSCRIBE_TERSE;
                }
                Response.Write("<span id=\"containerSubscribe\" class=\"subscribe\">");
                Response.Write("<span id=\"unsubscribe\" style=\"");
                Response.Write((sIif(fSubscribe, "", "display:none")));
                Response.Write("\">");
                Response.Write(InsertPropURL(FB_UNSUBSCRIBE, ("default.asp?pre=preUnsubscribe" + sURL),
                 ("class='dotted' id='linkUnsubscribe' onclick='quickSubscription(this, false); return false;'")));
                Response.Write("</span>");
                Response.Write("<span id=\"subscribe\" style=\"");
                Response.Write((sIif(fSubscribe, "display:none", "")));
                Response.Write("\">");
                Response.Write(InsertPropURL(sLinkText, ("default.asp?pre=preSubscribe" + sURL), ("class='dotted' id='linkSubscribe' onclick='quickSubscription(this, true); return false;'"))
                    );
                Response.Write("</span>");
                // Only non-case types wrap the hidden state field in a form named formSubscribe.
                // For cases the field is written without a form of its own.
                if(!((nSubType) == SubscriptionType.Bug)) {
                    Response.Write("<form name=\"formSubscribe\" class=\"noBorder\">");
                }
                // The hidden field holds "1" when already subscribed and "0" otherwise, matching
                // which link was left visible.
                Response.Write(("<input type=\"hidden\" id=\"idSubscriptionState\" name=\"idSubscriptionState\" value=\"" +
                 (sIif(fSubscribe, "1", "0"))));
                Response.Write("\"/>");
                if(!((nSubType) == SubscriptionType.Bug)) {
                    Response.Write("</form>");
                }
                Response.Write("</span>");
            }
        }

        /// <summary>
        /// Returns the markup SubscribeLink would write, as a string, by running it through
        /// Response.PictureOf. The int ix is boxed to match SubscribeLink's object parameter.
        /// </summary>
        internal string SubscribeLinkContent(String sCommand, int ix, bool fBugs, [Optional] bool? fTerse) {
            string sRet = null;

            if(!(fTerse.HasValue)) {
                fTerse = false;
            }
            sRet = Response.PictureOf<String, object, bool, bool?>(new Sub<String, object, bool, bool?>(this.SubscribeLink), sCommand, ix, fBugs, fTerse);
            return sRet;
        }

        /// <summary>
        /// Writes one action link for the cases in sBugs. By default it opens pgEditBug with the
        /// given command, and ixBugEventLatest is added to the URL only when it is non-empty.
        /// </summary>
        internal void ActionButton(String sName, String sText, String sBugs, String ixBugEventLatest,
                                        String iOrdinal, bool bEnabled, bool bTabJS = true, string sClassAdditional = null) {

            String sURL = null;
            String sOnClick = null;

            if(null == sClassAdditional) {
                sClassAdditional = "";
            }
            sURL = ("default.asp?pg=pgEditBug&amp;ixBug=" + sBugs + "&amp;command=" + sName);
            if(Strings.Len(ixBugEventLatest) > 0) {
                sURL = (sURL + "&amp;ixBugEventLatest=" + ixBugEventLatest);
            }
            sOnClick = "return true;";
            // bTabJS true only hands the click to TabManager. When it is false the click first
            // calls clickReply with the case ids and the current person's id, and then does the
            // same tab change.
            if(bTabJS) {
                sOnClick = "return TabManager.clickChangeView(event, '" + sName + "');";
            }
            else {
                sOnClick = "clickReply('" + sBugs + "', " + GetPersonID() + " ); return TabManager.clickChangeView(event, '" + sName + "');";
            }
            // Name checks run in this order and the first substring match wins: "spam" and
            // "markviewed" point the link at their pre handlers and submit bugform. "setmilestone"
            // links to the edit command and cancels the click.
            if(Strings.InStr(sName, "spam") != 0) {
                sURL = ("default.asp?pre=preSpam&amp;ixBug=" + sBugs + "&amp;");
                sOnClick = "document.body.style.cursor='wait';document.bugform.pre.value='preSpam';document.bugform.submit();return false;";
            }
            else {
                if(Strings.InStr(sName, "markviewed") != 0) {
                    sURL = ("default.asp?pre=preMarkViewed&amp;ixBug=" + sBugs + "&amp;");
                    sOnClick = "document.body.style.cursor='wait';document.bugform.pre.value='preMarkViewed';document.bugform.submit();return false;";
                }
                else {
                    if(Strings.InStr(sName, "setmilestone") != 0) {
                        sURL = ("default.asp?pg=pgEditBug&amp;ixBug=" + sBugs + "&amp;command=edit");
                        sOnClick = "return false;";
                    }
                }
            }
            // An enabled button carries the real URL and click handler. A disabled one gets href
            // "#" and a click that does nothing, and keeps the real URL in hrefEnabled.
            if(bEnabled) {
                Response.Write("<a class=\"actionButton " + sClassAdditional + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   onclick=\"" + sOnClick + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   href=\"" + sURL + "\"");
                Response.Write("\r\n");
                // The element id is the command name followed by iOrdinal; for example "edit" and
                // "2" give id "edit2", so the same command can appear more than once on a page.
                Response.Write("\t\t   id=\"" + sName + iOrdinal + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   command=\"" + sName + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   onmouseover=\"setIxBugHref(this); window.status='" + sText + "';return true;\"");
                Response.Write("\r\n");
                Response.Write("\t\t   onmouseout=\"window.status='';return true;\" ");
                Response.Write("\r\n");
                Response.Write("\t\t   >" + sText + "</a>");
            }
            else {
                Response.Write("<a class=\"actionButtonDisabled " + sClassAdditional + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   href=\"#\" onclick=\"return false;\"");
                Response.Write("\r\n");
                Response.Write("\t\t   hrefEnabled=\"" + sURL + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   id=\"" + sName + iOrdinal + "\"");
                Response.Write("\r\n");
                Response.Write("\t\t   command=\"" + sName + "\" ");
                Response.Write("\r\n");
                Response.Write("\t\t   onmouseover=\"setIxBugHref(this); window.status='" + sText + "';return true;\"");
                Response.Write("\r\n");
                Response.Write("\t\t   onmouseout=\"window.status='';return true;\" ");
                Response.Write("\r\n");
                Response.Write("\t\t   >" + sText + "</a>");
            }
        }

        /// <summary>
        /// Opens a table row with a label cell and a value cell, and leaves the value cell open.
        /// BugDetailEndMini must be called after the value is written to close it.
        /// </summary>
        internal void BugDetailBegin(String sPosition, String sLabel, String sID, String sRowAttrs) {
            Response.Write("\r\n");
            Response.Write("\t<tr ");
            Response.Write(sRowAttrs);
            Response.Write(">\r\n");
            // sPosition is a class prefix: a value "x" gives the cells the classes "xLeft" and
            // "xRight". The label gets ":" appended and is tied to the control with id sID.
            Response.Write("\t\t<td class=\"");
            Response.Write(sPosition);
            Response.Write("Left\" valign=\"top\">\r\n");
            Response.Write("\t\t\t<label for=\"");
            Response.Write(sID);
            Response.Write("\" ><nobr>");
            Response.Write((sLabel + ":"));
            Response.Write("</nobr></label>\r\n");
            Response.Write("\t\t</td>\r\n");
            Response.Write("\t\t\r\n");
            Response.Write("\t\t<td class=\"");
            Response.Write(sPosition);
            Response.Write("Right\" valign=\"top\">\r\n");
        }

        internal void BugDetailEndMini() {
            Response.Write("\r\n");
            Response.Write("\t</td></tr>\r\n");
        }

        internal void BugDetailTextBegin() {
            Response.Write("<div class=\"bugDetail\">");
        }

        internal void BugDetailTextEnd() {
            Response.Write("</div>");
        }

        internal void BugDetailText(String s) {
            BugDetailTextWithHtml(s, "", true);
        }

        /// <summary>
        /// Writes text inside a bugDetail div, cleaned by UnicodeClean only when fUnicodeClean is
        /// true. sHTML follows it unchanged.
        /// </summary>
        internal void BugDetailTextWithHtml(String s, String sHTML, bool fUnicodeClean) {
            BugDetailTextBegin();
            // Empty text becomes &nbsp; so the div never comes out empty.
            if(Strings.Len(s) == 0) {
                Response.Write("&nbsp;");
            }
            else {
                Response.Write((sIif(fUnicodeClean, UnicodeClean(s), s)));
            }
            if(Strings.Len(sHTML) > 0) {
                Response.Write(sHTML);
            }
            BugDetailTextEnd();
        }
        [ExecuteAnywhere()]
        internal string FormatEmailForOutput(String sEmail) {
            // Three passes turn escaped quotes into plain ones and drop the bare ones. For example
            // "A \"B\"" becomes "A \\B\\", then A \\B\\, then A "B". Because the last pass maps
            // every double backslash to a quote, a double backslash already in the input turns
            // into a quote as well.
            return Strings.Replace(Strings.Replace(Strings.Replace(sEmail, "\\\"", "\\\\", null, null, null), "\"", "", null, null, null), "\\\\", "\"", null, null, null);
        }

        /// <summary>
        /// Empty header values are skipped entirely, so no empty name and value pair is written.
        /// </summary>
        internal void BugDetailMailHeader(String sName, String sValue) {
            if(Strings.Len(sValue) == 0) {
                return;
            }
            Response.Write("<div class=\"emailHeaderName\">");
            Response.Write(sName);
            Response.Write(":</div>");
            Response.Write("<div class=\"emailHeaderValue\">");
            Response.Write(UnicodeClean(FormatEmailForOutput(sValue)));
            Response.Write("</div>");
        }

        /// <summary>
        /// Returns the events that pass two tests in their original order. The first test applies
        /// only when fApplyLimit is true: the event must lie in the first or last half of cevLimit
        /// positions. The second test always applies: QueryEventViewable must allow the event.
        /// </summary>
        internal CBugEvent[] FilterVisibleEvents(CBug bug, CBugEvent[] rgev, int cevLimit, bool fApplyLimit) {
            System.Collections.ArrayList alstev = null;
            int iev = 0;
            CBugEvent ev = null;
            System.Collections.IEnumerator en = default(System.Collections.IEnumerator);
            bool fAddEvent = false;
            CBugEvent[] rgevRet = null;
            alstev = new System.Collections.ArrayList();
            iev = 0;
            en = ((System.Collections.IEnumerable)rgev).GetEnumerator();
            while(en.MoveNext()) {
                ev = (CBugEvent)en.Current;
                iev++;
                // Positions count from 1. With cevLimit 10 and 30 events, positions 1 to 5 and 26
                // to 30 pass. With an odd cevLimit of 5 the halves are 2.5, so positions 1, 2 and
                // 28 to 30 pass.
                fAddEvent = ((iev <= (cevLimit / 2.0)) || iev > (rgev.Length - (cevLimit / 2.0)));
                fAddEvent = ((fAddEvent || !fApplyLimit));
                fAddEvent = ((fAddEvent && QueryEventViewable(ev, bug)));
                if(fAddEvent) {
                    alstev.Add(ev);
                }
            }
            rgevRet = ObdaLor.Core.Arrays.ArrayFromICollectionCBugEvent(alstev);
            return rgevRet;
        }

        /// <summary>
        /// Normal users may see every event. Any other user gets what PublicUserWithTicketCanRead
        /// says for the event and case, and bug may be null when the caller leaves it out.
        /// </summary>
        internal bool QueryEventViewable(CBugEvent ev, [Optional] CBug bug) {
            bool fRet = false;

            if(IsNormalUser()) {
                fRet = true;
            }
            else {
                fRet = ev.PublicUserWithTicketCanRead(bug);
            }
            return fRet;
        }
        [ExecuteAnywhere()]
        internal void DlgListOfStatuses(int ixStatus, [Optional] String sWildcard, [Optional] bool? fNoChange,
         [Optional] bool? fResolvedOnly, [Optional] bool? fActiveOnly, [Optional] bool? fFilter,
         [Optional] String sClass, [Optional] int? pxWidth, [Optional] String sTabIndex, [Optional] bool? fIncludeDeleted) {

            RecordSet rs = null;
            String sRet = null;
            int iCount = 0;
            String sCategoryCurrent = null;
            bool fAllSameCategory = false;
            String sOpt = null;

            if(!(fNoChange.HasValue)) {
                fNoChange = false;
            }
            if(!(fResolvedOnly.HasValue)) {
                fResolvedOnly = false;
            }
            if(!(fActiveOnly.HasValue)) {
                fActiveOnly = false;
            }
            if(!(fFilter.HasValue)) {
                fFilter = false;
            }
            if(!(pxWidth.HasValue)) {
                pxWidth = -1;
            }
            if(null == sTabIndex) {
                sTabIndex = "";
            }
            if(!(fIncludeDeleted.HasValue)) {
                fIncludeDeleted = false;
            }
            rs = DlgListOfStatusesSource(fResolvedOnly.Value, fActiveOnly.Value, fIncludeDeleted);
            sRet = "";
            iCount = 0;
            sCategoryCurrent = null;
            // The flag starts true only when there is at least one row, and it stays true only
            // while every row has the same sStatus text as the first. An empty result therefore
            // never takes the single-option branch.
            fAllSameCategory = !rs.EOF;
            while(!rs.EOF) {
                if(sCategoryCurrent == null) {
                    sCategoryCurrent = (string)rs["sStatus"].Value;
                }
                else fAllSameCategory = fAllSameCategory && (string)rs["sStatus"].Value == sCategoryCurrent;
                // An option is marked selected when its ixStatus matches the one passed in; for
                // example ixStatus 3 selects the row whose ixStatus is 3.
                sRet = sRet + Swap3("<option %1 value=\"%2\">%3</option>", SelectedIfSame(Conversion.CStr(ixStatus), Conversion.CStr(((int)rs["ixStatus"].Value))), Conversion.CStr(((int)rs["ixStatus"].Value)), UnicodeClean(CategoryName((int)rs["ixCategory"].Value) + ": " + (string)rs["sStatus"].Value));
                iCount++;
                rs.MoveNext();
            }
            CloseRS(ref rs);
            // When all rows share one status text, the whole list becomes a single option with
            // value 0 showing that text. The count becomes 1, so the select is written disabled.
            if(fAllSameCategory) {
                sRet = Swap1("<option value=\"0\">%1</option>", sCategoryCurrent);
                iCount = 1;
            }
            else {
                sOpt = "";
                // Extra options go before the status rows in this order: no-change (value 0), the
                // wildcard (value -1) when sWildcard is non-empty, then the filter pair. Each adds
                // to the count.
                if(fNoChange.Value) {
                    sOpt = sOpt + Swap1("<option value=\"0\">-- %1 --</option>", FB_NO_CHANGE);
                    iCount++;
                }
                if(Strings.Len(sWildcard) > 0) {
                    sOpt = (sOpt + Swap1("<option value=\"-1\">-- %1 --</option>", sWildcard));
                    iCount++;
                }
                if(fFilter.Value) {
                    // The filter pair uses -2 for all active statuses and 0 for all resolutions.
                    // Passing ixStatus -2 or 0 therefore selects one of them.
                    sOpt = sOpt + Swap2("<option %1 value=\"-2\">-- %2 --</option>", SelectedIfSame(Conversion.CStr(ixStatus), Conversion.CStr(-2)), FB_ALL_ACTIVE_STATUSES);
                    sOpt = sOpt + Swap2("<option %1 value=\"0\">-- %2 --</option>", SelectedIfSame(Conversion.CStr(ixStatus), Conversion.CStr(0)), FB_ALL_RESOLUTIONS);
                    iCount = iCount + 2;
                }
                sRet = sOpt + sRet;
            }
            Response.Write("<select id=\"ixStatus\" onchange=\"statusChange(true);\" name=\"ixStatus\" table=\"Status\" size=\"1\" class=\"" + sClass + "\" fDeferDrop=\"1\" ");
            // A select with exactly one option is disabled. One real status plus no extras gives
            // this, while an empty list with no extras gives a count of 0 and stays enabled.
            if(iCount == 1) {
                Response.Write(" disabled=\"1\" ");
            }
            Response.Write(("" + sTabIndex + " "));
            // An explicit width is written only when pxWidth is 0 or more; the default -1 leaves
            // the width to the CSS class.
            if(pxWidth.Value > -1) {
                Response.Write("style=\"width:" + pxWidth.Value + "px\"");
            }
            Response.Write(">" + sRet + "</select><script>DLCL();</script>");
        }

        /// <summary>
        /// Builds the status query joined to its category and sorted by category deletion, order
        /// and id, then by status resolution, deletion, order and id. Each flag or positive
        /// ixCategory adds its own where clause.
        /// </summary>
        internal RecordSet DlgListOfStatusesSource(bool fResolvedOnly, bool fActiveOnly, [Optional] bool? fIncludeDeleted, [Optional] int? ixCategory) {
            ObdaLor.DrataRa.Database.Entity.CStatusQuery stq = null;
            RecordSet rs = null;

            if(!(fIncludeDeleted.HasValue)) {
                fIncludeDeleted = false;
            }
            if(!(ixCategory.HasValue)) {
                ixCategory = -1;
            }
            stq = new ObdaLor.DrataRa.Database.Entity.CStatusQuery();
            stq.AddInnerJoin("Category", "Category.ixCategory = Status.ixCategory");
            stq.AddSelect("Category.sCategory AS sCategory, Category.fDeleted AS CategoryfDeleted, Category.iOrder As CategoryiOrder");
            stq.AddOrderBy("Category.fDeleted, Category.iOrder, Category.ixCategory, Status.fResolved, Status.fDeleted, Status.iOrder, Status.ixStatus");
            // Only a category id above zero narrows the query. The default -1, or 0, leaves every
            // category in.
            if(ixCategory.Value > 0) {
                stq.AddWhere("Category.ixCategory = " + ixCategory.Value);
            }
            // Deleted categories and deleted statuses are left out unless fIncludeDeleted is true.
            // A missing value counts as false.
            if(!fIncludeDeleted.Value) {
                stq.AddWhere("Category.fDeleted = 0 AND Status.fDeleted = 0");
            }
            // fResolvedOnly and fActiveOnly each add their own clause on fResolved, so setting
            // both adds both clauses.
            if(fResolvedOnly) {
                stq.AddWhere("fResolved = 1");
            }
            if(fActiveOnly) {
                stq.AddWhere("fResolved = 0");
            }
            rs = stq.GetCommand().Execute();
            return rs;
        }
    }
}
