using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.UI;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using ObdaLor;
using ObdaLor.HtmlParser;
using ObdaLor.Licensing;
using ObdaLor.DrataRa.Exception;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.Core;

namespace ObdaLor.DrataRa {
	/// <summary>
	/// Base class of DrataRa.cs module. Contains DrataRa application specific class
	/// node(s) and subroutine(s).
	/// </summary>
	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		/// <summary>
		/// This constant specifies what token values are available from the session or request
		/// variables in an AJAX command. The AJAX token generator is server-side script.
		/// </summary>
		public const string AJAX_TOKENS_EXTRA = "preSubmitBug";

		/// <summary>
		/// Disposable Static at the Function/Method level. 
		/// This is a static field which is used in the body of a single routine in __Global --
		/// AssertUniqueBugDisplayDialogItem.  It is instantiated only by the first invocation
		/// of that routine.
		/// </summary>
		private Wasabi.Runtime.WasabiDictionary<bool> __AssertUniqueBugDisplayDialogItem_dictsId;
		private bool __AssertUniqueBugDisplayDialogItem_dictsId_inited;
		public ObdaLor.DrataRa.CBug goBug;
		public string FB_BULK_REPLY_PREVIEW_OUTGOING_EMAIL;
		public string FB_ERROR_BUG_EDIT_TITLE;
		public string FB_NO_IXBUG;

		/// <summary>
		/// On the edit bug page, the hidden fields necessary to edit a bug or create
		/// a new one.
		/// </summary>
		/// <param name="sCommand">The edit bug command (new, assign, edit, resolve, close, reopen)</param>
		/// <param name="c">The CBug object being displayed/edited</param>
		/// <param name="sBugs">The list of comma-separated bugs being edited</param>
		/// <param name="ixDiscussTopic">The create bug-from-email-thread discussion topic (if applicable)</param>
		/// <param name="ixScreenshot">The create bug-from-screenshot screenshot (if applicable)</param>
		/// <param name="ixPersonLastOwner">The person who last owned the bug (if applicable)</param>
		/// <param name="fPublic">A flag indicating whether we're rendering a public view of a bug</param>
		/// <param name="fCommunity">A flag indicating whether the guest user is actually a community user</param>
		[Wasabi.Runtime.PictureAttribute]
		internal void RenderHiddenFields(string sCommand, CBug c, string sBugs, int ixDiscussTopic, int ixScreenshot, int ixPersonLastOwner, bool fPublic, bool fCommunity) {
			this.Response.Write("<input type=\"hidden\" name=\"command\" value=\"");
			this.Response.Write(HtmlAttributeEncode(sCommand));
			this.Response.Write("\" />");
			this.Response.Write("<input type=\"hidden\" name=\"dblTimeStamp\" value=\"");
			this.Response.Write(Wasabi.Runtime.Dates.Timer());
			this.Response.Write("\" />");
			this.Response.Write("<input type=\"hidden\" name=\"ixScreenshot\" value=\"");
			this.Response.Write(ixScreenshot);
			this.Response.Write("\" />");
			if (fCommunity) {
				this.Response.Write("<input type=\"hidden\" name=\"fCommunity\" value=\"1\">");
			}
			if (fPublic) {
				this.Response.Write("<input type=\"hidden\" name=\"fPublic\" value=\"1\" />");
			} else {
				this.Response.Write("<input type=\"hidden\" name=\"ixBug\" value=\"");
				this.Response.Write(HtmlAttributeEncode(sBugs));
				this.Response.Write("\" />");
				this.Response.Write("<input type=\"hidden\" name=\"ixBugEventLatest\" value=\"");
				this.Response.Write(c.ixBugEventLatest);
				this.Response.Write("\" />");
				this.Response.Write("<input type=\"hidden\" name=\"ixPersonLastOwner\" value=\"");
				this.Response.Write( ixPersonLastOwner);
				this.Response.Write("\" />");
				this.Response.Write("<input type=\"hidden\" name=\"ixDiscussTopic\" value=\"");
				this.Response.Write(ixDiscussTopic);
				this.Response.Write("\" />");
				this.Response.Write("<input type=\"hidden\" name=\"sOriginalTitle\" value=\"");
				this.Response.Write(UnicodeClean(c.sOriginalTitle));
				this.Response.Write("\" />");
			}
		}

		internal void RenderHiddenSearchFields() {
			this.Response.Write((
				"<input type=\"hidden\" id=\"sLastSearchString\" name=\"sLastSearchString\" value=\""));
			this.Response.Write(UnicodeClean(this.SearchString()));
			this.Response.Write("\" />");
		}

