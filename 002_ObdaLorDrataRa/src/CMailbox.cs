/*
 * Holds one row of the Mailbox table: the mail account's connection settings, the values applied
 * to cases it creates, auto-reply text, the polling schedule and the set of message UIDs already
 * handled. Load fills the object from the row, Create inserts a row and reloads from it, and
 * Commit updates the row, or calls Create when ixMailbox is -1; both saves run CleanData first to
 * truncate strings and flatten the seen-UID dictionary into text. During a mail run, IsBadMessage
 * and AddSeenMessage mark UIDs, ClearOldSeenMessages drops unmarked ones, and a later Commit
 * stores what remains. XmlSerialize writes chosen fields as a mailbox element to the response, for
 * administrators only, and read and write access are likewise tied to administrator status. Delete
 * flags the row and removes the mailbox's registry entries; DeleteMessage connects over IMAP or
 * POP and removes messages by UIDL.
 */
#pragma warning disable 1591, 0429, 0162

namespace ObdaLor.DrataRa{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Web;
    using System.Xml;
    using Wasabi.Runtime;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Mail;
    
    
    [CodeGenerator("xmlserializable", "mailbox"), AlsoExistsOnClient()]
    internal class CMailbox : CMarshalByRefObject, IPermissionable, IXmlSerializable
    {
        /// <summary>
        /// Each field marked ConvertToProperty is exposed through a public property of the same
        /// name without the m_ prefix, and those names are the ones XmlSerialize recognizes. This
        /// key is 0 after construction, set by Load before its query and by Create from the
        /// inserted row; Commit treats -1 as a row not yet inserted.
        /// </summary>
        [ConvertToProperty(), ProxyReadOnly(), ProxyRequireNone()]
        private int m_ixMailbox;
        
        [ConvertToProperty()]
        private string m_sEmail;
        
        [ConvertToProperty()]
        private string m_sFullName;
        
        [ConvertToProperty()]
        private string m_sTemplate;
        
        [ConvertToProperty()]
        private int m_ixProject;
        
        [ConvertToProperty()]
        private int m_ixArea;
        
        [ConvertToProperty()]
        private int m_ixFixFor;
        
        [ConvertToProperty()]
        private int m_ixPriority;
        
        [ConvertToProperty()]
        private int m_ixPersonOpenedBy;
        
        [ConvertToProperty()]
        private int m_ixPersonAssignedTo;
        
        /// <summary>
        /// Commit's UPDATE omits this column and Create always stores 0, so within this class only
        /// Delete sets it in the database.
        /// </summary>
        [ConvertToProperty()]
        private bool m_fDeleted;
        
        [ConvertToProperty()]
        private bool m_fAutoSort;
        
        [ConvertToProperty()]
        private bool m_fAutoReply;
        
        /// <summary>
        /// Read by Load and written to XML, but neither Create nor Commit writes this column.
        /// </summary>
        [ConvertToProperty()]
        private bool m_fTrialMailbox;
        
        /// <summary>
        /// Stored cut to its first 1024 characters by both Create and Commit, a separate limit from
        /// the 255 characters CleanData applies to other strings.
        /// </summary>
        [ConvertToProperty()]
        private string m_sReplySubject;
        
        [ConvertToProperty()]
        private string m_sReplyMessage;
        
        [ConvertToProperty()]
        private bool m_fDueDate;
        
        [ConvertToProperty()]
        private int m_nDue;
        
        [ConvertToProperty()]
        private int m_nDueTime;
        
        /// <summary>
        /// Load replaces the constructor default only when the stored column is not null.
        /// </summary>
        [ConvertToProperty()]
        private System.DateTime m_dtLastChecked;
        
        [ConvertToProperty()]
        private int m_nInterval;
        
        /// <summary>
        /// CleanData raises a negative value to 0 before each save, as it does for
        /// m_nDeleteInquiries.
        /// </summary>
        [ConvertToProperty()]
        private int m_nDeleteSPAM;
        
        [ConvertToProperty()]
        private int m_nDeleteInquiries;
        
        [ConvertToProperty()]
        private string m_sAliases;
        
        [ConvertToProperty()]
        private bool m_fIMAP;
        
        /// <summary>
        /// Passed only to ImapClient in DeleteMessage; the POP client is built without it.
        /// </summary>
        [ConvertToProperty()]
        private bool m_fDeleteMessages;
        
        /// <summary>
        /// The four connection fields are excluded from XML and have no branch in XmlSerialize;
        /// they are set by Load or SetMailboxServer and saved by Create or Commit.
        /// </summary>
        [XmlNonSerialized()]
        internal string sUser;
        
        [XmlNonSerialized()]
        internal string sPass;
        
        [XmlNonSerialized()]
        internal string sServer;
        
        [XmlNonSerialized()]
        internal string sPort;
        
        /// <summary>
        /// Text form of the seen-UID keys, each followed by a space; CleanData rebuilds it from
        /// dictSeenMessages, Load parses it back, and Commit writes it to the row.
        /// </summary>
        [XmlNonSerialized()]
        internal string sSeenMessages;
        
        /// <summary>
        /// Maps a message UID to whether it was touched since Load: keys loaded from sSeenMessages
        /// start false, while AddSeenMessage and a hit in IsBadMessage set them true.
        /// </summary>
        [XmlNonSerialized()]
        internal WasabiDictionary<bool> dictSeenMessages;
        
        /// <summary>
        /// Field list used when XmlSerialize receives null. The name sEmailUser has no branch in
        /// the main loop and is written by ActiveRecord_AfterXmlSerialize instead.
        /// </summary>
        private string[] DefaultXmlFields;
        
