/*
 * Wraps a native watch: call Start, then Stop, then read the elapsed time through Micro or
 * Seconds; Dispose(true) runs ezz.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel.Util;

[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
public partial class Measurement : IDisposable
{
	protected unsafe global::idskernel.Watch* m_pWatch;

	public unsafe void Start()
	{
		Module1.eqc(m_pWatch);
		GC.KeepAlive(this);
	}

	public unsafe void Stop()
	{
		Module1.eqd(m_pWatch);
		GC.KeepAlive(this);
	}

	public unsafe int Micro
	{
		get
		{
			uint num = Module1.eqe(m_pWatch);
			GC.KeepAlive(this);
			// The native unsigned count is cast to int; under the default unchecked context,
			// values above int.MaxValue turn negative.
			return (int)num;
		}
	}

	public unsafe int Seconds
	{
		get
		{
			uint num = Module1.eqf(m_pWatch);
			GC.KeepAlive(this);
			return (int)num;
		}
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ezz();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
