/*
 * Renders one dialog item as a div holding an optional label and a content div; the bug display
 * dialogs build on this and call it from their own RenderItem overrides. The constructor passes an
 * empty width instead of null, so the 400px default is not applied and no width style is written.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    internal class CBugDisplayDialog : CDialog {
        internal CBugDisplayDialog(): base(null, "") {
        }

        protected override string RenderItem(CDialogItem item, string sClass) {
          StringBuilder sb = null;
          string renderItem = null;
          sb = new StringBuilder();
          sb.Append("<div ");
          sb.Append(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("class", sClass));
          sb.Append(">");
          // The label element is written only when sLabel is non-empty. It points at the item's
          // sId through its for attribute.
          if (!item.sLabel.IsNothingOrEmpty()) {
            sb.Append("<label for=\"{0}\" title=\"{1}\">{2}</label>".Inf(item.sId, item.sInstructions.HtmlAttributeEncode(), item.sLabel.UnicodeClean()));
          }
          
          // Both the label and the content div take their title from the HTML-attribute-encoded
          // instructions. sContent is appended as is, so it must already be markup.
          sb.Append("<div class=\"content\" title=\"{0}\">".Inf(item.sInstructions.HtmlAttributeEncode()));
          sb.Append(item.sContent);
          sb.Append("</div>");
          sb.Append("</div>");
          renderItem = sb.ToString();
          return renderItem;
        }
    }
}
