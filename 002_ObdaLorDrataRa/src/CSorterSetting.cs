/*
 * Loads the SorterSetting table into a key-to-number map; each Load clears the map first, and a
 * key that appears twice keeps the value of its later row.
 */
namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>The mail sorter's settings: the SorterSetting table's key and value pairs.</summary>
	internal class CSorterSetting
	{
		private Dictionary<string, double> dictValues = new Dictionary<string, double>();

		internal void Load()
		{
			RecordSet rs = __Global.__Current.GetCmd("SELECT sKey, nValue FROM SorterSetting").Execute();
			dictValues.Clear();
			for (; !rs.EOF; rs.MoveNext())
				dictValues[Conversion.CStr(rs["sKey"].Value)] = Conversion.CDbl(rs["nValue"].Value);
			__Global.__Current.CloseRS(ref rs);
		}
	}
}
