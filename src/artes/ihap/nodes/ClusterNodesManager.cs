/*
 * Keeps a list of remote cluster nodes that is seeded from configured URLs, refreshed in the
 * background and mirrored to a local file. On start each configured URL is tried in turn until one
 * returns a node list; that list replaces the shared RemoteClusterList and is saved to the file.
 * If no URL answers, the list is restored from the file and the restored nodes' URLs are tried
 * live. Fetched lists are filtered to one cluster name. As a management job, an UpdateNodesList
 * moves nodes onto reachable URLs and downloads a fresh list from the first that works.
 */
namespace com.daltenor.artes.ihap.nodes
{

	using System;
	using System.Collections.Generic;
	using IOException = System.IO.IOException;
	using StreamReader = System.IO.StreamReader;
	using StreamWriter = System.IO.StreamWriter;
	using Dns = System.Net.Dns;
	using StringBuilder = System.Text.StringBuilder;
	using Thread = System.Threading.Thread;
	using ThreadStart = System.Threading.ThreadStart;

	using ArtesConstants = com.daltenor.artes.ihap.ArtesConstants;
	using ArtesException = com.daltenor.artes.ihap.ArtesException;
	using ArtesSettings = com.daltenor.artes.ihap.ArtesSettings;
	using IManagementJob = com.daltenor.artes.ihap.IManagementJob;
	using IhapLocator = com.daltenor.artes.ihap.IhapLocator;
	using HttpConnectionMgr = com.daltenor.artes.ihap.http.HttpConnectionMgr;
	using NodeListFormat = com.daltenor.artes.ihas.xml.NodeListFormat;
	using LogHandler = com.daltenor.util.logging.LogHandler;
	using LogLevel = com.daltenor.util.logging.LogLevel;
	using ClusterNode = com.daltenor.util.platform.ClusterNode;
	using Math = System.Math;

	internal class ClusterNodesManager : IManagementJob
	{

	  /// <summary>
	  /// One parser instance, shared by every manager, that turns the node list XML returned by a
	  /// node into ClusterNode objects.
	  /// </summary>
	  private static readonly NodeListFormat XML_NODELIST_FORMATTER = new NodeListFormat();

	  /// <summary>
	  /// Set from the first node seen in the first fetched list and never reset in this class; from
	  /// then on nodes with any other cluster name are dropped from fetched lists.
	  /// </summary>
	  private string activeClusterName = null;

	  /// <summary>
	  /// Copied from settings on each initialize; secure chooses https or http URLs and ipv6 the
	  /// address family the updater probes.
	  /// </summary>
	  private bool secure;
	  private bool ipv6;

	  /// <summary>
	  /// Replaced by a new list on every initialize; the updater reads its nodes and replaces them
	  /// with freshly downloaded ones.
	  /// </summary>
	  private RemoteClusterList clusterList;
	  private ILocalNodesFile localNodesFile;

	  private UpdateNodesList updateThread = null;

	  /// <summary>
	  /// Construction runs initialize at once, so creating a manager sends network requests and
	  /// then writes or reads the local nodes file.
	  /// </summary>
	  public ClusterNodesManager(ILocalNodesFile localNodesFile)
	  {
		this.localNodesFile = localNodesFile;

		initialize();
	  }

	  /// <summary>
	  /// Tries URLs in order and stops at the first whose node list downloads and parses. That list
	  /// replaces the cluster list, the node behind the URL gets its last access stamped, and a
	  /// synchronous refresh of the other nodes follows. An ArtesException only logs and moves on
	  /// to the next URL; if every URL fails the cluster list keeps what it held.
	  /// </summary>
	  private void buildClusterListFromUrlList(IList<System.Uri> urls)
	  {
		foreach (System.Uri url in urls)
		{
		  IList<ClusterNode> clusterNodes = null;

		  try
		  {
			clusterNodes = requestNodes(url);
			clusterList.replaceNodes(clusterNodes);
			// Null when the URL belongs to none of the nodes in the new list, in which case no
			// access time is stamped.
			RemoteClusterNode remoteClusterNode = clusterList.getRemoteClusterNodeForUrl(url);
			if (remoteClusterNode != null)
			{
			  remoteClusterNode.setLastAccess(com.daltenor.util.Tools.currentTimeMillis());
			}
			// With refreshNodes true the other nodes are probed on this thread before the method
			// returns, unless an updater is still marked running, in which case nothing is
			// refreshed.
			updateClusterNodes(true, url);
			break;
		  }
		  catch (ArtesException e)
		  {
			LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "URL '" + url.ToString() + "' doesn't work: " + e.Message);
		  }
		}
	  }

