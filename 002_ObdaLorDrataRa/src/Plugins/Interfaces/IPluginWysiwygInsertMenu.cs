namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface to allow plugins to provide insert menu items on the right of the
  /// wiki edit toolbar.
  /// </summary>
  public interface IPluginWysiwygInsertMenu
  {
    /// <summary>
    /// The position of a link in this array is the ixLink passed to the two methods below.
    /// </summary>
    string[] WysiwygInsertMenuLinks();
    /// <summary>
    /// fDialogSubmit separates showing the dialog from submitting it.
    /// </summary>
    string WysiwygInsertMenuDialogDisplay(int ixLink, string sSelectionText, bool fDialogSubmit);
    string WysiwygInsertMenuCallback(int ixLink, string sSelectionText, bool fDialogSubmit);
  }
}
