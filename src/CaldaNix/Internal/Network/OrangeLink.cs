using System;
using System.Threading;
using CaldaNix.Internal;

namespace CaldaNix.Internal.Network
{
	/// <summary>
	/// Each instance carries one request, which is sent from the constructor.
	/// </summary>
	internal class OrangeLink
	{
		private OrangeWebRequest web = null;
		private static bool isInit = false;

		public OrangeLink(byte[] bytes = null, bool usePush = false, bool canRecoverSession = false)
		{
			SetForm (Connector.Instance.URI);
			// Reconnects only after an earlier Init has succeeded (isInit) and the socket is down.
			if (canRecoverSession) {
				if (!Connector.Instance.IsConnected && isInit){
					Connect ();
				}
			}
			
			if (usePush)
				web.SendPush (bytes);
			else
				web.SendRequest (bytes);

		}
		
		public bool IsDone
		{
			get { return web != null ? web.isDone : false; }
		}
		
		public byte[] Bytes
		{
			get { return web != null ? web.response.bytes : null; }
		}
		
		public string Error
		{
			// Any status other than 200 is reported as its number string, e.g. 404 becomes "404".
			get { return web != null ? (web.response.status != 200 ? web.response.status.ToString () : null) : null; }
		}

		public static void Init(string url)
		{
			Connector.Instance.Init(new Uri(url));
			Connect();
		}

		/// <summary>
		/// Queues three pool tasks. One connects; the other two poll every 100 ms and call
		/// Reconnect if the connection is still not valid after 4000 ms and after 8000 ms. They
		/// connect under a lock on the Connector, so a watchdog waits for a slow connect to end.
		/// </summary>
		private static void Connect()
		{
			ThreadPool.QueueUserWorkItem( target => {
				lock (Connector.Instance)
					Connector.Instance.Connect();
				if(Connector.Instance.IsValidConnection) { 
					isInit = true;
				}
			} );
			
			ThreadPool.QueueUserWorkItem( target => {
				int time = 0;
				while(time < 4000) {
					Thread.Sleep(100);
					time += 100;
					if(Connector.Instance.IsValidConnection) {
						isInit = true;
						return;
					}
				}
				lock (Connector.Instance)
					if(!Connector.Instance.IsValidConnection)
						Connector.Instance.Reconnect();
			} );
			
			ThreadPool.QueueUserWorkItem( target => {
				int time = 0;
				while(time < 8000) {
					Thread.Sleep(100);
					time += 100;
					if(Connector.Instance.IsValidConnection) {
						isInit = true;
						return;
					}
				}
				lock (Connector.Instance)
					if(!Connector.Instance.IsValidConnection)
						Connector.Instance.Reconnect();
			} );
		}
		
		public static void Close()
		{
			// Closes asynchronously, so IsConnected may still be true right after this returns.
			ThreadPool.QueueUserWorkItem( target => {Connector.Instance.Close();});
		}

		private void SetForm(Uri uri)
		{
			web = new OrangeWebRequest ("POST", uri);
			web.SetHeader ("Connection", "Keep-Alive");
			web.SetHeader ("Content-Type", "application/octet-stream");
		}
	}
}
