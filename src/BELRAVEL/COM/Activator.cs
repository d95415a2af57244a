/*
 * Exposes activation to COM clients: each entry point hands the key, together with the assembly
 * that called it, to the security layer's OEMActivation.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Reflection;
using System.Security.Permissions;

namespace BELRAVEL.COM {
    [ProgId("BELRAVEL.Activator")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8C1A6FF1-481C-4E69-BAD3-6AEA2007F9BB")]
    [ComVisible(true)]
    public class Activator : BELRAVEL.COM.IActivator {
		/// <summary>
		/// Only this by-reference form passes true as the third argument; the two by-value forms
		/// pass false.
		/// </summary>
		[global::BELRAVEL.Security.ExecutionAccess]
		public void OEMActivation(ref byte[] key) {
			BELRAVEL.Security.Activator.OEMActivation(key, Assembly.GetCallingAssembly(), true);
		}

		[global::BELRAVEL.Security.ExecutionAccess]
		public void OEMActivation(byte[] key) {
			BELRAVEL.Security.Activator.OEMActivation(key, Assembly.GetCallingAssembly(), false);
		}

		/// <summary>
		/// Makes the same call as the by-value overload, under a distinct name.
		/// </summary>
		[global::BELRAVEL.Security.ExecutionAccess]
		public void OEMActivationNonRef(byte[] key) {
			BELRAVEL.Security.Activator.OEMActivation(key, Assembly.GetCallingAssembly(), false);
		}

    }
}
