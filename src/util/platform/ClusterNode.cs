/*
 * Holds one cluster member's identity, host name, context path, listening endpoints, load and
 * update time, and builds http or https hostname and IP URLs from its endpoints. The node id is
 * either passed in or, when zero is passed, derived from host, setup name, instance directory and
 * context with a fixed character hash; the id alone drives equality, hashing and ToString.
 * Endpoint access and URL building lock one static object shared by all instances, and a nested
 * comparer orders nodes by last update.
 */
namespace com.daltenor.util.platform
{

	using System;
	using System.Collections.Generic;
	using StringBuilder = System.Text.StringBuilder;
	using ArtesConstants = com.daltenor.artes.ihap.ArtesConstants;
	using LogHandler = com.daltenor.util.logging.LogHandler;
	using LogLevel = com.daltenor.util.logging.LogLevel;

	/// <summary>
	/// Cluster node object
	/// </summary>
	public class ClusterNode
	{

	  /// <summary>
	  /// Static, so one lock covers every node: building URLs on one node waits for an endpoint
	  /// change on any other.
	  /// </summary>
	  private static readonly object syncObj = new object();
	  private string clusterName;
	  private int nodeId;
	  private string canonicalHostName;
	  private List<ListenEndpoint> endpoints;
	  private string context;
	  private LoadMeasure load;
	  /// <summary>
	  /// The constructor always overwrites this from its argument; LastAccessComparator orders by
	  /// it.
	  /// </summary>
	  private long lastUpdate = -1;

	  /// <summary>
	  /// Always passes nodeId 0, so the id is derived and both platform names are required.
	  /// </summary>
	  public ClusterNode(string clusterName, string canonicalHostName, List<ListenEndpoint> endpoints, string platformSetupName, string platformInstanceDir, string context, LoadMeasure load, long lastUpdated) : this(clusterName, canonicalHostName, endpoints, platformSetupName, platformInstanceDir, context, 0, load, lastUpdated)
	  {
	  }

	  /// <summary>
	  /// Passes null platform names, so nodeId must be non-zero or the constructor throws.
	  /// </summary>
	  public ClusterNode(string clusterName, string canonicalHostName, List<ListenEndpoint> endpoints, string context, int nodeId, long lastUpdated) : this(clusterName, canonicalHostName, endpoints, null, null, context, nodeId, null, lastUpdated)
	  {
	  }

	  private ClusterNode(string clusterName, string canonicalHostName, List<ListenEndpoint> endpoints, string platformSetupName, string platformInstanceDir, string context, int nodeId, LoadMeasure load, long lastUpdated)
	  {

		if (clusterName == null)
		{
		  throw new System.ArgumentException("clusterName must not be null.");
		}
		this.clusterName = clusterName;

		if (canonicalHostName == null)
		{
		  throw new System.ArgumentException("canonicalHostName must not be null.");
		}
		this.canonicalHostName = canonicalHostName;

		if (endpoints == null)
		{
		  this.endpoints = new List<ListenEndpoint>();
		}
		else
		{
		  // The list is copied before sorting, so later changes to the caller's list do not reach
		  // this node; a null list becomes an empty one.
		  this.endpoints = new List<ListenEndpoint>(endpoints);
		  this.endpoints.Sort(new ListenEndpoint.ListenEndpointComparator());
		}

		if (nodeId == 0 && (platformSetupName == null || platformInstanceDir == null))
		{
		  throw new System.ArgumentException("platformSetupName and platformInstanceDir must not be null when nodeId is 0.");
		}

		if (context == null)
		{
		  throw new System.ArgumentException("context must not be null.");
		}
		// context hast to start with a forward slash '/'
		if (context.Length == 0 || context[0] != '/')
		{
		  throw new System.ArgumentException("context have to be started by a forward slash (/).");
		}
		this.context = context;

		if (nodeId != 0) // and platformSetupName and platformInstanceDir is null
		{
		  this.nodeId = nodeId;
		}
		else
		{
		  //
		  // Construct a nodeId using a hashcode.
		  //
		  StringBuilder nodeIdBuilder = new StringBuilder();
		  nodeIdBuilder.Append(canonicalHostName);
		  nodeIdBuilder.Append("|"); // using | instead of / because of a shorter URI representation
		  nodeIdBuilder.Append(platformSetupName);
		  nodeIdBuilder.Append("|"); // using | instead of / because of a shorter URI representation
		  nodeIdBuilder.Append(platformInstanceDir);
		  nodeIdBuilder.Append("|"); // using | instead of / because of a shorter URI representation
		  nodeIdBuilder.Append(context);
		  // string.GetHashCode differs from process to process, so the hash is computed here
		  int hashCode = 0;
		  foreach (char c in nodeIdBuilder.ToString())
		  {
			hashCode = unchecked(31 * hashCode + c);
		  }
		  // A hash of 0 becomes 1, so a derived id is never 0, the value the constructor treats as
		  // no id given.
		  this.nodeId = (hashCode == 0) ? 1 : hashCode;
		}
		this.load = load;
		this.lastUpdate = lastUpdated;
	  }

