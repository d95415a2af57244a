/*
 * Exposes engine settings: three plain properties and two overloaded indexers, both named Pinned,
 * holding a flag per document type plus table and column type, or plus field type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Kernel
{
    public interface IParameters : IDisposable
    {
        int AlternativesToExtract
        {
            get;
            set;
        }
        bool ExtractTableDisabled
        {
            // U1 marshals each bool as one byte, not the default four-byte Win32 BOOL.
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        int TableAutoCompletionAlgorithm
        {
            get;
            set;
        }

        /// <summary>
        /// Sharing the name Pinned makes both indexers one overloaded indexed property.
        /// </summary>
        [IndexerName("Pinned")]
        bool this[string documentTypeName, string tableTypeName, string columnTypeName]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        [IndexerName("Pinned")]
        bool this[string documentTypeName, string fieldTypeName]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
    }
}//ns
