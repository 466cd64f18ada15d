using System;
using System.Collections;

namespace com.daltenor.artes.ihap.serialize
{
    /// <summary>
    /// de-serializer to deserialize java maps.
    /// </summary>
    /// @version $Revision: 57176 $
    internal class MapDeSerializer : ObjectDeSerializer
    {

        public MapDeSerializer(ProtocolMapping protocolMapping, Type cl)
            : base(protocolMapping, cl)
        { }

        /// <summary>
        /// Writes the code to the chararray
        /// </summary>
        /// <param name="output">to write to</param>
        protected internal override void writeCode(IhapDataWriter output)
        {
            // Type code that identifies a map in the stream; the reader must expect the same
            // value.
            output.write(BinaryProtocolMapping.CODE_MAP);
        }

        /// <summary>
        /// Writes the fields to the chararray
        /// </summary>
        /// <param name="obj">to write to</param>
        /// <param name="output">to write to</param>
        protected internal override void writeFields(Object obj, IhapDataWriter output)
        {
            IDictionary map = (IDictionary)obj;
            // Count comes first, then key and value alternating; readFields depends on exactly
            // this order.
            output.writeInt(map.Count);
            foreach (Object key in map.Keys)
            {
                output.writeObject(key);
                output.writeObject(map[key]);
            }
            base.writeFields(obj, output);
        }

        /// <summary>
        /// Reads the map values from the IhapDataReader
        /// </summary>
        /// <param name="obj">the result to read into</param>
        /// <param name="input">to read from</param>
        protected internal override void readFields(Object obj, IhapDataReader input)
        {
            // test if we support this map
            IDictionary map = null;
            // Entries are read even when the target is not a dictionary so the stream stays
            // aligned; they are then discarded.
            if (obj is IDictionary)
                map = (IDictionary)obj;
            // read the map out of the input data
            int n = input.readInt();
            for (int i = 0; i < n; i++)
            {
                Object key = input.readObject();
                Object value = input.readObject();
                // add it into the previously create map
                if (map != null)
                    map[key] = value;
            }
            // read the fields of the super class
            base.readFields(obj, input);
        }

        /// <summary>
        /// Checks the class to see if it is from the core
        /// </summary>
        /// <param name="actClass">The class to check</param>
        /// <returns>bool</returns>
        protected internal override bool useFields(Type actClass)
        {
            // Types whose namespace starts with "System" are core classes whose state is written
            // above, so the field walk stops there; a type with no namespace would throw here.
            return actClass != null && actClass.Namespace.StartsWith("System");
        }
    }
}
