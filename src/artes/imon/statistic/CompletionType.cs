/*
 * Classifies how a call ended: REPLY, EXCEPTION or OTHER.
 */
namespace com.daltenor.artes.imon.statistic;

public enum CompletionType {
    REPLY,

    EXCEPTION,

    OTHER
}
