/*
 * Serializes a list of ClusterNode objects into the nodes XML document and reads such a document
 * back. format builds the text by hand from the XmlFormatConstants pieces and escapes every
 * attribute value through XmlFormatHelper. parse walks an XmlTextReader one element at a time and
 * keeps three pieces of state between elements: the cluster name, the current node and that node's
 * endpoint list. A node's endpoints are attached only when its end tag is read, and any parsing
 * error is wrapped in an ArtesException.
 */
namespace com.daltenor.artes.ihas.xml
{

	using System;
	using System.Collections.Generic;
	using StringBuilder = System.Text.StringBuilder;
	using StringReader = System.IO.StringReader;
	using XmlException = System.Xml.XmlException;
	using XmlNodeType = System.Xml.XmlNodeType;
	using XmlTextReader = System.Xml.XmlTextReader;
	using ArtesException = com.daltenor.artes.ihap.ArtesException;
	using ClusterNode = com.daltenor.util.platform.ClusterNode;
	using ListenEndpoint = com.daltenor.util.platform.ListenEndpoint;

	/// <summary>
	/// /artes/ihas/nodes - formatter used for both the URL and the local nodes file.
	/// 
	/// <?xml version="1.0" encoding="UTF-8"?>
	/// <nodes clusterName="">
	/// <node id="" hostName="" context="" lastUpdate="">
	/// <endpoint ipAddress="" prefix="" port="" secure="" />
	/// </node>
	/// </nodes>
	/// </summary>
	internal class NodeListFormat
	{

