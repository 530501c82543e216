using System;
using System.Data.OleDb;
#if DATAPERMISSIONS
using System.Data.Common;
#endif
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;

namespace Wasabi.Runtime.ADOXWrapper
{
  [WasabiAlias("ProgId:AdoX.Catalog")]    
  [Global]    
  public sealed class Catalog
  {
    private ADOX.Catalog inner;
    private ADODB.Connection connection;
    private Wasabi.Runtime.ADO.Connection connectionWasabi;

    public Catalog()
    {
      inner = new ADOX.CatalogClass();
    }

    public ADO.Connection ActiveConnection {
      get{
        return connectionWasabi;
      }
      set{
        connectionWasabi = value;
        connection = new ADODB.ConnectionClass();
        connection.Open(connectionWasabi.ConnectionString, "", "", 0);
        inner.ActiveConnection = connection;
      }
    }
    
    public void Close()
    {
      if (inner.ActiveConnection != null)
      {
        connection = (ADODB.Connection)inner.ActiveConnection;
        connection.Close();
        inner.ActiveConnection = null;
        connection = null;
      }
      if ( connectionWasabi != null)
      {
        connectionWasabi = null;
      }
    }

    public void Create(String sConnectionString) {
      inner.Create(sConnectionString);
    }
    
    public Table Tables(String sName) {
      return new Table(inner.Tables[sName]);
    }

  }

  [WasabiAlias("ProgId:AdoX.Column")]    
  [Global]    
  public sealed class Column
  {
    private ADOX.Column inner;

    internal Column(ADOX.Column inner)
    {
      this.inner = inner;
    }
    
    public Column()
    {
      inner = new ADOX.ColumnClass();
    }

    public string Name {
      get {
        return inner.Name;
      }
    }
    
    public int Attributes {
      get {
        return (int)inner.Attributes;
      }
      set {
        inner.Attributes = (ADOX.ColumnAttributesEnum)value;
      }
    }

    public int NumericScale {
      get {
        return inner.NumericScale;
      }
      set {
        inner.NumericScale = (byte)value;
      }
    }
    public int DefinedSize {
      get {
        return inner.DefinedSize;
      }
      set {
        inner.DefinedSize = value;
      }
    }

    public int Precision {
      get {
        return inner.Precision;
      }
      set {
        inner.Precision = value;
      }
    }
    
    public int Type {
      get {
        return (int)inner.Type;
      }
      set {
        inner.Type = (ADOX.DataTypeEnum)value;
      }
    }
    
    public Wasabi.Runtime.ADOXWrapper.Properties Properties {
      get {
        return new Wasabi.Runtime.ADOXWrapper.Properties(inner.Properties);
      }
    }
    
  }

  [WasabiAlias("ProgId:AdoX.Columns")]    
  [Global]    
  public sealed class Columns
  {
    private ADOX.Columns inner;

    internal Columns(ADOX.Columns inner)
    {
      this.inner = inner;
    }
    
    public Column this[object key] {
      get {
        return new Column(inner[key]);
      }
    }

    public int Count {
      get {
        return inner.Count;
      }
    }
  }

  [WasabiAlias("ProgId:AdoX.Property")]    
  [Global]    
  public sealed class Property
  {
    private ADOX.Property inner;

    internal Property(ADOX.Property inner)
    {
      this.inner = inner;
    }

    public string Name {
      get {
        return inner.Name;
      }
    }
    public object Value {
      get {
        return inner.Value;
      }
      set {
        inner.Value = value;
      }
    }
  }

  [WasabiAlias("ProgId:AdoX.Properties")]    
  [Global]    
  public sealed class Properties
  {
    private ADOX.Properties inner;

    internal Properties(ADOX.Properties inner)
    {
      this.inner = inner;
    }
    
    public Property this[object key] {
      get {
        return new Property(inner[key]);
      }
    }

    public int Count {
      get {
        return inner.Count;
      }
    }
  }

  [WasabiAlias("ProgId:AdoX.Indexes")]
  [Global]    
  public sealed class Indexes
  {
    private ADOX.Indexes inner;

    internal Indexes(ADOX.Indexes inner)
    {
      this.inner = inner;
    }
    
    public Index this[object key] {
      get {
        return new Index(inner[key]);
      }
    }

    public int Count {
      get {
        return inner.Count;
      }
    }
  }
  
  [WasabiAlias("ProgId:AdoX.Index")]
  [Global]    
  public sealed class Index
  {
    private ADOX.Index inner;

    internal Index(ADOX.Index inner)
    {
      this.inner = inner;
    }
    
    public Index()
    {
      inner = new ADOX.IndexClass();
    }
    
    public string Name {
      get {
        return inner.Name;
      }
      set {
        inner.Name = value;
      }
    }

    public bool Clustered {
      get {
        return inner.Clustered;
      }
      set {
        inner.Clustered = value;
      }
    }
    public bool Unique {
      get {
        return inner.Unique;
      }
      set {
        inner.Unique = value;
      }
    }

    public int IndexNulls {
      get {
        return (int)inner.IndexNulls;
      }
      set {
        inner.IndexNulls = (ADOX.AllowNullsEnum)value;
      }
    }

    public bool PrimaryKey {
      get {
        return inner.PrimaryKey;
      }
      set {
        inner.PrimaryKey = value;
      }
    }

    public Wasabi.Runtime.ADOXWrapper.Columns Columns {
      get {
        return new Wasabi.Runtime.ADOXWrapper.Columns(inner.Columns);
      }
    }

    public Wasabi.Runtime.ADOXWrapper.Properties Properties {
      get {
        return new Wasabi.Runtime.ADOXWrapper.Properties(inner.Properties);
      }
    }
  }

  [WasabiAlias("ProgId:AdoX.Table")]
  [Global]    
  public sealed class Table
  {
    private ADOX.Table inner;

    internal Table(ADOX.Table inner)
    {
      this.inner = inner;
    }
    
    public Table()
    {
      inner = new ADOX.TableClass();
    }
    
    public string Name {
      get {
        return inner.Name;
      }
    }

    public Wasabi.Runtime.ADOXWrapper.Indexes Indexes {
      get {
        return new Wasabi.Runtime.ADOXWrapper.Indexes(inner.Indexes);
      }
    }

    public Wasabi.Runtime.ADOXWrapper.Columns Columns {
      get {
        return new Wasabi.Runtime.ADOXWrapper.Columns(inner.Columns);
      }
    }
  }
}
