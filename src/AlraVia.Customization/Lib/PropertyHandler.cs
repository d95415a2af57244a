/*
 * Implements IPropertyHandler's change event over a private delegate, so only this class and
 * subclasses can raise or clear it. Static helpers attach or detach a handler and skip null
 * objects.
 */
using System;

using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Lib
{
	// wrapper for PropertyChangedEvent
	public class PropertyHandler : IPropertyHandler
	{
		/// <summary>
		/// The explicit interface event forwards add and remove here, so outside code can subscribe
		/// but cannot invoke.
		/// </summary>
		private event PropertyChangedHandler PropertyChangedEventStorage;

		event PropertyChangedHandler IPropertyHandler.PropertyChangedEvent {
			add { PropertyChangedEventStorage += value; }
			remove { PropertyChangedEventStorage -= value; }
		}

		// ------------------------------------------------------------------------
		// deregister property change handler on object

		internal static void DeregisterPropertyChangedHandler(PropertyChangedHandler pch, IPropertyHandler oldObj) {
			if (oldObj != null) {
				oldObj.PropertyChangedEvent -= pch;
			}
		}

		// ------------------------------------------------------------------------
		// register property change handler on object

		internal static void RegisterPropertyChangedHandler(PropertyChangedHandler pch, IPropertyHandler newObj) {
			if (newObj != null) {
				newObj.PropertyChangedEvent += pch;
			}
		}

		// ------------------------------------------------------------------------
		protected static bool EqualsSave(Object obj1, Object obj2)
		{
			// True when both are null, or when obj1.Equals(obj2). (null, "a") is false; ("a",
			// null) depends on obj1's Equals.
			return (obj1 == null && obj1 == obj2) || (obj1 != null && obj1.Equals(obj2));
		}

		// ------------------------------------------------------------------------
		protected virtual void FirePropertyChangedEvent(IPropertySetInternal propObj, string propName, object oldVal)
		{
			// Raising with no subscribers would call a null delegate, so the event fires only when
			// at least one handler is attached.
			if (PropertyChangedEventStorage != null) {
				PropertyChangedEventStorage(propObj, propName, oldVal);
			}
		}

		protected void ClearPropertyChangedHandler()
		{
			// Removes every subscriber at once, not only handlers added through
			// RegisterPropertyChangedHandler.
			PropertyChangedEventStorage = null;
		}

	}
}
