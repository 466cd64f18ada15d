using System;

namespace com.daltenor.artes.ihas.failover
{
	/// <summary>
	/// Thrown when a server answer does not belong to the request that was sent.
	/// </summary>
	public class CommunicationException : Exception
	{
		public CommunicationException(String message) : base(message)
		{
		}
	}
}
