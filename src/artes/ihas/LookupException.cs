using System;
using com.daltenor.artes.ihap;

namespace com.daltenor.artes.ihas
{
	
	/// <summary> Exception class, thrown if an error occurs in the {@link ClientLookupProtocol}
	/// and collects the entries of all exceptions.
	/// 
	/// </summary>
	/// <version> $Revision: 57176 $
	/// </version>
	public class LookupException:ArtesException
	{
       
		/// <summary> Creates a new exception.
		/// 
		/// </summary>
		/// <param name="message">message to display
		/// </param>
		/// <param name="cause">cause of this exception
		/// 
		/// </param>
		public LookupException(System.String message, System.Exception cause):base(message, cause)
		{
		}
		
		/// <summary> Creates a new exception.
		/// 
		/// </summary>
		/// <param name="message">message to display
		/// </param>
		public LookupException(System.String message):base(message)
		{
		}
	}
}
