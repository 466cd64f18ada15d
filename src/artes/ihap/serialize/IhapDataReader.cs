/*
 * Declares the read side of a serialization stream, with primitive, date and string reads, typed
 * array reads and a general object read. addRef lets the caller register an object it has read,
 * and returns nothing.
 */
using System;

namespace com.daltenor.artes.ihap.serialize;

public interface IhapDataReader {
    int read();
    bool readBoolean();
    byte readByte();
    char readChar();
    DateTime readDate();
    double readDouble();
    float readFloat();
    int readInt();
    long readLong();
    short readShort();
    string readString();

    object readObject();
    bool[] readBooleanArray();
    byte[] readByteArray();
    char[] readCharArray();
    double[] readDoubleArray();
    float[] readFloatArray();
    int[] readIntArray();
    long[] readLongArray();
    short[] readShortArray();
    string[] readStringArray();
    void addRef(object value);
}
