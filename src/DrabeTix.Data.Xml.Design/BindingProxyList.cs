/*
 * Keeps a BindingList of binding proxies linked into a parent chain. When no AddingNew handler
 * supplies an object, a default T is created. Each added item that implements ISupportParent gets
 * this list as its parent, and the list has its own settable Parent. Proxies, lists and their
 * owners therefore form a chain that GetAncestor can climb. Subclasses bind and release the
 * underlying data through Attach and Detach.
 */
using System;
using System.ComponentModel;

using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	///每一个IBindingProxyList都需要从DataSchema和DataObject中获得一个IDataNode，为了保持这个IDataNode不变，需要用到Attch和Detach 方法。
	/// 用于DataNode集合的绑定代理对象。
	/// </summary>
	public abstract class BindingProxyList<T> : BindingList<T>, IBindingProxyList, ISupportParent
		where T : IBindingProxy , new ()
	{

		private object parent;

		public BindingProxyList()
		{
		}

		public BindingProxyList(object parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// 确保新添加的对象不为空对象。
		/// </summary>
		protected override void OnAddingNew(AddingNewEventArgs e)
		{
			base.OnAddingNew(e);
			if (e.NewObject == null)
			{
				// The new() constraint on T lets AddNew always produce an item, even when no
				// handler filled in NewObject.
				e.NewObject = new T();
			}
		}

		protected override object AddNewCore()
		{
			object o = base.AddNewCore();
			return o;
		}

		/// <summary>
		/// 设置父结点。
		/// </summary>
		protected override void OnListChanged(ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				// The parent link is set before base raises the event, so ListChanged handlers
				// already see the item connected to this list.
				object o = this[e.NewIndex];
				ISupportParent sparent = o as ISupportParent;
				if (sparent != null)
				{
					sparent.Parent = this;
				}
			}
			base.OnListChanged(e);
		}

		public abstract void Detach();

		public abstract void Attach(DataSchema schema, object dataObject, object data);

		public object Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		public static TYPE GetAncestor<TYPE>(object component)
		{
			Type t = typeof(TYPE);
			if (component == null)
			{
				return default(TYPE);
			}
			do
			{
				// The component itself is tested first, so an instance of TYPE is returned as is.
				// The walk returns default(TYPE) at the first object that has no parent link or
				// has a null parent.
				if (t.IsInstanceOfType(component))
				{
					return (TYPE)component;
				}

				ISupportParent sparent = component as ISupportParent;
				if (sparent == null)
				{
					return default(TYPE);
				}

				component = sparent.Parent;
			} while (component != null);

			return default(TYPE);
		}

	}
}
