namespace com.daltenor.artes.ihap.nodes
{

	using System.Collections.Generic;
	using ClusterNode = com.daltenor.util.platform.ClusterNode;

	/// <summary>
	/// A cluster node with the url it is currently reached at.
	/// </summary>
	internal class RemoteClusterNode : ClusterURL
	{
	  private bool secure;

	  /// <summary>
	  /// Starts on the node's first hostname url for the given setting, else on its first IP url.
	  /// </summary>
	  public RemoteClusterNode(ClusterNode clusterNode, bool secure, bool ipv6) : base(clusterNode, null)
	  {
		this.secure = secure;
		IList<System.Uri> urls = secure ? clusterNode.getHttpsHostnameUrls(ipv6) : clusterNode.getHttpHostnameUrls(ipv6);
		setCurrentUrlIsAHostnameUrl(urls.Count > 0);
		if (urls.Count == 0)
		{
		  urls = getIPUrls(secure, ipv6);
		}
		if (urls.Count > 0)
		{
		  setCurrentUrl(urls[0]);
		}
	  }

	  public virtual System.Uri getCurrentUrl()
	  {
		return getActiveURL();
	  }

	  public virtual void setCurrentUrl(System.Uri url)
	  {
		setActiveUrl(url);
	  }

	  public virtual bool isCurrentUrlIsAHostnameUrl()
	  {
		return isHostnameURL();
	  }

	  public virtual void setCurrentUrlIsAHostnameUrl(bool hostnameUrl)
	  {
		setHostnameURL(hostnameUrl);
	  }

	  /// <summary>
	  /// The last access is kept as the node's last update, which LastAccessComparator orders by.
	  /// </summary>
	  public virtual void setLastAccess(long lastAccess)
	  {
		getClusterNode().setLastUpdate(lastAccess);
	  }

	  public virtual bool isSecure()
	  {
		return secure;
	  }

	  public virtual IList<System.Uri> getIPUrls(bool secure, bool ipv6)
	  {
		return secure ? getClusterNode().getHttpsIPUrls(ipv6) : getClusterNode().getHttpIPUrls(ipv6);
	  }
	}

}
