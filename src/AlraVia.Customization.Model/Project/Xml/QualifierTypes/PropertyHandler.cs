/*
 * Keeps one property-change delegate behind an explicitly implemented IPropertyHandler event and
 * raises it from FirePropertyChangedEvent. It also offers static subscribe and unsubscribe helpers
 * that ignore null targets, and a null-tolerant equality check that subclasses use to detect real
 * changes.
 */
#pragma warning disable 0067

using System;
using AlraVia.Cafe.Model;
using Object = System.Object;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    /// <summary>
    /// Base class implementing the IPropertyHandler interface.
    /// </summary>
    public class PropertyHandler : IPropertyHandler
    {
        public PropertyHandler() 
        {
        }

        /// <summary>
        /// Backs the explicit event, so handlers can only be added or removed through an
        /// IPropertyHandler reference.
        /// </summary>
        private PropertyChangedHandler PropertyChangedEventStorage;
        event PropertyChangedHandler IPropertyHandler.PropertyChangedEvent 
        {
            add 
            {
                PropertyChangedEventStorage += value;
            }
            remove 
            {
                PropertyChangedEventStorage -= value;
            }
        }

        protected virtual void FirePropertyChangedEvent(
          IPropertySetInternal propObj, string propName, Object oldVal) 
        {
            // With no subscribers, firing does nothing.
            if (this.PropertyChangedEventStorage != null)
            {
                this.PropertyChangedEventStorage(propObj, propName, oldVal);
            }
        }

        /// <summary>
        /// when this object is to be removed from use: clear the property changed handler
        /// to prevent memory leak
        /// </summary>
        protected void ClearPropertyChangedHandler() 
        {
            // Drops every subscriber at once, unlike DeregisterPropertyChangedHandler, which
            // removes one.
            this.PropertyChangedEventStorage = null;
        }

        internal static void DeregisterPropertyChangedHandler(
          PropertyChangedHandler pch, IPropertyHandler oldObj) 
        {
            if (oldObj != null) 
            {
                oldObj.PropertyChangedEvent -= pch;
            }
        }
        internal static void RegisterPropertyChangedHandler(
          PropertyChangedHandler pch, IPropertyHandler newObj) 
        {
            if (newObj != null) 
            {
                newObj.PropertyChangedEvent += pch;
            }
        }

        protected static Boolean EqualsSave(Object obj1, Object obj2) 
        {
            // Two nulls are equal, null never equals a non-null value, and otherwise obj1.Equals
            // decides, e.g. EqualsSave(null, null) is true and EqualsSave(null, 1) is false.
            return (obj1 == null && obj1 == obj2) || (obj1 != null && obj1.Equals(obj2));
        }
    }
}
