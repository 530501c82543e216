using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for config pages.
  /// </summary>
  public interface IPluginConfigPageDisplay
  {
    /// <summary>
    /// Returns the Html for the plugin's configuration page.
    /// </summary>
    string ConfigPageDisplay();
  }
}
