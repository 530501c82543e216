#define DATAPERMISSIONS
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Runtime.InteropServices;
#if DATAPERMISSIONS
using System.Security;
using System.Security.Permissions;
#endif
using System.Text.RegularExpressions;

namespace Wasabi.Runtime.ADO
{
  [Global, WasabiAlias("ProgId:AdoDb.Command")]
  public sealed class Command
  {
    Connection connection;
    DbCommand cmd;
#if DATAPERMISSIONS
    PermissionSet dataPermissions;
#endif
    string commandText;

    static Regex paramMarkersAndQuotes = new Regex("('[^']*(''[^']*)*')|(\\?)");

    internal Command(Connection connection, DbCommand cmd)
    {
      this.cmd = cmd;
      this.connection = connection;
    }

    public Command()
    {
    }

    void Assert()
    {
      if (connection == null)
        throw new InvalidOperationException("ActiveConnection must be set before you can access other Command members");

      if (cmd == null)
      {
        cmd = connection.CreateCommand();
      }

      if (connection.transactions.Count > 0)
      {
        cmd.Transaction = connection.transactions.Peek();
      }
    }

#if DATAPERMISSIONS
    void GetDataPermission()
    {
      if (dataPermissions == null)
      {
        dataPermissions = DbConnectionFactory.GetDataPermissions(connection.InnerConnection);
      }
    }
#else
    void GetDataPermission()
    {
    }
#endif

    public Parameter CreateParameter(
      [Optional]string Name,
      [Optional]int? Type,
      [Optional]int? Direction,
      [Optional]int? Size,
      [Optional, AllowDbNull]object Value)
    {
      Assert();
      Parameter p = new Parameter(cmd.CreateParameter());
      if (Name != null)
      {
        p.Name = Name;
      }
      if (Type != null)
      {
        p.Type = Type.Value;
      }
      if (Direction != null)
      {
        p.Direction = Direction.Value;
      }
      if (Size != null)
      {
        p.DefinedSize = Size.Value;
      }
      if (Value != null)
      {
        p.Value = Value;
      }
      return p;
    }

    public RecordSet Execute(
  [Optional]object ignored1, [Optional]object ignored2, [Optional]int? Options)
    {
      GetDataPermission();
#if DATAPERMISSIONS
      if (dataPermissions != null)
      {
        dataPermissions.Assert();
      }
#endif
      Assert();
      cmd.CommandType = GetCommandType(Options);
      CommandBehavior cbhvr = CommandBehavior.SingleResult;

      if (DbConnectionFactory.IsMySql(cmd.Connection) || DbConnectionFactory.IsSqlite(cmd.Connection) || Information.IsRunningOnMono())
      {
        return new RecordSet(this);
      }

      DbDataReader rdr = GetCommand().ExecuteReader(cbhvr);

      return new RecordSet(this, rdr);
    }

    [return: AllowDbNull]
    public object ExecuteScalar([Optional, AllowDbNull]object @default)
    {
      GetDataPermission();
#if DATAPERMISSIONS
      if (dataPermissions != null)
      {
        dataPermissions.Assert();
      }
#endif

      object rs = GetCommand().ExecuteScalar();

      return rs == null || rs is DBNull ? @default : rs;
    }

    public int ExecuteNonQuery()
    {
      GetDataPermission();
#if DATAPERMISSIONS
      if (dataPermissions != null)
      {
        dataPermissions.Assert();
      }
#endif

      return GetCommand().ExecuteNonQuery();
    }

    public void Fill(DataSet ds)
    {
      GetDataPermission();
#if DATAPERMISSIONS
      if (dataPermissions != null)
      {
        dataPermissions.Assert();
      }
#endif

      DbDataAdapter a = DbConnectionFactory.GetDataAdapter(GetCommand());
      a.Fill(ds);
    }

    private System.Data.CommandType GetCommandType(int? Options)
    {
      if ((Options & 4) == 4)
      {
        return System.Data.CommandType.StoredProcedure;
      }
      if ((Options & 2) == 2)
      {
        return System.Data.CommandType.TableDirect;
      }
      if ((Options & 1) == 1)
      {
        return System.Data.CommandType.Text;
      }
      return cmd.CommandType;
    }

    public Connection ActiveConnection
    {
      get
      {
        return connection;
      }
      set
      {
        connection = value;
        if (cmd != null)
        {
          cmd.Connection = value.connection;
        }
      }
    }

