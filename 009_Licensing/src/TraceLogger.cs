/// <summary>
/// Writes levelled trace messages to a text file in the temp folder and falls back to the system
/// event log when that write fails. The static constructor loads the threshold logLevel once: from
/// a file under the web application on Unix, or from a registry value elsewhere. LoadLogLevel can
/// be called again to reload it. Messages with a level above the threshold are dropped. Levels 1
/// and 5 get their own prefix and event entry type. WriteEventLog uses the shared lastEventMessage
/// to skip a message identical to the last one it sent. Log swallows its exceptions, so callers are
/// not interrupted by logging failures.
/// </summary>
internal static class TraceLogger
{
    /// <summary>
    /// Threshold that a message's level must not exceed. It stays 0 if loading fails, so only
    /// levels at or below 0 pass.
    /// </summary>
    private static int logLevel;
    /// <summary>
    /// Text last passed to the event log, kept across calls to suppress immediate repeats.
    /// </summary>
    private static string lastEventMessage;
    /// <summary>
    /// Capture group 1 of this pattern supplies the numeric level from a config line.
    /// </summary>
    private static System.Text.RegularExpressions.Regex logLevelPattern;

    static TraceLogger()
    {
        logLevel = 0;
        lastEventMessage = StringDecoder.Decode("");
        logLevelPattern = new System.Text.RegularExpressions.Regex(StringDecoder.Decode("ᓅᓜᒓᒵᓘᓐᓐᓒᓗᓐᓅᓜᒓᒣᓅᓜᒓᒑᓅᓍᒔᒒ"));
        // Runs after the pattern is built, because LoadLogLevelFromFile depends on it.
        LoadLogLevel();
    }

    /// <summary>
    /// If anything here throws, the exception is swallowed and logLevel keeps its previous value.
    /// </summary>
    public static void LoadLogLevel()
    {
        try
        {
            if (Wasabi.Runtime.Information.IsRunningUnix())
            {
                LoadLogLevelFromFile();
            }
            else
            {
                LoadLogLevelFromRegistry();
            }
        }
        catch
        {
        }
    }

