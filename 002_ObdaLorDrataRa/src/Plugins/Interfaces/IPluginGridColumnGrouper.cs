/*
 * Extends the grid column contract with grouping: adding a group to a select query, and reading a
 * value and description from a data row through ref parameters.
 */
using System.Data;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for grouping grid columns plugins.
  /// </summary>
  public interface IPluginGridColumnGrouper : IPluginGridColumn
  {
    void GridColumnAddGroupToQuery(CSelectQuery query, CGridColumn col);
    bool GridColumnGrouperGetFromRow(DataRow row, ref object value, ref string description);
  }

}
