using System;
using Cafe = AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Delegate that relays whether a property was "Changed" in
	///  a project element.  This capability is primarily used
	/// to fire events that reload the property window so that the changes are reflected instantly.
	/// </summary>
	public delegate void PropertyChangedHandler(Cafe.IPropertySetInternal propObj, string propName, object oldValue);

	/// <summary>
	/// Methods shared among all project elements
	/// </summary>
	public interface IPropertyHandler
	{
		/// <summary>
		/// Raised with the old value so that the property window can be reloaded straight away.
		/// </summary>
		event PropertyChangedHandler PropertyChangedEvent;
	}
}
