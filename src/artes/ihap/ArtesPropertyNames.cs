using System;

namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// Reserved property names, read from the process environment by ArtesSettings.
	/// </summary>
	internal class ArtesPropertyNames
	{
		public const String PROP_ARTES_APPID = "daltenor.artes.appid";
		public const String PROP_ARTES_LOCATOR_HTTPPROXYHOST = "daltenor.artes.locator.httpproxyhost";
		public const String PROP_ARTES_LOCATOR_HTTPPROXYPORT = "daltenor.artes.locator.httpproxyport";
		public const String PROP_ARTES_LOCATOR_NODESFILE = "daltenor.artes.locator.nodesfile";
		public const String PROP_ARTES_LOCATOR_INTERVAL = "daltenor.artes.locator.interval";
		public const String PROP_ARTES_MONITORING_DEBUG = "daltenor.artes.monitoring.debug";
		public const String PROP_ARTES_MILLIS_PER_SECOND = "daltenor.artes.millispersecond";
		public const String PROP_ARTES_CONNECTION_TIMEOUT = "daltenor.artes.connection.timeout";
		public const String PROP_ARTES_CLUSTER_NODES = "daltenor.artes.cluster.nodes";
		public const String PROP_ARTES_IPV6 = "daltenor.artes.ipv6";
		public const String PROP_ARTES_SECURE = "daltenor.artes.secure";
	}
}
