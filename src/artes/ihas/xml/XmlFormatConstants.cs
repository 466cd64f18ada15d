/*
 * Holds the markup pieces and the tag and attribute names that the cluster's XML writers and
 * readers share, so that format and parse in NodeListFormat agree on every name. START_TAG,
 * END_TAG and SLASH are joined around a tag name to form opening, closing and self-closing tags.
 * Renaming a constant changes both the documents written and the documents expected.
 */
namespace com.daltenor.artes.ihas.xml
{
	/// <summary>
	/// Tag and attribute names of the cluster's XML documents.
	/// </summary>
	internal class XmlFormatConstants
	{
		public const string XML_HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
		public const string CR_LF = "\r\n";
		public const string START_TAG = "<";
		public const string END_TAG = ">";
		public const string SLASH = "/";

		// settings
		public const string TAG_SETTINGS = "settings";
		public const string TAG_SETTING = "setting";
		public const string ATT_NAME = "name";
		public const string ATT_VALUE = "value";

		// node list
		public const string TAG_NODES = "nodes";
		public const string ATT_CLUSTER_NAME = "clusterName";
		public const string TAG_NODE = "node";
		public const string ATT_NODE_ID = "id";
		public const string ATT_HOST_NAME = "hostName";
		public const string ATT_CONTEXT = "context";
		public const string ATT_LAST_UPDATE = "lastUpdate";
		public const string TAG_ENDPOINT = "endpoint";
		public const string ATT_IP_ADDRESS = "ipAddress";
		public const string ATT_PREFIX = "prefix";
		public const string ATT_PORT = "port";
		public const string ATT_SECURE = "secure";
	}
}
