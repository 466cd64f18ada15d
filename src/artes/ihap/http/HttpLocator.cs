using System;
using System.IO;
using System.Threading;
using com.daltenor.artes.ihap.nodes;

namespace com.daltenor.artes.ihap.http
{
	/// <summary>
	/// The default locator: finds the cluster nodes over HTTP, keeps them in the local nodes file
	/// and runs its management job on a timer.
	/// </summary>
	internal class HttpLocator : AbstractLocator
	{
		private IManagementJob clusterNodesManager;
		private Timer timer;

		public override void init()
		{
			String path = ArtesSettings.getProperty(ArtesPropertyNames.PROP_ARTES_LOCATOR_NODESFILE, Path.Combine(Path.GetTempPath(), "artes-nodes.xml"));
			clusterNodesManager = new ClusterNodesManager(new LocalNodesFile(path));

			// the interval is given in seconds
			long interval = Int64.Parse(ArtesSettings.getProperty(ArtesPropertyNames.PROP_ARTES_LOCATOR_INTERVAL, "60")) * ArtesSettings.getMillisPerSecond();
			timer = new Timer(state => clusterNodesManager.execute(this), null, interval, interval);
		}
	}
}
