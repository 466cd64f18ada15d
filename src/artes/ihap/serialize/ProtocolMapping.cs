/*
 * Maps CLR types, fields and method overloads to protocol type names, numeric codes and
 * DeSerializer instances, in both directions. It also reports the mapping's version and
 * ProtocolType.
 */
using System;
using System.Reflection;

using com.daltenor.artes.serialize.converter;
namespace com.daltenor.artes.ihap.serialize;

public interface ProtocolMapping {
    int getVersion();

    ProtocolType getProtocolType();

    DeSerializer getSerializer(Type clazz);

    DeSerializer getSerializer(string typeName,
                                                    int code);

    DeSerializer getSerializer(int code);

    string getTypeName(Type type);

    string getTypeName(FieldInfo field);

    Type getType(string typeName);

    string getOverloadMethodName(MethodInfo method);
}

/// <summary>
/// There are two protocol kinds, BINARY_HASH and BINARY_FIELD.
/// </summary>
public enum ProtocolType { BINARY_HASH, BINARY_FIELD }
