using System;

namespace com.daltenor.artes.ihap.http
{
	internal class IHttpConstants
	{
		public const int DEFAULT_MAX_NR_OF_CONNECTIONS = 10;

		/// <summary>
		/// In milliseconds.
		/// </summary>
		public const int DEFAULT_SO_TIMEOUT = 30000;

		/// <summary>
		/// Empty: no proxy.
		/// </summary>
		public const String DEFAULT_IHAP_LOCATOR_HTTPPROXYHOST = "";
		public const String DEFAULT_IHAP_LOCATOR_HTTPPROXYPORT = "";

		/// <summary>
		/// Request number header, repeated by the server in its answer.
		/// </summary>
		public const String HTTP_HEADER_NAME_REQUEST_NR = "X-Artes-RequestNr";
	}
}
