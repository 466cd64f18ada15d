/*
 * Tests the XML formats for node lists and cluster settings. Each round trip formats the values,
 * parses them back and compares the results field by field. The theories give documents that parse
 * must refuse with ArtesException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using com.daltenor.artes.ihap;
using com.daltenor.artes.ihas.xml;
using com.daltenor.util.platform;
using Xunit;

namespace com.daltenor.tests
{
    public class XmlFormatTests
    {
        [Fact]
        public void NodeListRoundTrips()
        {
            // The second node mixes a secure IPv6 endpoint with a plain IPv4 one and a different
            // context, so more of the format is covered.
            List<ClusterNode> nodes = new List<ClusterNode>
            {
                new ClusterNode("alpha", "host-a", new List<ListenEndpoint> { new ListenEndpoint("10.0.0.1", 24, 8301, false) }, "/artes", 11, 1000),
                new ClusterNode("alpha", "host-b", new List<ListenEndpoint> { new ListenEndpoint("fe80::1", 64, 8443, true), new ListenEndpoint("10.0.0.2", 24, 8301, false) }, "/other", 12, 2000),
            };

            IList<ClusterNode> parsed = new NodeListFormat().parse(new NodeListFormat().format(nodes, "alpha"));

            Assert.Equal(2, parsed.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("alpha", parsed[i].getClusterName());
                Assert.Equal(nodes[i].getNodeId(), parsed[i].getNodeId());
                Assert.Equal(nodes[i].getCanonicalHostName(), parsed[i].getCanonicalHostName());
                Assert.Equal(nodes[i].getContext(), parsed[i].getContext());
                Assert.Equal(nodes[i].getLastUpdate(), parsed[i].getLastUpdate());
                // Endpoint lists compare equal, and the IPv6 endpoint is at index 1 because a node
                // sorts IPv4 before IPv6.
                Assert.Equal(nodes[i].getListenEndpoints(), parsed[i].getListenEndpoints());
            }
            Assert.True(parsed[1].getListenEndpoints()[1].isIpv6());
            Assert.True(parsed[1].getListenEndpoints()[1].isSecure());
        }

        [Theory]
        [InlineData("<?xml version=\"1.0\" encoding=\"UTF-8\"?><cluster clusterName=\"alpha\"></cluster>")]
        [InlineData("<nodes clusterName=\"alpha\"><node id=\"1\" hostName=\"h\" context=\"/artes\"></node></nodes>")]
        [InlineData("<nodes clusterName=\"alpha\"><node id=\"1\" hostName=\"h\" context=\"/artes\" lastUpdate=\"0\"><endpoint ipAddress=\"no.ip\" prefix=\"8\" port=\"1\" secure=\"false\"/></node></nodes>")]
        public void NodeListRejectsWrongDocuments(String document)
        {
            Assert.Throws<ArtesException>(() => new NodeListFormat().parse(document));
        }

        [Fact]
        public void SettingsRoundTripWithEscapedValues()
        {
            NameValueCollection settings = new NameValueCollection();
            settings.Add("plain", "value");
            // This value holds <, & and double quotes, which need escaping in XML, and must come
            // back unchanged.
            settings.Add("escaped", "a<b & \"c\"");

            NameValueCollection parsed = new ClusterSettingsFormat().parse(new ClusterSettingsFormat().format(settings, true));

            Assert.Equal(2, parsed.Count);
            Assert.Equal("value", parsed.Get("plain"));
            Assert.Equal("a<b & \"c\"", parsed.Get("escaped"));
        }

        [Theory]
        [InlineData("<settings><other name=\"a\" value=\"b\"/></settings>")]
        [InlineData("<settings><setting name=\"a\"/></settings>")]
        public void SettingsRejectWrongDocuments(String document)
        {
            Assert.Throws<ArtesException>(() => new ClusterSettingsFormat().parse(document));
        }
    }
}
