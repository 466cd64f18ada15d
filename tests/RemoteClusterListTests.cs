/*
 * Tests RemoteClusterList, which wraps ClusterNode entries as RemoteClusterNode and picks their
 * URLs by the secure and IPv6 flags given to its constructor. The node helper makes alpha nodes
 * whose host name is host followed by the node id, so hostname URLs read host1, host2 and so on.
 * The lastUpdate argument sets the order in which nodes are listed.
 */
using System;
using System.Collections.Generic;
using com.daltenor.artes.ihap.nodes;
using com.daltenor.util.platform;
using Xunit;

namespace com.daltenor.tests
{
    public class RemoteClusterListTests
    {
        private static ClusterNode node(int nodeId, long lastUpdate, params ListenEndpoint[] endpoints)
        {
            return new ClusterNode("alpha", "host" + nodeId, new List<ListenEndpoint>(endpoints), "/artes", nodeId, lastUpdate);
        }

        [Fact]
        public void ReplaceNodesKeepsCurrentUrlAndLastAccessOfHeldNodes()
        {
            RemoteClusterList list = new RemoteClusterList(false, false);
            // The first call holds one node, whose URL and last access are then changed by hand.
            list.replaceNodes(new List<ClusterNode> { node(1, 0, new ListenEndpoint("10.0.0.1", 8, 8301, false), new ListenEndpoint("10.0.0.1", 8, 8302, false)) });
            RemoteClusterNode held = list.getClusterNodesAsList()[0];
            Uri moved = new Uri("http://10.0.0.1:8302/artes");
            held.setCurrentUrl(moved);
            held.setCurrentUrlIsAHostnameUrl(false);
            held.setLastAccess(500);

            // The second call lists node 1 again plus node 2; node 1 is expected to keep its moved
            // URL, its IP-URL flag and its last access rather than be reset.
            list.replaceNodes(new List<ClusterNode> { node(1, 0, new ListenEndpoint("10.0.0.1", 8, 8301, false), new ListenEndpoint("10.0.0.1", 8, 8302, false)), node(2, 0, new ListenEndpoint("10.0.0.2", 8, 8301, false)) });

            Assert.Equal(2, list.size());
            RemoteClusterNode kept = list.getRemoteClusterNodeForUrl(moved);
            Assert.Equal(moved, kept.getCurrentUrl());
            Assert.False(kept.isCurrentUrlIsAHostnameUrl());
            // The last access set on the remote node shows up as the lastUpdate of its
            // ClusterNode.
            Assert.Equal(500, kept.getClusterNode().getLastUpdate());
        }

        [Fact]
        public void FindsNodeByAnyOfItsUrls()
        {
            RemoteClusterList list = new RemoteClusterList(false, false);
            list.replaceNodes(new List<ClusterNode> { node(1, 0, new ListenEndpoint("10.0.0.1", 8, 8301, false)), node(2, 0, new ListenEndpoint("10.0.0.2", 8, 8301, false)) });

            // Lookup works by hostname URL and by IP URL; an address no node has gives null.
            Assert.Equal(2, list.getRemoteClusterNodeForUrl(new Uri("http://host2:8301/artes")).getClusterNode().getNodeId());
            Assert.Equal(2, list.getRemoteClusterNodeForUrl(new Uri("http://10.0.0.2:8301/artes")).getClusterNode().getNodeId());
            Assert.Null(list.getRemoteClusterNodeForUrl(new Uri("http://10.0.0.3:8301/artes")));
        }

        [Fact]
        public void NodesAreListedByLastAccess()
        {
            RemoteClusterList list = new RemoteClusterList(false, false);
            // lastUpdate values 300, 100 and 200 come back in ascending order, giving ids 2, 3, 1.
            list.replaceNodes(new List<ClusterNode> { node(1, 300), node(2, 100), node(3, 200) });

            IList<RemoteClusterNode> nodes = list.getClusterNodesAsList();

            Assert.Equal(new[] { 2, 3, 1 }, new[] { nodes[0].getClusterNode().getNodeId(), nodes[1].getClusterNode().getNodeId(), nodes[2].getClusterNode().getNodeId() });
        }

        [Fact]
        public void UrlsFollowTheSecureAndIpv6Setting()
        {
            ClusterNode[] nodes = { node(1, 0, new ListenEndpoint("10.0.0.1", 8, 8301, false), new ListenEndpoint("10.0.0.1", 8, 8443, true), new ListenEndpoint("fe80::1", 64, 8444, true)) };

            RemoteClusterList plain = new RemoteClusterList(false, false);
            plain.replaceNodes(nodes);
            RemoteClusterList secureIpv6 = new RemoteClusterList(true, true);
            secureIpv6.replaceNodes(nodes);

            // Without the flags only the plain IPv4 endpoint is used, and with both only the
            // secure IPv6 one; in each case the hostname URL comes before the IP URL.
            Assert.Equal(new[] { new Uri("http://host1:8301/artes"), new Uri("http://10.0.0.1:8301/artes") }, plain.getAllURLs());
            Assert.Equal(new[] { new Uri("https://host1:8444/artes"), new Uri("https://[fe80::1]:8444/artes") }, secureIpv6.getAllURLs());
        }

        [Fact]
        public void NewNodeStartsOnHostnameUrl()
        {
            // A new remote node starts on its hostname URL rather than on an IP URL.
            RemoteClusterNode remoteNode = new RemoteClusterNode(node(1, 0, new ListenEndpoint("10.0.0.1", 8, 8301, false)), false, false);

            Assert.Equal(new Uri("http://host1:8301/artes"), remoteNode.getCurrentUrl());
            Assert.True(remoteNode.isCurrentUrlIsAHostnameUrl());
        }
    }
}
