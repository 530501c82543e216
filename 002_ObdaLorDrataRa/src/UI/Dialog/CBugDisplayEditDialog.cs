/*
 * Renders each item of a bug display dialog in its editable sidebar form. It first produces the
 * base div markup and then hands that markup, together with the item's fields, to the current
 * request's BugViewSideBarEditableFieldContent through Response.PictureOf.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using ObdaLor.DrataRa.Exception;
namespace ObdaLor.DrataRa.UI.Dialog {
    internal class CBugDisplayEditDialog : CBugDisplayDialog {
        public CBugDisplayEditDialog() {
        }

        protected override string RenderItem(CDialogItem item, string sClass) {
          CBugDisplayDialogItem biItem = null;
          string renderItem = null;
          // Precondition: every entry in Items must be a CBugDisplayDialogItem, otherwise this
          // cast throws InvalidCastException.
          biItem = ((CBugDisplayDialogItem)(item));
          // The arguments passed are sId, sLabel, the base-rendered div, true, a hidden flag,
          // ixPlugin and sIconURL. The hidden flag is true only when sHiddenClass equals
          // CSS_ITEM_HIDDEN exactly, so a custom hidden class counts as visible here.
          renderItem = __Global.__Current.Response.PictureOf<string, string, string, bool, bool, int, string>(new Wasabi.Runtime.Functional.Sub<string, string, string, bool, bool, int, string>(__Global.__Current.BugViewSideBarEditableFieldContent), biItem.sId, biItem.sLabel, base.RenderItem(biItem, sClass), true, ((object)biItem.sHiddenClass != null) && (biItem.sHiddenClass == CDialogItem.CSS_ITEM_HIDDEN), biItem.ixPlugin, biItem.sIconURL);
          return renderItem;
        }
    }
}
