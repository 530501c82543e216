using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for CVS commit plugins.
  /// </summary>
  public interface IPluginCVSCommit
  {
    /// <summary>
    /// Runs before a CVS record is saved and returns a bool.
    /// </summary>
    bool CVSCommitBefore(CCvs cvs);
    void CVSCommitAfter(CCvs cvs);
    void CVSCommitRollback(CCvs cvs);
  }

}
