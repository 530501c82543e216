/*
 * Renders the HTML for managing one project's areas: an editable table of areas, a create/edit
 * dialog, a delete confirmation form, and a few filter links plus an XML filter-menu fragment.
 * Each method loads CProject, CAreaList or CArea objects and writes markup through Response.Write.
 * Each table row carries a JavaScript array literal that ShowEditPaneJS receives, describing the
 * values for edit-pane fields such as preToEdit, sToEdit and ixPersonOwnerToEdit. The area's nType
 * and the project's auto-sorted flag decide which controls appear: nType above 1 locks the name,
 * and deletion depends on nType being zero. The forms post to default.asp with a pre action and
 * pgBack=pgEditProject.
 */
namespace ObdaLor.DrataRa {
  using System;
  using Wasabi.Runtime;
  using Wasabi.Runtime.ADO;
  using Conversion = Wasabi.Runtime.Conversion;
  using Information = Wasabi.Runtime.Information;
  
  
  internal partial class __Global : Wasabi.Runtime.GlobalBase {
    
    /// <summary>
    /// Passed to DlgListOfNames in EditArea, and in string form to DlgInstructionsWidth, so both
    /// calls get the same number.
    /// </summary>
    public const int MAX_DB_INDEX_FETCH = 250;
    
    /// <summary>
    /// The FB_ fields below hold display text written into headers, labels and links; nothing in
    /// this file assigns them, so the render methods read whatever value they hold.
    /// </summary>
    public string FB_AREA;
    
    public string FB_AREA_NAME;
    
    public string FB_CHECK_STATISTICS;
    
    public string FB_CREATE_NEW_AREA;
    
    public string FB_DELETE;
    
    public string FB_DELETE_THIS_AREA;
    
    public string FB_DESCRIPTION;
    
    public string FB_EDIT;
    
    public string FB_EDIT_AREA;
    
    public string FB_NEW_AREA;
    
    public string FB_PRIMARY_CONTACT;
    
    public string FB_PRIMARY_CONTACT_AREA_INSTRUCTIONS;
    
    public string FB_PROJECT_NAME;
    
    public string FB_PROJECT_PRIMARY_CONTACT;
    
    public string FB_SHOW_ME_INBOX;
    
    public string FB_SHOW_ME_MY_BUGZ;
    
    public string FB_STATISTICS;
    
    public string FB_SURE_DELETE_AREA;
    
