using System;
using System.Collections;
using System.Reflection;

using com.daltenor.artes.ihap.util;
using com.daltenor.artes.serialize.converter;
namespace com.daltenor.artes.ihap.serialize
{
    /// <summary>
    /// The mapping of the binary protocol: maps go through MapDeSerializer (code 23), every other
    /// class through ObjectDeSerializer under its full type name.
    /// </summary>
    internal class BinaryProtocolMapping : ProtocolMapping
    {
        /// <summary>
        /// The code that MapDeSerializer writes.
        /// </summary>
        internal const int CODE_MAP = 23;

        public int getVersion()
        {
            return 1;
        }

        public ProtocolType getProtocolType()
        {
            return ProtocolType.BINARY_FIELD;
        }

        public DeSerializer getSerializer(Type clazz)
        {
            if (typeof(IDictionary).IsAssignableFrom(clazz))
            {
                return new MapDeSerializer(this, clazz);
            }
            return new ObjectDeSerializer(this, clazz);
        }

        public DeSerializer getSerializer(string typeName, int code)
        {
            if (code == CODE_MAP)
            {
                return getSerializer(code);
            }
            return new ObjectDeSerializer(this, getType(typeName));
        }

        /// <summary>
        /// A map is read into a Hashtable.
        /// </summary>
        public DeSerializer getSerializer(int code)
        {
            if (code == CODE_MAP)
            {
                return new MapDeSerializer(this, typeof(Hashtable));
            }
            return null;
        }

        public string getTypeName(Type type)
        {
            return type.FullName;
        }

        public string getTypeName(FieldInfo field)
        {
            return getTypeName(field.FieldType);
        }

        public Type getType(string typeName)
        {
            return TypeFinder.getType(typeName);
        }

        public string getOverloadMethodName(MethodInfo method)
        {
            return method.Name;
        }
    }
}
