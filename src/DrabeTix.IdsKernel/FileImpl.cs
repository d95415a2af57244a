/*
 * A PathImpl for files: it inherits path handling unchanged and only supplies a
 * FileParamDescriptor when asked for its property descriptor.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class FileImpl : DrabeTix.IdsKernel.PathImpl, IdsKernel.IFile
	{
#pragma warning disable 1591
		public override PropertyDescriptor GetPropertyDescriptor(System.Attribute[] attributes)
		{
			return new FileParamDescriptor(this, attributes);
		}

#pragma warning restore 1591
		public FileImpl() { }
	}
} 
