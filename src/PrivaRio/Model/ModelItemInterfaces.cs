/*
 * Declares the internal contract that model items implement, together with the enums and delegates
 * that describe an item's load state, visibility, persistence mode, collection key, source kind
 * and error kind. IModelItemInternal adds four groups of operations to the public item: connecting
 * and disconnecting sub-items, reading and writing attribute values against a source, reading
 * persistent-external, dynamic-reference and derived values, and ordering a source collection. The
 * delegates describe notifications for changes, before-save, progress text, identifier changes and
 * state changes.
 */
namespace AlraVia.Cafe.Model
{
	#region IModelItemInternal

	/// <summary>
	/// An implementer must also satisfy IModelItem, IModelObject, IValidatable and
	/// IPropertySetInternal, so it has to provide PersistenceObject, validation and the named
	/// property set as well.
	/// </summary>
	public interface IModelItemInternal : IModelItem, IModelObject, IValidatable, IPropertySetInternal
	{
		void ConnectSubItem(IModelItem item);
		void DisconnectSubItem(IModelItem subItem, bool reversible);
		/// <summary>
		/// The mode argument takes a ReadAttributeValueMode, either Full or Reload.
		/// </summary>
		object ReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode);
		void WriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value);
		object GetPersistentExternalAttributeValue(IModelItemAttributeInternal modelItemAttribute);
		IModelItem GetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute);
		object GetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute);
		void SetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, object value);
		void OrderSourceCollection(IModelItemCollection col);
	} // public interface IModelItemInternal
	#endregion IModelItemInternal

	#region ModelItemState
	/// <summary>
	/// ModelItemStateChangedHandler receives a pair of these values as the old and the new state;
	/// SavedAndNotLoaded is the zero default.
	/// </summary>
	public enum ModelItemState
	{
		SavedAndNotLoaded,
		SavedAndLoaded,
		NewlyCreated,
		Modified
	} // public enum ModelItemState
	#endregion ModelItemState

	#region ModelItemVisibility
	public enum ModelItemVisibility
	{
		Unknown,
		Corrupt,
		Incompatible,
		Invisible,
		Visible
	} // public enum ModelItemVisibility{...}
	#endregion ModelItemVisibility

	#region ModelItemChangedHandler

	public delegate void ModelItemChangedHandler   (IModelItem item, ChangeMode changeMode);
	#endregion ModelItemChangedHandler

	#region ModelItemBeforeSaveHandler

	public delegate void ModelItemBeforeSaveHandler(IModelItem item);
	#endregion ModelItemBeforeSaveHandler

	#region ModelItemProgressFeedbackHandler

	public delegate void ModelItemProgressFeedbackHandler(IModelItem item, string progressText, int indentLevelDiff);
		#endregion ModelItemProgressFeedbackHandler

	#region ModelItemIdentifierChangedHandler

	/// <summary>
	/// Receives the identifier the item had before the change as a plain string, alongside the
	/// item.
	/// </summary>
	public delegate void ModelItemIdentifierChangedHandler(IModelItem item, string identifierOld);
	#endregion ModelItemIdentifierChangedHandler

	#region ModelItemStateChangedHandler

	public delegate void ModelItemStateChangedHandler(IModelItem item, ModelItemState oldState, ModelItemState newState);
	#endregion ModelItemStateChangedHandler

	/// <summary>
	/// Unspecified is the zero default, so a field of this type that is never set reads as
	/// Unspecified.
	/// </summary>
	public enum ModelItemCollectionKeyMode
	{
		Unspecified,
		Identifier,
		RuntimeId
	}

	#region PersistenceMode
	/// <summary>
	/// Unspecified is the zero default; PersistentExternal, DynamicReference and Derived share
	/// their names with the per-mode accessors on IModelItemInternal.
	/// </summary>
	public enum PersistenceMode
	{
		Unspecified,
		Persistent,
		PersistentExternal,
		Transient,
		StaticReference,
		DynamicReference,
		Derived
	} // public enum PersistenceMode
	#endregion PersistenceMode

	#region ReadAttributeValueMode
	public enum ReadAttributeValueMode
	{
		Full,
		Reload
	} // public enum ReadAttributeValueMode
	#endregion ReadAttributeValueMode

	#region SourceType
	public enum SourceType
	{
		UNDEF,
		DMS,
		IDO,
		EOF,
		EDDY,
		DDO
	} // public enum SourceType
	#endregion SourceType
	#region IErrorItem
	/// <summary>
	/// The kinds of error that a model item standing in for a missing or illegal item reports.
	/// </summary>
	public enum ErrorItemErrorType
	{
		/// <summary>
		/// Unknown is the zero default, and Undefined is a separate value from it.
		/// </summary>
		Unknown,
		Undefined,
		Error,
		IllegalType,
		MissingType,
		NotExist,
		NOT_FOUND_ERROR,
		IdMissing,
		CannotCreateItem,
		Consistency,
		ErrorFoundNoAction,
		RefToNotExistingObject
	} // public enum ErrorItemErrorType

	/// <summary>
	/// A model item that stands in for an item that could not be read or created.
	/// </summary>
	public interface IErrorItem
	{
		/// <summary>
		/// The property is settable, so the error kind can be changed after the error item exists.
		/// </summary>
		ErrorItemErrorType ErrorType { get; set; }
	} // public interface IErrorItem
	#endregion IErrorItem
} //namespace AlraVia.Cafe.Model
