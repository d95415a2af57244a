#pragma warning disable CS0109
#pragma warning disable CS0649
#pragma warning disable CS0189
#pragma warning disable CS0169
#pragma warning disable CS0108

using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel;

#region Interfaces

// Summary:
//     Represents an address field.
public interface IAddressField : ITclBasicFrescoField
{
    AddressFieldCountry ParamCountry { get; set; }
    AddressFieldShape ParamShape { get; set; }
    string ParamCompanySynonyms { get; set; }

    bool ParamIgnoreUmlauts
    {
        // U1 marshals the bool as one byte; the default four-byte Win32 BOOL would not match the
        // native side.
        [return: MarshalAs(UnmanagedType.U1)]
        get;
        [param: MarshalAs(UnmanagedType.U1)]
        set;
    }

    string ParamDbFile { get; set; }
    DBMode ParamDbMode { get; set; }
    /// <summary>
    /// One flag per database output column; the array length has to match the column count in
    /// ParamDbFile.
    /// </summary>
    bool[] ParamDbOutputColumns { get; set; }
    string ParamExclusionVendorsFile { get; set; }
}

// Summary:
//     Extracts amounts.
public interface IAmountField : ITclBasicFrescoField
{
    AmountCurrencies ParamCurrency { get; set; }
    AmountAncientCurrencies ParamAncientCurrency { get; set; }
    AmountOutputFormat ParamOutputFormat { get; set; }
    /// <summary>
    /// Minimum and maximum bound the accepted amount; a minimum above the maximum leaves no valid
    /// amount.
    /// </summary>
    double ParamMinimumAmount { get; set; }
    double ParamMaximumAmount { get; set; }
    int ParamMinimumPrecision { get; set; }
    int ParamMaximumPrecision { get; set; }
    AmountInputFormats ParamInputFormat { get; set; }
    IDbParams DbParams { get; }
}

// Summary:
//     Represents an DocProject object.
public interface IApplication : INode
{
    // Summary:
    //     Provides a pointer to the FactoryDatabase.
    IFactoryDatabase FactoryDatabase { get; }

    //
    // Summary:
    //     Provides a pointer to the selected item.
    IItem SelectedItem { get; }

    //
    // Summary:
    //     Provides a reference to the project.
    IProject Project { get; }

    //
    // Summary:
    //     Provides access to the resource database.
    IResourceDatabase ResourceDatabase { get; }

    //
    // Summary:
    //     Provides access to the version database.
    IVersionDatabase VersionDatabase { get; }

    //
    // Summary:
    //     Provides access to the file database.
    IFileDatabase FileDatabase { get; }

    /// <summary>
    /// Gets a value indicating whether the containing kernel events are to be blocked
    /// </summary>
    bool LockKernelEvents
    {
        // Marshalled as one byte for the native side, like other bool members here.
        [return: MarshalAs(UnmanagedType.U1)]
        get;
        [param: MarshalAs(UnmanagedType.U1)]
        set;
    }

    //
    // Summary:
    //     Plegt die Info-Verbindung der Anwendung.
    void connectInfo();
    //
    // Summary:
    //     Löscht die Information-Verbindung der Anwendung.
    void disconnectInfo();
    //
    // Summary:
    //     Loads a project from a file.
    IProject LoadProject(string path);
    //
    // Summary:
    //     Creates a project that index works.
    IProject CreateIndexProject();
}

// Summary:
//     Represents a physical compound document.
public interface IArchive : IObject
{
    //
    // Summary:
    //     Provides access to the ivi elements related to this archive object
    IProject Project { get; }

    //
    // Summary:
    //     Gets the CodePage.
    uint CodePage { get; }

    //
    // Summary:
    //     Creates a new archive file from the source nodes or the source node and its
    //     children. Target archive is open after successful creation.
    void store(string FileName, [MarshalAs(UnmanagedType.U1)] bool Crypted);

    //
    // Summary:
    //     Loads an existing physical compound document. When loading a new file, the old
    //     file is unloaded automatically.
    void load(string FileName);

    //
    // Summary:
    //     Closes the archive file. Current items are deleted. The root item is closed,
    //     i.e. it contains no data items.
    void close();

    //
    // Summary:
    //     Write item as a property set to the archive file at the selected depth.
    void storeSection(IItem Item, string Section);

    //
    // Summary:
    //     Read Item from the archive file. If item does not exist, a null pointer is returned
    //     and no exception is raised.
    IItem loadSection(string Section);

    //
    // Summary:
    //     Checks if sefined property set exists. Returns true if is item exists, otherwise
    //     false is returned.
    [return: MarshalAs(UnmanagedType.U1)]
    bool hasSection(string Section);

    /// <summary>
    /// ClSID is passed as a string.
    /// </summary>
    uint getClassVersion(string ClSID);
    void destroy();
}

// Summary:
//     Interface for a barcode field.
public interface IBarcode2DField : IBarcodeField
{
    /// <summary>
    /// Like the other 2D types, these values share one range with BarcodeType.
    /// </summary>
    Barcode2DTypes ParamBarcode2DTypes { get; set; }
}

// Summary:
//     Interface for the barcode.
public interface IBarcodeField : IBarcodeOperator
{
    //
    // Summary:
    //     Provides access to the occurrences parameter (IParam).
    KeyValueFieldOccurrences ParamOccurrences { get; set; }

    //
    // Summary:
    //     Provides access to the regular expression parameter (IParam).
    string ParamRegularExpression { get; set; }

    //
    // Summary:
    //     Provides access to the output option parameter (ICoS).
    string ParamOutputFormat { get; set; }
}
#endregion
