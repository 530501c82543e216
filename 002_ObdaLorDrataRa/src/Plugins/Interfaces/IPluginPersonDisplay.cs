/*
 * Supplies person list headers without arguments, plus list fields and edit dialog items for one
 * given person.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for person plugins.
  /// </summary>
  public interface IPluginPersonDisplay
  {
    string[] PersonDisplayListHeaders();
    string[] PersonDisplayListFields(CPerson person);
    CDialogItem[] PersonDisplayEdit(CPerson person);
  }
}
