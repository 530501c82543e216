using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for site configuration commit plugins.
  /// </summary>
  public interface IPluginSiteConfigurationCommit
  {
    /// <summary>
    /// This pair has no bool result and no Rollback hook.
    /// </summary>
    void SiteConfigurationCommitBefore(CSiteConfiguration config);
    void SiteConfigurationCommitAfter(CSiteConfiguration config);
  }
}
