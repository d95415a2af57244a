/*
 * Exposes a native info stream to managed code. The Type, Line and Enable properties forward
 * straight to the native object, while Function and Source are only stored in managed fields. The
 * static connect, disconnect and isConnected calls take no instance, so they act on state shared
 * by every stream, and Dispose(true) runs ezy.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel;

[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
public partial class InfoStream : IDisposable
{
	/// <summary>
	/// Values are cast directly to the native message type, so these numbers must match it.
	/// </summary>
	public enum MessageTypes
	{
		fatalerror = 1,
		error = 2,
		warning = 3,
		information = 4
	}

	protected unsafe global::idskernel.InfoStream* m_pInfoStream;

	protected string m_Function;

	protected string m_Source;

	protected unsafe global::std.bf* m_pStrCategory;

	public string Function
	{
		set
		{
			m_Function = value;
		}
	}

	public string Source
	{
		set
		{
			m_Source = value;
		}
	}

	public unsafe MessageTypes Type
	{
		set
		{
			Module1.evx(m_pInfoStream, (global::thl.InfoStream.msg_t)value);
			GC.KeepAlive(this);
		}
	}

	public unsafe int Line
	{
		set
		{
			Module1.evy(m_pInfoStream, value);
			GC.KeepAlive(this);
		}
	}

	public unsafe bool Enable
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result = Module1.eso(m_pInfoStream);
			GC.KeepAlive(this);
			return result;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			Module1.evz(m_pInfoStream, value);
			GC.KeepAlive(this);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool connect()
	{
		return Module1.est();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool disconnect()
	{
		return Module1.esu();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool isConnected()
	{
		return Module1.esv();
	}

	/// <summary>
	/// The constructor is protected and sets no fields.
	/// </summary>
	protected InfoStream()
	{
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ezy();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
