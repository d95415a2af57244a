using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// The Windows security support provider calls (secur32.dll) that the integrated log-on of the
    /// current user uses to build its Negotiate/Kerberos tokens. Windows only: elsewhere the first
    /// call fails with DllNotFoundException.
    /// </summary>
    public static class DalmemexSSPIHelper
    {
        public const int SEC_E_OK = 0;
        public const int SEC_I_CONTINUE_NEEDED = 0x90312;
        private const int SECBUFFER_TOKEN = 2;
        private const int SECBUFFER_VERSION = 0;

        [StructLayout(LayoutKind.Sequential)]
        public struct SecurityHandle
        {
            public IntPtr LowPart;
            public IntPtr HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SecurityInteger
        {
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SecureBuffer
        {
            public int cbBuffer;
            public int BufferType;
            public IntPtr pvBuffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SecPkgInfo
        {
            public int fCapabilities;
            public short wVersion;
            public short wRPCID;
            public int cbMaxToken;
            public IntPtr Name;
            public IntPtr Comment;
        }

        /// <summary>
        /// A descriptor of one token buffer, allocated in unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SecureBufferDesc : IDisposable
        {
            public int ulVersion;
            public int cBuffers;
            public IntPtr pBuffers;

            public SecureBufferDesc(int bufferSize) : this(new byte[bufferSize], false)
            {
            }

            public SecureBufferDesc(byte[] token) : this(token, true)
            {
            }

            private SecureBufferDesc(byte[] data, bool copy)
            {
                ulVersion = SECBUFFER_VERSION;
                cBuffers = 1;
                var buffer = new SecureBuffer { cbBuffer = data.Length, BufferType = SECBUFFER_TOKEN, pvBuffer = Marshal.AllocHGlobal(data.Length) };
                if (copy)
                    Marshal.Copy(data, 0, buffer.pvBuffer, data.Length);
                pBuffers = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SecureBuffer)));
                Marshal.StructureToPtr(buffer, pBuffers, false);
            }

            public bool IsZero()
            {
                return pBuffers == IntPtr.Zero;
            }

            public byte[] GetSecureBufferByteArray()
            {
                var buffer = (SecureBuffer)Marshal.PtrToStructure(pBuffers, typeof(SecureBuffer));
                byte[] data = new byte[buffer.cbBuffer];
                Marshal.Copy(buffer.pvBuffer, data, 0, buffer.cbBuffer);
                return data;
            }

            public void Dispose()
            {
                if (pBuffers == IntPtr.Zero)
                    return;
                var buffer = (SecureBuffer)Marshal.PtrToStructure(pBuffers, typeof(SecureBuffer));
                Marshal.FreeHGlobal(buffer.pvBuffer);
                Marshal.FreeHGlobal(pBuffers);
                pBuffers = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads the package information of a security package (its largest token size).
        /// </summary>
        public sealed class SecurePkgInfoAccessor : IDisposable
        {
            private IntPtr _info;

            public SecurePkgInfoAccessor(string packageName)
            {
                int status = QuerySecurityPackageInfo(packageName, out _info);
                if (status != SEC_E_OK)
                    throw new DalmemexException("QuerySecurityPackageInfo failed", status);
            }

            public int MaxToken => ((SecPkgInfo)Marshal.PtrToStructure(_info, typeof(SecPkgInfo))).cbMaxToken;

            public void Dispose()
            {
                if (_info != IntPtr.Zero)
                    FreeContextBuffer(_info);
                _info = IntPtr.Zero;
            }
        }

        public static string GetUserAccountName()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return identity == null ? null : identity.Name;
        }

        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        private static extern int QuerySecurityPackageInfo(string packageName, out IntPtr packageInfo);

        [DllImport("secur32.dll")]
        private static extern int FreeContextBuffer(IntPtr buffer);

        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int AcquireCredentialsHandle(string principal, string package, int credentialUse, IntPtr logonId,
            IntPtr authData, int getKeyFn, IntPtr getKeyArgument, ref SecurityHandle credential, ref SecurityInteger expiry);

        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int InitializeSecurityContext(ref SecurityHandle credential, IntPtr context, string targetName,
            int contextReq, int reserved1, int targetDataRep, IntPtr input, int reserved2, ref SecurityHandle newContext,
            ref SecureBufferDesc output, out uint contextAttributes, out SecurityInteger expiry);

        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int InitializeSecurityContext(ref SecurityHandle credential, ref SecurityHandle context, string targetName,
            int contextReq, int reserved1, int targetDataRep, ref SecureBufferDesc input, int reserved2, ref SecurityHandle newContext,
            ref SecureBufferDesc output, out uint contextAttributes, out SecurityInteger expiry);
    }
}
