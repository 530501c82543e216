/*
 * Sets up aliases for field-name-to-value maps, ordered lists of those maps and string key-value
 * argument collections, and adds an api_was method with an empty body to the partial __Global
 * class, so calling it changes no state.
 */
using Wasabi.Runtime;


using ObdaLor.Utilities;



using FieldNameToValueDictionary = System.Collections.Generic.Dictionary<string, object>; // Field name -> Field value map
using OrderedFieldNameToValueSet = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>; // An ordered collection of field name -> field value maps

using ArgumentsMapping = System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>; // The enumerator must return values in a consistent order

using System.Net.Mail;


using System.Web;


using ObdaLor.DrataRa.Search;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void api_was()
	{
	}
}
}
