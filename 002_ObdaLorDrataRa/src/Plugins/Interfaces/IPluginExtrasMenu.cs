using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for extras menu plugin.
  /// </summary>
  public interface IPluginExtrasMenu
  {
    /// <summary>
    /// Returns the links this plugin adds to the extras menu.
    /// </summary>
    CNavMenuLink[] ExtrasMenuLinks();
  }
}
