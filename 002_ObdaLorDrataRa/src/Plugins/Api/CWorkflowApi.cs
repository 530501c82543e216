/*
 * Lets plugins create workflows, workflow rules and their queries, load either entity by index,
 * and get the default rule for a workflow action. Creation and lookup methods restore the context
 * first and return entities inside proxies. DefaultWorkflowRule just wraps what
 * CWorkflowRule.DefaultWorkflowRule returns, with no context restore.
 */
using Wasabi;

namespace ObdaLor.DrataRa.Plugins.Api {
[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
[Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Workflow,WorkflowQuery,WorkflowRule,WorkflowRuleQuery")]
[Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Workflow,WorkflowRule")]
public class CWorkflowApi : CMarshalByRefObject {
int ixPlugin;
CPlugin plugin;
internal CWorkflowApi() {
ixPlugin = -1;
plugin = null;
}
internal CWorkflowApi(int ixPlugin,
[System.Runtime.InteropServices.Optional]CPlugin plugin) {
if (null == plugin) {
plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
}
this.ixPlugin = ixPlugin;
this.plugin = plugin;
}
/// <summary>
/// Wraps the rule CWorkflowRule picks for the given action. It does not restore the context first,
/// unlike the other methods here.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule DefaultWorkflowRule(WorkflowAction nAction) {
return CWorkflowRule.WrapWithProxy(CWorkflowRule.DefaultWorkflowRule(nAction));
}
public ObdaLor.DrataRa.Plugins.Entity.CWorkflow NewWorkflow() {
__Global.__Current.RestoreContext();
return CWorkflow.WrapWithProxy(new CWorkflow());
}
public ObdaLor.DrataRa.Database.Entity.CWorkflowQuery NewWorkflowQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CWorkflowQuery();
}
public ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule NewWorkflowRule() {
__Global.__Current.RestoreContext();
return CWorkflowRule.WrapWithProxy(new CWorkflowRule());
}
public ObdaLor.DrataRa.Database.Entity.CWorkflowRuleQuery NewWorkflowRuleQuery() {
__Global.__Current.RestoreContext();
return new ObdaLor.DrataRa.Database.Entity.CWorkflowRuleQuery();
}
/// <summary>
/// An index below 1 returns null without loading. A positive index returns a proxy only if Load
/// succeeds, so a missing workflow also gives null.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWorkflow GetWorkflow(int ixWorkflow) {
__Global.__Current.RestoreContext();
if (ixWorkflow < 1) {
return null;
}
CWorkflow workflow = new CWorkflow();
if (workflow.Load(ixWorkflow)) {
return CWorkflow.WrapWithProxy(workflow);
}
return null;
}
/// <summary>
/// Uses the same guard as GetWorkflow. For example, GetWorkflowRule(0) is null, and a positive
/// index that Load rejects is null too.
/// </summary>
public ObdaLor.DrataRa.Plugins.Entity.CWorkflowRule GetWorkflowRule(int ixWorkflowRule) {
__Global.__Current.RestoreContext();
if (ixWorkflowRule < 1) {
return null;
}
CWorkflowRule rule = new CWorkflowRule();
if (rule.Load(ixWorkflowRule)) {
return CWorkflowRule.WrapWithProxy(rule);
}
return null;
}
}
}
