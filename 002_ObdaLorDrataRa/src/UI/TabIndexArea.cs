using Wasabi.Runtime;

namespace ObdaLor.DrataRa.UI
{
  /// <summary>
  /// Tab index area order constants used when generating HTML, defining the
  /// order that HTML elements have tab indices set.
  /// </summary>
  [ExecuteAnywhere]
  public enum TabIndexArea
  {
    /// <summary>
    /// LowerBound and UpperBound bracket the real areas. Their position is the tab order, so new
    /// areas belong between them.
    /// </summary>
    LowerBound,
    PageTop,
    PageBody,
    BugTop,
    BugTopPlugin,
    BugTextbox,
    BugLeft,
    BugLeftPlugin,
    PageBottom,
    UpperBound
  }
}
