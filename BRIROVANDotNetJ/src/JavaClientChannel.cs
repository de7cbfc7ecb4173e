using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections;

using BRIROVAN.DotNetJ.Message;
using IMessage = System.Runtime.Remoting.Messaging.IMessage;
using IMessageSink = System.Runtime.Remoting.Messaging.IMessageSink;

namespace BRIROVAN.DotNetJ
{
	public class JavaClientChannel:BaseChannelWithProperties,IChannelSender
	{
		private IClientChannelSinkProvider _provider;
		private IDictionary _properties;

		public JavaClientChannel():this(null,new JavaClientFormatterSinkProvider())
		{
		}

		public JavaClientChannel(System.Collections.IDictionary properties,
			System.Runtime.Remoting.Channels.IClientChannelSinkProvider clientSinkProvider)
		{
			_properties = properties;

			if( ! (clientSinkProvider is JavaClientFormatterSinkProvider) )
			{
				_provider = new JavaClientFormatterSinkProvider();
				_provider.Next = clientSinkProvider;
			} else
			{
				_provider = clientSinkProvider;
			}
			
			IClientChannelSinkProvider provider = _provider;
			while( provider.Next != null )
			{
				provider = provider.Next;
			}
			// A transport provider is appended unless the chain already ends with one, so messages
			// always reach the wire.
			if( ! (provider is JavaClientTransportSinkProvider) )
			{
				provider.Next = new JavaClientTransportSinkProvider();
			}		
		}			

		public string ChannelName
		{
			get
			{
				string name = null;
				if( _properties != null ) name = _properties["name"] as string;
				// The name comes from the "name" property, or is "java" when that is missing or is
				// not a string.
				if( name == null ) name = "java";
				return name;
			}
		}

		public int ChannelPriority
		{
			get
			{
				return 0;
			}
		}

		public string Parse( string url, out string objectURI )
		{
			if( url != null && url.StartsWith("java://"))
			{
				string s = url.Substring(7); // size of java://
				int i = s.LastIndexOf('/');
				if( i < 0)
				{
					throw new ArgumentException("Must end with a '/'","url");
				}
				objectURI = s.Substring(i+1);
				return url.Substring(0,i+7);
			}
			objectURI = null;
			return null;
		}

		

		public IMessageSink CreateMessageSink( string url, Object remoteChannelData, 
			out string objectURI )
		{
			// When no URL is given, the first channel URI in the remote channel data is used.
			if( url == null && remoteChannelData != null && ( remoteChannelData is IChannelDataStore ))
			{
				url = ((IChannelDataStore)remoteChannelData).ChannelUris[0];
			}
			String s = Parse(url,out objectURI);

			if( s != null)
			{
				// The full URL, not the stripped channel URL, is passed to the providers.
				return _provider.CreateSink(this,url,remoteChannelData) as IMessageSink;
			}
			// A null sink tells remoting that this channel does not serve the URL.
			objectURI = null;
			return null;
		}
	}
}
