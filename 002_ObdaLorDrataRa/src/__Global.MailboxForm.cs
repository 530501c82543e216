/*
 * Renders the edit form for one mailbox as HTML written straight to the response. It loads the
 * mailbox by id, and if loading fails it treats the mailbox as new and uses default settings. When
 * a previous submit left any error text, every field is instead refilled from the posted request
 * values. It then writes a form that posts to the preChangeDispatcho action, containing plain
 * dialog items and four tab blocks (protocol, auto-reply, due date, sorting). After the form it
 * adds the project drop-down linking script and a focus script. A trial mailbox disables the email
 * box and drops the account, password, server, port and protocol sections.
 */
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;

using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
internal
  partial class __Global : GlobalBase {
      /// <summary>
      /// Output is produced strictly in call order, so every DlgBegin, DlgItemBegin, TabBlockBegin
      /// and TabDetailBegin below is paired with its matching End at the same nesting. Moving or
      /// dropping one breaks the surrounding markup. The error strings errMain, errName, errEmail,
      /// errPassword and errServer are read from the shared class state left by earlier request
      /// handling.
      /// </summary>
      internal void
      ShowDispatchoForm (int ixMailbox)
      {
	    // Routine to display the edit form for a mailbox.

	    CMailbox mb;
	    // True when Load returns false, i.e. no stored mailbox matched ixMailbox. It decides
	    // between the password checkbox and a hidden bPassword field, and it also sets the default
	    // sorting tab.
	    bool fNewMB;
	    string sUser;
	    string sPass;
	    string sEmail;
	    string sFullName;
	    string sServer;
	    string sPort;
	    string sAliases;
	    string sTemplate;
	    int ixProject;
	    int ixArea;
	    int ixFixFor;
	    int ixPriority;
	    int ixPersonOpenedBy;
	    int ixPersonAssignedTo;
	    // These two are kept as strings rather than numbers so that a stored 0 can be shown as an
	    // empty box, and so that posted text can be echoed back unparsed when the form is
	    // redisplayed.
	    string nDeleteSPAM;
	    string nDeleteInquiries;
	    bool fAutoSort;
	    int ixProjectAlternate;
	    bool fAutoReply;
	    bool fIMAP;
	    bool fDeleteMessages;
	    string sReplySubject;
	    string sReplyMessage;
	    bool fDueDate;
	    int nDue;
	    int nDueTime;
	    int nInterval;
	    // Set only when the form is being redisplayed after a failed submit. It stops the
	    // new-mailbox default of automatic sorting from overriding the choice the user actually
	    // posted.
	    bool fIniting;

	    mb = new CMailbox ();
	    fNewMB = !mb.Load (ixMailbox);

	    // Defaults for a new mailbox: 7 days for spam deletion, a 15 interval, auto-reply on, POP3
	    // (fIMAP false) with message deletion on, and the alternate sorting project set to -1.
	    sUser = "";
	    sPass = "";
	    sEmail = "";
	    sFullName = "";
	    sServer = "";
	    sPort = "";
	    sTemplate = FB_DEFAULT_TEMPLATE;
	    sAliases = "";
	    ixProject = 0;
	    ixArea = 0;
	    ixFixFor = 0;
	    ixPriority = 0;
	    ixPersonOpenedBy = 0;
	    ixPersonAssignedTo = 0;
	    nDeleteSPAM = "7";
	    nDeleteInquiries = "";
	    fAutoSort = false;
	    ixProjectAlternate = -1;
	    sReplySubject = FB_DEFAULT_AUTOREPLY_SUBJECT;
	    // The default auto-reply body has the site URL prefix swapped in by Swap1. Stored
	    // mailboxes keep their own text instead.
	    sReplyMessage = Swap1 (FB_DEFAULT_AUTOREPLY_MESSAGE, GetURLPrefix ());
	    fDueDate = false;
	    nDue = 0;
	    nDueTime = 0;
	    nInterval = 15;
	    fAutoReply = true;
	    fIMAP = false;
	    fDeleteMessages = true;
	    if (!fNewMB) {
		  sUser = mb.sUser;
		  sPass = mb.sPass;
		  sEmail = mb.sEmail;
		  sFullName = mb.sFullName;
		  sServer = mb.sServer;
		  sPort = mb.sPort;
		  sAliases = mb.sAliases;
		  sTemplate = mb.sTemplate;
		  ixProject = mb.ixProject;
		  ixArea = mb.ixArea;
		  ixFixFor = mb.ixFixFor;
		  ixPriority = mb.ixPriority;
		  ixPersonOpenedBy = mb.ixPersonOpenedBy;
		  ixPersonAssignedTo = mb.ixPersonAssignedTo;
		  // A stored 0 becomes an empty string and any other value becomes its decimal text; for
		  // example, 0 gives "" and 14 gives "14".
		  nDeleteSPAM = mb.nDeleteSPAM == 0 ? "" : CStr (mb.nDeleteSPAM);
		  nDeleteInquiries = mb.nDeleteInquiries == 0 ? "" : CStr (mb.nDeleteInquiries);
		  fAutoSort = mb.fAutoSort;
		  // The alternate project starts as a copy of the stored project, so both project lists in
		  // the sorting tabs open on the same project for an existing mailbox.
		  ixProjectAlternate = ixProject;
		  fAutoReply = mb.fAutoReply;
		  fIMAP = mb.fIMAP;
		  fDeleteMessages = mb.fDeleteMessages;
		  sReplySubject = mb.sReplySubject;
		  sReplyMessage = mb.sReplyMessage;
		  fDueDate = mb.fDueDate;
		  nDue = mb.nDue;
		  nDueTime = mb.nDueTime;
		  nInterval = mb.nInterval;
		  }
	    // This runs before the refill from the request. A new or stored blank port shows 110, but
	    // a blank port that was posted back after an error stays blank.
	    if (Len (sPort) == 0) {
		  sPort = CStr (110);
		  }

	    // errMain is shown as a red heading above the form and is written without passing through
	    // UnicodeClean.
	    if (Len (errMain) > 0) {
		  Response.Write("<h3 style=\"color:red\">");
      Response.Write(errMain);
      Response.Write("</h3>");
		  }

	    fIniting = false;
	    // Concatenating all error strings gives one emptiness test. Any non-empty error means the
	    // last submit failed, so each field is taken from the posted values rather than from the
	    // stored or default ones.
	    if (Len (errName + errEmail + errPassword + errServer + errMain) > 0) {
		  fIniting = true;
		  sUser = Request["sUser"];
		  sPass = Request["sPass"];
		  sEmail = Request["sEmail"];
		  sFullName = Request["sFullName"];
		  sServer = Request["sServer"];
		  sPort = Request["sPort"];
      ixProject = IntRequest("ixProject");
      ixArea = IntRequest("ixArea");
      ixFixFor = IntRequest("ixFixFor");
      ixPriority = IntRequest("ixPriority");
      ixPersonOpenedBy = IntRequest("ixPersonOpenedBy");
      ixPersonAssignedTo = IntRequest("ixPersonAssignedTo");
		  sTemplate = Request["sTemplate"];
		  nDeleteSPAM = Request["nDeleteSPAM"];
		  nDeleteInquiries = Request["nDeleteInquiries"];
      // Tab and checkbox fields post "1" or "0". Comparing the IntRequest result with 1 turns any
      // other value into false.
      fAutoSort = IntRequest("fAutoSort") == 1;
      ixProjectAlternate = IntRequest("ixProjectAlternate");
      fAutoReply = IntRequest("fAutoReply") == 1;
      fIMAP = IntRequest("fIMAP") == 1;
      fDeleteMessages = IntRequest("fDeleteMessages") == 1;
		  sReplySubject = Request["sReplySubject"];
		  sReplyMessage = Request["sReplyMessage"];
		  sAliases = Request["sAliases"];
      fDueDate = IntRequest("fDueDate") == 1;
		  // nDueTime and nDue are only replaced when the posted text is numeric; otherwise they
		  // keep the stored or default value.
		  if (IsNumeric (Request["nDueTime"])) {
			nDueTime = CLng (Request["nDueTime"]);
		  }
		  if (IsNumeric (Request["nDue"])) {
			nDue = CLng (Request["nDue"]);
		  }
      if (IsNumeric(IntRequest("nInterval"))) {
        nInterval = IntRequest("nInterval");
      }
		}
	    JSPackageTag ("BugEdit");	
	    // The action query is built by EncodedProtectedUrlPre for preChangeDispatcho. The form id
	    // and name formWithProject are what the focus script at the end reaches through
	    // document.formWithProject.sEmail.
	    Response.Write("<form method=\"post\" action=\"default.asp?");
      Response.Write(EncodedProtectedUrlPre("preChangeDispatcho"));
      Response.Write("\" id=\"formWithProject\" name=\"formWithProject\">\r\n"
	          + "\t<input type=\"hidden\" name=\"ixMailbox\" value=\"");
      Response.Write(UnicodeClean(CStr (ixMailbox)));
      Response.Write("\" />\r\n" + "\r\n" + "\t<input type=\"hidden\" name=\"pgBack\" value=\"");
      Response.Write(UnicodeClean(Request["pgBack"]));
      Response.Write("\" />\r\n" + "\t\t\r\n" + "\t");
      DlgBegin (FB_DISPATCHO_EDIT_MAIL_INFO);
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_ENTER_EMAIL);
      Response.Write("\r\n" + "\r\n" + "\t\t\t<input type=\"text\" \r\n"
	          + "\t\t\t\t   size=\"40\" \r\n" + "\t\t\t\t   maxlength=\"255\"\r\n"
	          + "\t\t\t\t   autocomplete=\"off\"\r\n" + "\t\t\t\t   name=\"sEmail\" \r\n"
	          + "\t\t\t\t   value=\"");
      Response.Write(UnicodeClean(sEmail));
      Response.Write("\"\r\n" + "\t\t\t\t   class=\"dlgText ");
      // DlgEditClass chooses the class from errEmail, and DlgEditError below writes the message.
      // The same pattern is used for the account name, password and server fields.
      Response.Write(DlgEditClass(errEmail));
      Response.Write("\"\r\n" + "\t\t\t\t");
      // A trial mailbox gets a disabled email box, and browsers do not submit disabled inputs, so
      // sEmail is absent from that post.
      if (mb.fTrialMailbox) {
	    Response.Write("\r\n" + "\t\t\t\t\tdisabled=\"disabled\"\r\n" + "\t\t\t\t");
	    }
      Response.Write("\r\n" + "\t\t\t\t   style=\"width:300px\" />\r\n" + "\t\t\t");
      DlgEditError (errEmail);
      Response.Write("\r\n" + "\t\t\t");
      DlgInstructions (FB_DISPATCHO_EMAIL_INSTRUCTIONS);
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_ENTER_FULLNAME);
      Response.Write("\r\n" + "\r\n" + "\t\t\t<input type=\"text\" \r\n"
	          + "\t\t\t\t   size=\"40\" \r\n" + "\t\t\t\t   maxlength=\"255\" \r\n"
	          + "\t\t\t\t   autocomplete=\"off\"\r\n" + "\t\t\t\t   name=\"sFullName\" \r\n"
	          + "\t\t\t\t   value=\"");
      Response.Write(UnicodeClean(sFullName));
      Response.Write("\"\r\n" + "\t\t\t\t   class=\"dlg dlgText\"\r\n"
	          + "\t\t\t\t   style=\"width:300px\" />\r\n" + "\t\t\t");
      DlgInstructions (FB_DISPATCHO_FULLNAME_INSTRUCTIONS);
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      // The account name, password, server and port are only offered for non-trial mailboxes.
      if (!mb.fTrialMailbox) {
	    Response.Write("\r\n" + "\r\n" + "\t\t\t");
            DlgItemBegin (FB_DISPATCHO_ENTER_ACCOUNT_NAME);
            Response.Write("\r\n" + "\r\n" + "\t\t\t\t<input type=\"text\" \r\n"
	                + "\t\t\t\t\t   size=\"40\" \r\n" + "\t\t\t\t\t   maxlength=\"255\"\r\n"
	                + "\t\t\t\t\t   autocomplete=\"off\"\r\n"
	                + "\t\t\t\t\t   name=\"sUser\"\r\n" + "\t\t\t\t\t   value=\"");

            Response.Write(UnicodeClean(sUser));
            Response.Write("\"\r\n" + "\t\t\t\t\t   class=\"dlgText ");
            Response.Write(DlgEditClass(errName));
            Response.Write("\"\r\n" + "\t\t\t\t\t   style=\"width:300px\" />\r\n"
	                + "\t\t\t\t");
            DlgEditError (errName);
            Response.Write("\r\n" + "\t\t\t\t");
            DlgInstructions (FB_DISPATCHO_ACCOUNT_INSTRUCTIONS);
            Response.Write("\r\n" + "\t\t\r\n" + "\t\t\t");
            DlgItemEnd ();
            Response.Write("\r\n" + "\r\n" + "\t\t\t");
            DlgItemBegin (FB_ENTER_PASSWORD);
            Response.Write("\r\n" + "\r\n" + "\t\t\t\t");
            // For an existing mailbox the password is only taken when the bPassword checkbox is
            // ticked. The box is prechecked when there is a password error so the user sees the
            // field again. A new mailbox gets a hidden bPassword of 1 instead. The password input
            // is never given a value, so sPass is not written back to the page.
            if (!fNewMB) {
		  Response.Write("\r\n" + "\t\t\t\t\t<input type=\"checkbox\" \r\n"
	                      + "\t\t\t\t\t\t\tname=\"bPassword\" \r\n"
	                      + "\t\t\t\t\t\t\tid=\"bPassword\" \r\n"
	                      + "\t\t\t\t   \t\t\tautocomplete=\"off\"\r\n"
	                      + "\t\t\t\t\t\t\tvalue=\"1\"\r\n"
	                      + "\t\t\t\t\t\t\t");
		  Response.Write(CheckedIfTrue (Len (errPassword) > 0));
		  Response.Write("\r\n" + "\t\t\t\t\t\t\t");
		  // Only when g_fIE4 is set does the checkbox get the onclick that shows or hides the
		  // pwrow0 span around the password input.
		  if (g_fIE4) {
			Response.Write("\r\n"
	                            + "\t\t\t\t\t\t\t\tonclick=\"document.getElementById('pwrow0').style.display=this.checked?'':'none';\"\r\n"
	                            + "\t\t\t\t\t\t\t");
		    }
		  Response.Write("\r\n" + "\t\t\t\t\t/>\r\n"
	                      + "\t\t\t\t\t<label for=\"bPassword\">");
		  Response.Write(FB_CHANGE_PASSWORD);
		  Response.Write("</label>\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t<br />\r\n"
	                      + "\t\t\t\t\t<span id=\"pwrow0\"\r\n"
	                      + "\t\t\t\t\t\t");
		  // The span starts hidden only under IE4 and only when there is no password error to
		  // show. In every other case it is visible from the start.
		  if (g_fIE4 && Len (errPassword) == 0) {
			Response.Write("\r\n" + "\t\t\t\t\t\t\tstyle=\"display:none\"\r\n"
	                            + "\t\t\t\t\t\t");
		    }
		  Response.Write("\r\n" + "\t\t\t\t\t>\r\n" + "\t\t\t\t");
        } else {
		  Response.Write("\r\n" + "\t\t\t\t\t<input type=\"hidden\" \r\n"
	                      + "\t\t\t\t\t\t\tname=\"bPassword\" \r\n"
	                      + "\t\t\t\t\t\t\tid=\"bPassword\" \r\n"
	                      + "\t\t\t\t\t\t\tvalue=\"1\">\r\n" + "\t\t\t\t");
        }
        Response.Write("\r\n" + "\t\t\t\t<input type=\"password\" \r\n"
	            + "\t\t\t\t\t   size=\"40\" \r\n" + "\t\t\t\t\t   maxlength=\"255\" \r\n"
	            + "\t\t\t\t   \t   autocomplete=\"off\"\r\n"
	            + "\t\t\t\t\t   name=\"sPass\" \r\n" + "\t\t\t\t\t   class=\"dlgText ");
        Response.Write(DlgEditClass(errPassword));
        Response.Write("\"\r\n" + "\t\t\t\t\t   style=\"width:300px\" />\r\n" + "\t\t\t\t");
        DlgEditError (errPassword);
        Response.Write("\r\n" + "\t\t\t\t");
        // This closes the pwrow0 span opened above, and it must use the same !fNewMB condition as
        // the opening or the markup is left unbalanced.
        if (!fNewMB) {
	    Response.Write("\r\n" + "\t\t\t\t\t</span>\r\n" + "\t\t\t\t");
	    }
        Response.Write("\r\n" + "\r\n" + "\t\t\t");
        DlgItemEnd ();
        Response.Write("\r\n" + "\r\n" + "\t\t\t");
        DlgItemBegin (FB_DISPATCHO_MAIL_SERVER + ":");
        Response.Write("\r\n" + "\r\n" + "\t\t\t\t<input type=\"text\" \r\n"
	            + "\t\t\t\t\t   size=\"40\" \r\n" + "\t\t\t\t\t   maxlength=\"255\" \r\n"
	            + "\t\t\t\t\t   name=\"sServer\" \r\n" + "\t\t\t\t\t   value=\"");
        Response.Write(UnicodeClean(sServer));
        Response.Write("\"\r\n" + "\t\t\t\t\t   class=\"dlgText ");
        Response.Write(DlgEditClass(errServer));
        Response.Write("\"\r\n" + "\t\t\t\t\t   style=\"width:300px\" />\r\n" + "\t\t\t\t");
        DlgEditError (errServer);
        Response.Write("\r\n" + "\r\n" + "\t\t\t");
        DlgItemEnd ();
        Response.Write("\r\n" + "\r\n" + "\t\t\t");
        DlgItemBegin (FB_DISPATCHO_ENTER_PORT);
        Response.Write("\r\n" + "\r\n" + "\t\t\t\t<input type=\"text\" \r\n"
	            + "\t\t\t\t\t   size=\"3\" \r\n" + "\t\t\t\t\t   maxlength=\"5\" \r\n"
	            + "\t\t\t\t\t   name=\"sPort\" \r\n" + "\t\t\t\t\t   value=\"");
        // A maxlength of 5 allows port numbers up to 65535.
        Response.Write(UnicodeClean(sPort));
        Response.Write("\"\r\n" + "\t\t\t\t\t   class=\"dlg dlgText\"\r\n"
	            + "\t\t\t\t\t   style=\"width:300px\" />\r\n" + "\t\t\t\t");
        DlgInstructions (FB_DISPATCHO_PORT_INSTRUCTIONS);
        Response.Write("\r\n" + "\r\n" + "\t\t\t");
        DlgItemEnd ();
        Response.Write("\r\n" + "\r\n" + "\r\n" + "\t\t");
	    }
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_ALIASES + ":");
      Response.Write("\r\n" + "\r\n" + "\t\t<input type=\"text\" \r\n"
	          + "\t\t\t   size=\"40\" \r\n" + "\t\t\t   maxlength=\"255\" \r\n"
	          + "\t\t\t   name=\"sAliases\" \r\n" + "\t\t   \t   autocomplete=\"off\"\r\n"
	          + "\t\t\t   value=\"");
      Response.Write(UnicodeClean(sAliases));
      Response.Write("\"\r\n" + "\t\t\t   class=\"dlg dlgText\"\r\n"
	          + "\t\t\t   style=\"width:300px\" />\r\n" + "\t\t");
      DlgInstructions (FB_DISPATCHO_ALIASES_INSTRUCTIONS);
      Response.Write("\r\n" + "\r\n" + "\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\r\n" + "\t");
      DlgItemBegin (FB_DISPATCHO_INTERVAL);
      Response.Write("\r\n" + "\r\n" + "\t\t<input type=\"text\" \r\n"
	          + "\t\t\t\tsize=\"3\" \r\n" + "\t\t\t\tmaxlength=\"5\" \r\n"
	          + "\t\t\t\tname=\"nInterval\" \r\n" + "\t\t\t\tautocomplete=\"off\"\r\n"
	          + "\t\t\t\tvalue=\"");
      // nInterval is an int, so it is written directly, without the UnicodeClean call used for
      // text values.
      Response.Write(nInterval);
      Response.Write("\"\r\n" + "\t\t\t\tclass=\"dlg dlgText\"\r\n"
	          + "\t\t\t\tstyle=\"width:300px\"\t/>\r\n" + "\t\t");
      DlgInstructions (FB_DISPATCHO_INTERVAL_INSTRUCTIONS);
      Response.Write("\r\n" + "\r\n" + "\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\t\t\t\t\t\t\r\n" + "\t");
      // Protocol tabs post fIMAP as "0" (POP3) or "1" (IMAP), and the tab matching the current
      // fIMAP is selected. The fDeleteMessages checkbox sits only inside the IMAP detail. A trial
      // mailbox posts no fIMAP at all.
      if (!mb.fTrialMailbox) {
	    DlgItemBegin (FB_DISPATCHO_PROTOCOL);
	    // The block width of 385 matches the 385 passed to each DlgInstructionsWidth inside it, so
	    // the instructions fit the tab area.
	    TabBlockBegin ("Protocol", 385);
	    TabBegin ();
	    TabItem ("Protocol", "pop", "POP3", "fIMAP", "0", !fIMAP);
	    TabItem ("Protocol", "imap", "IMAP", "fIMAP", "1", fIMAP);
	    TabEnd ();
	    TabDetailBegin ("pop", "POP3");
	    DlgInstructionsWidth (FB_POP_INFO, CStr (385));
	    TabDetailEnd ();
	    TabDetailBegin ("imap", "IMAP");
	    DlgInstructionsWidth (FB_IMAP_INFO, CStr (385));
	    Response.Write("\r\n" + "\t\t\t\t<p>\r\n" + "\t\t\t\t<input type=\"checkbox\" \r\n"
	                + "\t\t\t\t\tname=\"fDeleteMessages\" \r\n"
	                + "\t\t\t\t\tid=\"fDeleteMessages\" \r\n"
	                + "\t\t\t\t\tvalue=\"1\"\r\n" + "\t\t\t\t\t");
	    Response.Write(CheckedIfTrue (fDeleteMessages));
	    Response.Write("\r\n"
	                + "\t\t\t\t/>\r\n"
	                + "\t\t\t\t<label for=\"fDeleteMessages\">");
	    Response.Write(FB_DISPATCHO_DELETE_MESSAGES);
	    Response.Write("</label>\r\n" + "\t\t\t\t");
	    TabDetailEnd ();
	    TabBlockEnd ();
	    // TabJS must get the same block name and tab ids ("pop", "imap") that TabItem and
	    // TabDetailBegin used, or the tab switching will not find its panels.
	    TabJS ("Protocol", new string[] { "pop", "imap" });
	    DlgItemEnd ();
	    }

      Response.Write("\r\n" + "\r\n" + "\t");
      DlgItemBegin (FB_REPLY_AUTOMATICALLY + ":");
      Response.Write("\r\n" + "\r\n" + "\t");
      TabBlockBegin ("AutoReply", 385);
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabBegin ();
      Response.Write("\r\n" + "\t\t\t\t");
      // Auto-reply follows the protocol pattern: fAutoReply posts "1" for on and "0" for off, and
      // exactly one of the two tabs is selected from the current value.
      TabItem ("AutoReply", "on", FB_ON, "fAutoReply", "1", fAutoReply);
      Response.Write("\r\n" + "\t\t\t\t");
      TabItem ("AutoReply", "off", FB_OFF, "fAutoReply", "0", !fAutoReply);
      Response.Write("\r\n" + "\t\t\t");
      TabEnd ();
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabDetailBegin ("on", FB_ON);
      Response.Write("\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_AUTOREPLY_INFO, CStr (385));
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t<p>\r\n" + "\t\t\t\t\t\r\n"
	          + "\t\t\t\t\t<span class=\"dlg\">");
      Response.Write(FB_SUBJECT + ":");
      Response.Write("</span><br />\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t\t<input\t"
	          + "type=\"text\" \r\n" + "\t\t\t\t\t\t\t\tname=\"sReplySubject");
      Response.Write("\" \r\n" + "\t\t\t\t\t\t\t\tvalue=\"");
      Response.Write(UnicodeClean(sReplySubject));
      Response.Write("\" \r\n" + "\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n"
	          + "\t\t\t\t\t\t\t\tstyle=\"width:350px\" /><br /><br />\r\n"
	          + "\t\t\t\t\t\t\r\n" + "\t\t\t\t\t<span class=\"dlg\">");
      Response.Write(FB_MESSAGE + ":");
      Response.Write("</span><br />\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t\t<textarea \r\n"
	          + "\t\t\t\t\t\t\tname=\"sReplyMessage\"\r\n" + "\t\t\t\t\t\t\trows=\"8\" \r\n"
	          + "\t\t\t\t\t\t\tstyle=\"width:350px\">");
      // Text inside the textarea goes through UnicodeCleanTextArea, while values placed in
      // attributes elsewhere use UnicodeClean.
      Response.Write(UnicodeCleanTextArea(sReplyMessage));
      Response.Write("</textarea>\r\n" + "\r\n" + "\t\t\t\t\t<br /><br />\r\n"
	          + "\r\n" + "\t\t\t\t\t");
      // The placeholder help has the URL prefix swapped in the same way as the default reply
      // message at the top.
      DlgInstructionsWidth (Swap1 (FB_PLACEHOLDERS_AUTOREPLY, GetURLPrefix ())
	                          + "<br /><br />" + FB_AUTOREPLY_INFO2,
	                    CStr (385));
      Response.Write("\r\n" + "\t\t\t\t\t</p>\r\n" + "\r\n" + "\r\n"
	          + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t\t");
      TabDetailBegin ("off", FB_OFF);
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t<p>\t\t\t\r\n" + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_AUTOREPLY_OFF, CStr (385));
      Response.Write("\r\n"
	          + "\t\t\t\t\t</p>\r\n\t\t\t\t\t\t\t\t\t\t\r\n"
	          + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      TabBlockEnd ();
      Response.Write("\r\n" + "\t\t\r\n" + "\t\t");
      TabJS ("AutoReply", new string[] { "on", "off" });
      Response.Write("\r\n" + "\t\r\n" + "\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t");
      DlgItemBegin (FB_DUE + ":");
      Response.Write("\r\n" + "\r\n" + "\t");
      // The due-date and sorting blocks are 285 wide, and their inner instructions use the same
      // 285.
      TabBlockBegin ("DueDate", 285);
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabBegin ();
      Response.Write("\r\n" + "\t\t\t\t");
      TabItem ("DueDate", "none", FB_NONE, "fDueDate", "0", !fDueDate);
      Response.Write("\r\n"
	          + "\t\t\t\t");
      TabItem ("DueDate", "automatic", FB_AUTOMATIC, "fDueDate", "1", fDueDate);
      Response.Write("\r\n"
	          + "\t\t\t");
      TabEnd ();
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabDetailBegin ("none", FB_NONE);
      Response.Write("\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t<p>\r\n"
	          + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_NO_AUTO_DUE_DATE, CStr (285));
      Response.Write("\r\n"
	          + "\t\t\t\t\t</p>\r\n" + "\r\n" + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t\t");
      TabDetailBegin ("automatic", FB_AUTOMATIC);
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t<p>\t\r\n"
	          + "\t\t\t\t\t\t<div class=\"editInstructions\" \r\n"
	          + "\t\t\t\t\t\t\tstyle=\"width:285px\">\r\n"
	          + "\t\t\t\t\t\t\t");
      Response.Write(FB_AUTO_DUE_DATE);
      Response.Write(":<br/>\r\n"
	          + "\t\t\t\t\t\t<input class=\"dlg dlgText\" value=\"");
      // nDue is written as a number. The nDueTime select offers options 1 to 4, and SelectedIfSame
      // compares them as strings. A new mailbox has nDueTime 0, which matches no option, so the
      // browser shows the first one.
      Response.Write(nDue);
      Response.Write("\" type=\"text\" name=\"nDue\" id=\"nDue\" style=\"width:20px\" maxlength=\"3\" />\r\n"
	          + "\t\t\t\t\t\t<select class=\"dlg\" name=\"nDueTime\" id=\"nDueTime\" style=\"width:120px\">\r\n"
	          + "\t\t\t\t\t\t<option ");
      Response.Write(SelectedIfSame (CStr (1), CStr (nDueTime)));
      Response.Write(" value=\"1\">");
      Response.Write(FB_NORMAL_HOURS);
      Response.Write("</option>\r\n"
	          + "\t\t\t\t\t\t<option ");
      Response.Write(SelectedIfSame (CStr (2), CStr (nDueTime)));
      Response.Write(" value=\"2\">");
      Response.Write(FB_WORKING_HOURS);
      Response.Write("</option>\r\n"
	          + "\t\t\t\t\t\t<option ");
      Response.Write(SelectedIfSame (CStr (3), CStr (nDueTime)));
      Response.Write(" value=\"3\">");
      Response.Write(FB_NORMAL_DAYS);
      Response.Write("</option>\r\n"
	          + "\t\t\t\t\t\t<option ");
      Response.Write(SelectedIfSame (CStr (4), CStr (nDueTime)));
      Response.Write(" value=\"4\">");
      Response.Write(FB_WORKING_DAYS);
      Response.Write("</option>\r\n"
	          + "\t\t\t\t\t\t</select><script>DLCL();</script><br/><br/>\r\n"
	          + "\t\t\t\t\t\t");
      // The link opens the working schedule page with pgBack=pgDispatcho, so the user can come
      // back to this dispatch page.
      Response.Write(InsertURL (FB_CONFIGURE_WORKING_HOURS, "default.asp?pg=pgWorkingSchedule&pgBack=pgDispatcho"));
      Response.Write("\r\n"
	          + "\t\t\t\t\t\t</div>\t\t\r\n" + "\t\t\t\t\t</p>\r\n\t\t\t\t\t\t\t\t\t\t\r\n"
	          + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      TabBlockEnd ();
      Response.Write("\r\n" + "\t\t\r\n" + "\t\t");
      TabJS ("DueDate", new string[] { "none", "automatic" });
      Response.Write("\r\n" + "\t\r\n" + "\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\t\t\r\n" + "\t");
      DlgItemBegin (FB_SORT_MESSAGES + ":");
      Response.Write("\r\n" + "\t\t\r\n" + "\t");
      TabBlockBegin ("MessageSorter", 285);
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabBegin ();
      Response.Write("\r\n" + "\t\t\t\t");
      // The two selection expressions are exact complements, so exactly one sorting tab is
      // selected. A new mailbox shown for the first time (fNewMB true, fIniting false) selects
      // sorted even though fAutoSort is false. Otherwise fAutoSort decides, taken from the stored
      // value for an existing mailbox or from the posted value after an error.
      TabItem ("MessageSorter", "sorted", FB_EMAIL_SORTER_TITLE, "fAutoSort", "1",
	          (fNewMB && !fIniting) || fAutoSort);
      Response.Write("\r\n" + "\t\t\t\t");
      TabItem ("MessageSorter", "unsorted", FB_MANUALLY, "fAutoSort", "0",
	          (!fNewMB || fIniting) && !fAutoSort);
      Response.Write("\r\n" + "\t\t\t");
      TabEnd ();
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t\t");
      TabDetailBegin ("sorted", FB_EMAIL_SORTER_TITLE);
      Response.Write("\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_AUTOSORT_PROJECT_SELECT, CStr (285));
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t<p>\r\n" + "\t\t\t\t\t\r\n"
	          + "\t\t\t\t\t");
      // This nested, untitled dialog groups the project row inside the tab detail, and the DlgEnd
      // below closes it.
      DlgBegin ("");
      Response.Write("\r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_PROJECT + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t\t");
      // The sorted tab's list starts on ixProjectAlternate, which is reloaded from its own posted
      // field on error. The unsorted tab's list starts on ixProject. Besides that, the two calls
      // differ only in their last argument, 1 versus 2.
      DlgListOfProjects (0, ixProjectAlternate, false, "", false, "bugEditing", 200, 1);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\t\t\t\t\t");
      DlgEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t</p>\r\n" + "\r\n" + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_AUTOSORT_INSTRUCTIONS, CStr (285));
      Response.Write("\r\n" + "\t\t\t\t\t");
      // The learn-more link also has an onclick that opens the same page through popHelpWin
      // instead of following the link.
      DlgInstructionsWidth (InsertJSURL
	                         (FB_LEARN_MORE_LINK, "http://support.example/questions/4394/",
		                  "onclick=\"return popHelpWin(event, 'http://support.example/questions/4394/');\""),
	                    CStr (285));
      Response.Write("\r\n" + "\r\n" + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t\t");
      // The manual tab holds the fixed settings used when sorting is off: project, area, fix-for,
      // priority, opened-by and assigned-to. Each one starts from the stored, default or posted
      // value resolved above.
      TabDetailBegin ("unsorted", FB_MANUALLY);
      Response.Write("\r\n" + "\r\n" + "\t\t\t\t\t<p>\t\t\t\r\n" + "\t\t\t\t\t");
      DlgInstructionsWidth (FB_MANUAL_SETTING_SELECT, CStr (285));
      Response.Write("\r\n"
	          + "\t\t\t\t\t</p>\r\n" + "\t\t\t\t\t\r\n" + "\t\t\t\t\t<p>\r\n"
	          + "\t\t\t\t\t");
      DlgBegin ("");
      Response.Write("\r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_PROJECT + ":");
      Response.Write("\r\n"
	          + "\t\t\t\t\t\t");
      DlgListOfProjects (0, ixProject, false, "", false, "bugEditing", 200, 2);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t\t\t\t\t\t\t\t\r\n" + "\r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_AREA + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\t");
      DlgListOfAreas (0, ixArea, false, "", false, "bugEditing", 200, true);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t\t\t\t\t\t\t\t\t\r\n" + "        \r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_FIX_FOR + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\t");
      DlgListOfFixFors (ixFixFor, "", false, false, 0, "bugEditing", 200);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t\t\t\t\t\t\t\t\r\n" + "\t\t\t\t\t       \r\n"
	          + "\t\t\t\t\t");
      DlgItemBegin (FB_PRIORITY + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\t");
      DlgListOfPriorities (ixPriority, "", false, "bugEditing", 200, "");
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t\t\t\t\t\t\t\t\t\r\n" + "\t\t" + "\r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_OPEN_AS + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\t");
      // The list names ixPersonOpenedBy and ixPersonAssignedTo are the same names IntRequest reads
      // when refilling, so an error redisplay keeps the posted choice. The assigned-to list also
      // gets FB_DEFAULT_ASSIGNEE as its extra entry.
      DlgListOfNames ("ixPersonOpenedBy", ixPersonOpenedBy, "", false, false, true, false, "bugEditing",
	                   200);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t\t\t\t\t\t\t\t" + "\r\n" + "       \r\n" + "\t\t\t\t\t");
      DlgItemBegin (FB_ASSIGN_TO + ":");
      Response.Write("\r\n" + "\t\t\t\t\t\t");
      DlgListOfNames ("ixPersonAssignedTo", ixPersonAssignedTo, FB_DEFAULT_ASSIGNEE, false, false, true, false,
	                   "bugEditing", 200);
      Response.Write("\r\n"
	          + "\t\t\t\t\t");
      DlgItemEnd ();
      Response.Write("\t" + "\r\n" + "\t\t\t\t\t");
      DlgEnd ();
      Response.Write("\t\t\t\t\t\t\t\t\r\n" + "\t\t\t\t\t</p>\r\n" + "\t\t\t\t\t\r\n"
	          + "\t\t\t");
      TabDetailEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      TabBlockEnd ();
      Response.Write("\r\n" + "\t\t\r\n" + "\t\t");
      TabJS ("MessageSorter", new string[] { "sorted", "unsorted" });
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_MESSAGE_TEMPLATE + ":");
      Response.Write("\r\n"
	          + "\t\t\t<textarea rows=\"6\" cols=\"80\" class=\"bug\" style=\"width:300px\" wrap=\"virtual\" name=\"sTemplate");
      Response.Write("\" maxlength=\"1024\">");
      Response.Write(UnicodeCleanTextArea(sTemplate));
      Response.Write("</textarea>\r\n" + "\t\t\t");
      DlgInstructions (FB_DISPATCHO_MESSAGE_TEMPLATE_INFO + "<br /><br />"
		                + Swap1 (FB_PLACEHOLDERS, GetURLPrefix ()));
      Response.Write("\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\t\t\t\t\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_DELETE_SPAM + ":");
      Response.Write("\r\n"
	          + "\t\t\t<input type=\"text\" class=\"dlgText\" name=\"nDeleteSPAM");
      Response.Write("\" size=\"4\" value=\"");
      // The spam and inquiry day counts are echoed as loaded or posted text; a stored 0 shows as
      // an empty box.
      Response.Write(UnicodeClean(nDeleteSPAM));
      Response.Write("\" /> ");
      Response.Write(FB_DAYS);
      Response.Write("\r\n" + "\t\t\t");
      // When g_config.fDemo is set, sIif picks the hosted wording for the spam-deletion
      // instructions instead of the standard wording.
      DlgInstructions (sIif (g_config.fDemo, FB_DISPATCHO_DELETE_SPAM_INFO_HOSTED, FB_DISPATCHO_DELETE_SPAM_INFO));
      Response.Write("\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      DlgItemBegin (FB_DISPATCHO_DELETE_INQUIRIES + ":");
      Response.Write("\r\n"
	          + "\t\t\t<input type=\"text\" class=\"dlgText\" name=\"nDeleteInquiries");
      Response.Write("\" size=\"4\" value=\"");
      Response.Write(UnicodeClean(nDeleteInquiries));
      Response.Write("\" /> ");
      Response.Write(FB_DAYS);
      Response.Write("\r\n" + "\t\t\t");
      DlgInstructions (FB_DISPATCHO_DELETE_INQUIRIES_INFO);
      Response.Write("\r\n" + "\t\t");
      DlgItemEnd ();
      Response.Write("\r\n" + "\r\n" + "\t\t");
      // The OK and Cancel buttons go inside the outer dialog opened by DlgBegin near the top of
      // the form, before the DlgEnd that closes it.
      DlgOKCancel ();
      Response.Write("\r\n" + "\t\t\t\r\n" + "\t");
      DlgEnd ();
      Response.Write("\r\n" + "\r\n" + "\t</form>\r\n" + "\r\n" + "\t");
      // This runs after the form is closed. It receives the manual-tab values ixProject, ixArea
      // and ixFixFor, not the alternate sorting project.
      DlgLinkProjectDropDown (false, ixProject, ixArea, ixFixFor, false, false, true, false);
      Response.Write("\r\n" + "\t\r\n"
	          + "\t");
      Response.Write("\r\n" + "\t");
      // The focus target is set to the email box only when it is enabled. A trial mailbox's email
      // box is disabled, so no focus target is written for it.
      if (!mb.fTrialMailbox) {
	    Response.Write("\r\n" + "\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n"
	                + "\t<!--\r\n" + "\t\tvar oFocusStart = document.formWithProject.sEmail;\r\n"
	                + "\t//-->\r\n" + "\t</script>\r\n" + "\t");
	    }
      Response.Write("\t\t\r\n");
}
}
}
