using Wasabi.Runtime;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Api;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa.UI.Dialog
{
  /// <summary>
  /// Types of columns used by CMixedColumnItem to group multiple non-mixed column items together.
  /// </summary>
  public enum MixedColumnItemType
  {
    /// <summary>
    /// Default comes last and takes the value 2, not 0.
    /// </summary>
    DoubleColumn,
    SingleColumn,
    Default
  }
}
