/*
 * Exposes facts about a running process through getters: process id, start time, uptime in
 * milliseconds, thread count and CPU usage. It also gives CLR details, committed memory,
 * arguments, locale, user, working directory, environment and open file count.
 */
using System;

namespace com.daltenor.artes.imon.jmx;

internal interface ProcessMBean {
    long getPid();

    DateTime getProcessStartTime();

    long getProcessUptimeMillis();

    int getNrOfThreads();

    double getProcessCpuUsage();

    string getCLRName();

    string getCLRVendor();

    string getCLRVersion();

    long getCommittedMem();

    string[] getArgs();

    string[] getClasspath();

    string getTimeZone();

    string getCountry();

    string getLanguage();

    string getMainClass();

    string getUserId();

    string getWorkingDirectory();

    string getStartingType();

    long getOpenFileDescriptorCount();

    string[] getEnvironment();
}
