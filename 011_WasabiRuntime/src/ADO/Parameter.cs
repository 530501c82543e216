/*
 * Wraps a provider's DbParameter so script code sees ADO's numbers: Type goes through two parallel
 * arrays that pair ADO DataTypeEnum values with DbType, and Direction maps ADO's 4 to ReturnValue.
 * Parameters wraps the command's DbParameterCollection; Append stores the wrapped DbParameter
 * itself, and the indexer puts a fresh Parameter around the stored one, so writes through either
 * reach the same object.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// A command parameter with ADO's numbers for its type (DataTypeEnum) and direction.
	/// </summary>
	[Global, WasabiAlias("ProgId:ADODB.Parameter")]
	public sealed class Parameter {
		internal DbParameter param;

		// ADO DataTypeEnum and the DbType each stands for; the first of a DbType is the one read back.
		private static readonly int[] rgAdoTypes = { 3, 202, 200, 135, 5, 128, 11, 20, 2, 17, 6, 4, 72, 203, 201, 130, 129, 7, 133, 134, 204, 205, 131, 14 };
		private static readonly DbType[] rgDbTypes = { DbType.Int32, DbType.String, DbType.AnsiString, DbType.DateTime, DbType.Double, DbType.Binary, DbType.Boolean, DbType.Int64, DbType.Int16, DbType.Byte, DbType.Currency, DbType.Single, DbType.Guid, DbType.String, DbType.AnsiString, DbType.StringFixedLength, DbType.AnsiStringFixedLength, DbType.DateTime, DbType.Date, DbType.Time, DbType.Binary, DbType.Binary, DbType.Decimal, DbType.Decimal };

		internal Parameter(DbParameter param) {
			this.param = param;
		}

		public string Name {
			get { return param.ParameterName; }
			set { param.ParameterName = value; }
		}

		public int Type {
			// IndexOf takes the first match, so 203 is stored as DbType.String and reads back as
			// 202; a number or DbType absent from the arrays gives -1 and an
			// IndexOutOfRangeException.
			get { return rgAdoTypes[Array.IndexOf(rgDbTypes, param.DbType)]; }
			set { param.DbType = rgDbTypes[Array.IndexOf(rgAdoTypes, value)]; }
		}

		/// <summary>
		/// 1 input, 2 output, 3 both, 4 return value.
		/// </summary>
		public int Direction {
			// ParameterDirection shares 1 to 3 with ADO but numbers ReturnValue 6, so only 4 is
			// translated.
			get { return param.Direction == ParameterDirection.ReturnValue ? 4 : (int)param.Direction; }
			set { param.Direction = value == 4 ? ParameterDirection.ReturnValue : (ParameterDirection)value; }
		}

		public int DefinedSize {
			get { return param.Size; }
			set { param.Size = value; }
		}

		[AllowDbNull]
		public object Value {
			get { return param.Value; }
			set { param.Value = value ?? DBNull.Value; }
		}
	}

	[Global, WasabiAlias("ProgId:ADODB.Parameters")]
	public sealed class Parameters {
		private DbParameterCollection inner;

		internal Parameters(DbParameterCollection inner) {
			this.inner = inner;
		}

		public void Append(Parameter p) {
			inner.Add(p.param);
		}

		public int Count {
			get { return inner.Count; }
		}

		public Parameter this[int ix] {
			get { return new Parameter(inner[ix]); }
		}
	}
}
