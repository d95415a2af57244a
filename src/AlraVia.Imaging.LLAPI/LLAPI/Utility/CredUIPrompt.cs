namespace AlraVia.LLAPI.Utility
{
	using System;
	using System.Net;
	using System.Text;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Handles the CredUIPromptForWindowsCredentials api so that
	/// we can pop up a dialog asking for username and password 
	/// for a specific server.
	/// </summary>
	internal static class CredUIPrompt
	{
		/// <summary>
		/// Calls CredUIPromptForWindowsCredentials to return a credentials.
		/// </summary>
		/// <param name="serverName">The name of the server we are trying to connect to. So the user knows which server
		/// these credentials are being used for.</param>
		/// <param name="networkCredential">The returned user credentials, might be null.</param>
		/// <returns>True if we received valid credentials.</returns>
		public static bool GetCredentials(string serverName, out NetworkCredential networkCredential)
		{
			bool result = false;
			networkCredential = null;
			CREDUI_INFO credui = new CREDUI_INFO();
			// Caption names the server so the user knows where the credentials will be sent.
			credui.pszCaptionText = Nordaza.Clients.CommonLibrary.StringTable.GetString("Msg.ConnectingTo") + " " + serverName;
			// cbSize must be set before the call because the native API checks the structure size.
			credui.cbSize = Marshal.SizeOf(credui);
			credui.hwndParent = GetActiveWindow();

			// Setup the flags and variables
			uint authPackage = 0;
			IntPtr outCredBuffer = new IntPtr();
			uint outCredSize;
			bool save = false;
			int result1 = 0;
			CredUIFlags flags = CredUIFlags.CREDUIWIN_GENERIC;


			// The loop repeats the prompt while unpacking fails and ends on success or when the
			// prompt returns non-zero, for example on cancel.
			do
			{
				// pop up the dialog using WIN32 callout for WinCredUI
				result1 = CredUIPromptForWindowsCredentials(ref credui,
					0,
					ref authPackage,
					IntPtr.Zero,
					0,
					out outCredBuffer,
					out outCredSize,
					ref save,
					(int)flags);

				if (result1 != 0) // non-zero means that the dialog was cancelled or failed
				{
					result = false;
					break;
				}

                // 100 characters per field; the ref lengths tell the API the buffer sizes and
                // receive the lengths actually needed.
                StringBuilder username = new StringBuilder(100);
				StringBuilder password = new StringBuilder(100);
				StringBuilder domain = new StringBuilder(100);

				int maxLengthUsername = 100;
				int maxLengthPassword = 100;
				int maxLengthDomain = 100;

				if (CredUnPackAuthenticationBuffer(0, outCredBuffer, outCredSize, username, ref maxLengthUsername,
					domain, ref maxLengthDomain, password, ref maxLengthPassword) == true)
				{
					// The packed buffer belongs to the caller and must be freed with
					// CoTaskMemFree. It is freed only on successful unpacking here.
					CoTaskMemFree(outCredBuffer);
					networkCredential = new NetworkCredential();	// Don't use the constructor using username and password! Just leads to unmanaged memory exceptions!
					networkCredential.UserName = username.ToString();
					networkCredential.Password = password.ToString();
					networkCredential.Domain = domain.ToString();
					result = true;
					break;	// successfully unpacked - return the credentials
				}
			} while (true);

			return result;
		}

		[DllImport("ole32.dll")]
		public static extern void CoTaskMemFree(IntPtr ptr);

		[DllImport("credui.dll", CharSet = CharSet.Auto)]
		private static extern bool CredUnPackAuthenticationBuffer(int dwFlags,
			IntPtr pAuthBuffer,
			uint cbAuthBuffer,
			StringBuilder pszUserName,
			ref int pcchMaxUserName,
			StringBuilder pszDomainName,
			ref int pcchMaxDomainame,
			StringBuilder pszPassword,
			ref int pcchMaxPassword);

		[DllImport("credui.dll", CharSet = CharSet.Auto)]
		private static extern int CredUIPromptForWindowsCredentials(ref CREDUI_INFO notUsedHere,
			int authError,
			ref uint authPackage,
			IntPtr InAuthBuffer,
			uint InAuthBufferSize,
			out IntPtr refOutAuthBuffer,
			out uint refOutAuthBufferSize,
			ref bool fSave,
			int flags);

		#region Struct
		/// <summary>
		/// Winuser.h
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct CREDUI_INFO
		{
			public int cbSize;
			public IntPtr hwndParent;
			public string pszMessageText;
			public string pszCaptionText;
			public IntPtr hbmBanner;
		}


		[Flags]
		enum CredUIFlags
		{
			CREDUIWIN_GENERIC = 0x00000001,
			CREDUIWIN_CHECKBOX = 0x00000002,
			CREDUIWIN_AUTHPACKAGE_ONLY = 0x00000010,
			CREDUIWIN_IN_CRED_ONLY = 0x00000020,
			CREDUIWIN_ENUMERATE_ADMINS = 0x00000100,
			CREDUIWIN_ENUMERATE_CURRENT_USER = 0x00000200,
			CREDUIWIN_SECURE_PROMPT = 0x00001000,
			CREDUIWIN_PACK_32_WOW = 0x10000000
		}


		#endregion


		[DllImport("user32.dll")]
		private static extern IntPtr GetActiveWindow();
	}
}
