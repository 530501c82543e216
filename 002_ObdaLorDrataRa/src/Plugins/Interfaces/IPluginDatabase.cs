using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface for database plugins.
  /// </summary>
  public interface IPluginDatabase
  {
    /// <summary>
    /// The value returned here is compared with the stored version to decide whether the From and
    /// To versions passed below apply.
    /// </summary>
    int DatabaseSchemaVersion();
    CTable[] DatabaseSchema();

    /// <summary>
    /// Event for plugins which is triggered before the database is updated from one
    /// version to another, allowing the plugin to do any database processing that is
    /// required before the upgrade.
    /// </summary>
    /// <remarks>
    /// No database changes are commit from this method. Any database changes should be
    /// performed with the API of the passed CDatabaseUpgradeApi.
    /// </remarks>
    /// <param name="ixVersionFrom">The original version.</param>
    /// <param name="ixVersionTo">The target version.</param>
    /// <param name="apiUpgrade">The CDatabaseUpgradeApi object to use when performing administrative or schema updates.</param>
    void DatabaseUpgradeBefore(int ixVersionFrom, int ixVersionTo, CDatabaseUpgradeApi apiUpgrade);

    /// <summary>
    /// Event for plugins which is triggered after the database is updated from one
    /// version to another, allowing the plugin to do any database processing that is
    /// required after the upgrade.
    /// </summary>
    /// <param name="ixVersionFrom">The original version.</param>
    /// <param name="ixVersionTo">The target version.</param>
    /// <param name="apiUpgrade">The CDatabaseUpgradeApi object to use when performing administrative or schema updates.</param>
    void DatabaseUpgradeAfter(int ixVersionFrom, int ixVersionTo, CDatabaseUpgradeApi apiUpgrade);
  }
}
