/*
 * Declares an interop surface for an image and recognition kernel: operator interfaces that expose
 * their settings as Param properties, result, field and detail interfaces, a carrier that runs
 * work items, the enumerations those properties take, and event delegates for item trees. The
 * toolkit operator interfaces are what the sequence operator's Insert methods return, so a caller
 * adds a step and then sets its properties on the returned object. Each bool in these
 * declarations, whether property, parameter or return value, carries MarshalAs(U1) and so crosses
 * the boundary as a single byte. The interfaces, enums and delegates hold no state themselves; all
 * behaviour lives in whatever implements them.
 */
using System;
using System.Runtime.InteropServices;
namespace DrabeTix.IdsKernel
{
    /// <summary>
    /// Settings are plain get/set properties. The interface fixes no ranges for the margins or the
    /// minimum line length, so any limits come from the implementing object.
    /// </summary>
    public interface IToolkitOperatorRegisterImage : INode
    {
        /// <summary>
        /// U1 makes the other side read and write one byte holding 0 or 1 instead of a wider
        /// default bool layout; getter and setter both carry it so the value is read back in the
        /// same width it was written.
        /// </summary>
        bool ParamIgnoreHoles
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamUseLinesForHorizontal
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamUseLinesForVertical
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        double ParamMinLineLength
        {
            get;
            set;
        }
        double ParamLeftMargin
        {
            get;
            set;
        }
        double ParamTopMargin
        {
            get;
            set;
        }
        /// <summary>
        /// Takes RegisterImageDirection, where Both (2) is its own member; that enum is not flags,
        /// so Horizontal | Vertical gives 0 | 1 = 1, which is Vertical, not Both.
        /// </summary>
        RegisterImageDirection ParamDirection
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveBarCodes : INode
    {
        SafetyClass ParamSafetyClass
        {
            get;
            set;
        }
        /// <summary>
        /// Rectangle is a struct, so the getter hands back a copy; changing X or Width on that copy
        /// leaves the stored region unchanged, and a new region has to be assigned as a whole
        /// Rectangle.
        /// </summary>
        System.Drawing.Rectangle ParamSearchRegion
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveBlackSpeckles : INode
    {
        RemoveBlackSpecklesMode ParamRemoveBlackSpecklesMode
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveLineSystem : INode
    {
        double ParamHorizontalLineLength
        {
            get;
            set;
        }
        double ParamVerticalLineLength
        {
            get;
            set;
        }
        double ParamDashedLineLength
        {
            get;
            set;
        }
        double ParamMaxLineWidth
        {
            get;
            set;
        }
        double ParamMaxGapWidth
        {
            get;
            set;
        }
        double ParamBoxSeparatorHeight
        {
            get;
            set;
        }
        double ParamInvertedRegionWidth
        {
            get;
            set;
        }
        double ParamInvertedRegionHeight
        {
            get;
            set;
        }
        LineQuality ParamLineQuality
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemovePunchHoles : INode
    {
        PunchingTypes ParamPunchingTypes
        {
            get;
            set;
        }
        /// <summary>
        /// The four margin switches are independent bools, so any mix of edges can be turned on at
        /// once.
        /// </summary>
        bool ParamMarginLeft
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamMarginRight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamMarginTop
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamMarginBottom
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        bool ParamMultiplePunchings
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        SafetyClass ParamSafetyClass
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveShading : INode
    {
        double ParamMinRegionWidth
        {
            get;
            set;
        }
        double ParamMinRegionHeight
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveTableStructure : INode
    {
        bool ParamRegisterImage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        int ParamSkewRange
        {
            get;
            set;
        }
        SafetyClass ParamSafetyClass
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRemoveWhiteSpeckles : INode
    {
        RemoveWhiteSpecklesMode ParamRemoveWhiteSpecklesMode
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorRepairMatrixFont : INode
    {
        int ParamWidth
        {
            get;
            set;
        }
        int ParamHeight
        {
            get;
            set;
        }
        int ParamThreshold
        {
            get;
            set;
        }
    }
    public interface IToolkitOperatorSmoothContour : INode
    {
        int ParamSmoothLength
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Each Insert method returns the typed interface of the step it adds, which is how a caller
    /// reaches that step's Param properties. The bool setting next to them is marshalled as one
    /// byte like the others.
    /// </summary>
    public interface IToolkitSequenceOperator : IOperator
    {
        /// <summary>
        /// Get-only: callers work through the returned selector and cannot swap in another one.
        /// </summary>
        IImageSelector TestDocuments
        {
            get;
        }
        bool ParamRegisterTkImage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        IToolkitOperatorAutoRotate InsertToolkitOperatorAutoRotate();
        IToolkitOperatorDetectPaperArea InsertToolkitOperatorDetectPaperArea();
        IToolkitOperatorGrowErode InsertToolkitOperatorGrowErode();
        IToolkitOperatorIsolatedDespeckle InsertToolkitOperatorIsolatedDespeckle();
        IToolkitOperatorRegisterImage InsertToolkitOperatorRegisterImage();
        IToolkitOperatorRemoveBarCodes InsertToolkitOperatorRemoveBarCodes();
        IToolkitOperatorRemoveBlackSpeckles InsertToolkitOperatorRemoveBlackSpeckles();
        IToolkitOperatorRemoveLineSystem InsertToolkitOperatorRemoveLineSystem();
        IToolkitOperatorRemovePunchHoles InsertToolkitOperatorRemovePunchHoles();
        IToolkitOperatorRemoveShading InsertToolkitOperatorRemoveShading();
        IToolkitOperatorRemoveTableStructure InsertToolkitOperatorRemoveTableStructure();
        IToolkitOperatorRemoveWhiteSpeckles InsertToolkitOperatorRemoveWhiteSpeckles();
        IToolkitOperatorRepairMatrixFont InsertToolkitOperatorRepairMatrixFont();
        IToolkitOperatorSmoothContour InsertToolkitOperatorSmoothContour();
    }
    /// <summary>
    /// Unlike the sequence operator, whose TestDocuments is an IImageSelector, this one exposes an
    /// IImageWafSelector, and it adds a get-only Features object next to the settable class name.
    /// </summary>
    public interface ITypeBase : IOperator
    {
        string ParamClassName
        {
            get;
            set;
        }
        IImageWafSelector TestDocuments
        {
            get;
        }
        IFeatures Features
        {
            get;
        }
    }
    public interface ITypes : IOperator
    {
        /// <summary>
        /// Lookup goes by name, while the Unknown type has its own property and so needs no name to
        /// be reached.
        /// </summary>
        ITypeBase GetTypeByName(string name);
        ITypeBase Unknown
        {
            get;
        }
    }
    /// <summary>
    /// All three result strings are settable, so whatever fills the result writes class, type and
    /// type path separately; nothing here keeps them consistent with one another.
    /// </summary>
    public interface ITypesResult : IRecoResult
    {
        string ResultFoundClass
        {
            get;
            set;
        }
        string ResultFoundType
        {
            get;
            set;
        }
        string ResultFoundTypePath
        {
            get;
            set;
        }
    }
    public interface IUSAddressField : IBasicFrescoField
    {
        string ParamDbFile
        {
            get;
            set;
        }
        /// <summary>
        /// USAddressFieldRecipient starts at 1, so an unset value of 0 matches none of its members.
        /// </summary>
        USAddressFieldRecipient ParamRecipient
        {
            get;
            set;
        }
        AddressFieldShape ParamShape
        {
            get;
            set;
        }
    }
    public interface IUSInvoiceTotalsField : IFieldGroup
    {
        /// <summary>
        /// Each tax family has its own array, so several rates per family can be given. The two
        /// precision ints that follow have no ordering between minimum and maximum enforced by the
        /// interface.
        /// </summary>
        double[] ParamGSTRates
        {
            get;
            set;
        }
        double[] ParamPSTRates
        {
            get;
            set;
        }
        double[] ParamQSTRates
        {
            get;
            set;
        }
        double[] ParamHSTRates
        {
            get;
            set;
        }
        double[] ParamCGSTRates
        {
            get;
            set;
        }
        double[] ParamSGSTRates
        {
            get;
            set;
        }
        double[] ParamIGSTRates
        {
            get;
            set;
        }
        AmountCurrencies ParamCurrency
        {
            get;
            set;
        }
        int ParamMinimumPrecision
        {
            get;
            set;
        }
        int ParamMaximumPrecision
        {
            get;
            set;
        }
    }
    public interface IValueDetails : IOcrDetails
    {
        Cursor Characters
        {
            get;
        }
        /// <summary>
        /// showDetails and hideDetails come as a pair with no return value, so the interface itself
        /// does not report whether details are currently shown.
        /// </summary>
        void showDetails();
        void hideDetails();
    }
    public interface IWorkCarrier : ICarrier
    {
        /// <summary>
        /// Four overloads: the two void ones hand nothing back, while the two taking an
        /// IStringVector also return a one-byte bool; the Stop flag is the extra argument in the
        /// second form of each pair.
        /// </summary>
        void checkRequirement(IOperator Operator);
        void checkRequirement(IOperator Operator, [MarshalAs(UnmanagedType.U1)] bool Stop);
        [return: MarshalAs(UnmanagedType.U1)]
        bool checkRequirement(IOperator Operator, IStringVector Messages);
        [return: MarshalAs(UnmanagedType.U1)]
        bool checkRequirement(IOperator Operator, IStringVector Messages, [MarshalAs(UnmanagedType.U1)] bool Stop);
        void init();
        /// <summary>
        /// One overload names the operator to run and the other takes only the input item; both
        /// also take the node that receives results and return an IWorkItem.
        /// </summary>
        IWorkItem runWorkItem(IOperator Operator, IWorkItem InputWorkItem, INode ResultNode);
        IWorkItem runWorkItem(IWorkItem InputWorkItem, INode ResultNode);
        void term();
        void destroy();
    }
    public interface IWorkItem : INode
    {
        void Load();
        void Destroy();
        /// <summary>
        /// Serialises through the standard System.Xml.XmlDocument type, so the result can be
        /// handled with ordinary XML APIs.
        /// </summary>
        System.Xml.XmlDocument ToXml();
    }
    public enum ImageMaskProcessingMode
    {
        Inside = 0,
        Outside = 1
    }
    /// <summary>
    /// Values start at 1, so default(ImageSizeFieldPageOrientation), which is 0, is not a named
    /// orientation.
    /// </summary>
    public enum ImageSizeFieldPageOrientation
    {
        Portrait = 1,
        Landscape = 2
    }
    public enum InputOrientation
    {
        MostlyCorrect = 0,
        Random = 1
    }
    /// <summary>
    /// Each member is a distinct power of two, so styles combine with |, for example multiline |
    /// mustexist = 8 | 32 = 40. The enum has no [Flags], so ToString on such a combination prints
    /// the number rather than member names.
    /// </summary>
    public enum ItemStyles
    {
        none = 0,
        deleteonwndclose = 1,
        querytaglist = 2,
        taglisteditable = 4,
        multiline = 8,
        absolute = 16,
        mustexist = 32,
        truefalse = 64,
        yesno = 128,
        onoff = 256,
        hline = 512,
        vline = 1024,
        sequence = 2048,
        browsable = 4096,
        synclinkname = 8192,
        notifyonload = 16384,
        targetdroplinkdestroy = 32768
    }
    /// <summary>
    /// Numbered from 1, so the zero default is not one of First, Last or All.
    /// </summary>
    public enum KeyValueFieldOccurrences
    {
        First = 1,
        Last = 2,
        All = 3
    }
    /// <summary>
    /// Members run clockwise round the compass from NorthWest (1) to West (8); 0 is not a named
    /// point.
    /// </summary>
    public enum KeyValueReferencePoint
    {
        NorthWest = 1,
        North = 2,
        NorthEast = 3,
        East = 4,
        SouthEast = 5,
        South = 6,
        SouthWest = 7,
        West = 8
    }
    /// <summary>
    /// Values run without gaps from 0 to 99, one for each of the 100 members, and mix language
    /// names with country and region names. Since every value is explicit, a new member inserted in
    /// alphabetical order needs its own new number; the numbers of the others do not shift.
    /// </summary>
    public enum Language
    {
        Afrikaans = 0,
        Albania = 1,
        Andorra = 2,
        Argentina = 3,
        Australia = 4,
        Austria = 5,
        AzerbaijanCyrillic = 6,
        AzerbaijanLatin = 7,
        Baltic = 8,
        Basque = 9,
        Belarus = 10,
        Belgium = 11,
        Bosnia = 12,
        Brazil = 13,
        Bulgaria = 14,
        Canada = 15,
        Catalan = 16,
        CentralAmerica = 17,
        CentralEurope = 18,
        Chile = 19,
        ChinaSimplified = 20,
        ChinaTraditional = 21,
        ChinaTraditionalHk = 22,
        Colombia = 23,
        Croatia = 24,
        Cyrillic = 25,
        Czechia = 26,
        Denmark = 27,
        Estonia = 28,
        FaroeIslands = 29,
        Finland = 30,
        France = 31,
        Frisian = 32,
        Germany = 33,
        Greece = 34,
        Guarani = 35,
        Hani = 36,
        Hebrew = 37,
        Hungary = 38,
        Iceland = 39,
        Indonesia = 40,
        Ireland = 41,
        Italy = 42,
        Japan = 43,
        KazakhstanCyrillic = 44,
        KazakhstanLatin = 45,
        Kirundi = 46,
        Korea = 47,
        KyrgyztanCyrillic = 48,
        Latin = 49,
        Latvia = 50,
        Liechtenstein = 51,
        Lithuania = 52,
        Luxembourg = 53,
        Macedonia = 54,
        Malaysia = 55,
        Mexico = 56,
        Netherlands = 57,
        NewZealand = 58,
        Norway = 59,
        Poland = 60,
        Portugal = 61,
        Quechua = 62,
        RhaetoRomanic = 63,
        Romania = 64,
        RussianFederation = 65,
        Rwanda = 66,
        Scandinavia = 67,
        SerbiaCyrillic = 68,
        SerbiaLatin = 69,
        Shona = 70,
        Slovakia = 71,
        Slovenia = 72,
        Somali = 73,
        Sorbian = 74,
        SouthAfrica = 75,
        SouthAmerica = 76,
        SouthAmericaSpanish = 77,
        Spain = 78,
        Swahili = 79,
        Sweden = 80,
        Switzerland = 81,
        TajikistanCyrillic = 82,
        Thailand = 83,
        ThailandEnglish = 84,
        Turkey = 85,
        TurkmenistanCyrillic = 86,
        TurkmenistanLatin = 87,
        Ukraine = 88,
        UnitedKingdom = 89,
        UnitedStates = 90,
        UzbekistanCyrillic = 91,
        UzbekistanLatin = 92,
        Venezuela = 93,
        Vietnam = 94,
        VietnamEnglish = 95,
        WesternEurope = 96,
        Wolof = 97,
        Xhosa = 98,
        Zulu = 99
    }
    public enum LineQuality
    {
        Low = 0,
        Medium = 1,
        High = 2
    }
    public enum LinkFieldUsedZone
    {
        Global = 0,
        Local = 1
    }
    /// <summary>
    /// The 34 members take consecutive values from 21235 to 21268, mostly in groups of four
    /// positions per shape, each group ordered top-left, top-right, bottom-right, bottom-left or
    /// top, right, bottom, left.
    /// </summary>
    public enum MeasurementMarkType
    {
        CornerTopLeft = 21235,
        CornerTopRight = 21236,
        CornerBottomRight = 21237,
        CornerBottomLeft = 21238,
        TPieceTop = 21239,
        TPieceRight = 21240,
        TPieceBottom = 21241,
        TPieceLeft = 21242,
        Cross = 21243,
        RectangleTopLeft = 21244,
        RectangleTopRight = 21245,
        RectangleBottomRight = 21246,
        RectangleBottomLeft = 21247,
        FilledRectangleTopLeft = 21248,
        FilledRectangleTopRight = 21249,
        FilledRectangleBottomRight = 21250,
        FilledRectangleBottomLeft = 21251,
        CutOffCornerTopLeft = 21252,
        CutOffCornerTopRight = 21253,
        CutOffCornerBottomRight = 21254,
        CutOffCornerBottomLeft = 21255,
        CutOffUShapeLeft = 21256,
        CutOffUShapeRight = 21257,
        CutOffUShapeTop = 21258,
        CutOffUShapeBottom = 21259,
        UShapeLeft = 21260,
        UShapeRight = 21261,
        UShapeTop = 21262,
        UShapeBottom = 21263,
        CutOffTPieceTop = 21264,
        CutOffTPieceRight = 21265,
        CutOffTPieceBottom = 21266,
        CutOffTPieceLeft = 21267,
        CutOffCross = 21268
    }
    public enum MonthAppearance
    {
        Any = 0,
        Digit_1_2 = 1,
        Digit_2 = 2,
        Literal = 3
    }
    /// <summary>
    /// Values are powers of two from 64 to 1024, but the enum carries no [Flags], so only the
    /// single named values are members.
    /// </summary>
    public enum OcrParamCharacterSetType
    {
        Any = 64,
        NumberExtended = 128,
        Number = 256,
        Amount = 512,
        Codeline = 1024
    }
    /// <summary>
    /// Apart from Default, which is also default(T), the values are negative and not contiguous
    /// (-3, -10, -12, -13).
    /// </summary>
    public enum OcrParamFieldLayoutProcessing
    {
        Default = 0,
        FormsField = -3,
        TextFieldLines = -10,
        TextFieldSegments = -12,
        TextBlockLines = -13
    }
    public enum OcrParamReader
    {
        RecoStar = 1,
        AEGReader = 2,
        Voter = 3
    }
    public enum PageNumberFieldOccurrences
    {
        First = 1,
        Last = 2
    }
    public enum PageNumberFieldOutputFormat
    {
        Number = 21465,
        NumberAndCount = 21466
    }
    /// <summary>
    /// The numbering is consecutive from 5965 to 5970 with no member V, so VI takes 5969, directly
    /// after IV.
    /// </summary>
    public enum PatchcodeType
    {
        I = 5965,
        II = 5966,
        III = 5967,
        IV = 5968,
        VI = 5969,
        T = 5970
    }
    public enum PhraseBoundaries
    {
        Any = 21223,
        Word = 21224,
        WordBit = 21225
    }
    public enum PhraseFieldOccurrences
    {
        First = 1,
        Last = 2,
        All = 3
    }
    /// <summary>
    /// Flags enum: scopes combine bitwise, for example Line | Column = 1 | 4 = 5, and None (0)
    /// means no scope.
    /// </summary>
    [Flags]
    public enum PhraseFieldScope
    {
        None = 0,
        Line = 1,
        Paragraph = 2,
        Column = 4
    }
    /// <summary>
    /// Declaration order differs from numeric order; Enum.GetValues sorts by value and so returns
    /// DINsingle, DINdouble, US, Computer, US2hole.
    /// </summary>
    public enum PunchingType
    {
        Computer = 21663,
        DINdouble = 21661,
        DINsingle = 21660,
        US = 21662,
        US2hole = 21664
    }
    public enum RangeSeparator
    {
        Mandatory = 1,
        Optional = 2,
        None = 3
    }
    /// <summary>
    /// Closed is not its own bit but Top | Left | Right = 1 | 2 | 4 = 7, so HasFlag(Closed) holds
    /// only when all three are set; Spread (8) is a separate bit that can be added on top.
    /// </summary>
    [Flags]
    public enum RasterAppearance
    {
        None = 0,
        Top = 1,
        Left = 2,
        Right = 4,
        Closed = 7,
        Spread = 8
    }
    public enum RegisterImageDirection
    {
        Horizontal = 0,
        Vertical = 1,
        Both = 2
    }
    public enum RegularExpressionBlankInterpretation
    {
        WordDelimiter = 5347,
        Character = 5348
    }
    public enum RegularExpressionScope
    {
        Phrase = 0,
        Line = 1,
        Document = 2,
        Word = 3,
        WordBit = 4
    }
    public enum RegularExpressionValueBox
    {
        Value = 0,
        RawValue = 1
    }
    public enum RemoveBlackSpecklesMode
    {
        Pixel = 0,
        Small = 1,
        Medium = 2,
        Small1Medium1 = 3,
        Small1Medium2 = 4
    }
    public enum RemoveWhiteSpecklesMode
    {
        Pixel = 0,
        Small = 1,
        Medium = 2
    }
    /// <summary>
    /// Six consecutive values from 18600 to 18605, with Empty first and True and False next to the
    /// status values.
    /// </summary>
    public enum ResultState
    {
        Empty = 18600,
        OK = 18601,
        Reject = 18602,
        Error = 18603,
        True = 18604,
        False = 18605
    }
    public enum SafetyClass
    {
        Low = 0,
        Medium = 1,
        High = 2
    }
    /// <summary>
    /// Values are not in declaration order and 21443 to 21444 are unused; sorted by value the
    /// members are Exclude, AfterKey, KeyAndAfter, Include.
    /// </summary>
    public enum StartKeyRegion
    {
        AfterKey = 21441,
        Exclude = 21440,
        Include = 21445,
        KeyAndAfter = 21442
    }
    public enum StructureBoxBoxType
    {
        Normal = 21232,
        Isolated = 21233
    }
    /// <summary>
    /// Same numbers as RangeSeparator, but the two are distinct types, so moving a value between
    /// them needs an explicit cast.
    /// </summary>
    public enum USAddressFieldRecipient
    {
        Mandatory = 1,
        Optional = 2,
        None = 3
    }
    /// <summary>
    /// Digit_2_4 is 0, so an unset YearAppearance means Digit_2_4.
    /// </summary>
    public enum YearAppearance
    {
        Digit_2_4 = 0,
        Digit_2 = 1,
        Digit_4 = 2
    }
}
namespace DrabeTix.IdsKernel.EventHandler.IItem
{
    /// <summary>
    /// Each OnX delegate has an OnChildX twin with the same signature. The bool-returning ones
    /// (command, command update, value verify) return a one-byte bool, and the rest return void.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnChildCommand(DrabeTix.IdsKernel.IItem Item, int Id, IQueryHint Hint);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnChildCommandUpdate(DrabeTix.IdsKernel.IItem Item, ICmdUI CmdUI, IQueryHint Hint);
    public delegate void OnChildContextMenu(DrabeTix.IdsKernel.IItem Item, IMenu Menu);
    public delegate void OnChildEvent(DrabeTix.IdsKernel.IItem Item, IEvent Event);
    public delegate void OnChildInsert(DrabeTix.IdsKernel.IItem Item);
    /// <summary>
    /// The query delegates take a param and string vectors to fill; the tag-list form gets separate
    /// Display and Value vectors, which can hold shown text apart from stored values.
    /// </summary>
    public delegate void OnChildQueryFileFilter(IParam Param, IStringVector Vector, IQueryHint Hint);
    public delegate void OnChildQueryTagList(IParam Param, IStringVector Display, IStringVector Value);
    public delegate void OnChildReadonly(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnChildRemove(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnChildRename(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnChildSelect(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnChildValueChange(IParam Param);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnChildValueVerify(IParam Param);
    public delegate void OnChildVisible(DrabeTix.IdsKernel.IItem Item);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnCommand(DrabeTix.IdsKernel.IItem Item, int Id, IQueryHint Hint);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnCommandUpdate(DrabeTix.IdsKernel.IItem Item, ICmdUI CmdUI, IQueryHint Hint);
    public delegate void OnContextMenu(DrabeTix.IdsKernel.IItem Item, IMenu Menu);
    public delegate void OnEvent(DrabeTix.IdsKernel.IItem Item, IEvent Event);
    public delegate void OnInsert(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnQueryFileFilter(IParam Param, IStringVector Vector, IQueryHint Hint);
    public delegate void OnQueryTagList(IParam Param, IStringVector Display, IStringVector Value);
    public delegate void OnReadonly(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnRemove(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnRename(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnSelect(DrabeTix.IdsKernel.IItem Item);
    public delegate void OnValueChange(IParam Param);
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnValueVerify(IParam Param);
    public delegate void OnVisible(DrabeTix.IdsKernel.IItem Item);
}
