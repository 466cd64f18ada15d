using System;

namespace com.daltenor.util
{
	public class Tools
	{
		/// <returns> the milliseconds since 1970-01-01 UTC </returns>
		public static long currentTimeMillis()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
}
