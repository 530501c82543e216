using System;
using System.Diagnostics;
using System.Security.Permissions;

namespace ObdaLor.DrataRa {
  /// <summary>
  /// Writes error entries to the Windows Application event log under a named source.
  /// </summary>
  class DrataRaEventLog {
    DrataRaEventLog() { }

    static void WriteError(string sSource, string sMessage, EventLogCode nEventCode) {
      EventLogPermission perm;
      perm = new EventLogPermission(PermissionState.Unrestricted);
      // The assert allows the source check and creation to run even when calling code lacks
      // event-log permission.
      perm.Assert();

      // When the source is new the first write to the log must be done at the level of elevated privelege provided
      // by the assertion immediately above before calling CreateEventLog.
      if (!EventLog.SourceExists(sSource)) {
        // The new source is registered under the Application log. This needs elevated rights, and
        // any failure propagates to the caller.
        EventLog.CreateEventSource(sSource, "Application");
      }
      EventLog.WriteEntry(sSource, sMessage, EventLogEntryType.Error, Wasabi.Runtime.Conversion.CLng(nEventCode));
    }

    /// <summary>
    /// A null code is logged as Unknown, and the source is always "DrataRa".
    /// </summary>
    internal static void WriteError(string sMessage, EventLogCode? nEventCode = EventLogCode.Unknown) {
      WriteError("DrataRa", sMessage, nEventCode ?? EventLogCode.Unknown);
    }

    static bool TryWriteError(string sSource, string sMessage, EventLogCode nEventCode) {
      bool returnFunc = false;
      try {
        WriteError(sSource, sMessage, nEventCode);
        returnFunc = true;
      } catch (System.Exception) {
        returnFunc = false;
      }
      return returnFunc;
    }

    internal static bool TryWriteError(string sMessage, EventLogCode? nEventCode = EventLogCode.Unknown) {
      return TryWriteError("DrataRa", sMessage, nEventCode ?? EventLogCode.Unknown);
    }
  }
}
