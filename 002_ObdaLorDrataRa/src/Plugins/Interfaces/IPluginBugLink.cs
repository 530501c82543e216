using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for BugView plugin links.
  /// </summary>
  public interface IPluginBugLink
  {
    /// <summary>
    /// nMode lets the links change with the edit mode that is being shown.
    /// </summary>
    CBugSideLink[] BugSideLink(CBug[] rgbug, BugEditMode nMode, bool fPublic);
  }
}