    /// <summary>
    /// Writes the area table for ixProject. The recordset from CAreaList is walked once to EOF, one
    /// row per area, then closed. The footer row opens the same pane for a new area.
    /// </summary>
    internal void DoListAreas(int ixProject) {
      CProject oProject = null;
      CAreaList oAreaList = null;
      RecordSet rsAreas = null;
      CArea oArea = null;
      bool fAutoSorted = false;
      string sStatLinkTitle = null;
      string sStatUrl = null;
      string sStatLink = null;
      string sProject = null;
      string sAddData = null;
      string sEditAreaJS = null;
      string sShowEditPaneJS = null;
      string sAreaName = null;
      string sAreaNameA = null;
      string sArea = null;
      
      oProject = new CProject();
      
      oProject.Load(ixProject);
      
      oAreaList = new CAreaList();
      
      oAreaList.Load(ixProject);
      
      rsAreas = oAreaList.ListNow(true, null, null);
      
      oArea = new CArea();
      
      // Read once here and reused for the stats link text, the extra Description column and the
      // colspan and EmptyRow counts.
      fAutoSorted = oProject.IsAutoSorted();
      
      // Left blank when the project is not auto-sorted, so the edit pane's stat title span
      // receives an empty value.
      sStatLinkTitle =  ((fAutoSorted)
                 ? FB_STATISTICS + ":"
                 : "");
      Response.Write("\r\n\t\r\n\t");
      EditableTableBodyBegin("AreaTable", MIN_GRAPH_HEIGHT);
      Response.Write("\r\n\r\n\t\t<thead>\r\n\t\t\t<tr>\r\n\t\t\t\t<th class=\"iconColumn\">");
      Response.Write(FB_EDIT);
      Response.Write("</th>\r\n\t\t\t\t<th class=\"iconColumn\">");
      Response.Write(FB_DELETE);
      Response.Write("</th>\r\n\t\t\t\t<th align=\"left\">");
      Response.Write(FB_AREA);
      Response.Write("</th>\r\n\t\t\t\t<th>");
      Response.Write(FB_PRIMARY_CONTACT);
      Response.Write("</th>\r\n\t\t\t\t");
      if (fAutoSorted) {
        Response.Write("\r\n\t\t\t\t\t<th>");
        Response.Write(FB_DESCRIPTION);
        Response.Write("</th>\r\n\t\t\t\t");
      }
      // These inline helpers are the callbacks named later in sEditAreaJS. They enable or disable
      // the sToEdit name input according to the area's type.
      Response.Write("\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\r\n\t\t<tbody>\r\n\r\n\t\t\t<script language=\"javascript\">\r\n\t\t\tfunction enableEditingAreaName() { setAreaNameEnabled(true); }\r\n\t\t\tfunction disableEditingAreaName() { setAreaNameEnabled(false); }\r\n\t\t\tfunction setAreaNameEnabled(f) { elById(\"sToEdit\").disabled = !f; }\r\n\t\t\t</script>\r\n\t\t\t\r\n\t\t\t");
      // The project name is escaped once and reused as the sInfo value in every row's array and in
      // the new-area array.
      sProject =  SingleQuoteForJavascript( UnicodeClean(oProject.sProject) );
      // Pane values for a new area: action preNewArea, blank name, owner -1, empty stats fields
      // and title FB_NEW_AREA. It is only used by the footer at the end of the method.
      sAreaName = ("[{'sId' : 'preToEdit', 'sTag' : 'input', 'value' : 'preNewArea'}, {'sId' : 'sToEdit', 'sTag' : 'input', 'value' : ''}, {'sId' : 'ixPersonOwnerToEdit', 'sTag' : 'select', 'value' : -1}, {'sId' : 'sStatTitle', 'sTag' : 'span', 'value' : ''}, {'sId' : 'linkStat', 'sTag' : 'a', 'value' : ''}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + FB_NEW_AREA) + ("'}, {'sId' : 'sInfo', 'sTag' : 'span', 'value' : '") + (sProject) + ("'}]");
      Response.Write("\r\n\r\n\t\t\t");
      // With no areas, one placeholder row is written. The 4 or 3 matches the footer colspan,
      // because the header has 5 columns when auto-sorted and 4 otherwise.
      if (rsAreas.EOF) {
        EmptyRow( ((fAutoSorted)
                 ? 4
                 : 3));
      }
      Response.Write("\r\n\t\t\t\r\n\t\t\t");
      for (; ! rsAreas.EOF; ) {
        Response.Write("\r\n\t\t\t\r\n\t\t\t\t");
        // For example, ixArea 7 gives "default.asp?pg=pgAboutAreaStatistics&amp;ixArea=7". The
        // value is empty when the project is not auto-sorted.
        sStatUrl =  ((fAutoSorted)
                 ? "default.asp?pg=pgAboutAreaStatistics&amp;ixArea=" + Conversion.CStr( Conversion.CLng( rsAreas["ixArea"].Value))
                 : "");
        sArea =  SingleQuoteForJavascript(UnicodeClean( Conversion.CStr(rsAreas["sArea"].Value)));
        // Per-row pane values: action preEditArea, numeric ixArea left unquoted, the escaped name,
        // and the owner. NullToNegativeOne gives a null owner the same -1 the new-area array uses.
        sAreaNameA = ("[{'sId' : 'preToEdit', 'sTag' : 'input', 'value' : 'preEditArea'}, {'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : ") + (rsAreas["ixArea"].Value) + ("}, {'sId' : 'sToEdit', 'sTag' : 'input', 'value' : '") + (sArea) + ("'}, {'sId' : 'ixPersonOwnerToEdit', 'sTag' : 'select', 'value' : ") + (NullToNegativeOne( rsAreas["ixPersonOwner"])) + ("}, {'sId' : 'sStatTitle', 'sTag' : 'span', 'value' : '") + (sStatLinkTitle) + ("'}, {'sId' : 'linkStat', 'sTag' : 'a', 'value' : '") + (sStatUrl) + ("'}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '") + (FB_EDIT_AREA) + ("'}, {'sId' : 'sInfo', 'sTag' : 'span', 'value' : '") + (sProject) + ("'}]");
        // Types above 1 keep their name read-only. For example, nType 2 selects
        // disableEditingAreaName, while 0 or 1 selects enableEditingAreaName.
        if (Conversion.CLng( rsAreas["nType"].Value) > 1) {
          sEditAreaJS = "disableEditingAreaName";
        }
        else {
          sEditAreaJS = "enableEditingAreaName";
        }
        
        // One script string serves both the edit icon and the area-name link in this row.
        sShowEditPaneJS = ShowEditPaneJS("AreaTable", sAreaNameA, null, null, null, sEditAreaJS);
        Response.Write("\r\n\t\t\t\r\n\t\t\t\t<tr ");
        Response.Write(ZebraClass(null));
        Response.Write(" ");
        // The row id is built from ixArea, tying each row to that area's identifier.
        Response.Write(EditableRowId("AreaTable", Conversion.CStr(Conversion.CLng( rsAreas["ixArea"].Value))));
        Response.Write(">\r\n\t\t\t\t\t<td class=\"iconColumn\">\r\n\t\t\t\t\t\t");
        EditIconJS(("default.asp?pg=pgEditArea&amp;ixProject=" + (ixProject)) + ("&amp;ixArea=" + (rsAreas["ixArea"].Value)), sShowEditPaneJS);
        Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td class=\"iconColumn\">\r\n\t\t\t\t\t\t");
        // The delete icon appears for type-0 areas, or for any area when the project is not
        // auto-sorted. Otherwise &nbsp; fills the cell so the column stays aligned.
        if (Conversion.CLng( rsAreas["nType"].Value) == 0 || ! oProject.IsAutoSorted()) {
          Response.Write("\r\n\t\t\t\t\t\t\t");
          DeleteIconJS("default.asp?pg=pgDeleteArea&amp;ixArea=" + (rsAreas["ixArea"].Value), ShowDeletePaneJS("AreaTable", Conversion.CLng( rsAreas["ixArea"].Value), sArea), null, null);
          Response.Write("\r\n\t\t\t\t\t\t");
        }
        else {
          Response.Write("\r\n\t\t\t\t\t\t\t&nbsp;\r\n\t\t\t\t\t\t");
        }
        Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t\t<a href=\"default.asp?pg=pgEditArea&amp;ixProject=");
        Response.Write(ixProject);
        Response.Write("&amp;ixArea=");
        Response.Write(rsAreas["ixArea"].Value);
        Response.Write("\" onclick=\"");
        Response.Write(sShowEditPaneJS);
        Response.Write("\">\r\n\t\t\t\t\t\t\t");
        Response.Write(UnicodeClean( Conversion.CStr(rsAreas["sArea"].Value)));
        Response.Write("\r\n\t\t\t\t\t\t</a>\r\n\t\t\t\t\t</td>\r\n\r\n\t\t\t\t\t<td><nobr>\r\n\t\t\t\t\t\t");
        // A null owner shows the project-primary-contact text instead of a person link built from
        // the owner's phone, email and name.
        if (rsAreas["ixPersonOwner"].IsNull) {
          Response.Write("\r\n\t\t\t\t\t\t\t");
          Response.Write(FB_PROJECT_PRIMARY_CONTACT);
          Response.Write("\r\n\t\t\t\t\t\t");
        }
        else {
          Response.Write("\r\n\t\t\t\t\t\t\t");
          Response.Write(GetPersonURL( Conversion.CLng( rsAreas["ixPersonOwner"].Value), NullToBlank(rsAreas["sPhone"]), Conversion.CStr(rsAreas["sEmail"].Value), Conversion.CStr(rsAreas["sPersonOwner"].Value)));
          Response.Write("\r\n\t\t\t\t\t\t");
        }
        Response.Write("\r\n\t\t\t\t\t</nobr></td>\r\n\t\t\t\t\t");
        if (fAutoSorted) {
          // NullToZero lets an area with no type still look up its notes. An empty result becomes
          // &nbsp; so the cell keeps its height in older table rendering.
          sAddData = oArea.GetNotesForType( NullToZero(rsAreas["nType"]));
          if (Strings.Len(sAddData) == 0) {
            sAddData = "&nbsp;";
          }
          
          Response.Write("<td><nobr>");
          Response.Write(sAddData);
          Response.Write("</nobr></td>");
        }
        Response.Write("\r\n\t\t\t\t</tr>\r\n\t\t\t");
        // Advancing must stay the last step of the body, or the EOF loop never ends.
        rsAreas.MoveNext();
      }
      CloseRS(ref rsAreas);
      // The footer reuses the new-area array from above and passes 'newarea' plus the enabling
      // callback, so the name is editable.
      sShowEditPaneJS =  ShowEditPaneJS("AreaTable", sAreaName, null, null, "'newarea'", "enableEditingAreaName");
      Response.Write("<tr class=\"");
      Response.Write(ZebraFooterClass());
      Response.Write("\">\r\n\t\t\t\t<th align=\"left\">\r\n\t\t\t\t\t");
      
