/*
 * Declares only contracts, with no implementation: interfaces for recognition fields and
 * operators, typed parameter wrappers, tree items with events, class and factory lookups, and the
 * results a run produces. Field interfaces build on IField, which itself derives from IOperator,
 * so each field carries a zone, a reference corner, relevance and confidence adjustments, whatever
 * it reads. The typed parameters (IBool, IInt, IFloat, IBox, IColor, IDate) each pair a Value
 * property with a setValue overload that takes an explicit notify-and-verify flag. Every bool
 * member carries a U1 MarshalAs attribute, so all of them cross the interop boundary as a single
 * byte.
 */
namespace DrabeTix.IdsKernel
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Collections;
    using DrabeTix.IdsKernel;

	/// <summary>
	/// Adds only read-write barcode search settings to what IField already provides, such as zone,
	/// relevance and confidence adjustment; nothing here returns a decoded value.
	/// </summary>
	public interface IBarcodeOperator : DrabeTix.IdsKernel.IField
	{
			DrabeTix.IdsKernel.BarcodeTypes ParamBarcodeTypes
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.BarcodeOrientation ParamOrientation
			{
				get;
				set;
			}
			int ParamMinimumConfidence
			{
				get;
				set;
			}
			int ParamQuality
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.BarcodeSearchOrder ParamCodeSearchOrder
			{
				get;
				set;
			}
			/// <summary>
			/// Width and height are two independent int settings; the interface pairs them with no
			/// shared validation.
			/// </summary>
			int ParamBarcodeWidth
			{
				get;
				set;
			}
			int ParamBarcodeHeight
			{
				get;
				set;
			}
			int ParamMinimumCharacters
			{
				get;
				set;
			}
			bool ParamChecksum
			{
				// U1 marshals the bool as one byte, zero for false and nonzero for true; without
				// the attribute the runtime's wider default boolean marshalling would apply, and a
				// native side that reads a single byte would no longer match.
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			int ParamSpotFilterSize
			{
				get;
				set;
			}
	}

	/// <summary>
	/// A recognition result that adds one settable string to IRecoResult, so the result type can be
	/// written as well as read.
	/// </summary>
	public interface IBarcodeResult : DrabeTix.IdsKernel.IRecoResult
	{
			string BarcodeResultType
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Derives from IReadField rather than straight from IField, so occurrence and character-limit
	/// settings sit on top of whatever IReadField adds.
	/// </summary>
	public interface IBasicFrescoField : DrabeTix.IdsKernel.IReadField
	{
			DrabeTix.IdsKernel.FrescoFieldOccurrences ParamOccurrences
			{
				get;
				set;
			}
			int ParamMaxCharacterAccepted
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Configures a value found between a start key and an end key. The start key, end key and
	/// value selectors, and the database settings, are get-only, so callers change them in place
	/// through the returned objects and never swap them out.
	/// </summary>
	public interface IBetweenKeysField : DrabeTix.IdsKernel.IField
	{
			DrabeTix.IdsKernel.StartKeyRegion ParamStartKeyRegion
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.EndKeyRegion ParamEndKeyRegion
			{
				get;
				set;
			}
			bool ParamSmallestContainingBox
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			/// <summary>
			/// One of two U1 bools on this field; like every bool in the file it marshals as a
			/// single byte.
			/// </summary>
			bool ParamEndOptional
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			int ParamValueHeightOffset
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.BetweenKeysOccurrences ParamOccurrences
			{
				get;
				set;
			}
			/// <summary>
			/// StartKey and EndKey share the selector type IBetweenKeyOperatorSelector, while Value
			/// uses the separate IBetweenValueOperatorSelector.
			/// </summary>
			DrabeTix.IdsKernel.IBetweenKeyOperatorSelector StartKey
			{
				get;
			}
			DrabeTix.IdsKernel.IBetweenKeyOperatorSelector EndKey
			{
				get;
			}
			DrabeTix.IdsKernel.IBetweenValueOperatorSelector Value
			{
				get;
			}
			/// <summary>
			/// The same IDbParams node type is also exposed by IDateField, IFirstOfField and
			/// IIbanField, so database matching is configured the same way on each of them.
			/// </summary>
			DrabeTix.IdsKernel.IDbParams DbParams
			{
				get;
			}
	}

	/// <summary>
	/// DefaultMemberAttribute names Value as the default member, which reflection
	/// (Type.GetDefaultMembers) and late-bound callers use when no member is named.
	/// </summary>
	[DefaultMemberAttribute("Value")]
	public interface IBool : DrabeTix.IdsKernel.IParam
	{
			bool Value
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			/// <summary>
			/// Unlike the Value setter, this overload makes the caller choose NotifyAndVerify
			/// explicitly; the interface does not say which choice the property setter makes.
			/// </summary>
			void setValue([ MarshalAs(UnmanagedType.U1) ] bool Value, [ MarshalAs(UnmanagedType.U1) ] bool NotifyAndVerify);
	}

	/// <summary>
	/// Entries are addressed in two ways: add, change and isEnable take an Id key, while at takes a
	/// position. translate returns a uint from a name, the same type as those Id keys; enumeration
	/// and Count come in addition to these.
	/// </summary>
	public interface IBoolVector : DrabeTix.IdsKernel.IObject, System.Collections.IEnumerable
	{
			void add(uint Id, [ MarshalAs(UnmanagedType.U1) ] bool Value);
			void change(uint Id, [ MarshalAs(UnmanagedType.U1) ] bool Value);
			uint translate(string Name);
			[ return: MarshalAs(UnmanagedType.U1) ]
			bool isEnable(uint Id);
			uint Count
			{
				get;
			}
			DrabeTix.IdsKernel.BoolPair at(uint Index);
			void clear();
			bool Empty
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
			}
	}

	/// <summary>
	/// The vector is exposed without a setter, so changing the bools goes through the IBoolVector
	/// methods on the returned object.
	/// </summary>
	public interface IBools : DrabeTix.IdsKernel.IParam
	{
			DrabeTix.IdsKernel.IBoolVector Value
			{
				get;
			}
	}

	public interface IBox : DrabeTix.IdsKernel.IParam
	{
			/// <summary>
			/// Rectangle holds int coordinates, while X, Y, Width and Height are double, so the
			/// double members can express fractional values that Value cannot.
			/// </summary>
			System.Drawing.Rectangle Value
			{
				get;
				set;
			}
			double X
			{
				get;
				set;
			}
			double Y
			{
				get;
				set;
			}
			double Width
			{
				get;
				set;
			}
			double Height
			{
				get;
				set;
			}
			/// <summary>
			/// The two overloads differ only in the trailing flag; the four-argument form leaves
			/// the notify-and-verify choice to the implementation.
			/// </summary>
			void setValue(double x, double y, double width, double height, [ MarshalAs(UnmanagedType.U1) ] bool notifyAndVerify);
			void setValue(double x, double y, double width, double height);
			/// <summary>
			/// Takes a reference width and height plus another IBox; as with setValue, one overload
			/// exposes the flag and the other hides it.
			/// </summary>
			void normalize(double width, double height, DrabeTix.IdsKernel.IBox box, [ MarshalAs(UnmanagedType.U1) ] bool notifyAndVerify);
			void normalize(double width, double height, DrabeTix.IdsKernel.IBox box);
			/// <summary>
			/// Unlike IField.ParamReferenceCorner, this reference point is settable directly on the
			/// box.
			/// </summary>
			DrabeTix.IdsKernel.BoxRefPoint RefPoint
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Settings come in min/max pairs for object width, object height and the number of choices.
	/// The interface itself enforces no ordering between a min and its max.
	/// </summary>
	public interface ICheckBoxField : DrabeTix.IdsKernel.IField
	{
			bool ParamEmptyStateForEmpty
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			DrabeTix.IdsKernel.CheckBoxObjectPreprinted ParamObjectPrePrinted
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.CheckBoxMarkMode ParamMarkMode
			{
				get;
				set;
			}
			int ParamConfidence
			{
				get;
				set;
			}
			int ParamObjectMinWidth
			{
				get;
				set;
			}
			int ParamObjectMaxWidth
			{
				get;
				set;
			}
			int ParamObjectMinHeight
			{
				get;
				set;
			}
			int ParamObjectMaxHeight
			{
				get;
				set;
			}
			int ParamMinChoices
			{
				get;
				set;
			}
			int ParamMaxChoices
			{
				get;
				set;
			}
			/// <summary>
			/// Both distance nodes are typed only as INode, so settings declared on a more specific
			/// node interface are reachable only through a cast.
			/// </summary>
			DrabeTix.IdsKernel.INode HorizontalDistance
			{
				get;
			}
			DrabeTix.IdsKernel.INode VerticalDistance
			{
				get;
			}
	}

	/// <summary>
	/// A node with two int settings, a distance and a count.
	/// </summary>
	public interface ICheckBoxFieldDistances : DrabeTix.IdsKernel.INode
	{
			int ParamDistance
			{
				get;
				set;
			}
			int ParamCount
			{
				get;
				set;
			}
	}

	/// <summary>
	/// GetLinkToDocumentType looks a link up by type name. The index fields and test documents are
	/// get-only sub-objects.
	/// </summary>
	public interface IClassBase : DrabeTix.IdsKernel.IOperator
	{
			DrabeTix.IdsKernel.IIndexFields IndexFields
			{
				get;
			}
			DrabeTix.IdsKernel.IImageWafSelector TestDocuments
			{
				get;
			}
			bool ParamSingleClickEntryData
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			DrabeTix.IdsKernel.ILinkToDocumentType GetLinkToDocumentType(string typeName);
	}

	/// <summary>
	/// BaseContext returns another IClassContext, so contexts form a chain that can be walked
	/// upward; isBaseClass answers the same kind of question for a given context.
	/// </summary>
	public interface IClassContext : DrabeTix.IdsKernel.INode
	{
			DrabeTix.IdsKernel.IClassContext BaseContext
			{
				get;
			}
			string FactoryId
			{
				get;
			}
			string ClassName
			{
				get;
			}
			uint Version
			{
				get;
			}
			uint Id
			{
				get;
			}
			/// <summary>
			/// The factory is reached from the context; IFactoryDatabase offers the same lookup
			/// directly by id or class name.
			/// </summary>
			DrabeTix.IdsKernel.IFactory Factory
			{
				get;
			}
			DrabeTix.IdsKernel.IItem Signal
			{
				get;
			}
			[ return: MarshalAs(UnmanagedType.U1) ]
			bool isBaseClass(DrabeTix.IdsKernel.IClassContext ClassContext);
	}

	/// <summary>
	/// Besides looking a class up by name, exposes a fixed Unknown class object through a get-only
	/// property.
	/// </summary>
	public interface IClasses : DrabeTix.IdsKernel.IOperator
	{
			DrabeTix.IdsKernel.IClassBase GetClassByName(string name);
			DrabeTix.IdsKernel.IClassBase Unknown
			{
				get;
			}
	}

	/// <summary>
	/// Id is read-write, but Modified is get-only, so callers can observe a change flag and cannot
	/// set it.
	/// </summary>
	public interface ICmdUI : DrabeTix.IdsKernel.IObject
	{
			bool Enable
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool Check
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool Title
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			uint Id
			{
				get;
				set;
			}
			bool Modified
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
			}
	}

	/// <summary>
	/// IColor follows the same Value plus setValue(Value, NotifyAndVerify) shape as the other typed
	/// parameters.
	/// </summary>
	public interface IColor : DrabeTix.IdsKernel.IParam
	{
			System.Drawing.Color Value
			{
				get;
				set;
			}
			void setValue(System.Drawing.Color Value, [ MarshalAs(UnmanagedType.U1) ] bool NotifyAndVerify);
	}

	public interface IColumn : DrabeTix.IdsKernel.INode
	{
			/// <summary>
			/// The horizontal position is a pair of points held in an immutable Tuple, so changing
			/// one point means assigning a whole new tuple; a separate flag below marks whether the
			/// position is active.
			/// </summary>
			System.Tuple<System.Drawing.Point, System.Drawing.Point> ParamHorizontalPosition
			{
				get;
				set;
			}
			bool ParamHorizontalPositionActive
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			/// <summary>
			/// The header phrases can be given inline as an array or by file name; both are
			/// independent settings here.
			/// </summary>
			string[] ParamHeaderPhraseList
			{
				get;
				set;
			}
			string ParamHeaderPhraseFile
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.ColumnRejectPresentation ParamRejectPresentation
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.ColumnHeaderAlignment ParamHeaderAlignment
			{
				get;
				set;
			}
			bool ParamRetryAsNumberExtended
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
	}

	public interface ICropOperator : DrabeTix.IdsKernel.IOperator
	{
			double Tolerance
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Carries the same zone members as IField, but derives only from IOperator, so a cut operator
	/// cannot be passed where an IField is expected.
	/// </summary>
	public interface ICutOperator : DrabeTix.IdsKernel.IOperator
	{
			System.Drawing.Rectangle Zone
			{
				get;
				set;
			}
			/// <summary>
			/// The reference corner has no setter; the only members here that take a BoxRefPoint
			/// are the SetZone overloads.
			/// </summary>
			DrabeTix.IdsKernel.BoxRefPoint ParamReferenceCorner
			{
				get;
			}
			DrabeTix.IdsKernel.IBox GetZone();
			void SetZone(System.Drawing.Rectangle zone, DrabeTix.IdsKernel.BoxRefPoint refpoint, [ MarshalAs(UnmanagedType.U1) ] bool bVerifyAndNotify);
			void SetZone(int x, int y, int width, int height, DrabeTix.IdsKernel.BoxRefPoint refpoint, [ MarshalAs(UnmanagedType.U1) ] bool bVerifyAndNotify);
	}

	/// <summary>
	/// The top-level operator, which hands out classes, types, globals, general image processing
	/// and field-specific image processing as get-only sub-objects.
	/// </summary>
	public interface IDrabeTixOperator : DrabeTix.IdsKernel.IOperator
	{
			DrabeTix.IdsKernel.IClasses Classes
			{
				get;
			}
			DrabeTix.IdsKernel.ITypes Types
			{
				get;
			}
			DrabeTix.IdsKernel.IGlobals Globals
			{
				get;
			}
			DrabeTix.IdsKernel.IImagePreSequenceOperator ImageProcessing
			{
				get;
			}
			/// <summary>
			/// IFSIPNode resolves an image processing operator by name through GetImageProcessing,
			/// returning the same operator type as ImageProcessing above.
			/// </summary>
			DrabeTix.IdsKernel.IFSIPNode FieldSpecificImageProcessing
			{
				get;
			}
	}

	/// <summary>
	/// Gathers a run's outputs (documents, classification, raw index result, images, attribute
	/// file); all of them are get-only except the attribute file number and name.
	/// </summary>
	public interface IDrabeTixResult : DrabeTix.IdsKernel.IRecoResult
	{
			DrabeTix.IdsKernel.INode Documents
			{
				get;
			}
			DrabeTix.IdsKernel.ITypesResult Classify
			{
				get;
			}
			DrabeTix.IdsKernel.IRawResult Index
			{
				get;
			}
			DrabeTix.IdsKernel.INode Images
			{
				get;
			}
			DrabeTix.IdsKernel.INode AttributeFile
			{
				get;
			}
			/// <summary>
			/// The attribute file is described twice, by an int number and by a string name, both
			/// settable independently.
			/// </summary>
			int ResultAttributeFileNo
			{
				get;
				set;
			}
			string ResultAttributeFileName
			{
				get;
				set;
			}
	}

	[DefaultMemberAttribute("Value")]
	public interface IDate : DrabeTix.IdsKernel.IParam
	{
			DrabeTix.IdsKernel.Date Value
			{
				get;
				set;
			}
			void setValue(DrabeTix.IdsKernel.Date Value, [ MarshalAs(UnmanagedType.U1) ] bool NotifyAndVerify);
	}

	/// <summary>
	/// Lower and upper limits, per-part appearance settings, language, separators and a string
	/// output format all sit on one field, on top of ITclBasicFrescoField.
	/// </summary>
	public interface IDateField : DrabeTix.IdsKernel.ITclBasicFrescoField
	{
			DrabeTix.IdsKernel.Date ParamLowerLimit
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.Date ParamUpperLimit
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DateAppearance ParamDateAppearance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.YearAppearance ParamYearAppearance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.MonthAppearance ParamMonthAppearance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DayAppearance ParamDayAppearance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DateFieldLanguage ParamLanguage
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DateFieldSeparatorCharacters ParamSeparatorCharacters
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DateFieldSeparatorAppearance ParamSeparatorAppearance
			{
				get;
				set;
			}
			string ParamOutputFormat
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IDbParams DbParams
			{
				get;
			}
	}

	/// <summary>
	/// Inherits every date setting and adds only the separator between the two dates of a range.
	/// </summary>
	public interface IDateRangeField : DrabeTix.IdsKernel.IDateField
	{
			DrabeTix.IdsKernel.RangeSeparator ParamRangeSeparator
			{
				get;
				set;
			}
	}

	public interface IDbFormatParams : DrabeTix.IdsKernel.INode
	{
			string ParamFormatFilter
			{
				get;
				set;
			}
			string ParamFormatArgs
			{
				get;
				set;
			}
			string ParamFormatString
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Exposes its own FormatParams; IDbParams exposes one too, and the interfaces do not say
	/// whether the two return the same node.
	/// </summary>
	public interface IDbNormParams : DrabeTix.IdsKernel.INode
	{
			string ParamSynomynFile
			{
				get;
				set;
			}
			string ParamTranslation
			{
				get;
				set;
			}
			string ParamAlphabet
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IDbFormatParams FormatParams
			{
				get;
			}
	}

	/// <summary>
	/// Column name, match rate, significance, existence and match quality are flat settings, while
	/// normalisation and formatting hang below as get-only nodes.
	/// </summary>
	public interface IDbParams : DrabeTix.IdsKernel.INode
	{
			string ParamDbColumnName
			{
				get;
				set;
			}
			double ParamMatchRate
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DbParamsSignificance ParamSignificance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DbParamsExistence ParamExistance
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DbParamMatchQuality ParamMatchQuality
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IDbNormParams NormParams
			{
				get;
			}
			DrabeTix.IdsKernel.IDbFormatParams FormatParams
			{
				get;
			}
	}

	/// <summary>
	/// An int threshold and a double relative threshold sit beside a threshold-type selector; the
	/// interface does not tie either value to a particular type.
	/// </summary>
	public interface IDetectEmptyPageField : DrabeTix.IdsKernel.IField
	{
			int ParamThreshold
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DetectEmptyPageThresholdType ParamThresholdType
			{
				get;
				set;
			}
			double ParamThresholdRel
			{
				get;
				set;
			}
	}

	public interface IDetectHandWritingField : DrabeTix.IdsKernel.IField
	{
			int ParamConfidence
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Words may be given inline as an array or through a word file name, two independent settings.
	/// </summary>
	public interface IDictionary : DrabeTix.IdsKernel.INode
	{
			string[] ParamWordList
			{
				get;
				set;
			}
			string ParamWordFile
			{
				get;
				set;
			}
	}

	public interface IEndOfTable : DrabeTix.IdsKernel.IFieldGroup
	{
			DrabeTix.IdsKernel.EndOfTableMode ParamMode
			{
				get;
				set;
			}
			int ParamSpaceWidth
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Inside this namespace the name IEnumerator resolves to this interface, not to
	/// System.Collections.IEnumerator, because the namespace's own types are looked up before those
	/// brought in by using directives.
	/// </summary>
	public interface IEnumerator : DrabeTix.IdsKernel.IObject, System.Collections.IEnumerable
	{
			void DClear();
			void Remove(DrabeTix.IdsKernel.IItem item);
			void Remove(uint luid);
			/// <summary>
			/// Insert places a given item or a new one named by class, relative to an existing
			/// position item, and returns an IItem.
			/// </summary>
			DrabeTix.IdsKernel.IItem Insert(DrabeTix.IdsKernel.IItem position, DrabeTix.IdsKernel.IItem item);
			DrabeTix.IdsKernel.IItem Insert(DrabeTix.IdsKernel.IItem position, string className);
			/// <summary>
			/// Add accepts an existing item, a numeric id or a class name, and each overload
			/// returns an IItem to the caller.
			/// </summary>
			DrabeTix.IdsKernel.IItem Add(DrabeTix.IdsKernel.IItem item);
			DrabeTix.IdsKernel.IItem Add(uint id);
			DrabeTix.IdsKernel.IItem Add(string className);
			/// <summary>
			/// Lookups go by the uint luid, which IItem exposes as Luid, by a string path, or
			/// through the name indexer.
			/// </summary>
			DrabeTix.IdsKernel.IItem At(uint luid);
			DrabeTix.IdsKernel.IItem At(string path);
			DrabeTix.IdsKernel.IItem this[string Name]
			{
				get;
			}
			uint Size
			{
				get;
			}
	}

	public interface IEvent : DrabeTix.IdsKernel.IObject
	{
			DrabeTix.IdsKernel.IQueryHint Hint
			{
				get;
			}
			void destroy();
	}

	/// <summary>
	/// Accumulates text through add and addEscaped, keeps int-keyed extra strings through setExtra
	/// and getExtra, and can write itself to a file; destroy is part of the contract.
	/// </summary>
	public interface IExportStream : DrabeTix.IdsKernel.IObject
	{
			string Get
			{
				get;
			}
			void add(string Text);
			void addEscaped(string Text);
			void setExtra(int nKey, string Extra);
			string getExtra(int nKey);
			void WriteToFile(string fileName);
			void destroy();
	}

	public interface IFSIPNode : DrabeTix.IdsKernel.INode
	{
			DrabeTix.IdsKernel.IImagePreSequenceOperator GetImageProcessing(string name);
	}

	/// <summary>
	/// Create returns only IObject, so callers cast the result to the interface they need.
	/// </summary>
	public interface IFactory : DrabeTix.IdsKernel.IObject
	{
			DrabeTix.IdsKernel.IObject Create();
	}

	/// <summary>
	/// Each lookup comes as a pair of overloads, one by int id and one by class name, for creating
	/// objects, fetching factories and fetching class contexts.
	/// </summary>
	public interface IFactoryDatabase : DrabeTix.IdsKernel.INode
	{
			DrabeTix.IdsKernel.IObject Create(int Id);
			DrabeTix.IdsKernel.IObject Create(string ClassName);
			DrabeTix.IdsKernel.IFactory GetClassFactory(int ClSID);
			DrabeTix.IdsKernel.IFactory GetClassFactory(string ClassName);
			DrabeTix.IdsKernel.IClassContext GetClassContext(int ClSID);
			DrabeTix.IdsKernel.IClassContext GetClassContext(string ClassName);
	}

	public interface IField : DrabeTix.IdsKernel.IOperator
	{
			/// <summary>
			/// Read-only here; the corner changes only through a SetZone call, which takes a
			/// BoxRefPoint together with the zone.
			/// </summary>
			DrabeTix.IdsKernel.BoxRefPoint ParamReferenceCorner
			{
				get;
			}
			DrabeTix.IdsKernel.FieldRelevance ParamRelevance
			{
				get;
				set;
			}
			string ParamSource
			{
				get;
				set;
			}
			/// <summary>
			/// Confidence adjustments are a double multiplier and an int additive term, held as
			/// separate settings.
			/// </summary>
			double ParamConfidenceMultiplier
			{
				get;
				set;
			}
			int ParamConfidenceAdditive
			{
				get;
				set;
			}
			bool ParamShareZone
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			string ParamPageFilter
			{
				get;
				set;
			}
			bool ParamSaveCharacterDetails
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool ParamSaveValueDetails
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool ParamUseCurrentImage
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			string ParamImageProcessing
			{
				get;
				set;
			}
			/// <summary>
			/// Zone exposes the area as an int Rectangle, while GetZone returns an IBox with double
			/// coordinates and its own RefPoint.
			/// </summary>
			System.Drawing.Rectangle Zone
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IBox GetZone();
			/// <summary>
			/// Both overloads set the area and the reference corner in one call; the Rectangle form
			/// and the four-int form carry the same information.
			/// </summary>
			void SetZone(System.Drawing.Rectangle zone, DrabeTix.IdsKernel.BoxRefPoint refpoint, [ MarshalAs(UnmanagedType.U1) ] bool verifyAndNotify);
			void SetZone(int x, int y, int width, int height, DrabeTix.IdsKernel.BoxRefPoint refpoint, [ MarshalAs(UnmanagedType.U1) ] bool verifyAndNotify);
			DrabeTix.IdsKernel.IImageWafSelector TestDocuments
			{
				get;
			}
	}

	/// <summary>
	/// getTempFile, removeFile and removeFiles manage files, and the module path, temp path and
	/// path separator are read-only strings.
	/// </summary>
	public interface IFileDatabase : DrabeTix.IdsKernel.INode
	{
			string getTempFile();
			void removeFile(string FileName);
			void removeFiles();
			string ModulePath
			{
				get;
			}
			string TempPath
			{
				get;
			}
			string PathSeparator
			{
				get;
			}
	}

	/// <summary>
	/// Adds only database parameters to IFieldGroup; IKeySetField extends it, and
	/// IInvoiceTotalsCustomField holds six of them.
	/// </summary>
	public interface IFirstOfField : DrabeTix.IdsKernel.IFieldGroup
	{
			DrabeTix.IdsKernel.IDbParams DbParams
			{
				get;
			}
	}

	/// <summary>
	/// Bounds are set through Max and Min and dropped with clearMin and clearMax; an allowed-value
	/// list is kept separately through add, remove and remove-all calls.
	/// </summary>
	public interface IFloat : DrabeTix.IdsKernel.IParam
	{
			double Value
			{
				get;
				set;
			}
			void setValue(double value, [ MarshalAs(UnmanagedType.U1) ] bool NotifyAndVerify);
			double Max
			{
				get;
				set;
			}
			double Min
			{
				get;
				set;
			}
			void clearMin();
			void clearMax();
			void addAllowedValue(double value);
			void removeAllowedValue(double value);
			void removeAllowedValues();
	}

	/// <summary>
	/// The country setting is typed as Language rather than as a country enum.
	/// </summary>
	public interface IFollowingPage : DrabeTix.IdsKernel.IBasicFrescoField
	{
			DrabeTix.IdsKernel.Language ParamCountry
			{
				get;
				set;
			}
	}

	public interface IFuzzyDbField : DrabeTix.IdsKernel.IFieldGroup
	{
			string ParamDbFile
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.DbLoadMode ParamDbLoad
			{
				get;
				set;
			}
			bool ParamOutputMultipleVendorRecords
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			/// <summary>
			/// Per-column flags are held as plain bool arrays; nothing in the interface ties their
			/// length to the database's columns.
			/// </summary>
			bool[] ParamDbOutputColumns
			{
				get;
				set;
			}
			bool[] ParamDbRevertReadingColumns
			{
				get;
				set;
			}
			string[] ParamExclusionVendors
			{
				get;
				set;
			}
			string ParamExclusionVendorsFile
			{
				get;
				set;
			}
			bool ParamDbRetrieval
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
	}

	/// <summary>
	/// Builds on IRegularExpressionField, adding a country prefix string and the shared database
	/// parameters.
	/// </summary>
	public interface IIbanField : DrabeTix.IdsKernel.IRegularExpressionField
	{
			string ParamCountryPrefix
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IDbParams DbParams
			{
				get;
			}
	}

	public interface IImageMaskBox : DrabeTix.IdsKernel.INode
	{
			System.Drawing.Rectangle Zone
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Zones is exposed as a Cursor, and TestDocuments uses the plain IImageSelector, unlike IField
	/// and IClassBase, which use IImageWafSelector.
	/// </summary>
	public interface IImageMaskProcessing : DrabeTix.IdsKernel.IOperator
	{
			DrabeTix.IdsKernel.ImageMaskProcessingMode ParamEraseMode
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.Cursor Zones
			{
				get;
			}
			DrabeTix.IdsKernel.IImageSelector TestDocuments
			{
				get;
			}
	}

	/// <summary>
	/// Adds color processing and forms registration sub-objects to IImageSequenceOperator.
	/// </summary>
	public interface IImagePreSequenceOperator : DrabeTix.IdsKernel.IImageSequenceOperator
	{
			DrabeTix.IdsKernel.IToolkitColor ColorProcessing
			{
				get;
			}
			DrabeTix.IdsKernel.IFormsRegistration FormsRegistration
			{
				get;
			}
	}

	/// <summary>
	/// Combines a setup image, a page number and a test directory; IImageWafSelector adds an
	/// attribute file.
	/// </summary>
	public interface IImageSelector : DrabeTix.IdsKernel.ISelector
	{
			string ParamSetupImage
			{
				get;
				set;
			}
			int ParamPageNumber
			{
				get;
				set;
			}
			string ParamTestDirectory
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Expected page size, orientation and an int tolerance form one field.
	/// </summary>
	public interface IImageSizeField : DrabeTix.IdsKernel.IField
	{
			System.Drawing.Size ParamSize
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.ImageSizeFieldPageOrientation ParamOrientation
			{
				get;
				set;
			}
			int ParamTolerance
			{
				get;
				set;
			}
	}

	public interface IImageWafSelector : DrabeTix.IdsKernel.IImageSelector
	{
			string ParamAttributeFile
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Couples a native image handle with file names; the resolutions and pixel dimensions are
	/// get-only. LoadFile, StoreFile, Clear, Destroy and CopyTo make up its lifecycle.
	/// </summary>
	public interface IImageWorkItem : DrabeTix.IdsKernel.IWorkItem
	{
			/// <summary>
			/// Held as IntPtr and settable, so the handle itself is passed across and its ownership
			/// is not expressed in the type.
			/// </summary>
			IntPtr ImgLibHandle
			{
				get;
				set;
			}
			string FileName
			{
				get;
				set;
			}
			string WafFile
			{
				get;
				set;
			}
			int XResolution
			{
				get;
			}
			int YResolution
			{
				get;
			}
			int Width
			{
				get;
			}
			int Height
			{
				get;
			}
			/// <summary>
			/// Takes the layout mode as a bare int and returns only an INode.
			/// </summary>
			DrabeTix.IdsKernel.INode GetLayoutWorkItem(int layoutMode);
			void LoadFile(string fileName);
			void StoreFile(string fileName);
			void Clear();
			void Destroy();
			void CopyTo(DrabeTix.IdsKernel.IImageWorkItem Destination);
	}

	public interface IInhouseAddresseeField : DrabeTix.IdsKernel.ITclBasicFrescoField
	{
			string ParamDbFile
			{
				get;
				set;
			}
			string ParamDepartmentSynonyms
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Same shape as IFloat with int values: bounds, clearMin and clearMax, and an allowed-value
	/// list.
	/// </summary>
	public interface IInt : DrabeTix.IdsKernel.IParam
	{
			int Value
			{
				get;
				set;
			}
			void setValue(int Value, [ MarshalAs(UnmanagedType.U1) ] bool NotifyAndVerify);
			int Max
			{
				get;
				set;
			}
			int Min
			{
				get;
				set;
			}
			void clearMin();
			void clearMax();
			void addAllowedValue(int value);
			void removeAllowedValue(int value);
			void removeAllowedValues();
	}

	/// <summary>
	/// Repeats the limits and output format of IDateField but derives from IBasicInvoiceField, so
	/// it is not an IDateField and cannot stand in for one.
	/// </summary>
	public interface IInvoiceDateField : DrabeTix.IdsKernel.IBasicInvoiceField
	{
			DrabeTix.IdsKernel.Date ParamLowerLimit
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.Date ParamUpperLimit
			{
				get;
				set;
			}
			string ParamOutputFormat
			{
				get;
				set;
			}
			/// <summary>
			/// One U1 bool picks between the two date orders named in it.
			/// </summary>
			bool ParamPrefer_MDY_to_DMY
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
	}

	public interface IInvoiceItemsCustomField : DrabeTix.IdsKernel.IInvoiceItemsField
	{
			DrabeTix.IdsKernel.IFieldGroup CountryDetection
			{
				get;
			}
	}

	/// <summary>
	/// Shares the VAT rates, input format and amount bounds with IInvoiceTotalsField, though the
	/// two interfaces are unrelated by inheritance.
	/// </summary>
	public interface IInvoiceItemsField : DrabeTix.IdsKernel.ITableField
	{
			double[] ParamVatRates
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.AmountInputFormats ParamInputFormat
			{
				get;
				set;
			}
			double ParamMinimumAmount
			{
				get;
				set;
			}
			double ParamMaximumAmount
			{
				get;
				set;
			}
	}

	/// <summary>
	/// Two regular-expression sub-fields are exposed side by side, one named strong and one named
	/// weak.
	/// </summary>
	public interface IInvoiceOrderNumberField : DrabeTix.IdsKernel.IBasicInvoiceField
	{
			DrabeTix.IdsKernel.IRegularExpressionField StrongExpression
			{
				get;
			}
			DrabeTix.IdsKernel.IRegularExpressionField WeakExpression
			{
				get;
			}
	}

	/// <summary>
	/// Splits totals into six IFirstOfField sub-fields, each with its own database parameters.
	/// </summary>
	public interface IInvoiceTotalsCustomField : DrabeTix.IdsKernel.IField
	{
			DrabeTix.IdsKernel.IFirstOfField TotalAmount
			{
				get;
			}
			DrabeTix.IdsKernel.IFirstOfField NetAmount
			{
				get;
			}
			DrabeTix.IdsKernel.IFirstOfField VatAmount
			{
				get;
			}
			DrabeTix.IdsKernel.IFirstOfField VatRate
			{
				get;
			}
			DrabeTix.IdsKernel.IFirstOfField Currency
			{
				get;
			}
			DrabeTix.IdsKernel.IFirstOfField Expenses
			{
				get;
			}
	}

	public interface IInvoiceTotalsField : DrabeTix.IdsKernel.IField
	{
			double[] ParamVatRates
			{
				get;
				set;
			}
			double[] ParamDiscountRates
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.AmountInputFormats ParamInputFormat
			{
				get;
				set;
			}
			double ParamMinimumAmount
			{
				get;
				set;
			}
			double ParamMaximumAmount
			{
				get;
				set;
			}
			/// <summary>
			/// The ancient currency and the currency use two separate enum types.
			/// </summary>
			DrabeTix.IdsKernel.AmountAncientCurrencies ParamAncientCurrency
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.AmountCurrencies ParamCurrency
			{
				get;
				set;
			}
	}

	/// <summary>
	/// The base item of the tree. It has a name, a Luid, a parent, colors, state and style flags,
	/// selection, destruction, event raising, and paired own and child events.
	/// </summary>
	public interface IItem : DrabeTix.IdsKernel.IObject
	{
			string Name
			{
				get;
				set;
			}
			/// <summary>
			/// Luid is the uint key that IEnumerator.Remove(uint) and IEnumerator.At(uint) take.
			/// </summary>
			uint Luid
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.INode Parent
			{
				get;
			}
			/// <summary>
			/// Colors are stored as uint and can also be set from separate int red, green and blue
			/// parts; how those parts pack into the uint is not visible here.
			/// </summary>
			uint Color
			{
				get;
				set;
			}
			void setColor(int Red, int Green, int Blue);
			uint BgColor
			{
				get;
				set;
			}
			void setBgColor(int Red, int Green, int Blue);
			/// <summary>
			/// State can be replaced whole, or single StateStyles bits can be turned on or off
			/// through modifyState(State, Set).
			/// </summary>
			DrabeTix.IdsKernel.IItem.StateStyles State
			{
				get;
				set;
			}
			void modifyState(DrabeTix.IdsKernel.IItem.StateStyles State, [ MarshalAs(UnmanagedType.U1) ] bool Set);
			DrabeTix.IdsKernel.ItemStyles Style
			{
				get;
				set;
			}
			void modifyStyle(DrabeTix.IdsKernel.ItemStyles Style, [ MarshalAs(UnmanagedType.U1) ] bool Set);
			bool Removable
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool Persistent
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool Renamable
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			bool Readonly
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			DrabeTix.IdsKernel.IItem.VisibleStyles Visible
			{
				get;
				set;
			}
			bool IsNode
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
			}
			void select();
			void deselect();
			bool IsSelected
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
			}
			void destroy();
			/// <summary>
			/// One overload passes explicit PropagateStyles and the other leaves the propagation
			/// choice to the implementation.
			/// </summary>
			void raiseEvent(DrabeTix.IdsKernel.IEvent Event, DrabeTix.IdsKernel.IItem.PropagateStyles propagateStyles);
			void raiseEvent(DrabeTix.IdsKernel.IEvent Event);
			void raiseCommand(int Id, DrabeTix.IdsKernel.IQueryHint Hint);
			/// <summary>
			/// Each event has a Child twin, for example OnRename and OnChildRename, giving 14 pairs
			/// in all.
			/// </summary>
			event DrabeTix.IdsKernel.EventHandler.IItem.OnEvent OnEvent;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnRename OnRename;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnRemove OnRemove;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnInsert OnInsert;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnSelect OnSelect;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnReadonly OnReadonly;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnVisible OnVisible;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnValueChange OnValueChange;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnValueVerify OnValueVerify;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnCommand OnCommand;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnCommandUpdate OnCommandUpdate;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnContextMenu OnContextMenu;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnQueryFileFilter OnQueryFileFilter;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnQueryTagList OnQueryTagList;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildEvent OnChildEvent;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildRename OnChildRename;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildRemove OnChildRemove;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildInsert OnChildInsert;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildSelect OnChildSelect;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildReadonly OnChildReadonly;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildVisible OnChildVisible;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueChange OnChildValueChange;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildValueVerify OnChildValueVerify;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommand OnChildCommand;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildCommandUpdate OnChildCommandUpdate;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildContextMenu OnChildContextMenu;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildQueryFileFilter OnChildQueryFileFilter;
			event DrabeTix.IdsKernel.EventHandler.IItem.OnChildQueryTagList OnChildQueryTagList;

		/// <summary>
		/// Single bits run from 1 to 256, and the later members are unions of them. The enum lacks
		/// [Flags], so ToString on an unnamed combination such as self|parent, which is 5, prints
		/// 5.
		/// </summary>
		public enum PropagateStyles : int
		{
				self = 1,
				selfslots = 2,
				parent = 4,
				parentslots = 8,
				selfclasscontext = 16,
				selfclasscontexthierarchy = 32,
				parentclasscontext = 64,
				parentclasscontexthierarchy = 128,
				regardlesslocking = 256,
				/// <summary>
				/// selfall 51 = 1+2+16+32, parentall 204 = 4+8+64+128, slotsall 10 = 2+8,
				/// classcontextall 240 = 16+32+64+128.
				/// </summary>
				selfall = 51,
				parentall = 204,
				slotsall = 10,
				classcontextall = 240,
				/// <summary>
				/// noclasscontext 15 = 1+2+4+8; noclasscontexthierarchy 95 is everything up to 128
				/// except 32 and 128; noslots 245 = 255-10.
				/// </summary>
				noclasscontext = 15,
				noclasscontexthierarchy = 95,
				noslots = 245,
				/// <summary>
				/// all is 255, the first eight bits, so it leaves out regardlesslocking (256),
				/// which must be OR-ed in separately.
				/// </summary>
				all = 255,
		}
		/// <summary>
		/// none is 0 and each other member is its own bit, so states combine by OR; a test with
		/// &amp; against none is always zero.
		/// </summary>
		public enum StateStyles : int
		{
				none = 0,
				editable = 1,
				renamable = 2,
				removable = 4,
				persistent = 8,
				bydestroy = 16,
		}
		/// <summary>
		/// all is 896 = 128+256+512, covering prj, view and prop but not hidden (64).
		/// </summary>
		public enum VisibleStyles : int
		{
				hidden = 64,
				prj = 128,
				view = 256,
				prop = 512,
				all = 896,
		}
	}

	/// <summary>
	/// SubField is get-only, so replacing it goes through ReplaceSubField. The match count and the
	/// two result strings are plain settings.
	/// </summary>
	public interface IItemCountField : DrabeTix.IdsKernel.IFieldGroup
	{
			int ParamMatchCount
			{
				get;
				set;
			}
			string ParamResultForOK
			{
				get;
				set;
			}
			string ParamResultForEmpty
			{
				get;
				set;
			}
			DrabeTix.IdsKernel.IField SubField
			{
				get;
			}
			void ReplaceSubField(DrabeTix.IdsKernel.IField subField);
	}

	/// <summary>
	/// Adds scale-factor bounds, a reference-mark flag and a template image box to IFirstOfField.
	/// </summary>
	public interface IKeySetField : DrabeTix.IdsKernel.IFirstOfField
	{
			double ParamMinScaleFactor
			{
				get;
				set;
			}
			double ParamMaxScaleFactor
			{
				get;
				set;
			}
			bool ParamSetReferenceMarkPosition
			{
				[ return: MarshalAs(UnmanagedType.U1) ]
				get;
				[ param: MarshalAs(UnmanagedType.U1) ]
				set;
			}
			/// <summary>
			/// The template box is an int Rectangle, with no reference corner of its own.
			/// </summary>
			System.Drawing.Rectangle ParamTemplateImageBox
			{
				get;
				set;
			}
	}

}
