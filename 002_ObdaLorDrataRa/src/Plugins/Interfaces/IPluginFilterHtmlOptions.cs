using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Generic filter options interface for HTML, allowing for multiple options on a single row.
  /// </summary>
  public interface IPluginFilterHtmlOptions : IPluginFilterViewOptions
  {
    /// <summary>
    /// fHtmlAllowed says whether the returned options may contain Html.
    /// </summary>
    CFilterOption[] FilterHtmlOptions(CFilter filter, bool fHtmlAllowed); 
  }
}
