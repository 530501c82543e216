/*
 * Packages small callable objects used for page output, permission checks and plugin calls, each a
 * nested class of __Global holding a reference to the __Global instance plus the values it needs.
 * A caller first calls __Create, which stores those values in fields and returns a Function or Sub
 * delegate bound to that instance's __Run. Invoking the delegate later runs __Run against the
 * stored fields. Reference-type values such as a group, wiki, table or bug are held by reference,
 * so __Run sees changes made to those objects after __Create. Several __Run methods write straight
 * to __this.Response, so their output lands wherever page rendering has reached when the delegate
 * is invoked.
 */
using System;
using System.Web;
using System.Security;


using ObdaLor.AppDomainTools;

using ObdaLor.DateTime;
using ObdaLor.Ferret;
using ObdaLor.DrataRa.Plugins;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;
using ObdaLor.HtmlParser;

using Wasabi.Runtime;
using Wasabi.Runtime.Functional;
using Convert = Wasabi.Runtime.Conversion;
using ObdaLor.DiffPatch;

using ObdaLor.DrataRa.UI.EditableTable;

using System.DirectoryServices;
using ObdaLor.Licensing;

#region Lambda Classes
namespace ObdaLor.DrataRa {
    partial class __Global {
        internal partial class Lambda_ClonePersonForm_33
        {
          /// <summary>
          /// Stores the page instance and the group object, then returns a predicate. Each call
          /// loads the given id into that one object, so a later load replaces what an earlier one
          /// filled in.
          /// </summary>
          internal Function<int, bool> __Create(__Global __this,CDiscussGroup dgroup)
          {
             this.__this = __this;this.dgroup = dgroup;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int ixDG)
          {bool RetVal = false;
// Hands Load's success flag straight back to the caller.
RetVal = dgroup.Load(ixDG);
return RetVal;
          }
        }
        internal class Lambda_ClonePersonForm_34
        {
          __Global __this;CDiscussGroup dgroup;
          internal Function<string> __Create(__Global __this,CDiscussGroup dgroup)
          {
             this.__this = __this;this.dgroup = dgroup;
             return new Function<string>(__Run);
          }
          /// <summary>
          /// Reads sFullName when called, not when created, so if the group was reloaded in
          /// between, the newer name is returned.
          /// </summary>
          string __Run()
          {string RetVal = null;
RetVal = dgroup.sFullName;
return RetVal;
          }
        }
        internal class Lambda_ClonePersonForm_35
        {
          __Global __this;CWiki wiki;
          internal Function<int, bool> __Create(__Global __this,CWiki wiki)
          {
             this.__this = __this;this.wiki = wiki;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Same pattern as the group loader: each call loads into the one stored CWiki and
          /// returns Load's result.
          /// </summary>
          bool __Run(int ixWiki)
          {bool RetVal = false;
RetVal = wiki.Load(ixWiki);
return RetVal;
          }
        }
        internal class Lambda_ClonePersonForm_36
        {
          __Global __this;CWiki wiki;
          internal Function<string> __Create(__Global __this,CWiki wiki)
          {
             this.__this = __this;this.wiki = wiki;
             return new Function<string>(__Run);
          }
          /// <summary>
          /// Reads sWiki at call time, so it reflects the most recent load into the stored wiki.
          /// </summary>
          string __Run()
          {string RetVal = null;
RetVal = wiki.sWiki;
return RetVal;
          }
        }
        internal class Lambda_ClonerPrefs_37
        {
          __Global __this;
          internal Function<string, string, CEditableTableCell> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<string, string, CEditableTableCell>(__Run);
          }
          /// <summary>
          /// Builds one table cell from a CSS class and HTML. The parameters come class first, HTML
          /// second, so callers pass ("", text) for a cell with no class.
          /// </summary>
          CEditableTableCell __Run(string sClass,string sHtml)
          {CEditableTableCell RetVal = null;CEditableTableCell t483 = null;
t483 = new CEditableTableCell();
t483.sHtml = sHtml;
t483.sCssClass = sClass;
RetVal = t483;
return RetVal;
          }
        }
        internal class Lambda_ClonerPrefs_38
        {
          __Global __this;Function<string, string, CEditableTableCell> Cell;CEditableTable __with1553;
          internal Sub<string, string> __Create(__Global __this,Function<string, string, CEditableTableCell> Cell,CEditableTable __with1553)
          {
             this.__this = __this;this.Cell = Cell;this.__with1553 = __with1553;
             return new Sub<string, string>(__Run);
          }
          /// <summary>
          /// Appends one two-column row to the stored table's body: the option text goes in a cell
          /// with no CSS class and the value in a cell with class cloneUserFixedWidthColumn. Rows
          /// appear in call order, so calls with ("A","1") and then ("B","2") give rows A|1 then
          /// B|2. Cell is the cell factory passed to __Create.
          /// </summary>
          void __Run(string sOption,string sValue)
          {CEditableTableRow t484 = null;CEditableTableRow __with1554 = null;
t484 = new CEditableTableRow(null);
__with1554 = t484;
__with1554.Cells.Add(Cell("", sOption));
__with1554.Cells.Add(Cell("cloneUserFixedWidthColumn", sValue));
__with1553.Body.Rows.Add(t484);
          }
        }
        internal class Lambda_SectionListDlgItem_39
        {
          __Global __this;
          internal Function<string, string, CEditableTableCell> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<string, string, CEditableTableCell>(__Run);
          }
          /// <summary>
          /// Works exactly like the cell factory in Lambda_ClonerPrefs_37: class first, HTML
          /// second, both stored on a new cell.
          /// </summary>
          CEditableTableCell __Run(string sClass,string sHtml)
          {CEditableTableCell RetVal = null;CEditableTableCell t485 = null;
t485 = new CEditableTableCell();
t485.sHtml = sHtml;
t485.sCssClass = sClass;
RetVal = t485;
return RetVal;
          }
        }
        internal class Lambda_ShowColumnDropDown_40
        {
          __Global __this;
          internal Function<CGridColumn, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CGridColumn, string>(__Run);
          }
          /// <summary>
          /// Produces a dropdown option key for a grid column. A column with ixPlugin -1 uses only
          /// its type number, so iType 7 gives "7". Any other column is prefixed with its plugin
          /// id, so ixPlugin 3 with iType 7 gives "3_7", and equal type numbers from different
          /// plugins stay distinct.
          /// </summary>
          string __Run(CGridColumn col)
          {string RetVal = null;
if (col.ixPlugin == -1) {RetVal = Convert.CStr(col.iType);}
else {RetVal = col.ixPlugin + "_" + col.iType;}
return RetVal;
          }
        }
        internal class Lambda_ShowSortDropDown_41
        {
          __Global __this;
          internal Function<CFilterSort, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CFilterSort, string>(__Run);
          }
          /// <summary>
          /// Uses the same key scheme as the column dropdown, but non-built-in sorts gain a third
          /// part from IntFromBool(fDescending), so the two directions of one plugin sort get
          /// different keys. Sorts with ixPlugin -1 keep only the type number, e.g. iType 4 gives
          /// "4" whichever direction is set.
          /// </summary>
          string __Run(CFilterSort sort)
          {string RetVal = null;
if (sort.ixPlugin == -1) {RetVal = Convert.CStr(sort.iType);}
else {RetVal = sort.ixPlugin + "_" + sort.iType + "_" + __this.IntFromBool(sort.fDescending);}
return RetVal;
          }
        }
        internal class Lambda_ReadOnlyWorkingSchedule_42
        {
          /// <summary>
          /// fFoundOne is a field of this instance, starting from the value given to __Create.
          /// Repeated calls on one delegate share it, while the caller's own variable stays
          /// unchanged.
          /// </summary>
          __Global __this;CWorkingSchedule ws;bool fFoundOne;
          internal Sub<string, string, int> __Create(__Global __this,CWorkingSchedule ws,bool fFoundOne)
          {
             this.__this = __this;this.ws = ws;this.fFoundOne = fFoundOne;
             return new Sub<string, string, int>(__Run);
          }
          /// <summary>
          /// Writes the display name of each working day and puts ", " before every one after the
          /// first. With days Mon, Tue and Wed, where only Mon and Wed are working days, the output
          /// is "Mon, Wed". A non-working day writes nothing and leaves the flag alone. ixDay must
          /// be a valid index into rgWorkdays.
          /// </summary>
          void __Run(string sfDay,string sDispDay,int ixDay)
          {if (ws.rgWorkdays[ixDay])
{
if (fFoundOne) {__this.Response.Write(", ");}
__this.Response.Write(sDispDay);
fFoundOne = true;
}
          }
        }
        internal class Lambda_ListWorkingSchedule_43
        {
          __Global __this;CWorkingSchedule ws;
          internal Sub<string, string, int> __Create(__Global __this,CWorkingSchedule ws)
          {
             this.__this = __this;this.ws = ws;
             return new Sub<string, string, int>(__Run);
          }
          /// <summary>
          /// Writes one checkbox with its label inside nobr. The form field name is "f" plus sfDay,
          /// while the id and the label's for attribute use sfDay alone, so sfDay "Mon" gives name
          /// fMon and id Mon. The matching id and for link the label to the box. Whatever
          /// CheckedIfTrue returns for this day's rgWorkdays entry is inserted into the input tag.
          /// The trailing space separates consecutive days.
          /// </summary>
          void __Run(string sfDay,string sDispDay,int ixDay)
          {__this.Response.Write("<nobr>");
__this.Response.Write("<input type=\"checkbox\" name=\"f");
__this.Response.Write(sfDay);
__this.Response.Write("\" value=\"1\" ");
__this.Response.Write(__this.CheckedIfTrue(ws.rgWorkdays[ixDay]));
__this.Response.Write(" class=\"dlg\" id=\"");
__this.Response.Write(sfDay);
__this.Response.Write("\" />");
__this.Response.Write("<label for=\"");
__this.Response.Write(sfDay);
__this.Response.Write("\">");
__this.Response.Write(sDispDay);
__this.Response.Write("</label>");
__this.Response.Write("</nobr> ");
          }
        }

        internal class Lambda_ExternalViewBugList_44
        {
          __Global __this;
          internal Function<string, string, int, bool, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<string, string, int, bool, string>(__Run);
          }
          /// <summary>
          /// Builds a link to default.asp whose query is sTicket when fUseTicket is set, otherwise
          /// the bug number; sTicket is ignored when the flag is false. For example, ixBug 42 with
          /// fUseTicket false gives a query of 42. Both the query and the link text s pass through
          /// UnicodeClean before formatting.
          /// </summary>
          string __Run(string s,string sTicket,int ixBug,bool fUseTicket)
          {string RetVal = null;
RetVal = Wasabi.Runtime.Strings.FormatString("<a href=\"default.asp?{0}\">{1}</a>", new object[] { __this.UnicodeClean(fUseTicket ? sTicket : Convert.CStr(ixBug)), __this.UnicodeClean(s) });
return RetVal;
          }
        }
        internal class Lambda_GetFilterTools_45
        {
          __Global __this;bool fGridView;
          internal Function<Plugin, CFilterTool[]> __Create(__Global __this,bool fGridView)
          {
             this.__this = __this;this.fGridView = fGridView;
             return new Function<Plugin, CFilterTool[]>(__Run);
          }
          /// <summary>
          /// Casts the plugin to IPluginFilterToolbar and returns its toolbar items for the
          /// grid-view flag stored at __Create. A plugin that does not implement that interface
          /// makes the cast throw InvalidCastException, so only implementing plugins may be passed
          /// in.
          /// </summary>
          CFilterTool[] __Run(Plugin instance)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbar t486 = null;CFilterTool[] RetVal = null;
t486 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbar)instance;
RetVal = t486.FilterToolbarItems(fGridView);
return RetVal;
          }
        }
        internal class Lambda_GetFilterTools_46
        {
          __Global __this;ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy;
          internal Function<Plugin, CFilterTool[]> __Create(__Global __this,ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy)
          {
             this.__this = __this;this.filterProxy = filterProxy;
             return new Function<Plugin, CFilterTool[]>(__Run);
          }
          /// <summary>
          /// Asks the plugin's filter toolbar menu for items for the stored filter, passing false.
          /// Lambda_GetSearchTools_48 makes the same call with true, and that flag is the only
          /// difference between the two.
          /// </summary>
          CFilterTool[] __Run(Plugin instance)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbarMenu t487 = null;CFilterTool[] RetVal = null;
t487 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbarMenu)instance;
RetVal = t487.FilterToolbarMenuItems(filterProxy, false);
return RetVal;
          }
        }
        internal class Lambda_GetSearchTools_47
        {
          __Global __this;string sSearchFor;
          internal Function<Plugin, CFilterTool[]> __Create(__Global __this,string sSearchFor)
          {
             this.__this = __this;this.sSearchFor = sSearchFor;
             return new Function<Plugin, CFilterTool[]>(__Run);
          }
          /// <summary>
          /// Passes the search text stored at __Create to the plugin's search toolbar, so every
          /// plugin queried through one delegate sees the same text. The cast throws if the plugin
          /// lacks IPluginSearchToolbar.
          /// </summary>
          CFilterTool[] __Run(Plugin instance)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginSearchToolbar t488 = null;CFilterTool[] RetVal = null;
t488 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginSearchToolbar)instance;
RetVal = t488.SearchToolbarItems(sSearchFor);
return RetVal;
          }
        }
        internal class Lambda_GetSearchTools_48
        {
          __Global __this;ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy;
          internal Function<Plugin, CFilterTool[]> __Create(__Global __this,ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy)
          {
             this.__this = __this;this.filterProxy = filterProxy;
             return new Function<Plugin, CFilterTool[]>(__Run);
          }
          CFilterTool[] __Run(Plugin instance)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbarMenu t489 = null;CFilterTool[] RetVal = null;
t489 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginFilterToolbarMenu)instance;
RetVal = t489.FilterToolbarMenuItems(filterProxy, true);
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_52
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// The result is exactly what IsAssignable on the page instance returns for the value.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
RetVal = __this.IsAssignable(value);
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_58
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Accepts only zero; Lambda_GetWriteGroup_57 and Lambda_GetWriteGroup_59 apply the same
          /// test.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
