/*
 * A row of cells used as the header, footer or a body row; the AddCell methods create each cell,
 * append it and return it so callers can set more properties.
 */
namespace ObdaLor.DrataRa.UI.EditableTable
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;

    public class CEditableTableRow
    {
        public const string CSS_DISABLED = "disabled";

        /// <summary>
        /// Cells keep insertion order, which is the order they are rendered in.
        /// </summary>
        private ArrayList listCells = new ArrayList();

        /// <summary>
        /// Null for header and footer rows; body rows need it for their rendered id and for
        /// CEditableTableBody.GetRow.
        /// </summary>
        [ConvertToProperty]
        private string m_sRowId;

        [ConvertToProperty]
        private string m_sCssClass = "";

        public CEditableTableRow() : this(null)
        {
        }

        public CEditableTableRow([Optional] string sRowId)
        {
            this.sRowId = sRowId;
        }

        public string sRowId
        {
            get
            {
                return this.m_sRowId;
            }
            set
            {
                this.m_sRowId = value;
            }
        }

        public string sCssClass
        {
            get
            {
                return this.m_sCssClass;
            }
            set
            {
                this.m_sCssClass = value;
            }
        }

        public IList Cells
        {
            get
            {
                return this.listCells;
            }
        }

        public CEditableTableCell AddCell(string sHtml)
        {
            return this.AddCell(sHtml, null);
        }

        /// <summary>
        /// A null class is treated as empty, and only a non-empty class is assigned, so the cell
        /// otherwise keeps its own default of "". The cell always gets a colspan of 1.
        /// </summary>
        public CEditableTableCell AddCell(string sHtml, [Optional] string sCssClass)
        {
            CEditableTableCell result = null;
            CEditableTableCell result2 = null;
            if (null == sCssClass)
            {
                sCssClass = "";
            }
            result = this.NewCell(sHtml, 1);
            if (!(sCssClass == ""))
            {
                result.sCssClass = sCssClass;
            }
            this.listCells.Add(result);
            result2 = result;
            return result2;
        }

        /// <summary>
        /// Sets no CSS class, and the colspan is passed on unchecked; only values above 1 change
        /// the rendered output.
        /// </summary>
        public CEditableTableCell AddCellWithColspan(string sHtml, int iColspan)
        {
            CEditableTableCell result = null;
            CEditableTableCell result2 = null;
            result = this.NewCell(sHtml, iColspan);
            this.listCells.Add(result);
            result2 = result;
            return result2;
        }

        /// <summary>
        /// Shared by both add methods; it builds the cell but leaves adding it to the row to the
        /// caller.
        /// </summary>
        private CEditableTableCell NewCell(string sHtml, int iColspan)
        {
            CEditableTableCell cell = default(CEditableTableCell);
            CEditableTableCell result = null;
            cell = new CEditableTableCell();
            cell.sHtml = sHtml;
            cell.iColspan = iColspan;
            result = cell;
            return result;
        }
    }
}
