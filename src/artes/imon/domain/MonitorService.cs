/*
 * Declares an internal remote service contract, tagged by ServiceDescription with two path
 * strings. Through it a client registers and unregisters MXBeans, sends attribute deltas, polls
 * for a Command and releases itself, and every call carries a Header.
 */
using com.daltenor.artes.imon.domain.entity;
using com.daltenor.artes.ihas;
namespace com.daltenor.artes.imon.domain;

[ServiceDescription("/artes", "/imon/service")]
internal interface MonitorService {
    void releaseClient(Header header);

    void registerMXBean(Header header,
                                     string objectNameMXBean,
                                     com.daltenor.artes.imon.domain.entity.AgentMBeanInfo mbeanInfo);

    void unregisterMXBean(Header header,
                                       string objectNameMXBean);

    /// <summary>
    /// Takes an array of names and a jagged attribute array, and returns SendDeltaResult entries.
    /// </summary>
    SendDeltaResult[] sendDelta(Header header,
                                                string[] objectNameMXBean,
                                                com.daltenor.artes.imon.domain.entity.AgentAttribute[][] attributes);

    Command getCommand(Header header);
}