	  /// <summary>
	  /// Each node becomes a node element with four attributes, then one self-closing endpoint
	  /// element per listen endpoint, then its closing tag; every line ends with CR LF except the
	  /// last. An empty list gives the header plus an opening and a closing nodes tag.
	  /// </summary>
	  public virtual string format(List<ClusterNode> nodes, string clusterName)
	  {
		StringBuilder result = new StringBuilder();
		result.Append(XmlFormatConstants.XML_HEADER);
		result.Append(XmlFormatConstants.CR_LF);
		result.Append(XmlFormatConstants.START_TAG);
		result.Append(XmlFormatConstants.TAG_NODES);
		XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_CLUSTER_NAME, clusterName);
		result.Append(XmlFormatConstants.END_TAG);
		result.Append(XmlFormatConstants.CR_LF);
		foreach (ClusterNode node in nodes)
		{
		  result.Append(XmlFormatConstants.START_TAG);
		  result.Append(XmlFormatConstants.TAG_NODE);
		  XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_NODE_ID, Convert.ToString(node.getNodeId()));
		  XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_HOST_NAME, node.getCanonicalHostName());
		  XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_CONTEXT, node.getContext());
		  XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_LAST_UPDATE, Convert.ToString(node.getLastUpdate()));
		  result.Append(XmlFormatConstants.END_TAG);
		  result.Append(XmlFormatConstants.CR_LF);
		  foreach (ListenEndpoint endpoint in node.getListenEndpoints())
		  {
			result.Append(XmlFormatConstants.START_TAG);
			result.Append(XmlFormatConstants.TAG_ENDPOINT);
			XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_IP_ADDRESS, endpoint.getIpAddress());
			XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_PREFIX, Convert.ToString(endpoint.getPrefix()));
			XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_PORT, Convert.ToString(endpoint.getPort()));
			// Written in lowercase; Boolean.Parse in parse accepts this text.
			XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_SECURE, endpoint.isSecure() ? "true" : "false");
			// The slash makes the endpoint element self-closing, so the reader reports no
			// EndElement for it and parse needs no case for one.
			result.Append(XmlFormatConstants.SLASH);
			result.Append(XmlFormatConstants.END_TAG);
			result.Append(XmlFormatConstants.CR_LF);
		  }
		  result.Append(XmlFormatConstants.START_TAG);
		  result.Append(XmlFormatConstants.SLASH);
		  result.Append(XmlFormatConstants.TAG_NODE);
		  result.Append(XmlFormatConstants.END_TAG);
		  result.Append(XmlFormatConstants.CR_LF);
		}

		// Build the closing tag
		result.Append(XmlFormatConstants.START_TAG);
		result.Append(XmlFormatConstants.SLASH);
		result.Append(XmlFormatConstants.TAG_NODES);
		result.Append(XmlFormatConstants.END_TAG);

		return result.ToString();
	  }

	  /// <summary>
	  /// Returns the nodes in document order, each carrying the root's cluster name. Each node is
	  /// built with null endpoints, which are filled in later.
	  /// </summary>
	  public virtual IList<ClusterNode> parse(string source)
	  {
		List<ClusterNode> nodes = new List<ClusterNode>();
		XmlTextReader reader = new XmlTextReader(new StringReader(source));
		// With a null resolver the reader does not fetch external DTDs or entities that the source
		// refers to.
		reader.XmlResolver = null;
		string clusterName = null;
		ClusterNode node = null;
		List<ListenEndpoint> endpoints = null;
		try
		{
		  while (reader.Read())
		  {
			// This check comes before the element filter because an end tag is not an Element.
			// Here the endpoints gathered since the node's start tag are attached.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(XmlFormatConstants.TAG_NODE))
			{
			  node.setListenEndpoints(endpoints);
			  continue;
			}
			if (reader.NodeType != XmlNodeType.Element)
			{
			  continue;
			}
			// A null clusterName means no element has been read yet. An empty clusterName
			// attribute gives "" rather than null, so only the first element is taken as the root.
			if (clusterName == null)
			{
			  // read first opening tag
			  if (!reader.Name.Equals(XmlFormatConstants.TAG_NODES))
			  {
				throw new XmlException("Missing tag '" + XmlFormatConstants.TAG_NODES + "'");
			  }
			  clusterName = getAttribute(reader, XmlFormatConstants.ATT_CLUSTER_NAME);
			}
			else if (reader.Name.Equals(XmlFormatConstants.TAG_NODE))
			{
			  // the endpoints are set at the node's end tag
			  node = new ClusterNode(clusterName, getAttribute(reader, XmlFormatConstants.ATT_HOST_NAME), null, getAttribute(reader, XmlFormatConstants.ATT_CONTEXT), Int32.Parse(getAttribute(reader, XmlFormatConstants.ATT_NODE_ID)), Int64.Parse(getAttribute(reader, XmlFormatConstants.ATT_LAST_UPDATE)));
			  nodes.Add(node);
			  // Each node gets a fresh list, so endpoints never carry over from the previous node.
			  endpoints = new List<ListenEndpoint>();
			}
			else if (reader.Name.Equals(XmlFormatConstants.TAG_ENDPOINT) && endpoints != null)
			{
			  // This branch runs only after some node start tag; before one, endpoints is null and
			  // the tag falls through to the error. The prefix must fit in 16 bits, so
			  // prefix="40000" overflows and fails.
			  endpoints.Add(new ListenEndpoint(getAttribute(reader, XmlFormatConstants.ATT_IP_ADDRESS), Int16.Parse(getAttribute(reader, XmlFormatConstants.ATT_PREFIX)), Int32.Parse(getAttribute(reader, XmlFormatConstants.ATT_PORT)), Boolean.Parse(getAttribute(reader, XmlFormatConstants.ATT_SECURE))));
			}
			else
			{
			  // Any other name ends the parse, including a second nodes element.
			  throw new XmlException("Unexpected tag '" + reader.Name + "'");
			}
		  }
		}
		catch (Exception e)
		{
		  // Catches the reader's XmlException, getAttribute's XmlException and the format or
		  // overflow errors from the Parse calls, and rethrows them all as one ArtesException.
		  throw new ArtesException("Unable to parse node list", e);
		}
		finally
		{
		  // The reader is closed whether parsing succeeds or fails.
		  reader.Close();
		}
		return nodes;
	  }

	  /// <summary>
	  /// Turns a missing attribute into an XmlException, so the Parse calls never receive null. An
	  /// empty value still passes this check and then fails in the number parsing.
	  /// </summary>
	  private string getAttribute(XmlTextReader reader, string name)
	  {
		string value = reader.GetAttribute(name);
		if (value == null)
		{
		  throw new XmlException("Missing attribute '" + name + "'");
		}
		return value;
	  }
	}
}
