using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for default plugin provider.
	/// </summary>
	[ComVisible(true), Guid("78566424-403C-4484-B7D6-BE8FFB28F572")]
	public interface IDefaultPlugins
	{
		/// <summary>
		/// Sets the default plugin for a mimetype
		/// </summary>
		/// <param name="mimeType">The name of the mime type</param>
		/// <param name="plugin">The ProgId of the plugin</param>
		void Set(string mimeType,string plugin);

		/// <summary>
		/// Gets the default plugin for a mimetype
		/// </summary>
		/// <param name="mimeType">The name of the mime type</param>
		/// <returns>Returns the ProgId for the plugin otherwise an empty string.</returns>
		string Get(string mimeType);

		/// <summary>
		/// The list of available providers
		/// </summary>
		string[] Providers
		{
			// Every registered provider; AvailableProviders lists only those that can be selected.
			get;
		}

		/// <summary>
		/// The list of available providers, that can be selected for use.
		/// </summary>
		string[] AvailableProviders
		{
			// This is the subset of Providers that can be chosen in Set.
			get;
		}

		/// <summary>
		/// Indicate if plugin has recognition code.
		/// </summary>
		/// <param name="plugin">The plugin to test.</param>
		/// <returns>True if the plugin has code for recognition, otherwise false.</returns>
		bool IsAvailable(string plugin);
	}
}
