using System;
using System.Collections; // IEnumerator
using System.Reflection; // Assembly

namespace com.daltenor.util.management
{
    class ManagementReflectionHelper
    {

        /// <summary>
        /// Setup ObjectQuery and ManagementObjectSearcher objects to gather the information about the system
        /// We will use reflection to create the untypes object for these these classes. This removes
        /// the necessity to have a reference to the System.Management assembly which may not be always 
        /// availble.
        /// </summary>
        /// <param name="queryText">Tthe query for c# called WQL to get information about this system. Now we only use Select * From Win32_OperatingSystem </param>
        /// <returns>an enumerator over the ManagementObject values </returns>
        public static IEnumerator getManagementQuery(String queryText)
        {
            IEnumerator enumerator = null;
            // System.Management is bound by reflection, so this assembly needs no compile-time
            // reference to it; if loading fails the later calls throw.
            Assembly objectAssembly = getAssemblyWithPartialName("System.Management");
            // Get the full names of both types
            Type objectQueryType = Type.GetType("System.Management.ObjectQuery," + objectAssembly.FullName);
            Type searcherType = Type.GetType("System.Management.ManagementObjectSearcher," + objectAssembly.FullName);
            // Create an instance of ObjectQuery with the provided query text
            System.Reflection.ConstructorInfo ctor = objectQueryType.GetConstructor(new Type[] { typeof(string) });
            object objectQuery = ctor.Invoke(new object[] { queryText });
            // Create an instance of ManagementObjectSearcher, passing it the ObjectQuery
            ctor = searcherType.GetConstructor(new Type[] { objectQueryType });
            object searcher = ctor.Invoke(new object[] { objectQuery });
            // Call the Get() method to perform the WMI query,
            // obtaining a ManagementObjectCollection object.
            MethodInfo getMethod = searcherType.GetMethod("Get", new Type[] { });
            object results = getMethod.Invoke(searcher, new object[] { });
            // Get the type of the ManagementObjectCollection object
            // returned from the above call
            Type collectionType = results.GetType();
            // Get the enumerator of the ManagementObjectCollection
            enumerator = (IEnumerator)collectionType.GetMethod("GetEnumerator").Invoke(results, new Object[0]);
            return enumerator;
        }

        /// <summary>
        /// Converts the Item["valueName"] to a string
        /// </summary>
        /// <param name="queryText">Tthe query for c# called WQL to get information about this system. Now we only use Select * From Win32_OperatingSystem </param>
        /// <param name="valueName">Several Properties can be found at http://msdn.microsoft.com/en-us/library/windows/desktop/aa394239.aspx </param>
        /// <returns>the value as string</returns>
        public static String getManagementQueryValue(String queryText, String valueName)
        {
            IEnumerator enumerator = getManagementQuery(queryText);
            // Takes only the first result; an empty result makes Current throw.
            enumerator.MoveNext();
            // Get the ManagementObject instance - yes it really is this little dance
            // to get the Item property. There is no direct syntax and I don't know
            // any way to early-bind this.
            object item = enumerator.Current;
            Type itemType = item.GetType();
            PropertyInfo propInfo = itemType.GetProperty("Item");
            // Item is the indexed property, so the value name is passed as the index argument; a
            // null value would throw on ToString.
            object value = propInfo.GetValue(item, new object[] { valueName });
            return value.ToString();
        }

        /*****************************
         * 
         * Assembly Helper
         * 
         * ***************************/
        public static Assembly getAssemblyWithPartialName(String name)
        {
            Type assemblyType = typeof(Assembly);
            // Looked up by reflection and invoked by name; a missing method raises a plain
            // Exception.
            MethodInfo mi = assemblyType.GetMethod("LoadWithPartialName", new Type[] { typeof(String) });
            if (mi == null)
                throw new Exception();

            return (Assembly)mi.Invoke(null, new object[] { name });
        }
    }
}
