/*
 * A dialog item for the bug display dialogs that adds a column span, an icon URL and a plugin
 * index to the base item. Every constructor rejects an empty sId with a DrataRaException.
 * CreateFrom turns a plain CDialogItem into this type, so plain items can be placed in the column
 * layout of CBugDisplayTopDialog.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.Exception;
using System;
using System.Runtime.InteropServices;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CBugDisplayDialogItem : CDialogItem {
        public CBugDisplayDialogItem(string sId) : this(sId, null) {
        }

        public CBugDisplayDialogItem(string sId, [Optional()] string sContent) : this(sId, sContent, null) {
        }

        /// <summary>
        /// Chains to the base two-argument constructor, so sInstructions starts as null. The span
        /// defaults to 1 and ixPlugin to -1.
        /// </summary>
        public CBugDisplayDialogItem(string sId, [Optional()] string sContent, [Optional()] string sLabel) : base(sContent, sLabel) {
          if ((Strings.Len(sId) == 0)) {
            throw new DrataRaException("CBugDisplayDialogItem must be initialized with a non-empty, unique sId.");
          }
          
          this.sId = sId;
          iColumnSpan = 1;
          ixPlugin = -1;
        }

        /// <summary>
        /// Same checks as above, but takes the span from the caller without clamping.
        /// CBugDisplayTopDialog later limits it to the range 0 to 3.
        /// </summary>
        public CBugDisplayDialogItem(string sId, string sContent, string sLabel, int iColumnSpan) : base(sContent, sLabel) {
          if ((Strings.Len(sId) == 0)) {
            throw new DrataRaException("CBugDisplayDialogItem must be initialized with a non-empty, unique sId.");
          }
          
          this.sId = sId;
          this.iColumnSpan = iColumnSpan;
          ixPlugin = -1;
        }

        public int iColumnSpan {
          get {
            return m_iColumnSpan;
          }

          set {
            m_iColumnSpan = value;
          }
        }

        public string sIconURL {
          get {
            return m_sIconURL;
          }

          set {
            m_sIconURL = value;
          }
        }

        internal int ixPlugin {
          get {
            return m_ixPlugin;
          }

          set {
            m_ixPlugin = value;
          }
        }

        /// <summary>
        /// Creates a new item with the source's sId, which runs the non-empty check again, and then
        /// copies the source's public fields over it with CopyTo. ixPlugin stays at -1 and sIconURL
        /// stays null, because CopyTo does not touch them.
        /// </summary>
        public static CBugDisplayDialogItem CreateFrom(CDialogItem item, int iColumnSpan) {
          CBugDisplayDialogItem createFrom = null;
          CBugDisplayDialogItem newItem = null;
          if ((Strings.Len(item.sId) == 0)) {
            throw new DrataRaException("CBugDisplayDialogItem must be created from a CDialogItem with a non-empty, unique sId.");
          }
          
          newItem = new CBugDisplayDialogItem(item.sId);
          item.CopyTo(newItem);
          // Set after CopyTo; setting it before would still work, since CopyTo never writes the
          // span.
          newItem.iColumnSpan = iColumnSpan;
          createFrom = newItem;
          return createFrom;
        }

        [ConvertToProperty()]
      private int m_iColumnSpan;

        [ConvertToProperty()]
      private string m_sIconURL;

        [ConvertToProperty()]
      private int m_ixPlugin;

    }
}
