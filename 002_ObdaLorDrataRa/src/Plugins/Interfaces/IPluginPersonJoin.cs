namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for person join plugins.
  /// </summary>
  public interface IPluginPersonJoin
  {
    /// <summary>
    /// Returns table names to join into person queries.
    /// </summary>
    string[] PersonJoinTables();
  }

}
