/*
 * Lets plugins create time-interval entities and queries and fetch a stored interval by index.
 * Each method restores the context before doing anything. Entities are returned inside a proxy and
 * queries are returned unwrapped.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "TimeInterval")]
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "TimeInterval,TimeIntervalQuery")]
public class CTimeIntervalApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CTimeIntervalApi() {
ixPlugin = -1;
plugin = null;
}
internal CTimeIntervalApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public ObdaLor.DrataRa.Plugins.Entity.CTimeInterval NewTimeInterval() {
__Global.__Current.RestoreContext();
return CTimeInterval.WrapWithProxy(new CTimeInterval());
}
public ObdaLor.DrataRa.Database.Entity.CTimeIntervalQuery NewTimeIntervalQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CTimeIntervalQuery();
}
/// <summary>
/// Rejects indexes below 1 with null before creating anything. A positive index yields a proxy only
/// when Load returns true, so an unknown index also gives null.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CTimeInterval GetTimeInterval(int ixTimeInterval) {
__Global.__Current.RestoreContext();
if (ixTimeInterval < 1) {
return null;
}
CTimeInterval interval = new CTimeInterval();
if (interval.Load(ixTimeInterval)) {
return CTimeInterval.WrapWithProxy(interval);
}
return null;
}
}
}
