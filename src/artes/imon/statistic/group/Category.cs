/*
 * Names the call attributes that can serve as categories, with NONE last.
 */
namespace com.daltenor.artes.imon.statistic.group;

public enum Category {
    INTERFACE,
    METHOD,
    COMPLETION,
    DIRECTION,
    REMOTEHOST,
    REMOTEPORT,
    CONTEXT,
    NONE
}
