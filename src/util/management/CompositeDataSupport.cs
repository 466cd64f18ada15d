/*
 * Holds one record of named item values in a SortedMap, together with the CompositeType it is said
 * to follow. The constructor pairs itemNames[i] with itemValues[i]. Lookups, the copy returned by
 * values and the equality check all go through that map. Equality compares the type by reference
 * and each item with Object.Equals; the hash adds up the item hashes, so it does not depend on
 * their order.
 */
using System;

namespace com.daltenor.util.management
{
    /// <summary>
    /// Composite data holding its item values by item name.
    /// </summary>
    public class CompositeDataSupport : CompositeData
    {
        private CompositeType _compositeType;
        private SortedMap _items = new SortedMap();

        public CompositeDataSupport(CompositeType compositeType, String[] itemNames, Object[] itemValues)
        {
            _compositeType = compositeType;
            // The loop follows itemNames, so extra values are ignored. Fewer values than names
            // throws IndexOutOfRangeException.
            for (int i = 0; i < itemNames.Length; i++)
            {
                _items.Add(itemNames[i], itemValues[i]);
            }
        }

        public CompositeType getCompositeType()
        {
            return _compositeType;
        }

        public Object get(String key)
        {
            return _items[key];
        }

        public Object[] getAll(String[] keys)
        {
            Object[] result = new Object[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                result[i] = get(keys[i]);
            }
            return result;
        }

        public bool ContainsKey(String key)
        {
            return _items.ContainsKey(key);
        }

        public bool ContainsValue(Object value)
        {
            return _items.ContainsValue(value);
        }

        public SortedMap values()
        {
            // A new map is filled from the items, so adding or removing keys in the result leaves
            // this record's items unchanged.
            SortedMap result = new SortedMap();
            foreach (String key in _items.Keys)
            {
                result.Add(key, _items[key]);
            }
            return result;
        }

        public override bool Equals(Object obj)
        {
            CompositeData other = obj as CompositeData;
            // The type is compared by reference, so two CompositeType instances built from the
            // same arguments count as different. The other record's item count is taken from the
            // copy that its values method builds.
            if (other == null || _compositeType != other.getCompositeType() || other.values().Count != _items.Count)
            {
                return false;
            }
            foreach (String key in _items.Keys)
            {
                if (!other.ContainsKey(key) || !Object.Equals(_items[key], other.get(key)))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (Object value in _items.Values)
            {
                // A null item adds 0. Summing gives equal records the same hash whatever order the
                // values come in.
                hash += (value == null ? 0 : value.GetHashCode());
            }
            return hash;
        }
    }
}
