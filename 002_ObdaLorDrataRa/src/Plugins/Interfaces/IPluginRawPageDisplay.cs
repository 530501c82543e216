using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for raw pages.
  /// </summary>
  public interface IPluginRawPageDisplay
  {
    /// <summary>
    /// The visibility level that applies to the raw output.
    /// </summary>
    PermissionLevel RawPageVisibility();
    string RawPageDisplay();
  }
}
