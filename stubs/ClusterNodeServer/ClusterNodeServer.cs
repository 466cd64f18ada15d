// Stand-in for the cluster's node servers, which can't be had here. It serves the nodes of one
// cluster on 127.0.0.1: the node list in NodeListFormat and a ping, both computed from its own
// nodes, and it repeats the request number header of every request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using com.daltenor.artes.ihap;
using com.daltenor.artes.ihap.http;
using com.daltenor.artes.ihas.xml;
using com.daltenor.util;
using com.daltenor.util.platform;

namespace com.daltenor.stubs
{
    public class ClusterNodeServer
    {
        public const String CONTEXT = "/artes";

        private String clusterName;
        private List<ClusterNode> nodes = new List<ClusterNode>();
        private Dictionary<int, HttpListener> listeners = new Dictionary<int, HttpListener>();

        /// <param name="nodePorts">the ports of each node; node i gets the id i + 1</param>
        public ClusterNodeServer(String clusterName, int[][] nodePorts)
        {
            this.clusterName = clusterName;
            for (int i = 0; i < nodePorts.Length; i++)
            {
                List<ListenEndpoint> endpoints = new List<ListenEndpoint>();
                foreach (int port in nodePorts[i])
                {
                    endpoints.Add(new ListenEndpoint("127.0.0.1", 8, port, false));
                }
                nodes.Add(new ClusterNode(clusterName, "127.0.0.1", endpoints, CONTEXT, i + 1, Tools.currentTimeMillis()));
            }
        }

        public void start()
        {
            foreach (ClusterNode node in nodes)
            {
                foreach (ListenEndpoint endpoint in node.getListenEndpoints())
                {
                    startPort(endpoint.getPort());
                }
            }
        }

        public void startPort(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            lock (listeners)
            {
                listeners[port] = listener;
            }
            new Thread(() => serve(listener, port)) { IsBackground = true, Name = "ClusterNodeServer-" + port }.Start();
        }

        public void stopPort(int port)
        {
            lock (listeners)
            {
                listeners[port].Close();
                listeners.Remove(port);
            }
        }

        public void stop()
        {
            foreach (int port in new List<int>(listeners.Keys))
            {
                stopPort(port);
            }
        }

        private void serve(HttpListener listener, int port)
        {
            while (true)
            {
                try
                {
                    answer(listener.GetContext(), port);
                }
                catch (Exception)
                {
                    // the listener was stopped, or the client went away
                    if (!listener.IsListening)
                    {
                        return;
                    }
                }
            }
        }

        private void answer(HttpListenerContext context, int port)
        {
            String path = context.Request.Url.AbsolutePath;
            String body = null;
            if (path.Equals(CONTEXT + ArtesConstants.ARTES_NODES_REQUEST_MACHINE))
            {
                body = new NodeListFormat().format(nodes, clusterName);
            }
            else if (path.Equals(CONTEXT + ArtesConstants.ARTES_NODES_REQUEST_PING))
            {
                // the id of the node that listens on this port
                body = Convert.ToString(nodes.Find(n => n.getListenEndpoints().Any(e => e.getPort() == port)).getNodeId());
            }
            HttpListenerResponse response = context.Response;
            response.Headers[IHttpConstants.HTTP_HEADER_NAME_REQUEST_NR] = context.Request.Headers[IHttpConstants.HTTP_HEADER_NAME_REQUEST_NR];
            if (body == null)
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentType = "text/xml; charset=utf-8";
            response.Close(bytes, false);
        }
    }
}
