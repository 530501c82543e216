/*
 * Holds a table's body rows in order; TableBody in CEditableTable walks them to write the tbody,
 * and GetRow finds a row by its id.
 */
namespace ObdaLor.DrataRa.UI.EditableTable
{
    using System.Collections;
    using Wasabi.Runtime;

    public class CEditableTableBody
    {
        [ConvertToProperty]
        private IList m_listRows;

        public CEditableTableBody()
        {
            m_listRows = new ArrayList();
        }

        protected IList listRows
        {
            get
            {
                return this.m_listRows;
            }
            set
            {
                this.m_listRows = value;
            }
        }

        /// <summary>
        /// Returns the live list, so rows added through it also show up in rendering.
        /// </summary>
        public IList Rows
        {
            get
            {
                return this.listRows;
            }
        }

        public void AddRow(CEditableTableRow row)
        {
            this.listRows.Add(row);
        }

        /// <summary>
        /// Linear scan that returns the first row whose id equals sRowId, or null if none match; a
        /// null sRowId matches a row with a null id.
        /// </summary>
        public CEditableTableRow GetRow(string sRowId)
        {
            CEditableTableRow row = null;
            IEnumerator iterRow = null;
            CEditableTableRow result = null;
            result = null;
            iterRow = this.Rows.GetEnumerator();
            while (iterRow.MoveNext())
            {
                row = (CEditableTableRow)iterRow.Current;
                if (row.sRowId == sRowId)
                {
                    result = row;
                    break;
                }
            }
            return result;
        }
    }
}
