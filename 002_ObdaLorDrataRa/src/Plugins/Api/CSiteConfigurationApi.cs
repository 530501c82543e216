/*
 * Reports site-level facts to plugins: a fixed false for the on-demand flag, whether Kiln can be
 * used, and a proxy of the current site configuration.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CSiteConfigurationApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CSiteConfigurationApi() {
ixPlugin = -1;
plugin = null;
}
internal CSiteConfigurationApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public bool IsDrataRaOnDemand {
get {
return false;
}
}
public bool IsKilnEnabled {
get {
// True only when Kiln is enabled and its database has been created. Because && short-circuits, the
// database check does not run when Kiln is disabled.
return __Global.__Current.Apps().Kiln.IsEnabled() && __Global.__Current.KilnUtil().HasKilnDatabaseBeenCreated();
}
}
public ObdaLor.DrataRa.Plugins.Entity.CSiteConfiguration GetSiteConfiguration() {
// Unlike the entity getters in the other API classes, this one does not restore the context before
// returning the proxy.
return __Global.__Current.g_config.GetProxy();
}
}
}
