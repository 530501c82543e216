namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for including JS files on every page.
  /// </summary>
  public interface IPluginStaticJS
  {
    /// <summary>
    /// The files returned here are included on every page.
    /// </summary>
    string[] StaticJSFiles();
  }
}
