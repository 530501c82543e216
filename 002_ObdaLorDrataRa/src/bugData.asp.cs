using ObdaLor.Utilities;
using Wasabi.Runtime;
using System.Collections.Generic;
using System.Security.Cryptography;
using FieldNameToValueDictionary = System.Collections.Generic.Dictionary<string, object>;
using OrderedFieldNameToValueSet = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	/// <summary>
	/// Called once per __Global instance by entrypoints_was; the body is empty.
	/// </summary>
	internal void bugData_was()
	{

	}
}
}
