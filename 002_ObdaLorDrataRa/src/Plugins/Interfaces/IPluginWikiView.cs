using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for wiki views.
  /// </summary>
  public interface IPluginWikiView
  {
    /// <summary>
    /// Returns the wiki views this plugin adds.
    /// </summary>
    CWikiView[] WikiViews();
  }
}