RetVal = value == 0;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_49
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Accepts a value when the current security token's Assert for the project section
          /// passes with that value as the id and 2 as the third argument.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
RetVal = __this.GetSecurityToken().Assert(ACLSection.Project, value, 2);
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_50
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Apart from the zero test, the value itself is not used: the check then moves to the
          /// current filter project, which must be above -1 and pass Assert. &amp;&amp; stops at
          /// the first false, so for value 0 neither GetFilterProject nor the token is consulted.
          /// GetFilterProject is called twice, once for each test.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
RetVal = value != 0 && __this.GetFilterProject() > -1 && __this.GetSecurityToken().Assert(ACLSection.Project, __this.GetFilterProject(), 2);
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_51
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int value)
          {bool RetVal = false;
// True only when the value equals the id that GetPersonID returns for the current page instance.
RetVal = __this.GetPersonID() == value;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_53
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Loads a fresh CStatus by id and accepts it only when loading succeeds and the status
          /// is neither resolved nor deleted. A failed Load ends the &amp;&amp; chain, so the flags
          /// are never read.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
CStatus bug = new CStatus();
RetVal = bug.Load(value) && !bug.fResolved && !bug.fDeleted;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_54
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int value)
          {bool RetVal = false;
// Accepts any nonzero value, negatives included.
RetVal = value != 0;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_55
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int value)
          {bool RetVal = false;
// Applies the same rule as Lambda_GetWriteGroup_50: nonzero, a filter project above -1, and an
// Assert on that project.
RetVal = value != 0 && __this.GetFilterProject() > -1 && __this.GetSecurityToken().Assert(ACLSection.Project, __this.GetFilterProject(), 2);
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_56
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Loads a new CCategory on every call, so nothing is cached between checks. The value
          /// passes only when loading succeeds and the category is not deleted.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
CCategory category = new CCategory();
RetVal = category.Load(value) && !category.fDeleted;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_57
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int value)
          {bool RetVal = false;
RetVal = value == 0;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_59
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          bool __Run(int value)
          {bool RetVal = false;
RetVal = value == 0;
return RetVal;
          }
        }
        internal class Lambda_GetWriteGroup_60
        {
          __Global __this;
          internal Function<int, bool> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<int, bool>(__Run);
          }
          /// <summary>
          /// Accepts every value, including zero and negatives.
          /// </summary>
          bool __Run(int value)
          {bool RetVal = false;
RetVal = true;
return RetVal;
          }
        }
        internal class Lambda_SiteConfigureTabBlock_61
        {
          __Global __this;bool fInitial;
          internal Sub<SiteConfigTab> __Create(__Global __this,bool fInitial)
          {
             this.__this = __this;this.fInitial = fInitial;
             return new Sub<SiteConfigTab>(__Run);
          }
          /// <summary>
          /// Renders one configuration tab. It opens the tab detail with id "opt" plus sId, so sId
          /// "mail" gives optmail, then opens a dialog block. The tab's own fxn writes the contents
          /// using the stored fInitial flag, and the dialog and tab are closed in reverse order. If
          /// fxn throws, neither DlgEnd nor TabDetailEnd runs.
          /// </summary>
          void __Run(SiteConfigTab tab)
          {__this.TabDetailBegin("opt" + tab.sId, tab.sDisplay);
__this.DlgBegin("");
tab.fxn(fInitial);
__this.DlgEnd();
__this.TabDetailEnd();
          }
        }
        internal class Lambda_BugViewBugEvent_63
        {
          __Global __this;
          internal Function<string, Function<string>, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<string, Function<string>, string>(__Run);
          }
          /// <summary>
          /// Returns s unless it is null, and only then calls fxn, so the fallback is computed only
          /// when needed. An empty string is not null and is returned as is.
          /// </summary>
          string __Run(string s,Function<string> fxn)
          {string RetVal = null;
RetVal = s == null ? fxn() : s;
return RetVal;
          }
        }
        internal class Lambda_BugViewBugEvent_64
        {
          __Global __this;CBugEvent ev;
          internal Function<string> __Create(__Global __this,CBugEvent ev)
          {
             this.__this = __this;this.ev = ev;
             return new Function<string>(__Run);
          }
          /// <summary>
          /// Reads __this.goBug at call time rather than at __Create, so the event is rendered
          /// against whatever bug is current when invoked. Lambda_BugViewBugEvent_65 and
          /// Lambda_BugViewBugEvent_66 follow the same pattern for changes and header.
          /// </summary>
          string __Run()
          {string RetVal = null;RetVal = __this.BugEventDisplay(__this.goBug, ev);return RetVal;
          }
        }
        internal class Lambda_BugViewBugEvent_65
        {
          __Global __this;CBugEvent ev;
          internal Function<string> __Create(__Global __this,CBugEvent ev)
          {
             this.__this = __this;this.ev = ev;
             return new Function<string>(__Run);
          }
          string __Run()
          {string RetVal = null;RetVal = __this.BugEventChanges(__this.goBug, ev);return RetVal;
          }
        }
        internal class Lambda_BugViewBugEvent_66
        {
          __Global __this;CBugEvent ev;
          internal Function<string> __Create(__Global __this,CBugEvent ev)
          {
             this.__this = __this;this.ev = ev;
             return new Function<string>(__Run);
          }
          string __Run()
          {string RetVal = null;RetVal = __this.BugEventHeader(__this.goBug, ev);return RetVal;
          }
        }
        internal class Lambda_BugEventDisplayArray_67
        {
          __Global __this;
          internal Function<CBugEvent, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CBugEvent, string>(__Run);
          }
          /// <summary>
          /// Renders an event body in one of three ways, checked in order: email, then HTML, then
          /// plain text. An event with both fEmail and fHTML set takes the email path. Plain text s
          /// is cleaned with UnicodeClean, then translated into links, then passed through
          /// StripBelow32.
          /// </summary>
          string __Run(CBugEvent ev)
          {string RetVal = null;string result = null;
result = null;
if (ev.fEmail) {
// ParseEmail is called before sBodyHTML is read, so the body handed to the email link translation
// is read after parsing.
ev.ParseEmail();
result = __this.TranslateTextIntoLinksEmail(ev.ixBugEvent, ev.sBodyHTML, false, ev.ixBug);
}
else if (ev.fHTML) {
result = __this.TranslateTextIntoLinks(ev.sHTML, ev.ixBug);
}
else {
result = __this.StripBelow32(__this.TranslateTextIntoLinks(__this.UnicodeClean(ev.s), ev.ixBug));
}
RetVal = result;
return RetVal;
          }
        }
        internal class Lambda_BugEventDisplayArray_68
        {
          __Global __this;CBug bug;
          internal Function<CBugEvent[], string[], string[]> __Create(__Global __this,CBug bug)
          {
             this.__this = __this;this.bug = bug;
             return new Function<CBugEvent[], string[], string[]>(__Run);
          }
          /// <summary>
          /// Passes the event array and the HTML array built so far to PluginBugEventDisplay
          /// together with the bug stored at __Create, and returns the array it produces.
          /// </summary>
          string[] __Run(CBugEvent[] ev,string[] rgs)
          {string[] RetVal = null;RetVal = __this.PluginBugEventDisplay(bug, ev, rgs);return RetVal;
          }
        }
        internal class Lambda_BugEventChangesArray_69
        {
          __Global __this;
          internal Function<CBugEvent, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CBugEvent, string>(__Run);
          }
          /// <summary>
          /// Uses the event's existing sChangesHtml unchanged.
          /// </summary>
          string __Run(CBugEvent ev)
          {string RetVal = null;RetVal = ev.sChangesHtml;return RetVal;
          }
        }
        internal class Lambda_BugEventChangesArray_70
        {
          __Global __this;CBug bug;
          internal Function<CBugEvent[], string[], string[]> __Create(__Global __this,CBug bug)
          {
             this.__this = __this;this.bug = bug;
             return new Function<CBugEvent[], string[], string[]>(__Run);
          }
          string[] __Run(CBugEvent[] ev,string[] rgs)
          {string[] RetVal = null;RetVal = __this.PluginBugEventChanges(bug, ev, rgs);return RetVal;
          }
        }
        internal class Lambda_BugEventHeaderArray_71
        {
          __Global __this;
          internal Function<CBugEvent, string> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CBugEvent, string>(__Run);
          }
          /// <summary>
          /// Returns what Response.PictureOf produces when it runs BugViewBugEventHeaderInner for
          /// this event.
          /// </summary>
          string __Run(CBugEvent ev)
          {string RetVal = null;RetVal = __this.Response.PictureOf<CBugEvent>(__this.BugViewBugEventHeaderInner, ev);return RetVal;
          }
        }
        internal class Lambda_BugEventHeaderArray_72
        {
          __Global __this;CBug bug;
          internal Function<CBugEvent[], string[], string[]> __Create(__Global __this,CBug bug)
          {
             this.__this = __this;this.bug = bug;
             return new Function<CBugEvent[], string[], string[]>(__Run);
          }
          string[] __Run(CBugEvent[] ev,string[] rgs)
          {string[] RetVal = null;RetVal = __this.PluginBugEventHeader(bug, ev, rgs);return RetVal;
          }
        }
        internal class Lambda_PluginBugEventDisplay_73
        {
          __Global __this;
          internal Function<CPlugin, CBug, CBugEvent[], string[], string[]> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CPlugin, CBug, CBugEvent[], string[], string[]>(__Run);
          }
          /// <summary>
          /// Casts plugin.Instance to IPluginBugEventDisplay, which throws InvalidCastException if
          /// the instance does not implement it. It wraps the bug and the event array in proxies
          /// before the plugin sees them, and returns the plugin's array. The HTML array is passed
          /// through unwrapped.
          /// </summary>
          string[] __Run(CPlugin plugin,CBug bug,CBugEvent[] rgEvent,string[] rgsHtml)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplay t490 = null;string[] RetVal = null;
