/*
 * Builds the HTML, inline JavaScript and XML for a wiki page: the revision navigation banner, the
 * restore confirmation, the edit, view and history layout, and the result of a save. Every method
 * writes straight to Response in document order. EditWikiPage captures what EditWikiPageHtml
 * writes as a string through Response.PictureOf, wraps it in the page's template when that
 * template is read-only, and puts the wiki stylesheet in front of it. EditWikiPageHtml places the
 * page body between WikiBegin and WikiEnd, and they must be called in that order: WikiBegin opens
 * the idWikiMain div and WikiEnd closes it. The FB_ fields hold label text that all the writers
 * share, and errRestore carries a restore failure message into the edit view.
 */
using Wasabi.Runtime;
using System;
using System.Security.Cryptography;
using ObdaLor.Search;
using ObdaLor.Ferret;
using ObdaLor.AppDomainTools;
using ObdaLor.DrataRa.UI;
using ObdaLor.DiffPatch;
using System.Web;
using ObdaLor.HtmlParser;



namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
internal partial class __Global {
 /// <summary>
 /// Label strings are written as they are into HTML attributes and JavaScript string literals.
 /// FB_RESTORING_REVISION is passed to Swap1 together with "#" and a revision number.
 /// </summary>
 public string FB_COMPARE_TO_LATEST_REVISION;
 public string FB_DISABLED_ON_LAST_REVISION;
 public string FB_DRAFT_AVAILABLE;
 public string FB_DRAFT_RESTORED;
 public string FB_MERGE_FINAL_VERSION;
 public string FB_NEXT_REVISION;
 public string FB_PAGE_TITLE;
 public string FB_PREVIOUS_REVISION;
 public string FB_RESTORE;
 public string FB_RESTORE_OLD_REVISION;
 public string FB_RESTORING_REVISION;
 public string FB_SAVE_AS_NEW_REVISION;
 public string FB_TAGS;
 public string FB_WHY_ARE_YOU_RESTORING_THIS_REVISION;
 public string FB_WIKI_COMMENT_NOTE;
 public string FB_WYSIWYG_BROWSER_NOT_SUPPORTED;
 /// <summary>
 /// Starting value of the client variable g_defaultFontFamily. The script from DetectTemplateFont
 /// can replace it in the browser with the font the template computes.
 /// </summary>
 public string g_wikiDefaultFontFamily;
 /// <summary>
 /// The test is Len &gt; 0, so a null or empty value writes no error script.
 /// </summary>
 public string errRestore;
/// <summary>
/// Page used when script is not available. It sends restoreRevision again by GET with fConfirmed=1.
/// Both buttons are named OK, so only the submitted OK value, the save label or the cancel label,
/// tells them apart.
/// </summary>
internal void RestoreRevisionConfirmForm(int ixWikiPage, int nRevision) {
 Response.Write(@"
<div style=""width:400px; margin: auto;"">
	<h1>");
 Response.Write(FB_RESTORE);
 Response.Write(@"</h1><br>
	<form action=""default.asp"" method=""GET"">
	<input type=""hidden"" name=""pg"" value=""pgWiki"">
	<input type=""hidden"" name=""command"" value=""restoreRevision"">
	<input type=""hidden"" name=""ixWikiPage"" value=""");
 Response.Write(ixWikiPage);
 Response.Write(@""">
	<input type=""hidden"" name=""nRevision"" value=""");
 Response.Write(nRevision);
 Response.Write(@""">
	<input type=""hidden"" name=""fConfirmed"" value=""1"">
	<div class=""editInstructions"">");
 Response.Write(FB_WHY_ARE_YOU_RESTORING_THIS_REVISION);
 Response.Write(@"</div>
	<div><input class=""dlgText"" id=""sComment"" name=""sComment"" size=""60"" maxlength=""250"" autocomplete=""off"" value=""");
 // Fills in a default comment, for example FB_RESTORING_REVISION swapped with "#4" for revision 4.
 // The user can edit it, up to 250 characters.
 Response.Write(Swap1(FB_RESTORING_REVISION, "#" + nRevision));
 Response.Write(@"""></div>
	<div class=""editInstructions"">");
 Response.Write(FB_WIKI_COMMENT_NOTE);
 Response.Write(@"</div><br>
	<div style=""text-align: center"">
	<input class=""dlgButton"" type=""submit"" name=""OK"" value=""");
 Response.Write(FB_SAVE_AS_NEW_REVISION);
 Response.Write(@""" style=""width:200px"">
	<input Class=""dlgButton"" type=""submit"" name=""OK"" value=""");
 Response.Write(FB_CANCEL);
 Response.Write(@""">
	</div>
	</form>
</div>
");
}
/// <summary>
/// Writes the banner shown above a revision, together with a script that builds the restore dialog
/// into a popup. The revision time arrives in UTC and is converted once, before any output.
/// </summary>
internal void RevisionViewHeader(int ixWikiPage, int nRevision, int nLatestRevision, DateTime dtRevision) {
 string sRevisionDate = null;
sRevisionDate=CTZsDateFromUTC(dtRevision);
 Response.Write(@"
<script type=""text/javascript"">
$(document).ready(function() {
	redirectToRestoreOldRevision = function(sComment) {
		window.location = 'default.asp?W");
 // Builds the same restoreRevision URL as the confirmation form, but with fConfirmed=1 already set
 // and the user's comment URL-encoded in the browser.
 Response.Write(ixWikiPage);
 Response.Write(@"&command=restoreRevision&nRevision=");
 Response.Write(nRevision);
 Response.Write(@"&fConfirmed=1&sComment=' + encodeURIComponent(sComment);
	}

	var oWikiRevisionConfirmDialog = FancyPopupManager.create(""wikiRevisionConfirmDialog"");

	var sHtml = '<div style=""text-align: left"">';
	sHtml += '<h1>");
 Response.Write(FB_RESTORE);
 Response.Write(@"</h1><br />';
	sHtml += '<div class=""editInstructions"">");
 Response.Write(FB_WHY_ARE_YOU_RESTORING_THIS_REVISION);
 Response.Write(@"</div>';
	sHtml += '<input id=""sComment"" class=""dlgText"" type=""text"" onkeydown=""if (isKey(event, 13)) redirectToRestoreOldRevision($(this).val())"" size=""60"" maxlength=""250"" name=""sComment"" autocomplete=""off"" value=""");
 Response.Write(Swap1(FB_RESTORING_REVISION, "#" + nRevision));
 Response.Write(@""">';
	sHtml += '<div class=""editInstructions"">");
 Response.Write(FB_WIKI_COMMENT_NOTE);
 Response.Write(@"</div>';
	sHtml += '</div><br /><div style=""text-align: center"">';
	sHtml += '<input class=""dlgButton"" type=""button"" onclick=""redirectToRestoreOldRevision($(\'input#sComment\').val())"" value=""");
 Response.Write(FB_SAVE_AS_NEW_REVISION);
 Response.Write(@""" style=""width:200px"">&nbsp;&nbsp;';
	sHtml += '<input class=""dlgButton"" type=""button"" onclick=""FancyPopupManager.hide();"" value=""");
 Response.Write(FB_CANCEL);
 Response.Write(@""">';
	sHtml += '</div>';
	oWikiRevisionConfirmDialog.oDiv.innerHTML = sHtml;
	$('a#wikiRevisionBannerSaveLink').attr('href', '#');
	$('a#wikiRevisionBannerSaveLink').click(function() {
		oWikiRevisionConfirmDialog.show('wikiRevisionContainer', POPUP_POSITION_LOWER_CENTER);
	});
});
</script>
<div id=""wikiRevisionContainer"" class=""wikiRevisionContainer"">
<div Class=""wikiRevisionBanner"">

<div Class=""wikiRevisionBannerRight"">
");
// When script runs, the ready handler above sets the href of wikiRevisionBannerSaveLink to '#' and
// opens the dialog on click. Only without script does that link navigate with fConfirmed=0.
Response.Write("\r\n");
// There are three compare cases. If only one revision exists, the icon is disabled. On the latest
// revision the link compares n-1 with n, for example 4 with 5. On an older revision it compares
// that revision with the latest, for example 3 with 7.
if (nRevision == nLatestRevision && nRevision <= 1) {
 Response.Write(@"
	<span Class=""wikiRevisionBannerLink wikiRevisionBannerDisabledLink"" title=""");
 Response.Write(FB_DISABLED_ON_LAST_REVISION);
 Response.Write(@"""><img class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/icon-magnifier-disabled.gif"));
 Response.Write(@""" title=""");
 Response.Write(FB_COMPARE_TO_LATEST_REVISION);
 Response.Write(@"""><span>");
 Response.Write(FB_COMPARE);
 Response.Write(@"</span></span>&nbsp;&nbsp;
");
 }else if (nRevision == nLatestRevision){
 Response.Write(@"
	<a class=""wikiRevisionBannerLink"" href=""default.asp?pg=pgWikiDiff&ixWikiPage=");
 Response.Write(ixWikiPage);
 Response.Write(@"&nRevision1=");
 Response.Write(nRevision - 1);
 Response.Write(@"&nRevision2=");
 Response.Write(nRevision);
 Response.Write(@""" title=""");
 Response.Write(FB_COMPARE_TO_LATEST_REVISION);
 Response.Write(@"""><img Class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/icon-magnifier.gif"));
 Response.Write(@"""><span Class=""wikiRevisionBannerLinkText"">");
 Response.Write(FB_COMPARE);
 Response.Write(@"</span></a>&nbsp;&nbsp;
");
 }else {
 Response.Write(@"
	<a class=""wikiRevisionBannerLink"" href=""default.asp?pg=pgWikiDiff&ixWikiPage=");
 Response.Write(ixWikiPage);
 Response.Write(@"&nRevision1=");
 Response.Write(nRevision);
 Response.Write(@"&nRevision2=");
 Response.Write(nLatestRevision);
 Response.Write(@""" title=""");
 Response.Write(FB_COMPARE_TO_LATEST_REVISION);
 Response.Write(@"""><img Class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/icon-magnifier.gif"));
 Response.Write(@"""><span Class=""wikiRevisionBannerLinkText"">");
 Response.Write(FB_COMPARE);
 Response.Write(@"</span></a>&nbsp;&nbsp;
");
 }
Response.Write("\r\n\r\n");
Response.Write("\r\n");
 // On the latest revision the restore item is a disabled span. Otherwise it is a link whose id is
 // the one the ready handler looks for.
 if (nRevision == nLatestRevision) {
 Response.Write(@"
	<span class=""wikiRevisionBannerLink wikiRevisionBannerDisabledLink"" title=""");
 Response.Write(FB_DISABLED_ON_LAST_REVISION);
 Response.Write(@"""><img class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/disk-disabled.png"));
 Response.Write(@"""><span>");
 Response.Write(FB_RESTORE);
 Response.Write(@"</span></span>&nbsp;&nbsp;
");
 }else {
 Response.Write(@"
	<a id=""wikiRevisionBannerSaveLink"" Class=""wikiRevisionBannerLink"" href=""default.asp?W");
 Response.Write(ixWikiPage);
 Response.Write(@"&command=restoreRevision&nRevision=");
 Response.Write(nRevision);
 Response.Write(@"&fConfirmed=0"" title=""");
 Response.Write(FB_RESTORE_OLD_REVISION);
 Response.Write(@"""><img Class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/disk.png"));
 Response.Write(@""" title=""");
 Response.Write(FB_RESTORE_OLD_REVISION);
 Response.Write(@"""><span Class=""wikiRevisionBannerLinkText"">");
 Response.Write(FB_RESTORE);
 Response.Write(@"</span></a>&nbsp;&nbsp;
");
 }
Response.Write(@"
</div>

<div Class=""wikiRevisionBannerLeft"">
");
Response.Write("\r\n");
// Revision 1 has nothing before it, so the left arrow is disabled. Otherwise the arrow links to
// nRevision - 1.
if ((nRevision == 1)){
 Response.Write(@"
	<span Class=""wikiRevisionBannerNextLink wikiRevisionBannerDisabledLink""><img class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/arrow-left-toolbar-disabled.png"));
 Response.Write(@"""></span>&nbsp;&nbsp;
");
 }else {
 Response.Write(@"
	<a Class=""wikiRevisionBannerNextLink"" href=""default.asp?W");
 Response.Write(ixWikiPage);
 Response.Write(@"&nRevision=");
 Response.Write(nRevision - 1);
 Response.Write(@""" title=""");
 Response.Write(FB_PREVIOUS_REVISION);
 Response.Write(@"""><img Class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/arrow-left-toolbar.png"));
 Response.Write(@"""></a>&nbsp;&nbsp;
");
 }
Response.Write("\r\n\r\n");
// Shows the position as number over latest, for example "#3/7", followed by the converted date.
Response.Write("\r\n<span class=\"wikiRevisionBannerTitle\">");
 Response.Write(FB_REVISION);
 Response.Write(@" </span><span class=""wikiRevisionBannerNumber"">#");
 Response.Write(nRevision);
 Response.Write(@"</span><span Class=""wikiRevisionBannerMetaData"">/");
 Response.Write(nLatestRevision);
 Response.Write(@"</span>
<span class=""wikiRevisionBannerDate""> - ");
 Response.Write(sRevisionDate);
 Response.Write(@"</span>&nbsp;&nbsp;

");
Response.Write("\r\n");
// The right arrow is disabled on the latest revision. Otherwise it links to nRevision + 1.
if ((nRevision == nLatestRevision)){
 Response.Write(@"
	<span Class=""wikiRevisionBannerPrevLink wikiRevisionBannerDisabledLink""><img class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/arrow-right-toolbar-disabled.png"));
 Response.Write(@"""></span>
");
 }else {
 Response.Write(@"
	<a class=""wikiRevisionBannerPrevLink"" href=""default.asp?W");
 Response.Write(ixWikiPage);
 Response.Write(@"&nRevision=");
 Response.Write(nRevision + 1);
 Response.Write(@""" title=""");
 Response.Write(FB_NEXT_REVISION);
 Response.Write(@"""><img Class=""wikiRevisionBannerLink"" src=""");
 Response.Write(StaticContentUrl("images/arrow-right-toolbar.png"));
 Response.Write(@"""></a>&nbsp;&nbsp;
");
 }
Response.Write("\r\n</div>\r\n\r\n\r\n</div>\r\n</div>\r\n");
}
internal void EditWikiPage(CWikiPage oWikiPage,int nRevisionRequest ) {
 string sWikiPage = null;
 CTemplate oTemplate = null;
 bool fReadOnly = false;
 string sWikiPageTemplated = null;
 string sWikiStyle = null;
 string sHtmlToWrite = null;
// Captures the body markup as a string so it can go inside a template and after the stylesheet.
// The capture happens before the revision check below, so that check only affects the stylesheet
// flag.
sWikiPage=Response.PictureOf(EditWikiPageHtml, oWikiPage, nRevisionRequest);
if ((CLng(@nRevisionRequest) < 1)){
nRevisionRequest=oWikiPage.nRevision;}
oTemplate=new CTemplate();
// With a read-only template, the captured body is merged through FillWith in Edit mode. Otherwise
// the raw body is used and the template font is detected instead.
oTemplate.Load(oWikiPage.ixTemplate);
fReadOnly=oTemplate.fReadOnly;
sWikiPageTemplated=sWikiPage;
if (fReadOnly)
{
	sWikiPageTemplated=oTemplate.FillWith(oWikiPage, null, sWikiPage, WikiRenderType.Edit);
}
// The fourth argument is true for revision 1 or lower. For example, editing revision 1 passes true
// and revision 2 passes false.
sWikiStyle=Response.PictureOf(ShowWikiStyleSheet, oWikiPage.ixWiki,true,true,(nRevisionRequest <= 1), default(bool?));
sHtmlToWrite="<div id=\"wiki-edit\">"
 +sWikiStyle+sWikiPageTemplated+"</div>";
 // The leading </div> closes an element the caller opened. The mainAreaContinued div at the end is
 // left open for later output.
 Response.Write(@"</div>
	<span id=""containerWikiError"" style=""display:none;""></span>
	<div id=""containerWikiConflictDiff"" style=""display:none;margin-bottom:8px;""></div>
	<script type=""text/javascript"">
		var g_defaultFontFamily = """);
 Response.Write(g_wikiDefaultFontFamily);
 Response.Write(@""";
	</script>
	");
Response.Write("\r\n	");
if (fReadOnly){
 Response.Write(@"
		<div class=""contentWikiView"">
			");
 Response.Write(sHtmlToWrite);
 Response.Write(@"
		</div>
	");
 }else {
 Response.Write(@"
		");
// Runs after g_defaultFontFamily has been declared above, because the detection script uses that
// variable as its fallback.
DetectTemplateFont(oTemplate, sWikiStyle);
 Response.Write(@"
		");
 Response.Write(sHtmlToWrite);
 Response.Write(@"
	");
 }
Response.Write(@"
	
	<div id=""mainAreaContinued"">");
}
/// <summary>
/// Removes script elements from the template HTML and replaces the template's body variable with a
/// probe div nested in article-content. It then writes a script that adds this markup, next to the
/// stylesheet, to a hidden container, reads the computed fontFamily of the probe, and removes the
/// container. If the probe reports no font, the earlier g_defaultFontFamily stays.
/// </summary>
internal void DetectTemplateFont(CTemplate template, string sStylesheet) {
 ObdaLor.HtmlParser.HtmlParser oHp = null;
 string sHtml = null;
 RegExp oRegExBody = null;
 string sTemplate = null;
oHp=new ObdaLor.HtmlParser.HtmlParser();
oHp.Initialize(template.Html);
// Removing scripts stops template code from running when jQuery appends the markup in the browser.
oHp.RemoveNodeType("script");
sHtml=oHp.RenderHtml();
oRegExBody=template.TemplateVariableRegExp("body");
sHtml=oRegExBody.Replace(sHtml, "<div class=\"article-content\"><div id=\"fontDetector\"></div></div>");
// The quoted result goes inside a double-quoted JavaScript literal below.
sTemplate=QuoteForJavaScript(sHtml);
 Response.Write(@"<div id=""fontDetectorContainer"" class=""contentWikiView"" style=""display: none;"">
		");
 Response.Write(sStylesheet);
 Response.Write(@"
	</div>
	<script type=""text/javascript"">
		var sTemplate = """);
 Response.Write(sTemplate);
 Response.Write(@""";
		g_defaultFontFamily = $(""#fontDetectorContainer"").append(sTemplate).find(""#fontDetector"").css(""fontFamily"") || g_defaultFontFamily; 
		$(""#fontDetectorContainer"").remove();
	</script>");
}
/// <summary>
/// The requested revision is clamped before use. A non-numeric value, a value below 1, or a value
/// above the page's current revision becomes the current revision. For example, with current
/// revision 7, requests of 0 and 9 become 7, while 3 stays 3. sCommand is a member here, not a
/// parameter.
/// </summary>
[Picture]
internal void EditWikiPageHtml(CWikiPage oWikiPage, int nRevisionRequest) {
 bool fLatestRevision = false;
if ((!OurIsNumeric(@nRevisionRequest))){
nRevisionRequest=oWikiPage.nRevision;}
 if ((CLng(@nRevisionRequest) < 1))
nRevisionRequest=oWikiPage.nRevision;
 if ((CLng(@oWikiPage.nRevision) < CLng(@nRevisionRequest)))
nRevisionRequest=oWikiPage.nRevision;
 // Set this flag so we know whether user is viewing the latest revision or not
fLatestRevision=(oWikiPage.nRevision == nRevisionRequest);
WikiBegin(oWikiPage, sCommand, nRevisionRequest);
 // The old revision is loaded after WikiBegin. WikiBegin therefore takes the title, date and tags
 // of an older revision from its own CRevision lookup, not from this object.
 if ((CLng(@oWikiPage.nRevision) > CLng(@nRevisionRequest))){
oWikiPage.LoadOldRevision(nRevisionRequest);}
 if (Len(@errRestore) > 0) {
 Response.Write(@"<script>showWikiErrorPlain('");
 Response.Write(SingleQuoteForJavascript(errRestore));
 Response.Write(@"');</script>");
}
DoWikiEditable(oWikiPage);
WikiEnd(sCommand);
 // The edit-only notice is hidden on the server when g_fJS is set, then shown or hidden in the
 // browser depending on isWikiBrowser. The last script shows FB_LOADING only if Info.show exists.
 if ((sCommand == "edit")) {
 Response.Write(@"<div class='clear'></div>");
 Response.Write(@"<span id=""idWikiNoJS"" ");
 Response.Write(g_fJS ? "style=\"display:none;\"" : "");
 Response.Write(@">");
 Response.Write(InsertURL(FB_WYSIWYG_BROWSER_NOT_SUPPORTED, oWikiPage.URL()));
 Response.Write(@"<br/><br/></span>");
 Response.Write(@"<script>if (isWikiBrowser()) hide(elById(""idWikiNoJS"")); else show(elById(""idWikiNoJS""));</script>
		<script type=""text/javascript"">Info && Info.show && Info.show(FB_LOADING)</script>");
}
}
// just call this method to write out the correct HTML for beginning the editing of a wiki page
internal void WikiBegin(CWikiPage oSource, string sCommand, int nRevisionRequest) {
 bool fLatestRevision = false;
 DateTime dtUsing = default(DateTime);
 string sTitle = null;
 CRevision oRevision = null;
 string sMetadataStyle = null;
// Both sides go through CLng, so the values are compared as numbers.
fLatestRevision=((CLng(@oSource.nRevision) == CLng(@nRevisionRequest)));
 if ((sCommand == "edit")) {
 Response.Write(@"
		<form method=""POST"" action=""default.asp"" style=""display:inline;"" disableCtrlEnter=""1"">
		<input type=""hidden"" id=""nRevisionLatest"" name=""nRevisionLatest"" value=""");
 // On the latest revision with a draft loaded, this field holds the draft's revision number. In
 // every other case it holds the page's revision.
 Response.Write(nIif(oSource.IsDraftLoaded && fLatestRevision,@oSource.nRevisionDraft,@oSource.nRevision));
 Response.Write(@"""/>
		");
 // The form saves the page (preSaveWikiPage) and shows it again.
 Response.Write(ProtectedFormPre("preSaveWikiPage") + "<input type=\"hidden\" name=\"ixWikiPage\" value=\"" + oSource.ixWikiPage + "\" /><input type=\"hidden\" name=\"pg\" value=\"pgWiki\" />");
Response.Write(@"<div class=""clear"">&nbsp;</div>");
}
Response.Write(@"<div id=""wiki-editing"">");
dtUsing=oSource.dtLatestRevision;
sTitle=oSource.PrettyHeadline;
 // For an older revision, the date and title come from that revision, loaded by number. Otherwise
 // the latest date and PrettyHeadline are used.
 if ((nRevisionRequest != oSource.nRevision)) {
oRevision=new CRevision();
oRevision.LoadByNRevision(oSource.ixWikiPage,nRevisionRequest,true);
dtUsing=oRevision.dt;
sTitle=@oRevision.sTitle;
}
 if ((sCommand == "edit")) {
 // In edit mode the page identity and revision state become global JavaScript variables. The flags
 // and the date go through EscapeForSerialization.
 Response.Write(@"<script>
		var g_ixWiki = ");
 Response.Write(@oSource.ixWiki);
 Response.Write(@";
		var g_ixWikiPage = ");
 Response.Write(@oSource.ixWikiPage);
 Response.Write(@";
		var g_nRevisionWiki = ");
 Response.Write(@nRevisionRequest);
 Response.Write(@";
		var g_fRevisionWikiLatest = ");
 Response.Write(EscapeForSerialization(@fLatestRevision));
 Response.Write(@";
		var g_fDraftLoaded = ");
 Response.Write(EscapeForSerialization(@oSource.IsDraftLoaded));
 Response.Write(@";
		var g_dtRevisionWiki = ");
 Response.Write(EscapeForSerialization(CTZsDateSmallFromUTC(dtUsing)));
 Response.Write(@";
		var g_sTemplateStylesheetUrl = """);
 Response.Write(WikiStylesheetUrl(oSource.ixWiki,false));
 Response.Write(@""";
		");
 Response.Write(Response.PictureOf(WysiwygPluginDataJs));
 Response.Write(@"
		</script>");
}
Response.Write(@"<div id=""wiki-editing-top"" style=""display:none;"">
			<div id=""wiki-merge-header"" style=""display:none;"">
				");
 Response.Write(InsertURL(FB_MERGE_FINAL_VERSION, "javascript:void(0);"));
 Response.Write(@"
			</div>
			<div id=""wiki-editing-header"">");
 // The draft note is written for every command except view. In edit mode, at or past the current
 // revision, a loaded draft gets a link to discard it (pre=preDiscardDraft). In any other case it
 // gets a link that opens the editor.
 if ((sCommand != "view")){
 Response.Write(@"<span id=""idDraftNote"">");
 if (oSource.IsDraftLoaded) {
 if ((sCommand == "edit") && CLng(@oSource.nRevision) <= CLng(@nRevisionRequest)){
 Response.Write(InsertURL(FB_DRAFT_RESTORED, "default.asp?pg=pgWiki&ixWikiPage=" + oSource.ixWikiPage + "&command=edit&pre=preDiscardDraft"));
 }else {
 Response.Write(InsertURL(FB_DRAFT_AVAILABLE, "default.asp?pg=pgWiki&ixWikiPage=" + oSource.ixWikiPage + "&command=edit"));
 }
}
Response.Write("</span>");
}
Response.Write(@"<table>
					<tr>
						<td id=""wiki-editing-title-label"">
							<label for=""sHeadline"">");
 Response.Write(FB_PAGE_TITLE);
 Response.Write(@":</label>
						</td>
						<td id=""wiki-editing-tags-label"">
							<label for=""sHeadline"">");
 Response.Write(FB_TAGS);
 Response.Write(@":</label>
						</td>
					</tr>
					<tr>	
						<td id=""wiki-editing-title"">
							<input type=""text"" size=""30"" maxlength=""128"" class=""wiki-edit-title"" autocomplete=""off"" name=""sHeadline"" id=""sHeadline"" value=""");
 // An older revision shows its own title. The latest shows sHeadline, not PrettyHeadline.
 Response.Write(UnicodeClean(nRevisionRequest != oSource.nRevision ? sTitle : oSource.sHeadline));
 Response.Write(@""" />
						</td>
						<td id=""wiki-editing-tags"">
							<div class=""wiki-edit-tags droplistsFillParent"">");
 // The latest revision gets the tag widget built from the page's current tags. An older revision
 // shows the tags of the revision fetched by number.
 if ((fLatestRevision)) {
 TagWidget(oSource.ListTagsAsArray() , false , null , null , null , null , null , false );
}else {
 TagWidgetRevision(oSource.GetNRevision(nRevisionRequest) , false );
}
Response.Write(@"</div>
						</td>
					</tr>
				</table>
			</div>
		</div>");
Response.Write(@"</div>");
// The class of idWikiMain defaults to metaWiki, is empty for history and is contentWiki for view.
// View also closes an extra div first. Edit hides the block with visibility:hidden, which keeps
// its layout space.
sMetadataStyle="metaWiki";
 if ((sCommand == "history")) {
sMetadataStyle="";
}
 if ((sCommand == "view")) {
sMetadataStyle="contentWiki";
Response.Write("</div>");}
 Response.Write(@"<div id=""idWikiMain"" class=""");
 Response.Write(sMetadataStyle);
 Response.Write(@""" style=""");
 Response.Write((sCommand == "edit" ? "visibility:hidden;" : ""));
 Response.Write(@""">");
}
// just call this method to write out the correct HTML for ending the editing of a wiki page
internal void WikiEnd(string sCommand) {
// Closes the idWikiMain div that WikiBegin opened. View then opens mainAreaContinued again, to
// balance the extra close WikiBegin wrote for view.
Response.Write("</div>");
 if ((sCommand == "edit")) {
WikiUploadFrame();
}else {
 if ((sCommand == "view")) {
Response.Write("<div id=\"mainAreaContinued\">");
}
}
}
/// <summary>
/// Writes at most one Error element and checks the errors in order: errName, then errCookie, then
/// errConflict. The first non-empty one wins. A conflict includes the merged HTML and JavaScript,
/// plus the latest revision if the page loads. On success, merged HTML is added only when
/// fAutoMerged is exactly true; null counts as false. If the page fails to load on success, nothing
/// is written.
/// </summary>
internal void SaveWikiPageResultAlaCarte(string sResultMerge, string sJsResultMerge, bool? fAutoMerged = false) {
 CWikiPage oWikiPage = null;
 if (Len(@errName) > 0) {
XMLElementStart("Error");
// sId names sHeadline, the title input that WikiBegin writes.
XMLElement("sId","sHeadline");
XMLCDataElement("sError",@errName);
XMLElementStop("Error");
}else {
 if (Len(@errCookie) > 0) {
XMLElementStart("Error");
XMLElement("fNoCookie","1");
XMLCDataElement("sError",@errCookie);
XMLElementStop("Error");
}else {
 if (Len(@errConflict) > 0) {
XMLElementStart("Error");
XMLElement("fConflict","1");
XMLCDataElement("sError",@errConflict);
XMLCDataElement("sHTMLConflicted",sResultMerge);
XMLCDataElement("sJSConflicted",sJsResultMerge);
oWikiPage=new CWikiPage();
 if (oWikiPage.Load(IntRequest("ixWikiPage"))) {
XMLElement("nRevisionLatest",CStr(@oWikiPage.nRevision));}
XMLElementStop("Error");
}else {
oWikiPage=new CWikiPage();
 if (oWikiPage.Load(IntRequest("ixWikiPage"))) {
XMLElement("nRevisionLatest",CStr(@oWikiPage.nRevision));
XMLElement("dtRevisionLatest",CTZsDateSmallFromUTC(oWikiPage.dtLatestRevision));
 if (true == @fAutoMerged) {
XMLCDataElement("sHTMLMerged",sResultMerge);}
}
}
}
}
}
/// <summary>
/// Writes the links from CreateArticleBarLinks in a fixed order: star, new, view, edit, history,
/// info. The order of the dictionary plays no part, and nothing is written when it is empty. A null
/// fDraftAvailable is treated as false. Anonymous users get an extra public wrapper.
/// </summary>
internal void ShowWikiArticleBar(bool? fDraftAvailable = false) {
 bool fLoggedInUser = false;
 WasabiDictionary<string> oLinks = null;
 bool fShowTopLinks = false;
fLoggedInUser=IsAnyUser();
oLinks=CreateArticleBarLinks(fDraftAvailable ?? false);
fShowTopLinks=(pg == "pgEditTemplate" || pg == "pgTemplateDiff");
 if (oLinks.Count == 0) {
 } else {
 if ((!fLoggedInUser)) {
Response.Write(@"<div class=""public"">");}
Response.Write(@"<div class=""articleBar"">");
 if (oLinks.Exists("star")) {
Response.Write(oLinks["star"]);
Response.Write(@"&nbsp;&nbsp;");
}
 if (oLinks.Exists("new")) {
Response.Write(@"<span id=""idSpanNewLink"" style=""display:none"">");
Response.Write(oLinks["new"]);
Response.Write(@"&nbsp;&nbsp;");
Response.Write(@"</span>");
}
 if (oLinks.Exists("view")) {
Response.Write(oLinks["view"]);
}
 if (oLinks.Exists("edit")) {
Response.Write(@"<span id=""idSpanEditLink"" style=""display:none"">");
Response.Write(@"&nbsp;&nbsp;");
Response.Write(oLinks["edit"]);
Response.Write(@"</span>");
}
 if (oLinks.Exists("history")) {
Response.Write(@"&nbsp;&nbsp;");
Response.Write(oLinks["history"]);
}
 if (oLinks.Exists("info")) {
Response.Write(@"&nbsp;&nbsp;");
Response.Write(oLinks["info"]);
}
Response.Write(@"</div>");
 if ((!fLoggedInUser)) {
Response.Write(@"</div>");}
// The new and edit spans are written hidden and shown only by this script, so they appear only
// when script runs.
Response.Write(@"<script>
		var oSpanEditLink = elById('idSpanEditLink'); if (oSpanEditLink) oSpanEditLink.style.display = """";
		var oSpanNewLink = elById('idSpanNewLink'); if (oSpanNewLink) oSpanNewLink.style.display = """";
	</script>");
}
}

}
}
