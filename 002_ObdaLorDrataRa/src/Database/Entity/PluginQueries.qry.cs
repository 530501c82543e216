/*
 * Declares plain select queries, one per record type, each bound to its table by name. None of
 * them overrides BuildWhereClause or adds a list method of its own.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database.Entity
{
	// Queries the plugin API hands out (New*Query): each selects every field of its record.
	// They add no readable filter, so GetDataSet runs them only with IgnorePermissions.

	[CodeGenerator("queryclass", "Attachment")]
	public class CAttachmentQuery : CSelectQuery
	{
		/// <summary>
		/// A blank record registers its fields on the query. Unlike the status, interval, wiki and
		/// page queries, these constructors do not set UsesUnsafeDrataRaTable.
		/// </summary>
		internal CAttachmentQuery() : base("Attachment") { new CAttachment().FillQuery(this); }
	}

	[CodeGenerator("queryclass", "DiscussTopic")]
	public class CDiscussTopicQuery : CSelectQuery
	{
		internal CDiscussTopicQuery() : base("DiscussTopic") { new CDiscussTopic().FillQuery(this); }
	}

	[CodeGenerator("queryclass", "ShipDate")]
	public class CShipDateQuery : CSelectQuery
	{
		internal CShipDateQuery() : base("ShipDate") { new CShipDate().FillQuery(this); }
	}

	[CodeGenerator("queryclass", "Repository")]
	public class CRepositoryQuery : CSelectQuery
	{
		/// <summary>
		/// The record built with null arguments is used only to call FillQuery and is then dropped.
		/// </summary>
		internal CRepositoryQuery() : base("Repository") { new CRepository(null, null).FillQuery(this); }
	}

	[CodeGenerator("queryclass", "Template")]
	public class CTemplateQuery : CSelectQuery
	{
		internal CTemplateQuery() : base("Template") { new CTemplate(null).FillQuery(this); }
	}

	[CodeGenerator("queryclass", "WikiExternalLink")]
	public class CWikiExternalLinkQuery : CSelectQuery
	{
		internal CWikiExternalLinkQuery() : base("WikiExternalLink") { new CWikiExternalLink().FillQuery(this); }
	}

	[CodeGenerator("queryclass", "Workflow")]
	public class CWorkflowQuery : CSelectQuery
	{
		internal CWorkflowQuery() : base("Workflow") { new CWorkflow(null, null).FillQuery(this); }
	}

	[CodeGenerator("queryclass", "WorkflowRule")]
	public class CWorkflowRuleQuery : CSelectQuery
	{
		internal CWorkflowRuleQuery() : base("WorkflowRule") { new CWorkflowRule().FillQuery(this); }
	}
}
