using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for filter toolbar plugins.
  /// </summary>
  public interface IPluginFilterToolbar
  {
    /// <summary>
    /// fGridView says whether the list is being shown as a grid.
    /// </summary>
    CFilterTool[] FilterToolbarItems(bool fGridView);
  }

}
