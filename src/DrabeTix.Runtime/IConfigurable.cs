using DrabeTix.Data.Xml;

using DrabeTix.Runtime.Sitemap;

using DrabeTix.Diagnostics.Tracing;


namespace DrabeTix.Runtime
{
	/// <summary>
	/// Describes a component runtime is able to configure
	/// </summary>
	public interface IConfigurable
	{
		/// <summary>
		/// Configures the configurable with the given descriptor
		/// </summary>
		/// <param name="descriptor">The descriptor</param>
		void configure(IDescriptor descriptor);
	}

	/// <summary>
	/// 
	/// </summary>
	public interface IConfigurableBase
	{
	}

	public interface IConfigurable2<T> : IConfigurableBase
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="settings"></param>
		void Configure(T settings);
	}

	/// <summary>
	/// 
	/// </summary>
	public interface IInitializable
	{
		/// <summary>
		/// 
		/// </summary>
		void Initialize();
	}

	/// <summary>
	/// 
	/// </summary>
	public interface IDescriptorConsumer
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="descriptor"></param>
		void SetDescriptor(IDescriptor descriptor);
	}

	/// <summary>
	/// 
	/// </summary>
	public interface ITerminable
	{
		/// <summary>
		/// 
		/// </summary>
		void Terminate();
	}
}
