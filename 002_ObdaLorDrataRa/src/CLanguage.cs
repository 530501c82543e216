namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// A language or locale the site offers (FBLanguage): its name, locale code, and the
	/// strings file of a language that has one.
	/// </summary>
	internal class CLanguage
	{
		public string sName = "";
		public string sLocaleCode = "";
		public string sLangFile = "";
		private RecordSet rsList;

		internal static int GetLanguageCount()
		{
			return __Global.__Current.GetCmd("SELECT COUNT(*) FROM FBLanguage").ExecuteScalarInt32();
		}

		private void LoadFrom(RecordSet rs)
		{
			sName = Conversion.CStr(rs["sName"].Value);
			sLocaleCode = Conversion.CStr(rs["sLocaleCode"].Value);
			sLangFile = Conversion.CStr(rs["sLangFile"].Value) ?? "";
		}

		/// <summary>Starts listing every language by name; MoveNext steps to each.</summary>
		internal bool ListNow()
		{
			rsList = __Global.__Current.GetCmd("SELECT sName, sLocaleCode, sLangFile FROM FBLanguage ORDER BY sName").Execute();
			return !rsList.EOF;
		}

		internal bool MoveNext()
		{
			if (rsList == null || rsList.EOF)
			{
				__Global.__Current.CloseRS(ref rsList);
				return false;
			}
			LoadFrom(rsList);
			rsList.MoveNext();
			return true;
		}

		/// <summary>
		/// The language a person chose for sField ("Language" or "Locale"); one of no known
		/// code keeps the code as its name.
		/// </summary>
		internal static CLanguage UserLoad(string sField, int ixPerson)
		{
			CLanguage lang = new CLanguage();
			CCmd cmd = __Global.__Current.GetCmd("SELECT s" + (sField == "Locale" ? "Locale" : "Language") + " FROM Person WHERE ixPerson = ?", "I");
			cmd.SetParam(1, ixPerson);
			lang.sLocaleCode = lang.sName = Conversion.CStr(cmd.ExecuteScalarDef("")) ?? "";
			cmd = __Global.__Current.GetCmd("SELECT sName, sLocaleCode, sLangFile FROM FBLanguage WHERE sLocaleCode = ?", "S");
			cmd.SetParam(1, lang.sLocaleCode);
			RecordSet rs = cmd.Execute();
			if (!rs.EOF)
				lang.LoadFrom(rs);
			__Global.__Current.CloseRS(ref rs);
			return lang;
		}
	}
}
