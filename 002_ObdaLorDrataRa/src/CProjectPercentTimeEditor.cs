/*
 * Serves the pages and form handlers for viewing, adding, editing and deleting one person's
 * per-project percent-time entries, along with the single "all other tasks" share stored on that
 * person's working schedule. PgProjectPercentTimes renders an editable table whose rows open edit
 * and delete dialogs from templates filled per row, and the Pg methods render one of those dialogs
 * on its own. The Pre methods read the posted form through LoadProjectPercentTimeFromRequest,
 * validate it, save or delete, and return to the table. Two row ids are special throughout: 0 is
 * the "all other tasks" row kept in CWorkingSchedule, and -1 is a not-yet-created entry.
 * Validation errors live in an instance dictionary that the dialog builders read later, so
 * checking must run before the dialog is rebuilt.
 */
namespace ObdaLor.DrataRa
{
    /// <summary>
    /// Holds the validated person id plus per-request state (errors, last changed row) shared
    /// between the Pre handlers and the page renderers.
    /// </summary>
    internal class CProjectPercentTimeEditor
    {
        #region Fields

        /// <summary>
        /// Element ids shared by the table and its two dialog templates; the client-side links and
        /// refresh scripts look the table and dialogs up by these exact strings.
        /// </summary>
        public const string ID_TABLE = "idProjectPercentTimeTable";
        public const string ID_DIALOG_EDIT = "idProjectPercentTimeEdit";
        public const string ID_DIALOG_DELETE = "idProjectPercentTimeDelete";

        #endregion
        #region LocalFields

        /// <summary>
        /// Id of the row last saved or deleted by a Pre handler. PgProjectPercentTimes passes it to
        /// RenderXml, so it only shows up if the same instance renders the table after the Pre
        /// step.
        /// </summary>
        int ixProjectPercentTimeChanged;
        /// <summary>
        /// Field name ("nPercent" or "ixProject") to error text, filled by CheckErrors and read by
        /// AddErrorToItem while the edit dialog is built.
        /// </summary>
        Wasabi.Runtime.WasabiDictionary<string> dictError;
        int ixPerson;

        /// <summary>
        /// Input attributes for the percent box, built on first use and then reused by every later
        /// EditProjectPercentTimeDialog call on this instance.
        /// </summary>
        System.Collections.Hashtable __EditProjectPercentTimeDialog_formNPercentAttrs;
        bool __EditProjectPercentTimeDialog_formNPercentAttrs_inited;
        #endregion

        #region Methods

        /// <summary>
        /// Loads the person first and throws ArgumentException if the load fails, so the ixPerson
        /// field is only ever 0 or an id that loaded; every URL, query and hidden input below
        /// relies on it.
        /// </summary>
        internal CProjectPercentTimeEditor (int ixPerson)
        {
            CPerson ps = null;

            dictError = new Wasabi.Runtime.WasabiDictionary<string>();
            this.ixPerson = 0;

            ps = new CPerson();
            if (!ps.Load(ixPerson))
            {
                throw new System.ArgumentException(__Global.__Current.FB_PERSON_NOT_EXIST, "ixPerson");
            }
            this.ixPerson = ixPerson;
        }


        /// <summary>
        /// Renders the percent-time table, as XML inside a projectPercent element in à la carte
        /// mode or as HTML otherwise, with the person's overall total. fEditable defaults to true;
        /// false drops the edit and delete columns and the create footer.
        /// </summary>
        internal void PgProjectPercentTimes (System.Nullable<bool> fEditable = null)
        {
            CWorkingSchedule ws = null;
            int ixTotalPercentTime = 0;

            if (!fEditable.HasValue) { fEditable = true; }

            ws = new CWorkingSchedule();
            ws.Load(ixPerson);
            // The total adds the protected project shares to the "all other tasks" share; for
            // example projects at 30% and 20% plus 10% for all others gives 60.
            ixTotalPercentTime = CProjectPercentTime.GetTotalProtectedTime(ixPerson) + ws.nPercentTimeAllOtherProjects;

            if (__Global.__Current.fAlaCarte)
            {
                __Global.__Current.AlaCarteStart();

                __Global.__Current.Response.Write("<projectPercent total=\"");
                __Global.__Current.Response.Write(ixTotalPercentTime);
                __Global.__Current.Response.Write("\">");

                __Global.__Current.Response.Write("<tableResult>");
                // The changed-row id is handed to the XML renderer so the client can tell which
                // row was just saved or deleted; 0 means no change was recorded.
                __Global.__Current.Response.Write(ProjectPercentTimesTable(ws, fEditable.Value).RenderXml(Wasabi.Runtime.Conversion.CStr(ixProjectPercentTimeChanged)));
                __Global.__Current.Response.Write("</tableResult>");

                __Global.__Current.Response.Write("</projectPercent>");

                __Global.__Current.AlaCarteStop();
            }
            else
            {
                // The HTML path loads the client packages the table's dialog links depend on, then
                // writes the total inside idNTotalPercent.
                __Global.__Current.JSPackageTag("ProjectPercent");
                __Global.__Current.JSPackageTag("BugEdit");
                __Global.__Current.Response.Write(ProjectPercentTimesTable(ws, fEditable.Value).RenderHtml());
                __Global.__Current.Response.Write(@"
			<br/>
			" + __Global.__Current.FB_PERCENT_TIME_TOTAL_SPENT + " <b><span id=\"idNTotalPercent\">" + ixTotalPercentTime + "</span>%</b>");
            }
        }


