/*
 * Attachment rows are handled here as active records: each instance holds an attachment's id, file
 * name and deleted flag, fetches its binary data only on demand, and links itself to bug events,
 * wiki pages and templates through AttachmentReference rows. Uploads flow from BuildFromRequest or
 * BuildFromUploadedFile through MoveFromFileToDB and StoreFileInDB into StoreAttachmentInDB, which
 * inserts the row and sets ixAttachment on the instance. Load and Commit copy the three table
 * columns between the instance and a row, and Commit accepts inserts only, because
 * ActiveRecord_BeforeCommit throws for saved ids. List, ListNow and List(query) open a recordset
 * into rsList, and MoveNext then walks it, reloading the same instance row by row until it closes
 * the list. CanRead and CanWrite derive permission from the references: an unreferenced attachment
 * is open to everyone, and otherwise the wiki, template or bug project behind a reference decides.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
using ADO = Wasabi.Runtime.ADO;
using Scripting = Wasabi.Runtime.Scripting;


namespace ObdaLor.DrataRa {
  /// <summary>
  /// Public members are reached from plugins through Plugins.Entity.CAttachment, which
  /// WrapWithProxy builds around an instance of this class.
  /// </summary>
  [CodeGenerator("activerecord", "Attachment")]
  
  internal class CAttachment : CMarshalByRefObject
  {
    // table columns
      [ProxyRequireNone]
      [ConvertToProperty]
      [ProxyReadOnly]
      private int m_ixAttachment;
      [ConvertToProperty]
      private string m_sFileName;
      /// <summary>
      /// Backing field for fDeleted. It is read from the fFileStatus column, where any nonzero
      /// value means deleted, and DeleteFile sets that column to 1 directly in SQL.
      /// </summary>
      private bool fFileStatus;

    // other stuff
      [NonActiveRecord] private byte[] sData = null;
      /// <summary>
      /// The new modifier hides a base member with the same name. Load(RecordSet) sets this to true
      /// after reading a row and to false otherwise.
      /// </summary>
      [XmlNonSerialized]
      [@NonSerialized]
      new private bool m_fLoaded = false;
      /// <summary>
      /// Recordset for the List/MoveNext iteration. It is null until a list is opened, and MoveNext
      /// closes it when the rows run out.
      /// </summary>
      [XmlNonSerialized]
      [@NonSerialized] RecordSet rsList = null;
      /// <summary>
      /// True right after InternalList, so the first MoveNext loads the current row instead of
      /// skipping past it.
      /// </summary>
      [XmlNonSerialized]
      [@NonSerialized]
      private bool bBeforeFirstItem = true;
      /// <summary>
      /// Every column of the last loaded row, keyed by lower-cased name, so QueryField can return
      /// columns that came from joins or extra selects.
      /// </summary>
      [Wasabi.Runtime.ConvertToProperty]
      [@NonSerialized]
      [XmlNonSerialized]
      private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();

      /// <summary>
      /// An id of -1 marks an unsaved record. Commit treats -1 as an insert, and DeleteFile ignores
      /// ids of 0 or less.
      /// </summary>
      internal CAttachment() {
        ixAttachment = -1;
        sFileName = "";
        fFileStatus = false;
      }

      public int ixAttachment {
        get {
          return this.m_ixAttachment;
        }
        set {
          this.m_ixAttachment = value;
        }
      }
      public string sFileName {
        get {
          return this.m_sFileName;
        }
        set {
          this.m_sFileName = value;
        }
      }

      // if return > 0, attachment was from an existing bugevent
      public int ixBugEvent {
        get {
          int functionReturnValue = 0;
          CCmd qCmd = null;
          // Picks the newest reference (highest ixAttachmentReference) that points at a bug event.
          // -1 is passed to ExecuteScalarInt32, and the comment above treats only positive results
          // as a bug event.
          qCmd = __Global.__Current.GetCmd(" SELECT AttachmentReference.ixBugEvent " + " FROM AttachmentReference " + " WHERE AttachmentReference.ixAttachment = ? " + " AND AttachmentReference.ixBugEvent > 0 " + " ORDER BY ixAttachmentReference DESC ", "I");
          qCmd.SetParam(1, ixAttachment);
          functionReturnValue = qCmd.ExecuteScalarInt32(-1);

          return functionReturnValue;
        }

      }
      // if return > 0, attachment was from an existing wiki page
      public int ixWiki {
        get {
          int functionReturnValue = 0;
          CCmd qCmd = null;
          // Joins WikiPage so the newest wiki-page reference is mapped to its wiki, which means
          // the result is an ixWiki, not an ixWikiPage.
          qCmd = __Global.__Current.GetCmd(" SELECT WikiPage.ixWiki " + " FROM (AttachmentReference INNER JOIN WikiPage ON WikiPage.ixWikiPage = AttachmentReference.ixWikiPage) " + " WHERE AttachmentReference.ixAttachment = ? " + " AND AttachmentReference.ixWikiPage > 0 " + " ORDER BY ixAttachmentReference DESC ", "I");
          qCmd.SetParam(1, ixAttachment);
          functionReturnValue = qCmd.ExecuteScalarInt32(-1);

          return functionReturnValue;
        }
      }
      public int ixTemplate {
        get {
          int functionReturnValue = 0;
          CCmd qCmd = null;
          // Same pattern as ixBugEvent: the newest reference with a positive ixTemplate wins.
          qCmd = __Global.__Current.GetCmd(" SELECT AttachmentReference.ixTemplate " + " FROM AttachmentReference " + " WHERE AttachmentReference.ixAttachment = ? " + " AND AttachmentReference.ixTemplate > 0 " + " ORDER BY ixAttachmentReference DESC ", "I");
          qCmd.SetParam(1, ixAttachment);
          functionReturnValue = qCmd.ExecuteScalarInt32(-1);

          return functionReturnValue;
        }
      }
      /// <summary>
      /// Exposes fFileStatus under the name fDeleted. Commit writes it back as 1 or 0.
      /// </summary>
      public bool fDeleted {
        get {
          return fFileStatus;
        }
        set {
          fFileStatus = value;
        }
      }
      public string DownloadUrl {
        get {
          // Builds a relative download link. For example, id 42 with file a.txt gives
          // ...&ixAttachment=42&sFileName=a.txt.
          return Strings.FormatString("default.asp?pg=pgDownload&pgType=pgDBAttachment&ixAttachment={0}&sFileName={1}", ixAttachment, sFileName);
        }
      }
      public byte[] rgbData {
        get {
          CCmd qCmd = null;
          ADO.RecordSet rs = default(ADO.RecordSet);
          byte[] functionReturnValue = default(byte[]);

          // The query runs only while sData is null. A row whose sData is NULL is cached as an
          // empty array, so it is not queried again. A missing row leaves sData null, so the next
          // read queries again.
          if (( sData == null ))
          {
              qCmd = __Global.__Current.GetCmd("SELECT sData " + " FROM Attachment " + " WHERE ixAttachment = ? ", "I");
              qCmd.SetParam(1, ixAttachment);
              rs = qCmd.Execute();
              if (!rs.EOF) {
                  sData =  (byte[])(__Global.__Current.NullToNothing(rs["sData"]));
                  if (sData == null) {
                      sData = new byte[0];
                  }
              }
              __Global.__Current.CloseRS(ref rs);
          }

          functionReturnValue = sData;
          return functionReturnValue;
        }
        // A value set here is written by ActiveRecord_FillKeyset on the next Commit.
        set {
          sData = value;
        }
      }
#region COMPATABILITY
      public bool fLoaded {
        get {
          return m_fLoaded;
        }
        set {
          m_fLoaded = value;
        }
      }
    #endregion
      /// <summary>Gets whether the end of the list has been reached.</summary>
    /// <remarks>Use this rather than ADO's EOF property because ADO will
    /// throw an exception of EOF is accessed when the list has not been closed.</remarks>
    internal bool EOF {
      get {
        bool functionReturnValue = false;
        // A list that was never opened counts as ended, so callers need no null check.
        if ((( this.rsList == null ))) {
          functionReturnValue = true;
        } else {
          functionReturnValue = this.rsList.EOF;
        }
        return functionReturnValue;
      }
    }


      internal WasabiDictionary<object> dictQueryFields {
          get { return m_dictQueryFields; }
          set { m_dictQueryFields = value; }
      }
      /// <summary>
      /// After the three base columns, left joins add the reference, bug event, bug and wiki page
      /// tables so callers' conditions can filter on them. An attachment with several references
      /// therefore yields one row per reference.
      /// </summary>
      internal void FillQuery(CSelectQuery oQuery) {
          ActiveRecord_FillQuery(oQuery);
          oQuery.AddLeftJoin("AttachmentReference", "AttachmentReference.ixAttachment = Attachment.ixAttachment");
          oQuery.AddLeftJoin("BugEvent", "BugEvent.ixBugEvent = AttachmentReference.ixBugEvent");
          oQuery.AddLeftJoin("Bug", "Bug.ixBug = BugEvent.ixBug");
          oQuery.AddLeftJoin("WikiPage", "WikiPage.ixWikiPage = AttachmentReference.ixWikiPage");
      }

      /// <summary>
      /// Empty hook that Load(RecordSet) calls whether or not a row was read.
      /// </summary>
      internal void ActiveRecord_AfterLoad() {
      }
      /// <summary>
      /// Commit already rejects ids other than -1 and positive ones, and this throws for every
      /// positive id, so only inserts of new records get past this check.
      /// </summary>
      internal bool ActiveRecord_BeforeCommit() {
          bool functionReturnValue = false;
          if ((ixAttachment > 0)) {
              throw new Exception.DrataRaException("Attachments cannot be modified once they have been created.");
          }
          functionReturnValue = true;
          return functionReturnValue;
      }
      internal void DeleteFile() {
          Wasabi.Runtime.Error oErr = new Wasabi.Runtime.Error();

          CCmd qCmd = null;
          ADO.RecordSet rs = default(ADO.RecordSet);
          int ixBugEvent = 0;

          Scripting.FileSystem oFSO = default(Scripting.FileSystem);

          // Requires write permission for the current person. It then skips attachments that are
          // already deleted or were never saved (id 0 or less).
          if (!(CanWrite(null))) {
              return;
          }

          if (fDeleted) {
              return;
          } else if ((Conversion.CLng(ixAttachment) <= 0)) {
              return;
          }

          // Marks the row deleted and empties sData in the database. The cached sData and
          // fFileStatus fields of this instance are not changed here.
          qCmd = __Global.__Current.GetCmd(" UPDATE Attachment " + "    SET fFileStatus = 1, " + "\t\t  sData = ''" + "  WHERE ixAttachment = ?", "I");
          qCmd.SetParam(1, ixAttachment);
          qCmd.ExecuteNonQuery();

          // For each bug event referencing this attachment, removes a temporary upload copy at
          // <temp upload dir>\<ixBugEvent>\<sFileName> and then that folder. For example, event 7
          // with file a.txt targets ...\7\a.txt and then ...\7. Failures are loaded into oErr and
          // the loop continues.
          qCmd = __Global.__Current.GetCmd(" SELECT ixBugEvent FROM AttachmentReference WHERE ixAttachment = ?", "I");
          qCmd.SetParam(1, ixAttachment);
          rs = qCmd.Execute();
          while (!rs.EOF) {
              oErr.Resume = true;
              try {
                  ixBugEvent = __Global.__Current.NullToNegativeOne(rs["ixBugEvent"]);
              } catch ( System.Exception tempLocalException3 ) {
                  System.Exception eLoc =  tempLocalException3;
                  oErr.LoadFromException(eLoc);
              }


              try {

                  // References to wiki pages or templates come back as -1 here, so no disk cleanup
                  // is attempted for them.
                  if (ixBugEvent > 0) {
                    try {
                        oFSO = new Scripting.FileSystem();
                    } catch ( System.Exception tempLocalException4 ) {
                        System.Exception eLoc =  tempLocalException4;
                        oErr.LoadFromException(eLoc);
                    }

                    try {
                        oFSO.DeleteFile(__Global.__Current.GetTempUploadDirectory() + "\\" + ixBugEvent + "\\" + sFileName, true);
                    } catch ( System.Exception tempLocalException5 ) {
                        System.Exception eLoc =  tempLocalException5;
                        oErr.LoadFromException(eLoc);
                    }

                    try {
                        oFSO.DeleteFolder(__Global.__Current.GetTempUploadDirectory() + "\\" + ixBugEvent);
                    } catch ( System.Exception tempLocalException6 ) {
                        System.Exception eLoc =  tempLocalException6;
                        oErr.LoadFromException(eLoc);
                    }

                    try {
                        oFSO = null;
                    } catch ( System.Exception tempLocalException7 ) {
                        System.Exception eLoc =  tempLocalException7;
                        oErr.LoadFromException(eLoc);
                    }
                  }

              } catch ( System.Exception tempLocalException8 ) {
                  System.Exception eLoc =  tempLocalException8;
                  oErr.Resume = true;
                  if (oErr.Resume) {
                   oErr.LoadFromException(eLoc);
                  } else {
                   throw;
                  }
              }

              // Clears the error captured for this reference before moving to the next row.
              oErr.Resume = false;
              oErr.Clear();
              rs.MoveNext();
          }

      }
      /// <summary>
      /// With fUploadDone null or false, parses the request's upload of field File1 into the
      /// temporary upload directory and keeps the wrapper in g_CReqWrap. With true, it reuses the
      /// wrapper from an earlier call, so that call must already have set g_CReqWrap. Returns the
      /// new ixAttachment, or -1 with errMain set.
      /// </summary>
      internal int BuildFromRequest(bool? fUploadDone = null) {
          string sTempDirectory = null;
          CRequestWrapper reqWrapper = null;
          string sFile = null;
          int nResult = 0;

          if (!fUploadDone.HasValue) {
              fUploadDone = false;
          }

          nResult =  - 1;
          sTempDirectory = __Global.__Current.GetTempUploadDirectory();

          if (!fUploadDone.Value) {
              reqWrapper = new CRequestWrapper();
              __Global.__Current.g_CReqWrap = reqWrapper;

              reqWrapper.MBRequest = __Global.__Current.PrepareFileUpload(sTempDirectory);

              reqWrapper.MBRequest.Upload("File1");
          } else {
              reqWrapper = __Global.__Current.g_CReqWrap;
          }

          // A failed upload reports the upload component's own error text and keeps the -1 result.
          if (!reqWrapper.MBRequest.UploadSuccessful) {
              __Global.__Current.errMain = reqWrapper.MBRequest.LastError;
          } else {
              sFile = reqWrapper.MBRequest.AbsolutePathToUploadedFile;
              // A blank saved path means no file reached the server. The message names the
              // client's file path when one is known and uses the simple message otherwise.
              if (((bool) (( Strings.Len((Strings.Trim(sFile))) == 0 )))) {
                  if (((bool) (( Strings.Len(reqWrapper.MBRequest.LastFilePath) > 0 )))) {
                      __Global.__Current.errMain = __Global.__Current.Swap1(__Global.__Current.FB_FILE_UPLOAD_NOT_FOUND, reqWrapper.MBRequest.LastFilePath);
                  } else {
                      __Global.__Current.errMain = __Global.__Current.FB_FILE_UPLOAD_NOT_FOUND_SIMPLE;
                  }
              } else {
                  nResult = MoveFromFileToDB(sFile);
              }
          }

          return nResult;
      }
      /// <summary>
      /// Stores a file that is already on disk. Like the request path, it may rename the file and
      /// deletes it after storing.
      /// </summary>
      internal int BuildFromUploadedFile(string sFile) {
          int nResult = 0;

          nResult = MoveFromFileToDB(sFile);

          return nResult;
      }
      private int MoveFromFileToDB(string sFile) {
          Scripting.FileSystem oFSO = null;
          string sNewPath = null;
          int nResult = 0;
          nResult =  - 1;

          // A blank path returns -1 without touching the disk.
          if (((bool) (( Strings.Len((Strings.Trim(sFile))) == 0 )))) {
              return nResult;
          }

          oFSO = new Scripting.FileSystem();

          // our streamedform needs to be able to move this wherever it wants, 
          // we'll handle the cleanup at the end anyway

          if (!__Global.__Current.TrustFromPublic(sFile)) {
              // A file that TrustFromPublic rejects is renamed to the path AppendUnsafe builds,
              // and everything after this, including the stored file name, uses the renamed path.
              oFSO.MoveFile(sFile, __Global.__Current.AppendUnsafe(sFile));
              sFile = __Global.__Current.AppendUnsafe(sFile);
          }

          // Names longer than 255 characters keep their last 255, which preserves the extension.
          // For example, a 300-character name loses its first 45 characters. The file is renamed
          // on disk to match.
          if (((bool) (( Strings.Len(oFSO.GetFileName(sFile)) > 255 )))) {
              sNewPath = oFSO.GetParentFolderName(sFile) + "\\" + Strings.Right(oFSO.GetFileName(sFile), 255);
              oFSO.MoveFile(sFile, sNewPath);
              sFile = sNewPath;
          }

          // If no file exists at the final path, nothing is stored and -1 is returned.
          if (((bool) (oFSO.FileExists(sFile)))) {
              nResult = StoreFileInDB(oFSO, sFile);
          }

          oFSO = null;

          return nResult;
      }
      /// <summary>
      /// Reads the whole file into memory and stores it under its bare file name without the
      /// folder. The file is deleted from disk only after the insert has returned, so a failed
      /// insert leaves it in place.
      /// </summary>
      internal int StoreFileInDB(Scripting.FileSystem fso, string sFile) {
          int ixAttachment = 0;

          ixAttachment = StoreAttachmentInDB(fso.ReadAllBytes(sFile), fso.GetFileName(sFile));
          fso.DeleteFile(sFile);

          return ixAttachment;
      }
      /// <summary>
      /// No row has id -1, so the query returns an empty but updatable keyset that serves only for
      /// AddNew. Status 0 means not deleted, and a null name is stored as an empty string. The
      /// sData parameter shadows the field, so the cached bytes of this instance are not set.
      /// </summary>
      internal int StoreAttachmentInDB(byte[] sData, string sFilename) {
        CCmd qCmd = null;
        ADO.RecordSet rs = default(ADO.RecordSet);
        int ixAttachment = 0;

        ixAttachment =  - 1;

        qCmd = __Global.__Current.GetCmd("SELECT * FROM Attachment WHERE ixAttachment = -1", "");

        rs = qCmd.ExecuteKeyset();

        rs.AddNew();
        rs["sData"].Value = sData;
        rs["sFilename"].Value = sFilename ?? "";
        rs["fFileStatus"].Value = 0;
        __Global.__Current.UpdateRS(rs);

        // The generated id is both returned and copied into this instance, so a later CanWrite or
        // reference call works on the new row.
        ixAttachment = __Global.__Current.GetJustInsertedIx(rs, "ixAttachment");
        this.ixAttachment = ixAttachment;

        __Global.__Current.CloseRS(ref rs);

        return ixAttachment;
      }



        /// <summary>
        /// Called by Commit before UpdateRS. Leaving sData null keeps the column out of the update,
        /// so committing without touching rgbData does not overwrite the stored bytes.
        /// </summary>
        internal void ActiveRecord_FillKeyset(ADO.RecordSet rs) {

            if ((sData != null))
                rs["sData"].Value = sData;

        }


        /// <summary>
        /// Unreferenced attachments are readable by anyone. Otherwise reference rows that pass the
        /// SQL filter are checked one by one until one grants access.
        /// </summary>
        internal bool CanRead(int? ixPerson = null, string sTicket = null) {
            bool functionReturnValue = false;
            CCmd qCmd = null;
            string SQLUsersWikis = null;
            string SQLUsersTemplates = null;
            CCmd qParams = null;
            ADO.RecordSet rsParams = default(ADO.RecordSet);

            int ixBugEvent = 0;
            CBugEvent oBugEvent = null;
            int ixProject = 0;
            bool perm = false;
            CProject oProject = null;
            CBug oBug = null;

            // A null person means the current user. A null ticket becomes empty, which selects the
            // permission path below instead of the ticket path.
            if (!(ixPerson.HasValue)) {
                ixPerson = __Global.__Current.GetPersonID();
            }
            if ((sTicket == null)) {
                sTicket = "";
            }

            functionReturnValue = false;
            qCmd = __Global.__Current.GetCmd("SELECT COUNT(ixAttachmentReference) FROM AttachmentReference WHERE ixAttachment = ?", "I");
            qCmd.SetParam(1, ixAttachment);
            // A count of 0 means no AttachmentReference row exists for this id.
            if ((qCmd.ExecuteScalarInt32(null) == 0)) {
                // unreferenced attachments are in no bug event or wiki page,
                // so they can be viewed by anyone

                functionReturnValue = true;
            } else {
                SQLUsersWikis = __Global.__Current.SQLUsersWikis(userPermissionFlags.canRead, null);
                SQLUsersTemplates = __Global.__Current.SQLUsersReadableTemplates();

                // The filter keeps template references the user can read, references on pages in
                // readable wikis, and every bug event reference. Bug event references get their
                // project or ticket check in the loop below.
                qParams = __Global.__Current.GetCmd("SELECT AttachmentReference.ixBugEvent, AttachmentReference.ixWikiPage, AttachmentReference.ixTemplate, Bug.ixProject" + " FROM (((AttachmentReference LEFT JOIN WikiPage ON AttachmentReference.ixWikiPage = WikiPage.ixWikiPage) LEFT JOIN BugEvent ON BugEvent.ixBugEvent = AttachmentReference.ixBugEvent) LEFT JOIN Bug ON Bug.ixBug = BugEvent.ixBug)" + " WHERE AttachmentReference.ixAttachment = ? " + " AND ((AttachmentReference.ixTemplate IN (" + SQLUsersTemplates + ") AND AttachmentReference.ixTemplate > 0) OR (WikiPage.ixWiki IN (" + SQLUsersWikis + ") AND WikiPage.ixWiki > 0) OR (AttachmentReference.ixBugEvent > 0))", "I");
                qParams.SetParam(1, ixAttachment);

                rsParams = qParams.Execute();
                // Stops at the first row that grants access, so later references are not loaded.
                while ((!rsParams.EOF && !functionReturnValue)) {
                    ixBugEvent = __Global.__Current.NullToNegativeOne(rsParams["ixBugEvent"]);
                    // A wiki page or template reference that survived the filter already passed
                    // the permission subquery, so it grants access outright.
                    if (__Global.__Current.NullToNegativeOne(rsParams["ixWikiPage"]) > 0 || __Global.__Current.NullToNegativeOne(rsParams["ixTemplate"]) > 0) {
                        functionReturnValue = true;
                    } else {

                        // need more info on this one

                        if ((ixBugEvent > 0)) {
                            oBugEvent = new CBugEvent();
                            ixProject = __Global.__Current.NullToNegativeOne(rsParams["ixProject"]);

                            // Without a ticket, project read permission grants access. A community
                            // user without that permission can still read if the project allows
                            // community access, the bug event is external and that same person
                            // opened the bug.
                            if ((__Global.__Current.IsNothingOrEmpty(sTicket))) {

                                perm = __Global.__Current.PersonHasPermission(ixPerson.Value, ixProject, ACLSection.Project, userPermissionFlags.canRead);
                                oProject = CProject.GetProject(ixProject);
                                if ((__Global.__Current.IsCommunityUser(ixPerson) && !perm && oProject.AllowCommunityAccess(ixPerson.Value, userPermissionFlags.canRead))) {
                                    oBugEvent.Load(ixBugEvent);
                                    oBug = new CBug();
                                    if ((oBugEvent.fExternal && oBug.Load(Conversion.CStr(oBugEvent.ixBug)) && ixPerson.Value == oBug.ixPersonCommunityOpenedBy)) {
                                        // this community user opened this bug, he can see it.
                                        functionReturnValue = true;
                                    }
                                }
                                if ((perm)) {
                                    functionReturnValue = true;
                                }
                            } else {
                                // With a ticket, the bug event must load and accept that ticket.
                                // The person's project permission is not consulted on this path.
                                if ((oBugEvent.Load(ixBugEvent) && oBugEvent.CanRead(sTicket))) {
                                    functionReturnValue = true;
                                }
                            }
                        }
                    }
                    rsParams.MoveNext();
                }

                __Global.__Current.CloseRS(ref rsParams);
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Uses the same rule as CanRead for unreferenced attachments. Otherwise the attachment is
        /// writable when at least one reference points to a writable template, a page in a writable
        /// wiki, or a bug whose project allows writing.
        /// </summary>
        internal bool CanWrite(int? ixPerson = null) {
            bool functionReturnValue = false;
            CCmd qCmd = null;
            string SQLUsersWikis = null;
            string SQLUsersProjects = null;
            string SQLUsersTemplates = null;
            CCmd qParams = default(CCmd);

            if (!(ixPerson.HasValue)) {
                ixPerson = __Global.__Current.GetPersonID();
            }

            qCmd = __Global.__Current.GetCmd("SELECT COUNT(ixAttachmentReference) FROM AttachmentReference WHERE ixAttachment = ?", "I");
            qCmd.SetParam(1, ixAttachment);
            if ((qCmd.ExecuteScalarInt32(null) == 0)) {
                // unreferenced attachments are in no bug event or wiki page,
                // so they can be edited by anyone

                functionReturnValue = true;
            } else {
                SQLUsersWikis = __Global.__Current.SQLUsersWikis(userPermissionFlags.canWrite, null);
                SQLUsersProjects = __Global.__Current.SQLUsersProjects(userPermissionFlags.canWrite, null);
                SQLUsersTemplates = __Global.__Current.SQLUsersWritableTemplates();

                // Unlike CanRead, bug event references are filtered by project in SQL, so a single
                // count decides the result.
                qParams = __Global.__Current.GetCmd("SELECT COUNT(AttachmentReference.ixAttachmentReference) FROM (((AttachmentReference LEFT JOIN WikiPage ON AttachmentReference.ixWikiPage = WikiPage.ixWikiPage) LEFT JOIN BugEvent ON BugEvent.ixBugEvent = AttachmentReference.ixBugEvent) LEFT JOIN Bug ON Bug.ixBug = BugEvent.ixBug)" + " WHERE AttachmentReference.ixAttachment = ? " + " AND ((AttachmentReference.ixTemplate IN (" + SQLUsersTemplates + ") AND AttachmentReference.ixTemplate > 0) OR (WikiPage.ixWiki IN (" + SQLUsersWikis + ") AND WikiPage.ixWiki > 0) OR (Bug.ixProject IN (" + SQLUsersProjects + ") AND Bug.ixProject > 0))", "I");
                qParams.SetParam(1, ixAttachment);
                functionReturnValue = (qParams.ExecuteScalarInt32() > 0);
            }

            return functionReturnValue;
        }

        
        /// <summary>
        /// Replaces any existing link to this bug event with one fresh row, so calling it twice
        /// still leaves a single reference.
        /// </summary>
        internal void AddBugEventReference(int ixBugEvent) {
            CreateOrUpdateReference(ixAttachment, "ixBugEvent", ixBugEvent);

        }
        internal void AddWikiPageReference(int ixWikiPage) {
            CreateOrUpdateReference(ixAttachment, "ixWikiPage", ixWikiPage);
        }
        internal void AddTemplateReference(int ixTemplate) {
            CreateOrUpdateReference(ixAttachment, "ixTemplate", ixTemplate);
        }
        /// <summary>
        /// sColumn is concatenated into the SQL text. The three public getters pass only fixed
        /// column names. Only positive ids are returned, in recordset order.
        /// </summary>
        private int[] GetReferences(string sColumn) {
            CCmd qReferences = null;
            ADO.RecordSet rsReferences = default(ADO.RecordSet);
            ArrayList oReferences = null;
            int[] rgReferences = null;

            qReferences = __Global.__Current.GetCmd("SELECT " + sColumn + " FROM AttachmentReference " + " WHERE " + sColumn + " > 0 AND ixAttachment = ? ", "I");
            qReferences.SetParam(1, ixAttachment);

            rsReferences = qReferences.Execute();

            oReferences = new ArrayList();
            while (!rsReferences.EOF) {
                oReferences.Add((int) ((int )rsReferences[sColumn].Value));
                rsReferences.MoveNext();
            }
            __Global.__Current.CloseRS(ref rsReferences);

            rgReferences = ObdaLor.Core.Arrays.ArrayFromICollectionInt32(oReferences);
            return rgReferences;
        }

        [ProxyRequireRead()]
        public int[] GetBugEventReferences() {
            return GetReferences("ixBugEvent");
        }
        [ProxyRequireRead()]
        public int[] GetWikiPageReferences() {
            return GetReferences("ixWikiPage");
        }
        [ProxyRequireRead()]
        public int[] GetTemplateReferences() {
            return GetReferences("ixTemplate");
        }

   /// <summary>
   /// Returns True if the powers that be have decreed you can view this.
   /// </summary>
        public bool IsReadable() {
            // Checks only the current person with no ticket, so ticket-based access to bug events
            // does not apply here.
            return IsReadableByPerson(__Global.__Current.GetPersonID());
        }
   /// <summary>
   /// Returns True if the person you pass as a parameter can view this.
   /// </summary>
   [ProxyRequireCanSee("ixPerson")]
        public bool IsReadableByPerson(int ixPerson) {
            return CanRead(ixPerson);
        }

   /// <summary>
   /// Returns True if you can modify this
   /// </summary>
        internal bool IsWritable() {
            return IsWritableByPerson(__Global.__Current.GetPersonID());
        }
   /// <summary>
   /// Returns True if the person you pass as a parameter can modify this.
   /// </summary>
   [ProxyRequireCanSee("ixPerson")]
        internal bool IsWritableByPerson(int ixPerson) {
            return CanWrite(ixPerson);
        }
        internal void ActiveRecord_FillQuery(CSelectQuery query) {
        // Only the three table columns are selected. sData is left out and loaded later by
        // rgbData.
        if (query.BaseTable != "Attachment") {
          throw new System.ArgumentException("Base table of query must be \"Attachment\"");
        }
        query.AddSelect("Attachment.ixAttachment AS ixAttachment");
        query.AddSelect("Attachment.sFilename AS sFilename");
        query.AddSelect("Attachment.fFileStatus AS fFileStatus");
      }
      /// <summary>
      /// Each call builds a new query with the columns and joins from FillQuery, so callers can add
      /// conditions without affecting other queries.
      /// </summary>
      internal CSelectQuery GetSelectQuery() {
        CSelectQuery functionReturnValue = default(CSelectQuery);
        CSelectQuery query = default(CSelectQuery);
        query = new CSelectQuery("Attachment", null, null);
        FillQuery(query);
        functionReturnValue = query;
        return functionReturnValue;
      }
      /// <summary>Loads a record from the database using ixAttachment as the
      /// lookup key.  Returns true if successful.</summary>
      /// <param name="ixAttachment">Record ID number, or -1 if in the Winterm/ODBC
      /// environment and no parameter was passed in.</param>
      internal bool Load(int ixAttachment) {
        Wasabi.Runtime.Error oErr = new Wasabi.Runtime.Error();
        int ixLoc = 0;
        CSelectQuery query = null;
        CCmd qCmd = null;
        ADO.RecordSet rs = default(ADO.RecordSet);
        bool bOwnRS = false;
        bool functionReturnValue = false;

        try {
          functionReturnValue = false;
          ixLoc = ixAttachment;
          //regionPointer(Attachment.Load)
          if ((ixLoc == -1)) {
            ixLoc = __Global.__Current.IntRequest("ixAttachment");
          }
          if (((ixLoc != -1) && Information.IsNumeric(ixLoc))) {
            query = this.GetSelectQuery();
            query.AddWhere("Attachment.ixAttachment = @ATTACHMENT_ixAttachment");
            query.SetParam("ATTACHMENT_ixAttachment", ixLoc, "I");
            qCmd = query.GetCommand();
            rs = qCmd.Execute();
            bOwnRS = true;

          }
          //endregionPointer(Attachment.Load)
          functionReturnValue = this.Load(rs);

        } finally {
          if (bOwnRS) {
            __Global.__Current.CloseRS(ref rs);
          }
        }
        return functionReturnValue;
      }
      /// <summary>
      /// Reads the current row without advancing. On a null or EOF recordset, the earlier field
      /// values of the instance stay as they were and only fLoaded becomes false.
      /// </summary>
      internal bool Load(ADO.RecordSet rs) {
        bool functionReturnValue = false;
        functionReturnValue = false;
        if ((rs != null)) {
          if (!(rs.EOF)) {
            //ownerblockPointer(Attachment.Load)
            this.ixAttachment = Conversion.CLng(rs["ixAttachment"].Value);
            this.sFileName = __Global.__Current.NullToBlank(rs["sFilename"]);
            this.fFileStatus = (0 != __Global.__Current.NullToZero(rs["fFileStatus"]));

            //endownerblockPointer(Attachment.Load)

            // Retrieve all of the fields that came in the query, not just
            // the ones that we know about in the class above.
            LoadQueryFields(rs);

            functionReturnValue = true;
            fLoaded = true;
            ActiveRecord_AfterLoad();
            return functionReturnValue;
          } else {
            // rs is EOF

          }
        } else {
          // no recordset
        }

        this.fLoaded = false;
        ActiveRecord_AfterLoad();
        return functionReturnValue;
      }
      [ProxyForceReload]
      [ProxyRequireWrite]
      public bool Commit() {
        // The public entry point clears all cache levels after the write.
        return this.Commit(CacheClear.All);
      }
      internal bool Commit(CacheClear nCacheClearLevel) {
        bool functionReturnValue = false;
        CCmd qCmd = null;
        ADO.RecordSet rs = default(ADO.RecordSet);
        string sErr = null;
        bool bSuccess = false;
        bool bInsert = false;
        // Accepts only -1 (insert) or a positive id (update). For example, 0 or -5 throws before
        // any database access.
        if (Conversion.CLng(this.ixAttachment) < 1 && Conversion.CLng(this.ixAttachment) != -1) {
          throw new ArgumentOutOfRangeException("ixAttachment must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
        }
        bSuccess = false;
        functionReturnValue = false;

        if (!this.ActiveRecord_BeforeCommit()) {
          // no-op
        } else {
          //ownerblockPointer(Attachment.Commit)
          qCmd = __Global.__Current.GetCmd("SELECT * FROM Attachment WHERE ixAttachment = ?", "I");
          qCmd.SetParam(1, this.ixAttachment);
          rs = qCmd.ExecuteKeyset();
          if (Conversion.CLng(this.ixAttachment) == Conversion.CLng((-1))) {
            rs.AddNew();
            bInsert = true;
          } else {
            // if this.ixAttachment = -1, then from above we'd be doing an AddNew()
            if (rs.EOF) {
              __Global.__Current.CloseRS(ref rs);
              sErr = String.Format("ixAttachment={0} does not exist.", this.ixAttachment);
              throw new ArgumentOutOfRangeException(sErr);
            }
          }
          rs["sFilename"].Value = this.sFileName;
          // The flag is written as 1 when deleted and 0 otherwise.
          rs["fFileStatus"].Value = __Global.__Current.nIif(this.fFileStatus, 1, 0);

          //endownerblockPointer(Attachment.Commit)

          // FillKeyset should fill the recordset with all non-query fields
          this.ActiveRecord_FillKeyset(rs);
          __Global.__Current.UpdateRS(rs, nCacheClearLevel);
          //ownerblockPointer(Attachment.CommitPostUpdate)
          if (bInsert) {
            // After an insert, the generated id replaces -1 on the instance, so committing the
            // same instance again takes the update branch.
            this.ixAttachment = __Global.__Current.GetJustInsertedIx(rs, "ixAttachment");
          }
          //endownerblockPointer(Attachment.CommitPostUpdate)
          __Global.__Current.CloseRS(ref rs);
          bSuccess = true;
        }
        return bSuccess;
      }
      /// <summary>
      /// Only the Attachment row is deleted by this statement. The return value is false even when
      /// the delete succeeds.
      /// </summary>
      [ProxyRequireWrite]
      public bool Delete() {
        CCmd qCmd = null;
        bool functionReturnValue = false;
        functionReturnValue = false;
        qCmd = __Global.__Current.GetCmd("DELETE FROM Attachment WHERE ixAttachment = ?", "I");
        qCmd.SetParam(1, ixAttachment);
        qCmd.ExecuteNonQuery();
        return functionReturnValue;
      }
      /// <summary>
      /// The argument order differs: List takes conditions then order, while ListNow takes order
      /// then conditions.
      /// </summary>
      internal bool List(string sConditions = null, string sOrderBy = null) {
        bool functionReturnValue = false;
        if (null == sConditions) {
          sConditions = "";
        }
        if (null == sOrderBy) {
          sOrderBy = "";
        }

        //ownerblockPointer(Attachment.List)
        //endownerblockPointer(Attachment.List)
        functionReturnValue = this.ListNow(sOrderBy, sConditions);
        return functionReturnValue;
      }
      /// <summary>
      /// Executes at once and keeps the recordset open in rsList. Call MoveNext to load rows, and
      /// call CloseList when stopping early.
      /// </summary>
      internal bool List(CSelectQuery query) {
        return this.InternalList(query.GetCommand().Execute());
      }
      /// <summary>
      /// sConditions and sOrderBy are raw SQL fragments added as they are, and named parameters
      /// bind placeholders inside them. A positive cLimit caps the row count, and null or a value
      /// of 0 or less means no limit.
      /// </summary>
      internal bool ListNow(string sOrderBy = null, string sConditions = null, CNamedQueryParam[] rgNamedParams = null, int? cLimit = null) {
        CSelectQuery query = null;
        CNamedQueryParam p = default(CNamedQueryParam);
        bool functionReturnValue = false;

        if (null == sOrderBy) {
          sOrderBy = "";
        }
        if (null == sConditions) {
          sConditions = "";
        }
        if (null == rgNamedParams) {
          rgNamedParams = null;
        }
        if (!(cLimit.HasValue)) {
          cLimit =  - 1;
        }
        functionReturnValue = false;

        query = this.GetSelectQuery();
        if (cLimit > 0) {
          query.Limit = cLimit.Value;
        }
        if (Strings.Len(sConditions) > 0) {
          query.AddWhere(sConditions);
        }
        if (Strings.Len(sOrderBy) > 0) {
          query.AddOrderBy(sOrderBy);
        }
        if (rgNamedParams != null) {
          foreach (CNamedQueryParam p_loopVariable in rgNamedParams) {
              p = p_loopVariable;
            query.SetParam(p);
          }
        }
        functionReturnValue = this.List(query);
        return functionReturnValue;
      }
      /// <summary>
      /// When a query is passed in, sConditions is added to that same object, so the caller's query
      /// is changed.
      /// </summary>
      internal int Count(string sConditions = null, CSelectQuery query = null) {

        int functionReturnValue = 0;
        if (null == sConditions) {
          sConditions = "";
        }
        if (null == query) {
          query = this.GetSelectQuery();
        }
        if (Strings.Len(sConditions) > 0) {
          query.AddWhere(sConditions);
        }

        functionReturnValue = query.Count();

        return functionReturnValue;
      }
      /// <summary>
      /// Replaces rsList and resets bBeforeFirstItem, so the next MoveNext stays on the first row.
      /// </summary>
      private bool InternalList(ADO.RecordSet rs) {
        bool functionReturnValue = false;
        this.rsList = rs;
        this.bBeforeFirstItem = true;
        functionReturnValue = true;
        return functionReturnValue;
      }
      /// <summary>
      /// Advances past the current row except on the first call, then loads rows until one loads
      /// successfully. At the end it returns false and closes rsList. For example, a two-row list
      /// yields true, true, then false.
      /// </summary>
      internal bool MoveNext() {
        bool functionReturnValue = false;
        functionReturnValue = false;
        if ((( this.rsList == null ))) {
          return functionReturnValue;
        }
        if ((!( this.rsList.EOF ))) {
          if (this.bBeforeFirstItem) {
            this.bBeforeFirstItem = false;
          } else {
            this.rsList.MoveNext();
          }
          while ((!( this.rsList.EOF ))) {
            if (Load(this.rsList)) {
              functionReturnValue = true;
              return functionReturnValue;
            }
            this.rsList.MoveNext();
          }
        }
        __Global.__Current.CloseRS(ref this.rsList);
        return functionReturnValue;
      }
      /// <summary>
      /// Closes the list; use it when leaving a MoveNext loop before it returns false.
      /// </summary>
      internal void CloseList() {
        __Global.__Current.CloseRS(ref this.rsList);
      }
      internal Plugins.Entity.CAttachment GetProxy() {
        return WrapWithProxy(this);
      }
      /// <summary>
      /// Field names are lower-cased so QueryField lookups ignore case. Two columns with the same
      /// name share one key, and the later one wins.
      /// </summary>
      internal void LoadQueryFields(ADO.RecordSet rs) {
          ADO.Field oField = default(ADO.Field);

          this.dictQueryFields = new WasabiDictionary<object>();
          foreach (ADO.Field oField_loopVariable in rs.Fields) {
              oField = oField_loopVariable;
              this.dictQueryFields[Strings.LCase(oField.Name)] = oField.ValueOrNull;
          }
      }
      /// <summary>
      /// Fills the same dictionary from an in-memory map, converting keys to lower-case strings.
      /// </summary>
      internal void LoadQueryFields(IDictionary dict) {
          DictionaryEntry oField = new DictionaryEntry();
          this.dictQueryFields = new WasabiDictionary<object>();

          foreach (DictionaryEntry oField_loopVariable in dict) {
              oField = oField_loopVariable;
              this.dictQueryFields[Strings.LCase(Conversion.CStr(oField.Key))] = oField.Value;
          }
      }
      [ProxyRequireIgnore()]
      public Object QueryField(string sFieldName) {
          Object functionReturnValue = default(Object);
          functionReturnValue = this.dictQueryFields[Strings.LCase(sFieldName)];

          return functionReturnValue;
      }


      /// <summary>
      /// Deletes and then inserts, so repeating a link leaves exactly one row. That row has fLatest
      /// = 1 and a new ixAttachmentReference, which makes it the newest match for the ixBugEvent,
      /// ixWiki and ixTemplate getters. sColumn is concatenated into the SQL, and callers pass
      /// fixed column names.
      /// </summary>
      private static void CreateOrUpdateReference(int ixAttachment, string sColumn, int ix) {
        CCmd qDelete = null;
        CCmd qCmd = null;
        qDelete = __Global.__Current.GetCmd("DELETE FROM AttachmentReference WHERE ixAttachment = ? AND " + sColumn + " = ?", "II");
        qDelete.SetParam(1, ixAttachment);
        qDelete.SetParam(2, ix);
        qDelete.ExecuteNonQuery();

        qCmd = __Global.__Current.GetCmd("INSERT INTO AttachmentReference (ixAttachment, " + sColumn + ", fLatest)" + " VALUES (?, ?, 1)", "II");
        qCmd.SetParam(1, ixAttachment);
        qCmd.SetParam(2, ix);
        qCmd.ExecuteNonQuery();
      }

      /// <summary>
      /// First clears fLatest on every reference of the wiki page, so only attachments relinked
      /// below end up marked latest.
      /// </summary>
      internal static void AddWikiRelations(int ixWikiPage, int[] rgixAttachmentLink, int[] rgixAttachmentReference = null) {

          CCmd qCmd = null;
          string SQLUsersWikis = null;
          string SQLUsersProjects = null;
          string sAttachments = "";
          int ixAttachmentLink = 0;
          ADO.RecordSet rs = default(ADO.RecordSet);
          ArrayList rgixValidAttachmentReference = null;
          int ixAttachmentReference = 0;

          if ((rgixAttachmentReference == null)) {
              rgixAttachmentReference = new int[0];
          }

          qCmd = __Global.__Current.GetCmd("UPDATE AttachmentReference SET fLatest = 0 WHERE ixWikiPage = ?", "I");
          qCmd.SetParam(1, ixWikiPage);
          qCmd.ExecuteNonQuery();

          SQLUsersWikis = __Global.__Current.SQLUsersWikis(userPermissionFlags.canRead, null);
          SQLUsersProjects = __Global.__Current.SQLUsersProjects(userPermissionFlags.canRead, null);
          // Figure out which attachments actually belong to us


          foreach (int ixAttachmentLink_loopVariable in rgixAttachmentLink) {
              ixAttachmentLink = ixAttachmentLink_loopVariable;
              if (ixAttachmentLink > -1) {
                  if (sAttachments != "") {
                      sAttachments += ", ";
                  }
                  sAttachments += ixAttachmentLink;
              }
          }
          foreach (int ixAttachmentReference_loopVariable in rgixAttachmentReference) {
              ixAttachmentReference = ixAttachmentReference_loopVariable;
              if (ixAttachmentReference > -1) {
                  if (sAttachments != "") {
                      sAttachments += ", ";
                  }
                  sAttachments += ixAttachmentReference;
              }
          }

          // With no usable ids, the references stay cleared and nothing is relinked.
          if (sAttachments == "") {
              return;
          }

          // Keeps only attachments that already have a reference in a wiki or bug project the
          // current user can read. An attachment with no reference row is never returned here.
          rs = __Global.__Current.GetCmd("SELECT AttachmentReference.ixAttachment" + " FROM (((AttachmentReference LEFT JOIN WikiPage ON AttachmentReference.ixWikiPage = WikiPage.ixWikiPage) LEFT JOIN BugEvent ON BugEvent.ixBugEvent = AttachmentReference.ixBugEvent) LEFT JOIN Bug ON Bug.ixBug = BugEvent.ixBug) " + " WHERE AttachmentReference.ixAttachment IN (" + sAttachments + ") " + " AND (WikiPage.ixWiki IN (" + SQLUsersWikis + ") OR Bug.ixProject IN (" + SQLUsersProjects + "))").Execute();
          rgixValidAttachmentReference = new ArrayList();
          while ((!( rs.EOF ))) {
              rgixValidAttachmentReference.Add((int) rs["ixAttachment"].Value);
              rs.MoveNext();
          }
          __Global.__Current.CloseRS(ref rs);

          // An id with several matching references appears more than once, but
          // CreateOrUpdateReference still leaves a single row for this page.
          foreach (int ixAttachmentReference_loopVariable in rgixValidAttachmentReference) {
              ixAttachmentReference = ixAttachmentReference_loopVariable;
              CreateOrUpdateReference(ixAttachmentReference, "ixWikiPage", ixWikiPage);
          }
      
      }

   /// <summary>
   /// Loads every matching row into its own CAttachment instance.
   /// </summary>
   internal static ArrayList ListArray(string sConditions = null, string sOrderBy = null) {
        CAttachment iterator = null;
        ArrayList functionReturnValue = null;
        if (sConditions == null)
          sConditions = String.Empty;

        if (sOrderBy == null)
          sOrderBy = String.Empty;

        iterator = new CAttachment();
        iterator.ListNow(sOrderBy, sConditions);

        functionReturnValue = InternalListArray(iterator);
        return functionReturnValue;
      }

      internal static ArrayList ListArray(CSelectQuery query) {
        CAttachment iterator = null;
        ArrayList functionReturnValue = null;

        iterator = new CAttachment();
        iterator.List(query);
        functionReturnValue = InternalListArray(iterator);
        return functionReturnValue;
      }
      /// <summary>
      /// MoveNext loads each row into the iterator, then a new instance loads the same current row,
      /// so each list entry is independent of the iterator.
      /// </summary>
      private static ArrayList InternalListArray(CAttachment iterator) {
          ArrayList list = default(ArrayList);
          CAttachment loaded = default(CAttachment);
          ArrayList functionReturnValue = null;

          list = new ArrayList();
          while (iterator.MoveNext()) {
              loaded = new CAttachment();
              if (loaded.Load(iterator.rsList)) {
                  list.Add(loaded);
              }
          }
          functionReturnValue = list;
          return functionReturnValue;
      }

      /// <summary>
      /// Readability for the current person is computed once, at wrap time, and passed to the
      /// proxy.
      /// </summary>
      internal static Plugins.Entity.CAttachment WrapWithProxy(CAttachment entity) {
        return new Plugins.Entity.CAttachment(entity, entity.IsReadable(), null);
      }
      
      // end of class
   }
}
