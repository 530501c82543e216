namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for filter join queries.
  /// </summary>
  public interface IPluginFilterJoin
  {
    /// <summary>
    /// Returns table names to join into filter queries.
    /// </summary>
    string[] FilterJoinTables();
  }

}
