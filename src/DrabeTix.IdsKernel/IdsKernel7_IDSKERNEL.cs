using System;

namespace DrabeTix.IdsKernel;

// Summary:
//     Specifies the country
public enum AddressFieldCountry
{
    /// <summary>
    /// The explicit values are fixed numbers exchanged with the kernel; renumbering changes what
    /// the kernel receives.
    /// </summary>
    Germany = 0,
    Switzerland = 1,
    WestEurope = 2
}

//
// Summary:
//     Specifies the shape of the address
public enum AddressFieldShape
{
    Block = 0,
    Flat = 1,
    BlockAndFlat = 2
}

//
// Summary:
//     Specifies the different of ancient currencies
public enum AmountAncientCurrency
{
    /// <summary>
    /// These values form a separate numeric set from the regular currency codes and must not be
    /// swapped for them.
    /// </summary>
    ATS = 5265,
    DEM = 5259,
    ESP = 5275,
    FRF = 5272,
    LIT = 21374,
    NLG = 5263,
    ROL = 21363
}

//
// Summary:
//     Specifies the different currencies
public enum AmountCurrency
{
    /// <summary>
    /// Most codes lie near 5243 to 5279 or from 21350 upward, and there are gaps, for example 21573
    /// and 21714 are absent; a new member needs the kernel's exact code, not the next free number.
    /// </summary>
    AED = 21350,
    ALL = 21351,
    AOA = 21379,
    ARS = 21352,
    AUD = 5243,
    AZN = 21380,
    BAM = 21393,
    BBD = 21500,
    BGN = 21353,
    BHD = 21354,
    BND = 21381,
    BOB = 21501,
    BRL = 21355,
    BSD = 21502,
    BYB = 21356,
    CAD = 6205,
    CDF = 21503,
    CHF = 5277,
    CLP = 21504,
    CNY = 21505,
    COP = 21506,
    CRC = 21507,
    CUC = 21508,
    CVE = 21509,
    CYP = 21357,
    CZK = 21358,
    DKK = 5270,
    DOP = 21541,
    DZD = 21382,
    EEK = 21368,
    EGP = 21383,
    EUR = 5260,
    GBP = 5279,
    GNF = 21510,
    GQE = 21511,
    GTQ = 21512,
    HKD = 21359,
    HNL = 21513,
    HRK = 21360,
    HTG = 21514,
    HUF = 21361,
    ILS = 21384,
    INR = 21385,
    ISK = 21515,
    JMD = 21516,
    JPY = 5248,
    KES = 21517,
    KPW = 21518,
    KRW = 21519,
    KWD = 21362,
    KZT = 21520,
    LTL = 21369,
    LVL = 21370,
    MAD = 21386,
    MDL = 21387,
    MUR = 21521,
    MXN = 21522,
    MYR = 5242,
    MZM = 21523,
    NAD = 21524,
    NGN = 21525,
    NIO = 21526,
    NOK = 5268,
    NZD = 21527,
    OMR = 21388,
    PAB = 21528,
    PEN = 21529,
    PHP = 21530,
    PLN = 5247,
    PYG = 21389,
    QAR = 21390,
    RON = 21371,
    RSD = 21531,
    RUB = 21372,
    SAR = 21364,
    SCR = 21532,
    SEK = 5271,
    SGD = 5244,
    SIT = 21365,
    SKK = 21366,
    SRD = 21533,
    SYP = 21391,
    THB = 21542,
    TND = 21367,
    TRY = 21534,
    TWD = 21373,
    UAH = 21392,
    USD = 5278,
    UYU = 21535,
    VEB = 21536,
    VND = 21543,
    XAF = 21537,
    XCD = 21538,
    XOF = 21539,
    ZAR = 21540,
    AFN = 21544,
    AMD = 21545,
    AWG = 21546,
    SHP = 21547,
    BDT = 21548,
    BYN = 21549,
    BZD = 21550,
    BMD = 21551,
    BTN = 21552,
    BWP = 21553,
    BIF = 21554,
    KHR = 21555,
    KYD = 21556,
    KMF = 21557,
    CKD = 21558,
    CUP = 21559,
    ANG = 21560,
    DJF = 21561,
    ERN = 21562,
    SZL = 21563,
    ETB = 21564,
    FKP = 21565,
    FJD = 21566,
    XPF = 21567,
    GMD = 21568,
    GEL = 21569,
    GHS = 21570,
    GIP = 21571,
    GYD = 21572,
    IDR = 21574,
    IRR = 21575,
    IQD = 21576,
    JOD = 21577,
    KGS = 21578,
    LAK = 21579,
    LBP = 21580,
    LSL = 21581,
    LRD = 21582,
    LYD = 21583,
    LKR = 21584,
    MOP = 21585,
    MGA = 21586,
    MWK = 21587,
    MVR = 21588,
    MRU = 21589,
    MNT = 21590,
    MZN = 21591,
    MMK = 21592,
    MKD = 21593,
    NPR = 21594,
    PKR = 21595,
    PGK = 21596,
    RWF = 21597,
    WST = 21598,
    STN = 21599,
    SLL = 21700,
    SBD = 21701,
    SOS = 21702,
    SSP = 21703,
    SDG = 21704,
    TJS = 21705,
    TZS = 21706,
    TOP = 21707,
    TTD = 21708,
    TMT = 21709,
    UGX = 21710,
    UZS = 21711,
    VUV = 21712,
    VES = 21713,
    YER = 21715,
    ZMW = 21716
}

