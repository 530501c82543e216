/*
 * Adds a bugData_was method to the partial __Global class; its body is empty.
 */
using ObdaLor.Utilities;
using Wasabi.Runtime;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void bugData_was()
	{

	}
}
}
