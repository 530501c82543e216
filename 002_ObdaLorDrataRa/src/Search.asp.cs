/*
 * Builds feed entries and small helper delegates for the __Global page code. Each nested class
 * keeps a __Global reference in __this, and some also keep a few extra values, all stored by its
 * __Create method. __Create then returns a Sub or Function bound to the private __Run, so __Create
 * has to run on an instance before that delegate is called. The feed classes walk record sets,
 * event lists or outlines and call __this.FeedEntry once per item. Each passes true as the first
 * argument when the request's "feed" value is "atom". The remaining classes are one-line
 * selectors, filters and lookups over fix-fors, ship dates and chart points, plus a notification
 * helper and the XML and HTML fragment builders.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using ObdaLor.DrataRa.Database;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web.UI;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    internal partial class __Global : GlobalBase
    {
        #region Lambda_RssForTagHistory_82

        internal partial class Lambda_RssForTagHistory_82
        {
            /// <summary>
            /// Writes one feed entry for each row of the tag history query for tag.ixTag. A second,
            /// single-row query supplies the dtLatest value that every entry receives.
            /// </summary>
            private void __Run()
            {
                CSelectQuery qbug = null;
                RecordSet rsBug = null;
                CSelectQuery qLatestTagEvent = null;
                RecordSet rsLatestTagEvent = null;

                DateTime dtLatest = default(DateTime);
                string sURL = null;
                string sTitle = null;
                string sAuthor = null;
                DateTime dtUpdated = default(DateTime);

                // This query without the extra flag yields the rows that are walked below, one
                // entry per row.
                qbug = __this.TagHistoryQuery(tag.ixTag);
                rsBug = qbug.GetCommand().Execute();


                // The same query called with true and capped to one row is read only for its date.
                // That date becomes dtLatest and is passed unchanged to every entry.
                qLatestTagEvent = __this.TagHistoryQuery(tag.ixTag, true);
                qLatestTagEvent.Limit = 1;
                rsLatestTagEvent = qLatestTagEvent.GetCommand().Execute();

                // When the capped query returns no row, dtLatest stays default(DateTime), which is
                // DateTime.MinValue.
                if (!rsLatestTagEvent.EOF)
                {
                    // The dtBug column wins, and dtWP is used only when dtBug is null. A wiki-only
                    // row therefore still yields a date.
                    dtLatest =
                        (rsLatestTagEvent["dtBug"].IsNull)
                            ? (DateTime) rsLatestTagEvent["dtWP"].Value
                            : (DateTime) rsLatestTagEvent["dtBug"].Value;
                }

                // The capped record set is closed before the loop because only dtLatest was needed
                // from it.
                __this.CloseRS(ref rsLatestTagEvent);

                while (!rsBug.EOF)
                {
                    // NullToZero turns a null ixBug into 0, so such a row falls to the wiki
                    // branch. A row with both ids above zero is reported as a case.
                    if (__this.NullToZero(rsBug["ixBug"]) > 0)
                    {
                        // With an ixBug of 42, the link is the URL prefix followed by
                        // "/default.asp?42".
                        sURL = __this.GetURLPrefix() + "/default.asp?" +
                               __this.HtmlAttributeEncode(Wasabi.Runtime.Conversion.CStr((int) rsBug["ixBug"].Value));
                        
                        // An fAdded value of 1 selects FB_ADDED_TAG_TO, and any other value
                        // selects FB_REMOVED_TAG_FROM.
                        string sAddRemove = (int) rsBug["fAdded"].Value == 1 ? (string) __this.FB_ADDED_TAG_TO : (string) __this.FB_REMOVED_TAG_FROM;
                        
                        // Swap2 gets the chosen text, the tag name in single quotes, and a case
                        // label such as FB_CASE + " 42: " followed by the cleaned case title.
                        sTitle = __this.Swap2(sAddRemove, "'" + tag.sTag + "'", __this.FB_CASE + (" " + __this.UnicodeClean(Wasabi.Runtime.Conversion.CStr((int)rsBug["ixBug"].Value))) + ": " + __this.UnicodeClean((string) rsBug["sBugTitle"].Value)); 
                        sAuthor = __this.UnicodeClean((string) rsBug["sNameBug"].Value);
                        dtUpdated = (DateTime) rsBug["dtBug"].Value;
                    }
                    else if (__this.NullToZero(rsBug["ixWikiPage"]) > 0)
                    {
                        // Wiki rows differ only by the "W" before the id, so ixWikiPage 7 gives
                        // "/default.asp?W7".
                        sURL = __this.GetURLPrefix() + "/default.asp?W" +
                               __this.HtmlAttributeEncode(Wasabi.Runtime.Conversion.CStr((int) rsBug["ixWikiPage"].Value));
                        string sAddRemove = (int) rsBug["fAdded"].Value == 1 ? (string) __this.FB_ADDED_TAG_TO : (string) __this.FB_REMOVED_TAG_FROM;
                        
                        // Wiki entries take their headline, author and date from the sWPHeadline,
                        // sNameWP and dtWP columns instead of the case columns.
                        sTitle = __this.Swap2(sAddRemove, "'" + tag.sTag + "'", (string)__this.FB_ARTICLE + ": " + __this.UnicodeClean((string) rsBug["sWPHeadline"].Value));
                        sAuthor = __this.UnicodeClean((string) rsBug["sNameWP"].Value);
                        dtUpdated = (DateTime) rsBug["dtWP"].Value;
                    }

                    // sTitle goes in both as the title and as the body text. The fixed string plus
                    // ixTag stands where the case feed passes its category, so all entries here
                    // share it. The three empty strings mean no attachment data.
                    __this.FeedEntry(__this.Request["feed"] == "atom", sTitle, sURL, sTitle, sAuthor,
                        "DrataRaTagHistoryRSS" + tag.ixTag, sURL, Dates.UTCNow(), dtUpdated, dtLatest, "", "", "");

                    // Without this advance the loop would never reach EOF.
                    rsBug.MoveNext();
                }

                // The main record set is closed only after every row has been written.
                __this.CloseRS(ref rsBug);
            }

            public Lambda_RssForTagHistory_82()
            {
            }
        }

        #endregion

        #region Lambda_RssForWikiPage_83

        /// <summary>
        /// Produces a parameterless delegate that writes the feed for the wiki page whose id is
        /// read from the request.
        /// </summary>
        internal class Lambda_RssForWikiPage_83
        {
            /// <summary>
            /// Set by __Create; __Run relies on it being assigned.
            /// </summary>
            private __Global __this;

            /// <summary>
            /// Stores the __Global reference and hands back a Sub bound to __Run. Calling that Sub
            /// before this method has run would leave __this null.
            /// </summary>
            internal Sub __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub(__Run);
            }

            private void __Run()
            {
                // IntRequest reads "ixWikiPage" from the request with null as its second argument,
                // and RssForWikiPageContents writes the entries for that id.
                __this.RssForWikiPageContents(__this.IntRequest("ixWikiPage", null));
            }

            /// <summary>
            /// The empty constructor leaves every field unset, so __Create is the only place they
            /// get values.
            /// </summary>
            public Lambda_RssForWikiPage_83()
            {
            }
        }

        #endregion

        #region Lambda_RssForBug_84

        /// <summary>
        /// Holds a case, its event list, a person object and attachment strings, and writes one
        /// feed entry per viewable event of that case.
        /// </summary>
        internal class Lambda_RssForBug_84
        {
            private __Global __this;

            /// <summary>
            /// Together with fReadAnyEvent, this gates all work in __Run; unless both are true
            /// nothing is written.
            /// </summary>
            private bool fLoaded;

            private bool fReadAnyEvent;

            /// <summary>
            /// The list whose Load, EOF, GetNextEvent and Unload calls drive the event loop.
            /// </summary>
            private CBugEventList evl;

            private CBug bug;

            /// <summary>
            /// These three strings are overwritten for each event, so their initial values passed
            /// to __Create are never written out.
            /// </summary>
            private string sFileUrl;

            private string sFileSize;

            private string sFileType;

            private CBugEvent ev;

            /// <summary>
            /// One CPerson object is reused; it is reloaded for the author of each viewable event.
            /// </summary>
            private CPerson person;

            /// <summary>
            /// Copies every argument into the matching field and returns a Sub bound to __Run. All
            /// ten must be supplied before the Sub is invoked.
            /// </summary>
            internal Sub __Create(__Global __this, bool fLoaded, bool fReadAnyEvent, CBugEventList evl, CBug bug,
                string sFileUrl, string sFileSize, string sFileType, CBugEvent ev, CPerson person)
            {
                this.__this = __this;
                this.fLoaded = fLoaded;
                this.fReadAnyEvent = fReadAnyEvent;
                this.evl = evl;
                this.bug = bug;
                this.sFileUrl = sFileUrl;
                this.sFileSize = sFileSize;
                this.sFileType = sFileType;
                this.ev = ev;
                this.person = person;
                return new Sub(__Run);
            }

            /// <summary>
            /// Loads the events of bug.ixBug, and for each one QueryEventViewable accepts it
            /// gathers attachment details and emits a feed entry.
            /// </summary>
            private void __Run()
            {
                CAttachmentList ftl = null;
                RecordSet rsftl = null;
                string sHeader = null;

                if (fLoaded)
                {
                    if (fReadAnyEvent)
                    {
                        // The true argument is passed through to Load unchanged, and bug.ixBug
                        // selects whose events are read.
                        evl.Load(bug.ixBug, true);

                        // GetNextEvent advances the list, so every event is consumed once,
                        // including ones that are then skipped.
                        while (!evl.EOF())
                        {
                            // The attachment strings are cleared per event so files from an
                            // earlier event never appear on a later one.
                            sFileUrl = "";
                            sFileSize = "";
                            sFileType = "";
                            ev = evl.GetNextEvent();

                            // Events failing QueryEventViewable produce no entry and no attachment
                            // lookup.
                            if (__this.QueryEventViewable(ev))
                            {
                                // person is loaded with ev.ixPerson so the author name and email
                                // match this event.
                                person.Load(ev.ixPerson);

                                // A fresh attachment list is made for each event and queried with
                                // ListNow for that event's id.
                                ftl = new CAttachmentList();

                                rsftl = ftl.ListNow(ev.ixBugEvent);

                                while (!rsftl.EOF)
                                {
                                    // Only rows whose fFileStatus is 0 or null count as
                                    // attachments; other status values are skipped.
                                    if (__this.NullToZero(rsftl["fFileStatus"]) == 0)
                                    {
                                        // Each attachment adds one line, ending in a line feed, to
                                        // each of the URL, size and type strings, so line k of all
                                        // three describes the same file; two files give two lines
                                        // in each. The ampersands are already escaped as &amp;
                                        // because the URL goes into markup.
                                        sFileUrl = sFileUrl + __this.GetURLPrefix() + 
                                            "/default.asp?pg=pgDownload&amp;pgType=pgFile&amp;ixBugEvent=" +
                                            ev.ixBugEvent + "&amp;ixAttachment=" + rsftl["ixAttachment"].Value + "&amp;sFileName=" +
                                            __this.FBUrlPathEncode((string) rsftl["sFilename"].Value) +
                                            Strings.vbLf;
                                        // GetFileSize receives the file name, event id and
                                        // attachment id, and its result is appended as the next
                                        // line of sFileSize.
                                        sFileSize = sFileSize +
                                               __this.GetFileSize((string) rsftl["sFilename"].Value,
                                                   (int) ev.ixBugEvent, (int) rsftl["ixAttachment"].Value) +
                                               Strings.vbLf;
                                        // GetMimeType works from the file name alone, and its
                                        // result becomes the next line of sFileType.
                                        sFileType = sFileType + __this.GetMimeType((string) rsftl["sFilename"].Value) +
                                               Strings.vbLf;
                                    }

                                    // Advances the attachment rows; without it this inner loop
                                    // would not end.
                                    rsftl.MoveNext();
                                }

                                // The attachment record set is closed before the entry is written,
                                // once per viewable event.
                                __this.CloseRS(ref rsftl);

                                // The header is computed from the event's type, external flag,
                                // people, status and verb, with false and null for the last two
                                // arguments.
                                sHeader = __this.BugEventHeaderContent(ev.evt, ev.fExternal, ev.ixPerson,
                                    ev.ixPersonAssignedTo, ev.sStatus, ev.sVerb, ev.ixBug, false, null);
                                // For case 42 the title reads FB_CASE + " 42: " plus the case
                                // title, and the link is prefix + "/?42". The body is the header,
                                // a CRLF, then the event text. The second link ends in "#" plus
                                // the event id, the dates are ev.dt and bug.dtOpened, and the
                                // three attachment strings close the call.
                                __this.FeedEntry(__this.Request["feed"] == "atom",
                                    __this.UnicodeClean(__this.FB_CASE + (String.Format(" {0}: {1}", bug.ixBug, bug.sTitle))),
                                    __this.GetURLPrefix() + "/?" +
                                    bug.ixBug,
                                    __this.UnicodeClean(
                                        sHeader + Strings.vbCrLf + ev.s),
                                    __this.UnicodeClean(__this.FormatEmailAddress(person.sFullName,
                                        __this.ExtractEmail(person.sEmail))),
                                    __this.FB_RSS_CATEGORY_PREFIX + bug.ixBug,
                                    __this.GetURLPrefix() + "/default.asp?pg=pgEditBug&amp;command=view&amp;ixBug=" +
                                    bug.ixBug + "&amp;=#" + ev.ixBugEvent, Dates.UTCNow(),
                                    ev.dt, bug.dtOpened, sFileUrl, sFileSize,
                                    sFileType);
                            }
                        }

                        // Unload runs once after every event has been read, and only on the path
                        // where Load ran.
                        evl.Unload();
                    }
                }
            }

            public Lambda_RssForBug_84()
            {
            }
        }

        #endregion

        #region Lambda_Lambda_RssForFilterOrSearch_85_86

        /// <summary>
        /// Turns a hits object into a list of integer ids and calls a given Sub&lt;int&gt; once per
        /// id, so one routine serves several kinds of hit.
        /// </summary>
        internal class Lambda_Lambda_RssForFilterOrSearch_85_86
        {
            private __Global __this;

            internal Sub<object, Sub<int>> __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub<object, Sub<int>>(__Run);
            }

            /// <summary>
            /// Does nothing when hits is null. Otherwise it asks the hits object, through a
            /// late-bound call, for its index list as a string, with int.MaxValue as the argument.
            /// </summary>
            private void __Run(object hits, Sub<int> fxnRssFor)
            {
                string[] rgixHits = null;
                string _sixCase = null;
                IEnumerator i1 = null;

                if (hits != null)
                {
                    // Dynamic.Invoke resolves GetIndexListAsString on the object at run time, so
                    // any object exposing that method returning a string will work. The result is
                    // split on commas.
                    rgixHits =
                        Strings.Split(
                            Dynamic.Invoke<string>("method", hits, "GetIndexListAsString", int.MaxValue), ",");
                    i1 = ((IEnumerable) rgixHits).GetEnumerator();

                    // For a list "12,15" the callback runs with 12 and then 15, in list order.
                    while (i1.MoveNext())
                    {
                        _sixCase = (string) i1.Current;
                        // Each piece must parse as an int, since int.Parse throws a
                        // FormatException otherwise.
                        fxnRssFor(int.Parse(_sixCase));
                    }
                }
            }

            public Lambda_Lambda_RssForFilterOrSearch_85_86()
            {
            }
        }

        #endregion

        #region Lambda_Lambda_RssForFilterOrSearch_85_87

        /// <summary>
        /// Wraps RssForWikiPageContents as a Sub&lt;int&gt; so wiki hits can be fed through the
        /// shared splitting routine.
        /// </summary>
        internal class Lambda_Lambda_RssForFilterOrSearch_85_87
        {
            private __Global __this;

            internal Sub<int> __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub<int>(__Run);
            }

            private void __Run(int ix)
            {
                __this.RssForWikiPageContents(ix);
            }

            public Lambda_Lambda_RssForFilterOrSearch_85_87()
            {
            }
        }

        #endregion

        #region Lambda_Lambda_RssForFilterOrSearch_85_88

        /// <summary>
        /// Wraps RssForDiscussContents as a Sub&lt;int&gt; so discussion hits can be fed through
        /// the shared splitting routine.
        /// </summary>
        internal class Lambda_Lambda_RssForFilterOrSearch_85_88
        {
            private __Global __this;

            internal Sub<int> __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub<int>(__Run);
            }

            private void __Run(int ix)
            {
                __this.RssForDiscussContents(ix);
            }

            public Lambda_Lambda_RssForFilterOrSearch_85_88()
            {
            }
        }

        #endregion

        #region Lambda_RssForFilterOrSearch_85

        /// <summary>
        /// Writes feed entries for a filter or search: first for wiki and discussion hits in
        /// rgHits, then one per case node in the outline.
        /// </summary>
        internal class Lambda_RssForFilterOrSearch_85
        {
            private __Global __this;

            /// <summary>
            /// When not null, it must have at least three elements, because indexes 1 and 2 are
            /// read. Index 0 is not used here.
            /// </summary>
            private object[] rgHits;

            private CBugOutline outline;

            internal Sub __Create(__Global __this, object[] rgHits, CBugOutline outline)
            {
                this.__this = __this;
                this.rgHits = rgHits;
                this.outline = outline;
                return new Sub(__Run);
            }

            /// <summary>
            /// Hit entries are all written before the outline is walked, so wiki and discussion
            /// items come first in the output.
            /// </summary>
            private void __Run()
            {
                Sub<object, Sub<int>> fxnECDCHits = null;
                CBugOutlineNode ben = null;
                Hashtable ht = null;
                string sDesc = null;
                string sDelta = null;

                if (rgHits != null)
                {
                    // One splitting delegate is shared by both hit groups; only the callback
                    // changes.
                    fxnECDCHits = new Lambda_Lambda_RssForFilterOrSearch_85_86().__Create(__this);

                    // Element 1 feeds wiki page entries and element 2 feeds discussion entries.
                    fxnECDCHits(rgHits[1], new Lambda_Lambda_RssForFilterOrSearch_85_87().__Create(__this));
                    fxnECDCHits(rgHits[2], new Lambda_Lambda_RssForFilterOrSearch_85_88().__Create(__this));
                }

                // Each outline node carries its case columns in a Hashtable named data, which the
                // code below reads by column name.
                while (outline.MoveNext())
                {
                    ben = (CBugOutlineNode) outline.Current;
                    ht = ben.data;

                    sDesc = "";
                     // For example, it gives project, a dash, area, a dash, FB_OPENED and the
                     // opened date, then a line break, the priority text and another line break. A
                     // null dtOpened goes through NullToInvalidDate before the date conversion.
                     sDesc =
                        sDesc + (__this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sProject"])) + " - " +
                        __this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sArea"])) + " - " + __this.FB_OPENED + " " +
                        __this.CTZsDateFromUTC((DateTime) Conversion.NullToInvalidDate(ht["dtOpened"])) + "<br />" +
                        __this.UnicodeClean(__this.PriorityDisplay(Wasabi.Runtime.Conversion.CLng(ht["ixPriority"]), Wasabi.Runtime.Conversion.CStr(ht["sPriority"]))) + "<br />");

                    // An fOpen of 0 shows the closed label in upper case with the status in
                    // brackets. Any other value shows the assigned-to person instead.
                    if (Wasabi.Runtime.Conversion.CLng(ht["fOpen"]) == 0)
                    {
                        sDesc = sDesc + Strings.UCase(__this.FB_CLOSED) + " (" + __this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sStatus"])) + ")";
                    }
                    else
                    {
                        // GetPersonRSSURL gets the assignee's id, phone, email and cleaned name,
                        // with null text turned blank, and Swap1 places the result into
                        // FB_ASSIGNED_TO_PERSON.
                        sDelta = __this.Swap1((string) __this.FB_ASSIGNED_TO_PERSON, (string) __this.GetPersonRSSURL(Wasabi.Runtime.Conversion.CLng(ht["ixPersonAssignedTo"]), Conversion.NullToBlank(ht["sPhoneAssignedTo"]), 
                            Conversion.NullToBlank(ht["sEmailAssignedTo"]), __this.UnicodeClean(Conversion.NullToBlank(ht["sPersonAssignedTo"]))));
                        sDesc = sDesc + sDelta;
                    }

                    // The status is added after a line break whether the case is open or closed.
                    sDesc = sDesc + "<br />" + __this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sStatus"]));
                    // The fix-for part is added unless fResolved is exactly 1, so null or other
                    // values also show it.
                    if (!(Wasabi.Runtime.Conversion.CLng(ht["fResolved"]) == 1))
                    {
                        sDesc = sDesc + " (" + __this.FB_FIX_FOR_LC + "&nbsp;" + __this.CTZFixForVersionFromUTC(__this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sFixFor"])), (DateTime) Conversion.NullToInvalidDate(ht["dtFixFor"])) + ")&nbsp;";
                    }
                    
                    // A null or zero original estimate shows FB_NO_ESTIMATE. Otherwise the
                    // remaining hours are shown, with anything at or below zero shown as
                    // SFromHours(0); for example, -2 remaining hours displays as zero.
                    if ((double) Wasabi.Runtime.Conversion.CDbl(Conversion.NullToZero(ht["hrsOrigEst"])) == 0d)
                    {
                        sDesc = sDesc + " " + (string) __this.FB_NO_ESTIMATE;
                    }
                    else
                    {
                        sDesc = sDesc + " " + (string) __this.FB_ESTIMATE + ": " +
                                __this.sIif(
                                    ((double) Wasabi.Runtime.Conversion.CDbl(Conversion.NullToZero(ht["hrsRemaining"])) > 0d),
                                    __this.SFromHours((double) Wasabi.Runtime.Conversion.CDbl(Conversion.NullToZero(ht["hrsRemaining"]))),
                                    __this.SFromHours(0d));
                    }

                    // sDelta is reused here. It now holds the assignee's email, which is added to
                    // the author only when non-empty.
                    sDelta = Conversion.NullToBlank(ht["sEmailAssignedTo"]);
                    if (Strings.Len(sDelta) > 0)
                    {
                        // The angle brackets are already escaped, since the author text goes into
                        // markup; an address shows as " &lt;address&gt;".
                        sDelta = " &lt;" + __this.ExtractEmail(sDelta) + "&gt;";
                    }

                    // The category comes from CategoryName of ixCategory. The anchor after "#" is
                    // ixBugEventLatest, and null dates for the last update and opening pass
                    // through NullToInvalidDate.
                    __this.FeedEntry(__this.Request["feed"] == "atom",
                        __this.UnicodeClean(__this.FB_CASE + " " +
                        (object) ht["ixBug"] + ": " + (object) ht["sTitle"]),
                        __this.GetURLPrefix() + "/?" +
                        (object) ht["ixBug"], sDesc,
                        __this.UnicodeClean(Wasabi.Runtime.Conversion.CStr(ht["sPersonAssignedTo"])) +
                        sDelta,
                        __this.CategoryName(Wasabi.Runtime.Conversion.CLng(ht["ixCategory"])),
                        __this.GetURLPrefix() + "/default.asp?pg=pgEditBug&amp;command=view&amp;ixBug=" +
                        (object) ht["ixBug"] +
                        "&amp;=#" + (object) ht["ixBugEventLatest"], Dates.UTCNow(),
                        (DateTime) Conversion.NullToInvalidDate(ht["dtLastUpdated"]),
                        
                        (DateTime) Conversion.NullToInvalidDate(ht["dtOpened"]), "", "", "");
                }
            }

            public Lambda_RssForFilterOrSearch_85()
            {
            }
        }

        #endregion

        #region Lambda_ShowProjectHomepage_89

        /// <summary>
        /// Produces a Sub that writes a headline link to the homepage of a given project.
        /// </summary>
        internal class Lambda_ShowProjectHomepage_89
        {
            private __Global __this;

            internal Sub<int, string> __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub<int, string>(__Run);
            }

            /// <summary>
            /// For project 5 named X it writes &lt;a
            /// href="default.asp?pg=pgProjectHomepage&amp;amp;ixProject=5"
            /// class="headline"&gt;X&lt;/a&gt;. The name passes through UnicodeClean first, and the
            /// id is written as a number.
            /// </summary>
            private void __Run(int ixProject, string sProject)
            {
                __this.Response.Write(@"<a href=""default.asp?pg=pgProjectHomepage&amp;ixProject=");
                __this.Response.Write(ixProject);
                __this.Response.Write(@""" class=""headline"">");
                __this.Response.Write(__this.UnicodeClean(sProject));
                __this.Response.Write(@"</a>");
            }

            public Lambda_ShowProjectHomepage_89()
            {
            }
        }

        #endregion

        #region Lambda_DetailGraphLegend_90

        /// <summary>
        /// Produces a Function that builds one legend item for the detail graph as two table cells.
        /// </summary>
        internal class Lambda_DetailGraphLegend_90
        {
            private __Global __this;

            internal Function<int, string, string> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<int, string, string>(__Run);
            }

            /// <summary>
            /// Although named sColor, the first parameter is an int handed to DetailGraphSquare
            /// through Response.PictureOf. The result fills the first cell, and sText fills the
            /// second, nowrap cell as given.
            /// </summary>
            private string __Run(int sColor, string sText)
            {
                string sResult = null;

                sResult =
                    Strings.FormatString(
                        @"<td>{0}</td><td nowrap="""">{1}</td>",
                        __this.Response.PictureOf<int>(__this.DetailGraphSquare, sColor), sText);
                return sResult;
            }

            public Lambda_DetailGraphLegend_90()
            {
            }
        }

        #endregion

        #region Lambda_AllSimsCache_92

        /// <summary>
        /// Produces a Function that converts a string to an int with CLng.
        /// </summary>
        internal class Lambda_AllSimsCache_92
        {
            private __Global __this;

            internal Function<string, int> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<string, int>(__Run);
            }

            private int __Run(string s)
            {
                return Wasabi.Runtime.Conversion.CLng(s);
            }

            public Lambda_AllSimsCache_92()
            {
            }
        }

        #endregion

        #region Lambda_ProjectFixForExecutionOrder_93

        /// <summary>
        /// Produces a predicate that selects the fix-fors of one project.
        /// </summary>
        internal class Lambda_ProjectFixForExecutionOrder_93
        {
            private __Global __this;

            private int ixProject;

            internal Function<CFixFor, bool> __Create(__Global __this, int ixProject)
            {
                this.__this = __this;
                this.ixProject = ixProject;
                return new Function<CFixFor, bool>(__Run);
            }

            /// <summary>
            /// True only when the fix-for's ixProject equals the ixProject captured by __Create.
            /// </summary>
            private bool __Run(CFixFor ff)
            {
                return ff.ixProject == ixProject;
            }

            public Lambda_ProjectFixForExecutionOrder_93()
            {
            }
        }

        #endregion

        #region Lambda_TopoSortByDependencies_94

        /// <summary>
        /// Produces a Sub that records a notification about inconsistent dependencies, carrying the
        /// given message as its detail.
        /// </summary>
        internal class Lambda_TopoSortByDependencies_94
        {
            private __Global __this;

            internal Sub<string> __Create(__Global __this)
            {
                this.__this = __this;
                return new Sub<string>(__Run);
            }

            private void __Run(string sMessage)
            {
                CNotification ncn = null;

                ncn = new CNotification();
                // The fixed text, sMessage and an empty third value are handed to a fresh
                // CNotification.
                ncn.AddNotification("EBS found an inconsistent state in your Milestone dependencies. Please contact ObdaLor to report the error.", sMessage, "");
            }

            public Lambda_TopoSortByDependencies_94()
            {
            }
        }

        #endregion

        #region Lambda_TopoSortByDependencies_95

        /// <summary>
        /// Produces a key selector that maps a fix-for to its ixFixFor.
        /// </summary>
        internal class Lambda_TopoSortByDependencies_95
        {
            private __Global __this;

            internal Function<CFixFor, int> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CFixFor, int>(__Run);
            }

            private int __Run(CFixFor ff)
            {
                return ff.ixFixFor;
            }

            public Lambda_TopoSortByDependencies_95()
            {
            }
        }

        #endregion

        #region Lambda_TopoSortByDependencies_96

        /// <summary>
        /// Produces a test for whether dictff holds an entry for a given id.
        /// </summary>
        internal class Lambda_TopoSortByDependencies_96
        {
            private __Global __this;

            private WasabiDictionary<CFixFor> dictff;

            internal Function<int, bool> __Create(__Global __this, WasabiDictionary<CFixFor> dictff)
            {
                this.__this = __this;
                this.dictff = dictff;
                return new Function<int, bool>(__Run);
            }

            private bool __Run(int ix)
            {
                // Keys are the decimal string form of the id, so 12 is looked up as "12".
                return dictff.Exists(Wasabi.Runtime.Conversion.CStr(ix));
            }

            public Lambda_TopoSortByDependencies_96()
            {
            }
        }

        #endregion

        #region Lambda_TopoSortByDependencies_97

        /// <summary>
        /// Produces a lookup that returns the dictff entry for an id, using the same string key
        /// form as the existence test.
        /// </summary>
        internal class Lambda_TopoSortByDependencies_97
        {
            private __Global __this;

            private WasabiDictionary<CFixFor> dictff;

            internal Function<int, CFixFor> __Create(__Global __this, WasabiDictionary<CFixFor> dictff)
            {
                this.__this = __this;
                this.dictff = dictff;
                return new Function<int, CFixFor>(__Run);
            }

            private CFixFor __Run(int ix)
            {
                return dictff[Wasabi.Runtime.Conversion.CStr(ix)];
            }

            public Lambda_TopoSortByDependencies_97()
            {
            }
        }

        #endregion

        #region Lambda_GetDictPastPoints_98

        /// <summary>
        /// Produces a step function that appends one ship date's values to four point lists and
        /// returns whether a non-zero high estimate has been seen.
        /// </summary>
        internal class Lambda_GetDictPastPoints_98
        {
            private __Global __this;

            /// <summary>
            /// When its value is true, points are withheld until a ship date with hrsHigh above
            /// zero appears. It must hold a value, since .Value throws on null.
            /// </summary>
            private bool? fCheckNonZeroBurnDown;

            private Function<CShipDate, double> fxGetLow;

            private Function<CShipDate, double> fxGetMid;

            private Function<CShipDate, double> fxGetHigh;

            /// <summary>
            /// May be null, and then the official list is left untouched.
            /// </summary>
            private Function<CShipDate, double> fxGetOfficial;

            /// <summary>
            /// Stores the flag and the four value selectors, then returns a Function bound to
            /// __Run.
            /// </summary>
            internal Function<CShipDate, ArrayList, ArrayList, ArrayList, ArrayList, bool, bool> __Create(__Global __this
                , bool? fCheckNonZeroBurnDown, Function<CShipDate, double> fxGetLow, Function<CShipDate, double> fxGetMid,
                Function<CShipDate, double> fxGetHigh, Function<CShipDate, double> fxGetOfficial)
            {
                this.__this = __this;
                this.fCheckNonZeroBurnDown = fCheckNonZeroBurnDown;
                this.fxGetLow = fxGetLow;
                this.fxGetMid = fxGetMid;
                this.fxGetHigh = fxGetHigh;
                this.fxGetOfficial = fxGetOfficial;
                return
                    new
                        Function<CShipDate, ArrayList, ArrayList, ArrayList, ArrayList, bool, bool>(__Run);
            }

            /// <summary>
            /// The flag returned by one call is meant to be passed in as fFoundFirstNonZeroInit on
            /// the next. With checking on and hrsHigh values 0, 0, 5, 0, the first two calls add
            /// nothing and return false, and the last two add points and return true.
            /// </summary>
            private bool __Run(CShipDate sd, ArrayList listptLow, ArrayList listptMid, ArrayList listptHigh,
                ArrayList listptOfficial, bool fFoundFirstNonZeroInit)
            {
                bool functionReturnValue = false;
                double msSinceEpoch = 0d;
                bool fFoundFirstNonZero = false;

                fFoundFirstNonZero = fFoundFirstNonZeroInit;

                // Once the flag is true it stays true, because nothing here sets it back to false.
                if (sd.hrsHigh > 0.0d)
                {
                    fFoundFirstNonZero = true;
                }

                if (!fCheckNonZeroBurnDown.Value || fFoundFirstNonZero)
                {
                    // The same x value is used for all four lists, so the points at one index
                    // share a time.
                    msSinceEpoch = __this.CTZmsSinceEpochFromUTC(sd.dtCalc);

                    listptLow.Add(new CPoint(msSinceEpoch, fxGetLow(sd)));

                    listptMid.Add(new CPoint(msSinceEpoch, fxGetMid(sd)));

                    listptHigh.Add(new CPoint(msSinceEpoch, fxGetHigh(sd)));

                    if (fxGetOfficial != null)
                    {
                        // An invalid dtOfficial adds null instead of a point, which keeps the
                        // official list the same length as the others.
                        listptOfficial.Add(
                            ((sd.dtOfficial == Information.vbInvalidDate)
                                ? null
                                : new CPoint(
                                    msSinceEpoch, fxGetOfficial(sd))));
                    }
                }

                functionReturnValue = fFoundFirstNonZero;
                return functionReturnValue;
            }

            public Lambda_GetDictPastPoints_98()
            {
            }
        }

        #endregion

        #region Lambda_StretchXValBounds_99

        /// <summary>
        /// Produces a selector returning a point's x coordinate.
        /// </summary>
        internal class Lambda_StretchXValBounds_99
        {
            private __Global __this;

            internal Function<CPoint, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CPoint, double>(__Run);
            }

            private double __Run(CPoint pt)
            {
                double functionReturnValue = 0d;
                functionReturnValue = pt.x;
                return functionReturnValue;
            }

            public Lambda_StretchXValBounds_99()
            {
            }
        }

        #endregion

        #region Lambda_StretchYValBounds_100

        /// <summary>
        /// Produces a selector returning a point's y coordinate.
        /// </summary>
        internal class Lambda_StretchYValBounds_100
        {
            private __Global __this;

            internal Function<CPoint, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CPoint, double>(__Run);
            }

            private double __Run(CPoint pt)
            {
                double functionReturnValue = 0d;
                functionReturnValue = pt.y;
                return functionReturnValue;
            }

            public Lambda_StretchYValBounds_100()
            {
            }
        }

        #endregion

        #region Lambda_URLPastShipDatesGraph_101

        /// <summary>
        /// Produces a selector that turns a ship date's dtLow into milliseconds since the epoch
        /// through CTZmsSinceEpochFromUTC.
        /// </summary>
        internal class Lambda_URLPastShipDatesGraph_101
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate oSD)
            {
                double functionReturnValue = 0d;
                functionReturnValue = (double) __this.CTZmsSinceEpochFromUTC(oSD.dtLow);
                return functionReturnValue;
            }

            public Lambda_URLPastShipDatesGraph_101()
            {
            }
        }

        #endregion

        #region Lambda_URLPastShipDatesGraph_102

        /// <summary>
        /// Same conversion as the dtLow selector, applied to dtMid.
        /// </summary>
        internal class Lambda_URLPastShipDatesGraph_102
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate oSD)
            {
                double functionReturnValue = 0d;
                functionReturnValue = (double) __this.CTZmsSinceEpochFromUTC(oSD.dtMid);
                return functionReturnValue;
            }

            public Lambda_URLPastShipDatesGraph_102()
            {
            }
        }

        #endregion

        #region Lambda_URLPastShipDatesGraph_103

        /// <summary>
        /// Same conversion as the dtLow selector, applied to dtHigh.
        /// </summary>
        internal class Lambda_URLPastShipDatesGraph_103
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate oSD)
            {
                double functionReturnValue = 0d;
                functionReturnValue = (double) __this.CTZmsSinceEpochFromUTC(oSD.dtHigh);
                return functionReturnValue;
            }

            public Lambda_URLPastShipDatesGraph_103()
            {
            }
        }

        #endregion

        #region Lambda_URLPastShipDatesGraph_104

        /// <summary>
        /// Same conversion applied to dtOfficial. An invalid date is converted as given, because
        /// this selector does not check for it.
        /// </summary>
        internal class Lambda_URLPastShipDatesGraph_104
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate oSD)
            {
                double functionReturnValue = 0d;
                functionReturnValue = (double) __this.CTZmsSinceEpochFromUTC(oSD.dtOfficial);
                return functionReturnValue;
            }

            public Lambda_URLPastShipDatesGraph_104()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownChart_105

        /// <summary>
        /// Produces a selector returning a ship date's hrsLow.
        /// </summary>
        internal class Lambda_URLBurnDownChart_105
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsLow;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownChart_105()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownChart_106

        /// <summary>
        /// Produces a selector returning a ship date's hrsMid.
        /// </summary>
        internal class Lambda_URLBurnDownChart_106
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsMid;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownChart_106()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownChart_107

        /// <summary>
        /// Produces a selector returning a ship date's hrsHigh.
        /// </summary>
        internal class Lambda_URLBurnDownChart_107
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsHigh;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownChart_107()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownThisChart_108

        /// <summary>
        /// Produces a selector returning hrsLowThis, the companion of the hrsLow selector.
        /// </summary>
        internal class Lambda_URLBurnDownThisChart_108
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsLowThis;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownThisChart_108()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownThisChart_109

        /// <summary>
        /// Produces a selector returning hrsMidThis.
        /// </summary>
        internal class Lambda_URLBurnDownThisChart_109
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsMidThis;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownThisChart_109()
            {
            }
        }

        #endregion

        #region Lambda_URLBurnDownThisChart_110

        /// <summary>
        /// Produces a selector returning hrsHighThis.
        /// </summary>
        internal class Lambda_URLBurnDownThisChart_110
        {
            private __Global __this;

            internal Function<CShipDate, double> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<CShipDate, double>(__Run);
            }

            private double __Run(CShipDate sd)
            {
                double functionReturnValue = 0d;
                functionReturnValue = sd.hrsHighThis;
                return functionReturnValue;
            }

            public Lambda_URLBurnDownThisChart_110()
            {
            }
        }

        #endregion

        #region Lambda_XMLLabelAxis_111

        /// <summary>
        /// Produces a Function that wraps a label in a str element, so "Q1" becomes &lt;str&gt;
        /// followed by XMLCData("Q1") and &lt;/str&gt;.
        /// </summary>
        internal class Lambda_XMLLabelAxis_111
        {
            private __Global __this;

            internal Function<string, string> __Create(__Global __this)
            {
                this.__this = __this;
                return new Function<string, string>(__Run);
            }

            private string __Run(string s)
            {
                return @"<str>" + (__this.XMLCData(s)) + @"</str>";
            }

            public Lambda_XMLLabelAxis_111()
            {
            }
        }

        #endregion

        #region Lambda_XMLLabelAxis_112

        internal partial class Lambda_XMLLabelAxis_112
        {
            /// <summary>
            /// Holds the __Global reference, like the other nested classes.
            /// </summary>
            private __Global __this;

            /// <summary>
            /// A string-to-string function of the same shape as the str-wrapping delegate above.
            /// </summary>
            private Function<string, string> fxcdatastr;
        }

        #endregion
    }
}
