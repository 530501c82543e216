/*
 * Supplies list headers, list fields per filter and edit dialog items; headers take no filter
 * argument, unlike the other two.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter plugins.
  /// </summary>
  public interface IPluginFilterDisplay
  {
    string[] FilterDisplayListHeaders();
    string[] FilterDisplayListFields(CFilter filter);
    CDialogItem[] FilterDisplayEdit(CFilter filter);
  }
}