//
// Summary:
//     Specifies the input format of an amount
public enum AmountInputFormat
{
    /// <summary>
    /// 21304 is absent, so these values are not a contiguous range.
    /// </summary>
    Standard = 21301,
    SeparatorColon = 21302,
    WithoutMajor = 21303,
    SeparatorMinus = 21305
}

//
// Summary:
//     Specifies the output format
public enum AmountOutputFormat
{
    /// <summary>
    /// These start at 1, so a default(AmountOutputFormat) of 0 is not a named member.
    /// </summary>
    DotSeparator = 1,
    CommaSeparator = 2
}

//
// Summary:
//     Specifies the different of 2D-type
public enum Barcode2DType
{
    /// <summary>
    /// These values equal the matching BarcodeType members, for example QRCode 6374 in both, so a
    /// cast between the two enums keeps the meaning.
    /// </summary>
    AZTEC = 6375,
    DataMatrix = 5957,
    PDF417 = 5955,
    QRCode = 6374
}

//
// Summary:
//     This enumeration specifies barcode orientation
public enum BarcodeOrientation
{
    HorizontalVertical = 5921,
    HorizontalVerticalBigSkew = 5924,
    HorizontalOnly = 5919,
    HorizontalBigSkew = 5922,
    VerticalOnly = 5920,
    VerticalBigSkew = 5923
}

//
// Summary:
//     BarcodeSearchOrder specifies the search order of different barcode sizes
public enum BarcodeSearchOrder
{
    /// <summary>
    /// LargeMediumSmall and LargeSmallMedium share 5939, so ToString and parsing cannot tell them
    /// apart, and the name reported for 5939 is not guaranteed.
    /// </summary>
    LargeOnly = 5942,
    LargeMedium = 5940,
    LargeMediumSmall = 5939,
    LargeSmall = 5941,
    LargeSmallMedium = 5939,
    MediumOnly = 5937,
    MediumLarge = 5936,
    MediumLargeSmall = 5934,
    MediumSmall = 5935,
    MediumSmallLarge = 5933,
    SmallOnly = 5932,
    SmallLarge = 5931,
    SmallLargeMedium = 5929,
    SmallMedium = 5930,
    SmallMediumLarge = 5928,
    SpezialSize = 5927,
    SpezialSizeOnly = 5958
}

//
// Summary:
//     Specifies the different barcode types
public enum BarcodeType
{
    /// <summary>
    /// The 2D members repeat Barcode2DType's values; 2D and 1D types share one numeric range.
    /// </summary>
    Code4State = 6370,
    Airline2Of5 = 5953,
    CodaBar = 5905,
    Code128 = 5907,
    Code2of5 = 5909,
    Code3of9 = 5904,
    Code32 = 5954,
    Code39Extended = 6373,
    Code93 = 5910,
    EAN_13 = 5914,
    EAN_8 = 5913,
    Interleaved2of5 = 5906,
    MAT25 = 6372,
    PostNet = 5915,
    UCCCode128 = 5908,
    UPC_A = 5911,
    UPC_E = 5912,
    AZTEC = 6375,
    DataMatrix = 5957,
    PDF417 = 5955,
    QRCode = 6374
}

//
// Summary:
//     Specifies the evalaution of hits if more than one key is found by using the key
//     mode BetweenKeys.
public enum BetweenKeysOccurrences
{
    /// <summary>
    /// These start at 1, so default 0 is not a named member.
    /// </summary>
    First = 1,
    Last = 2,
    All = 3
}

