using System;
using com.daltenor.artes.ihap.serialize;

namespace com.daltenor.artes.serialize.converter
{
    /// <summary>
    /// Writes and reads the objects of one type in the binary protocol; handed out by a
    /// ProtocolMapping.
    /// </summary>
    public abstract class DeSerializer
    {
        /// <summary>
        /// Writes the object's type code, then its fields.
        /// </summary>
        public abstract void writeObject(Object obj, IhapDataWriter output);

        /// <summary>
        /// Reads an object whose type code was read already: makes the instance, registers it
        /// with the reader, then reads its fields.
        /// </summary>
        public abstract Object readObject(IhapDataReader input);
    }
}
