/*
 * Holds a secret in a SecureString. The String setter copies the characters of a plain string into
 * a new SecureString. The getter marshals the secret to an unmanaged BSTR, copies it into a
 * managed string, then zeroes and frees the BSTR. Dispose zeroes and frees the memory behind a
 * pinned handle, when one is allocated.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DalmeVia.Common
{
    /// <summary>
    /// Wraps a SecureString and gives access to its plain text value.
    /// </summary>
    public class SecString : IDisposable
    {
        private SecureString _SecureString;
        /// <summary>
        /// Deallocate acts only when this handle reports IsAllocated.
        /// </summary>
        private GCHandle _GCH;

        public SecureString SecureString
        {
            get { return _SecureString; }
            set { _SecureString = value; }
        }

        public string String
        {
            // Each read produces a new managed string holding the plain value.
            get { return GetUnSafeStringValue(); }
            set
            {
                // A null value makes the foreach throw a NullReferenceException.
                SecureString _ss = new SecureString();
                foreach (char _c in value)
                    _ss.AppendChar(_c);
                _SecureString = _ss;

            }
        }

        public SecString()
        {

        }

        public SecString(SecureString ss)
        {
            SecureString = ss;
        }

        private string GetUnSafeStringValue()
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                // SecureStringToBSTR throws if SecureString is null.
                valuePtr = Marshal.SecureStringToBSTR(SecureString);
                return Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                // Runs even when the copy throws, so the unmanaged plain-text copy is always
                // wiped.
                if (valuePtr != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(valuePtr);
            }
        }

        private unsafe void Deallocate()
        {
            // Clear the memory where secret was stored
            if (_GCH.IsAllocated == true)
            {
                // The length comes from decrypting the current SecureString through the String
                // property, and that many chars are cleared at the pinned address.
                int Strlen = String.Length;

                char* ptrChar = (char*)_GCH.AddrOfPinnedObject();
                for (int i = 0; i < Strlen; i++)
                {
                    ptrChar[i] = '\0';
                }
                _GCH.Free();
            }
        }


        public void Dispose()
        {
            Deallocate();
        }

    }
}
