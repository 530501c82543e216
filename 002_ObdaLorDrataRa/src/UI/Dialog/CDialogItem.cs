/*
 * The data for one dialog row: label, content markup, instructions, id, and optional error and
 * hidden CSS classes, plus extra classes added by callers. CssClasses merges these into the class
 * attribute value that CDialog.GetItemClass uses. CopyTo is how the specialised item types are
 * built from a plain item. HiddenItem and HiddenInput create items that carry the hidden class.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.Exception;
using System;
using System.Runtime.InteropServices;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CDialogItem {
        public const string CSS_ITEM = "dialog-item";

        public const string CSS_ITEM_FIRST = "dialog-item-first";

        public const string CSS_ITEM_LAST = "dialog-item-last";

        public const string CSS_ITEM_ERROR = "dialog-item-error";

        public const string CSS_ITEM_HIDDEN = "dialog-item-hidden";

        public const string CSS_ITEM_LABEL = "dialog-item-label";

        public const string CSS_ITEM_CONTENT = "dialog-item-content";

        public const string CSS_ITEM_ERRORMSG = "dialog-item-errormsg";

        public const string CSS_ITEM_INSTRUCTIONS = "dialog-item-instructions";

        /// <summary>
        /// Fields behind the public properties below. A null in any of them is treated as absent by
        /// the renderers.
        /// </summary>
        [ConvertToProperty()]
      private string m_sLabel;

        [ConvertToProperty()]
      private string m_sContent;

        [ConvertToProperty()]
      private string m_sInstructions;

        [ConvertToProperty()]
      private string m_sId;

        [ConvertToProperty()]
      private string m_sErrorClass;

        [ConvertToProperty()]
      private string m_sErrorMessage;

        [ConvertToProperty()]
      private string m_sHiddenClass;

        /// <summary>
        /// Starts as "" and only grows, one space-prefixed class per AddCssClass call; no method
        /// removes a class from it.
        /// </summary>
        private string sExtraClasses;

        public CDialogItem() : this(null) {
        }

        public CDialogItem([Optional()] string sContent) : this(sContent, null) {
        }

        public CDialogItem([Optional()] string sContent, [Optional()] string sLabel) : this(sContent, sLabel, null) {
        }

        /// <summary>
        /// All the shorter constructors chain here with nulls. A fresh item therefore has no id, no
        /// error and no hidden class.
        /// </summary>
        public CDialogItem([Optional()] string sContent, [Optional()] string sLabel, [Optional()] string sInstructions) {
          sExtraClasses = "";
          this.sContent = sContent;
          this.sLabel = sLabel;
          this.sInstructions = sInstructions;
          sId = sId;
        }

        public string sLabel {
          get {
            return m_sLabel;
          }

          set {
            m_sLabel = value;
          }
        }

        public string sContent {
          get {
            return m_sContent;
          }

          set {
            m_sContent = value;
          }
        }

        public string sInstructions {
          get {
            return m_sInstructions;
          }

          set {
            m_sInstructions = value;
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

        public string sErrorClass {
          get {
            return m_sErrorClass;
          }

          set {
            m_sErrorClass = value;
          }
        }

        public string sErrorMessage {
          get {
            return m_sErrorMessage;
          }

          set {
            m_sErrorMessage = value;
          }
        }

        public string sHiddenClass {
          get {
            return m_sHiddenClass;
          }

          set {
            m_sHiddenClass = value;
          }
        }

        /// <summary>
        /// Duplicates are not checked, so adding the same class twice writes it twice.
        /// </summary>
        public void AddCssClass(string sClass) {
          sExtraClasses = (sExtraClasses + (" " + sClass));
        }

        public void SetError() {
          SetError(null);
        }

        public void SetError([Optional()] string sErrorMessage) {
          SetError(sErrorMessage, null);
        }

        /// <summary>
        /// A null class falls back to dialog-item-error. A null message is allowed: the item is
        /// marked as an error but shows no message text.
        /// </summary>
        public void SetError([Optional()] string sErrorMessage, [Optional()] string sErrorClass) {
          if ((sErrorClass == null)) {
            sErrorClass = CSS_ITEM_ERROR;
          }
          
          this.sErrorClass = sErrorClass;
          this.sErrorMessage = sErrorMessage;
        }

        /// <summary>
        /// Clears both the error class and the error message, so the next CssClasses call and the
        /// layouts show no error.
        /// </summary>
        public void ClearError() {
          sErrorClass = null;
          sErrorMessage = null;
        }

        public void SetHidden() {
          SetHidden(null);
        }

        /// <summary>
        /// A null class falls back to dialog-item-hidden. Code that tests for hiddenness, such as
        /// CBugDisplayTopDialog, compares against exactly that constant.
        /// </summary>
        public void SetHidden([Optional()] string sHiddenClass) {
          if ((sHiddenClass == null)) {
            sHiddenClass = CSS_ITEM_HIDDEN;
          }
          
          this.sHiddenClass = sHiddenClass;
        }

        /// <summary>
        /// Copies the seven public string properties only. Classes added with AddCssClass stay on
        /// the source item, and subclass fields are left as they are on the target.
        /// </summary>
        public void CopyTo(CDialogItem item) {
          item.sId = sId;
          item.sLabel = sLabel;
          item.sContent = sContent;
          item.sInstructions = sInstructions;
          item.sErrorClass = sErrorClass;
          item.sErrorMessage = sErrorMessage;
          item.sHiddenClass = sHiddenClass;
        }

        /// <summary>
        /// Null parts concatenate as empty strings. For example, an item in error that is neither
        /// hidden nor given extra classes yields "dialog-item dialog-item-error  ", and browsers
        /// ignore the extra spaces.
        /// </summary>
        public string CssClasses() {
          string cssClasses = null;
          string[] classParts = new string[] {
                "dialog-item ",
                sErrorClass,
                " ",
                sHiddenClass,
                " ",
                sExtraClasses};
          cssClasses = String.Concat(classParts);
          return cssClasses;
        }

        /// <summary>
        /// Creates an item with content but no label, already marked with the default hidden class.
        /// </summary>
        public static CDialogItem HiddenItem(string sContent) {
          CDialogItem hiddenItem = null;
          hiddenItem = new CDialogItem(sContent);
          hiddenItem.SetHidden();
          return hiddenItem;
        }

        /// <summary>
        /// Wraps the markup from Forms.HiddenInput in a hidden item, so it can sit in Items like
        /// any other row.
        /// </summary>
        public static CDialogItem HiddenInput(string sInputName, string sInputValue) {
          return HiddenItem(ObdaLor.DrataRa.UI.Forms.HiddenInput(sInputName, sInputValue, null));
        }
    }
}
