/*
 * Maps a pair of keys to one value by nesting a dictionary keyed by the second key inside a
 * dictionary keyed by the first. Add creates the inner dictionary the first time a first key
 * appears, and after that it inserts into or overwrites inside that dictionary. The indexer setter
 * routes through Add, while the getter reads both levels directly. Enumeration flattens the
 * nesting into new DoubleKeyPairValue objects, and Equals compares two instances level by level.
 */
using System.Collections;
using System.Collections.Generic;

namespace dortezo.model {
    public class DoubleKeyDictionary<K, T, V>
        : IEnumerable<DoubleKeyPairValue<K, T, V>>,
          IEnumerable,
          System.IEquatable<DoubleKeyDictionary<K, T, V>>
        {
        /// <summary>
        /// Outer level; each first key owns its own inner dictionary, which Add creates.
        /// </summary>
        private readonly Dictionary<K, Dictionary<T, V>> m_outerDictionary;
        /// <summary>
        /// Holds whichever inner dictionary Add last created or touched; only Add assigns or reads
        /// it.
        /// </summary>
        private Dictionary<T, V> m_innerDictionary;

        public DoubleKeyDictionary() {
            m_outerDictionary = new Dictionary<K, Dictionary<T, V>>();
        }

        public V this[K index1, T index2] {
            // Throws KeyNotFoundException when either key is absent, because both lookups use the
            // Dictionary indexer.
            get { return m_outerDictionary[index1][index2]; }
            set { Add(index1, index2, value); }
        }

        /// <summary>
        /// Yields a fresh pair object per entry, so changing its properties leaves the stored value
        /// untouched; changing the dictionary mid-enumeration makes the underlying Dictionary
        /// enumerators throw.
        /// </summary>
        public IEnumerator<DoubleKeyPairValue<K, T, V>> GetEnumerator() {
            foreach (KeyValuePair<K, Dictionary<T, V>> outer in m_outerDictionary)
                foreach (KeyValuePair<T, V> inner in outer.Value)
                    yield return new DoubleKeyPairValue<K, T, V>(outer.Key, inner.Key, inner.Value);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Equal when both hold the same key pairs with equal values. A null other throws.
        /// </summary>
        public bool Equals(DoubleKeyDictionary<K, T, V> other) {
            // Outer key counts are compared first, so {a:{1:x}} against {a:{1:x}, b:{}} fails here
            // even though both hold one pair, because an empty inner dictionary still counts as a
            // key.
            if (m_outerDictionary.Keys.Count != other.m_outerDictionary.Keys.Count)
                return false;
            
            bool dictContainsAllElements = true;
            Dictionary<T, V> val;
            foreach(KeyValuePair<K, Dictionary<T, V>> entry in m_outerDictionary) {
                if (other.m_outerDictionary.ContainsKey(entry.Key) == false)
                    dictContainsAllElements = false;
                if (dictContainsAllElements == false)
                    break;
                val = other.m_outerDictionary[entry.Key];
                // A differing inner count marks failure, but the inner loop still runs; the break
                // after it ends the outer loop. For {a:{1:x}} against {a:{1:x, 2:y}}, the counts
                // are 1 and 2, so the result is false.
                if (val.Count != entry.Value.Count)
                    dictContainsAllElements = false;
                foreach (KeyValuePair<T, V> innerEntry in entry.Value) {
                    if (val.ContainsKey(innerEntry.Key) == false)
                        dictContainsAllElements = false;
                    else if (EqualityComparer<V>.Default.Equals(val[innerEntry.Key], innerEntry.Value) == false)
                        dictContainsAllElements = false;
                }
                if (dictContainsAllElements == false)
                    break;
            }

            return dictContainsAllElements;
        }

        public void Add(K key1, T key2, V value) {
            //Add a new item if the first key does not exist in m_outerDictionary
            if (!m_outerDictionary.ContainsKey(key1)) {
                // The first key is new, so its inner dictionary is built holding the single entry
                // before it is stored.
                m_innerDictionary = new Dictionary<T, V>();
                m_innerDictionary[key2] = value;
                m_outerDictionary.Add(key1, m_innerDictionary);
            }
            //If the first key value exits, then add the key/value pair to the m_outerDictionary
            else {
                //Add only if the second key doesn't exist in the m_outerDictionary
                if (!m_outerDictionary[key1].ContainsKey(key2)) {
                    // This is the stored instance, so the Add below changes the outer map in
                    // place; the reassignment that follows stores the same reference back.
                    m_innerDictionary = m_outerDictionary[key1];
                    m_innerDictionary.Add(key2, value);
                    m_outerDictionary[key1] = m_innerDictionary;
                }
                // Else update the value of the second key
                else {
                    // An existing pair is overwritten, so this Add never throws on a duplicate,
                    // unlike Dictionary.Add.
                    m_outerDictionary[key1][key2] = value;
                }
            }
        }

        public void Remove(K key1, T key2) {
            // Missing keys are ignored. The inner dictionary stays under key1 even when it becomes
            // empty.
            if (m_outerDictionary.ContainsKey(key1) && m_outerDictionary[key1].ContainsKey(key2)) {
                m_outerDictionary[key1].Remove(key2);
            }
        }
    }

    /// <summary>
    /// Detached copy of one entry made during enumeration; it keeps no link back to the dictionary.
    /// </summary>
    public class DoubleKeyPairValue<K, T, V>
        {
        private V _value;
        private K key1;
        private T key2;

        public DoubleKeyPairValue(K key1, T key2, V value) {
            Key1 = key1;
            Key2 = key2;
            Value = value;
        }

        public K Key1 { get => key1; set => key1 = value; }

        public T Key2 { get => key2; set => key2 = value; }

        public V Value { get => _value; set => _value = value; }

        public override string ToString() {
            // Parts are joined with " - "; null parts render as empty text through string
            // concatenation.
            return Key1 + " - " + Key2 + " - " + Value;
        }
    }
}
