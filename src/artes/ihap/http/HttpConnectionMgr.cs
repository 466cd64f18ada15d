using System;
using System.IO;
using System.Net;
using System.Text;
using com.daltenor.artes.ihas.failover;

namespace com.daltenor.artes.ihap.http
{
  /// <summary>
  /// Holds process-wide HTTP settings (the connection limit and idle time on ServicePointManager)
  /// and an optional proxy. It numbers every request and checks that the server echoes the number
  /// back.
  /// </summary>
  internal class HttpConnectionMgr {
    /// <summary>
    /// Singleton instance
    /// </summary>
    protected internal static HttpConnectionMgr instance = null;
    /// <summary>
    /// Created on the first call, and init runs once per created instance.
    /// </summary>
    public static HttpConnectionMgr getInstance() {
      if (instance == null) {
        instance = new HttpConnectionMgr();
      }
      return instance;
    }

    /// <summary>
    /// Http request nr, to increment for sending an rx
    /// </summary>
    private long httpRequestNr = 0;

    /// <summary>
    /// The httpProxy.
    /// </summary>
    private WebProxy proxy = null;

    /// <summary>
    /// Initializes the httpConnectionMgr.
    /// </summary>
    internal HttpConnectionMgr() {
      init();
    }

    /// <summary>
    /// Initializes the http connection manager.
    /// </summary>
    private void init() {
      // The connection limit and idle time are set first. Proxy problems after that are only
      // logged and leave proxy null.
      setConnectionManagerParams(IHttpConstants.DEFAULT_MAX_NR_OF_CONNECTIONS);
      setClientParams(IHttpConstants.DEFAULT_SO_TIMEOUT);

      String host = ArtesSettings.getProperty(ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYHOST,
          IHttpConstants.DEFAULT_IHAP_LOCATOR_HTTPPROXYHOST);
      String portStr = ArtesSettings.getProperty(ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYPORT,
          IHttpConstants.DEFAULT_IHAP_LOCATOR_HTTPPROXYPORT);

      try {
        if (host != null && host.Length > 0 && portStr != null && portStr.Length > 0) {
          // An unresolvable host or an unparsable port throws here and is logged below. The proxy
          // then stays null, and requests bypass any proxy.
          IPAddress hostAddress = Dns.GetHostEntry(host).AddressList[0];
          int port = int.Parse(portStr);
          proxy = new WebProxy(host, port);
        }
      } catch {
        com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.ERROR, "Error while using httpProxy settings - check properties");
        com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.ERROR, "    " + ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYHOST + "=" + host);
        com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.ERROR, "    " + ArtesPropertyNames.PROP_ARTES_LOCATOR_HTTPPROXYPORT + "=" + portStr);
      }
    }

    /// <summary>
    /// Sets the default parameters for connection manager.<p>
    /// 
    /// </summary>
    /// <param name="maxConnections">max number of connection per host and total
    /// </param>
    private void setConnectionManagerParams(int maxConnections) {
      // CertificateValidation is found by name at run time and is skipped on WinCE. Any failure to
      // activate it is ignored, and the connection limit is still set.
      if (System.Environment.OSVersion.Platform != PlatformID.WinCE) {
        try {
          // Load the CertificateValidation class through reflection
          // prevent from WeCF failing as soon as possible
          Type t = com.daltenor.artes.ihap.util.TypeFinder.getType("com.daltenor.artes.ihap.http.CertificateValidation");
          System.Reflection.MethodInfo m = t.GetMethod("activateValidation");
          m.Invoke(null, new Object[] {});
        } catch {
          // Cannot activate SSL for https requests!
        }
      }
      // set maxConnections
      System.Net.ServicePointManager.DefaultConnectionLimit = maxConnections;
    }

    /// <summary>
    /// Sets the default client parameters for requests
    /// (http params: DefaultsHttpClient)
    /// </summary>
    /// <param name="soTimeOut">http(s) and socket timeout (in ms)
    /// </param>
    private void setClientParams(int soTimeOut) {
      // Sets how long idle service points are kept, in milliseconds. getTimeOut reads back this
      // same global value.
      System.Net.ServicePointManager.MaxServicePointIdleTime = soTimeOut;
    }

    /// <summary>
    /// returns the next request number as string
    /// </summary>
    /// <returns> string
    /// </returns>
    private String getNextRequestNr() {
      // The lock makes the increment and read one step, so concurrent requests get distinct
      // numbers. The first number is "1".
      lock (this) {
        httpRequestNr++;
        return Convert.ToString(httpRequestNr);
      }
    }

    /// <summary>
    /// Gets the current max number of connections for sending http requests to
    /// the same host and in total.
    /// 
    /// </summary>
    /// <returns> the current maximum number of connections
    /// </returns>
    public int getMaxNrOfConnections() {
      // This is a global ServicePointManager value, so it applies to every HttpWebRequest in the
      // process.
      return System.Net.ServicePointManager.DefaultConnectionLimit;
    }

    /// <summary>
    /// Sets the max number of connections for sending http requests to the
    /// same host and in total.
    /// </summary>
    /// <param name="maxConnections">the max nr of connections to set
    /// </param>
    public void setMaxNrOfConnections(int maxConnections) {
      // Returning early avoids running setConnectionManagerParams again, which would retry
      // certificate activation.
      if (getMaxNrOfConnections() == maxConnections)
        return;

      setConnectionManagerParams(maxConnections);
    }

    /// <summary>
    /// Gets the default timeout for requests from the httpConnectionMgr.
    /// 
    /// </summary>
    /// <returns> the default timeout in milliseconds
    /// </returns>
    public int getTimeOut() {
      return System.Net.ServicePointManager.MaxServicePointIdleTime;
    }

    /// <summary>
    /// Sets the default timeout for requests from the httpConnectionMgr.
    /// 
    /// </summary>
    /// <param name="soTimeOut">the default timeout in milliseconds
    /// </param>
    public void setTimeOut(int soTimeOut) {
      if (getTimeOut() == soTimeOut)
        return;

      setClientParams(soTimeOut);
    }

    /// <summary>
    /// Gets the actual configured httpProxy.
    /// 
    /// </summary>
    /// <returns> the httpProxy as: host:port format
    /// </returns>
    virtual public String getHttpProxy() {
      String ret = null;
      // Returns null unless a proxy with a non-empty host and a positive port is set, for example
      // "proxy.local:8080".
      if (proxy != null && proxy.Address != null && proxy.Address.Host != null && proxy.Address.Host.Length > 0 && proxy.Address.Port > 0) {
        StringBuilder proxyStr = new StringBuilder();
        proxyStr.Append(proxy.Address.Host);
        proxyStr.Append(":");
        proxyStr.Append(proxy.Address.Port);
        ret = proxyStr.ToString();
      }
      return ret;
    }

    /// <summary>
    /// Executes a http(s) request by using the httpWebRequest which was supplied.
    /// </summary>
    /// <param name="httpWebRequest">the httpWebRequest to use
    /// </param>
    /// <param name="outputStream">the outputStream to use as HTTP POST or PUT Body
    /// </param>
    /// <returns> the httpWebResponse
    /// </returns>
    /// <throws>  IOException  I/O protocol execution exceptions (e.g. closed connections) </throws>
    /// <throws>  WebException    </throws>
    /// <seealso cref="getMaxNrOfConnections()">
    /// </seealso>
    /// <seealso cref="getTimeOut()">
    /// </seealso>
    /// <seealso cref="getHttpProxy()">
    /// </seealso>
    virtual public HttpWebResponse executeMethod(HttpWebRequest httpWebRequest, MemoryStream outputStream) {
      HttpWebResponse httpWebResponse = null;

      // With no proxy configured, an empty proxy is set explicitly so that system proxy settings
      // are not used.
      if (proxy != null) {
        httpWebRequest.Proxy = proxy;
      } else {
        httpWebRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();
      }
      // The default socket timeout is fixed here as the read/write timeout, apart from the Timeout
      // that doGetRequest may set.
      httpWebRequest.ReadWriteTimeout = IHttpConstants.DEFAULT_SO_TIMEOUT;

      String serviceUrl = httpWebRequest.RequestUri.ToString();
      
      // add the custom headers to the request
      httpWebRequest.Headers.Add(ArtesPropertyNames.PROP_ARTES_APPID + ":" + ArtesSettings.getAppId());
      
      // add the httpRequestNr as header (used for keep-alive)
      String nextRequestNr = getNextRequestNr();
      

      Stream streamToWrite = null;
      // The number is taken before sending, so every call uses one, even a call that fails.
      httpWebRequest.Headers.Add(IHttpConstants.HTTP_HEADER_NAME_REQUEST_NR + ":" + nextRequestNr);

      try {
        // Only POST sends a body, and outputStream is ignored for other methods. ContentLength has
        // to be set before GetRequestStream.
        if (httpWebRequest.Method.Equals("POST") && outputStream != null) {
          httpWebRequest.ContentLength = outputStream.ToArray().Length;
          
          streamToWrite = httpWebRequest.GetRequestStream();
          
          outputStream.WriteTo(streamToWrite);
          
          streamToWrite.Flush();
        }

        // The body stream is closed before GetResponse is called. The finally block closes it
        // again if the write threw.
        if (streamToWrite != null) {
          streamToWrite.Close();
        }
        
        httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
      } catch (WebException ex) {
        throw ex;
      } finally {
        if (streamToWrite != null) {
          streamToWrite.Close();
        }
      }

      // check if request number is different
      // For 200 responses, a missing, empty or different echoed number throws
      // CommunicationException, since a cached or crossed response carries another number. For
      // example, Client=42 and Server=41 fail. Other statuses are returned unchecked.
      String responseRequestNr = httpWebResponse.Headers[IHttpConstants.HTTP_HEADER_NAME_REQUEST_NR];

      if (httpWebResponse.StatusCode.Equals(HttpStatusCode.OK)) {
        if ((responseRequestNr == null || responseRequestNr.Length == 0) || (!responseRequestNr.Equals(nextRequestNr))) {
          httpWebResponse.Close();
          throw new CommunicationException("Http request to " + serviceUrl + " failed. Server response clashes client request! Repeated request number from server is differing: " + "Client=" + nextRequestNr + ", Server=" + responseRequestNr + ". Please ensure, that there is no http caching active on this network! dalteNor.MES.Suite can't work properly with http caching!");
        }
      }

      return httpWebResponse;
    }

    /// <summary>
    /// Convenience method, calls doGetRequest(url, -1).
    /// </summary>
    /// <param name="url">the URL for the GET
    /// </param>
    /// <returns> The response body of the specified GET URL
    /// </returns>
    virtual public String doGetRequest(String url) {
      return doGetRequest(url, -1);
    }

    /// <summary>
    /// Fetches a text from a remote URL with an HTTP GET request.
    /// </summary>
    /// <param name="url">the URL for the GET
    /// </param>
    /// <param name="timeOut">the timeout in seconds, or a negative value for the default
    /// </param>
    /// <returns> The response body of the specified GET URL
    /// </returns>
    virtual public String doGetRequest(String url, int timeOut) { 
      StringBuilder sbout = new StringBuilder();
      // Tracing is always on outside the monitoring thread. On that thread it is only on when
      // monitoring debug is enabled.
      bool debug = ArtesSettings.isMonitoringDebugOn() || !com.daltenor.artes.imon.MonitorAgent.isMonitoringThread();
      
      if (debug) {
        com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.TRACE, "HTTP GET (request): " + url);
      }

      // Prepare the webRequest for the HTTP GET method
      HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new System.Uri(url));
      HttpWebResponse httpWebResponse = null;
      // Configure it to perform a HTTP GET request
      httpWebRequest.Method = "GET";
      
      // Set the generic request parameters
      if (timeOut >= 0) {
        // timeOut is in seconds, and a negative value keeps the request's default. For example, 5
        // at 1000 ms per second gives 5000.
        httpWebRequest.Timeout = timeOut * ArtesSettings.getMillisPerSecond();
      }

      // Execute the HTTP GET method
      StreamReader instr = null;

      try {
        httpWebResponse = executeMethod(httpWebRequest, null);
        if (httpWebResponse != null && httpWebResponse.StatusCode.Equals(HttpStatusCode.OK)) {
          instr = new StreamReader(httpWebResponse.GetResponseStream());
          String readStr = null;
          // ReadLine drops line breaks, so a body of "a\nb" is returned as "ab".
          while ((readStr = instr.ReadLine()) != null) {
            sbout.Append(readStr);
          }
          if (debug) {
            com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.TRACE, "HTTP GET (response): " + sbout.ToString());
          }          
        } else {
          // Any non-OK response ends up here. It is logged at TRACE below and rethrown.
          throw new WebException("Unable to get result from url " + url);
        }
      }
      catch (Exception ex) {
        com.daltenor.util.logging.LogHandler.log(ArtesConstants.ARTES_LOGGER, com.daltenor.util.logging.LogLevel.TRACE, "HTTP GET failed Exception: " + ex.Message);
        throw ex;
      } finally {
        // The response and the reader are closed on every path, including failures.
        if (httpWebResponse != null) {
          httpWebResponse.Close();
        }

        // Release the connection whether or not there is an error
        if (instr != null) {
          instr.Close();
        }
      }

      return sbout.ToString();
    }
  }
}
