using System;
using System.Security;
using System.Security.Principal;
using System.Management;
using System.Collections;
using Microsoft.Win32;
using System.Configuration.Install;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using Lannevia.Version;

namespace BELRAVEL.Setup
{
	/// <summary>
	/// Installer class for SDK. Does the actions neccessary related to the SDK setup.
	/// </summary>
	[RunInstaller(true)]
	public sealed partial class SetupAction : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		protected System.ComponentModel.Container components = null;

		#region Constructors
		/// <summary>
		/// Default cunstructor. Performs internal initialization.
		/// </summary>
		public SetupAction()
		{
			// Tracks whether initialization finished, so the finally block disposes only on
			// failure while the exception still propagates.
			bool flag = false;
			this.components = null;
			try
			{
				this.InitializeComponent();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion Constructors

		#region Finalize utilities
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Actions
		/// <summary>
		/// Copies the activation key from the old location to the current one if it does not exist there.
		/// </summary>
		public static void MoveActivationKey()
		{
			RegistryKey softwareKeyLocalMachine, softwareKeyCurrentUser;
			string registryPathCapturist, registryPathCaptureNet;
			string oldRegistryCompanyName = "GARLADOR";

			// Legacy location under the old company name; it is only a source and is never written
			// to.
			registryPathCaptureNet = String.Format(@"Software\{0}\{1}\Activation\1.0", oldRegistryCompanyName, Product.RegistryName);
			registryPathCapturist  = Product.RegistryActivationPath;

			// If the current activation key already exists, nothing is copied, so existing
			// activation data is never overwritten.
			softwareKeyLocalMachine = Registry.LocalMachine.OpenSubKey(registryPathCapturist);

			if (softwareKeyLocalMachine != null)
			{
				softwareKeyLocalMachine.Close();
			}
			else
			{
				// Despite its name this variable opens the old key in HKEY_LOCAL_MACHINE, not the
				// current user hive.
				softwareKeyCurrentUser  = Registry.LocalMachine.OpenSubKey(registryPathCaptureNet);

				if (softwareKeyCurrentUser != null)
				{
					// CreateSubKey opens the key if it already exists and creates it otherwise,
					// and needs write access to HKEY_LOCAL_MACHINE.
					softwareKeyLocalMachine  = Registry.LocalMachine.CreateSubKey(registryPathCapturist);

					// The copy runs only when the old key exists; if neither key exists, the
					// method does nothing.
					RecurseCopyKey(softwareKeyCurrentUser, softwareKeyLocalMachine);

					softwareKeyCurrentUser.Close();
					softwareKeyLocalMachine.Close();
				}
			}
		}

		/// <summary>
		/// Copies a whole registry set (a tree of keys) from sourceKey into destinationKey.
		/// </summary>
		/// <param name="sourceKey">Root-node of the registry to be copied. Sub-keys are copied.</param>
		/// <param name="destinationKey">The key where the contents of the sourceKey will go.</param>
		/// <remarks>The key structure of both keys being the root should be identical, e.g. both should be "SOFTWARE\CaptureNetworks". The destinationKey should be open (not null).</remarks>
		public static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
		{
			RegistryKey sourceSubKey;
			RegistryKey destinationSubKey;

			string valueName;
			string subKeyName;

			// A null key at any level ends that branch silently, so a subkey that cannot be opened
			// is skipped instead of throwing.
			if (sourceKey != null && destinationKey != null)
			{
				//copy values
				IEnumerator i = sourceKey.GetValueNames().GetEnumerator();

				i.Reset();

				while(i.MoveNext())
				{
					valueName = i.Current as string;
					if (valueName != null)
					{
						RegistryValueKind valueKind;
                        object            valueObject;

						// GetValue expands REG_EXPAND_SZ strings by default; the copy is written
						// back with the original kind taken from GetValueKind.
						valueObject = sourceKey.GetValue(valueName);
						valueKind   = sourceKey.GetValueKind(valueName);

						// SetValue overwrites a value of the same name already in the destination.
						destinationKey.SetValue(valueName, valueObject, valueKind);
					}
				}

				//recurse over sub-keys
				IEnumerator j = sourceKey.GetSubKeyNames().GetEnumerator();

				while(j.MoveNext())
				{
					subKeyName = j.Current as string;

					if (subKeyName != null)
					{
						// Opened read-only; a null result is passed on and handled by the null
						// check at the top of the recursion.
						sourceSubKey      = sourceKey.OpenSubKey(subKeyName);
						destinationSubKey = destinationKey.CreateSubKey(subKeyName);

						RecurseCopyKey(sourceSubKey, destinationSubKey);

						// Calls Close on the subkey just opened; if it was null this throws.
						sourceSubKey.Close();
						destinationSubKey.Close();
					}
				}
			}
		}
		#endregion Actions

		#region System.Configuration.Install.Installer-Interface

		/// <summary>Performes uninstall action only.</summary>
		/// <param name="savedState">saved state</param>
		public sealed override void Uninstall(System.Collections.IDictionary savedState)
		{
			base.Uninstall(savedState);
		}

		/// <summary>Performes rollback and uninstall.</summary>
		/// <param name="savedState">saved state</param>
		public sealed override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback(savedState);
		}

		/// <summary>Performs complete install-action (and Commits in the setup-process).</summary>
		/// <param name="savedState">saved state</param>
		public sealed override void Commit(System.Collections.IDictionary savedState)
		{
			// The base commit runs first, then a parameterless Install is called; no overload of
			// that signature is shown here.
			base.Commit(savedState);

			Install();
		}
		#endregion

		#region Disposing of runtime classes
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(Boolean disposing)
		{
			// Managed components are released only on an explicit Dispose, never from the
			// finalizer path.
			if (disposing)
			{
				try
				{
					// Release managed resources
					this.Dispose_Runtime();
				}
				finally
				{
					// The base disposal runs even if releasing the components throws.
					base.Dispose(true);
                }
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Disposes all runtime classes.
		/// </summary>
		private void Dispose_Runtime()
		{
			IContainer Container = this.components;

			if (Container != null)
			{
				// dispose all components
				Container.Dispose();
			}
		}
		#endregion
	}
}
