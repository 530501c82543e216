namespace ObdaLor.DrataRa.Plugins.Entity
{
	using System;
	using System.Runtime.InteropServices;
	using Wasabi.Runtime;

	/// <summary>
	/// Add-on facing wrapper over a workflow; read and write rights are fixed when it is made.
	/// </summary>
	[Serializable, CodeGenerator("proxy", "Workflow")]
	public class CWorkflow : CProxyBase
	{
		internal ObdaLor.DrataRa.CWorkflow inner;

		internal CWorkflow(ObdaLor.DrataRa.CWorkflow workflow, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
		{
			this.inner = workflow;
		}
	}

	/// <summary>
	/// Add-on facing wrapper over a workflow rule; read and write rights are fixed when it is made.
	/// </summary>
	[Serializable, CodeGenerator("proxy", "WorkflowRule")]
	public class CWorkflowRule : CProxyBase
	{
		internal ObdaLor.DrataRa.CWorkflowRule inner;

		internal CWorkflowRule(ObdaLor.DrataRa.CWorkflowRule rule, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
		{
			this.inner = rule;
		}
	}
}
