/*
 * Holds a set of distinct strings as Hashtable keys, with the same operations as the integer set.
 * Add and Remove ignore members already present or absent. Clone, Difference and SetUnion build
 * new sets through ToArray and Add without changing their inputs. XmlSerialize writes the members
 * to the current response.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa
{
    [Serializable()]
    [AlsoExistsOnClientAttribute()]
    public class CSetString : IXmlSerializable
    {
        /// <summary>
        /// Members are the keys, compared with ordinary case-sensitive string equality, so "A" and
        /// "a" are two members.
        /// </summary>
        private Hashtable hash;
        public CSetString() : 
                this(null)
        {
        }
        public CSetString(string[] rgx = null)
        {
            string x = default(string);
            if (rgx == null)
            {
                rgx = new string[0];
            }
            hash = new Hashtable();
            foreach (string x_loopVariable in rgx)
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
        public CSetString Clone()
        {
            CSetString Clone = default(CSetString);
#line 78
            Clone = new CSetString(ToArray());
            return Clone;
        }
        /// <summary>
        /// Order follows Hashtable enumeration, not insertion order; an empty set gives a
        /// zero-length array.
        /// </summary>
        public string[] ToArray()
        {
            string[] ToArray = default(string[]);
            DictionaryEntry de = new DictionaryEntry();
            int i = default(int);
#line 88
            ToArray = new string[(hash.Count - 1) + 1];
            i = Information.LBound(ToArray);
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                ToArray[i] = Conversion.CStr(de.Key);
                i = i + 1;
            }
            return ToArray;
        }
        public void Add(string x)
        {
            if (!(Contains(x)))
            {
                hash.Add(x, true);
            }
        }
        public void Remove(string x)
        {
            if (Contains(x))
            {
                hash.Remove(x);
            }
        }
        /// <summary>
        /// A null string makes Hashtable.Contains throw ArgumentNullException, so Add, Remove and
        /// the constructor cannot take null.
        /// </summary>
        public bool Contains(string x)
        {
            bool Contains = default(bool);
            Contains = hash.Contains(x);
            return Contains;
        }
        /// <summary>
        /// Keeps the members that setx lacks; for example, {"a", "b"} minus {"b"} is {"a"}.
        /// </summary>
        public CSetString Difference(CSetString setx)
        {
            CSetString Difference = default(CSetString);
            DictionaryEntry de = new DictionaryEntry();
            string n = null;
#line 133
            Difference = new CSetString();
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                n = Conversion.CStr(de.Key);
                if (!(setx.Contains(n)))
                {
                    Difference.Add(n);
                }
            }
            return Difference;
        }
        /// <summary>
        /// Copies this set, then adds the members of setx; {"a"} with {"a", "c"} gives {"a", "c"}.
        /// </summary>
        public CSetString SetUnion(CSetString setx)
        {
            CSetString SetUnion = default(CSetString);
            string i = null;
#line 156
            SetUnion = Clone();
            foreach (string i_loopVariable in setx.ToArray())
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
        /// Writes the members as a set element to the current response, in ToArray order.
        /// </summary>
        public void XmlSerialize(string[] rgFieldNames = null)
        {
#line 201
            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerializationArray("set", "", ToArray(), rgFieldNames));
        }
    }
}
