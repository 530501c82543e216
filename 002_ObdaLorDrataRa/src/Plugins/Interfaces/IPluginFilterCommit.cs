using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter commit plugins.
  /// </summary>
  public interface IPluginFilterCommit
  {
    /// <summary>
    /// Runs before a filter is saved and returns a bool.
    /// </summary>
    bool FilterCommitBefore(CFilter filter);
    void FilterCommitAfter(CFilter filter);
    void FilterCommitRollback(CFilter filter);
  }

}
