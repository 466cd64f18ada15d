/*
 * Exposes host readings through getters: names, OS and CPU details, physical memory and swap
 * figures, system load and the current time. Network interfaces and volumes come back as
 * TabularData.
 */
using System;

namespace com.daltenor.artes.imon.jmx;

internal interface HostMBean {
    string getHostName();

    string getDomainName();

    string getOsName();

    string getOsVersion();

    int getNrOfCpus();

    string getCpuArchitecture();

    long getCommittedPhysMem();

    long getTotalPhysMem();

    long getUsedPhysMem();

    long getTotalSwapSpace();

    long getUsedSwapSpace();

    double getSystemLoad();

    DateTime getCurrentTime();

    com.daltenor.util.management.TabularData getNetworkInterfaces();

    com.daltenor.util.management.TabularData getVolumes();
}
