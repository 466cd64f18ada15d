/*
 * Exposes one statistic entry: its key, its call attributes and remote endpoint, and its call
 * count with total, minimum, maximum and average durations.
 */
namespace com.daltenor.artes.imon.statistic;

internal interface StatisticItemMBean {
    string getKey();

    string getContext();

    string getInterface();

    string getMethod();

    string getCompletion();

    string getDirection();

    string getRemoteHost();

    int getRemotePort();

    long getNrOfCalls();

    long getTotalDuration();

    long getMinDuration();

    long getMaxDuration();

    double getAvgDuration();
}
