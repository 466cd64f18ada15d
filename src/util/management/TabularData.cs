/*
 * Declares a table of CompositeData rows, with index calculation, size checks, lookup, insert,
 * removal and clearing, plus key and value lists.
 */
using System.Collections;

namespace com.daltenor.util.management;

public interface TabularData {
    TabularType getTabularType();

    object[] calculateIndex(CompositeData value);

    int size();

    bool isEmpty();

    bool ContainsKey(object[] key);

    bool ContainsValue(CompositeData value);

    /// <summary>
    /// Lookup and removal take an UnmodifiableList key, while ContainsKey takes an object array.
    /// </summary>
    CompositeData @get(UnmodifiableList key);

    void put(CompositeData value);

    CompositeData @remove(UnmodifiableList key);

    void putAll(CompositeData[] values);

    void clear();

    ArrayList KeySet();

    ArrayList values();

    bool Equals(object obj);

    int GetHashCode();
}
