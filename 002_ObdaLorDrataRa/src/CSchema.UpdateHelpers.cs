using System;
using System.Collections;
using System.Data;

using ObdaLor.DrataRa.Database;

using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa { 

    internal partial class CSchema {

		static private __Global g { get { return __Global.__Current; } }

	    #region $autocode$

    // > Schema Updates ==========================================================

	internal void FixStatusTable710 () {
    	CCmd cmd = null;
        try {
			// Errors are swallowed so this repair never halts the upgrade.
			cmd = g.GetCmd( "UPDATE Status SET fResolved = 0 WHERE sStatus = ?", "S" );
			cmd.SetParam( 1, g.FB_SETUP_STATUS_ACTIVE );
			cmd.ExecuteNonQuery();
        }
        catch ( System.Exception ) { }
	} // + FixStatusTable

	internal void AddTagsToWikiTemplates () {
		Error err = new Error();

        CTemplate template = null;
        bool fLocked = false;

        RegExp re = null;
        try {

	    	// Update all templates to show tags on page
			template = new CTemplate();
			template.ListNow();
            fLocked = true;
            
            // starting at <div id="idFooter"> in the footer
            re = new RegExp();
            re.Global = false;
            re.IgnoreCase = true;
            re.Multiline = true;
            re.Pattern = "<div id=\"idFooter\">\\s*<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\"><tr><td>\\s*<span class=\"color32\">";

			// The pattern is non-global, so only the first footer match in each body is rewritten.
			// Every template is committed with the upgrade comment, even if nothing matched.
			while( template.MoveNext() ) {
				template.sBody = re.Replace( 
					template.sBody, 
					"<div id=\"idFooter\">\n        <table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\">\n" + 
					"\t\t<tr><td colspan=2><strong>" + g.FB_TAGS + ": </strong> $tags_vertical$ </td></tr>\n" + 
					"\t\t<tr><td>"
				);
				template.CommitWithComment( g.FB_DRATARA7_TEMPLATE_UPGRADE );
			}
		}
		finally {
			if ( fLocked ) {
				template.CloseList();
            }
		}
	} // + AddTagsToWikiTemplates


	internal void UpdateDefaultTemplate () {
		ArrayList arrStockTemplates = new ArrayList(), arrPrivateWikis = new ArrayList();
		int ixStockDefaultTemplate = -1;
		int LOG_ID = 10000;

        g.Logger().LogIt( "Create New Default Template", LOG_ID );

        // Create a new default template, and save its ID, to be reused at the end.
		CTemplate newDefault = new CTemplate();

        // Nothing has been changed yet at this point, so returning leaves the configured default
        // template and all wikis as they were.
        if ( ! newDefault.Commit() ) {
            g.Logger().LogIt( "Default template creation failed. Skipping wiki template upgrade.", LOG_ID );
            return;
        } // if (! newDefault.Commit()) 

        int ixNewDefaultTemplate = newDefault.ixTemplate;

		// Lock the template from changes
		g.Logger().LogIt( "Mark the new template as read only.", LOG_ID );
        CCmd cmd = g.GetCmd( "UPDATE Template SET fReadOnly = 1 WHERE ixTemplate = ?", "I" );
        cmd.SetParam( 1, ixNewDefaultTemplate );
        cmd.ExecuteNonQuery( );

		g.Logger().LogIt( "Mark the new template as default.", LOG_ID );
        // The new default is set in config before any old template is retired, so no wiki is left
        // pointing at a retired default.
        g.g_config.ixDefaultTemplate = ixNewDefaultTemplate;
        g.g_config.Commit();

        // Templates to potentially delete
        g.Logger().LogIt( "Grab the stock templates / private wikis.", LOG_ID );
        // A revision count of 1 or less, or exactly 2 with the tag-upgrade comment, treats a
        // template as never user-edited, so only untouched stock or per-wiki templates are
        // collected.
        cmd = g.GetCmd( @"
			SELECT Template.ixTemplate FROM Template INNER JOIN Revision ON (
				Template.ixRevision = Revision.ixRevision
			) WHERE ((
					Template.sTemplate = ? OR
					Template.sTemplate = ? OR
					Template.sTemplate IN (SELECT sWiki FROM Wiki)
				) AND (
					Revision.nRevision <= 1 OR (
						Revision.nRevision = 2 AND
						Revision.sComment = ?
					)
				)
			)
		", "SSS" );
        cmd.SetParam( 1, g.FB_DEFAULT );
        cmd.SetParam( 2, g.FB_DEFAULT_TEMPLATE_HEADLINE );
        cmd.SetParam( 3, g.FB_DRATARA7_TEMPLATE_UPGRADE );
        RecordSet rs = cmd.Execute();

        g.Logger().LogIt( "Turn the ixTemplates into an Array.", LOG_ID );
        while ( ! rs.EOF ) {
			// The first row returned becomes the stock default that gets renamed and kept; every
			// later row is queued for deletion. No ORDER BY is given, so which row comes first is
			// up to the database.
			if ( ixStockDefaultTemplate != -1 ) {
				arrStockTemplates.Add( (int)rs[ "ixTemplate" ].Value );
			}
			else {
				ixStockDefaultTemplate = (int)rs[ "ixTemplate" ].Value;
            } // else

            g.Logger().LogIt( "Stock Template: " + rs[ "ixTemplate" ].Value, LOG_ID );

			rs.MoveNext();
		} // while	
	    g.CloseRS( ref rs );

		// Rename the default in schema to the new stock headline
        g.Logger().LogIt( "Rename the first stock template.", LOG_ID );
		if ( ixStockDefaultTemplate > 0 ) {
			CTemplate stockDefault = new CTemplate();
			stockDefault.Load( ixStockDefaultTemplate );
			stockDefault.sTemplate = g.FB_7_DEFAULT_TEMPLATE_HEADLINE;
			stockDefault.Commit();

	        g.Logger().LogIt( "Stock Template: " + ixStockDefaultTemplate, LOG_ID );
		}

		// Now collect the private wikis that have default global ACLs set
		cmd = g.GetCmd( @"
			SELECT Wiki.ixWiki FROM Wiki INNER JOIN ACL ON (
				Wiki.ixWiki = ACL.ixWiki
			) WHERE (
				ACL.ixPermissionGroup = -5 AND
				ACL.iPermission = 0
			)
		", "" );

        rs = cmd.Execute();

        g.Logger().LogIt( "Turn the ixWikis into an Array.", LOG_ID );
        while ( ! rs.EOF ) {
			arrPrivateWikis.Add( (int)rs[ "ixWiki" ].Value );

            g.Logger().LogIt( "Private ixWiki: " + rs[ "ixWiki" ].Value, LOG_ID );

			rs.MoveNext();
        } // while
		g.CloseRS( ref rs );

		// Now update things...

		// Delete them!  Except the first stock template, which was renamed.
		bool fDeleteProceed = arrStockTemplates.Count > 0;
		// The comma list for deletion is built before the renamed stock template is appended, so
		// the renamed one is retired from wikis but never flagged deleted.
		string sStockTemplateIds = Strings.Join( arrStockTemplates, "," );
		string sPrivateWikiIds = Strings.Join( arrPrivateWikis, "," );
		if ( ixStockDefaultTemplate > 0 )
			arrStockTemplates.Add( ixStockDefaultTemplate );

		string sDefaultRelatedTemplates = Strings.Join( arrStockTemplates, "," );

        g.Logger().LogIt( "Delete: " + sStockTemplateIds, LOG_ID );
        if ( fDeleteProceed ) {
			// The id list is spliced into the SQL text rather than bound; it holds only integers
			// read from ixTemplate. An empty list would give "IN()", which the guard prevents.
			cmd = g.GetCmd( "UPDATE Template SET fDeleted = 1 WHERE ixTemplate IN(" + sStockTemplateIds + ")", "" );
        	cmd.ExecuteNonQuery();
        }

		// Change the associated private providered wikis to the new default template
        g.Logger().LogIt( "Update to new default, wikis: " + sPrivateWikiIds, LOG_ID );
        if ( arrPrivateWikis.Count > 0 ) {
			// Same integer-only splice as above; the Count check keeps an empty IN list out of the
			// SQL.
			cmd = g.GetCmd( "UPDATE Wiki SET ixTemplate = ? WHERE ixWiki IN (" + sPrivateWikiIds + ")", "I" );
	        cmd.SetParam( 1, ixNewDefaultTemplate );
	    	cmd.ExecuteNonQuery(); 	
	    }

		// Also change -1, just in case
		g.Logger().LogIt( "Update Wikis with ixTemplate = -1 to new default", LOG_ID );
		// This runs before the stock-template remap so wikis still on -1 also land on the new
		// default. The step order is kept as the existing comment requires.
		cmd = g.GetCmd( "UPDATE Wiki SET ixTemplate = ? WHERE ixTemplate = -1", "I" );
        cmd.SetParam( 1, ixNewDefaultTemplate );
    	cmd.ExecuteNonQuery(); 	

		// Now change the wikis that used to have templates that we deleted to point to
		// the new default (including the template we renamed).  Do this AFTER -1 is changed
		// to the new default id.
        g.Logger().LogIt( "Update to new default, templates: " + sDefaultRelatedTemplates, LOG_ID );
        if ( arrStockTemplates.Count > 0 ) {
			// The list here includes the renamed stock default, so wikis that pointed to it also
			// move to the new read-only default.
			cmd = g.GetCmd( "UPDATE Wiki SET ixTemplate = ? WHERE ixTemplate IN (" + sDefaultRelatedTemplates + ")", "I" );
        	cmd.SetParam( 1, ixNewDefaultTemplate );
        	cmd.ExecuteNonQuery();
        }
            
	}

	internal int HandleWikiOrphan( CWiki wiki ) {
		CSelectQuery query = new CSelectQuery( "WikiPage", null, null );
		query.AddSelect( "WikiPage.ixWikiPage AS ixWikiPage" );
		query.AddInnerJoin( "Revision", "WikiPage.ixWikiPage=Revision.ixWikiPage", null );
		query.AddWhere( "WikiPage.ixWikiPageParent=0" );
		query.AddWhere( "Revision.nRevision=1" );
		query.AddWhere( "WikiPage.ixWiki=" + wiki.ixWiki );
		query.AddOrderBy( "Revision.dt" ); // oldest first

		// Need to bypass permissions since this is granted at permission group level (unknown) personID ANON (0)
		query.IgnorePermissions = true;

		DataSet ds = query.GetDataSet();
		DataColumn dataColumn = new DataColumn();
		DataRowCollection rows = ds.Tables[ "WikiPage" ].Rows;

		int ixRoot = 0;

		// Zero tells BuildWikiHierarchy that no orphaned page is left and ends its loop.
		if ( rows.Count == 0 )
			ixRoot = 0;
		else
			ixRoot = Conversion.CLng( rows[ 0 ][ "ixWikiPage" ] );

		return ixRoot;
	} // + HandleWikiOrphan
   
// Tree structure for Wiki pages because Parent is page where the first revision was created...

// 0 : start on the root page (WikiPage.ixWikiPage = Wiki.ixWikiPageRoot),
//		set Parent to -1

// 1 : # put new WikiPage into queue
// 2 : # queue = {S},
//		# where {X} is a ixWikiPage
//		# S is a starting WikiPage...with parent -1 (don't need to grab this again)
// 3 : # dequeue a page
// 4 # set all unresolved outbound links on this page from ixWikiPageParent==0 and ixWiki == Root to the pop WikiPage.ixWikiPage
// 5 # for each of those newly set pages, root = WikiPage.ixWikiPage, queue.enqueue( WikiPage.ixWikiPage )
// 6 # queue.count > 0 ? goto (3) : do nothing

// Now what about orphans?  Creating a page with <Root##Hierarchy##Hierearchy##Hierarchy> on
// an existing wiki tree where no links exist from the Root to those subpages.

// -1 # Set queuedIxs = Dictionary()
// 0 : # Grab (first rev. of revision 1) where ixWikiPageParent=0 and ixWiki == Root
// 1 : # If no page was found, we're done
// 1.2 : # Else, set ixWikiPageParent = ixWikiRoot in CWikiPage
// 2 : # put new WikiPage into queue
// 3 : # queue = {S},
// 4 :     # where {<X}>... is a ixWikiPage
// 5 :     # S is a starting WikiPage...with parent set by step 1.2
// 6 : # dequeue a page
// 7 # set all unresolved outbound links on this page from ixWikiPageParent==0 and ixWiki == Root to the pop WikiPage.ixWikiPage
// 5 # for each of those newly set pages that are (if Dictionary.exists(WikiPage.ixWikiPage) == false)
// # root = WikiPage.ixWikiPage, queue.enqueue( WikiPage.ixWikiPage ), Dictionary.add(WikiPage.ixWikiPage);
// 6 # queue.count > 0 ? goto (3) : go to 0
	internal void BuildWikiHierarchy( CWiki wiki ) {
		CWikiPage page = new CWikiPage();
		
		int oldRootIx = wiki.ixWikiPageRoot;
		page.Load(oldRootIx, false, false, false);
		// Parent -1 marks the root so it is no longer at parent 0, which keeps HandleWikiOrphan
		// and the link walk from picking it up.
		SetWikiPageParent(page.ixWikiPage, -1);

		Queue queue = new Queue();
		queue.Enqueue(page.ixWikiPage);
		
		BuildWikiHierarchyFromQueue(queue);

		int leftoverIx = HandleWikiOrphan(wiki);
		// Each pass picks the oldest remaining page with parent 0 and first revision, hangs it
		// under the old root, then walks its links. A page that already has a parent is never
		// returned again, so the loop ends once none are left.
		while(leftoverIx > 0) {
			SetWikiPageParent(leftoverIx, oldRootIx);
			queue.Enqueue(leftoverIx);
			BuildWikiHierarchyFromQueue(queue);
			leftoverIx = HandleWikiOrphan(wiki);
		}
	} // + BuildWikiHierarchy
	
	internal void BuildWikiHierarchyFromQueue( Queue queue ) {
		WasabiDictionary<int> queuedIxs = new WasabiDictionary<int>();
		
		int pop;
		CWikiPage baseWikiPage = new CWikiPage();
		CWikiPage wikiPage = new CWikiPage();
		
		string key;
		bool isQueued;
		while(queue.Count > 0) {
			pop = Conversion.CLng(queue.Dequeue());
			baseWikiPage.Load(pop, false, false, false);
			wikiPage.Load(pop, false, false, false);
			
			if(wikiPage.ListOutboundLinks()) {
				while(wikiPage.MoveNext()) {
					key = Conversion.CStr(wikiPage.ixWikiPage);
					// A missing key reads as 0, so a stored parent id of 0 would count as not
					// queued; parents stored here are always page ids taken from loaded pages.
					isQueued = Conversion.CLng(queuedIxs[key]) != 0;
	
					// Only pages that still have no parent, belong to the same wiki and were not
					// queued this run are claimed. The first page to link to a page becomes its
					// parent, so parents follow breadth-first order.
					if(wikiPage.ixWikiPageParent == 0
							&& wikiPage.ixWiki == baseWikiPage.ixWiki
							&& !isQueued) {
						
						queuedIxs[key] = baseWikiPage.ixWikiPage;
						
						queue.Enqueue(wikiPage.ixWikiPage);
					}
				}
			}
		}
		
		// Parents are written only after the whole queue is drained, so during the walk claimed
		// pages still read parent 0 from the database; the dictionary alone prevents them being
		// claimed twice.
		foreach(string newParent in queuedIxs.Keys()) {
			SetWikiPageParent(Conversion.CLng(newParent),queuedIxs[newParent]);
		}
	}

	internal void SetWikiPageParent(int ixWikiPage, int ixWikiPageParent) {
		CCmd cmd = g.GetCmd("UPDATE WikiPage SET WikiPage.ixWikiPageParent=? WHERE WikiPage.ixWikiPage=?", "II");
		cmd.SetParam(1, ixWikiPageParent);
		cmd.SetParam(2, ixWikiPage);
		cmd.ExecuteNonQuery();
	}

	internal void DrataRa7BugEventUpgrade () {
		// Only runs on MySQL.
		if(g.g_fMySQL) {
			int oldTimeout = g.dbGlobal.CommandTimeout;
			// The ALTER rewrites the whole BugEvent table and can take far longer than the usual
			// timeout; the old value is restored in finally.
			g.dbGlobal.CommandTimeout = 1200;
			
			try {
				g.g_SQLRunner.RunSQL(" ALTER TABLE BugEvent ADD sHTML longtext, ADD fHTML smallint DEFAULT 0 NOT NULL, ADD ixPersonAssignedTo int DEFAULT 0 NOT NULL, ADD sStatus varchar(255) DEFAULT '' NOT NULL, DROP INDEX bugindex, DROP INDEX dtindex, DROP INDEX BugEventDtAsc, DROP INDEX BugEventDtDesc, ADD INDEX IX_BugCompound (ixBug, dt, ixBugEvent), ADD INDEX IX_Person (ixPerson, ixBug, ixBugEvent) " );
			}
			catch ( System.Exception e ) {
				// Only timeouts are rethrown. Any other error, such as the columns or indexes
				// already being in the state this ALTER expects, is swallowed, so a rerun does not
				// stop the upgrade.
				if(e.Message.Contains("Timeout")) {
					throw e;
				}
			}
			finally {
				g.dbGlobal.CommandTimeout = oldTimeout;
			}
		}
	}

	internal void ReverseFinalUpdates (int oldVersion) {
		if ( oldVersion == 0 ){ // 0 means new FB install, no data going in.
			// Do nothing.
		}
	}
	
	internal void CleanCorrupted() {
		CCmd cmd = g.GetCmd( "UPDATE WorkingSchedule SET dtLastUpdated = ? WHERE dtLastUpdated IS NULL", "D" );
		cmd.SetParam( 1, Dates.UTCNow() );
		cmd.ExecuteNonQuery();
	}
	
	// < Schema Updates ==========================================================
	// > Utility Functions
	
	// Return true if sTable is a table that has been generated by the SchemaGenerator
	internal static bool IsTableInSchema( string sTable ) {
		// O(n) list for the first call, then O(1) for the following ones
		if (g.g_dictTableNames == null) {
			g.g_dictTableNames = new WasabiDictionary<bool>();
			foreach ( string table in rgTables ) {
				g.g_dictTableNames[ table ] = true;
			}
		}

		return g.g_dictTableNames.Exists( Strings.Trim( sTable ) );
	} // + IsTableInSchema
	

	internal static string GetPrimaryKey( string sDrataRaTable ) {
		// The schema is loaded lazily, once, and cached. An unknown table yields null rather than
		// an exception.
		if ( g.g_schema == null ) {
            g.g_schema = new CSchema();
            g.g_schema.LoadTables();
		}
                    		
		CTable table = g.g_schema.LookupTable( sDrataRaTable );

		if ( table == null ) {
			return null;
		}

        return table.colPrimaryKey.sName;
	} // + GetPrimaryKey()
	// < Utility Functions
	#endregion
    } // - class CSchema
} // + namespace ObdaLor.DrataRa
