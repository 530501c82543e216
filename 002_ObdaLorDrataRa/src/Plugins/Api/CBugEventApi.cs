using System.Runtime.InteropServices;
using System.Security.Permissions;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the functionalities within DrataRa around BugEvents
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "BugEventQuery")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "BugEvent")]
    public class CBugEventApi : CMarshalByRefObject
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
        internal CBugEventApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CBugEventApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Create a new BugEvent query object.
        /// </summary>
        /// <returns>An empty BugEventQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CBugEventQuery NewBugEventQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CBugEventQuery bugEventQuery = null;
            __Global.__Current.RestoreContext();
            bugEventQuery = new ObdaLor.DrataRa.Database.Entity.CBugEventQuery();
            return bugEventQuery;
        }

        /// <summary>
        /// Return a BugEvent with the given ID, or null if it does not exist.
        /// </summary>
        /// <param name="ixBugEvent">ID of the bug event to load</param>
        /// <returns>A fully populated BugEvent object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBugEvent GetBugEvent(int ixBugEvent)
        {
            CBugEvent bugEvent = null;
            ObdaLor.DrataRa.Plugins.Entity.CBugEvent proxiedBugEvent = null;
            __Global.__Current.RestoreContext();
            // Ids below 1 give null without a load. A failed load also leaves null.
            if (ixBugEvent < 1)
            {
                proxiedBugEvent = null;
            }
            else
            {
                bugEvent = new CBugEvent();
                if (bugEvent.Load(ixBugEvent))
                {
                    // Only the proxy is returned to the plugin.
                    proxiedBugEvent = CBugEvent.WrapWithProxy(bugEvent);
                }
            }
            return proxiedBugEvent;
        }
    }
}
