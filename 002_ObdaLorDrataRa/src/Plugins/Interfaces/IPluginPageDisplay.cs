using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for plugin pages.
  /// </summary>
  public interface IPluginPageDisplay
  {
    /// <summary>
    /// Pages above the visitor's level are not meant to be shown.
    /// </summary>
    PermissionLevel PageVisibility();
    string PageDisplay();
  }
}
