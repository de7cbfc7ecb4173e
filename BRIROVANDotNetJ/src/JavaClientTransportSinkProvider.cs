using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace BRIROVAN.DotNetJ
{
	/// <summary>
	/// Last provider of every java channel chain: creates the sink that carries the bytes.
	/// </summary>
	public class JavaClientTransportSinkProvider : IClientChannelSinkProvider
	{
		public IClientChannelSinkProvider Next
		{
			get { return null; }
			set { }
		}

		public IClientChannelSink CreateSink( IChannelSender channel, String url, Object remoteChannelData )
		{
			return new JavaClientTransportSink(url);
		}
	}

	/// <summary>
	/// Sends one request per TCP connection to the host and port of a java:// URL and hands the
	/// whole reply back as the response stream.
	/// </summary>
	public class JavaClientTransportSink : BaseChannelSinkWithProperties, IClientChannelSink
	{
		private string _host;
		private int _port = Defaults.DefaultPort;

		public JavaClientTransportSink( string url )
		{
			// java://host[:port]/objectUri
			string hostPort = url.Substring(7);
			int i = hostPort.IndexOf('/');
			if( i >= 0 ) hostPort = hostPort.Substring(0,i);
			i = hostPort.LastIndexOf(':');
			if( i >= 0 )
			{
				_port = Int32.Parse(hostPort.Substring(i+1));
				hostPort = hostPort.Substring(0,i);
			}
			_host = hostPort;
		}

		public IClientChannelSink NextChannelSink
		{
			get { return null; }
		}

		public Stream GetRequestStream( IMessage msg, ITransportHeaders headers )
		{
			return new MemoryStream();
		}

		public void ProcessMessage( IMessage msg,
			ITransportHeaders requestHeaders, Stream requestStream,
			out ITransportHeaders responseHeaders, out Stream responseStream )
		{
			IPAddress[] addresses = Dns.GetHostAddresses(_host);
			// An IPv4 address first: a Java side bound to 127.0.0.1 is not reached through ::1.
			IPAddress address = Array.Find(addresses,
				a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
			Socket s = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			byte[] reply = AsyncClient.SendReceive(s, new IPEndPoint(address, _port),
				((MemoryStream)requestStream).ToArray());
			responseHeaders = new TransportHeaders();
			responseStream = new MemoryStream(reply);
		}

		public void AsyncProcessRequest( IClientChannelSinkStack sinkStack,
			IMessage msg, ITransportHeaders headers, Stream stream )
		{
			throw new NotSupportedException();
		}

		public void AsyncProcessResponse( IClientResponseChannelSinkStack sinkStack,
			object state, ITransportHeaders headers, Stream stream )
		{
			throw new NotSupportedException();
		}
	}
}
