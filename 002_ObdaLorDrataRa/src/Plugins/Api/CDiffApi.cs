using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the common algorithms used to compute diffs between strings within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CDiffApi : CMarshalByRefObject
    {
        // attributes
        private int ixPlugin;
        // To avoid deadlocking on the plugin cache lock, we keep a direct reference to the plugin.  This is
        // okay since I don't think we support unloading of plugins, and if we supported removing plugins,
        // we'd want to tear down those objects.
        private CPlugin plugin;

        /// <summary>
        /// This constructor will enable compilation of plugins that reference this class.
        /// It essentially hides the constructor from external code.  Be aware that calling
        /// anything int his class will cause an exception because it does not have a valid
        /// plugin reference.
        /// </summary>
        internal CDiffApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CDiffApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (plugin == null)
            {
                // When no plugin is passed, it is looked up once in the plugin cache and kept.
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }

            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// This method computes the diferences between the given strings.  It outputs HTML with a mix of ins, dels, and spans with classes
        /// that can be styled by the plugin page.
        /// </summary>
        /// <param name="sOld">The old string</param>
        /// <param name="sNew">The new string</param>
        /// <param name="sOldHTMLOut">Outputs the HTML markup representing the old string with the appropriate diff markings</param>
        /// <param name="sNewHTMLOut">Outputs the HTML markup representing the new string with the appropriate diff markings</param>
        public void DiffToHTML(string sOld, string sNew, ref string sOldHTMLOut, ref string sNewHTMLOut)
        {
            FileIOPermission perm = new FileIOPermission(PermissionState.Unrestricted);
            // File access is asserted for the diff call, so a plugin without that permission can
            // still use it. The assert lasts until the method returns.
            perm.Assert();
            CDiffDisplay.DiffToHTML(sOld, sNew, ref sOldHTMLOut, ref sNewHTMLOut);
        }
    }
}
