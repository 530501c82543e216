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

		// The key is readable whatever the rights (as on the other proxies).
		public int ixWorkflow
		{
			get { return this.inner.ixWorkflow; }
		}

		protected override void ReloadFields()
		{
			this.ReloadFieldsFrom(this.inner.GetProxy());
		}

		// The proxy keeps no copies of the record's fields, only the rights it was made with.
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
		{
			this.fReadable = ((CWorkflow)proxy).fReadable;
			this.fWritable = ((CWorkflow)proxy).fWritable;
			this.fDirty = false;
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

		protected override void ReloadFields()
		{
			this.ReloadFieldsFrom(this.inner.GetProxy());
		}

		// The proxy keeps no copies of the record's fields, only the rights it was made with.
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
		{
			this.fReadable = ((CWorkflowRule)proxy).fReadable;
			this.fWritable = ((CWorkflowRule)proxy).fWritable;
			this.fDirty = false;
		}
	}
}
