namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for discussion topic join queries.
  /// </summary>
  public interface IPluginDiscussTopicJoin
  {
    /// <summary>
    /// Returns table names to join into topic queries.
    /// </summary>
    string[] DiscussTopicJoinTables();
  }

}
