using System;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for site-wide periodic tasks that run inside a dedicated reusable
  /// AppDomain.  Good for things that need performance caches or need fast
  /// performance or ongoing monitoring.  Things that don't need any of these
  /// should just be normal DailyTasks.
  /// </summary>
  public interface IPluginHeartbeatTask
  {
    /// <summary>
    /// Runs in the reused AppDomain described above.
    /// </summary>
    void HeartbeatTask();
  }

}
