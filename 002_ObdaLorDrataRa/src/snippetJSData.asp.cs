/*
 * Empty snippetJSData page hook that entrypoints_was calls with the others.
 */
using Wasabi.Runtime;
using ObdaLor.Licensing;

using System.Security.Cryptography;



namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void snippetJSData_was()
	{
	}
}
}
