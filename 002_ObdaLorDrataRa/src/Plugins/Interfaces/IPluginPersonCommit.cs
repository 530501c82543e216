using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for person commit plugins.
  /// </summary>
  public interface IPluginPersonCommit
  {
    /// <summary>
    /// Runs before a person is saved and returns a bool.
    /// </summary>
    bool PersonCommitBefore(CPerson person);
    void PersonCommitAfter(CPerson person);
    void PersonCommitRollback(CPerson person);
  }

}