        internal CMailbox()
        {
            this.DefaultXmlFields = new string[] {
                    "ixMailbox",
                    "sEmail",
                    "sEmailUser",
                    "sTemplate"};
            // Load accepts only keys of 1 or more, so 0 marks an object that has not been filled
            // from a row.
            this.ixMailbox = 0;
            this.sEmail = "";
            this.sFullName = "";
            this.sUser = "";
            this.sPass = "";
            this.sServer = "";
            this.sPort = "";
            this.sTemplate = "";
            // Project, area and both person keys start at -1, while priority and fix-for start at
            // 1.
            this.ixProject = -1;
            this.ixArea = -1;
            this.ixPriority = 1;
            this.ixFixFor = 1;
            this.ixPersonOpenedBy = -1;
            this.ixPersonAssignedTo = -1;
            this.fDeleted = false;
            this.fAutoSort = false;
            this.fAutoReply = false;
            this.fTrialMailbox = false;
            this.sReplyMessage = "";
            this.sReplySubject = "";
            this.fDueDate = false;
            this.nDue = 0;
            this.nDueTime = 0;
            this.sAliases = "";
            this.sSeenMessages = "";
            // Starting with an empty dictionary means CleanData run before any Load produces an
            // empty sSeenMessages.
            this.dictSeenMessages = new WasabiDictionary<bool>();
            this.nDeleteSPAM = 0;
            this.nDeleteInquiries = 0;
            // Example: an object built at noon UTC gets noon of the previous day, and Load keeps
            // that value when the column is null.
            this.dtLastChecked = Dates.DateAdd("d", ((double)(-1)), Dates.UTCNow());
            this.nInterval = 15;
            this.fIMAP = false;
            this.fDeleteMessages = true;
        }
        
        /// <summary>
        /// The accessors below store and return values as given, with no checks; truncation and
        /// clamping happen only in CleanData at save time.
        /// </summary>
        public int ixMailbox
        {
            get
            {
                return this.m_ixMailbox;
            }
            set
            {
                this.m_ixMailbox = value;
            }
        }
        
        public string sEmail
        {
            get
            {
                return this.m_sEmail;
            }
            set
            {
                this.m_sEmail = value;
            }
        }
        
        public string sFullName
        {
            get
            {
                return this.m_sFullName;
            }
            set
            {
                this.m_sFullName = value;
            }
        }
        
        public string sTemplate
        {
            get
            {
                return this.m_sTemplate;
            }
            set
            {
                this.m_sTemplate = value;
            }
        }
        
        public int ixProject
        {
            get
            {
                return this.m_ixProject;
            }
            set
            {
                this.m_ixProject = value;
            }
        }
        
        public int ixArea
        {
            get
            {
                return this.m_ixArea;
            }
            set
            {
                this.m_ixArea = value;
            }
        }
        
        public int ixFixFor
        {
            get
            {
                return this.m_ixFixFor;
            }
            set
            {
                this.m_ixFixFor = value;
            }
        }
        
        public int ixPriority
        {
            get
            {
                return this.m_ixPriority;
            }
            set
            {
                this.m_ixPriority = value;
            }
        }
        
        public int ixPersonOpenedBy
        {
            get
            {
                return this.m_ixPersonOpenedBy;
            }
            set
            {
                this.m_ixPersonOpenedBy = value;
            }
        }
        
        public int ixPersonAssignedTo
        {
            get
            {
                return this.m_ixPersonAssignedTo;
            }
            set
            {
                this.m_ixPersonAssignedTo = value;
            }
        }
        
        public bool fDeleted
        {
            get
            {
                return this.m_fDeleted;
            }
            set
            {
                this.m_fDeleted = value;
            }
        }
        
        public bool fAutoSort
        {
            get
            {
                return this.m_fAutoSort;
            }
            set
            {
                this.m_fAutoSort = value;
            }
        }
        
        public bool fAutoReply
        {
            get
            {
                return this.m_fAutoReply;
            }
            set
            {
                this.m_fAutoReply = value;
            }
        }
        
        public bool fTrialMailbox
        {
            get
            {
                return this.m_fTrialMailbox;
            }
            set
            {
                this.m_fTrialMailbox = value;
            }
        }
        
        public string sReplySubject
        {
            get
            {
                return this.m_sReplySubject;
            }
            set
            {
                this.m_sReplySubject = value;
            }
        }
        
        public string sReplyMessage
        {
            get
            {
                return this.m_sReplyMessage;
            }
            set
            {
                this.m_sReplyMessage = value;
            }
        }
        
        public bool fDueDate
        {
            get
            {
                return this.m_fDueDate;
            }
            set
            {
                this.m_fDueDate = value;
            }
        }
        
        public int nDue
        {
            get
            {
                return this.m_nDue;
            }
            set
            {
                this.m_nDue = value;
            }
        }
        
        public int nDueTime
        {
            get
            {
                return this.m_nDueTime;
            }
            set
            {
                this.m_nDueTime = value;
            }
        }
        
        public System.DateTime dtLastChecked
        {
            get
            {
                return this.m_dtLastChecked;
            }
            set
            {
                this.m_dtLastChecked = value;
            }
        }
        
        public int nInterval
        {
            get
            {
                return this.m_nInterval;
            }
            set
            {
                this.m_nInterval = value;
            }
        }
        
        public int nDeleteSPAM
        {
            get
            {
                return this.m_nDeleteSPAM;
            }
            set
            {
                this.m_nDeleteSPAM = value;
            }
        }
        