//
// Summary:
//     Specifies an empty page
public enum BlankSuppress
{
    /// <summary>
    /// Zero is Multiple, so an unset value selects Multiple, not None.
    /// </summary>
    Multiple = 0,
    All = 1,
    None = 2
}

//
// Summary:
//     The reference point of the search box.
public enum BoxRefPoint
{
    TopLeft = 0,
    TopRight = 1,
    BottomLeft = 2,
    BottomRight = 3
}

//
// Summary:
//     Specifies the mode in that the fields of the checkbox are filled in.
public enum CheckBoxMarkMode
{
    //
    // Summary:
    //     The fields of the checkbox are filled with X-like shapes (crosses, even correct
    //     tick shapes are based on crosses)
    Check = 21283,

    //
    // Summary:
    //     The fields of the checkbox are filled
    FillIn = 21284
}

//
// Summary:
//     Specifies whether a checkbox is preprinted or not.
public enum CheckBoxObjectPreprinted
{
    //
    // Summary:
    //     The checkbox is preprinted
    On = 21281,

    //
    // Summary:
    //     The checkbox is not preprinted
    Off = 21282,

    /// <summary>
    /// Unknown has the lowest value, 21280, just below On and Off.
    /// </summary>
    Unknown = 21280
}

//
// Summary:
//     Specifies the alignment of the found headers in relation to its corresponding
//     output column.
public enum ColumnHeaderAlignment
{
    //
    // Summary:
    //     The column header is left-aligned to its corresponding output column.
    LeftOfColumn = 0,

    //
    // Summary:
    //     The column header is right-aligned to its corresponding output column.
    RightOfColumn = 1
}

//
// Summary:
//     Specifies the presentation of rejected columns.
public enum ColumnRejectPresentation
{
    //
    // Summary:
    //     Empty strings (or what is specified in the tcl-table ReplaceRejectedStrings)
    //     are filled into the output table for the values of rejected columns.
    EmptyString = 0,

    //
    // Summary:
    //     The OCR result for the document is output for rejected columns.
    OcrString = 2,

    //
    // Summary:
    //     Rejection characters are filled into the output table for rejected columns.
    RejectCharacter = 1
}

//
// Summary:
//     Specifies the concat mode.
public enum ConcatMode
{
    //
    // Summary:
    //     Lines value concat mode.
    Lines = 0,

    //
    // Summary:
    //     Specify information concat mode.
    Specs = 1
}

//
// Summary:
//     Specifies the modes for verification.
public enum DBMode
{
    //
    // Summary:
    //     Verification mode. Read term from dictionary and search term in all documents.
    Verify = 0,

    //
    // Summary:
    //     Find mode. Read term from base and search all dictionary in all documents.
    Find = 1,

    //
    // Summary:
    //     NoCheck mode. Not use dictionary any more.
    NoCheck = 2
}

//
// Summary:
//     Specifies the order of day, month and year
public enum DateAppearance
{
    D_M_Y = 0,
    M_D_Y = 1,
    Y_M_D = 2
}

//
// Summary:
//     Specifies the appearance out of four dates
public enum DateFieldLanguage
{
    German = 18613,
    English = 18614,
    Westerneurope = 18622
}

//
// Summary:
//     Specifies the appearance of the separator characters
public enum DateFieldSeparatorAppearance
{
    /// <summary>
    /// These values are not flags; combining them carries no meaning, unlike
    /// DateFieldSeparatorCharacters.
    /// </summary>
    Blank = 2,
    Character = 1,
    None = 3
}

//
// Summary:
//     Specifies the separator characters
[Flags]
public enum DateFieldSeparatorCharacters
{
    /// <summary>
    /// Bit flags: values can be combined, for example Period | Slash = 5 accepts both separators.
    /// </summary>
    None = 0,
    Period = 1,
    Comma = 2,
    Slash = 4,
    Dash = 8
}

//
// Summary:
//     Specifies the appearance of the day-field
public enum DayAppearance
{
    Digit_1_2 = 0,
    Digit_2 = 1
}

//
// Summary:
//     Specifies the mode for loading a database to db element.
public enum DbLoadMode
{
    ByInit = 0,
    BySigFile = 1,
    ByWAF = 2
}

