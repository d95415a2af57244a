/*
 * Exposes a static entry point that passes a stream and its length straight to Crypter.Crypt.
 */
using BELRAVEL.Security;
using System.IO;

namespace BELRAVEL.TalneZo
{
    public class Wrapper
    {
        [ExecutionAccess()]
        public static MemoryStream Crypt(MemoryStream data, ref uint length)
        {
            // Because length is passed by ref, any change Crypter.Crypt makes reaches the caller.
            return BELRAVEL.Data.Crypt.Crypter.Crypt(data, ref length);
        }
    }
}
