using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for plugins which integrate with how bug events are displaying.  This
  /// interface allows plugins to modify the HTML used to display events on a bug.
  /// </summary>
  public interface IPluginBugEventDisplay
  {
    /// <summary>
    /// rgevent and rgsDisplayHtml are parallel arrays, and the returned array takes the place of
    /// the Html shown for each event.
    /// </summary>
    string[] BugEventDisplay(CBug bug, CBugEvent[] rgevent, string[] rgsDisplayHtml);
  }


  /// <summary>
  /// Interface for plugins which integrate with how bug event changes are displaying. This
  /// interface allows plugins to modify the HTML used to display event changes on a bug.
  /// </summary>
  public interface IPluginBugEventDisplayChanges
  {
    /// <summary>
    /// Works like BugEventDisplay, but applies to the part of each event that shows its changes.
    /// </summary>
    string[] BugEventDisplayChanges(CBug bug, CBugEvent[] rgevent, string[] rgsDisplayHtml);
  }


  /// <summary>
  /// Interface for plugins which integrate with how bug event headers are displaying.  This
  /// interface allows plugins to modify the HTML used to display event header information
  /// on a bug.
  /// </summary>
  public interface IPluginBugEventDisplayHeader
  {
    /// <summary>
    /// Works like BugEventDisplay, but applies to the header Html of each event.
    /// </summary>
    string[] BugEventDisplayHeader(CBug bug, CBugEvent[] rgevent, string[] rgsDisplayHtml);
  }
}
