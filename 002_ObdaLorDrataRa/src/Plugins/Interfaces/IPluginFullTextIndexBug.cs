using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface to allow plugins to provide custom indexing of bugs for full text searches.
  /// </summary>
  public interface IPluginFullTextIndexBug
  {
    /// <summary>
    /// Writes what the plugin wants indexed into document.
    /// </summary>
    void FullTextIndexBug(CBug bug, CBugIndex document);
  }
}
