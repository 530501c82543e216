/*
 * Writes HTML and XML straight to the response for three jobs. The first is a page listing
 * source-control hook scripts to download, one table row per system and script language. One of
 * its Perforce rows depends on the state of a plugin, and a second table lists Subversion
 * post-commit hooks. The second is framing for "ala carte" XML replies: AlaCarteStart clears
 * output and opens the DrataRaXML root, the XML helpers write child elements, and AlaCarteStop
 * adds page notifications, closes the root and ends the response. The third emits pane markup and
 * onclick JavaScript for editable tables, where each Begin call opens a div that a matching End
 * call must close.
 */
using System;
using System.Web;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml;

using ObdaLor.DateTime;
using ObdaLor.DiffPatch;
using ObdaLor.Plugins;
using ObdaLor.DrataRa;
using ObdaLor.Core;
using ObdaLor.Licensing;
using ObdaLor.Search;

using Wasabi.Runtime;


namespace ObdaLor.DrataRa
{
	partial class __Global : GlobalBase
	{
		/// <summary>
		/// These strings are written into the page as they stand, with no HTML encoding in this
		/// file, so any markup they hold reaches the browser unchanged.
		/// </summary>
		public String FB_BATCHFILE;
		public String FB_CVS;
		public String FB_DOWNLOAD;
		public String FB_MAC;
		public String FB_MERCURIAL;
		public String FB_OS;
		public String FB_PERFORCE;
		public String FB_PERFORCE_JOBS_INTEGRATION_WIN_INSTALL;
		public String FB_PERFORCE_JOBS_PLUGIN_REQUIRED;
		public String FB_PERL;
		public String FB_POST_COMMIT;
		public String FB_POST_COMMIT_BAT;
		public String FB_PYTHON;
		public String FB_SCRIPT_LANGUAGE;
		public String FB_SETUP;
		public String FB_SOURCE_CONTROL;
		public String FB_SOURCE_CONTROL_INSTRUCTIONS;
		public String FB_SOURCE_CONTROL_INTEGRATION;
		public String FB_SUBVERSION;
		public String FB_SUBVERSION_COMMIT_INSTRUCTIONS;
		public String FB_SUBVERSION_USERS_ONLY;
		public String FB_TEAMFOUNDATION;
		public String FB_UNIX;
		public String FB_VBSCRIPT;
		public String FB_VSS;
		public String FB_WINDOWS;
		public String FB_WINDOWS_SCRIPT;
		
