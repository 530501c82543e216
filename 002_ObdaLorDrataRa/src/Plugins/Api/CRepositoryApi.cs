/*
 * Lets plugins create repository entities and queries and load a stored repository by index. Every
 * method restores the context first. Entities come back wrapped in a proxy, and queries come back
 * unwrapped.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Repository,RepositoryQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Repository")]
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
public class CRepositoryApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CRepositoryApi() {
ixPlugin = -1;
plugin = null;
}
internal CRepositoryApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
public ObdaLor.DrataRa.Plugins.Entity.CRepository NewRepository() {
__Global.__Current.RestoreContext();
return CRepository.WrapWithProxy(new CRepository());
}
public ObdaLor.DrataRa.Database.Entity.CRepositoryQuery NewRepositoryQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CRepositoryQuery();
}
/// <summary>
/// An index below 1 returns null without any load. Otherwise a fresh entity is loaded and wrapped
/// only if Load succeeds, so GetRepository(0) and an index with no stored repository both give
/// null.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CRepository GetRepository(int ixRepository) {
__Global.__Current.RestoreContext();
if (ixRepository < 1) {
return null;
}
CRepository repository = new CRepository();
if (repository.Load(ixRepository)) {
return CRepository.WrapWithProxy(repository);
}
return null;
}
}
}
