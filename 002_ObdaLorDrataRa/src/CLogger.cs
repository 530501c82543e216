/*
 * Appends timestamped lines to a shared log file when a message's level is within a threshold read
 * from the registry at construction. Each instance has an id from GetUniqueID(8) and its own
 * timers, so every line shows which logger wrote it and the milliseconds since that logger's
 * creation and since its previous line. Writes from all instances go through one static lock.
 * Every failure is swallowed, and errors writing the file are reported as a notification.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
    internal class CLogger
    {
        public const int LOG_LEVEL_NONE = 0;
        public const int LOG_LEVEL_INFO = 1;
        public const int LOG_LEVEL_WARNING = 5;
        public const int LOG_LEVEL_DEBUG = 10;

        /// <summary>
        /// Highest level that gets logged. It is 0 when the registry value cannot be read.
        /// </summary>
        private int nLogThreshold;
 
        //Timer data
        private double dblTimerStart;
        /// <summary>
        /// Time of the previous Timing call, used to report the delta since the last line.
        /// </summary>
        private double dblTimerForDelta;
        
        //UID for this instance of CLogger
        private string sUID;
  
        /// <summary>
        /// Shared by all instances, so only one thread at a time opens and writes the log file.
        /// </summary>
        private static object oLock;
        
        static CLogger()
        {
            oLock = new object();
        }

        /* public  */
        public CLogger()
        {
            double a = 0;

            nLogThreshold = ReadLogLevel();
            a = Dates.Timer();
            dblTimerStart = a;
            dblTimerForDelta = a;
            sUID = __Global.__Current.GetUniqueID(8);
        }

        /* public */ 
        public void LogIt(string s)
        {
            LogIt(s, null);
        }
        /* public */ 
        public void LogIt(string s, [Optional]int? nLogLevel)
        {
            System.Security.PermissionSet a = null;
            object b = null;
            string c = null;
            System.IO.FileStream d = null;
            System.IO.StreamWriter e = null;
            string f = null;
            string g = null;
            CNotification i = null;

            if((!nLogLevel.HasValue))
            {
                // Messages without a level count as LOG_LEVEL_DEBUG, so they are written only when
                // the threshold is 10 or more.
                nLogLevel = LOG_LEVEL_DEBUG;
            }

            try
            {
                if(Enabled(nLogLevel))
                {
                    try
                    {
                        //the entire LogIt() must occur in a file write privileged block for
                        // this to work rather than do this wrap at the call level
                        a = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
                        a.AddPermission(new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted));
                        // The assertion grants unrestricted file access to the code that follows,
                        // including the file open inside the lock.
                        a.Assert();

                        //log file writing is enclosed in a lock block so that
                        // only one logging call to writing at a time across all threads
                        b = oLock;

                        System.Threading.Monitor.Enter(b);
                        try {
  
                            // The file lives in the parent folder of the current application path.
                            // Opening in Append mode with shared read-write access lets other
                            // readers and writers keep it open.
                            c = __Global.__Current.Server.MapPath("..") + "/dratara_log.txt";
                            d = System.IO.File.Open(c, System.IO.FileMode.Append,
                                                    System.IO.FileAccess.Write,
                                                    System.IO.FileShare.ReadWrite);
                            e = new System.IO.StreamWriter(d);
                            f = Timing();
                            g = string.Format(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat,
                                        "{0}", Dates.UTCNow());
                            // Each line joins the prefix, id, timing, UTC time and message with
                            // colons. Prefix returns an empty string.
                            e.WriteLine(Strings.FormatString("{0}{1}:{2}:{3}:{4}", new object[] { Prefix(),
                                                             sUID, f, g, s }));
                            e.Flush();
                            e.Close();
                            d.Close();
                        } finally {
                            System.Threading.Monitor.Exit(b);
                        }
                    } catch(System.Exception h) {
                        // A failed write is reported as a notification that names the file path.
                        i = new CNotification();
                        i.AddNotification("Logging is enabled but was unable to write the log file " + c,
                                          h.Message, "");
                    }
                }
            } catch(System.Exception) {
                
            }
        }

        /* public */
        public bool Enabled()
        {
            return Enabled(null);
        }

        /* public */
        public bool Enabled([Optional]int? nLogLevel)
        {
            bool a = false;
            
            if((!nLogLevel.HasValue))
            {
                nLogLevel = LOG_LEVEL_DEBUG;
            }
            // Lower numbers are more important. With a threshold of 5, INFO (1) and WARNING (5)
            // are logged but DEBUG (10) is not.
            a = ((nLogLevel.Value <= nLogThreshold));
            
            return a;
        }
        private string Timing()
        {
            double a = 0;
            double b = 0;
            double c = 0;
            string d = null;
            
            a = Dates.Timer();
            // Both differences are in milliseconds. For example, with the logger created at 10.0
            // s, the last line at 12.0 s and now at 12.5 s, the line reads Delta 0500.0000 and
            // Total 2500.0000.
            b = (a - dblTimerStart) * 1000;
            c = (a - dblTimerForDelta) * 1000;
            dblTimerForDelta = a;
            d = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
                        "Delta (ms) {0:0000.0000}: Total (ms) {1:0000.0000}",
                        new object[] { c, b });
            
            return d;
        }

        private int ReadLogLevel()
        {
            string a = null;
            int b = 0;

            try
            {
                // The key is the registry prefix, then the application path with backslashes
                // turned into forward slashes, then a trailing backslash. Any error while reading
                // it gives a threshold of 0.
                a = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."),
                                            "\\", "/") + "\\";
                b = Conversion.CLng(ObdaLor.Utilities.Registry.RegRead(a, "nLogThreshold"));
            }
            catch(System.Exception)
            {
                b = 0;
            }

            return b;
        }

        private static string Prefix()
        {
            string a = null;
            
            a = "";
            
            return a;
        }
    }
}
