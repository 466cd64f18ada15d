namespace com.daltenor.util.management;

/// <summary>
/// A set of named items described by its composite type.
/// </summary>
public interface CompositeData {
    /// <summary>
    /// Returns the composite type corresponding to this composite data instance.
    /// </summary>
    CompositeType getCompositeType();

    /// <summary>
    /// Returns the value of the specified item in this composite.
    /// </summary>
    object @get(string key);

    /// <summary>
    /// Returns the values of the specified items in this composite.
    /// </summary>
    object[] getAll(string[] keys);

    /// <summary>
    /// Returns true if and only if this composite data contains an item whose name is the specified string. 
    /// </summary>
    bool ContainsKey(string key);

    /// <summary>
    /// Returns true if and only if this composite data contains an item whose value is the specified value. 
    /// </summary>
    bool ContainsValue(object value);

    /// <summary>
    /// Returns a view of the values in this composite data.  The values are returned in the order of the item names in the composite type. 
    /// </summary>
    SortedMap values();

    /// <summary>
    /// Declared so that implementations define value equality and a matching hash code.
    /// </summary>
    bool Equals(object obj);

    int GetHashCode();
}
