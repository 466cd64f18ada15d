using System;

namespace com.daltenor.artes.management;

/// <summary>
/// The ClusterServiceNode interface
/// </summary>
internal interface ClusterServiceNode {
    /// <summary>
    /// Returns the node id for the service
    /// </summary>
    int getNodeId();

    /// <summary>
    /// Returns the service name
    /// </summary>
    string getServiceName();
}
