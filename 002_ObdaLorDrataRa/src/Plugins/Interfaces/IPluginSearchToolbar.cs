using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for search toolbar plugins.
  /// </summary>
  public interface IPluginSearchToolbar
  {
    /// <summary>
    /// Receives the current search text.
    /// </summary>
    CFilterTool[] SearchToolbarItems(string sSearch);
  }

}
