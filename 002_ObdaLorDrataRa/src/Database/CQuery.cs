using System;
using System.Collections;
using System.Text;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database
{
	/// <summary>
	/// Base of every query builder: the base table, the validation switch, the unsafe-table flag
	/// and the named parameters. SQL text refers to a parameter as @name; GetCommandFromSql turns
	/// each @name into a positional parameter of CCmd, so values never enter the SQL text.
	/// </summary>
	public abstract class CQuery : ICloneable
	{
		private string m_sBaseTable;
		private bool m_fValidate;
		private bool m_fUsesUnsafeDrataRaTable;
		private Hashtable dictParams;

		internal CQuery(string sBaseTable, bool? fValidate)
		{
			m_fValidate = fValidate ?? true;
			if (m_fValidate)
			{
				CSqlValidator.AssertValidTableName(sBaseTable);
			}
			m_sBaseTable = sBaseTable;
			dictParams = new Hashtable(StringComparer.OrdinalIgnoreCase);
			m_fUsesUnsafeDrataRaTable = CSchema.IsTableInSchema(sBaseTable);
		}

		public string BaseTable
		{
			get { return m_sBaseTable; }
		}

		internal bool Validate
		{
			get { return m_fValidate; }
			set { m_fValidate = value; }
		}

		internal bool UsesUnsafeDrataRaTable
		{
			get { return m_fUsesUnsafeDrataRaTable; }
			set { m_fUsesUnsafeDrataRaTable = value; }
		}

		/// <summary>
		/// Runs fx with validation off, then restores the earlier setting, even when fx throws.
		/// </summary>
		internal void DontValidate(Action fx)
		{
			bool fOld = m_fValidate;
			m_fValidate = false;
			try
			{
				fx();
			}
			finally
			{
				m_fValidate = fOld;
			}
		}

		public virtual object Clone()
		{
			CQuery c = (CQuery)MemberwiseClone();
			c.dictParams = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (DictionaryEntry de in dictParams)
			{
				c.dictParams[de.Key] = ((CNamedQueryParam)de.Value).Clone();
			}
			return c;
		}

		internal void SetParam(string sName, object value, string sType)
		{
			// A name may be given as the SQL writes it ("@ix").
			if (sName != null && sName.StartsWith("@")) sName = sName.Substring(1);
			if (m_fValidate)
			{
				CSqlValidator.AssertValidParameterName(sName);
			}
			dictParams[sName] = new CNamedQueryParam(sName, value, sType);
		}

		internal void SetParam(CNamedQueryParam param)
		{
			SetParam(param.sName, param.value, param.sType);
		}

		public void SetParamInt(string sName, int value)
		{
			SetParam(sName, value, "I");
		}

		public void SetParamString(string sName, string value)
		{
			SetParam(sName, value, StringParamCode(value));
		}

		public void SetParamDate(string sName, System.DateTime value)
		{
			SetParam(sName, value, "D");
		}

		public void SetParamFloat(string sName, double value)
		{
			SetParam(sName, value, "F");
		}

		/// <summary>
		/// Copies every parameter of another query into this one, for SQL of that query that is
		/// embedded here as text. A parameter of the same name is replaced.
		/// </summary>
		internal void CopyParams(CQuery query)
		{
			foreach (DictionaryEntry de in query.dictParams)
			{
				dictParams[de.Key] = ((CNamedQueryParam)de.Value).Clone();
			}
		}

		/// <summary>
		/// "T" (long text) for strings past 255 characters, else "S".
		/// </summary>
		internal static string StringParamCode(string s)
		{
			return (s != null && s.Length > 255) ? "T" : "S";
		}

		/// <summary>
		/// The leading "PARAMETERS ...;" declaration of an Access query, or "" when there is none.
		/// </summary>
		internal static string ExtractAccessParamsClause(string sSql)
		{
			string s = (sSql ?? "").TrimStart();
			int ix;
			if (!s.StartsWith("PARAMETERS ", StringComparison.OrdinalIgnoreCase))
			{
				return "";
			}
			ix = s.IndexOf(';');
			return ix < 0 ? "" : s.Substring(0, ix + 1);
		}

		/// <summary>
		/// The SQL without its leading "PARAMETERS ...;" declaration.
		/// </summary>
		internal static string StripAccessParamsClause(string sSql)
		{
			string sClause = ExtractAccessParamsClause(sSql);
			if (sClause.Length == 0)
			{
				return sSql;
			}
			return sSql.TrimStart().Substring(sClause.Length);
		}

		internal abstract string ToStringSafe();

		internal virtual CCmd GetCommand()
		{
			return GetCommandFromSql(ToStringSafe());
		}

		/// <summary>
		/// Replaces each @name outside string literals by "?" and binds the named value at that
		/// position. A name used twice is bound twice. A name never set throws.
		/// </summary>
		internal CCmd GetCommandFromSql(string sSql)
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder sbTypes = new StringBuilder();
			ArrayList listValues = new ArrayList();
			CNamedQueryParam param;
			CCmd cmd;
			int ix = 0;
			int ixEnd;
			string sName;

			while (ix < sSql.Length)
			{
				char c = sSql[ix];
				if (c == '\'')
				{
					ixEnd = ix + 1;
					while (ixEnd < sSql.Length)
					{
						if (sSql[ixEnd] == '\'')
						{
							if (ixEnd + 1 < sSql.Length && sSql[ixEnd + 1] == '\'')
							{
								ixEnd += 2;
								continue;
							}
							break;
						}
						ixEnd++;
					}
					ixEnd = System.Math.Min(ixEnd + 1, sSql.Length);
					sb.Append(sSql, ix, ixEnd - ix);
					ix = ixEnd;
				}
				else if (c == '@' && ix + 1 < sSql.Length && (char.IsLetter(sSql[ix + 1]) || sSql[ix + 1] == '_'))
				{
					ixEnd = ix + 1;
					while (ixEnd < sSql.Length && (char.IsLetterOrDigit(sSql[ixEnd]) || sSql[ixEnd] == '_'))
					{
						ixEnd++;
					}
					sName = sSql.Substring(ix + 1, ixEnd - ix - 1);
					param = (CNamedQueryParam)dictParams[sName];
					if (param == null)
					{
						throw new ArgumentException("Query parameter '@" + sName + "' has no value.");
					}
					sb.Append('?');
					sbTypes.Append(param.sType);
					listValues.Add(param.value);
					ix = ixEnd;
				}
				else
				{
					sb.Append(c);
					ix++;
				}
			}

			cmd = __Global.__Current.GetCmd(sb.ToString(), sbTypes.ToString());
			for (ix = 0; ix < listValues.Count; ix++)
			{
				cmd.SetParam(ix + 1, listValues[ix] ?? (object)DBNull.Value);
			}
			return cmd;
		}
	}
}
