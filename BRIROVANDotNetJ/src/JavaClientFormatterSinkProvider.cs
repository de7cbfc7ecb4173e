/*
 * Creates the formatter sink at the head of the Java client sink chain. The rest of the chain is
 * built first from the next provider, if there is one, and then wrapped in the formatter sink.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace BRIROVAN.DotNetJ
{
	public class JavaClientFormatterSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider _next;

		public JavaClientFormatterSinkProvider()
		{
		}

		public IClientChannelSinkProvider Next
		{
			get
			{
				return _next;
			}
			set
			{
				_next = value;
			}
		}

		
		public IClientChannelSink CreateSink( IChannelSender channel, String url, Object remoteChannelData )
		{
			IClientChannelSink next = null;
			if( _next != null )
			{
				next = _next.CreateSink(channel,url,remoteChannelData);
			}
			return new JavaClientFormatterSink(next,channel,url);
		}
	}
}
