using System;
using System.Diagnostics;
using System.IO;
using com.daltenor.artes.ihap;

namespace com.daltenor.examples
{
    /// <summary>
    /// Finds the cluster nodes through the default locator and prints the nodes file it wrote.
    /// The settings come from the environment (see README.md).
    /// </summary>
    public class Program
    {
        public static void Main(String[] args)
        {
            // the library's log lines go to the trace listeners
            Trace.Listeners.Add(new ConsoleTraceListener());

            LocatorFactory.getLocator();

            String nodesFile = Environment.GetEnvironmentVariable("daltenor.artes.locator.nodesfile");
            Console.WriteLine("Nodes file " + nodesFile + ":");
            Console.WriteLine(File.ReadAllText(nodesFile));
        }
    }
}
