/*
 * Methods of the global page object that serve the bug editing form. A set of string predicates
 * maps a page command such as "edit" or "reply" to which parts of the form may change.
 * ChangeBugAlaCarte copies posted request values onto a CBug through ACFieldChange and
 * ACTextFieldChange, which also accumulate a shared changed flag. CreateFieldMap joins two lazily
 * built tables, the per-command view rows and the per-field type keys, into a name-to-mode
 * dictionary. The rendering helpers write tips, labels and tab indexes; GetIxTabIndex advances
 * per-area counters held on the instance, so the numbers depend on call order, and DefineTabIndex
 * reports the counters as they stand when it runs.
 */
namespace ObdaLor.DrataRa
{
   using System;
   using System.Web;
   using ObdaLor.DrataRa.UI;
   using Wasabi.Runtime;


   internal partial class __Global : GlobalBase
   {
      public const int JS_FOGSCHEDULER = 34;
      public const int JS_CMETAPHONE = 35;
      public const int JS_VOCABULARY = 36;
      public const int JS_SPELLCHECK = 37;
      public const int JS_WYSIWYG = 38;
      public const int JS_PROJECTHOMEPAGE = 39;

      [ExecuteAnywhere]
      internal bool QueryPageNew(string sCommand)
      {
         // Only these two commands count as a new page. The match is exact and case-sensitive, so
         // "New" or null gives false.
         return sCommand == "new" || sCommand == "newemail";
      }
      
      [ExecuteAnywhere]
      internal bool QueryPageEditable(string sCommand)
      {
         // Membership test over a fixed command list. It is wider than the per-field predicates
         // below: it also accepts "close", "editClosed", "reply", "forward" and "email".
         return sCommand == "assign" || sCommand == "close" || sCommand == "edit" || sCommand == "editClosed" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "reopen" || sCommand == "resolve" || sCommand == "reply" || sCommand == "move" || sCommand == "forward" || sCommand == "email";
      }
      
      [ExecuteAnywhere]
      internal bool QueryPageEmail(string sCommand)
      {
         // True for the four commands that compose or answer mail; each of them is also accepted
         // by QueryPageEditable.
         return sCommand == "reply" || sCommand == "forward" || sCommand == "newemail" || sCommand == "email";
      }
      
      /// <summary>
      /// Project is editable for seven commands. Unlike the status, category, assignee and fix-for
      /// predicates, this one leaves out "resolve".
      /// </summary>
      internal bool QueryProjectEditable(string sCommand)
      {
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen";
      }
      
      internal bool QueryStatusEditable(string sCommand)
      {
         // Same list as QueryProjectEditable plus "resolve". QueryCategoryEditable,
         // QueryAssignedToEditable, QueryFixForEditable and QueryFieldsEditable test this same
         // eight-command set.
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen" || sCommand == "resolve";
      }
      
      internal bool QueryCategoryEditable(string sCommand)
      {
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen" || sCommand == "resolve";
      }
      
      internal bool QueryAssignedToEditable(string sCommand)
      {
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen" || sCommand == "resolve";
      }
      
      internal bool QueryTagsEditable(string sCommand)
      {
         // Tags stay editable on closed bugs and on all mail commands, but not on "move".
         return sCommand == "new" || sCommand == "assign" || sCommand == "edit" || sCommand == "editClosed" || sCommand == "reactivate" || sCommand == "resolve" || sCommand == "newemail" || sCommand == "email" || sCommand == "reply" || sCommand == "forward" || sCommand == "reopen";
      }
      
      internal bool QueryFixForEditable(string sCommand)
      {
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen" || sCommand == "resolve";
      }
      
      [ExecuteAnywhere]
      internal bool QueryFieldsEditable(string sCommand)
      {
         return sCommand == "assign" || sCommand == "edit" || sCommand == "new" || sCommand == "newemail" || sCommand == "reactivate" || sCommand == "move" || sCommand == "reopen" || sCommand == "resolve";
      }
      
