using System;
using System.Collections;
using System.Collections.Generic;

namespace AlraVia.Cafe.Model
{
	public enum Accessibility { Inaccessible, Initializable, Readable, Writeable }
	public enum ChangeMode { Added, Removed, Modified, NewItem, Reloaded, Save }
	public enum CopyMode { Copy, Clone, ShallowClone, Update }
	public enum ModelItemMoveDirection { Top, Up, Down, Bottom }

	[Flags]
	public enum RepairOption { None = 0 }

	/// <summary>Which sub items an enumeration of a model item visits.</summary>
	[Flags]
	public enum EnumerationMode
	{
		IncludeAll = 0x0,
		PerformRecursive = 0x1,
		PerformParentFirst = 0x2,
		IncludeByReference = 0x4,
		ExcludeByReference = 0x8,
		ExcludeNonPersistent = 0x10,
		ExcludeSavedAndNotLoaded = 0x20,
		ExcludeNoValidate = 0x40,
		ExcludeSingleSubItems = 0x80,
		IncludeChangeIconRelevant = 0x100
	}

	/// <summary>A whole model: the root of its model items.</summary>
	public interface IModel : IModelItem
	{
	}

	/// <summary>An object of the model with attributes and sub items.</summary>
	public interface IModelItem : IModelObject, IValidatable
	{
		string Identifier { get; set; }
		string DisplayIdentifier { get; set; }
		string RuntimeId { get; set; }
		string HashKey { get; set; }
		string TypeText { get; }
		IModelItem ParentItem { get; set; }
		IModelItemAttributeCollection Attributes { get; }
		ModelItemState State { get; set; }
		bool StateLocked { get; set; }
		bool Connected { get; set; }
		bool ConnectedAndPersisted { get; }
		bool ReadOnly { get; }
		bool ReadOnlyUI { get; }
		bool IsSystemType { get; }
		CopyMode CloneType { get; set; }
		ModelItemVisibility ModelItemVisibility { get; set; }
		new ValidateError LastValidateError { get; set; }
		List<string> ShallowCloneAttributeNames { get; }
		event ModelItemChangedHandler Changed;
		event ModelItemStateChangedHandler StateChanged;
		IModelItemAttribute GetAttributeBySourceName(string sourceName);
		IEnumerable GetSubItems(EnumerationMode mode);
		IModelItem Clone();
		IModelItem Clone(CopyMode copyMode);
		IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames);
		bool CompareWith(IModelItem item);
		bool CompareWith(IModelItem mItem, CopyMode copyMode);
		bool UpdateFrom(IModelItem item);
		bool UpdateFrom(IModelItem mItem, CopyMode copyMode);
		void OnChanged();
		void OnReloaded();
		void OnIdentifierChanged(string identifierOld);
		void OnProgressFeedback(IModelItem modelItem, string progressFeedbackText, int indentLevelDiff);
		bool FireStateChange(IModelItem item, ModelItemState oldState, ModelItemState newState);
		void SetStateModified();
		void ResetState(bool notify);
		void CleanUp();
	}

	/// <summary>An attribute of a model item.</summary>
	public interface IModelItemAttribute
	{
		string Name { get; }
		string SourceName { get; set; }
		string LocalizedText { get; }
		System.Type Type { get; set; }
		object Value { get; set; }
		IModelItem ParentItem { get; set; }
		bool Modified { get; set; }
		bool Loaded { get; set; }
		bool IsPersistent { get; set; }
		bool IsMandatory { get; set; }
		bool IsByReference { get; }
		bool IsMultiValue { get; }
		bool IsModelItemAttribute { get; set; }
		bool IsModelItemCollectionAttribute { get; }
		bool IsChangeIconRelevant { get; set; }
		bool ReadOnlyUI { get; }
		bool EnableValidation { get; set; }
		IModelItemAttributeValidator Validator { get; set; }
		string ValidateMessage { get; }
		bool Validate(ValidateHint validateHint);
		void Reload();
		void CleanUp();
	}

	public interface IModelItemAttributeInternal : IModelItemAttribute
	{
		bool Initialized { get; set; }
		object ValueInternal { get; set; }
	}

	public interface IModelItemAttributeValidator
	{
		ValidateError Validate(IModelItemAttribute modelItemAttribute, Object value, ValidateHint validateHint);
	}

	public interface IModelItemAttributeCollection : IEnumerable
	{
		int Count { get; }
		IModelItemAttribute this[string name] { get; }
	}

	/// <summary>A collection of model items.</summary>
	public interface IModelItemCollection : IModelItem, IEnumerable
	{
		int Count { get; }
		IModelItem this[int index] { get; }
		bool IsByReference { get; }
		bool HasDeletedItems { get; set; }
		void Add(IModelItem item);
		void Insert(IModelItem item, int index);
		void Remove(IModelItem item);
		void RemoveAll(bool notify);
		int IndexOf(IModelItem item);
		void MoveTo(IModelItem item, int index);
		IModelItem GetItemByIdentifier(string identifier, Type type);
		IModelItem GetItemByRuntimeId(string runtimeId);
		ModelItemState GetStateRecursive();
		void OnAdded(IModelItem item);
		void OnRemoved(IModelItem item);
		void RefreshState();
	}

	public interface IModelItemCollection<T> : IModelItemCollection, IEnumerable<T> where T : IModelItem
	{
		new T this[int index] { get; }
		void Add(T item);
		void Remove(T item);
	}

	public interface IModelItemCollectionInternal : IModelItemCollection
	{
		string SourceName { get; set; }
		Type Type { get; set; }
		ModelItemCollectionKeyMode KeyMode { get; }
		bool IsHidden { get; set; }
		bool SupportsIntelligentReload { get; set; }
		void Load(IModelItemAttribute attribute, ReadAttributeValueMode readAttributeValueMode);
		void EnsureLoaded(bool recursive);
	}

	public interface IAuditTrailEntry : IModelItem
	{
	}
}