        /// <summary>
        /// Shows the edit dialog for the entry named in the request, filled from that entry; the
        /// current project is passed so the project picker starts on it.
        /// </summary>
        internal void PgEditProjectPercentTime ()
        {
            CProjectPercentTime pppt = null;
            pppt = LoadProjectPercentTimeFromRequest();
            if (__Global.__Current.fAlaCarte)
            {
                __Global.__Current.AlaCarteStart();

                __Global.__Current.Response.Write(ObdaLor.DrataRa.UI.EditableTable.CEditableTable.RenderDialogXml(EditProjectPercentTimeDialog(true, pppt.ixProject), EditProjectPercentTimeData(pppt)));

                __Global.__Current.AlaCarteStop();
            }
            else
            {
                // Without à la carte the dialog is wrapped in a form that posts back to this
                // entry's edit URL, which carries ixPerson and the entry id.
                __Global.__Current.Response.Write(@"<form method=""post"" action=""" + __Global.__Current.HtmlAttributeEncode(EditProjectPercentTimeUrl(pppt.ixProjectPercentTime)) + @""" enctype=""multipart/form-data"">");
                __Global.__Current.Response.Write(ObdaLor.DrataRa.UI.Dialog.CDialogTemplate.RenderDialogHtml(EditProjectPercentTimeDialog(false, pppt.ixProject), EditProjectPercentTimeData(pppt)));
                __Global.__Current.Response.Write(@"</form>");
            }
        }


        /// <summary>
        /// Shows the delete confirmation for the requested entry, as dialog XML in à la carte mode
        /// or as a form posting to the delete URL.
        /// </summary>
        internal void PgDeleteProjectPercentTime ()
        {
            CProjectPercentTime pppt = null;
            pppt = LoadProjectPercentTimeFromRequest();
            if (__Global.__Current.fAlaCarte)
            {
                __Global.__Current.AlaCarteStart();

                __Global.__Current.Response.Write(ObdaLor.DrataRa.UI.EditableTable.CEditableTable.RenderDialogXml(DeleteProjectPercentTimeDialog(true), DeleteProjectPercentTimeData(pppt)));

                __Global.__Current.AlaCarteStop();
            }
            else
            {
                __Global.__Current.Response.Write(@"<form method=""post"" action=""" + __Global.__Current.HtmlAttributeEncode(DeleteProjectPercentTimeUrl(pppt.ixProjectPercentTime)) + @""" enctype=""multipart/form-data"">");
                __Global.__Current.Response.Write(ObdaLor.DrataRa.UI.Dialog.CDialogTemplate.RenderDialogHtml(DeleteProjectPercentTimeDialog(), DeleteProjectPercentTimeData(pppt)));
                __Global.__Current.Response.Write(@"</form>");
            }
        }


        /// <summary>
        /// Handles a posted edit. Outside à la carte mode the OK field must equal the OK label,
        /// otherwise the user is sent back to the table.
        /// </summary>
        internal void PreEditProjectPercentTime ()
        {
            CProjectPercentTime pppt = null;
            CWorkingSchedule ws = null;

            if ((!__Global.__Current.fAlaCarte) && __Global.__Current.Request["OK"] != __Global.__Current.FB_OK)
            {
                RedirectToProjectPercentTimePage();
            }

            pppt = LoadProjectPercentTimeFromRequest();

            // CheckErrors returns true when any error was recorded; in that case nothing is saved
            // and the errors stay in dictError for the next dialog render.
            if (!CheckErrors(pppt))
            {
                // Project 0 stands for the "all other tasks" row, whose percent is stored on the
                // working schedule rather than as its own entry.
                if (pppt.ixProject == 0)
                {
                    ws = new CWorkingSchedule();
                    ws.Load(ixPerson);
                    ws.nPercentTimeAllOtherProjects = pppt.nPercent;
                    ws.Save();
                    RedirectToProjectPercentTimePage();
                }
                else
                {
                    // A redirect and the changed-row id happen only when Commit returns true;
                    // otherwise the handler returns without either.
                    if (pppt.Commit())
                    {
                        ixProjectPercentTimeChanged = pppt.ixProjectPercentTime;
                        RedirectToProjectPercentTimePage();
                    }
                }
            }
        }


        /// <summary>
        /// Handles a posted delete with the same OK check as an edit; no validation runs before
        /// Delete, and the deleted id is kept as the changed row.
        /// </summary>
        internal void PreDeleteProjectPercentTime ()
        {
            CProjectPercentTime pppt = null;
            if ((!__Global.__Current.fAlaCarte) && __Global.__Current.Request["OK"] != __Global.__Current.FB_OK)
            {
                RedirectToProjectPercentTimePage();
            }

            pppt = LoadProjectPercentTimeFromRequest();

            pppt.Delete();
            ixProjectPercentTimeChanged = pppt.ixProjectPercentTime;

            RedirectToProjectPercentTimePage();
        }


        /// <summary>
        /// In à la carte mode the redirect only switches the page name so the table is rendered
        /// next in the same request; otherwise the browser is redirected to the working schedule
        /// page.
        /// </summary>
        void RedirectToProjectPercentTimePage ()
        {
            if (__Global.__Current.fAlaCarte)
            {
                __Global.__Current.pg = "pgProjectPercentTimes";
            }
            else
            {
                __Global.__Current.Response.Redirect(ProjectPercentTimePageUrl());
            }
        }


        internal string ProjectPercentTimePageUrl ()
        {
            return "default.asp?pg=pgWorkingSchedule&ixPerson=" + ixPerson;
        }


        /// <summary>
        /// Creation reuses the edit page with id -1, which LoadProjectPercentTimeFromRequest and
        /// the dialog data treat as a new entry.
        /// </summary>
        internal string CreateProjectPercentTimeUrl ()
        {
            return EditProjectPercentTimeUrl(-1);
        }


        internal string EditProjectPercentTimeUrl (int ixProjectPercentTime)
        {
            return "default.asp?pg=pgEditProjectPercentTime&ixPerson=" + ixPerson + "&ixProjectPercentTime=" + ixProjectPercentTime;
        }


        internal string DeleteProjectPercentTimeUrl (int ixProjectPercentTime)
        {
            return "default.asp?pg=pgDeleteProjectPercentTime&ixPerson=" + ixPerson + "&ixProjectPercentTime=" + ixProjectPercentTime;
        }


        /// <summary>
        /// Builds the editable table and attaches both dialog templates. Template data is keyed by
        /// row id, one set for each listed entry, one for the all-other row (0) and one for a new
        /// entry (-1), so the client can fill a dialog for any row without asking the server.
        /// </summary>
        ObdaLor.DrataRa.UI.EditableTable.CEditableTable ProjectPercentTimesTable (CWorkingSchedule ws, bool fEditable)
        {
            ObdaLor.DrataRa.UI.EditableTable.CEditableTable __functionresult = null;

            ObdaLor.DrataRa.UI.EditableTable.CEditableTable pputest = null;
            ObdaLor.DrataRa.UI.Dialog.CDialogTemplate ptEdit = null;
            ObdaLor.DrataRa.UI.Dialog.CDialogTemplate ptDelete = null;
            Wasabi.Runtime.Functional.Function<string, string, ObdaLor.DrataRa.UI.EditableTable.CEditableTableCell> td = null;

            ObdaLor.DrataRa.UI.EditableTable.CEditableTable te = null;
            CProjectPercentTime pppt = null;
            CProject proj = null;

            string sProj = null;
            string url = null;
            string urlDelete = null;

            ObdaLor.DrataRa.UI.EditableTable.CEditableTableRow tr = null;
            ObdaLor.DrataRa.UI.EditableTable.CEditableTableRow tr1 = null;
            CProjectPercentTime pppt2 = null;
            CProjectPercentTime pppt3 = null;
            ObdaLor.DrataRa.UI.EditableTable.CEditableTable ret = null;

            pputest = new ObdaLor.DrataRa.UI.EditableTable.CEditableTable(ID_TABLE);

            pputest.sWidth = "550px";

            ptEdit = new ObdaLor.DrataRa.UI.Dialog.CDialogTemplate(EditProjectPercentTimeDialog(true));
            ptDelete = new ObdaLor.DrataRa.UI.Dialog.CDialogTemplate(DeleteProjectPercentTimeDialog(true));

            {
                // Small cell factory used for headers and body cells so each gets its HTML and CSS
                // class in one call.
                td = (sClass, sHtml) =>
                {
                    ObdaLor.DrataRa.UI.EditableTable.CEditableTableCell btd = null;

                    btd = new ObdaLor.DrataRa.UI.EditableTable.CEditableTableCell();
                    btd.sHtml = sHtml;
                    btd.sCssClass = sClass;
                    return btd;
                };

                te = pputest;
                // The edit and delete header cells are added only in editable mode, which matches
                // the two extra link cells added to each body row below.
                if (fEditable)
                {
                    te.Header.Cells.Add(td("nowrap", __Global.__Current.FB_EDIT));
                    te.Header.Cells.Add(td("nowrap", __Global.__Current.FB_DELETE));
                }
                te.Header.Cells.Add(td("nowrap", __Global.__Current.FB_PERCENT_TIME));
                te.Header.Cells.Add(td("nowrap", __Global.__Current.FB_PROJECT));

                pppt = new CProjectPercentTime();
                pppt.ListForPerson(ixPerson);



                // Walks the person's entries; an entry whose project fails to load gets no row and
                // no template data.
                while (!pppt.EOF)
                {
                    proj = new CProject();
                    if (proj.Load(pppt.ixProject))
                    {
                        sProj = DisplayableProjectName(proj);
                        // Deleted projects stay listed but are shown struck through in grey.
                        if (proj.fDeleted)
                        {
                            sProj = "<span style=\"text-decoration:line-through;color:rgb(151,151,151);\">" + sProj + "</span>";
                        }
                        url = EditProjectPercentTimeUrl(pppt.ixProjectPercentTime);
                        urlDelete = DeleteProjectPercentTimeUrl(pppt.ixProjectPercentTime);

                        tr = new ObdaLor.DrataRa.UI.EditableTable.CEditableTableRow(Wasabi.Runtime.Conversion.CStr(pppt.ixProjectPercentTime));
                        if (fEditable)
                        {
                            tr.Cells.Add(td("center", ObdaLor.DrataRa.UI.EditableTable.CEditableTable.LinkShowDialogEditIcon(ID_TABLE, ID_DIALOG_EDIT, Wasabi.Runtime.Conversion.CStr(pppt.ixProjectPercentTime), url)));
                            tr.Cells.Add(td("center", ObdaLor.DrataRa.UI.EditableTable.CEditableTable.LinkShowDialogDeleteIcon(ID_TABLE, ID_DIALOG_DELETE, Wasabi.Runtime.Conversion.CStr(pppt.ixProjectPercentTime), urlDelete)));
                        }
                        tr.Cells.Add(td("", pppt.nPercent + "%"));
                        tr.Cells.Add(td("width100", sProj));
                        te.Body.Rows.Add(tr);

                        ptEdit.AddTemplateData(Wasabi.Runtime.Conversion.CStr(pppt.ixProjectPercentTime), EditProjectPercentTimeData(pppt));
                        ptDelete.AddTemplateData(Wasabi.Runtime.Conversion.CStr(pppt.ixProjectPercentTime), DeleteProjectPercentTimeData(pppt));
                    }
                    pppt.MoveNext();
                }

                // The all-other row always comes last, uses id 0, and offers only an edit link;
                // its delete column is left blank.
                tr1 = new ObdaLor.DrataRa.UI.EditableTable.CEditableTableRow(Wasabi.Runtime.Conversion.CStr(0));
                if (fEditable)
                {
                    tr1.Cells.Add(td("center", ObdaLor.DrataRa.UI.EditableTable.CEditableTable.LinkShowDialogEditIcon(ID_TABLE, ID_DIALOG_EDIT, Wasabi.Runtime.Conversion.CStr(0), EditProjectPercentTimeUrl(0))));
                    tr1.AddCell("&nbsp;");
                }
                tr1.AddCell(ws.nPercentTimeAllOtherProjects + "%");
                tr1.AddCell("<em>" + __Global.__Current.FB_PERCENT_TIME_ALL_OTHER_TASKS + "</em>");
                te.Body.Rows.Add(tr1);

                // A synthetic entry with id 0 carries the schedule's percent so the edit dialog
                // for this row opens with the stored value.
                pppt2 = new CProjectPercentTime();
                pppt2.nPercent = ws.nPercentTimeAllOtherProjects;
                pppt2.ixPerson = ixPerson;
                pppt2.ixProjectPercentTime = 0;
                ptEdit.AddTemplateData(Wasabi.Runtime.Conversion.CStr(0), EditProjectPercentTimeData(pppt2));

                if (fEditable)
                {
                    te.Footer.Cells.Add(td("center", ObdaLor.DrataRa.UI.EditableTable.CEditableTable.LinkShowDialog(ID_TABLE, ID_DIALOG_EDIT, Wasabi.Runtime.Conversion.CStr(-1), CreateProjectPercentTimeUrl(), ObdaLor.DrataRa.UI.Icons.NewIcon())));
                    // The text link spans every header column but the first; with four editable
                    // headers that is a colspan of 3 beside the icon cell.
                    te.Footer.AddCellWithColspan(ObdaLor.DrataRa.UI.EditableTable.CEditableTable.LinkShowDialog(ID_TABLE, ID_DIALOG_EDIT, Wasabi.Runtime.Conversion.CStr(-1), CreateProjectPercentTimeUrl(), __Global.__Current.FB_PERCENT_TIME_CREATE_NEW), te.Header.Cells.Count - 1);
                }

                // A blank entry with id -1 backs the create links in the footer.
                pppt3 = new CProjectPercentTime();
                pppt3.ixPerson = ixPerson;
                pppt3.ixProjectPercentTime = -1;
                ptEdit.AddTemplateData(Wasabi.Runtime.Conversion.CStr(-1), EditProjectPercentTimeData(pppt3));

                pputest.AddDialogTemplate(ID_DIALOG_EDIT, ptEdit);
                pputest.AddDialogTemplate(ID_DIALOG_DELETE, ptDelete);

                ret = pputest;
            }
            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Returns the cleaned project name, or the generic project label followed by the project
        /// id when the project is not readable, so the real name is not shown in that case.
        /// </summary>
        string DisplayableProjectName (CProject proj)
        {
            string __functionresult = null;
            __functionresult = __Global.__Current.UnicodeClean(proj.sProject);
            if (!proj.IsReadable())
            {
                __functionresult = __Global.__Current.FB_PROJECT + " " + proj.ixProject;
            }
            return __functionresult;
        }


        /// <summary>
        /// Builds the edit dialog as a template; values in braces are filled from the Hashtable
        /// made by EditProjectPercentTimeData. ixProject defaults to 1 and only sets the picker's
        /// initial selection; fAlaCarte defaults to false.
        /// </summary>
        ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog EditProjectPercentTimeDialog (System.Nullable<bool> fAlaCarte = null, System.Nullable<int> ixProject = null)
        {
            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog __functionresult = null;

            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog dlg = null;
            ObdaLor.DrataRa.UI.Dialog.CDialogItem dlgItemProject = null;
            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog ret = null;

            if (!fAlaCarte.HasValue) { fAlaCarte = false; }
            if (!ixProject.HasValue) { ixProject = 1; }
            // The inited flag and the null check together make sure the attribute table is built
            // once per instance.
            if (__EditProjectPercentTimeDialog_formNPercentAttrs_inited == false) {
                this.__EditProjectPercentTimeDialog_formNPercentAttrs = null;
                this.__EditProjectPercentTimeDialog_formNPercentAttrs_inited = true;
            }
            if (__EditProjectPercentTimeDialog_formNPercentAttrs == null) {
                var initializer = new System.Collections.Hashtable();
                this.__EditProjectPercentTimeDialog_formNPercentAttrs = initializer;
                initializer[(object)"maxlength"] = 3;
                initializer[(object)"size"] = 3;
                initializer[(object)"class"] = "dlg dlgText";
                initializer[(object)"name"] = "nPercent";
                // The value placeholder is filled with the entry's percent when the template is
                // rendered; maxlength 3 lets "100" fit.
                initializer[(object)"value"] = "{nPercent}";
            }

            dlg = new ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog("{sTitle}", "405px");

            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("pre", "preEditProjectPercentTime"));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("pg", "pgEditProjectPercentTime"));
            // The hidden fields post back the entry id, mode and person that
            // LoadProjectPercentTimeFromRequest and the Pre handler read.
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("ixProjectPercentTime", "{ixProjectPercentTime}"));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("fAlaCarte", Wasabi.Runtime.Conversion.CStr(__Global.__Current.IntFromBool(fAlaCarte.Value))));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("ixPerson", Wasabi.Runtime.Conversion.CStr(ixPerson)));

            dlgItemProject = new ObdaLor.DrataRa.UI.Dialog.CDialogItem(__Global.__Current.Response.PictureOf(__Global.__Current.DlgListOfProjects, 1, ixProject.Value, false, "", false, "", 225, 0), __Global.__Current.FB_PROJECT);
            // The picker is hidden through {sProjectClass}, which is empty only for a new entry,
            // so the project can only be chosen when creating.
            dlgItemProject.SetHidden("{sProjectClass}");
            // Wrapping through AddErrorToItem attaches any error CheckErrors recorded for the
            // field to this item.
            dlg.Items.Add(AddErrorToItem("ixProject", dlgItemProject));

            if (!fAlaCarte.Value)
            {
                dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenItem(@"<script type=""text/javascript"">DLCL();</script>"));
            }

            dlg.Items.Add(AddErrorToItem("nPercent", new ObdaLor.DrataRa.UI.Dialog.CDialogItem(ObdaLor.Core.Html.RenderTag("input", this.__EditProjectPercentTimeDialog_formNPercentAttrs), __Global.__Current.FB_PERCENT_TIME)));

            // Asks the client table to refresh its open dialog after the content loads; the
            // doubled braces survive FormatString as literal braces, which fills only {0}.
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenItem(Wasabi.Runtime.Strings.FormatString(" <script type=\"text/javascript\"> if (api.EditableTableControl) {{ var t = api.EditableTableControl.getTable(\"{0}\"); if (t) t.refreshDialog(); }} </script> ", ID_TABLE)));

            dlg.Items.Add(DialogItemOkCancel(ID_TABLE));

            ret = dlg;

            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Builds the OK and Cancel buttons. Each onclick negates the script's result, so the
        /// default form submit is suppressed whenever the client call returns a truthy value.
        /// </summary>
        ObdaLor.DrataRa.UI.Dialog.CDialogItem DialogItemOkCancel (string sTableId)
        {
            ObdaLor.DrataRa.UI.Dialog.CDialogItem __functionresult = null;
            System.Collections.Hashtable param = null;
            System.Collections.Hashtable paramCancel = null;

            param = new System.Collections.Hashtable();
            param["onclick"] = "return !" + JsSubmitDialog(sTableId);

            paramCancel = new System.Collections.Hashtable();
            paramCancel["onclick"] = "return !" + ObdaLor.DrataRa.UI.EditableTable.CEditableTable.JsHideAllDialogs(sTableId);

            __functionresult = new ObdaLor.DrataRa.UI.Dialog.CDialogItem(ObdaLor.DrataRa.UI.Forms.SubmitOkCancel("OK", param, paramCancel));
            return __functionresult;
        }


        /// <summary>
        /// The table id is encoded for a JavaScript string before it is placed inside the quotes of
        /// the submit call.
        /// </summary>
        string JsSubmitDialog (string sTableId)
        {
            string __functionresult = null;

            string sJs = null;

            sJs = Wasabi.Runtime.Strings.FormatString(" ProjectPercentEditableTable.submitDialog('{0}'); ", ObdaLor.Core.JavaScript.JsStringEncode(sTableId));

            __functionresult = sJs;
            return __functionresult;
        }


        /// <summary>
        /// Builds the delete confirmation with the same hidden routing fields as the edit dialog
        /// but with no inputs, so only the entry id is posted.
        /// </summary>
        ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog DeleteProjectPercentTimeDialog (System.Nullable<bool> fAlaCarte = null)
        {
            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog __functionresult = null;

            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog dlg = null;
            ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog ret = null;

            if (!fAlaCarte.HasValue) { fAlaCarte = false; }

            dlg = new ObdaLor.DrataRa.UI.Dialog.CDoubleColumnDialog("{sTitle}", "405px");

            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("pre", "preDeleteProjectPercentTime"));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("pg", "pgDeleteProjectPercentTime"));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("ixProjectPercentTime", "{ixProjectPercentTime}"));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("fAlaCarte", Wasabi.Runtime.Conversion.CStr(__Global.__Current.IntFromBool(fAlaCarte.Value))));
            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenInput("ixPerson", Wasabi.Runtime.Conversion.CStr(ixPerson)));

            dlg.Items.Add(ObdaLor.DrataRa.UI.Dialog.CDialogItem.HiddenItem(Wasabi.Runtime.Strings.FormatString(" <script type=\"text/javascript\"> if (api.EditableTableControl) {{ var t = api.EditableTableControl.getTable(\"{0}\"); if (t) t.refreshDialog(); }} </script> ", ID_TABLE)));

            dlg.Items.Add(DialogItemOkCancel(ID_TABLE));

            ret = dlg;

            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Attaches the stored error, if there is one, and returns the same item so calls can be
        /// nested inside Items.Add.
        /// </summary>
        ObdaLor.DrataRa.UI.Dialog.CDialogItem AddErrorToItem (string sField, ObdaLor.DrataRa.UI.Dialog.CDialogItem item)
        {
            ObdaLor.DrataRa.UI.Dialog.CDialogItem __functionresult = null;
            if (dictError.Exists(sField))
            {
                item.SetError(dictError[sField]);
            }
            __functionresult = item;
            return __functionresult;
        }


        /// <summary>
        /// Returns true when at least one error is recorded, and stores each message under its
        /// field name for the dialog.
        /// </summary>
        bool CheckErrors (CProjectPercentTime pppt)
        {
            bool __functionresult = false;

            int ixMaxPercentTime = 0;
            CProject proj = null;
            bool ret = false;

            // The percent must fall in 0 to 100 before the overall limit is checked.
            if (pppt.nPercent < 0 || pppt.nPercent > 100 || pppt.nPercent == System.Int32.MinValue)
            {
                dictError["nPercent"] = __Global.__Current.FB_PERCENT_TIME_ERR_BETWEEN_0_100;
            }
            else
            {
                // Adds the new value to the person's other protected time, excluding this project;
                // for example 70% elsewhere plus 40% gives 110, which fails and is reported with
                // "110".
                ixMaxPercentTime = CProjectPercentTime.GetTotalProtectedTimeExcluding(ixPerson, pppt.ixProject) + pppt.nPercent;
                if (ixMaxPercentTime > 100)
                {
                    dictError["nPercent"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_ERR_TOO_MUCH_TIME, Wasabi.Runtime.Conversion.CStr(ixMaxPercentTime));
                }
            }


            // Project 0, the all-other row, skips the project checks. Any other project must load
            // and must not already have an entry for this person apart from the one being edited.
            if (pppt.ixProject != 0)
            {
                proj = new CProject();
                if (!proj.Load(pppt.ixProject))
                {
                    dictError["ixProject"] = __Global.__Current.FB_NO_SUCH_PROJECT;
                }
                else
                {
                    if (!CProjectPercentTime.Unique(pppt.ixPerson, pppt.ixProject, pppt.ixProjectPercentTime))
                    {
                        dictError["ixProject"] = __Global.__Current.FB_PERCENT_TIME_ERR_ALREADY_PROTECTED;
                    }
                }
            }

            // UBound of the key list is -1 when the dictionary is empty, so any key at all counts
            // as an error.
            ret = Wasabi.Runtime.Information.UBound(dictError.Keys(), null) >= 0;
            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Makes the template values for one edit dialog: the keys match the brace placeholders in
        /// EditProjectPercentTimeDialog.
        /// </summary>
        System.Collections.Hashtable EditProjectPercentTimeData (CProjectPercentTime pppt)
        {
            System.Collections.Hashtable __functionresult = null;

            System.Collections.Hashtable param = null;
            CProject proj = null;
            System.Collections.Hashtable ret = null;

            param = new System.Collections.Hashtable();
            param["ixProjectPercentTime"] = pppt.ixProjectPercentTime;
            param["ixPerson"] = pppt.ixPerson;
            param["ixProject"] = pppt.ixProject;
            param["nPercent"] = pppt.nPercent;
            // Only negative ids (the -1 new entry) leave the project picker visible.
            param["sProjectClass"] = (pppt.ixProjectPercentTime < 0 ? "" : "dialog-item-hidden");

            {
                // The title depends on the row: id 0 names the all-other row, -1 uses the
                // new-entry title, and any other id names its project, or an empty name if the
                // project fails to load.
                switch (pppt.ixProjectPercentTime)
                {
                    case 0:
                        param["sTitle"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_EDIT, __Global.__Current.FB_PERCENT_TIME_ALL_OTHER_TASKS);
                        break;


                    case -1:
                        param["sTitle"] = __Global.__Current.FB_PERCENT_TIME_NEW;
                        break;


                    default:

                        proj = new CProject();
                        if (proj.Load(pppt.ixProject))
                        {
                            param["sTitle"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_EDIT, DisplayableProjectName(proj));
                        }
                        else
                        {
                            param["sTitle"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_EDIT, "");
                        }
                        break;
                }
                ret = param;
            }
            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Makes the template values for one delete dialog, with a confirmation title naming the
        /// project or an empty name if it fails to load.
        /// </summary>
        System.Collections.Hashtable DeleteProjectPercentTimeData (CProjectPercentTime pppt)
        {
            System.Collections.Hashtable __functionresult = null;

            System.Collections.Hashtable param = null;
            CProject proj = null;
            System.Collections.Hashtable ret = null;

            param = new System.Collections.Hashtable();
            param["ixProjectPercentTime"] = pppt.ixProjectPercentTime;
            param["ixPerson"] = pppt.ixPerson;
            param["ixProject"] = pppt.ixProject;
            param["nPercent"] = pppt.nPercent;


            proj = new CProject();
            if (proj.Load(pppt.ixProject))
            {
                param["sTitle"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_DELETE_CONFIRMATION, DisplayableProjectName(proj));
            }
            else
            {
                param["sTitle"] = __Global.__Current.Swap1(__Global.__Current.FB_PERCENT_TIME_DELETE_CONFIRMATION, "");
            }

            ret = param;

            __functionresult = ret;
            return __functionresult;
        }


        /// <summary>
        /// Loads the entry named by the request's ixProjectPercentTime and overlays the posted
        /// fields. When the load fails the requested id is kept, and for id 0 the percent comes
        /// from the working schedule.
        /// </summary>
        CProjectPercentTime LoadProjectPercentTimeFromRequest ()
        {
            CProjectPercentTime __functionresult = null;

            CProjectPercentTime pppt = null;
            int ixProjectPercentTime = 0;
            CWorkingSchedule ws = null;
            CProjectPercentTime ret = null;

            pppt = new CProjectPercentTime();

            ixProjectPercentTime = __Global.__Current.IntRequest("ixProjectPercentTime");
            if (!pppt.Load(ixProjectPercentTime))
            {
                pppt.ixProjectPercentTime = ixProjectPercentTime;

                if (ixProjectPercentTime == 0)
                {
                    pppt.ixProject = 0;

                    ws = new CWorkingSchedule();
                    ws.Load(ixPerson);
                    pppt.nPercent = ws.nPercentTimeAllOtherProjects;
                }
            }
            else if (pppt.ixPerson != ixPerson)
            {
                throw new System.ArgumentException(null, "ixProjectPercentTime");
            }
            // The person is always set to the editor's own person, including for entries that did
            // not load.
            pppt.ixPerson = ixPerson;

            // A posted nPercent overrides the stored value, which lets invalid input reach
            // CheckErrors and be shown again in the dialog.
            if ((object)__Global.__Current.Request["nPercent"] != null)
            {
                pppt.nPercent = __Global.__Current.IntRequest("nPercent");
            }

            // The project is taken from the request only for a new entry (-1); existing entries
            // keep their stored project.
            if (ixProjectPercentTime == -1 && (object)__Global.__Current.Request["ixProject"] != null)
            {
                pppt.ixProject = __Global.__Current.IntRequest("ixProject");
            }

            ret = pppt;
            __functionresult = ret;
            return __functionresult;
        }
        #endregion
    }
}
