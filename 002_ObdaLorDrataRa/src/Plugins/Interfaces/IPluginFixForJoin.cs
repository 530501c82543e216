namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for fixfor join plugins.
  /// </summary>
  public interface IPluginFixForJoin
  {
    /// <summary>
    /// Returns table names to join into fixfor queries.
    /// </summary>
    string[] FixForJoinTables();
  }

}
