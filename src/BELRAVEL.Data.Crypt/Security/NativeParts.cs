// The managed side of the native parts that this mixed-mode library compiled in and that the
// first commit does not hold: the data crypter, the caller token check, the machine id, the
// string holders and the handle entries behind Locker<T>. NativeModule.cs, the machine
// translation of that native code, cannot compile and stays out of the build.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using BELRAVEL.Security;
using System.Collections.Generic;

/// <summary>A handle entry: one GCHandle that keeps the locked object.</summary>
internal struct ay
{
	public IntPtr handle;
}

internal static unsafe class Module1
{
	/// <summary>Accepts a caller whose public key token equals this library's own token (both empty when unsigned).</summary>
	internal static bool CheckToken(byte* token)
	{
		byte[] own = typeof(Module1).Assembly.GetName().GetPublicKeyToken() ?? new byte[0];
		byte[] padded = new byte[8];
		Array.Copy(own, padded, Math.Min(own.Length, 8));
		for (int i = 0; i < 8; i++)
		{
			if (token[i] != padded[i])
				return false;
		}
		return true;
	}

	internal static object hp(ay* entry)
	{
		return GCHandle.FromIntPtr(entry->handle).Target;
	}

	internal static void hr(ay* entry)
	{
		GCHandle.FromIntPtr(entry->handle).Free();
		entry->handle = IntPtr.Zero;
	}

	internal static void delete(void* entry, int size)
	{
		Marshal.FreeHGlobal((IntPtr)entry);
	}
}

internal static unsafe class CLRSCE
{
	internal static void* MemoryAllocate(uint size)
	{
		uint n = Math.Max(size, 8u);
		byte* p = (byte*)Marshal.AllocHGlobal((int)n);
		for (uint i = 0; i < n; i++)
			p[i] = 0;
		return p;
	}

	internal static void MemoryFree(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	/// <summary>1 when the buffer starts with the full encryption tag.</summary>
	internal static int IsMemoryDecryptable(sbyte* p)
	{
		for (int i = 0; i < BELRAVEL.Data.Crypt.Crypter.EncryptionTag.Length; i++)
		{
			if ((byte)p[i] != BELRAVEL.Data.Crypt.Crypter.EncryptionTag[i])
				return 0;
		}
		return 1;
	}
}

namespace BELRAVEL.Security
{
	/// <summary>A wide string as the native side keeps it: inline up to 7 characters, else behind pData.</summary>
	[StructLayout(LayoutKind.Explicit)]
	internal unsafe struct MachineIdHolder
	{
		[FieldOffset(0)] public fixed char inline[8];
		[FieldOffset(0)] public char* pData;
		[FieldOffset(16)] public int length;

		internal static MachineIdHolder* Create(string value)
		{
			value = value ?? string.Empty;
			MachineIdHolder* holder = (MachineIdHolder*)Marshal.AllocHGlobal(sizeof(MachineIdHolder));
			*holder = default(MachineIdHolder);
			holder->length = value.Length;
			char* target = value.Length > 7 ? (char*)Marshal.AllocHGlobal((value.Length + 1) * 2) : (char*)holder;
			for (int i = 0; i < value.Length; i++)
				target[i] = value[i];
			target[value.Length] = '\0';
			if (value.Length > 7)
				holder->pData = target;
			return holder;
		}
	}

	internal struct LockerEntry
	{
		public IntPtr handle;
	}

	public sealed partial class Activator
	{
		private partial class MachineId
		{
			/// <summary>The machine id: a hash of the machine name and its network addresses.</summary>
			public static unsafe void SetId()
			{
				StringBuilder sb = new StringBuilder(Environment.MachineName);
				foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().OrderBy(n => n.Id))
				{
					if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
						sb.Append(nic.GetPhysicalAddress());
				}
				using (SHA1 sha = SHA1.Create())
				{
					byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
					IdHolder = MachineIdHolder.Create(BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty));
				}
			}
		}
	}

	internal partial class TokenTransfer
	{
		public static unsafe void CheckToken(string location, string function)
		{
			byte* token = stackalloc byte[8];
			for (int i = 0; i < 8; i++)
				token[i] = 0;
			// FillToken asserts an 8-byte token; an unsigned caller keeps the empty one.
			if (!string.IsNullOrEmpty(location) && File.Exists(location) && AssemblyName.GetAssemblyName(location).GetPublicKeyToken()?.Length == 8)
				FillToken(location, token);
			CheckToken(token, function);
		}
	}

	public unsafe partial class Locker<T>
	{
		/// <summary>Locks the object behind a native handle entry; Dispose releases it.</summary>
		public Locker(T lockedObject)
		{
			m_pEntry = (LockerEntry*)Marshal.AllocHGlobal(sizeof(LockerEntry));
			m_pEntry->handle = GCHandle.ToIntPtr(GCHandle.Alloc(lockedObject));
		}
	}
}

