/*
 * Records each schema change made during an upgrade as a DBUpdate row tagged with a random upgrade
 * key, and can replay those rows backwards to undo them. The Log methods pass a change type and
 * comma-joined text to LogAction. PrintAllReverseActions lists the pending rows oldest first,
 * while ReverseAllActions walks them newest first, dispatches each one to a Reverse method by type
 * and marks it reversed. DeleteActionStack removes every row for the key. The undo statements go
 * through the global SQL runner, with separate branches for MSSQL and MySQL.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System.Text;


namespace ObdaLor.DrataRa {
	
internal class CDBUpdateLogger {
public string sUpgradeKey;
public bool bLogDBUpdates;
public CDispatcher dispatch;

internal CDBUpdateLogger() {
dispatch = new CDispatcher();
// The key ties together all rows of one upgrade run; a new logger gets a new key, so it never sees
// rows logged under another instance's key.
sUpgradeKey = __Global.__Current.GetUniqueID(30);
bLogDBUpdates = false;
}
public void LogCreateTable(string sTableName) {
LogAction(1, sTableName);
}
public void LogCreateColumn(string sTableName, string sColumnName) {
// Table and column are joined with a comma, which ReverseAction splits apart again; for example,
// Bug,sTitle becomes Bug and sTitle.
LogAction(2, sTableName + "," + sColumnName);
}
public void LogCreateIndex(string sTableName, string sIndexName) {
LogAction(3, sTableName + "," + sIndexName);
}
public void LogRunHookFunction(string sHookFunctionName) {
LogAction(9, sHookFunctionName);
}
public void LogBumpVersion(string sOldVersion) {
LogAction(10, sOldVersion);
}
public void LogCreateJob(string sJobName) {
LogAction(11, sJobName);
}
public void LogFinalUpdateBegin(string sMsg) {
LogAction(15, sMsg);
}
public void LogFinalUpdateDone(string sMsg) {
LogAction(16, sMsg);
}
public void DeleteActionStack() {
CCmd cmd = null;
cmd = __Global.__Current.GetCmd("DELETE FROM DBUpdate WHERE sUpgradeKey = ?", "S");
cmd.SetParam(1, sUpgradeKey);
cmd.ExecuteNonQuery();
}
public void PrintAction(StringBuilder oSb, int nType, string sMsg) {
 // nType is used directly as an index into the global rgsTypeNames array.
 oSb.Append("<br>" + __Global.__Current.rgsTypeNames[nType] + " " + sMsg);
}
public void PrintAllReverseActions(StringBuilder oSb) {
Error er = new Error();
CCmd cmd = null;
RecordSet rs = null;
cmd = __Global.__Current.GetCmd("SELECT * FROM DBUpdate WHERE sUpgradeKey = ? AND fReversed = 0 ORDER BY ixDBUpdate ASC", "S");
cmd.SetParam(1, sUpgradeKey);
rs = cmd.ExecuteKeyset();
 while (!rs.EOF) {
 // Errors while printing a row are caught and cleared, so one bad row does not stop the listing.
 er.Resume = true;
        try {
                PrintAction(oSb,  Conversion.CLng(rs["nChangeType"].Value),  __Global.__Current.NullToBlank(rs["sChangeText"]));
        }catch (System.Exception e) {
            er.LoadFromException(e);
        }
 er.Resume = false;
 er.Clear();
 rs.MoveNext();
}
__Global.__Current.CloseRS(ref rs);
}
public void ReverseAllActions() {
Error er = new Error();
CCmd cmd = null;
RecordSet rs = null;
// Descending order undoes the newest change first; for example, a column is dropped before the
// table that holds it.
cmd = __Global.__Current.GetCmd("SELECT * FROM DBUpdate WHERE sUpgradeKey = ? AND fReversed = 0 ORDER BY ixDBUpdate DESC", "S");
cmd.SetParam(1, sUpgradeKey);
rs = cmd.ExecuteKeyset();
 while (!rs.EOF) {
 er.Resume = true;
        try {
                ReverseAction(Conversion.CLng(rs["nChangeType"].Value),  __Global.__Current.NullToBlank(rs["sChangeText"]));
        }catch (System.Exception e) {
            er.LoadFromException(e);
        }
 er.Resume = false;
 er.Clear();
 // The row is marked reversed even when ReverseAction threw, because that error was caught above.
 // A later call therefore skips the row.
 rs["fReversed"].Value = 1;
 __Global.__Current.UpdateRS(rs);
 rs.MoveNext();
}
__Global.__Current.CloseRS(ref rs);
}
private void LogAction(int nChangeType, string sChangeText) {
CCmd cmd = null;
// The flag tested here belongs to the global g_dul logger, not to this instance's bLogDBUpdates;
// when that flag is off, nothing is written.
if (__Global.__Current.g_dul.bLogDBUpdates) {
cmd = __Global.__Current.GetCmd("INSERT INTO DBUpdate (sUpgradeKey, nChangeType, sChangeText, fReversed) VALUES (?, ?, ?, 0)", "SIS");
cmd.SetParam(1, sUpgradeKey);
cmd.SetParam(2, nChangeType);
cmd.SetParam(3, sChangeText);
cmd.ExecuteNonQuery();
}
}
private void ReverseAction(int nChangeType, string sChangeText) {
string[] rgsChangeText = null;
// Single-part texts use only element 0, and two-part types read elements 0 and 1.
rgsChangeText = Strings.Split(sChangeText, ",", null,null);
switch (nChangeType) {
case 1:
ReverseCreateTable(rgsChangeText[0]);
break;
case 2:
ReverseCreateColumn(rgsChangeText[0], rgsChangeText[1]);
break;
case 3:
ReverseCreateIndex(rgsChangeText[0], rgsChangeText[1]);
break;
case 4:
ReverseCreateFulltextIndex(rgsChangeText[0], rgsChangeText[1]);
break;
case 5:
ReverseEnableFulltext();
break;
case 6:
ReverseCreateFulltextCatalog(rgsChangeText[0]);
break;
case 7:
ReverseRunPreUpdates(rgsChangeText[0]);
break;
case 8:
ReverseRunFinalUpdates(rgsChangeText[0]);
break;
case 9:
ReverseRunHookFunction(rgsChangeText[0]);
break;
case 10:
ReverseBumpVersion(rgsChangeText[0]);
break;
case 11:
ReverseCreateJob(rgsChangeText[0]);
break;
case 12:
ReverseCreateJobStep(rgsChangeText[0], rgsChangeText[1]);
break;
case 13:
ReverseCreateJobSchedule(rgsChangeText[0], rgsChangeText[1]);
break;
case 14:
ReverseCreateJobServer(rgsChangeText[0], rgsChangeText[1]);
break;
// Types 15 and 16 are written by LogFinalUpdateBegin and LogFinalUpdateDone and have nothing to
// undo.
case 15:
break;
case 16:
break;
}
}
/// <summary>
/// Doubles single quotes for use inside a quoted SQL string and turns null into an empty string;
/// for example, O'Neil becomes O''Neil.
/// </summary>
private static string SqlLiteral(string s) {
if (s == null) {
return "";
}
return s.Replace("'", "''");
}
private void ReverseCreateTable(string sName) {
__Global.__Current.g_SQLRunner.RunSQL("DROP TABLE " + sName);
}
private void ReverseCreateColumn(string sTableName, string sColumnName) {
__Global.__Current.DropColumnConstraints(sTableName, sColumnName);
__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTableName + " DROP COLUMN " + sColumnName);
}
private void ReverseCreateIndex(string sTableName, string sIndexName) {
// MSSQL names the index as table.index, while other engines use index ON table.
if (__Global.__Current.g_fMSSQL) {
__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sTableName + "." + sIndexName);
} else {
__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sIndexName + " ON " + sTableName);
}
}
private void ReverseCreateFulltextIndex(string sTableName, string sIndexName) {
Error er = new Error();
if (__Global.__Current.g_fMySQL) {
__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sIndexName + " ON " + sTableName);
} else {
// Outside MySQL, the table is deactivated, the column is removed from full-text indexing and the
// table is reactivated. A failure to reactivate is swallowed.
__Global.__Current.g_SQLRunner.RunSQL("exec sp_fulltext_table '" + SqlLiteral(sTableName) + "', 'deactivate'");
__Global.__Current.g_SQLRunner.RunSQL("exec sp_fulltext_column '" + SqlLiteral(sTableName) + "' , '" + SqlLiteral(sIndexName) + "', 'drop'");
er.Resume = true;
try {
    __Global.__Current.g_SQLRunner.RunSQL("exec sp_fulltext_table '" + SqlLiteral(sTableName) + "', 'activate'");
}catch (System.Exception e) {
    er.LoadFromException(e);
}
er.Resume = false;
er.Clear();
}
}
private void ReverseEnableFulltext() {
if (__Global.__Current.g_fMSSQL) {
__Global.__Current.g_SQLRunner.RunSQL("exec sp_fulltext_database 'disable'");
}
}
private void ReverseCreateFulltextCatalog(string sCatalogName) {
if (__Global.__Current.g_fMSSQL) {
__Global.__Current.g_SQLRunner.RunSQL("exec sp_fulltext_catalog '" + SqlLiteral(sCatalogName) + "', 'drop'");
}
}
private void ReverseRunHookFunction(string sHookFunctionName) {
Error er = new Error();
// An empty name means no hook. Otherwise a hook named Reverse plus the given name is added to the
// dispatcher, and any error is ignored.
if (sHookFunctionName != "") {
er.Resume = true;
try {
        dispatch.AddHookFunction("Reverse" + sHookFunctionName);
}catch (System.Exception e) {
        er.LoadFromException(e);
}
er.Resume = false;
er.Clear();
}
}
private void ReverseRunPreUpdates(string sOldVersion) {
int nOldVersion = 0;
CSchema schema = null;
// The stored text is the old version number, converted back to an integer for CSchema.
nOldVersion = Conversion.CLng(sOldVersion);
schema = new CSchema();
schema.ReversePreUpdates(nOldVersion);
}
private void ReverseRunFinalUpdates(string sOldVersion) {
int nOldVersion = 0;
CSchema schema = null;
nOldVersion = Conversion.CLng(sOldVersion);
schema = new CSchema();
schema.ReverseFinalUpdates(nOldVersion);
}
private void ReverseBumpVersion(string sOldVersion) {
// Sets the version table back to the value saved by LogBumpVersion.
__Global.__Current.g_SQLRunner.RunSQL("UPDATE VERSION SET ixVersion = " + sOldVersion);
}
private void ReverseCreateJob(string sJobName) {
// The job, step, schedule and server undos call SQL Server job stored procedures by name. Text
// parameters are quoted through SqlLiteral, and the step id is converted to a number.
__Global.__Current.g_SQLRunner.RunSQL("exec sp_delete_job @job_name='" + SqlLiteral(sJobName) + "'");
}
private void ReverseCreateJobStep(string sJobName, string sJobStepId) {
__Global.__Current.g_SQLRunner.RunSQL("exec sp_delete_jobstep @job_name='" + SqlLiteral(sJobName) + "', @step_id=" + Conversion.CLng(sJobStepId));
}
private void ReverseCreateJobSchedule(string sJobName, string sJobScheduleName) {
__Global.__Current.g_SQLRunner.RunSQL("exec sp_delete_jobschedule " 
+ " @job_name='" + SqlLiteral(sJobName) + "'" + "," 
+ " @name='" + SqlLiteral(sJobScheduleName) + "'");
}
private void ReverseCreateJobServer(string sJobName, string sJobServerName) {
__Global.__Current.g_SQLRunner.RunSQL("exec sp_delete_jobserver " 
+ " @job_name='" + SqlLiteral(sJobName) + "'" + "," 
+ " @server_name='" + SqlLiteral(sJobServerName) + "'");
}
}

}
