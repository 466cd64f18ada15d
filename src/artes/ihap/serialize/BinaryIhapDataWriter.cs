using System;
using System.Collections.Generic;
using System.IO;

namespace com.daltenor.artes.ihap.serialize
{
    /// <summary>
    /// Writes the binary protocol to a stream. writeObject puts a type code before each value.
    /// </summary>
    internal class BinaryIhapDataWriter : IhapDataWriter
    {
        internal const int CODE_NULL = 0;
        internal const int CODE_BOOLEAN = 1;
        internal const int CODE_BYTE = 2;
        internal const int CODE_CHAR = 3;
        internal const int CODE_DATE = 4;
        internal const int CODE_DOUBLE = 5;
        internal const int CODE_FLOAT = 6;
        internal const int CODE_INT = 7;
        internal const int CODE_LONG = 8;
        internal const int CODE_SHORT = 9;
        internal const int CODE_STRING = 10;
        internal const int CODE_BOOLEAN_ARRAY = 11;
        internal const int CODE_BYTE_ARRAY = 12;
        internal const int CODE_CHAR_ARRAY = 13;
        internal const int CODE_DOUBLE_ARRAY = 14;
        internal const int CODE_FLOAT_ARRAY = 15;
        internal const int CODE_INT_ARRAY = 16;
        internal const int CODE_LONG_ARRAY = 17;
        internal const int CODE_SHORT_ARRAY = 18;
        internal const int CODE_STRING_ARRAY = 19;
        /// <summary>
        /// A back-reference: the number of an object written before follows.
        /// </summary>
        internal const int CODE_REF = 21;

        private BinaryWriter output;
        private ProtocolMapping protocolMapping;
        private Dictionary<object, int> refs = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

        public BinaryIhapDataWriter(Stream stream, ProtocolMapping protocolMapping)
        {
            this.output = new BinaryWriter(stream);
            this.protocolMapping = protocolMapping;
        }

        public void write(int value)
        {
            output.Write((byte)value);
        }

        public void writeNull()
        {
            write(CODE_NULL);
        }

        public void writeBoolean(bool value)
        {
            output.Write(value);
        }

        public void writeByte(byte value)
        {
            output.Write(value);
        }

        public void writeChar(char value)
        {
            output.Write(value);
        }

        public void writeDate(DateTime value)
        {
            output.Write(value.ToBinary());
        }

        public void writeDouble(double value)
        {
            output.Write(value);
        }

        public void writeFloat(float value)
        {
            output.Write(value);
        }

        public void writeInt(int value)
        {
            output.Write(value);
        }

        public void writeLong(long value)
        {
            output.Write(value);
        }

        public void writeShort(short value)
        {
            output.Write(value);
        }

        /// <summary>
        /// A flag tells a null string from a written one.
        /// </summary>
        public void writeString(string value)
        {
            output.Write(value != null);
            if (value != null)
            {
                output.Write(value);
            }
        }

        public void writeObject(object value)
        {
            if (value == null)
            {
                writeNull();
            }
            else if (value is bool)
            {
                write(CODE_BOOLEAN);
                writeBoolean((bool)value);
            }
            else if (value is byte)
            {
                write(CODE_BYTE);
                writeByte((byte)value);
            }
            else if (value is char)
            {
                write(CODE_CHAR);
                writeChar((char)value);
            }
            else if (value is DateTime)
            {
                write(CODE_DATE);
                writeDate((DateTime)value);
            }
            else if (value is double)
            {
                write(CODE_DOUBLE);
                writeDouble((double)value);
            }
            else if (value is float)
            {
                write(CODE_FLOAT);
                writeFloat((float)value);
            }
            else if (value is int)
            {
                write(CODE_INT);
                writeInt((int)value);
            }
            else if (value is long)
            {
                write(CODE_LONG);
                writeLong((long)value);
            }
            else if (value is short)
            {
                write(CODE_SHORT);
                writeShort((short)value);
            }
            else if (value is string)
            {
                write(CODE_STRING);
                writeString((string)value);
            }
            else if (value is bool[])
            {
                write(CODE_BOOLEAN_ARRAY);
                writeBooleanArray((bool[])value);
            }
            else if (value is byte[])
            {
                write(CODE_BYTE_ARRAY);
                writeByteArray((byte[])value);
            }
            else if (value is char[])
            {
                write(CODE_CHAR_ARRAY);
                writeCharArray((char[])value);
            }
            else if (value is double[])
            {
                write(CODE_DOUBLE_ARRAY);
                writeDoubleArray((double[])value);
            }
            else if (value is float[])
            {
                write(CODE_FLOAT_ARRAY);
                writeFloatArray((float[])value);
            }
            else if (value is int[])
            {
                write(CODE_INT_ARRAY);
                writeIntArray((int[])value);
            }
            else if (value is long[])
            {
                write(CODE_LONG_ARRAY);
                writeLongArray((long[])value);
            }
            else if (value is short[])
            {
                write(CODE_SHORT_ARRAY);
                writeShortArray((short[])value);
            }
            else if (value is string[])
            {
                write(CODE_STRING_ARRAY);
                writeStringArray((string[])value);
            }
            else if (containsRef(value))
            {
                write(CODE_REF);
                writeInt(refs[value]);
            }
            else
            {
                // numbered before its fields, in the order the reader registers it
                addRef(value);
                protocolMapping.getSerializer(value.GetType()).writeObject(value, this);
            }
        }

        /// <summary>
        /// The length comes first, -1 for a null array.
        /// </summary>
        private void writeArray<T>(T[] value, Action<T> writeElement)
        {
            writeInt(value == null ? -1 : value.Length);
            if (value != null)
            {
                foreach (T element in value)
                {
                    writeElement(element);
                }
            }
        }

        public void writeBooleanArray(bool[] value)
        {
            writeArray(value, writeBoolean);
        }

        public void writeByteArray(byte[] value)
        {
            writeArray(value, writeByte);
        }

        public void writeCharArray(char[] value)
        {
            writeArray(value, writeChar);
        }

        public void writeDoubleArray(double[] value)
        {
            writeArray(value, writeDouble);
        }

        public void writeFloatArray(float[] value)
        {
            writeArray(value, writeFloat);
        }

        public void writeIntArray(int[] value)
        {
            writeArray(value, writeInt);
        }

        public void writeLongArray(long[] value)
        {
            writeArray(value, writeLong);
        }

        public void writeShortArray(short[] value)
        {
            writeArray(value, writeShort);
        }

        public void writeStringArray(string[] value)
        {
            writeArray(value, writeString);
        }

        /// <summary>
        /// Numbers the object in the order of its first write; false when it was known.
        /// </summary>
        public bool addRef(object value)
        {
            return refs.TryAdd(value, refs.Count);
        }

        public bool containsRef(object value)
        {
            return refs.ContainsKey(value);
        }

        public bool removeRef(object obj)
        {
            return refs.Remove(obj);
        }
    }
}
