/*
 * Exercises the HTTP connection manager and the cluster nodes manager against ClusterNodeServer
 * instances on free loopback ports. Settings scopes the environment-variable configuration of each
 * test. Servers are stopped in finally blocks so that their ports are released for the next test.
 * The cluster node tests share a temporary nodes file, which Dispose deletes after each test. The
 * cached LocatorFactory.locator is reset to null after use, so a later getLocator call builds a
 * new locator from fresh settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using com.daltenor.artes.ihap;
using com.daltenor.artes.ihap.http;
using com.daltenor.artes.ihap.nodes;
using com.daltenor.artes.ihas.failover;
using com.daltenor.artes.ihas.xml;
using com.daltenor.stubs;
using com.daltenor.util.platform;
using Xunit;

namespace com.daltenor.tests
{
    public class HttpTests
    {
        private static String url(int port, String path)
        {
            return "http://127.0.0.1:" + port + ClusterNodeServer.CONTEXT + path;
        }

        [Fact]
        public void GetRequestReturnsTheBody()
        {
            int port = Settings.freePorts(1)[0];
            // Each inner array is one node and holds the ports that node listens on; here there is
            // a single node on a single port.
            ClusterNodeServer server = new ClusterNodeServer("alpha", new[] { new[] { port } });
            server.start();
            try
            {
                // The ping is expected to answer with the body 1, while an unknown path makes
                // doGetRequest throw WebException instead of returning a body.
                Assert.Equal("1", HttpConnectionMgr.getInstance().doGetRequest(url(port, ArtesConstants.ARTES_NODES_REQUEST_PING), 5));
                Assert.Throws<WebException>(() => HttpConnectionMgr.getInstance().doGetRequest(url(port, "/missing")));
            }
            finally
            {
                server.stop();
            }
        }

        [Fact]
        public void AnotherRequestNumberRaisesCommunicationException()
        {
            int port = Settings.freePorts(1)[0];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Answers exactly one request on a background thread. The reply carries request number
            // 0 and a one-byte body, and doGetRequest is expected to turn the mismatched number
            // into CommunicationException.
            Thread answer = new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                context.Response.Headers[IHttpConstants.HTTP_HEADER_NAME_REQUEST_NR] = "0";
                context.Response.Close(new byte[] { (byte)'x' }, true);
            });
            answer.Start();
            Assert.Throws<CommunicationException>(() => HttpConnectionMgr.getInstance().doGetRequest("http://127.0.0.1:" + port + "/"));
            // GetContext blocks until one request arrives, so Join returns only after the client
            // has reached the listener; the listener is closed only after that.
            answer.Join();
            listener.Close();
        }

        [Fact]
        public void ProxySettingsShowInHttpProxy()
        {
            using (new Settings(ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYHOST, "127.0.0.1", ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYPORT, "3128"))
            {
                // A numeric port gives the text host:port.
                Assert.Equal("127.0.0.1:3128", new HttpConnectionMgr().getHttpProxy());
            }
            using (new Settings(ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYHOST, "127.0.0.1", ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYPORT, "x"))
            {
                // A port that is not a number makes getHttpProxy return null instead of throwing.
                Assert.Null(new HttpConnectionMgr().getHttpProxy());
            }
        }

        [Fact]
        public void CreatingTheManagerActivatesCertificateValidation()
        {
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback = null;
            new HttpConnectionMgr();
            Assert.NotNull(ServicePointManager.ServerCertificateValidationCallback);
            // With null sender, certificate and chain, the result rests only on the policy errors:
            // None is accepted and chain errors are refused.
            Assert.True(ServicePointManager.ServerCertificateValidationCallback(null, null, null, SslPolicyErrors.None));
            Assert.False(ServicePointManager.ServerCertificateValidationCallback(null, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
#pragma warning restore SYSLIB0014
        }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temporary file from
    /// Path.GetTempFileName, and Dispose deletes it.
    /// </summary>
    public class ClusterNodesManagerTests : IDisposable
    {
        private String nodesFile = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(nodesFile);
        }

        private static String nodesUrl(int port)
        {
            return "http://127.0.0.1:" + port + ClusterNodeServer.CONTEXT;
        }

        [Fact]
        public void LocatorFindsTheNodesAndWritesTheNodesFile()
        {
            // Two free ports give two nodes with one port each, which the locator is expected to
            // report with node ids 1 and 2.
            int[] ports = Settings.freePorts(2);
            ClusterNodeServer server = new ClusterNodeServer("alpha", new[] { new[] { ports[0] }, new[] { ports[1] } });
            server.start();
            try
            {
                using (new Settings(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, nodesUrl(ports[0]), ArtesPropertyNames.PROP_ARTES_LOCATOR_NODESFILE, nodesFile, ArtesPropertyNames.PROP_ARTES_LOCATOR_INTERVAL, "3600"))
                {
                    // getLocator is expected to build an HttpLocator from these settings and, as
                    // the file read below shows, to have written the nodes file before it returns.
                    Assert.IsType<HttpLocator>(LocatorFactory.getLocator());
                }
                IList<ClusterNode> nodes = new NodeListFormat().parse(File.ReadAllText(nodesFile));
                Assert.Equal(new[] { 1, 2 }, new[] { nodes[0].getNodeId(), nodes[1].getNodeId() });
                Assert.Equal("alpha", nodes[0].getClusterName());
            }
            finally
            {
                // Clearing the cached locator lets later tests build a locator from their own
                // settings.
                LocatorFactory.locator = null;
                server.stop();
            }
        }

        [Fact]
        public void NodesOfAnotherClusterAreDropped()
        {
            int port = Settings.freePorts(1)[0];
            ClusterNodeServer alpha = new ClusterNodeServer("alpha", new[] { new[] { port } });
            // Both servers use the same port, so only one can run at a time; beta takes alpha's
            // place after alpha stops.
            ClusterNodeServer beta = new ClusterNodeServer("beta", new[] { new[] { port } });
            alpha.start();
            using (new Settings(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, nodesUrl(port)))
            {
                // The constructor already fetches nodes from alpha, since the list holds one node
                // before initialize is called.
                ClusterNodesManager manager = new ClusterNodesManager(new LocalNodesFile(nodesFile));
                Assert.Equal(1, manager.getClusterList().size());
                alpha.stop();
                beta.start();
                try
                {
                    // initialize now reaches a server of cluster beta; the test expects the active
                    // cluster to stay alpha and no beta node to enter the list.
                    manager.initialize();

                    Assert.Equal("alpha", manager.getActiveClusterName());
                    foreach (RemoteClusterNode node in manager.getClusterList().getClusterNodesAsList())
                    {
                        Assert.Equal("alpha", node.getClusterNode().getClusterName());
                    }
                }
                finally
                {
                    beta.stop();
                }
            }
        }

        [Fact]
        public void ListIsRestoredFromTheNodesFile()
        {
            // One saved node with id 5 on a free port where nothing listens.
            List<ClusterNode> saved = new List<ClusterNode> { new ClusterNode("alpha", "127.0.0.1", new List<ListenEndpoint> { new ListenEndpoint("127.0.0.1", 8, Settings.freePorts(1)[0], false) }, "/artes", 5, 0) };
            File.WriteAllText(nodesFile, new NodeListFormat().format(saved, "alpha"));

            // The configured cluster URL points to another free port with no server, so the node
            // can only come from the file, and the test expects id 5.
            using (new Settings(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, nodesUrl(Settings.freePorts(1)[0])))
            {
                ClusterNodesManager manager = new ClusterNodesManager(new LocalNodesFile(nodesFile));

                IList<RemoteClusterNode> nodes = manager.getClusterList().getClusterNodesAsList();
                Assert.Single(nodes);
                Assert.Equal(5, nodes[0].getClusterNode().getNodeId());
            }
        }

        [Fact]
        public void ManagementRunMovesANodeToAUrlThatAnswers()
        {
            int[] ports = Settings.freePorts(2);
            // One node listens on both ports and starts on the first, as the assertion below
            // checks.
            ClusterNodeServer server = new ClusterNodeServer("alpha", new[] { ports });
            server.start();
            try
            {
                using (new Settings(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, nodesUrl(ports[0])))
                {
                    ClusterNodesManager manager = new ClusterNodesManager(new LocalNodesFile(nodesFile));
                    RemoteClusterList list = manager.getClusterList();
                    Assert.Equal(ports[0], list.getClusterNodesAsList()[0].getCurrentUrl().Port);

                    // Once the first port stops answering, execute(null) is expected to move the
                    // node to its other URL. The loop polls up to 100 times at 100 ms, about ten
                    // seconds, for the move to show.
                    server.stopPort(ports[0]);
                    manager.execute(null);

                    for (int i = 0; i < 100 && list.getClusterNodesAsList()[0].getCurrentUrl().Port != ports[1]; i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.Equal(ports[1], list.getClusterNodesAsList()[0].getCurrentUrl().Port);
                }
            }
            finally
            {
                server.stop();
            }
        }
    }
}