	  /// <returns> the clusterName </returns>
	  public virtual string getClusterName()
	  {
		return clusterName;
	  }

	  public virtual int getNodeId()
	  {
		return nodeId;
	  }

	  public virtual string getCanonicalHostName()
	  {
		return canonicalHostName;
	  }

	  /// <returns> context path of web application </returns>
	  public virtual string getContext()
	  {
		return context;
	  }

	  /// <returns> the list of ListenEndpoints </returns>
	  public IList<ListenEndpoint> getListenEndpoints()
	  {
		lock (syncObj)
		{
		  // Returns a copy made under the lock, so callers can iterate it while the endpoints
		  // change.
		  return new List<ListenEndpoint>(endpoints);
		}
	  }

	  public void setListenEndpoints(IList<ListenEndpoint> newEndpoints)
	  {
		lock (syncObj)
		{
		  // The list is cleared first, so passing null leaves the node with no endpoints.
		  endpoints.Clear();
		  if (newEndpoints == null)
		  {
			return;
		  }
		  endpoints.AddRange(newEndpoints);
		  endpoints.Sort(new ListenEndpoint.ListenEndpointComparator());
		}
	  }

	  /// <returns> load </returns>
	  public virtual LoadMeasure getLoad()
	  {
		return load;
	  }

	  /// <param name="load"> the ClusterNode load </param>
	  public virtual void setLoad(LoadMeasure load)
	  {
		this.load = load;
	  }

	  /// <returns> last update </returns>
	  public virtual long getLastUpdate()
	  {
		return lastUpdate;
	  }

	  public virtual void setLastUpdate(long lastUpdate)
	  {
		this.lastUpdate = lastUpdate;
	  }

	  /// <summary>
	  /// Matches only by exact text against the URLs of all eight families; Monitor locks are
	  /// re-entrant, so the nested locking inside getAllUrls does not block.
	  /// </summary>
	  public virtual bool isURLMatching(string urlString)
	  {
		if (urlString == null || urlString.Length == 0)
		{
		  return false;
		}

		lock (syncObj)
		{
		  foreach (System.Uri uri in getAllUrls())
		  {
			if (uri.ToString().Equals(urlString))
			{
			  return true;
			}
		  }
		}
		return false;
	  }

	  /// <summary>
	  /// Constructs a list of all http hostname URLs as configured. </summary>
	  /// <returns> list of URLs </returns>
	  public System.Collections.Generic.IList<System.Uri> getHttpHostnameUrls(bool ipv6)
	  {
		return constructHostnameUrls(false, ipv6);
	  }

	  /// <summary>
	  /// Constructs a list of all https hostname URLs as configured. </summary>
	  public System.Collections.Generic.IList<System.Uri> getHttpsHostnameUrls(bool ipv6)
	  {
		return constructHostnameUrls(true, ipv6);
	  }

	  /// <summary>
	  /// Constructs a list of all http IP URLs as configured. </summary>
	  /// <returns> list </returns>
	  public System.Collections.Generic.IList<System.Uri> getHttpIPUrls(bool ipv6)
	  {
		return constructIpUrls(false, ipv6);
	  }

	  /// <summary>
	  /// Constructs a list of all https IP URLs as configured. </summary>
	  /// <returns> list </returns>
	  public System.Collections.Generic.IList<System.Uri> getHttpsIPUrls(bool ipv6)
	  {
		return constructIpUrls(true, ipv6);
	  }

