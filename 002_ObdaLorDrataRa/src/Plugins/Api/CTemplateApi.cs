/*
 * Lets plugins create template entities and queries, load a template by index or at an older
 * revision, and read the default template index. The revision lookup is built on GetTemplate, so
 * it inherits that method's index check and context restore.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Template,TemplateQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Template")]
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CTemplateApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CTemplateApi() {
ixPlugin = -1;
plugin = null;
}
internal CTemplateApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
/// <summary>
/// Loads the current template through GetTemplate, takes the inner entity out of its proxy, loads
/// the requested revision into that same object and wraps it again. The result is null when the
/// index is below 1, the template does not load, or LoadOldRevision fails.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CTemplate GetTemplateAtRevision(int ixTemplate,int nRevision) {
ObdaLor.DrataRa.Plugins.Entity.CTemplate proxy = GetTemplate(ixTemplate);
CTemplate template = proxy == null ? null : proxy.inner;
if (template != null && template.LoadOldRevision(nRevision)) {
return CTemplate.WrapWithProxy(template);
}
return null;
}
/// <summary>
/// Passes straight to CTemplate without restoring the context.
/// </summary>
public int GetDefaultIxTemplate() {
return CTemplate.GetDefaultIxTemplate();
}
public ObdaLor.DrataRa.Plugins.Entity.CTemplate NewTemplate() {
__Global.__Current.RestoreContext();
return CTemplate.WrapWithProxy(new CTemplate());
}
public ObdaLor.DrataRa.Database.Entity.CTemplateQuery NewTemplateQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CTemplateQuery();
}
/// <summary>
/// An index below 1 gives null at once. Otherwise the result is a proxy only if Load succeeds.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CTemplate GetTemplate(int ixTemplate) {
__Global.__Current.RestoreContext();
if (ixTemplate < 1) {
return null;
}
CTemplate template = new CTemplate();
if (template.Load(ixTemplate)) {
return CTemplate.WrapWithProxy(template);
}
return null;
}
}
}
