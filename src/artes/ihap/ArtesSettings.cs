using System;
using System.Collections.Generic;

namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// Reads each property from the process environment (a variable named exactly as the
	/// property), else answers its default.
	/// </summary>
	internal class ArtesSettings
	{
		public static String getProperty(String name, String defaultValue)
		{
			String value = Environment.GetEnvironmentVariable(name);
			return value != null ? value : defaultValue;
		}

		public static String getAppId()
		{
			return getProperty(ArtesPropertyNames.PROP_ARTES_APPID, AppDomain.CurrentDomain.FriendlyName);
		}

		public static bool isMonitoringDebugOn()
		{
			return Boolean.Parse(getProperty(ArtesPropertyNames.PROP_ARTES_MONITORING_DEBUG, "false"));
		}

		public static int getMillisPerSecond()
		{
			return Int32.Parse(getProperty(ArtesPropertyNames.PROP_ARTES_MILLIS_PER_SECOND, "1000"));
		}

		/// <returns> the connection timeout in seconds </returns>
		public static int getConnectionTimeOut()
		{
			return Int32.Parse(getProperty(ArtesPropertyNames.PROP_ARTES_CONNECTION_TIMEOUT, "10"));
		}

		/// <returns> the configured node urls, given as a comma-separated list </returns>
		public static List<Uri> getDefaultClusterNodes()
		{
			List<Uri> urls = new List<Uri>();
			foreach (String url in getProperty(ArtesPropertyNames.PROP_ARTES_CLUSTER_NODES, "").Split(','))
			{
				if (url.Trim().Length > 0)
				{
					urls.Add(new Uri(url.Trim()));
				}
			}
			return urls;
		}

		public static bool isIpv6()
		{
			return Boolean.Parse(getProperty(ArtesPropertyNames.PROP_ARTES_IPV6, "false"));
		}

		public static bool isSecure()
		{
			return Boolean.Parse(getProperty(ArtesPropertyNames.PROP_ARTES_SECURE, "false"));
		}
	}
}
