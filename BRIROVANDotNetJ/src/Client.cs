/*
 * Keeps one connected TcpClient per endpoint in a static table shared by all three methods. Init
 * must succeed before GetStream returns a stream, and Close removes the entry so a later Init can
 * connect again.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.IO;

using System.Threading;


namespace BRIROVAN.DotNetJ {

	class Client
	{
		static private Hashtable conns = new Hashtable();

		internal static bool Init(IPEndPoint ep, bool retry)
		{
			var tcpClient = (TcpClient)conns[ep];
			if (tcpClient == null)
			{
				tcpClient = new TcpClient();

				// With retry, the loop ends only on success and tries again every half second, so
				// this path never returns false.
				if (retry)
				{
					while (true) {
						try {
							tcpClient.Connect(ep);
							conns.Add(ep, tcpClient);
							return true;
						}
						catch (SocketException)
						{
							Thread.Sleep(500);
						}
					}
				}
				
				try {
					tcpClient.Connect(ep);
					conns.Add(ep, tcpClient);
					return true;
				}
				catch (SocketException) 
				{
					// Without retry, a single failed attempt closes the new client and leaves
					// nothing in the table.
					tcpClient.Close();
				}
				return false;
			}
			else
				return true;
		}

		internal static Stream GetStream(IPEndPoint ep)
		{
			var tcpClient = (TcpClient)conns[ep];
			// Returns null for an endpoint that was never connected or has already been closed.
			if (tcpClient != null)
				return tcpClient.GetStream();
			else
				return null;
		}

		internal static bool Close(IPEndPoint ep)
		{
			var tcpClient = (TcpClient)conns[ep];
			if (tcpClient != null)
			{
				// If closing throws, the entry stays in the table and false is returned.
				try {
					tcpClient.Close();
					conns.Remove(ep);
					return true;
				}
				catch (Exception) {} // just ignore
			}
			return false;
		}
	}
}
