/*
 * A table dialog in which each row spans either two cells (label beside content) or one cell
 * across both columns (label above content). The layout for a row comes from the item's own type
 * when it is a CMixedColumnDialogItem with a type other than Default; otherwise the dialog's
 * nDefaultItemType is used. The AddItem methods convert plain items so that they carry a type.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CMixedColumnDialog : CDialog {
        public const string CSS_MIXED_COL_DIALOG = "dialog-mixed-col";

        public const string CSS_MIXED_COL_DIALOG_CELL = "dialog-mixed-col-cell";

          /// <summary>
          /// The layout used for plain items and for items whose own type is Default.
          /// </summary>
          public MixedColumnItemType nDefaultItemType {
          get {
            return m_nDefaultItemType;
          }

          set {
            m_nDefaultItemType = value;
          }
        }

        [ConvertToProperty()]
      private MixedColumnItemType m_nDefaultItemType;

        public CMixedColumnDialog() : this(null) {
        }

        public CMixedColumnDialog([Optional()] string sTitle) : this(sTitle, null) {
        }

        /// <summary>
        /// These constructors default to the two-column layout.
        /// </summary>
        public CMixedColumnDialog([Optional()] string sTitle, [Optional()] string sWidth) : base(sTitle, sWidth) {
          nDefaultItemType = MixedColumnItemType.DoubleColumn;
        }

        /// <summary>
        /// Takes the default layout from the caller. If Default is passed, plain items match
        /// neither branch of RenderItem and produce no row.
        /// </summary>
        public CMixedColumnDialog(string sTitle, string sWidth, MixedColumnItemType nDefaultItemType) : base(sTitle, sWidth) {
          this.nDefaultItemType = nDefaultItemType;
        }

        /// <summary>
        /// Wraps the item in a CMixedColumnDialogItem of the given type. Items added to Items
        /// directly use nDefaultItemType instead.
        /// </summary>
        public void AddItem(CDialogItem item, MixedColumnItemType nItemType) {
          Items.Add(CMixedColumnDialogItem.CreateFrom(item, nItemType));
        }

        public void AddDoubleColumnItem(CDialogItem item) {
          AddItem(item, MixedColumnItemType.DoubleColumn);
        }

        public void AddSingleColumnItem(CDialogItem item) {
          AddItem(item, MixedColumnItemType.SingleColumn);
        }

        protected override string GetDialogClass() {
          return (base.GetDialogClass() + " dialog-mixed-col");
        }

        protected override string RenderItemsBegin() {
          return "<table cellspacing=\"0\" width=\"100%\"><tbody>";
        }

        protected override string RenderItemsEnd() {
          return "</tbody></table>";
        }

        protected override string RenderItem(CDialogItem item, string sClass) {
          MixedColumnItemType nItemType = MixedColumnItemType.DoubleColumn;
          CMixedColumnDialogItem mcItem = null;
          string renderItem = null;
          // Example: in a dialog whose default is DoubleColumn, a mixed item of type SingleColumn
          // renders across both columns, while a mixed item of type Default and a plain item both
          // render with two cells.
          nItemType = nDefaultItemType;
          if (IsMixedColumnDialogItem(item)) {
            mcItem = ((CMixedColumnDialogItem)(item));
            if ((mcItem.nItemType != MixedColumnItemType.Default)) { nItemType = mcItem.nItemType; }
          }
          
          MixedColumnItemType nSelectedType = nItemType;
          // When the resolved type is neither DoubleColumn nor SingleColumn, renderItem stays null
          // and the item adds nothing to the table.
          if ((nSelectedType == MixedColumnItemType.DoubleColumn)) {
            renderItem = RenderDoubleColumnItem(item, sClass);
          }
          else if ((nSelectedType == MixedColumnItemType.SingleColumn)) {
            renderItem = RenderSingleColumnItem(item, sClass);
          }
          
          return renderItem;
        }

        protected string RenderDoubleColumnItem(CDialogItem item, string sClass) {
          StringBuilder sb = null;
          string renderDoubleColumnItem = null;
          sb = new StringBuilder();
          sb.Append("<tr {0} class=\"{1}\">".Inf(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("id", item.sId), sClass));
          // The label, followed by a colon, sits in a header cell on the left; the other parts go
          // in the data cell next to it.
          sb.Append("<th class=\"{0} {1}\">{2}</th>".Inf("dialog-item-label", CSS_MIXED_COL_DIALOG_CELL, item.sLabel.AppendColon()));
          sb.Append("<td class=\"{0}\">".Inf(CSS_MIXED_COL_DIALOG_CELL));
          sb.Append(CDialog.Div("dialog-item-content", item.sContent));
          sb.Append(CDialog.Div("dialog-item-errormsg", item.sErrorMessage));
          sb.Append(CDialog.Div("dialog-item-instructions", item.sInstructions));
          sb.Append("</td>");
          sb.Append("</tr>");
          renderDoubleColumnItem = sb.ToString();
          return renderDoubleColumnItem;
        }

        /// <summary>
        /// A single cell spanning both columns, with the label, content, error and instructions
        /// stacked as divs. Each empty part is left out by CDialog.Div.
        /// </summary>
        protected string RenderSingleColumnItem(CDialogItem item, string sClass) {
          StringBuilder sb = null;
          string renderSingleColumnItem = null;
          sb = new StringBuilder();
          sb.Append("<tr {0} class=\"{1}\">".Inf(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("id", item.sId), sClass));
          sb.Append("<td colspan=\"2\" class=\"{0}\">".Inf(CSS_MIXED_COL_DIALOG_CELL));
          sb.Append(CDialog.Div("dialog-item-label", item.sLabel.AppendColon()));
          sb.Append(CDialog.Div("dialog-item-content", item.sContent));
          sb.Append(CDialog.Div("dialog-item-errormsg", item.sErrorMessage));
          sb.Append(CDialog.Div("dialog-item-instructions", item.sInstructions));
          sb.Append("</td>");
          sb.Append("</tr>");
          renderSingleColumnItem = sb.ToString();
          return renderSingleColumnItem;
        }

        /// <summary>
        /// Detects the type by attempting a cast and treating a thrown exception as false.
        /// </summary>
        private bool IsMixedColumnDialogItem(CDialogItem item) {
          CMixedColumnDialogItem mcdItem = null;
          bool isMixedColumnDialogItem = false;
          bool result_0 = false;
          result_0 = true;
          try {
            mcdItem = ((CMixedColumnDialogItem)(item));
          }
          catch (System.Exception) {
            result_0 = false;
          }

          isMixedColumnDialogItem = result_0;
          return isMixedColumnDialogItem;
        }

    }
}
