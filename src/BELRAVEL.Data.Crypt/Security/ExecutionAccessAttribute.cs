using System;

namespace BELRAVEL.Security
{
    /// <summary>
    /// An attribute to identify protected internal classes of BELRAVEL.Security
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class ExecutionAccessAttribute : Attribute
    {
        /// <summary>
        /// This is a marker only; Callstack.Check looks for it. Because Inherited is false, an
        /// override must carry the attribute itself.
        /// </summary>
        public ExecutionAccessAttribute()
        {
        }
    }
}
