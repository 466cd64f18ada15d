namespace com.daltenor.artes.ihap.http
{
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using ServicePointManager = System.Net.ServicePointManager;

	internal class CertificateValidation
	{

	  /// <summary>
	  /// Only https connections whose server certificate passes the standard checks will be accepted.
	  /// </summary>
	  public static void activateValidation()
	  {
		// The handler accepts a server certificate only when the chain and host name checks
		// reported no SslPolicyErrors.
		ServicePointManager.ServerCertificateValidationCallback += (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
	  }
	}

}
