namespace com.daltenor.artes.ihap.nodes
{

	using System.Collections.Generic;
	using ClusterNode = com.daltenor.util.platform.ClusterNode;

	/// <summary>
	/// The known nodes of the cluster with their current urls.
	/// </summary>
	internal class RemoteClusterList
	{
	  private bool secure;
	  private bool ipv6;
	  private readonly object syncObj = new object();
	  private List<RemoteClusterNode> nodes = new List<RemoteClusterNode>();

	  public RemoteClusterList(bool secure, bool ipv6)
	  {
		this.secure = secure;
		this.ipv6 = ipv6;
	  }

	  public virtual int size()
	  {
		lock (syncObj)
		{
		  return nodes.Count;
		}
	  }

	  /// <summary>
	  /// Replaces the list by the given nodes. A node already held (same node id) keeps its
	  /// current url and last access.
	  /// </summary>
	  public virtual void replaceNodes(IList<ClusterNode> clusterNodes)
	  {
		lock (syncObj)
		{
		  List<RemoteClusterNode> newNodes = new List<RemoteClusterNode>();
		  foreach (ClusterNode clusterNode in clusterNodes)
		  {
			RemoteClusterNode newNode = new RemoteClusterNode(clusterNode, secure, ipv6);
			RemoteClusterNode oldNode = nodes.Find(n => n.getClusterNode().getNodeId() == clusterNode.getNodeId());
			if (oldNode != null)
			{
			  newNode.setCurrentUrl(oldNode.getCurrentUrl());
			  newNode.setCurrentUrlIsAHostnameUrl(oldNode.isCurrentUrlIsAHostnameUrl());
			  newNode.setLastAccess(oldNode.getClusterNode().getLastUpdate());
			}
			newNodes.Add(newNode);
		  }
		  nodes = newNodes;
		}
	  }

	  public virtual RemoteClusterNode getRemoteClusterNodeForUrl(System.Uri url)
	  {
		lock (syncObj)
		{
		  return nodes.Find(n => n.getClusterNode().isURLMatching(url.ToString()));
		}
	  }

	  /// <returns> a copy of the list, ordered by last access </returns>
	  public virtual IList<RemoteClusterNode> getClusterNodesAsList()
	  {
		lock (syncObj)
		{
		  List<RemoteClusterNode> result = new List<RemoteClusterNode>(nodes);
		  ClusterNode.LastAccessComparator comparator = new ClusterNode.LastAccessComparator();
		  result.Sort((n1, n2) => comparator.Compare(n1.getClusterNode(), n2.getClusterNode()));
		  return result;
		}
	  }

	  /// <returns> the hostname urls of every node, then their IP urls </returns>
	  public virtual IList<System.Uri> getAllURLs()
	  {
		lock (syncObj)
		{
		  List<System.Uri> urls = new List<System.Uri>();
		  foreach (RemoteClusterNode node in nodes)
		  {
			urls.AddRange(secure ? node.getClusterNode().getHttpsHostnameUrls(ipv6) : node.getClusterNode().getHttpHostnameUrls(ipv6));
		  }
		  foreach (RemoteClusterNode node in nodes)
		  {
			urls.AddRange(node.getIPUrls(secure, ipv6));
		  }
		  return urls;
		}
	  }
	}

}
