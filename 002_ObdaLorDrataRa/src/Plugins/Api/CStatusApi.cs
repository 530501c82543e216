/*
 * Lets plugins create status entities and queries and fetch a stored status by index. Each method
 * restores the context first. Loaded or new entities are handed out inside a proxy, and queries
 * are returned as they are.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Status,StatusQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Status")]
[Wasabi.Runtime.CodeGeneratorAttribute("exposerestapimembers")]
public class CStatusApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CStatusApi() {
ixPlugin = -1;
plugin = null;
}
internal CStatusApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public ObdaLor.DrataRa.Plugins.Entity.CStatus NewStatus() {
__Global.__Current.RestoreContext();
return CStatus.WrapWithProxy(new CStatus());
}
public ObdaLor.DrataRa.Database.Entity.CStatusQuery NewStatusQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CStatusQuery();
}
/// <summary>
/// For example, GetStatus(0) or GetStatus(-5) returns null without touching storage. A positive
/// index returns a proxy only when Load reports success, and null otherwise.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CStatus GetStatus(int ixStatus) {
__Global.__Current.RestoreContext();
if (ixStatus < 1) {
return null;
}
CStatus status = new CStatus();
if (status.Load(ixStatus)) {
return CStatus.WrapWithProxy(status);
}
return null;
}
}
}
