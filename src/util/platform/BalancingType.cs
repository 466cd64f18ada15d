/*
 * Lists three balancing bases: statistical, process load and system load.
 */
namespace com.daltenor.util.platform;

public enum BalancingType {
    STATISTICAL,
    PROCESSLOAD,
    SYSTEMLOAD
}