      internal bool ACFieldChange(string sReq, int store, ref bool fChanged)
      {
         // The result is false unless the request carries a value for sReq that differs from
         // store.
         var ACFieldChange = false;
         ACFieldChange = false;
         // An empty or absent request value means the field was not posted, so nothing changes and
         // fChanged is left alone.
         if (Strings.Len(this.Request[sReq]) > 0)
         {
            // The posted text is compared as an integer. Example: with a request value of "7" and
            // a store of 5, the field counts as changed and the method returns true.
            if (!(this.IntRequest(sReq) == store))
            {
               ACFieldChange = true;
               // fChanged is only ever set to true here, never reset, so one flag collects changes
               // across several calls.
               fChanged = true;
            }

         }

         return ACFieldChange;
      }
      
      internal bool ACTextFieldChange(string sReq, string store, ref bool fChanged)
      {
         var ACTextFieldChange = false;
         ACTextFieldChange = false;
         if (Strings.Len(this.Request[sReq]) > 0)
         {
            // Ordinal string comparison: a posted "Bug" against a stored "bug" counts as a change.
            if (!(this.Request[sReq] == store))
            {
               ACTextFieldChange = true;
               fChanged = true;
            }

         }

         return ACTextFieldChange;
      }
      
      /// <summary>
      /// Applies posted form values to c in a fixed order and returns true only after the whole
      /// sequence runs. Only project, assignee, category, area and title go through the change
      /// helpers that set fChanged; the other fields are copied whenever they are non-empty.
      /// </summary>
      internal bool ChangeBugAlaCarte(CBug c, ref bool fChanged)
      {
         var ChangeBugAlaCarte = false;
         int ixBug = 0;
         CBugScoutInfo cBugScoutInfo = null;
         CProject cProject = null;
         CProject cProjectSrc = null;
         int ixArea = 0;
         CTrainingRequest cTrainingRequest = null;
         ChangeBugAlaCarte = false;
         ixBug = c.ixBug;
         // Without write access to the bug's current project, nothing is applied and the method
         // returns false.
         if (!GetMe().CanWrite(ACLSection.Project, c.ixProject))
         {
            return ChangeBugAlaCarte;
         }

         if (Strings.Len(this.Request["hrsCurrEstNew"]) > 0)
         {
            c.hrsCurrEst = Conversion.CDbl(this.HoursFromS(this.Request["hrsCurrEstNew"]));
         }

         if (Strings.Len(this.Request["hrsElapsedExtraNew"]) > 0)
         {
            c.hrsElapsedExtra = Conversion.CDbl(this.HoursFromS(this.Request["hrsElapsedExtraNew"]));
         }

         // The scout record is loaded, updated and committed right away, so it is saved even when
         // a later step returns false.
         if (Strings.Len(this.Request["fStopReporting"]) > 0)
         {
            cBugScoutInfo = new CBugScoutInfo();
            cBugScoutInfo.Load(ixBug);
            if (Strings.Len(this.Request["sMessage"]) > 0)
            {
               cBugScoutInfo.sMessage = this.Request["sMessage"];
            }

            cBugScoutInfo.fStopReporting = Conversion.CStr(this.Request["fStopReporting"]) == "1";
            cBugScoutInfo.Commit();
         }

         // A positive number records ixBug as a duplicate of that bug, and zero or a negative
         // number removes the duplicate link. A non-numeric value leaves the links as they are.
         if (Strings.Len(this.Request["sDuplicates"]) > 0)
         {
            if (OurIsNumeric(this.Request["sDuplicates"]))
            {
               if (Conversion.CLng(this.Request["sDuplicates"]) > 0)
               {
                  CDuplicates.Add(Conversion.CLng(this.Request["sDuplicates"]), ixBug);
               }
               else
               {
                  CDuplicates.Delete(ixBug);
               }

            }

         }
         else
         {
            // An empty or absent field also clears the duplicate link.
            CDuplicates.Delete(ixBug);
         }

         // The target project must parse as a number, load, and be writable. If any of these fails
         // the method returns false, although fChanged has already been set and the earlier steps
         // have already been applied.
         if (this.ACFieldChange("ixProject", c.ixProject, ref fChanged))
         {
            cProject = new CProject();
            if (!OurIsNumeric(this.Request["ixProject"]) || !cProject.Load(Conversion.CLng(this.Request["ixProject"])))
            {
               return ChangeBugAlaCarte;
            }

            if (!GetMe().CanWrite(ACLSection.Project, cProject.ixProject))
            {
               return ChangeBugAlaCarte;
            }

            c.ixProject = this.IntRequest("ixProject");
            // Moving to another project resets the area to that project's top area. Because this
            // runs before the area step, a posted ixArea is then compared against the new
            // project's area.
            c.ixArea = cProject.GetTopIxArea();
         }

         if (this.ACFieldChange("ixPersonAssignedTo", c.ixPersonAssignedTo, ref fChanged))
         {
            c.ixPersonAssignedTo = this.IntRequest("ixPersonAssignedTo");
         }

         if (this.ACFieldChange("ixCategory", c.ixCategory, ref fChanged))
         {
            c.ixCategory = this.IntRequest("ixCategory");
         }

         if (this.ACFieldChange("ixArea", c.ixArea, ref fChanged))
         {
            cProjectSrc = new CProject();
            ixArea = this.IntRequest("ixArea");
            // c.ixArea still holds the old area here. The training request is given both the old
            // area and the new one before the assignment that follows.
            if (c.ixCategory == 3 && c.IsOriginalInquiry())
            {
               if (cProjectSrc.Load(c.ixProject))
               {
                  if (cProjectSrc.IsAutoSorted())
                  {
                     cTrainingRequest = new CTrainingRequest();
                     cTrainingRequest.Insert(c.ixBug, -1, c.ixArea, ixArea);
                  }

               }

            }

            c.ixArea = ixArea;
         }

         if (this.ACTextFieldChange("sTitle", c.sTitle, ref fChanged))
         {
            c.sTitle = this.Request["sTitle"];
         }

         // A title that is empty or still equal to the placeholder text is replaced with
         // FB_NO_TITLE.
         if (c.sTitle == FB_CLICK_HERE_FOR_TITLE || Strings.Len(c.sTitle) == 0)
         {
            c.sTitle = FB_NO_TITLE;
         }

         // From here on, each field is copied whenever the request holds a non-empty value, even
         // if it equals the stored one, and fChanged is not touched.
         if (Strings.Len(this.Request["ixPriority"]) > 0)
         {
            c.ixPriority = this.IntRequest("ixPriority");
         }

         if (Strings.Len(this.Request["ixBugParent"]) > 0)
         {
            c.ixBugParent = this.IntRequest("ixBugParent");
         }

         if (Strings.Len(this.Request["sCustomerEmail"]) > 0)
         {
            c.sCustomerEmail = this.Request["sCustomerEmail"];
         }

         if (Strings.Len(this.Request["sVersion"]) > 0)
         {
            c.sVersion = this.Request["sVersion"];
         }

         if (Strings.Len(this.Request["sComputer"]) > 0)
         {
            c.sComputer = this.Request["sComputer"];
         }

         if (Strings.Len(this.Request["ixStatus"]) > 0)
         {
            c.ixStatus = this.IntRequest("ixStatus");
         }

         if (Strings.Len(this.Request["ixFixFor"]) > 0)
         {
            c.ixFixFor = this.IntRequest("ixFixFor");
         }

         ChangeBugAlaCarte = true;
         return ChangeBugAlaCarte;
      }
      
