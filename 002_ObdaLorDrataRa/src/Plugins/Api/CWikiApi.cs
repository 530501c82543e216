/*
 * Lets plugins create wiki entities and queries and load a stored wiki by index. Every method
 * restores the context first. Entities are returned wrapped in a proxy, and queries are returned
 * unwrapped.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Wiki,WikiQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Wiki")]
public class CWikiApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CWikiApi() {
ixPlugin = -1;
plugin = null;
}
internal CWikiApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public ObdaLor.DrataRa.Plugins.Entity.CWiki NewWiki() {
__Global.__Current.RestoreContext();
return CWiki.WrapWithProxy(new CWiki());
}
public ObdaLor.DrataRa.Database.Entity.CWikiQuery NewWikiQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CWikiQuery();
}
/// <summary>
/// Index 0 or below returns null with no load. A positive index returns a proxy only when Load
/// succeeds.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWiki GetWiki(int ixWiki) {
__Global.__Current.RestoreContext();
if (ixWiki < 1) {
return null;
}
CWiki wiki = new CWiki();
if (wiki.Load(ixWiki)) {
return CWiki.WrapWithProxy(wiki);
}
return null;
}
}
}
