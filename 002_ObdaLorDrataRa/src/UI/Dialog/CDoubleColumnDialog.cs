/*
 * A dialog laid out as a two-column table: each item becomes a row with its label, followed by a
 * colon, in a header cell, and its content, error message and instructions in a data cell.
 * RenderItemsBegin and RenderItemsEnd open and close the table around the rows that
 * CDialog.RenderHtml emits.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CDoubleColumnDialog : CDialog {
        public const string CSS_DOUBLE_COL_DIALOG = "dialog-double-col";

        public const string CSS_DOUBLE_COL_DIALOG_CELL = "dialog-double-col-cell";

          /// <summary>
          /// An optional CSS width for the label cell. It is null unless set, since no constructor
          /// assigns it.
          /// </summary>
          internal string sLabelWidth {
          get {
            return m_sLabelWidth;
          }

          set {
            m_sLabelWidth = value;
          }
        }

        [ConvertToProperty()]
      private string m_sLabelWidth;

        public CDoubleColumnDialog() : this(null) {
        }

        public CDoubleColumnDialog([Optional()] string sTitle) : this(sTitle, null) {
        }

        public CDoubleColumnDialog([Optional()] string sTitle, [Optional()] string sWidth) : base(sTitle, sWidth) {
        }

        protected override string GetDialogClass() {
          return (base.GetDialogClass() + " dialog-double-col");
        }

        /// <summary>
        /// Opens the table that every row from RenderItem sits inside; RenderItemsEnd closes it.
        /// </summary>
        protected override string RenderItemsBegin() {
          return "<table cellspacing=\"0\" width=\"100%\"><tbody>";
        }

        protected override string RenderItemsEnd() {
          return "</tbody></table>";
        }

        protected override string RenderItem(CDialogItem item, string sClass) {
          string renderItem = null;
          string sStyle = null;
          StringBuilder sb = null;
          // Only a value different from "" produces a style attribute on the label cell.
          sStyle = (sLabelWidth != "").sIif("style=\"width: {0}\"".Inf(sLabelWidth), "");
          sb = new StringBuilder();
          // The item id goes on the row, and the class string from GetItemClass goes on the row's
          // class attribute.
          sb.Append("<tr {0} class=\"{1}\">".Inf(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("id", item.sId), sClass));
          sb.Append("<th class=\"{0} {1}\" {2}>{3}</th>".Inf("dialog-item-label", CSS_DOUBLE_COL_DIALOG_CELL, sStyle, item.sLabel.AppendColon()));
          sb.Append("<td class=\"{0}\">".Inf(CSS_DOUBLE_COL_DIALOG_CELL));
          // Each of these three divs is left out when its text is empty, because CDialog.Div
          // returns null.
          sb.Append(CDialog.Div("dialog-item-content", item.sContent));
          sb.Append(CDialog.Div("dialog-item-errormsg", item.sErrorMessage));
          sb.Append(CDialog.Div("dialog-item-instructions", item.sInstructions));
          sb.Append("</td>");
          sb.Append("</tr>");
          renderItem = sb.ToString();
          return renderItem;
        }
    }
}
