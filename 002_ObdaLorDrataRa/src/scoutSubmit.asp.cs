/*
 * Empty scoutSubmit page hook that entrypoints_was calls in sequence with every other page hook.
 */
using Wasabi.Runtime;

using System.Collections.Generic;
using ObdaLor.Plugins;

using Hashtable = System.Collections.Generic.Dictionary<string, object>;
using System.Security.Cryptography;


namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	internal void scoutSubmit_was()
	{
	}
}
}
