/*
 * Wraps a copy of an object array as a read-only collection with value equality, so that it can
 * key the Dictionary of rows in TabularDataSupport. Cloning the array means later writes to the
 * caller's array cannot change a stored key. Equals compares position by position with
 * Object.Equals. The hash folds the element hashes in order, multiplying by 31 at each step, with
 * null counting as 0.
 */
using System;
using System.Collections.ObjectModel;

namespace com.daltenor.util.management
{
    /// <summary>
    /// A read-only list of index values; equal, and hashing alike, when its elements are.
    /// </summary>
    public class UnmodifiableList : ReadOnlyCollection<Object>
    {
        public UnmodifiableList(Object[] values)
            : base((Object[])values.Clone())
        {
        }

        public override bool Equals(Object obj)
        {
            UnmodifiableList other = obj as UnmodifiableList;
            if (other == null || other.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (!Object.Equals(this[i], other[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 1;
            foreach (Object value in this)
            {
                hash = 31 * hash + (value == null ? 0 : value.GetHashCode());
            }
            return hash;
        }
    }
}
