// Stand-in for the ADOX COM library (ADO Extensions for DDL and Security), used by
// Wasabi.Runtime.ADOXWrapper to create Microsoft Access (Jet) databases and read their tables.
// Jet does not exist on this platform: creating or opening a catalog says so. Tables, columns,
// indexes and properties are plain holders of what is set on them. Declared inside
// Wasabi.Runtime.ADOXWrapper, where Catalog.cs names it, so no global ADOX namespace leaves the runtime.
using System;
using System.Collections.Generic;

namespace Wasabi.Runtime.ADOXWrapper.ADOX
{
	internal enum ColumnAttributesEnum { adColFixed = 1, adColNullable = 2 }
	internal enum DataTypeEnum { adEmpty = 0 }
	internal enum AllowNullsEnum { adIndexNullsAllow = 0, adIndexNullsDisallow = 1, adIndexNullsIgnore = 2, adIndexNullsIgnoreAny = 4 }

	internal class Catalog
	{
		public object ActiveConnection;

		public void Create(string ConnectString)
		{
			throw new PlatformNotSupportedException("ADOX (Microsoft Jet) catalogs cannot be created on this platform: " + ConnectString);
		}

		public Collection<Table> Tables
		{
			get { return new Collection<Table>(); }
		}
	}

	internal class CatalogClass : Catalog
	{
	}

	/// <summary>
	/// Items by position or by Name, as ADOX's collections give them.
	/// </summary>
	internal class Collection<T>
	{
		internal List<T> list = new List<T>();

		public T this[object key]
		{
			get
			{
				if (!(key is string))
					return list[Convert.ToInt32(key)];
				foreach (T item in list)
				{
					if (string.Equals((string)item.GetType().GetProperty("Name").GetValue(item, null), (string)key, StringComparison.OrdinalIgnoreCase))
						return item;
				}
				throw new IndexOutOfRangeException("Item cannot be found in the collection: " + key);
			}
		}

		public int Count
		{
			get { return list.Count; }
		}
	}

	internal class Columns : Collection<Column> { }
	internal class Indexes : Collection<Index> { }
	internal class Properties : Collection<Property> { }

	internal class Property
	{
		public string Name { get; set; }
		public object Value { get; set; }
	}

	internal class Column
	{
		public string Name { get; set; }
		public ColumnAttributesEnum Attributes { get; set; }
		public byte NumericScale { get; set; }
		public int DefinedSize { get; set; }
		public int Precision { get; set; }
		public DataTypeEnum Type { get; set; }
		public Properties Properties = new Properties();
	}

	internal class ColumnClass : Column { }

	internal class Index
	{
		public string Name { get; set; }
		public bool Clustered { get; set; }
		public bool Unique { get; set; }
		public AllowNullsEnum IndexNulls { get; set; }
		public bool PrimaryKey { get; set; }
		public Columns Columns = new Columns();
		public Properties Properties = new Properties();
	}

	internal class IndexClass : Index { }

	internal class Table
	{
		public string Name { get; set; }
		public Indexes Indexes = new Indexes();
		public Columns Columns = new Columns();
	}

	internal class TableClass : Table { }
}
