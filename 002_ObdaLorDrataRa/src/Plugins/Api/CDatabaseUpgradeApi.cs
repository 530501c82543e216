using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Entity;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the database within DrataRa that can *only* be accessed during a database upgrade
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CDatabaseUpgradeApi : CMarshalByRefObject
    {
        // attributes
        private int ixPlugin;
        // To avoid deadlocking on the plugin cache lock, we keep a direct reference to the plugin.  This is
        // okay since I don't think we support unloading of plugins, and if we supported removing plugins,
        // we'd want to tear down those objects.
        private CPlugin plugin;
        /// <summary>
        /// This flag is true only while Enable is running its callback. Every public member checks
        /// it first.
        /// </summary>
        private bool fEnabled = false;

        /// <summary>
        /// This constructor will enable compilation of plugins that reference this class.
        /// It essentially hides the constructor from external code.  Be aware that calling
        /// anything int his class will cause an exception because it does not have a valid
        /// plugin reference.
        /// </summary>
        internal CDatabaseUpgradeApi()
        {
            this.ixPlugin = -1;
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.plugin = null;
        }

        internal CDatabaseUpgradeApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Opens the API only for the length of fx. The reset runs in a finally block, so it
        /// happens even if fx throws.
        /// </summary>
        internal void Enable(Sub fx)
        {
            this.fEnabled = true;
            try
            {
                fx();
            }
            finally
            {
                this.fEnabled = false;
            }
        }

        private void AssertEnabled()
        {
            if (!this.fEnabled)
                throw new System.Exception("API is only enabled during database upgrade");
        }

        /// <summary>
        /// Grants unrestricted file IO and unmanaged code, which the schema changes below run
        /// under.
        /// </summary>
        private System.Security.PermissionSet DBPermissionSet()
        {
            System.Security.PermissionSet permissionSet = null;
            System.Security.PermissionSet result = null;
            permissionSet = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
            permissionSet.AddPermission(new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted));
            permissionSet.AddPermission(new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode));
            result = permissionSet;
            return result;
        }

        /// <summary>
        /// This method changes a column definition to match the declaration within the plugin
        /// </summary>
        /// <param name="sTable">The raw table name where the column is</param>
        /// <param name="sColumn">The raw table column name to modify</param>
        public bool ChangeColumnDefinition(string sTable, string sColumn)
        {
            CTable _Table = null;
            CColumn _Column = null;
            bool _ColumnChanged = false;

            // The enabled check comes first, so no validation or database work happens outside an
            // upgrade.
            this.AssertEnabled();

            CSqlValidator.AssertValidColumnName(sColumn);

            // The table is looked up among the plugin's declared tables by its raw name, so only
            // tables the plugin declares can be changed.
            _Table = this.plugin.GetTable(sTable);
            if ((_Table == null))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Table {0} not found in plugin.", new object[] { sTable }), "sTable");
            }

            _Column = _Table.GetColumn(sColumn);
            if ((_Column == null))
            {
                throw new System.ArgumentException(Wasabi.Runtime.Strings.FormatString("Column {0} not found in table {1}.", new object[] { sColumn, sTable }), "sColumn");
            }

            // The permissions are asserted only after every argument check has passed, just before
            // the schema change.
            DBPermissionSet().Assert();
            _ColumnChanged = _Column.ChangeDefinition(_Table);
            return _ColumnChanged;
        }

        /// <summary>
        /// This method drops the given column from the database, if it exists.
        /// </summary>
        /// <param name="sTable">The raw table where the column is</param>
        /// <param name="sColumn">The column to drop, if it exists</param>
        /// <returns>True if the column existed and was removed, otherwise false</returns>
        public bool DropColumn(string sTable, string sColumn)
        {
            bool _WasDropped = false;

            this.AssertEnabled();

            // The column name is validated, but the table name is passed through to the drop
            // unchecked here.
            CSqlValidator.AssertValidColumnName(sColumn);
            DBPermissionSet().Assert();
            _WasDropped = CColumn.DropColumnIfExists(sTable, sColumn);
            return _WasDropped;
        }

        /// <summary>
        /// This method drops the given index from the database, if it exists.
        /// </summary>
        /// <param name="sTable">The raw table where the index is</param>
        /// <param name="sIndex">The index to drop, if it exists</param>
        /// <returns>True if the index existed and was removed, otherwise false</returns>
        public bool DropIndex(string sTable, string sIndex)
        {
            bool _WasDropped = false;

            this.AssertEnabled();

            // The index name goes through the same validator that is used for column names.
            CSqlValidator.AssertValidColumnName(sIndex);
            DBPermissionSet().Assert();
            _WasDropped = CIndex.DropIndexIfExists(sTable, sIndex);
            return _WasDropped;
        }
    }
}
