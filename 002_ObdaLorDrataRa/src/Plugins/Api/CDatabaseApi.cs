using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the database within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CDatabaseApi : CMarshalByRefObject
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
        internal CDatabaseApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin, so every table check
            // below would fail.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CDatabaseApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (plugin == null)
            {
                // When no plugin is passed, it is looked up once in the plugin cache and kept, so
                // later calls avoid the cache lock.
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }

            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// This method creates a new table instance that can then be used in any query construction methods.
        /// The name must be the full name of a valid plugin table (i.e. CDatabaseApi.PluginTableName())
        /// </summary>
        /// <param name="sName">The name of the table</param>
        /// <returns>A table instance that can be used in the query construction methods</returns>
        public CTable NewTable(string sName)
        {
            CTable _NewTable = null;
            __Global.__Current.RestoreContext();
            // Only names that the plugin recognises as its own tables are accepted. A raw name
            // that has not gone through PluginTableName is rejected.
            if (!this.plugin.IsPluginTable(sName))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Plugin table names must be escaped using CDatabaseApi.PluginTableName (Table: {0})", new object[] { sName }), "sName");
            }

            _NewTable = new CTable(sName, null);
            return _NewTable;
        }

        /// <summary>
        /// This method returns a safe plugin tablename, suitable for passing in to the query construction methods
        /// </summary>
        /// <param name="sTable">The raw table name to process</param>
        /// <returns></returns>
        public string PluginTableName(string sTable)
        {
            // The name is qualified for this plugin, so a plugin refers to its own tables by a
            // short name.
            return this.plugin.PluginTableName(sTable);
        }

        /// <summary>
        /// the desired plugin table of a plugin other than the current plugin.
        /// </summary>
        /// <param name="sPluginId">identifies the plugin    </param>
        /// <param name="sTable">The raw table name to process</param>
        public string PluginTableName(string sPluginId, string sTable)
        {
            CPlugin other = null;
            string _PluginTableName = null;
            // The other plugin is found by its string id. An unknown id gives null instead of an
            // exception.
            other = __Global.__Current.PluginCache().PluginById(sPluginId);
            if ((other != null))
            {
                _PluginTableName = other.PluginTableName(sTable);
            }

            else _PluginTableName = null;
            return _PluginTableName;
        }

        /// <summary>
        /// This method returns the plugin key/value table for this plugin.
        /// </summary>
        public CPluginKeyValueTable GetKeyValueTable()
        {
            // The table is bound to this plugin's index, so a plugin reaches only its own keys.
            return new CPluginKeyValueTable(this.ixPlugin);
        }

        /// <summary>
        /// This method allows plugins to read content from the plugin key/value table
        /// </summary>
        public string GetKeyValue(string sKey)
        {
            string KeyValue = null;

            // Reads and writes are always keyed by this plugin's index together with the key.
            KeyValue = CPluginKeyValueTable.GetPluginKeyValue(this.ixPlugin, sKey);

            return KeyValue;
        }

        /// <summary>
        /// This method allows plugins to save content to the plugin key/value table
        /// </summary>
        public void SetKeyValue(string sKey, string sValue)
        {
            CPluginKeyValueTable.CommitPluginKeyValue(this.ixPlugin, sKey, sValue);
        }

        /// <summary>
        /// This method returns a new select query object to enable plugins to generate select clauses
        /// </summary>
        /// <param name="sTable">The name of the table to select from (or CTable); plugin tables must be qualified with PluginTableName (or PluginTable) in this method</param>
        public ObdaLor.DrataRa.Database.CSelectQuery NewSelectQuery(string sTable)
        {
            ObdaLor.DrataRa.Database.CSelectQuery returnvalue = null;
            // Selects may read core tables as well as plugin tables. Only tables on the
            // validator's disallowed list are refused.
            if (CSqlValidator.IsDisallowedTableName(sTable))
            {
                throw new ObdaLor.DrataRa.Exception.DrataRaException(Wasabi.Runtime.Strings.FormatString("Queries are not permitted on the \"{0}\" table because it contains sensitive information.", new object[] { sTable }));
            }
            returnvalue = new ObdaLor.DrataRa.Database.CSelectQuery(sTable, null);
            return returnvalue;
        }

        /// <summary>
        /// This method returns a new insert query object to enable plugins to generate insert clauses
        /// </summary>
        /// <param name="sTable">The name of the table to perform the insert into (or CTable); plugin tables must be qualified with PluginTableName (or PluginTable) in this method</param>
        public ObdaLor.DrataRa.Database.CInsertQuery NewInsertQuery(string sTable)
        {
            ObdaLor.DrataRa.Database.CInsertQuery returnvalue = null;
            // Writes are limited to this plugin's own tables, unlike selects. The same check
            // guards delete, insert-select and update.
            if (!this.plugin.IsPluginTable(sTable))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Insert not allowed on table \"{0}\"", new object[] { sTable }), "sTable");
            }

            returnvalue = new ObdaLor.DrataRa.Database.CInsertQuery(sTable);
            return returnvalue;
        }


        /// <summary>
        /// This method returns a new delete query object to enable plugins to generate delete clauses
        /// </summary>
        /// <param name="sTable">The name of the table to perform the delete on (or CTable); plugin tables must be qualified with PluginTableName (or PluginTable) in this method</param>
        public ObdaLor.DrataRa.Database.CDeleteQuery NewDeleteQuery(string sTable)
        {

            ObdaLor.DrataRa.Database.CDeleteQuery returnvalue = null;
            if (!this.plugin.IsPluginTable(sTable))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Delete not allowed on table \"{0}\"", new object[] { sTable }), "sTable");
            }

            returnvalue = new ObdaLor.DrataRa.Database.CDeleteQuery(sTable);
            return returnvalue;
        }

        /// <summary>
        /// Builds an insert-select whose target must be one of this plugin's own tables. The source
        /// of the select is not checked here.
        /// </summary>
        public ObdaLor.DrataRa.Database.CInsertSelectQuery NewInsertSelectQuery(string sTable)
        {
            ObdaLor.DrataRa.Database.CInsertSelectQuery returnvalue = null;
            if (!this.plugin.IsPluginTable(sTable))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Insert not allowed on table \"{0}\"", new object[] { sTable }), "sTable");
            }

            returnvalue = new ObdaLor.DrataRa.Database.CInsertSelectQuery(sTable);
            return returnvalue;
        }

        /// <summary>
        /// This method returns a new update query object to enable plugins to generate update clauses
        /// </summary>
        /// <param name="sTable">The name of the table to perform the update on (or CTable); plugin tables must be qualified with PluginTableName (or PluginTable) in this method</param>
        public ObdaLor.DrataRa.Database.CUpdateQuery NewUpdateQuery(string sTable)
        {
            ObdaLor.DrataRa.Database.CUpdateQuery returnvalue = null;
            if (!this.plugin.IsPluginTable(sTable))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Update not allowed on table \"{0}\"", new object[] { sTable }), "sTable");
            }

            returnvalue = new ObdaLor.DrataRa.Database.CUpdateQuery(sTable);
            return returnvalue;
        }
    }
}
