namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for bug join queries.
  /// </summary>
  public interface IPluginBugJoin
  {
    /// <summary>
    /// Returns table names to join into bug queries.
    /// </summary>
    string[] BugJoinTables();
  }

}
