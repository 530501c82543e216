/*
 * Orders integer node ids so that each node comes after every node in its adjacency entry, using a
 * depth-first search over an adjacency table. The constructor checks that the table refers only to
 * listed nodes, and TopoSort throws if the edges form a cycle.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
    internal class CGraphInt32
    {
        public const string UNKNOWN_NODE_ERROR = @"Adjacency list contains node not in node list.";
        public const string CYCLE_ERROR = @"Cycle detected in graph.";

        /// <summary>
        /// Maps a node id to an int[] of the ids it points to. A node with no entry is treated as
        /// having no outgoing edges.
        /// </summary>
        private System.Collections.Hashtable hashrgxAdj;
        private int[] rgxNode;

        /* internal  */ 
        internal CGraphInt32(int[] rgxNode, System.Collections.Hashtable hashrgxAdj)
        {
            this.rgxNode = new int[0];

            // Every key and every adjacent id must appear in rgxNode; otherwise construction fails
            // with UNKNOWN_NODE_ERROR.
            if (AdjacencyContainsUnknownNode(rgxNode, hashrgxAdj))
            {
                throw new System.ArgumentException(UNKNOWN_NODE_ERROR);
            }

            this.rgxNode = rgxNode;
            this.hashrgxAdj = hashrgxAdj;
        }

        bool AdjacencyContainsUnknownNode(int[] rgxNode, System.Collections.Hashtable hashrgxAdj)
        {
            CSetInt32 a = null;
            System.Collections.DictionaryEntry b = default(System.Collections.DictionaryEntry);
            System.Collections.IEnumerator c = null;
            int[] d = null;
            int e = 0;
            System.Collections.IEnumerator f = null;
            bool g = false;

            a = new CSetInt32(rgxNode);
            c = hashrgxAdj.GetEnumerator();
            while(c.MoveNext())
            {
                b = (System.Collections.DictionaryEntry) c.Current;
                // Keys are converted here before the check, but TopoSortVisit looks them up as
                // boxed Int32 values, so adjacency is found there only for keys stored as Int32.
                if(!a.Contains(Conversion.CLng(b.Key)))
                {
                    g = true;
                    return g;
                }
                d = (int[]) b.Value;
                f = d.GetEnumerator();
                while(f.MoveNext())
                {
                    e = (int) f.Current;
                    if(!a.Contains(e))
                    {
                        g = true;
                        return g;
                    }
                }
            }
            g = false;
            return g;
        }

        // NOTE: We don't check some conditions which could screw things up.
        //       Assumes the full set is in hashtable and there is exactly one entry for each
        //       node and keys are node ids, values are arrays of n. ids.
        //       1. No duplicates in node adjacency arrays (), 1 -> 3, 1 -> 3)
        //       Node Ids not distinct
        /* internal */ 
        internal int[] TopoSort()
        {
            System.Collections.ArrayList a = null;
            CSetInt32 b = null;
            CSetInt32 c = null;
            int d = 0;
            System.Collections.IEnumerator e = null;
            int[] f = null;

            a = new System.Collections.ArrayList();
            b = new CSetInt32(null);
            c = new CSetInt32(null);
            // A search starts from every node in array order, so nodes with no edges are included
            // too. Nodes already completed return at once.
            e = rgxNode.GetEnumerator();
            while(e.MoveNext())
            {
                d = (int) e.Current;
                TopoSortVisit(d, hashrgxAdj, b, c, a);
            }
            f = ObdaLor.Core.Arrays.ArrayFromICollectionInt32(a);

            return f;
        }

        static void TopoSortVisit(int x, System.Collections.Hashtable hashrgxAdj,
                CSetInt32 setxVisit, CSetInt32 setxComplete, System.Collections.ArrayList list)
        {
            int[] a = null;
            int b = 0;
            System.Collections.IEnumerator c = null;

            // A node that is in setxVisit but not yet in setxComplete is still on the current
            // search path, so reaching it again means the graph has a cycle.
            if(setxVisit.Contains(x) && !setxComplete.Contains(x))
            {
                throw new System.ArgumentException(CYCLE_ERROR);
            }
            if(setxComplete.Contains(x))
            {
                return;
            }

            setxVisit.Add(x);
            if(hashrgxAdj.Contains(x))
            {
                a = (int[])hashrgxAdj[x];
                c = a.GetEnumerator();
                while(c.MoveNext())
                {
                    b = (int) c.Current;
                    TopoSortVisit(b, hashrgxAdj, setxVisit, setxComplete, list);
                }
            }
            // A node is added only after all of its successors. For example, nodes [1,2,3] with
            // 1→[2] and 2→[3] give [3,2,1].
            list.Add(x);
            setxComplete.Add(x);
        }
    }
}
