namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;

  /// <summary>
  /// Interface for fixfor commit plugins.
  /// </summary>
  public interface IPluginFixForCommit
  {
    /// <summary>
    /// Runs before a fixfor is saved and returns a bool.
    /// </summary>
    bool FixForCommitBefore(CFixFor fixfor);
    void FixForCommitAfter(CFixFor fixfor);
    void FixForCommitRollback(CFixFor fixfor);
  }

}
