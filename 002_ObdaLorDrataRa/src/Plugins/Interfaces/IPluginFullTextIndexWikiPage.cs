/*
 * Receives a wiki page together with an index document for it, and returns nothing.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  public interface IPluginFullTextIndexWikiPage
  {
    void FullTextIndexWikiPage(CWikiPage page, CWikiPageIndex document);
  }
}
