using System;

namespace com.daltenor.util.management
{
    /// <summary>
    /// The open type of composite data: its item names with their descriptions and types.
    /// </summary>
    public class CompositeType : OpenType
    {
        public CompositeType(String typeName, String description, String[] itemNames, String[] itemDescriptions, OpenType[] itemTypes)
        {
        }
    }
}
