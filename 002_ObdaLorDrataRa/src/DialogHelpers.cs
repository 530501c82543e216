using System;
using System.Collections.Generic;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// Closes the row DlgItemBegin opened; the space keeps an empty cell its height.
		/// </summary>
		internal void DlgItemEnd()
		{
			Response.Write("&nbsp;</td></tr>\r\n");
		}

		internal void DlgItemEndNoNbsp()
		{
			Response.Write("</td></tr>\r\n");
		}

		/// <summary>
		/// Opens a row whose one cell spans the label and field columns; DlgItemEnd closes it.
		/// </summary>
		internal void DlgItemBeginTabDialogContainer()
		{
			Response.Write("<tr><td class=\"dlg\" colspan=\"2\">");
		}

		internal void DlgItemHidden(string sName, string sValue)
		{
			Response.Write("<input type=\"hidden\" name=\"" + HtmlAttributeEncode(sName) + "\" id=\"" + HtmlAttributeEncode(sName) + "\" value=\"" + HtmlAttributeEncode(sValue) + "\" />");
		}

		/// <summary>
		/// The help text under a field (HTML as given), dxWidth (else 300) pixels wide.
		/// </summary>
		internal void DlgInstructions(string s, int? dxWidth = null)
		{
			DlgInstructionsWidth(s, (dxWidth ?? 300).ToString());
		}

		internal void DlgInstructionsNoWidth(string s)
		{
			Response.Write("<div class=\"editInstructions\">" + s + "</div>");
		}

		internal void DlgInstructionsWidth(string s, string sWidth)
		{
			Response.Write("<div class=\"editInstructions\" style=\"width:" + sWidth + "px\">" + s + "</div>");
		}

		internal void DlgInstructionsWidthMargin(string s, int dxWidth, int dyMargin)
		{
			Response.Write("<div class=\"editInstructions\" style=\"width:" + dxWidth + "px; margin-top:" + dyMargin + "px; margin-bottom:" + dyMargin + "px\">" + s + "</div>");
		}

		/// <summary>
		/// The error of a field under it, nothing when there is none.
		/// </summary>
		internal void DlgEditError(string sError)
		{
			if (!IsNothingOrEmpty(sError))
			{
				Response.Write("<div class=\"errorLabel\">" + sError + "</div>");
			}
		}

		/// <summary>
		/// An error line that script fills in and shows; hidden while it has no error (sError).
		/// </summary>
		internal void DlgEditErrorContainer(string sId, string sError = null, int? dxWidth = null)
		{
			Response.Write("<div id=\"" + HtmlAttributeEncode(sId) + "\" class=\"errorLabel\" style=\"" + (IsNothingOrEmpty(sError) ? "display:none;" : "") + (dxWidth.HasValue ? " width:" + dxWidth.Value + "px;" : "") + "\">" + sError + "</div>");
		}

		/// <summary>
		/// The class an input takes when its field has an error.
		/// </summary>
		internal string DlgEditClass(string sError)
		{
			return IsNothingOrEmpty(sError) ? "" : "dlgError";
		}

		internal string DlgEditBorderClass(string sError)
		{
			return IsNothingOrEmpty(sError) ? "" : "dlgErrorBorderOnly";
		}

		/// <summary>
		/// The buttons row of a dialog: each button posts its text as "OK", which the handlers
		/// compare with FB_CANCEL, FB_NO...; the first letter is its hot key.
		/// </summary>
		private void DlgButtonRow(params string[] rgsLabels)
		{
			Response.Write("<tr><th class=\"dlg\"></th><td class=\"dlg\">");
			foreach (string sLabel in rgsLabels)
			{
				Response.Write("<input type=\"submit\" name=\"OK\" class=\"dlgButton\" value=\"" + HtmlAttributeEncode(sLabel) + "\" cHotKey=\"" + HtmlAttributeEncode(IsNothingOrEmpty(sLabel) ? "" : sLabel.Substring(0, 1).ToLowerInvariant()) + "\" />&nbsp;");
			}
			Response.Write("</td></tr>\r\n");
		}

		internal void DlgOK()
		{
			DlgButtonRow(FB_OK);
		}

		internal void DlgOKCancel()
		{
			DlgButtonRow(FB_OK, FB_CANCEL);
		}

		internal void DlgYesNo()
		{
			DlgButtonRow(FB_YES, FB_NO);
		}

		internal void DlgDeleteCancel()
		{
			DlgButtonRow(FB_DELETE, FB_CANCEL);
		}

		internal void DlgSaveCloseCancel()
		{
			DlgButtonRow(FB_SAVE, FB_SAVE_AND_CLOSE, FB_CANCEL);
		}

		internal void DlgButtons(string sLabel)
		{
			DlgButtonRow(sLabel);
		}

		/// <summary>
		/// A popup box, hidden until script shows it; PopupEnd closes it.
		/// </summary>
		internal void PopupBegin(string sId, bool fHidden, string sClass = null)
		{
			Response.Write("<div id=\"" + HtmlAttributeEncode(sId) + "\" class=\"popup" + (IsNothingOrEmpty(sClass) ? "" : " " + sClass) + "\"" + (fHidden ? " style=\"display:none;\"" : "") + ">");
		}

		internal void PopupEnd(string sId, bool fHidden, string sClass = null)
		{
			Response.Write("</div>");
		}

		/// <summary>
		/// The script of a tab set written with TabItem: the variable sTabSetId lists its tab ids
		/// (the first argument of showTab), and the tab whose radio is checked, else the first,
		/// is shown. sJSClick runs on each change of tab.
		/// </summary>
		internal void TabJS(string sTabSetId, string[] rgsTabIds, string sJSClick = null)
		{
			List<string> rgs = new List<string>();
			foreach (string s in rgsTabIds) rgs.Add(SingleQuote(s));
			Response.Write("<script type=\"text/javascript\">\r\nvar " + sTabSetId + " = [" + string.Join(", ", rgs.ToArray()) + "];\r\n");
			if (!IsNothingOrEmpty(sJSClick)) Response.Write(sTabSetId + ".onclick = function() { " + sJSClick + " };\r\n");
			Response.Write(ShowCheckedTabJS(sTabSetId) + "\r\n</script>");
		}

		// Shows the tab of the set whose radio is checked, else the first.
		private static string ShowCheckedTabJS(string sTabSetId)
		{
			return "(function() { var sShow = " + sTabSetId + "[0]; for (var i = 0; i < " + sTabSetId + ".length; i++) { var rdo = document.getElementById('rdo_' + " + sTabSetId + "[i]); if (rdo && rdo.checked) sShow = " + sTabSetId + "[i]; } showTab(" + sTabSetId + ", sShow); })();";
		}

		// The ties written between BeginTabTieJS and EndTabTieJS, by tab set; null outside.
		private Dictionary<string, List<string>> g_dictTabTies;

		/// <summary>
		/// Ties the element sId to tabs of the set: it shows only while one of the comma-separated
		/// sTabIds is chosen.
		/// </summary>
		internal void TabTieJS(string sTabSetId, string sTabIds, string sId)
		{
			string sJS = sTabSetId + ".ties = (" + sTabSetId + ".ties || []).concat([[" + SingleQuote("," + sTabIds + ",") + ", " + SingleQuote(sId) + "]]);";
			if (g_dictTabTies != null)
			{
				if (!g_dictTabTies.ContainsKey(sTabSetId)) g_dictTabTies[sTabSetId] = new List<string>();
				g_dictTabTies[sTabSetId].Add(sJS);
				return;
			}
			Response.Write("<script type=\"text/javascript\">" + sJS + "</script>");
		}

		/// <summary>
		/// Ties written after the tab set was shown: TabTieJS gathers them until EndTabTieJS
		/// writes them in one script and shows the chosen tab again, so the tied elements take
		/// their state from it at once.
		/// </summary>
		internal void BeginTabTieJS()
		{
			g_dictTabTies = new Dictionary<string, List<string>>();
		}

		internal void EndTabTieJS()
		{
			Dictionary<string, List<string>> dict = g_dictTabTies;
			g_dictTabTies = null;
			if (dict == null || dict.Count == 0) return;
			Response.Write("<script type=\"text/javascript\">\r\n");
			foreach (KeyValuePair<string, List<string>> kv in dict)
			{
				Response.Write(string.Join("\r\n", kv.Value.ToArray()) + "\r\n" + ShowCheckedTabJS(kv.Key) + "\r\n");
			}
			Response.Write("</script>");
		}

		/// <summary>
		/// A dialog item (a plugin's, say) as a row of the dialog DlgBegin opened.
		/// </summary>
		internal string DialogItemTableHtml(ObdaLor.DrataRa.UI.Dialog.CDialogItem item, string sWidth = null)
		{
			return Response.PictureOf<ObdaLor.DrataRa.UI.Dialog.CDialogItem, string>(WriteDialogItemRow, item, sWidth);
		}

		private void WriteDialogItemRow(ObdaLor.DrataRa.UI.Dialog.CDialogItem item, string sWidth)
		{
			DlgItemBegin(item.sLabel ?? "", item.sId, sWidth, null, !IsNothingOrEmpty(item.sErrorMessage), item.CssClasses());
			Response.Write(item.sContent);
			DlgEditError(item.sErrorMessage);
			if (!IsNothingOrEmpty(item.sInstructions)) DlgInstructionsNoWidth(item.sInstructions);
			DlgItemEnd();
		}

		/// <summary>
		/// An address field (To, CC, BCC) whose addresses can be picked from the people and
		/// correspondents list; sAttrs are the input's other attributes.
		/// </summary>
		internal void DlgAddressBookTextBox(string sFieldName, string sAttrs, bool fEnabled)
		{
			Response.Write("<div class=\"wideInputWrapper\"><span><input type=\"text\" name=\"" + HtmlAttributeEncode(sFieldName) + "\" id=\"" + HtmlAttributeEncode(sFieldName) + "\" autocomplete=\"off\" fAddressBook=\"1\" " + sAttrs + (fEnabled ? "" : " disabled=\"true\"") + " /></span></div>");
		}

		/// <summary>
		/// A block of options shown folded as sLabelHtml (what they are set to now), which opens
		/// them when clicked; DynamicOptionEnd closes it.
		/// </summary>
		internal void DynamicOptionBegin(string sId, string sLabelHtml)
		{
			string sJS = "document.getElementById(" + SingleQuote("idDynamicOptionLabel_" + sId) + ").style.display = 'none'; document.getElementById(" + SingleQuote("idDynamicOption_" + sId) + ").style.display = ''; return false;";
			Response.Write("<span id=\"idDynamicOptionLabel_" + HtmlAttributeEncode(sId) + "\" class=\"dynamicOptionLabel\"><a href=\"#\" onclick=\"" + HtmlAttributeEncode(sJS) + "\">" + sLabelHtml + "</a></span>");
			Response.Write("<span id=\"idDynamicOption_" + HtmlAttributeEncode(sId) + "\" class=\"dynamicOption\" style=\"display:none\">");
		}

		internal void DynamicOptionEnd(string sId)
		{
			Response.Write("</span>");
		}

		/// <summary>
		/// A short notice ("saved") shown for a moment by the page script's Info box once the page
		/// has loaded.
		/// </summary>
		internal void ShowJSInfo(string sHtml)
		{
			Response.Write("<script type=\"text/javascript\">$(document).ready(function() { Info.showBriefly(" + SingleQuote(sHtml) + "); });</script>");
		}

		/// <summary>
		/// The empty popups every page has for the script that shows a case's or a wiki page's
		/// summary while the mouse is over a link to it.
		/// </summary>
		internal void CaseIdPopup()
		{
			PopupBegin("idCaseIdPopup", true, "caseIdPopup");
			PopupEnd("idCaseIdPopup", true, "caseIdPopup");
		}

		internal void WikiPopupPrototype()
		{
			PopupBegin("idWikiPopupPrototype", true, "wikiPopup");
			PopupEnd("idWikiPopupPrototype", true, "wikiPopup");
		}

		/// <summary>
		/// The page the scripts send their requests to.
		/// </summary>
		internal string sDefaultURI()
		{
			return "default.asp";
		}
	}
}