      internal void OnSessionFailSubmitBug()
      {
         // In à la carte mode the page name is set directly and no navigation to the error page
         // takes place.
         if (this.fAlaCarte)
         {
            this.pg = "pgAlaCarteErrorOnly";
            return;
         }

         this.NextPage("pgBugError", "", false);
      }
      
      internal void ReassignSpeedyEntry(string sBugs, int ixPersonAssignedTo)
      {
         int[] rgBugList = null;
         CBug cBug = null;
         int ixBug = 0;

         // Assignee values of 1 or less make the whole call do nothing.
         if (ixPersonAssignedTo > 1)
         {
            // sBugs is turned into integer ids by SplitInt; a null result skips the loop.
            rgBugList = SplitInt(sBugs);
            if (rgBugList != null)
            {
               // A single CBug instance is reused and reloaded for each id. Ids that fail to load,
               // or whose project the current user cannot write, are skipped.
               cBug = new CBug();
               foreach (var ixBugLoopVariable in rgBugList)
               {
                  ixBug = ixBugLoopVariable;
                  if (cBug.Load(Conversion.CStr(ixBug)))
                  {
                     if (!GetMe().CanWrite(ACLSection.Project, cBug.ixProject))
                     {
                        continue;
                     }

                     // The bug is assigned only when the assignee actually differs, so ids already
                     // assigned to that person are left untouched.
                     if (cBug.ixPersonAssignedTo != ixPersonAssignedTo)
                     {
                        cBug.ixPersonAssignedTo = ixPersonAssignedTo;
                        cBug.Assign(this.GetPersonID());
                     }

                  }
               }
            }

         }

      }
      
