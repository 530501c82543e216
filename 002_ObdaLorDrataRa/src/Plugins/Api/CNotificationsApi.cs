/*
 * Lets a plugin put errors and messages on the current page, add or remove admin notifications,
 * and create notification entities and queries. Each AddError and AddMessage overload fills a
 * default (empty details, then expandable) and ends in a three-argument method that asserts
 * ControlThread permission before passing the text on. Admin notifications are matched by
 * description. When the owning plugin is known, that description is first rewritten by
 * ShortDescriptionForPlugin, so adding and removing with the same text from the same plugin works
 * on the same entry.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Notification,NotificationQuery")]
public class CNotificationsApi : CMarshalByRefObject {
/// <summary>
/// Index of the owning plugin. It stays -1 when the object is built with the parameterless
/// constructor.
/// </summary>
int ixPlugin;
CPlugin plugin;
internal CNotificationsApi() {
ixPlugin = -1;
plugin = null;
}
/// <summary>
/// When no plugin object is passed, it is looked up in the plugin cache by index, so plugin and
/// ixPlugin describe the same plugin. Whatever the lookup returns is stored, and a null result is
/// stored as null.
/// </summary>
internal CNotificationsApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public void AddError(string sDescription) {
AddError(sDescription, "");
}
public void AddError(string sDescription,string sDetailsHtml) {
AddError(sDescription, sDetailsHtml, true);
}
/// <summary>
/// The Assert on ControlThread stops the permission stack walk at this frame, so plugin code
/// calling in does not need that permission itself.
/// </summary>
public void AddError(string sDescription,string sDetailsHtml,bool fExpandable) {
var g_pedmin0 = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.ControlThread);
g_pedmin0.Assert();
__Global.__Current.AddPageError(sDescription, sDetailsHtml, fExpandable);
}
public void AddMessage(string sDescription) {
AddMessage(sDescription, "");
}
public void AddMessage(string sDescription,string sDetailsHtml) {
AddMessage(sDescription, sDetailsHtml, true);
}
public void AddMessage(string sDescription,string sDetailsHtml,bool fExpandable) {
var g_pedmin0 = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.ControlThread);
g_pedmin0.Assert();
__Global.__Current.AddPageNotification(sDescription, sDetailsHtml, fExpandable);
}
/// <summary>
/// Context is restored before the assert. The null check lets an instance with no known plugin pass
/// the description through unchanged.
/// </summary>
public void AddAdminNotification(string sDescription,string sDetailsHtml) {
var g_pedmin0 = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.ControlThread);
CNotification o=null;
__Global.__Current.RestoreContext();
g_pedmin0.Assert();
if (plugin != null) {
sDescription = CNotification.ShortDescriptionForPlugin(sDescription, plugin);
}
o = new CNotification();
o.AddNotification(sDescription, sDetailsHtml, "", true);
}
/// <summary>
/// Applies the same per-plugin rewrite as AddAdminNotification, so passing the text used when
/// adding matches the short description that was stored.
/// </summary>
public void RemoveAdminNotification(string sDescription) {
var g_pedmin0 = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.ControlThread);
CNotification o=null;
__Global.__Current.RestoreContext();
g_pedmin0.Assert();
if (plugin != null) {
sDescription = CNotification.ShortDescriptionForPlugin(sDescription, plugin);
}
o = new CNotification();
o.DeleteMatchingSShortDesc(sDescription);
}
/// <summary>
/// The entity is returned wrapped in a proxy, while NewNotificationQuery returns the query object
/// itself.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CNotification NewNotification() {
ObdaLor.DrataRa.Plugins.Entity.CNotification functionalReturnVariable0 = null;
__Global.__Current.RestoreContext();
functionalReturnVariable0 = CNotification.WrapWithProxy(new CNotification());
return functionalReturnVariable0;
}
public ObdaLor.DrataRa.Database.Entity.CNotificationQuery NewNotificationQuery() {
ObdaLor.DrataRa.Database.Entity.CNotificationQuery functionalReturnVariable0 = null;
__Global.__Current.RestoreContext();
functionalReturnVariable0 = new ObdaLor.DrataRa.Database.Entity.CNotificationQuery();
return functionalReturnVariable0;
}
}
}
