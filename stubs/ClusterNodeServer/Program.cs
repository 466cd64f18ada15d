// Stand-in for the cluster's node servers: the console start of ClusterNodeServer.
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.daltenor.stubs
{
    public class Program
    {
        /// <summary>
        /// Arguments: the cluster name, then the ports of each node, comma-separated, for example
        /// "alpha 8301,8302 8303" for two nodes.
        /// </summary>
        public static int Main(String[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ClusterNodeServer <clusterName> <port>[,<port>...] [<port>[,<port>...] ...]");
                return 2;
            }
            List<int[]> nodePorts = new List<int[]>();
            for (int i = 1; i < args.Length; i++)
            {
                nodePorts.Add(Array.ConvertAll(args[i].Split(','), Int32.Parse));
            }
            ClusterNodeServer server = new ClusterNodeServer(args[0], nodePorts.ToArray());
            server.start();
            Console.WriteLine("Cluster '" + args[0] + "' serves " + nodePorts.Count + " node(s) on 127.0.0.1, context " + ClusterNodeServer.CONTEXT);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
