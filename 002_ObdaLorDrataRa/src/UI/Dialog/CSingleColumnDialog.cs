/*
 * The simplest dialog layout. Each item becomes a div carrying the item's id and classes, with
 * label, content, error message and instructions stacked inside as optional divs. No table or
 * items wrapper is written, since the begin and end hooks keep the base empty strings.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CSingleColumnDialog : CDialog {
        public const string CSS_SINGLE_COL_DIALOG = "dialog-single-col";

        public CSingleColumnDialog() : this(null) {
        }

        public CSingleColumnDialog([Optional()] string sTitle) : this(sTitle, null) {
        }

        public CSingleColumnDialog([Optional()] string sTitle, [Optional()] string sWidth) : base(sTitle, sWidth) {
        }

        protected override string GetDialogClass() {
          return (base.GetDialogClass() + " dialog-single-col");
        }

        /// <summary>
        /// The class string from GetItemClass, including the first and last markers, goes on the
        /// outer div of each item.
        /// </summary>
        protected override string RenderItem(CDialogItem item, string sClass) {
          StringBuilder sb = null;
          string renderItem = null;
          sb = new StringBuilder();
          sb.Append("<div {0} class=\"{1}\">".Inf(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("id", item.sId), sClass));
          // The label is written without a trailing colon, unlike in the table layouts, and is
          // omitted when empty.
          sb.Append(CDialog.Div("dialog-item-label", item.sLabel));
          sb.Append(CDialog.Div("dialog-item-content", item.sContent));
          sb.Append(CDialog.Div("dialog-item-errormsg", item.sErrorMessage));
          sb.Append(CDialog.Div("dialog-item-instructions", item.sInstructions));
          sb.Append("</div>");
          renderItem = sb.ToString();
          return renderItem;
        }

    }
}
