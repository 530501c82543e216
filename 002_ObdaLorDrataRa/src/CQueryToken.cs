/*
 * Holds one node of a parsed query and writes it to the current response in two text forms. Nodes
 * chain through oNext into a sequence, and a node can hold a nested sequence in oParam. ToXml
 * recurses along both links and emits only the axis, value, type and two flags. Serialize writes
 * every field except query, handing each value, including the linked tokens, to
 * EscapeForSerialization.
 */
using System;

namespace ObdaLor.DrataRa
{
    using Wasabi.Runtime;
    /// <summary>
    /// Represent a single token within the parsed query. Implements a linked-list structure to
    /// store pointers to "next" tokens, where applicable.
    /// </summary>
    [CodeGenerator("serializable")]
    class CQueryToken : IJSSerializable
    {
        public string sAxis;
        public string sValue;
        /// <summary>
        /// The kind of node, as set by the parser: 0 is axis:value, 3 is bare text, 4 is a quoted
        /// string, 5 is a group whose members hang off oParam, 6 negates the node after it, and 7
        /// is an OR between its neighbours.
        /// </summary>
        public int nType;
        public CQueryToken oNext;
        /// <summary>
        /// Head of the nested sequence for a group node (type 5); the parser leaves it null on
        /// every other kind.
        /// </summary>
        public CQueryToken oParam;
        public bool fSuppress;
        public string sResults;
        public bool fFullTextNode;
        /// <summary>
        /// Kept out of serialization; the Serialize method below also never writes it.
        /// </summary>
        [@NonSerialized]
        public ObdaLor.DrataRa.Database.CSelectQuery query;
        public System.DateTime dtDateStart;
        public System.DateTime dtDateEnd;
        public double nStart;
        public double nEnd;

        public CQueryToken()
        {
            sAxis = "";
            sValue = "";
            // -1 matches none of the parser's types, so a token left unset falls to the default
            // branch when turned back into text, printing its empty sValue.
            nType = -1;
            oNext = null;
            oParam = null;
            fSuppress = false;
            fFullTextNode = false;
            // These sentinel dates and the Double.MinValue values below mark the ranges as unset;
            // Serialize still writes them out.
            dtDateStart = Information.vbInvalidDate;
            dtDateEnd = Information.vbInvalidDate;
            nStart = Double.MinValue;
            nEnd = Double.MinValue;
        }

        [Picture]
        public void ToXml()
        {
            __Global.__Current.Response.Write("<Token");
            __Global.__Current.Response.Write(" sAxis='");
            __Global.__Current.Response.Write(__Global.__Current.EncXMLAttribute(sAxis));
            __Global.__Current.Response.Write("'");
            __Global.__Current.Response.Write(" sValue='");
            __Global.__Current.Response.Write(__Global.__Current.EncXMLAttribute(sValue));
            __Global.__Current.Response.Write("'");
            __Global.__Current.Response.Write(" nType='");
            __Global.__Current.Response.Write(nType);
            __Global.__Current.Response.Write("'");
            __Global.__Current.Response.Write(" fFullTextNode='");
            __Global.__Current.Response.Write(__Global.__Current.sIif(fFullTextNode, "True", "False"));
            __Global.__Current.Response.Write("'");
            __Global.__Current.Response.Write(" fSuppress='");
            __Global.__Current.Response.Write(__Global.__Current.sIif(fSuppress, "True", "False"));
            __Global.__Current.Response.Write("'");
            __Global.__Current.Response.Write(">");
            // The oNext chain is written nested rather than as siblings, so a sequence of n tokens
            // yields n levels of Token elements and recursion that deep.
            if (oNext != null)
            {
                __Global.__Current.Response.Write("<oNext>");
                oNext.ToXml();
                __Global.__Current.Response.Write("</oNext>");
            }
            if (oParam != null)
            {
                __Global.__Current.Response.Write("<oParam>");
                oParam.ToXml();
                __Global.__Current.Response.Write("</oParam>");
            }
            __Global.__Current.Response.Write("</Token>");
        }

        [Picture]
        internal void Serialize()
        {
            IJSSerializable myInterface = null;

            // The call goes through the interface because the explicit implementation below cannot
            // be invoked on the class type directly.
            myInterface = this;
            myInterface.Serialize();
        }

        [Picture]
        void IJSSerializable.Serialize()
        {
            // Writes a brace-delimited object literal tagged with the type name, with bare field
            // names and each value passed through EscapeForSerialization.
            __Global.__Current.Response.Write("{TypeName:'ObdaLor.DrataRa.CQueryToken'");
            __Global.__Current.Response.Write(",sAxis:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sAxis));
            __Global.__Current.Response.Write(",sValue:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sValue));
            __Global.__Current.Response.Write(",nType:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(nType));
            __Global.__Current.Response.Write(",oNext:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(oNext));
            __Global.__Current.Response.Write(",oParam:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(oParam));
            __Global.__Current.Response.Write(",fSuppress:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(fSuppress));
            __Global.__Current.Response.Write(",sResults:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sResults));
            __Global.__Current.Response.Write(",fFullTextNode:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(fFullTextNode));
            __Global.__Current.Response.Write(",dtDateStart:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(dtDateStart));
            __Global.__Current.Response.Write(",dtDateEnd:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(dtDateEnd));
            __Global.__Current.Response.Write(",nStart:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(nStart));
            __Global.__Current.Response.Write(",nEnd:");
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(nEnd));
            __Global.__Current.Response.Write("}");
        }
    }
}
