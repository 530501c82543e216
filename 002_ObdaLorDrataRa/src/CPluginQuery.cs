/*
 * Builds the SQL that selects Plugin rows and loads the results, either as CPlugin objects or as
 * bare ids. The constructor lets CPlugin configure the query and then sets three filter flags.
 * BuildWhereClause adds each filter that is on to the condition the base query builds. List and
 * ListIds both reach it through InternalGetCommand, so the filters apply to every load.
 */
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.Core;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Exception;
using ObdaLor.Plugins;

namespace ObdaLor.DrataRa
{
    [CodeGenerator("queryclass", "Plugin")]
    internal class CPluginQuery : CSelectQuery
    {
        internal CPluginQuery() : base("Plugin")
        {
            CPlugin plugin = null;
            // Defaults: unreadable and deleted rows are filtered out, unwritable rows are not.
            m_ExcludeUnreadable = true;
            m_ExcludeUnwritable = false;
            m_ExcludeDeleted = true;
            plugin = new CPlugin();
            plugin.FillQuery(this);
            // This runs after FillQuery, so the flag ends false even if filling set it, and
            // GetDataSet and GetScalarValue will not refuse this query.
            UsesUnsafeDrataRaTable = false;
        }

        #region Fields

        /// <summary>
        /// Plain backing values for the three filter properties; they are read only when the where
        /// clause is built, so changes made before a load take effect.
        /// </summary>
        [ConvertToProperty] private bool m_ExcludeUnreadable;
        [ConvertToProperty] private bool m_ExcludeUnwritable;
        [ConvertToProperty] private bool m_ExcludeDeleted;

        #endregion

        #region Properties

        public bool ExcludeUnreadable
        {
            get
            {
                return m_ExcludeUnreadable;
            }
            set
            {
                m_ExcludeUnreadable = value;
            }
        }

        public bool ExcludeUnwritable
        {
            get
            {
                return m_ExcludeUnwritable;
            }
            set
            {
                m_ExcludeUnwritable = value;
            }
        }

        public bool ExcludeDeleted
        {
            get
            {
                return m_ExcludeDeleted;
            }
            set
            {
                m_ExcludeDeleted = value;
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// The condition compares 1 with the integer IsAdmin converts to, so it admits every row or
        /// none; it never depends on a row's values.
        /// </summary>
        internal string GetReadableWhere()
        {
            return "1 = " + __Global.__Current.IntFromBool(__Global.__Current.IsAdmin());
        }

        /// <summary>
        /// This is the same admin test as the readable filter, so turning both filters on adds the
        /// same condition twice.
        /// </summary>
        internal string GetWritableWhere()
        {
            return "1 = " + __Global.__Current.IntFromBool(__Global.__Current.IsAdmin());
        }

        internal override string BuildWhereClause()
        {
            string sWhere = null;
            ArrayList aWhere = null;
            string sExtraWhere = null;
            string sResult = null;
            // The base condition comes first. If it is empty, the extras get " WHERE " in front;
            // otherwise they follow " AND ". Example: a base of " WHERE x = 1" with only
            // ExcludeDeleted on gives " WHERE x = 1 AND " followed by the combined extras.
            sWhere = base.BuildWhereClause();
            aWhere = new ArrayList();

            if (ExcludeUnreadable)
                aWhere.Add(GetReadableWhere());

            if (ExcludeUnwritable)
                aWhere.Add(GetWritableWhere());

            if (ExcludeDeleted)
                aWhere.Add("Plugin.fDeleted = 0");

            sExtraWhere = this.WhereClause(aWhere);

            // With no filter on, the base clause is returned unchanged.
            if (!__Global.__Current.IsNothingOrEmpty(sExtraWhere))
            {
                sWhere = (__Global.__Current.IsNothingOrEmpty(sWhere) ? " WHERE " : sWhere + " AND ") + sExtraWhere;
            }

            sResult = sWhere;
            return sResult;
        }

        public CPlugin[] List()
        {
            CCmd cmdTemp = null;
            RecordSet rs = null;
            ArrayList listPlugins = null;
            CPlugin pluginTemp = null;
            CPlugin[] aTemp = null;
            // No parts are overridden, so the full select list, joins, order, limit and offset of
            // the query all apply.
            cmdTemp = this.InternalGetCommand();
            rs = cmdTemp.Execute();

            listPlugins = new ArrayList();

            while (!rs.EOF)
            {
                pluginTemp = new CPlugin();
                // Each row gets a fresh CPlugin, so the array holds one separate object per row,
                // in query order.
                pluginTemp.Load(rs);
                listPlugins.Add(pluginTemp);
                rs.MoveNext();
            }

            __Global.__Current.CloseRS(ref rs);

            aTemp = Arrays.ArrayFromICollectionCPlugin(listPlugins);

            return aTemp;
        }

        public int[] ListIds()
        {
            CCmd cmdTemp = null;
            RecordSet rs = null;
            ArrayList listIds = null;
            int[] aTemp = null;
            // Only the select part is replaced, and the alias ix is what the loop reads. The where
            // clause with its filters, the joins, the order and the limits are still built as
            // usual.
            cmdTemp = this.InternalGetCommand(" SELECT Plugin.ixPlugin AS ix ");
            rs = cmdTemp.Execute();

            listIds = new ArrayList();

            while (!rs.EOF)
            {
                listIds.Add(rs["ix"].Value);
                rs.MoveNext();
            }

            __Global.__Current.CloseRS(ref rs);

            aTemp = Arrays.ArrayFromICollectionInt32(listIds);

            return aTemp;
        }
        #endregion
    }
}