      private CBugEditor __BugEditor_editor;
      private bool __BugEditor_editor_inited;
      /// <summary>
      /// Creates one CBugEditor on first call and returns that same instance on every later call on
      /// this object.
      /// </summary>
      internal CBugEditor BugEditor()
      {
         CBugEditor BugEditor = null;
         if (!this.__BugEditor_editor_inited)
         {
            this.__BugEditor_editor = new CBugEditor();
            this.__BugEditor_editor_inited = true;
         }

         BugEditor = this.__BugEditor_editor;
         return BugEditor;
      }
      
      internal void submitBug2_was()
      {
         // nothing
      }
      
      private CBugViewMap[] __rgBugView_rg;
      private bool __rgBugView_rg_inited;
      /// <summary>
      /// Builds the command table on first use and reuses it afterwards. Each row holds a command
      /// name, an integer and sixteen mode strings. Rows whose names start with "public" are picked
      /// when CreateFieldMap runs in public mode.
      /// </summary>
      internal CBugViewMap[] rgBugView()
      {
         CBugViewMap[] rgBugView = null;
         if (!this.__rgBugView_rg_inited)
         {
            this.__rgBugView_rg = new CBugViewMap[] {new CBugViewMap("publicnew", 1, "View", "Edit", "Edit", "Edit", "None", "None", "Edit", "None", "Edit", "None", "None", "Edit", "View", "Edit", "Edit", "None"), new CBugViewMap("publicview", 1, "View", "View", "View", "View", "None", "None", "View", "None", "View", "None", "None", "None", "View", "None", "None", "None"), new CBugViewMap("new", 1, "View", "Edit", "Edit", "Edit", "None", "None", "Edit", "Active", "Active", "None", "None", "Edit", "View", "Edit", "Edit", "Edit"), new CBugViewMap("view", 1, "View", "View", "View", "View", "None", "None", "View", "View", "View", "None", "None", "None", "View", "None", "None", "View"), new CBugViewMap("assign", 3, "View", "Edit", "Edit", "Edit", "None", "None", "Edit", "Edit", "Edit", "None", "None", "Edit", "Edit", "Edit", "Edit", "Edit"), new CBugViewMap("move", 2, "View", "Edit", "Edit", "Edit", "None", "None", "Edit", "Edit", "Edit", "None", "None", "Edit", "Edit", "Edit", "Edit", "Edit"), new CBugViewMap("edit", 2, "View", "Edit", "Edit", "Edit", "None", "None", "Edit", "Edit", "Edit", "None", "None", "Edit", "Resolve", "Edit", "Edit", "Edit"), new CBugViewMap("editClosed", 6, "View", "Edit", "View", "View", "None", "None", "View", "View", "View", "None", "None", "Edit", "View", "Edit", "None", "Edit"), new CBugViewMap("reopen", 5, "View", "Edit", "Edit", "Edit", "None", "None", "Reopen", "Active", "Active", "None", "None", "Edit", "Edit", "Edit", "Edit", "Edit"), new CBugViewMap("reactivate", 4, "View", "Edit", "Edit", "Edit", "None", "None", "Reactivate", "Active", "Active", "None", "None", "Edit", "Edit", "Edit", "Edit", "Edit"), new CBugViewMap("resolve", 14, "View", "Edit", "Edit", "View", "None", "None", "Resolve", "Resolve", "Resolve", "None", "None", "Edit", "Resolve", "Resolve", "Edit", "Edit"), new CBugViewMap("close", 6, "View", "Edit", "View", "View", "None", "None", "View", "View", "View", "None", "None", "Edit", "View", "Edit", "None", "None"), new CBugViewMap("reply", 9, "View", "Edit", "View", "View", "None", "Email", "Reply", "View", "View", "Reply", "Reply", "Reply", "View", "Email", "Edit", "Edit"), new CBugViewMap("newemail", 15, "View", "Edit", "Edit", "Edit", "None", "EMail", "Edit", "View", "View", "Email", "Email", "Edit", "View", "Email", "Edit", "Edit"), new CBugViewMap("email", 15, "View", "Edit", "View", "View", "None", "Email", "View", "View", "View", "Email", "Email", "Edit", "View", "Email", "Edit", "Edit"), new CBugViewMap("forward", 10, "View", "Edit", "View", "View", "None", "Email", "View", "View", "View", "Forward", "Email", "Forward", "View", "Email", "Edit", "Edit")};
            this.__rgBugView_rg_inited = true;
         }

         rgBugView = this.__rgBugView_rg;
         return rgBugView;
      }
      
