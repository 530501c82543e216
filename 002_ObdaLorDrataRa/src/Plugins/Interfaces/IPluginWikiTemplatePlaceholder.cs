using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for wiki template placeholders.
  /// </summary>
  public interface IPluginWikiTemplatePlaceholder
  {
    /// <summary>
    /// The method name is spelled Placehoders, and implementers must use that spelling to match.
    /// </summary>
    CWikiTemplatePlaceholder[] WikiTemplatePlacehoders();
  }

}
