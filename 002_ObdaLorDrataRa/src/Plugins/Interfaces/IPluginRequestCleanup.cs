namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for request cleanup tasks performed at the end of every AJAX
  /// request.
  /// </summary>
  public interface IPluginRequestCleanup
  {
    /// <summary>
    /// Called at the end of each AJAX request.
    /// </summary>
    void RequestCleanup();
  }
}