t490 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplay)plugin.Instance;
RetVal = t490.BugEventDisplay(CBug.WrapWithProxy(bug), CBugEvent.WrapWithProxyArray(rgEvent), rgsHtml);
return RetVal;
          }
        }
        internal class Lambda_PluginBugEventChanges_74
        {
          __Global __this;
          internal Function<CPlugin, CBug, CBugEvent[], string[], string[]> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CPlugin, CBug, CBugEvent[], string[], string[]>(__Run);
          }
          /// <summary>
          /// Same steps as the display call, using IPluginBugEventDisplayChanges and
          /// BugEventDisplayChanges.
          /// </summary>
          string[] __Run(CPlugin plugin,CBug bug,CBugEvent[] rgEvent,string[] rgsHtml)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplayChanges t491 = null;string[] RetVal = null;
t491 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplayChanges)plugin.Instance;
RetVal = t491.BugEventDisplayChanges(CBug.WrapWithProxy(bug), CBugEvent.WrapWithProxyArray(rgEvent), rgsHtml);
return RetVal;
          }
        }
        internal class Lambda_PluginBugEventHeader_75
        {
          __Global __this;
          internal Function<CPlugin, CBug, CBugEvent[], string[], string[]> __Create(__Global __this)
          {
             this.__this = __this;
             return new Function<CPlugin, CBug, CBugEvent[], string[], string[]>(__Run);
          }
          /// <summary>
          /// Same steps as the display call, using IPluginBugEventDisplayHeader and
          /// BugEventDisplayHeader.
          /// </summary>
          string[] __Run(CPlugin plugin,CBug bug,CBugEvent[] rgEvent,string[] rgsHtml)
          {ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplayHeader t492 = null;string[] RetVal = null;
t492 = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginBugEventDisplayHeader)plugin.Instance;
RetVal = t492.BugEventDisplayHeader(CBug.WrapWithProxy(bug), CBugEvent.WrapWithProxyArray(rgEvent), rgsHtml);
return RetVal;
          }
        }

        internal class Lambda_SendErrorFeed_81
        {
          __Global __this;string sError;
          internal Sub __Create(__Global __this,string sError)
          {
             this.__this = __this;this.sError = sError;
             return new Sub(__Run);
          }
          /// <summary>
          /// Writes one feed entry carrying sError. The first argument is true only when the feed
          /// request parameter equals "atom". The entry link is the URL prefix plus default.asp
          /// with unique= and the result of GetUniqueID(3). The current UTC time, read separately
          /// for each slot, fills all three date arguments.
          /// </summary>
          void __Run()
          {__this.FeedEntry(__this.Request["feed"] == "atom", __this.FB_RSS_ERROR_TITLE, __this.GetURLPrefix(), sError, "noreply@tracker.example", __this.FB_RSS_ERROR_TITLE, __this.GetURLPrefix() + "/default.asp?unique=" + __this.GetUniqueID(3),
						Wasabi.Runtime.Dates.UTCNow(), Wasabi.Runtime.Dates.UTCNow(), Wasabi.Runtime.Dates.UTCNow(), "", "", "");
          }
        }
        internal partial class Lambda_RssForTagHistory_82
        {
          __Global __this;CTag tag;
          /// <summary>
          /// Stores the tag and returns a Sub that takes no arguments and calls this instance's
          /// __Run.
          /// </summary>
          internal Sub __Create(__Global __this,CTag tag)
          {
             this.__this = __this;this.tag = tag;
             return new Sub(__Run);
          }
        }
    }
}
#endregion