		/// <summary>
		/// In addition to the standard bug footer code, adds additional shadow footer code for the
		/// bug page.
		/// </summary>
		internal void StartBugShadow() {
			this.Response.Write((
				"<div class=\"bugShadowBottom bugviewWidth\">"));
			this.Response.Write((
				"<div class=\"bugShadowRight\">"));
			this.Response.Write((
				"<div class=\"bugShadowBL\">"));
			this.Response.Write((
				"<div class=\"bugShadowUR\">"));
			this.Response.Write((
				"<div class=\"bugShadowBR\">"));
		}
		
		internal void EndBugShadow() {
			this.Response.Write("</div>");
			// end shadow boxes
			this.Response.Write("</div>");
			this.Response.Write("</div>");
			this.Response.Write("</div>");
			this.Response.Write("</div>");
		}

		internal void JSDeletedProjectInfo(CBug obug) {
			CProject pj = (CProject)null;
			if (obug.ixProject >= 1 && (pj = GetCachedProject(obug.ixProject)) != null && pj.fDeleted) {
				this.Response.Write((
					"\r\n" 
					+ "\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n" 
					+ "\t\t\tDB.Project = "));
				this.Response.Write(ProjectsAsJSList(pj.ixProject));
				this.Response.Write((
					";\r\n" 
					+ "\t\t\tDB.Area = "));
				this.Response.Write(AreasAsJSList(pj.ixProject));
				this.Response.Write((
					";\r\n" 
					+ "\t\t\tDB.FixFor = "));
				this.Response.Write(FixForsAsJSList(pj.ixProject));
				this.Response.Write((
					";\r\n" 
					+ "\t\t</script>\r\n" 
					+ "\t\t"));
			}
		}

		// AssertUniqueBugDisplayDialogItem - Reports an error if items have non-unique sId's
		internal void AssertUniqueBugDisplayDialogItem(CBugDisplayDialogItem item) {
			if(!__AssertUniqueBugDisplayDialogItem_dictsId_inited) {
				__AssertUniqueBugDisplayDialogItem_dictsId = new Wasabi.Runtime.WasabiDictionary<bool>();
				__AssertUniqueBugDisplayDialogItem_dictsId_inited = true;
			}
			if (__AssertUniqueBugDisplayDialogItem_dictsId.Exists(item.sId + "_" + item.ixPlugin)) {
				throw new DrataRaException("All CBugDisplayDialogItems must have unique sId values.");
			}
			__AssertUniqueBugDisplayDialogItem_dictsId[item.sId + "_" + item.ixPlugin] = true;
		}

		/// <summary>
		/// Grabs the dialog items from a plugin that has a certain interface. The plugin is chosen by the
		/// return value of a callback function you supply.
		/// </summary>
		/// <param name="fx">
		/// The function which when given a plugin instance of an "IPluginBugDisplay", will return arrays
		/// of dialog items
		/// </param>
		/// <returns>An array of all the plugin bug display dialog items in this dialog.</returns>
		internal CBugDisplayDialogItem[] PluginBugDialogItems(Wasabi.Runtime.Functional.Function<IPluginBugDisplay,CBugDisplayDialogItem[]> fx) {
			CPlugin[] rgPlugins = PluginCache().PluginsForInterface("IPluginBugDisplay");
			ArrayList openList = new ArrayList();
			foreach (CPlugin p in rgPlugins) {
				IPluginBugDisplay instance = (IPluginBugDisplay)p.Instance;

				try {
					CBugDisplayDialogItem[] openItems = fx(instance);

					if (openItems != null) {
						foreach (CBugDisplayDialogItem openItem in openItems) {
							if (openItem != null) {
								openItem.ixPlugin = p.ixPlugin;
								this.AssertUniqueBugDisplayDialogItem(openItem);
								openList.Add(openItem);
							}
						}
					}
				} catch (System.Exception eLtExc) {
					PluginErrors.Add(eLtExc, p);
				}
			}

			CBugDisplayDialogItem[] rgTmp = new CBugDisplayDialogItem[openList.Count];
			int i = 0;

			foreach (CBugDisplayDialogItem item in openList) {
				rgTmp[i++] = item;
			}

			CBugDisplayDialogItem[] __FunctionValue = rgTmp;
			return __FunctionValue;
		}

		/// <summary>
		/// Given a plugin array (rgoBug) from ExtractPluginBugs, this fixes a problem with empty bug
		/// arrays. Before the bug array function will return an array with one null element if there
		/// are no bugs, but the plugins expect a 0-element array.
		/// </summary>
		/// <param name="rgoBug">The bug array, maybe single/multiple, ixBug/FullBug, dirty</param>
		/// <returns>rgoBug, but the empty case (size 1 and bug is null) is now zero-sized</returns>
		internal CBug[] PluginFixBugArray(CBug[] rgoBug) {
			CBug[] __FunctionValue = null;
			if (rgoBug.GetUpperBound(0) == rgoBug.GetLowerBound(0) && rgoBug[rgoBug.GetUpperBound(0)] == null) {
				__FunctionValue = new CBug[0];
			} else {
				__FunctionValue = rgoBug;
			}
			return __FunctionValue;
		}