        public int nDeleteInquiries
        {
            get
            {
                return this.m_nDeleteInquiries;
            }
            set
            {
                this.m_nDeleteInquiries = value;
            }
        }
        
        public string sAliases
        {
            get
            {
                return this.m_sAliases;
            }
            set
            {
                this.m_sAliases = value;
            }
        }
        
        public bool fIMAP
        {
            get
            {
                return this.m_fIMAP;
            }
            set
            {
                this.m_fIMAP = value;
            }
        }
        
        public bool fDeleteMessages
        {
            get
            {
                return this.m_fDeleteMessages;
            }
            set
            {
                this.m_fDeleteMessages = value;
            }
        }
        
        [ProxyRequireWrite()]
        public void SetMailboxServer(string sServer, string sPort, string sUser, string sPass)
        {
            this.sServer = sServer;
            this.sPort = sPort;
            this.sUser = sUser;
            this.sPass = sPass;
        }
        
        /// <summary>
        /// Supplies the value written for sEmail: the mailbox's own full name combined with its
        /// address by FormatEmailAddress, not the bare address.
        /// </summary>
        private string ActiveRecord_XmlSerialize_PreProcesssEmail(string[] rgFieldNames)
        {
            string returnValue;
            returnValue = __Global.__Current.FormatEmailAddress(this.sFullName, this.sEmail);
            return returnValue;
        }

        /// <summary>
        /// Runs after the main field loop but before the closing tag. For each sEmailUser entry it
        /// writes the current user's full name, taken from GetMe, combined with this mailbox's
        /// address.
        /// </summary>
        [Picture()]
        private void ActiveRecord_AfterXmlSerialize(string[] rgFieldNames)
        {
            string sField;
            
            foreach (var oField in rgFieldNames) {
                sField = ((string)(oField));
                if ((sField == "sEmailUser")) {
                    __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sEmailUser", __Global.__Current.FormatEmailAddress(__Global.__Current.GetMe().sFullName, this.sEmail), null));
                }
            }
        }
        
        /// <summary>
        /// Fills the object from the row keyed by ixMailboxInit and returns true, or returns false
        /// for a key below 1 or a missing row. ixMailbox is assigned before the query, so it holds
        /// the requested key even when the result is false.
        /// </summary>
        internal bool Load(int ixMailboxInit)
        {
            CCmd cmd;
            RecordSet rstUserData;
            string sSeen;
            bool returnValue;
            returnValue = false;
            
            if ((Information.IsNumeric(ixMailboxInit) == false)) {
                return returnValue;
            }
            
            if ((ixMailboxInit < 1)) {
                return returnValue;
            }
            
            this.ixMailbox = ixMailboxInit;
            // The reply subject, reply message and seen-UID text are not in this query; each is
            // read by its own scalar query further down.
            cmd = __Global.__Current.GetCmd("SELECT sEmail,        sFullName,        sUser,        sPass, \t sServer, \t sPort, \t ixProject, \t ixArea, \t ixPriority,        ixFixFor,        ixPersonAssignedTo,        nDeleteSPAM,        nDeleteInquiries,        ixPersonOpenedBy,        fDeleted,        fAutoReply,        fAutoSort,        fDueDate,        nDue,        nDueTime,        dtLastChecked,        nInterval, \t fTrialMailbox, \t fIMAP, \t fDeleteMessages, \t sAliases, \t sTemplate   FROM Mailbox  WHERE ixMailbox = ?", "I");
            cmd.SetParam(1, ixMailbox);
            rstUserData = cmd.Execute(null);
            // With no row, the recordset is closed and false returned, leaving every field other
            // than ixMailbox as it was.
            if ((rstUserData.EOF == true)) {
                __Global.__Current.CloseRS(ref rstUserData);
            }

            else {
                this.sEmail = __Global.__Current.NullToBlank(rstUserData["sEmail"]);
                this.sFullName = __Global.__Current.NullToBlank(rstUserData["sFullName"]);
                this.sUser = __Global.__Current.NullToBlank(rstUserData["sUser"]);
                this.sPass = __Global.__Current.NullToBlank(rstUserData["sPass"]);
                this.sServer = __Global.__Current.NullToBlank(rstUserData["sServer"]);
                this.sPort = __Global.__Current.NullToBlank(rstUserData["sPort"]);
                // The integer keys are cast straight from the column value with no null handling,
                // unlike the strings and flags read around them.
                this.ixProject = ((int)(rstUserData["ixProject"].Value));
                this.ixArea = ((int)(rstUserData["ixArea"].Value));
                this.ixPriority = ((int)(rstUserData["ixPriority"].Value));
                this.ixFixFor = ((int)(rstUserData["ixFixFor"].Value));
                this.ixPersonAssignedTo = ((int)(rstUserData["ixPersonAssignedTo"].Value));
                this.ixPersonOpenedBy = ((int)(rstUserData["ixPersonOpenedBy"].Value));
                // A flag becomes true only when the stored value is exactly 1; null reads as 0 and
                // so gives false.
                this.fDeleted = (__Global.__Current.NullToZero(rstUserData["fDeleted"]) == 1);
                this.fAutoSort = (__Global.__Current.NullToZero(rstUserData["fAutoSort"]) == 1);
                this.fAutoReply = (__Global.__Current.NullToZero(rstUserData["fAutoReply"]) == 1);
                this.fDueDate = (__Global.__Current.NullToZero(rstUserData["fDueDate"]) == 1);
                this.nDue = __Global.__Current.NullToZero(rstUserData["nDue"]);
                this.nDueTime = __Global.__Current.NullToZero(rstUserData["nDueTime"]);
                this.fTrialMailbox = (__Global.__Current.NullToZero(rstUserData["fTrialMailbox"]) == 1);
                this.fIMAP = (__Global.__Current.NullToZero(rstUserData["fIMAP"]) == 1);
                this.fDeleteMessages = (__Global.__Current.NullToZero(rstUserData["fDeleteMessages"]) == 1);
                if ((rstUserData["dtLastChecked"].IsNull == false)) {
                    this.dtLastChecked = ((System.DateTime)(rstUserData["dtLastChecked"].Value));
                }
                this.nInterval = __Global.__Current.NullToZero(rstUserData["nInterval"]);
                this.nDeleteSPAM = __Global.__Current.NullToZero(rstUserData["nDeleteSPAM"]);
                this.nDeleteInquiries = __Global.__Current.NullToZero(rstUserData["nDeleteInquiries"]);
                this.sAliases = __Global.__Current.NullToBlank(rstUserData["sAliases"]);
                this.sTemplate = __Global.__Current.NullToBlank(rstUserData["sTemplate"]);
                __Global.__Current.CloseRS(ref rstUserData);
                // Each of these three columns comes from a separate scalar query that falls back
                // to an empty string.
                cmd = __Global.__Current.GetCmd("SELECT sReplySubject FROM Mailbox WHERE ixMailbox = ?", "I");
                cmd.SetParam(1, ixMailbox);
                this.sReplySubject = Conversion.CStr(cmd.ExecuteScalarDef(""));
                cmd = __Global.__Current.GetCmd("SELECT sReplyMessage FROM Mailbox WHERE ixMailbox = ?", "I");
                cmd.SetParam(1, ixMailbox);
                this.sReplyMessage = Conversion.CStr(cmd.ExecuteScalarDef(""));
                cmd = __Global.__Current.GetCmd("SELECT sSeenMessages FROM Mailbox WHERE ixMailbox = ?", "I");
                cmd.SetParam(1, ixMailbox);
                this.sSeenMessages = Conversion.CStr(cmd.ExecuteScalarDef(""));
                // The dictionary is rebuilt from scratch, so marks made in memory before this call
                // are discarded. Example: stored text 'a b ' gives keys a and b, both false until
                // marked again.
                this.dictSeenMessages = new WasabiDictionary<bool>();
                foreach (var oSeen in Strings.Split(sSeenMessages, null, null, null)) {
                    sSeen = ((string)(oSeen));
                    this.dictSeenMessages[sSeen] = false;
                }
                returnValue = true;
            }
            return returnValue;
        }
        
