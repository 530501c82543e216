/*
 * A dialog item that carries its own layout choice for CMixedColumnDialog. New items start as
 * Default, meaning the dialog's default applies.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.Exception;
using System;
namespace ObdaLor.DrataRa.UI.Dialog {
    [Serializable]
    public class CMixedColumnDialogItem : CDialogItem {
        public CMixedColumnDialogItem() {
          nItemType = MixedColumnItemType.Default;
        }

        public MixedColumnItemType nItemType {
          get {
            return m_nItemType;
          }

          set {
            m_nItemType = value;
          }
        }

        /// <summary>
        /// Unlike the bug display item, this performs no sId check, so items without an id convert
        /// without error. The source's public fields are copied first and the type is set
        /// afterwards.
        /// </summary>
        public static CMixedColumnDialogItem CreateFrom(CDialogItem item, MixedColumnItemType nItemType) {
          CMixedColumnDialogItem createFrom = null;
          CMixedColumnDialogItem newItem = null;
          newItem = new CMixedColumnDialogItem();
          item.CopyTo(newItem);
          newItem.nItemType = nItemType;
          createFrom = newItem;
          return createFrom;
        }

        [ConvertToProperty()]
      private MixedColumnItemType m_nItemType;

    }
}
