/*
 * Collects monitoring constants on top of MBeanConstants: a default interval, a host type name,
 * key=value name parts for four beans, and two result codes.
 */
using System;
using com.daltenor.util.management;

namespace com.daltenor.artes.imon
{

	internal class IMonitoringConstants:MBeanConstants
	{
		public const int DEFAULT_INTERVAL = 60;
		public const System.String MBEAN_TYPE_HOST = "Host";

		/// <summary>
		/// Each name part below uses its key as its value, in key=value form.
		/// </summary>
		public const System.String MBEAN_PROC_ARTES = "Artes=Artes";
		public const System.String MBEAN_PROC_CALL_STATISTICS = "CallStatistics=CallStatistics";
		public const System.String MBEAN_PROC_CALL_STATISTICS_GROUPING = "Groupings=Groupings";
		public const System.String MBEAN_PROC_AGENT = "MonitoringAgent=MonitoringAgent";
		public const int RESULT_BEAN_NOT_REGISTERED = 0;
		public const int RESULT_SKIP_BEAN = 1;

		public IMonitoringConstants()
		{
		}
	}
}
