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

		/// <summary>
		/// The workflow action a case action comes under: reactivate and reopen are their own,
		/// anything else that leaves the case in a resolved status resolves it, the rest edit it.
		/// </summary>
		internal WorkflowAction WorkflowActionFromBugAction(BugAction nBugAction, int ixStatus)
		{
			if (nBugAction == BugAction.Reactivate) return WorkflowAction.Reactivate;
			if (nBugAction == BugAction.Reopen) return WorkflowAction.Reopen;
			if (nBugAction == BugAction.Resolve || IsResolvedStatus(ixStatus)) return WorkflowAction.Resolve;
			return WorkflowAction.Edit;
		}

		internal void CWorkflow_was()
		{
		}

		internal void CWorkflowRule_was()
		{
		}
	}
}
