namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for area join plugins.
  /// </summary>
  public interface IPluginAreaJoin
  {
    /// <summary>
    /// Returns table names to join into area queries.
    /// </summary>
    string[] AreaJoinTables();
  }

}
