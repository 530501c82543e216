/*
 * Empty updateVersion page hook that entrypoints_was calls with the others.
 */
using Wasabi.Runtime;
using ObdaLor.Licensing;


namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void updateVersion_was()
	{
	}
}
}
