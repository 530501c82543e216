namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for timeinterval join plugins.
  /// </summary>
  public interface IPluginTimeIntervalJoin
  {
    /// <summary>
    /// Returns table names to join into interval queries.
    /// </summary>
    string[] TimeIntervalJoinTables();
  }

}
