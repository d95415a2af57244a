namespace BELRAVEL.Runtime
{
	/// <summary>
	/// Provides a standard mechanism for a plugin or plugin extension to be configured
	/// by the BELRAVEL runtime from an XML manifest.
	/// </summary>
	public interface IConfigurable
	{
		/// <summary>
		///	Configures this plugin (or plugin extension) with the given 
		///  <c>Manifest</c> configuration information. 
		/// 
		///  Thrown exceptions should be intercepted to enable a partial
		///   configuration if needed or to add validation, etc.
		/// </summary>
		void		Configure( IManifest manifest );

		/// <summary>
		///	Configures this plugin (or plugin extension) with the given 
		///  <c>PluginExtension</c> configuration information.
		///  
		///  Thrown exceptions should be intercepted to enable a partial
		///   configuration if needed or to add validation, etc.
		/// 
		/// </summary>
		void		Configure( IExtension extension );
	}
}
