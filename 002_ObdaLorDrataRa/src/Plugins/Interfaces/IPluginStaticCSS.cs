namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for including CSS files on every page.
  /// </summary>
  public interface IPluginStaticCSS
  {
    /// <summary>
    /// The files returned here are included on every page.
    /// </summary>
    string[] StaticCSSFiles();
  }
}
