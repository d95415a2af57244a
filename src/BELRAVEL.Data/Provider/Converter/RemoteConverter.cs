using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using SCEXML = BELRAVEL.Data.Xml;
using BELRAVELRuntime = BELRAVEL.Runtime;
using System.Runtime.Remoting;
using System.Collections;
using System.Reflection;

	namespace BELRAVEL.Data.Provider.Converter
{
	public class RemoteConverter : IConvertDocument, BELRAVELRuntime.IConfigurable
	{
		private string machine;
		private string connection;
		private int port;
		/// <summary>
		/// Set only by Configure(IExtension) for the IConvertDocument extension point; while false,
		/// Convert throws PluginNotInitializedException.
		/// </summary>
		private bool initialized;

		#region Nested type: ClientChannel

		private class ClientChannel : IDisposable
		{
			private readonly TcpChannel channel;


			public ClientChannel()
			{
				IDictionary properties = new Hashtable();
				// A fresh GUID name lets this channel register even while another ClientChannel
				// from a concurrent call is still registered.
				properties["name"] = Guid.NewGuid().ToString();
				properties["port"] = 0;
				this.channel = new TcpChannel(properties, null, null);
				ChannelServices.RegisterChannel(this.channel, false);
				// While the channel is open, a failed load of this assembly's full name is
				// answered with this assembly.
				AppDomain.CurrentDomain.AssemblyResolve += this.CurrentDomain_AssemblyResolve;
			}

			#region IDisposable Members

			public void Dispose()
			{
				// Undoes both registrations made by the constructor, so neither outlives the call.
				AppDomain.CurrentDomain.AssemblyResolve -= this.CurrentDomain_AssemblyResolve;
				ChannelServices.UnregisterChannel(this.channel);
			}

			#endregion

			private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
			{
				if (this.GetType().Assembly.FullName == args.Name)
					return this.GetType().Assembly;
				return null;
			}

		};

		#endregion

		#region IConvertDocument Members

		public object[] Convert(byte[] data, IDictionary dic)
		{
			if (!this.initialized)
				throw new BELRAVELRuntime.PluginNotInitializedException();

			Services services = (dic[CreateDocument.ProviderEntry] as IProvider).Services as Services;
			if (services != null)
			{
				foreach (KeyValuePair<string, object> pair in services)
				{
					// Value types and nulls pass; any other service must derive from
					// MarshalByRefObject, or the call fails before a connection is attempted.
					if (!(pair.Value is ValueType) && pair.Value != null && !(pair.Value is MarshalByRefObject))
						throw new InvalidRemoteServiceException(pair.Value.GetType(), pair.Key);
				}
			}
			using (ClientChannel channel = new ClientChannel())
			{
				IConvertDocument convert = (IConvertDocument)Activator.GetObject(typeof(IConvertDocument), this.connection);
				if (convert == null)
					throw new ApplicationException(
						String.Format(ResourceString.Load(this, "RemoteConverter.CanNotConnect"),
						this.machine, this.port));
				return convert.Convert(data, dic);
			}
		}

		public bool Available
		{
			get { return true; }
		}

		#endregion

		#region IConfigurable Members

		/// <summary>
		/// Set extension configuration.
		/// </summary>
		/// <param name="manifest">Manifest</param>
		public void Configure(BELRAVELRuntime.IManifest manifest)
		{
		}

		/// <summary>
		/// Set extension configuration.
		/// </summary>
		/// <param name="extension">extension</param>
		public void Configure(BELRAVELRuntime.IExtension extension)
		{
			lock (this)
			{
				if (extension.ExtensionPoint.Equals("IConvertDocument"))
				{
					RemoteConverterConfigure configuration = new RemoteConverterConfigure(extension.Configuration);
					this.port = configuration.Port;
					this.machine = configuration.MachineName;
					this.connection = string.Format("tcp://{0}:{1}/Server", this.machine, this.port);
					this.initialized = true;
				}
			}
		}

		#endregion
	}
}