      private CBugFieldMap[] __rgField_rg;
      private bool __rgField_rg_inited;
      /// <summary>
      /// Built once per instance. Each entry holds a field name, the key used for public pages and
      /// the key used otherwise; CreateFieldMap passes that key to the view row's GetField.
      /// </summary>
      internal CBugFieldMap[] rgField()
      {
         CBugFieldMap[] rgField = null;
         if (!this.__rgField_rg_inited)
         {
            this.__rgField_rg = new CBugFieldMap[] {new CBugFieldMap("evtCode", "evt", "evt"), new CBugFieldMap("sEventContainer", "sPublicEdit", "sText"), new CBugFieldMap("idAndTitle", "sEdit", "sEdit"), new CBugFieldMap("projectAndArea", "sOk", "sEditNoResolve"), new CBugFieldMap("actionButtons", "sPublicEdit", "sText"), new CBugFieldMap("actionButtons0", "sPublicEdit", "sText"), new CBugFieldMap("actionButtons1", "sPublicEdit", "sText"), new CBugFieldMap("fixFor", "sPublicEdit", "sEdit"), new CBugFieldMap("personAssignedTo", "sPublicEdit", "sPerson"), new CBugFieldMap("status", "sStatus", "sStatus"), new CBugFieldMap("category", "sPublicEdit", "sCat"), new CBugFieldMap("parent", "sPublicEdit", "sEdit"), new CBugFieldMap("children", "sPublicEdit", "sEdit"), new CBugFieldMap("priority", "sPublicEdit", "sEdit"), new CBugFieldMap("sCustomerEmail", "sEvent", "sEdit"), new CBugFieldMap("dueDate", "sPublicEdit", "sEdit"), new CBugFieldMap("bugzScoutTitle", "sPublicEdit", "sEdit"), new CBugFieldMap("bugzScoutReports", "sPublicEdit", "sEdit"), new CBugFieldMap("estimate", "sPublicEdit", "sEdit"), new CBugFieldMap("duplicatesOf", "sPublicEdit", "sDups"), new CBugFieldMap("custom1", "sEdit", "sEdit"), new CBugFieldMap("custom2", "sEdit", "sEdit"), new CBugFieldMap("attachFile", "sPublicEdit", "sText"), new CBugFieldMap("attachAuto", "sPublicEdit", "sEvent"), new CBugFieldMap("ixBugEventAttachment", "sPublicEdit", "sEvent"), new CBugFieldMap("fromRow", "sPublicEdit", "sEmail"), new CBugFieldMap("sToRow", "sPublicEdit", "sTo"), new CBugFieldMap("sCCRow", "sPublicEdit", "sTo"), new CBugFieldMap("sBCCRow", "sPublicEdit", "sTo"), new CBugFieldMap("sSubjectRow", "sPublicEdit", "sSubject"), new CBugFieldMap("submitButtons", "sOk", "sOk"), new CBugFieldMap("sTo", "sPublicEdit", "sTo"), new CBugFieldMap("sCC", "sPublicEdit", "sTo"), new CBugFieldMap("sBCC", "sPublicEdit", "sTo"), new CBugFieldMap("sSubject", "sPublicEdit", "sSubject"), new CBugFieldMap("sEvent", "sEvent", "sEvent"), new CBugFieldMap("sFile", "sPublicEdit", "sFile"), new CBugFieldMap("cvs", "sPublicEdit", "sView"), new CBugFieldMap("tags", "sPublicEdit", "sTags")};
            this.__rgField_rg_inited = true;
         }

         rgField = this.__rgField_rg;
         return rgField;
      }
      