        /// <summary>
        /// Inserts a row from the current fields and reloads the object from it, always returning
        /// true. CleanData runs first, so stored strings are truncated; fDeleted is stored as 0,
        /// sSeenMessages as empty and sURLPrefix as one space, and fTrialMailbox is not written.
        /// </summary>
        internal bool Create()
        {
            RecordSet rstUserData;
            bool returnValue;
            this.CleanData();
            rstUserData = __Global.__Current.GetRS();
            // The recordset is opened as the target for AddNew.
            rstUserData.Open("SELECT * FROM Mailbox WHERE ixMailbox = 0", __Global.__Current.dbGlobal, 1, 3);
            rstUserData.AddNew();
            rstUserData["sEmail"].Value = this.sEmail;
            rstUserData["sFullName"].Value = this.sFullName;
            rstUserData["sUser"].Value = this.sUser;
            rstUserData["sPass"].Value = this.sPass;
            rstUserData["sServer"].Value = this.sServer;
            rstUserData["sPort"].Value = this.sPort;
            rstUserData["sTemplate"].Value = this.sTemplate;
            rstUserData["ixProject"].Value = this.ixProject;
            rstUserData["ixArea"].Value = this.ixArea;
            rstUserData["ixPriority"].Value = this.ixPriority;
            rstUserData["ixFixFor"].Value = this.ixFixFor;
            rstUserData["ixPersonAssignedTo"].Value = this.ixPersonAssignedTo;
            rstUserData["ixPersonOpenedBy"].Value = this.ixPersonOpenedBy;
            rstUserData["nDeleteSPAM"].Value = this.nDeleteSPAM;
            rstUserData["nDeleteInquiries"].Value = this.nDeleteInquiries;
            rstUserData["fDeleted"].Value = 0;
            rstUserData["fAutoSort"].Value = __Global.__Current.IntFromBool(this.fAutoSort);
            rstUserData["fAutoReply"].Value = __Global.__Current.IntFromBool(this.fAutoReply);
            rstUserData["sReplySubject"].Value = Strings.Mid(this.sReplySubject, 1, 1024);
            rstUserData["sReplyMessage"].Value = this.sReplyMessage;
            rstUserData["sURLPrefix"].Value = " ";
            rstUserData["fDueDate"].Value = __Global.__Current.IntFromBool(this.fDueDate);
            rstUserData["fIMAP"].Value = __Global.__Current.IntFromBool(this.fIMAP);
            rstUserData["fDeleteMessages"].Value = __Global.__Current.IntFromBool(this.fDeleteMessages);
            rstUserData["nDue"].Value = this.nDue;
            rstUserData["nDueTime"].Value = this.nDueTime;
            rstUserData["dtLastChecked"].Value = this.dtLastChecked;
            rstUserData["nInterval"].Value = this.nInterval;
            rstUserData["sAliases"].Value = this.sAliases;
            rstUserData["sSeenMessages"].Value = "";
            __Global.__Current.UpdateRS(rstUserData, null);
            // Reads the inserted row's key from the still-open recordset, which is why it comes
            // before CloseRS.
            this.ixMailbox = __Global.__Current.GetJustInsertedIx(rstUserData, "ixMailbox");
            __Global.__Current.CloseRS(ref rstUserData);
            // Reloading replaces the fields with what the database now holds, such as
            // sReplySubject cut to 1024 characters and an empty seen-UID set; the result of Load
            // is not checked.
            this.Load(this.ixMailbox);
            returnValue = true;
            return returnValue;
        }
        
