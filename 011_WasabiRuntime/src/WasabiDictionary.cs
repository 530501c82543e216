using System;
using System.Collections.Generic;
using Wasabi.Runtime;

namespace Wasabi.Runtime
{
    /// <summary>
    /// Wasabi implementation of a dictionary that overrides the way missing keys
    /// are handled.  Wasabi dictionaries do not throw an exception when keys are
    /// missing, instead NULL is returned.
    /// </summary>
    [Serializable]
    public sealed class WasabiDictionary<T> : IDictionary<string,T>
    {
        Dictionary<string, T> data = new Dictionary<string, T>();
        /// <summary>
        /// True only on Mono. There, key order comes from the keys list instead of the backing
        /// dictionary.
        /// </summary>
        private bool storeKeys;

        // lists are implemented differently across supported platforms causing details of
        // iteration to be different.  Order is preserved on .NET, order is reversed on mono.
        // In order to always get the same order, keep a list and use the list instead of
        // dictionary values.
        private List<string> keys;

        public WasabiDictionary()
        {
            // Decided once per instance at construction, so every later branch on storeKeys is
            // stable for the life of the dictionary.
            this.storeKeys = Information.IsRunningOnMono();
            if (this.storeKeys)
            {
                this.keys = new List<string>();
            }
        }

        /// <summary>
        /// Given a key, report whether it exists in the dictionary
        /// </summary>
        /// <param name="key">The key to look for</param>
        /// <returns>True when the key exists in the dictionary</returns>
        [return : WasabiType("boolean")]
        public bool  Exists(string key)
        {
            return data.ContainsKey(key);
        }

