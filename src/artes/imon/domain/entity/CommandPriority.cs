/*
 * Ranks command priorities from IDLE, ordinal 0, to HIGH, ordinal 3.
 */
namespace com.daltenor.artes.imon.domain.entity;

internal enum CommandPriority {
    IDLE,
    LOW,
    NORMAL,
    HIGH
}