		/// <summary>
		/// Let's us know if a command is really just a view command (sans permission restrictions).
		/// </summary>
		/// <param name="sCommand">The command</param>
		/// <returns>True if it's really just a view command</returns>
		internal bool IsViewCommand(string sCommand) {
			bool __FunctionValue = false;
			return __FunctionValue = (sCommand == null
				|| sCommand == ""
				|| sCommand == "view"
				|| sCommand == "email"
				|| sCommand == "reply"
				|| sCommand == "forward"
				|| sCommand == "editClosed");
		}

		/// <summary>
		/// Grabs the top half part of the dialog rendering. Used for the BugView and BugEdit dialogs.
		/// </summary>
		/// <param name="rgoBug">rgoBug, the bug array</param>
		/// <param name="sCommand">sCommand, the command (tells if it's view or edit)</param>
		/// <param name="cp">The browser person</param>
		/// <returns>The dialog HTML (null if the dialog is empty)</returns>
		internal string PluginTopHTML(CBug[] rgoBug, string sCommand, CPerson cp) {
			CBugDisplayTopDialog dialog = new CBugDisplayTopDialog();
			bool fIsPublic = IsPublic(cp);

			if (IsViewCommand(sCommand)) {
				dialog.Items.AddRange(PluginBugDialogItems(delegate(IPluginBugDisplay plugin) {
					return plugin.BugDisplayViewTop(CBug.WrapWithProxyArray(rgoBug), fIsPublic);
				}));
			} else {
				BugEditMode editMode = BugEditModeFromString(sCommand);
				dialog.Items.AddRange(PluginBugDialogItems(delegate(IPluginBugDisplay plugin) {
					return plugin.BugDisplayEditTop(CBug.WrapWithProxyArray(rgoBug), editMode, fIsPublic);
				}));
			}

			string sReturn = (dialog.Items.Count > 0) ? dialog.RenderHtml() : null;
			return sReturn;
		}

		/// <summary>
		/// Grabs the bottom half part of the dialog rendering. Used for the BugView and BugEdit dialogs.
		/// </summary>
		/// <param name="rgoBug">rgoBug, the bug array</param>
		/// <param name="sCommand">sCommand, the command (tells if it's view or edit)</param>
		/// <param name="cp">The browser person</param>
		/// <returns>The bottom half of the dialog HTML (null if the dialog is empty)</returns>
		internal string PluginLeftHTML(CBug[] rgoBug, string sCommand, CPerson cp) {
			CBugDisplayDialog displayDialog = QueryFieldsEditable(sCommand) ?
				(CBugDisplayDialog)new CBugDisplayEditDialog() : new CBugDisplayDialog();
			bool fIsPublic = IsPublic(cp);

			if (IsViewCommand(sCommand)) {
				displayDialog.Items.AddRange(PluginBugDialogItems(delegate(IPluginBugDisplay plugin) {
					return plugin.BugDisplayViewLeft(CBug.WrapWithProxyArray(rgoBug), fIsPublic);
				}));
			} else {
				BugEditMode editMode = BugEditModeFromString(sCommand);
				displayDialog.Items.AddRange(PluginBugDialogItems(delegate(IPluginBugDisplay plugin) {
					return plugin.BugDisplayEditLeft(CBug.WrapWithProxyArray(rgoBug), editMode, fIsPublic);
				}));
			}

			string sReturn = (displayDialog.Items.Count > 0) ? displayDialog.RenderHtml() : null;
			return sReturn;
		}

		/// <summary>
		/// Renders CBugSideLink; broken out into separate method to faciliate picture caching.
		/// </summary>
		/// <param name="link">link.</param>
		[Wasabi.Runtime.PictureAttribute]
		internal void RenderCBugSideLink(ObdaLor.DrataRa.UI.CBugSideLink link) {
			this.Response.Write((
				"\r\n" 
				+ "\t<div class=\"block\">\r\n" 
				+ "\t<a href=\""));
			this.Response.Write(HtmlAttributeEncode( link.sUrl));
			this.Response.Write("\" ");
			if(!IsNothingOrEmpty(link.sId)) {
				this.Response.Write(" id=\"");
				this.Response.Write(HtmlAttributeEncode( link.sId));
				this.Response.Write("\" ");
			}
			if (!IsNothingOrEmpty(link.sDisplayAlt)) {
				this.Response.Write(" title=\"");
				this.Response.Write(HtmlAttributeEncode( link.sDisplayAlt));
				this.Response.Write("\" ");
			}
			if (!IsNothingOrEmpty(link.sOnClick)) {
				this.Response.Write(" onclick=\"");
				this.Response.Write(HtmlAttributeEncode( link.sOnClick));
				this.Response.Write("\" ");
			}
			this.Response.Write(" >");
			if (!IsNothingOrEmpty(link.sIconUrl)) {
				this.Response.Write("<img height=\"16\" width=\"16\" border=\"0\" ");
				if (!IsNothingOrEmpty(link.sDisplayAlt)) {
					this.Response.Write(" alt=\"");
					this.Response.Write(HtmlAttributeEncode( link.sDisplayAlt));
					this.Response.Write("\" ");
				}
				this.Response.Write(" src=\"");
				this.Response.Write(HtmlAttributeEncode( link.sIconUrl));
				this.Response.Write("\">");
			}
			this.Response.Write( link.sDisplay);
			this.Response.Write("</a>\r\n" 
				+ "\t</div>\r\n" 
				+ "\t");
		}

