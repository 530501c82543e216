namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;

  /// <summary>
  /// Interface for project commit plugins.
  /// </summary>
  public interface IPluginProjectCommit
  {
    /// <summary>
    /// Runs before a project is saved and returns a bool.
    /// </summary>
    bool ProjectCommitBefore(CProject project);
    void ProjectCommitAfter(CProject project);
    void ProjectCommitRollback(CProject project);
  }

}