      /// <summary>
      /// Returns a dictionary from each rgField name to the value the command's view row gives for
      /// that field's type key.
      /// </summary>
      internal WasabiDictionary<string> CreateFieldMap(bool fPublic, string sCommand)
      {
         WasabiDictionary<string> CreateFieldMap = null;
         CBugViewMap cBugViewMap = null;
         CBugViewMap cBugViewMapTest = null;
         WasabiDictionary<string> mapView = null;
         CBugFieldMap cBugFieldMap = null;
         if (fPublic)
         {
            // Public lookups use the prefixed row name, for example "view" becomes "publicview".
            sCommand = "public" + sCommand;
         }

         cBugViewMap = null;
         foreach (var cBugViewMapTestLoopVariable in this.rgBugView())
         {
            cBugViewMapTest = cBugViewMapTestLoopVariable;
            // The first row whose name matches exactly wins.
            if (cBugViewMapTest.sCmd == sCommand)
            {
               cBugViewMap = cBugViewMapTest;
               break;
            }

         }

         // Unknown commands fall back to "view", and the recursion adds the "public" prefix again
         // when needed. Both "view" and "publicview" rows exist, so the fallback finds a row.
         if (cBugViewMap == null)
         {
            return this.CreateFieldMap(fPublic, "view");
         }

         mapView = new WasabiDictionary<string>();
         foreach (var cBugFieldMapLoopVariable in this.rgField())
         {
            cBugFieldMap = cBugFieldMapLoopVariable;
            // Example: for the non-public "edit" command, the field "status" has key "sStatus", so
            // its entry is the edit row's GetField("sStatus").
            if (fPublic)
            {
               mapView[cBugFieldMap.sName] = cBugViewMap.GetField(cBugFieldMap.sPublicType);
            }
            else
            {
               mapView[cBugFieldMap.sName] = cBugViewMap.GetField(cBugFieldMap.sType);
            }

         }

         CreateFieldMap = mapView;
         return CreateFieldMap;
      }
      
