/*
 * Abstract base for binding proxies that can be linked to a parent object and can raise
 * property-change notices on request. It also finds the nearest object of a given type by
 * following Parent links upward. Subclasses supply Attach and Detach.
 */
namespace DrabeTix.Data.Xml.Design
{
	using System;
	using System.ComponentModel;
	using DrabeTix.Data.Xml.Schema;

	public abstract class BindingProxy : IBindingProxy, ISupportParent, INotifyPropertyChanged, ISupportPropertyUpdate
	{
		private object parent = null;

		public object Parent
		{
			get { return this.parent; }
			set { this.parent = value; }
		}

		public abstract void Detach();
		public abstract void Attach(DataSchema schema, object dataObject, object data);
		public event PropertyChangedEventHandler PropertyChanged;

		public void UpdateProperty(string name)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(name));
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, args);
		}

		/// <summary>
		/// Returns the component itself if it is a T. Otherwise it follows Parent through objects
		/// that implement ISupportParent. It returns default(T) at a null Parent or at an object
		/// without ISupportParent. For example, Refresh in DocumentDataSource sets the document
		/// proxy's Parent to the data source, so GetAncestor&lt;DocumentDataSource&gt;(proxy)
		/// returns that data source.
		/// </summary>
		public static T GetAncestor<T>(object component)
		{
			Type type = typeof(T);
			if (component == null)
				return default(T);

			do
			{
				if (type.IsInstanceOfType(component))
					return (T)component;

				ISupportParent spt = component as ISupportParent;
				if (spt == null)
					return default(T);
				component = spt.Parent;
			} while (component != null);

			return default(T);
		}
	}
}
