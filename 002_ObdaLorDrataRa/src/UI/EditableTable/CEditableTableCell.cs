/*
 * Holds one cell's content and layout; TableCell in CEditableTable writes them as th or td
 * attributes and content.
 */
namespace ObdaLor.DrataRa.UI.EditableTable
{
    using Wasabi.Runtime;

    public class CEditableTableCell
    {
        public const string CSS_MORE_RESULTS = "more-results";

        [ConvertToProperty]
        private string m_sHtml;

        /// <summary>
        /// Defaults to 1, the value at which TableCell writes no colspan attribute.
        /// </summary>
        [ConvertToProperty]
        private int m_iColspan = 1;

        /// <summary>
        /// An empty class, like a null one, means no class attribute is written.
        /// </summary>
        [ConvertToProperty]
        private string m_sCssClass = "";

        /// <summary>
        /// The width is written into a style attribute as "width: " plus this value, and null means
        /// no style.
        /// </summary>
        [ConvertToProperty]
        private string m_sWidth;

        public string sHtml
        {
            get
            {
                return this.m_sHtml;
            }
            set
            {
                this.m_sHtml = value;
            }
        }

        public int iColspan
        {
            get
            {
                return this.m_iColspan;
            }
            set
            {
                this.m_iColspan = value;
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

        public string sWidth
        {
            get
            {
                return this.m_sWidth;
            }
            set
            {
                this.m_sWidth = value;
            }
        }
    }
}
