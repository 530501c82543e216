/*
 * Wraps one search document and adds text to it by field name; the one-argument AddText writes to
 * the "content" field, and every call passes null as the third argument.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
using ObdaLor.Search.Interfaces;
namespace ObdaLor.DrataRa.Search
{
    public abstract class CFullTextIndex: CMarshalByRefObject
    {
        private IDocument doc;
        internal CFullTextIndex(IDocument doc)
        {
            this.doc = doc;
        }
        public void AddText(string sText)
        {
            AddText("content", sText);
        }
        public void AddText(string sField, string sText)
        {
            doc.AddText(sField, sText, null);
        }
    }
}
