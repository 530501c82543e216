using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for wiki page info display plugins.
  /// </summary>
  public interface IPluginWikiPageInfoDisplay
  {
    /// <summary>
    /// Returns the blocks shown on the page's info display.
    /// </summary>
    CWikiPageInfoBlock[] WikiPageInfoDisplay(CWikiPage page);
  }
}