        private S[] ToArray<S>(ICollection<S> coll)
        {
            S[] result = new S[coll.Count];
            coll.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Retrieve the legacy items collection
        /// </summary>
        public T[] Items()
        {
            // Value order follows Keys(), so Items() lines up index by index with Keys().
            if (this.storeKeys)
            {
                return keys.ConvertAll<T>(delegate(string k) { return data[k]; }).ToArray();
            }
            return ToArray(data.Values);
        }

        /// <summary>
        /// Retrieve the legacy keys collection
        /// </summary>
        public string[] Keys()
        {
            if (this.storeKeys)
            {
                return keys.ToArray();
            }
            else
            {
                return ToArray(data.Keys);
            }
        }

        /// <summary>
        /// Add a new key and value pair to the dictionary
        /// </summary>
        /// <param name="key">The name of the key</param>
        /// <param name="val">The value for the key</param>
        public void Add(string key, T val)
        {
            // Throws on a duplicate key, unlike the indexer setter, which overwrites. The list is
            // updated only after the add succeeds, so it never gains a key the dictionary
            // rejected.
            data.Add(key, val);
            // List.Contains is a linear scan, so on Mono each insert costs O(n) in the key count.
            if (this.storeKeys && !keys.Contains(key))
            {
                keys.Add(key);
            }
        }

        /// <summary>
        /// Remove a key and its associated value from the dictionary
        /// </summary>
        /// <param name="key">The key to remove</param>
        public void Remove(string key)
        {
            data.Remove(key);
            if (this.storeKeys)
            {
                keys.Remove(key);
            }
        }

        /// <summary>
        /// Empty the dictionary of all existing items
        /// </summary>
        public void RemoveAll()
        {
            data.Clear();
            if (this.storeKeys)
            {
                keys.Clear();
            }
        }

        /// <summary>
        /// Legacy type for returning the number of elements in the dictionary
        /// </summary>
        [WasabiType("int32")]
        public int Count
        {
            get { return data.Count; }
        }

        /// <summary>
        /// A convenient way to retrieve values and associate them with keys
        /// </summary>
        public T this[string key]
        {
            get
            {
                if (data.ContainsKey(key))
                {
                    return data[key];
                }
                else
                {
                    // A missing key yields default(T), null for reference types, instead of
                    // throwing. A lookup therefore cannot tell a missing key from a stored default
                    // value.
                    return default(T);
                }
            }
            set
            {
                data[key] = value;
                if (this.storeKeys && !keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
        }

        /// <summary>
        /// This may return a different object per platform.  There is no implementation of
        /// compare mode and case sensitivity is determined by the operating system file system.
        /// </summary>
        public object CompareMode
        {
            // Always reports 0; setting it always throws.
            get { return 0; }
            set { throw new NotImplementedException(); }
        }


        #region IDictionary<string,T> Members

        void IDictionary<string, T>.Add(string key, T value)
        {
            Add(key, value);
        }

        bool IDictionary<string, T>.ContainsKey(string key)
        {
            return Exists(key);
        }

        ICollection<string> IDictionary<string, T>.Keys
        {
            get { return Keys(); }
        }

        bool IDictionary<string, T>.Remove(string key)
        {
            // Exists is checked before removing because Remove returns nothing to report whether a
            // key was present.
            bool ret = Exists(key);
            Remove(key);
            return ret;
        }

        bool IDictionary<string, T>.TryGetValue(string key, out T value)
        {
            if (data.ContainsKey(key))
            {
                value = data[key];
                return true;
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        ICollection<T> IDictionary<string, T>.Values
        {
            get { return Items(); }
        }

        T IDictionary<string, T>.this[string key]
        {
            get
            {
                return this[key];
            }
            set
            {
                this[key] = value;
            }
        }

        void ICollection<KeyValuePair<string,T>>.Add(KeyValuePair<string, T> item)
        {
            Add(item.Key, item.Value);
        }

        void ICollection<KeyValuePair<string,T>>.Clear()
        {
            RemoveAll();
        }

        bool ICollection<KeyValuePair<string,T>>.Contains(KeyValuePair<string, T> item)
        {
            if (Exists(item.Key))
            {
                // Throws NullReferenceException when the stored value is null.
                return this[item.Key].Equals(item.Value);
            }
            else
            {
                return false;
            }
        }

        void ICollection<KeyValuePair<string,T>>.CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
        {
            if (array == null)
            {
                // An empty array with index 0 is rejected by the next check, even when the
                // dictionary is empty.
                throw new ArgumentNullException("array", "array is " + "nullNothingnullptra null reference " + "(Nothing in Visual Basic).");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex", "arrayIndex is less than 0.");
            }
            if (arrayIndex >= array.Length)
            {
                throw new ArgumentException("arrayIndex is equal to or greater than " + "the length of array.");
            }
            try
            {
                foreach (KeyValuePair<string, T> pair in this)
                {
                    array[arrayIndex++] = pair;
                }
            }
            catch (IndexOutOfRangeException exception)
            {
                throw new ArgumentException("The number of elements in the source ICollection<(Of " + "<(T>)>) is greater than the available space from " + "arrayIndex to the end of the destination array.", exception);
            }
        }

        int ICollection<KeyValuePair<string,T>>.Count
        {
            get { return this.Count; }
        }

        bool ICollection<KeyValuePair<string,T>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string,T>>.Remove(KeyValuePair<string, T> item)
        {
            if (Exists(item.Key))
            {
                // Removes on the key alone; the value in the pair is not compared.
                this.Remove(item.Key);
                return true;
            }
            else
            {
                return false;
            }
        }

        IEnumerator<KeyValuePair<string, T>> IEnumerable<KeyValuePair<string, T>>.GetEnumerator()
        {
            // Keys are snapshotted first, so changes made during enumeration do not break the
            // loop. A key removed after the snapshot throws at data[k].
            string[] keys = this.Keys();
            foreach (string k in keys)
            {
                KeyValuePair<string, T> pair
                    = new KeyValuePair<string, T>(k, data[k]);
                yield return pair;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, T>>)this).GetEnumerator();
        }

        #endregion
    }
}
