using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface to allow plugins to provide search parameters.
  /// </summary>
  public interface IPluginSearchAxis
  {
    /// <summary>
    /// sAxis names the search axis, and the result says whether it is a full text axis.
    /// </summary>
    bool SearchAxisIsFullText(string sAxis, SearchType nType, string sValue);
    CSelectQuery SearchAxisQuery(string sAxis, SearchType nType, string sValue);
  }
}
