using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for wiki commit plugins.
  /// </summary>
  public interface IPluginWikiCommit
  {
    /// <summary>
    /// Runs before a wiki is saved and returns a bool.
    /// </summary>
    bool WikiCommitBefore(CWiki wiki);
    void WikiCommitAfter(CWiki wiki);
    void WikiCommitRollback(CWiki wiki);
  }

}