//
// Summary:
//     Specifies how good the database entries have to match against the document entries.
public enum DbParamMatchQuality
{
    //
    // Summary:
    //     Database entries have to be equal to document entries.
    High = 1,
    /// <summary>
    /// The numbers do not follow strictness: High is 1, but Max is 3 and Min is 5, so ordering
    /// comparisons do not rank quality.
    /// </summary>
    Medium = 4,
    Low = 2,
    Max = 3,
    Min = 5
}

//
// Summary:
//     Specifies how often the database entries have to/may be existing in the found
//     document entries.
public enum DbParamsExistence
{
    //
    // Summary:
    //     Database entries have to exist in the document and may not exist more than once.
    Mandatory = 1,
    Optional = 2,
    Unique = 3
}

//
// Summary:
//     Specifies how important a string parameter for finding the point of reference
//     matching a given database is.
public enum DbParamsSignificance
{
    Mandatory = 1,
    Optional = 2
}

//
// Summary:
//     detection method used by the empty page detection
public enum DetectEmptyPageThresholdType
{
    //
    // Summary:
    //     the number of black pixels below a configurable absolute value.
    PixelAbsolute = 1,

    /// <summary>
    /// The value is read as a fraction of the page instead of a pixel count.
    /// </summary>
    PixelRelative = 2
}

//
// Summary:
//     Specifies the orientation.
public enum DocumentOrientation
{
    //
    // Summary:
    //     Existing information is not reliable
    Unknown = 0,

    //
    // Summary:
    //     Orientation is Partrait
    Partrait = 1,

    //
    // Summary:
    //     Orientation is Landscape
    Landscape = 2
}

//
// Summary:
//     Specifies the way to extract the text from electronic text.
public enum ETextProcessingMode
{
    //
    // Summary:
    //     Extract the text from the image with OCR only.
    OcrFromImage = 0,

    //
    // Summary:
    //     Extract the text both from the image with OCR and from e-text, and combine them.
    //     Prefer OCR, use e-text to prevent OCR errors when both have alternatives (give
    //     higher weights to e-text).
    VoteOcrAndEText = 1,

    //
    // Summary:
    //     Extract only the text from the e-text without using OCR. Prefer e-text, fall
    //     back on OCR when no e-text exists.
    ExtractFromEText = 2,

    //
    // Summary:
    //     Prefer e-text, fall back on OCR when no e-text exists, mixed use of the two
    //     in one page not supported.
    UseETextOrOcr = 3
}

public enum EndKeyRegion
{
    /// <summary>
    /// These values are kernel codes, and 21441 and 21442 are skipped.
    /// </summary>
    Exclude = 21440,
    Include = 21445,
    KeyAndBefore = 21444,
    BeforeKey = 21443
}

//
// Summary:
//     Specifies modes for ending the headline recognition
public enum EndOfTableMode
{
    //
    // Summary:
    //     Stop headline recognition as soon as all headlines are found
    Absolute = 2,

    //
    // Summary:
    //     Continue headline recognition until a headline is missing
    Hard = 1,

    //
    // Summary:
    //     Stop headline recognition as soon as a headline is missing
    Soft = 0
}

//
// Summary:
//     Specifies the importance of fields during search, where:
//     Mandatory: Field has to be found, otherwise error message and the search is aborted.
//     Optional :Field is only searched if it is easy to find.
public enum FieldRelevance
{
    /// <summary>
    /// These start at 1, so default 0 is not a named member.
    /// </summary>
    Mandatory = 1,
    Optional = 2
}

//
// Summary:
//     Specifies the font that is used
public enum FontName
{
    /// <summary>
    /// Values up to 32 are powers of two but CMC_7 is 2024, so these must not be combined as bit
    /// flags.
    /// </summary>
    Machine = 1,
    Hand = 2,
    OCR_A = 4,
    OCR_B = 8,
    F7B = 16,
    E_13B = 32,
    CMC_7 = 2024
}

//
// Summary:
//     Specifies whether the distance between characters in words has to be known. In
//     case of 'Variable' no blanks are delivered between characters.
public enum FontSpacing
{
    Auto = 0,
    FixedKnownDistance = 1,
    FixedUnknownDistance = 2,
    Variable = 3
}

//
// Summary:
//     Defines which value of a field has to be taken, if there are two or more similar
//     fields.
public enum FrescoFieldOccurrences
{
    /// <summary>
    /// These start at 1, so default 0 is not a named member.
    /// </summary>
    First = 1,
    Last = 2,
    All = 3,
    Youngest = 4,
    Oldest = 5,
    Lowest = 6,
    Highest = 7
}
