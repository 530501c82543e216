/*
 * Categories for view menu items; None is 0, the default value.
 */
namespace ObdaLor.DrataRa.UI
{
  public enum ViewMenuCategory
  {
    None,
    CaseList,
    Chart,
    ChangesOverTime
  }
}
