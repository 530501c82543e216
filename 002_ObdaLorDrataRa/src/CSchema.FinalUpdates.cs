/*
 * Upgrades an existing database from an older schema version to the current layout, as the final
 * pass of an upgrade. FinalUpdates compares oldVersion against a series of version thresholds and
 * runs each step whose condition holds. An old database therefore passes through every later step
 * in order, while a newer one runs only the steps it still lacks. Each step is wrapped in
 * LogFinalUpdateBegin and LogFinalUpdateDone with its label. Raw statements go through
 * g_SQLRunner.RunSQL, parameterised ones through GetCmd, and column and index changes through
 * CColumn and CIndex. The g_fMySQL and g_fMSSQL flags pick the SQL form for each engine, and a
 * shared Error object lets tolerant steps record failures and carry on.
 */
using System;
using System.Collections;
using Wasabi;
using Wasabi.Runtime;

using CVariant = System.Object;

namespace ObdaLor.DrataRa
{
    internal partial class CSchema
    {
        /// <summary>
        /// oldVersion is the schema version the database had before this upgrade, and every step is
        /// gated on it. Steps run in source order within one call, and some depend on earlier ones.
        /// For example, step 434to511 creates the site-wide WorkingSchedule row at ixPerson 0, and
        /// step 510, placed after it, then shifts that row's hours. Steps without a try block let
        /// an exception leave the method, so later steps and the final done entry are skipped.
        /// </summary>
        [SuppressUsageWarning]
        internal void FinalUpdates(int oldVersion)
        {
            // err records exceptions caught inside try blocks. Its Number is read in steps 453 and
            // 637 to choose a fallback or to skip a drop. Each tolerant section sets Resume, then
            // turns it off and calls Clear, so an error from one step cannot affect a later Number
            // test.
            Error err = new Error();
            // i and j are counters shared by several steps. j also holds a category id in steps
            // 520 and 576.
            int i = 0;
            int j = 0;
            CSetting setting = null;
            CCmd cmd = null;
            string ST255 = null;
            CColumn col = null;
            CColumn colUser = null;
            CColumn colPrev = null;
            CColumn colNew = null;
            CIndex index = null;
            CGridColumn gridcol = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            int ix = 0;
            // nPos is the next grid position in step 473, and later holds a newly inserted status
            // id in step 520.
            int nPos = 0;
            int iFirstCol = 0;
            int iLastCol = 0;
            int iColStep = 0;
            int iFirstTable = 0;
            // value holds one viewCol slot from the person list in step 473, before it is
            // converted with CLng.
            CVariant value = null;
            int iTableStep = 0;
            int iLastTable = 0;
            string sKey = null;
            string ST1 = null;
            // value2 receives nValue for one working-schedule key in step 434to511 and is bound
            // unchanged as the update parameter.
            CVariant value2 = new object();
            IEnumerator xcol1 = null;
            CCmd cmd2 = null;
            Wasabi.Runtime.ADO.RecordSet rs2 = null;
            // fFound is reset for each key in step 434to511, and tells whether any old row held
            // that key.
            bool fFound = false;
            CCmd cmd3 = null;
            int n = 0;
            CCmd cCmd1 = null;
            Wasabi.Runtime.ADO.RecordSet rs3 = null;
            CDiscussGroup dg = null;
            CBugEvent evt = null;
            CFullTextIndexer idx = null;
            CCategory cat = null;
            CCmd cCmd3 = null;
            CColumn xPoints = null;
            CColumn xActivated = null;
            // sType holds the registry key in step 646 and the status IN list in step 677; sArea
            // holds the case prefix read in step 646.
            string sType = null;
            string sArea = null;
            // xBackfill is used only on MySQL in step 651, where it is invoked once per view
            // table.
            Wasabi.Runtime.Functional.Sub<string, string> xBackfill = null;
            ArrayList xixCategory = null;
            CCmd xcmd = null;
            int n2 = 0;
            IEnumerator col2 = null;
            // sXixStatus gathers the ids of orphaned wiki links as comma-separated text in step
            // 627.
            string sXixStatus = null;
            CCmd cmd4 = null;
            CCmd cmd5 = null;
            CPurger purger = null;
            CWiki wiki = null;
            ArrayList xixWiki = null;
            int id = 0;
            IEnumerator enumerator = null;
            ArrayList xTemplate = null;
            int ixTemplate2 = 0;
            CTemplate template = null;
            IEnumerator enumerator2 = null;
            i = 0;
            // A non-positive oldVersion means there is nothing to upgrade from, so no step runs.
            if (oldVersion <= 0) return;
            // ST255 is the 255-character string type for the current engine. It is text(255) by
            // default, varchar on MySQL, and nvarchar on SQL Server.
            ST255 = "text(255)";
            if (__Global.__Current.g_fMySQL)
            {
                ST255 = "varchar(255)";
            } 
            // The SQL Server test comes after the MySQL test, so if both flags were set,
            // nvarchar(255) would be the type used.
            if (__Global.__Current.g_fMSSQL)
            {
                ST255 = "nvarchar(255)";
            } 

            // This begin entry pairs with the FinalUpdates done entry at the very end of the
            // method. That entry is written only when the run gets through every step.
            LogFinalUpdateBegin("FinalUpdates");

            // A database at version 320 runs this step and every later step whose condition holds.
            // One at 321 or above skips it.
            if (oldVersion < 321)
            {
                LogFinalUpdateBegin("321");
                // Priority names are retyped by copying through a temporary column. The original
                // is dropped and re-added with the new type, then the data is copied back and the
                // temporary column dropped.
                __Global.__Current.g_SQLRunner.RunSQL(("ALTER TABLE Priority ADD sPriorityNew " + ST255) + " NULL");
                // The names are copied into the temporary column before the original is dropped,
                // so they survive the retype. If a statement after the drop throws, the values
                // remain only in sPriorityNew.
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Priority SET sPriorityNew = sPriority");
                __Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE Priority DROP COLUMN sPriority");
                // The column is added back under its old name, as nullable and with the ST255 type
                // chosen above.
                __Global.__Current.g_SQLRunner.RunSQL(("ALTER TABLE Priority ADD sPriority " + ST255) + " NULL");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Priority SET sPriority = sPriorityNew");
                __Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE Priority DROP COLUMN sPriorityNew");
                LogFinalUpdateDone("321");
            } 
            if (oldVersion < 322)
            {
                LogFinalUpdateBegin("322");
                // Only the exact old upper-case labels match. A row that was already renamed, or
                // that has any other name, is left untouched, so running this again changes
                // nothing.
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (Fixed)' WHERE sStatus = 'RESOLVED - FIXED'");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (Not Reproducible)' WHERE sStatus = 'RESOLVED - NOT REPRODUCIBLE'");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (Duplicate)' WHERE sStatus = 'RESOLVED - DUPLICATE'");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (Postponed)' WHERE sStatus = 'RESOLVED - POSTPONED'");
                // Each apostrophe is doubled inside the SQL literal, so the text stored and
                // matched contains a single apostrophe.
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (Won''t Fix)' WHERE sStatus = 'RESOLVED - WON''T FIX'");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE Status SET sStatus = 'Resolved (By Design)' WHERE sStatus = 'RESOLVED - BY DESIGN'");
                LogFinalUpdateDone("322");
            } 
            if (oldVersion < 400)
            {
                LogFinalUpdateBegin("400");
                // FixFor names are retyped with the same copy-through-temporary-column sequence.
                __Global.__Current.g_SQLRunner.RunSQL(("ALTER TABLE FixFor ADD sFixForNew " + ST255) + " NULL");
                // The same order as step 321 applies: add the temporary column, copy into it,
                // drop, re-add with ST255, copy back, and drop the temporary column.
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE FixFor SET sFixForNew = sFixFor");
                __Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE FixFor DROP COLUMN sFixFor");
                __Global.__Current.g_SQLRunner.RunSQL(("ALTER TABLE FixFor ADD sFixFor " + ST255) + " NULL");
                __Global.__Current.g_SQLRunner.RunSQL("UPDATE FixFor SET sFixFor = sFixForNew");
                __Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE FixFor DROP COLUMN sFixForNew");
                LogFinalUpdateDone("400");
            } 
            if (oldVersion < 449)
            {
                LogFinalUpdateBegin("449");
                // Each definition change builds a fresh CColumn with all-null constructor
                // arguments. SetAttributes then fills in the name, type, size and remaining
                // attributes, and ChangeDef applies that definition to the table named in the
                // call.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sComment", "varchar", 80, false, "", "", "A comment on usage of the snippet");
                col.ChangeDef("Snippet");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                // Text columns pass -1 as the size. The same holds for every text and image column
                // defined in this method.
                col.SetAttributes("sTemplate", "text", -1, false, "''", "", "Template for when creating replies to messages originating from this mailbox");
                col.ChangeDef("Mailbox");
                LogFinalUpdateDone("449");
            } 
            if (oldVersion < 450)
            {
                LogFinalUpdateBegin("450");
                // sPrev and sNew on CVS get the same varchar(255) definition, with an empty-string
                // default and the boolean argument set to true.
                colPrev = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                colPrev.SetAttributes("sPrev", "varchar", 255, true, "''");
                colPrev.ChangeDef("CVS");
                colNew = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                colNew.SetAttributes("sNew", "varchar", 255, true, "''");
                colNew.ChangeDef("CVS");
                LogFinalUpdateDone("450");
            } 
            if (oldVersion < 451)
            {
                LogFinalUpdateBegin("451");
                // Defaults are created here only when the database is neither SQL Server nor
                // MySQL.
                if (!__Global.__Current.g_fMSSQL && !__Global.__Current.g_fMySQL)
                {
                    // A single CColumn is reused here. Each SetAttributes overwrites the
                    // attributes from the previous one before CreateDefault reads them, so every
                    // SetAttributes and CreateDefault pair must stay together and in this order.
                    col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                    col.SetAttributes("sCategory", "varchar", 50, true, "''");
                    // The category default goes on the Category table; every later pair targets
                    // Mailbox.
                    col.CreateDefault("Category");
                    col.SetAttributes("sEmail", "varchar", 255, true, "''", "", "Email address that is used to send messages to the customer");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sFullName", "varchar", 255, true, "''", "", "Full Name that appears with email address");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sUser", "varchar", 255, true, "''", "", "Login for server");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sPass", "varchar", 255, true, "''", "", "Login password");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sServer", "varchar", 255, true, "''", "", "Server address");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sPort", "varchar", 255, true, "''", "", "Server port");
                    col.CreateDefault("Mailbox");
                    col.SetAttributes("sTemplate", "text", -1, true, "''", "", "Template for when creating replies to messages originating from this mailbox");
                    col.CreateDefault("Mailbox");
                } 
                LogFinalUpdateDone("451");
            } 
            if (oldVersion < 453)
            {
                LogFinalUpdateBegin("453");
                if (__Global.__Current.g_fMSSQL)
                {
                    // IX_SToken and IX_Token are removed before the column swap. DropIfExists is
                    // called with the table name, and IX_SToken is created again at the end of
                    // this step.
                    index = new CIndex();
                    index.sName = "IX_SToken";
                    index.DropIfExists("SorterToken");
                    index.sName = "IX_Token";
                    index.DropIfExists("SorterToken");
                    // The case-sensitive, accent-insensitive collation is tried first. If that
                    // ALTER fails, err.Number is non-zero and the column is added with the
                    // database's default collation instead.
                    err.Resume = true;
                    try
                    {
                        // sTokenNew holds the token values while sToken itself is dropped and
                        // re-added, the same shape as the retypes in steps 321 and 400.
                        __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken ADD sTokenNew nvarchar(40) COLLATE Latin1_General_CS_AI NULL");
                    }
                    catch (System.Exception exception)
                    {
                        err.LoadFromException(exception);
                    }
                    // err.Number is non-zero only when the first ALTER threw. An exception from
                    // the fallback ALTER is recorded in err, and the copy below still runs.
                    if (err.Number != 0)
                    {
                        try
                        {
                            __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken ADD sTokenNew nvarchar(40) NULL");
                        }
                        catch (System.Exception exception)
                        {
                            err.LoadFromException(exception);
                        }
                    } 
                    // Resume is switched off and err cleared before the copy, so a failure in the
                    // copy or drop below is not swallowed.
                    err.Resume = false;
                    err.Clear();
                    // These two statements are outside any try block, so an exception from either
                    // one leaves FinalUpdates.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE SorterToken SET sTokenNew = sToken");
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken DROP COLUMN sToken");
                    // The same collation fallback is used when sToken is re-created under its own
                    // name.
                    err.Resume = true;
                    try
                    {
                        __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken ADD sToken nvarchar(40) COLLATE Latin1_General_CS_AI NULL");
                    }
                    catch (System.Exception exception1)
                    {
                        err.LoadFromException(exception1);
                    }
                    // The fallback test reads the err that was just cleared, so it reflects only
                    // the collation ALTER for sToken.
                    if (err.Number != 0)
                    {
                        try
                        {
                            __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken ADD sToken nvarchar(40) NULL");
                        }
                        catch (System.Exception exception2)
                        {
                            err.LoadFromException(exception2);
                        }
                    } 
                    err.Resume = false;
                    err.Clear();
                    // Values move back from sTokenNew into the re-created sToken before the
                    // temporary column is dropped.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE SorterToken SET sToken = sTokenNew");
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE SorterToken DROP COLUMN sTokenNew");
                    // The index is re-created only after the final column exists. Tokens
                    // containing a question mark are removed last, after the index is in place.
                    __Global.__Current.g_SQLRunner.RunSQL(@"CREATE INDEX [IX_SToken] ON [SorterToken]([sToken]) ");
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM SorterToken WHERE sToken LIKE '%?%'");
                } 
                LogFinalUpdateDone("453");
            } 
            if (oldVersion < 456)
            {
                LogFinalUpdateBegin("456");
                // NULL replies become empty strings here, and step 459 then redefines
                // sReplyMessage with an empty-string default.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Mailbox SET sReplyMessage = '' WHERE sReplyMessage IS NULL");
                LogFinalUpdateDone("456");
            } 
            if (oldVersion < 459)
            {
                LogFinalUpdateBegin("459");
                // Every column in this step gets a text type, or image for attachment data, with
                // size -1 and an empty-string default. Each table change uses its own CColumn.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sReplyMessage", "text", -1, true, "''", "", "Message for autoreply");
                col.ChangeDef("Mailbox");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sReleaseNotes", "text", -1, true, "''");
                col.ChangeDef("Bug");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sData", "image", -1, true, "''", "", "The actual data of the attachment");
                col.ChangeDef("Attachment");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sTopHTML", "text", -1, true, "''");
                col.ChangeDef("DiscussLayout");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sBottomHTML", "text", -1, true, "''");
                col.ChangeDef("DiscussLayout");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sStylesCSS", "text", -1, true, "''");
                col.ChangeDef("DiscussLayout");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sLongDesc", "text", -1, true, "''");
                col.ChangeDef("Notification");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                // The replacement-text column on Snippet is named s.
                col.SetAttributes("s", "text", -1, true, "''", "", "The snippet's replacement text");
                col.ChangeDef("Snippet");
                // The Area type column is redefined only when upgrading from version 400 or later.
                if (oldVersion >= 400)
                {
                    col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                    col.SetAttributes("nType", "int", 11, true, "0");
                    col.ChangeDef("Area");
                } 
                // Unlike nType above, cDoc is redefined for every source version below 459.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("cDoc", "int", 11, true, "0");
                col.ChangeDef("Area");
                LogFinalUpdateDone("459");
            } 
            if (oldVersion < 460)
            {
                LogFinalUpdateBegin("460");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                // fInbox on Project becomes a smallint, with -1 as the size and a default of 0.
                col.SetAttributes("fInbox", "smallint", -1, true, "0");
                col.ChangeDef("Project");
                LogFinalUpdateDone("460");
            } 
            if (oldVersion < 467)
            {
                LogFinalUpdateBegin("467");
                // MySQL changes the column with MODIFY directly; the other engines go through
                // ChangeDef.
                if (__Global.__Current.g_fMySQL)
                {
                    // A single MODIFY sets both the varchar(50) type and the empty-string default.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE BugEvent MODIFY sFilename varchar(50) DEFAULT ''");
                }
                else
                {
                    col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                    col.SetAttributes("sFilename", "varchar", 50, false, "''");
                    col.ChangeDef("BugEvent");
                } 
                // sArea on Area is redefined for every engine, after the engine-specific change to
                // BugEvent.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sArea", "varchar", 50, false, "''");
                col.ChangeDef("Area");
                LogFinalUpdateDone("467");
            } 
            if (oldVersion < 473)
            {
                LogFinalUpdateBegin("473");
                if (__Global.__Current.g_fMSSQL)
                {
                    // SQL Server uses UPDATE ... FROM. The other engines use the UPDATE ... INNER
                    // JOIN form, so the statement differs per engine.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Filter SET Filter.fGridView = Person.fGridView FROM Filter, Person WHERE Filter.ixPerson = Person.ixPerson");
                }
                else
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Filter INNER JOIN Person ON Filter.ixPerson = Person.ixPerson SET Filter.fGridView = Person.fGridView");
                } 
                // A single CGridColumn is reused for every lookup and create in the loops below.
                gridcol = new CGridColumn((int?)null, (int?)null, (int?)null, (bool?)null);
                // ListViewCols(false) returns one row per person, carrying ixPerson and the fields
                // viewCol1 to viewCol7 read below.
                rs = CPersonList.ListViewCols(false);
                // Each person's legacy list-view columns viewCol1..viewCol7 become GridColumn
                // rows. A null slot is skipped.
                for (
                ; 
                    !rs.EOF; rs.MoveNext()) 
                {
                    nPos = 0;
                    ix = (int)rs["ixPerson"].Value;
                    fFound = false;
                    // The loop bounds are held in variables. With first 1, last 7 and step 1, j
                    // visits viewCol1 to viewCol7 in that order, so new positions follow the old
                    // slot order.
                    iFirstCol = 1;
                    iLastCol = 7;
                    iColStep = 1;
                    j = iFirstCol;
                    for (
                    ; 
                        !(j > iLastCol); j += iColStep) 
                    {
                        ST1 = "viewCol" + j;
                        if (!rs[ST1].IsNull)
                        {
                            value = rs[ST1].Value;
                            // A column already loaded for this person is not created again. nPos
                            // only grows for columns actually created, so positions stay
                            // contiguous from 0. For example, slots 1, 3 and 4 set, with slot 3
                            // already present, give positions 0 and 1.
                            if (!gridcol.LoadByPerson(ix, -1, Conversion.CLng(value)))
                            {
                                // The column is created with -1 as the second and third arguments,
                                // the same -1 that LoadByPerson was queried with. Its width is the
                                // grid's default for that column type.
                                gridcol.Create(ix, -1, -1, Conversion.CLng(value), nPos, __Global.__Current.Grid().DefaultColWidth(Conversion.CLng(value)), true);
                                nPos++;
                            } 
                        } 
                    } 
                } 
                // CloseRS receives rs by reference. The same variable is used again for result
                // sets in steps 565, 627, 677 and 764.
                __Global.__Current.CloseRS(ref rs);
                LogFinalUpdateDone("473");
            } 
            // The attachment data from bug events is copied only for source versions 448 to 474.
            if (oldVersion > 447 && oldVersion < 475)
            {
                LogFinalUpdateBegin("447to475");
                // Three separate statements copy the event id, the filename and the deleted flag.
                // Only the third has an extra filter: it sets fFileStatus to 1 just for events
                // whose sfileStatus is DELETED.
                if (__Global.__Current.g_fMSSQL)
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment SET Attachment.ixBugEvent = BugEvent.ixBugEvent FROM Attachment, BugEvent WHERE BugEvent.ixAttachment IS NOT NULL AND BugEvent.ixAttachment = Attachment.ixAttachment ");
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment SET Attachment.sFilename = BugEvent.sFilename FROM Attachment, BugEvent WHERE BugEvent.ixAttachment IS NOT NULL AND BugEvent.ixAttachment = Attachment.ixAttachment ");
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment SET Attachment.fFileStatus = 1 FROM Attachment, BugEvent WHERE BugEvent.sfileStatus = 'DELETED' AND BugEvent.ixAttachment IS NOT NULL AND BugEvent.ixAttachment = Attachment.ixAttachment ");
                }
                else
                {
                    // An INNER JOIN on equal ids already skips events whose ixAttachment is NULL,
                    // which gives the same rows as the IS NOT NULL test in the SQL Server form.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment INNER JOIN BugEvent ON BugEvent.ixAttachment = Attachment.ixAttachment SET Attachment.ixBugEvent = BugEvent.ixBugEvent");
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment INNER JOIN BugEvent ON BugEvent.ixAttachment = Attachment.ixAttachment SET Attachment.sFilename = BugEvent.sFilename");
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Attachment INNER JOIN BugEvent ON BugEvent.ixAttachment = Attachment.ixAttachment SET Attachment.fFileStatus = 1 WHERE BugEvent.sfileStatus = 'DELETED'");
                } 
                LogFinalUpdateDone("447to475");
            } 
            if (oldVersion < 502)
            {
                LogFinalUpdateBegin("502");
                if (__Global.__Current.g_fMSSQL)
                {
                    fFound = false;
                    iFirstTable = 0;
                    // On SQL Server, every known table, plus DBCopier and DBUpdate, is moved to
                    // owner dbo. A table that fails is skipped.
                    iLastTable = Information.UBound(Tables);
                    iTableStep = 1;
                    i = iFirstTable;
                    for (
                    ; 
                        !(i > iLastTable); i += iTableStep) 
                    {
                        err.Resume = true;
                        try
                        {
                            // Each call has its own try block, and err is cleared right after it,
                            // so a failure on one table is recorded and the loop moves on to the
                            // next table.
                            __Global.__Current.g_SQLRunner.RunSQL("sp_changeobjectowner '" + Tables[i].sName + "', 'dbo'");
                        }
                        catch (System.Exception exception3)
                        {
                            err.LoadFromException(exception3);
                        }
                        err.Resume = false;
                        err.Clear();
                    } 
                    err.Resume = true;
                    try
                    {
                        // DBCopier and DBUpdate share one tolerant section, but each has its own
                        // try block, so a failure on DBCopier still lets the DBUpdate call run.
                        __Global.__Current.g_SQLRunner.RunSQL(@"sp_changeobjectowner 'DBCopier', 'dbo'");
                    }
                    catch (System.Exception exception4)
                    {
                        err.LoadFromException(exception4);
                    }
                    try
                    {
                        __Global.__Current.g_SQLRunner.RunSQL(@"sp_changeobjectowner 'DBUpdate', 'dbo'");
                    }
                    catch (System.Exception exception5)
                    {
                        err.LoadFromException(exception5);
                    }
                    err.Resume = false;
                    err.Clear();
                } 
                LogFinalUpdateDone("502");
            } 
            if (oldVersion > 434 && oldVersion < 511)
            {
                LogFinalUpdateBegin("434to511");
                // Every existing row is first moved to ixPerson -1. This keeps the old key/value
                // rows apart from the new ixPerson 0 row, and lets them be deleted together once
                // the copy is done.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE WorkingSchedule SET ixPerson = -1 WHERE 1 = 1");
                // The new site-wide row starts with an empty key and a zero value. Each setting
                // column is then filled in separately below.
                cmd = __Global.__Current.GetCmd("INSERT INTO WorkingSchedule (ixPerson, dtLastUpdated, sKey, nValue) VALUES (?,?,'',0)", "ID");
                cmd.SetParam(1, 0);
                cmd.SetParam(2, Dates.UTCNow());
                cmd.ExecuteNonQuery();
                // Old schedules were stored one row per setting (sKey/nValue). They are folded
                // into one site-wide row (ixPerson 0) with one column per setting.
                xcol1 = (new string[]{"fSunday", "fMonday", "fTuesday", "fWednesday", "fThursday", "fFriday", "fSaturday", "nWorkdayStarts", "nWorkdayEnds", "fHasLunch", "nLunchStarts", "hrsLunchLength"}).GetEnumerator();
                while (xcol1.MoveNext())
                {
                    sKey = (string)xcol1.Current;
                    // The SELECT has no ixPerson filter. At this point the only rows are the old
                    // ones at -1 and the new row at 0, whose sKey is empty, so a non-empty key can
                    // match only old rows.
                    cmd2 = __Global.__Current.GetCmd("SELECT nValue FROM WorkingSchedule WHERE sKey = ?", "S");
                    cmd2.SetParam(1, sKey);
                    rs2 = cmd2.Execute();
                    fFound = false;
                    // If several old rows share a key, only the first row returned supplies
                    // nValue.
                    if (!rs2.EOF)
                    {
                        value2 = rs2["nValue"].Value;
                        fFound = true;
                    } 
                    __Global.__Current.CloseRS(ref rs2);
                    // A key with no stored row leaves its column at the table default.
                    if (fFound)
                    {
                        // InStr is 1-based, so a result of 1 means the key starts with "f". Those
                        // flag keys (fSunday..fHasLunch) are bound as integer; every other key is
                        // bound as float. For example, fMonday gives "I" and hrsLunchLength gives
                        // "F".
                        ST1 = __Global.__Current.sIif(1 == Strings.InStr(sKey, "f", null), "I", "F");
                        // The key is placed into the SQL text as a column name, so every name in
                        // the list above must be an existing WorkingSchedule column.
                        cmd3 = __Global.__Current.GetCmd("UPDATE WorkingSchedule SET " + sKey + " = ? WHERE ixPerson = 0", ST1);
                        cmd3.SetParam(1, value2);
                        cmd3.ExecuteNonQuery();
                    } 
                } 
                // This removes the old key/value rows, which were all moved to ixPerson -1 above.
                __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM WorkingSchedule WHERE ixPerson < 0");
                LogFinalUpdateDone("434to511");
            } 
            if (oldVersion < 510)
            {
                LogFinalUpdateBegin("510");
                // n is the server's offset from UTC in seconds. Every stored local time is shifted
                // by -n so it becomes UTC. For example, with n = 3600, 10:00 local is stored as
                // 09:00. When the offset is zero, nothing is changed.
                n = __Global.__Current.GetServerTimeZoneOffset();
                if (n != 0)
                {
                    // GetSqlDATEADD builds an expression that adds -n units of SQL_SECOND to the
                    // named column. Each statement in this block rewrites that column in every row
                    // of its table.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE AutoResponseRecord SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    // On SQL Server, sorter tokens are rebuilt into an nvarchar(40) column. The
                    // two old indexes are dropped first, because a column cannot be dropped while
                    // an index still covers it. The column then goes through a temporary sTokenNew
                    // column, so values survive the retype.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE DBCopier SET dtStartedCopy = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtStartedCopy"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE DiscussEmail SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FixFor SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Mailbox SET dtLastChecked = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtLastChecked"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE MailQueue SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    // dtStart and dtEnd move by the same amount, so each time interval keeps its
                    // length.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE TimeInterval SET dtStart = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtStart"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE TimeInterval SET dtEnd = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtEnd"));
                    // All four ShipDate values are shifted by the same n, so their relative order
                    // and spacing stay as they were.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE ShipDate SET dtCalc = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtCalc"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE ShipDate SET dtLow = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtLow"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE ShipDate SET dtMid = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtMid"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE ShipDate SET dtHigh = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dtHigh"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Revision SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Draft SET dt = " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_SECOND, -n, "dt"));
                    // Working-hour fields are hour numbers, not datetimes, so they are shifted
                    // with SQLAdjustHours rather than DATEADD. Rows at ixPerson -1 are left alone.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE WorkingSchedule SET nWorkdayStarts = " + __Global.__Current.SQLAdjustHours("nWorkdayStarts", -n) + " WHERE ixPerson > -1");
                    // The 0 row created in step 434to511 is included, because it passes the
                    // ixPerson > -1 test.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE WorkingSchedule SET nWorkdayEnds = " + __Global.__Current.SQLAdjustHours("nWorkdayEnds", -n) + " WHERE ixPerson > -1");
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE WorkingSchedule SET nLunchStarts = " + __Global.__Current.SQLAdjustHours("nLunchStarts", -n) + " WHERE ixPerson > -1");
                    // dtLastUpdated is stamped with the current UTC time so the shifted schedules
                    // count as freshly changed.
                    cmd4 = __Global.__Current.GetCmd("UPDATE WorkingSchedule SET dtLastUpdated = ? WHERE ixPerson > -1", "D");
                    cmd4.SetParam(1, Dates.UTCNow());
                    cmd4.ExecuteNonQuery();
                    // The config is loaded first so that Commit writes the new timestamps on top
                    // of the current stored values.
                    __Global.__Current.g_config.Load();
                    // dtLastDailyTask takes GetSiteDailyTaskDate instead of the current time,
                    // while the snippet and schedule timestamps take UTCNow.
                    __Global.__Current.g_config.dtLastDailyTask = __Global.__Current.GetSiteDailyTaskDate();
                    __Global.__Current.g_config.dtLastSnippetChange = Dates.UTCNow();
                    __Global.__Current.g_config.dtLastScheduleMaint = Dates.UTCNow();
                    __Global.__Current.g_config.Commit();
                    // The timezone backfill for bugs runs from the highest existing ixBug down to
                    // the stop value 0. COUNT is checked first so that an empty table gives 0
                    // instead of reading MAX from no rows. The same pattern follows for BugEvent
                    // and DiscussTopic.
                    __Global.__Current.g_config.ixBugTZBackfillStop = 0;
                    cmd5 = __Global.__Current.GetCmd("SELECT COUNT(ixBug) FROM Bug", "");
                    // For example, a Bug table whose highest id is 900 sets ixBugTZBackfill to 900
                    // and keeps the stop value at 0.
                    if (cmd5.ExecuteScalarInt32() > 0)
                    {
                        cmd5 = __Global.__Current.GetCmd("SELECT MAX(ixBug) FROM Bug", "");
                        __Global.__Current.g_config.ixBugTZBackfill = cmd5.ExecuteScalarInt32();
                    }
                    else
                    {
                        __Global.__Current.g_config.ixBugTZBackfill = 0;
                    } 
                    cmd5 = __Global.__Current.GetCmd("SELECT COUNT(ixBugEvent) FROM BugEvent", "");
                    if (cmd5.ExecuteScalarInt32() > 0)
                    {
                        cmd5 = __Global.__Current.GetCmd("SELECT MAX(ixBugEvent) FROM BugEvent", "");
                        __Global.__Current.g_config.ixBugEventTZBackfill = cmd5.ExecuteScalarInt32();
                    }
                    else
                    {
                        __Global.__Current.g_config.ixBugEventTZBackfill = 0;
                    } 
                    __Global.__Current.g_config.ixDiscussTopicTZBackfillStop = 0;
                    cmd5 = __Global.__Current.GetCmd("SELECT COUNT(ixDiscussTopic) FROM DiscussTopic", "");
                    if (cmd5.ExecuteScalarInt32() > 0)
                    {
                        cmd5 = __Global.__Current.GetCmd("SELECT MAX(ixDiscussTopic) FROM DiscussTopic", "");
                        __Global.__Current.g_config.ixDiscussTopicTZBackfill = cmd5.ExecuteScalarInt32();
                    }
                    else
                    {
                        __Global.__Current.g_config.ixDiscussTopicTZBackfill = 0;
                    } 
                    // A second Commit is needed because the backfill markers are set after the
                    // first Commit.
                    __Global.__Current.g_config.Commit();
                } 
                LogFinalUpdateDone("510");
            } 
            // This runs for every upgrade from below 510, whether or not the server offset is
            // zero.
            if (oldVersion < 510)
            {
                LogFinalUpdateBegin("510b");
                // Every Tokens row is deleted, whatever it contains.
                __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM Tokens");
                LogFinalUpdateDone("510b");
            } 
            if (oldVersion < 511)
            {
                LogFinalUpdateBegin("511");
                setting = new CSetting();
                // The database is flagged as a trial database only when upgrading from exactly
                // version 510.
                setting.Write("fTrialDB", __Global.__Current.SFromBool(510 == oldVersion));
                LogFinalUpdateDone("511");
            } 
            if (oldVersion < 520)
            {
                LogFinalUpdateBegin("520");
                // The schedule-item category is created only if no category with that name exists.
                // An existing category with that name is just flagged with fIsScheduleItem
                // instead.
                cCmd1 = __Global.__Current.GetCmd("SELECT COUNT(ixCategory) FROM Category WHERE sCategory = ?", "S");
                cCmd1.SetParam(1, __Global.__Current.FB_SETUP_CATEGORY_SCHEDULE_ITEM);
                // CLng converts the scalar count. Zero means that no category yet has the
                // FB_SETUP_CATEGORY_SCHEDULE_ITEM name.
                if (0 == Conversion.CLng(cCmd1.ExecuteScalar()))
                {
                    // The type string SSII binds the name and plural as strings, and the default
                    // status 0 and schedule flag 1 as integers.
                    cCmd1 = __Global.__Current.GetCmd("INSERT INTO Category(sCategory, sPlural, ixStatusDefault, fIsScheduleItem) VALUES (?, ?, ?, ?)", "SSII");
                    cCmd1.SetParam(1, __Global.__Current.FB_SETUP_CATEGORY_SCHEDULE_ITEM);
                    cCmd1.SetParam(2, __Global.__Current.FB_SETUP_CATEGORY_SCHEDULE_ITEMS);
                    cCmd1.SetParam(3, 0);
                    cCmd1.SetParam(4, 1);
                    cCmd1.ExecuteNonQuery();
                    // The id of the row just inserted is taken as MAX(ixCategory). Its default
                    // status is set to 0 first and then pointed at the Completed status once that
                    // status exists, because each row needs the other's id.
                    cCmd1 = __Global.__Current.GetCmd("SELECT MAX(ixCategory) FROM Category", "");
                    j = Conversion.CLng(cCmd1.ExecuteScalar());
                    // The Completed status belongs to the new category and has fWorkDone set to 1.
                    cCmd1 = __Global.__Current.GetCmd("INSERT INTO Status(sStatus, ixCategory, fWorkDone) VALUES (?, ?, ?)", "SII");
                    cCmd1.SetParam(1, __Global.__Current.FB_SETUP_STATUS_COMPLETED);
                    cCmd1.SetParam(2, j);
                    cCmd1.SetParam(3, 1);
                    cCmd1.ExecuteNonQuery();
                    // Likewise, MAX(ixStatus) is read as the id of the Completed status just
                    // inserted.
                    cCmd1 = __Global.__Current.GetCmd("SELECT MAX(ixStatus) FROM Status", "");
                    nPos = Conversion.CLng(cCmd1.ExecuteScalar());
                    // This links the two rows: the new category's default status now points at the
                    // Completed status that belongs to it.
                    cCmd1 = __Global.__Current.GetCmd("UPDATE Category SET ixStatusDefault = ? WHERE ixCategory = ?", "II");
                    cCmd1.SetParam(1, nPos);
                    cCmd1.SetParam(2, j);
                    cCmd1.ExecuteNonQuery();
                }
                else
                {
                    // Every category with that name is flagged, should there be more than one.
                    cCmd1 = __Global.__Current.GetCmd("UPDATE Category SET fIsScheduleItem = 1 WHERE sCategory = ?", "S");
                    cCmd1.SetParam(1, __Global.__Current.FB_SETUP_CATEGORY_SCHEDULE_ITEM);
                    cCmd1.ExecuteNonQuery();
                } 
                LogFinalUpdateDone("520");
            } 
            if (oldVersion < 532)
            {
                LogFinalUpdateBegin("532");
                // The working-hour columns become float, with defaults of 9, 17 and 12, so a
                // fractional hour such as 8.5 can be stored.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("nWorkdayStarts", "float", -1, false, "9");
                col.ChangeDef("WorkingSchedule");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("nWorkdayEnds", "float", -1, false, "17");
                col.ChangeDef("WorkingSchedule");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("nLunchStarts", "float", -1, false, "12");
                col.ChangeDef("WorkingSchedule");
                LogFinalUpdateDone("532");
            } 
            if (oldVersion < 565)
            {
                LogFinalUpdateBegin("565");
                // Each statement of each step runs inside its own try block while err.Resume is
                // set. A column or table that is already gone is therefore recorded in err and
                // ignored, and the upgrade goes on. err is cleared afterwards so no error carries
                // over into later steps.
                cmd = __Global.__Current.GetCmd("SELECT DISTINCT ixPerson, ixFilter, iOrder FROM GridColumn WHERE iType = ?", "I");
                cmd.SetParam(1, 1);
                // cmd2 is prepared once before the loop, and only its three parameters change per
                // row.
                cmd2 = __Global.__Current.GetCmd("UPDATE GridColumn SET iOrder = iOrder + 1 WHERE iOrder > ? AND ixFilter = ? AND ixPerson = ?", "III");
                // cmd2 is prepared once outside the loop; only its parameters change per row.
                rs = cmd.Execute();
                for (
                ; 
                    !rs.EOF; rs.MoveNext()) 
                {
                    // cmd4 checks whether this person and filter already have a type 29 column. A
                    // column is shifted and created only when none exists, so the step adds no
                    // duplicate.
                    cmd4 = __Global.__Current.GetCmd("SELECT * FROM GridColumn WHERE iType = ? AND ixFilter = ? AND ixPerson = ?", "III");
                    cmd4.SetParam(1, 29);
                    cmd4.SetParam(2, (int)rs["ixFilter"].Value);
                    cmd4.SetParam(3, (int)rs["ixPerson"].Value);
                    rs2 = cmd4.Execute();
                    if (rs2.EOF)
                    {
                        // Later columns are shifted one place right before the insert, so the new
                        // column can take iOrder + 1. For example, with the type 1 column at 3,
                        // columns at 4 and 5 move to 5 and 6, and the new column takes 4.
                        cmd2.SetParam(1, (int)rs["iOrder"].Value);
                        cmd2.SetParam(2, (int)rs["ixFilter"].Value);
                        cmd2.SetParam(3, (int)rs["ixPerson"].Value);
                        cmd2.ExecuteNonQuery();
                        gridcol = new CGridColumn((int?)null, (int?)null, (int?)null, (bool?)null);
                        // The new type 29 column goes right after the type 1 column, at iOrder +
                        // 1, with the grid's default width for type 29.
                        gridcol.Create((int)rs["ixPerson"].Value, (int)rs["ixFilter"].Value, -1, 29, (int)rs["iOrder"].Value + 1, __Global.__Current.Grid().DefaultColWidth(29), true);
                    } 
                } 
                __Global.__Current.CloseRS(ref rs);
                LogFinalUpdateDone("565");
            } 
            if (oldVersion < 569)
            {
                LogFinalUpdateBegin("569");
                // Every wiki page and discussion topic is marked as changed for the full-text
                // indexer.
                CFullTextIndexer.MarkAllAsChanged("WikiPage");
                CFullTextIndexer.MarkAllAsChanged("DiscussTopic");
                LogFinalUpdateDone("569");
            } 
            if (oldVersion < 570)
            {
                LogFinalUpdateBegin("570");
                dg = new CDiscussGroup();
                // BackFillPermissions is called on a new CDiscussGroup, with no argument.
                dg.BackFillPermissions();
                LogFinalUpdateDone("570");
            } 
            if (oldVersion < 572)
            {
                LogFinalUpdateBegin("572");
                // Each DROP has its own try block, so a missing WikiView does not stop the drop of
                // DiscussView.
                err.Resume = true;
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE WikiView");
                }
                catch (System.Exception exception6)
                {
                    err.LoadFromException(exception6);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE DiscussView");
                }
                catch (System.Exception exception7)
                {
                    err.LoadFromException(exception7);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("572");
            } 
            if (oldVersion < 573)
            {
                LogFinalUpdateBegin("573");
                err.Resume = true;
                try
                {
                    // Each bug list entry becomes a DocListItem with sType Bug and ixBug as
                    // ixItem, keeping its list id and position.
                    __Global.__Current.g_SQLRunner.RunSQL(@"INSERT INTO DocListItem (ixDocList, sType, ixItem, nPos) SELECT ixDocList, 'Bug' AS sType, ixBug AS ixItem, nPos FROM BugListItem");
                }
                catch (System.Exception exception8)
                {
                    err.LoadFromException(exception8);
                }
                try
                {
                    // This drop runs in its own try block, and it does not depend on how the copy
                    // above turned out.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE BugListItem");
                }
                catch (System.Exception exception9)
                {
                    err.LoadFromException(exception9);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("573");
            } 
            if (oldVersion < 576)
            {
                LogFinalUpdateBegin("576");
                // The Canceled status is attached to whichever category currently has the highest
                // ixCategory.
                cCmd1 = __Global.__Current.GetCmd("SELECT MAX(ixCategory) FROM Category", "");
                j = Conversion.CLng(cCmd1.ExecuteScalar());
                // The type string SI binds the name as a string and the category id as an integer.
                // Unlike step 520, this insert does not set fWorkDone.
                cCmd1 = __Global.__Current.GetCmd("INSERT INTO Status(sStatus, ixCategory) VALUES (?, ?)", "SI");
                cCmd1.SetParam(1, __Global.__Current.FB_SETUP_STATUS_CANCELED);
                cCmd1.SetParam(2, j);
                cCmd1.ExecuteNonQuery();
                LogFinalUpdateDone("576");
            } 
            if (oldVersion < 578)
            {
                LogFinalUpdateBegin("578");
                err.Resume = true;
                try
                {
                    // A Person column that has already been dropped makes this ALTER throw, and
                    // the error is recorded and ignored.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Person DROP COLUMN fForcePasswordChange");
                }
                catch (System.Exception exception10)
                {
                    err.LoadFromException(exception10);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("578");
            } 
            if (oldVersion < 579)
            {
                LogFinalUpdateBegin("579");
                err.Resume = true;
                try
                {
                    // The two Word columns are dropped one at a time, so a missing sClassification
                    // does not stop the drop of lFrequency.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Word DROP COLUMN sClassification");
                }
                catch (System.Exception exception11)
                {
                    err.LoadFromException(exception11);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Word DROP COLUMN lFrequency");
                }
                catch (System.Exception exception12)
                {
                    err.LoadFromException(exception12);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("579");
            } 
            if (oldVersion < 587)
            {
                LogFinalUpdateBegin("587");
                err.Resume = true;
                try
                {
                    // MySQL changes a column type with MODIFY, while the other engines use ALTER
                    // COLUMN. Both forms set sStatus to VARCHAR(50).
                    if (__Global.__Current.g_fMySQL)
                    {
                        try
                        {
                            __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Status MODIFY sStatus VARCHAR(50)");
                        }
                        catch (System.Exception exception13)
                        {
                            err.LoadFromException(exception13);
                        }
                    }
                    else
                    {
                        try
                        {
                            __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Status ALTER COLUMN sStatus VARCHAR(50)");
                        }
                        catch (System.Exception exception14)
                        {
                            err.LoadFromException(exception14);
                        }
                    } 
                }
                catch (System.Exception exception15)
                {
                    err.LoadFromException(exception15);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("587");
            } 
            if (oldVersion < 591)
            {
                LogFinalUpdateBegin("591");
                err.Resume = true;
                try
                {
                    // Bugs whose customer email contains a question mark get their address back
                    // from the last external email on the case. Reply-To is used when it is set,
                    // and From otherwise.
                    cmd5 = __Global.__Current.GetCmd("SELECT ixBug, sCustomerEmail FROM Bug WHERE sCustomerEmail LIKE '%?%'", "");
                }
                catch (System.Exception exception16)
                {
                    err.LoadFromException(exception16);
                }
                try
                {
                    // A keyset recordset is used so that rows can be edited and written back with
                    // Update while walking the result.
                    rs3 = cmd5.ExecuteKeyset();
                }
                catch (System.Exception exception17)
                {
                    err.LoadFromException(exception17);
                }
                try
                {
                    // Each row is handled inside its own try blocks. A failure on one row is
                    // recorded in err, and MoveNext still runs so the loop reaches the next row.
                    while (!rs3.EOF) 
                    {
                        try
                        {
                            evt = new CBugEvent();
                        }
                        catch (System.Exception exception18)
                        {
                            err.LoadFromException(exception18);
                        }
                        try
                        {
                            // When LoadFromLastExternalEmail returns false, the row keeps its
                            // current sCustomerEmail.
                            if (evt.LoadFromLastExternalEmail((int)rs3["ixBug"].Value))
                            {
                                try
                                {
                                    if (Strings.Len(evt.sReplyTo) > 0)
                                    {
                                        try
                                        {
                                            rs3["sCustomerEmail"].Value = evt.sReplyTo;
                                        }
                                        catch (System.Exception exception19)
                                        {
                                            err.LoadFromException(exception19);
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            rs3["sCustomerEmail"].Value = evt.sFrom;
                                        }
                                        catch (System.Exception exception20)
                                        {
                                            err.LoadFromException(exception20);
                                        }
                                    } 
                                }
                                catch (System.Exception exception21)
                                {
                                    err.LoadFromException(exception21);
                                }
                            } 
                        }
                        catch (System.Exception exception22)
                        {
                            err.LoadFromException(exception22);
                        }
                        try
                        {
                            // Update is called for every row, whether or not a field was assigned
                            // above.
                            rs3.Update();
                        }
                        catch (System.Exception exception23)
                        {
                            err.LoadFromException(exception23);
                        }
                        try
                        {
                            rs3.MoveNext();
                        }
                        catch (System.Exception exception24)
                        {
                            err.LoadFromException(exception24);
                        }
                    } 
                }
                catch (System.Exception exception25)
                {
                    err.LoadFromException(exception25);
                }
                try
                {
                    // The recordset is closed inside the tolerant section, so a failure while
                    // closing is recorded too.
                    __Global.__Current.CloseRS(ref rs3);
                }
                catch (System.Exception exception26)
                {
                    err.LoadFromException(exception26);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("591");
            } 
            if (oldVersion < 606)
            {
                LogFinalUpdateBegin("606");
                // The steps are not in strict numeric order. Step 606 comes before the 603 and 605
                // steps, so for an old database the index is reset before those backfills start.
                idx = new CFullTextIndexer();
                idx.Reset(null, true);
                LogFinalUpdateDone("606");
            } 
            // This range runs only for sources from 522 to 602, and the two dispatch calls are
            // made in this order.
            if (oldVersion < 603 && oldVersion > 521)
            {
                LogFinalUpdateBegin("521to603");
                dispatch.StartBackfillBugIxPersonResolvedBy();
                dispatch.StartBackfillBugIxPersonClosedBy();
                LogFinalUpdateDone("521to603");
            }
            // This range runs only for sources from 591 to 602. It starts one backfill and then
            // calls two more routines on dispatch.
            if (oldVersion < 603 && oldVersion > 590)
            {
                LogFinalUpdateBegin("590to603");
                dispatch.StartBackfillBugIxPersonLastEditedBy();
                dispatch.BackfillBugFEstLocked();
                dispatch.BackfillBugHrsElapsedExtra();
                LogFinalUpdateDone("590to603");
            }
            if (oldVersion < 605)
            {
                LogFinalUpdateBegin("605");
                cat = new CCategory();
                // When Load returns false for the primary schedule-item category, the step does
                // nothing.
                if (cat.Load(__Global.__Current.GetPrimaryScheduleItemCategory()))
                {
                    // Only an empty plural is filled in. A plural that has already been set is
                    // kept.
                    if (Strings.Len(cat.sPlural) == 0)
                    {
                        cCmd3 = __Global.__Current.GetCmd("UPDATE Category SET sPlural = ? WHERE ixCategory = ?", "SI");
                        cCmd3.SetParam(1, __Global.__Current.FB_SETUP_CATEGORY_SCHEDULE_ITEMS);
                        cCmd3.SetParam(2, cat.ixCategory);
                        cCmd3.ExecuteNonQuery();
                    } 
                } 
                LogFinalUpdateDone("605");
            } 
            if (oldVersion < 607 && oldVersion > 590)
            {
                // This range runs for sources from 591 to 606, and fEstLocked gets a smallint
                // definition with a default of 0.
                LogFinalUpdateBegin("590to607");
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("fEstLocked", "smallint", -1, true, "0");
                col.ChangeDef("Bug");
                // Where a bug has only a current estimate, it is copied into the original
                // estimate.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Bug SET hrsOrigEst = hrsCurrEst WHERE hrsOrigEst = 0 AND hrsCurrEst > 0");
                LogFinalUpdateDone("590to607");
            }
            if (oldVersion < 617)
            {
                LogFinalUpdateBegin("617");
                // NULL fOpen values become 0, and rows that already have a value keep it.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Bug SET fOpen = 0 WHERE fOpen IS NULL");
                // Every status named FB_SETUP_STATUS_COMPLETED is marked with fWorkDone 1, which
                // also covers Completed statuses that were added without the flag.
                cmd = __Global.__Current.GetCmd("UPDATE Status SET fWorkDone = 1 WHERE sStatus = ?", "S");
                cmd.SetParam(1, __Global.__Current.FB_SETUP_STATUS_COMPLETED);
                cmd.ExecuteNonQuery();
                LogFinalUpdateDone("617");
            } 
            if (oldVersion < 624)
            {
                LogFinalUpdateBegin("624");
                // sSearchFor on Filter and FILTER_sSearchFor on Person get the same text
                // definition, with size -1 and an empty default argument.
                col = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                col.SetAttributes("sSearchFor", "text", -1, false, "");
                col.ChangeDef("Filter");
                colUser = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                colUser.SetAttributes("FILTER_sSearchFor", "text", -1, false, "");
                colUser.ChangeDef("Person");
                LogFinalUpdateDone("624");
            } 
            if (oldVersion < 627)
            {
                LogFinalUpdateBegin("627");
                // This finds wiki links whose source page no longer exists.
                cCmd1 = __Global.__Current.GetCmd("SELECT ixWikiLink FROM WikiLink LEFT JOIN WikiPage ON WikiLink.ixWikiPageFrom = WikiPage.ixWikiPage WHERE WikiPage.ixWikiPage IS NULL", "");
                rs = cCmd1.Execute();
                sXixStatus = "";
                for (
                ; 
                    !rs.EOF; rs.MoveNext()) 
                {
                    // Ids are joined with commas, and a comma goes before every id except the
                    // first. For example, links 4, 9 and 12 give the text 4,9,12.
                    if (Strings.Len(sXixStatus) > 0)
                    {
                        sXixStatus = sXixStatus + ",";
                    } 
                    sXixStatus = sXixStatus + ((int)rs["ixWikiLink"].Value).ToString();
                } 
                // The id list is used only when it is non-empty, because "IN ()" would not be
                // valid SQL.
                if (Strings.Len(sXixStatus) > 0)
                {
                    // The ids come from integer values converted with ToString, so the list placed
                    // in the IN clause holds only digits and commas.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM WikiLink WHERE ixWikiLink IN (" + sXixStatus + ")");
                } 
                LogFinalUpdateDone("627");
            } 
            if (oldVersion < 631)
            {
                LogFinalUpdateBegin("631");
                err.Resume = true;
                try
                {
                    // Constraints must go before the column drop for the same reason.
                    __Global.__Current.DropColumnConstraints("MailQueue", "sRecipients");
                }
                catch (System.Exception exception27)
                {
                    err.LoadFromException(exception27);
                }
                try
                {
                    // This drop has its own try block, so it still runs if DropColumnConstraints
                    // threw.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE MailQueue DROP COLUMN sRecipients");
                }
                catch (System.Exception exception28)
                {
                    err.LoadFromException(exception28);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("631");
            } 
            if (oldVersion < 636)
            {
                LogFinalUpdateBegin("636");
                // xPoints and xActivated are simply the column definitions for Project's fDeleted
                // and fAllowPublicSubmit, both int with size 11 and a default of 0.
                xPoints = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                xPoints.SetAttributes("fDeleted", "int", 11, true, "0");
                xPoints.ChangeDef("Project");
                xActivated = new CColumn(null, null, (int?)null, (bool?)null, null, null, null);
                xActivated.SetAttributes("fAllowPublicSubmit", "int", 11, true, "0");
                xActivated.ChangeDef("Project");
                LogFinalUpdateDone("636");
            } 
            if (oldVersion < 637)
            {
                LogFinalUpdateBegin("637");
                err.Resume = true;
                try
                {
                    // If bDeleted no longer exists, this UPDATE throws and the error is recorded,
                    // which makes err.Number non-zero for the test below.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FixFor SET fDeleted = bDeleted");
                }
                catch (System.Exception exception29)
                {
                    err.LoadFromException(exception29);
                }
                try
                {
                    // bDeleted is dropped only when the copy into fDeleted succeeded. Otherwise
                    // its values would be lost.
                    if (err.Number == 0)
                    {
                        try
                        {
                            // Column constraints (such as defaults) are removed before the column
                            // is dropped, because the drop fails while they remain.
                            __Global.__Current.DropColumnConstraints("FixFor", "bDeleted");
                        }
                        catch (System.Exception exception30)
                        {
                            err.LoadFromException(exception30);
                        }
                        try
                        {
                            __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE FixFor DROP COLUMN bDeleted");
                        }
                        catch (System.Exception exception31)
                        {
                            err.LoadFromException(exception31);
                        }
                    } 
                }
                catch (System.Exception exception32)
                {
                    err.LoadFromException(exception32);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("637");
            } 
            if (oldVersion < 640 && oldVersion > 637)
            {
                LogFinalUpdateBegin("640");
                // Every plugin row is cleared, but only for upgrades from versions 638 and 639.
                __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM Plugin");
                LogFinalUpdateDone("640");
            }
            if (oldVersion < 646)
            {
                LogFinalUpdateBegin("646");
                // The registry key is built from the site's physical path, with backslashes turned
                // into forward slashes.
                sType = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), @"\", "/", null, null, null) + @"\";
                // RegRead reads the sCasePrefix value under that key. An empty result is handled
                // the same way as no stored prefix.
                sArea = ObdaLor.Utilities.Registry.RegRead(sType, "sCasePrefix");
                // A stored case prefix is moved into the config and then deleted from the
                // registry. When no prefix is stored, nothing changes.
                if (Strings.Len(sArea) > 0)
                {
                    __Global.__Current.g_config.Load();
                    __Global.__Current.g_config.sCasePrefix = sArea;
                    __Global.__Current.g_config.Commit();
                    // The registry value is deleted only after Commit, so the prefix is already in
                    // the config when it leaves the registry.
                    ObdaLor.Utilities.Registry.RegDelete(sType, "sCasePrefix");
                } 
                LogFinalUpdateDone("646");
            } 
            if (oldVersion < 651)
            {
                LogFinalUpdateBegin("651");
                if (__Global.__Current.g_fMySQL)
                {
                    // On MySQL the same duplicate removal is done through a helper lambda. It is
                    // called once per table with the item column that is grouped on.
                    xBackfill = new Lambda_FinalUpdates_220().__Create(this, cmd5, rs3);
                    xBackfill.Invoke("Bug", "ixBug");
                    xBackfill.Invoke("WikiPage", "ixWikiPage");
                    xBackfill.Invoke("DiscussTopic", "ixDiscussTopicFirst");
                }
                else
                {
                    // This keeps only the lowest-id view row for each person and item, so
                    // duplicates collapse to the earliest one.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM BugView WHERE ixBugView NOT IN (SELECT MIN(ixBugView) FROM BugView GROUP BY ixPerson, ixBug)");
                    // For example, three BugView rows with ids 5, 8 and 11 for the same person and
                    // bug leave only row 5. The wiki and discussion tables are reduced in the same
                    // way.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM WikiPageView WHERE ixWikiPageView NOT IN (SELECT MIN(ixWikiPageView) FROM WikiPageView GROUP BY ixPerson, ixWikiPage)");
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM DiscussTopicView WHERE ixDiscussTopicView NOT IN (SELECT MIN(ixDiscussTopicView) FROM DiscussTopicView GROUP BY ixPerson, ixDiscussTopicFirst)");
                } 
                LogFinalUpdateDone("651");
            } 
            if (oldVersion < 657)
            {
                LogFinalUpdateBegin("657");
                // Both compound indexes on GridColumn are dropped through DropIfExists, the same
                // call that step 453 uses for SorterToken.
                index = new CIndex();
                index.sName = "GridColumnCompound2";
                index.DropIfExists("GridColumn");
                index.sName = "GridColumnCompound3";
                index.DropIfExists("GridColumn");
                LogFinalUpdateDone("657");
            } 
            if (oldVersion < 658)
            {
                LogFinalUpdateBegin("658");
                // Language rows are matched by their sLCID text and pointed at locale files. The
                // 3082 row also gets sGenericLocaleCode es.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FBLanguage SET sLangFile = 'pt-BR' WHERE sLCID = '1046'");
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FBLanguage SET sLangFile = 'fr-FR' WHERE sLCID = '1036'");
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FBLanguage SET sLangFile = 'es-ES', sGenericLocaleCode = 'es' WHERE sLCID = '3082'");
                LogFinalUpdateDone("658");
            } 
            if (oldVersion < 661)
            {
                LogFinalUpdateBegin("661");
                err.Resume = true;
                try
                {
                    // Access-control rows are removed for every person flagged with fCommunity =
                    // 1. This runs in its own try block, apart from the column drop.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM ACL WHERE ixPerson IN (SELECT ixPerson FROM Person WHERE fCommunity = 1)");
                }
                catch (System.Exception exception33)
                {
                    err.LoadFromException(exception33);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Groups DROP COLUMN iType");
                }
                catch (System.Exception exception34)
                {
                    err.LoadFromException(exception34);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("661");
            } 
            if (oldVersion < 677)
            {
                LogFinalUpdateBegin("677");
                // If status 1 has no category (ExecuteScalarInt32 is below 1), every other status
                // is marked resolved before the global statuses are converted.
                cCmd1 = __Global.__Current.GetCmd("SELECT ixCategory FROM Status WHERE ixStatus = 1", "");
                if (cCmd1.ExecuteScalarInt32() < 1)
                {
                    // Statuses other than 1 are marked resolved only in this case.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Status SET fResolved = 1 WHERE ixStatus > 1");
                } 
                // ConvertGlobalStatuses runs after the fResolved update and before the filter
                // rewrite below, which reads Status.ixCategory.
                dispatch.ConvertGlobalStatuses();
                // Category ids are read into a list and the recordset is closed before the
                // per-category updates run.
                cCmd1 = __Global.__Current.GetCmd("SELECT ixCategory FROM Category", "");
                rs = cCmd1.Execute();
                xixCategory = new ArrayList();
                for (
                ; 
                    !rs.EOF; rs.MoveNext()) 
                {
                    xixCategory.Add((int)rs["ixCategory"].Value);
                } 
                __Global.__Current.CloseRS(ref rs);
                // xcmd is built once, and only its category parameter changes on each pass of the
                // loop.
                xcmd = __Global.__Current.GetCmd("SELECT ixStatus FROM Status WHERE ixCategory = ?", "I");
                col2 = xixCategory.GetEnumerator();
                while (col2.MoveNext())
                {
                    n2 = (int)col2.Current;
                    xcmd.SetParam(1, n2);
                    // ExecuteInClause gives the category's status ids as an IN list. Saved filters
                    // and each person's current filter that use one of those statuses take that
                    // category.
                    sType = xcmd.ExecuteInClause();
                    // Here sType is the IN list for one category, and it is rebuilt for each
                    // category. Its use as a registry key in step 646 is separate.
                    cmd4 = __Global.__Current.GetCmd("UPDATE Filter SET ixCategory = ? WHERE ixStatus IN (" + sType + ")", "I");
                    cmd4.SetParam(1, n2);
                    cmd4.ExecuteNonQuery();
                    cmd5 = __Global.__Current.GetCmd("UPDATE Person SET FILTER_ixCategory = ? WHERE FILTER_ixStatus IN (" + sType + ")", "I");
                    cmd5.SetParam(1, n2);
                    cmd5.ExecuteNonQuery();
                }
                LogFinalUpdateDone("677");
            } 
            if (oldVersion < 699)
            {
                LogFinalUpdateBegin("699");
                // Deleted releases are also marked inactive. For sources below 637, fDeleted was
                // filled from bDeleted by step 637 before this runs.
                __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE FixFor SET fInactive = 1 WHERE fDeleted = 1");
                LogFinalUpdateDone("699");
            } 
            if (oldVersion < 702)
            {
                LogFinalUpdateBegin("702");
                // Plugin rows whose sPluginId is an empty string are removed.
                __Global.__Current.g_SQLRunner.RunSQL(@"DELETE FROM Plugin WHERE sPluginId = ''");
                LogFinalUpdateDone("702");
            } 
            if (oldVersion < 705)
            {
                LogFinalUpdateBegin("705");
                err.Resume = true;
                try
                {
                    // Existing reset codes are copied into their own table before the Person
                    // column is dropped. Rows with an empty code are not carried over.
                    __Global.__Current.g_SQLRunner.RunSQL(@"INSERT INTO PasswordResetCode (ixPerson, sPasswordResetCode) " +
                       @"     SELECT ixPerson, sPasswordResetCode FROM Person WHERE sPasswordResetCode <> ''");
                }
                catch (System.Exception exception35)
                {
                    err.LoadFromException(exception35);
                }
                try
                {
                    // Constraints are removed here before the drop for the same reason.
                    __Global.__Current.DropColumnConstraints("Person", "sPasswordResetCode");
                }
                catch (System.Exception exception36)
                {
                    err.LoadFromException(exception36);
                }
                try
                {
                    // This drop has its own try block, so it runs even if the copy or the
                    // constraint removal threw.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Person DROP COLUMN sPasswordResetCode");
                }
                catch (System.Exception exception37)
                {
                    err.LoadFromException(exception37);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("705");
            } 
            if (oldVersion < 706)
            {
                LogFinalUpdateBegin("706");
                err.Resume = true;
                try
                {
                    // A database that no longer has this table makes the DROP throw, and the error
                    // is recorded and ignored.
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE BugOutlineCollapsedNode");
                }
                catch (System.Exception exception38)
                {
                    err.LoadFromException(exception38);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("706");
            } 
            if (oldVersion < 708)
            {
                LogFinalUpdateBegin("708");
                err.Resume = true;
                try
                {
                    // AddTagsToWikiTemplates runs inside a tolerant block, so any exception from
                    // it is recorded and the upgrade continues.
                    AddTagsToWikiTemplates();
                }
                catch (System.Exception exception39)
                {
                    err.LoadFromException(exception39);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("708");
            } 
            if (oldVersion < 709)
            {
                LogFinalUpdateBegin("709");
                err.Resume = true;
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Plugin DROP COLUMN sVersionExchange");
                }
                catch (System.Exception exception40)
                {
                    err.LoadFromException(exception40);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("709");
            } 
            if (oldVersion < 710)
            {
                LogFinalUpdateBegin("710");
                // FixStatusTable710 is called outside any try block, so an exception from it
                // leaves FinalUpdates.
                FixStatusTable710();
                LogFinalUpdateDone("710");
            } 
            if (oldVersion < 713)
            {
                LogFinalUpdateBegin("713");
                purger = new CPurger();
                // PurgeProblematicHTMLTokens is called on a new CPurger, also outside any try
                // block.
                purger.PurgeProblematicHTMLTokens();
                LogFinalUpdateDone("713");
            } 
            if (oldVersion < 736)
            {
                LogFinalUpdateBegin("736");
                err.Resume = true;
                try
                {
                    // Every bug row is marked as auto-responded, with no condition.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Bug SET fAutoResponded = 1");
                }
                catch (System.Exception exception41)
                {
                    err.LoadFromException(exception41);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("736");
            } 
            if (oldVersion < 737)
            {
                LogFinalUpdateBegin("737");
                // Email events are marked as non-HTML only when running on Mono.
                if (Information.IsRunningOnMono())
                {
                    err.Resume = true;
                    try
                    {
                        __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE BugEvent SET fHTML = 0 WHERE fEmail = 1");
                    }
                    catch (System.Exception exception42)
                    {
                        err.LoadFromException(exception42);
                    }
                    err.Resume = false;
                    err.Clear();
                } 
                LogFinalUpdateDone("737");
            } 
            if (oldVersion < 743)
            {
                LogFinalUpdateBegin("743");
                err.Resume = true;
                try
                {
                    // One plugin, matched by its sPluginId, is disabled. PluginCache is then
                    // called with true, in a separate try block.
                    __Global.__Current.g_SQLRunner.RunSQL(@"UPDATE Plugin SET fEnabled = 0 WHERE sPluginId = 'WiderCases@plugin-author.example'");
                }
                catch (System.Exception exception43)
                {
                    err.LoadFromException(exception43);
                }
                try
                {
                    __Global.__Current.PluginCache(true);
                }
                catch (System.Exception exception44)
                {
                    err.LoadFromException(exception44);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("743");
            } 
            if (oldVersion < 756)
            {
                LogFinalUpdateBegin("756");
                // UpdateDefaultTemplate is called without a try block.
                UpdateDefaultTemplate();
                LogFinalUpdateDone("756");
            } 
            if (oldVersion < 757)
            {
                // This step writes no begin or done log entries.
                err.Resume = true;
                try
                {
                    // The Wiki column is dropped before the Dictionary table. Each drop has its
                    // own try block, so one missing object does not stop the others.
                    __Global.__Current.g_SQLRunner.RunSQL(@"ALTER TABLE Wiki DROP COLUMN ixDictionary");
                }
                catch (System.Exception exception45)
                {
                    err.LoadFromException(exception45);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE Dictionary");
                }
                catch (System.Exception exception46)
                {
                    err.LoadFromException(exception46);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE Word");
                }
                catch (System.Exception exception47)
                {
                    err.LoadFromException(exception47);
                }
                try
                {
                    __Global.__Current.g_SQLRunner.RunSQL(@"DROP TABLE IgnoredWord");
                }
                catch (System.Exception exception48)
                {
                    err.LoadFromException(exception48);
                }
                err.Resume = false;
                err.Clear();
            } 
            if (oldVersion < 762)
            {
                LogFinalUpdateBegin("762");
                wiki = new CWiki((int?)null);
                // Wiki ids are collected first, and each hierarchy is then built from a fresh
                // CWiki. This way the listing cursor is not reused while hierarchies are being
                // built.
                xixWiki = new ArrayList();
                // ListNow starts the listing, and the loop below runs while MoveNext returns true.
                wiki.ListNow();
                for (
                ; 
                    wiki.MoveNext(); ) 
                {
                    xixWiki.Add(wiki.ixWiki);
                } 
                enumerator = xixWiki.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    id = (int)enumerator.Current;
                    // A new CWiki is built from each collected id before BuildWikiHierarchy
                    // receives it.
                    wiki = new CWiki(id);
                    BuildWikiHierarchy(wiki);
                }
                LogFinalUpdateDone("762");
            } 
            if (oldVersion < 764)
            {
                LogFinalUpdateBegin("764");
                // Template ids are read and the recordset closed before any template is loaded and
                // updated.
                xTemplate = new ArrayList();
                rs = __Global.__Current.GetCmd("SELECT ixTemplate FROM Template", "").Execute();
                for (
                ; 
                    !rs.EOF; rs.MoveNext()) 
                {
                    xTemplate.Add((int)rs["ixTemplate"].Value);
                } 
                __Global.__Current.CloseRS(ref rs);
                // cCmd1 is prepared once, and only its two integer parameters change for each
                // template.
                cCmd1 = __Global.__Current.GetCmd("UPDATE Template SET fShowArticleBar = ? WHERE ixTemplate = ?", "II");
                enumerator2 = xTemplate.GetEnumerator();
                for (
                ; 
                    enumerator2.MoveNext(); ) 
                {
                    ixTemplate2 = (int)enumerator2.Current;
                    template = new CTemplate((int?)null);
                    template.Load(ixTemplate2);
                    // The computed flag is written both to the loaded object and, through cCmd1,
                    // to the Template row as 1 or 0.
                    template.fShowArticleBar = template.ShouldShowArticleBar();
                    // ShouldShowArticleBar is evaluated twice: once for the object's flag and once
                    // for the parameter bound to the row.
                    cCmd1.SetParam(1, (template.ShouldShowArticleBar() ? 1 : 0));
                    cCmd1.SetParam(2, template.ixTemplate);
                    cCmd1.ExecuteNonQuery();
                }
                LogFinalUpdateDone("764");
            } 
            if (oldVersion < 765 && oldVersion > 753)
            {
                LogFinalUpdateBegin("765");
                err.Resume = true;
                try
                {
                    // Attachment links are copied into AttachmentReference only for source
                    // versions 754 to 764. An attachment is skipped when it already has a
                    // reference of the same kind, so a rerun does not add duplicates.
                    __Global.__Current.g_SQLRunner.RunSQL(
                       @" INSERT INTO AttachmentReference (ixAttachment, ixBugEvent) " +
                       @" SELECT Attachment.ixAttachment, Attachment.ixBugEvent FROM Attachment WHERE Attachment.ixBugEvent > 0 " +
                       @" AND Attachment.ixAttachment NOT IN (SELECT ixAttachment FROM AttachmentReference WHERE ixBugEvent > 0) ");
                }
                catch (System.Exception exception49)
                {
                    err.LoadFromException(exception49);
                }
                try
                {
                    // Template references follow the same pattern, using ixTemplate, and are
                    // skipped when the attachment already has a template reference.
                    __Global.__Current.g_SQLRunner.RunSQL(
                       @" INSERT INTO AttachmentReference (ixAttachment, ixTemplate) " +
                       @" SELECT Attachment.ixAttachment, Attachment.ixTemplate FROM Attachment WHERE Attachment.ixTemplate > 0 " +
                       @" AND Attachment.ixAttachment NOT IN (SELECT ixAttachment FROM AttachmentReference WHERE ixTemplate > 0) ");
                }
                catch (System.Exception exception50)
                {
                    err.LoadFromException(exception50);
                }
                err.Resume = false;
                err.Clear();
                LogFinalUpdateDone("765");
            } 
            if (oldVersion < 767)
            {
                LogFinalUpdateBegin("767");
                // ResetUpgradeTips is called on HelpTip with no argument.
                HelpTip.ResetUpgradeTips();
                LogFinalUpdateDone("767");
            } 
            if (oldVersion < 768)
            {
                LogFinalUpdateBegin("768");
                // PopulateBugIxLatestTextSummary is called on dispatch outside any try block.
                dispatch.PopulateBugIxLatestTextSummary();
                LogFinalUpdateDone("768");
            }
            // The closing log entry is written only if no step above let an error escape.
            LogFinalUpdateDone("FinalUpdates");
        } 
    } 
} 
