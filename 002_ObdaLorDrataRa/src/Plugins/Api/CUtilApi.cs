/*
 * Gives plugins the site's tag-splitting routine, passing the string through unchanged and
 * returning the resulting array.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CUtilApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CUtilApi() {
ixPlugin = -1;
plugin = null;
}
internal CUtilApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public string[] SplitTags(string s) {
return __Global.__Current.SplitTagsThunk(s);
}
}
}
