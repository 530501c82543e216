/*
 * Adds an empty Includes_was method to the partial __Global class.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void Includes_was()
	{

	}
}
}
