using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Registers the process's TCP remoting channel with full deserialization, so that delegates,
	/// callbacks and object references can be passed to the process.
	/// </summary>
	public class TrustedChannels
	{
		/// <summary>
		/// Port 0 lets the system pick a free port. A process has one TCP channel: when one is
		/// registered already, this does nothing.
		/// </summary>
		public static void RegisterTcpChannel(int port)
		{
			lock (typeof(TrustedChannels))
			{
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
				{
					if (channel is TcpChannel)
						return;
				}
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
				IDictionary properties = new Hashtable();
				properties["port"] = port;
				ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
			}
		}
	}
}