      private RegExp __GetTip_re;
      private bool __GetTip_re_inited;
      [ExecuteAnywhere]
      internal string GetTip(string sCommand, string sID, bool? fClean = null)
      {
         string GetTip = null;
         if (fClean == null)
         {
            fClean = true;
         }

         GetTip = "";
         switch (sID)
         {
            case "sTitle":
            case "idBugTitleEdit":
               GetTip = FB_ONE_LINE_DESC;
               break;
            case "ixPersonAssignedTo":
               GetTip = FB_WHO_ASSIGNED_TO;
               break;
            case "ixCategory":
               GetTip = FB_EXPLAIN_CATEGORY;
               break;
            case "hrsCurrEstNew":
               GetTip = FB_ESTIMATING_TIPS;
               break;
            case "ixBugParent":
               GetTip = FB_EXPLAIN_PARENT;
               break;
            case "ixBugChildren":
               GetTip = FB_EXPLAIN_CHILDREN;
               break;
            case "ixPriority":
               GetTip = FB_RELATIVE_PRIORITY;
               break;
            case "ixFixFor":
               GetTip = FB_EXPLAIN_FIXFOR;
               break;
            case "sVersion":
               // The two custom fields take their help text from configuration instead of the
               // fixed strings.
               GetTip = this.g_config.sCustom1Help;
               break;
            case "sComputer":
               GetTip = this.g_config.sCustom2Help;
               break;
            case "sMessage":
               GetTip = FB_SCOUT_TITLE_NOVICE;
               break;
            case "fStopReporting":
               GetTip = FB_SCOUT_WILL_TOOLTIP;
               break;
            case "sDueDate":
            case "sDueTime":
               GetTip = FB_DUE_HELP;
               break;
            case "sCustomerEmail":
               // The customer email tip differs for normal users and other users.
               GetTip = this.IsNormalUser() ? FB_CORRESPONDENT_TIP : FB_EMAIL_REQUIRED_PUBLIC;
               break;
            // The note tip is given only for the "new" command; for any other command this id gets
            // no tip.
            case "sEventEdit":
               if (sCommand == "new")
               {
                  GetTip = FB_NEW_NOTE;
               }

               break;
            case "sTags":
               GetTip = FB_EXPLAIN_TAGS;
               break;
         }

         // Cleaning runs only on non-empty text, so the regex is not built while every tip so far
         // is empty.
         if (Strings.Len(GetTip) > 0 && fClean.Value)
         {
            if (!this.__GetTip_re_inited)
            {
               this.__GetTip_re = null;
               this.__GetTip_re_inited = true;
            }

            // The regex is created once per instance and reused. It removes every run from "<" to
            // the next ">", so "<b>Due</b> soon" becomes "Due soon".
            if (this.__GetTip_re == null)
            {
               this.__GetTip_re = new RegExp();
               this.__GetTip_re.Global = true;
               this.__GetTip_re.IgnoreCase = true;
               this.__GetTip_re.Pattern = "<[^>]*>";
            }

            GetTip = this.__GetTip_re.Replace(GetTip, "");
         }

         return GetTip;
      }
      
      /// <summary>
      /// One counter per TabIndexArea value, from 0 through UpperBound inclusive, each starting at
      /// zero.
      /// </summary>
      public int[] g_rgixTabIndex = new int[(int)TabIndexArea.UpperBound + 1];
      [ExecuteAnywhere]
      internal string GetTabIndex(TabIndexArea nArea)
      {
         // Produces an HTML attribute string and, like GetIxTabIndex, advances that area's counter
         // on every call.
         return "tabindex='" + this.GetIxTabIndex(nArea) + "'";
      }
      
      [ExecuteAnywhere]
      internal int GetIxTabIndex(TabIndexArea nArea)
      {
         int ixArea = 0;
         int nGlobalIndex = 0;
         // Each area owns a block of 100 numbers. Example: if the area's value is 2 and its
         // counter is at 4, the counter becomes 5 and the result is 205. After 99 calls an area's
         // numbers enter the next area's block.
         ixArea = Conversion.CLng(nArea);
         this.g_rgixTabIndex[ixArea] = this.g_rgixTabIndex[ixArea] + 1;
         nGlobalIndex = 100 * ixArea + this.g_rgixTabIndex[ixArea];
         return nGlobalIndex;
      }
      
      internal string DefineTabIndex()
      {
         // Writes the counters as a script array assignment, for example "g_rgixTabIndex =
         // [0,3,2];", holding the counts reached at the moment of the call.
         return Strings.FormatString("g_rgixTabIndex = [{0}];", new object[] { Strings.Join(this.g_rgixTabIndex, ",") });
      }
      
