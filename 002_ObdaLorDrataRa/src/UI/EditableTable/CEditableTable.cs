/*
 * Builds the HTML and XML for an editable table: header, body and footer rows of cells, plus the
 * dialog templates and inline forms attached to it by id. RenderHtml emits the full page fragment,
 * and RenderXml re-emits only the table markup and its attached data. Each [Picture] method writes
 * straight to the response, and its Render counterpart hands it to Response.PictureOf, whose
 * string result is appended or returned. The static helpers build links, onclick scripts and
 * dialog buttons that call EditableTableManager with the table id. Those ids must match the id
 * given to the constructor.
 */
namespace ObdaLor.DrataRa.UI.EditableTable
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Text;
    using ObdaLor.Core;
    using ObdaLor.DrataRa.UI.Dialog;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;
    using Wasabi.Runtime.Functional;

    public class CEditableTable
    {
        private string m_sId;

        [ConvertToProperty]
        private string m_sWidth;

        /// <summary>
        /// Dialog templates keyed by dialog id. Hashtable enumeration order is not insertion order,
        /// so the script and XML output can list templates in any order.
        /// </summary>
        private IDictionary dictTemplates = new Hashtable();

        /// <summary>
        /// Inline form HTML keyed by form id, held as plain strings and emitted in Hashtable
        /// enumeration order.
        /// </summary>
        private IDictionary dictInlineForms = new Hashtable();

        /// <summary>
        /// Header and footer rows have a null row id, since their ids are never written out; only
        /// body rows get an id attribute.
        /// </summary>
        private CEditableTableRow rowHeader = new CEditableTableRow(null);

        private CEditableTableBody bodyRows = new CEditableTableBody();

        private CEditableTableRow rowFooter = new CEditableTableRow(null);

        public CEditableTable(string sId)
        {
            this.sId = sId;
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

        public string sId
        {
            get
            {
                return this.m_sId;
            }
            set
            {
                this.m_sId = value;
            }
        }

        public CEditableTableRow Header
        {
            get
            {
                return this.rowHeader;
            }
        }

        public CEditableTableBody Body
        {
            get
            {
                return this.bodyRows;
            }
        }

        public CEditableTableRow Footer
        {
            get
            {
                return this.rowFooter;
            }
        }

        public IDictionary DialogTemplateCollection
        {
            get
            {
                return this.dictTemplates;
            }
        }

        /// <summary>
        /// Client callback name is the table id plus a fixed suffix, e.g. id "orders" gives
        /// "ordersResultCallback".
        /// </summary>
        public string RefreshJsCallBackName
        {
            get
            {
                return this.sId + "ResultCallback";
            }
        }

        /// <summary>
        /// Assigning by key means a second template with the same dialog id replaces the first.
        /// </summary>
        public void AddDialogTemplate(string sDialogId, CDialogTemplate dlgTemplate)
        {
            this.dictTemplates[sDialogId] = dlgTemplate;
        }

        /// <summary>
        /// As with templates, a repeated form id overwrites the earlier HTML.
        /// </summary>
        public void AddInlineForm(string sInlineFormId, string sHtml)
        {
            this.dictInlineForms[sInlineFormId] = sHtml;
        }

        /// <summary>
        /// Full output in four parts: the wrapped table, an empty dialog pane, then a script that
        /// registers the dialog templates and a script that registers the inline forms. Either
        /// script is left out when its dictionary is empty.
        /// </summary>
        public virtual string RenderHtml()
        {
            StringBuilder sb = default(StringBuilder);
            string result = null;
            sb = new StringBuilder();
            sb.Append(this.RenderTableWithContainer());
            sb.Append(this.RenderDialogPane());
            sb.Append(this.RenderDialogData());
            sb.Append(this.RenderInlineFormData());
            result = sb.ToString();
            return result;
        }

        /// <summary>
        /// Opens the table pane with the table id and writes an empty editable pane inside it, so
        /// the pane's content comes from the client later.
        /// </summary>
        internal virtual string RenderDialogPane()
        {
            StringBuilder sb = null;
            string result = null;
            sb = new StringBuilder();
            sb.Append(__Global.__Current.Response.PictureOf<string>(new Sub<string>(__Global.__Current.EditableTablePaneBegin), this.sId));
            sb.Append(__Global.__Current.Response.PictureOf(new Sub(__Global.__Current.EditablePaneBegin)));
            sb.Append(__Global.__Current.Response.PictureOf(new Sub(__Global.__Current.PaneEnd)));
            sb.Append(__Global.__Current.Response.PictureOf(new Sub(__Global.__Current.EditableTablePaneEnd)));
            result = sb.ToString();
            return result;
        }

        /// <summary>
        /// Wraps the bare table in a container tagged with the table id; RenderXml uses RenderTable
        /// alone and skips this wrapper.
        /// </summary>
        internal virtual string RenderTableWithContainer()
        {
            StringBuilder sb = null;
            string result = null;
            sb = new StringBuilder();
            sb.Append(__Global.__Current.Response.PictureOf<string>(new Sub<string>(__Global.__Current.EditableTableContainerBegin), this.sId));
            sb.Append(this.RenderTable());
            sb.Append(__Global.__Current.Response.PictureOf(new Sub(__Global.__Current.EditableTableContainerEnd)));
            result = sb.ToString();
            return result;
        }

        /// <summary>
        /// The section order fixed here gives the table's start tag, thead, tbody, tfoot and end
        /// tag.
        /// </summary>
        internal virtual string RenderTable()
        {
            StringBuilder sb = default(StringBuilder);
            string result = null;
            sb = new StringBuilder();
            sb.Append(this.RenderTableStart());
            sb.Append(this.RenderTableHeader());
            sb.Append(this.RenderTableBody());
            sb.Append(this.RenderTableFooter());
            sb.Append(this.RenderTableEnd());
            result = sb.ToString();
            return result;
        }

        /// <summary>
        /// The start tag gets the table id and the optional width; a null sWidth is passed through
        /// as is.
        /// </summary>
        protected virtual string RenderTableStart()
        {
            return __Global.__Current.Response.PictureOf<string, object>(new Sub<string, object>(__Global.__Current.EditableTableBodyBegin), this.sId, this.sWidth);
        }

        protected virtual string RenderTableEnd()
        {
            return __Global.__Current.Response.PictureOf(new Sub(__Global.__Current.EditableTableBodyEnd));
        }

        protected virtual string RenderTableHeader()
        {
            return __Global.__Current.Response.PictureOf(new Sub(this.TableHeader));
        }

        /// <summary>
        /// Writes a thead only when the header row has cells, using th cells; with no header cells
        /// nothing is written.
        /// </summary>
        [Picture]
        internal virtual void TableHeader()
        {
            ICollection cellList = null;
            CEditableTableCell cell = default(CEditableTableCell);
            IEnumerator enumCell = null;
            cellList = this.Header.Cells;
            if (cellList.Count > 0)
            {
                __Global.__Current.Response.Write("<thead>");
                __Global.__Current.Response.Write("<tr>");
                enumCell = this.Header.Cells.GetEnumerator();
                while (enumCell.MoveNext())
                {
                    cell = (CEditableTableCell)enumCell.Current;
                    __Global.__Current.Response.Write(this.RenderTableCell("th", cell));
                }
                __Global.__Current.Response.Write("</tr>");
                __Global.__Current.Response.Write("</thead>");
            }
        }

        protected virtual string RenderTableBody()
        {
            return __Global.__Current.Response.PictureOf(new Sub(this.TableBody));
        }

        /// <summary>
        /// The tbody is always written; rows get a zebra class and an id built from the table id
        /// and row id, and cells are written as td.
        /// </summary>
        [Picture]
        internal virtual void TableBody()
        {
            ICollection rowList = null;
            CEditableTableRow row = default(CEditableTableRow);
            IEnumerator enumRow = null;
            CEditableTableCell cell = default(CEditableTableCell);
            IEnumerator enumCell = null;
            __Global.__Current.Response.Write("<tbody>");
            // The shared stripe value is reset before any row is written, so each body rendering
            // starts from the same stripe state.
            __Global.__Current.g_ZebraStripe = 0;
            rowList = this.Body.Rows;
            if (rowList.Count > 0)
            {
                enumRow = this.Body.Rows.GetEnumerator();
                while (enumRow.MoveNext())
                {
                    row = (CEditableTableRow)enumRow.Current;
                    __Global.__Current.Response.Write("<tr ");
                    __Global.__Current.Response.Write(__Global.__Current.ZebraClass(row.sCssClass));
                    __Global.__Current.Response.Write(" ");
                    __Global.__Current.Response.Write(__Global.__Current.EditableRowId(this.sId, row.sRowId));
                    __Global.__Current.Response.Write(">");
                    enumCell = row.Cells.GetEnumerator();
                    while (enumCell.MoveNext())
                    {
                        cell = (CEditableTableCell)enumCell.Current;
                        __Global.__Current.Response.Write(this.RenderTableCell("td", cell));
                    }
                    __Global.__Current.Response.Write("</tr>");
                }
            }
            else
            {
                // With no body rows, one "no results" row spans as many columns as the header has
                // cells, e.g. 4 header cells give colspan="4". The header cells' own colspans are
                // not added, and an empty header gives colspan="0".
                rowList = this.Header.Cells;
                __Global.__Current.Response.Write("<tr><td colspan=\"" + rowList.Count + "\" align=\"center\" class=\"noresults\">" + __Global.__Current.FB_NONE + "</td></tr>");
            }
            __Global.__Current.Response.Write("</tbody>");
        }

        protected virtual string RenderTableFooter()
        {
            return __Global.__Current.Response.PictureOf(new Sub(this.TableFooter));
        }

        /// <summary>
        /// Same shape as the header, but written as a tfoot, and only when the footer row has
        /// cells.
        /// </summary>
        [Picture]
        internal virtual void TableFooter()
        {
            ICollection colList = null;
            CEditableTableCell cell = default(CEditableTableCell);
            IEnumerator enumCell = null;

            //Render the footer row.
            colList = this.Footer.Cells;
            if (colList.Count > 0)
            {
                __Global.__Current.Response.Write("<tfoot>");
                __Global.__Current.Response.Write("<tr>");
                enumCell = this.Footer.Cells.GetEnumerator();
                while (enumCell.MoveNext())
                {
                    cell = (CEditableTableCell)enumCell.Current;
                    __Global.__Current.Response.Write(this.RenderTableCell("th", cell));
                }
                __Global.__Current.Response.Write("</tr>");
                __Global.__Current.Response.Write("</tfoot>");
            }
        }

        protected virtual string RenderTableCell(string sTag, CEditableTableCell cell)
        {
            return __Global.__Current.Response.PictureOf<string, CEditableTableCell>(new Sub<string, CEditableTableCell>(this.TableCell), sTag, cell);
        }

        /// <summary>
        /// Writes one cell with the given tag ("th" or "td"); colspan, class and style attributes
        /// appear only when they have a value, and the blank slots leave extra spaces.
        /// </summary>
        [Picture]
        internal virtual void TableCell(string sTag, CEditableTableCell cell)
        {
            string sColspan = null;
            string sStyle = null;
            // Only a colspan above 1 is written: 3 gives colspan="3", while 1, 0 or a negative
            // value give nothing.
            sColspan = __Global.__Current.sIif(cell.iColspan > 1, Strings.FormatString("colspan=\"{0}\"", cell.iColspan), "");
            // A width of "120px" becomes the style "width: 120px"; no semicolon is added.
            sStyle = __Global.__Current.sIif(!__Global.__Current.IsNothingOrEmpty(cell.sWidth), "width: " + cell.sWidth, "");
            __Global.__Current.Response.Write("\r\n\t\t<");
            __Global.__Current.Response.Write(sTag);
            __Global.__Current.Response.Write(" ");
            __Global.__Current.Response.Write(sColspan);
            __Global.__Current.Response.Write(" ");
            __Global.__Current.Response.Write(__Global.__Current.AttrIfNotBlank("class", cell.sCssClass));
            __Global.__Current.Response.Write(" ");
            __Global.__Current.Response.Write(__Global.__Current.AttrIfNotBlank("style", sStyle));
            __Global.__Current.Response.Write(">\r\n\t\t\t");
            // A null or empty cell still gets a non-breaking space as its content. sHtml is
            // written raw, so it must already be valid HTML.
            __Global.__Current.Response.Write(__Global.__Current.sIif(!__Global.__Current.IsNothingOrEmpty(cell.sHtml), cell.sHtml, "&nbsp;"));
            __Global.__Current.Response.Write("\r\n\t\t</");
            __Global.__Current.Response.Write(sTag);
            __Global.__Current.Response.Write(">\r\n\t\t");
        }

        internal string RenderDialogData()
        {
            return __Global.__Current.Response.PictureOf(new Sub(this.DialogData));
        }

        /// <summary>
        /// Writes one script block with a setDialogTemplate call per template; each call passes the
        /// table id, the dialog id and the template's serialized form.
        /// </summary>
        [Picture]
        internal virtual void DialogData()
        {
            string sId = null;
            IEnumerator enumDialogTemplateIds = null;
            CDialogTemplate dlgTemplate = default(CDialogTemplate);
            // When there are no templates, no script tag is written at all.
            if (this.dictTemplates.Count > 0)
            {
                __Global.__Current.Response.Write("<script type=\"text/javascript\">");
                enumDialogTemplateIds = this.dictTemplates.Keys.GetEnumerator();
                while (enumDialogTemplateIds.MoveNext())
                {
                    sId = (string)enumDialogTemplateIds.Current;
                    dlgTemplate = (CDialogTemplate)this.dictTemplates[sId];
                    __Global.__Current.Response.Write("\r\n\t\t\t\t\tEditableTableManager.setDialogTemplate('");
                    __Global.__Current.Response.Write(this.sId);
                    __Global.__Current.Response.Write("', '");
                    __Global.__Current.Response.Write(sId);
                    __Global.__Current.Response.Write("', ");
                    __Global.__Current.Response.Write(__Global.__Current.Response.PictureOf(new Sub(dlgTemplate.Serialize)));
                    __Global.__Current.Response.Write(")\r\n\t\t\t\t\t");
                }
                __Global.__Current.Response.Write("</script>");
            }
        }

        internal string RenderInlineFormData()
        {
            return __Global.__Current.Response.PictureOf(new Sub(this.InlineFormData));
        }

        /// <summary>
        /// Registers each inline form with the client by table id and form id, and passes the
        /// form's HTML as a single-quoted JavaScript string.
        /// </summary>
        [Picture]
        internal virtual void InlineFormData()
        {
            string sId = null;
            IEnumerator enumInlineFormIds = null;
            if (this.dictInlineForms.Count > 0)
            {
                __Global.__Current.Response.Write("<script type=\"text/javascript\">");
                enumInlineFormIds = this.dictInlineForms.Keys.GetEnumerator();
                while (enumInlineFormIds.MoveNext())
                {
                    sId = (string)enumInlineFormIds.Current;
                    __Global.__Current.Response.Write("EditableTableManager.setInlineForm('");
                    __Global.__Current.Response.Write(this.sId);
                    __Global.__Current.Response.Write("', '");
                    __Global.__Current.Response.Write(sId);
                    __Global.__Current.Response.Write("', '");
                    // The stored HTML is converted to a string and JS-string-encoded, so quotes
                    // and line breaks in it cannot end the single-quoted literal.
                    __Global.__Current.Response.Write(JavaScript.JsStringEncode(Conversion.CStr(this.dictInlineForms[sId])));
                    __Global.__Current.Response.Write("');");
                }
                __Global.__Current.Response.Write("</script>");
            }
        }

        public virtual string RenderXml()
        {
            return this.RenderXml(null);
        }

        /// <summary>
        /// With a null or empty sRowIdChanged, no idEditableRow element is written; the overload
        /// without it passes null.
        /// </summary>
        public virtual string RenderXml([Optional] string sRowIdChanged)
        {
            return __Global.__Current.Response.PictureOf<string>(new Sub<string>(this.Xml), sRowIdChanged);
        }

        /// <summary>
        /// Writes the XML form: an EditableTable root with an optional changed-row id, the table
        /// markup XML-encoded as text in sHTML, then the templates and inline forms.
        /// </summary>
        [Picture]
        internal virtual void Xml(string sRowIdChanged)
        {
            string sId = null;
            IEnumerator enumSId = null;
            CDialogTemplate dlgTemplate = default(CDialogTemplate);
            string sInlineFormId = null;
            IEnumerator enumInlineFormIds = null;
            __Global.__Current.XMLElementStart("EditableTable");
            if (!__Global.__Current.IsNothingOrEmpty(sRowIdChanged))
            {
                __Global.__Current.XMLElement("idEditableRow", __Global.__Current.EncXML(sRowIdChanged));
            }
            __Global.__Current.XMLElementStart("sHTML");
            // Only RenderTable is used here, so the container, dialog pane and registration
            // scripts do not appear in the XML.
            __Global.__Current.Response.Write(__Global.__Current.EncXML(this.RenderTable()));
            __Global.__Current.XMLElementStop("sHTML");
            // DialogTemplates and InlineForms are written even when empty, so the XML always has
            // both elements.
            __Global.__Current.XMLElementStart("DialogTemplates");
            enumSId = this.dictTemplates.Keys.GetEnumerator();
            while (enumSId.MoveNext())
            {
                sId = (string)enumSId.Current;
                dlgTemplate = (CDialogTemplate)this.dictTemplates[sId];
                __Global.__Current.XMLElementStart("DialogTemplate");
                __Global.__Current.XMLElement("Id", __Global.__Current.EncXML(sId));
                __Global.__Current.XMLElement("Template", __Global.__Current.EncXML(__Global.__Current.Response.PictureOf(new Sub(dlgTemplate.Serialize))));
                __Global.__Current.XMLElementStop("DialogTemplate");
            }
            __Global.__Current.XMLElementStop("DialogTemplates");
            __Global.__Current.XMLElementStart("InlineForms");
            enumInlineFormIds = this.dictInlineForms.Keys.GetEnumerator();
            while (enumInlineFormIds.MoveNext())
            {
                sInlineFormId = (string)enumInlineFormIds.Current;
                __Global.__Current.XMLElementStart("InlineForm");
                __Global.__Current.XMLElement("Id", __Global.__Current.EncXML(sInlineFormId));
                __Global.__Current.XMLElement("Html", __Global.__Current.EncXML(Conversion.CStr(this.dictInlineForms[sInlineFormId])));
                __Global.__Current.XMLElementStop("InlineForm");
            }
            __Global.__Current.XMLElementStop("InlineForms");
            __Global.__Current.XMLElementStop("EditableTable");
        }

        /// <summary>
        /// Writes straight to the response and returns nothing, so it must be called while an XML
        /// response is being built.
        /// </summary>
        public static void RenderInlineFormErrorXml(string sInlineFormId, string sMessage)
        {
            __Global.__Current.XMLElementStart("InlineError");
            // The id and message are XML encoded, as the other XML builders do.
            __Global.__Current.XMLElement("sId", __Global.__Current.EncXML(sInlineFormId));
            __Global.__Current.XMLElement("sMessage", __Global.__Current.EncXML(sMessage));
            __Global.__Current.XMLElementStop("InlineError");
        }

        public static CDialogItem DialogItemOkCancel(string sTableId)
        {
            return DialogItemOkCancel(sTableId, null);
        }

        /// <summary>
        /// A null input name becomes "OK". The first attribute set submits the table's dialog, and
        /// the second hides its panes.
        /// </summary>
        public static CDialogItem DialogItemOkCancel(string sTableId, [Optional] string sInputName)
        {
            IDictionary dictAttributes = null;
            IDictionary dictDefault = null;
            CDialogItem result = null;
            if (null == sInputName)
            {
                sInputName = "OK";
            }
            dictAttributes = new Hashtable();
            // The result is "return ! EditableTableManager.submitDialog('id'); ", so the browser
            // cancels the button's normal submit whenever the script call returns a truthy value.
            dictAttributes["onclick"] = "return !" + JsSubmitDialog(sTableId);
            dictDefault = new Hashtable();
            dictDefault["onclick"] = "return !" + JsHideAllDialogs(sTableId);
            result = new CDialogItem(Forms.SubmitOkCancel(sInputName, dictAttributes, dictDefault), null, null);
            return result;
        }

        public static CDialogItem DialogItemDismissDialog(string sTableId)
        {
            return DialogItemDismissDialog(sTableId, null);
        }

        /// <summary>
        /// Builds a single submit button named "dismiss" that hides the table's panes; a null label
        /// falls back to the FB_OK text.
        /// </summary>
        public static CDialogItem DialogItemDismissDialog(string sTableId, [Optional] string sInputValue)
        {
            IDictionary dictAttributes = null;
            CDialogItem result = null;
            if (null == sInputValue)
            {
                sInputValue = __Global.__Current.FB_OK;
            }
            dictAttributes = new Hashtable();
            dictAttributes["onclick"] = "return !" + JsHideAllDialogs(sTableId);
            result = new CDialogItem(Forms.SubmitButton("dismiss", sInputValue, dictAttributes), null, null);
            return result;
        }

        /// <summary>
        /// The link shows a dialog for one data id, e.g. JsShowDialog("t", "edit", "42") gives "
        /// EditableTableManager.showDialog('t', this, 'edit', '42'); ", where this is the clicked
        /// anchor.
        /// </summary>
        public static string LinkShowDialog(string sTableId, string sDialogId, string sDataId, string sUrl, string sContent)
        {
            return HtmlLink(sUrl, JsShowDialog(sTableId, sDialogId, sDataId), sContent);
        }

        /// <summary>
        /// These icon variants differ only in the link content: edit, disabled edit with a
        /// not-editable label, new and delete icons.
        /// </summary>
        public static string LinkShowDialogEditIcon(string sTableId, string sDialogId, string sDataId, string sUrl)
        {
            return LinkShowDialog(sTableId, sDialogId, sDataId, sUrl, __Global.__Current.EditIconOnly(null));
        }

        public static string LinkShowDialogDisabledEditIcon(string sTableId, string sDialogId, string sDataId, string sUrl)
        {
            return LinkShowDialog(sTableId, sDialogId, sDataId, sUrl, Icons.EditDisabledIcon(__Global.__Current.FB_NOT_EDITABLE));
        }

        public static string LinkShowDialogNewIcon(string sTableId, string sDialogId, string sDataId, string sUrl)
        {
            return LinkShowDialog(sTableId, sDialogId, sDataId, sUrl, __Global.__Current.NewIconOnly(null));
        }

        public static string LinkShowDialogDeleteIcon(string sTableId, string sDialogId, string sDataId, string sUrl)
        {
            return LinkShowDialog(sTableId, sDialogId, sDataId, sUrl, __Global.__Current.DeleteIconOnly(null));
        }

        /// <summary>
        /// Builds its own anchor, not HtmlLink, because its script already ends with "return
        /// false;". The three ids are JS-encoded, the URL and script are attribute-encoded, and
        /// sContent goes in raw.
        /// </summary>
        public static string LinkInlineAdder(string sTableId, string sUrl, string sContent, string sIdFormContainer, string sInlineFormId)
        {
            string sJs = null;
            string result = null;
            sJs = Strings.FormatString("EditableTableManager.showInlineForm('{0}','{1}','{2}');return false;", JavaScript.JsStringEncode(sTableId), JavaScript.JsStringEncode(sIdFormContainer), JavaScript.JsStringEncode(sInlineFormId));
            result = Strings.FormatString("<a href=\"{0}\" onclick=\"{1}\">{2}</a>", __Global.__Current.HtmlAttributeEncode(sUrl), __Global.__Current.HtmlAttributeEncode(sJs), sContent);
            return result;
        }

        public static string LinkSubmitRequest(string sTableId, string sUrl, string sContent)
        {
            return HtmlLink(sUrl, JsSubmitRequest(sTableId, sUrl), sContent);
        }

        /// <summary>
        /// The URI is JS-encoded into the call, and HtmlLink also uses it as the href.
        /// </summary>
        internal static string JsSubmitRequest(string sTableId, string sUri)
        {
            return Strings.FormatString(" EditableTableManager.submitRequest('{0}', '{1}'); ", JavaScript.JsStringEncode(sTableId), JavaScript.JsStringEncode(sUri));
        }

        internal static string JsShowDialog(string sTableId, string sDialogId, string sDataId)
        {
            return Strings.FormatString(" EditableTableManager.showDialog('{0}', this, '{1}', '{2}'); ", JavaScript.JsStringEncode(sTableId), JavaScript.JsStringEncode(sDialogId), JavaScript.JsStringEncode(sDataId));
        }

        internal static string JsSubmitDialog(string sTableId)
        {
            return Strings.FormatString(" EditableTableManager.submitDialog('{0}'); ", JavaScript.JsStringEncode(sTableId));
        }

        internal static string JsHideAllDialogs(string sTableId)
        {
            return Strings.FormatString(" EditableTableManager.hidePane('{0}'); ", JavaScript.JsStringEncode(sTableId));
        }

        /// <summary>
        /// The appended "return false;" stops the browser from following the href after the script
        /// runs. The URL and script are attribute-encoded, but sContent is inserted raw, and the
        /// link is padded with a space on each side.
        /// </summary>
        private static string HtmlLink(string sUrl, string sJs, string sContent)
        {
            return Strings.FormatString(" <a href=\"{0}\" onclick=\"{1} return false;\">{2}</a> ", __Global.__Current.HtmlAttributeEncode(sUrl), __Global.__Current.HtmlAttributeEncode(sJs), sContent);
        }

        public static string RenderDialogXml(CDialog dialog)
        {
            return RenderDialogXml(dialog, null);
        }

        /// <summary>
        /// Wraps the template's dialog XML in an EditableTable element through DialogXml.
        /// </summary>
        public static string RenderDialogXml(CDialog dialog, [Optional] IDictionary data)
        {
            return __Global.__Current.Response.PictureOf<CDialog, IDictionary>(new Sub<CDialog, IDictionary>(DialogXml), dialog, data);
        }

        public static string RenderErrorDialogXml(CDialog dialog)
        {
            return RenderErrorDialogXml(dialog, null);
        }

        /// <summary>
        /// Unlike RenderDialogXml, this returns CDialogTemplate's XML directly, without the
        /// EditableTable wrapper.
        /// </summary>
        public static string RenderErrorDialogXml(CDialog dialog, [Optional] IDictionary data)
        {
            return CDialogTemplate.RenderDialogXml(dialog, data);
        }

        [Picture]
        internal static void DialogXml(CDialog dialog, IDictionary data)
        {
            __Global.__Current.XMLElementStart("EditableTable");
            __Global.__Current.Response.Write(CDialogTemplate.RenderDialogXml(dialog, data));
            __Global.__Current.XMLElementStop("EditableTable");
        }
    }
}
