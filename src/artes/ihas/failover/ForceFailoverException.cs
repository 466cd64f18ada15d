using System;

namespace com.daltenor.artes.ihas.failover
{
	/// <summary>
	/// Thrown when a call has to fail over to another node.
	/// </summary>
	public class ForceFailoverException : Exception
	{
		public ForceFailoverException(String message) : base(message)
		{
		}
	}
}
