using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for serving static files from plugin directories.
  /// </summary>
  public interface IPluginStaticFile
  {
    /// <summary>
    /// Called once for each requested file name.
    /// </summary>
    PermissionLevel StaticFileVisibility(string sFilename);
    void StaticFileHeaders(string sFilename);
  }
}
