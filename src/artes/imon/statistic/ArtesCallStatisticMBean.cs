/*
 * Controls call statistics collection: start, stop and test whether it is active. Category and
 * interval groupings, each given by string, can be added, removed, tested and counted, and the
 * item count, transaction queue size and categories can be read.
 */
using com.daltenor.artes.imon.statistic.group;
namespace com.daltenor.artes.imon.statistic;

internal interface ArtesCallStatisticMBean {
    bool isActive();

    void startStatistic();

    void stopStatistic();

    int getNrOfCategoryGroups();

    int getNrOfIntervalGroups();

    bool containsCategoryGrouping(string catGrouping);

    bool containsIntervalGrouping(string intGrouping);

    void removeCategoryGrouping(string catGrouping);

    void removeIntervalGrouping(string intGrouping);

    void addCategoryGrouping(string catGrouping);

    void addIntervalGrouping(string intGrouping);

    int getNrOfItems();

    int getTransactionQueueSize();

    string[] getCategories();
}