      [ExecuteAnywhere]
      internal TabIndexArea GetTabIndexArea(string sID)
      {
         // Ids not listed fall into LowerBound.
         TabIndexArea GetTabIndexArea = TabIndexArea.LowerBound;
         switch (sID)
         {
            case "idBugTitleEdit":
            case "sDuplicatesEdit":
               GetTabIndexArea = TabIndexArea.BugTop;
               break;
            case "ixBugParent":
            case "ixPriority":
            case "sDueDate":
            case "hrsCurrEstNew":
            case "sVersion":
            case "sComputer":
            case "sCustomerEmail":
            case "sMessage":
            case "fStopReporting":
               GetTabIndexArea = TabIndexArea.BugLeft;
               break;
         }

         return GetTabIndexArea;
      }
      
      [ExecuteAnywhere]
      internal string GetExtraAttributes(string sID)
      {
         string GetExtraAttributes = null;
         // Only three ids get extra attributes; any other id gets null, not an empty string.
         switch (sID)
         {
            case "idBugTitleEdit":
               GetExtraAttributes = " autocomplete='off' maxlength='128' onkeypress='bUserTyped=true;'";
               break;
            case "sVersion":
               GetExtraAttributes = " maxlength='40'";
               break;
            case "sComputer":
               GetExtraAttributes = " maxlength='80'";
               break;
         }

         return GetExtraAttributes;
      }
      
      [Picture]
      [ExecuteAnywhere]
      internal void BugViewFieldExplicit(string sID, string sClass, string sLabel, string sRowID, object sContent)
      {
         // Nothing is written when sContent is empty, not even the label.
         bool fDiv = false;
         if (Strings.Len(sContent) > 0)
         {
            // Content that already starts with a div of class "content" is written as-is. Any
            // other content is wrapped in a new div carrying sClass and, when given, sRowID as its
            // id.
            fDiv = Strings.Left(Conversion.CStr(sContent), Strings.Len("<div class=\"content")) != "<div class=\"content";
            this.Response.Write("<label for=\"");
            this.Response.Write(sID);
            this.Response.Write("\" title=\"");
            // The tip always uses the "edit" command and is cleaned of markup, so a tag inside the
            // tip text cannot break the title attribute.
            this.Response.Write(this.GetTip("edit", sID));
            this.Response.Write("\">");
            this.Response.Write(sLabel);
            this.Response.Write("</label>");
            if (fDiv)
            {
               this.Response.Write("<div ");
               this.Response.Write(this.sIif(Strings.Len(sRowID) > 0, "id=\"" + sRowID + "\""));
               this.Response.Write(" class=\"content ");
               this.Response.Write(sClass);
               this.Response.Write("\">");
            }

            this.Response.Write(sContent);
            if (fDiv)
            {
               this.Response.Write("</div>");
            }

         }

      }
      
      /// <summary>
      /// Text values read by GetTip, ChangeBugAlaCarte and the label rendering. The methods of this
      /// class only read them.
      /// </summary>
      public string FB_CLICK_HERE_FOR_TITLE;
      public string FB_CORRESPONDENT_TIP;
      public string FB_DUE_HELP;
      public string FB_EMAIL_REQUIRED_PUBLIC;
      public string FB_ESTIMATING_TIPS;
      public string FB_EXPLAIN_CATEGORY;
      public string FB_EXPLAIN_CHILDREN;
      public string FB_EXPLAIN_FIXFOR;
      public string FB_EXPLAIN_PARENT;
      public string FB_EXPLAIN_TAGS;
      public string FB_NEW_NOTE;
      public string FB_ONE_LINE_DESC;
      public string FB_RELATIVE_PRIORITY;
      public string FB_SCOUT_TITLE_NOVICE;
      public string FB_SCOUT_WILL_TOOLTIP;
      public string FB_WHO_ASSIGNED_TO;
   }
}
