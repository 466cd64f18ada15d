/*
 * Declares a cloneable set of named fields. Fields can be read, set, removed and listed one at a
 * time or through matching name and value arrays, and the set can be checked for validity and
 * compared for equality.
 */
using System;

namespace com.daltenor.artes.imon.serialize;

internal interface Descriptor
    : ICloneable {
    object getFieldValue(string fieldName);

    void setField(string fieldName,
                                 object fieldValue);

    string[] getFields();

    string[] getFieldNames();

    object[] getFieldValues(string[] fieldNames);

    void removeField(string fieldName);

    void setFields(string[] fieldNames,
                                  object[] fieldValues);

    object clone();

    bool isValid();

    bool Equals(object obj);

    int HashCode();
}
