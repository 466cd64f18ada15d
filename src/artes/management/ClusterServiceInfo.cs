namespace com.daltenor.artes.management;

/// <summary>
/// The ClusterServiceInfo interface
/// </summary>
internal interface ClusterServiceInfo {
    /// <summary>
    /// Returns the service name
    /// </summary>
    string getServiceName();

    /// <summary>
    /// Returns whether this service is vetoable or not
    /// </summary>
    bool isVetoable();

    /// <summary>
    /// Returns whether this service can be parallized or not
    /// </summary>
    bool isParallizable();
}
