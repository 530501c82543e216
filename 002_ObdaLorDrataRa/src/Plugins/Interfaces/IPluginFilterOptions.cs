/*
 * Extends the bug-entry filter contract, so implementers also supply its methods. The added
 * per-filter hooks return option objects, an option string list, a select query and URL
 * parameters.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter options plugins.
  /// </summary>
  public interface IPluginFilterOptions : IPluginFilterBugEntry
  {
    CFilterOption[] FilterOptions(CFilter filter);
    CFilterStringList FilterOptionsString(CFilter filter);

    CSelectQuery FilterOptionsQuery(CFilter filter);
    string FilterOptionsUrlParams(CFilter filter);
  }
}