namespace BELRAVEL.Features
{
	public sealed partial class FeaturesManager
	{
		private unsafe FeaturesManager()
		{
			m_FeatureSets = new Dictionary<string, FeatureSet>();
			m_ActiveFeatureSet = (ActiveFeatureSetHolder*)BELRAVEL.Security.MachineIdHolder.Create(string.Empty);
		}
	}

	[StructLayout(LayoutKind.Explicit)]
	internal unsafe struct ActiveFeatureSetHolder
	{
		[FieldOffset(0)] public fixed char inline[8];
		[FieldOffset(0)] public char* pData;
		[FieldOffset(16)] public int length;
	}
}

namespace BELRAVEL.Data.Crypt
{
	public partial class Crypter
	{
		/// <summary>The 8 bytes that open every crypted stream.</summary>
		internal static readonly byte[] EncryptionTag = Encoding.ASCII.GetBytes("BLRVAES1");

		private static byte[] Key
		{
			get
			{
				using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(typeof(Crypter).FullName, EncryptionTag, 1000))
					return derive.GetBytes(32);
			}
		}

		/// <summary>
		/// Crypts the first length bytes of data: the tag, the plain length, the IV, then the
		/// deflated bytes under AES. On return length holds the crypted length.
		/// </summary>
		public static MemoryStream Crypt(MemoryStream data, ref uint length)
		{
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);
			byte[] plain = data.ToArray();
			int count = (int)Math.Min(length, (uint)plain.Length);
			MemoryStream result = new MemoryStream();
			result.Write(EncryptionTag, 0, EncryptionTag.Length);
			result.Write(BitConverter.GetBytes(count), 0, 4);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.GenerateIV();
				result.Write(aes.IV, 0, aes.IV.Length);
				CryptoStream crypto = new CryptoStream(result, aes.CreateEncryptor(), CryptoStreamMode.Write);
				using (DeflateStream deflate = new DeflateStream(crypto, CompressionMode.Compress, true))
					deflate.Write(plain, 0, count);
				crypto.FlushFinalBlock();
				byte[] bytes = result.ToArray();
				length = (uint)bytes.Length;
				return new MemoryStream(bytes);
			}
		}

		/// <summary>Crypts the first length characters of the text as UTF-8 bytes.</summary>
		public static MemoryStream Crypt(string text, ref uint length)
		{
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);
			byte[] bytes = Encoding.UTF8.GetBytes(text.Substring(0, (int)Math.Min(length, (uint)text.Length)));
			length = (uint)bytes.Length;
			return Crypt(new MemoryStream(bytes), ref length);
		}

		private static MemoryStream DecryptImpl(MemoryStream data, ref uint length)
		{
			byte[] crypted = data.ToArray();
			if (crypted.Length < 28 || !crypted.Take(8).SequenceEqual(EncryptionTag))
				return null;
			int count = BitConverter.ToInt32(crypted, 8);
			try
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = Key;
					aes.IV = crypted.Skip(12).Take(16).ToArray();
					MemoryStream input = new MemoryStream(crypted, 28, crypted.Length - 28);
					using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
					using (DeflateStream inflate = new DeflateStream(crypto, CompressionMode.Decompress))
					{
						MemoryStream plain = new MemoryStream();
						inflate.CopyTo(plain);
						if (plain.Length != count)
							return null;
						plain.Position = 0;
						length = (uint)count;
						return plain;
					}
				}
			}
			catch (CryptographicException)
			{
				return null;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}
	}
}
