namespace com.daltenor.artes.ihap.nodes
{


	using ClusterNode = com.daltenor.util.platform.ClusterNode;

	/// <summary>
	/// Pairs a cluster node with the url last used for it. Equality and the hash code depend only
	/// on the string form of activeURL, so the node and the hostname flag are ignored.
	/// </summary>
	internal class ClusterURL
	{
	  private ClusterNode clusterNode;
	  private System.Uri activeURL;
	  private bool hostnameURL;

	  public ClusterURL(ClusterNode clusterNode, System.Uri activeURL)
	  {
		this.clusterNode = clusterNode;
		this.activeURL = activeURL;
	  }

	  /// <summary>
	  /// Returns the current active url of the node. This is the cached value of the
	  /// last used url. Due to cluster transperency a new request against a node
	  /// is not neccessary.
	  /// </summary>
	  /// <returns> url </returns>
	  public virtual System.Uri getActiveURL()
	  {
		return activeURL;
	  }

	  public virtual ClusterNode getClusterNode()
	  {
		return clusterNode;
	  }

	  /// <summary>
	  /// Returns this node url is a configured url with the host. The url is contained
	  /// of the list of possible urls and do not construct. It is cheaper to test against
	  /// an existant url. For an IP match, the check has to iterate over all configured urls.
	  /// </summary>
	  /// <returns> host name uril </returns>
	  public virtual bool isHostnameURL()
	  {
		return hostnameURL;
	  }

	  public virtual void setHostnameURL(bool hostnameURL)
	  {
		this.hostnameURL = hostnameURL;
	  }

	  /// <summary>
	  /// Applies the new url as the current active cluster node url.
	  /// </summary>
	  /// <param name="activeURL"> the new active url </param>
	  public virtual void setActiveUrl(System.Uri activeURL)
	  {
		this.activeURL = activeURL;
	  }

	  public override bool Equals(object obj)
	  {
		if (obj == null)
		{
		  return false;
		}
		if (this.GetType() != obj.GetType())
		{
		  return false;
		}
		ClusterURL other = (ClusterURL) obj;

		// activeURL
		if (activeURL != other.activeURL && (activeURL == null || other.activeURL == null || !(activeURL.ToString().Equals(other.activeURL.ToString()))))
		{
		  return false;
		}
		return true;
	  }

	  public override int GetHashCode()
	  {
		int hash = 5;
		// Changing activeURL changes this value, so an instance must not be modified while it sits
		// in a hashed collection.
		hash = 97 * hash + (activeURL != null ? activeURL.ToString().GetHashCode() : 0);
		return hash;
	  }

	  public override string ToString()
	  {
		// activeURL must be set before this is called.
		return activeURL.ToString();
	  }
	}

}
