using System;

namespace com.daltenor.artes.ihap
{
	internal class ArtesConstants
	{
		/// <summary>
		/// Logger name of every log line of the communication layer.
		/// </summary>
		public const String ARTES_LOGGER = "com.daltenor.artes";

		/// <summary>
		/// Paths appended to a node url such as http://host:8301/artes: the node list and a ping.
		/// </summary>
		public const String ARTES_NODES_REQUEST_MACHINE = "/ihas/nodes";
		public const String ARTES_NODES_REQUEST_PING = "/ihas/ping";

		public const String DEFAULT_IHAP_LOCATOR_CLASS = "com.daltenor.artes.ihap.http.HttpLocator";
	}
}
