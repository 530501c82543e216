/*
 * Empty internal-error page hook, called from entrypoints_was with the others.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void internalError_was()
	{
	}
}
}
