namespace com.daltenor.util.management
{
    /// <summary>
    /// Map is a collection of unique key-(value-list) pairs. Duplicate 
    /// keys are not allowed, and all key have only one uniqe entry.
    /// </summary>
    /// @versin $Revision: 57176 $
    /// @since 1.0
    internal class Map : SortedMap
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Map()
            : base()
        {
        }
    }
}
