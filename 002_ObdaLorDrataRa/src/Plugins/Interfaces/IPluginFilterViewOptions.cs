using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter options plugins on View Filters page.
  /// </summary>
  public interface IPluginFilterViewOptions : IPluginFilterOptions
  {
    /// <summary>
    /// Inherits every member of IPluginFilterOptions.
    /// </summary>
    CFilterStringList FilterViewOptionsString(CFilter filter);
    CFilterStringList FilterViewMoreOptionsString(CFilter filter);
  }
}
