using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter view plugins.
  /// </summary>
  public interface IPluginFilterView
  {
    /// <summary>
    /// Returns the Html for the filter.
    /// </summary>
    string PresentFilter(CFilter filter);
    CViewMenuItem[] ViewMenuItems();
  }
}
