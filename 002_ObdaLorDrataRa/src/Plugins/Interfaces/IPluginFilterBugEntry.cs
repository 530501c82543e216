using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for filter bug entry, such as New Response, Forward, and Reply.
  /// </summary>
  public interface IPluginFilterBugEntry
  {
    /// <summary>
    /// Decides whether entry is offered for this filter, and also supplies the extra url
    /// parameters.
    /// </summary>
    bool FilterBugEntryCanCreate(CFilter filter);
    string FilterBugEntryUrlParams(CFilter filter);
  }
}
