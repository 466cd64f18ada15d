using System;
using System.Collections;

namespace com.daltenor.util.management
{
    /// <summary>
    /// Orders keys by ordinal comparison of their text.
    /// </summary>
    internal class AsciiComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            return String.CompareOrdinal(x.ToString(), y.ToString());
        }
    }
}
