/*
 * Stores CompositeData rows in a Dictionary keyed by an UnmodifiableList of each row's index
 * values. calculateIndex reads these values from the row, using the index names of the
 * TabularType. Because UnmodifiableList compares element by element, two rows whose index items
 * hold equal values produce equal keys, and put refuses the second one. ContainsKey wraps a plain
 * array, while get and remove expect a caller-built UnmodifiableList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.daltenor.util.management
{
    /// <summary>
    /// Tabular data whose rows are keyed by the values of the type's index items.
    /// </summary>
    public class TabularDataSupport : TabularData
    {
        private TabularType _tabularType;
        private Dictionary<UnmodifiableList, CompositeData> _rows = new Dictionary<UnmodifiableList, CompositeData>();

        public TabularDataSupport(TabularType tabularType)
        {
            _tabularType = tabularType;
        }

        public TabularType getTabularType()
        {
            return _tabularType;
        }

        /// <summary>
        /// Values come out in the order of getIndexNames. For example, index names {"host","port"}
        /// on a row with host "a" and port 8 give ["a", 8].
        /// </summary>
        public Object[] calculateIndex(CompositeData value)
        {
            return value.getAll(_tabularType.getIndexNames());
        }

        public int size()
        {
            return _rows.Count;
        }

        public bool isEmpty()
        {
            return _rows.Count == 0;
        }

        public bool ContainsKey(Object[] key)
        {
            // A new list is built from the array, so a different array holding equal values still
            // finds the row.
            return _rows.ContainsKey(new UnmodifiableList(key));
        }

        public bool ContainsValue(CompositeData value)
        {
            // This checks every row with the rows' own Equals, so the cost grows with the table's
            // size.
            return _rows.ContainsValue(value);
        }

        public CompositeData get(UnmodifiableList key)
        {
            CompositeData value = null;
            // A missing key leaves value as null, so a null result means there is no such row.
            _rows.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Adds the row; a row whose index is already held is refused with an ArgumentException.
        /// </summary>
        public void put(CompositeData value)
        {
            UnmodifiableList key = new UnmodifiableList(calculateIndex(value));
            if (_rows.ContainsKey(key))
            {
                throw new ArgumentException("A row with this index is already held");
            }
            _rows.Add(key, value);
        }

        public CompositeData remove(UnmodifiableList key)
        {
            CompositeData value = get(key);
            // Removing a key that is not held changes nothing and returns null.
            _rows.Remove(key);
            return value;
        }

        public void putAll(CompositeData[] values)
        {
            foreach (CompositeData value in values)
            {
                // Rows go in one at a time, so a duplicate index stops the loop and leaves the
                // earlier rows added.
                put(value);
            }
        }

        public void clear()
        {
            _rows.Clear();
        }

        public ArrayList KeySet()
        {
            // The keys are copied, so later changes to the table do not show up in the returned
            // list.
            return new ArrayList(_rows.Keys);
        }

        public ArrayList values()
        {
            return new ArrayList(_rows.Values);
        }

        public override bool Equals(Object obj)
        {
            TabularData other = obj as TabularData;
            if (other == null || _tabularType != other.getTabularType() || other.size() != size())
            {
                return false;
            }
            foreach (KeyValuePair<UnmodifiableList, CompositeData> row in _rows)
            {
                // For a key the other table lacks, get gives null, and CompositeDataSupport.Equals
                // answers false for null.
                if (!row.Value.Equals(other.get(row.Key)))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (CompositeData value in _rows.Values)
            {
                // The row hashes are summed, so the result does not depend on the Dictionary's
                // enumeration order.
                hash += value.GetHashCode();
            }
            return hash;
        }
    }
}
