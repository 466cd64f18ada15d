using System;
using System.Collections.Generic;
using System.IO;
using com.daltenor.artes.serialize.converter;

namespace com.daltenor.artes.ihap.serialize
{
    /// <summary>
    /// Reads what BinaryIhapDataWriter wrote. A stream that ends early raises an exception.
    /// </summary>
    internal class BinaryIhapDataReader : IhapDataReader
    {
        private BinaryReader input;
        private ProtocolMapping protocolMapping;
        private List<object> refs = new List<object>();

        public BinaryIhapDataReader(Stream stream, ProtocolMapping protocolMapping)
        {
            this.input = new BinaryReader(stream);
            this.protocolMapping = protocolMapping;
        }

        /// <returns> the next byte, or -1 at the end of the stream </returns>
        public int read()
        {
            return input.BaseStream.ReadByte();
        }

        public bool readBoolean()
        {
            return input.ReadBoolean();
        }

        public byte readByte()
        {
            return input.ReadByte();
        }

        public char readChar()
        {
            return input.ReadChar();
        }

        public DateTime readDate()
        {
            return DateTime.FromBinary(input.ReadInt64());
        }

        public double readDouble()
        {
            return input.ReadDouble();
        }

        public float readFloat()
        {
            return input.ReadSingle();
        }

        public int readInt()
        {
            return input.ReadInt32();
        }

        public long readLong()
        {
            return input.ReadInt64();
        }

        public short readShort()
        {
            return input.ReadInt16();
        }

        public string readString()
        {
            return input.ReadBoolean() ? input.ReadString() : null;
        }

        public object readObject()
        {
            int code = read();
            switch (code)
            {
                case BinaryIhapDataWriter.CODE_NULL:
                    return null;
                case BinaryIhapDataWriter.CODE_BOOLEAN:
                    return readBoolean();
                case BinaryIhapDataWriter.CODE_BYTE:
                    return readByte();
                case BinaryIhapDataWriter.CODE_CHAR:
                    return readChar();
                case BinaryIhapDataWriter.CODE_DATE:
                    return readDate();
                case BinaryIhapDataWriter.CODE_DOUBLE:
                    return readDouble();
                case BinaryIhapDataWriter.CODE_FLOAT:
                    return readFloat();
                case BinaryIhapDataWriter.CODE_INT:
                    return readInt();
                case BinaryIhapDataWriter.CODE_LONG:
                    return readLong();
                case BinaryIhapDataWriter.CODE_SHORT:
                    return readShort();
                case BinaryIhapDataWriter.CODE_STRING:
                    return readString();
                case BinaryIhapDataWriter.CODE_BOOLEAN_ARRAY:
                    return readBooleanArray();
                case BinaryIhapDataWriter.CODE_BYTE_ARRAY:
                    return readByteArray();
                case BinaryIhapDataWriter.CODE_CHAR_ARRAY:
                    return readCharArray();
                case BinaryIhapDataWriter.CODE_DOUBLE_ARRAY:
                    return readDoubleArray();
                case BinaryIhapDataWriter.CODE_FLOAT_ARRAY:
                    return readFloatArray();
                case BinaryIhapDataWriter.CODE_INT_ARRAY:
                    return readIntArray();
                case BinaryIhapDataWriter.CODE_LONG_ARRAY:
                    return readLongArray();
                case BinaryIhapDataWriter.CODE_SHORT_ARRAY:
                    return readShortArray();
                case BinaryIhapDataWriter.CODE_STRING_ARRAY:
                    return readStringArray();
                case BinaryIhapDataWriter.CODE_REF:
                    return refs[readInt()];
                case ObjectDeSerializer.CODE_OBJECT:
                    return protocolMapping.getSerializer(readString(), code).readObject(this);
            }
            DeSerializer serializer = protocolMapping.getSerializer(code);
            if (serializer == null)
            {
                throw new IOException("Unknown type code " + code);
            }
            return serializer.readObject(this);
        }

        private T[] readArray<T>(Func<T> readElement)
        {
            int length = readInt();
            if (length < 0)
            {
                return null;
            }
            T[] result = new T[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = readElement();
            }
            return result;
        }

        public bool[] readBooleanArray()
        {
            return readArray(readBoolean);
        }

        public byte[] readByteArray()
        {
            return readArray(readByte);
        }

        public char[] readCharArray()
        {
            return readArray(readChar);
        }

        public double[] readDoubleArray()
        {
            return readArray(readDouble);
        }

        public float[] readFloatArray()
        {
            return readArray(readFloat);
        }

        public int[] readIntArray()
        {
            return readArray(readInt);
        }

        public long[] readLongArray()
        {
            return readArray(readLong);
        }

        public short[] readShortArray()
        {
            return readArray(readShort);
        }

        public string[] readStringArray()
        {
            return readArray(readString);
        }

        /// <summary>
        /// Numbers the object in the order it is read, as the writer numbered it.
        /// </summary>
        public void addRef(object value)
        {
            refs.Add(value);
        }
    }
}
