/*
 * The abstract base for all dialogs. It holds the title, width, id, an item list and an error
 * list, and builds the HTML in a fixed order: opening div, title, errors, items-begin, one
 * RenderItem per item, items-end, closing div. Subclasses choose the layout by overriding
 * RenderItem and, where needed, the begin/end and class hooks. Callers fill Items and Errors
 * directly before rendering. RenderXml wraps the same HTML in an XML envelope.
 */
using Wasabi.Runtime;
using ObdaLor.Core;
using ObdaLor.DrataRa.Exception;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public abstract class CDialog {
        public const string CSS_DIALOG = "dialog";
        public const string CSS_TITLE = "dialog-title";
        public const string CSS_ERROR = "dialog-error";
        public string sWidth {
          get {
            return m_sWidth;
          }

          set {
            m_sWidth = value;
          }
        }

        public string sTitle {
          get {
            return m_sTitle;
          }

          set {
            m_sTitle = value;
          }
        }

        public string sId {
          get {
            return m_sId;
          }

          set {
            m_sId = value;
          }
        }

        [ConvertToProperty()]
      private string m_sTitle;

        [ConvertToProperty()]
      private string m_sWidth;

        [ConvertToProperty()]
      private string m_sId;

        /// <summary>
        /// Holds CDialogItem objects. RenderHtml casts each entry, so anything else in the list
        /// throws during rendering.
        /// </summary>
        private ArrayList listItems;

        /// <summary>
        /// Holds plain strings, each shown as an error div; a non-string entry throws
        /// InvalidCastException in RenderErrors.
        /// </summary>
        private ArrayList listErrors;

        protected CDialog(): this(null) {
        }

        protected CDialog([Optional()] string sTitle) : this(sTitle, null) {
        }

        /// <summary>
        /// A null width becomes "400px", while an empty string is kept and later suppresses the
        /// width style entirely.
        /// </summary>
        protected CDialog([Optional()] string sTitle, [Optional()] string sWidth) {
          listItems = new ArrayList();
          listErrors = new ArrayList();
          if ((sWidth == null)) {
            sWidth = "400px";
          }

          this.sTitle = sTitle;
          this.sWidth = sWidth;
        }

        /// <summary>
        /// The item index i is passed to GetItemClass so that the first and last items get their
        /// marker classes. An empty item list still produces the dialog wrapper, title and errors.
        /// </summary>
        public virtual string RenderHtml() {
          StringBuilder sb = null;
          int i = 0;
          CDialogItem item = null;
          System.Collections.IEnumerator enum_0 = null;
          string renderHtml = null;
          sb = new StringBuilder();
          sb.Append(RenderDialogBegin());
          sb.Append(RenderTitle());
          sb.Append(RenderErrors());
          sb.Append(RenderItemsBegin());
          i = 0;
          enum_0 = listItems.GetEnumerator();
          while (enum_0.MoveNext()) {
            item = ((CDialogItem)(enum_0.Current));
            // The class string is computed here and passed in, so RenderItem overrides only decide
            // where to place it.
            sb.Append(RenderItem(item, GetItemClass(item, i)));
            i++;
          }
          
          sb.Append(RenderItemsEnd());
          sb.Append(RenderDialogEnd());
          renderHtml = sb.ToString();
          return renderHtml;
        }

        public virtual string RenderXml() {
          StringBuilder sb = null;
          string renderXml = null;
          sb = new StringBuilder();
          sb.Append("<Dialog>");
          sb.Append("<sHtml>");
          // The whole HTML is encoded with CUI.EncXML and placed as text inside sHtml, so the
          // envelope stays well-formed XML.
          sb.Append(ObdaLor.DrataRa.UI.CUI.EncXML(RenderHtml()));
          sb.Append("</sHtml>");
          sb.Append("</Dialog>");
          renderXml = sb.ToString();
          return renderXml;
        }

        /// <summary>
        /// Returns the live list itself, not a copy, which is how subclasses and callers add items.
        /// </summary>
        public ArrayList Items {
          get {
            return listItems;
          }
        }

        public ArrayList Errors {
          get {
            return listErrors;
          }
        }

        protected virtual string RenderErrors() {
          StringBuilder sb = null;
          string sError = null;
          System.Collections.IEnumerator enum_0 = null;
          string renderErrors = null;
          sb = new StringBuilder();
          enum_0 = listErrors.GetEnumerator();
          while (enum_0.MoveNext()) {
            sError = ((string)(enum_0.Current));
            // Div returns null for an empty message, and appending null adds nothing, so blank
            // errors produce no markup.
            sb.Append(Div(CSS_ERROR, sError));
          }
          
          renderErrors = sb.ToString();
          return renderErrors;
        }

        protected virtual string RenderDialogBegin() {
          return " <div class=\"{0}\" {1} {2}> ".Inf(GetDialogClass(), ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("style", GetDialogStyle()), ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("id", sId));
        }

        protected virtual string RenderDialogEnd() {
          return "</div>";
        }

        /// <summary>
        /// Returns null when there is no title; RenderHtml's Append then adds nothing.
        /// </summary>
        protected virtual string RenderTitle() {
          string renderTitle = null;
          if (!sTitle.IsNothingOrEmpty()) {
            renderTitle = " <p class=\"{0}\">{1}</p> ".Inf(CSS_TITLE, sTitle);
          }
          
          return renderTitle;
        }

        protected virtual string RenderItemsBegin() {
          return "";
        }

        protected virtual string RenderItemsEnd() {
          return "";
        }

        protected abstract string RenderItem(CDialogItem item, string sClass);

        protected virtual string GetDialogClass() {
          return CSS_DIALOG;
        }

        /// <summary>
        /// An empty or null width yields "", so no width style is set.
        /// </summary>
        protected virtual string GetDialogStyle() {
          return (!sWidth.IsNothingOrEmpty()).sIif("width: {0};".Inf(sWidth), "");
        }

        /// <summary>
        /// Combines the item's own classes with position markers. With a single item, that item
        /// gets both dialog-item-first and dialog-item-last.
        /// </summary>
        protected virtual string GetItemClass(CDialogItem item, int ix) {
          string getItemClass = null;
          string itemClass = null;
          itemClass = item.CssClasses();
          if ((ix == 0)) {
            itemClass += " dialog-item-first";
          }
          
          if ((ix == (Items.Count - 1))) {
            itemClass += " dialog-item-last";
          }
          
          getItemClass = itemClass;
          return getItemClass;
        }

        /// <summary>
        /// Shared helper used by the layouts: it returns null, not an empty div, when the content
        /// is empty, so optional parts like the error message simply disappear.
        /// </summary>
        internal static string Div(string sClass, string sContent) {
          string div = null;
          if (!sContent.IsNothingOrEmpty()) {
            div = "<div {0}>{1}</div>".Inf(ObdaLor.DrataRa.UI.CUI.AttrIfNotBlank("class", sClass), sContent);
          }
          
          return div;
        }
    }
}
