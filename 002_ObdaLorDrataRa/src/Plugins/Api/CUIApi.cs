/*
 * Offers plugins page-rendering helpers: wrapping HTML in the site or wiki chrome, getting the
 * next tab index for an area, building accordion boxes, and turning plain text into links.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CUIApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CUIApi() {
ixPlugin = -1;
plugin = null;
}
internal CUIApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
/// <summary>
/// Asserts ControlThread, then hands Chrome's WrapWithChrome and the HTML to Response.PictureOf and
/// returns its string result.
/// </summary>
public string WrapWithChrome(string sHtml) {
var permission = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.ControlThread);
permission.Assert();
return __Global.__Current.Response.PictureOf<string>(new Wasabi.Runtime.Functional.Sub<string>(__Global.__Current.Chrome().WrapWithChrome), sHtml);
}
/// <summary>
/// Follows the same route as WrapWithChrome but uses the wiki chrome, and asserts no permission
/// first.
/// </summary>
public string WrapWithWikiChrome(string sHtml) {
return __Global.__Current.Response.PictureOf<string>(new Wasabi.Runtime.Functional.Sub<string>(__Global.__Current.Chrome().WrapWithWikiChrome), sHtml);
}
public int NextTabIndex(ObdaLor.DrataRa.UI.TabIndexArea nArea) {
return __Global.__Current.GetIxTabIndex(nArea);
}
public ObdaLor.DrataRa.UI.CAccordionBox NewAccordionBox(string sHtmlTitle,string sHtmlContents,bool fHide) {
return new ObdaLor.DrataRa.UI.CAccordionBox(sHtmlTitle, sHtmlContents, fHide);
}
public string AddDrataRaLinksToText(string sText) {
return __Global.__Current.TranslateTextIntoLinks(sText, 0);
}
}
}
