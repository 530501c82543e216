using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		// Status names by ixStatus: { name, name when closed } (Wasabi.g.cs fills it on first use).
		public WasabiDictionary<string[]> g_dictStatusNames;
		// The priority marked default, -1 until read (GetDefaultPriority).
		public int s_ixDefaultPriority = -1;
		// Priorities by "ix<n>" as GetCachedPriority loaded them (null for a failed load).
		public WasabiDictionary<CPriority> s_dictPriority = new WasabiDictionary<CPriority>();
	}
}
