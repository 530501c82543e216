/*
 * Builds site and plugin URLs for plugins and lets them make outbound HTTP requests. Each
 * plugin-URL method has two forms. One uses this instance's ixPlugin. The other resolves a plugin
 * id through the plugin cache and returns null when no plugin matches. MakeRequest tags every
 * request with a requester string made from the site prefix and the plugin index, and logs it
 * before sending.
 */
using System;
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CUrlApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CUrlApi() {
ixPlugin = -1;
plugin = null;
}
internal CUrlApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
/// <summary>
/// Makes sure the prefix ends with exactly one added slash. A prefix that already ends in "/" is
/// returned as is, so the slash is never doubled.
/// </summary>
public string BaseUrl() {
string sPrefix = __Global.__Current.GetURLPrefix();
if (!__Global.__Current.EndsWith(sPrefix, "/")) {
sPrefix += "/";
}
return sPrefix;
}
public string PluginPageUrl() {
return Url.PluginPageUrl(ixPlugin);
}
/// <summary>
/// An unknown id gives null rather than a URL. A found plugin uses its own ixPlugin, not this
/// instance's.
/// </summary>
public string PluginPageUrl(string sPluginId) {
CPlugin target = __Global.__Current.PluginCache().PluginById(sPluginId);
return target != null ? Url.PluginPageUrl(target.ixPlugin) : null;
}
public string PluginRawPageUrl() {
return Url.PluginRawPageUrl(ixPlugin);
}
public string PluginRawPageUrl(string sPluginId) {
CPlugin target = __Global.__Current.PluginCache().PluginById(sPluginId);
return target != null ? Url.PluginRawPageUrl(target.ixPlugin) : null;
}
public string PluginBinaryPageUrl() {
return Url.PluginBinaryPageUrl(ixPlugin);
}
public string PluginBinaryPageUrl(string sPluginId) {
CPlugin target = __Global.__Current.PluginCache().PluginById(sPluginId);
return target != null ? Url.PluginBinaryPageUrl(target.ixPlugin) : null;
}
public string PluginConfigPageUrl() {
return Url.PluginConfigPageUrl(ixPlugin);
}
public string PluginConfigPageUrl(string sPluginId) {
CPlugin target = __Global.__Current.PluginCache().PluginById(sPluginId);
return target != null ? Url.PluginConfigPageUrl(target.ixPlugin) : null;
}
public string PluginStaticFileUrl(string sFile) {
return Url.PluginStaticFileUrl(ixPlugin, sFile);
}
public string PluginStaticFileUrl(string sPluginId,string sFile) {
CPlugin target = __Global.__Current.PluginCache().PluginById(sPluginId);
return target != null ? Url.PluginStaticFileUrl(target.ixPlugin, sFile) : null;
}
/// <summary>
/// Defaults the method by passing null, which the overload below turns into "GET".
/// </summary>
public System.Net.HttpWebResponse MakeRequest(string sUrl) {
return MakeRequest(sUrl, null);
}
public System.Net.HttpWebResponse MakeRequest(string sUrl,
[System.Runtime.InteropServices.Optional]string sMethod) {
if (null == sMethod) {
sMethod = "GET";
}
// The permission set starts empty and gets only unrestricted DNS and Web permissions. Asserting it
// lets the lookup and request go ahead even when the calling plugin code lacks those permissions.
var permissions = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
permissions.AddPermission(new System.Net.DnsPermission(System.Security.Permissions.PermissionState.Unrestricted));
permissions.AddPermission(new System.Net.WebPermission(System.Security.Permissions.PermissionState.Unrestricted));
permissions.Assert();
// For example, with ixPlugin 7 the requester is the URL prefix followed by "7". An instance built
// without an index uses "-1".
string sRequester = __Global.__Current.GetURLPrefix() + ixPlugin;
__Global.__Current.Logit("Plugin web request: " + sRequester + " to " + sUrl);
var helper = new ObdaLor.Utilities.UrlHelper(sUrl, sRequester);
return helper.MakeRequest(sMethod);
}
}
}
