/*
 * Two values mark a call as incoming (IN) or outgoing (OUT).
 */
namespace com.daltenor.artes.imon.statistic;

public enum Direction {
    IN,
    OUT
}
