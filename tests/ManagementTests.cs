/*
 * Tests the Host management bean published on the platform MBean server, and the open data classes
 * CompositeDataSupport and TabularDataSupport. The Host tests register the bean and fetch the
 * registered instance back from the server. They unregister it in finally, so the next
 * registration starts clean. ROW_TYPE is a shared two-item row, with name as a string and size as
 * a long, from which the table and composite tests build their rows.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using com.daltenor.artes.imon.jmx;
using com.daltenor.util.management;
using Xunit;

namespace com.daltenor.tests
{
    public class ManagementTests
    {
        private static readonly String[] ITEMS = { "name", "size" };
        private static readonly CompositeType ROW_TYPE = new CompositeType("row", "a row", ITEMS, new String[] { "the name", "the size" }, new OpenType[] { SimpleType.STRING, SimpleType.LONG });

        /// <summary>
        /// Values are given in the same order as ITEMS.
        /// </summary>
        private static CompositeData row(String name, long size)
        {
            return new CompositeDataSupport(ROW_TYPE, ITEMS, new Object[] { name, size });
        }

        [Fact]
        public void HostIsPublishedWithThisMachinesFacts()
        {
            MBeanServer server = ManagementFactory.getPlatformMBeanServer();
            Host.registerAsMXBean();
            Host host = (Host)server.getMBean(Host.objectName).getObject();
            try
            {
                // A second registration under the same object name is refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => server.registerMBean(Host.objectName, host));
                Assert.Equal(Dns.GetHostName(), host.getHostName());
                Assert.Equal(Environment.ProcessorCount, host.getNrOfCpus());

                TabularData interfaces = host.getNetworkInterfaces();
                UnmodifiableList loopback = null;
                // Table keys are UnmodifiableList index values; the row whose first index element
                // is the loopback address is picked out.
                foreach (UnmodifiableList index in interfaces.KeySet())
                {
                    if ("127.0.0.1".Equals(index[0]))
                    {
                        loopback = index;
                    }
                }
                Assert.Equal("127.0.0.1", interfaces.get(loopback).get("IPAddress"));
            }
            finally
            {
                host.unregister();
            }
            // After unregister, the server no longer returns a bean for this name.
            Assert.Null(server.getMBean(Host.objectName));
        }

        [Fact]
        public void HostReadsMemorySwapArchitectureAndVolumesThroughWmi()
        {
            Host.registerAsMXBean();
            Host host = (Host)ManagementFactory.getPlatformMBeanServer().getMBean(Host.objectName).getObject();
            try
            {
                Assert.True(host.getTotalPhysMem() > host.getUsedPhysMem());
                Assert.True(host.getUsedPhysMem() > 0);
                Assert.NotNull(host.getCpuArchitecture());
                // When /proc/swaps holds only its header line there is no swap, and the total is
                // then expected to be -1.
                if (File.ReadAllLines("/proc/swaps").Length > 1)
                {
                    Assert.True(host.getTotalSwapSpace() >= host.getUsedSwapSpace());
                }
                else
                {
                    Assert.Equal(-1, host.getTotalSwapSpace());
                }

                CompositeData root = null;
                // Looks through all volume rows for the one whose volumeName is the root path.
                foreach (CompositeData volume in host.getVolumes().values())
                {
                    if ("/".Equals(volume.get("volumeName")))
                    {
                        root = volume;
                    }
                }
                Assert.True((long)root.get("totalSpace") >= (long)root.get("usedSpace"));
            }
            finally
            {
                host.unregister();
            }
        }

        [Fact]
        public void TableKeysRowsByIndex()
        {
            // The index is the name item alone, so two rows with the same name collide.
            TabularData table = new TabularDataSupport(new TabularType("table", "a table", ROW_TYPE, new String[] { "name" }));
            table.put(row("a", 1));
            table.put(row("b", 2));

            // A second row named a is refused even though its size differs.
            Assert.Throws<ArgumentException>(() => table.put(row("a", 3)));
            // ContainsKey takes the index as an object array, while get and remove take an
            // UnmodifiableList.
            Assert.True(table.ContainsKey(new Object[] { "b" }));
            Assert.False(table.ContainsKey(new Object[] { "c" }));
            Assert.Equal(row("a", 1), table.get(new UnmodifiableList(new Object[] { "a" })));
            Assert.Equal(row("b", 2), table.remove(new UnmodifiableList(new Object[] { "b" })));
            Assert.Equal(1, table.size());
            Assert.Null(table.get(new UnmodifiableList(new Object[] { "b" })));
        }

        [Fact]
        public void CompositeValuesFollowItemNames()
        {
            // The items are given as size then name, but values() is expected to list them in the
            // type's order, name then size.
            CompositeData data = new CompositeDataSupport(ROW_TYPE, new String[] { "size", "name" }, new Object[] { 5L, "x" });

            Assert.Equal(new Object[] { "name", "size" }, new ArrayList(data.values().Keys).ToArray());
            Assert.Equal(new Object[] { "x", 5L }, new ArrayList(data.values().Values).ToArray());
            // Composite data compare by value, so size 6 against 5 makes them unequal.
            Assert.NotEqual(row("x", 6), data);
        }
    }
}
