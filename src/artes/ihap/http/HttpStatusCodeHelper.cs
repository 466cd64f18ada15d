/*
 * Reports whether an HTTP status code is one of a fixed four (301, 400, 404, 503); isRepeatable
 * returns false for every other code.
 */
using System.Net;
using System.Collections.Generic;

namespace com.daltenor.artes.ihap.http
{
  public class HttpStatusCodeHelper
  {      
    private static List<HttpStatusCode> repeatable = new List<HttpStatusCode>(new HttpStatusCode[] 
    {
      HttpStatusCode.MovedPermanently,
     	HttpStatusCode.BadRequest,
     	HttpStatusCode.NotFound,
     	HttpStatusCode.ServiceUnavailable
    });
      
    public static bool isRepeatable(HttpStatusCode httpStatusCode) {
      return repeatable.Contains(httpStatusCode);
    }
  }
}