		/// <summary>
		/// Grabs the inline links for the inner left column in view/edit bug.
		/// </summary>
		/// <param name="rgoBug">rgoBug, the bug array</param>
		/// <param name="sCommand">sCommand, the command (tells if it's view or edit)</param>
		/// <param name="cp">The browser person</param>
		/// <returns>The bug link HTML (empty string if there are no links)</returns>
		internal string PluginBugLinkHTML(CBug[] rgoBug, string sCommand, CPerson cp) {
			string sReturn;

			if (rgoBug.GetUpperBound(0) != 0) {
				sReturn = "";
			} else {
				ArrayList liLinkList = new ArrayList();
				BugEditMode editMode = BugEditModeFromString(sCommand);
				bool fIsPublic = IsPublic(cp);
				foreach (CPlugin p in PluginCache().PluginsForInterface("IPluginBugLink")) {
					IPluginBugLink instance = (IPluginBugLink)p.Instance;

					try {
						foreach (CBugSideLink link in instance.BugSideLink(CBug.WrapWithProxyArray(rgoBug), editMode, fIsPublic)) {
							liLinkList.Add(link);
						}
					} catch (System.Exception eLtExc) {
						PluginErrors.Add(eLtExc, p);
					}
				}

				StringBuilder sbLink = new StringBuilder();
				foreach (CBugSideLink link in liLinkList) {
					sbLink.Append(this.Response.PictureOf(this.RenderCBugSideLink, link));
				}
				sReturn = sbLink.ToString();
			}

			return sReturn;
		}

		/// <summary>
		/// For one of those single bug ala-carte calls (usually for ajax support), renders the
		/// top/left/links HTML without the rest of the normal edit bug dialog.
		/// </summary>
		/// <param name="sBugs">The comma-separated list of bug ids</param>
		internal void PluginBugHTMLAlaCarte(string sBugs) {
			string sCommand = this.GetReallyPlainText(this.Request["sCommand"]);

			AlaCarteStart();
			if (BugCount(sBugs) != 0) {
				string[] rgBugs = sBugs.Split(',');
				ArrayList caoBug = new ArrayList();
				CPerson cp = GetMe();

				foreach (string sTmp in rgBugs) {
					int ixPluginBug = System.Convert.ToInt32(sTmp);
					CBug oBugT = new CBug();

					if(!oBugT.LoadNonEditable(Convert.ToString(ixPluginBug))) {
						AlaCarteError(this.Swap1(FB_BUG_DELETED, Convert.ToString(ixPluginBug)));
						return;
					}
					if (!cp.CanRead(ACLSection.Project, oBugT.ixProject)) {
						AlaCarteError(this.Swap1(FB_NO_PERMISSION_ON_BUG, Convert.ToString(ixPluginBug)));
						return;
					}
					caoBug.Add(oBugT);
				}
				CBug[] rgoBug = PluginFixBugArray(Arrays.ArrayFromICollectionCBug(caoBug));

				XMLElement("sTopHTML", this.EncXML(PluginTopHTML(rgoBug, sCommand, cp)));
				XMLElement("sLeftHTML", this.EncXML(PluginLeftHTML(rgoBug, sCommand, cp)));
				XMLElement("sLinkHTML", this.EncXML(PluginBugLinkHTML(rgoBug, sCommand, cp)));
			}
			AlaCarteStop();
		}

		/// <summary>
		/// Do we have any plugins that apply to bug display?
		/// </summary>
		/// <returns>True if they exist, false otherwise.</returns>
		internal bool HaveBugDisplayPlugins() {
			bool __FunctionValue = false;
			return __FunctionValue = PluginCache().PluginsForInterface("IPluginBugDisplay").GetUpperBound(0) >= 0;
		}

