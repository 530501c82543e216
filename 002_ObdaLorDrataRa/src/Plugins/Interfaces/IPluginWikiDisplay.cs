/*
 * Supplies wiki list headers with no argument, plus list fields and edit dialog items for a given
 * wiki.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for wiki plugins.
  /// </summary>
  public interface IPluginWikiDisplay
  {
    string[] WikiDisplayListHeaders();
    string[] WikiDisplayListFields(CWiki wiki);
    CDialogItem[] WikiDisplayEdit(CWiki wiki);
  }
}
