/*
 * Lists the kinds of value a Livelink attribute can hold, including popup, set and table-lookup
 * variants, with Unknown last. It is exposed to COM under a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The type of an attribute.
    /// </summary>
    [ComVisible(true)]
    [Guid("84517F5D-7A98-48A1-BD10-CF769574EEDC")]
    public enum EAttributeType
    {
        Bool,
        Date,
        DatePopup,
        Int,
        IntPopup,
        Set,
        StrField,
        StrMulti,
        StrPopup,
        User,
        Real,
        RealPopup,
        Classification,
        StrTableKeyLookup,
        Unknown
    }
}
