using System.Collections;
using System.Collections.Generic;

namespace com.daltenor.util.management
{
    /// <summary>
    /// SortedMap is a collection of unique key-(value-list) pairs. 
    /// </summary>
    /// @since 1.0
    /// @version $Revision: 57176 $
    /// 
    public class SortedMap : SortedList
    {

        /// <summary>
        /// Constructor
        /// </summary>	
        public SortedMap()
            : base(new AsciiComparer())
        {
        }
    }
}
