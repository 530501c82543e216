using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to authentication functionalities within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CAuthenticationApi : CMarshalByRefObject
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
        internal CAuthenticationApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CAuthenticationApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Creates a login token that can be used to identify requests in this same user's session
        /// </summary>
        /// <returns>The new token if successful, or a null string if there is no authenticated user present</returns>
        public string CreateLogOnToken()
        {
            string returnvalue = null;

            // The token ties together the current person and this plugin's index, so it is scoped
            // to the plugin that made it.
            returnvalue = __Global.__Current.CreatePluginToken(__Global.__Current.GetPersonID(), this.ixPlugin);
            return returnvalue;
        }

        /// <summary>
        /// Destroys the given login token, providing a signoff capability to remote clients
        /// </summary>
        /// <param name="sToken">The token to invalidate.</param>
        public void DestroyLogOnToken(string sToken)
        {
            // The token is passed through as given; this method does no checking of its own.
            __Global.__Current.DestroyPluginToken(sToken);
        }
    }
}