        /// <summary>
        /// Saves with CacheClear.All, the broadest cache clearing offered here.
        /// </summary>
        [ProxyRequireWrite()]
        public bool Commit()
        {
            bool returnValue;
            returnValue = this.Commit(CacheClear.All);
            return returnValue;
        }
        
        /// <summary>
        /// Calls Create when ixMailbox is -1; otherwise updates the existing row in two steps and
        /// returns true. Neither step writes fDeleted or fTrialMailbox.
        /// </summary>
        internal bool Commit(CacheClear nCacheClearLevel)
        {
            CCmd cmd;
            RecordSet rst;
            bool returnValue;
            if ((this.ixMailbox == -1)) {
                returnValue = this.Create();
            }

            else {
                // Writes 25 columns by position, with the row key as the 26th parameter; SetParam
                // positions must follow the order of the placeholders in this statement.
                cmd = __Global.__Current.GetCmd("UPDATE Mailbox    SET sEmail = ?,        sFullName = ?,        sUser = ?,        sPass = ?,        sServer = ?,        sPort = ?,        ixProject = ?,        ixArea = ?,        ixPriority = ?,        ixFixFor = ?,        ixPersonAssignedTo = ?,        ixPersonOpenedBy = ?,        nDeleteSPAM = ?,        nDeleteInquiries = ?,        fAutoReply = ?,        sReplySubject = ?,        fAutoSort = ?,        fDueDate = ?,        nDue = ?,        nDueTime = ?,        dtLastChecked = ?,        nInterval = ?,        fIMAP = ?,        fDeleteMessages = ?,        sAliases = ?  WHERE ixMailbox = ?", "ASAAAAIIIIIIIIISIIIIDIIISI");
                // CleanData must run before the parameters are bound, so the truncated strings and
                // clamped counts are what get sent, and so sSeenMessages is rebuilt from the
                // dictionary before the second step stores it.
                this.CleanData();
                cmd.SetParam(1, this.sEmail);
                cmd.SetParam(2, this.sFullName);
                cmd.SetParam(3, this.sUser);
                cmd.SetParam(4, this.sPass);
                cmd.SetParam(5, this.sServer);
                cmd.SetParam(6, this.sPort);
                cmd.SetParam(7, this.ixProject);
                cmd.SetParam(8, this.ixArea);
                cmd.SetParam(9, this.ixPriority);
                cmd.SetParam(10, this.ixFixFor);
                cmd.SetParam(11, this.ixPersonAssignedTo);
                cmd.SetParam(12, this.ixPersonOpenedBy);
                cmd.SetParam(13, this.nDeleteSPAM);
                cmd.SetParam(14, this.nDeleteInquiries);
                cmd.SetParam(15, __Global.__Current.IntFromBool(this.fAutoReply));
                cmd.SetParam(16, Strings.Mid(this.sReplySubject, 1, 1024));
                cmd.SetParam(17, __Global.__Current.IntFromBool(this.fAutoSort));
                cmd.SetParam(18, __Global.__Current.IntFromBool(this.fDueDate));
                cmd.SetParam(19, this.nDue);
                cmd.SetParam(20, this.nDueTime);
                cmd.SetParam(21, this.dtLastChecked);
                cmd.SetParam(22, this.nInterval);
                cmd.SetParam(23, __Global.__Current.IntFromBool(this.fIMAP));
                cmd.SetParam(24, __Global.__Current.IntFromBool(this.fDeleteMessages));
                cmd.SetParam(25, this.sAliases);
                cmd.SetParam(26, this.ixMailbox);
                cmd.ExecuteNonQuery(nCacheClearLevel);
                // sReplyMessage, sTemplate and sSeenMessages are written through a keyset
                // recordset on the same row rather than as statement parameters.
                cmd = __Global.__Current.GetCmd("SELECT * FROM Mailbox WHERE ixMailbox = ?", "I");
                cmd.SetParam(1, this.ixMailbox);
                rst = cmd.ExecuteKeyset();
                rst["sReplyMessage"].Value = this.sReplyMessage;
                rst["sTemplate"].Value = this.sTemplate;
                rst["sSeenMessages"].Value = this.sSeenMessages;
                // Both steps use the same cache-clear level that the caller passed in.
                __Global.__Current.UpdateRS(rst, nCacheClearLevel);
                __Global.__Current.CloseRS(ref rst);
                returnValue = true;
            }
            return returnValue;
        }
        
