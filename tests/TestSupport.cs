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

        public static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
