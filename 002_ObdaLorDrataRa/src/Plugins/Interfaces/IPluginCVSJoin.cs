namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for CVS join queries.
  /// </summary>
  public interface IPluginCVSJoin
  {
    /// <summary>
    /// Returns table names to join into CVS queries.
    /// </summary>
    string[] CVSJoinTables();
  }

}
