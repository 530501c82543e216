namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for site-wide daily scheduled tasks.
  /// </summary>
  public interface IPluginDailyTask
  {
    /// <summary>
    /// Runs once a day for the whole site.
    /// </summary>
    void DailyTask();
  }

}
