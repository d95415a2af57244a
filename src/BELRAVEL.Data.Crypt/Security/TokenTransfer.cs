/*
 * Copies an assembly's 8-byte public key token into unmanaged memory, and checks a token held in
 * unmanaged memory through Module1.CheckToken, throwing an ApplicationException that names the
 * called function when the check fails.
 */
using System;
using System.Security.Permissions;
using System.Reflection;
using System.Diagnostics;
using BELRAVEL.Data.Crypt;


namespace BELRAVEL.Security {
	[StrongNameIdentityPermission(SecurityAction.LinkDemand,PublicKey="00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
	internal partial class TokenTransfer {

		/// <summary>
		/// Returns false and writes nothing when the token is not exactly 8 bytes, for example the
		/// empty token of an unsigned assembly. Debug builds also assert on that case. The buffer
		/// must hold at least 8 bytes.
		/// </summary>
		public static unsafe bool FillToken(string location, byte* unmangedBytes)
		{
			byte[] key = AssemblyName.GetAssemblyName(location).GetPublicKeyToken();
			Debug.Assert(key.Length == 8);
			if(key.Length!=8)
				return false;
			for(int i=0; i<key.Length; i++) {
				*(unmangedBytes+i) = key[i];
			}
			return true;
		}

		public static unsafe void CheckToken(byte* unmangedBytes, string function)
		{
			// The error text is a resource format string filled with the function name passed in.
			if(!Module1.CheckToken(unmangedBytes)) {
				throw new ApplicationException(string.Format(Crypter.LoadResourceString("Errors.InvalidAssemblyCall"), function));
			}
		}
	}
}
