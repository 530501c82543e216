/*
 * Empty backward-compatibility page hook that entrypoints_was calls with the others.
 */
using Wasabi.Runtime;

using ObdaLor.AppDomainTools;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void backwardcompat_was()
	{

	}
}
}
