/*
 * Runs SQL text against the shared global database connection, either with no result or returning
 * a RecordSet. Two public flags steer each call: one echoes the command to the HTTP response, the
 * other decides whether it runs at all. A database error is caught, then raised again as error
 * 0xc8 from "CSQLRunner", with the SQL appended to the original message.
 */
using System;
using System.Web;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.Utilities;

namespace ObdaLor.DrataRa {
    class CSQLRunner {
        public bool bExecute;
        public bool bWriteToResponse;

        /// <summary>
        /// By default commands run and are not echoed.
        /// </summary>
        internal CSQLRunner() {
            this.bExecute = true;
            this.bWriteToResponse = false;
        }

        internal void RunSQL(string sCmd) {
            Error ErrObj = new Error();
            if (bWriteToResponse) {
                __Global.__Current.Response.Write(sCmd + "<BR>");
            }
            // With bExecute false the command is only echoed, if at all, and nothing reaches the
            // database.
            if (this.bExecute) {
                string Description = "";
                ErrObj.Resume = true;
                try {
                    __Global.__Current.dbGlobal.ExecuteNonQuery(sCmd);
                }
                catch (System.Exception exception1) {
                    ErrObj.LoadFromException(exception1);
                }
                try {
                    // A nonzero Number means the execute step recorded an exception; the SQL text
                    // is appended to help find the failing statement.
                    if (ErrObj.Number != 0) {
                        Description = ErrObj.Description + Strings.vbCrLf + Strings.vbCrLf + "SQL: " + sCmd;
                    }
                }
                catch (System.Exception exception) {
                    ErrObj.LoadFromException(exception);
                }
                finally {
                    // Clear runs on every path, so the message has to be copied into Description
                    // before this point.
                    ErrObj.Resume = false;
                    ErrObj.Clear();
                }
                if (Strings.Len(Description) > 0) {
                    ErrObj.Raise(0xc8, "CSQLRunner", Description, null, null);
                }
            }
        }

        internal RecordSet ExecuteSQL(string sCmd) {
            Error ErrObj = new Error();
            string Description = null;
            RecordSet objTmpRS = null;
            if (this.bWriteToResponse) {
                __Global.__Current.Response.Write(sCmd + "<BR>");
            }
            if (this.bExecute) {
                Description = "";
                ErrObj.Resume = true;
                try {
                    objTmpRS = __Global.__Current.dbGlobal.Execute(sCmd);
                }
                catch (System.Exception exception1) {
                    ErrObj.LoadFromException(exception1);
                }
                try {
                    if (ErrObj.Number != 0) {
                        Description = ErrObj.Description + Strings.vbCrLf + Strings.vbCrLf + "SQL: " + sCmd;
                    }
                }
                catch (System.Exception exception) {
                    ErrObj.LoadFromException(exception);
                }
                finally {
                    ErrObj.Resume = false;
                    ErrObj.Clear();
                }
                // An empty Description means success, so nothing is raised.
                if (Strings.Len(Description) > 0) {
                    ErrObj.Raise(0xc8, "CSQLRunner", Description, null, null);
                }
            }
            // This is null when bExecute is false or when Execute threw before assigning.
            return objTmpRS;
        }
    }
}
