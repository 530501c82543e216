namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for project join plugins.
  /// </summary>
  public interface IPluginProjectJoin
  {
    /// <summary>
    /// Returns table names to join into project queries.
    /// </summary>
    string[] ProjectJoinTables();
  }

}
