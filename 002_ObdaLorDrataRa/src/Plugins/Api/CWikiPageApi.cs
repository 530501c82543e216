/*
 * Lets plugins read the current wiki page index, load pages (also at an older revision), flag a
 * page as changed, and create wiki page and external link entities and queries. Page loading goes
 * through the shared LoadWikiPage and its fLoaded flag, whereas external links use their own Load.
 * The revision lookup reuses GetWikiPage, so it gets the same index check and context restore.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "WikiPage,WikiPageQuery,WikiExternalLink,WikiExternalLinkQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "WikiExternalLink")]
public class CWikiPageApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CWikiPageApi() {
ixPlugin = -1;
plugin = null;
}
internal CWikiPageApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
/// <summary>
/// Maps any non-positive current page index to -1. For example, a stored 0 comes back as -1, while
/// 12 comes back as 12.
/// </summary>
public int CurrentWikiPage() {
return __Global.__Current.g_ixWikiPage > 0 ? __Global.__Current.g_ixWikiPage : -1;
}
/// <summary>
/// Loads the current page through GetWikiPage, unwraps the inner page, loads the requested revision
/// into that same object and wraps it again. The result is null if the page does not load or
/// LoadOldRevision fails.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWikiPage GetWikiPageAtRevision(int ixWikiPage,int nRevision) {
ObdaLor.DrataRa.Plugins.Entity.CWikiPage proxy = GetWikiPage(ixWikiPage);
CWikiPage page = proxy == null ? null : proxy.inner;
if (page != null && page.LoadOldRevision(nRevision)) {
return CWikiPage.WrapWithProxy(page);
}
return null;
}
/// <summary>
/// First queues the page for the full-text indexer under the "WikiPage" type. Then it sets
/// ixRevision to 1 in WikiPageView for every row of that page, binding the index to the single ?
/// placeholder.
/// </summary>
public void MarkAsChanged(int ixWikiPage) {
CFullTextIndexer.MarkAsChanged(ixWikiPage, "WikiPage");
CCmd cmd = __Global.__Current.GetCmd("UPDATE WikiPageView SET ixRevision = 1 WHERE ixWikiPage = ?", "I");
cmd.SetParam(1, ixWikiPage);
cmd.ExecuteNonQuery();
}
/// <summary>
/// An index below 1 returns null. Otherwise the page comes from LoadWikiPage and is wrapped only
/// when its fLoaded flag is set.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWikiPage GetWikiPage(int ixWikiPage) {
__Global.__Current.RestoreContext();
if (ixWikiPage < 1) {
return null;
}
CWikiPage page = __Global.__Current.LoadWikiPage(ixWikiPage);
if (page.fLoaded) {
return CWikiPage.WrapWithProxy(page);
}
return null;
}
public ObdaLor.DrataRa.Plugins.Entity.CWikiPage NewWikiPage() {
__Global.__Current.RestoreContext();
return CWikiPage.WrapWithProxy(new CWikiPage());
}
public ObdaLor.DrataRa.Database.Entity.CWikiPageQuery NewWikiPageQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CWikiPageQuery();
}
public ObdaLor.DrataRa.Plugins.Entity.CWikiExternalLink NewWikiExternalLink() {
__Global.__Current.RestoreContext();
return CWikiExternalLink.WrapWithProxy(new CWikiExternalLink());
}
public ObdaLor.DrataRa.Database.Entity.CWikiExternalLinkQuery NewWikiExternalLinkQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CWikiExternalLinkQuery();
}
/// <summary>
/// The usual guard applies: an index below 1 gives null, and Load must succeed before a proxy is
/// returned.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWikiExternalLink GetWikiExternalLink(int ixWikiExternalLink) {
__Global.__Current.RestoreContext();
if (ixWikiExternalLink < 1) {
return null;
}
CWikiExternalLink link = new CWikiExternalLink();
if (link.Load(ixWikiExternalLink)) {
return CWikiExternalLink.WrapWithProxy(link);
}
return null;
}
}
}
