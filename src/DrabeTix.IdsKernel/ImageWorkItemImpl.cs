/*
 * Extends WorkItemImpl with a read-write ImgLibHandle that moves a raw native pointer between an
 * IntPtr and the native image work item. The native object is reached through owp.IImageWorkItem
 * rather than the idskernel types.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ImageWorkItemImpl : DrabeTix.IdsKernel.WorkItemImpl, IdsKernel.IImageWorkItem
	{
		public virtual System.IntPtr ImgLibHandle
		{
			get
			{
				System.IntPtr retval;
				unsafe
				{
					owp.IImageWorkItem* pObj = NativeMethods.toImageWorkItem(this);
					retval = new System.IntPtr(NativeMethods.ImageWorkItem_getImgLibHandle(pObj));
				}
				System.GC.KeepAlive(this);
				return retval;
			}
			set
			{
				unsafe
				{
					owp.IImageWorkItem* pObj = NativeMethods.toImageWorkItem(this);
					// The handle is passed back as the untyped pointer held inside the IntPtr.
					NativeMethods.ImageWorkItem_setImgLibHandle(pObj, value.ToPointer());
				}
				System.GC.KeepAlive(this);
			}
		}
		public ImageWorkItemImpl() { }
	}
} 
