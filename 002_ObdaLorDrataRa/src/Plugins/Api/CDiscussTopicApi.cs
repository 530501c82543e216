using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin topics within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "DiscussTopic")]
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "DiscussTopic,DiscussTopicQuery")]
    public class CDiscussTopicApi : CMarshalByRefObject
    {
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
        internal CDiscussTopicApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CDiscussTopicApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Returns the id of the discussion topic the user is looking at, or -1 if there is none
        /// </summary>
        /// <returns></returns>
        public int CurrentDiscussTopic()
        {
            int _DiscussTopic = 0;
            // Zero and negative topic ids are both reported as -1.
            if (__Global.__Current.ixDiscussTopic > 0)
            {
                _DiscussTopic = __Global.__Current.ixDiscussTopic;
            }
            else _DiscussTopic = -1;
            return _DiscussTopic;
        }

        /// <summary>
        /// Generate a new (empty) DiscussTopic object.
        /// </summary>
        /// <returns>An empty DiscussTopic object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic NewDiscussTopic()
        {
            ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic discussTopic = null;
            __Global.__Current.RestoreContext();
            discussTopic = CDiscussTopic.WrapWithProxy(new CDiscussTopic());
            return discussTopic;
        }

        /// <summary>
        /// Create a new DiscussTopic query object.
        /// </summary>
        /// <returns>An empty DiscussTopicQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CDiscussTopicQuery NewDiscussTopicQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CDiscussTopicQuery discussTopicQuery = null;
            __Global.__Current.RestoreContext();
            discussTopicQuery = new ObdaLor.DrataRa.Database.Entity.CDiscussTopicQuery();
            return discussTopicQuery;

        }

        /// <summary>
        /// Return a DiscussTopic with the given ID, or null if it does not exist.
        /// </summary>
        /// <param name="ixDiscussTopic">ID of the discussion topic to load</param>
        /// <returns>A fully populated DiscussTopic object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic GetDiscussTopic(int ixDiscussTopic)
        {
            CDiscussTopic discussTopic = null;
            ObdaLor.DrataRa.Plugins.Entity.CDiscussTopic proxiedDiscussTopic = null;
            __Global.__Current.RestoreContext();
            // Ids below 1 give null without a load. A topic that is not found also gives null.
            if (ixDiscussTopic < 1)
            {
                proxiedDiscussTopic = null;
            }
            else
            {
                discussTopic = new CDiscussTopic();
                if (discussTopic.Load(ixDiscussTopic))
                {
                    proxiedDiscussTopic = CDiscussTopic.WrapWithProxy(discussTopic);
                }
            }
            return proxiedDiscussTopic;
        }

    }
}
