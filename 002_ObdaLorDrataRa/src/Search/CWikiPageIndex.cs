/*
 * A CFullTextIndex subtype that only passes its document to the base constructor.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using ObdaLor.Search.Interfaces;
namespace ObdaLor.DrataRa.Search
{
    public class CWikiPageIndex: CFullTextIndex
    {
        internal CWikiPageIndex(IDocument doc) : base(doc)
        {
        }
    }
}