	  public bool isSecure()
	  {
		return secure;
	  }

	  /// <summary>
	  /// Builds a new cluster list on every call from the current settings. A non-empty result is
	  /// saved to the local file as a backup; an empty one falls back to the file, whose nodes are
	  /// then tried live.
	  /// </summary>
	  public void initialize()
	  {
		List<System.Uri> urls = ArtesSettings.getDefaultClusterNodes();
		ipv6 = ArtesSettings.isIpv6();
		secure = ArtesSettings.isSecure();

		clusterList = new RemoteClusterList(secure, ipv6);
		buildClusterListFromUrlList(urls);
		if (clusterList.size() == 0)
		{
		  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "None of the configured url's are able to request a cluster node list - try a fallback to temp file.");
		  readNodesFromFile();
		}
		else
		{
		  // Store Cluster Nodes for emergency backup file if a requestNodes fails an all cluster configured urls
		  writeNodesToFile();

		  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.INFO, clusterList.size() + " cluster node(s) found for configured url(s).");
		}
	  }

	  /// <summary>
	  /// Appends the nodes request path to the base URL, GETs it with the configured timeout and
	  /// parses the XML. The loop runs backwards so RemoveAt(j) never shifts an entry still to be
	  /// visited: with names [A, B, A] and no active name, index 2 sets A, index 1 (B) is removed
	  /// and index 0 is kept. Any failure, HTTP or parsing, is rethrown as ArtesException.
	  /// </summary>
	  private IList<ClusterNode> requestNodes(System.Uri nodesUrl)
	  {
		IList<ClusterNode> clusterNodes = new List<ClusterNode>();
		try
		{
		  // Plain string concatenation: the constant is appended to the base URL text exactly as
		  // it is, with no separator added.
		  string httpUrl = nodesUrl.ToString() + ArtesConstants.ARTES_NODES_REQUEST_MACHINE;
		  string xmlString = HttpConnectionMgr.getInstance().doGetRequest(httpUrl, ArtesSettings.getConnectionTimeOut());
		  clusterNodes = XML_NODELIST_FORMATTER.parse(xmlString);
		  for (int j = clusterNodes.Count - 1; j >= 0; j--)
		  {
			ClusterNode node = clusterNodes[j];
			if (activeClusterName != null)
			{
			  string newClusterName = node.getClusterName();
			  if (!newClusterName.Equals(activeClusterName))
			  {
				LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.ERROR, "Returned list of clusternodes from 'url=" + nodesUrl.ToString() + "' contains a wrong cluster name='" + newClusterName + "'");
				clusterNodes.RemoveAt(j);
			  }
			}
			else
			{
			  activeClusterName = node.getClusterName();
			}
		  }
		}
		catch (Exception e)
		{
		  throw new ArtesException("Node URL '" + nodesUrl.ToString() + "' is not reacheable.", e);
		}

		return clusterNodes;
	  }

	  /// <summary>
	  /// Write cluster nodes url list to self configured file
	  /// </summary>
	  private void writeNodesToFile()
	  {
		// The same lock as readNodesFromFile, so within this class a read and a write of the file
		// never overlap.
		lock (localNodesFile)
		{
		  StreamWriter writer = null;
		  try
		  {
			writer = localNodesFile.getNodeWriter();

			NodeListFormat format = new NodeListFormat();

			// The file stores the inner ClusterNode of each RemoteClusterNode, formatted together
			// with the active cluster name.
			List<ClusterNode> clusterNodes = new List<ClusterNode>(clusterList.size());
			foreach (RemoteClusterNode remoteClusterNode in clusterList.getClusterNodesAsList())
			{
			  clusterNodes.Add(remoteClusterNode.getClusterNode());
			}

			writer.Write(format.format(clusterNodes, activeClusterName));
			LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.DEBUG, clusterList.size() + " cluster nodes urls list written to file " + localNodesFile.getPath());
		  }
		  catch (Exception e)
		  {
			// A failed write is only logged; the in-memory cluster list is not affected.
			LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Unable to write node list to file " + localNodesFile.getPath(), e);
		  }
		  finally
		  {
			// Errors while closing the writer are ignored.
			try
			{
			  if (writer != null)
			  {
				writer.Close();
			  }
			}
			catch (Exception)
			{
			}
		  }
		}
	  }

	  /// <summary>
	  /// Read cluster nodes from an backup file into clusterlist
	  /// </summary>
	  private void readNodesFromFile()
	  {
		lock (localNodesFile)
		{
		  StreamReader reader = null;
		  try
		  {
			if (!localNodesFile.exists())
			{
			  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Local node list file '" + localNodesFile.getPath() + "' is not available to restore node list.");
			  return;
			}
			LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.DEBUG, "Restore node list from local file " + localNodesFile.getPath());

			reader = localNodesFile.getNodesReader();

			System.String readLine;

			StringBuilder wholeFile = new StringBuilder();
			// Blank lines are skipped and the remaining lines are joined with no separator, so
			// line breaks in the file are dropped rather than turned into spaces.
			while ((readLine = reader.ReadLine()) != null)
			{
			  if (readLine.Length > 0)
			  {
				wholeFile.Append(readLine);
			  }
			}
			NodeListFormat format = new NodeListFormat();
			IList<ClusterNode> list = format.parse(wholeFile.ToString());
			// A file with no nodes restores nothing and leaves the cluster list empty.
			if (list == null || list.Count == 0)
			{
			  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Local node list file '" + localNodesFile.getPath() + "' empty.");
			  return;
			}
			// The restored nodes are installed first so their URLs can be tried live; if none
			// answers, the restored list stays in place.
			clusterList.replaceNodes(list);

			buildClusterListFromUrlList(clusterList.getAllURLs());
		  }
		  catch (Exception e)
		  {
			LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Error while reading node list from file '" + localNodesFile.getPath() + "'", e);
		  }
		  finally
		  {
			try
			{
			  if (reader != null)
			  {
				reader.Close();
			  }
			}
			catch (Exception)
			{
			  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Error while closing temp node list file '" + localNodesFile.getPath() + "'");
			}
		  }
		}
	  }

	  /// <summary>
	  /// Null until some node list has been fetched successfully.
	  /// </summary>
	  public string getActiveClusterName()
	  {
		return activeClusterName;
	  }

	  /// <summary>
	  /// Returns the list of remote cluster nodes. If the list is empty, then
	  /// the initial configuration is run, which try to find a list of cluster nodes given
	  /// by the configured default cluster node urls.
	  /// </summary>
	  /// <returns> cluster node list </returns>
	  public RemoteClusterList getClusterList()
	  {
		// An empty list triggers a full initialize, which installs a new list object; the caller
		// gets that new object.
		if (clusterList.size() == 0)
		{
		  initialize();
		}
		return clusterList;
	  }

	  /// <summary>
	  /// Starts an update on a background thread and returns at once; the locator is not used.
	  /// </summary>
	  public void execute(IhapLocator locator)
	  {
		updateClusterNodes(false, null);
	  }

	  /// <summary>
	  /// Runs an update of all RemoteClusterNodes depending on LastAccessComparator
	  /// </summary>
	  public virtual void updateClusterNodes(bool refreshNodes, System.Uri requestedUrl)
	  {
		// Locking on the type object means the lock is shared by every manager and by
		// UpdateNodesList.Run.
		lock (typeof(UpdateNodesList))
		{
		  // A new updater is created only when none exists or the last one has finished; otherwise
		  // the call does nothing, including a requested refresh.
		  if (updateThread == null || !updateThread.isRunning)
		  {
			updateThread = new UpdateNodesList(this);
			if (refreshNodes)
			{
			  updateThread.refreshNodes(requestedUrl);
			}
			else
			{
				// Marked running before the thread starts, so a call arriving before Run takes the
				// lock already sees it running and starts no second thread.
				updateThread.isRunning = true;
				new Thread(new ThreadStart(updateThread.Run)) { Name = "UpdateNodesList" }.Start();
			}
		  }
		}
	  }

	  /// <summary>
	  /// With save true the new list is also written to the local nodes file.
	  /// </summary>
	  protected void replaceList(IList<ClusterNode> newList, bool save)
	  {
		clusterList.replaceNodes(newList);
		if (save)
		{
		  writeNodesToFile();
		}
	  }

	  /// <summary>
	  /// Prove the different urls of the nodeslist.
	  /// </summary>
	  private class UpdateNodesList
	  {
		  private ClusterNodesManager manager = null;

		  /// <summary>
		  /// Read and written under the lock on the UpdateNodesList type; refreshNodes runs without
		  /// setting it.
		  /// </summary>
		  internal bool isRunning = false;

		  internal UpdateNodesList(ClusterNodesManager manager)
		  {
			this.manager = manager;
		  }

		  /// <summary>
		  /// Walks the current nodes in list order: each is moved onto a reachable URL, then the
		  /// node list is downloaded from that URL and replaces the cluster list, stopping at the
		  /// first success. A failing node is logged and the next is tried. The new list is not
		  /// written to the local file here.
		  /// </summary>
		  public void Run()
		  {
			lock (typeof(UpdateNodesList))
			{
			  isRunning = true;
			}
			IList<ClusterNode> nodes = null;
			try
			{
			  System.Uri url;
			  foreach (RemoteClusterNode rcNode in manager.clusterList.getClusterNodesAsList())
			  {
				url = null;

				// check activity of current Node
				try
				{
				  refreshNode(rcNode);
				  // Null when the node had no current URL and no other URL answered, so the node
				  // is skipped.
				  url = rcNode.getCurrentUrl();
				  if (url != null)
				  {
					nodes = manager.requestNodes(url);
					manager.clusterList.replaceNodes(nodes);
					break;
				  }
				}
				catch (Exception)
				{
				  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Problem with current url '" + url + "' to refresh the node list");
				}
			  }
			  // nodes stays null when no node gave a URL or every download failed.
			  if (nodes == null || nodes.Count == 0)
			  {
				LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.ERROR, "Download of cluster node list fails on all possible nodes.");
			  }
			}
			catch (Exception)
			{
			  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "Problem with refreshing the cluster node list");
			}
			finally
			{
			  // Cleared in finally under the same lock, so after an exception updateClusterNodes
			  // can still start a new updater.
			  lock (typeof(UpdateNodesList))
			  {
				isRunning = false;
			  }
			}
		  }

		  /// <summary>
		  /// Runs on the caller's thread. Every node except the one that owns requestedUrl is
		  /// refreshed; if the URL matches no node, all are refreshed. With a null requestedUrl no
		  /// node is touched.
		  /// </summary>
		  public void refreshNodes(System.Uri requestedUrl)
		  {
			foreach (RemoteClusterNode rcNode in manager.clusterList.getClusterNodesAsList())
			{
			  if (requestedUrl != null)
			  {
				RemoteClusterNode node = manager.clusterList.getRemoteClusterNodeForUrl(requestedUrl);
				if (node == null || node.getClusterNode().getNodeId() != rcNode.getClusterNode().getNodeId())
				{
				  refreshNode(rcNode);
				}
			  }
			}
		  }

		  /// <summary>
		  /// A node whose current URL is a hostname URL that answers the ping only gets its access
		  /// time stamped. Otherwise a reachable hostname URL is preferred, then an IP URL, and the
		  /// chosen URL, its kind and the access time are stored. If neither answers, the node
		  /// keeps its old URL and flags.
		  /// </summary>
		  private void refreshNode(RemoteClusterNode remoteClusterNode)
		  {
			if (!remoteClusterNode.isCurrentUrlIsAHostnameUrl() || !isURLReachable(remoteClusterNode.getCurrentUrl()))
			{
			  System.Uri url = getNextReachableURL(remoteClusterNode, true);
			  if (url != null)
			  {
				remoteClusterNode.setCurrentUrl(url);
				remoteClusterNode.setLastAccess(com.daltenor.util.Tools.currentTimeMillis());
				remoteClusterNode.setCurrentUrlIsAHostnameUrl(true);
			  }
			  else
			  {
				url = getNextReachableURL(remoteClusterNode, false);
				if (url != null)
				{
				  remoteClusterNode.setCurrentUrl(url);
				  remoteClusterNode.setLastAccess(com.daltenor.util.Tools.currentTimeMillis());
				  remoteClusterNode.setCurrentUrlIsAHostnameUrl(false);
				}
			  }
			}
			else
			{
			  remoteClusterNode.setLastAccess(com.daltenor.util.Tools.currentTimeMillis());
			}
		  }

		  /// <summary>
		  /// A null URL, an exception or an empty response body all count as unreachable; only a
		  /// non-empty reply to the ping path returns true.
		  /// </summary>
		  private bool isURLReachable(System.Uri checkUrl)
		  {
			if (checkUrl == null)
			{
			  return false;
			}

			bool result;

			string urlString = checkUrl.ToString();

			try
			{
			  string httpUrl = urlString + ArtesConstants.ARTES_NODES_REQUEST_PING;
			  string xmlString = HttpConnectionMgr.getInstance().doGetRequest(httpUrl, ArtesSettings.getConnectionTimeOut());
			  if (xmlString == null || xmlString.Length == 0)
			  {
				throw new Exception();
			  }
			  result = true;
			}
			catch (Exception)
			{
			  LogHandler.log(ArtesConstants.ARTES_LOGGER, LogLevel.WARN, "'url=" + urlString + "' not reachable");
			  result = false;
			}
			return result;
		  }

		  /// <summary>
		  /// The URL family follows the node's secure flag and the manager's ipv6 setting. The
		  /// node's current URL is skipped, so a URL that just failed its ping is not probed again;
		  /// the first reachable one in rotated order wins, or null if none answers.
		  /// </summary>
		  private System.Uri getNextReachableURL(RemoteClusterNode remoteClusterNode, bool hostnameUrl)
		  {
			System.Uri activeURL = null;

			System.Collections.Generic.IList<System.Uri> urlList;
			if (hostnameUrl)
			{
			  if (remoteClusterNode.isSecure())
			  {
				urlList = remoteClusterNode.getClusterNode().getHttpsHostnameUrls(manager.ipv6);
			  }
			  else
			  {
				urlList = remoteClusterNode.getClusterNode().getHttpHostnameUrls(manager.ipv6);
			  }
			}
			else
			{
			  if (remoteClusterNode.isSecure())
			  {
				urlList = remoteClusterNode.getIPUrls(true, manager.ipv6);
			  }
			  else
			  {
				urlList = remoteClusterNode.getIPUrls(false, manager.ipv6);
			  }

			}

			IList<System.Uri> nodeUrls = reorder(urlList);

			foreach (System.Uri nodeUrl in nodeUrls)
			{
			  if (!nodeUrl.ToString().Equals(remoteClusterNode.getCurrentUrl().ToString()) && isURLReachable(nodeUrl))
			  {
				activeURL = nodeUrl;
				break;
			  }
			}
			return activeURL;
		  }

		  /// <summary>
		  /// Changes the Order of the List due to Load Balancing
		  /// </summary>
		  /// <param name="urls"> to reorder </param>
		  /// <returns> reordered urls </returns>
		  private IList<System.Uri> reorder(IList<System.Uri> urls)
		  {
			// create a number from 0 to listlength from hostname
			int randomOffset = Math.Abs(Dns.GetHostName().GetHashCode());

			// Rotates the list by an offset from the local host name's hash. For 3 URLs and offset
			// 7, the start index is 7 % 3 = 1, so [u0, u1, u2] becomes [u1, u2, u0]. The relative
			// order is kept, and an empty list gives an empty array without any modulo by zero.
			System.Uri[] sortedUrls = new System.Uri[urls.Count];
			for (int i = 0; i < urls.Count; i++)
			{
			  int offset = (randomOffset + i) % urls.Count;
			  sortedUrls[i] = urls[offset];
			}
			return sortedUrls;
		  }
	  }
	}

}
