/*
 * Empty plugin-module page hook, run from entrypoints_was with the other hooks.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins;


namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void CPluginModule_was()
	{
	}
}
}
