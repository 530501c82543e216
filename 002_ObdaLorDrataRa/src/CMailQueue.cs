/*
 * Keeps outgoing mail in the MailQueue table and sends it one row at a time. QueueMessage or
 * QueueRawMessage insert a row with a try count of zero. MinMessageInQueue picks the oldest row
 * still under cMaxTries tries, and SendMessage sends that row over the site's SMTP wrapper,
 * deleting it once it is delivered or once a recipient failure has been handled. FailedAttempt
 * raises a row's try count, and ResetStuckMessages makes rows that hit the limit eligible again.
 * All database work goes through the shared __Global.__Current command and recordset helpers.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Mail;

namespace ObdaLor.DrataRa
{
    /// <summary>
    /// Class to handle simple mail queue
    /// </summary>
    internal class CMailQueue
    {
        /// <summary>
        /// Rows whose cTries is at or above this value are skipped by MinMessageInQueue and
        /// CountMessagesToSend, and are the rows ResetStuckMessages resets. For example, a message
        /// that has failed twice is no longer picked.
        /// </summary>
        public const int cMaxTries = 2;

        public CMailQueue()
        {
        }

        /// <summary>
        /// Gets the ixMailQueue for the earliest message in the queue, sets the message date to now, and returns
        /// its ixMailQueue. Assume queue is already sorted by dt, so just take first one.
        /// Meant to provide better queueing behavior than SELECT...WHERE ixMailqueue IS NULL
        /// (because messages will always end up getting sent in order).
        /// </summary>
        public int MinMessageInQueue()
        {
            CCmd oCmd = null;
            RecordSet oRS = null;
            int ixMsg = 0;

            ixMsg = 0;
            // ORDER BY dt makes the first row returned the oldest eligible message, so only that
            // row is read.
            oCmd = __Global.__Current.GetCmd("SELECT ixMailQueue FROM MailQueue WHERE cTries < ? ORDER BY dt", "I");
            oCmd.SetParam(1, cMaxTries);
            oRS = oCmd.Execute();
            if (!(oRS.EOF))
            {
                ixMsg = (int)oRS["ixMailQueue"].Value;
            }
            __Global.__Current.CloseRS(ref oRS);

            // Stamps the chosen row with the current UTC time, which moves it to the end of the dt
            // order, so the next call picks a different message if this one keeps failing. With no
            // eligible row, ixMsg stays 0, the update targets id 0, and 0 is returned.
            oCmd = __Global.__Current.GetCmd("UPDATE MailQueue SET dt = ? WHERE ixMailQueue = ?", "DI");
            oCmd.SetParam(1, Dates.UTCNow());
            oCmd.SetParam(2, ixMsg);
            oCmd.ExecuteNonQuery();

            return ixMsg;
        }

        /// <summary>
        /// Returns true only after the row is deleted. A negative id or a missing row returns false
        /// and leaves sError unset. SMTP failures set sError and usually sURL, a page the caller
        /// can point the user to.
        /// </summary>
        public bool SendMessage(int ixMessage, ref string sError, ref string sURL)
        {
            CCmd oCmd = null;
            RecordSet oRS = null;
            int ixBugOther = 0;
            object nType = null;
            string sHeaders = null;
            string sMessage = null;
            MailMessage oMsg = null;
            string sOurBcc = null;
            SmtpWrapper smtp = null;
            CBug oBug = null;
            CNotification oNotification = null;
            System.Net.Mail.SmtpException oSmtpEx = null;
            System.Security.Authentication.AuthenticationException oAuthenticationEx = null;
            bool result = false;

            result = false;
            if (!Information.IsNumeric(ixMessage)) return result;
            if (ixMessage < 0) return result;

            // No usable SMTP setup: sError is set but sURL is left as the caller passed it.
            if (!(__Global.__Current.CanSiteSendEmail()))
            {
                sError = __Global.__Current.FB_MISSING_SMTP_SERVER;
                return result;
            }

            oCmd = __Global.__Current.GetCmd("SELECT sHeaders, sMessage, nType, ixOther FROM MailQueue where ixMailQueue = ?", "I");
            oCmd.SetParam(1, ixMessage);
            oRS = oCmd.Execute();
            if (oRS.EOF)
            {
                __Global.__Current.CloseRS(ref oRS);
                return result;
            }


            // ixOther and nType are read before the try block; depending on nType, ixOther is used
            // as a case id or as a person id below.
            ixBugOther = (int)oRS["ixOther"].Value;
            nType = Conversion.CLng(oRS["nType"].Value);
            try
            {
                sHeaders = __Global.__Current.NullToBlank(oRS["sHeaders"]);
                sMessage = __Global.__Current.NullToBlank(oRS["sMessage"]);

                oMsg = new MailMessage();
                // parse BCC out of the headers
                sOurBcc = __Global.__Current.LookupOurBcc(ref sHeaders, true);
                // Headers and body are joined into one raw message. Headers stored by
                // QueueRawMessage already end in CRLF, so the added CRLF yields the blank line
                // that separates headers from body.
                oMsg.ParseEmail(sHeaders + Strings.vbCrLf + sMessage + Strings.vbCrLf);
                oMsg.SetBody(oMsg.Body);
                if (Strings.Len(sOurBcc) > 0)
                    oMsg.AddAddresses(oMsg.Bcc, sOurBcc, true);

                smtp = __Global.__Current.SiteSmtp();
                smtp.Send(oMsg);
            }
            catch (System.Net.Mail.SmtpFailedRecipientsException ex)
            {
                // this is the only which we can specifically handle successfully)
                oBug = new CBug();
                // For event or submission mail, the delivery failure is recorded on the linked
                // case when it loads. Otherwise the type decides between silence and a
                // notification.
                if (((MailType)nType == MailType.EmailEvent || (MailType)nType == MailType.BugSubmit) && oBug.Load(Conversion.CStr(ixBugOther)))
                {
                    oBug.ErrorSending(__Global.__Current.FB_NO_DELIVERY + Strings.vbCrLf + __Global.__Current.GetWholeExceptionString(ex));
                }
                else
                {
                    // Autoreplies, and mail to a person who is a community user, fail silently.
                    // Any other type raises a notification to the notification mailbox. This catch
                    // does not return, so execution continues after finally: the message is
                    // deleted and true is returned.
                    if ((MailType)nType == MailType.AutoReply || ((MailType)nType == MailType.Person && __Global.__Current.IsCommunityUser(ixBugOther)))
                    {
                        // do nothing incoming email failed.
                    }
                    else
                    {
                        oNotification = new CNotification();
                        oNotification.AddNotificationNoCheck(__Global.__Current.FB_NOTIFICATION_MAILBOX, __Global.__Current.Swap2(__Global.__Current.FB_SMTP_ERROR_MAILBOX, __Global.__Current.GetWholeExceptionString(ex), sHeaders), "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The as casts give null for other exception types, so each branch below tests for
                // null before reading fields.
                oSmtpEx = ex as System.Net.Mail.SmtpException;
                oAuthenticationEx = ex as System.Security.Authentication.AuthenticationException;

                // The server requires STARTTLS, so the error text points the user to site
                // configuration.
                if (oSmtpEx != null && oSmtpEx.StatusCode == System.Net.Mail.SmtpStatusCode.MustIssueStartTlsFirst)
                {
                    sError = __Global.__Current.Swap1(__Global.__Current.FB_SMTP_ERROR_AUTHENTICATION,
                        __Global.__Current.GetWholeExceptionString(ex));
                    sURL = "default.asp?pg=pgSiteConfigure";
                }
                else if (oSmtpEx != null && smtp != null && smtp.EnableSsl
                    && (Strings.LCase(oSmtpEx.Message).Contains("timed out")))
                {
                    // Only when SSL is enabled and the exception message contains "timed out". The
                    // link offers deleting this message from the notifications page.
                    sError = __Global.__Current.Swap2(__Global.__Current.FB_SMTP_ERROR_SSL_TIMEOUT, __Global.__Current.GetWholeExceptionString(ex), sHeaders);
                    sURL = "default.asp?pre=preDeleteMessage&pg=pgNotifications&ixMessage=" + ixMessage;
                }
                else if (!__Global.__Current.IsNothingOrEmpty(__Global.__Current.g_config.sSMTPUser) && __Global.__Current.IsNothingOrEmpty(__Global.__Current.g_config.sSMTPPassword))
                {
                    // An SMTP user is configured but the password is blank, so the user is sent to
                    // site configuration.
                    sError = __Global.__Current.FB_SMTP_PASSWORD_BLANK;
                    sURL = "default.asp?pg=pgSiteConfigure";
                }
                else
                {
                    // Fallback for any other failure. fDemo selects the hosted wording of the same
                    // error.
                    sError = __Global.__Current.Swap2(__Global.__Current.g_config.fDemo ? __Global.__Current.FB_SMTP_ERROR_BADMAIL_HOSTED : __Global.__Current.FB_SMTP_ERROR_BADMAIL,
                        __Global.__Current.GetWholeExceptionString(ex),
                        sHeaders);
                    sURL = "default.asp?pre=preDeleteMessage&pg=pgNotifications&ixMessage=" + ixMessage;
                }
                // Returning here still runs the finally, so the recordset is closed while the row
                // stays queued for a later try.
                result = false;
                return result;

            }
            finally
            {
                // Runs on every exit from the try block. The early EOF return above closed the
                // recordset itself, since it returns before the try.
                __Global.__Current.CloseRS(ref oRS);
            }

            result = true;
            // The non-forced Delete removes the row without writing anything on a linked case.
            Delete(ixMessage);
            return result;
        }

        public void QueueMessage(string sHeaders, string sMessage, MailType nType, int ixOther)
        {
            CCmd oCmd = null;
            RecordSet oRS = null;

            // The query serves only to open an updatable keyset recordset on MailQueue, to which
            // AddNew appends the new row.
            oCmd = __Global.__Current.GetCmd("SELECT * FROM MailQueue WHERE ixMailQueue = 0");
            oRS = oCmd.ExecuteKeyset();

            oRS.AddNew();
            oRS["sHeaders"].Value = sHeaders;
            oRS["sMessage"].Value = sMessage;
            oRS["dt"].Value = Dates.UTCNow();
            // A try count of 0 makes the row eligible for MinMessageInQueue right away.
            oRS["cTries"].Value = 0;
            oRS["nType"].Value = nType;
            oRS["ixOther"].Value = ixOther;
            try
            {
                // Any exception from setting sRecipients is swallowed, so the row is still saved
                // if this assignment fails.
                oRS["sRecipients"].Value = "";
            }
            catch (System.Exception)
            {
            }
            __Global.__Current.UpdateRS(oRS);
            __Global.__Current.CloseRS(ref oRS);
        }

        public void QueueRawMessage(string sMessage, MailType nType, int ixOther)
        {
            // An empty message queues nothing.
            if (Strings.Len(sMessage) == 0)
                return;
            // Splits at the first blank line only. "To: a\r\n\r\nHi\r\n\r\nBye" gives headers "To:
            // a" and body "Hi\r\n\r\nBye". With no blank line, the whole text becomes the headers
            // and the body is empty.
            var aParts = Strings.Split(sMessage, Strings.vbCrLf + Strings.vbCrLf, 2);
            QueueMessage(aParts[0] + Strings.vbCrLf, aParts.Length > 1 ? aParts[1] : "", nType, ixOther);
        }

        public int Count()
        {
            CCmd oCmd = null;
            int nCount = 0;

            nCount = 0;
            // Counts every row, including those that have reached cMaxTries.
            oCmd = __Global.__Current.GetCmd("SELECT count(*) FROM MailQueue");
            nCount = Conversion.CLng(oCmd.ExecuteScalarInt32(0));

            return nCount;
        }

        /// <summary>
        /// Counts the messages that could be sent now.
        /// </summary>
        public int CountMessagesToSend()
        {
            CCmd oCmd = null;
            int nCount = 0;

            oCmd = __Global.__Current.GetCmd("SELECT count(*) FROM MailQueue WHERE cTries < ?", "I");
            oCmd.SetParam(1, cMaxTries);
            nCount = Conversion.CLng(oCmd.ExecuteScalarInt32(0));

            return nCount;
        }

        public void Delete(int ixMessage)
        {
            Delete(ixMessage, null);
        }

        /// <summary>
        /// A null fForced is treated as false. Only a forced delete reads the row first, to note
        /// the removal on a linked case for event or submission mail.
        /// </summary>
        public void Delete(int ixMessage, bool? fForced)
        {
            CCmd oCmd = null;
            RecordSet oRS;
            object nType;
            int ixOther;
            CBug oBug;

            if (!fForced.HasValue)
            {
                fForced = false;
            }
            if (fForced.Value)
            {
                oCmd = __Global.__Current.GetCmd("SELECT nType,ixOther FROM MailQueue WHERE ixMailQueue = ?", "I");
                oCmd.SetParam(1, ixMessage);
                oRS = oCmd.Execute();
                if (!(oRS.EOF))
                {
                    nType = Conversion.CLng(oRS["nType"].Value);
                    ixOther = (int)oRS["ixOther"].Value;
                    oBug = new CBug();
                    if ((MailType)nType == MailType.EmailEvent || (MailType)nType == MailType.BugSubmit)
                    {
                        if (oBug.Load(Conversion.CStr(ixOther)))
                        {
                            oBug.ErrorSending("(outgoing message deleted by site administrator)");
                        }
                    }
                }
                __Global.__Current.CloseRS(ref oRS);
            }
            // The row is deleted whether or not the lookup above found it.
            oCmd = __Global.__Current.GetCmd("DELETE FROM MailQueue where ixMailQueue = ?", "I");
            oCmd.SetParam(1, ixMessage);
            oCmd.ExecuteNonQuery();
        }

        public int FailedAttempt(int ixMessage)
        {
            CCmd oCmd = null;
            int nTries = 0;

            // Two statements: the count is raised, then read back. A fresh row returns 1 on its
            // first failure and 2 on its second, which reaches cMaxTries and stops the row from
            // being picked.
            oCmd = __Global.__Current.GetCmd("UPDATE MailQueue SET cTries = cTries + 1 WHERE ixMailQueue = ?", "I");
            oCmd.SetParam(1, ixMessage);
            oCmd.ExecuteNonQuery();

            oCmd = __Global.__Current.GetCmd("SELECT cTries FROM MailQueue WHERE ixMailQueue = ?", "I");
            oCmd.SetParam(1, ixMessage);
            nTries = oCmd.ExecuteScalarInt32(0);

            return nTries;
        }

        /// <summary>
        /// Resets the number of failures on any stuck messages in the queue to 0.
        /// </summary>
        public static void ResetStuckMessages()
        {
            CCmd oCmd = null;

            // Every row at or above the limit goes back to 0. dt is not changed, so these rows
            // rejoin the queue in their earlier order.
            oCmd = __Global.__Current.GetCmd("UPDATE MailQueue SET cTries = 0 WHERE cTries >= ?", "I");
            oCmd.SetParam(1, cMaxTries);
            oCmd.ExecuteNonQuery();
        }
    }
}