    private static void LoadLogLevelFromFile()
    {
        // Resolves the path relative to the web application through the current request context.
        string path = Wasabi.Runtime.Web.Context.Current.Server.MapPath(StringDecoder.Decode("ᒗᒗᒘᒪᓌᓌᓎᓜᓜᓘᓛᓒᓎᓜᒘᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒗᓍᓊᓝᓊ"));
        if (!System.IO.File.Exists(path))
        {
            return;
        }
        // FileShare.ReadWrite lets the file be read while another process has it open for writing.
        System.IO.FileStream stream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
        if(stream != null && stream.CanRead)
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            string line = reader.ReadLine();
            while (line != null)
            {
                // Only the first matching line counts. For example, a group 1 of "3" sets logLevel
                // to 3 and stops reading.
                if (logLevelPattern.IsMatch(line))
                {
                    logLevel = System.Convert.ToInt32(logLevelPattern.Match(line).Groups[1].Value);
                    break;
                }
                line = reader.ReadLine();
            }
            reader.Close();
        }
        stream.Close();
    }

    private static void LoadLogLevelFromRegistry()
    {
        // CreateSubKey opens the key or creates it if it is missing, which needs write access to
        // LocalMachine. A failure lands in LoadLogLevel's catch.
        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringDecoder.Decode("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒯᓘᓐᒉᒬᓛᓎᓎᓔᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒯᓘᓐᒫᓞᓐᓣ"));
        if (key != null)
        {
            // Passing logLevel as the default keeps the current level when the value is absent.
            logLevel = System.Convert.ToInt32(key.GetValue(StringDecoder.Decode("ᒵᓘᓐᓐᓒᓗᓐ"), logLevel));
        }
    }

    public static void Log(int level, string message)
    {
        Log(level, new[]{message});
    }

    /// <summary>
    /// Asserting the environment permission stops callers that lack it from blocking the temp-path
    /// and event-log calls.
    /// </summary>
    [System.Security.Permissions.EnvironmentPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted=true)]
    public static void Log(int level, string[] messages)
    {
        try
        {
            // With logLevel 3, levels 1 and 3 are written and level 5 is dropped.
            if (level <= logLevel)
            {
                // GetTempPath ends with a directory separator, so the file name is appended
                // directly.
                string logPath = System.IO.Path.GetTempPath() + StringDecoder.Decode("ᒯᓘᓐᒾᓝᓒᓕᒗᓝᓡᓝ");
                System.IO.StreamWriter writer = null;
                try
                {
                    string prefix = StringDecoder.Decode("");
                    switch (level)
                    {
                        case 1:
                        {
                            prefix = StringDecoder.Decode("ᒑᒮᒻᒻᒸᒻᒒᒉ");
                            break;
                        }
                        case 5:
                        {
                            prefix = StringDecoder.Decode("ᒑᓀᒪᒻᒷᒲᒷᒰᒒᒉ");
                            break;
                        }
                        default:
                        {
                            prefix = StringDecoder.Decode("");
                            break;
                        }
                    }
                    // AppendText creates the file if it is missing and otherwise appends to it.
                    writer = System.IO.File.AppendText(logPath);
                    foreach (string message in messages)
                    {
                        // Each message becomes its own line, built from the current time, the
                        // prefix and the message.
                        string line = string.Format(StringDecoder.Decode("ᓤᒙᒣᒰᓦᒣᒉᓤᒚᓦᓤᒛᓦ"), System.DateTime.Now, prefix, message);
                        writer.WriteLine(line);
                    }
                    // After a successful write, a level-10 event naming the log path is sent.
                    // Because repeats are skipped, it appears again only after some other event
                    // text has been written.
                    WriteEventLog(10, string.Format(StringDecoder.Decode("ᒯᓘᓐᒾᓝᓒᓕᒉᓕᓘᓐᓐᓒᓗᓐᒉᓝᓘᒉᓤᒙᓦᒗ"), logPath));
                }
                catch
                {
                    // If the file cannot be opened or written, every message is joined with a
                    // trailing separator and sent to the event log at the original level.
                    string combined = StringDecoder.Decode("");
                    foreach (string message in messages)
                    {
                        combined += message + StringDecoder.Decode("ᑳ");
                    }
                    WriteEventLog(level, combined);
                }
                finally
                {
                    // Closing in finally releases the file even when writing fails partway.
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
            }
        }
        catch
        {
        }
    }

    private static void WriteEventLog(int level, string message)
    {
        // The repeat check compares only the text, so the same text sent at a different level is
        // also skipped.
        if (lastEventMessage != message)
        {
            // This is set before the write attempt, so text whose write failed is still treated as
            // sent and is not retried.
            lastEventMessage = message;
            string source = StringDecoder.Decode("ᒯᓘᓐᒫᓞᓐᓣ");
            string logName = StringDecoder.Decode("ᒪᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗ");
            try
            {
                // Creating a source needs rights the process may lack. A SecurityException is
                // ignored, and other exceptions propagate to the caller's catch.
                if (!System.Diagnostics.EventLog.SourceExists(source))
                {
                    System.Diagnostics.EventLog.CreateEventSource(source, logName);
                }
                System.Diagnostics.EventLogEntryType entryType;
                // Level 1 maps to Error and level 5 to Warning. Everything else, including the 10
                // used for the path notice, becomes Information.
                switch (level)
                {
                    case 1:
                    {
                        entryType = System.Diagnostics.EventLogEntryType.Error;
                        break;
                    }
                    case 5:
                    {
                        entryType = System.Diagnostics.EventLogEntryType.Warning;
                        break;
                    }
                    default:
                    {
                        entryType = System.Diagnostics.EventLogEntryType.Information;
                        break;
                    }
                }
                System.Diagnostics.EventLog.WriteEntry(source, message, entryType);
            }
            catch (System.Security.SecurityException)
            {
            }
        }
    }
}
