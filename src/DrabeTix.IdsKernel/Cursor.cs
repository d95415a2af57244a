/*
 * Wraps a native cursor over items so managed code can walk it from Begin or Last with get_Next
 * and get_Prev until the null End value comes back, or enumerate it through ICursorImpl. The
 * constructor allocates and initializes the native object. Every accessor calls GC.KeepAlive after
 * its native call so the wrapper, and its pointer, stay alive for the whole call. Dispose frees
 * the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel;

[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
public class Cursor : System.Collections.IEnumerable, IDisposable
{
	protected unsafe global::idskernel.bg* m_pCursor;

	public unsafe Cursor(IEnumerator Enumerator, IClassContext ClassContext)
	{
		// If the native initializer throws, flag stays false and the finally block frees the
		// 8-byte allocation; a null allocation leaves m_pCursor null.
		global::idskernel.bg* ptr = (global::idskernel.bg*)Module1.@new(8u);
		bool flag = false;
		global::idskernel.bg* value;
		try
		{
			if (ptr != null)
			{
				value = Module1.efv(ptr, Module1.eei(Enumerator), Module1.eee(ClassContext));
			}
			else
			{
				value = null;
			}
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				Module1.delete(ptr, 8u);
			}
		}
		m_pCursor = value;
		GC.KeepAlive(this);
	}

	private unsafe void ReleaseNativeCursor()
	{
		global::idskernel.bg* pCursor = m_pCursor;
		if (pCursor != null)
		{
			Module1.delete(pCursor, 8u);
			// Clearing the field makes a second Dispose skip the delete.
			m_pCursor = null;
		}
		GC.KeepAlive(this);
	}

	public unsafe bool Empty
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result = Module1.esl(m_pCursor);
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe IItem Begin
	{
		get
		{
			// An empty cursor returns End (null) without reading the native first item.
			if (Empty)
			{
				return End;
			}
			IItem result = Module1.crt((global::idskernel.Object*)Module1.efy(m_pCursor));
			GC.KeepAlive(this);
			return result;
		}
	}

	public unsafe IItem Last
	{
		get
		{
			if (Empty)
			{
				return End;
			}
			IItem result = Module1.crt((global::idskernel.Object*)Module1.ega(m_pCursor));
			GC.KeepAlive(this);
			return result;
		}
	}

	public IItem End
	{
		get
		{
			return null;
		}
	}

	public unsafe IItem get_Next(IItem Prev)
	{
		if (Empty)
		{
			return End;
		}
		global::idskernel.Item* ptr = Module1.efw(m_pCursor, Module1.cud(Prev));
		// A result equal to the value efz gives for this cursor is turned into null End, which
		// ends a walk started at Begin.
		if ((nint)ptr == (nint)Module1.efz(m_pCursor))
		{
			GC.KeepAlive(this);
			return End;
		}
		IItem result = Module1.crt((global::idskernel.Object*)ptr);
		GC.KeepAlive(this);
		return result;
	}

	public unsafe IItem get_Prev(IItem Next)
	{
		if (Empty)
		{
			return End;
		}
		global::idskernel.Item* ptr = Module1.efx(m_pCursor, Module1.cud(Next));
		if ((nint)ptr == (nint)Module1.efz(m_pCursor))
		{
			GC.KeepAlive(this);
			return End;
		}
		IItem result = Module1.crt((global::idskernel.Object*)ptr);
		GC.KeepAlive(this);
		return result;
	}

	public unsafe void DClear()
	{
		Module1.egc(m_pCursor);
		GC.KeepAlive(this);
	}

	public virtual unsafe System.Collections.IEnumerator GetEnumerator()
	{
		// The enumerator gets the same native pointer, so it reads this cursor's own native list.
		return new ICursorImpl((global::idskernel.ItemList*)m_pCursor);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleaseNativeCursor();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
