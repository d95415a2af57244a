/*
 * Walks every frame of a fresh stack trace and returns at the first method whose declaring
 * assembly has the same public key as this assembly and that itself carries
 * ExecutionAccessAttribute. If no frame matches, it throws ExecutionAccessException with that
 * trace. IsEqual compares the two keys by length and then byte by byte.
 */
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;

using BELRAVEL.Exceptions;
using System.Runtime.InteropServices;

namespace BELRAVEL.Security
{
    /// <summary>
    /// Checks whether the current call stack passes a method marked with ExecutionAccessAttribute.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    public class Callstack
    {
        public Callstack()
        {
        }

        public static void Check()
        {
            byte[] exeToken = typeof(Callstack).Assembly.GetName().GetPublicKey();
            StackTrace stackTrace = new StackTrace();
            // Frames run from the innermost call outward, so the nearest marked method is found
            // first.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                MethodBase m = stackTrace.GetFrame(i).GetMethod();
                byte[] methodToken = m.DeclaringType.Assembly.GetName().GetPublicKey();
                if (IsEqual(exeToken, methodToken))
                {
                    // With inherit set to false the attribute must sit on the method itself; an
                    // override of a marked base method does not count.
                    object[] attribs = m.GetCustomAttributes(typeof(ExecutionAccessAttribute), false);
                    if (attribs != null && attribs.Length > 0)
                    {
                        return;
                    }
                }
            }

            throw new ExecutionAccessException(stackTrace);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private static bool IsEqual(byte[] a1, byte[] a2)
        {
            // Two null arrays count as equal and one null as unequal; otherwise the arrays must
            // have the same length and the same bytes.
            if (a1 == null)
            {
                if (a2 == null)
                {
                    return true;
                }
            }
            else if (a2 != null)
            {
                int bLen = a1.Length;
                if (bLen != a2.Length)
                {
                    return false;
                }
                for (int i = 0; i < bLen; i++)
                {
                    if (a1[i] != a2[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
