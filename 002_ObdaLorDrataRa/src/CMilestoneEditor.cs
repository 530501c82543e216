/*
 * Renders and processes the milestone admin screens for one project, or for the shared milestones
 * when fAnyProject is set. It shows them as an editable table with an edit dialog, a can't-edit
 * dialog and a can't-delete dialog. A posted action goes to a Pre method (edit, new, delete,
 * undelete), which validates dependencies and dates, saves, and records ixFixForChanged. On
 * failure it puts messages into dictError instead. The Pg methods then build dialogs from
 * {placeholder} templates and fill them from Hashtables made by the *Data methods. Errors appear
 * in the output only when a Pre method runs on the same instance before the dialog or table is
 * built.
 */
using System;
using System.Collections;
using ObdaLor.Core;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.UI.EditableTable;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.Web;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	internal class CMilestoneEditor
	{
		/// <summary>
		/// Project whose milestones are edited. -1 is accepted without a project lookup. It is
		/// embedded in every URL and element id this class produces.
		/// </summary>
		private int ixProject;
		/// <summary>
		/// When true, milestones are read and saved with project -1, and create/modify require site
		/// admin rather than project admin rights.
		/// </summary>
		private bool fAnyProject;
		/// <summary>
		/// Validation messages keyed by form field name: sFixFor, dt, dtStart,
		/// sMilestoneDepsControl or sDontSubmitYet. Filled by the Pre methods and CheckDeps, read
		/// when dialogs are built.
		/// </summary>
		private WasabiDictionary<string> dictError;
		/// <summary>
		/// Id of the milestone last saved, deleted or undeleted. It stays 0 until a Pre method sets
		/// it, and is passed to RenderXml in PgListFixFors.
		/// </summary>
		private int ixFixForChanged;
		/// <summary>
		/// Read through on every use, so each access returns whatever __Global.__Current is at that
		/// moment.
		/// </summary>
		private static __Global FB => __Global.__Current;

		/// <summary>
		/// Throws ArgumentException for an unknown project. -1 skips the check even though the
		/// lookup still runs for it.
		/// </summary>
		internal CMilestoneEditor(int ixProject, bool fAnyProject)
		{
			CProject p = CProject.GetProject(ixProject);
			dictError = new WasabiDictionary<string>();
			if ((ixProject != -1) && p == null)
			{
				throw new ArgumentException(FB.FB_NO_SUCH_PROJECT, "ixProject");
			}
			this.ixProject = ixProject;
			this.fAnyProject = fAnyProject;
		}

		/// <summary>
		/// Each of these four ids combines a prefix with the project and scope, so the table and
		/// its three dialogs stay distinct when editors for different projects, or for the shared
		/// scope, exist side by side.
		/// </summary>
		internal string sIdTable => "idMilestoneEditor" + this.ixProject + "any" + FB.SFromBool(fAnyProject);

		internal string sIdDialogEdit => "idMilestoneEditDlg" + this.ixProject + "any" + FB.SFromBool(fAnyProject);

		internal string sIdDialogCantEdit => "idMilestoneCantEditDlg" + this.ixProject + "any" + FB.SFromBool(fAnyProject);

		internal string sIdDialogCantDelete => "idMilestoneCantDeleteDlg" + this.ixProject + "any" + FB.SFromBool(fAnyProject);

		/// <summary>
		/// Returns the same item it was given, so it can be wrapped inline around Items.Add. A
		/// field with no recorded error leaves the item unchanged.
		/// </summary>
		private CDialogItem AddErrorToItem(String sField, CDialogItem item)
		{
			CDialogItem AddErrorToItemReturn = null;
			if (dictError.Exists(sField))
			{
				item.SetError(dictError[sField]);
			}
			AddErrorToItemReturn = item;
			return AddErrorToItemReturn;
		}

		/// <summary>
		/// Id -1 marks a new milestone. PreEditFixFor hands -1 over to PreNewFixFor.
		/// </summary>
		internal string CreateMilestoneUrl()
		{
			return EditMilestoneUrl(-1);
		}

		internal string EditMilestoneUrl(int ixFixFor)
		{
			return "default.asp?pg=pgEditFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=" + FB.SFromBool(fAnyProject) + "&ixFixForEditing=" + ixFixFor;
		}

		internal string CantEditMilestoneUrl(int ixFixFor)
		{
			return "default.asp?pg=pgCantEditFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=" + FB.SFromBool(fAnyProject) + "&ixFixForEditing=" + ixFixFor;
		}

		internal string CantDeleteMilestoneUrl(int ixFixFor)
		{
			return "default.asp?pg=pgCantDeleteFixFor&ixProjectEditing=" + ixProject + "&fAnyProject=" + FB.SFromBool(fAnyProject) + "&ixFixForEditing=" + ixFixFor;
		}

		internal string DeleteMilestoneUrl(int ixFixFor)
		{
			// Targets the project page with a pre action rather than a dialog page. For example,
			// project 5 and milestone 12 give
			// default.asp?pg=pgEditProject&ixProject=5&pre=preDeleteFixFor&ixFixForEditing=12&fAnyProject=…
			// with the scope flag appended.
			return MilestonePageUrl() + "&pre=preDeleteFixFor&ixFixForEditing=" + ixFixFor + "&fAnyProject=" + FB.SFromBool(fAnyProject);
		}

		internal string UndeleteMilestoneUrl(int ixFixFor)
		{
			return MilestonePageUrl() + "&pre=preUndeleteFixFor&ixFixForEditing=" + ixFixFor + "&fAnyProject=" + FB.SFromBool(fAnyProject);
		}

		/// <summary>
		/// A null project falls back to this editor's project. An anchor gets a '#' prefix only
		/// when it is non-empty. For example, (7, "releases") gives
		/// default.asp?pg=pgEditProject&amp;ixProject=7#releases, while (null, null) gives the
		/// editor's project with no anchor.
		/// </summary>
		internal string MilestonePageUrl(int? ixProj = null, string sAnchor = null)
		{
			string MilestonePageUrlReturn = null;
			if (!ixProj.HasValue)
			{
				ixProj = this.ixProject;
			}
			if (sAnchor == null)
			{
				sAnchor = "";
			}
			if (Strings.Len(sAnchor) > 0)
			{
				sAnchor = "#" + sAnchor;
			}
			MilestonePageUrlReturn = "default.asp?pg=pgEditProject&ixProject=" + ixProj.Value + sAnchor;
			return MilestonePageUrlReturn;
		}

		/// <summary>
		/// In fAlaCarte mode nothing is redirected: the current page is switched to pgListFixFors
		/// instead. Otherwise the browser is sent to the project page.
		/// </summary>
		private void RedirectToFixForPage()
		{
			if (FB.fAlaCarte)
			{
				FB.pg = "pgListFixFors";
			}
			else
			{
				FB.Response.Redirect(MilestonePageUrl());
			}
		}

		private string ProjectName()
		{
			// Shared milestones use project -1 for the name lookup.
			return FB.UnicodeClean(FB.GetProjectName((fAnyProject ? -1 : ixProject)));
		}

		/// <summary>
		/// Builds the values for the edit dialog's {placeholders}. Milestone 1 gets sDisabledClass
		/// "dialog-item-hidden" and sNondisabledClass "". That hides the editable name and date and
		/// shows their read-only copies; every other id does the reverse. Id -1 picks the
		/// new-milestone title and hides the assignable radios through sNewClass.
		/// </summary>
		private Hashtable EditMilestoneData(CFixFor fixfor, bool? fForceShow = false)
		{
			Hashtable EditMilestoneDataReturn = null;
			Hashtable dict;
			bool fNewFixFor;
			EditMilestoneDataReturn = new Hashtable();
			dict = EditMilestoneDataReturn;

			dict["ixFixFor"] = fixfor.ixFixFor;
			dict["sDisabledClass"] = (fixfor.ixFixFor == 1? "dialog-item-hidden" : "");
			dict["sNondisabledClass"] = (fixfor.ixFixFor == 1 ? "" : "dialog-item-hidden");
			dict["fInactive0"] = Forms.CheckedAttribute(!fixfor.fInactive);
			dict["fInactive1"] = Forms.CheckedAttribute(fixfor.fInactive);
			dict["sFixFor"] = FB.UnicodeClean(fixfor.sFixFor);

			dict["dt"] = FixForDateFromDB(fixfor.dt);
			dict["sProject"] = ProjectName();
			dict["sStartNote"] = FB.UnicodeClean(fixfor.sStartNote);

			dict["dtStart"] = FixForDateFromDB(fixfor.dtStart);

			fNewFixFor = fixfor.ixFixFor == -1;

			dict["sTitle"] = (fNewFixFor? FB.FB_NEW_FIX_FOR_VERSION : FB.FB_EDIT_1_FIX_FOR);
			dict["sNewClass"] = (fNewFixFor ? "dialog-item-hidden" : "");

			// The dependency table is written by DependencyHtml and captured as a string here.
			dict["sMilestoneDepsControl"] = FB.Response.PictureOf<CFixFor>(DependencyHtml, fixfor);
			// The start-date, start-note and dependency rows are collapsed only when nothing would
			// be hidden. That requires no forced show, an empty note, no dependencies, no start
			// date, and no dtStart or dependency error. For example, a new milestone with no
			// errors gets "HideableMilestoneEdit"; any stored dependency makes it "".
			dict["sHideableMilestoneEdit"] = (!fForceShow.GetValueOrDefault() && Strings.Len(fixfor.sStartNote) <= 0 && fixfor.setixFixForDependency.Count <= 0 && fixfor.dtStart == Information.vbInvalidDate && !dictError.Exists("dtStart") && !dictError.Exists("sMilestoneDepsControl") ? "HideableMilestoneEdit" : "");
			// Echoed back as a hidden input, so once the section is open it stays open across
			// round trips through PgEditFixFor.
			dict["fForceShow"] = FB.SFromBool(Strings.Len(dict["sHideableMilestoneEdit"]) == 0);
			// Read by the script in DependencyHtmlEndTable. It reopens the add-dependency picker
			// after a rejected dependency.
			dict["fShowDepsAdder"] = FB.SFromBool(dictError.Exists("sMilestoneDepsControl"));

			return EditMilestoneDataReturn;
		}

		/// <summary>
		/// The row-based overloads load a CFixFor from the current record so that the table
		/// templates and the request-based pages share one data builder.
		/// </summary>
		private Hashtable EditMilestoneData(RecordSet rs)
		{
			Hashtable EditMilestoneDataReturn = null;
			CFixFor fixfor;
			fixfor = new CFixFor();
			fixfor.Load(rs);
			EditMilestoneDataReturn = EditMilestoneData(fixfor);
			return EditMilestoneDataReturn;
		}

		/// <summary>
		/// Template data for the footer's "new" link, built from an unsaved CFixFor.
		/// </summary>
		private Hashtable CreateMilestoneData()
		{
			Hashtable CreateMilestoneDataReturn = null;
			CFixFor fixfor;
			fixfor = new CFixFor();
			CreateMilestoneDataReturn = EditMilestoneData(fixfor);
			return CreateMilestoneDataReturn;
		}

		private Hashtable CantEditMilestoneData(RecordSet rs)
		{
			Hashtable CantEditMilestoneDataReturn = null;
			CFixFor fixfor;
			fixfor = new CFixFor();
			fixfor.Load(rs);
			CantEditMilestoneDataReturn = CantEditMilestoneData(fixfor);
			return CantEditMilestoneDataReturn;
		}

		private Hashtable CantEditMilestoneData(CFixFor ff)
		{
			Hashtable CantEditMilestoneDataReturn = null;
			Hashtable dict;
			CantEditMilestoneDataReturn = new Hashtable();
			dict = CantEditMilestoneDataReturn;

			// Unlike the can't-delete message, the name here is wrapped in a disabled span.
			dict["sMsg"] = FB.Swap1(FB.FB_CANT_EDIT_DELETED_MILESTONE_MESSAGE, "<span class=\"disabled\">" + SafeFixForName(ff) + "</span>");
			return CantEditMilestoneDataReturn;
		}

		private Hashtable CantDeleteMilestoneData(RecordSet rs)
		{
			Hashtable CantDeleteMilestoneDataReturn = null;
			CFixFor fixfor;
			fixfor = new CFixFor();
			fixfor.Load(rs);
			CantDeleteMilestoneDataReturn = CantDeleteMilestoneData(fixfor);
			return CantDeleteMilestoneDataReturn;
		}

		private Hashtable CantDeleteMilestoneData(CFixFor ff)
		{
			Hashtable CantDeleteMilestoneDataReturn = null;
			Hashtable dict;

			CantDeleteMilestoneDataReturn = new Hashtable();
			dict = CantDeleteMilestoneDataReturn;

			dict["sMsg"] = FB.Swap1(FB.FB_CANT_DELETE_MILESTONE_MESSAGE, SafeFixForName(ff));
			return CantDeleteMilestoneDataReturn;
		}

		/// <summary>
		/// Builds one dialog template shared by every row. Values come from {tokens}, filled per
		/// milestone by EditMilestoneData. The hidden pre, pg, sActionToken and id inputs route the
		/// post to PreEditFixFor. The name and release date each appear twice, once as an input and
		/// once as plain text, and the two sId-class tokens pick which copy is shown.
		/// </summary>
		private CDoubleColumnDialog EditMilestoneDialog(bool? fAlaCarte = false)
		{
			CDoubleColumnDialog EditMilestoneDialogReturn = null;
			CDoubleColumnDialog dialog;
			//increments for loop
			int i;
			CDialogItem item;
			CDialogItem item2;
			String sWidthDate;
			String sWidthWideDate;
			dialog = new CDoubleColumnDialog("{sTitle}", "650px");
			dialog.sLabelWidth = "120px";
			CDoubleColumnDialog WithStmt1;
			WithStmt1 = dialog;
			WithStmt1.sId = sIdDialogEdit;
			WithStmt1.Items.Add(CDialogItem.HiddenInput("pre", "preEditFixFor"));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("sActionToken", FB.ActionToken("preEditFixFor")));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("pg", "pgEditFixFor"));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("ixFixForEditing", "{ixFixFor}"));
			// The fAlaCarte flag travels as a hidden input, so the server can tell which rendering
			// path posted the dialog.
			WithStmt1.Items.Add(CDialogItem.HiddenInput("fAlaCarte", Conversion.CStr(FB.IntFromBool(fAlaCarte.GetValueOrDefault()))));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("ixProjectEditing", Conversion.CStr(ixProject)));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("fAnyProject", FB.SFromBool(fAnyProject)));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("fShowDepsAdder", "{fShowDepsAdder}"));
			WithStmt1.Items.Add(new CDialogItem("{sProject}", FB.FB_PROJECT_NAME));
			Hashtable dictTextboxAttribs;
			dictTextboxAttribs = new Hashtable();
			dictTextboxAttribs["size"] = "40";
			dictTextboxAttribs["maxlength"] = "255";
			item = new CDialogItem(Forms.TextInput("sFixFor", "{sFixFor}", dictTextboxAttribs), FB.FB_FIX_FOR_NAME);
			item.SetHidden("{sDisabledClass}");
			// Both copies of the name get the sFixFor error, so the message shows whichever copy
			// is visible.
			WithStmt1.Items.Add(AddErrorToItem("sFixFor", item));
			item2 = new CDialogItem("{sFixFor}", FB.FB_FIX_FOR_NAME, FB.Swap1(FB.FB_THIS_IS_UNDECIDED, FB.FB_UNDECIDED));
			item2.SetHidden("{sNondisabledClass}");
			WithStmt1.Items.Add(AddErrorToItem("sFixFor", item2));
			sWidthDate = "150px";
			sWidthWideDate = "400px";
			item = new CDialogItem(WidthDiv(Forms.DateInputString("dt" + sIdDialogEdit, "dt", "{dt}"), sWidthDate), FB.FB_RELEASE_DATE, WidthDiv(FB.Swap2(FB.FB_PROMPT_DATE_FORMAT, FB.ExpectedDateFormat(), FB.FB_NONE), sWidthWideDate));
			item.SetHidden("{sDisabledClass}");
			WithStmt1.Items.Add(AddErrorToItem("dt", item));

			item2 = new CDialogItem("{dt}", FB.FB_RELEASE_DATE);
			item2.SetHidden("{sNondisabledClass}");
			WithStmt1.Items.Add(item2);
			string sInactiveElements;
			sInactiveElements = Forms.RadioInputString("fInactive", "0", "{fInactive0}", FB.FB_YES, "AssignableYes")
				+ Forms.RadioInputString("fInactive", "1", "{fInactive1}", FB.FB_NO, "AssignableNo");

			CDialogItem item3;
			item3 = new CDialogItem(sInactiveElements, FB.FB_ASSIGNABLE, FB.FB_ASSIGNABLE_INSTRUCTIONS);
			item3.SetHidden("{sNewClass}");
			WithStmt1.Items.Add(item3);

			// This and the next two items must stay the last three added before the loop below,
			// since the loop counts back from the end.
			WithStmt1.Items.Add(AddErrorToItem("dtStart", new CDialogItem(WidthDiv(Forms.DateInputString("dtStart" + sIdDialogEdit, "dtStart", "{dtStart}"), sWidthDate), FB.FB_START_DATE, WidthDiv(FB.Swap2(FB.FB_START_DATE_INSTRUCTIONS, FB.ExpectedDateFormat(), FB.FB_NONE), sWidthWideDate))));
			WithStmt1.Items.Add(new CDialogItem(Forms.TextInput("sStartNote", "{sStartNote}", dictTextboxAttribs), FB.FB_START_DATE_NOTE_TITLE, FB.FB_START_DATE_NOTE_INSTRUCTIONS));
			WithStmt1.Items.Add(AddErrorToItem("sMilestoneDepsControl", new CDialogItem("{sMilestoneDepsControl}", FB.FB_MILESTONE_DEPENDENCIES, WidthDiv(FB.FB_MILESTONE_DEPENDENCIES_INSTRUCTIONS, sWidthWideDate))));
			//Mark the last three items to be hidden, if a normal pgEditFixFor
			for (i = 1; i <= 3; i++)
			{
				CDialogItem itemTemp;
				itemTemp = (CDialogItem)dialog.Items[dialog.Items.Count - i];
				itemTemp.AddCssClass("{sHideableMilestoneEdit}");
			}
			//This form item is to keep the submit from working if something is wrong with one of the deps
			WithStmt1.Items.Add(AddErrorToItem("sDontSubmitYet", CDialogItem.HiddenItem("")));
			// Filled by a dependency row's delete icon before submitting, and cleared again by the
			// script added below each time the dialog appears.
			WithStmt1.Items.Add(CDialogItem.HiddenInput("DeleteFfDep", ""));
			WithStmt1.Items.Add(CDialogItem.HiddenInput("fForceShow", "{fForceShow}"));
			String sHide;
			// Click handler for the "start after" link. It unhides the collapsed rows, hides the
			// link itself, refreshes the table shadow and selects the first revealed input.
			// Returning false keeps the link from navigating. Attribute encoding is needed because
			// the script sits inside an onclick attribute.
			sHide = FB.HtmlAttributeEncode(Strings.FormatString(" $(\".HideableMilestoneEdit\").removeClass(\"{0}\"); $(\".ShowMilestoneEdit\").addClass(\"{0}\"); EditableTableManager.doSetShadow(\"{1}\"); $(\".HideableMilestoneEdit :input:first\").select(); return false; ", "dialog-item-hidden", sIdTable));

			CDialogItem itemHide;
			itemHide = new CDialogItem("<span style=\"font-size:11px\">" + FB.InsertJsClassURL(FB.FB_START_AFTER_JS_SHOW_LINK, "", "onclick=\"" + sHide + "\"", "dotted") + "</span>", FB.FB_START_AFTER);
			WithStmt1.Items.Add(itemHide);
			// Starts hidden. The script below shows it only when some rows carry the hideable
			// class.
			itemHide.SetHidden("dialog-item-hidden");
			itemHide.AddCssClass("ShowMilestoneEdit");
			// Runs each time the dialog is shown. It refreshes the dialog in the table control
			// when one exists. If the server marked rows as hideable, it hides them and shows the
			// link instead. It also clears DeleteFfDep so that an earlier dependency delete is not
			// resubmitted.
			WithStmt1.Items.Add(CDialogItem.HiddenItem(Strings.FormatString(" <script type=\"text/javascript\"> if (api.EditableTableControl) {{ var t = api.EditableTableControl.getTable(\"{0}\"); if (t) t.refreshDialog(); }} var rgHme = $(\".HideableMilestoneEdit\"); if(rgHme.length > 0) {{ /*' No data is already in the Start After fields, so hide them by default and show the \"click here\" linkerator */ rgHme.addClass(\"{1}\"); $(\".ShowMilestoneEdit\").removeClass(\"{1}\"); }} /*' Reset the DeleteFfDep field every time the dialog comes up */ $(\"input[name='DeleteFfDep']:hidden\").val(\"\"); </script> ", sIdTable, "dialog-item-hidden")));
			WithStmt1.Items.Add(DialogItemOkCancel(sIdTable));
			EditMilestoneDialogReturn = dialog;
			return EditMilestoneDialogReturn;
		}

		/// <summary>
		/// Shows only the message from CantEditMilestoneData and a dismiss button. It refreshes the
		/// table's dialog the same way the edit dialog does.
		/// </summary>
		private CSingleColumnDialog CantEditMilestoneDialog(bool fAlaCarte)
		{
			CSingleColumnDialog CantEditMilestoneDialogReturn = null;
			CSingleColumnDialog dialog;

			dialog = new CSingleColumnDialog(FB.FB_CANT_EDIT_DELETED_MILESTONE_TITLE, "400px");
			CSingleColumnDialog WithStmt2;
			WithStmt2 = dialog;
			WithStmt2.sId = sIdDialogCantEdit;
			WithStmt2.Items.Add(new CDialogItem("{sMsg}"));
			WithStmt2.Items.Add(CDialogItem.HiddenItem(Strings.FormatString(" <script type=\"text/javascript\"> if (api.EditableTableControl) {{ var t = api.EditableTableControl.getTable(\"{0}\"); if (t) t.refreshDialog(); }} </script> ", sIdTable, "dialog-item-hidden")));
			WithStmt2.Items.Add(CEditableTable.DialogItemDismissDialog(sIdTable));
			CantEditMilestoneDialogReturn = dialog;
			return CantEditMilestoneDialogReturn;
		}


		/// <summary>
		/// Same layout as the can't-edit dialog, with its own title, id and message.
		/// </summary>
		private CSingleColumnDialog CantDeleteMilestoneDialog(bool fAlaCarte)
		{
			CSingleColumnDialog CantDeleteMilestoneDialogReturn = null;
			CSingleColumnDialog dialog;

			dialog = new CSingleColumnDialog(FB.FB_CANT_DELETE_MILESTONE_TITLE, "400px");
			CSingleColumnDialog WithStmt3;
			WithStmt3 = dialog;
			WithStmt3.sId = sIdDialogCantDelete;
			WithStmt3.Items.Add(new CDialogItem("{sMsg}"));
			WithStmt3.Items.Add(CDialogItem.HiddenItem(Strings.FormatString(" <script type=\"text/javascript\"> if (api.EditableTableControl) {{ var t = api.EditableTableControl.getTable(\"{0}\"); if (t) t.refreshDialog(); }} </script> ", sIdTable, "dialog-item-hidden")));
			WithStmt3.Items.Add(CEditableTable.DialogItemDismissDialog(sIdTable));
			CantDeleteMilestoneDialogReturn = dialog;
			return CantDeleteMilestoneDialogReturn;
		}

		/// <summary>
		/// Because of the "return !" prefix, the browser's own submit or cancel goes ahead only
		/// when the table script returns a falsy value.
		/// </summary>
		private CDialogItem DialogItemOkCancel(string sTableId)
		{
			CDialogItem DialogItemOkCancelReturn = null;
			Hashtable dictSubmit;

			dictSubmit = new Hashtable();
			dictSubmit["onclick"] = "return !" + JsSubmitDialog(sTableId);
			Hashtable dictCancel;
			dictCancel = new Hashtable();
			dictCancel["onclick"] = "return !" + CEditableTable.JsHideAllDialogs(sTableId);
			DialogItemOkCancelReturn = new CDialogItem(Forms.SubmitOkCancel("OK", dictSubmit, dictCancel));
			return DialogItemOkCancelReturn;
		}

		/// <summary>
		/// fDependencies is true only for dependency deletes from DependencyHtmlRow. Ordinary OK
		/// clicks pass false.
		/// </summary>
		private string JsSubmitDialog(string sTableId, bool? fDependencies = false)
		{
			return Strings.FormatString(" MilestoneEditableTable.submitDialog(\"{0}\", {1}); ", JavaScript.JsStringEncode(sTableId), FB.SerializeBool(fDependencies.GetValueOrDefault()));
		}

		/// <summary>
		/// Starts from the stored milestone, or a blank one, and overlays only the fields present
		/// in the request. Absent fields keep their stored values. A missing id, which IntRequest
		/// reports as int.MinValue here, becomes -1. A full load also applies the pending
		/// dependency add and delete. A partial load takes only the posted dependency set.
		/// </summary>
		private CFixFor LoadMilestoneFromRequest(bool? fFullLoad = true)
		{
			CFixFor LoadMilestoneFromRequestReturn = null;
			int ixFixFor;
			CFixFor ff;

			ixFixFor = FB.IntRequest("ixFixForEditing");
			ff = CFixFor.GetFixFor(ixFixFor);
			if (ff == null)
			{
				ff = new CFixFor();
			}
			CFixFor WithStmt4;
			WithStmt4 = ff;
			WithStmt4.sFixFor = (FB.Request["sFixFor"] == null ? WithStmt4.sFixFor : FB.Request["sFixFor"]);
			WithStmt4.fInactive = (FB.Request["fInactive"] == null ? WithStmt4.fInactive : FB.BoolRequest("fInactive"));
			WithStmt4.ixProject = (fAnyProject ? -1 : ixProject);

			if (ixFixFor != int.MinValue)
			{
				WithStmt4.ixFixFor = ixFixFor;
			}
			else
			{
				WithStmt4.ixFixFor = -1;
			}
			WithStmt4.dt = (FB.Request["dt"] == null ? WithStmt4.dt : FB.DateRequest("dt"));
			WithStmt4.dtStart = (FB.Request["dtStart"] == null ? WithStmt4.dtStart : FB.DateRequest("dtStart"));
			WithStmt4.sStartNote = (FB.Request["sStartnote"] == null ? WithStmt4.sStartNote : FB.Request["sStartnote"]);
			if (fFullLoad.Value)
			{
				LoadDepsFromRequest(WithStmt4);
			}
			else
			{
				PreLoadDepsFromRequest(WithStmt4);
			}
			LoadMilestoneFromRequestReturn = ff;
			return LoadMilestoneFromRequestReturn;
		}

		/// <summary>
		/// Skips the add and delete when CheckDeps already rejected the dependency, so a refused id
		/// never enters the set. The delete runs before the add. For example, posted set "3,4" with
		/// DeleteFfDep=4 and ixFixFor=9 gives {3,9}.
		/// </summary>
		private void LoadDepsFromRequest(CFixFor ff)
		{
			PreLoadDepsFromRequest(ff);
			if (dictError.Exists("sMilestoneDepsControl"))
			{
				return;
			}

			if (FB.Request["DeleteFfDep"] != null)
			{
				ff.setixFixForDependency.Remove(FB.IntRequest("DeleteFfDep"));
			}

			if (FB.Request["ixFixFor"] != null)
			{
				ff.setixFixForDependency.Add(FB.IntRequest("ixFixFor"));
			}
		}

		/// <summary>
		/// A numeric comma list replaces the whole set, so "3,7" gives {3,7}. An empty value that
		/// is not taken as a number list clears it. An absent or malformed value leaves the stored
		/// set untouched.
		/// </summary>
		private void PreLoadDepsFromRequest(CFixFor ff)
		{
			if (FB.IsNumberList(FB.Request["setixFixForDependency"]))
			{
				ff.setixFixForDependency = new CSetInt32(Arrays.MapStringToInt32(Strings.Split(FB.Request["setixFixForDependency"], ","), s => Conversion.CLng(s)));
			}
			else if (FB.Request["setixFixForDependency"] == "")
			{
				ff.setixFixForDependency = new CSetInt32(null);
			}
		}

		/// <summary>
		/// Checks the posted release date against both directions of dependency. The milestone must
		/// not fall strictly before anything it depends on, and nothing depending on it may fall
		/// strictly before it. A date that fails CheckDate returns true here, so it does not block.
		/// The first conflict writes dictError["dt"] and returns false. Dependencies that no longer
		/// load are skipped.
		/// </summary>
		private bool AfterAllDeps(string ctzsdt, CFixFor ff)
		{
			bool AfterAllDepsReturn = false;
			Wasabi.Runtime.Error swallow_this = new Wasabi.Runtime.Error();
			DateTime dt;
			dt = default(DateTime);
			bool fReplacedFixForDate;
			fReplacedFixForDate = false;
			try
			{
				if (!CFixFor.CheckDate(ctzsdt))
				{
					AfterAllDepsReturn = true;
					return AfterAllDepsReturn;
				}
				dt = ff.dt;
				// The posted date is put on ff temporarily so IsStrictlyBefore compares against
				// it. The finally block restores the stored date on every exit, including early
				// returns, but only if it was replaced.
				ff.dt = CFixFor.DtFromCTZsDate(ctzsdt);
				fReplacedFixForDate = true;
				int ixFixForDep;
				foreach (int tempLoopVar_ixFixForDep in ff.setixFixForDependency.ToArray())
				{
					ixFixForDep = tempLoopVar_ixFixForDep;
					CFixFor ffDep;
					ffDep = CFixFor.GetFixFor(ixFixForDep);
					if (ffDep != null && ff.IsStrictlyBefore(ffDep))
					{
						dictError["dt"] = FB.Swap2(FB.FB_MILESTONE_BEFORE, SafeFixForName(ff), SafeFixForName(ffDep));
						AfterAllDepsReturn = false;
						return AfterAllDepsReturn;
					}
				}

				int ixFixForDepOnMe;
				foreach (int tempLoopVar_ixFixForDepOnMe in ff.setixFixForDependsOnMe.ToArray())
				{
					ixFixForDepOnMe = tempLoopVar_ixFixForDepOnMe;
					CFixFor ffDepOnMe;
					ffDepOnMe = CFixFor.GetFixFor(ixFixForDepOnMe);
					if (ffDepOnMe != null && ffDepOnMe.IsStrictlyBefore(ff))
					{
						dictError["dt"] = FB.Swap2(FB.FB_MILESTONE_AFTER, SafeFixForName(ffDepOnMe), SafeFixForName(ff));
						AfterAllDepsReturn = false;
						return AfterAllDepsReturn;
					}
				}

				AfterAllDepsReturn = true;
			}
			finally
			{
				if (fReplacedFixForDate)
				{
					ff.dt = dt;
				}
			}

			return AfterAllDepsReturn;
		}

		/// <summary>
		/// In fAlaCarte mode it returns an XML envelope holding the table XML, marked with
		/// ixFixForChanged. It also carries the row-hiding script and a refreshed DB.FixFor list,
		/// both as CDATA. Otherwise it writes the HTML table, declares the expanded flag through
		/// FixForTableJSHTML, and adds instructions for the chosen scope.
		/// </summary>
		internal void PgListFixFors()
		{
			CEditableTable table;
			table = MilestoneTable();
			if (FB.fAlaCarte)
			{
				FB.AlaCarteStart();
				FB.Response.Write("<editfixfors>\r\n\t\t\t\t<tableResult>");
				FB.Response.Write(table.RenderXml(Conversion.CStr(ixFixForChanged)));
				FB.Response.Write("</tableResult>\r\n\t\t\t\t");
				FB.Response.Write(Xml.CDataElement("FixForTableJS", FB.Response.PictureOf<CEditableTable>(FixForTableJS, table)));
				FB.Response.Write("\r\n\t\t\t\t");
				FB.Response.Write(Xml.CDataElement("DBRefresh", "DB.FixFor = " + FB.FixForsAsJSList()));
				FB.Response.Write("\r\n\t\t\t</editfixfors>");
				FB.AlaCarteStop();
			}
			else
			{
				FB.JSPackageTag("EditMilestone");
				FB.Response.Write(table.RenderHtml());
				FixForTableJSHTML(table);
				if (fAnyProject)
				{
					FB.DlgInstructions(FB.FB_EXPLAIN_GLOBAL_FIXFORS);
				}
				else
				{
					FB.DlgInstructions(FB.FB_EXPLAIN_FIXFORS);
				}
			}
		}

		/// <summary>
		/// Loads the milestone from the request, not the database alone, so a dialog re-shown after
		/// a failed save keeps the typed values next to their dictError messages. Users who are not
		/// project admins get the main menu in the HTML path and no output in fAlaCarte mode.
		/// </summary>
		internal void PgEditFixFor()
		{
			CFixFor ffEditing;
			if (FB.IsProjectAdmin(ixProject))
			{
				ffEditing = LoadMilestoneFromRequest();

				if (FB.fAlaCarte)
				{
					FB.AlaCarteStart();
					FB.Response.Write(CEditableTable.RenderDialogXml(EditMilestoneDialog(true), EditMilestoneData(ffEditing, FB.BoolRequest("fForceShow"))));
					FB.AlaCarteStop();
				}
				else
				{
					FB.JSPackageTag("EditMilestone");
					FB.Response.Write("<form method=\"post\" action=\"default.asp\" enctype=\"multipart/form-data\" name=\"formWithProject\" id=\"formWithProject\">");
					FB.Response.Write(CDialogTemplate.RenderDialogHtml(EditMilestoneDialog(false), EditMilestoneData(ffEditing, FB.BoolRequest("fForceShow"))));
					FB.Response.Write("</form>");
				}
			}
			else
			{
				if (!FB.fAlaCarte)
				{
					FB.MainMenu();
				}
			}
		}

		/// <summary>
		/// Admin check and output paths match PgEditFixFor. The HTML form posts back to the project
		/// page.
		/// </summary>
		internal void PgCantEditFixFor()
		{
			CFixFor ffCantEdit;
			if (FB.IsProjectAdmin(ixProject))
			{
				ffCantEdit = LoadMilestoneFromRequest();
				if (FB.fAlaCarte)
				{
					FB.AlaCarteStart();
					FB.Response.Write(CEditableTable.RenderDialogXml(CantEditMilestoneDialog(true), CantEditMilestoneData(ffCantEdit)));
					FB.AlaCarteStop();
				}
				else
				{
					FB.Response.Write("<form method=\"post\" action=\"");
					FB.Response.Write(MilestonePageUrl());
					FB.Response.Write("\" enctype=\"multipart/form-data\">");
					FB.Response.Write(CDialogTemplate.RenderDialogHtml(CantEditMilestoneDialog(false), CantEditMilestoneData(ffCantEdit)));
					FB.Response.Write("</form>");
				}
			}
			else
			{
				if (!FB.fAlaCarte)
				{
					FB.MainMenu();
				}
			}
		}

		/// <summary>
		/// Same flow as PgCantEditFixFor, using the can't-delete dialog and message.
		/// </summary>
		internal void PgCantDeleteFixFor()
		{
			CFixFor ffCantDelete;
			if (FB.IsProjectAdmin(ixProject))
			{
				ffCantDelete = LoadMilestoneFromRequest();
				if (FB.fAlaCarte)
				{
					FB.AlaCarteStart();
					FB.Response.Write(CEditableTable.RenderDialogXml(CantDeleteMilestoneDialog(true), CantDeleteMilestoneData(ffCantDelete)));
					FB.AlaCarteStop();
				}
				else
				{
					FB.Response.Write("<form method=\"post\" action=\"");
					FB.Response.Write(MilestonePageUrl());
					FB.Response.Write("\" enctype=\"multipart/form-data\">");
					FB.Response.Write(CDialogTemplate.RenderDialogHtml(CantDeleteMilestoneDialog(false), CantDeleteMilestoneData(ffCantDelete)));
					FB.Response.Write("</form>");
				}
			}
			else
			{
				if (!FB.fAlaCarte)
				{
					FB.MainMenu();
				}
			}
		}

		/// <summary>
		/// Steps run in a fixed order. CheckDeps comes first, and an fDepsOnly request stops after
		/// it. A non-OK post in HTML mode triggers the redirect. Id -1 becomes a creation. An
		/// existing milestone must match this editor's scope and the caller must hold the right
		/// admin rights; otherwise it returns silently. Dependencies from the request are applied
		/// before AfterAllDeps and Modify run.
		/// </summary>
		internal void PreEditFixFor()
		{
			int ixFixFor;
			CFixFor ff;
			string sMessage;
			string sDateMessage;
			string sStartAfterMessage;
			if (!CheckDeps())
			{
				return;
			}

			if (FB.BoolRequest("fDepsOnly"))
			{
				return;
			}

			if (!FB.fAlaCarte && !(FB.Request["OK"] == FB.FB_OK))
			{
				RedirectToFixForPage();
			}
			ixFixFor = FB.IntRequest("ixFixForEditing");
			if (ixFixFor == -1)
			{
				PreNewFixFor();
				return;
			}
			ff = CFixFor.GetFixFor(ixFixFor);
			if (ff != null && ff.ixProject == (fAnyProject ? -1 : ixProject) && (fAnyProject ? FB.IsSiteAdmin(FB.GetPersonID()) : FB.IsProjectAdmin(ixProject)))
			{
				sMessage = "";
				sDateMessage = "";
				sStartAfterMessage = "";
				LoadDepsFromRequest(ff);
				if (!AfterAllDeps(FB.Request["dt"], ff))
				{
					return;
				}
				// Modify receives the raw posted strings. On failure each of its three messages
				// goes to the dialog field it describes.
				if (ff.Modify(FB.Request["sFixFor"], FB.Request["dt"], FB.BoolRequest("fInactive"), FB.Request["dtStart"], FB.Request["sStartNote"], ref sMessage, ref sDateMessage, ref sStartAfterMessage))
				{
					ixFixForChanged = ff.ixFixFor;
					RedirectToFixForPage();
				}
				else
				{
					if (Strings.Len(sDateMessage) > 0)
					{
						dictError["dt"] = sDateMessage;
					}
					if (Strings.Len(sMessage) > 0)
					{
						dictError["sFixFor"] = sMessage;
					}
					if (Strings.Len(sStartAfterMessage) > 0)
					{
						dictError["dtStart"] = sStartAfterMessage;
					}
				}
			}
		}

		/// <summary>
		/// Same sequence as PreEditFixFor, but the rights check depends only on scope and the
		/// milestone is built with Create. The new id it is given becomes ixFixForChanged.
		/// </summary>
		internal void PreNewFixFor()
		{
			CFixFor ff;
			bool fCanModify;
			string sMessage;
			string sDateMessage;
			string sStartAfterMessage;
			if (!CheckDeps())
			{
				return;
			}

			if (FB.BoolRequest("fDepsOnly"))
			{
				return;
			}

			if (!FB.fAlaCarte && !(FB.Request["OK"] == FB.FB_OK))
			{
				RedirectToFixForPage();
			}
			ff = new CFixFor();
			fCanModify = false;
			if (fAnyProject)
			{
				fCanModify = FB.IsSiteAdmin(FB.GetPersonID());
			}
			else
			{
				fCanModify = FB.IsProjectAdmin(ixProject);
			}
			if (fCanModify)
			{
				sMessage = "";
				sDateMessage = "";
				sStartAfterMessage = "";
				LoadDepsFromRequest(ff);
				if (!AfterAllDeps(FB.Request["dt"], ff))
				{
					return;
				}
				if (ff.Create((fAnyProject ? -1 : ixProject), FB.Request["sFixFor"], FB.Request["dt"], FB.BoolRequest("fInactive"), FB.Request["dtStart"], FB.Request["sStartNote"], ref sMessage, ref sDateMessage, ref sStartAfterMessage))
				{
					ixFixForChanged = ff.ixFixFor;
					RedirectToFixForPage();
				}
				else
				{
					if (Strings.Len(sDateMessage) > 0)
					{
						dictError["dt"] = sDateMessage;
					}
					if (Strings.Len(sMessage) > 0)
					{
						dictError["sFixFor"] = sMessage;
					}
					if (Strings.Len(sStartAfterMessage) > 0)
					{
						dictError["dtStart"] = sStartAfterMessage;
					}
				}
			}
		}

		/// <summary>
		/// A pending dependency delete sets sDontSubmitYet, so the dialog's hidden error item holds
		/// back the final submit. When a dependency is being added, the checks run in order:
		/// editing milestone exists (unless -1), dependency exists, not itself, not already
		/// present, no cycle, not dated after the milestone. The first failure writes
		/// sMilestoneDepsControl and returns false. With no add requested the result is true.
		/// </summary>
		internal bool CheckDeps()
		{
			bool CheckDepsReturn = false;
			int ixFixForDep;
			int ixFixForEditing;
			CFixFor ffDep;
			CFixFor ff;

			if (Strings.Len(FB.Request["DeleteFfDep"]) > 0)
			{
				dictError["sDontSubmitYet"] = Conversion.CStr(true);
			}

			if (Strings.Len(FB.Request["ixFixFor"]) > 0)
			{
				ixFixForDep = FB.IntRequest("ixFixFor");
				ixFixForEditing = FB.IntRequest("ixFixForEditing");

				if (ixFixForEditing != -1 && CFixFor.GetFixFor(ixFixForEditing) == null)
				{
					dictError["sMilestoneDepsControl"] = FB.Swap1(FB.FB_CANNOT_LOAD_MILESTONE, Conversion.CStr(ixFixForEditing));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}

				ffDep = CFixFor.GetFixFor(ixFixForDep);
				if (ffDep == null)
				{
					dictError["sMilestoneDepsControl"] = FB.Swap1(FB.FB_CANNOT_LOAD_MILESTONE, Conversion.CStr(ixFixForDep));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}
				//Always loaded to the current state, so no error or anything if you fail this check
				ff = LoadMilestoneFromRequest(false);
				//Identical
				if (ixFixForEditing == ixFixForDep)
				{
					dictError["sMilestoneDepsControl"] = FB.Swap1(FB.FB_CANNOT_DEPEND_ON_ITSELF, SafeFixForName(ff));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}

				// This set comes from the partial load above, which does not apply the pending
				// add. A full load would already contain ixFixForDep and would always fail this
				// check.
				if (ff.setixFixForDependency.Contains(ixFixForDep))
				{
					dictError["sMilestoneDepsControl"] = FB.Swap2(FB.FB_ALREADY_DEPENDS_ON, SafeFixForName(ff), SafeFixForName(ffDep));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}

				//Cycle
				if (ffDep.DependsOn(ff))
				{
					dictError["sMilestoneDepsControl"] = FB.Swap2(FB.FB_MILESTONE_CYCLE, SafeFixForName(ff), SafeFixForName(ffDep));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}

				// For example, if milestone 5 is dated before the milestone being added as its
				// dependency, the add is refused here.
				if (ff.IsStrictlyBefore(ffDep))
				{
					dictError["sMilestoneDepsControl"] = FB.Swap2(FB.FB_MILESTONE_BEFORE, SafeFixForName(ff), SafeFixForName(ffDep));
					CheckDepsReturn = false;
					return CheckDepsReturn;
				}
			}

			CheckDepsReturn = true;
			return CheckDepsReturn;
		}

		/// <summary>
		/// The two entry points differ only in the flag passed to SetDeleted.
		/// </summary>
		internal void PreDeleteFixFor()
		{
			SetDeleted(FB.IntRequest("ixFixForEditing"), true);
		}

		internal void PreUndeleteFixFor()
		{
			SetDeleted(FB.IntRequest("ixFixForEditing"), false);
		}

		/// <summary>
		/// ixFixForChanged is recorded before any lookup, so it is set even for an id that does not
		/// load. A missing milestone, or one whose CanEdit is false, ends silently. Otherwise a
		/// parameterized update stores 1 or 0 and the page redirects.
		/// </summary>
		private void SetDeleted(int ixFixFor, bool fDeleted)
		{
			CFixFor ff;
			CCmd cmd;

			ixFixForChanged = ixFixFor;
			ff = CFixFor.GetFixFor(ixFixFor);
			if (ff == null)
			{
				return;
			}
			if (!ff.CanEdit)
			{
				return;
			}
			cmd = FB.GetCmd("UPDATE FixFor SET fDeleted = ? WHERE ixFixFor = ?", "II");
			cmd.SetParam(1, (fDeleted ? 1 : 0));
			cmd.SetParam(2, ixFixFor);
			cmd.ExecuteNonQuery();
			RedirectToFixForPage();
		}

		/// <summary>
		/// The href is the plain delete URL. The onclick calls the page's DeleteFixFor script with
		/// the table, milestone, project and scope, then returns false.
		/// </summary>
		private string DeleteFixForLink(int ixFixFor)
		{
			return FB.Response.PictureOf<string, string, string, string>(FB.DeleteIconJS, FB.HtmlAttributeEncode(DeleteMilestoneUrl(ixFixFor)), "DeleteFixFor('" + sIdTable + "',this," + ixFixFor + "," + ixProject + "," + FB.SFromBool(fAnyProject) + ");return false;\" ", null, null);
		}

		private string UndeleteFixForLink(int ixFixFor)
		{
			return FB.Response.PictureOf<string, string, string, string>(FB.UndeleteIconJS, FB.HtmlAttributeEncode(UndeleteMilestoneUrl(ixFixFor)), "UndeleteFixFor('" + sIdTable + "',this," + ixFixFor + "," + ixProject + "," + FB.SFromBool(fAnyProject) + ");return false;\" ", null, null);
		}

		private string WidthDiv(string s, string width)
		{
			return "<div style=\"width:" + width + "\">" + s + "</div>";
		}

		/// <summary>
		/// Writes the dependency table into the response; EditMilestoneData captures it as a
		/// string. Ids are sorted with DependencySorter. Ids that no longer load are removed from
		/// ff's set. The hidden setixFixForDependency input written at the end therefore lists only
		/// the dependencies actually shown, and the next post carries that cleaned set.
		/// </summary>
		[Picture]
		private void DependencyHtml(CFixFor ff)
		{
			string sIdTable;
			//The sorted order of the dependencies
			int[] rgixFixForDep;
			bool fFfDep;
			int ixFixForDep;
			CFixFor ffDep;
			string sDeps;
			sIdTable = "Dependency" + ff.ixFixFor + "Table";
			DependencyHtmlBeginTable(sIdTable);
			rgixFixForDep = ff.setixFixForDependency.ToArray();
			Array.Sort(rgixFixForDep, DependencySorter.GetSorter());
			fFfDep = false;
			foreach (int tempLoopVar_ixFixForDep in rgixFixForDep)
			{
				ixFixForDep = tempLoopVar_ixFixForDep;
				ffDep = CFixFor.GetFixFor(ixFixForDep);
				if (ffDep != null)
				{
					fFfDep = true;
					DependencyHtmlRow(ffDep, sIdTable, ff);
				}
				else
				{
					ff.setixFixForDependency.Remove(ixFixForDep);
				}
			}
			if (!fFfDep)
			{
				// Three matches the icon, name and date columns of the header.
				FB.NoResultsRow(3);
			}
			DependencyHtmlEndTable();
			sDeps = Strings.Join(ff.setixFixForDependency.ToArray(), ",");
			FB.Response.Write(Forms.HiddenInput("setixFixForDependency", sDeps));
		}

		/// <summary>
		/// The header has three columns: delete icon, name and release date.
		/// </summary>
		private void DependencyHtmlBeginTable(string sId)
		{
			FB.EditableTableBodyBegin(sId, "500px");
			FB.Response.Write("\r\n\t\t\t<thead>\r\n\t\t\t\t<tr>\r\n\t\t\t\t\t<th align=\"left\" style=\"width: 16px\">&nbsp;</th>\r\n\t\t\t\t\t<th align=\"left\">");
			FB.Response.Write(FB.FB_FIX_FOR_NAME);
			FB.Response.Write("</th>\r\n\t\t\t\t\t<th align=\"left\">");
			FB.Response.Write(FB.FB_RELEASE_DATE);
			FB.Response.Write("</th>\r\n\t\t\t\t</tr>\r\n\t\t\t</thead>\r\n\r\n\t\t\t<tbody>\r\n\t\t");
		}

		/// <summary>
		/// The delete icon's href reopens the edit page with DeleteFfDep and the full current set.
		/// Its onclick fills the hidden DeleteFfDep input and submits through the milestone table's
		/// dialog with fDependencies true. The date is hidden as "-" unless the dependency is
		/// readable.
		/// </summary>
		private void DependencyHtmlRow(CFixFor ffDep, string sId, CFixFor ff)
		{
			FB.Response.Write("\r\n\t\t<tr ");
			FB.Response.Write(FB.ZebraClass());
			FB.Response.Write(" ");
			FB.Response.Write(FB.EditableRowId(sId, Conversion.CStr(ffDep.ixFixFor)));
			FB.Response.Write(">\r\n\t\t\t<td style=\"width: 16px\">\r\n\t\t\t\t");
			FB.DeleteIconJS(FB.HtmlAttributeEncode(EditMilestoneUrl(ff.ixFixFor) + "&DeleteFfDep=" + ffDep.ixFixFor + "&setixFixForDependency=" + Strings.Join(ff.setixFixForDependency.ToArray(), ",")), FB.HtmlAttributeEncode("$(\"input[name='DeleteFfDep']:hidden\").val(\"" + ffDep.ixFixFor + "\"); return !" + JsSubmitDialog(sIdTable, true)));
			FB.Response.Write("\r\n\t\t\t</td>\r\n\t\t\t<td");
			FB.Response.Write((ffDep.fDeleted? " class=\"disabled\"" : ""));
			FB.Response.Write(">\r\n\t\t\t\t");
			FB.Response.Write(SafeFixForName(ffDep));
			FB.Response.Write("\r\n\t\t\t</td>\r\n\t\t\t<td");
			FB.Response.Write((ffDep.fDeleted ? " class=\"disabled\"" : ""));
			FB.Response.Write(">\r\n\t\t\t\t");
			FB.Response.Write((ffDep.IsReadable() ? FixForDateFromDB(ffDep.dt) : "-"));
			FB.Response.Write("\r\n\t\t\t</td>\r\n\t\t</tr>\r\n\t\t");
		}

		/// <summary>
		/// The add row calls addFfRow with a project id, the table id and the requested ixFixFor. A
		/// posted ixProject takes priority, and the editor's project is used when it is absent. A
		/// hidden row holds the dependency picker menu. The closing script clicks the add link when
		/// fShowDepsAdder equals "1", reopening the picker after a rejected add.
		/// </summary>
		private void DependencyHtmlEndTable()
		{
			string sUrl;
			int ixProject;
			string sClickJs;

			sUrl = "#TODO";
			ixProject = FB.IntRequest("ixProject");
			if (ixProject == int.MinValue)
			{
				ixProject = this.ixProject;
			}
			sClickJs = FB.HtmlAttributeEncode(Strings.FormatString("addFfRow({0}, \"{1}\", {2}); return false;", ixProject, sIdTable, FB.IntRequest("ixFixFor")));
			FB.Response.Write("\r\n\t\t\t<tr class=\"");
			FB.Response.Write(FB.ZebraFooterClass());
			FB.Response.Write("\" id=\"newFfDepRow\">\r\n\t\t\t\t<th align=\"left\">\r\n\t\t\t\t\t");
			FB.NewIconJS(sUrl, sClickJs);
			FB.Response.Write("\r\n\t\t\t\t</th>\r\n\t\t\t\t<th colspan=\"2\" align=\"left\">\r\n\t\t\t\t\t<a href=\"");
			FB.Response.Write(sUrl);
			FB.Response.Write("\" onclick=\"");
			FB.Response.Write(sClickJs);
			FB.Response.Write("\" id=\"addNewDepLink\">");
			FB.Response.Write(FB.FB_ADD_NEW_DEPENDENCY);
			FB.Response.Write("</a>\r\n\t\t\t\t</th>\r\n\t\t\t</tr>\r\n\t\t\t<tr class=\"");
			FB.Response.Write(FB.ZebraFooterClass());
			FB.Response.Write("\" style=\"display:none\" id=\"menuNewFfDepRow\"><th colspan=\"3\" id=\"menuNewFfDepCell\"><div id=\"menuNewFfDepDiv\"><span>&nbsp;</span></div></th></tr>\r\n\r\n\t\t\t</tbody>\r\n\t\t\t");
			FB.Response.Write("\r\n\t\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t\t\t<!--\r\n\t\t\t\tif($(\"input[name=fShowDepsAdder]\").val() == \"1\") { $(\"#addNewDepLink\").click(); }\r\n\t\t\t//-->\r\n\t\t\t</script>\r\n\t\t");
			FB.EditableTableBodyEnd();
		}

		/// <summary>
		/// Builds the table and its three dialog templates. Each row adds template data keyed by
		/// its ixFixFor, and the footer adds key -1 for a new milestone. Rows come sorted by
		/// fInactive, then fDeleted, then the default order, so assignable milestones come first.
		/// Deleted or inactive rows get the "hidden" class. When any exist, a noDisplay row offers
		/// a link that reveals them.
		/// </summary>
		private CEditableTable MilestoneTable()
		{
			CEditableTable MilestoneTableReturn = null;
			CDialogTemplate etEditDialogTemplate;
			CDialogTemplate etCantEditDialogTemplate;
			CDialogTemplate etCantDeleteDialogTemplate;
			CEditableTable table;
			RecordSet rs;
			bool fAnyDeleted;
			int ixFixFor = 0;
			CEditableTableRow row;
			bool fDeleted;
			bool fInactive;
			CEditableTableRow WithStmt5;
			CFixFor ff;
			CEditableTableRow rowHidden;
			CEditableTable WithStmt6;

			table = new CEditableTable(sIdTable);
			CEditableTable WithStmt7;
			etEditDialogTemplate = new CDialogTemplate(EditMilestoneDialog(true));
			etCantEditDialogTemplate = new CDialogTemplate(CantEditMilestoneDialog(true));
			etCantDeleteDialogTemplate = new CDialogTemplate(CantDeleteMilestoneDialog(true));
			WithStmt7 = table;
			WithStmt7.sWidth = "750px";
			WithStmt7.Header.AddCell(FB.FB_EDIT, "iconColumn");
			WithStmt7.Header.AddCell(FB.FB_DELETE, "iconColumn");
			WithStmt7.Header.AddCell(FB.FB_FIX_FOR_NAME, "nowrap");
			WithStmt7.Header.AddCell(FB.FB_ASSIGNABLE, "iconColumn");
			WithStmt7.Header.AddCell(FB.FB_RELEASE_DATE, "nowrap");
			WithStmt7.Header.AddCell(FB.FB_START_DATE, "nowrap");
			WithStmt7.Header.AddCell(FB.FB_MILESTONE_DEPENDENCIES, "nowrap");
			rs = CFixForList.ListNow(fAnyProject ? -1 : ixProject, true, true, "FixFor.fInactive, FixFor.fDeleted, " + CFixForQuery.DefaultOrderBy());

			fAnyDeleted = false;
			while (!rs.EOF)
			{
				ixFixFor = (int)rs["ixFixFor"].Value;
				row = new CEditableTableRow(Conversion.CStr(ixFixFor));
				fDeleted = !(FB.NullToZero(rs["fDeleted"]) == 0);
				fInactive = !(FB.NullToZero(rs["fInactive"]) == 0);
				fAnyDeleted = fAnyDeleted || fDeleted || fInactive;
				WithStmt5 = row;
				if (fDeleted || fInactive)
				{
					WithStmt5.sCssClass = "hidden";
				}
				//Edit Icon, if the FixFor isn't deleted, else disabled edit icon
				if (fDeleted)
				{
					WithStmt5.AddCell(CEditableTable.LinkShowDialogDisabledEditIcon(sIdTable, sIdDialogCantEdit, Conversion.CStr(ixFixFor), CantEditMilestoneUrl(ixFixFor)), "iconColumn");
				}
				else
				{
					WithStmt5.AddCell(CEditableTable.LinkShowDialogEditIcon(sIdTable, sIdDialogEdit, Conversion.CStr(ixFixFor), EditMilestoneUrl(ixFixFor)), "iconColumn");
				}
				//Delete Icon, if the FixFor isn't used, else disabled delete icon
				if (fInactive)
				{
					WithStmt5.AddCell((fDeleted ? UndeleteFixForLink(ixFixFor) : DeleteFixForLink(ixFixFor)), "iconColumn");
				}
				else
				{
					WithStmt5.AddCell(CEditableTable.LinkShowDialog(sIdTable, sIdDialogCantDelete, Conversion.CStr(ixFixFor), CantDeleteMilestoneUrl(ixFixFor), FB.DeleteDisabledIconOnly()), "iconColumn");
				}
				if (fDeleted)
				{
					WithStmt5.AddCell(FB.UnicodeClean((string)rs["sFixFor"].Value));
				}
				else
				{
					WithStmt5.AddCell(CEditableTable.LinkShowDialog(sIdTable, sIdDialogEdit, Conversion.CStr(ixFixFor), EditMilestoneUrl(ixFixFor), FB.UnicodeClean(FB.NullToBlank(rs["sFixFor"]))));
				}
				WithStmt5.AddCell((fInactive ? FB.FB_NO : FB.FB_YES), "iconColumn");

				WithStmt5.AddCell(FixForDateFromDB(FB.NullToInvalidDate(rs["dt"])));
				ff = new CFixFor();
				ff.Load(rs);
				WithStmt5.AddCell(FB.Response.PictureOf<CFixFor>(StartDateHtml, ff));

				WithStmt5.AddCell(FB.Response.PictureOf<CFixFor>(ExplainDependenciesHtml, ff));
				table.Body.Rows.Add(row);
				etEditDialogTemplate.AddTemplateData(Conversion.CStr(ixFixFor), EditMilestoneData(rs));
				etCantEditDialogTemplate.AddTemplateData(Conversion.CStr(ixFixFor), CantEditMilestoneData(rs));
				etCantDeleteDialogTemplate.AddTemplateData(Conversion.CStr(ixFixFor), CantDeleteMilestoneData(rs));
				rs.MoveNext();
			}
			FB.CloseRS(ref rs);

			WithStmt6 = table;
			WithStmt6.Footer.AddCell(CEditableTable.LinkShowDialog(sIdTable, sIdDialogEdit, Conversion.CStr(-1), CreateMilestoneUrl(), Icons.NewIcon()), "iconColumn");
			// The colspan is the header count minus the icon cell, 7 - 1 = 6, so the footer spans
			// the full width.
			WithStmt6.Footer.AddCellWithColspan(CEditableTable.LinkShowDialog(sIdTable, sIdDialogEdit, Conversion.CStr(-1), CreateMilestoneUrl(), FB.FB_NEW_FIX_FOR_VERSION), WithStmt6.Header.Cells.Count - 1);
			etEditDialogTemplate.AddTemplateData(Conversion.CStr(-1), CreateMilestoneData());
			WithStmt6.AddDialogTemplate(sIdDialogEdit, etEditDialogTemplate);
			WithStmt6.AddDialogTemplate(sIdDialogCantEdit, etCantEditDialogTemplate);
			WithStmt6.AddDialogTemplate(sIdDialogCantDelete, etCantDeleteDialogTemplate);
			if (fAnyDeleted)
			{
				rowHidden = new CEditableTableRow(Conversion.CStr(ixFixFor));
				rowHidden.sCssClass = "noDisplay";
				rowHidden.AddCell("&nbsp;");
				// One blank cell plus colspan 6 covers the seven header columns.
				rowHidden.AddCellWithColspan(FB.InsertJsClassURL(FB.FB_DISPLAY_DELETED_PAST_MILESTONES, "", "onclick=\"" + FB.Response.PictureOf<CEditableTable>(ShowHiddenMilestoneJS, table) + "; return false;\"", "dotted"), 6);
				table.Body.Rows.Add(rowHidden);
			}
			MilestoneTableReturn = table;
			return MilestoneTableReturn;
		}

		/// <summary>
		/// Information.vbInvalidDate marks a missing date and shows as FB_NONE in parentheses. Any
		/// other value is formatted by CTZsDateRawFromUTC.
		/// </summary>
		internal static string FixForDateFromDB(DateTime dt)
		{
			string FixForDateFromDBReturn = null;
			//Shows -none- if there's no fixfor date at all.
			if (dt == Information.vbInvalidDate)
			{
				FixForDateFromDBReturn = "(" + FB.FB_NONE + ")";
			}
			else
			{
				FixForDateFromDBReturn = FB.CTZsDateRawFromUTC(dt);
			}
			return FixForDateFromDBReturn;
		}

		/// <summary>
		/// The note is trimmed only to test whether it is empty, which decides between the date
		/// alone and the date with its note. A missing start date writes &amp;nbsp; so the cell is
		/// not empty.
		/// </summary>
		[Picture]
		private static void StartDateHtml(CFixFor ff)
		{
			string sStartNote;
			if (ff.dtStart != Information.vbInvalidDate)
			{
				sStartNote = Strings.Trim(FB.UnicodeClean(ff.sStartNote));
				if (Strings.Len(sStartNote) > 0)
				{
					FB.Response.Write(FB.Swap2(FB.FB_START_DATE_EXPLANATION, FB.CTZsDateRawFromUTC(ff.dtStart), FB.UnicodeClean(ff.sStartNote)));
				}
				else
				{
					FB.Response.Write(FB.CTZsDateRawFromUTC(ff.dtStart));
				}
			}
			else
			{
				FB.Response.Write("&nbsp;");
			}
		}

		/// <summary>
		/// The project prefix is added unless the milestone's project equals ixHideProject, which
		/// defaults to int.MinValue. For example, project Alpha's milestone 1.0 gives "Alpha: 1.0",
		/// but only "1.0" when FixForLink passes Alpha's own id. An unreadable milestone shows only
		/// FB_RELEASE and its id.
		/// </summary>
		private static string SafeFixForName(CFixFor ff, int? ixHideProject = null)
		{
			string SafeFixForNameReturn = null;
			string sPrefix;
			if (!ixHideProject.HasValue)
			{
				ixHideProject = int.MinValue;
			}
			if (ff.IsReadable())
			{
				sPrefix = "";
				if (ixHideProject.Value != ff.ixProject)
				{
					sPrefix = FB.UnicodeClean(ff.sProject) + ": ";
				}
				SafeFixForNameReturn = sPrefix + FB.UnicodeClean(ff.sFixFor);
			}
			else
			{
				SafeFixForNameReturn = FB.FB_RELEASE + " " + ff.ixFixFor;
			}
			return SafeFixForNameReturn;
		}

		/// <summary>
		/// Writes a comma-separated list of dependency links in sorted order, skipping ids that no
		/// longer load. fFirstTime stays true when nothing was written, including when every id is
		/// missing, and then &amp;nbsp; fills the cell.
		/// </summary>
		[Picture]
		private void ExplainDependenciesHtml(CFixFor ff)
		{
			bool fFirstTime;
			int[] rgixDepsFFs;
			int ixDepFF;
			CFixFor ffDep;
			fFirstTime = true;
			rgixDepsFFs = ff.setixFixForDependency.ToArray();
			Array.Sort(rgixDepsFFs, DependencySorter.GetSorter());
			if (Information.UBound(rgixDepsFFs) > -1)
			{
				foreach (int tempLoopVar_ixDepFF in rgixDepsFFs)
				{
					ixDepFF = tempLoopVar_ixDepFF;
					ffDep = CFixFor.GetFixFor(ixDepFF);
					if (ffDep != null)
					{
						if (!fFirstTime)
						{
							FB.Response.Write(", ");
						}
						fFirstTime = false;
						FixForLink(ff, ffDep);
					}
				}
				
			}
			if (fFirstTime)
			{
				FB.Response.Write("&nbsp;");
			}
			
		}

		/// <summary>
		/// A deleted dependency is wrapped in a disabled span with no link. A writable one links to
		/// #releases when it is in the same project, to #globalreleases when it is shared (-1), and
		/// to its own project page otherwise. Anything else is plain text. The finally block closes
		/// whichever tag was opened, even if writing the name throws.
		/// </summary>
		private void FixForLink(CFixFor ff, CFixFor ffDep)
		{
			Wasabi.Runtime.Error swallow_this = new Wasabi.Runtime.Error();
			bool fDisabled = false;
			bool fStartedLink = false;
			try
			{
				if (ffDep.fDeleted)
				{
					FB.Response.Write("<span class=\"disabled\">");
					fDisabled = true;
				}
				else if (ffDep.IsWritable())
				{
					if (ffDep.ixProject == ff.ixProject)
					{
						FB.Response.Write("<a href=\"#releases\"");
					}
					else if (ffDep.ixProject == -1)
					{
						FB.Response.Write("<a href=\"#globalreleases\"");
					}
					else
					{
						FB.Response.Write("<a href=\"" + FB.HtmlAttributeEncode(MilestonePageUrl(ffDep.ixProject, "releases")) + "\"");
					}

					if (ffDep.fDeleted)
					{
						FB.Response.Write(" class=\"disabled\"");
					}
					FB.Response.Write(">");
					fStartedLink = true;
				}
				
				FB.Response.Write(SafeFixForName(ffDep, ff.ixProject));
			}
			finally
			{
				if (fDisabled)
				{
					FB.Response.Write("</span>");
				}
				if (fStartedLink)
				{
					FB.Response.Write("</a>");
				}
			}
		}

		/// <summary>
		/// For example, table id idMilestoneEditor5any… gives the JavaScript global
		/// g_fidMilestoneEditor5any…Expanded.
		/// </summary>
		private string TableExpandedVarJS(CEditableTable table)
		{
			return "g_f" + table.sId + "Expanded";
		}

		/// <summary>
		/// Sets the expanded flag before showing the rows. FixForTableJS then leaves them visible
		/// when the table is re-rendered.
		/// </summary>
		[Picture]
		private void ShowHiddenMilestoneJS(CEditableTable table)
		{
			FB.Response.Write(TableExpandedVarJS(table));
			FB.Response.Write(" = true; showHiddenRows('container");
			FB.Response.Write(table.sId);
			FB.Response.Write("');");
		}

		/// <summary>
		/// Declares the expanded flag as false before running the hide script. The fAlaCarte path
		/// in PgListFixFors sends only FixForTableJS, without this declaration.
		/// </summary>
		private void FixForTableJSHTML(CEditableTable table)
		{
			FB.Response.Write("\r\n\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t\t<!--\r\n\t\t\tvar ");
			FB.Response.Write(TableExpandedVarJS(table));
			FB.Response.Write(" = false;\r\n\t\t\t");
			FixForTableJS(table);
			FB.Response.Write("\r\n\t\t//-->\r\n\t\t</script>\r\n\t\t");
		}

		/// <summary>
		/// Hides the table's hidden rows unless the user has already expanded them.
		/// </summary>
		[Picture]
		private void FixForTableJS(CEditableTable table)
		{
			FB.Response.Write("if (!");
			FB.Response.Write(TableExpandedVarJS(table));
			FB.Response.Write(") hideHiddenRows(\"container");
			FB.Response.Write(table.sId);
			FB.Response.Write("\");");
		}
	}
}
