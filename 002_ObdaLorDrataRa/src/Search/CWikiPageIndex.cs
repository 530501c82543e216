using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Base;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Params;
using ObdaLor.DrataRa.Security;
using ObdaLor.DrataRa.Subsystems;
using ObdaLor.DrataRa.Subsystems.Editing;
using ObdaLor.DrataRa.Subsystems.Querying;
using ObdaLor.DrataRa.Subsystems.Reporting;
using ObdaLor.DrataRa.Workflow;
using Wasabi.Runtime;
using ObdaLor.Search.Interfaces;
using BugWikiId = System.String;
using ScoutUserName = System.String;
namespace ObdaLor.DrataRa.Search
{
    /// <summary>
    /// Wiki page index type. It has no behaviour of its own; all adding goes through
    /// CFullTextIndex.
    /// </summary>
    public class CWikiPageIndex: CFullTextIndex
    {
        internal CWikiPageIndex(IDocument doc) : base(doc)
        {
        }
    }
}
