using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for setting menu plugins.
  /// </summary>
  public interface IPluginSettingsMenu
  {
    /// <summary>
    /// Returns the links this plugin adds to the settings menu.
    /// </summary>
    CNavMenuLink[] SettingsMenuLinks();
  }
}
