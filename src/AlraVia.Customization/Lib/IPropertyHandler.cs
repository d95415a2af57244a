using System;

namespace AlraVia.Customization.Lib
{
    /// <summary>
    /// Interface that defines methods that can be used to work with a IPropertyHandler.
    /// </summary>
    public interface IPropertyHandler
    {
        /// <summary>
        /// Property change notification
        /// </summary>
        event PropertyChangedHandler PropertyChangedEvent;
    }

    /// <summary>
    /// A handler that a class will use to listen to property change events.
    /// </summary>
    /// <param name="propObj">This is the object that has had the property value changed.</param>
    /// <param name="propName">This is the descriptive-name of the property that has been changed.</param>
    /// <param name="oldValue">This is the prior value before the change took effect.</param>
    public delegate void PropertyChangedHandler(AlraVia.Cafe.Model.IPropertySetInternal propObj, string propName, Object oldValue);
}
