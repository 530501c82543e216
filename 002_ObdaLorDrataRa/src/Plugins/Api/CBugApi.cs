using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin bugs within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Bug,BugQuery")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Bug")]
    public class CBugApi : CMarshalByRefObject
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
        internal CBugApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CBugApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Returns the comma-delimited list of bug ids that the user is looking at
        /// </summary>
        /// <returns></returns>
        public string GetBugList()
        {
            return __Global.__Current.sBugs;
        }

        /// <summary>
        /// This method returns the bug id of the current bug if the current list of bugs consists of only a single bug.
        /// If there are zero or more than 1 bugs, it will return -1 to indicate that there is no current bug,
        /// </summary>
        /// <returns></returns>
        public int CurrentBug()
        {
            int _CurrentBug = 0;
            // A current bug exists only when the list holds exactly one bug. Then the whole list
            // string is that one id, for example "42" becomes 42.
            if (__Global.__Current.BugCount(__Global.__Current.sBugs) == 1)
            {
                _CurrentBug = Wasabi.Runtime.Conversion.CLng(__Global.__Current.sBugs);
            }

            else _CurrentBug = -1;
            return _CurrentBug;
        }

        /// <summary>
        /// This method searches bugs using the given search string and returns an array of matching bugs
        /// </summary>
        /// <param name="sQuery">The search query to use</param>
        /// <returns>A Collection of matching bugs</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug[] SearchBugs(string sQuery)
        {
            // -1 means no limit on the number of results.
            return this.SearchBugs(sQuery, -1);
        }

        /// <summary>
        /// This method searches bugs using the given search string and returns an array of matching bugs
        /// </summary>
        /// <param name="sQuery">The search query to use</param>
        /// <param name="nMax">The maximum number of bugs to return, pass -1 to return no limit</param>
        /// <returns>A Collection of matching bugs</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug[] SearchBugs(string sQuery, int nMax)
        {
            // The raw search results are wrapped in proxies before they are returned to the
            // plugin.
            return CBug.WrapWithProxyArray(CBugEnumerator.EnumerateSearch(sQuery, nMax, null));
        }

        /// <summary>
        /// This method filters bugs using the given filter and returns an array of matching bugs
        /// </summary>
        /// <param name="filter">The filter to use</param>
        /// <returns>A Collection of matching bugs</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug[] FilterBugs(ObdaLor.DrataRa.Plugins.Entity.CFilter filter)
        {
            // -1 means no limit on the number of results.
            return this.FilterBugs(filter, -1);
        }

        /// <summary>
        /// This method filters bugs using the given filter and returns an array of matching bugs
        /// </summary>
        /// <param name="filter">The filter to use</param>
        /// <param name="nMax">The maximum number of bugs to return, pass -1 to return no limit</param>
        /// <returns>A Collection of matching bugs</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug[] FilterBugs(ObdaLor.DrataRa.Plugins.Entity.CFilter filter, int nMax)
        {
            // The plugin-facing filter is unwrapped to its inner filter for the enumerator. A null
            // filter fails here.
            return CBug.WrapWithProxyArray(CBugEnumerator.EnumerateFilter(filter.inner, nMax, null));
        }

        /// <summary>
        /// This method marks the bug as changed if appropriate.
        /// Only call this if you are changing a database value, just changing the in memory object will not mark the bug as changed.
        /// </summary>
        /// <param name="ixBug">The bug to mark as changed</param>
        public void MarkAsChanged(int ixBug)
        {
            CCmd cmd = null;
            // The bug is marked for the full-text indexer first. Then its BugView row is flagged
            // so the bug shows as changed.
            CFullTextIndexer.MarkAsChanged(ixBug, null);
            // The id is bound as a parameter, not built into the SQL text.
            cmd = __Global.__Current.GetCmd("UPDATE BugView SET ixBugEvent = 1 WHERE ixBug = ?", "I");
            cmd.SetParam(1, ixBug);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Generate a new (empty) Bug object.
        /// </summary>
        /// <returns>An empty Bug object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug NewBug()
        {
            ObdaLor.DrataRa.Plugins.Entity.CBug bug = null;
            __Global.__Current.RestoreContext();
            bug = CBug.WrapWithProxy(new CBug());
            return bug;
        }

        /// <summary>
        /// Create a new Bug query object.
        /// </summary>
        /// <returns>An empty BugQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CBugQuery NewBugQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CBugQuery bugQuery = null;
            __Global.__Current.RestoreContext();
            bugQuery = new ObdaLor.DrataRa.Database.Entity.CBugQuery();
            return bugQuery;
        }

        /// <summary>
        /// Return a Bug with the given ID, or null if it does not exist.
        /// </summary>
        /// <param name="ixBug">ID of the bug to load</param>
        /// <returns>A fully populated Bug object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CBug GetBug(int ixBug)
        {
            CBug bug = null;
            ObdaLor.DrataRa.Plugins.Entity.CBug proxiedBug = null;
            __Global.__Current.RestoreContext();
            // Ids below 1 give null without a load.
            if (ixBug < 1)
            {
                proxiedBug = null;
            }
            else
            {
                bug = new CBug();
                // This loader takes the id as a string, unlike the other entity loaders.
                if (bug.Load(Convert.ToString(ixBug)))
                {
                    proxiedBug = CBug.WrapWithProxy(bug);
                }
            }
            return proxiedBug;
        }

    }
}
