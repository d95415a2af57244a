namespace DrabeTix.IdsKernel
{
	// Interfaces that the other interface files name but that no file declares. Each derives from
	// what its implementation class or its users show; none has members of its own, since no code
	// in the build calls one.

	/// <summary>A field that groups other fields (FieldGroupImpl derives from FieldImpl).</summary>
	public interface IFieldGroup : IField {}

	/// <summary>Base of the Tcl-scripted fresco fields: amount, date, address, in-house addressee.</summary>
	public interface ITclBasicFrescoField : IBasicFrescoField {}

	/// <summary>Base of the invoice date, order number and page number fields.</summary>
	public interface IBasicInvoiceField : IReadField {}

	/// <summary>Base of recognition results and OCR details; ResultBaseImpl derives from WorkItemImpl.</summary>
	public interface IResultBase : IWorkItem {}

	/// <summary>Raw result node under a DrabeTix result (child 4854).</summary>
	public interface IRawResult : IResultBase {}

	/// <summary>Base of the image pre-sequence operator.</summary>
	public interface IImageSequenceOperator : IOperator {}

	/// <summary>Forms registration; FormsRegistrationImpl derives from OperatorImpl.</summary>
	public interface IFormsRegistration : IOperator {}

	/// <summary>OperatorSelectorImpl derives from NodeImpl.</summary>
	public interface IOperatorSelector : ISelector {}

	public interface IKeyOperatorSelector : IOperatorSelector {}

	public interface IValueOperatorSelector : IOperatorSelector {}

	public interface IBetweenKeyOperatorSelector : IOperatorSelector {}

	public interface IBetweenValueOperatorSelector : IOperatorSelector {}

	public interface IMultiValueSelector : ISelector {}

	public interface IKeySetSelector : ISelector {}

	/// <summary>A directory parameter; DirImpl derives from PathImpl.</summary>
	public interface IDir : IPath {}

	public interface IIndexFields : INode {}

	/// <summary>GlobalsImpl derives from NodeImpl.</summary>
	public interface IGlobals : INode {}

	/// <summary>GlobalsFolderImpl derives from NodeImpl.</summary>
	public interface IGlobalsFolder : INode {}

	/// <summary>DictionaryCollectorImpl derives from NodeImpl.</summary>
	public interface IDictionaryCollector : INode {}

	public interface ICollector : INode {}

	public interface IConditionTuple : INode {}

	/// <summary>TupleImpl derives from NodeImpl.</summary>
	public interface ITuple : INode {}

	/// <summary>TupleRootImpl derives from NodeImpl.</summary>
	public interface ITupleRoot : INode {}

	/// <summary>ColumnRootImpl derives from NodeImpl.</summary>
	public interface IColumnRoot : INode {}

	/// <summary>VersionDatabaseImpl derives from NodeImpl.</summary>
	public interface IVersionDatabase : INode {}

	public interface IFeatures : INode {}

	/// <summary>CarrierImpl derives from NodeImpl.</summary>
	public interface ICarrier : INode {}

	public interface IDetectFaceField : IField {}

	public interface IInvoiceNumberField : IBasicInvoiceField {}

	public interface IInvoiceVendorField : IField {}

	public interface IUSChecksCARField : IField {}

	public interface IUSChecksMICRField : IField {}

	public interface IUSInvoiceDateField : IField {}

	public interface IUSInvoiceNumberField : IField {}

	public interface IUSInvoicePONumberField : IField {}

	public interface IUSInvoiceVendorField : IField {}

	public interface IUSInvoiceItemsField : ITableField {}
}
