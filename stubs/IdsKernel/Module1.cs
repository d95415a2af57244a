// Stand-in for the native extraction kernel (see KernelNodes.cs): the native entry points that the
// kept wrapper code calls (ApplicationFinder, Cursor, ICursorImpl). A "native pointer" here is the
// handle of a stand-in object (IObject.GetHandle); a cursor is 8 bytes of native memory holding a
// GCHandle to its item list.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DrabeTix.IdsKernel;

namespace idskernel
{
	/// <summary>Native kernel types that the wrapper's signatures name; only their addresses are used.</summary>
	public struct Object {}
	public struct Item {}
	public struct ItemList {}
	/// <summary>The native item cursor.</summary>
	public struct bg {}
}

internal partial class Module1
{
	private static KernelSystem system;

	// Kernel start and stop, in ApplicationFinder's order.
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool idis_idis_init()
	{
		if (KernelApplication.Current == null) KernelApplication.Current = new KernelApplication();
		return true;
	}
	internal static KernelApplication idis_Application_getInstance() { return KernelApplication.Current; }
	internal static IApplication idis_Application_create(KernelApplication application) { return application; }
	internal static KernelSystem idis_SystemImpl_getInstance() { return system ?? (system = new KernelSystem()); }
	internal static void idis_System_attach(KernelSystem system) { system.Attached = KernelApplication.Current; }
	internal static void idis_System_registerObject(KernelSystem system) { system.Registered = true; }
	internal static void idis_System_detach(KernelSystem system) { system.Attached = null; }
	internal static void idis_System_unregisterObject(KernelSystem system) { system.Registered = false; }
	internal static void idis_idis_term() { KernelApplication.Current?.destroy(); KernelApplication.Current = null; }

	// Native memory.
	internal unsafe static void* @new(uint size) { return Marshal.AllocHGlobal((int)size).ToPointer(); }
	internal unsafe static void delete(void* p, uint size)
	{
		if (p == null) return;
		var handle = *(IntPtr*)p;
		if (handle != IntPtr.Zero) GCHandle.FromIntPtr(handle).Free();
		Marshal.FreeHGlobal(new IntPtr(p));
	}

	// Pointer and object conversions.
	internal static DrabeTix.IdsKernel.IEnumerator eei(DrabeTix.IdsKernel.IEnumerator enumerator) { return enumerator; }
	internal static IClassContext eee(IClassContext classContext) { return classContext; }
	internal unsafe static idskernel.Item* cud(IItem item) { return item == null ? null : (idskernel.Item*)(nint)item.GetHandle(); }
	internal unsafe static IItem crt(idskernel.Object* p) { return (IItem)KernelObject.FromHandle((int)(nint)p); }

	/// <summary>Builds, in the memory at p, a cursor over the items of enumerator of the given class.</summary>
	internal unsafe static idskernel.bg* efv(idskernel.bg* p, DrabeTix.IdsKernel.IEnumerator enumerator, IClassContext classContext)
	{
		var items = new List<IItem>();
		foreach (object entry in enumerator)
			if (entry is IItem item && (classContext == null || item.IsType(classContext.ClassName))) items.Add(item);
		*(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(items));
		return p;
	}

	internal unsafe static List<IItem> Items(void* cursor) { return (List<IItem>)GCHandle.FromIntPtr(*(IntPtr*)cursor).Target; }
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool esl(idskernel.bg* cursor) { return Items(cursor).Count == 0; }
	internal unsafe static idskernel.Item* efy(idskernel.bg* cursor) { return cud(Items(cursor)[0]); }
	internal unsafe static idskernel.Item* ega(idskernel.bg* cursor) { List<IItem> items = Items(cursor); return cud(items[items.Count - 1]); }
	/// <summary>The end marker of a cursor: no item.</summary>
	internal unsafe static idskernel.Item* efz(idskernel.bg* cursor) { return null; }
	internal unsafe static idskernel.Item* efw(idskernel.bg* cursor, idskernel.Item* prev) { return Step(Items(cursor), prev, 1); }
	internal unsafe static idskernel.Item* efx(idskernel.bg* cursor, idskernel.Item* next) { return Step(Items(cursor), next, -1); }

	/// <summary>Destroys the cursor's items and empties it.</summary>
	internal unsafe static void egc(idskernel.bg* cursor)
	{
		List<IItem> items = Items(cursor);
		foreach (IItem item in items) item.destroy();
		items.Clear();
	}

	internal unsafe static idskernel.Item* Step(List<IItem> items, idskernel.Item* from, int direction)
	{
		int index = items.FindIndex(item => item.GetHandle() == (int)(nint)from) + direction;
		return index >= 0 && index < items.Count ? cud(items[index]) : null;
	}
}

/// <summary>The kernel's system object, attached to the application while the kernel runs.</summary>
internal class KernelSystem
{
	public KernelApplication Attached;
	public bool Registered;
}

namespace DrabeTix.IdsKernel
{
	/// <summary>The list walk that ICursorImpl calls; the list is a cursor's memory.</summary>
	internal static class NativeMethods
	{
		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool IlEmpty(idskernel.ItemList* list) { return Module1.Items(list).Count == 0; }
		internal unsafe static idskernel.Item* IlBegin(idskernel.ItemList* list) { return Module1.cud(Module1.Items(list)[0]); }
		internal unsafe static idskernel.Item* IlNext(idskernel.ItemList* list, idskernel.Item* item) { return Module1.Step(Module1.Items(list), item, 1); }
		/// <summary>The end marker, past the last item.</summary>
		internal unsafe static idskernel.Item* IlLast(idskernel.ItemList* list) { return null; }
	}

	internal static class Param
	{
		internal unsafe static object nativeToObject(idskernel.Object* p) { return KernelObject.FromHandle((int)(nint)p); }
	}
}
