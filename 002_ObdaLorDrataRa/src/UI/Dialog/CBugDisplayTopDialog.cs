/*
 * Lays out bug display items in rows three columns wide. It keeps a running column count across
 * RenderItem calls and writes a clearing div whenever the next item would go past column 3. Each
 * item gets a bugTopItemN class, where N is its clamped span. AddItem converts plain items so they
 * carry a span.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using ObdaLor.DrataRa.Exception;
using System;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    internal class CBugDisplayTopDialog : CBugDisplayDialog {
        public const string CSS_BUGEDIT_DIALOG = "dialog-bugedit";

        public const string CSS_BUG_TOP_COLUMN = "bugTopItem";

        public const string CSS_BUG_CLEAR = "bugClear";

        /// <summary>
        /// The running column total, kept between RenderItem calls. It is zeroed only on the first
        /// call, the one where m_iColumnInited is still false.
        /// </summary>
        private int m_iColumn;

        private bool m_iColumnInited;

          public CBugDisplayTopDialog() {
        }

        protected override string GetDialogClass() {
          return (base.GetDialogClass() + " dialog-bugedit");
        }

        protected override string RenderItem(CDialogItem item, string sClass) {
          StringBuilder sb = null;
          int iSpan = 0;
          string renderItem = null;
          if (!(m_iColumnInited)) {
            m_iColumn = 0;
            m_iColumnInited = true;
          }
          
          sb = new StringBuilder();
          iSpan = ColumnSpan(item);
          // Worked example with spans 2, 1, 2: the total goes to 2, then 3 (still allowed), then
          // 5. Because 5 is over 3, a clear div is written and the total restarts at 2, so the
          // third item opens a new row.
          m_iColumn += iSpan;
          if ((m_iColumn > 3)) {
            sb.Append("<div class=\"{0}\"></div>".Inf(CSS_BUG_CLEAR));
            m_iColumn = iSpan;
          }
          
          // The row class goes before the class from GetItemClass. For example, a span of 2 yields
          // "bugTopItem2 dialog-item ...".
          sb.Append(base.RenderItem(item, RowClass(iSpan) + " " + sClass));
          renderItem = sb.ToString();
          return renderItem;
        }

        /// <summary>
        /// Goes through CreateFrom, so the item must have a non-empty sId or a DrataRaException is
        /// thrown.
        /// </summary>
        public void AddItem(CDialogItem item, int iColumnSpan) {
          Items.Add(CBugDisplayDialogItem.CreateFrom(item, iColumnSpan));
        }

        /// <summary>
        /// Returns the number of columns an item occupies. Items hidden with the default hidden
        /// class take 0 columns, so they never advance the row. A bug item's span is clamped to 0
        /// to 3. Any other item counts as 1.
        /// </summary>
        private int ColumnSpan(CDialogItem item) {
          CBugDisplayDialogItem biItem = null;
          int iColumnSpan = 0;
          if (item.sHiddenClass == CDialogItem.CSS_ITEM_HIDDEN) {
            iColumnSpan = 0;
          }
          else  {
            biItem = TryCast(item);
            if ((biItem != null)) {
              iColumnSpan = Wasabi.Runtime.Math.Max(0, Wasabi.Runtime.Math.Min(biItem.iColumnSpan, 3));
            }
            else  {
              iColumnSpan = 1;
            }
            
          }
          
          return iColumnSpan;
        }

        private string RowClass(int iSpan) {
          string rowClass = null;
          // Clamps again because it is called with a value that is already clamped; a span of 5,
          // for example, would become bugTopItem3.
          iSpan = Wasabi.Runtime.Math.Max(0, Wasabi.Runtime.Math.Min(iSpan, 3));
          rowClass = (CSS_BUG_TOP_COLUMN + iSpan);
          return rowClass;
        }

        /// <summary>
        /// Returns null instead of throwing when the item is not a CBugDisplayDialogItem, by
        /// catching the cast exception.
        /// </summary>
        private CBugDisplayDialogItem TryCast(CDialogItem item) {
          CBugDisplayDialogItem tryCast = null;
          CBugDisplayDialogItem biItem = null;
          try {
            biItem = ((CBugDisplayDialogItem)(item));
          }
          catch (System.Exception) {
            biItem = null;
          }

          tryCast = biItem;
          return tryCast;
        }

    }
}
