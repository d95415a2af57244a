/*
 * COM interop declarations for the Windows Installer automation objects: the install state values,
 * the Installer interface with its ProductInfo indexer, FeatureState and Features members, and the
 * StringList collection that Features returns. TypeIdentifier marks them for type equivalence, so
 * they match the Windows Installer types by GUID and name, and only the dispatch members declared
 * here can be called.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WindowsInstaller
{

[TypeIdentifier("000c1092-0000-0000-c000-000000000046", "WindowsInstaller.MsiInstallState")]
public enum MsiInstallState
{
    msiInstallStateNotUsed = -7,          // component disabled
    msiInstallStateBadConfig = -6,        // configuration data corrupt
    msiInstallStateIncomplete = -5,       // installation suspended or in progress
    msiInstallStateSourceAbsent = -4,     // run from source, source is unavailable
    msiInstallStateInvalidArg = -2,       // invalid function argument
    msiInstallStateUnknown = -1,          // unrecognized product or feature
    msiInstallStateBroken = 0,            // broken
    msiInstallStateAdvertised = 1,        // advertised feature
    /// <summary>
    /// Advertised and Removed share the value 1, so a returned 1 equals both and ToString may print
    /// either name.
    /// </summary>
    msiInstallStateRemoved = 1,           // component being removed (action state, not settable)
    msiInstallStateAbsent = 2,            // uninstalled (or action state absent but clients remain)
    msiInstallStateLocal = 3,             // installed on local drive
    msiInstallStateSource = 4,            // run from source, CD or net
    msiInstallStateDefault = 5            // use default, local or source
};

[ComImport, Guid("000C1090-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeIdentifier]
public interface Installer
{
	/// <summary>
	/// Called in C# as installer[product, attribute] and marshalled as dispatch member 18, the
	/// ProductInfo property; both arguments and the result travel as BSTRs.
	/// </summary>
	[IndexerName("ProductInfo")]
	[DispId(18)]
	string this[[In, MarshalAs(UnmanagedType.BStr)] string Product, [In, MarshalAs(UnmanagedType.BStr)] string Attribute]
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(18)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
	}

	/// <summary>
	/// Returns the install state of one named feature of a product.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(24)]
	MsiInstallState get_FeatureState(
		[In, MarshalAs(UnmanagedType.BStr)] string Product,
		[In, MarshalAs(UnmanagedType.BStr)] string Feature);

	/// <summary>
	/// Returns the product's feature names as a StringList.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)]
	StringList get_Features([In, MarshalAs(UnmanagedType.BStr)] string Product);
}

[ComImport, Guid("000C1095-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsDual), DefaultMember("Item"), TypeIdentifier]
public interface StringList : System.Collections.IEnumerable
{
	/// <summary>
	/// DispId -4 is the standard enumerator member; the custom marshaler turns the COM enumerator
	/// into an IEnumerator, so foreach works over the list.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-4)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	new IEnumerator GetEnumerator();
}
};
