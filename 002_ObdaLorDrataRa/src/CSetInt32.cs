/*
 * Holds a set of distinct integers as the keys of a Hashtable, with set operations that return new
 * sets and an XML writer for the response. Add and Remove do nothing for members already present
 * or absent, so no member is stored twice. Clone, Difference and SetUnion build their results
 * through ToArray and Add and never change either input.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa
{
    [Serializable()]
    [AlsoExistsOnClientAttribute()]
    public class CSetInt32 : IXmlSerializable
    {
        /// <summary>
        /// Members are the keys; each value is just true.
        /// </summary>
        private Hashtable hash;
        public CSetInt32() : 
                this(null)
        {
        }
        public CSetInt32(int[] rgx = null)
        {
            int x = default(int);
            if (rgx == null)
            {
                rgx = new int[0];
            }
            hash = new Hashtable();
            foreach (int x_loopVariable in rgx)
            {
                x = x_loopVariable;
#line 64
                Add(x);
            }
        }
        public int Count
        {
            get
            {
                int Count = default(int);
                Count = hash.Count;
                return Count;
            }
        }
        public CSetInt32 Clone()
        {
            CSetInt32 Clone = default(CSetInt32);
#line 78
            Clone = new CSetInt32(ToArray());
            return Clone;
        }
        /// <summary>
        /// Array order follows Hashtable enumeration, not insertion or numeric order; an empty set
        /// gives a zero-length array.
        /// </summary>
        public int[] ToArray()
        {
            int[] ToArray = default(int[]);
            DictionaryEntry de = new DictionaryEntry();
            int i = default(int);
#line 88
            ToArray = new int[(hash.Count - 1) + 1];
            i = Information.LBound(ToArray);
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                ToArray[i] = Conversion.CLng(de.Key);
                i = i + 1;
            }
            return ToArray;
        }
        public void Add(int x)
        {
            if (!(Contains(x)))
            {
                hash.Add(x, true);
            }
        }
        public void Remove(int x)
        {
            if (Contains(x))
            {
                hash.Remove(x);
            }
        }
        public bool Contains(int x)
        {
            bool Contains = default(bool);
            Contains = hash.Contains(x);
            return Contains;
        }
        /// <summary>
        /// Returns the members of this set that setx lacks; for example, {1, 2, 3} minus {2, 4} is
        /// {1, 3}.
        /// </summary>
        public CSetInt32 Difference(CSetInt32 setx)
        {
            CSetInt32 Difference = default(CSetInt32);
            DictionaryEntry de = new DictionaryEntry();
            int n = default(int);
#line 133
            Difference = new CSetInt32();
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                n = Conversion.CLng(de.Key);
                if (!(setx.Contains(n)))
                {
                    Difference.Add(n);
                }
            }
            return Difference;
        }
        /// <summary>
        /// Copies this set, then adds each member of setx; {1, 2} with {2, 5} gives {1, 2, 5}.
        /// </summary>
        public CSetInt32 SetUnion(CSetInt32 setx)
        {
            CSetInt32 SetUnion = default(CSetInt32);
            int i = default(int);
#line 156
            SetUnion = Clone();
            foreach (int i_loopVariable in setx.ToArray())
            {
                i = i_loopVariable;
                if (!(SetUnion.Contains(i)))
                {
                    SetUnion.Add(i);
                }
            }
            return SetUnion;
        }
        public void XmlSerialize()
        {
            XmlSerialize(null);
        }
        /// <summary>
        /// Writes the members as a set element straight to the current response, in ToArray order.
        /// </summary>
        public void XmlSerialize(string[] rgFieldNames = null)
        {
#line 201
            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerializationArray("set", "", ToArray(), rgFieldNames));
        }
    }
}
