/*
 * Keeps the one shared TCP connection used for requests, either as plain TCP for an http URI or
 * wrapped in TLS for https. Init stores the URI, Connect opens the socket and sets
 * IsValidConnection only once a usable stream exists, and GetStream hands that stream out.
 * Reconnect and Close tear down the stream and the client together. OrangeLink calls these from
 * pool threads while holding a lock on the instance.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Authentication;
using System.Threading;
using CaldaNix.Internal;

namespace CaldaNix.Internal.Network
{
	internal class Connector
	{
		private static Connector instance;
		private Uri uri = null;
		private TcpClient client = null;
		private System.IO.Stream stream = null;

		public Connector()
		{
		}

		public static Connector Instance
		{
			get { 
				if (instance == null) instance = new Connector();
				
				return instance;
			}
		}
		
		~Connector()
		{
			ThreadPool.QueueUserWorkItem( target => { Close(); });
		}

		public Uri URI
		{
			get { return uri;}
		}
		
		public bool IsConnected
		{
			get { return client != null ? client.Connected : false;}
		}
		
		public bool IsValidConnection
		{
			get; private set;
		}
		
		public void Init(Uri uri)
		{
			this.uri = uri;
			IsValidConnection = false;
			//http://docs.unity3d.com/Documentation/ScriptReference/Security.PrefetchSocketPolicy.html
			if (UnityEngine.Application.isWebPlayer) {
				SetPolicyServerPort(OrangeGameInfo.POLICY_SERVER_PORT);
			}
		}

		public void Connect()
		{
			// The TcpClient constructor connects synchronously. A failed connect leaves
			// IsValidConnection false, as a failed handshake does.
			try {
				client = new TcpClient(uri.Host, uri.Port);
				OrangeGameInfo.LocalIpAddress = ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString ();
				// A scheme other than http or https leaves the client open, with stream null and
				// IsValidConnection false.
				if (uri.Scheme.ToLower().Equals("http")) {
					stream = client.GetStream();
					IsValidConnection = true;
				} else if (uri.Scheme.ToLower().Equals("https")) {
					SslStream sslStream = new SslStream(client.GetStream(), false,
					                                    new System.Net.Security.RemoteCertificateValidationCallback (ValidateServerCertificate), null);
					try {
						// The host name is passed so that the server certificate is matched
						// against it. ValidateServerCertificate then accepts the certificate only
						// when there are no policy errors.
						sslStream.AuthenticateAsClient(uri.Host);
						stream = sslStream;
						IsValidConnection = true;
					} catch (AuthenticationException e) {
						Console.WriteLine ("Exception: {0}", e.Message);
						if (e.InnerException != null) {
							Console.WriteLine ("Inner exception: {0}", e.InnerException.Message);
						}
						Console.WriteLine ("Authentication failed - closing the connection.");
						client.Close ();
					}
				}
			} catch(Exception) {
			}
		}
		
		public void Reconnect()
		{
			// Close resets IsValidConnection first and frees the old stream, so pollers see the
			// connection as invalid until the new attempt succeeds.
			Close();
			Connect();
		}
		
		public void Close()
		{
			IsValidConnection = false;
			// The stream is closed before the client. For https it is the SslStream built over the
			// client's own stream.
			if (stream != null) {
				stream.Close ();
				stream = null;
			}

			if (client != null) {
				if (client.Connected)
					client.Close ();
				client = null;
			}
		}

		public System.IO.Stream GetStream()
		{
			return stream;
		}
		
		public static bool ValidateServerCertificate(
			object sender,
			System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain,
			System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}
		
		private void SetPolicyServerPort(int policySvrPort)
		{
			// Resolves the host on every call and uses only the first address returned.
			IPAddress[] addr = Dns.GetHostAddresses(uri.Host);
			
			UnityEngine.Security.PrefetchSocketPolicy (addr [0].ToString (), policySvrPort);
		}
	}
}