    public string CommandText
    {
      get
      {
        return commandText;
      }
      set
      {
        commandText = value;
      }
    }

    public int CommandTimeout
    {
      get
      {
        Assert();
        return cmd.CommandTimeout;
      }
      set
      {
        Assert();
        cmd.CommandTimeout = value;
      }
    }

    public int CommandType
    {
      get
      {
        Assert();
        return (int)cmd.CommandType;
      }
      set
      {
        Assert();
        cmd.CommandType = GetCommandType(value);
      }
    }

    public Parameters Parameters
    {
      get
      {
        Assert();
        return new Parameters(cmd.Parameters);
      }
    }

    public Parameter this[int ix]
    {
      get
      {
        Assert();
        return new Parameter(cmd.Parameters[ix]);
      }
      set
      {
        Assert();
        cmd.Parameters[ix] = value.param;
      }
    }

    internal DbCommand GetCommand()
    {
      Assert();
      if (cmd.CommandType == System.Data.CommandType.Text)
      {
        // There are differences between how command text is interpreted
        // Treatment for ODBC, Access is different than say ExecuteReader,
        // and SqlClient is different than MySQL.
        var fAtParams =
          (connection.IsMySQL && !connection.IsOdbcConnection && !connection.IsSqlite)
          || connection.IsSqlClient;
        int i = 0;
        cmd.CommandText = paramMarkersAndQuotes.Replace(commandText, delegate (System.Text.RegularExpressions.Match m)
        {
            // Leave quoted strings alone
            if (m.Value[0] == '\'')
            {
                return m.Value;
            }
            return fAtParams ? "@" + Parameters[i++].Name : "?";
        });
      }
      else
      {
        cmd.CommandText = commandText;
      }
      return cmd;
    }
  }
  [Global, WasabiAlias("ProgId:ADODB.Connection")]
  public sealed class Connection : IDisposable
  {
    // Beware, this directly exposes the object implementation, so it may go away.
    internal DbConnection connection;
    internal System.Collections.Generic.Stack<DbTransaction> transactions = new System.Collections.Generic.Stack<DbTransaction>();
    // cache properties to configure the next Command
    IsolationLevel isolation = System.Data.IsolationLevel.ReadCommitted;
    WasabiDictionary<string> properties;
    int transactionAttributes = 0;
    int commandTimeout = 30;


    public void Open([Optional]string ConnectionString)
    {
      if (ConnectionString != null)
      {
        this.ConnectionString = ConnectionString;
      }
      connection.Open();
    }

    public void Close()
    {
      if (connection != null)
        connection.Close();
    }

    public RecordSet Execute(string CommandText)
    {
      Command cmd = new Command(this, connection.CreateCommand());
      cmd.CommandText= CommandText;
      cmd.CommandTimeout = commandTimeout;
      RecordSet rs = null;
      Util.RerunIfDeadlock(delegate
      {
          rs = cmd.Execute(null, null, null);
      });
      return rs;
    }

    public void ExecuteNonQuery(String CommandText)
    {
      Command cmd = new Command(this, connection.CreateCommand());
      cmd.CommandText = CommandText;
      cmd.CommandTimeout = commandTimeout;
      Util.RerunIfDeadlock(delegate
      {
          cmd.ExecuteNonQuery();
      });
    }

    public object ExecuteScalar(string CommandText, [Optional] object @default)
    {
      Command cmd = new Command(this, connection.CreateCommand());
      cmd.CommandText = CommandText;
      object oReturnMe = null;
      Util.RerunIfDeadlock(delegate
      {
        oReturnMe = cmd.ExecuteScalar(@default);
      });
      return oReturnMe;
    }

    public int BeginTrans()
    {
      transactions.Push(
      connection.BeginTransaction(isolation)
        );
      return transactions.Count;
    }

    public void CommitTrans()
    {
      transactions.Pop().Commit();
      if ((transactionAttributes & XactAttribEnum.adXactCommitRetaining) != 0)
      {
        BeginTrans();
      }
    }

    public void RollbackTrans()
    {
      transactions.Pop().Rollback();
      if ((transactionAttributes & XactAttribEnum.adXactAbortRetaining) != 0)
      {
        BeginTrans();
      }
    }

    public int Attributes
    {
      get
      {
        return transactionAttributes;
      }
      set
      {
        if (value != 0 && transactions.Count != 0)
        {
          throw new InvalidOperationException("Cannot retain transactions before calling BeginTrans()");
        }
        transactionAttributes = value;
      }
    }

