/*
 * Round-trips values through the binary IHAP writer and reader, which share one
 * BinaryProtocolMapping. write serializes several objects back to back into one byte array, and
 * reader reads them in the same order. Tests can therefore check both the values and that reading
 * stops exactly at the end of each object. Base and Plain are the test types for plain object
 * serialization, including a private field declared in the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.daltenor.artes.ihap.serialize;
using Xunit;

namespace com.daltenor.tests
{
    public class SerializeTests
    {
        public class Base
        {
            private int baseValue;

            public int getBaseValue()
            {
                return baseValue;
            }

            public void setBaseValue(int value)
            {
                baseValue = value;
            }
        }

        public class Plain : Base
        {
            private String name;

            public Plain()
            {
            }

            public Plain(String name, int baseValue)
            {
                this.name = name;
                setBaseValue(baseValue);
            }

            public String getName()
            {
                return name;
            }
        }

        private static readonly ProtocolMapping MAPPING = new BinaryProtocolMapping();

        private static byte[] write(params Object[] values)
        {
            MemoryStream stream = new MemoryStream();
            BinaryIhapDataWriter writer = new BinaryIhapDataWriter(stream, MAPPING);
            foreach (Object value in values)
            {
                writer.writeObject(value);
            }
            return stream.ToArray();
        }

        private static IhapDataReader reader(byte[] data)
        {
            return new BinaryIhapDataReader(new MemoryStream(data), MAPPING);
        }

        [Fact]
        public void MapRoundTrips()
        {
            DateTime now = DateTime.Now;
            // The map mixes types, a null inside an array, a nested dictionary, and a non-string
            // key holding a null value.
            Hashtable map = new Hashtable
            {
                { "string", "text" },
                { "int", 42 },
                { "long", 1L << 40 },
                { "date", now },
                { "strings", new String[] { "a", null, "c" } },
                { "nested", new Dictionary<String, Object> { { "inner", 1.5 } } },
                { 7, null },
            };

            Hashtable read = (Hashtable)reader(write(map)).readObject();

            Assert.Equal(7, read.Count);
            Assert.Equal("text", read["string"]);
            Assert.Equal(42, read["int"]);
            Assert.Equal(1L << 40, read["long"]);
            Assert.Equal(now, read["date"]);
            Assert.Equal(new String[] { "a", null, "c" }, read["strings"]);
            // The nested dictionary is read through IDictionary, since only that interface is
            // asserted for it.
            Assert.Equal(1.5, ((IDictionary)read["nested"])["inner"]);
            Assert.True(read.ContainsKey(7));
            Assert.Null(read[7]);
        }

        [Fact]
        public void SameObjectTwiceComesBackAsOne()
        {
            Plain shared = new Plain("shared", 1);
            Hashtable map = new Hashtable { { "a", shared }, { "b", shared } };

            Hashtable read = (Hashtable)reader(write(map)).readObject();

            // Writing the same instance twice yields one shared instance on reading, not two
            // copies.
            Assert.Same(read["a"], read["b"]);
            Assert.Equal("shared", ((Plain)read["a"]).getName());
        }

        [Fact]
        public void MapReadIntoANonDictionaryConsumesItsEntries()
        {
            IhapDataReader input = reader(write(new Hashtable { { "a", 1 }, { "b", "two" } }, "after"));

            // The map type code is read by hand, and then readFields consumes the entries into a
            // plain Object that has no place for them. The next readObject must still find the
            // string written after the map.
            Assert.Equal(BinaryProtocolMapping.CODE_MAP, input.read());
            new MapDeSerializer(MAPPING, typeof(Object)).readFields(new Object(), input);

            Assert.Equal("after", input.readObject());
        }

        [Fact]
        public void PlainObjectRoundTripsWithBaseClassFields()
        {
            Plain read = (Plain)reader(write(new Plain("name", 3))).readObject();

            Assert.Equal("name", read.getName());
            // The value set through the base-class setter survives, so base-class fields are
            // written too.
            Assert.Equal(3, read.getBaseValue());
        }

        [Fact]
        public void StreamCutShortFails()
        {
            byte[] data = write(new Hashtable { { "key", "value" } });

            // Every prefix shorter than the full data, from empty up to one byte short, must throw
            // instead of returning a partial map.
            for (int length = 0; length < data.Length; length++)
            {
                Assert.ThrowsAny<Exception>(() => reader(data[..length]).readObject());
            }
        }
    }
}