		/// <summary>
		/// Renders a complete bug view/edit page. This can also be used on an entire screen (view),
		/// bulk edit, or screen (edit/add, usually accompanied by the live wizard controls).
		/// </summary>
		/// <param name="c">The bug in the case of single bug view/edit, a CBug with only ixProject and ixArea in the case of screen</param>
		/// <param name="cp">
		/// The last QueryBugInfo, but essentially the browser person. When the browser is a public user,
		/// this is null (and is not used).
		/// </param>
		/// <param name="sCommand">sCommand, the command</param>
		/// <param name="fMultipleBugs">fMultipleBugs</param>
		/// <param name="sBugs">sBugs</param>
		/// <param name="rgBugs">rgBugs</param>
		/// <param name="ixBugEventLatest">ixBugEventLatest</param>
		/// <param name="ixDiscussTopic">ixDiscussTopic</param>
		/// <param name="ixScreenshot">ixScreenshot</param>
		/// <param name="bCanWriteAllBugs">bCanWriteAllBugs</param>
		/// <param name="fShowLastEvent">fShowLastEvent</param>
		/// <param name="ixPersonLastOwner">ixPersonLastOwner</param>
		/// <param name="sDefaultText">sDefaultText</param>
		/// <param name="sMiniGridId">The id of the minigrid (or "" if there isn't one) </param>
		/// <param name="ixBugEvent">The bug event to select in the mini grid, ignored if not specified</param>
		[Wasabi.Runtime.PictureAttribute]
		internal void RenderEntireBug(CBug c, CPerson cp, string sCommand, bool fMultipleBugs, string sBugs, string[] rgBugs, int ixBugEventLatest, int ixDiscussTopic, int ixScreenshot, bool bCanWriteAllBugs, bool fShowLastEvent, int ixPersonLastOwner, string sDefaultText, Wasabi.Runtime.Functional.Function<string> fxHTMLPluginTop, Wasabi.Runtime.Functional.Function<string> fxHTMLPluginLeft, Wasabi.Runtime.Functional.Function<string> fxHTMLPluginLink, int ixBugEvent, [Optional()] string sMiniGridId) {

			if (sMiniGridId == null) {
				sMiniGridId = "";
			}

			bool fIsPublic = IsPublic(cp);
			bool fBulkReply = sCommand == "reply" && fMultipleBugs;
			
			JSDeletedProjectInfo(c);

			this.Response.Write("<form action=\"default.asp?");
			this.Response.Write(EncodedProtectedUrlPre(DrataRa.__Global.AJAX_TOKENS_EXTRA));
			this.Response.Write(
				"\" method=\"post\" enctype=\"multipart/form-data\" name=\"formWithProject\""
				+ " novalidate=\"true\" style=\"display:inline;\" >");
			if (fIsPublic) {
				this.HoneyPotFields();
			}
			this.Response.Write("<span id=\"formWithProjectHiddenFields\">");
			this.RenderHiddenFields(sCommand, c, sBugs, ixDiscussTopic, ixScreenshot, ixPersonLastOwner, fIsPublic, IsCommunityUser());
			this.Response.Write("</span>");
			this.EmailActionsMorePopup(c);
			this.StartBugShadow();
			this.Response.Write("<div id=\"bugviewContainer\">");
			Wasabi.Runtime.WasabiDictionary<string> dicts = this.CreateFieldMap(fIsPublic, sCommand);
			// top toolbar buttons
			this.Response.Write( "<div class=\"buttonbar buttonbarTop\" id=\"bugviewActionButtonsTop\">");
			this.BugViewActionButtons(
				sCommand, dicts, fMultipleBugs, sBugs, c, bCanWriteAllBugs, "Top");
			this.Response.Write("</div>");
			// top section
			this.Response.Write( "<div class=\"top droplistsFillParent\" id=\"bugviewContainerTop\"");
			// If this is a bulk reply, we don't necessarily want the whole
			// top row.
			this.Response.Write(( (sCommand == "reply" && fMultipleBugs) ? " style=\"min-height: 1em;\"" : ""));
			this.Response.Write(">");
			this.BugViewTopBar(
				sCommand, fMultipleBugs, sBugs, dicts, c, fxHTMLPluginTop);
			this.Response.Write( "<div class=\"fixAlignment\">&nbsp;</div>");
			this.Response.Write( "</div>");
			this.Response.Write( "<div class=\"fixAlignment\">&nbsp;</div>");
			// left/right columns
			this.Response.Write( "<div class=\"side droplistsFillParent\" id=\"bugviewContainerSide\">");
			this.BugViewSideBar(
				sCommand, fMultipleBugs, sBugs, dicts, c, fxHTMLPluginLeft, fxHTMLPluginLink);
			this.Response.Write("</div>");
			// bug event area
			this.Response.Write( "<div class=\"bugevents\"><hr />");
			string BugViewDefaultContainerId = "bugviewContainerEdit";
			this.Response.Write("<div id=\"");
			this.Response.Write(BugViewDefaultContainerId);
			this.Response.Write("\" class=\"droplistsFillParent\">");
			// edit box
			this.BugViewEditableBugEvent(
				sCommand, fMultipleBugs, sBugs, dicts, c, sDefaultText, ixScreenshot, ixBugEvent,
				sMiniGridId, BugViewDefaultContainerId);
			this.Response.Write( "</div>");
			// bug events
			bool fMostRecentEventFirst = true;
			string sBulkItemsContainer = "bulkBugItems";
			if (fIsPublic == false) {
				fMostRecentEventFirst = !cp.fMostRecentEventFirst;
			}
			
			if (fMultipleBugs) {
				this.Response.Write("<div id=\"" + sBulkItemsContainer + "\">");
				if(fBulkReply) {
					// Bulk Reply Preview placeholder
					this.Response.Write("<div class=\"bugWindowItem\" id=\"bulkReplyPreview\" " +
										"windowtitle=\"" + FB_BULK_REPLY_PREVIEW_OUTGOING_EMAIL + "\"" +
										" defaultState=\"open\"></div>");
				}
				this.Response.Write("<span id=\"BugEvents\">");
				this.BugViewBugEvents(
					sCommand, fMultipleBugs, sBugs, dicts, c, fMostRecentEventFirst, fShowLastEvent, this.GlobalIntRequest("fAllEvents") == 1, null, sMiniGridId);
				this.Response.Write("</span>\r\n\t\t\t\t</div> \r\n\t\t\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t\t\t\t\t(function(){" +
					(fBulkReply ? "window.BulkReplyPreview = new BulkReplyPreviewer(\"bulkReplyPreview\");" : "") +
					"var bugItems = new BugItems(\"" + sBulkItemsContainer + "\", \"" + sMiniGridId + "\");" +
					"$(\"#" + sMiniGridId + "\").bind(\"selectBug\", " +
							"function(event, args) { bugItems.select(args.ixBug, args.fIsUserAction, args.sDirection == \"down\"); });" +
					"})();\r\n\t\t\t\t\t$(document).ready(function(){\r\n\t\t\t\t\t\tif(goBug) goBug['sEvent'] = ''; " +
					"\r\n\t\t\t\t\t});\r\n\t\t\t\t</script>\r\n\t\t\t\t");
				
			} else {
				this.Response.Write("<span id=\"BugEvents\">");
				this.BugViewBugEvents(
					sCommand, fMultipleBugs, sBugs, dicts, c, fMostRecentEventFirst, fShowLastEvent, this.GlobalIntRequest("fAllEvents") == 1, null, sMiniGridId);
				this.Response.Write("</span>");
			}
			this.Response.Write( "</div>");
			// bottom toolbar buttons.
			this.Response.Write( "<div class=\"fixAlignment\">&nbsp;</div>");
			this.Response.Write( "<div class=\"buttonbar buttonbarBottom\" id=\"bugviewActionButtonsBottom\">");
			this.BugViewActionButtons(
				sCommand, dicts, fMultipleBugs, sBugs, c, bCanWriteAllBugs, "Bottom");
			this.Response.Write( "</div>");
			// Special content for non-public
			if(!fIsPublic) {
				this.Response.Write(@"<script language=""JavaScript"" type=""text/javascript"">" +
					"if(window.ResizableBugview) { ResizableBugview.init(); }" +
					"</script>");
			}

			this.Response.Write("</div>");
			this.EndBugShadow();

			this.Response.Write(
				"<div style=\"width:1px; height:1px;\""
				+ " onfocus=\"var oSelf = this;"
				+ " setTimeout(function() { oSelf.blur(); safeFocus(document.formWithProject.sTitle); }, 1)\" ");
			this.Response.Write(this.GetTabIndex(ObdaLor.DrataRa.UI.TabIndexArea.PageBottom));
			this.Response.Write( ">&nbsp;</div>");

			if (sCommand == "assign") {
				// Set the initial focus to either 
				// sEventEdit when the user is assigning to someone while creating an event
				// or to the assign dropdown list when the user is not creating an event
				// This covers when sCommand==="assign" while calling RenderEntireBug.
				this.Response.Write(
					"<script>var oFocusStart = elById('"
					+ (Wasabi.Runtime.Strings.Len(GlobalRequest("ixPersonAssignedToOverride")) > 0 ? "sEventEdit" : "ixPersonAssignedTo")
					+ "');</script>");
			}
			
			this.Response.Write("</form>");

			this.FileAttachFrame();
			if (fIsPublic == false) {
				// In public, the object's main callback is not available.
				// Remove anything that uses it.
				this.Response.Write(
					"<script language=\"JavaScript\" type=\"text/javascript\">"
					+ " var goBug = new ExtendAsCBug(");
				this.goBug.Serialize();
				this.Response.Write("); var goPinnedFieldDict = ");
				this.Response.Write(this.SerializeBugViewPinnedFieldDict());
				this.Response.Write("; </script>");
				this.EditableReleaseNotePane();
				this.SnippetJS(c);
			}
			if ((fIsPublic == false) || (sCommand == "new")) {
				this.DlgLinkProjectDropDown(
					fMultipleBugs, c.ixProject, c.ixArea, c.ixFixFor, !fMultipleBugs, true, true, false);
				this.Response.Write("<script type=\"text/javascript\">categoryChanged(true);</script>");
			}
			if (fMultipleBugs == false && c.ixBug > 0) {
				c.RecordView();
			}
		}
		