    public string ConnectionString
    {
      get
      {
        return connection == null ? "" : connection.ConnectionString;
      }
      set
      {
        connection = DbConnectionFactory.GetConnection(value);
      }
    }

    public int ConnectionTimeout
    {
      get
      {
        return connection.ConnectionTimeout;
      }
    }

    public int CommandTimeout
    {
      get
      {
        return commandTimeout;
      }
      set
      {
        commandTimeout = value;
      }
    }

    public string DefaultDatabase
    {
      get
      {
        // Best we can do with ADO.NET
        return connection.Database;
      }
    }

    public int IsolationLevel
    {
      get
      {
        return (int)isolation;
      }
      set
      {
        isolation = (IsolationLevel)value;
      }
    }

    public void ClearPool()
    {
      SqlConnection sqlConnection = connection as SqlConnection;
      if (sqlConnection != null)
      {
        SqlConnection.ClearPool(sqlConnection);
        return;
      }

      throw new InvalidOperationException(
      string.Format(
          "This operation is only valid for the 'SqlClient' provider. The current provider is '{0}'.",
          this.Provider));
    }

    public void ClearAllPools()
    {
      if (this.IsSqlClient)
      {
        SqlConnection.ClearAllPools();
        return;
      }

      throw new InvalidOperationException(
      string.Format(
          "This operation is only valid for the 'SqlClient' provider. The current provider is '{0}'.",
          this.Provider));
    }

    public string Provider
    {
      get
      {
        SqlConnection sqlConnection = connection as SqlConnection;
        if (sqlConnection != null)
        {
          return "SqlClient";
        }

        OleDbConnection oledbConnection = connection as OleDbConnection;
        if (oledbConnection != null)
        {
          return oledbConnection.Provider;
        }

        var odbc = connection as System.Data.Odbc.OdbcConnection;
        if (odbc != null)
        {
          return odbc.Driver;
        }
        if (connection != null)
        {
          var cType = connection.GetType();
          if (cType.FullName == "MySql.Data.MySqlClient.MySqlConnection")
          {
            return "MySql";
          }
          if (cType.FullName.ToLowerInvariant().Contains("sqlite"))
          {
            return "Sqlite";
          }
          return cType.FullName;
        }
        return "MSDASQL";
      }
    }

    public bool IsOleDBConnection
    {
      get
      {
        return connection as OleDbConnection != null;
      }
    }

    public bool IsOdbcConnection
    {
      get
      {
        return connection as System.Data.Odbc.OdbcConnection != null;
      }
    }

    public string CurrentCatalog
    {
      get
      {
        return connection.Database;
      }
    }

    public bool IsSqlClient
    {
      get
      {
        return this.Provider == "SqlClient";
      }
    }

    public bool IsMySQL
    {
      get
      {
        return Provider.ToLower().Contains("mysql")
          || Provider.ToLower().Contains("myodbc")
          || Provider.ToLower().Contains("sqlite");
      }
    }

    public bool IsAccess
    {
      get
      {
        return Provider.ToLower().Contains("microsoft.jet") || IsMSDASQL;
      }
    }

    public bool IsMSDASQL
    {
      get
      {
        return Provider.ToLower().StartsWith("odbcjt");
      }
    }

    public bool IsSqlite
    {
      get
      {
        return Provider.ToLower().Contains("sqlite");
      }
    }

    public bool IsMSSQL
    {
      get
      {
        return !this.IsAccess && !this.IsMySQL && !this.IsSqlite;
      }
    }

    public int State
    {
      get
      {
        return connection == null ? ObjectStateEnum.adStateClosed : (int)connection.State;
      }
    }

    ~Connection()
    {
    }

    public void Dispose()
    {
      if (connection != null && DbConnectionFactory.ShouldDispose(connection))
      {
        connection.Dispose();
      }
      GC.SuppressFinalize(this);
    }

    internal Command CreateCommand(string p)
    {
      return new Command(this, connection.CreateCommand()) { CommandText = p };
    }

    internal DbCommand CreateCommand()
    {
      var cmd = connection.CreateCommand();
      cmd.CommandTimeout = commandTimeout;
      return cmd;
    }

    /// <summary>
    /// Gets or sets the underlying connection.
    /// </summary>
    public DbConnection InnerConnection
    {
        get
        {
            return connection;
        }
        set
        {
            connection = value;
        }
    }
  }

}
