/*
 * Gives typed access to an operator's parameters held in its Params collection. Each is looked up
 * by a fixed numeric key and cast to IBool, IString or IInt. No native calls happen here; reads
 * and writes go through those parameter objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class OperatorImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.IOperator
	{
		public virtual bool ParamDiagnostics
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// If the parameter at a key is missing or of another type, the as cast yields null
				// and the access throws NullReferenceException.
				return (Params.At(2000u) as IBool).Value;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				(Params.At(2000u) as IBool).Value = value;
			}
		}
		
		public virtual string ParamComment
		{
			get
			{
				return (Params.At(2001u) as IString).Value;
			}
			set
			{
				(Params.At(2001u) as IString).Value = value;
			}
		}
		
		public virtual System.TimeSpan ParamTime
		{
			get
			{
				// Treats the integer as microseconds: multiplying by 10 gives 100-nanosecond
				// ticks, so 1500 becomes 15000 ticks, or 1.5 ms. The long operand keeps the
				// product from overflowing int.
				return System.TimeSpan.FromTicks((Params.At(2002u) as IInt).Value * 10L);
			}
		}
		
		public virtual System.TimeSpan ParamTimeInit
		{
			get
			{
				return System.TimeSpan.FromTicks((Params.At(2007u) as IInt).Value * 10L);
			}
		}
		
		public virtual System.TimeSpan ParamTimeCheck
		{
			get
			{
				return System.TimeSpan.FromTicks((Params.At(2008u) as IInt).Value * 10L);
			}
		}
		
		public virtual System.TimeSpan ParamTimeOCR
		{
			get
			{
				return System.TimeSpan.FromTicks((Params.At(2009u) as IInt).Value * 10L);
			}
		}
		
		public virtual int ParamCallCounter
		{
			get
			{
				return (Params.At(2003u) as IInt).Value;
			}
		}
		
		public virtual int ParamUserDiagnostics
		{
			get
			{
				return (Params.At(2004u) as IInt).Value;
			}
			set
			{
				(Params.At(2004u) as IInt).Value = value;
			}
		}
		
		public virtual bool ParamInitDone
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (Params.At(2005u) as IBool).Value;
			}
		}
		public OperatorImpl() { }
	}
} 
