using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The settings are process environment variables, so tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.daltenor.tests
{
    /// <summary>
    /// Sets settings in the process environment and removes them again on dispose.
    /// </summary>
    internal class Settings : IDisposable
    {
        private List<String> names = new List<String>();

        public Settings(params String[] nameValuePairs)
        {
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                names.Add(nameValuePairs[i]);
                Environment.SetEnvironmentVariable(nameValuePairs[i], nameValuePairs[i + 1]);
            }
        }

        public void Dispose()
        {
            foreach (String name in names)
            {
                Environment.SetEnvironmentVariable(name, null);
            }
        }

        /// <summary>
        /// Distinct free ports of this machine, in ascending order.
        /// </summary>
        public static int[] freePorts(int count)
        {
            TcpListener[] listeners = new TcpListener[count];
            int[] ports = new int[count];
            for (int i = 0; i < count; i++)
            {
                listeners[i] = new TcpListener(IPAddress.Loopback, 0);
                listeners[i].Start();
                ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
            }
            foreach (TcpListener listener in listeners)
            {
                listener.Stop();
            }
            Array.Sort(ports);
            return ports;
        }
    }
}
