/*
 * Keeps one plugin's key/value pairs, stored as rows of the PluginKeyValue table keyed by ixPlugin
 * and sKey. An instance loads all of its plugin's rows into a dictionary the first time it is read
 * or written, and edits change only that dictionary. Commit writes every cached pair back while
 * holding a named per-plugin lock, then drops the cache so the next access reloads from the
 * database. The static helpers read, insert or update a single row directly, and
 * CommitPluginKeyValue chooses between insert and update.
 */
using System;
using Wasabi.Runtime.ADO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Plugins
{
  public class CPluginKeyValueTable : CMarshalByRefObject
  {
    
    private int ixPlugin;
    
    private WasabiDictionary<string> dictKeyValue;
    
    /// <summary>
    /// Filled with the same values as dictKeyValue by Load and cleared with it by Commit.
    /// </summary>
    private WasabiDictionary<string> dictKeyValueOrig;
    
    /// <summary>
    /// Prefix of the lock name; PluginLock appends "_" and the plugin id.
    /// </summary>
    private static string PLUGIN_KEY_VALUE_LOCK;
    
    static CPluginKeyValueTable()
    {
      CPluginKeyValueTable.PLUGIN_KEY_VALUE_LOCK = "PluginKeyValue";
    }
    
    /// <summary>
    /// Nothing is read here; the table is queried only on first use through Keys, GetValue or
    /// SetValue.
    /// </summary>
    internal CPluginKeyValueTable(int ixPlugin)
    {
      this.ixPlugin = ixPlugin;
      this.dictKeyValue = null;
      this.dictKeyValueOrig = null;
    }
    
    public string[] Keys
    {
      get
      {
        string[] Return = null;
        if ((object) this.dictKeyValue == null)
        {
          this.Load();
        }
        Return = this.dictKeyValue.Keys();
        return Return;
      }
    }
    
    public string GetValue(string sKey)
    {
      string Return = null;
      if ((object) this.dictKeyValue == null)
      {
        this.Load();
      }
      Return = this.dictKeyValue[sKey];
      return Return;
    }
    
    /// <summary>
    /// Goes through Keys, so a first call loads the table, and then compares each key by exact,
    /// case-sensitive string equality.
    /// </summary>
    public bool ContainsKey(string sKey)
    {
      string sTestKey = null;
			bool Return = false;
      Return = false;
      foreach (string sEachTestKey in this.Keys)
      {
        sTestKey = sEachTestKey;
        if (sKey == sTestKey)
        {
          Return = true;
          break;
        }
      }
      return Return;
    }
    
    public void SetValue(string sKey, string sValue)
    {
      if ((object) this.dictKeyValue == null)
      {
        this.Load();
      }
      this.dictKeyValue[sKey] = sValue;
    }
    
    /// <summary>
    /// Builds fresh dictionaries each time, so any uncommitted edits in the cache are replaced by
    /// what is in the database.
    /// </summary>
    private void Load()
    {
      CCmd oCmd = null;
      RecordSet rs = null;
      this.dictKeyValue = new WasabiDictionary<string>();
      this.dictKeyValueOrig = new WasabiDictionary<string>();
      oCmd = __Global.__Current.GetCmd("SELECT sKey, sValue FROM PluginKeyValue WHERE ixPlugin = ?", "I");
      oCmd.SetParam(1, this.ixPlugin);
      rs = oCmd.Execute(null);
      while (!rs.EOF)
      {
        // A database NULL in sValue passes through NullToNothing before CStr, so it is not read as
        // a field value.
        this.dictKeyValue[Conversion.CStr(rs["sKey"].Value)] = Conversion.CStr(__Global.__Current.NullToNothing(rs["sValue"]));
        this.dictKeyValueOrig[Conversion.CStr(rs["sKey"].Value)] = Conversion.CStr(__Global.__Current.NullToNothing(rs["sValue"]));
        rs.MoveNext();
      }
      __Global.__Current.CloseRS(ref rs);
    }
    
    /// <summary>
    /// If nothing was ever loaded or set, this returns at once without touching the database or the
    /// lock.
    /// </summary>
    public void Commit()
    {
      string sKey = null;
      string lockKey = null;
      if ((object) this.dictKeyValue == null)
      {
        return;
      }
      // The lock is requested as valid for 120 seconds, longer than the 20-second default, because
      // one lock covers the writes of every key.
      lockKey = CPluginKeyValueTable.AcquirePluginLock(this.ixPlugin, 120);
      try
      {
        foreach (string sEachKey in this.dictKeyValue.Keys())
        {
          sKey = sEachKey;
          // Passes false for fLockInsert because this method already holds the lock for the same
          // plugin. Every cached key is written, whether or not it was changed, and no row is ever
          // deleted.
          CPluginKeyValueTable.CommitPluginKeyValue(this.ixPlugin, sKey, this.dictKeyValue[sKey], false);
        }
      }
      finally
      {
        CPluginKeyValueTable.ReleasePluginLock(this.ixPlugin, lockKey);
      }
      // The cache is cleared only after all writes succeed; if a write throws, the lock is still
      // released but the cache is kept.
      this.dictKeyValue = null;
      this.dictKeyValueOrig = null;
    }
    
    /// <summary>
    /// Returns null when no row matches, so a missing key and a stored NULL give the same result.
    /// </summary>
    internal static string GetPluginKeyValue(int ixPlugin, string sKey)
    {
      CSelectQuery query = null;
      RecordSet rs = null;
      string sValue = null;
      string Return = null;
      query = CPluginKeyValueTable.SelectPluginKeyValue(ixPlugin, sKey);
      rs = query.GetCommand().Execute(null);
      sValue = null;
      if (!rs.EOF)
      {
        sValue = Conversion.CStr(__Global.__Current.NullToNothing(rs["sValue"]));
      }
      __Global.__Current.CloseRS(ref rs);
      Return = sValue;
      return Return;
    }
    
    /// <summary>
    /// Does an insert or an update: it inserts when no row exists for the plugin and key, and
    /// updates otherwise.
    /// </summary>
    internal static void CommitPluginKeyValue(int ixPlugin, string sKey, string sValue, bool? fLockInsert = null)
    {
      bool fInserted = false;
      CSelectQuery query = null;
      fLockInsert = fLockInsert.HasValue ? fLockInsert : true;
      query = CPluginKeyValueTable.SelectPluginKeyValue(ixPlugin, sKey);
      if (query.Count() == 0)
      {
        // With locking off, the caller is expected to guard against a concurrent insert of the
        // same key.
        if (!fLockInsert.Value)
        {
          CPluginKeyValueTable.InsertPluginKeyValue(ixPlugin, sKey, sValue);
          fInserted = true;
        }
        else
        {
          string lockKey = null;
          lockKey = CPluginKeyValueTable.AcquirePluginLock(ixPlugin);
          try
          {
            // The count is checked again under the lock. If another writer inserted the row in the
            // meantime, fInserted stays false and the code below updates that row instead.
            if (query.Count() == 0)
            {
              CPluginKeyValueTable.InsertPluginKeyValue(ixPlugin, sKey, sValue);
              fInserted = true;
            }
          }
          finally
          {
            CPluginKeyValueTable.ReleasePluginLock(ixPlugin, lockKey);
          }
        }
      }
      if (!fInserted)
      {
        CPluginKeyValueTable.UpdatePluginKeyValue(ixPlugin, sKey, sValue);
      }
    }
    
    internal static void InsertPluginKeyValue(int ixPlugin, string sKey, string sValue)
    {
      CInsertQuery query = null;
      query = new CInsertQuery("PluginKeyValue");
      query.InsertInt("ixPlugin", ixPlugin);
      query.InsertString("sKey", sKey);
      query.InsertString("sValue", sValue);
      query.Execute();
    }
    
    internal static void UpdatePluginKeyValue(int ixPlugin, string sKey, string sValue)
    {
      CUpdateQuery query = null;
      query = new CUpdateQuery("PluginKeyValue");
      query.UpdateString("sValue", sValue);
      CPluginKeyValueTable.PluginKeyValueAddWhere(query, ixPlugin, sKey);
      query.Execute();
    }
    
    /// <summary>
    /// Used both to read a value and to test whether a row exists, through Count in
    /// CommitPluginKeyValue.
    /// </summary>
    internal static CSelectQuery SelectPluginKeyValue(int ixPlugin, string sKey)
    {
      CSelectQuery query = null;
      CSelectQuery Return = null;
      query = new CSelectQuery("PluginKeyValue");
      query.AddSelect("ixPlugin");
      query.AddSelect("sKey");
      query.AddSelect("sValue");
      CPluginKeyValueTable.PluginKeyValueAddWhere(query, ixPlugin, sKey);
      Return = query;
      return Return;
    }
    
    private static void PluginKeyValueAddWhere(CWhereQuery query, int ixPlugin, string sKey)
    {
      query.AddWhere("ixPlugin = @ixPlugin");
      query.AddWhere("sKey = @sKey");
      query.SetParamInt("ixPlugin", ixPlugin);
      query.SetParamString("sKey", sKey);
    }
    
    /// <summary>
    /// For ixPlugin 7 this gives "PluginKeyValue_7"; every instance and static helper for that
    /// plugin contends for the same name.
    /// </summary>
    private static string PluginLock(int ixPlugin)
    {
      return CPluginKeyValueTable.PLUGIN_KEY_VALUE_LOCK + "_" + ixPlugin;
    }
    
    private static string AcquirePluginLock(int ixPlugin, int? cSecondsValid = null)
    {
      bool fNewLock = false;
      string Return = null;
			string sKey = null;
      cSecondsValid = cSecondsValid.HasValue ? cSecondsValid : 20;
      fNewLock = false;
      // The last argument is three times the validity, so with the 20-second default the call
      // receives 20 and 60, and from Commit it receives 120 and 360.
      sKey = CLock.GetLockOrSpin(CPluginKeyValueTable.PluginLock(ixPlugin), cSecondsValid.Value, ref fNewLock, 3 * cSecondsValid.Value);
      // If spinning returns no key, GetLock is called once more with its final flag set to true.
      // Whatever key results is returned and must be handed back to ReleasePluginLock.
      if (__Global.__Current.IsNothingOrEmpty(sKey))
      {
        sKey = CLock.GetLock(CPluginKeyValueTable.PluginLock(ixPlugin), cSecondsValid.Value, ref fNewLock, true);
      }
      Return = sKey;
      return Return;
    }
    
    private static void ReleasePluginLock(int ixPlugin, string sKey)
    {
      CLock.ReleaseLock(CPluginKeyValueTable.PluginLock(ixPlugin), sKey);
    }
  }

}
