using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL
{
    /// <summary>
    /// Exposes ProviderUIExceptionsImpl as an COM-compatible List.
    /// </summary>
    public class ProviderUIExceptions : List<IProviderUIException>, IProviderUIExceptions, IEnumerable
    {
        /// <summary>
        /// Returns an enumerator for COM clients.
        /// </summary>
        public IEnumerator _NewEnum()
        {
            // COM enumeration (for example For Each in VBScript) is served through this method.
            return GetEnumerator();
        }
    }
}
