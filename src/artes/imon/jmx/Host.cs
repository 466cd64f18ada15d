/*
 * Gathers facts about the local machine and exposes them through the HostMBean getters. The
 * private constructor runs the detect methods once, so host and domain name, CPU count and
 * architecture, total physical memory and the network-interface table stay cached. OS name, used
 * memory, swap space and volumes are queried again on every call. registerAsMXBean is the only way
 * to build an instance and puts it in the platform MBean server under objectName. Most lookups go
 * through reflection or WMI class queries and fall back to "unknown" or -1 when they throw.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Net;
using com.daltenor.util.management;

namespace com.daltenor.artes.imon.jmx
{
	internal class Host : HostMBean
	{
		public static String objectName = "com.daltenor.management:type=Host";

		private String domainName = "unknown";
		private String hostName = "unknown";

		private int nrOfCpus = -1;
		private String cpuArchitecture = "unknown";

		private long totalPhysMem = -1;

		private TabularData networkInterfaces = null;

		/// <summary>
		/// Runs each detector once, so the cached values stay fixed for the lifetime of this
		/// instance; a network interface added later is not seen by it.
		/// </summary>
		private Host()
		{
			domainName = detectDomainName();
			hostName = detectHostName();

			nrOfCpus = detectNrOfCpus();
			cpuArchitecture = detectCpuArchitecture();

			totalPhysMem = detectTotalPhysMem();

			networkInterfaces = detectNetworkInterfaces();
		}

		/// <summary>
		/// Builds a fresh Host on each call and registers it with the platform MBean server under
		/// the static objectName.
		/// </summary>
		public static void registerAsMXBean()
		{
			Host host = new Host();
			MBeanServer mbeanServer = ManagementFactory.getPlatformMBeanServer();
			mbeanServer.registerMBean(objectName, host);
		}

		/// <summary>
		/// Unregisters by the shared static objectName rather than by this instance.
		/// </summary>
		public void unregister()
		{
			MBeanServer mbeanServer = ManagementFactory.getPlatformMBeanServer();
			mbeanServer.unregisterMBean(objectName);
		}

		public String getHostName()
		{
			return hostName;
		}

		public String getDomainName()
		{
			return domainName;
		}

		/// <summary>
		/// Maps the platform and version numbers to a product name; a Win32Windows minor other than
		/// 0, 10 or 90 leaves osName null, and a Win32NT major other than 3, 4 or 5 falls to plain
		/// "Windows".
		/// </summary>
		public String getOsName()
		{
			String osName = null;

			OperatingSystem os = System.Environment.OSVersion;

			switch (os.Platform)
			{
				case PlatformID.Win32Windows:
				{
					switch (os.Version.Minor)
					{
						case 0:
							osName = "Windows 95";
							break;

						case 10:
							// the high word of a 9x build number repeats the version, so only the low word counts
							if ((os.Version.Build & 0xFFFF) == 2222)
								osName = "Windows 98 Second Edition";
							else
								osName = "Windows 98";
							break;

						case 90:
							osName = "Windows Me";
							break;
					}
					break;
				}

				case PlatformID.Win32NT:
				{
					switch (os.Version.Major)
					{
						case 3:
							osName = "Windows NT 3.51";
							break;

						case 4:
							osName = "Windows NT 4.0";
							break;

						// Under NT major 5, only minor 0 is Windows 2000; every other minor is
						// reported as Windows XP.
						case 5:
							if (os.Version.Minor == 0)
								osName = "Windows 2000";
							else
								osName = "Windows XP";
							break;

						default:
							osName = "Windows";
							break;
					}
					break;
				}

				case PlatformID.WinCE:
				{
					osName = "WindowsCE";
					break;
				}

				default:
				{
					osName = os.Platform.ToString();
					break;
				}
			}

			return osName;
		}

		public String getOsVersion()
		{
			return System.Environment.OSVersion.Version.Major + "." + System.Environment.OSVersion.Version.Minor;
		}

		public int getNrOfCpus()
		{
			return nrOfCpus;
		}

		public String getCpuArchitecture()
		{
			return cpuArchitecture;
		}

		public long getCommittedPhysMem()
		{
			return -1;
		}

		public long getTotalPhysMem()
		{
			return totalPhysMem;
		}

		public long getUsedPhysMem()
		{
			long usedPhysMem = -1;

			try
			{
				String val = ManagementReflectionHelper.getManagementQueryValue("SELECT * FROM CIM_OperatingSystem", "FreePhysicalMemory");
				// FreePhysicalMemory comes back in kilobytes, hence the factor 1024; with a cached
				// total of 2147483648 bytes and a free value of 524288, the result is 2147483648 -
				// 536870912 = 1610612736.
				usedPhysMem = getTotalPhysMem() - (Int64.Parse(val) * 1024);
			}
			catch (Exception)
			{
			}

			return usedPhysMem;
		}

		public long getTotalSwapSpace()
		{
			long totalSwapSpace = -1;

			try
			{
				String val = ManagementReflectionHelper.getManagementQueryValue("SELECT * FROM Win32_PageFileUsage", "AllocatedBaseSize");
				// AllocatedBaseSize is in megabytes, so 2048 becomes 2048 * 1024 * 1024 =
				// 2147483648 bytes.
				totalSwapSpace = Int64.Parse(val) * 1024 * 1024;
			}
			catch (Exception)
			{
			}

			return totalSwapSpace;
		}

		public long getUsedSwapSpace()
		{
			long usedSwapSpace = -1;

			try
			{
				String val = ManagementReflectionHelper.getManagementQueryValue("SELECT * FROM Win32_PageFileUsage", "CurrentUsage");
				// CurrentUsage is also in megabytes and scaled the same way, e.g. 512 becomes
				// 536870912 bytes.
				usedSwapSpace = Int64.Parse(val) * 1024 * 1024;
			}
			catch (Exception)
			{
			}

			return usedSwapSpace;
		}

		public double getSystemLoad()
		{
			return -1;
		}

		public DateTime getCurrentTime()
		{
			return DateTime.Now;
		}

		public TabularData getNetworkInterfaces()
		{
			return networkInterfaces;
		}

		/// <summary>
		/// Builds the table type and rows anew on each call; unlike the other getters it has no try
		/// block, so a failing query or an unparsable value is thrown to the caller.
		/// </summary>
		public TabularData getVolumes()
		{
			TabularData volumes = null;

			String[] itemNames = new String[] { "volumeName", "totalSpace", "usedSpace" };
			CompositeType rowType = new CompositeType("volume",
																								"the spaces of the volume",
																								itemNames,
																								new String[] { "name of the volume", "total space of the volume in bytes", "used space of the volume in bytes" },
																								new OpenType[] { SimpleType.STRING, SimpleType.LONG, SimpleType.LONG });
			// All three item names form the table index, so a row is identified by its name
			// together with both sizes.
			TabularType tabularType = new TabularType("volumeType", "volume information", rowType, itemNames);
			
			volumes = new TabularDataSupport(tabularType);

			IEnumerator disks = ManagementReflectionHelper.getManagementQuery("SELECT * FROM Win32_LogicalDisk");
			while (disks.MoveNext())
			{
				Object disk = disks.Current;

				Type diskType = disk.GetType();
				PropertyInfo itemPropInfo = diskType.GetProperty("Item");

				int driveType = Int32.Parse(itemPropInfo.GetValue(disk, new Object[] { "DriveType" }).ToString());
				String volumeName = itemPropInfo.GetValue(disk, new Object[] { "Name" }).ToString();

				Int64 total, free;

				// Only disks whose DriveType parses to 3 get a row; Size and FreeSpace are read
				// and parsed only for those, so other drives never reach those parses.
				if (driveType == 3)
				{
					total = Int64.Parse(itemPropInfo.GetValue(disk, new Object[] { "Size" }).ToString());
					free = Int64.Parse(itemPropInfo.GetValue(disk, new Object[] { "FreeSpace" }).ToString());

					// Used space is total minus free, e.g. Size 500000000000 and FreeSpace
					// 120000000000 give 380000000000.
					Object[] itemValues = new Object[] { volumeName, total, (total - free) };
					
					// Create a row to be added into the table.
					CompositeData volume = new CompositeDataSupport(rowType, itemNames, itemValues);
					// Add the row into the table.
					volumes.put(volume);
				}
			}

			return volumes;
		}

		public static String detectDomainName()
		{
			String stringValue = "unknown";

			try
			{
				Assembly assembly = ManagementReflectionHelper.getAssemblyWithPartialName("System");
				// IPGlobalProperties is resolved by name inside the loaded System assembly, so a
				// runtime without it throws here and the method returns "unknown".
				Type ipGlobalPropertiesType = System.Type.GetType("System.Net.NetworkInformation.IPGlobalProperties," + assembly.FullName);
				MethodInfo ipGlobalPropertiesMethodInfo = ipGlobalPropertiesType.GetMethod("GetIPGlobalProperties");
				Object objIPGlobalProperties = ipGlobalPropertiesMethodInfo.Invoke(null, new Object[] { });

				PropertyInfo domainNamePropertyInfo = ipGlobalPropertiesType.GetProperty("DomainName");
				stringValue = (String)domainNamePropertyInfo.GetValue(objIPGlobalProperties, new Object[] { });
			}
			catch (Exception)
			{
			}

			return stringValue;
		}

		public static String detectHostName()
		{
			String stringValue = "unknown";

			try
			{
				stringValue = Dns.GetHostName();
			}
			catch (Exception)
			{
			}

			return stringValue;
		}

		private int detectNrOfCpus()
		{
			int nrOfCpusTmp = -1;

			try
			{
				// ProcessorCount is read through reflection; if the property is absent GetProperty
				// returns null, the call throws, and -1 remains.
				PropertyInfo procCountPropertyInfo = typeof(System.Environment).GetProperty("ProcessorCount");
				nrOfCpusTmp = (Int32)procCountPropertyInfo.GetValue(null, null);
			}
			catch (Exception)
			{
			}

			return nrOfCpusTmp;
		}

		public String detectCpuArchitecture()
		{
			// Starts as "unknown", so a failed query or parse and an unrecognised code both return
			// "unknown".
			String cpuArchitectureTmp = "unknown";

			try
			{
				String val = ManagementReflectionHelper.getManagementQueryValue("SELECT * FROM Win32_Processor", "Architecture");
				int cpuCode = Int32.Parse(val);

				switch (cpuCode)
				{
					case 0:
						cpuArchitectureTmp = "x86";
						break;
					case 1:
						cpuArchitectureTmp = "MIPS";
						break;
					case 2:
						cpuArchitectureTmp = "Alpha";
						break;
					case 3:
						cpuArchitectureTmp = "PowerPC";
						break;
					case 6:
						cpuArchitectureTmp = "Intel Itanium Processor Family (IPF)";
						break;
					case 9:
						cpuArchitectureTmp = "x64";
						break;
					default:
						cpuArchitectureTmp = "unknown";
						break;
				}
			}
			catch (Exception)
			{
			}

			return cpuArchitectureTmp;
		}

		private long detectTotalPhysMem()
		{
			long totalPhysMemTmp = -1;

			try
			{
				String val = ManagementReflectionHelper.getManagementQueryValue("SELECT * FROM CIM_OperatingSystem", "TotalVisibleMemorySize");
				// TotalVisibleMemorySize is reported in kilobytes, so 2097152 becomes 2147483648
				// bytes; this cached value is also the base getUsedPhysMem subtracts from.
				totalPhysMemTmp = Int64.Parse(val) * 1024;
			}
			catch (Exception)
			{
			}

			return totalPhysMemTmp;
		}

		/// <summary>
		/// Produces one row per unicast address of each interface, so an interface with two
		/// addresses adds two rows sharing its name and MAC text, and one with none adds no row.
		/// </summary>
		private TabularData detectNetworkInterfaces()
		{
			TabularData networkInterfacesTmp = null;

			String[] itemNames = new String[] { "IPAddress", "Interface", "MACAddress", "Networkmask" } ;
			CompositeType rowType = new CompositeType("interfaces",
																								"network interface information",
																								itemNames,
																								new String[] { "IP address of the interface", "name of the interface", "MAC address of the interface", "Network mask" },
																								new OpenType[] { SimpleType.STRING, SimpleType.STRING, SimpleType.STRING, SimpleType.STRING });
			TabularType tabularType = new TabularType("interfaceType", "network interface information", rowType, itemNames);

			networkInterfacesTmp = new TabularDataSupport(tabularType);

			// The table is created before the try, so an exception midway returns the rows already
			// added rather than null.
			try
			{
				Assembly assembly = ManagementReflectionHelper.getAssemblyWithPartialName("System");
				Type networkInterfaceType = System.Type.GetType("System.Net.NetworkInformation.NetworkInterface, " + assembly.FullName);
				MethodInfo networkInterfaceMethodInfo = networkInterfaceType.GetMethod("GetAllNetworkInterfaces");

				Array networkInterfaces = (Array)networkInterfaceMethodInfo.Invoke(null, new Object[] { });

				IEnumerator iter = networkInterfaces.GetEnumerator();

				while (iter.MoveNext())
				{
					Object netInterface = iter.Current;

					String name = networkInterfaceType.GetProperty("Name").GetValue(netInterface, new Object[] { }).ToString();

					Object iPInterfaceProperties = networkInterfaceType.GetMethod("GetIPProperties").Invoke(netInterface, new Object[] { });
					Object unicastAddressCollection = iPInterfaceProperties.GetType().GetProperty("UnicastAddresses").GetValue(iPInterfaceProperties, new Object[] {});

					Object physicalAddress = networkInterfaceType.GetMethod("GetPhysicalAddress").Invoke(netInterface, new Object[] {});

					// Formats the hardware address as lowercase two-digit hex joined by colons,
					// e.g. bytes 0, 26, 43 give "00:1a:2b"; an empty address gives an empty
					// string.
					StringBuilder sb = new StringBuilder();
					byte[] bytes = (byte[])physicalAddress.GetType().GetMethod("GetAddressBytes").Invoke(physicalAddress, new Object[] {});
					for (int i = 0; i < bytes.Length; i++)
					{
					  // Display the physical address in hexadecimal.
						if (i > 0)
							sb.Append(":");
						sb.Append(String.Format("{0:x2}", bytes[i]));
					}

					int count = (Int32)unicastAddressCollection.GetType().GetProperty("Count").GetValue(unicastAddressCollection, new Object[] {});
					for (int a = 0; a < count; a++)
					{
						Object unicastAddress = unicastAddressCollection.GetType().GetProperty("Item").GetValue(unicastAddressCollection, new Object[] { a });
						String address = unicastAddress.GetType().GetProperty("Address").GetValue(unicastAddress, new Object[] {}).ToString();
						Object subNetMask = unicastAddress.GetType().GetProperty("IPv4Mask").GetValue(unicastAddress, new Object[] {});

						// A null IPv4Mask is stored as an empty string so every column holds text.
						Object[] itemValues = new Object[] { address, name, sb.ToString(), subNetMask == null ? "" : subNetMask.ToString() };
						
						// Create a row to be added into the table.
						CompositeData interfaceRow = new CompositeDataSupport(rowType, itemNames, itemValues);
						// Add the row into the table.
						networkInterfacesTmp.put(interfaceRow);
					}
				}
			}
			catch (Exception)
			{
			}

			return networkInterfacesTmp;
		}
	}
}