        /// <summary>
        /// Brings fields within storage limits just before a save: seven strings are cut to their
        /// first 255 characters, negative delete counts are raised to 0, and sSeenMessages is
        /// rebuilt from every dictionary key, true or false, each followed by a space. Example:
        /// keys x then y give 'x y '. sReplyMessage and sTemplate are not shortened.
        /// </summary>
        private void CleanData()
        {
            StringBuilder builder;
            string sKey;
            this.sEmail = Strings.Left(this.sEmail, 255);
            this.sFullName = Strings.Left(this.sFullName, 255);
            this.sUser = Strings.Left(this.sUser, 255);
            this.sPass = Strings.Left(this.sPass, 255);
            this.sServer = Strings.Left(this.sServer, 255);
            this.sPort = Strings.Left(this.sPort, 255);
            this.sAliases = Strings.Left(this.sAliases, 255);
            if ((this.nDeleteSPAM < 0)) {
                this.nDeleteSPAM = 0;
            }
            if ((this.nDeleteInquiries < 0)) {
                this.nDeleteInquiries = 0;
            }
            builder = new StringBuilder();
            foreach (var oKey in this.dictSeenMessages.Keys()) {
                sKey = ((string)(oKey));
                builder.Append(sKey);
                builder.Append(" ");
            }
            this.sSeenMessages = builder.ToString();
        }
        
        /// <summary>
        /// Soft-deletes the row by setting fDeleted to 1, then removes the mailbox's registry
        /// entries. Registry errors are collected in err and cleared at the end, so the caller sees
        /// no failure from that part, and the database update that ran first is not undone.
        /// </summary>
        [ProxyRequireWrite()]
        public void Delete()
        {
            Wasabi.Runtime.Error err;
            CCmd cmd;
            System.Security.CodeAccessPermission myFilePermissions;
            string sDispatchoKey;
            err = new Wasabi.Runtime.Error();
            cmd = __Global.__Current.GetCmd("UPDATE Mailbox SET fDeleted = 1 WHERE ixMailbox = ?", "I");
            cmd.SetParam(1, this.ixMailbox);
            cmd.ExecuteNonQuery(null);
            // File IO permission is asserted only around Server.MapPath, which resolves the
            // application folder on disk.
            myFilePermissions = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted);
            myFilePermissions.Assert();
            // Backslashes in the mapped path become forward slashes, so the whole path forms one
            // registry key name instead of nested keys, and the dispatcho segment is appended
            // after it.
            sDispatchoKey = (__Global.__Current.RegistryKeyPrefix() + (Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", 
                            null, null, null) + "\\dispatcho\\"));
            // The file assert is reverted before the registry assert because a stack frame can
            // hold only one active Assert at a time.
            System.Security.CodeAccessPermission.RevertAssert();
            myFilePermissions = new System.Security.Permissions.RegistryPermission(System.Security.Permissions.PermissionState.Unrestricted);
            myFilePermissions.Assert();
            err.Resume = true;
            // Each removal has its own try block, so a missing entry does not stop the rest.
            // Example: for mailbox 7 the entries user, pass, server, port and url sit under the
            // dispatcho key followed by 7 and a backslash.
            try {
                ObdaLor.Utilities.Registry.RegDelete(((sDispatchoKey + this.ixMailbox) 
                                + "\\"), "user");
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                ObdaLor.Utilities.Registry.RegDelete(((sDispatchoKey + this.ixMailbox) 
                                + "\\"), "pass");
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                ObdaLor.Utilities.Registry.RegDelete(((sDispatchoKey + this.ixMailbox) 
                                + "\\"), "server");
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                ObdaLor.Utilities.Registry.RegDelete(((sDispatchoKey + this.ixMailbox) 
                                + "\\"), "port");
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                ObdaLor.Utilities.Registry.RegDelete(((sDispatchoKey + this.ixMailbox) 
                                + "\\"), "url");
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            try {
                // After the five named entries are gone, the mailbox's own subkey is removed from
                // the dispatcho key.
                ObdaLor.Utilities.Registry.RegDelete(sDispatchoKey, (this.ixMailbox + "\\"));
            }
            catch (System.Exception ex) {
                err.LoadFromException(ex);
            }
            err.Resume = false;
            // Clearing discards anything caught above before the registry permission is reverted.
            err.Clear();
            System.Security.CodeAccessPermission.RevertAssert();
        }
        
        /// <summary>
        /// Connects with the stored server, port, user and password and deletes every message whose
        /// UIDL equals sUID. Login failures and other exceptions propagate to the caller.
        /// </summary>
        internal void DeleteMessage(string sUID)
        {
            IMailClient client;
            bool bLoggedIn;
            int iCount;
            if (this.fIMAP) {
                // The port text is converted with CLng for both client types.
                client = new ImapClient(this.sServer, this.sUser, this.sPass, Conversion.CLng(this.sPort), this.fDeleteMessages);
            }
            
            else {
                client = new PopClient(this.sServer, this.sUser, this.sPass, Conversion.CLng(this.sPort));
            }
            client.Timeout = 60000;
            // Records whether Login succeeded, so the finally block calls Logout only for an open
            // session.
            bLoggedIn = false;
            try {
                client.Login();
                bLoggedIn = true;
                iCount = client.Count;
                // Walks from the highest index down to 1, e.g. 3, 2, 1 for three messages; if a
                // deletion renumbered later messages, the indexes still to be visited, all lower,
                // would be unaffected.
                while ((iCount > 0)) {
                    if ((sUID == client.GetUidl(iCount))) {
                        client.Delete(iCount);
                    }
                    iCount = (iCount - 1);
                }

            }
            finally {
                if (bLoggedIn) {
                    client.Logout();
                }
            }
        }
        
        /// <summary>
        /// Marks uid as touched, adding it when absent, so ClearOldSeenMessages keeps it and the
        /// next save stores it.
        /// </summary>
        internal void AddSeenMessage(string uid)
        {
            this.dictSeenMessages[uid] = true;
        }
        
