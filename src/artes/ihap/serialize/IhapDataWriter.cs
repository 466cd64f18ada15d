/*
 * Declares the write side of a serialization stream, whose methods match IhapDataReader's type by
 * type. It adds writeNull and a fuller set of reference calls.
 */
using System;

namespace com.daltenor.artes.ihap.serialize;

public interface IhapDataWriter {
    void write(int value);
    /// <summary>
    /// No reader method is named for null, so a null written here comes back only through the
    /// reader's general reads.
    /// </summary>
    void writeNull();
    void writeBoolean(bool value);
    void writeByte(byte value);
    void writeChar(char value);
    void writeDate(DateTime value);
    void writeDouble(double value);
    void writeFloat(float value);
    void writeInt(int value);
    void writeLong(long value);
    void writeShort(short value);
    void writeString(string value);

    void writeObject(object value);
    void writeBooleanArray(bool[] value);
    void writeByteArray(byte[] value);
    void writeCharArray(char[] value);
    void writeDoubleArray(double[] value);
    void writeFloatArray(float[] value);
    void writeIntArray(int[] value);
    void writeLongArray(long[] value);
    void writeShortArray(short[] value);
    void writeStringArray(string[] value);
    /// <summary>
    /// Reference tracking here can add, test and remove objects, and each of these calls returns a
    /// bool.
    /// </summary>
    bool addRef(object value);
    bool containsRef(object value);
    bool removeRef(object obj);
}
