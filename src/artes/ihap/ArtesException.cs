using System;

namespace com.daltenor.artes.ihap
{
	/// <summary>
	/// Checked exception of the artes communication layer.
	/// </summary>
	public class ArtesException : Exception
	{
		public ArtesException(String message) : base(message)
		{
		}

		public ArtesException(String message, Exception cause) : base(message, cause)
		{
		}
	}
}
