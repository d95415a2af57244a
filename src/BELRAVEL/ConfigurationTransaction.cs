using System.Runtime.InteropServices;
using BELRAVEL;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL
{
	/// <summary>
	/// Class implements an example transaction versioning for the Configuration object.
	/// Use this class to group modifications applied to a configuration and being able to roll it back.
	/// Fires event to subscriber whenever a configuration is updated, undone... 
	/// </summary>
	[ProgId("BELRAVEL.Extensions.ConfigurationTransaction")]
	[ComVisible(true)]
	[Guid("71A8FA1C-38D5-4b66-A096-16B450AD86B8")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IConfigurationTransactionEventSink))] 
	public sealed class ConfigurationTransaction : IConfigurationTransaction, IObjectExtension
	{
		#region IConfigurationTransaction Members
		/// <summary>
		/// A new transaction is started
		/// </summary>
		public event TransactionEventHandler TransactionStart;
		/// <summary>
		/// One changes made to the configuration are applied
		/// </summary>
		public event TransactionEventHandler TransactionApply;
		/// <summary>
		/// The current transaction is ended
		/// </summary>
		public event TransactionEventHandler TransactionEnd;
		/// <summary>
		/// Fired whenever a changes has been done to the configuration but the author is not able to
		/// make a modification to the configuration source (missing permission...)
		/// </summary>
		public event TransactionEventHandler SaveNotPossible;

		/// <summary>
		/// Fires the TransactionStart event
		/// </summary>
		public void Start(IConfiguration c)
		{
			// With no subscribers the event field is null, so each fire method checks it first;
			// here nothing happens when nobody listens.
			if(TransactionStart != null)
				TransactionStart(this, new ConfigurationTransactionEventArgs(c));
		}

		/// <summary>
		/// Fires the TransactionApply event
		/// </summary>
		public void Apply(IConfiguration c)
		{
			if(TransactionApply != null)
				TransactionApply(this, new ConfigurationTransactionEventArgs(c));
		}

		/// <summary>
		/// Fires the TransactionEnd event
		/// </summary>
		public void End(IConfiguration c)
		{
			if(TransactionEnd != null)
				TransactionEnd(this, new ConfigurationTransactionEventArgs(c));
		}

		/// <summary>
		/// Fires the SaveNotPossible event
		/// </summary>
		public void SaveNotMorePossible(IConfiguration c, string h)
		{
			// Only this event carries a hint; the other three use the constructor that sets an
			// empty hint.
			if(SaveNotPossible != null)
				SaveNotPossible(this, new ConfigurationTransactionEventArgs(c, h));
		}
		#endregion

		#region IObjectExtension Members
		/// <summary>
		/// The extension name is the full type name, so it changes if the class is renamed or moved
		/// to another namespace.
		/// </summary>
		string IObjectExtension.Name
		{
			get
			{
				return GetType().FullName;
			}
		}
		#endregion
	}
}
