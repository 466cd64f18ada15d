/*
 * Checks that the default cluster node list is empty while the setting is absent, and that a
 * comma-separated setting is read as a list of URIs in the given order.
 */
using System;
using com.daltenor.artes.ihap;
using Xunit;

namespace com.daltenor.tests
{
    public class ArtesSettingsTests
    {
        [Fact]
        public void ClusterNodesComeFromACommaSeparatedList()
        {
            // The setting is absent here because Settings removes its environment variables on
            // dispose and tests run one at a time.
            Assert.Empty(ArtesSettings.getDefaultClusterNodes());
            using (new Settings(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, "http://127.0.0.1:8301/artes, http://127.0.0.1:8302/artes"))
            {
                Assert.Equal(new[] { new Uri("http://127.0.0.1:8301/artes"), new Uri("http://127.0.0.1:8302/artes") }, ArtesSettings.getDefaultClusterNodes());
            }
        }
    }
}
