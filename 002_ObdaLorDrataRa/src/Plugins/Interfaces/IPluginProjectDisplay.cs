/*
 * Supplies project list headers with no argument, then list fields and edit dialog items for a
 * given project.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for project plugins.
  /// </summary>
  public interface IPluginProjectDisplay
  {
    string[] ProjectDisplayListHeaders();
    string[] ProjectDisplayListFields(CProject project);
    CDialogItem[] ProjectDisplayEdit(CProject project);
  }
}