		/// <summary>
		/// Renders the a complete read-only public bug. (for archive.asp)
		/// </summary>
		/// <param name="c">The bug object</param>
		/// <param name="sCommand">sCommand, the command</param>
		/// <param name="fShowLastEvent">fShowLastEvent</param>
		/// <param name="ixScreenshot">ixScreenshot</param>
		internal void RenderPublicBug(
			CBug c, string sCommand, bool fShowLastEvent, [Optional()] int? ixScreenshot) {

			if (!ixScreenshot.HasValue) {
				ixScreenshot = -1;
			}

			CBug[] rgoBug = new CBug[0];

			if (c.ixBug > 0) {
				rgoBug = new CBug[1] { c };
			}

			CBug[] rgoNonNullBug = PluginFixBugArray(rgoBug);

			RenderEntireBug(c, null, sCommand, false, Convert.ToString(c.ixBug), new string[] {Convert.ToString(c.ixBug)},
				c.ixBugEventLatest, -1, ixScreenshot.Value, true, fShowLastEvent, 0, "",
				delegate {
					return PluginTopHTML(rgoNonNullBug, sCommand, null);
				},
				delegate {
					return PluginLeftHTML(rgoNonNullBug, sCommand, null);
				},
				delegate {
					return PluginBugLinkHTML(rgoNonNullBug, sCommand, null);
				}, int.MinValue, null);
		}
		/// <summary>
		/// Renders the bug event html in a xml block.
		/// </summary>
		internal void BugEventsAlaCarte() {
			string sBug;
			string[] rgBugs;

			if (this.BugCount(this.sBugs) > 0) {
				rgBugs = this.sBugs.Split(',');

				sBug = rgBugs[0];
			} else {
				sBug = this.sBugs;
			}

			if (!Wasabi.Runtime.Information.IsNumeric(sBug)) {
				this.AlaCarteError(this.FB_NO_IXBUG);
				return;
			}

			CPerson cp = this.GetMe();
			CBug cBug = new CBug();
			cBug.Load(sBug);
			bool bOnlyMissing = this.GlobalIntRequest("fOnlyMissing") == 1;

			if (cBug.CanRead()) {
				this.XMLCDataStart("BugEventsHTML");

				Wasabi.Runtime.WasabiDictionary<string> dicts = this.CreateFieldMap(false, sCommand);
				bool fMultipleBugs = this.BugCount(this.sBugs) > 1;
				this.BugViewBugEvents(
					sCommand, fMultipleBugs, sBugs, dicts, cBug,
					!cp.fMostRecentEventFirst, false, true, bOnlyMissing, null);

				this.XMLCDataStop("BugEventsHTML");
			}
		}

