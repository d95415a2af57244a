// Stand-in for the native extraction kernel that DrabeTix.IdsKernel wraps (a whole engine, not in
// the repository). These files are compiled into DrabeTix.IdsKernel in place of the native code:
// a plain in-memory object model (items, nodes, parameters, class contexts) that lets the
// assembly's own code and its callers run. No recognition or image processing is done here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>Every kernel object, with the handle that stands for its native pointer.</summary>
	internal class KernelObject : IObject
	{
		private static readonly Dictionary<int, WeakReference> handles = new Dictionary<int, WeakReference>();
		private static int lastHandle;
		private readonly int handle;
		protected bool destroyed;

		public KernelObject(IClassContext classContext)
		{
			ClassContext = classContext;
			lock (handles)
			{
				handle = ++lastHandle;
				handles[handle] = new WeakReference(this);
			}
		}

		/// <summary>The object a handle (a native pointer in the real kernel) stands for, or null.</summary>
		public static object FromHandle(int handle)
		{
			lock (handles)
				return handles.TryGetValue(handle, out WeakReference reference) ? reference.Target : null;
		}

		public IClassContext ClassContext { get; }
		public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return !destroyed; } }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsType(string ClassName)
		{
			for (IClassContext context = ClassContext; context != null; context = context.BaseContext)
				if (context.ClassName == ClassName) return true;
			return false;
		}

		/// <summary>The stand-in has no scripting namespaces.</summary>
		public object GetNamespace(string Namespace) { return null; }
		public int GetHandle() { return handle; }

		/// <summary>A class of the running kernel, for objects that a class creates for itself.</summary>
		protected static IClassContext ClassOf(string className) { return KernelApplication.Current?.FactoryDatabase.GetClassContext(className); }

		protected void Release()
		{
			destroyed = true;
			lock (handles) handles.Remove(handle);
		}
	}

	/// <summary>An item: name, id, flags and events; it lives in its parent's children or params.</summary>
	internal class KernelItem : KernelObject, IItem
	{
		private string name = string.Empty;
		internal KernelList Owner;

		public KernelItem(IClassContext classContext) : base(classContext)
		{
			State = IItem.StateStyles.editable | IItem.StateStyles.renamable | IItem.StateStyles.removable;
			Visible = IItem.VisibleStyles.all;
		}

		public string Name
		{
			get { return name; }
			set { name = value ?? string.Empty; OnRename?.Invoke(this); Parent?.RaiseChild(p => p.OnChildRename?.Invoke(this)); }
		}
		public uint Luid { get; set; }
		public INode Parent { get { return Owner?.Node; } }
		public uint Color { get; set; }
		public void setColor(int Red, int Green, int Blue) { Color = (uint)Red | (uint)Green << 8 | (uint)Blue << 16; }
		public uint BgColor { get; set; }
		public void setBgColor(int Red, int Green, int Blue) { BgColor = (uint)Red | (uint)Green << 8 | (uint)Blue << 16; }
		public IItem.StateStyles State { get; set; }
		public void modifyState(IItem.StateStyles State, [MarshalAs(UnmanagedType.U1)] bool Set) { this.State = Set ? this.State | State : this.State & ~State; }
		public ItemStyles Style { get; set; }
		public void modifyStyle(ItemStyles Style, [MarshalAs(UnmanagedType.U1)] bool Set) { this.Style = Set ? this.Style | Style : this.Style & ~Style; }
		public bool Removable { [return: MarshalAs(UnmanagedType.U1)] get { return Has(IItem.StateStyles.removable); } [param: MarshalAs(UnmanagedType.U1)] set { modifyState(IItem.StateStyles.removable, value); } }
		public bool Persistent { [return: MarshalAs(UnmanagedType.U1)] get { return Has(IItem.StateStyles.persistent); } [param: MarshalAs(UnmanagedType.U1)] set { modifyState(IItem.StateStyles.persistent, value); } }
		public bool Renamable { [return: MarshalAs(UnmanagedType.U1)] get { return Has(IItem.StateStyles.renamable); } [param: MarshalAs(UnmanagedType.U1)] set { modifyState(IItem.StateStyles.renamable, value); } }
		public bool Readonly
		{
			[return: MarshalAs(UnmanagedType.U1)] get { return !Has(IItem.StateStyles.editable); }
			[param: MarshalAs(UnmanagedType.U1)] set { modifyState(IItem.StateStyles.editable, !value); OnReadonly?.Invoke(this); }
		}
		public IItem.VisibleStyles Visible { get; set; }
		public virtual bool IsNode { [return: MarshalAs(UnmanagedType.U1)] get { return false; } }
		public void select() { IsSelected = true; KernelApplication.Current.SelectedItem = this; OnSelect?.Invoke(this); }
		public void deselect() { IsSelected = false; if (KernelApplication.Current.SelectedItem == this) KernelApplication.Current.SelectedItem = null; }
		public bool IsSelected { [return: MarshalAs(UnmanagedType.U1)] get; private set; }

		/// <summary>Takes the item out of its parent and invalidates it.</summary>
		public virtual void destroy()
		{
			if (destroyed) return;
			Owner?.Detach(this);
			Release();
		}

		public void raiseEvent(IEvent Event, IItem.PropagateStyles propagateStyles)
		{
			if ((propagateStyles & IItem.PropagateStyles.self) != 0) OnEvent?.Invoke(this, Event);
			if ((propagateStyles & IItem.PropagateStyles.parent) != 0) Parent?.RaiseChild(p => p.OnChildEvent?.Invoke(this, Event));
		}
		public void raiseEvent(IEvent Event) { raiseEvent(Event, IItem.PropagateStyles.all); }
		public void raiseCommand(int Id, IQueryHint Hint)
		{
			if (OnCommand?.Invoke(this, Id, Hint) != true) Parent?.RaiseChild(p => p.OnChildCommand?.Invoke(this, Id, Hint));
		}

		private bool Has(IItem.StateStyles flag) { return (State & flag) != 0; }

		public event EventHandler.IItem.OnEvent OnEvent;
		public event EventHandler.IItem.OnRename OnRename;
		public event EventHandler.IItem.OnRemove OnRemove;
		public event EventHandler.IItem.OnInsert OnInsert;
		public event EventHandler.IItem.OnSelect OnSelect;
		public event EventHandler.IItem.OnReadonly OnReadonly;
		public event EventHandler.IItem.OnVisible OnVisible;
		public event EventHandler.IItem.OnValueChange OnValueChange;
		public event EventHandler.IItem.OnValueVerify OnValueVerify;
		public event EventHandler.IItem.OnCommand OnCommand;
		public event EventHandler.IItem.OnCommandUpdate OnCommandUpdate;
		public event EventHandler.IItem.OnContextMenu OnContextMenu;
		public event EventHandler.IItem.OnQueryFileFilter OnQueryFileFilter;
		public event EventHandler.IItem.OnQueryTagList OnQueryTagList;
		public event EventHandler.IItem.OnChildEvent OnChildEvent;
		public event EventHandler.IItem.OnChildRename OnChildRename;
		public event EventHandler.IItem.OnChildRemove OnChildRemove;
		public event EventHandler.IItem.OnChildInsert OnChildInsert;
		public event EventHandler.IItem.OnChildSelect OnChildSelect;
		public event EventHandler.IItem.OnChildReadonly OnChildReadonly;
		public event EventHandler.IItem.OnChildVisible OnChildVisible;
		public event EventHandler.IItem.OnChildValueChange OnChildValueChange;
		public event EventHandler.IItem.OnChildValueVerify OnChildValueVerify;
		public event EventHandler.IItem.OnChildCommand OnChildCommand;
		public event EventHandler.IItem.OnChildCommandUpdate OnChildCommandUpdate;
		public event EventHandler.IItem.OnChildContextMenu OnChildContextMenu;
		public event EventHandler.IItem.OnChildQueryFileFilter OnChildQueryFileFilter;
		public event EventHandler.IItem.OnChildQueryTagList OnChildQueryTagList;

		internal void Inserted(INode parent) { OnInsert?.Invoke(this); (parent as KernelItem)?.OnChildInsert?.Invoke(this); }
		internal void Removed(INode parent) { OnRemove?.Invoke(this); (parent as KernelItem)?.OnChildRemove?.Invoke(this); }

		/// <summary>A parameter reports a new value to itself and to its node.</summary>
		internal bool ValueChanging(IParam param, bool notifyAndVerify)
		{
			if (!notifyAndVerify) return true;
			if (OnValueVerify != null && !OnValueVerify(param)) return false;
			var parent = Parent as KernelItem;
			return parent?.OnChildValueVerify == null || parent.OnChildValueVerify(param);
		}
		internal void ValueChanged(IParam param, bool notifyAndVerify)
		{
			if (!notifyAndVerify) return;
			OnValueChange?.Invoke(param);
			(Parent as KernelItem)?.OnChildValueChange?.Invoke(param);
		}
	}

	internal static class KernelItemExtensions
	{
		public static void RaiseChild(this INode node, Action<KernelItem> raise) { if (node is KernelItem item) raise(item); }
	}

	/// <summary>A node: an item with children and parameters, shown in property grids by its parameters.</summary>
	internal class KernelNode : KernelItem, INode
	{
		private readonly KernelList children;
		private readonly KernelList parameters;

		public KernelNode(IClassContext classContext) : base(classContext)
		{
			children = new KernelList(this);
			parameters = new KernelList(this);
		}

		public IEnumerator Children { get { return children; } }
		public IEnumerator Params { get { return parameters; } }
		public bool HasChildren { [return: MarshalAs(UnmanagedType.U1)] get { return children.Size > 0; } }
		public override bool IsNode { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
		public IItem this[string Path] { get { return children.At(Path); } }

		/// <summary>Adds a parameter with a fixed id, as the kernel's classes declare theirs.</summary>
		internal T AddParam<T>(uint luid, string name, T param) where T : KernelItem
		{
			param.Luid = luid;
			param.Name = name;
			parameters.Attach(param, null);
			return param;
		}

		/// <summary>Writes the node's name and its parameters, one "name=value" line each.</summary>
		public void exportData(IExportStream ExportStream, int Mode)
		{
			ExportStream.add(Name);
			foreach (IItem item in parameters)
				if (item is IParam param) ExportStream.add(param.Name + "=" + param.Display);
		}

		public override void destroy()
		{
			children.DClear();
			base.destroy();
		}

		public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
		public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
		public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		public PropertyDescriptorCollection GetProperties()
		{
			var properties = new PropertyDescriptorCollection(null);
			foreach (object item in parameters)
				if (item is IParam param) properties.Add(param.GetPropertyDescriptor(null));
			return properties;
		}
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return GetProperties(); }
		public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
		public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		public string GetClassName() { return ClassContext?.ClassName ?? TypeDescriptor.GetClassName(this, true); }
	}

	/// <summary>The ordered list of a node's children or parameters.</summary>
	internal class KernelList : KernelObject, IEnumerator
	{
		private readonly List<IItem> items = new List<IItem>();
		private uint lastLuid;

		public KernelList(INode node) : base(null) { Node = node; }

		public INode Node { get; }
		public uint Size { get { return (uint)items.Count; } }

		internal IItem Attach(IItem item, IItem position)
		{
			if (item is KernelItem kernelItem)
			{
				kernelItem.Owner?.Detach(kernelItem);
				kernelItem.Owner = this;
				if (kernelItem.Luid == 0) kernelItem.Luid = lastLuid + 1;
			}
			lastLuid = Math.Max(lastLuid, item.Luid);
			int index = position == null ? -1 : items.IndexOf(position);
			if (index < 0) items.Add(item); else items.Insert(index, item);
			(item as KernelItem)?.Inserted(Node);
			return item;
		}

		internal void Detach(KernelItem item)
		{
			if (items.Remove(item))
			{
				item.Owner = null;
				item.Removed(Node);
			}
		}

		/// <summary>Destroys every item in the list.</summary>
		public void DClear() { foreach (IItem item in items.ToArray()) item.destroy(); }
		/// <summary>Takes the item out of the list; it lives on until destroyed.</summary>
		public void Remove(IItem item) { if (item is KernelItem kernelItem) Detach(kernelItem); }
		public void Remove(uint luid) { Remove(At(luid)); }
		public IItem Insert(IItem position, IItem item) { return Attach(item, position); }
		public IItem Insert(IItem position, string className) { return Attach(Create(className), position); }
		public IItem Add(IItem item) { return Attach(item, null); }
		public IItem Add(uint id) { return Attach((IItem)KernelApplication.Current.Factory.Create((int)id), null); }
		public IItem Add(string className) { return Attach(Create(className), null); }
		public IItem At(uint luid) { return items.Find(item => item.Luid == luid); }

		/// <summary>A path of names (or "#luid") separated by '/', looked up through the children of each node.</summary>
		public IItem At(string path)
		{
			IItem found = null;
			IEnumerator list = this;
			foreach (string part in path.Split('/'))
			{
				if (list == null) return null;
				found = list[part];
				list = (found as INode)?.Children;
				if (found == null) return null;
			}
			return found;
		}

		public IItem this[string Name]
		{
			get
			{
				if (Name.StartsWith("#") && uint.TryParse(Name.Substring(1), out uint luid)) return At(luid);
				return items.Find(item => item.Name == Name);
			}
		}

		public System.Collections.IEnumerator GetEnumerator() { return items.ToArray().GetEnumerator(); }

		private static IItem Create(string className) { return (IItem)KernelApplication.Current.Factory.Create(className); }
	}

	/// <summary>The class of a kernel object: its name, id, base class and the factory that creates it.</summary>
	internal class KernelClassContext : KernelNode, IClassContext, IFactory
	{
		private readonly Func<IClassContext, IObject> create;

		public KernelClassContext(string className, uint id, IClassContext baseContext, string factoryId, Func<IClassContext, IObject> create) : base(null)
		{
			Name = ClassName = className;
			Id = id;
			BaseContext = baseContext;
			FactoryId = factoryId;
			this.create = create;
		}

		public IClassContext BaseContext { get; }
		public string FactoryId { get; }
		public string ClassName { get; }
		public uint Version { get { return 1; } }
		public uint Id { get; }
		public IFactory Factory { get { return this; } }
		public IItem Signal { get { return null; } }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isBaseClass(IClassContext ClassContext)
		{
			for (IClassContext context = ClassContext?.BaseContext; context != null; context = context.BaseContext)
				if (context.Id == Id) return true;
			return false;
		}

		public IObject Create() { return create(this); }
	}
}
