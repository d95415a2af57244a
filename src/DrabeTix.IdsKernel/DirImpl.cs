/*
 * A PathImpl for directories: it inherits path handling unchanged and only supplies a
 * DirParamDescriptor when asked for its property descriptor.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class DirImpl : DrabeTix.IdsKernel.PathImpl, IdsKernel.IDir
	{
#pragma warning disable 1591
		public override PropertyDescriptor GetPropertyDescriptor(System.Attribute[] attributes)
		{
			return new DirParamDescriptor(this, attributes);
		}
#pragma warning restore 1591
		public DirImpl() { }
	}
} 
