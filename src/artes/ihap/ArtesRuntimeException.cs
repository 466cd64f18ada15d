using System;

namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// Unchecked exception of the artes communication layer, for example when no locator can be created.
	/// </summary>
	public class ArtesRuntimeException : Exception
	{
		public ArtesRuntimeException(String message, Exception cause) : base(message, cause)
		{
		}
	}
}