        /// <summary>
        /// Returns true when uid is already a key, whether loaded by Load or marked earlier, and
        /// marks it touched; an unknown uid returns false and is not added. Example: after loading
        /// 'a b ', IsBadMessage("a") is true and keeps a, while IsBadMessage("c") is false.
        /// </summary>
        internal bool IsBadMessage(string uid)
        {
            bool returnValue;
            if (this.dictSeenMessages.Exists(uid)) {
                this.AddSeenMessage(uid);
                returnValue = true;
            }

            else {
                returnValue = false;
            }
            return returnValue;
        }
        
        /// <summary>
        /// Replaces the dictionary with a new one holding only keys marked true, dropping UIDs
        /// loaded by Load and not touched since. Example: a=true, b=false leaves only a. Calling it
        /// before Commit limits the stored UIDs to those touched in this run.
        /// </summary>
        internal void ClearOldSeenMessages()
        {
            WasabiDictionary<bool> dict;
            string sKey;
            dict = new WasabiDictionary<bool>();
            foreach (var oKey in this.dictSeenMessages.Keys()) {
                sKey = ((string)(oKey));
                if (this.dictSeenMessages[sKey]) {
                    dict[sKey] = true;
                }
            }
            this.dictSeenMessages = dict;
        }
        
        /// <summary>
        /// Builds 'server:port - user - description'. Example: server mail, port 110, user u1 and
        /// description timeout give 'mail:110 - u1 - timeout'.
        /// </summary>
        internal string FormatMailErrorInfo(string errDesc)
        {
            string returnValue;
            returnValue = (this.sServer + (":" + (this.sPort + (" - " + (this.sUser + (" - " + errDesc))))));
            return returnValue;
        }
        
        /// <summary>
        /// Passes the string built with an empty description, ending in 'user - ', to
        /// CNotification.MatchingError and deletes the notification at the returned index unless
        /// that index is -1.
        /// </summary>
        internal void SuccessfulLogin()
        {
            CNotification notSystemError;
            int ixNotification;
            notSystemError = new CNotification();
            ixNotification = notSystemError.MatchingError(this.FormatMailErrorInfo(""));
            if ((ixNotification != -1)) {
                notSystemError.Delete(ixNotification);
            }
        }
        
        /// <summary>
        /// Gate for XmlSerialize: output is written only when IsAdmin holds for the current user.
        /// </summary>
        private bool ActiveRecord_BeforeXmlSerialize()
        {
            bool returnValue;
            returnValue = __Global.__Current.IsAdmin(null);
            return returnValue;
        }
        
        /// <summary>
        /// Returns whether the user has Read access to this object
        /// </summary>
        public bool IsReadable()
        {
            bool returnValue;
            returnValue = this.IsReadableByPerson(__Global.__Current.GetPersonID());
            return returnValue;
        }
        
