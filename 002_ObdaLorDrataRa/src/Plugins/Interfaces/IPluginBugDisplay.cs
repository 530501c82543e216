/*
 * Four hooks return dialog items for an array of bugs, split into edit and view, and into top and
 * left placement. Only the edit hooks receive a BugEditMode.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for bug display plugins.
  /// </summary>
  public interface IPluginBugDisplay
  {
    CBugDisplayDialogItem[] BugDisplayEditTop(CBug[] rgbug, BugEditMode nMode, bool fPublic);
    CBugDisplayDialogItem[] BugDisplayEditLeft(CBug[] rgbug, BugEditMode nMode, bool fPublic);
    CBugDisplayDialogItem[] BugDisplayViewTop(CBug[] rgbug, bool fPublic);
    CBugDisplayDialogItem[] BugDisplayViewLeft(CBug[] rgbug, bool fPublic);
  }

}
