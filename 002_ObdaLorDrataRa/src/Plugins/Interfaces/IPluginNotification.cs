/*
 * Two hooks, each taking a notification, named for after it is added and after it is removed.
 */
namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;

  /// <summary>
  /// Interface for notification plugins.
  /// </summary>
  public interface IPluginNotification
  {
    void NotificationAddAfter(CNotification notification);
    void NotificationRemoveAfter(CNotification notification);
  }

}