	  /// <summary>
	  /// Order is http hostname, https hostname, http IP, https IP, each with the IPv4 family
	  /// before the IPv6 one.
	  /// </summary>
	  public IList<System.Uri> getAllUrls()
	  {
		List<System.Uri> result = new List<System.Uri>();
		result.AddRange(getHttpHostnameUrls(false));
		result.AddRange(getHttpHostnameUrls(true));
		result.AddRange(getHttpsHostnameUrls(false));
		result.AddRange(getHttpsHostnameUrls(true));
		result.AddRange(getHttpIPUrls(false));
		result.AddRange(getHttpIPUrls(true));
		result.AddRange(getHttpsIPUrls(false));
		result.AddRange(getHttpsIPUrls(true));
		return result;
	  }
	  private IList<System.Uri> constructHostnameUrls(bool secure, bool ipv6)
	  {
		System.Collections.Generic.IList<System.Uri> urls = new List<System.Uri>();
		int currentPort;
		string protocol;
		lock (syncObj)
		{

		  // -1 stays only if no endpoint matches, and the port is used only in the log message.
		  currentPort = -1;
		  protocol = secure ? "https" : "http";
		  foreach (ListenEndpoint endpoint in endpoints)
		  {
			if (secure != endpoint.isSecure() || ipv6 != endpoint.isIpv6())
			{
			  continue;
			}
			currentPort = endpoint.getPort();

			try
			{
			  urls.Add(new System.Uri(protocol + "://" + canonicalHostName + ":" + currentPort + context));
			}
			catch (System.UriFormatException)
			{
			  LogHandler.log(LogLevel.WARN, "Can't construct URL for 'protocol=" + protocol + "', 'host=" + canonicalHostName + "', 'port=" + currentPort + "', 'context=" + context + "'");
			}
		  }
		}
		return urls;
	  }

	  private IList<System.Uri> constructIpUrls(bool secure, bool ipv6)
	  {
		System.Collections.Generic.IList<System.Uri> urls = new List<System.Uri>();
		lock (syncObj)
		{

		  foreach (ListenEndpoint endpoint in endpoints)
		  {
			if (secure != endpoint.isSecure() || ipv6 != endpoint.isIpv6())
			{
			  continue;
			}

			try
			{
			  // The context is resolved against the endpoint URL; since it starts with a slash, it
			  // replaces any path the endpoint URL carries.
			  urls.Add(new System.Uri(endpoint.toUrl(), context));
			}
			catch (System.UriFormatException)
			{
			  LogHandler.log(LogLevel.WARN, "Can't construct new URL for URL:'" + endpoint.toUrl().ToString() + "' and context:'" + context + "'");
			}
		  }
		}
		return urls;
	  }

	  public override bool Equals(object obj)
	  {
		if (obj == null)
		{
		  return false;
		}
		if (this == obj)
		{
		  return true;
		}
		if (!this.GetType().Equals(obj.GetType()))
		{
		  return false;
		}
		ClusterNode other = (ClusterNode) obj;
		// Only the node id is compared, so nodes with different hosts or endpoints but equal ids
		// are equal.
		return nodeId == other.getNodeId();
	  }

	  public override int GetHashCode()
	  {
		return nodeId;
	  }

	  public override string ToString()
	  {
		return Convert.ToString(nodeId);
	  }

	  /// <summary>
	  /// Compares two clusternodes by their last access.
	  /// </summary>
	  public class LastAccessComparator : IComparer<ClusterNode>
	  {

		/// <summary>
		/// Null arguments throw. Nodes are ordered by last update, then by node id as text compared
		/// ordinally, so with equal times id 10 sorts before id 9.
		/// </summary>
		public virtual int Compare(ClusterNode o1, ClusterNode o2)
		{
		  if (o1 == null || o2 == null)
		  {
			throw new NullReferenceException();
		  }
		  if (o1 == o2)
		  {
			return 0;
		  }
		  if (o1.lastUpdate < o2.lastUpdate)
		  {
			return -1;
		  }
		  else if (o1.lastUpdate > o2.lastUpdate)
		  {
			return 1;
		  }
		  return string.CompareOrdinal(o1.ToString(), o2.ToString());
		}
	  }
	}

}
