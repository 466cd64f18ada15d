using System;
using System.Threading;

namespace com.daltenor.artes.imon
{
	internal class MonitorAgent
	{
		/// <summary>
		/// Name of the monitoring agent's own thread.
		/// </summary>
		public const String MONITORING_THREAD_NAME = "MonitorAgent";

		public static bool isMonitoringThread()
		{
			return MONITORING_THREAD_NAME.Equals(Thread.CurrentThread.Name);
		}
	}
}
