using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Finding workflows and the rule of a workflow that applies to a status and an action.
	/// </summary>
	internal partial class __Global
	{
		/// <summary>Workflow ixWorkflow, or null when there is none.</summary>
		internal CWorkflow GetCWorkflow(int ixWorkflow)
		{
			CWorkflow workflow;
			if (ixWorkflow < 1) return null;
			workflow = new CWorkflow(null, null);
			return workflow.Load(ixWorkflow) ? workflow : null;
		}

		/// <summary>The workflow named sWorkflow (a live one before a deleted one), or null.</summary>
		internal Plugins.Entity.CWorkflow GetCWorkflowByName(string sWorkflow)
		{
			CWorkflow workflow = new CWorkflow(null, null);
			Database.CSelectQuery query = workflow.GetSelectQuery();
			RecordSet rs;
			bool fFound;
			query.AddWhere("Workflow.sWorkflow = @sWorkflow");
			query.SetParamString("sWorkflow", sWorkflow ?? "");
			query.AddOrderBy("Workflow.fDeleted ASC");
			rs = query.GetCommand().Execute();
			fFound = workflow.Load(rs);
			CloseRS(ref rs);
			return fFound ? CWorkflow.WrapWithProxy(workflow) : null;
		}

		/// <summary>
		/// The rule workflow ixWorkflow keeps for status ixStatus and action nAction, or the
		/// default rule of the action when it keeps none.
		/// </summary>
		internal CWorkflowRule GetCWorkflowRule(int ixWorkflow, int ixStatus, int nAction)
		{
			CWorkflowRule rule = new CWorkflowRule();
			if (rule.LoadFromAction(ixWorkflow, ixStatus, nAction)) return rule;
			rule = DefaultWorkflowRule(nAction);
			rule.ixWorkflow = ixWorkflow;
			rule.ixStatus = ixStatus;
			return rule;
		}

		/// <summary>
		/// The rule an action follows where the workflow has none: a resolved case goes back to
		/// whoever opened it, a reactivated or reopened one to whoever resolved it, and an edit
		/// leaves the assignment alone.
		/// </summary>
		internal CWorkflowRule DefaultWorkflowRule(int nAction)
		{
			CWorkflowRule rule = new CWorkflowRule();
			WorkflowAssignTo nAssignTo;
			switch ((WorkflowAction)nAction)
			{
				case WorkflowAction.Resolve: nAssignTo = WorkflowAssignTo.Opener; break;
				case WorkflowAction.Reactivate:
				case WorkflowAction.Reopen: nAssignTo = WorkflowAssignTo.Resolver; break;
				default: nAssignTo = WorkflowAssignTo.NoChange; break;
			}
			rule.nAction = nAction;
			rule.nAssignTo = (int)nAssignTo;
			rule.fForceAssignTo = false;
			return rule;
		}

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
