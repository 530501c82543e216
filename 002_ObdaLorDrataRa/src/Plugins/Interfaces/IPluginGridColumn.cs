/*
 * Declares grid columns, renders one string per bug for a column, optionally as plain text, and
 * supplies separate fetch and sort queries.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for grid column plugins.
  /// </summary>
  public interface IPluginGridColumn
  {
    CGridColumn[] GridColumns();
    string[] GridColumnDisplay(CGridColumn col, CBug[] rgBug, bool fPlainText);
    CBugQuery GridColumnQuery(CGridColumn col);
    CBugQuery GridColumnSortQuery(CGridColumn col, bool fDescending, bool fIncludeSelect);
  }

}
