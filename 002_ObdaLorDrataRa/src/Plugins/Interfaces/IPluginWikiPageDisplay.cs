/*
 * Three hooks for view, edit and diff each take a page and its contents string, and return a
 * string.
 */
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for wiki page plugins.
  /// </summary>
  public interface IPluginWikiPageDisplay
  {
    string WikiPageDisplayView(CWikiPage page, string sContents);
    string WikiPageDisplayEdit(CWikiPage page, string sContents);
    string WikiPageDisplayDiff(CWikiPage page, string sContents);
  }
}
