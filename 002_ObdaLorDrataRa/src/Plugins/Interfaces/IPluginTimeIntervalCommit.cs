/*
 * Hooks around committing a time interval; the before hook returns a bool, while the after and
 * rollback hooks return nothing.
 */
namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;

  /// <summary>
  /// Interface for timeinterval commit plugins.
  /// </summary>
  public interface IPluginTimeIntervalCommit
  {
    bool TimeIntervalCommitBefore(CTimeInterval timeinterval);
    void TimeIntervalCommitAfter(CTimeInterval timeinterval);
    void TimeIntervalCommitRollback(CTimeInterval timeinterval);
  }

}