		/// <summary>
		/// 1. Revalidates the sCommand value.
		/// 2. Revalidates the ixBugEventLatest value.
		/// 3. Handles all bug rendering, and assumes default to render.
		/// </summary>
		/// <param name="sCommand">sCommand, the command</param>
		/// <param name="ixBugEventLatest">ixBugEventLatest</param>
		/// <param name="ixDiscussTopic">ixDiscussTopic</param>
		/// <param name="fShowLastEvent">fShowLastEvent</param>
		/// <param name="fNewBug">.. plus the submitted fields</param>
		/// <param name="ixScreenshot">ixScreenshot</param>
		/// <returns>True if it rendered the bug fields, false if nothing was rendered</returns>
		internal bool EditBugPage(
			string sCommand, int ixBugEventLatest, int ixDiscussTopic, bool fShowLastEvent,
			bool fNewBug, int ixScreenshot) {

			bool fRenderedPage = false;

			int ixBugSelected = 0;
			bool fIsAppropriate = true;
			CBug cBug = new CBug();
			int cBugs = this.BugCount(sBugs);
			bool fMultipleBugs = cBugs > 1;
			string[] rgBugs = Wasabi.Runtime.Strings.Split(this.sBugs, ",", null, null);
			CBugList cBugList = new CBugList();
			CPerson cp = this.GetMe();

			CBug[] oBugPlugin = null;
			int Level = 0;
			string sDefaultText = null;

			string BugViewDefaultContainerId = "miniBugList";

			if (cBugs > 0 && Wasabi.Runtime.Information.IsNumeric(rgBugs[0])) {
				try {
					ixBugSelected = System.Convert.ToInt32(rgBugs[0]);
				} catch (OverflowException) {
					return fRenderedPage;
				}
			}

			if (sCommand == "spam") {
				sCommand = "resolve";
			}

			if (Wasabi.Runtime.Information.IsNumeric(ixBugEventLatest)) {
				ixBugEventLatest = Convert.ToInt32(ixBugEventLatest);
			}

			if (!QueryPageNew(sCommand) && cBugs < 1) {
				return fRenderedPage;
			}
			if (sCommand == "" || !Wasabi.Runtime.Information.IsNumeric(ixBugSelected)) {
				return fRenderedPage;
			} else if (QueryPageNew(sCommand)) {
				CProject p;
				CArea a;
				p = new CProject();

				// Check to make sure we have permission to see the case
				if (Wasabi.Runtime.Strings.Len(this.GlobalRequest("ixProject")) > 0) {
					if (!this.GetSecurityToken().Assert(
						ACLSection.Project, this.GlobalIntRequest("ixProject"), 2)) {
						return fRenderedPage;
					}
					// Do not create a bug in a deleted project
					if (p.IsDeleted(this.GlobalIntRequest("ixProject"))) {
						return fRenderedPage;
					}
				}

				if (Wasabi.Runtime.Strings.Len(this.GlobalRequest("ixArea")) > 0) {
					a = new CArea();
					if (!a.Load(this.GlobalIntRequest("ixArea"))) {
						return fRenderedPage;
					}
					if (!this.GetSecurityToken().Assert(
						ACLSection.Project, a.ixProject, 2)) {
						return fRenderedPage;
					}
					// Do not create a bug in a deleted project
					if (p.IsDeleted(a.ixProject)) {
						return fRenderedPage;
					}
				}
			}
			if (sCommand == "viewNext" || sCommand == "viewPrevious") {
				if (Wasabi.Runtime.Information.IsNumeric(sBugs) && cBug.Load(sBugs)) {
					Response.Redirect(GetRelativeBugURL(sBugs, sCommand));
				}
			}
			// Create the CBug Object we send around for pre-checking and submission

			if (ixBugSelected > 0) {
				cBug.Load(Convert.ToString(ixBugSelected));
			}
			ConsolidateBugFields(
				cBug, cp, ref sCommand, rgBugs, ref oBugPlugin,
				ixDiscussTopic, ref fIsAppropriate, ref Level, ref sDefaultText, null);

			// Render Title (as appropriate) and BugFields 
			this.Response.Write("<div id=\"BugFields\" class=\"bugviewWidth\">");
			if (Wasabi.Runtime.Strings.Len(this.errMain) > 0) {
				this.BugTip(FB_ERROR_BUG_EDIT_TITLE, errMain, true);
			}
			if(!BugFields(cBug, cp, sCommand, fMultipleBugs, fNewBug, rgBugs, oBugPlugin, ixBugEventLatest, BugViewDefaultContainerId)) {
				fRenderedPage = true;
			} else {
				this.Response.Write("</div>");

				if (QueryPageNew(sCommand) && this.IntRequest("ixDiscussTopic", null) != int.MinValue) {
					CDiscussTopic discussTopicInstance = new CDiscussTopic();

					if (discussTopicInstance.Load(this.IntRequest("ixDiscussTopic", null)) && discussTopicInstance.IsReadable()) {
						if (WellFormedEmail(discussTopicInstance.sEmail)) {
							cBug.sCustomerEmail = discussTopicInstance.sEmail;
						}
					}
				}
				// The input arguments we currently don't touch are:
				// PluginBugHTML -- Because it needs to be protected throughout everything.
				// ixBugEventLatest -- Because it legitimately is constant until submission. Only
				// changed if status/assignment change invalidates everything. In save mode.

				CBug[] rgoNonNullBug = PluginFixBugArray(oBugPlugin);

				int ixBugEvent = this.IntRequest("ixBugEvent", null);

				this.RenderEntireBug(
					cBug, cp, sCommand, fMultipleBugs, sBugs, rgBugs, ixBugEventLatest, ixDiscussTopic,
					ixScreenshot, fIsAppropriate, fShowLastEvent, Level, sDefaultText,
					delegate {
						return PluginTopHTML(rgoNonNullBug, sCommand, cp);
					},
					delegate {
						return PluginLeftHTML(rgoNonNullBug, sCommand, cp);
					},
					delegate {
						return PluginBugLinkHTML(rgoNonNullBug, sCommand, cp);
					}, ixBugEvent, BugViewDefaultContainerId);
				this.OutputBugJavascript(sBugs);
				fRenderedPage = true;
			}

			return fRenderedPage;
		}
	} /* End of __Global */
} /* End of Namespace */
