using System;

namespace com.daltenor.util.management
{
    /// <summary>
    /// The open type of tabular data: the type of its rows and the items that index them.
    /// </summary>
    public class TabularType : OpenType
    {
        private String[] _indexNames;

        public TabularType(String typeName, String description, CompositeType rowType, String[] indexNames)
        {
            _indexNames = indexNames;
        }

        public String[] getIndexNames()
        {
            return _indexNames;
        }
    }
}
