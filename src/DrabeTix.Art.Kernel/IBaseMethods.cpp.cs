using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Produces the compiled byte form that the other interfaces take alongside the Document.
    /// </summary>
    public interface IBaseMethods : IDisposable
    {
        /// <summary>
        /// Compiles a document.
        /// </summary>
        /// <param name="doc">
        /// Document to compile.
        /// </param>
        /// <returns>
        /// Compiled Document.
        /// </returns>
        byte[] CompileDocument(Document doc);
    }
}//ns