        /// <summary>
        /// Returns whether this person has Read access to this object
        /// </summary>
        [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson(int ixPerson)
        {
            bool returnValue;
            // Read access is exactly the administrator status of ixPerson; nothing about this
            // particular mailbox is checked.
            returnValue = __Global.__Current.IsAdmin(new int?(ixPerson));
            return returnValue;
        }
        
        /// <summary>
        /// Returns whether the user has Write access to this object
        /// </summary>
        public bool IsWritable()
        {
            bool returnValue;
            returnValue = this.IsWritableByPerson(__Global.__Current.GetPersonID());
            return returnValue;
        }
        
        /// <summary>
        /// Returns whether this person has Write access to this object
        /// </summary>
        [ProxyRequireCanSee("ixPerson")]
        public bool IsWritableByPerson(int ixPerson)
        {
            bool returnValue;
            // Write access uses the same administrator check as read access.
            returnValue = __Global.__Current.IsAdmin(new int?(ixPerson));
            return returnValue;
        }
        
        /// <summary>
        /// Returns this object wrapped with an entity proxy, inheriting the
        ///  readable/writable permissions from the underlying caller
        /// </summary>
        internal ObdaLor.DrataRa.Plugins.Entity.CMailbox GetProxy()
        {
            ObdaLor.DrataRa.Plugins.Entity.CMailbox returnValue;
            returnValue = WrapWithProxy(this);
            return returnValue;
        }
        
        /// <summary>
        /// Writes a Xml representation of the object to the Response stream (Which
        /// can be captured with a ResponseBlocker)
        /// </summary>
        [Picture()]
        internal void XmlSerialize([Optional()] string[] rgFieldNames)
        {
            // Calls through the interface, so the explicit IXmlSerializable implementation below
            // does the writing.
            IXmlSerializable xser;
            xser = this;
            xser.XmlSerialize(rgFieldNames);
        }
        
        void IXmlSerializable.XmlSerialize()
        {
            // A null list makes the implementation below use DefaultXmlFields.
            this.XmlSerialize(null);
        }
        
        /// <summary>
        /// Writes a Xml representation of the object to the Response stream (Which
        /// can be captured with a ResponseBlocker)
        /// </summary>
        [Picture()]
        void IXmlSerializable.XmlSerialize([Optional()] string[] rgFieldNames)
        {
            WasabiDictionary<bool> dictWritten;
            string sField;
            // Null selects the default fields, while an empty array gives an administrator an
            // empty mailbox element.
            if ((rgFieldNames == null)) {
                rgFieldNames = this.DefaultXmlFields;
            }
            // A non-administrator gets no output at all, not even the enclosing element.
            if ((this.ActiveRecord_BeforeXmlSerialize() == false)) {
                return;
            }
            
            __Global.__Current.Response.Write("<mailbox>");
            dictWritten = new WasabiDictionary<bool>();
            // Fields are written in the order given. Names with no branch below are skipped
            // silently, including the four connection fields.
            foreach (var oField in rgFieldNames) {
                sField = ((string)(oField));
                // Once a field is written its key is set to true, so a name listed twice is
                // written only once.
                if ((dictWritten[sField] == false)) {
                    dictWritten[sField] = true;
                    if ((sField == "ixMailbox")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixMailbox", this.ixMailbox, null));
                    }
                    else if ((sField == "sEmail")) {
                        // sEmail is written as the formatted name-and-address string, not as the
                        // raw field.
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sEmail", this.ActiveRecord_XmlSerialize_PreProcesssEmail(rgFieldNames), null));
                    }
                    else if ((sField == "sFullName")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sFullName", this.sFullName, null));
                    }
                    else if ((sField == "sTemplate")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sTemplate", this.sTemplate, null));
                    }
                    else if ((sField == "ixProject")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProject", this.ixProject, null));
                    }
                    else if ((sField == "ixArea")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixArea", this.ixArea, null));
                    }
                    else if ((sField == "ixFixFor")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixFixFor", this.ixFixFor, null));
                    }
                    else if ((sField == "ixPriority")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPriority", this.ixPriority, null));
                    }
                    else if ((sField == "ixPersonOpenedBy")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPersonOpenedBy", this.ixPersonOpenedBy, null));
                    }
                    else if ((sField == "ixPersonAssignedTo")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPersonAssignedTo", this.ixPersonAssignedTo, null));
                    }
                    else if ((sField == "fDeleted")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fDeleted", this.fDeleted, null));
                    }
                    else if ((sField == "fAutoSort")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fAutoSort", this.fAutoSort, null));
                    }
                    else if ((sField == "fAutoReply")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fAutoReply", this.fAutoReply, null));
                    }
                    else if ((sField == "fTrialMailbox")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fTrialMailbox", this.fTrialMailbox, null));
                    }
                    else if ((sField == "sReplySubject")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sReplySubject", this.sReplySubject, null));
                    }
                    else if ((sField == "sReplyMessage")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sReplyMessage", this.sReplyMessage, null));
                    }
                    else if ((sField == "fDueDate")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fDueDate", this.fDueDate, null));
                    }
                    else if ((sField == "nDue")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nDue", this.nDue, null));
                    }
                    else if ((sField == "nDueTime")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nDueTime", this.nDueTime, null));
                    }
                    else if ((sField == "dtLastChecked")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dtLastChecked", this.dtLastChecked, null));
                    }
                    else if ((sField == "nInterval")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nInterval", this.nInterval, null));
                    }
                    else if ((sField == "nDeleteSPAM")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nDeleteSPAM", this.nDeleteSPAM, null));
                    }
                    else if ((sField == "nDeleteInquiries")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nDeleteInquiries", this.nDeleteInquiries, null));
                    }
                    else if ((sField == "sAliases")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("sAliases", this.sAliases, null));
                    }
                    else if ((sField == "fIMAP")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fIMAP", this.fIMAP, null));
                    }
                    else if ((sField == "fDeleteMessages")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fDeleteMessages", this.fDeleteMessages, null));
                    }
                    else if ((sField == "DefaultXmlFields")) {
                        __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("DefaultXmlFields", this.DefaultXmlFields, null));
                    }
                }
            }
            // Called just before the closing tag, so sEmailUser comes last inside the element
            // wherever it appears in the list.
            this.ActiveRecord_AfterXmlSerialize(rgFieldNames);
            __Global.__Current.Response.Write("</mailbox>");
        }
        
        /// <summary>
        /// Reduces the input to its address with ExtractEmail, then loads the first row whose
        /// sEmail matches it under LIKE. Returns null when no row matches or Load fails; the query
        /// does not exclude rows with fDeleted set.
        /// </summary>
        internal static CMailbox LoadByEmail(string sEmail)
        {
            CCmd cmd;
            RecordSet rst;
            CMailbox mb;
            CMailbox returnValue;
            sEmail = __Global.__Current.ExtractEmail(sEmail);
            // Under LIKE, any % or _ in the address acts as a wildcard rather than a literal
            // character.
            cmd = __Global.__Current.GetCmd("SELECT ixMailbox FROM Mailbox WHERE sEmail LIKE ?", "S");
            cmd.SetParam(1, sEmail);
            rst = cmd.Execute(null);
            mb = null;
            if ((rst.EOF == false)) {
                mb = new CMailbox();
                if ((mb.Load(((int)(rst["ixMailbox"].Value))) == false)) {
                    mb = null;
                }
            }
            __Global.__Current.CloseRS(ref rst);
            returnValue = mb;
            return returnValue;
        }
        
        internal static void ClearAllSeenMessages()
        {
            CCmd cmd;
            // Empties sSeenMessages on every row without clearing caches; objects already loaded
            // keep their dictionaries and write them back on their next Commit.
            cmd = __Global.__Current.GetCmd("UPDATE Mailbox SET sSeenMessages = ''", "");
            cmd.ExecuteNonQuery(CacheClear.None);
        }
        
        internal static ObdaLor.DrataRa.Plugins.Entity.CMailbox WrapWithProxy(CMailbox mailbox)
        {
            ObdaLor.DrataRa.Plugins.Entity.CMailbox returnValue;
            // The read and write flags are computed once, for the current user at the time of
            // wrapping, and handed to the proxy along with the object.
            returnValue = new ObdaLor.DrataRa.Plugins.Entity.CMailbox(mailbox, mailbox.IsReadable(), mailbox.IsWritable(), null);
            return returnValue;
        }
    }
}
