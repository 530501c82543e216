namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for wiki join queries.
  /// </summary>
  public interface IPluginWikiJoin
  {
    /// <summary>
    /// Returns table names to join into wiki queries.
    /// </summary>
    string[] WikiJoinTables();
  }

}
