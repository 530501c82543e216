/*
 * Keeps a set of distinct warnings as the keys of a Hashtable, so membership follows CWarning's
 * Equals and GetHashCode: reason, person and project. Union and difference build new sets and
 * leave both operands unchanged. Clone and ToArray copy references to the warnings, not the
 * warnings themselves.
 */
namespace ObdaLor.DrataRa.EBS
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using ObdaLor.Core;
    using System.Collections;

    [Serializable()]
	[AlsoExistsOnClient()]
		public class CSetCWarning
        : IXmlSerializable
    {

        private System.Collections.Hashtable hash;
        public CSetCWarning()
			: this((CWarning[])null)
		{
		}

		public CSetCWarning([Optional] CWarning[] rgx)
		{
			if (null == rgx)
			{
				rgx = new CWarning[0];
			}
			hash = new Hashtable();
            foreach (CWarning x in rgx)
			{
				Add(x);
			}
		}

		public int Count
		{
            get
			{
                return hash.Count;
			}
		}

		public CSetCWarning Clone()
		{
			return new CSetCWarning(ToArray());
		}

		public CWarning[] ToArray()
		{
			System.Collections.DictionaryEntry de = new System.Collections.DictionaryEntry();

			// 1 + (Count - 1) is Count, so an empty set gives an empty array. Entries come out in
			// the Hashtable's enumeration order, not in the order they were added.
			CWarning[] rgx = new CWarning[1 + (hash.Count - 1)];
            int i = Information.LBound(rgx, null);
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                rgx[i] = (CWarning)de.Key;
                ++i;
            }

            return rgx;
        }

		public void Add(CWarning x)
		{
			// The check stops Hashtable.Add from throwing on a warning equal to one already held;
			// the first one added stays in the set.
			if (!Contains(x))
			{
				hash.Add(x, true);
			}
		}

		public void Remove(CWarning x)
		{
			if (Contains(x))
			{
				hash.Remove(x);
			}
		}

		public bool Contains(CWarning x)
		{
			return hash.Contains(x);
		}

		/// <summary>
		/// Returns the warnings in this set that setx lacks, e.g. {A,B} minus {B,C} is {A}.
		/// </summary>
		public CSetCWarning Difference(CSetCWarning setx)
		{
			CSetCWarning functionReturnValue = null;
			System.Collections.DictionaryEntry de = new System.Collections.DictionaryEntry();
            CSetCWarning setRet = new CSetCWarning();
            foreach (DictionaryEntry de_loopVariable in hash)
            {
                de = de_loopVariable;
                CWarning x = (CWarning)de.Key;
                if (!setx.Contains(x))
                {
                    setRet.Add(x);
                }
            }
            functionReturnValue = setRet;
			return functionReturnValue;
		}

		public CSetCWarning SetUnion(CSetCWarning setx)
		{
			CSetCWarning functionReturnValue = null;
            CWarning x = null;
            // Starts from a copy of this set so that neither operand is modified.
            CSetCWarning setRet = Clone();

            foreach (CWarning x_loopVariable in setx.ToArray())
            {
                x = x_loopVariable;
                if (!setRet.Contains(x))
                {
                    setRet.Add(x);
                }
            }

            functionReturnValue = setRet;
			return functionReturnValue;
		}

        public void XmlSerialize()
        {
            XmlSerialize(null);
        }

        public void XmlSerialize([Optional] string[] rgFieldNames)
        {
            // Writes the warnings as an array named set, passing rgFieldNames on to
            // XmlEscapeForSerializationArray.
            __Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerializationArray("set", "", this.ToArray(), rgFieldNames));
        }
    }
}
