using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// Offers the method to configure a component implementing IComponent
	/// </summary>
	public interface IComponentDesigner
	{
		/// <summary>
		/// Configures the given component with the given settings
		/// </summary>
		/// <param name="settings">The settings used to configure the component</param>
		void Configure(object settings, SettingsContext context);

		/// <summary>
		/// Validates the configuration.
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// This method should react on all changeable values.
		/// </remarks>
		bool Validate();

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		object Save();
	}

	/// <summary>
	/// IComponentDesigner2
	/// </summary>
	public interface IComponentDesigner2 : IComponentDesigner
	{
		/// <summary>
		/// 
		/// </summary>
		string ErrorText
		{
			// Meant to hold the reason for the last failed Check or Validate so a designer can
			// show it.
			get;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		bool Check();
	}
}
