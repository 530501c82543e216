/*
 * Registers the DrataRa table definitions on this CSchema: LoadTables creates each table with
 * AddTable, then adds columns, a primary key and indexes by calling methods on the CTable that
 * AddTable returns, until the next AddTable replaces it. The fTablesLoaded flag guards the whole
 * block, so table registration runs once per instance unless it fails. Column calls pass a name, a
 * length for text and binary types, a flag, a default written as SQL text, a name string and a
 * description. Index calls pass their column lists as single comma-separated strings. The Person
 * email length is the one value read at run time, from __Global.__Current.
 */
namespace ObdaLor.DrataRa {
    internal partial class CSchema {
        /// <summary>
        /// LoadTables returns nothing and works only by side effect on this schema. A second call
        /// skips the block and sets the flag to true again. If any Add call throws, control leaves
        /// before the flag is set, so the flag stays false and a later call starts again from the
        /// Setting table.
        /// </summary>
        internal void LoadTables() {
            if (!fTablesLoaded) {
                // tbl holds the CTable that AddTable most recently returned. Each Add call below
                // applies to that table until the next AddTable reassigns tbl, so moving a column
                // line past the next AddTable would attach that column to a different table
                // without any error.
                CTable tbl;

                // AddTable takes the table name, a second name string and a description. The
                // second string is PopulateSetting here and is empty for many tables. Because both
                // names are plain strings, the compiler checks neither of them against any member,
                // so a misspelled name still compiles.
                tbl = AddTable("Setting", "PopulateSetting", "The Setting table contains key-value pairs for DrataRa site settings.");
                // AddPrimaryKey takes only a column name. Most tables use ix followed by the table
                // name, as ixSetting does here, but some do not: TitleWordWord uses ixWord,
                // TimeInterval uses ixInterval and License uses ixLicenseSpid.
                tbl.AddPrimaryKey("ixSetting");
                tbl.AddVarchar("sKey", 64, true, "''", "", "The site setting's name.");
                tbl.AddVarchar("sValue", 255, true, "''", "", "The site setting's value.");
                // An index takes its name, the indexed columns as one string and a description.
                // IX_sKey covers looking up a setting by its sKey name. Index names are not unique
                // across tables: IX_IxBug appears on both Prediction and Scout, and IX_Person on
                // both BugEvent and SearchLog.
                tbl.AddIndex("IX_sKey", "sKey", "");

                // ACL passes an empty name string at table level. The name PopulateACL is attached
                // instead to its ixPerson column on the next lines, which shows that the fourth
                // argument of a column call can carry a name just as AddTable's second argument
                // does.
                tbl = AddTable("ACL", "", "The ACL table maps users to groups and indicates their permissions.");
                tbl.AddPrimaryKey("ixACL");
                tbl.AddInt("ixPerson", true, "0", "PopulateACL", "Foreign key to the Person table. The special value -1 is used for \"all users\"");
                tbl.AddInt("ixPermissionGroup", true, "0", "", "Foreign key to the PermissionGroup table");
                tbl.AddInt("ixDiscussGroup", true, "0", "", "Foreign key to the DiscussGroup table");
                tbl.AddInt("ixWiki", true, "0", "", "Foreign key to the Wiki table");
                tbl.AddInt("ixProject", true, "0", "", "Foreign key to the Project table");
                tbl.AddInt("iPermission", true, "0", "", "Permissions level of the indicated user on the indicated group: 0=none, 1=read-only, 2=read/write, 3=admin.");
                // Each of the five ACL indexes puts one foreign key first and iPermission second.
                // A lookup such as ixProject = 5 with iPermission at least 2 can therefore seek to
                // project 5 and then read a range of permission values within it. A new foreign
                // key column added here would get no index of this shape unless one is added with
                // it.
                tbl.AddIndex("ACLixPersoniPermission", "ixPerson, iPermission", "");
                tbl.AddIndex("ACLixPermissionGroupiPermission", "ixPermissionGroup, iPermission", "");
                tbl.AddIndex("ACLixProjectiPermission", "ixProject, iPermission", "");
                tbl.AddIndex("ACLixWikiiPermission", "ixWiki, iPermission", "");
                tbl.AddIndex("ACLixDiscussGroupiPermission", "ixDiscussGroup, iPermission", "");

                // TitleWord, WikiTitleWord and TitleWordWord form a word index for titles.
                // TitleWordWord stores each word under ixWord, and the other two tables map that
                // ixWord to a bug or to a wiki page. TitleWord is registered before TitleWordWord,
                // which shows that registration order here does not follow the order in which
                // tables refer to each other. ACL, for example, comes long before Person.
                tbl = AddTable("TitleWord", "StartBackfillTitleWords", "Auxiliary title word index");
                tbl.AddPrimaryKey("ixTitleWord");
                tbl.AddInt("ixBug", true, "0", "", "Foreign key to Bug table");
                tbl.AddInt("ixWord", true, "0", "", "Foreign key to TitleWordWord table");
                // The key order ixWord, ixTitleWord, ixBug puts the word first, so finding every
                // bug whose title contains a given word seeks on ixWord. The separate
                // TitleWordixBug index serves the reverse lookup, from a bug to its title words.
                tbl.AddIndex("IX_IxWordIxTitleWordIxBug", "ixWord, ixTitleWord, ixBug", "");
                tbl.AddIndex("TitleWordixBug", "ixBug", "");

                tbl = AddTable("WikiTitleWord", "StartBackfillWikiTitleWords", "Associates words with wiki page titles that contain the word.");
                tbl.AddPrimaryKey("ixWikiTitleWord");
                tbl.AddInt("ixWikiPage", true, "0", "", "Foreign key to WikiPage table");
                tbl.AddInt("ixWord", true, "0", "", "Foreign key to TitleWordWord table");
                // WikiTitleWord has the same two-way shape as TitleWord. The word-first index
                // serves search, and TitleWordIxWikiPage on the next line serves listing the words
                // of one page.
                tbl.AddIndex("IX_IxWordIxWikiPage", "ixWord, ixWikiPage", "");
                tbl.AddIndex("TitleWordIxWikiPage", "ixWikiPage", "");

                tbl = AddTable("TitleWordWord", "", "Storage for title word table");
                tbl.AddPrimaryKey("ixWord");
                // sWord is declared with 30 characters, which is the longest title word this
                // column is declared to hold.
                tbl.AddVarchar("sWord", 30, true, "''", "", "words");
                tbl.AddIndex("TitleWordWordsWord", "sWord", "");

                // Area rows tie cases to the e-mail classifier through nType and cDoc.
                // DiscussGroup refers to areas three times, through ixAreaSpam, ixAreaNonSpam and
                // ixAreaUndecided.
                tbl = AddTable("Area", "PopulateArea", "The area table holds the list of areas to which bugs can be assigned in each project.");
                tbl.AddPrimaryKey("ixArea");
                tbl.AddInt("ixProject", false, "0", "", "Foreign key to the Project table.");
                // Most foreign keys in this method default to 0, but ixPersonOwner defaults to -1.
                // That is the value its description gives a meaning, so a new area starts in that
                // state.
                tbl.AddInt("ixPersonOwner", true, "-1", "", "Foreign key to the Person table indicating primary contact for area (if -1, use Project's primary).");
                tbl.AddVarchar("sArea", 50, false, "''", "", "Name of the area.");
                tbl.AddInt("fDeleted", true, "0", "", "Set to 1 if the area has been deleted.");
                tbl.AddInt("nType", true, "0", "", "Type of area: 0=normal, 1=not spam, 2=undecided, 3=spam.");
                tbl.AddInt("cDoc", true, "0", "", "Number of documents that have been sorted into this area by the Bayesian e-mail classifier.");
                // This index starts with ixArea, the table's own key, and then adds nType and
                // sArea. A lookup by area id can therefore read the type and the name from the
                // index alone.
                tbl.AddIndex("AreaIxAreaNTypeSArea", "ixArea, nType, sArea", "");

                // AutoResponseRecord declares no index. Besides its key it has only two columns:
                // the address, and the time the response was sent.
                tbl = AddTable("AutoResponseRecord", "", "The AutoResponseRecord table holds recently-sent (within the last hour) e-mail autoresponses. DrataRa automatically flushes older records out of this table.");
                tbl.AddPrimaryKey("ixAutoResponseRecord");
                tbl.AddVarchar("sEmail", 255, false, "", "", "E-mail address to which an autoresponse was sent.");
                // AddDate takes no length. Here both the default and the name string are empty.
                tbl.AddDate("dt", false, "", "", "Date and time in UTC that the autoresponse was sent.");

                // BugEvent is the per-case history. Bug points back into it through
                // ixBugEventLatest and ixBugEventLatestText, and BugView, AttachmentReference,
                // EmailLog and TagEvent all carry an ixBugEvent column.
                tbl = AddTable("BugEvent", "", "The BugEvent table holds one record for every event that happens to a case.");
                tbl.AddPrimaryKey("ixBugEvent");
                tbl.AddInt("ixBug", false, "0", "", "Foreign key to the Bug table.");
                tbl.AddVarchar("sVerb", 128, false, "", "", "The verb shown on the user interface for this event (such as \"Opened,\" \"Edited,\" or \"Closed.\")");
                tbl.AddDate("dt", false, "", "", "The date and time in UTC that the event was recorded.");
                tbl.AddInt("ixPerson", false, "0", "", "Foreign key to the Person table indicating the person who saved this event.");
                tbl.AddText("s", false, "", "", "The notes for the event.");
                tbl.AddSmallInt("fEmail", false, "0", "", "True if the event was generated by incoming e-mail, null otherwise.");
                tbl.AddSmallInt("fExternal", false, "0", "", "True if the event was generated by an external script (such as BugzScout) rather than manually by a user, null otherwise.");
                tbl.AddText("sChanges", false, "", "", "Automatic description of changes made to the case (such as changes to estimates or priority).");
                tbl.AddText("sHTML", false, "", "", "A cached version of s, ready for display");
                // fHTML defaults to 0, so a row inserted without setting it starts in the state
                // where, by its description, the cached sHTML is not to be used.
                tbl.AddSmallInt("fHTML", true, "0", "", "if sHTML should be used");
                tbl.AddInt("ixPersonAssignedTo", true, "0", "", "Foreign key to the Person table indicating the person the bug was assigned to in this change, or 0 if not changed.  Rows created before DrataRa 7.0 will always have 0 for this column.");
                tbl.AddVarchar("sStatus", 50, true, "''", "", "The name of the status that the bug was changed to, or empty if not changed.  Rows created before DrataRa 7.0 will always have '' for this column.");
                // AddFulltextIndex takes the index name, one column, a second name and a
                // description. Every full-text index on a table passes the same second name. For
                // example, all four on Bug pass BugPrimaryKey, and all three on DiscussTopic pass
                // DiscussTopicPrimaryKey.
                tbl.AddFulltextIndex("fulltextindex", "s", "BugEventPrimaryKey", "");
                // IX_BugCompound orders by ixBug, then dt, then ixBugEvent. This lets one case's
                // events be read in time order, and ixBugEvent orders events that share the same
                // dt.
                tbl.AddIndex("IX_BugCompound", "ixBug, dt, ixBugEvent", "");
                // IX_Person starts with ixPerson and then ixBug, so it supports listing the events
                // one person saved, grouped by case.
                tbl.AddIndex("IX_Person", "ixPerson, ixBug, ixBugEvent", "");

                // Attachment stores the file bytes in sData, declared with AddImage, beside the
                // filename. Deletion is recorded in fFileStatus.
                tbl = AddTable("Attachment", "", "Files attached to cases.");
                tbl.AddPrimaryKey("ixAttachment");
                tbl.AddImage("sData", true, "''", "", "Binary data of the attachment.");
                tbl.AddVarchar("sFilename", 255, false, "''", "", "The filename of the attachment.");
                tbl.AddInt("fFileStatus", true, "0", "", "Whether or not the file has been deleted: 1=deleted, 0 otherwise.");
                // Putting sFilename first and fFileStatus second lets a lookup by filename also
                // narrow to deleted or non-deleted files within the same index.
                tbl.AddIndex("IX_SFilenameFFileStatus", "sFilename, fFileStatus", "");

                // A reference row names an attachment and the place that uses it: ixWikiPage,
                // ixTemplate or ixBugEvent, each defaulting to -1. Nothing in these declarations
                // limits a row to one of the three. fLatest is declared with AddSmallInt and
                // defaults to 0.
                tbl = AddTable("AttachmentReference", "PopulateAttachmentReference", "Attachment References used for permissions checking");
                tbl.AddPrimaryKey("ixAttachmentReference");
                tbl.AddInt("ixAttachment", false, "-1", "", "Foreign key to the Attachment table telling us which attachment is referenced.");
                tbl.AddInt("ixWikiPage", true, "-1", "", "Foreign key to the wiki page table telling us which page is referencing this attachment.");
                tbl.AddInt("ixTemplate", true, "-1", "", "Foreign key to the template table telling us which template is referencing this attachment.");
                tbl.AddSmallInt("fLatest", false, "0", "", "Whether or not attachment is used on latest revision for a wiki page");
                tbl.AddInt("ixBugEvent", true, "-1", "", "Foreign key to the bug event table telling us which page is referencing this attachment.");
                tbl.AddIndex("IX_IxAttachment", "ixAttachment", "");
                tbl.AddIndex("IX_IxBugEvent", "ixBugEvent", "");
                // Pairing ixWikiPage with fLatest supports finding the attachments that a page's
                // latest revision uses, without reading references from older revisions.
                tbl.AddIndex("IX_WikiPageFLatest", "ixWikiPage, fLatest", "");
                tbl.AddIndex("IX_Template", "ixTemplate", "");

                tbl = AddTable("Bug", "", "The Bug table holds one record for every case ever opened in your DrataRa installation.");
                tbl.AddPrimaryKey("ixBug");
                tbl.AddInt("fOpen", false, "0", "", "0 if the bug is currently closed, 1 if the bug is currently open.");
                // dtOpened defaults to a fixed literal written in SQL quote form, not to a clock
                // function. An insert that leaves it out gets that literal rather than the current
                // time.
                tbl.AddDate("dtOpened", false, "'2000-01-01 12:00:00'", "", "Date and time in UTC that the case was opened.");
                tbl.AddVarchar("sTitle", 128, false, "''", "", "The title of the case.");
                tbl.AddVarchar("sOriginalTitle", 128, false, "''", "", "The original title of the case.");
                tbl.AddInt("ixBugEventLatestText", false, "0", "", "Foreign key to the BugEvent table telling us what was the most recent bug event that had a text note.");
                // sLatestTextSummary is limited to 255 characters. With ixBugEventLatestText on
                // the line above, it keeps a short copy of the latest note on the Bug row itself,
                // so showing it does not require joining BugEvent.
                tbl.AddVarchar("sLatestTextSummary", 255, false, "''", "PopulateBugIxLatestTextSummary", "A chunk of text from the most recent bug event that had a text note.");
                tbl.AddInt("ixProject", false, "0", "", "Foreign key to the Project table.");
                tbl.AddInt("ixArea", false, "0", "", "Foreign key to the Area table.");
                tbl.AddInt("ixPersonOpenedBy", false, "0", "", "Foreign key to the Person table, specifying who opened the case.");
                tbl.AddInt("ixPersonCommunityOpenedBy", true, "0", "", "Foreign key to the Person table, specifies original community user who opened case");
                tbl.AddInt("ixPersonAssignedTo", false, "0", "", "Foreign key to the Person table, specifying who the case is currently assigned to.");
                // ixPersonResolvedBy, ixPersonClosedBy and ixPersonLastEditedBy each carry a
                // column-level name string beginning StartBackfill. dtResolved, dtClosed,
                // hrsElapsedExtra and fEstLocked carry names beginning Backfill.
                tbl.AddInt("ixPersonResolvedBy", false, "0", "StartBackfillBugIxPersonResolvedBy", "Foreign key to the Person table, specifying who is the most recent resolver of the bug.");
                tbl.AddInt("ixPersonClosedBy", false, "0", "StartBackfillBugIxPersonClosedBy", "Foreign key to the Person table, specifying who is the most recent closer of the bug.");
                tbl.AddInt("ixPersonLastEditedBy", false, "0", "StartBackfillBugIxPersonLastEditedBy", "Foreign key to the Person table, specifying who is the most recent editor of the bug.");
                tbl.AddInt("ixPersonEstimator", false, "0", "", "Foreign key to the Person table. DrataRa defines the estimator of a case as the last person to edit the estimate before time elapses on the case.");
                tbl.AddInt("ixStatus", false, "0", "", "Foreign key to the Status table.");
                tbl.AddInt("ixPriority", false, "0", "", "Foreign key to the Priority table.");
                tbl.AddInt("ixFixFor", false, "0", "", "Foreign key to the FixFor table.");
                tbl.AddVarchar("sVersion", 40, false, "''", "", "Contents of the first extra field (by default, this field is named Version, but you can change the field name on the DrataRa Site Configuration page).");
                tbl.AddVarchar("sComputer", 80, false, "''", "", "Contents of the second extra field (by default, this field is named Computer, but you can change the field name on the DrataRa Site Configuration page).");
                tbl.AddFloat("hrsOrigEst", false, "0", "", "Original time estimate, in hours.");
                tbl.AddFloat("hrsCurrEst", false, "0", "", "Current time estimate, in hours.");
                // Nothing in this method computes hrsElapsed. By the descriptions of these two
                // columns, a case with 3 hours of TimeInterval rows and 1.5 hours in
                // hrsElapsedExtra should hold 4.5 in hrsElapsed.
                tbl.AddFloat("hrsElapsed", false, "0", "", "The sum of all TimeIntervals for this bug and hrsElapsedExtra, in hours.");
                tbl.AddFloat("hrsElapsedExtra", false, "0", "BackfillBugHrsElapsedExtra", "Elapsed time not accounted for in TimeIntervals, in hours.");
                tbl.AddInt("c", false, "0", "", "Number of times this case has been reported by BugzScout; 0 for other cases.");
                tbl.AddVarchar("sCustomerEmail", 255, false, "''", "", "E-mail address of the person submitting the case, or null if the case was not submitted by e-mail.");
                // ixCategory defaults to 1, not 0. An insert that leaves it out therefore points
                // at the Category row with key 1, not at the 0 that other foreign keys here
                // default to.
                tbl.AddInt("ixCategory", false, "1", "", "Foreign key into the Category table.");
                tbl.AddDate("dtResolved", false, "", "BackfillBugDtResolved", "Date and time in UTC that the case was resolved.");
                tbl.AddDate("dtClosed", false, "", "BackfillBugDtClosed", "Date and time UTC that the case was closed.");
                tbl.AddInt("ixMailbox", false, "0", "", "Foreign key to the Mailbox table. 0 if the case was not submitted by e-mail.");
                tbl.AddInt("ixBugEventLatest", false, "", "PopulateBugIxBugEventLatest", "Number of the most recent event in the BugEvent table pertaining to this case.");
                tbl.AddSmallInt("fTrained", true, "0", "", "1 for e-mail cases that have been trained.");
                tbl.AddSmallInt("fReplied", true, "0", "", "1 for e-mail cases that have been replied.");
                tbl.AddSmallInt("fAutoResponded", true, "0", "", "1 for e-mail cases that have received an automated response.");
                tbl.AddSmallInt("fForwarded", true, "0", "", "1 for e-mail cases that have been forwarded.");
                tbl.AddSmallInt("fEstLocked", true, "0", "BackfillBugFEstLocked", "1 if the original estimate and estimator are locked for this case.");
                // ixOriginalPrediction, nStatType and ixDiscussTopic pass an empty default, unlike
                // their neighbours, which pass "0" or "''".
                tbl.AddInt("ixOriginalPrediction", false, "", "", "Foreign key to the Prediction table indicating the e-mail sorter's original prediction for the disposition of this case.");
                tbl.AddInt("nStatType", false, "", "", "Null if this case did not come through the e-mail sorter. Otherwise, set by the e-mail sorter to a value based on training feedback: 0=untrained, 1=correct, 2=false positive, 3=false negative, 4=undecided marked spam, 5=undecided marked non-spam, 6=sorted to wrong area.");
                tbl.AddVarchar("sTicket", 40, false, "''", "", "Ticket number issued to customer who submitted the case via e-mail.");
                tbl.AddText("sReleaseNotes", false, "''", "", "Release notes for this case, if any.");
                tbl.AddInt("ixDiscussTopic", false, "", "", "Foreign key into the DiscussTopic table, indicating the discussion thread comment that initiated this bug, if any.");
                tbl.AddDate("dtDue", false, "", "", "Date and time in UTC that this case is due.");
                tbl.AddInt("ixTagEventLatest", true, "-1", "", "Foreign key to the TagEvent table.");
                tbl.AddInt("ixBugEmail", false, "0", "", "Foreign key for a simplified version of sCustomerEmail");
                // ixBugParent stores the direct parent. ixBugRoot, iSetLeft and iSetRight store
                // the same tree as a nested set, so a maintainer changing one side must keep both
                // sides consistent.
                tbl.AddInt("ixBugParent", true, "0", "", "Primary key of parent bug, 0 if no parent.");
                tbl.AddInt("ixBugRoot", true, "0", "", "Primary key of root bug of nested set, 0 if not part of nested set.");
                tbl.AddInt("iSetLeft", true, "0", "", "Left value of current nested set, -1 if not part of nested set.");
                // The defaults of 0 for iSetLeft and 1 for iSetRight give right = left + 1, which
                // is a node with no children in nested-set numbering. The descendant count (right
                // − left − 1) / 2 gives (1 − 0 − 1) / 2 = 0.
                tbl.AddInt("iSetRight", true, "1", "", "Right value of current nested set, -1 if not part of nested set.");
                tbl.AddIndex("BugixBugEmail", "ixBugEmail", "");
                tbl.AddIndex("IX_IxPersonResolvedBy", "ixPersonResolvedBy", "");
                tbl.AddIndex("IX_IxPersonClosedBy", "ixPersonClosedBy", "For the ClosedBy axis");
                tbl.AddIndex("IX_IxPriority", "ixPriority", "");
                tbl.AddIndex("IX_DtResolved", "dtResolved", "");
                tbl.AddIndex("IX_DtClosed", "dtClosed", "For the Closed axis, e.g. Closed:Yesterday");
                tbl.AddIndex("IX_DtOpened", "dtOpened", "");
                tbl.AddIndex("IX_DtDue", "dtDue", "");
                tbl.AddIndex("IX_IxDiscussTopic", "ixDiscussTopic", "");
                tbl.AddIndex("IX_IxBugParent", "ixBugParent", "");
                // Starting with ixStatus and then ixBugParent supports listing the cases in a
                // status grouped by parent.
                tbl.AddIndex("IX_IxStatusCompound", "ixStatus, ixBugParent,ixBug", "");
                // AddIndexWithInclude takes the key columns as one string and a further column
                // list, here ixProject, as a separate string. Placing ixBugRoot first lets a query
                // for one tree seek on the root and then compare iSetLeft and iSetRight within it.
                tbl.AddIndexWithInclude("IX_IxBugRootCompound", "ixBugRoot,ixBug,iSetLeft,iSetRight", "ixProject", "");
                // All three covering indexes start with ixPersonAssignedTo and then order
                // different filter columns after it. Covering1 puts ixPersonOpenedBy third,
                // Covering2 goes on to ixCategory, and Covering3 goes straight to project and
                // area. Each one suits a different combination of filters after the assignee.
                tbl.AddIndex("IX_IxPersonAssignedToCovering1", "ixPersonAssignedTo, fOpen, ixPersonOpenedBy, ixCategory, ixBug, ixProject, ixArea", "");
                tbl.AddIndex("IX_IxPersonAssignedToCovering2", "ixPersonAssignedTo, fOpen, ixCategory, ixBug, ixArea, ixProject", "");
                tbl.AddIndex("IX_IxPersonAssignedToCovering3", "ixPersonAssignedTo, ixProject, ixArea", "");
                // IX_BugCompoundfOpen starts with the open flag, which splits open cases from
                // closed ones and then groups them by project and area.
                tbl.AddIndex("IX_BugCompoundfOpen", "fOpen, ixProject, ixArea", "");
                tbl.AddIndex("IX_FOpenIxPersonAssignedToHrsEstElapsed", "fOpen,ixPersonAssignedTo,hrsCurrEst,hrsElapsed", "Used by DailyTask");
                tbl.AddIndex("IX_BugCompoundixArea", "ixArea, fOpen, ixProject", "");
                // The column string can include a sort direction as well as column names, as DESC
                // does here. Text placed in that string, such as ASC or DESC, therefore reaches
                // the index definition as written.
                tbl.AddIndex("IX_BugCompoundixBugEventLatestDesc", "ixBugEventLatest DESC, ixArea, ixProject", "");
                // IX_BugCompoundixProject and IX_BugCompoundixBug hold the same three columns in
                // different orders. Only the first column decides which one a lookup by project or
                // by case can seek on.
                tbl.AddIndex("IX_BugCompoundixProject", "ixProject, ixBug, ixArea", "");
                tbl.AddIndex("IX_BugCompoundixBug", "ixBug, ixArea, ixProject", "");
                // The four full-text indexes each cover one text column: title, customer e-mail,
                // and the two extra fields. A word search can therefore match any of the four.
                tbl.AddFulltextIndex("IXF_Bug_sTitle", "sTitle", "BugPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_Bug_sCustomerEmail", "sCustomerEmail", "BugPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_Bug_sComputer", "sComputer", "BugPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_Bug_sVersion", "sVersion", "BugPrimaryKey", "");

                // BugEmail keeps one row per address with a name, and Bug.ixBugEmail refers to it.
                // BugEmailsEmail supports finding an existing row by address.
                tbl = AddTable("BugEmail", "StartBackfillBugEmail", "The BugEmail table tracks email addresses.");
                tbl.AddPrimaryKey("ixBugEmail");
                tbl.AddVarchar("sEmail", 255, false, "''", "", "Email");
                tbl.AddVarchar("sFullName", 255, false, "''", "", "Real Name");
                tbl.AddIndex("BugEmailsEmail", "sEmail", "");

                // BugRelation holds both bug-to-bug and wiki-to-bug links in one table, and its
                // descriptions mark unused ends with 0. Of the four ends, only ixWikiPageFrom has
                // no index.
                tbl = AddTable("BugRelation", "StartBackfillBugRelation", "The BugRelation table tracks related cases.");
                tbl.AddPrimaryKey("ixBugRelation");
                tbl.AddInt("ixBugFrom", true, "0", "", "Case number that contains the reference (0 if wiki->bug relation).");
                tbl.AddInt("ixBugTo", true, "0", "", "The case number of the bug referred to in the 'From' case.");
                tbl.AddInt("ixWikiPageFrom", true, "0", "", "Wiki page number that contains the reference to a case (0 if bug->bug relation).");
                tbl.AddInt("ixWikiPageTo", true, "0", "", "Wiki page number that contains the reference from a case (0 for bug->bug relation).");
                tbl.AddIndex("BugRelationIxBugFrom", "ixBugFrom", "");
                tbl.AddIndex("BugRelationIxBugTo", "ixBugTo", "");
                tbl.AddIndex("BugRelationIxWikiPageTo", "ixWikiPageTo", "");

                // Category carries PopulateCategory at table level and three column-level names,
                // on sPlural, iOrder and nIconType.
                tbl = AddTable("Category", "PopulateCategory", "The Category table lists the possible categories of cases. It ships with rows for the standard categories (bug, feature, and inquiry).");
                tbl.AddPrimaryKey("ixCategory");
                tbl.AddVarchar("sCategory", 50, true, "''", "", "Name of the category.");
                tbl.AddVarchar("sPlural", 50, true, "''", "PopulateCategorySPlural", "Plural name of the category.");
                tbl.AddInt("ixStatusDefault", false, "", "", "Foreign key to the Status table, indicating the default status for a resolved case in this category.");
                tbl.AddInt("fIsScheduleItem", true, "0", "", "Whether the category is a schedule item.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "Whether the category has been deleted.");
                tbl.AddInt("iOrder", true, "0", "PopulateCategoryIOrder", "The order in which the category should be displayed.");
                tbl.AddInt("nIconType", true, "0", "PopulateCategoryNCategoryIcon", "The icon to display, or 0 if ixAttachmentIcon should be used.");
                tbl.AddInt("ixAttachmentIcon", true, "0", "", "Foreign key to the Attachment table, indicating the attachment to use to display the icon.");
                tbl.AddInt("ixStatusDefaultActive", true, "0", "", "Foreign key to the Status table, indicating the default status for an active case in this category.");

                // CVS rows link a case to a file change. ixRepository refers to the Repository
                // table registered next, and the only index is on ixBug, for listing one case's
                // changes.
                tbl = AddTable("CVS", "", "The CVS table tracks integration between DrataRa cases and changes in your source-code control system (if you have set up source-code control integration with DrataRa).");
                tbl.AddPrimaryKey("ixCVS");
                tbl.AddInt("ixBug", true, "0", "", "Foreign key to the Bug table.");
                tbl.AddVarchar("sFile", 255, true, "''", "", "Source file containing change related to this case.");
                tbl.AddVarchar("sPrev", 255, true, "''", "", "Previous version number of the file.");
                tbl.AddVarchar("sNew", 255, true, "''", "", "New version number of the file.");
                tbl.AddInt("ixRepository", true, "0", "", "Foreign key to the Repository table");
                tbl.AddIndex("CVSIxBug", "ixBug", "");

                tbl = AddTable("Repository", "PopulateRepository", "The Repository table keeps track of the source control systems that submit changes to DrataRa.");
                tbl.AddPrimaryKey("ixRepository");
                tbl.AddVarchar("sName", 255, true, "''", "", "User-viewable name of the repository");
                tbl.AddInt("nType", true, "0", "", "Source control system of this repository. 0 is unknown.");
                tbl.AddVarchar("sDiffURL", 255, true, "''", "", "URL for diffs for this repository. If empty, diffs are disabled.");
                tbl.AddVarchar("sLogURL", 255, true, "''", "", "URL for logs for this repository. If empty, logs are disabled.");
                tbl.AddVarchar("sRandomKey", 128, true, "''", "", "A randomly-generated key for this repository to authenticate source control submissions. If empty, no authentication required.");
                tbl.AddVarchar("sRepo", 255, true, "''", "", "An optional repository string, used to match some systems.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "1 if this repository has been deleted.");
                // RepositorySRepo supports finding a repository by its sRepo string. That column's
                // description says it is used to match some systems.
                tbl.AddIndex("RepositorySRepo", "sRepo", "");

                // DiscussGroup declares no index. It names three areas for sorting posts: spam and
                // non-spam default to 0, while undecided defaults to -1 and has its own name
                // string.
                tbl = AddTable("DiscussGroup", "", "The DiscussGroup table contains one row for each discussion group set up on your DrataRa server.");
                tbl.AddPrimaryKey("ixDiscussGroup");
                tbl.AddVarchar("sFullName", 255, false, "", "", "Full name of the discussion group.");
                tbl.AddVarchar("sURLName", 32, false, "", "", "Short name of the discussion group, used in URLs.");
                tbl.AddText("sTagLineHTML", false, "", "", "HTML for tagline.");
                tbl.AddText("sSidebarHTML", false, "", "", "HTML for sidebar.");
                tbl.AddText("sPostHelpHTML", false, "", "PopulateDiscussGroupSPostHelpHTML", "HTML for posting guidelines.");
                tbl.AddInt("ixAreaSpam", true, "0", "", "Foreign key to the Area table, indicating the area to autosort spam posts.");
                tbl.AddInt("ixAreaNonSpam", true, "0", "", "Foreign key to the Area table, indicating the area to autosort non-spam posts.");
                // cDaysHomePage defaults to 30, so a new group keeps 30 days of topics on its home
                // page.
                tbl.AddInt("cDaysHomePage", true, "30", "", "Number of days worth of topics that will be maintained on the home page for this group.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "1 if this group has been deleted.");
                // fRequireApproval defaults to 1, so a group inserted without this column starts
                // with approval required.
                tbl.AddSmallInt("fRequireApproval", true, "1", "PopulateDiscussGroupFRequireApproval", "1 if all posts in this group require approval.");
                tbl.AddInt("ixAreaUndecided", true, "-1", "PopulateDiscussGroupIxAreaUndecided", "Foreign key to the Area table, indicating the area to autosort non-spam posts.");

                // DiscussLayout is meant to hold one row. Its widths default to 125 pixels for the
                // sidebar and 600 pixels for the main area, which is 725 pixels across the two.
                tbl = AddTable("DiscussLayout", "", "The DiscussLayout table contains a single row that records the settings made by the DrataRa administrator on the \"Discussion Group Appearance\" customization page.");
                tbl.AddPrimaryKey("ixDiscussLayout");
                tbl.AddText("sTopHTML", true, "''", "", "HTML for top of page.");
                tbl.AddText("sBottomHTML", true, "''", "", "HTML for bottom of page.");
                tbl.AddText("sStylesCSS", true, "''", "", "CSS to add to the discussion page.");
                tbl.AddInt("cPixelsLeftSidebar", false, "125", "", "Left sidebar width in pixels.");
                tbl.AddInt("cPixelsMain", false, "600", "", "Main body width in pixels.");

                // DiscussTopic stores every post. Replies point through ixDiscussTopicParent to
                // the first post of their thread. The table has ten ordinary indexes and three
                // full-text indexes.
                tbl = AddTable("DiscussTopic", "", "The DiscussTopic table contains one row for each post within a discussion group.");
                tbl.AddPrimaryKey("ixDiscussTopic");
                tbl.AddInt("ixDiscussGroup", true, "0", "", "Foreign key to the DiscussGroup table.");
                tbl.AddVarchar("sHeadline", 64, false, "", "", "Subject of the discussion topic.");
                tbl.AddInt("ixDiscussTopicParent", true, "0", "", "Foreign key back to this same table, pointing to the first post in the thread.");
                tbl.AddVarchar("sFullName", 128, false, "", "", "Full name of the poster.");
                tbl.AddVarchar("sURL", 128, false, "", "", "Home page of the poster.");
                tbl.AddVarchar("sEmail", 128, false, "", "", "E-mail address of the poster.");
                tbl.AddDate("dt", false, "", "", "Date and time in UTC that the post was submitted.");
                tbl.AddVarchar("sUniqueID", 40, false, "", "", "Cookie sent to a user who posts a message to the discussion groups.");
                tbl.AddVarchar("sUniquePost", 40, false, "", "", "Unique random value used to prevent the same post being sent twice, if, for example, the user hits \"Refresh\" on a web page after posting a new topic.");
                // sUserAgent defaults to the quoted literal 'Unrecorded' rather than being left
                // empty, and it carries its own name string.
                tbl.AddVarchar("sUserAgent", 255, false, "'Unrecorded'", "PopulateDiscussTopicUserAgent", "User agent of the browser making the post.");
                tbl.AddText("sPost", false, "", "", "Text of the post.");
                tbl.AddInt("ixPerson", false, "", "", "Foreign key to the Person table, if the post was made by a logged-in user.");
                tbl.AddVarchar("sRemoteIP", 128, false, "'0.0.0.0'", "", "The remote user's IP address.");
                // sRemoteSubNetIP defaults to a literal with three dotted parts, while sRemoteIP
                // defaults to four. It has a name string beginning StartBackFill.
                tbl.AddVarchar("sRemoteSubNetIP", 128, false, "'0.0.0'", "StartBackFillDiscussTopicIPs", "The remote user's IP subnet address.");
                tbl.AddInt("ixPersonDeletedBy", true, "0", "", "Foreign key to the Person table indicating who deleted this post (if it was deleted).");
                // ixArea and fTrained are declared with AddSmallInt, and neither has a default. If
                // this maps to a 16-bit SQL smallint, ixArea holds values up to 32,767.
                tbl.AddSmallInt("ixArea", false, "", "", "Foreign key to the Area table, indicating the area that this post was sorted to by the Bayesian e-mail sorter.");
                tbl.AddSmallInt("fTrained", false, "", "", "1 if this post was used in training Bayesian sorting for this Discussion Group.");
                tbl.AddIndex("DiscussTopicSUniquePost", "sUniquePost", "");
                tbl.AddIndex("DiscussTopicDt", "dt", "");
                // DiscussTopicGetChild starts with ixArea and then ixPersonDeletedBy, so it can
                // find the posts in one area and separate deleted posts from the rest.
                tbl.AddIndex("DiscussTopicGetChild", "ixArea, ixPersonDeletedBy", "");
                tbl.AddIndex("DiscussTopicSuggested1", "ixDiscussTopic, ixDiscussGroup, ixArea, sHeadline, ixDiscussTopicParent", "");
                tbl.AddIndex("IX_DiscussTopicCompound", "ixDiscussTopic,ixPerson,sUniqueID,ixArea,sRemoteSubNetIP", "");
                tbl.AddIndex("DiscussTopicSuggested2", "ixDiscussTopicParent, ixDiscussTopic, ixDiscussGroup, ixArea, sHeadline", "");
                tbl.AddIndex("DiscussTopicSuggested4", "ixDiscussTopicParent, ixDiscussTopic, dt, ixDiscussGroup, ixPerson", "");
                // DiscussTopicGetSpam starts with ixDiscussTopicParent and then dt. Together with
                // area and deleter, this lets a thread's posts be read in time order along with
                // their sorting and deletion state.
                tbl.AddIndex("DiscussTopicGetSpam", "ixDiscussTopicParent, dt, ixArea, ixPersonDeletedBy", "");
                // The ASC keywords inside this column list are passed through as written, the same
                // way DESC is on other indexes.
                tbl.AddIndex("DiscussTopicSuggested3b", "sUniqueID ASC, sRemoteSubNetIP ASC, ixDiscussTopicParent ASC, ixDiscussTopic ASC", "");
                tbl.AddIndex("DiscussTopicSuggested5", "ixDiscussGroup, ixDiscussTopicParent, dt, ixDiscussTopic, ixPerson", "");
                tbl.AddFulltextIndex("IXF_DiscussTopic_sPost", "sPost", "DiscussTopicPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_DiscussTopic_sHeadline", "sHeadline", "DiscussTopicPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_DiscussTopic_sFullName", "sFullName", "DiscussTopicPrimaryKey", "");

                // DBExport passes an empty table description. nDownloadTarget has no default and
                // holds the export type.
                tbl = AddTable("DBExport", "", "");
                tbl.AddPrimaryKey("ixDBExport");
                tbl.AddDate("dt", true, "", "", "Date and time in UTC that the export was created.");
                tbl.AddInt("nDownloadTarget", true, "", "", "Type of the export MSSQL, MySQL, etc.");
                tbl.AddVarchar("sURL", 255, true, "", "", "The URL of the download.");
                tbl.AddVarchar("sixBytes", 255, true, "'0'", "", "The size of the export in bytes... We're storing an Int64, but Wasabi doesn't play nicely with those.");

                tbl = AddTable("DiscussEmail", "", "The DiscussEmail table logs all e-mails sent by DrataRa on behalf of discussion group participants who are not logged in.");
                tbl.AddPrimaryKey("ixDiscussEmail");
                tbl.AddDate("dt", true, "", "", "Date and time in UTC that the e-mail was sent.");
                // sRemoteIP defaults to the four-part literal and carries the name string
                // BackFillDiscussEmailIPs. DiscussEmailIP indexes it for lookups by address.
                tbl.AddVarchar("sRemoteIP", 128, false, "'0.0.0.0'", "BackFillDiscussEmailIPs", "The remote user's IP address.");
                tbl.AddInt("ixDiscussTopic", true, "0", "", "Foreign key to the DiscussTopic table.");
                tbl.AddVarchar("sUniqueID", 40, true, "''", "", "Cookie sent to a user who sends email via the discussion groups.");
                tbl.AddVarchar("sUniqueEmail", 40, true, "''", "", "Unique random value used to prevent the same email being sent twice, if, for example, the user hits \"Refresh\" on a web page after sending email.");
                tbl.AddVarchar("sFullName", 128, false, "", "", "Sender's full name.");
                tbl.AddVarchar("sEmail", 128, false, "", "", "Sender's e-mail address.");
                tbl.AddIndex("DiscussEmailSUniqueID", "sUniqueID", "");
                tbl.AddIndex("DiscussEmailSUniqueEmail", "sUniqueEmail", "");
                tbl.AddIndex("DiscussEmailIP", "sRemoteIP", "");

                // Duplicates pairs a duplicate case with its original. Its only index starts with
                // ixBugDupe, so finding the duplicates of one original has no index that starts
                // with ixBugDupeOf.
                tbl = AddTable("Duplicates", "", "The Duplicates table holds one row for each case that is closed as being a duplicate of another case.");
                tbl.AddPrimaryKey("ixDuplicates");
                tbl.AddInt("ixBugDupe", true, "0", "", "Foreign key to the Bug table for the duplicate case.");
                tbl.AddInt("ixBugDupeOf", true, "0", "", "Foreign key to the Bug table for the original case.");
                tbl.AddIndex("IX_IxBugDupeIxBugDupeOf", "ixBugDupe,ixBugDupeOf", "");

                // EmailWildcard maps a domain to a permission group. It has no index, so a lookup
                // by domain reads all of its rows.
                tbl = AddTable("EmailWildcard", "", "Wildcard emails for community users permissions");
                tbl.AddPrimaryKey("ixEmailWildcard");
                tbl.AddVarchar("sEmailDomain", 255, false, "", "", "The domain name that's permitted");
                tbl.AddInt("ixPermissionGroup", true, "0", "", "The permission group we're in");

                // Notification declares no index. fLongDescHtml defaults to 0, so a row inserted
                // without it marks sLongDesc as plain text.
                tbl = AddTable("Notification", "", "The Notification table contains error notifications from DrataRa to the DrataRa administrator.");
                tbl.AddPrimaryKey("ixNotification");
                tbl.AddText("sShortDesc", true, "''", "", "Short description of the error.");
                tbl.AddText("sLongDesc", true, "''", "", "Time the error occured in UTC and details of the error.");
                tbl.AddVarchar("sURL", 255, false, "", "", "URL associated with the error.");
                tbl.AddInt("fLongDescHtml", true, "0", "", "True (1) if sLongDesc contains HTML, False (0) otherwise");

                // Filter rows use -1 in many key columns to mean "any". Defaults vary, though:
                // ixProject, ixArea and ixStatus have no default, while ixPersonResolvedBy and its
                // neighbours default to -1.
                tbl = AddTable("Filter", "", "The Filter table contains one row for each saved filter. Note that the user's current filter is stored in the Person table.");
                tbl.AddPrimaryKey("ixFilter");
                // fOpenBugs is text holding ON or OFF, not a number. Its length of 4 fits OFF at 3
                // characters, and the default is the quoted 'ON'.
                tbl.AddVarchar("fOpenBugs", 4, false, "'ON'", "", "\"ON\" if the filter includes open bugs, \"OFF\" if the filter does not include open bugs.");
                tbl.AddInt("ixProject", false, "", "", "Foreign key to the Project table indicating the Project selected for this filter or -1 for all projects.");
                tbl.AddInt("ixArea", false, "", "", "Foreign key to the Area table indicating the Area selected for this filter or -1 for all areas.");
                tbl.AddInt("ixPersonOpenedBy", false, "", "", "Foreign key to the Person table indicating the Person Opened By selected for this filter or -1 for anyone.");
                tbl.AddInt("ixPersonCommunityOpenedBy", false, "", "", "Foreign key to the Person table indicated the Opened By Community User selected by this filter or -1 for anyone");
                tbl.AddInt("ixPersonAssignedTo", false, "", "", "Foreign key to the Person table indicating the Person Assigned To selected for this filter or -1 for anyone.");
                tbl.AddInt("ixPersonResolvedBy", false, "-1", "", "Foreign key to the Person table indicating the Person Resolved By for this filter of -1 for anyone.");
                tbl.AddInt("ixPersonClosedBy", false, "-1", "", "Foreign key to the Person table indicating the Person Closed By for this filter of -1 for anyone.");
                tbl.AddInt("ixPersonLastEditedBy", false, "-1", "", "Foreign key to the Person table indicating the Person Last Edited By for this filter of -1 for anyone.");
                tbl.AddInt("ixStatus", false, "", "", "Foreign key to the Status table indicating the Status selected for this filter or -1 for all statuses.");
                tbl.AddInt("ixPriority", false, "", "", "Foreign key to the Priority table indicating the Priority selected for this filter or -1 for all priorities.");
                tbl.AddInt("maxrecords", false, "", "", "Maximum number of cases to show, or 0 to show all matching cases.");
                tbl.AddInt("sort1", false, "0", "", "Enumeration which specifies the first field to sort by.");
                tbl.AddInt("sort2", false, "0", "", "Enumeration which specifies the second field to sort by.");
                tbl.AddInt("sort3", false, "0", "", "Enumeration which specifies the third field to sort by.");
                // The three ixPluginSort columns go with sort1 to sort3. A value of -1 means the
                // sort field belongs to DrataRa itself, and any other value names the plugin that
                // owns it.
                tbl.AddInt("ixPluginSort1", true, "-1", "", "Plugin which owns the first sort field, or -1 for DrataRa.");
                tbl.AddInt("ixPluginSort2", true, "-1", "", "Plugin which owns the second sort field, or -1 for DrataRa.");
                tbl.AddInt("ixPluginSort3", true, "-1", "", "Plugin which owns the third sort field, or -1 for DrataRa.");
                tbl.AddSmallInt("fDescendingSort1", true, "0", "", "Boolean flag indicating whether the first sort field is ascending.");
                tbl.AddSmallInt("fDescendingSort2", true, "0", "", "Boolean flag indicating whether the second sort field is ascending.");
                tbl.AddSmallInt("fDescendingSort3", true, "0", "", "Boolean flag indicating whether the third sort field is ascending.");
                tbl.AddInt("ixFixFor", false, "0", "", "Foreign key to the FixFor table indicating the Fix For selected for this filter or -1 for all fix fors.");
                tbl.AddInt("openInLast", false, "0", "", "Enumeration indicating how recently the case should have been opened, or -1 to include all.");
                tbl.AddInt("ixPerson", false, "", "", "Owner of this filter.");
                tbl.AddVarchar("sFilterName", 40, false, "", "", "Name of this filter.");
                tbl.AddVarchar("fClosedBugs", 4, false, "'OFF'", "", "\"ON\" if the filter includes closed bugs, \"OFF\" if the filter does not include closed bugs.");
                // By this description, ixPriority 3 with priorityRange -1 selects priorities less
                // than or equal to 3, with 0 it selects exactly 3, and with 1 it selects 3 and
                // above.
                tbl.AddInt("priorityRange", false, "", "", "Controls how the ixPriority column is interpreted: -1 = less than or equal to priority, 0 = equal to priority, 1 = greater than or equal to priority.");
                tbl.AddVarchar("sentBy", 255, false, "''", "", "Full or partial e-mail address of person submitting the case for this filter.");
                tbl.AddVarchar("sComputer", 255, false, "''", "", "Value to filter on in the first Extra field (labeled \"Computer\" by default).");
                tbl.AddVarchar("sVersion", 255, false, "''", "", "Value to filter on in the second Extra field (labeled \"Version\" by default).");
                tbl.AddInt("resolvedInLast", false, "", "", "Enumeration indicating how recently the case should have been resolved, or -1 to include all.");
                tbl.AddInt("closedInLast", false, "", "", "Enumeration indicating how recently the case should have been closed, or -1 to include all.");
                tbl.AddInt("dueInNext", false, "", "", "Enumeration indicating when the case should be due, or -1 to include all.");
                tbl.AddInt("ixCategory", false, "", "", "Foreign key to the Category table indicating the Category selected for this filter or -1 for all categories.");
                tbl.AddInt("fMissingEstimate", false, "0", "", "Filters for cases missing estimates.");
                tbl.AddInt("fNoParent", false, "0", "", "Filters for cases with no parent.");
                tbl.AddInt("fNoChildren", false, "0", "", "Filters for cases with no subcases.");
                tbl.AddInt("fSubscribedBugs", false, "0", "", "Filters to show only cass to which the user is subscribed.");
                tbl.AddInt("fSeenByMe", false, "0", "", "Filters to show only bugs I have viewed before.");
                // fGlobal defaults to 0, so a filter is private to its owner unless it is marked
                // global. It has the column-level name PopulateFilterFGlobal.
                tbl.AddSmallInt("fGlobal", true, "0", "PopulateFilterFGlobal", "1 for a global filter, available to all users.");
                tbl.AddInt("fGridView", false, "1", "", "");
                tbl.AddInt("fFlatView", false, "0", "", "1 if cases shown in flat grid view, 0 if hierarchical outline view.");
                tbl.AddText("sSearchFor", false, "", "", "The search to combine with the filter results.");
                // sTags holds tags separated by colons, so two tags a and b are stored as a:b.
                // TagEvent.sTags uses the same form.
                tbl.AddText("sTags", false, "", "", "The colon-separated list of tags filtered on.");
                tbl.AddText("sView", true, "''", "", "View for the filter");
                tbl.AddIndex("FiltersFilterName", "sFilterName", "");
                // FilterixPerson supports listing a person's saved filters, and FiltersFilterName
                // supports finding a filter by its name.
                tbl.AddIndex("FilterixPerson", "ixPerson", "");

                // FixFor rows are milestones. ixProject -1 marks a milestone open to every
                // project, and fInactive has its own name string for existing rows.
                tbl = AddTable("FixFor", "PopulateFixFor", "The FixFor table holds one row for each milestone of a project in the database.");
                tbl.AddPrimaryKey("ixFixFor");
                tbl.AddVarchar("sFixFor", 255, false, "", "", "Name of the release.");
                tbl.AddDate("dt", false, "", "", "The planned date in UTC of the release, or Null for (None).");
                tbl.AddInt("fDeleted", false, "0", "", "1 if deleted (not visible)");
                tbl.AddInt("ixProject", false, "0", "", "Foreign key to the Project table. -1 for releases that are available to all projects.");
                tbl.AddSmallInt("fInactive", false, "0", "PopulateFixforInactive", "0 if cases can be assigned to this release, 1 if cases cannot be assigned to this release.");
                tbl.AddDate("dtStart", false, "", "", "The earliest possible start date in UTC, or Null for start as soon as possible.");
                tbl.AddVarchar("sStartNote", 255, false, "", "", "An explanation for what the start date means, or Null if dtStart is Null.");

                // Each FixForDependency row says that ixFixFor depends on ixFixForDependsOn. The
                // index covers only the dependent side.
                tbl = AddTable("FixForDependency", "", "The FixForDependency table holds one row for each strict milestone dependency.");
                tbl.AddPrimaryKey("ixFixForDependency");
                tbl.AddInt("ixFixFor", true, "", "", "Foreign key to the FixFor table.");
                tbl.AddInt("ixFixForDependsOn", true, "", "", "Foreign key to the FixFor table for the milestone whose completion ixFixFor depends on.");
                tbl.AddIndex("FixForDependencyixFixFor", "ixFixFor", "");

                // Holiday rows with ixPerson 0 apply site-wide. dtHolidayEnd was added with its
                // own name string, PopulateHolidayDtHolidayEnd.
                tbl = AddTable("Holiday", "", "The Holidays table contains one row for each holiday you have created when customizing your working schedule.");
                tbl.AddPrimaryKey("ixHoliday");
                tbl.AddInt("ixPerson", true, "0", "", "The person taking this holiday, or 0 for site-wide.");
                tbl.AddVarchar("sHoliday", 255, false, "", "", "Name of the holiday.");
                tbl.AddDate("dtHoliday", false, "", "", "The date and time when the holiday occurs. Timezone-agnostic.");
                tbl.AddDate("dtHolidayEnd", false, "", "PopulateHolidayDtHolidayEnd", "The date and time when the holiday ends. Timezone-agnostic.");

                // IndexDelta records a change by type name and id, with fDeleted marking removals.
                // Its index puts sType first, then fDeleted, then ix, so all pending changes of
                // one type and kind can be read together.
                tbl = AddTable("IndexDelta", "", "The change information that does not fit into BugEvents");
                tbl.AddPrimaryKey("ixIndexDelta");
                tbl.AddVarchar("sType", 255, false, "", "", "The type of index delta, eg case");
                tbl.AddInt("ix", false, "", "", "The index of the item based on the sType case -> ixBug");
                tbl.AddInt("fDeleted", false, "0", "", "1 if the change was that the item was removed from the database");
                tbl.AddIndex("IX_sType", "sType, fDeleted, ix", "");

                // IndexFile and IndexFilePage store files in the database. Each IndexFile row
                // describes one file, and its content lies in IndexFilePage rows numbered by
                // nPage.
                tbl = AddTable("IndexFile", "", "The files that comprise the full text index");
                tbl.AddPrimaryKey("ixIndexFile");
                tbl.AddVarchar("sPrefix", 255, true, "''", "", "The name of the directory");
                tbl.AddVarchar("sFilename", 255, true, "''", "", "The name of the file");
                tbl.AddVarchar("sLockKey", 255, true, "''", "", "The unique key used to hold a lock");
                // Each pair of int columns named Lo and Hi records a single quantity. One 32-bit
                // int column holds at most 2,147,483,647, so a larger value cannot fit in a single
                // column of that type.
                tbl.AddInt("nLastModifiedLo", true, "0", "", "The date the file was last modified");
                tbl.AddInt("nLastModifiedHi", true, "0", "", "The date the file was last modified");
                tbl.AddInt("cbLengthLo", true, "0", "", "The length of the file");
                tbl.AddInt("cbLengthHi", true, "0", "", "The length of the file");
                // ixFirstGeneration and ixLastGeneration both default to 1, so a new file spans
                // generation 1 only until they are set. Both have their own index for range
                // lookups.
                tbl.AddInt("ixFirstGeneration", true, "1", "", "The first generation where this file exists");
                tbl.AddInt("ixLastGeneration", true, "1", "", "The last generation where this file exists");
                // dtExpires pairs with sLockKey. Its description says that after this time the
                // lock can be broken by force.
                tbl.AddDate("dtExpires", false, "", "", "The time after which the lock can be force unlocked");
                tbl.AddIndex("IX_sFilename", "sFilename", "");
                tbl.AddIndex("IX_ixFirstGeneration", "ixFirstGeneration", "");
                tbl.AddIndex("IX_ixLastGeneration", "ixLastGeneration", "");

                tbl = AddTable("IndexFilePage", "", "The page of a file in the full text index");
                tbl.AddPrimaryKey("ixIndexFilePage");
                tbl.AddInt("ixIndexFile", true, "0", "", "The file the page belongs to");
                tbl.AddInt("nPage", true, "0", "", "The n'th page of the file");
                // Each page holds up to 8000 bytes. If a file is split into full pages, 20,000
                // bytes take three pages of 8000, 8000 and 4000, with nPage 0 to 2 or 1 to 3.
                // IX_ixIndexFile_nPage reads them in order.
                tbl.AddBinary("sPage", 8000, false, "", "", "The data for the page");
                tbl.AddIndex("IX_ixIndexFile_nPage", "ixIndexFile, nPage", "");

                // CookiePersist holds several kinds of log-on token in one table.
                // CookiePersistToken supports looking up a row by its token value, which is up to
                // 40 characters.
                tbl = AddTable("CookiePersist", "", "Log-on tokens: \"Log on automatically\" cookies, API and plugin tokens.");
                tbl.AddPrimaryKey("ixCookiePersist");
                tbl.AddVarchar("cookiesite", 255, true, "''", "", "The cookie path of the site that gave the token.");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table.");
                tbl.AddVarchar("token", 40, true, "''", "", "The token.");
                tbl.AddInt("ixPlugin", true, "0", "", "Foreign key to the Plugin table, or 0 for a log-on or API token.");
                tbl.AddIndex("CookiePersistToken", "token", "");

                tbl = AddTable("License", "", "The machine name the licensing code gave this site (spid).");
                tbl.AddPrimaryKey("ixLicenseSpid");
                tbl.AddVarchar("spid", 255, true, "''", "", "The machine name.");

                // Licenses has three pairs of columns, each a 255-character text column followed
                // by a 1000-byte binary column. The descriptions are empty apart from the table's
                // own.
                tbl = AddTable("Licenses", "", "The Licenses table contains the licenses for your copy of DrataRa. Its structure is undocumented.");
                tbl.AddPrimaryKey("ixLicense");
                tbl.AddVarchar("sLicense", 255, false, "''", "", "");
                tbl.AddBinary("sSignature", 1000, false, "", "", "");
                tbl.AddVarchar("sLicense2", 255, false, "''", "", "");
                tbl.AddBinary("sSignature2", 1000, false, "", "", "");
                tbl.AddVarchar("sLicense3", 255, false, "''", "", "");
                tbl.AddBinary("sSignature3", 1000, false, "", "", "");

                // Mailbox holds connection details, defaults for new cases, and auto-reply
                // settings for one mailbox. It declares no index.
                tbl = AddTable("Mailbox", "", "The Mailbox table contains one row for each mailbox defined within FogBogz.");
                tbl.AddPrimaryKey("ixMailbox");
                tbl.AddVarchar("sEmail", 255, true, "''", "", "E-mail address of the mailbox.");
                tbl.AddVarchar("sFullName", 255, true, "''", "", "Full name to be used when sending mail from this mailbox.");
                tbl.AddVarchar("sUser", 255, true, "''", "", "Username on the mail server.");
                tbl.AddVarchar("sPass", 255, true, "''", "", "Password on the mail server.");
                tbl.AddVarchar("sServer", 255, true, "''", "", "Mail server name.");
                tbl.AddVarchar("sPort", 255, true, "''", "", "Port to use on the mail server.");
                tbl.AddVarchar("sURLPrefix", 255, true, "''", "", "Top-level URL of your DrataRa installation.");
                tbl.AddText("sTemplate", true, "''", "", "Message template for replies.");
                tbl.AddInt("ixProject", true, "0", "", "Foreign key to the Project table, indicating the default for new cases created by mail.");
                tbl.AddInt("ixArea", true, "0", "", "Foreign key to the Area table, indicating the default for new cases created by mail.");
                tbl.AddInt("ixFixFor", true, "0", "", "Foreign key to the FixFor table, indicating the default for new cases created by mail.");
                tbl.AddInt("ixPriority", true, "0", "", "Foreign key to the Priority table, indicating the default for new cases created by mail.");
                tbl.AddInt("ixPersonOpenedBy", true, "0", "", "Foreign key to the Person table, indicating the default user opened by for new cases created by mail.");
                tbl.AddInt("ixPersonAssignedTo", true, "0", "", "Foreign key to the Person table, indicating the default user assigned to for new cases created by mail.");
                // nDeleteSPAM and nDeleteInquiries have no default. Both are counts of days.
                tbl.AddInt("nDeleteSPAM", false, "", "", "Delete closed messages marked as spam that are older than this many days.");
                tbl.AddInt("nDeleteInquiries", false, "", "", "Delete closed messages marked as inquiries that are older than this many days.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "1 if this mailbox has been deleted.");
                tbl.AddSmallInt("fAutoSort", false, "0", "", "1 if mail to this mailbox should be autosorted.");
                tbl.AddSmallInt("fAutoReply", false, "0", "", "1 if mail to this mailbox should generate an autoreply.");
                tbl.AddText("sReplySubject", true, "''", "", "Subject line for autoreplies.");
                tbl.AddText("sReplyMessage", true, "''", "", "Message for autoreplies.");
                tbl.AddSmallInt("fDueDate", false, "0", "", "1 if cases should automatically generate due dates.");
                tbl.AddInt("nDue", true, "0", "", "Number of time units until a newly created case is due.");
                // By these descriptions, nDue 2 with nDueTime 4 makes a new case due two working
                // days after it is created. nDue 2 with nDueTime 1 makes it due in two hours.
                tbl.AddInt("nDueTime", true, "0", "", "Which time unit to use when generating due dates (1=hours, 2=working hours, 3=days, 4=working days).");
                tbl.AddDate("dtLastChecked", true, "'2000-01-01 12:00:00'", "", "When the mailbox was last checked in UTC.");
                // By this description, with the default of 15 a mailbox is due for another check
                // 15 seconds after dtLastChecked.
                tbl.AddInt("nInterval", true, "15", "", "How many seconds to wait between mailbox checks.");
                tbl.AddSmallInt("fTrialMailbox", false, "0", "PopulateMailboxFTrialMailbox", "1 if this is a special DrataRa trial mailbox");
                tbl.AddVarchar("sAliases", 255, true, "''", "", "Alternate aliases for this box");
                tbl.AddText("sSeenMessages", true, "''", "", "Messages we have already downloaded");
                tbl.AddSmallInt("fIMAP", true, "0", "", "Use IMAP protocol");
                tbl.AddSmallInt("fDeleteMessages", true, "1", "", "Delete messages from server");

                // MailQueue holds outgoing messages. cTries counts delivery attempts starting from
                // 0, and ixOther points to a row whose table nType identifies.
                tbl = AddTable("MailQueue", "", "The MailQueue contains messages being sent by DrataRa itself.");
                tbl.AddPrimaryKey("ixMailQueue");
                tbl.AddDate("dt", false, "", "", "The date in UTC that the message was placed in the queue.");
                tbl.AddText("sHeaders", true, "''", "", "SMTP headers for the message.");
                tbl.AddText("sMessage", true, "''", "", "Message text.");
                tbl.AddInt("cTries", true, "0", "", "Delivery attempts.");
                tbl.AddSmallInt("nType", true, "0", "", "Origin of Message");
                tbl.AddInt("ixOther", false, "0", "", "Related entry in another table");

                tbl = AddTable("EmailLog", "", "");
                tbl.AddPrimaryKey("ixEmailLog");
                tbl.AddDate("dt", true, "", "", "The date in UTC that the notification was sent.");
                tbl.AddInt("ixPerson", true, "0", "", "Person the notification was sent to.");
                tbl.AddInt("ixBugEvent", true, "0", "", "BugEvent the notification was sent in response to.");
                tbl.AddSmallInt("fSent", true, "0", "", "Whether or not the email was sent.");
                tbl.AddSmallInt("fAutoHeaders", true, "0", "", "Whether or not the email that triggered this notification seems to automatically generated");
                // The index order ixPerson, fSent, dt lets one person's notifications be split
                // into sent and unsent and then read by time.
                tbl.AddIndex("IX_ixPerson_fSent_dt", "ixPerson, fSent, dt", "");

                // DbSession and DbSessionData hold browser sessions. Session rows are found by
                // sSessionId, and data rows join to them through ixDbSession.
                tbl = AddTable("DbSession", "", "Identifies user browsing sessions.");
                tbl.AddPrimaryKey("ixDbSession");
                tbl.AddVarchar("sSessionId", 255, true, "''", "", "A unique session id");
                tbl.AddDate("dtLastAccess", false, "", "", "The date in UTC that the session was last accessed.");
                tbl.AddIndex("DbSession_sSessionId", "sSessionId", "");

                tbl = AddTable("DbSessionData", "", "Contains user session data key/value pairs.");
                tbl.AddPrimaryKey("ixDbSessionData");
                tbl.AddInt("ixDbSession", true, "0", "", "Foreign key to the DbSession table, indicating the user session that this belongs to.");
                tbl.AddVarchar("sKey", 255, true, "''", "", "The key for this piece of session data, unique within a session.");
                tbl.AddText("sValue", false, "", "", "The value for this piece of session data.");
                tbl.AddInt("fSerialized", true, "0", "", "True if sValue is a serialized object, False if it is a plain text string.");
                // Data rows are indexed only by ixDbSession. A lookup of one key finds the
                // session's rows through the index and then picks the row whose sKey matches.
                tbl.AddIndex("DbSessionData_ixDbSession", "ixDbSession", "");

                // ID and Version are the only tables in this method with no AddPrimaryKey call. ID
                // holds one text column of up to 30 characters.
                tbl = AddTable("ID", "", "The ID table contains a single row with a unique identifier for this DrataRa database.");
                tbl.AddVarchar("id", 30, true, "''", "", "The unique identifier for this DrataRa database.");

                // TimeInterval records time one person spent on one case. By its description, a
                // null dtEnd marks the interval that is still running.
                tbl = AddTable("TimeInterval", "", "Holds information about time intervals used by developers working on bugs.");
                tbl.AddPrimaryKey("ixInterval");
                tbl.AddInt("ixPerson", true, "", "", "The person for whom this time interval applies.");
                tbl.AddInt("ixBug", true, "", "", "The bug that the person was working on.");
                tbl.AddDate("dtStart", true, "", "", "Date in UTC that the interval began.");
                tbl.AddDate("dtEnd", false, "", "", "Date in UTC that the interval ends, or null if it's the current interval.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "True if this TimeInterval has been deleted.");
                // The key is ixBug and fDeleted, with ixPerson, dtStart and dtEnd passed as the
                // extra list. Summing one case's intervals that are not deleted can read those
                // values from this index.
                tbl.AddIndexWithInclude("IX_IxBugFDeletedAll", "ixBug, fDeleted", "ixPerson, dtStart, dtEnd", "");
                tbl.AddIndex("IX_IxPersonCompound", "ixPerson, ixBug, dtStart", "");
                // Starting with dtEnd lets open intervals, which have a null end, be found
                // together, along with intervals that end in a range.
                tbl.AddIndex("IX_DtEndFDeleted", "dtEnd, fDeleted", "");

                tbl = AddTable("PasswordResetCode", "", "Holds password reset codes.");
                tbl.AddPrimaryKey("ixPasswordResetCode");
                tbl.AddInt("ixPerson", true, "", "", "Foreign key to the Person table indicating the person to whom this code applies.");
                tbl.AddVarchar("sPasswordResetCode", 255, false, "''", "", "Code to allow password reset via 'Forgotten Password'");
                // The compound index puts ixPerson first and then the code, so checking a
                // submitted code for a person can seek on both.
                tbl.AddIndex("PasswordResetCode_Compound1", "ixPerson,sPasswordResetCode", "");

                // Person is the widest table in this method. Besides its own columns it stores the
                // person's current filter in the FILTER_ columns and the person's locale and
                // schedule timestamps.
                tbl = AddTable("Person", "PopulatePerson", "The Person table holds one row for each licensed user of DrataRa.");
                tbl.AddPrimaryKey("ixPerson");
                tbl.AddVarchar("sFullName", 50, false, "", "", "Person's name.");
                // This length is the only one in the method that comes from a call,
                // __Global.__Current.GetEmailFieldLenMax(). __Current must therefore be non-null
                // when LoadTables reaches this line, or the call throws a NullReferenceException.
                tbl.AddVarchar("sEmail", __Global.__Current.GetEmailFieldLenMax(), false, "''", "", "Person's email address.");
                tbl.AddVarchar("sPassword", 50, false, "", "", "Person's password.");
                tbl.AddInt("fNotify", false, "0", "", "1 if the user wants email notifications, 0 if they do not");
                tbl.AddInt("fEscalationReport", false, "0", "", "1 if this user should get escalation reports via e-mail.");
                tbl.AddVarchar("sVersion", 40, false, "", "", "Last value entered in the first Extra field.");
                tbl.AddVarchar("sComputer", 80, false, "", "", "Last value entered in the second Extra field.");
                tbl.AddVarchar("sPhone", 32, false, "", "", "User's phone number.");
                tbl.AddInt("fExpert", false, "0", "", "1 if the user is running in expert mode.");
                tbl.AddInt("fAdministrator", false, "0", "", "1 if the user is an administrator.");
                tbl.AddInt("fDeleted", false, "0", "", "1 if the user has been deleted.");
                tbl.AddVarchar("sFrom", 255, false, "''", "", "From address to use on e-mail from this user.");
                tbl.AddInt("fGridView", false, "0", "", "1 if this user views cases in grid view, 0 for list view.");
                tbl.AddInt("ixArea", false, "", "", "Last area that this user entered a case for.");
                tbl.AddInt("ixBugWorkingOn", true, "0", "", "Bug on which developer is currently working.");
                tbl.AddVarchar("sVersionSeen", 255, false, "''", "", "Last version upgrade message seen (for administrators only)");
                tbl.AddVarchar("sVersionSeenKiln", 255, false, "''", "", "Last Kiln version upgrade message seen (for administrators only)");
                tbl.AddVarchar("sContractSeen", 255, false, "''", "", "Last support contract message seen (for administratros only)");
                tbl.AddVarchar("sPasswordVersion", 255, false, "''", "", "Controls which version of the password library DrataRa uses.");
                // sSnippetKey is only 2 characters long and defaults to a quoted backtick. It also
                // has a column-level name string for existing rows.
                tbl.AddVarchar("sSnippetKey", 2, true, "'`'", "PopulatePersonsSnippetKey", "Keystroke used to activate snippets.");
                tbl.AddVarchar("sLDAPUid", 50, false, "", "", "This person's LDAP UID.");
                tbl.AddInt("fMostRecentEventFirst", true, "0", "", "1=Show the most recent BugEvents first when viewing a bug.");
                tbl.AddSmallInt("fCommunity", true, "0", "", "1 if this is a community (discussion and wiki only) user.");
                tbl.AddSmallInt("fConfirmed", true, "0", "", "(Community users only) 1 if this user has confirmed email by logging in.");
                tbl.AddSmallInt("fVirtual", true, "0", "", "1 if this is a virtual (cannot log in) user.");
                tbl.AddVarchar("sHomepage", 255, false, "''", "", "User's homepage (optional)");
                tbl.AddDate("dtRegistered", false, "", "", "Date in UTC that the user first registered");
                // ixPersonNoLongerSpy, fSparePerson and fPluginIndependent are licensing flags.
                // All three default to 0.
                tbl.AddInt("ixPersonNoLongerSpy", true, "0", "", "1 if this person may not log on as a licensed user (licensing).");
                tbl.AddSmallInt("fSparePerson", true, "0", "", "1 if this person may log on when every licence is in use (licensing).");
                tbl.AddSmallInt("fPluginIndependent", true, "0", "", "1 if this person exists only for a plugin and may not log on (licensing).");
                // Every FILTER_ column here has a Filter column of the same name after the prefix,
                // for example FILTER_ixProject and Filter.ixProject. Filter's ixPerson, fGlobal
                // and fGridView have no FILTER_ counterpart. Most FILTER_ key columns default to
                // -1, while several of Filter's have no default.
                tbl.AddVarchar("FILTER_fOpenBugs", 4, false, "'ON'", "", "");
                tbl.AddVarchar("FILTER_fClosedBugs", 4, false, "'OFF'", "", "");
                tbl.AddInt("FILTER_ixProject", false, "-1", "", "");
                tbl.AddInt("FILTER_ixArea", false, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonOpenedBy", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonCommunityOpenedBy", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonAssignedTo", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonResolvedBy", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonClosedBy", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPersonLastEditedBy", true, "-1", "", "");
                tbl.AddInt("FILTER_ixStatus", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPriority", true, "-1", "", "");
                tbl.AddInt("FILTER_maxrecords", false, "0", "", "");
                tbl.AddInt("FILTER_sort1", true, "0", "", "");
                tbl.AddInt("FILTER_sort2", true, "0", "", "");
                tbl.AddInt("FILTER_sort3", true, "0", "", "");
                tbl.AddInt("FILTER_ixPluginSort1", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPluginSort2", true, "-1", "", "");
                tbl.AddInt("FILTER_ixPluginSort3", true, "-1", "", "");
                tbl.AddSmallInt("FILTER_fDescendingSort1", true, "0", "", "");
                tbl.AddSmallInt("FILTER_fDescendingSort2", true, "0", "", "");
                tbl.AddSmallInt("FILTER_fDescendingSort3", true, "0", "", "");
                tbl.AddInt("FILTER_ixFixFor", true, "-1", "", "");
                tbl.AddInt("FILTER_openInLast", true, "-1", "", "");
                tbl.AddInt("FILTER_priorityRange", true, "0", "", "");
                tbl.AddVarchar("FILTER_sentBy", 255, true, "''", "", "");
                tbl.AddVarchar("FILTER_sComputer", 255, true, "''", "", "");
                tbl.AddVarchar("FILTER_sVersion", 255, true, "''", "", "");
                tbl.AddInt("FILTER_resolvedInLast", true, "-1", "", "");
                tbl.AddInt("FILTER_closedInLast", true, "-1", "", "");
                tbl.AddInt("FILTER_dueInNext", true, "-1", "", "");
                tbl.AddInt("FILTER_ixCategory", true, "-1", "", "");
                tbl.AddInt("FILTER_fFlatView", true, "0", "", "");
                tbl.AddInt("FILTER_fNoParent", true, "0", "", "");
                tbl.AddInt("FILTER_fNoChildren", true, "0", "", "");
                tbl.AddInt("FILTER_fMissingEstimate", true, "0", "", "");
                tbl.AddInt("FILTER_fSubscribedBugs", true, "0", "", "");
                tbl.AddInt("FILTER_fSeenByMe", true, "0", "", "");
                // FILTER_sFilterName is the only FILTER_ column with a description and a name
                // string. It is 40 characters long, the same as Filter.sFilterName.
                tbl.AddVarchar("FILTER_sFilterName", 40, true, "''", "PopulatePersonFILTER_sFilterName", "The name of the last filter the person loaded");
                tbl.AddText("FILTER_sSearchFor", false, "", "", "");
                // sLocale, sLanguage and sTimeZoneKey all default to the quoted literal '*',
                // unlike the locale columns of FBLanguage, which have no default.
                tbl.AddVarchar("sLocale", 11, true, "'*'", "", "The locale code for the date/number language (i.e., \"en-us\")");
                tbl.AddVarchar("sLanguage", 11, true, "'*'", "", "The locale code for the UI language (i.e., \"en-us\")");
                tbl.AddVarchar("sTimeZoneKey", 255, true, "'*'", "", "A key that defines the time zone setting for this person's account (i.e., \"Eastern Standard Time\"). The values for this setting are operating system dependent.");
                // dtLastDailyTask defaults to a fixed literal and has its own name string.
                // dtLastScheduleMaint, on the next line, has no default.
                tbl.AddDate("dtLastDailyTask", true, "'2000-01-01 01:00:00'", "PopulatePersonDtDailyTask", "Date and time in UTC that the last daily task was run for this person.");
                tbl.AddDate("dtLastScheduleMaint", false, "", "PopulatePersonDtLastScheduleMaint", "The date ScheduleMaint was last run for this person. (in UTC)");
                tbl.AddDate("dtLastActivity", false, "", "", "Time of last activity");
                tbl.AddText("FILTER_sTags", false, "", "", "");
                // If each help tip owns one bit, disabling the tips at bits 0 and 2 gives 1 + 4 =
                // 5 in bfHelpTips. The default of 0 means no tip has been disabled.
                tbl.AddInt("bfHelpTips", true, "0", "", "Bitfield of help tips the user has seen and disabled");
                tbl.AddInt("cFailedLogons", true, "0", "", "Number of recent failed logons");
                tbl.AddSmallInt("fRecurseBugChildren", true, "1", "", "1 if this user recursively resolves and closes subcases by default.");
                tbl.AddSmallInt("fPaletteExpanded", true, "0", "", "1 if this user has expanded the \"Add Fields\" palette.");
                tbl.AddSmallInt("fPaletteModified", true, "0", "", "1 if this user has ever modified their \"Add Fields\" palette.");
                tbl.AddText("FILTER_sView", true, "''", "", "View of the filter");
                tbl.AddVarchar("sPasswordLastGuess", 50, true, "''", "", "Most recent password guess.");
                // IX_PersonCompound starts with ixPerson and carries name, phone, e-mail and
                // fNotify, so reading those for a known person can come from the index alone.
                tbl.AddIndex("IX_PersonCompound", "ixPerson, sFullName, sPhone, sEmail, fNotify", "");
                tbl.AddIndex("Person_sFullName", "sFullName", "");
                tbl.AddIndex("PersonSuggested2", "fDeleted, sFullName", "");
                tbl.AddIndex("PersonSuggested3", "ixPerson, fAdministrator, sFullName, fDeleted", "");
                tbl.AddIndex("IX_IxPersonFDeletedFCommunity", "ixPerson,fDeleted,fCommunity", "");
                tbl.AddIndex("IX_FCommunityFDeletedFVirtualIxPerson", "fCommunity,fDeleted,fVirtual,ixPerson, fAdministrator", "");
                tbl.AddIndex("IX_FVirtualSEmailIxPersonFDeleted", "fVirtual, sEmail, ixPerson,fDeleted", "");
                tbl.AddFulltextIndex("IXF_Person_sFullName", "sFullName", "PersonPrimaryKey", "");
                tbl.AddFulltextIndex("IXF_Person_sEmail", "sEmail", "PersonPrimaryKey", "");

                // PermissionGroup rows are groups of persons, with membership in
                // PermissionGroupMember and rights in ACL.ixPermissionGroup. Both fDeleted and
                // fCommunity default to 0.
                tbl = AddTable("PermissionGroup", "PopulatePermissionGroups", "The PermissionGroup table contains permissionable groups");
                tbl.AddPrimaryKey("ixPermissionGroup");
                tbl.AddVarchar("sName", 255, true, "''", "", "Name of the client or department.");
                tbl.AddText("sNotes", false, "''", "", "Notes describing the group.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "1 if deleted, 0 if not");
                tbl.AddSmallInt("fCommunity", true, "0", "", "1 if deleted, 0 if not");

                tbl = AddTable("PermissionGroupMember", "", "A table for determining membership in a PermissionGroup");
                tbl.AddPrimaryKey("ixPermissionGroupMember");
                tbl.AddInt("ixPermissionGroup", true, "0", "", "The PermissionGroup ixPerson is a member of");
                tbl.AddInt("ixPerson", true, "0", "", "The person who is a member of specified ixPermissionGroup");
                tbl.AddIndex("IX_IxPermissionGroup", "ixPermissionGroup", "");
                // PermissionGroupMember has two single-column indexes, one for each direction: the
                // members of a group and the groups of a person.
                tbl.AddIndex("IX_IxPerson", "ixPerson", "");

                tbl = AddTable("Prediction", "", "The Prediction table contains one row for each prediction made by the Bayesian classifier.");
                tbl.AddPrimaryKey("ixPrediction");
                tbl.AddInt("ixBug", false, "", "", "Foreign key to the Bug table.");
                tbl.AddInt("ixAreaA", false, "", "", "Foreign key to the Area table for the first candidate area.");
                tbl.AddInt("ixAreaB", false, "", "", "Foreign key to the Area table for the second candidate area.");
                tbl.AddFloat("dProb", false, "0", "", "Probability of the prediction.");
                tbl.AddVarchar("sCluesA", 255, false, "''", "", "Clues indicating that the case belongs in Area A.");
                tbl.AddVarchar("sCluesB", 255, false, "''", "", "Clues indicating that the case belongs in Area B.");
                // By this description, fWinner 1 picks ixAreaA and 2 picks ixAreaB. 0 is a tie,
                // which is the case where neither area's clues decide.
                tbl.AddSmallInt("fWinner", false, "", "", "Flag indicating prediction: 0=tie, 1=Area A, 2=Area B.");
                tbl.AddIndex("IX_IxBug", "ixBug", "");

                tbl = AddTable("Priority", "PopulatePriority", "The Priority table holds one row for each priority that can be assigned to a case. It will always hold exactly seven rows.");
                tbl.AddPrimaryKey("ixPriority");
                tbl.AddVarchar("sPriority", 255, false, "''", "", "Text description of the priority");
                // fDefault defaults to 0 and has the name string SetDefaultPriority, not one
                // beginning Populate.
                tbl.AddSmallInt("fDefault", true, "0", "SetDefaultPriority", "1 if this is the default priority for new cases, 0 otherwise.");

                tbl = AddTable("Project", "PopulateProject", "The Project table holds one row for each project in the DrataRa database.");
                tbl.AddPrimaryKey("ixProject");
                tbl.AddVarchar("sProject", 128, false, "", "", "The name of the project.");
                tbl.AddInt("ixPersonOwner", false, "", "", "Foreign key to the Person table indicating the primary contact for this project.");
                tbl.AddInt("fDeleted", true, "0", "", "0 if this project is active, -1 if it has been deleted.");
                tbl.AddSmallInt("fInbox", true, "0", "", "1 if this project can be used as an inbox to receive mail, 0 otherwise.");
                // ixWorkflow defaults to 1, so a project inserted without this column refers to
                // the Workflow row with key 1.
                tbl.AddInt("ixWorkflow", true, "1", "", "Foreign key to the Workflow table.");
                tbl.AddText("sPublicSubmitEmail", false, "", "", "Email Template to send on reciept of new case. If blank or null, the default template is used");

                // ProjectView keeps one person's last choices for the project status page. It has
                // single-column indexes on ixPerson and ixProject.
                tbl = AddTable("ProjectView", "", "The ProjectView remembers each user's last view of the project status page.");
                tbl.AddPrimaryKey("ixProjectView");
                tbl.AddInt("ixPerson", false, "", "", "The person who viewed.");
                tbl.AddInt("ixProject", false, "", "", "The Project viewed.");
                tbl.AddInt("ixFixFor", false, "", "", "The FixFor the person last viewed for this project.");
                tbl.AddInt("ixPriority", false, "", "", "The Priority the person last viewed for this project.");
                tbl.AddInt("nGraphType", false, "", "", "The GraphType the person last viewed for this project.");
                tbl.AddIndex("ProjectViewixPerson", "ixPerson", "");
                tbl.AddIndex("ProjectViewixProject", "ixProject", "");

                tbl = AddTable("Scout", "", "The rows in this table determine how to treat incoming crash reports submitted via BugScout");
                tbl.AddPrimaryKey("ixScout");
                tbl.AddVarchar("Description", 255, true, "''", "", "Error number and text description unique to this crash.");
                tbl.AddInt("ixBug", true, "0", "", "Foreign key to the Bug table indicating the bug that this Scout entry applies to.");
                tbl.AddText("sMessage", true, "''", "", "Message (if any) to send back to the user reporting the crash.");
                // fStopReporting defaults to 0. By its description, setting it to 1 makes later
                // reports with the same Description be ignored.
                tbl.AddSmallInt("fStopReporting", true, "0", "", "If set to 1, new reports matching this description will be ignored.");
                tbl.AddIndex("IX_IxBug", "ixBug", "");

                // ShipDate keeps three confidence levels, each as a date and two hour totals. By
                // the descriptions, a milestone with hrsMidThis 40 whose earlier milestones total
                // 60 hours at middle confidence has hrsMid 100.
                tbl = AddTable("ShipDate", "", "The Shipdate table contains low, middle, and high confidence shipdates for each Priority for each assignable FixFor, calculated daily.");
                tbl.AddPrimaryKey("ixShipDate");
                tbl.AddInt("ixFixFor", true, "0", "", "Foreign key to the FixFor table indicating the FixFor that this ShipDate applies to.");
                // ixPriority defaults to 7, where the other foreign keys in this table default to
                // 0.
                tbl.AddInt("ixPriority", true, "7", "", "Foreign key to the Priority table indicating the Priority that this ShipDate applies to.");
                tbl.AddDate("dtCalc", true, "", "", "The date in UTC on which this ShipDate was calculated");
                tbl.AddDate("dtLow", true, "", "", "Low confidence ship date in UTC");
                tbl.AddDate("dtMid", true, "", "", "Middle confidence ship date in UTC");
                tbl.AddDate("dtHigh", true, "", "", "High confidence ship date in UTC");
                tbl.AddFloat("hrsLow", true, "0", "", "Low confidence projected hours for this milestone and all preceding in the project");
                tbl.AddFloat("hrsMid", true, "0", "", "Middle confidence projected hours this milestone and all preceding in the project");
                tbl.AddFloat("hrsHigh", true, "0", "", "High confidence projected hours this milestone and all preceding in the project");
                tbl.AddFloat("hrsLowThis", true, "0", "", "Low confidence projected hours for this milestone only");
                tbl.AddFloat("hrsMidThis", true, "0", "", "Middle confidence projected hours for this milestone only");
                tbl.AddFloat("hrsHighThis", true, "0", "", "High confidence projected hours for this milestone only");
                tbl.AddDate("dtOfficial", false, "", "", "Official ship date in UTC");
                tbl.AddInt("fCompleted", true, "0", "", "There are no more tasks for this fixfor with open time against them.");

                tbl = AddTable("Snippet", "", "The Snippet table contains one row for each snippet defined in the database.");
                tbl.AddPrimaryKey("ixSnippet");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table indicating the person who created the snippet.");
                tbl.AddSmallInt("fGlobal", true, "0", "", "0 for a personal snippet, 1 for a global snippet.");
                // sName allows only 16 characters, and the snippet body s is an unbounded text
                // column.
                tbl.AddVarchar("sName", 16, true, "''", "", "The name of the snippet.");
                tbl.AddText("s", true, "''", "", "The text of the snippet.");
                tbl.AddVarchar("sComment", 80, false, "", "", "Comment describing the snippet.");
                tbl.AddSmallInt("fDeleted", true, "0", "", "1 if the snippet has been deleted.");

                // SorterSetting stores each setting as a row. sKey is only 15 characters long, and
                // nValue is a float.
                tbl = AddTable("SorterSetting", "", "The SorterSetting table contains various settings used by the Bayesian e-mail classifier. It is organized as a series of key-value pairs, so that each row of the table actually contains a different piece of information. The actual settings here are undocumented.");
                tbl.AddPrimaryKey("ixSorterSetting");
                tbl.AddVarchar("sKey", 15, true, "''", "", "Setting name.");
                tbl.AddFloat("nValue", true, "0", "", "Setting value.");

                tbl = AddTable("SearchLog", "", "The SearchLog table contains information about searches");
                tbl.AddPrimaryKey("ixSearchLog");
                tbl.AddInt("ixPerson", true, "-1", "", "The id of the person who did the search");
                tbl.AddVarchar("sSearchFor", 255, true, "''", "", "The search string that was executed");
                // nLogType 0 records the query itself, and 1 or 2 records whether the searcher was
                // happy with the results. The index on ixPerson and sSearchFor groups one person's
                // searches by text.
                tbl.AddInt("nLogType", true, "0", "", "0 to log the query, 1 for happy with results, 2 for unhappy with results");
                tbl.AddIndex("IX_Person", "ixPerson,sSearchFor", "");

                tbl = AddTable("SorterToken", "", "The SorterToken table contains one row for each token used by the Bayesian e-mail classifier in sorting messages.");
                tbl.AddPrimaryKey("ixToken");
                // sToken has the name string AddTokenCaseSensitivity and an empty description.
                // IX_SToken supports finding a token by its text.
                tbl.AddVarchar("sToken", 40, false, "", "AddTokenCaseSensitivity", "");
                tbl.AddInt("nLatestDoc", false, "", "", "Number of the n'th latest trained document to contain this token, used to determine the age of tokens by evaluating how recently they have been trained.");
                tbl.AddIndex("IX_SToken", "sToken", "");

                tbl = AddTable("Status", "PopulateStatus", "The Status table holds one row for each status that can be assigned to a case. It is populated by the system and its contents never change.");
                tbl.AddPrimaryKey("ixStatus");
                tbl.AddVarchar("sStatus", 50, false, "", "", "Description of the status");
                // ixCategory -1 marks a status that applies to any category, so a lookup of the
                // statuses for one category has to include the -1 rows as well.
                tbl.AddInt("ixCategory", false, "", "", "Foreign key to the category table, indicating the category of cases to which this status applies. The special value -1 indicates a status that can apply to any category of case.");
                tbl.AddInt("fWorkDone", false, "0", "PopulateStatusFWorkDone", "1 indicates that for the purposes of EBS, bugs with this status code should be considered as historical data for completed bugs.");
                tbl.AddSmallInt("fResolved", true, "0", "", "1 (True) if bugs with this status code are considered Resolved");
                tbl.AddSmallInt("fDuplicate", false, "0", "PopulateStatusFDuplicate", "1 (True) if this status is a duplicate status and can include duplicate cases.");
                tbl.AddSmallInt("fDeleted", false, "0", "", "1 (True) if this status has been deleted.");
                tbl.AddInt("iOrder", true, "0", "PopulateStatusIOrder", "The order in which the status should be displayed.");

                // A subscription row names a person and one of three kinds of item. The three
                // indexes by item list subscribers, and the three by person plus item check one
                // person's subscription.
                tbl = AddTable("Subscriptions", "", "The Subscriptions table holds one row for each case that a person has subscribed to for e-mail notifications.");
                tbl.AddPrimaryKey("ixSubscription");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table.");
                tbl.AddInt("ixBug", true, "0", "", "Foreign key to the Bug table.");
                tbl.AddInt("ixWikiPage", true, "0", "", "Foreign key to the WikiPage table.");
                tbl.AddInt("ixDiscussTopic", true, "0", "", "Foreign key to the DiscussTopic table.");
                tbl.AddIndex("SubscriptionsixBug", "ixBug", "");
                tbl.AddIndex("SubscriptionsixWikiPage", "ixWikiPage", "");
                tbl.AddIndex("SubscriptionsixDiscussTopic", "ixDiscussTopic", "");
                tbl.AddIndex("SubscriptionsixPersonixBug", "ixPerson, ixBug", "");
                tbl.AddIndex("SubscriptionsixPersonixWikiPage", "ixPerson, ixWikiPage", "");
                tbl.AddIndex("SubscriptionsixPersonixDiscussTopic", "ixPerson, ixDiscussTopic", "");

                // TokenAssociation counts, for each token and area, the trained messages in that
                // area (cGood) and in the project's other areas (cBad). ixProject and ixArea are
                // declared as small ints.
                tbl = AddTable("TokenAssociation", "", "The TokenAssociation table contains one row for each association between a SorterToken and an Area.  These associations are used by the Bayesian classifier to automatically sort e-mail messages into areas.");
                tbl.AddPrimaryKey("ixTokenAssociation");
                tbl.AddInt("ixToken", false, "", "", "Foreign key to the SorterToken table, indicating the SorterToken being associated with an Area.");
                tbl.AddSmallInt("ixProject", false, "", "", "Foreign key to the Project table, indicating the Project of the associated Area.");
                tbl.AddSmallInt("ixArea", false, "", "", "Foreign key to the Area table, indicating the Area being associated with a SorterToken.");
                tbl.AddInt("cGood", false, "", "", "Number of messages containing the SorterToken that have been trained into the associated Area.");
                tbl.AddInt("cBad", false, "", "", "Number of messages containing the SorterToken that have been trained into any of the Project's Areas other than the associated Area.");
                tbl.AddIndex("IX_TokenAssociation", "ixToken, ixArea, ixProject", "");

                tbl = AddTable("Tokens", "", "The Tokens table records persistent user login information.");
                // This primary key is named ixToken, the same name that SorterToken uses.
                // TokenAssociation.ixToken is described as referring to SorterToken, not to this
                // table.
                tbl.AddPrimaryKey("ixToken");
                tbl.AddVarchar("fbToken", 30, true, "", "", "Unique token indicating a persisted session.");
                tbl.AddVarchar("sIPAddress", 50, true, "", "", "IP address the user logged in from.");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the persons table.");
                tbl.AddInt("ixPlugin", true, "0", "", "Foreign key to the plugins table, indicating that this token was created by a plugin and is only valid while that plugin is enabled.");
                tbl.AddIndex("IX_FBToken", "fbToken", "");
                tbl.AddIndex("IX_IxPersonFbToken", "ixPerson, fbToken", "");

                // The only index on TrainingRequest is IX_TrainingRequest, on ixRequest, which is
                // this table's primary key column.
                tbl = AddTable("TrainingRequest", "", "The TrainingRequest table contains information used to train the Bayesian e-mail sorter.");
                tbl.AddPrimaryKey("ixRequest");
                tbl.AddInt("ixBug", false, "", "", "Foreign key to the Bug table, indicating the case being trained on, or -1 if no specific case is involved.");
                tbl.AddInt("ixDiscussTopic", false, "", "", "Foreign key to the DiscussTopic table, indicating the post being trained on, or -1 is no specific post is involved.");
                tbl.AddInt("ixAreaFrom", false, "", "", "Foreign key to the Area table, indicating the area to be untrained from, or -1 if an entire new area is being inserted.");
                tbl.AddInt("ixAreaTo", false, "", "", "Foreign key to the Area table, indicating the area to be trained to, or -1 if an entire area is being deleted.");
                tbl.AddIndex("IX_TrainingRequest", "ixRequest", "");

                // Version declares one int column, with no default and no primary key. It carries
                // the name string PopulateVersion.
                tbl = AddTable("Version", "PopulateVersion", "The Version table contains a single row that indicates the version of your DrataRa database.");
                tbl.AddInt("ixVersion", false, "", "", "The current database version.");

                // The default row gives a day from 9 to 17 with a half-hour lunch at 12. That is 8
                // hours, or 7.5 hours if the lunch is taken out, over the five weekdays whose
                // flags default to 1, which comes to 37.5 hours a week.
                tbl = AddTable("WorkingSchedule", "", "The WorkingSchedule table contains various settings that define the DrataRa work week. It is organized as a series of key-value pairs, so that each row of the table actually contains a different piece of information.");
                tbl.AddPrimaryKey("ixWorkingSchedule");
                tbl.AddInt("ixPerson", false, "0", "", "The person who owns this calendar.");
                tbl.AddInt("fSunday", false, "0", "", "Whether there is work done on Sunday.");
                tbl.AddInt("fMonday", false, "1", "", "Whether there is work done on Monday.");
                tbl.AddInt("fTuesday", false, "1", "", "Whether there is work done on Tuesday.");
                tbl.AddInt("fWednesday", false, "1", "", "Whether there is work done on Wednesday.");
                tbl.AddInt("fThursday", false, "1", "", "Whether there is work done on Thursday.");
                tbl.AddInt("fFriday", false, "1", "", "Whether there is work done on Friday.");
                tbl.AddInt("fSaturday", false, "0", "", "Whether there is work done on Saturday.");
                tbl.AddFloat("nWorkdayStarts", false, "9", "", "What time work begins. (in UTC hours)");
                tbl.AddFloat("nWorkdayEnds", false, "17", "", "What time work ends. (in UTC hours)");
                tbl.AddInt("fHasLunch", false, "1", "", "Whether the employee takes time off for lunch.");
                tbl.AddFloat("nLunchStarts", false, "12", "", "What time lunch starts. (in UTC hours)");
                tbl.AddFloat("hrsLunchLength", false, "0.5", "", "Length of lunch, in hours.");
                tbl.AddDate("dtLastUpdated", false, "", "PopulateWorkingScheduleLastUpdated", "The date the schedule was last updated so that daylight savings time can be accounted for. (in UTC)");
                tbl.AddInt("fAutoClock", false, "1", "PopulateWorkingScheduleAutoClock", "Whether or not DrataRa should automatically start/stop the clock for this schedule.");
                // nPercentTimeAllOtherProjects defaults to 100. Each ProjectPercentTime row sets a
                // percentage from 0 to 100 for one project.
                tbl.AddInt("nPercentTimeAllOtherProjects", true, "100", "PopulateWorkingSchedulenPercentTimeAllOtherProjects", "Percentage of working time to spend on all unprotected DrataRa Projects.");
                tbl.AddIndex("WorkingScheduleixPerson", "ixPerson", "");

                tbl = AddTable("ProjectPercentTime", "", "The ProjectPercentTime table contains one entry for each Project to which a person has a percentage of their time devoted as 'protected time'.");
                tbl.AddPrimaryKey("ixProjectPercentTime");
                tbl.AddInt("ixPerson", true, "", "", "The person whose time is being protected.");
                tbl.AddInt("ixProject", true, "", "", "The project the person will work on in the protected time.");
                tbl.AddInt("nPercent", true, "", "", "The percentage of time to be spent on the project: 0 - 100.");
                tbl.AddIndex("ProjectPercentTimeixPerson", "ixPerson", "");

                // Each GridColumn row belongs to either a person or a filter, and the other key is
                // -1. Its indexes begin with ixPlugin, ixPerson or ixFilter, for the different
                // lookups.
                tbl = AddTable("GridColumn", "PopulateGridColumn", "The GridColumn table contains one row for each grid view column associated with either a Person or a Filter.");
                tbl.AddPrimaryKey("ixGridColumn");
                tbl.AddInt("ixPerson", true, "-1", "", "Foreign key to the Person table, or -1 if this grid column is associated with a Filter.");
                tbl.AddInt("ixFilter", true, "-1", "", "Foreign key to the Filter table, or -1 if this grid column is associated with a Person.");
                tbl.AddInt("ixPlugin", true, "-1", "", "Foreign key to the Plugin table, or -1 if this grid column is not associated with a Plugin.");
                tbl.AddInt("iType", true, "-1", "", "Type of grid column: ... 2 = case, 3 = title, ... see GridColumn.asp for full list.");
                // iOrder counts from 0 at the left, and its default is -1. fVisible defaults to 0,
                // so a new column is hidden until it is set.
                tbl.AddInt("iOrder", false, "-1", "", "Order in which the grid column is displayed (0 = leftmost, 1 = second-to-left, etc).");
                tbl.AddInt("pxWidth", false, "0", "", "Width, in pixels, of grid column.");
                tbl.AddInt("fVisible", false, "0", "", "True if grid column is visible for the associated Filter or Person.");
                tbl.AddIndex("GridColumnCompound5", "ixPlugin, iType, ixPerson", "");
                tbl.AddIndex("GridColumnCompound4", "ixPlugin, iType, ixFilter", "");
                tbl.AddIndex("GridColumnCompound1", "ixPerson, fVisible, iOrder", "");
                tbl.AddIndex("IX_IxPersonIType", "ixPerson,iType", "");
                tbl.AddIndex("IX_IxFilterCompound", "ixFilter,fVisible,iType,iOrder,ixGridColumn,ixPerson", "");

                tbl = AddTable("FBLanguage", "PopulateLanguage", "The Language table contains one row for each language. Every language might not be completely supported, but it will be listed for completeness and locale selection.");
                tbl.AddPrimaryKey("ixLanguage");
                tbl.AddVarchar("sName", 50, true, "", "", "Unique name for a language (i.e., \"English US\").");
                tbl.AddVarchar("sLCID", 10, true, "", "", "The Windows LCID as a string");
                tbl.AddVarchar("sLangFile", 20, false, "", "", "The name of the language file for localized UI.");
                tbl.AddVarchar("sLocaleCode", 11, true, "", "", "The locale code for the language (i.e., \"en-us\")");
                // sGenericLocaleCode is only 5 characters long, against 11 for sLocaleCode. The
                // short form holds only the language part, such as en.
                tbl.AddVarchar("sGenericLocaleCode", 5, false, "", "", "The generic locale code (i.e., \"en\"), this code is used when the accept-language header specifies only the language.");
                tbl.AddIndex("LanguageName", "sName", "");
                tbl.AddIndex("LanguageLCID", "sLCID", "");
                tbl.AddIndex("LanguageLocaleCode", "sLocaleCode", "");

                // Revision rows belong to a wiki page or to a template. When fDiff is 1, sBody
                // holds a diff from the previous revision, so rebuilding a body needs the earlier
                // revisions in nRevision order.
                tbl = AddTable("Revision", "", "The Revision table contains a single row for each revision to either a WikiPage or Template in DrataRa.");
                tbl.AddPrimaryKey("ixRevision");
                tbl.AddInt("ixWikiPage", false, "0", "", "Foreign key to the WikiPage table (null if Template revision).");
                tbl.AddInt("ixTemplate", false, "0", "", "Foreign key to the Template table (null if WikiPage revision).");
                tbl.AddInt("ixPerson", false, "0", "", "Foreign key to the Person table representing the revision's editor (may be null if externally edited).");
                tbl.AddVarchar("sRemoteIP", 128, false, "'0.0.0.0'", "BackFillRevisionIPs", "The remote user's IP address.");
                tbl.AddInt("nRevision", false, "0", "", "n'th revision of WikiPage or Template.");
                tbl.AddVarchar("sTitle", 128, false, "", "", "The revision's WikiPage headline or Template's title.");
                tbl.AddText("sBody", false, "", "", "The revision's body.  This can contain either the full body, or (more likely), a diff from the previous revision.");
                tbl.AddVarchar("sComment", 255, false, "", "", "The editor's revision comment.");
                tbl.AddSmallInt("fDiff", false, "0", "", "True if this revision's body stores a diff from the previous version, false if it stores the entire document body.");
                tbl.AddDate("dt", true, "'2000-01-01 12:00:00'", "", "Date in UTC that the revision was made.");
                // By this description, a revision that changes 5 lines of a 20-line old version
                // has strength 5 / 20 = 0.25. The default is -1, and the column has its own name
                // string.
                tbl.AddFloat("dblStrength", true, "-1", "StartBackfillRevisionStrength", "Stronger revisions have more changes.  Calculated as (lines changed) / (lines of old version).");
                tbl.AddInt("ixTagEventLatest", true, "-1", "", "Foreign key to the TagEvent table.");
                tbl.AddIndex("RevisionIxWikiPage", "ixWikiPage", "");

                tbl = AddTable("WikiExternalLink", "", "The WikiExternalLink table contains a single row for each link between a wiki page and a non-DrataRa page.");
                tbl.AddPrimaryKey("ixWikiExternalLink");
                tbl.AddInt("ixWikiPage", true, "0", "", "Foreign key to the WikiPage table.");
                tbl.AddText("sHref", true, "", "", "The address of the other end of the link.");
                // fToWikiPage defaults to 0, so a new link row is read as a link from the page
                // outward unless it is set.
                tbl.AddSmallInt("fToWikiPage", true, "0", "", "True if the link is to this wiki page; false if it is from this wiki page.");

                tbl = AddTable("WikiLink", "", "The WikiLink table contains a single row for each link from one Wiki page to another.");
                tbl.AddPrimaryKey("ixWikiLink");
                tbl.AddInt("ixWikiPageFrom", false, "0", "", "Foreign key to the WikiPage table (link source).");
                tbl.AddInt("ixWikiPageTo", false, "0", "", "Foreign key to the WikiPage table (link destination).");
                tbl.AddIndex("WikiLinkIxWikiPageFrom", "ixWikiPageFrom", "");
                // WikiLink has one index on each end, so both the links a page makes and the links
                // pointing to it can be found.
                tbl.AddIndex("WikiLinkIxWikiPageTo", "ixWikiPageTo", "");

                tbl = AddTable("Template", "PopulateTemplate", "The Template table contains a single row for each wiki template in DrataRa.");
                tbl.AddPrimaryKey("ixTemplate");
                tbl.AddInt("ixRevision", true, "0", "", "Foreign key to the Revision table.");
                tbl.AddVarchar("sTemplate", 128, false, "", "", "The unique name for this template.");
                tbl.AddText("sBody", false, "", "", "The body of this template.");
                tbl.AddSmallInt("fDeleted", false, "0", "", "True if this template has been deleted.");
                // fShowArticleBar defaults to 1, and fReadOnly defaults to 0.
                tbl.AddSmallInt("fShowArticleBar", false, "1", "", "True if this template does not contain the $article_commands$ placeholder.");
                tbl.AddSmallInt("fReadOnly", false, "0", "", "True if this template should not be commitable.");

                tbl = AddTable("WikiPage", "", "The WikiPage table contains a single row for each wiki page in DrataRa.");
                tbl.AddPrimaryKey("ixWikiPage");
                tbl.AddInt("ixWikiPageParent", true, "0", "", "Foreign key to the WikiPage tablel; hierarchical parent of this page");
                tbl.AddInt("ixRevision", true, "0", "", "Foreign key to the Revision table.");
                tbl.AddInt("ixWiki", true, "0", "", "Foreign key to the Wiki table indicating which Wiki this page belongs to.");
                tbl.AddVarchar("sHeadline", 128, false, "", "", "The unique headline/title for this wiki page.");
                tbl.AddText("sBody", false, "", "", "The body of this wiki page.");
                // WikiPage indexes sHeadline both ordinarily and with a full-text index, so exact
                // lookups and word search each have an index.
                tbl.AddIndex("WikiPageSHeadline", "sHeadline", "");
                tbl.AddIndex("WikiPageIxWiki", "ixWiki", "");
                tbl.AddIndex("WikiPageSuggested1", "ixWikiPage, ixRevision, ixWiki, sHeadline", "");
                tbl.AddFulltextIndex("IXF_WIKIPAGE_sHeadline", "sHeadline", "WikiPagePrimaryKey", "");
                tbl.AddFulltextIndex("IXF_WIKIPAGE_sBody", "sBody", "WikiPagePrimaryKey", "");

                tbl = AddTable("Wiki", "", "The Wiki table contains a single row for each wiki in DrataRa.");
                tbl.AddPrimaryKey("ixWiki");
                tbl.AddVarchar("sWiki", 128, false, "", "", "The unique name of this wiki page.");
                tbl.AddText("sTagLineHTML", false, "", "", "HTML for tagline.");
                tbl.AddInt("ixWikiPageRoot", true, "0", "", "Foreign key to the WikiPage table indicating the root wiki page.");
                // ixTemplate defaults to 1, so a wiki inserted without this column refers to the
                // Template row with key 1.
                tbl.AddInt("ixTemplate", true, "1", "", "Foreign key to the Template table indicating the template to be used for this wiki.");
                tbl.AddSmallInt("fDeleted", false, "0", "", "True if this Wiki has been deleted.");
                tbl.AddIndex("IX_fDeleted", "fDeleted", "");

                // BugView, WikiPageView and DiscussTopicView each keep a person's latest view of
                // an item. Each has an index on ixPerson, dt DESC for listing recent views newest
                // first.
                tbl = AddTable("BugView", "PopulateBugView", "BugView tracks the most recent view of each bug by each user.");
                tbl.AddPrimaryKey("ixBugView");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table for the person who viewed the bug.");
                tbl.AddInt("ixBug", true, "0", "", "Foreign key to the Bug table for the bug viewed.");
                // ixBugEvent stores the case's ixBugEventLatest at the time of viewing. Comparing
                // it with the current Bug.ixBugEventLatest shows whether events came after the
                // view.
                tbl.AddInt("ixBugEvent", true, "0", "", "Foreign key to the BugEvent table for the ixBugEventLatest on the last viewing.");
                tbl.AddDate("dt", false, "", "", "The date in UTC of the most recent viewing.");
                tbl.AddIndex("BugViewIxPersonCompound", "ixPerson, ixBugEvent, dt, ixBug", "");
                tbl.AddIndex("BugViewIxBug", "ixBug", "");
                tbl.AddIndex("BugViewSuggested1", "ixPerson, ixBugView, dt, ixBug", "");
                tbl.AddIndex("BugViewPersonDtReverse", "ixPerson, dt DESC", "");
                tbl.AddIndex("IX_BugViewCompound", "ixBug,ixPerson,ixBugView,ixBugEvent,dt", "");

                tbl = AddTable("WikiPageView", "PopulateWikiPageView", "WikiPageView tracks the most recent view of each wiki page by each user.");
                tbl.AddPrimaryKey("ixWikiPageView");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table for the person who viewed the wiki page.");
                tbl.AddInt("ixWikiPage", true, "0", "", "Foreign key to the WikiPage table for the wiki page viewed.");
                // ixRevision holds the revision seen at the last viewing, in the same way that
                // BugView.ixBugEvent holds the last event seen.
                tbl.AddInt("ixRevision", true, "0", "", "Foreign key to the Revision table for the ixRevision on the last viewing.");
                tbl.AddDate("dt", false, "", "", "The date in UTC of the most recent viewing.");
                tbl.AddIndex("WikiPageViewIxWikiPage", "ixWikiPage", "");
                tbl.AddIndex("IX_FullTextSearch", "ixPerson, ixWikiPage, ixWikiPageView, ixRevision, dt", "");
                tbl.AddIndex("WikiPageViewPersonDtReverse", "ixPerson, dt DESC", "");

                tbl = AddTable("DiscussTopicView", "PopulateDiscussTopicView", "DiscussTopicView tracks the most recent view of each discussion topic by each user.");
                tbl.AddPrimaryKey("ixDiscussTopicView");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table for the person who viewed the wiki page.");
                tbl.AddInt("ixDiscussTopicFirst", true, "0", "", "Foreign key to the DiscussTopic table for the first discuss topic in the thread.");
                // A thread is identified by its first post, and ixDiscussTopicLast records the
                // last post seen in that thread.
                tbl.AddInt("ixDiscussTopicLast", true, "0", "", "Foreign key to the DiscussTopic table for the last discuss topic on the last viewing.");
                tbl.AddDate("dt", false, "", "", "The date in UTC of the most recent viewing.");
                tbl.AddIndex("DiscussTopicViewPersonDtReverse", "ixPerson, dt DESC", "");
                tbl.AddIndex("DiscussTopicViewSuggested1", "ixPerson, ixDiscussTopicFirst, ixDiscussTopicView, ixDiscussTopicLast", "");

                // DocList rows are named lists owned by one person. fFavorites defaults to 0.
                tbl = AddTable("DocList", "", "DocList contains lists of cases for each person");
                tbl.AddPrimaryKey("ixDocList");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table for the person who owns this list.");
                tbl.AddVarchar("sName", 40, true, "0", "", "The name of the list.");
                tbl.AddInt("fFavorites", true, "0", "", "Is this a starred item?");
                tbl.AddIndex("DocListIxPerson", "ixPerson", "");

                tbl = AddTable("DocListItem", "", "DocListItem maps doc list items to DocLists");
                tbl.AddPrimaryKey("ixDocListItem");
                tbl.AddInt("ixDocList", true, "0", "", "Foreign key to the DocList table for which DocList this DocListItem belongs to.");
                tbl.AddVarchar("sType", 40, false, "", "", "One of either \"Bug\", \"WikiPage\", or \"DiscussTopic\".");
                tbl.AddInt("ixItem", true, "0", "", "Foreign key to the WikiPage, Bug, or DiscussTopic tables.");
                tbl.AddInt("nPos", true, "0", "", "This item's position in the doc list.");
                tbl.AddIndex("DocListItemSType", "sType", "");
                tbl.AddIndex("DocListItemIxItem", "ixItem", "");
                // DocListItemIxDocListInOrder starts with ixDocList and then nPos, so one list's
                // items can be read in position order.
                tbl.AddIndex("DocListItemIxDocListInOrder", "ixDocList, nPos", "");
                tbl.AddIndex("IX_DocListCompound", "ixDocList, sType, ixItem, nPos", "");

                tbl = AddTable("Draft", "", "The Draft table contains a single row for each draft in DrataRa.");
                tbl.AddPrimaryKey("ixDraft");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table.");
                tbl.AddInt("ixItem", true, "0", "", "Foreign key to the WikiPage, Bug, or DiscussTopic tables.");
                // nRevision carries the name string ClearDrafts. By its description, it matters
                // only for drafts whose sType is WikiPage.
                tbl.AddInt("nRevision", false, "0", "ClearDrafts", "If sType = \"WikiPage\", this is the latest nRevision at which the Draft was saved");
                tbl.AddVarchar("sType", 128, false, "", "", "One of either \"Bug\", \"WikiPage\", or \"DiscussTopic\".");
                tbl.AddText("sDraft", false, "", "", "The body of the draft.");
                tbl.AddDate("dt", false, "", "", "The date in UTC of draft creation.");
                tbl.AddIndex("DraftIxPerson", "ixPerson", "");
                tbl.AddIndex("DraftIxItem", "ixItem", "");
                tbl.AddIndex("DraftSType", "sType", "");

                // FragmentCache rows are found by sKey, sParams and person. The two compound
                // indexes put sKey or sParams first, so a lookup by either one can seek.
                tbl = AddTable("FragmentCache", "", "The FragmentCache table contains a single row for each fragment of cached HTML per user.");
                tbl.AddPrimaryKey("ixFragmentCache");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table.");
                tbl.AddVarchar("sKey", 128, false, "", "", "Key to identify fragment");
                tbl.AddVarchar("sParams", 128, false, "", "", "Parameters to identify fragment");
                tbl.AddText("sValue", false, "", "", "Cached HTML fragment.");
                tbl.AddDate("dt", false, "", "", "The date this fragment was cached.");
                tbl.AddIndex("FragmentCacheIxPerson", "ixPerson", "");
                tbl.AddIndex("FragmentCache_SearchCompound", "sParams, sKey, ixPerson", "");
                tbl.AddIndex("FragmentCache_Compound", "sKey, sParams, ixPerson", "");

                // FragmentDependency links to FragmentCache through the sKey string, not through
                // an integer key. Each side has its own index.
                tbl = AddTable("FragmentDependency", "", "The FragmentDependency table contains one row for each association between a FragmentCache and a cache dependency.");
                tbl.AddPrimaryKey("ixFragmentDependency");
                tbl.AddVarchar("sKey", 128, false, "", "", "Key to identify fragments in FragmentCache table.");
                tbl.AddVarchar("sDependency", 128, false, "", "", "String dependency.  CFragmentCache uses dependencies to clear dirtied pieces of FragmentCache.");
                tbl.AddIndex("FragmentCacheSKey", "sKey", "");
                tbl.AddIndex("FragmentCacheSDependency", "sDependency", "");

                // FBLock keeps one row per named lock. The FBLockSLockSKey index supports finding
                // a lock by name together with its holder's key.
                tbl = AddTable("FBLock", "", "Holds unique locks.");
                tbl.AddPrimaryKey("ixFBLock");
                tbl.AddVarchar("sLock", 255, true, "''", "", "The name of the lock.");
                tbl.AddVarchar("sKey", 255, true, "''", "", "The unique key for the lock (generated). The empty string means not locked.");
                tbl.AddDate("dtExpires", false, "", "", "The date when the lock will be considered stale and should be broken.");
                // fBrokeLock defaults to 0. By its description, it is set to 1 when taking the
                // lock meant breaking a previous one.
                tbl.AddInt("fBrokeLock", true, "0", "", "Set to 1 if this lock had to break the previous lock to get the lock.");
                tbl.AddIndex("FBLockSLockSKey", "sLock, sKey", "");

                tbl = AddTable("Plugin", "", "Holds plugin metadata.");
                tbl.AddPrimaryKey("ixPlugin");
                tbl.AddSmallInt("fDeleted", false, "0", "", "True if this plugin has been deleted.");
                tbl.AddVarchar("sPluginId", 255, true, "", "", "The unique desciptor of the plugin: a GUID or string of the form plugin@example.com.");
                tbl.AddInt("ixSchemaVersion", true, "0", "", "The current version of the plugin's DB schema.");
                tbl.AddInt("fEnabled", true, "0", "", "Is this plugin enabled?");
                tbl.AddVarchar("sFilename", 255, true, "''", "", "The name of the uploaded plugin .dll or .zip.");
                // rgbFile, declared with AddImage, holds the uploaded plugin file. It sits next to
                // sFilename and dtUpload, which describe that upload.
                tbl.AddImage("rgbFile", false, "", "", "Binary plugin assembly .dll or .zip.");
                tbl.AddDate("dtUpload", true, "'2000-01-01 12:00:00'", "", "The date when the plugin was last updated on this server.");
                tbl.AddVarchar("sVersionLatest", 64, false, "", "", "The last version for this plugin retrieved from the DrataRa Plugin Gallery.");
                tbl.AddInt("fBlacklisted", true, "0", "", "Set to 1 if this plugin ID is blacklisted in the DrataRa Plugin Gallery.");

                tbl = AddTable("PluginKeyValue", "", "Holds key-value pairs for plugins.");
                tbl.AddPrimaryKey("ixPluginKeyValue");
                tbl.AddInt("ixPlugin", true, "0", "", "Foreign key to the Plugin table.");
                tbl.AddVarchar("sKey", 128, true, "''", "", "Unique key");
                tbl.AddText("sValue", false, "", "", "String value");
                // The index on ixPlugin and sKey matches the way a plugin reads one of its own
                // keys.
                tbl.AddIndex("PluginKeyValueIxPluginSKey", "ixPlugin, sKey", "");

                tbl = AddTable("Tag", "", "Maps tag names to indices and vice versa.");
                tbl.AddPrimaryKey("ixTag");
                tbl.AddVarchar("sTag", 255, true, "''", "", "The tag value itself.");
                tbl.AddIndex("TagsTag", "sTag", "");

                // TagAssociation has ixBug and ixWikiPage columns, each defaulting to -1. The
                // column that is not -1 tells which item a tag is attached to.
                tbl = AddTable("TagAssociation", "", "Attaches a tag index to exactly one of: a bug, a wiki page or a discussion topic.");
                tbl.AddPrimaryKey("ixTagAssociation");
                tbl.AddInt("ixTag", true, "0", "", "Foreign key to the Tags table.");
                tbl.AddInt("ixBug", true, "-1", "", "-1, or the index of the bug to which this tag is attached.");
                tbl.AddInt("ixWikiPage", true, "-1", "", "-1, or the index of the wiki page to which this tag is attached.");
                // TagAssociationCompound starts with ixTag, for finding items by tag. The
                // single-column indexes on ixBug and ixWikiPage serve listing one item's tags.
                tbl.AddIndex("TagAssociationCompound", "ixTag, ixBug, ixWikiPage", "");
                tbl.AddIndex("TagAssociationIxBug", "ixBug", "");
                tbl.AddIndex("TagAssociationIxWikiPage", "ixWikiPage", "");

                tbl = AddTable("TagEvent", "", "Stores information about tag events. Linked to either a BugEvent or a Revision.");
                tbl.AddPrimaryKey("ixTagEvent");
                tbl.AddInt("ixTag", true, "0", "", "Foreign key to the Tags table.");
                tbl.AddSmallInt("fAdded", true, "0", "", "True if the tag was added, false if removed.");
                // Both event keys default to -1, and each has its own index. A tag event is found
                // from either its BugEvent or its Revision.
                tbl.AddInt("ixBugEvent", true, "-1", "", "-1, or the index of the BugEvent to which this TagEvent is associated.");
                tbl.AddInt("ixRevision", true, "-1", "", "-1, or the index of the Revision to which this TagEvent is associated.");
                tbl.AddText("sTags", false, "", "", "The tags list, colon-separated, AFTER the event.");
                tbl.AddIndex("TagEventIxBugEvent", "ixBugEvent", "");
                tbl.AddIndex("TagEventIxRevision", "ixRevision", "");

                tbl = AddTable("Workflow", "PopulateWorkflow", "The Workflow table contains one row for each workflow in DrataRa.");
                tbl.AddPrimaryKey("ixWorkflow");
                tbl.AddVarchar("sWorkflow", 255, true, "''", "", "The unique name of this workflow.");
                tbl.AddSmallInt("fDeleted", false, "0", "", "1 (True) if this workflow has been deleted.");

                // WorkflowRuleCompound indexes ixWorkflow, ixStatus and nAction, the three values
                // that the table description says identify a rule.
                tbl = AddTable("WorkflowRule", "", "The Workflow rule contains one row for each workflow rule (identified by workflow, status, and action).");
                tbl.AddPrimaryKey("ixWorkflowRule");
                tbl.AddInt("ixWorkflow", true, "0", "", "Foreign key to the Workflow table.");
                tbl.AddInt("ixStatus", true, "0", "", "Foreign key to the Status table.");
                tbl.AddInt("nAction", true, "0", "", "The action that this rule applies to.");
                tbl.AddInt("nAssignTo", true, "0", "", "The special person to assign to (e.g. \"Primary Contact\"), or 0 for ixPersonAssignTo.");
                // By these descriptions, nAssignTo 0 means assign to ixPersonAssignTo. A non-zero
                // nAssignTo names a special target instead, and then ixPersonAssignTo is not used.
                tbl.AddInt("ixPersonAssignTo", true, "0", "", "Foreign key to the Person table indicating who to assign to if nAssignTo is 0.");
                tbl.AddSmallInt("fForceAssignTo", true, "0", "", "True if the assign to should be forced, False if it can be changed.");
                tbl.AddIndex("WorkflowRuleCompound", "ixWorkflow, ixStatus, nAction", "");

                tbl = AddTable("BugViewPinnedField", "", "Stores pinned (permanently visible) bug view fields per user.");
                tbl.AddPrimaryKey("ixBugViewPinnedField");
                tbl.AddInt("ixPerson", true, "0", "", "Foreign key to the Person table.");
                tbl.AddInt("ixPlugin", true, "-1", "", "Foreign key to the Plugin table, or -1 if this pinned field is not associated with a Plugin.");
                tbl.AddVarchar("sField", 50, false, "", "", "Key to identify field");
                // The index on ixPerson, sField and ixPlugin supports finding a person's pinned
                // fields and checking one field. ixPlugin defaults to -1 for fields that do not
                // belong to a plugin.
                tbl.AddIndex("BugViewPinnedFieldIxPersonSFieldIxPlugin", "ixPerson, sField, ixPlugin", "");
            }
            // The flag is set after the block and outside the check. On the first successful run,
            // every table above has been registered before the flag becomes true.
            fTablesLoaded = true;
        }
    }
}
