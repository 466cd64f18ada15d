/*
 * Tests ClusterNode URL building, endpoint ordering and node id derivation, ListenEndpoint network
 * addresses, and the address-text checks of DaltenorIPUtils. The node helper gives one host with
 * an http and an https endpoint on each of one IPv4 and one IPv6 address. They are listed out of
 * order so that the ordering test can observe the sorting.
 */
using System;
using System.Collections.Generic;
using System.Net;
using com.daltenor.util.platform;
using Xunit;

namespace com.daltenor.tests
{
    public class PlatformTests
    {
        private static ClusterNode node()
        {
            return new ClusterNode("alpha", "host", new List<ListenEndpoint>
            {
                new ListenEndpoint("fe80::1", 64, 8444, true),
                new ListenEndpoint("10.0.0.1", 8, 8443, true),
                new ListenEndpoint("fe80::1", 64, 8302, false),
                new ListenEndpoint("10.0.0.1", 8, 8301, false),
            }, "/artes", 7, 0);
        }

        [Fact]
        public void NodeUrlsFollowSchemeAndAddressFamily()
        {
            ClusterNode clusterNode = node();

            // The bool argument selects IPv6 when true; hostname URLs use the host name with the
            // matching port, so plain IPv4 gives host:8301 and secure IPv6 gives host:8444.
            Assert.Equal(new[] { new Uri("http://host:8301/artes") }, clusterNode.getHttpHostnameUrls(false));
            Assert.Equal(new[] { new Uri("https://host:8444/artes") }, clusterNode.getHttpsHostnameUrls(true));
            // IP URLs carry the address itself, with an IPv6 address in brackets.
            Assert.Equal(new[] { new Uri("http://[fe80::1]:8302/artes") }, clusterNode.getHttpIPUrls(true));
            Assert.Equal(new[] { new Uri("https://10.0.0.1:8443/artes") }, clusterNode.getHttpsIPUrls(false));
            // Any URL built from the node's endpoints matches, while an address the node does not
            // have does not.
            Assert.True(clusterNode.isURLMatching("https://[fe80::1]:8444/artes"));
            Assert.False(clusterNode.isURLMatching("http://10.0.0.2:8301/artes"));
        }

        [Fact]
        public void EndpointsAreOrderedIpv4BeforeIpv6AndPlainBeforeSecure()
        {
            IList<ListenEndpoint> endpoints = node().getListenEndpoints();

            // ToString gives scheme/address/prefix/port, sorted IPv4 first and plain before secure
            // within each address.
            Assert.Equal(new[] { "http/10.0.0.1/8/8301", "https/10.0.0.1/8/8443", "http/fe80::1/64/8302", "https/fe80::1/64/8444" },
                new[] { endpoints[0].ToString(), endpoints[1].ToString(), endpoints[2].ToString(), endpoints[3].ToString() });
        }

        [Fact]
        public void NodeIdIsMadeFromHostSetupInstanceAndContext()
        {
            // This constructor takes no node id and derives it from the host, setup, instance path
            // and context.
            ClusterNode a = new ClusterNode("alpha", "host", null, "setup", "/opt/i1", "/artes", null, 0);

            Assert.NotEqual(0, a.getNodeId());
            // the same in every process
            Assert.Equal(-338565602, a.getNodeId());
            Assert.Equal(a.getNodeId(), new ClusterNode("alpha", "host", null, "setup", "/opt/i1", "/artes", null, 0).getNodeId());
            // Changing only the instance path changes the id.
            Assert.NotEqual(a.getNodeId(), new ClusterNode("alpha", "host", null, "setup", "/opt/i2", "/artes", null, 0).getNodeId());
        }

        [Fact]
        public void NodeRefusesMissingClusterNameAndRelativeContext()
        {
            Assert.Throws<ArgumentException>(() => new ClusterNode(null, "host", null, "/artes", 1, 0));
            // A context without a leading slash is refused.
            Assert.Throws<ArgumentException>(() => new ClusterNode("alpha", "host", null, "artes", 1, 0));
        }

        /// <summary>
        /// The columns are the text and whether it should count as IPv4 and as IPv6;
        /// isIpAddressString must be true when either is.
        /// </summary>
        [Theory]
        [InlineData("192.168.1.1", true, false)]
        [InlineData("fe80::1", false, true)]
        [InlineData("::ffff:192.168.1.1", false, true)]
        [InlineData("1:2:3:4:5:6:1.2.3.4", false, true)]
        [InlineData("fe80::1%eth0", false, true)]
        [InlineData("1.2.3", false, false)]
        [InlineData("1.2.3.256", false, false)]
        [InlineData("1.2.3.99999999999", false, false)]
        [InlineData("1:2:3:4:5:6:7", false, false)]
        [InlineData("1::2::3", false, false)]
        [InlineData("fe80::1%", false, false)]
        public void AddressTextsAreClassified(String text, bool ipv4, bool ipv6)
        {
            Assert.Equal(ipv4, DaltenorIPUtils.isIPv4Address(text));
            Assert.Equal(ipv6, DaltenorIPUtils.isIPv6Address(text));
            Assert.Equal(ipv4 || ipv6, DaltenorIPUtils.isIpAddressString(text));
        }

        [Fact]
        public void MappedAddressGivesItsIpv4Bytes()
        {
            byte[] mapped = IPAddress.Parse("::ffff:10.1.2.3").GetAddressBytes();

            // A ::ffff: mapped address gives its last four bytes; an address that is not mapped
            // gives null.
            Assert.Equal(new byte[] { 10, 1, 2, 3 }, DaltenorIPUtils.convertFromIPv4MappedAddress(mapped));
            Assert.Null(DaltenorIPUtils.convertFromIPv4MappedAddress(IPAddress.Parse("fe80::1").GetAddressBytes()));
        }

        [Fact]
        public void NetworkAddressKeepsThePrefixBits()
        {
            // Prefix 20 keeps the top 20 bits: the first two octets give 16, and 31 is 00011111,
            // whose top four bits 0001 leave 16; the last octet becomes 0.
            Assert.Equal("192.168.16.0", new ListenEndpoint("192.168.31.5", 20, 80, false).getNetworkAddress());
            // With 64 bits the first four groups stay and the rest become zero, written in
            // compressed form.
            Assert.Equal("2001:db8:1:2::", new ListenEndpoint("2001:db8:1:2:a:b:c:d", 64, 80, false).getNetworkAddress());
        }

        [Fact]
        public void EndpointOfANonIpTextIsRefused()
        {
            // A host name is not an IP address and is refused with UriFormatException.
            Assert.Throws<UriFormatException>(() => new ListenEndpoint("host.example", 8, 80, false));
        }
    }
}
