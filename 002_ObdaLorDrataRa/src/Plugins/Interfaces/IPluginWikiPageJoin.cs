namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for wikipage join queries.
  /// </summary>
  public interface IPluginWikiPageJoin
  {
    /// <summary>
    /// Returns table names to join into wikipage queries.
    /// </summary>
    string[] WikiPageJoinTables();
  }

}
