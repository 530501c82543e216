namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;

  /// <summary>
  /// Interface for area commit plugins.
  /// </summary>
  public interface IPluginAreaCommit
  {
    /// <summary>
    /// Runs before an area is saved and returns a bool. The Rollback hook receives the same area.
    /// </summary>
    bool AreaCommitBefore(CArea area);
    void AreaCommitAfter(CArea area);
    void AreaCommitRollback(CArea area);
  }

}
