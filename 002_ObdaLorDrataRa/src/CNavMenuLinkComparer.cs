/*
 * Sorts navigation menu links by their sDisplay text, for any API that takes a non-generic
 * IComparer.
 */
namespace ObdaLor.DrataRa
{
	using System.Collections;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using ObdaLor.DrataRa.Database;
	using ObdaLor.DrataRa.UI;

	internal class CNavMenuLinkComparer : IComparer
	{
		public CNavMenuLinkComparer()
		{
		}

		public int Compare(object a, object b)
		{
			CNavMenuLink linka;
			CNavMenuLink linkb;
			int RetVal = 0;
			
			// Arguments that are not CNavMenuLink objects, including nulls, throw here or when
			// sDisplay is read.
			linka = (CNavMenuLink)a;
			linkb = (CNavMenuLink)b;
			RetVal = Strings.StrComp(linka.sDisplay, linkb.sDisplay);	
			
			return RetVal;
		}
	}
}
