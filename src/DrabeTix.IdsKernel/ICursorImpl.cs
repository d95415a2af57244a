/*
 * Enumerates a native item list by walking raw item pointers. The current item is converted to a
 * managed object on demand through Param.nativeToObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ICursorImpl : System.Collections.IEnumerator
	{
		public unsafe ICursorImpl(idskernel.ItemList* pList) {
			unsafe {
				m_pList = pList;
				// A null current item means the cursor sits before the first element.
				m_pCurrent = null;
			}
		}

		public virtual object Current {
			get {
				unsafe {
					idskernel.Item *pItem = m_pCurrent;
					if (pItem != null) {
						object retval = Param.nativeToObject((idskernel.Object*)pItem);
						System.GC.KeepAlive(this);
						return retval;
					}
					// Before the first MoveNext, and after the walk ends, Current is null.
					return null;
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MoveNext() {
			unsafe {
				if (NativeMethods.IlEmpty(m_pList)) {
					Reset();
					System.GC.KeepAlive(this);
					return false;
				}

				NativeMethods.IlLast(m_pList);

				idskernel.Item *pItem;
				if (m_pCurrent == null)
					pItem = NativeMethods.IlBegin(m_pList);
				else
					pItem = NativeMethods.IlNext(m_pList, m_pCurrent);

				// Reaching the pointer that IlLast reports ends the walk and resets the cursor.
				// With items A and B, successive calls yield A, then B, then false, and a
				// following call starts again at A.
				if (pItem == NativeMethods.IlLast(m_pList)) {
					Reset();
					System.GC.KeepAlive(this);
					return false;
				}
				m_pCurrent = pItem;
				System.GC.KeepAlive(this);
				return true;
			}
		}

		public virtual void Reset() {
			unsafe {
				m_pCurrent = null;
			}
		}

		protected unsafe
		idskernel.Item *m_pCurrent;
		protected unsafe
		 idskernel.ItemList* m_pList;
	}
} 