		/// <summary>
		/// Builds the page as literal HTML between Response.Write calls. Each row opens with
		/// ZebraClass(null) for its row attributes. Each download link goes through default.asp
		/// with pg=pgDownload, pgType=pgSourceControlScript and a file path relative to the script
		/// store, such as Subversion/logBugDataSVN.pl.
		/// </summary>
		void DownloadScriptForm()
		{
			// Used only by the Perforce jobs row, which links to a plugin instead of a file.
			CPlugin oPlugin = null;
			
			Response.Write( @"
	<p class=""headline"">" );
			Response.Write( FB_SOURCE_CONTROL_INTEGRATION );
			Response.Write( @"</p>
	<p>" );
			Response.Write( InsertURL( FB_SOURCE_CONTROL_INSTRUCTIONS, "default.asp?pg=pgRepositories" ) );
			Response.Write( @"</p>
	<table class=""biglist"" cellspacing=""0"" ID=""Table1"">
		<thead>
			<tr>
				<th>" );
			Response.Write( FB_SOURCE_CONTROL );
			Response.Write( @"</th>
				<th>" );
			Response.Write( FB_SCRIPT_LANGUAGE );
			Response.Write( @"</th>
				<th>&nbsp;</th>
			</tr>
		</thead>
		<tbody>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_SUBVERSION );
			// The asterisk after the Subversion name marks these rows for the footnote written by
			// DlgInstructions after the table.
			Response.Write( @"*
					</td>
					<td>
						" );
			Response.Write( FB_PERL );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Subversion/logBugDataSVN.pl"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_SUBVERSION );
			Response.Write( @"*
					</td>
					<td>
						" );
			Response.Write( FB_VBSCRIPT );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Subversion/logBugDataSVN.vbs"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>

				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_CVS );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_PERL );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=CVS/logBugData.pl"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>

				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_CVS );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_VBSCRIPT );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=CVS/logBugData.vbs"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_PERFORCE );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_PERL );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Perforce/logBugDataP4.pl"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_PERFORCE );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_VBSCRIPT );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Perforce/logBugDataP4.vbs"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_PERFORCE );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_PERFORCE_JOBS_INTEGRATION_WIN_INSTALL );
			Response.Write( @"
 					</td>
 					<td>
					" );
			// The plugin is looked up by its id on every render. The && chain checks for null
			// before reading fEnabled or calling Works(), so a missing plugin falls through to the
			// else branch.
			oPlugin = PluginCache().PluginById( "perforcedtgintegration@obdalor.com" );
			Response.Write( @"
					" );
			if( oPlugin != null && oPlugin.fEnabled && oPlugin.Works() ) {
				Response.Write( @"
						<a href=""" );
				// The plugin page URL goes inside a quoted href, so it is attribute-encoded before
				// it is written.
				Response.Write( HtmlAttributeEncode( Url.PluginPageUrl( oPlugin.ixPlugin ) ) );
				Response.Write( @""">" );
				Response.Write( FB_SETUP );
				Response.Write( @"</a>
					" );
			} else {
				Response.Write( @"
						" );
				// When the plugin is absent, disabled or not working, InsertURL places a link to
				// the plugin's repository entry inside the "plugin required" text in place of a
				// setup link.
				Response.Write( InsertURL( FB_PERFORCE_JOBS_PLUGIN_REQUIRED, Url.PluginRepoPluginUrl( "perforcedtgintegration@obdalor.com" ) ) );
				Response.Write( @"
					" );
			}
			Response.Write( @"
 					</td>
				</tr>

				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_VSS );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_WINDOWS_SCRIPT );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=VSS/vss_fbupdate.wsf"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_MERCURIAL );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_PYTHON );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Mercurial/dratara.py"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_TEAMFOUNDATION );
			Response.Write( @"
					</td>
					<td>
						" );
			Response.Write( FB_BATCHFILE );
			Response.Write( @"
 					</td>
 					<td>
 						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=TFS/register-dratara.bat"">" );
			Response.Write( FB_DOWNLOAD );
			Response.Write( @"</a>
 					</td>
				</tr>
		</tbody>
	</table>
	<br />
	" );
			// The "* " prefix ties this note to the asterisks on the Subversion rows above.
			DlgInstructions( "* " + FB_SUBVERSION_COMMIT_INSTRUCTIONS );
			Response.Write( @"
	<br />
	<table class=""biglist"" cellspacing=""0"">
		<thead>
			<tr>
				<th>" );
			Response.Write( FB_OS );
			Response.Write( @"</th>
				<th>" );
			Response.Write( FB_SUBVERSION_USERS_ONLY );
			Response.Write( @"</th>
			</tr>
		</thead>
		<tbody>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_WINDOWS );
			Response.Write( @"
					</td>
					<td>
						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Subversion/post-commit.bat"">" );
			Response.Write( FB_POST_COMMIT_BAT );
			Response.Write( @"</a>
 					</td>
				</tr>
				<tr " );
			Response.Write( ZebraClass( null ) );
			Response.Write( @">
					<td>
						" );
			Response.Write( FB_UNIX );
			// Unix and Mac share one row, shown as the two labels joined by a slash.
			Response.Write( @"/" );
			Response.Write( FB_MAC );
			Response.Write( @"
					</td>
					<td>
						<a href=""default.asp?pg=pgDownload&amp;pgType=pgSourceControlScript&amp;file=Subversion/post-commit"">" );
			Response.Write( FB_POST_COMMIT );
			Response.Write( @"</a>
 					</td>
				</tr>
		</tbody>
	</table>

	<br/>
	" );
		}
		/// <summary>
		/// Empty body: calling it has no effect.
		/// </summary>
		void trialSourceControl_was() { }
		
		//XML with <DrataraXML>, location declared as xml mime type, normal http errors, 
		//wrapping done with text/html mime type if fHTMLWrap, otherwise text/xml
		internal void AlaCarteStart( [Optional] Nullable<bool> fPicture )
		{
			// A null or omitted fPicture is treated as false, so the default is a full XML reply
			// that owns the whole response.
			if (!fPicture.HasValue)
			{
				fPicture = false;
			}
			
			//don't clear if this is a picture, otherwise clear it to 
			//remove everything that wasabi may have spewed out or an auto legacy method
			if ( !fPicture.Value )
				Response.Clear();
			
			// fHTMLWrap picks the envelope. AlaCarteStop reads it again to write the matching
			// closing tags, so it must not change between the two calls.
			if (fHTMLWrap) {
				// In picture mode the content type is left as it is, as is the earlier output,
				// which the Clear above also skips.
				if(!fPicture.Value)
					Response.ContentType = "text/html;charset=utf-8";

				// DrataRaXML is the root element. AlaCarteStop writes the matching close tag, so
				// every Start needs exactly one Stop.
				Response.Write( "<html><body><xml><?xml version=\"1.0\" encoding=\"UTF-8\"?><DrataRaXML>" );
			}
			else
			{
				if(!fPicture.Value)
					Response.ContentType = "text/xml;charset=utf-8";

				// Without wrapping, the XML prolog is followed by a stylesheet processing
				// instruction that points at blank.css, then the root element.
				Response.Write( "<?xml version=\"1.0\" encoding=\"UTF-8\"?><?xml-stylesheet type=\"text/css\" href=\"blank.css\"?><DrataRaXML>" );
			}
		}
		
		internal void AlaCarteStop( [Optional] Nullable<bool> fPicture )
		{
			CPageNotificationList oPageNotificationList = null;
			
			if (!fPicture.HasValue)
			{
				fPicture = false;
			}
			
			// Notifications are written inside the root, before it closes. An empty list adds no
			// PageNotifications element at all.
			oPageNotificationList = GetPageNotificationList();
			
			if (oPageNotificationList.Count() != 0)
			{
				XMLElementStart( "PageNotifications");
				oPageNotificationList.RenderXml();
				XMLElementStop( "PageNotifications");
			}

			// These closing tags mirror whichever opening string AlaCarteStart wrote for the same
			// fHTMLWrap value.
			if (fHTMLWrap)
				Response.Write( "</DrataRaXML></xml></body></html>" );
			else
				Response.Write( "</DrataRaXML>" );

			// Only a non-picture reply ends the response here. In picture mode the response stays
			// open and rendering can continue after the XML block.
			if (!fPicture.Value)
				Response.End();
		}

		/// <summary>
		/// Same clear-then-end bracketing as AlaCarteStart/Stop, but with no XML prolog, root
		/// element or notifications, for plain output.
		/// </summary>
		void AlaCartePlainStart()
		{
			Response.Clear();
		}

		void AlaCartePlainStop()
		{
			Response.End();
		}

		
		/// <summary>
		/// Produces a complete reply holding only the error. Both calls use the default fPicture,
		/// so any earlier output is cleared and the response is ended afterwards.
		/// </summary>
		void AlaCarteError(String sErr)
		{
			AlaCarteStart();
			XMLError(sErr);
			AlaCarteStop();
		}
		void XMLError(String sError)
		{
			Response.Write( Core.Xml.Error( sError ) );
		}
		internal void XMLErrorSpecific(String sError, String sId) //sId: id of an error-containing div
		{
			Response.Write( Core.Xml.ErrorSpecific( sError, sId ) );
		}
		
		/// <summary>
		/// Writes the element name and CDATA opener unescaped. Text written before XMLCDataStop
		/// must not contain "]]&gt;", which would end the CDATA section early.
		/// </summary>
		internal void XMLCDataStart(String sName)
		{
			Response.Write( "<" + sName + "><![CDATA[");
		}
		
		internal void XMLCDataStop(String sName)
		{
			Response.Write( "]]></" + sName + ">" );
		}
		
		internal void XMLCDataElement(String sName,String sValue)
		{
			Response.Write( Core.Xml.CDataElement( sName, sValue ) );
		}
		
		internal void XMLElement(String sName,String sValue)
		{
			Response.Write( Core.Xml.Element( sName, sValue ) );
		}
		
		internal void XMLElementStart(String sName)
		{
			Response.Write( Core.Xml.ElementStart( sName ) );
		}
		
		internal void XMLElementStop(String sName)
		{
			Response.Write( Core.Xml.ElementStop( sName ) );
		}
		void alacarte_was() { }

		// Editable Table Function

		[PictureAttribute()]
		[ExecuteAnywhere()]
		internal void EditableTablePaneBegin( String sId ) {
			// Opens the div with id "edit"+sId, which EditableTablePaneEnd closes. The larger
			// click mask is written first with id "panemask"+sId; its handler hides every pane and
			// popup and returns false.
			Response.Write( @"
	" );
			ClickMask( "panemask" + sId, "EditableTableManager.hideAllPanes();theMgr.hideAllPopups();return false;" );
			Response.Write( @"
	<div id=""edit" );
			Response.Write( sId );
			Response.Write( @""" style=""" );
			Response.Write( InlineStyleLoadingDiv( false, 4 ) );
			Response.Write( @";"" class=""editableTableMain"">
	" );
			// A second, smaller mask sits inside the pane div. Its handler hides the pane's popups
			// or deactivates hot keys.
			ClickMask( "panemaskSmall" + sId, "javascript:return (theMgr.hideAllPanePopups() || KeyManager.deactivateHotKeys());" );
			Response.Write( @"
	<div class=""editableTableTopBar"" onmousedown=""EditableTableManager.mousedownTopBar(this);"" id=""topbar" );
			Response.Write( sId );
			Response.Write( @""">&nbsp;</div>
" );
		}

		[PictureAttribute()]
		[ExecuteAnywhere()]
		internal void EditableTablePaneEnd() {
			// Closes the div opened by EditableTablePaneBegin, after a line break.
			Response.Write( @"
	<br />
	</div>
" );
		}

		[PictureAttribute()]
		[ExecuteAnywhere()]
		void DeletePaneBegin() {
			// The id here is the fixed string "delete", not built from an sId. The pane starts
			// hidden, and PaneEnd closes it.
			Response.Write( @"
	<div id=""delete"" style=""display:none;"" class=""editableTablePane"">
" );
		}
	
		[PictureAttribute()]
		[ExecuteAnywhere()]
		internal void EditablePaneBegin() {
			// Uses the fixed id "editable" and starts hidden. PaneEnd writes the closing div.
			Response.Write( @"
	<div id=""editable"" style=""display:none;"" class=""editableTablePane"">
" );
		}

		/// <summary>
		/// Writes a complete hidden pane with id "error" around ErrorPaneContents, so this call
		/// needs no separate PaneEnd.
		/// </summary>
		void ErrorPane( String sId ) {
			Response.Write( @"
	<div id=""error"" style=""display:none;"" class=""editableTablePane"">
	" );
			ErrorPaneContents( sId );
			Response.Write(@"
	</div>
" );
		}

		[PictureAttribute()]
		[ExecuteAnywhere()]
		void ErrorPaneContents( String sId, [Optional] String sErr ) {
			// A missing message gives an empty errorLabel span. The text is written without
			// encoding.
			if (null == sErr)
				sErr = "";
			
			Response.Write( @"
	<span id=""mainErrorContainer"" class=""errorLabel"">" );
			Response.Write( sErr );
			Response.Write( @"</span>
	<br><br>
	<input type=""submit"" id=""errorOk_" );
			// The OK button id is "errorOk_"+sId, and its click hides the pane with that sId.
			Response.Write( sId );
			Response.Write( @""" cHotKey=""o"" value=""" );
			Response.Write( FB_OK );
			Response.Write( @""" class=""dlgButton"" onclick=""EditableTableManager.hidePane('" );
			Response.Write( sId );
			Response.Write( @"');return false;"" />
" );
		}

		[ExecuteAnywhere()]
		[PictureAttribute()]
		internal void PaneEnd() {
			Response.Write( @"
	</div>
" );
		}

		[PictureAttribute()]
		internal void EditableTableContainerBegin( String sId ) {
			Response.Write( @"
	<div id=""container" );
			Response.Write( sId );
			Response.Write( @""">
" );
		}
		
		[PictureAttribute()]
		internal void EditableTableContainerEnd() {
			Response.Write( @"
	</div>
" );
		}
		
		[PictureAttribute()]
		[ExecuteAnywhere()]
		internal void EditableTableBodyBegin( String sId, [Optional] Object pxWidth ) {
			Response.Write( @"
	<table id=""static" );
			Response.Write( sId );
			Response.Write( @""" class=""biglist"" cellspacing=""0"" width=""" );
			Response.Write(pxWidth);
			Response.Write(@""">
" );
		}
		
		[PictureAttribute()]
		[ExecuteAnywhere()]
		internal void EditableTableBodyEnd() {
			Response.Write( @"
	</table>
" );
		}

		[PictureAttribute()]
		[ExecuteAnywhere()]
		void EditableTableSize( int pxWidth ) {
			Response.Write( @"
	<span style=""display:none;"" id=""pxWidthTable"">" );
			Response.Write( pxWidth );
			Response.Write( @"</span>
" );
		}
		
		[PictureAttribute()]
		[ExecuteAnywhere()]
		void PaneButtonsYesNo( String sId, String sJS ) {
			Response.Write( @"<input type=""submit"" id=""yes_" );
			Response.Write( sId );
			Response.Write( @""" cHotKey=""y"" value=""" );
			Response.Write( FB_YES );
			Response.Write( @""" class=""dlgButton"" onclick=""EditableTableManager.disablePaneForSubmit('" );
			Response.Write( sId );
			Response.Write( @"');" );
			Response.Write( sJS );
			Response.Write( @";return false;"" />&nbsp;" );
			Response.Write( @"<input type=""submit"" id=""no_" );
			Response.Write( sId );
			Response.Write( @""" cHotKey=""n"" value=""" );
			Response.Write( FB_NO );
			Response.Write( @""" class=""dlgButton"" onclick=""EditableTableManager.hidePane('" );
			Response.Write( sId );
			Response.Write( @"');return false;"" />" );
		}
		
		
		[PictureAttribute()]
		void PaneButtonsOkCancel( String sId, String sJS, [Optional] Nullable<bool> fSubmit ) {
			if (!fSubmit.HasValue)
				fSubmit = false;
			
			Response.Write( @"<input type=""submit"" id=""ok_" );
			Response.Write( sId );
			Response.Write( @""" cHotKey=""o"" value=""" );
			Response.Write( FB_OK );
			Response.Write( @""" class=""dlgButton"" onclick=""EditableTableManager.disablePaneForSubmit('" );
			Response.Write( sId );
			Response.Write( @"');" );
			Response.Write( sJS );
			Response.Write( @";return false;"" />&nbsp;" );
			Response.Write( @"<input type=""submit"" id=""cancel_" );
			Response.Write( sId );
			Response.Write( @""" cHotKey=""c"" value=""" );
			Response.Write( FB_CANCEL );
			Response.Write( @""" class=""dlgButton"" onclick=""EditableTableManager.hidePane('" );
			Response.Write( sId );
			Response.Write( @"');return false;"" />" );

		}

		[ExecuteAnywhere()]
		String ShowEditPaneJS( String sId, [Optional] String sJSObj, [Optional] String oPosition, [Optional] Nullable<int> iPositionType, [Optional] String sJSSrcOverride, [Optional] String sJSFxnShow) {
			String sRet = null;
			
			if (null == sJSObj)
				sJSObj = "{}";
			if (null == oPosition)
				oPosition = "this";
			if (!iPositionType.HasValue)
				iPositionType = -1;
			if (null == sJSSrcOverride)
				sJSSrcOverride = "null";
			if (null == sJSFxnShow)
				sJSFxnShow = "undefined";
			
			sRet = "EditableTableManager.showEditPane('" + sId + "',this," + sJSObj + ", " + sJSFxnShow + ", '" + oPosition + "', " + sIif( (iPositionType > -1), iPositionType.ToString(), "null" ) + ", " + sJSSrcOverride + ");return false;";
			return sRet;
		}
		
		[ExecuteAnywhere()]
		String ShowDeletePaneJS( String sId, int ixToDelete, String sToDelete ) {
			String sRet = null;
			// Only sToDelete is passed through JavaScriptStringEncode, because it is free text
			// inside a single-quoted literal. sId is inserted as is, and the int needs no quoting.
			sRet = "EditableTableManager.showDeletePane('" + sId + "',this," + ixToDelete + ",'" + HttpUtility.JavaScriptStringEncode( sToDelete ) + "');return false;";

			return sRet;
		}
		
		
		[ExecuteAnywhere()]
		String ShowDetailedDeletePaneJS( String sId, int ixToDelete, String sInfo1, String sInfo2, String sInfo3) {
			String sRet = null;
			// Each of the three info strings is JavaScript-encoded separately, because each sits
			// in its own single-quoted argument.
			sRet = "EditableTableManager.showDetailedDeletePane('" + sId + "',this," + ixToDelete + ",'" + HttpUtility.JavaScriptStringEncode( sInfo1 ) + "','" + HttpUtility.JavaScriptStringEncode( sInfo2 ) + "','" + HttpUtility.JavaScriptStringEncode( sInfo3 ) + "');return false;";

			return sRet;
		}
		
		
		[ExecuteAnywhere()]
		String DisableAndSubmitPaneJS( String sId, String sJS ) {
			String sRet = null;
			// The pane is disabled and sJS runs only when stopFormSubmission(event) is true. The
			// handler then returns cancel(event).
			sRet = "if (stopFormSubmission(event)) {EditableTableManager.disablePaneForSubmit('" + sId + "');" + sJS + ";return cancel(event);}";
			return sRet;
		}

		internal String EditableRowId(String sTableId, String sRowId) {
			// Returns a whole attribute, not a bare id. For example, ("t1","5") gives id="t1_5".
			return "id=\"" + sTableId + "_" + sRowId + "\"";
		}
		
		[ExecuteAnywhere()]
		String ShowDeleteAttachmentJS( int ixToDelete, String sToDelete, int ixOwner, String sOwner, [Optional] String ixBugEvent ) {
			String s = null;
			
			// ixBugEvent is spliced in without quotes as a JavaScript expression, so omitting it
			// passes the literal null, and any value given must be valid script, such as a number.
			if (null == ixBugEvent)
				ixBugEvent = "null";
			
			s = "showDeleteAttachment(this, " + ixToDelete + ", '" + HttpUtility.JavaScriptStringEncode( sToDelete ) + "', " + ixOwner + ", '" + HttpUtility.JavaScriptStringEncode( sOwner ) + "', " + ixBugEvent + " );return false;";
			return s;
		}
		
		void editableTable_was() { }
	}
}
