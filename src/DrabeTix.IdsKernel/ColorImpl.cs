/*
 * Wraps a native color parameter, exposing it as an opaque System.Drawing.Color and supplying a
 * ColorParamDescriptor for component-model consumers.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ColorImpl : DrabeTix.IdsKernel.ParamImpl, IdsKernel.IColor
	{
		public virtual System.Drawing.Color Value
		{
			get
			{
				System.Drawing.Color retval;
				unsafe
				{
					idskernel.Color* pObj = NativeMethods.toColor(this);
					// Builds the color from the three native channels with alpha fixed at 255.
					// FromArgb throws ArgumentException if any channel falls outside 0 to 255.
					retval = System.Drawing.Color.FromArgb((int)NativeMethods.Color_getRed(pObj), (int)NativeMethods.Color_getGreen(pObj), (int)NativeMethods.Color_getBlue(pObj));
				}
				System.GC.KeepAlive(this);
				return retval;
			}
		}
#pragma warning disable 1591
		public override PropertyDescriptor GetPropertyDescriptor(System.Attribute[] attributes)
		{
			return new ColorParamDescriptor(this, attributes);
		}

#pragma warning restore 1591
		public ColorImpl() { }
	}
} 
