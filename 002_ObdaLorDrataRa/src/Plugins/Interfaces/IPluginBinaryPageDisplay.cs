using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for binary pages.
  /// </summary>
  public interface IPluginBinaryPageDisplay
  {
    /// <summary>
    /// The level a visitor must have before the bytes are served.
    /// </summary>
    PermissionLevel BinaryPageVisibility();
    byte[] BinaryPageDisplay();
  }
}
