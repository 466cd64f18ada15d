// Stand-in for Windows' WMI (the System.Management assembly), which can't be had here. It holds
// only what ManagementReflectionHelper calls, and answers the WMI classes that Host queries, in
// WMI's units, from this machine: /proc/meminfo, /proc/swaps, the runtime's OS architecture and
// the drives that .NET lists.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace System.Management
{
    public class ObjectQuery
    {
        private String queryString;

        public ObjectQuery(String queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// The WMI class of a "SELECT * FROM class" query.
        /// </summary>
        internal String getClassName()
        {
            // Only the word after FROM is used, so a WHERE clause or a list of selected properties
            // is ignored here. WMI would apply them.
            String[] words = queryString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return words[Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase)) + 1];
        }
    }

    public class ManagementObjectSearcher
    {
        private ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection result = new ManagementObjectCollection();
            switch (query.getClassName())
            {
                case "CIM_OperatingSystem":
                    Dictionary<String, long> memInfo = readMemInfo();
                    // Values are boxed as long or int here. WMI gives unsigned integers for these
                    // properties; for example, TotalVisibleMemorySize is a uint64. A direct cast
                    // to ulong therefore works against WMI but fails against this stub.
                    result.add(new ManagementObject()
                        .set("TotalVisibleMemorySize", memInfo["MemTotal"])
                        .set("FreePhysicalMemory", memInfo["MemAvailable"]));
                    break;
                case "Win32_PageFileUsage":
                    // one row per swap area: Filename Type Size Used Priority, sizes in KB
                    foreach (String line in File.ReadAllLines("/proc/swaps"))
                    {
                        String[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length >= 4 && !fields[0].Equals("Filename"))
                        {
                            result.add(new ManagementObject()
                                .set("AllocatedBaseSize", Int64.Parse(fields[2]) / 1024)
                                .set("CurrentUsage", Int64.Parse(fields[3]) / 1024));
                        }
                    }
                    break;
                case "Win32_Processor":
                    result.add(new ManagementObject().set("Architecture", architectureCode(RuntimeInformation.OSArchitecture)));
                    break;
                case "Win32_LogicalDisk":
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        if (drive.IsReady)
                        {
                            result.add(new ManagementObject()
                                .set("DriveType", (int)drive.DriveType)
                                .set("Name", drive.Name)
                                .set("Size", drive.TotalSize)
                                .set("FreeSpace", drive.TotalFreeSpace));
                        }
                    }
                    break;
                default:
                    // An unknown class throws ArgumentException in this stub, unlike WMI, which
                    // raises a ManagementException for an invalid class.
                    throw new ArgumentException("Invalid class " + query.getClassName());
            }
            return result;
        }

        /// <summary>
        /// The values of /proc/meminfo, in KB.
        /// </summary>
        private static Dictionary<String, long> readMemInfo()
        {
            Dictionary<String, long> values = new Dictionary<String, long>();
            foreach (String line in File.ReadAllLines("/proc/meminfo"))
            {
                String[] fields = line.Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                values[fields[0]] = Int64.Parse(fields[1]);
            }
            return values;
        }

        /// <summary>
        /// WMI's Win32_Processor.Architecture codes.
        /// </summary>
        private static int architectureCode(Architecture architecture)
        {
            switch (architecture)
            {
                case Architecture.X86:
                    return 0;
                case Architecture.Arm:
                    return 5;
                case Architecture.X64:
                    return 9;
                case Architecture.Arm64:
                    return 12;
                default:
                    return -1;
            }
        }
    }

    public class ManagementObjectCollection
    {
        private ArrayList objects = new ArrayList();

        internal void add(ManagementObject obj)
        {
            objects.Add(obj);
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private Dictionary<String, Object> properties = new Dictionary<String, Object>();

        internal ManagementObject set(String name, Object value)
        {
            properties[name] = value;
            return this;
        }

        public Object this[String propertyName]
        {
            // A property name the object lacks throws KeyNotFoundException in this stub, unlike
            // WMI, which throws a ManagementException.
            get { return properties[propertyName]; }
        }
    }
}
