using System;
using System.Net;
using com.daltenor.artes.ihas.failover;

namespace com.daltenor.artes.ihap.http
{
	/// <summary>
	/// A ForceFailoverException that carries the HTTP status behind it, readable through
	/// getHttpStatusCode.
	/// </summary>
	public class HttpException : ForceFailoverException
	{
    private HttpStatusCode statusCode;

    public HttpException(String message, HttpStatusCode statusCode) 
        : base(message) {
      this.statusCode = statusCode;
    }
    
    /// <summary> Get the HTTP status code associated with this exception.
		/// </summary>
		/// <returns> 
		/// HTTP status code
		/// </returns>
		public HttpStatusCode getHttpStatusCode() {
			return statusCode;
		}
	}
}
