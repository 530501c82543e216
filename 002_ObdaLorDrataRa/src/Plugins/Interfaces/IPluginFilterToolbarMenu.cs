using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for TabBar theme filter toolbar menu plugins.
  /// </summary>
  public interface IPluginFilterToolbarMenu
  {
    /// <summary>
    /// fSearch marks menus that belong to a search.
    /// </summary>
    CFilterTool[] FilterToolbarMenuItems(CFilter filter, bool fSearch);
  }
}
