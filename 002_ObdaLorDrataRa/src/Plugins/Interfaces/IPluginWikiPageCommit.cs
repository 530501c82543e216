using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for wiki page commit plugins.
  /// </summary>
  public interface IPluginWikiPageCommit
  {
    /// <summary>
    /// Runs before a page is saved and returns a bool.
    /// </summary>
    bool WikiPageCommitBefore(CWikiPage wikipage);
    void WikiPageCommitAfter(CWikiPage wikipage);
    void WikiPageCommitRollback(CWikiPage wikipage);
  }
}