      NewIconJS("default.asp?pg=pgEditArea&amp;ixArea=-1&amp;ixProject=" + (ixProject),
       sShowEditPaneJS);
      
      // With the icon cell, a colspan of 4 or 3 covers the remaining header columns.
      Response.Write("\r\n\t\t\t\t</th>\r\n\t\t\t\t<th colspan=\"");
      Response.Write( ((fAutoSorted)
                 ? 4
                 : 3));
      Response.Write("\" align=\"left\">\r\n\t\t\t\t\t<a href=\"default.asp?pg=pgEditArea&amp;ixProject=");
      Response.Write(ixProject);
      Response.Write("&amp;ixArea=-1\" onclick=\"");
      Response.Write(sShowEditPaneJS);
      Response.Write("\">\r\n\t\t\t\t\t\t\t");
      Response.Write(FB_CREATE_NEW_AREA);
      Response.Write("</a>\r\n\t\t\t\t</th>\r\n\t\t\t</tr>\r\n\t\t</tbody>\r\n\t");
      EditableTableBodyEnd();
      Response.Write("\r\n");

    }
    
    /// <summary>
    /// Writes the create/edit dialog. An ixArea of -1 means a new area. A non-empty errName means
    /// the form is being shown again after a rejected save, so the posted values replace the stored
    /// ones.
    /// </summary>
    internal void EditArea(int ixArea, int ixProject, string errName) {
      string sArea = null;
      string preName = null;
      bool fNew = false;
      string sProjName = null;
      CArea oArea = null;
      int nType = 0;
      int ixPersonOwner = 0;
      CProject oProject = null;
      CProject oProject2 = null;
      Response.Write("\r\n\t<form method=\"post\" action=\"default.asp\" id=\"formWithArea\" name=\"formWithArea\">\r\n");
      // The -1 test is done on the string form of ixArea.
      fNew =  Conversion.CStr(ixArea) == "-1";
      if (fNew) {
        oProject = new CProject();

        // If the project does not load, sProjName stays null and the dialog is still written.
        if (oProject.Load(ixProject)) {
          sProjName = oProject.sProject;
        }

        preName = "preNewArea";
        DlgBegin(FB_NEW_AREA);
        // New areas start as type 0 with owner -1, so the name input is enabled.
        nType = 0;
        ixPersonOwner = -1;
      }
      else {
        oArea = new CArea();

        // If the area does not load, the method returns, leaving only the opening form tag
        // written.
        if (!Information.IsNumeric(ixArea) || !oArea.Load( Conversion.CLng(ixArea))) {
          return;
        }

        sArea = oArea.sArea;
        sProjName = oArea.sProject;
        nType = oArea.nType;
        preName = "preEditArea";
        DlgBegin(FB_EDIT_AREA);
        ixPersonOwner = oArea.ixPersonOwner;
      }
      
      // On a redisplay, the submitted name and owner are shown instead of the loaded values, so
      // the user's input is not lost.
      if (Strings.Len(errName) > 0) {
        sArea = Request["sArea"];
        ixPersonOwner = IntRequest("ixPersonOwner");
      }
      
      Response.Write("\r\n\t\t");
      DlgItemBegin(FB_PROJECT_NAME);
      Response.Write("\r\n\t\t\t<input type=\"hidden\" name=\"ixProject\" value=\"");
      Response.Write(ixProject);
      Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"ixArea\" value=\"");
      Response.Write(ixArea);
      Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgEditProject\" />\r\n\t\t\t");
      // preName picks the action, preNewArea or preEditArea, that the posted form carries.
      Response.Write(ProtectedFormPre(preName));
      Response.Write("\r\n\t\t\t");
      Response.Write(UnicodeClean(sProjName));
      Response.Write("\r\n\t\t");
      DlgItemEnd();
      Response.Write("\r\n\r\n\t\t");
      DlgItemBegin(FB_AREA_NAME);
      Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"40\" \r\n\t\t\t\t   maxlength=\"50\" \r\n\t\t\t\t   name=\"sArea\" \r\n   \t\t\t\t   ");
      // Matches the list's rule that nType above 1 makes the name read-only.
      Response.Write(DisabledIfTrue(nType > 1));
      Response.Write("\r\n\t\t\t\t   value=\"");
      Response.Write(UnicodeClean(sArea));
      Response.Write("\"\r\n\t\t\t\t   class=\"dlgText ");
      Response.Write(DlgEditClass(errName));
      Response.Write("\"\r\n\t\t\t\t   style=\"width:300px\" />\r\n\t\t\t");
      DlgEditError(errName);
      Response.Write("\r\n\t\t");
      DlgItemEnd();
      Response.Write("\r\n\r\n\t\t");
      DlgItemBegin(FB_PRIMARY_CONTACT);
      Response.Write("\r\n\t\t\t");
      // The current owner is passed as ixPersonOwner, which is -1 for a new area or the stored or
      // posted value otherwise.
      DlgListOfNames("ixPersonOwner", ixPersonOwner, FB_PROJECT_PRIMARY_CONTACT, false, false, true, false, "filter", MAX_DB_INDEX_FETCH, "", null, null, null);
      Response.Write("\r\n\t\t\t<script>DLCL();</script>\r\n\t\t\t");
      DlgInstructionsWidth(FB_PRIMARY_CONTACT_AREA_INSTRUCTIONS, Conversion.CStr(MAX_DB_INDEX_FETCH));
      Response.Write("\r\n\t\t");
      DlgItemEnd();
      Response.Write("\r\n\t\t\r\n\t\t");
      // The stats link is only for existing areas. The project is loaded from oArea.ixProject, not
      // from the ixProject argument.
      if (!fNew) {
        oProject2 = new CProject();

        if (oProject2.Load( oArea.ixProject)) {
          if (oProject2.IsAutoSorted()) {
            DlgItemBegin(FB_STATISTICS + ":");
            Response.Write("\r\n\t\t\t\t\t\t");
            Response.Write(InsertURL(FB_CHECK_STATISTICS, "default.asp?pg=pgAboutAreaStatistics&ixArea=" + Conversion.CStr(ixArea)));
            Response.Write("\r\n\t\t\t\t\t");
            DlgItemEnd();
          }
        }
      }
      Response.Write("\r\n\t\t\r\n\t\t");
      if (!fNew) {
        // The delete link here requires nType 0 regardless of project sorting, which is narrower
        // than the list's rule at the delete icon.
        if (oArea.nType == 0) {
          DlgItemBegin(FB_DELETE + ":");
          Response.Write("\r\n\t\t\t\t");
          Response.Write(InsertURL(FB_DELETE_THIS_AREA, "default.asp?pg=pgDeleteArea&ixArea=" + Conversion.CStr(ixArea)));
          Response.Write("\r\n\t\t\t");
          DlgItemEnd();
        }
      }
      Response.Write("\r\n\r\n\t\t");
      DlgOKCancel();
      Response.Write("\r\n\t\r\n\t");
      DlgEnd();
      Response.Write("\r\n\r\n\t</form>\r\n\t\r\n\t");
        // oFocusStart is set to the sArea input of this form.
        Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tvar oFocusStart = document.formWithArea.sArea;\r\n\t//-->\r\n\t</script>\r\n");
    }
    
    /// <summary>
    /// Writes a yes/no confirmation for deleting the area. If the area does not load, nothing is
    /// written. The hidden ixProject comes from the area itself so that pgBack returns to that
    /// project.
    /// </summary>
    internal void DeleteArea(int ixArea) {
      CArea oArea = null;
      oArea = new CArea();

      if (oArea.Load(ixArea)) {
        
        Response.Write("\r\n\t\r\n\t\t<p>");
        Response.Write(Swap1(FB_SURE_DELETE_AREA, UnicodeClean(oArea.sArea)));
        Response.Write("</p>\r\n\t\t<form method=\"post\" action=\"default.asp\">\r\n\t\t\t<input type=\"hidden\" name=\"ixArea\" value=\"");
        Response.Write(ixArea);
        Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgEditProject\" />\r\n\t\t\t<input type=\"hidden\" name=\"ixProject\" value=\"");
        Response.Write(oArea.ixProject);
        Response.Write("\" />\r\n\t\t\t");
        Response.Write(ProtectedFormPre("preDeleteArea"));
        Response.Write("\r\n\t\t\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t\t\t<tbody>\r\n\t\t\t\t");
        DlgYesNo();
        Response.Write("\r\n\t\t\t\t</tbody>\r\n\t\t\t</table>\r\n\t\t</form>\r\n\t\r\n\t");
      }

    }
    
    internal void editAreas_was() {
    }
    
    /// <summary>
    /// Writes XML for the filter menu. When the filter editor has no commit failure, the user's
    /// filter is looked up by name; a zero result returns before any sHTML element is written. When
    /// the commit failed, the identity elements are skipped but sHTML is still written.
    /// </summary>
    internal void ShowAlaCarteFilterMenu() {
      CFilter oCFilter1 = null;
      CFilter oCFilter2 = null;

      if (!FilterEditor().fCommitFail) {
        oCFilter1 = GetMyFilter();
        oCFilter2 = new CFilter();

        if (oCFilter2.LoadByName(oCFilter1.sFilterName) == 0) {
          return;
        }

        XMLElement("ixPerson", Conversion.CStr(GetPersonID()));
        XMLElement("ixFilter", Conversion.CStr(oCFilter2.ixFilter));
        XMLElement("sFilter", UnicodeClean(oCFilter1.sFilterName));
      }
      
      // The CDATA section is opened and closed for every caller who reaches it, so sHTML is
      // present even when IsNormalUser is false and no menu is written.
      XMLCDataStart("sHTML");
      
      if (IsNormalUser()) {
        NavBarFilterMenu();
      }
      
      XMLCDataStop("sHTML");

    }
    
    /// <summary>
    /// Writes a list link with a preSaveFilterEZ action that filters on ixPersonAssignedTo equal to
    /// the current person's id.
    /// </summary>
    internal void EditFilterMyBugz() {
      Response.Write("\r\n\t");
      Response.Write(InsertURL(FB_SHOW_ME_MY_BUGZ,
       "default.asp?pg=pgList&pre=preSaveFilterEZ&ixPersonAssignedTo=" + Conversion.CStr(GetPersonID())));
      Response.Write("\r\n\t\r\n");
    }
    
    /// <summary>
    /// Writes a list link that carries the preSaveInboxFilter action, with no further parameters.
    /// </summary>
    internal void EditFilterInbox() {
      Response.Write("\r\n\t");
      Response.Write(InsertURL(FB_SHOW_ME_INBOX, "default.asp?pg=pgList&pre=preSaveInboxFilter"));
      Response.Write("\r\n");
    }
  }
}
