using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Designer;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Base class implementation for model items (see <see cref="IModelItem"/> interface)
	/// </summary>
    public abstract class AbstractModelItem : IModelItemInternal, IModelItem, IModelObject, IValidatable, IPropertySetInternal, IValidatableInternal, IComparable
    {
        public const bool UseAdcLibLayerReplacement = false;

        /// <summary>
        /// The default level of consistency check
        /// </summary>
        protected static CheckLevel ConsistencyCheckLevel = GetConsistencyCheckLevelConfiguration();

        /// <summary>
        /// Level of consistency check
        /// </summary>
        public enum CheckLevel
        {
            /// <summary>
            /// Log any violation as an error
            /// </summary>
            Strong,
            /// <summary>
            /// Log any violation as a warning
            /// </summary>
            Weak,
            /// <summary>
            /// Ignore
            /// </summary>
            None
        }


        /// <summary>
        /// Determines the consistency check level. Defaults to CheckLevel.Strong.
        /// </summary>
        /// <returns>The consistency check level</returns>
        private static CheckLevel GetConsistencyCheckLevelConfiguration()
        {
            CheckLevel defaultCheckLevel = CheckLevel.Strong;

            // The configuration string is a fixed value here, so the parse always succeeds and the
            // level is always Strong. The null check and the ArgumentException catch keep the
            // Strong default if the string is ever unreadable.
            string configString = CheckLevel.Strong.ToString();
            object checkLevelObject = null;

            try
            {
                if (configString != null)
                {
                    checkLevelObject = Enum.Parse(typeof(CheckLevel), configString, true);
                }
            }
            catch (ArgumentException)
            {
            }
            if (checkLevelObject != null)
            {
                defaultCheckLevel = (CheckLevel)checkLevelObject;
            }
            return defaultCheckLevel;
        }

        # region Constructors

        protected AbstractModelItem()
        {
            Init(null, true, ModelItemState.NewlyCreated);
        }

        protected AbstractModelItem(bool callInitAttributeTable)
        {
            Init(null, callInitAttributeTable, ModelItemState.NewlyCreated);
        }

        protected AbstractModelItem(object sourceObject)
        {
            Init(sourceObject, true, ModelItemState.NewlyCreated);
        }

        protected AbstractModelItem(object sourceObject, bool callInitAttributeTable)
        {
            Init(sourceObject, callInitAttributeTable, ModelItemState.NewlyCreated);
        }

        protected AbstractModelItem(object sourceObject, bool callInitAttributeTable,
                                    ModelItemState state)
        {
            Init(sourceObject, callInitAttributeTable, state);
        }
        
        /// <summary>
        /// The finalizer decrements the static count. It runs on the finalizer thread at a time the
        /// garbage collector chooses, so InstanceCount is only approximate.
        /// </summary>
        ~AbstractModelItem()
        {
            InstanceCount--;
        }

        private void Init(object sourceObject, bool callInitAttributeTable, ModelItemState state)
        {
            InstanceCount++;

            // The SourceObject setter already moves a NewlyCreated item to SavedAndLoaded when the
            // value is non-null. The branch below sets that state explicitly as well.
            this.SourceObject = sourceObject;
            this.parentItem = null;
            this.RuntimeId = CreateRuntimeId();
            // An item given a source object is treated as already stored and loaded. The state
            // argument is used only when there is no source object.
            if (sourceObject == null)
                this.state = state;
            else
            {
                this.state = ModelItemState.SavedAndLoaded;
                this.Connected = true;
            }

            if (callInitAttributeTable)
                InitAttributeTable();
        }

        protected void InitAttributeTable()
        {
            // The state is locked while the table is built, so populating attributes cannot mark
            // the item as Modified. The previous lock value is restored afterwards rather than
            // cleared, so nested locked sections stay intact.
            bool oldState = StateLocked;
            StateLocked = true;
            attributes = new AttributeCollection(this);
            Type typeThis = GetType();
            // Attribute definitions are built once per concrete type and cached in the static
            // attributeTables. OnInitAttributes runs only on the first instance of a type. Every
            // later instance gets clones of the cached definitions.
            AttributeCollection attributeCollectionBase = attributeTables[typeThis] as AttributeCollection;
            if (attributeCollectionBase == null)
            {
                attributeCollectionBase = new AttributeCollection(null);
                OnInitAttributes(attributeCollectionBase); // Polymorphic call.
                attributeTables.Add(typeThis, attributeCollectionBase);
            }
            foreach (AbstractAttribute attribute in attributeCollectionBase)
            {
                // Each instance gets its own clone of every cached attribute. Without the clone,
                // all instances of a type would share the same attribute objects and their values.
                AbstractAttribute attributeClone = attribute.Clone() as AbstractAttribute;
                // A new item's collection attributes start as NewlyCreated. This keeps a
                // collection cloned from the template from carrying some other state into a fresh
                // item.
                if (State == ModelItemState.NewlyCreated && attributeClone.IsModelItemCollectionAttribute)
                {
                    ModelItemCollectionValue v = attributeClone as ModelItemCollectionValue;
                    v.col.State = ModelItemState.NewlyCreated;
                }

                attributes.Add(attributeClone);
            }

            StateLocked = oldState;
        }

        protected virtual void OnInitAttributes(AttributeCollection attributeCollection)
        {
            TypeCount++;
        }
        #endregion

        #region AbstractModelItem Data Members
        public static int InstanceCount = 0;

        public static int TypeCount = 0;
        private static long modelItemCount = 0;

        /// <summary>
        /// Every instance takes an id here from the field initializer. Init then takes another, so
        /// each construction uses up two counter values. For example, the first item created gets
        /// "1", not "0".
        /// </summary>
        private string runtimeId = CreateRuntimeId();
        private DateTime changeCounter;
        private static Hashtable attributeTables = new Hashtable();
        private static Dictionary<Type, Dictionary<string, IModelItemAttributeValidator>> attributeValidatorTables = new Dictionary<Type, Dictionary<string, IModelItemAttributeValidator>>();
        private ValidateError lastValidateError = null;
        private ValidateError lastValidateAttributeError = null;
        private ValidateMode validatedByMode = ValidateMode.Unknown;
        private bool clearingValidated = false;
        private object sourceObject;
        private object disconnectedSourceObject;
        private object originalSourceObject;
        List<string> shallowCloneAttributeNames = null;

        private CopyMode cloneType = CopyMode.Copy;
        private bool connected = false;
        /// <summary>
        /// The model item state (newly created, modified, saved, saved and loaded, deleted, persistence class changed).
        /// </summary>
        protected ModelItemState state = ModelItemState.NewlyCreated;
        private bool stateLocked = false;

        ///<summary>List containing the attributes of the model item. Each model item type (e.g. ObjectModel, UmlClass) has a distinct set of attributes.</summary>
        protected AttributeCollection attributes = null;
        private IModelItemType itemType = null;
        private ModelItemVisibility modelItemVisiblity = ModelItemVisibility.Visible;

        /// <summary>
        /// Parent of the model item in the object tree.
        /// </summary>
        protected IModelItem parentItem = null;
        protected ModelItemChangedHandler referencedModelItemChangedHandler = null;
        private IModelItem referencedModelItemChangedHandlerModelItem = null;
        #endregion

        #region AbstractModelItem Internal Interface
        private static IDictionary<Type, IModelItemType> itemTypes = new Dictionary<Type, IModelItemType>();
        #endregion

        #region IModelItem Members
        /// <summary>
        /// Runtime id for the model item needed for undo/redo and clone/copy/update handling
        /// </summary>
        public virtual string RuntimeId
        {
            get
            {
                return runtimeId;
            }
            set
            {
                runtimeId = value;
            }
        }

        /// <summary>
        /// Ids are the decimal form of a static counter that only grows. The counter is not
        /// synchronised, so ids are unique only while items are created on one thread.
        /// </summary>
        private static string CreateRuntimeId()
        {
            string runtimeId = AbstractModelItem.modelItemCount.ToString();
            AbstractModelItem.modelItemCount++;

            return runtimeId;
        }

        /// <summary>
        /// Increase change counter
        /// </summary>
        public virtual void IncreaseChangeCounter()
        {
            changeCounter = System.DateTime.Now;
        }

        /// <summary>
        /// Reset change counter
        /// </summary>
        public virtual void ResetChangeCounter()
        {
            changeCounter = new DateTime();
        }

        /// <summary>
        /// Update change counter depending on model item and the update mode.
        /// In case of a copy we set the change counter to the current time.
        /// In case of an update we copy the change counter from the reference model item.
        /// </summary>
        /// <param name="mItem">Reference model item
        /// In case of a copy this model item can be null.
        /// In case of an update this model item should provide the change time.</param>
        /// <param name="copyMode">Mode of the update/copy process</param>
        public virtual void UpdateChangeCounter(IModelItem mItem, CopyMode copyMode)
        {
            AbstractModelItem modelItem = mItem as AbstractModelItem;
            if (copyMode == CopyMode.Copy)
                changeCounter = System.DateTime.Now;
            else
                changeCounter = modelItem.ChangeCounter;
        }

        private DateTime ChangeCounter
        {
            get { return changeCounter; }
        }

        /// <summary>
        /// Persistence object of the model item
        /// </summary>
        public object PersistenceObject { get; set; }

        /// <summary>
        /// Source object of the model item
        /// </summary>
        public virtual object SourceObject
        {
            get
            {
                return sourceObject;
            }
            set
            {
                // Assigning a non-null source clears the remembered original and disconnected
                // sources. This keeps the rule enforced by OriginalSourceObject's assert: the two
                // are never both set.
                sourceObject = value;
                if (sourceObject != null)
                {
                    OriginalSourceObject = null;
                    DisconnectedSourceObject = null;
                }

                if (state == ModelItemState.NewlyCreated && sourceObject != null)
                    state = ModelItemState.SavedAndLoaded;
            }
        }

        /// <summary>
        /// Object of object model if model item object is disconnected.
        /// It is used by the undo/redo mechanism as an optimization so that we do not have to check the type of the object
        /// as well as being able to re-connect faster to the object model.
        /// </summary>
        public object DisconnectedSourceObject
        {
            get
            {
                return disconnectedSourceObject;
            }
            set
            {
                disconnectedSourceObject = value;
            }
        }

        /// <summary>
        /// Remembers the SourceObject of the model item when it was connected for the last time.
        /// Or remembers the SourceObject when a CloneType.Clone was created.
        /// Is used when the object model is reloaded and the model item still has no SourceObject.
        /// </summary>
        public object OriginalSourceObject
        {
            get
            {
                return originalSourceObject;
            }
            set
            {
                // An original source may be stored only while there is no live source object.
                // Clearing it with null is always allowed.
                Trace.Assert(value == null || SourceObject == null);
                originalSourceObject = value;
            }
        }

        /// <summary>
        /// Identifier for the model item. Used for lookup, toString() functions and debugging.
        /// </summary>
        public virtual string Identifier
        {
            get
            {
                return GetAttributeValue("Identifier") as string;
            }
            set
            {
                SetAttributeValue("Identifier", value);
            }
        }

        /// <summary>
        /// Hash key for the model item possibly representing a unique / non-empty identifier.
        /// </summary>
        public virtual string HashKey
        {
            get
            {
                return Identifier;
            }
            set
            {
                Identifier = value;
            }
        }

        /// <summary>
        /// Identifier beeing used for displaying the model item in the user interface (tree view etc.).
        /// </summary>
        public virtual string DisplayIdentifier
        {
            get
            {
                return GetAttributeValue("Identifier") as string;
            }
            set
            {
                SetAttributeValue("Identifier", value);
            }
        }

        /// <summary>
        /// Is the model item connected to the object model?
        /// </summary>
        public virtual bool Connected
        {
            get
            {
                // Connected is derived only from SourceObject. The connected field written by the
                // setter, Connect and Disconnect is never read here.
                return (SourceObject != null);
            }
            set
            {
                connected = value;
            }
        }

        /// <summary>
        /// Is the model item connected to the object model before we disconnected it?
        /// </summary>
        public virtual bool OriginalConnected
        {
            get
            {
                return (OriginalSourceObject != null);
            }
        }

        /// <summary>
        /// Is the model item connected to the object model before we disconnected it and this item displayed in the navigation tree?
        /// </summary>
        public virtual bool ConnectedAndPersisted 
        {
            get 
            {
                // The conditional operator binds more loosely than &&. The expression therefore
                // reads as ((Connected || OriginalConnected) && ParentItem != null) ?
                // ParentItem.ConnectedAndPersisted : false. A root item always yields false.
                return 
                    (Connected || OriginalConnected) && 
                    ParentItem != null ? ParentItem.ConnectedAndPersisted : false;
            }
        }


        /// <summary>
        /// May this model item modify it's state?
        /// </summary>
        public virtual bool StateLocked
        {
            get
            {
                return stateLocked;
            }
            set
            {
                stateLocked = value;
            }
        }

        /// <summary>
        /// Control whether a model item is visible in the Navigation Tree 
        /// and/or in the Model Browser.
        /// </summary>
        /// <remarks>
        /// This value is used by <see cref="ModelItemCollection"/> to control
        /// the <see cref="ModelItemCollection.Count"/> and <see cref="ModelItemCollection.Count"/>
        /// when the collection shows a filtered or a non-filtered view (depends
        /// on the sender).
        /// </remarks>
        public ModelItemVisibility ModelItemVisibility
        {
            set { modelItemVisiblity = value; }
            get { return modelItemVisiblity; }
        }

        /// <summary>
        /// Parent of the current model item in the object tree or null.
        /// </summary>
        public virtual IModelItem ParentItem
        {
            get
            {
                return parentItem;
            }
            set
            {
                parentItem = value;
            }
        }

        /// <summary>
        /// Creation mode of model item (copy, clone or shallow clone)
        /// </summary>
        public virtual CopyMode CloneType
        {
            get
            {
                return cloneType;
            }
            set
            {
                cloneType = value;
                if (cloneType == CopyMode.ShallowClone && shallowCloneAttributeNames == null)
                    shallowCloneAttributeNames = new List<string>();
            }
        }

        /// <summary>
        /// List of attribute names which have to be cloned in Copy Mode ShallowClone
        /// </summary>
        public virtual List<string> ShallowCloneAttributeNames
        {
            get
            {
                return shallowCloneAttributeNames;
            }
        }

        /// <summary>
        /// Source type of model item. Can be RADM, Versant or a custom data source
        /// </summary>
        public virtual SourceType SourceType
        {
            get
            {
                return SourceType.UNDEF;
            }
        }

        /// <summary>
        /// Collection of model item attributes 
        /// </summary>
        public IModelItemAttributeCollection Attributes
        {
            get
            {
                return attributes;
            }
        }

        /// <summary>
        /// Returns interface to item type for the model item. E.g. returns interface to Object Model Item Type for object model etc.
        /// </summary>
        public IModelItemType ItemType
        {
            get 
            {
                if (itemType == null)
                    itemType = GetItemType(GetType());
                return itemType;
            }
            set
            {
                // A different value here replaces the item type for every instance of this
                // concrete type, through the static itemTypes table.
                if (itemType != value)
                {
                    itemTypes[GetType()] = value;
                }
                itemType = value;
            }
        }

        public static IModelItemType GetItemType(Type type)
        {
            IModelItemType itemType = null;
            itemTypes.TryGetValue(type, out itemType);
            // Types never registered get a GenericModelItemType on first lookup. That fallback is
            // then cached, so later lookups for the type return the same object.
            if (itemType == null)
            {
                // UML/ATL model items are not registered in itemTypes when the first model item of this type was
                // created.
                itemType = new GenericModelItemType();
                itemTypes[type] = itemType;
            }
            return itemType;
        }

        /// <summary>
        /// Returns a collection of items which current model item has references to.
        /// </summary>
        /// <param name="ignoreProjectDependencies">Do not include project references for this item
        /// if type is ATL script, package or schema. This defines a dependence of the script from the
        /// project configuration. In other contexts we have to include project references even for
        /// this item (set <c>ignoreProjectDependencies</c> to false); e.g. when cloning/updating an item
        /// from the project, since we then have to rebuild the whole item subtree.
        /// </param>
        /// <returns>Collection of referenced items</returns>
        public virtual IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
        {
            // Default implementation. Can be overwritten e.g. if projects have referenced script files.
            return new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.RuntimeId, true);
        }

        /// <summary>
        /// Returns the item with the specified identifier and type from the items' parent model.
        /// </summary>
        /// <param name="identifier">The identifier of the item to return.</param>
        /// <param name="type">The <see cref="Type"/> of the item to return.</param>
        /// <returns>The item found or null</returns>
        public virtual IModelItem GetItemByUniqueIdentifier(string identifier, Type type)
        {
            return null;
        }

        /// <summary>
        /// Type name of item (e.g. workspace, script, schema etc.). This value is displayed in the tree view next to the <see cref="Identifier"/> value.
        /// </summary>
        public virtual string TypeText
        {
            get
            {
                return GetType().ToString();
            }
        }


        /// <summary>
        /// Read only flag, which covers the model item itself and its parents.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                if (ParentItem == null)
                    return false;
                return ParentItem.ReadOnly;
            }
        }

        /// <summary>
        /// Read only flag, which covers the UI only (no attribute manipulation). For
        /// example, ATL scripts may be modified in Cafe console, but their UI cannot
        /// be modified.
        /// </summary>
        public virtual bool ReadOnlyUI
        {
            get
            {
                if (ParentItem == null)
                    return false;
                return ParentItem.ReadOnlyUI;
            }
        }

        /// <summary>
        /// Deletable flag refering to the item itself and its parents.
        /// </summary>
        public virtual bool Deletable
        {
            get
            {
                if (ParentItem == null)
                    return true;
                return !ParentItem.ReadOnly;
            }
        }

        /// <summary>
        /// Indicates the error type of the last validation.
        /// </summary>
        public ValidateErrorType ValidateErrorType
        {
            get
            {
                if (LastValidateError == null)
                    return ValidateErrorType.None;
                return LastValidateError.ValidateErrorType;
            }
        }

        /// <summary>
        /// Makes sure that the attribute values of the model item and optionally its sub items are loaded.
        /// </summary>
        /// <param name="recursive">Load the sub items as well</param>
        public virtual void EnsureLoaded(bool recursive)
        {
            if (recursive)
            {
                foreach (IModelItemAttribute attribute in attributes)
                {
                    if (!attribute.IsByReference)
                    {
                        if (attribute.IsModelItemCollectionAttribute && attribute.Value is IModelItemCollectionInternal)
                        {
                            (attribute.Value as IModelItemCollectionInternal).EnsureLoaded(recursive);
                        }
                        else if (attribute.IsModelItemAttribute && attribute.Value != null)
                        {
                            (attribute.Value as AbstractModelItem).EnsureLoaded(recursive);
                        }
                        else
                        {
                            // Reading the value loads it.
                            object value = attribute.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The most severe of the last integrity and attribute validation errors.
        /// </summary>
        public virtual ValidateError LastValidateError
        {
            get
            {
                ValidateError result = null;
                // Integrity and attribute errors are kept apart. The getter returns the more
                // severe of the two. It picks the attribute error only when
                // CompareValidateErrorTypes returns 1.
                if (lastValidateAttributeError == null)
                    result = lastValidateError;
                else if (lastValidateError == null)
                    result = lastValidateAttributeError;
                else
                    result = (ValidateError.CompareValidateErrorTypes(lastValidateError.ValidateErrorType,
                                                                      lastValidateAttributeError.ValidateErrorType) == 1) ?
                             lastValidateAttributeError :
                             lastValidateError;
                return result;
            }
            set
            {
                // Setting null clears both slots. A non-null error goes only to the slot that
                // matches its ValidateMode.
                if (value == null)
                {
                    lastValidateError = null;
                    lastValidateAttributeError = null;
                }
                else if (value.ValidateMode == ValidateMode.Attributes)
                {
                    lastValidateAttributeError = value;
                }
                else
                {
                    lastValidateError = value;
                }
            }
        }

        /// <summary>
        /// Recursively returns all sub items.  
        /// </summary>
        /// <param name="mode">Defines which items to filter/include</param>
        /// <returns>Capsuled enumeration of sub items</returns>
        public virtual IEnumerable GetSubItems(EnumerationMode mode)
        {
            if (Attributes != null)
            {
                bool includeChangeIconRelevant = (0 != (mode & Model.EnumerationMode.IncludeChangeIconRelevant));
                bool includeByReference = (0 != (mode & Model.EnumerationMode.IncludeByReference));
                bool excludeNonPersistent = (0 != (mode & Model.EnumerationMode.ExcludeNonPersistent));
                bool excludeNoValidate = (0 != (mode & Model.EnumerationMode.ExcludeNoValidate));
                bool excludeNonLoaded = (0 != (mode & Model.EnumerationMode.ExcludeSavedAndNotLoaded));
                bool excludeByReference = (0 != (mode & Model.EnumerationMode.ExcludeByReference));
                bool excludeCollections = (0 != (mode & Model.EnumerationMode.ExcludeSingleSubItems));
                bool includeAll = (0 != (mode & Model.EnumerationMode.IncludeAll));
                bool returnContainers = (0 != (mode & Model.EnumerationMode.PerformParentFirst));
                bool performRecursive = (0 != (mode & Model.EnumerationMode.PerformRecursive));

                foreach (IModelItemAttribute attribute in Attributes)
                {
                    if (!attribute.IsPersistent && excludeNonPersistent)
                        continue;
                    if (!attribute.EnableValidation && excludeNoValidate)
                        continue;
                    // Only attributes that pass an inclusion flag are visited. A flag can be
                    // change-icon-relevant, by-reference, or IncludeAll. Without one of these,
                    // nothing is returned.
                    if (!(attribute.IsChangeIconRelevant && includeChangeIconRelevant) &&
                        !(attribute.IsByReference && includeByReference) &&
                        !includeAll)
                        continue;
                    if (attribute.IsModelItemAttribute)
                    {
                        // With ExcludeSavedAndNotLoaded, attributes that are not yet loaded are
                        // skipped before their Value is read. Reading Value would trigger a load.
                        bool isModelItemAttributeNotLoaded = !attribute.Loaded && excludeNonLoaded;
                        // This is to avoid unnecessary DB reads if
                        // a mandatory attribute has become empty
                        // and performs validation.
                        if (isModelItemAttributeNotLoaded)
                            continue;

                        object attributeValue = attribute.Value;
                        if (attributeValue is IModelItemCollection)
                        {
                            IModelItemCollection attributeValueCollection = (attributeValue as IModelItemCollection);

                            // PerformParentFirst yields a container before its descendants;
                            // otherwise the container follows them. ExcludeSingleSubItems
                            // suppresses collections themselves, but their members are still
                            // yielded.
                            if (returnContainers && !excludeCollections)
                            {
                                yield return attributeValueCollection;
                            }

                            if (performRecursive && !(attribute.IsByReference && excludeByReference))
                            {
                                foreach (IModelItem item in attributeValueCollection.GetSubItems(mode))
                                {
                                    yield return item;
                                }
                            }

                            if (!returnContainers && !excludeCollections)
                            {
                                yield return attributeValueCollection;
                            }
                        }
                        else if (attributeValue is AbstractModelItem && !(attribute.IsByReference && excludeByReference))
                        {
                            AbstractModelItem attributeValueItem = (attributeValue as AbstractModelItem);

                            if (returnContainers)
                            {
                                yield return attributeValueItem;
                            }

                            if (performRecursive)
                            {
                                foreach (IModelItem item in attributeValueItem.GetSubItems(mode))
                                {
                                    yield return item;
                                }
                            }

                            if (!returnContainers)
                            {
                                yield return attributeValueItem;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the model item. This function validates the model item, i.e. calls
        /// <see cref="OnValidate" />. <see cref="OnValidate" /> is only be called once per
        /// model item due to the <see cref="ValidateMode" />.
        /// In case <paramref name="refresh"/> the last validation error is cleared at the
        /// beginning. The <see cref="ValidateMode" /> is also reset to
        /// <see cref="ValidateMode.Unknown" />.
        /// </summary>
        /// <param name="validateMode">Validate integrity and/or attributes</param>
        /// <param name="refresh">Force revalidation? Else first error message will be returned.</param>
        /// <returns>Validation error.</returns>
        public ValidateError Validate(ValidateMode validateMode, bool refresh)
        {
            // Without refresh, an item already validated for every requested mode returns its
            // stored error without running OnValidate again.
            ValidateError retError = LastValidateError;

            if (refresh)
            {
                // Reset the last validation errors of the modes validated so far.
                if ((validatedByMode & ValidateMode.Attributes) != 0)
                {
                    lastValidateAttributeError = null;
                }

                if (((validatedByMode & ValidateMode.Integrity) != 0) || 
                    ((validatedByMode & ValidateMode.SubModelItems) != 0))
                        lastValidateError = null;

                // The setter with null clears both error slots, whichever modes were validated
                // before.
                LastValidateError = null;
                validatedByMode = ValidateMode.Unknown;
            }

            // OnValidate receives the modes already done, so it can skip them. The requested modes
            // are marked as validated before OnValidate runs. This stops re-entry through cyclic
            // sub item references.
            ValidateMode validateModeDone = GetIsValidated(validateMode);

            if (validateModeDone != validateMode)
            {

                SetIsValidated(validateMode, true);

                retError = OnValidate(validateModeDone, validateMode);
                
                // A null result from OnValidate does not clear an earlier error. The stored
                // LastValidateError is returned instead.
                if (retError == null) 
                {
                    retError = LastValidateError;
                }
                else
                {
                    LastValidateError = retError;
                }
                
            } 

            return retError;
        }

        /// <summary>
        /// Intended to be overriden by derived classes as a means for self-checking/consistency checking.
        /// </summary>
        /// <param name="validateModeDone">Kind of validation which has been done already</param>
        /// <param name="validateModeToDo">Kind of validation to be performed</param>
        /// <returns>Internal error if one occurred, null for success.</returns>
        protected virtual ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError retError = null;

            if (validateModeToDo == ValidateMode.Integrity)
            {
                retError = null;
            }
            else
            {
                bool ret = true;
                ValidateError error = null;

                try
                {
                    string errorText = String.Empty;
                    // Validate attributes
                    ValidateError tempError = null;
                    ValidateError iterationError = null;
                    // Attribute validation runs only at CheckLevel.Strong. It stops at the first
                    // attribute whose error has a non-empty description.
                    if (((validateModeToDo & ValidateMode.Attributes) != 0) && (ConsistencyCheckLevel == CheckLevel.Strong))
                    {
                        foreach (IModelItemAttribute attribute in attributes)
                        {
                            // tempError is not reset between attributes. A disabled attribute that
                            // follows one with an error keeps seeing the earlier error.
                            if (attribute.EnableValidation)
                                tempError = ValidateAttribute(attribute.Name, attribute.Value, false,
                                                              new ValidateHint(this.parentItem));
                            if (tempError != null)
                            {
                                tempError.ValidateMode = ValidateMode.Attributes;
                                errorText = tempError.Description;
                            }
                            if (errorText != String.Empty)
                            {
                                ret = false;
                                break;
                            }
                        }
                    }

                    // Sub items are checked only when attribute validation produced no error.
                    // Owned sub items get the full requested mode. By-reference sub items are
                    // checked for integrity only.
                    if (tempError == null && ((validateModeToDo & ValidateMode.SubModelItems) != 0))
                    {
                        iterationError = null;
                        IEnumerable currentSubItems;
                        // Call Validate() on our subitems
                        if (iterationError == null)
                        {
                            currentSubItems = GetSubItems(EnumerationMode.ExcludeNonPersistent |
                                EnumerationMode.ExcludeByReference |
                                EnumerationMode.IncludeAll |
                                EnumerationMode.ExcludeNoValidate);
                            foreach (IModelItem item in currentSubItems)
                            {
                                iterationError = item.Validate(validateModeToDo, false);
                                if (iterationError != null)
                                    break;
                            }
                        }

                        // Call Validate() on referenced subitems
                        if (iterationError == null)
                        {
                            currentSubItems = GetSubItems(EnumerationMode.IncludeByReference | EnumerationMode.ExcludeNoValidate);
                            foreach (IModelItem item in currentSubItems)
                            {
                                iterationError = item.Validate(ValidateMode.Integrity, false);
                                if (iterationError != null)
                                    break;
                            }
                        }

                        ret = (iterationError == null);
                    }

                    // generate internal error message
                    if ((!ret) && (error == null))
                    {
                        if (errorText != String.Empty)
                        {
                            error = tempError;
                        }
                        else
                        {
                            // transmit error type from sub item if possible
                            ValidateErrorType errorType = (iterationError != null &&
                                                           iterationError.ValidateErrorType == ValidateErrorType.Warning) ?
                                                            ValidateErrorType.Warning :
                                                            ValidateErrorType.Invalid;

                            string errorMessage = CreateGeneralErrorMessage();
                            error = new ValidateError(errorType, "", errorMessage);

                            CafeLog.WriteMessage(LogType.Info, errorMessage,
                                                 IXCafe.FormatString(
                                                     "Generic.AbstractModelItem.ConsistencyCheckError", errorMessage),
                                                 false);
                        }
                    }
                    retError = error;
                }
                catch (ModelException e)
                {
                    retError = new ValidateError(ValidateErrorType.Internal, String.Empty, e.Message);
                }
            }
            return retError;
        }

        protected string CreateGeneralErrorMessage()
        {
            string itemName = null;
            // The indexer result is checked before DisplayIdentifier is read. Types without an
            // Identifier attribute fall back to their type name.
            if (attributes["Identifier"] != null)
                itemName = DisplayIdentifier;
            else
                itemName = GetType().ToString();

            string errorMessage = String.Format("Error in item '{0}' of type '{1}'.", itemName, TypeText);
            return errorMessage;
        }


        /// <summary>
        /// Clears the validation state of the model item and, if requested, of its subitems.
        /// Useful for Copy()/Clone() where we make sure that there is no outdated validation error or "no error" entry.
        /// </summary>
        /// <param name="recursive">Whether to ignore/honor the model item's children in the action</param>
        public virtual void ClearValidated(bool recursive)
        {
            if (!recursive)
            {
                LastValidateError = null;
                validatedByMode = ValidateMode.Unknown;
            }
            else
            {
                // The item's own validation state is cleared first. Then owned sub items and
                // by-reference sub items are cleared in two separate passes.
                ClearValidated(false);
                if (clearingValidated)
                    return;
                clearingValidated = true;
                try
                {
                // call ClearValidated(true) on our subitems
                IEnumerable enumerator = GetSubItems(EnumerationMode.ExcludeByReference | EnumerationMode.IncludeAll | EnumerationMode.ExcludeNoValidate);
                foreach (IModelItem item in enumerator)
                {
                    item.ClearValidated(recursive);
                }

                // call ClearValidated(true) on referenced subitems
                enumerator = GetSubItems(EnumerationMode.IncludeByReference | EnumerationMode.ExcludeNoValidate);
                foreach (IModelItem item in enumerator)
                {
                    item.ClearValidated(recursive);
                }
                }
                finally
                {
                    clearingValidated = false;
                }
            }
        }


        /// <summary>
        /// Retrieve what kind of validation has been performed so far on the model item.
        /// If the model item has already been flagged as completely validated, Integrity
        /// and Attributes are considered to have been validated, as well.
        /// </summary>
        /// <param name="validatedModeMask">Validate integrity and/or attributes</param>
        /// <returns>What mode was validated so far</returns>
        public ValidateMode GetIsValidated(ValidateMode validatedModeMask)
        {
            // This returns only those modes in the mask that have already been validated. For
            // example, with mask Integrity|Attributes and only Attributes done, the result is
            // Attributes.
            ValidateMode result = (validatedModeMask & validatedByMode);
            return result;
        }

        /// <summary>
        /// Store what kind of validation has been performed (or not) so far on the model item.
        /// If the model item has been marked as completely validated, Integrity and Attributes
        /// are considered to have been validated, as well.
        /// </summary>
        /// <param name="validatedModeMask">Validate integrity and/or attributes</param>
        /// <param name="isValidated">True in order to set flags, false to clear flag</param>
        public void SetIsValidated(ValidateMode validatedModeMask, bool isValidated)
        {
            if (isValidated)
            {
                validatedByMode |= validatedModeMask;
            }
            else
            {
                validatedByMode &= ~validatedModeMask;
            }
        }
        
        public virtual ModelItemState State
        {
            get
            {
                return state;
            }
            set
            {
                // Changes are ignored while the state is locked or when the value is unchanged.
                if (state != value && !StateLocked)
                {
                    // The move from NewlyCreated to Modified is dropped, so an unsaved item stays
                    // NewlyCreated.
                    if (state == ModelItemState.NewlyCreated && value == ModelItemState.Modified)
                    {
                        // This happens when StaticReference model items are set to
                        // Modified because a (new) referenced item is added by GUI.
                    }
                    else
                    {
                        ModelItemState oldState = state;
                        state = value;
                        // Reaching SavedAndLoaded clears the Modified flags of value attributes.
                        // Reference attributes keep theirs, except the display names and
                        // description.
                        if (value == ModelItemState.SavedAndLoaded)
                        {
                            AbstractAttribute attr;
                            foreach (IModelItemAttribute attribute in attributes)
                            {
                                attr = attribute as AbstractAttribute;
                                // be very carefull to insert any more exceptions here!
                                // they can have severe problems in the ODBC and other update code !!!
                                if (attr == null || !attr.IsByReference || attr.Name == "ShortDisplayName" ||
                                    attr.Name == "LongDisplayName" ||
                                    attr.Name == "Description")
                                    attribute.Modified = false;
                            }
                        }
                        FireStateChangeParent(oldState, state);
                    }
                }
            }
        }

        public ModelItemState GetStateRecursive()
        {
            ModelItemState retState = State;
            // An item that is itself Modified or NewlyCreated is reported as is. Otherwise the
            // first loaded, persistent, change-icon-relevant descendant that is Modified or
            // NewlyCreated makes the result Modified.
            if (retState != ModelItemState.Modified && retState != ModelItemState.NewlyCreated)
            {
                foreach (IModelItem subItem in GetSubItems(EnumerationMode.ExcludeNonPersistent |
                                                           EnumerationMode.ExcludeByReference |
                                                           EnumerationMode.IncludeChangeIconRelevant |
                                                           EnumerationMode.ExcludeSavedAndNotLoaded |
                                                           EnumerationMode.PerformRecursive |
                                                           EnumerationMode.PerformParentFirst))
                {
                    if (subItem.State == ModelItemState.Modified ||
                        subItem.State == ModelItemState.NewlyCreated)
                    {
                        retState = ModelItemState.Modified;
                        break;
                    }
                }
            }
            return retState;
        }

        public bool FireStateChange(IModelItem item, ModelItemState oldState, ModelItemState newState)
        {
            // This returns true only if a listener handled the event. The return value stops the
            // upward walk in FireStateChangeParent.
            if (StateChanged != null)
            {
                StateChanged(item, oldState, newState);
                return true;
            }
            return false;
        }

        protected void FireStateChangeParent(ModelItemState oldState, ModelItemState newState)
        {
            // The walk goes up from this item until some item has StateChanged listeners. Each
            // ancestor passed on the way is marked Modified when the new state is Modified.
            // Collections also refresh their state.
            IModelItem currentItem = this;
            do
            {
                if (currentItem.FireStateChange(this, oldState, newState))
                    break;

                if (newState == ModelItemState.Modified && currentItem.State != ModelItemState.Modified)
                {
                    currentItem.State = newState;
                    if (currentItem is IModelItemCollection)
                    {
                        (currentItem as IModelItemCollection).RefreshState();
                    }
                }
                currentItem = currentItem.ParentItem;
            } while (currentItem != null);
        }

        public event ModelItemChangedHandler Changed;
        public event ModelItemIdentifierChangedHandler IdentifierChanged;
        public event ModelItemStateChangedHandler StateChanged;
        public event ModelItemProgressFeedbackHandler ProgressFeedback;
        public event ModelItemBeforeSaveHandler BeforeSave;

        public void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, ChangeMode.Modified);
            }
        }

        public void OnIdentifierChanged(string identifierOld)
        {
            if (IdentifierChanged != null)
            {
                IdentifierChanged(this, identifierOld);
            }
        }

        public void OnReloaded()
        {
            if (Changed != null)
            {
                Changed(this, ChangeMode.Reloaded);
            }
        }

        public virtual void Add(IModelItem item)
        {
        }

        public virtual void Remove(IModelItem item)
        {
        }

        public void OnAdded(IModelItem item)
        {
            if (Changed != null)
            {
                Changed(item, ChangeMode.Added);
            }
        }

        public void OnRemoved(IModelItem item)
        {
            if (Changed != null)
            {
                Changed(item, ChangeMode.Removed);
            }
        }

        public void OnProgressFeedback(IModelItem modelItem, string progressFeedbackText, int indentLevelDiff)
        {
            // Feedback goes to the nearest item up the chain that has a listener. Without any
            // listener, it is dropped at the root.
            if (ProgressFeedback != null)
            {
                ProgressFeedback(modelItem, progressFeedbackText, indentLevelDiff);
            }
            else if (ParentItem != null)
            {
                ParentItem.OnProgressFeedback(modelItem, progressFeedbackText, indentLevelDiff);
            }
        }

        #endregion

        #region IModelItemInternal Members

        public virtual void SetStateModified()
        {
            if (!StateLocked)
            {
                ModelItemState oldState = state;
                state = ModelItemState.Modified;
                // Listeners are told the change is SavedAndLoaded to Modified even when the old
                // state was NewlyCreated. An already Modified or Deleted item fires nothing.
                if (oldState == ModelItemState.SavedAndLoaded || oldState == ModelItemState.NewlyCreated)
                {
                    FireStateChangeParent(ModelItemState.SavedAndLoaded, ModelItemState.Modified);
                }
            }
        }

        public virtual void ResetState(bool notify)
        {
            if (!StateLocked)
            {
                ModelItemState oldState = state;
                // A NewlyCreated item stays NewlyCreated. Only stored items return to
                // SavedAndLoaded. All attribute Modified flags are cleared in both cases.
                if (state != ModelItemState.NewlyCreated)
                    state = ModelItemState.SavedAndLoaded;

                foreach (IModelItemAttribute attribute in attributes)
                {
                    attribute.Modified = false;
                }

                if (notify && oldState != state)
                    FireStateChangeParent(oldState, state);
            }
        }

        public object ProcessBeforeSave(bool isControllerModified)
        {
            // The subclass hook runs before the BeforeSave event. The hook's result is returned
            // unchanged.
            object result = OnProcessBeforeSave(isControllerModified);
            if (BeforeSave != null)
                BeforeSave(this);
            return result;
        }

        public void ProcessAfterSave(bool isControllerModified)
        {
            OnProcessAfterSave(isControllerModified);
        }

        protected virtual object OnProcessBeforeSave(bool isControllerModified)
        {
            return null;
        }

        protected virtual void OnProcessAfterSave(bool saveSucceeded)
        {
        }

        #endregion

        #region IModelItem read and write attribute value utility

        protected virtual void SetAttributeValue(string name, object value)
        {
            attributes[name].Value = value;
        }

        protected virtual object GetAttributeValue(string name)
        {
            object retValue;

            // The item is locked during the read, so a load triggered by reading the value cannot
            // change the item's state. The earlier lock value is restored afterwards.
            bool localStateLocked = StateLocked;
            StateLocked = true;
            IModelItemAttribute attribute = attributes[name];
            retValue = attribute.Value;
            StateLocked = localStateLocked;

            return retValue;
        }


        public virtual IModelItemAttribute GetAttributeBySourceName(string sourceName)
        {
            return attributes.GetBySourceName(sourceName);
        }

        public virtual object GetAttributeValueBySourceName(string sourceName)
        {
            object value = null;
            IModelItemAttribute attribute = GetAttributeBySourceName(sourceName);
            if (attribute != null)
                value = attribute.Value;
            return value;
        }

        public virtual void SetAttributeValueBySourceName(string sourceName, object value)
        {
            IModelItemAttribute attribute = GetAttributeBySourceName(sourceName);
            if (attribute != null)
                attribute.Value = value;
            return;
        }

        public virtual IList<string> AttributeSourceNames
        {
            get
            {
                IList<string> attributeSourceNames = new List<string>();

                foreach (IModelItemAttribute attribute in Attributes)
                {
                    // Only attributes whose source name differs from their own name are listed.
                    if (attribute.Name != attribute.SourceName)
                    {
                        attributeSourceNames.Add(attribute.SourceName);
                    }
                }

                return attributeSourceNames;
            }
        }

        #endregion

        #region Utility functions for attribute handling

        /// <summary>
        /// Creates a dynamic (for lookup) reference attribute <see cref="IModelItemAttribute"/> with attribute name.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Model item content type</param>
        /// <param name="enableValidation">Whether to validate this attribute</param>
        protected AbstractAttribute AddDynamicReferenceAttribute(AttributeCollection attributeCollection, string name, Type type, bool enableValidation = false)
        {
            // A dynamic reference attribute is intended for navigation purposes.
            // It differs from a static reference attribute in that the target item is looked up
            // dynamically using a ModelObject API.
            SingleValue attribute = new SingleValue(name, true);
            attribute.PersistenceMode = PersistenceMode.DynamicReference;
            attribute.Type = type;

            // These attributes are read-only to model item users.
            attribute.IsCloneable = false;
            attribute.IsCopyable = false;
            attribute.EnableValidation = enableValidation;

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }


        /// <summary>
        /// Creates a static (at instantiation time) reference attribute <see cref="IModelItemAttribute"/> with attribute name.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Model item content type</param>
        protected AbstractAttribute AddStaticReferenceAttribute(AttributeCollection attributeCollection, string name, Type type)
        {
            // A static reference attribute is intended for navigation purposes.
            // It differs from a dynamic reference attribute in that the target item has to be
            // passed by the constructor during the setup time.
            SingleValue attribute = new SingleValue(name, true);
            attribute.PersistenceMode = PersistenceMode.StaticReference;
            attribute.Type = type;

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }


        /// <summary>
        /// Creates a derived <see cref="IModelItemAttribute"/> with attribute name and other optional arguments.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Optional: Model item content type</param>
        /// <param name="initialValue">Optional: InitialValue will be used in Load in case attribute value is not found in datasource.</param>
        /// <param name="isMandatory">Optional: Mandatory attributes are tested during validation.</param>
        /// <param name="isClonable">Optional: Clonable attributes will be populated during Clone().</param>
        /// <param name="validator">Optional: Value type validator</param>
        protected AbstractAttribute AddDerivedAttribute(AttributeCollection attributeCollection, string name, Type type = null,
                                                        object initialValue = null, bool isMandatory = false, bool isClonable = false, IModelItemAttributeValidator validator = null)
        {
            AbstractAttribute attribute = null;

            attribute = new SingleValue(name, false);

            attribute.PersistenceMode = PersistenceMode.Derived;
            // Default type is a string for easy text operations. User can override this value.
            attribute.Type = type == null ? typeof(string) : type;
            attribute.InitialValue = initialValue;
            attribute.IsMandatory = isMandatory;
            attribute.Validator = validator;

            // Here we store the current value in the model item.
            // Read-only, but customizable by ModelObject API subclasses.
            attribute.IsCloneable = isClonable;
            attribute.IsCopyable = false;

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }

        /// <summary>
        /// Creates a derived <see cref="IModelItemAttribute"/> modelitem type attribute with attribute name and other optional arguments.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Optional: Model item content type</param>
        /// <param name="initialValue">Optional: InitialValue will be used in Load in case attribute value is not found in datasource.</param>
        /// <param name="isMandatory">Optional: Mandatory attributes are tested during validation.</param>
        /// <param name="isClonable">Optional: Clonable attributes will be populated during Clone().</param>
        /// <param name="validator">Optional: Value type validator</param>
        protected AbstractAttribute AddDerivedModelItemAttribute(AttributeCollection attributeCollection, string name, Type type = null,
                                                        object initialValue = null, bool isMandatory = false, bool isClonable = false, IModelItemAttributeValidator validator = null)
        {
            AbstractAttribute attribute = null;

            attribute = new ModelItemValue(name, type, false);

            attribute.PersistenceMode = PersistenceMode.Derived;
            // Default type is a string for easy text operations. User can override this value.
            attribute.Type = type == null ? typeof(string) : type;
            attribute.InitialValue = initialValue;
            attribute.IsMandatory = isMandatory;
            attribute.Validator = validator;

            // Here we store the current value in the model item.
            // Read-only, but customizable by ModelObject API subclasses.
            attribute.IsCloneable = isClonable;
            attribute.IsCopyable = false;

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }

        /// <summary>
        /// Creates a transient <see cref="IModelItemAttribute"/> with attribute name.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        protected AbstractAttribute AddAttribute(AttributeCollection attributeCollection, string name)
        {
            SingleValue attribute = new SingleValue(name, false);
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }


        /// <summary>
        /// Creates a general <see cref="IModelItemAttribute"/> with attribute name and other optional arguments.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Optional: Model item content type</param>
        /// <param name="multiValue">Optional: MultiValues are available as indexer [] in the attribute collections.</param>
        /// <param name="persistenceMode">Optional: Describes how the attribute value is stored into the datasource.</param>
        /// <param name="initialValue">Optional: InitialValue will be used in Load in case attribute value is not found in datasource.</param>
        /// <param name="isMandatory">Optional: Mandatory attributes are tested during validation.</param>
        /// <param name="accessibility">Optional: Indicates whether an attribute value is writeable or now.</param>
        /// <param name="browsable">Optional: Browsable attributes will be displayed in the property grid (or similar acitvities).</param>
        /// <param name="valueTransportable">Value transportability (when copying items to different project)</param>
        /// <param name="enableValidation">Optional: Whether the attribute takes part in validation.</param>
        /// <param name="validator">Optional: Value type validator</param>
        protected AbstractAttribute AddAttribute(AttributeCollection attributeCollection, string name, Type type = null,
                                                 bool multiValue = false, PersistenceMode persistenceMode = PersistenceMode.Transient, object initialValue = null,
                                                 bool isMandatory = false, Accessibility accessibility = Accessibility.Writeable,
                                                 bool browsable = true, bool valueTransportable = false, bool enableValidation = true, IModelItemAttributeValidator validator = null)
        {
            AbstractAttribute attribute = null;

            if (multiValue)
                attribute = new MultiValue(name, null, false);
            else
                attribute = new SingleValue(name, false);

            attribute.Type = (type ?? typeof(string));
            attribute.PersistenceMode = persistenceMode;
            attribute.InitialValue = initialValue;
            attribute.IsMandatory = isMandatory;
            attribute.Accessibility = accessibility;
            attribute.Browsable = browsable;
            attribute.ValueTransportable = valueTransportable;
            attribute.EnableValidation = enableValidation;
            attribute.Validator = validator;

            attributeCollection.Add(attribute);
            AbstractAttribute.TypeCount++;
            return attribute;
        }

        /// <summary>
        /// Creates a SingleValue <see cref="IModelItemAttribute"/> with attribute name and byReference property.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="isByReference">By reference property</param>
        protected AbstractAttribute AddAttribute(AttributeCollection attributeCollection, string name, bool isByReference)
        {
            SingleValue attribute = new SingleValue(name, isByReference);

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }

        /// <summary>
        /// Creates a SingleValue model item <see cref="IModelItemAttribute"/> with attribute name and byReference property.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="objectType">Model item content type</param>
        /// <param name="isByReference">By reference property</param>
        protected AbstractAttribute AddModelItemAttribute(AttributeCollection attributeCollection, string name, Type objectType, bool isByReference)
        {
            ModelItemValue attribute = new ModelItemValue(name, objectType, isByReference);

            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }


        /// <summary>
        /// Creates a SingleValue model item <see cref="IModelItemAttribute"/> with attribute name and persistence mode.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="objectType">Model item content type</param>
        /// <param name="persistenceMode">Persistence mode (attribute can be transient, static or dynamic reference)</param>
        /// <param name="accessibility">Read-only + writeable</param>
        /// <param name="browsable">True: displayed in property grid or similar</param>
        /// <param name="enableValidation">Whether the attribute takes part in validation</param>
        protected AbstractAttribute AddModelItemAttribute(AttributeCollection attributeCollection, string name, Type objectType,
                PersistenceMode persistenceMode = PersistenceMode.Unspecified,  Accessibility accessibility = Accessibility.Writeable,
                bool browsable = true, bool enableValidation = true)
        {
            // Only the StaticReference persistence mode makes the attribute by-reference.
            ModelItemValue attribute = new ModelItemValue(name, objectType, persistenceMode == PersistenceMode.StaticReference);

            attribute.PersistenceMode = persistenceMode;
            attribute.Accessibility = accessibility;
            attribute.Browsable = browsable;
            attribute.EnableValidation = enableValidation;
            
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }


        /// <summary>
        /// Creates a MultiValue <see cref="IModelItemAttribute"/> containing items of a specific model item type.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Model item type</param>
        /// <param name="supportsIntelligentReload">Whether the collection supports intelligent reload</param>
        /// <param name="persistent">Indicate if model item will be stored persistent with models or just transient.</param>
        protected AbstractAttribute AddGenericModelItemCollectionAttribute(AttributeCollection attributeCollection, string name,
                                                                           Type type, PersistenceMode persistenceMode = PersistenceMode.Unspecified, ModelItemCollectionKeyMode keyMode = ModelItemCollectionKeyMode.Identifier, bool isByReference = false,
                                                                           bool supportsIntelligentReload = false, bool persistent = true,
                                                                            bool mandatory = false, Accessibility accessibility = Accessibility.Writeable,
                                                                            bool browsable = true, bool enableWriteThrough = true, bool enableValidation = true)
        {
            ModelItemCollectionValue attribute = new ModelItemCollectionValue(name, type, keyMode, isByReference);
            attribute.SupportsIntelligentReload = supportsIntelligentReload;
            attribute.IsPersistent = persistent;
            attribute.PersistenceMode = persistenceMode;
            attribute.IsMandatory = mandatory;
            attribute.Accessibility = accessibility;
            attribute.Browsable = browsable;
            attribute.EnableWriteThrough = enableWriteThrough;
            attribute.EnableValidation = enableValidation;
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }

        /// <summary>
        /// Creates a derived MultiValue <see cref="IModelItemAttribute"/> containing items of a specific model item type.
        /// </summary>
        /// <param name="attributeCollection">Add to this attribute collection</param>
        /// <param name="name">Model item attribute name</param>
        /// <param name="type">Model item type</param>
        /// <param name="supportsIntelligentReload">Whether the collection supports intelligent reload</param>
        /// <param name="persistent">Indicate if model item will be stored persistent with models or just transient.</param>
        protected AbstractAttribute AddDerivedModelItemCollectionAttribute(AttributeCollection attributeCollection, string name,
                                                                           Type type, 
                                                                           ModelItemCollectionKeyMode keyMode = ModelItemCollectionKeyMode.Identifier, 
                                                                           bool supportsIntelligentReload = false,
                                                                            bool persistent = true, bool mandatory = false, Accessibility accessibility = Accessibility.Writeable, bool isClonable = false,
                                                                            bool browsable = true, bool enableWriteThrough = true, bool enableValidation = true)
        {
            ModelItemCollectionValue attribute = new ModelItemCollectionValue(name, type, keyMode, PersistenceMode.Derived);
            attribute.SupportsIntelligentReload = supportsIntelligentReload;
            attribute.IsMandatory = mandatory;
            attribute.Accessibility = accessibility;
            attribute.Browsable = browsable;
            attribute.EnableWriteThrough = enableWriteThrough;
            attribute.EnableValidation = enableValidation;
            attribute.PersistenceMode = PersistenceMode.Derived;
            attribute.IsCloneable = isClonable;
            attribute.IsCopyable = false;
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }

        protected AbstractAttribute AddStringCollection(AttributeCollection attributeCollection, string name)
        {
            MultiValue attribute = new MultiValue(name, typeof(string), false);
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }
        protected AbstractAttribute AddValueCollection(AttributeCollection attributeCollection, string name, Type type )
        {
            MultiValue attribute = new MultiValue(name, type, false);
            attributeCollection.Add(attribute);

            AbstractAttribute.TypeCount++;
            return attribute;
        }
        #endregion

        public virtual void Reload(bool forceLoad)
        {
            // Reload all model item attributes which are currently loaded, or all of them when forceLoad == true.
            foreach (IModelItemAttribute attribute in Attributes)
            {
                if (forceLoad || attribute.Loaded)
                {
                    attribute.Reload();
                    attribute.Modified = false;
                }
            }
        }

        public virtual void CleanUp()
        {
            // The referenced item's handler is removed first, so that item no longer holds this
            // one through its event.
            UnregisterReferencedModelItemChangedEvent();

            // Cleanup (i.e. remove model references to avoid memory leaks)
            foreach (IModelItemAttribute attribute in Attributes)
            {
                // Clean up all attributes which have been loaded prior to this call.
                if ((!attribute.IsPersistent) || attribute.Loaded)
                {
                    if (!attribute.IsByReference && (attribute.IsModelItemAttribute || attribute.IsModelItemCollectionAttribute))
                    {
                        IModelItem attributeItem = attribute.Value as IModelItem;
                        if (attributeItem != null)
                        {
                            attributeItem.CleanUp();
                        }
                    }
                    if (!attribute.IsModelItemCollectionAttribute && attribute.IsModelItemAttribute)
                    {
                        attribute.CleanUp();
                    }
                    attribute.Loaded = false;
                }
            }
            // SourceObject is cleared before OriginalSourceObject. The OriginalSourceObject setter
            // asserts that no source is set when the value is non-null.
            SourceObject = null;
            OriginalSourceObject = null;

            lastValidateError = null;
            lastValidateAttributeError = null;
            referencedModelItemChangedHandlerModelItem = null;
        }

        public virtual bool UpdateFrom(IModelItem item)
        {
            return UpdateFrom(item, CopyMode.Update);
        }

        public virtual bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            bool updated = false;
            bool skipTimestampedAttributes = false;

            // Only items of exactly the same concrete type are merged. For anything else the
            // method returns false and nothing changes.
            AbstractModelItem aItem = mItem as AbstractModelItem;
            if (aItem == null)
                return false;

            if (GetType() != aItem.GetType())
                return false;

            // Equal change counters in Update mode mean the cached non-item attribute values are
            // current. Those attributes are skipped below.
            if (copyMode == CopyMode.Update && aItem.ChangeCounter == ChangeCounter)
            {
                skipTimestampedAttributes = true;
            }

            // Copy all model item attributes
            foreach (AbstractAttribute attributeRef in aItem.Attributes)
            {
                AbstractAttribute attribute = GetModelItemAttributeForUpdateFrom(attributeRef);

                if (attribute != null)
                {
                    // Carry over the modified flag of the display name and description attributes.
                    if ((attribute.Name == "ShortDisplayName") ||
                       (attribute.Name == "LongDisplayName") ||
                       (attribute.Name == "Description"))
                    {
                        if (attributeRef.Modified)
                        {
                            attribute.Modified = attributeRef.Modified;
                        }
                    }
                }

                if (attribute != null)
                {
                    // An attribute takes part only if it is cloneable (when not copying) or
                    // copyable (when copying). It must also be a value, a model item, or a static
                    // reference during a clone.
                    if (((attribute.IsCloneable && copyMode != CopyMode.Copy) ||
                         (attribute.IsCopyable && copyMode == CopyMode.Copy)) &&
                          (!attribute.IsByReference || attribute.IsModelItemAttribute
                          || (attribute.PersistenceMode == PersistenceMode.StaticReference
                          && (copyMode == CopyMode.Clone || copyMode == CopyMode.ShallowClone))
                        ))
                    {
                        if (ModelHelper.IsClonableAttribute(attribute, this, aItem))
                        {
                            // Skip cached objects
                            if (!attribute.IsModelItemAttribute && attribute.CacheValue && skipTimestampedAttributes)
                                continue;

                            // A shallow clone updates each chosen attribute as a plain clone.
                            CopyMode actualCopyMode = (copyMode == CopyMode.ShallowClone) ? CopyMode.Clone : copyMode;
                            // Update attribute
                            if (attribute.UpdateFrom(attributeRef, actualCopyMode))
                            {
                                // Remember changed attribute
                                updated = true;
                            }
                        }
                    }
                }
            }

            // Clones keep the source item's runtime id, so undo and redo can match them to the
            // original.
            if (copyMode == CopyMode.Clone || copyMode == CopyMode.ShallowClone)
            {
                // Copy the runtime id when virtual cloned or normal cloned item
                runtimeId = aItem.runtimeId;
            }

            // Clones and updates take over the source's validation state, so the original is not
            // validated again. Copies keep their own state.
            if (copyMode != CopyMode.Copy)
            {
                // Make sure that the original object model item of the cloned one is considered
                // as already validated (in case of copying on existing one and not a new item
                // to be inserted)
                LastValidateError = aItem.lastValidateError;
                validatedByMode = aItem.GetIsValidated(ValidateMode.Recursive);
            }

            // A copy counts as a new unsaved item with a fresh change time. The state setter
            // ignores this if the state is locked.
            if (copyMode == CopyMode.Copy)
            {
                this.changeCounter = System.DateTime.Now;
                this.State = ModelItemState.NewlyCreated;
            }
            else
            {
                if (copyMode == CopyMode.Clone || copyMode == CopyMode.ShallowClone)
                    this.ParentItem = aItem.ParentItem;

                changeCounter = aItem.ChangeCounter;
            }

            // In Update mode a disconnected item takes the source's live object as its original
            // source. This lets it reconnect to the pasted target.
            if (copyMode == CopyMode.Update && SourceObject == null && OriginalSourceObject != null &&
                aItem.SourceObject != null && OriginalSourceObject != aItem.SourceObject)
                OriginalSourceObject = aItem.SourceObject; // to support copy&paste

            this.ModelItemVisibility = aItem.ModelItemVisibility;
            return updated;
        }

        /// <summary>
        /// Returns the corresponding current attribute to the one or null when none available
        /// </summary>
        /// <returns>Corresponding current attribute to the one or null when none available</returns>
        protected virtual AbstractAttribute GetModelItemAttributeForUpdateFrom(AbstractAttribute abstractAttributeOriginal)
        {
            return attributes[abstractAttributeOriginal.Name] as AbstractAttribute;
        }

        public virtual bool CompareWith(IModelItem mItem, CopyMode copyMode)
        {
            bool areEqual = false;

            AbstractModelItem aItem = mItem as AbstractModelItem;
            if (aItem == null || GetType() != aItem.GetType())
                return false;

            // In Update mode, different change counters mean the items are unequal. With equal
            // counters, only model item attributes are compared.
            if (copyMode == CopyMode.Update)
            {
                if (ChangeCounter != aItem.ChangeCounter)
                    return false;

                // Same change counter: only model item attributes are compared.
                areEqual = true;
            }

            // Compare all model item attributes
            foreach (AbstractAttribute aRef in aItem.Attributes)
            {
                AbstractAttribute a = attributes[aRef.Name] as AbstractAttribute;
                if (a != null)
                {
                    if (((a.IsCloneable && copyMode != CopyMode.Copy) ||
                         (a.IsCopyable && copyMode == CopyMode.Copy)) &&
                        (!a.IsByReference || a.IsModelItemAttribute)
                    )
                    {
                        if (ModelHelper.IsClonableAttribute(a, this, aItem))
                        {
                            // Skip cached objects
                            if (!a.IsModelItemAttribute && areEqual)
                                continue;

                            CopyMode actualCopyMode = (copyMode == CopyMode.ShallowClone) ? CopyMode.Clone : copyMode;

                            // Compare attribute
                            if (!a.CompareWith(aRef, actualCopyMode))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            if (copyMode == CopyMode.Clone || copyMode == CopyMode.ShallowClone)
            {
                // Equality of runtime id for cloned item.
                if (runtimeId != aItem.runtimeId)
                    return false;
            }

            if (copyMode != CopyMode.Copy)
            {
                // Equality of validations.
                if (lastValidateError != aItem.lastValidateError || 
                    validatedByMode != aItem.GetIsValidated(ValidateMode.Recursive))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the model item with another one and returns true if both items are equal. 
        /// </summary>
        /// <remarks>The presets (like Identifier "New..." etc.) ) must not be taken into account 
        /// when comparing the model items. For example the identifier name "New..." causes a cloned
        /// new object model item to show the "rename model item" dialog even when no attribute value
        /// has been actually changed.
        /// The comparison of parameters is important to handle the cloned item's modification state.
        /// Else a modification of the cloned model item would cause a "Object has to be saved" even 
        /// when no parameter has been changed
        /// </remarks>
        public virtual bool CompareWith(IModelItem item)
        {
            return CompareWith(item, CopyMode.Clone);
        }

        /// <summary>
        /// Creates a derived (or unsaved) clone or copy of the model item.
        /// </summary>
        /// <param name="copyMode">Determines that state of the clone/copy</param>
        /// <param name="shallowCloneAttributeNames">Determines attribute which will be cloned</param>
        public virtual IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
        {
            // Update needs an existing target, so Clone rejects it.
            if (copyMode == CopyMode.Update)
            {
                throw new ModelException("Invalid argument: Clone() cannot be called with copy mode 'Update'!");
            }

            AbstractModelItem retModelItem = null;
            // The clone is built through the type's public parameterless constructor. A subclass
            // without one fails here.
            object obj = GetType().InvokeMember(this.GetType().Name, BindingFlags.CreateInstance, null, this, new object[] { });
            if (obj != null)
            {
                retModelItem = obj as AbstractModelItem;
                retModelItem.state = state;
                // A shallow-clone source passes on its own attribute list and ignores the
                // argument. The list is copied, so the two items never share it.
                if (CloneType == CopyMode.ShallowClone)
                {
                    retModelItem.cloneType = CopyMode.ShallowClone;
                    if (this.shallowCloneAttributeNames != null)
                        retModelItem.shallowCloneAttributeNames = new List<string>(this.shallowCloneAttributeNames);
                }
                else
                {
                    retModelItem.cloneType = copyMode;
                    if (shallowCloneAttributeNames != null)
                        retModelItem.shallowCloneAttributeNames = new List<string>(shallowCloneAttributeNames);
                }
                retModelItem.UpdateFrom(this, copyMode);
                if (copyMode == CopyMode.Clone ||
                    copyMode == CopyMode.ShallowClone)
                {
                    // A clone remembers the live or original source, so it can later reconnect to
                    // the same object.
                    if (this.Connected)
                        retModelItem.OriginalSourceObject = this.SourceObject;
                    else
                    {
                        if (this.OriginalConnected)
                            retModelItem.OriginalSourceObject = this.OriginalSourceObject;
                    }
                }
                // This copies visibility from the clone back onto the source. The clone had just
                // taken the source's visibility in UpdateFrom.
                this.ModelItemVisibility = retModelItem.ModelItemVisibility;
            }
            return retModelItem;
        }

        /// <summary>
        /// Creates a derived (or unsaved) clone or copy of the model item.
        /// </summary>
        /// <param name="copyMode">Determines that state of the clone/copy</param>
        /// <returns>Clone or copy of the model item</returns>
        public virtual IModelItem Clone(CopyMode copyMode)
        {
            IModelItem retModelItem = Clone(copyMode, null);

            return retModelItem;
        }

        /// <summary>
        /// Create a copy of the model item.
        /// </summary>
        /// <returns>Copy of the model item.</returns>
        public virtual IModelItem Clone()
        {
            IModelItem retModelItem = Clone(CopyMode.Clone);
            if ((retModelItem as AbstractModelItem) != null)
            {
                (retModelItem as AbstractModelItem).state = state;
            }

            return retModelItem;
        }

        /// <summary>
        /// Create a copy of the model item.
        /// </summary>
        /// <returns>Copy of the model item.</returns>
        public virtual IModelItem Copy()
        {
            IModelItem retModelItem = Clone(CopyMode.Copy);

            return retModelItem;
        }
        #region Change handling for referenced item

        /// <summary>
        /// Provides an IModelItem that is referenced by the IModelItem used
        /// </summary>
        public virtual IModelItem ReferencedModelItem
        {
            get
            {
                return null;
            }
        }

        protected virtual void OnReferencedModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
        {
            OnChanged();
        }

        public virtual void RegisterReferencedModelItemChangedEvent()
        {
            referencedModelItemChangedHandlerModelItem = ReferencedModelItem;
            // At most one handler is registered. The target is reread from ReferencedModelItem
            // each time, even when a handler already exists.
            if (referencedModelItemChangedHandler == null && referencedModelItemChangedHandlerModelItem != null)
            {
                referencedModelItemChangedHandler = new ModelItemChangedHandler(OnReferencedModelItemChanged);
                referencedModelItemChangedHandlerModelItem.Changed += referencedModelItemChangedHandler;
            }
        }

        public virtual void UnregisterReferencedModelItemChangedEvent()
        {
            if (referencedModelItemChangedHandler != null && referencedModelItemChangedHandlerModelItem != null)
            {
                referencedModelItemChangedHandlerModelItem.Changed -= referencedModelItemChangedHandler;
                referencedModelItemChangedHandlerModelItem = null;
                referencedModelItemChangedHandler = null;
            }
        }

        /// <summary>
        /// Is called when this model item sub item (single value ModelItemAttribute or MultiValue item) changes
        /// (and only when).
        /// The model item is responsible to set the item's Attributes Loaded flag to true.
        /// </summary>
        /// <param name="item">model item sub item which changed</param>
        public virtual void ConnectSubItem(IModelItem item)
        {
        }
        #endregion

        #region Connect/Disconnect functionality

        /// <summary>
        /// Is called when a sub item of this model item is disconnected.
        /// </summary>
        /// <param name="item">The sub item</param>
        /// <param name="reversible">Whether the disconnection can be undone</param>
        public virtual void DisconnectSubItem(IModelItem item, bool reversible)
        {
        }

        /// <summary>
        /// Connects the model item and registers the change handler for its referenced model item.
        /// </summary>
        /// <param name="parentModelItem">parent model item</param>
        public virtual void Connect(IModelItem parentModelItem)
        {
            // Connected depends on SourceObject, so the flag update acts only by the source
            // object's presence. The connected field it sets is not read here.
            if (!Connected)
            {
                connected = true;
            }
            RegisterReferencedModelItemChangedEvent();
        }

        /// <summary>
        /// Connect/Disconnect() assumption: they will be typically called in form of pairs of one call each
        /// </summary>
        public virtual void Disconnect(IModelItem parentModelItem)
        {
            if (Connected)
            {
                connected = false;
                UnregisterReferencedModelItemChangedEvent();
            }
        }
        #endregion

        #region IModelItemInternal Members
        /// <summary>
        /// Reads the attribute value from model item source
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="modelItemCollection">Model item collection if any</param>
        /// <param name="readAttributeValueMode">Read mode</param>
        public virtual object ReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
                                                           IModelItemCollection modelItemCollection,
                                                           ReadAttributeValueMode readAttributeValueMode)
        {
            // The mode argument is ignored, and Full is always passed on.
            return OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, ReadAttributeValueMode.Full);
        }

        /// <summary>
        /// Reads the attribute value from model item source
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="modelItemCollection">Model item collection if any</param>
        /// <param name="readAttributeValueMode">Read mode</param>
        protected virtual object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            // Not supported by default.
            return null;
        }


        /// <summary>
        /// Method is called by attributes whenever the attribute is changed by setting its value.
        /// Model item is responsible to do whatever action is neccessary and call the superclass method (e.g. IncreaseChangeCounter() in here).
        /// </summary>
        /// <param name="modelItemAttribute">The attribute which has been changed.</param>
        public virtual void OnAttributeValueModified(IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
        {
            IncreaseChangeCounter();
        }

        /// <summary>
        /// Writes the attribute value to the datasource.
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="value">New attribute value</param>
        public virtual void WriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        /// <summary>
        /// Writes the attribute value to the datasource.
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute</param>
        /// <param name="value">New attribute value</param>
        protected virtual void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Is optional. I.e. the model item does not have to be written back immediately
            // Can be kept for batch write operation instead.
        }

        public object GetPersistentExternalAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            return OnGetPersistentExternalAttributeValue(modelItemAttribute);
        }

        protected virtual object OnGetPersistentExternalAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object result = null;

            if (ItemType != null && ItemType.Serializer != null)
            {
                IModelObjectSerializer itemSerializer = ItemType.Serializer;
                IModelObjectSerializer attributeSerializer = itemSerializer.GetSerializer(modelItemAttribute.SourceName);
                if (attributeSerializer != null)
                {
                    object subObject = itemSerializer.GetPersistenceSubObject(this, modelItemAttribute.SourceName);
                    // A serializer for the attribute's source name decides the value. Without one,
                    // null is returned.
                    result = attributeSerializer.Load(modelItemAttribute.ValueInternal as IModelItem,
                            this, subObject, new object[0]);
                }
            }

            return result;
        }


        public IModelItem GetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
           return OnGetDynamicReferenceAttributeValue(modelItemAttribute);
        }

        protected virtual IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
           return null;
        }


        public object GetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            return OnGetDerivedAttributeValue(modelItemAttribute);
        }

        protected virtual object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            // Not supported by default.
            return null;
        }

        public void SetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, object value)
        {
            OnSetDerivedAttributeValue(modelItemAttribute, value);
        }

        protected virtual void OnSetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, object value)
        {
            modelItemAttribute.ValueInternal = value;
            // Derived attributes are always initialized - independent of any value,
            // even simple value types like strings!
            modelItemAttribute.Initialized = true;
        }


        /// <summary>
        /// Read all attributes values from the datasource. If recursive == true also the models own attribute value sub-objects
        /// are traversed. Attribute values which are already loaded are overwritten.
        /// </summary>
        /// <param name="reload">Reload attributes that are already loaded</param>
        /// <param name="recursive">Load off model tree or not</param>
        public virtual void ReadAttributeValuesFromSource(bool reload, bool recursive)
        {
            foreach (AbstractAttribute attribute in Attributes)
            {
                if (attribute.IsPersistent)
                {
                    // A Type object is never an IModelItem, so this test is always false. Every
                    // persistent attribute is therefore handled.
                    bool isMultivalueOfReference = attribute.IsMultiValue &&
                                                   ((object)attribute.Type is IModelItem);
                    if (!isMultivalueOfReference)
                    {
                        if (reload || !attribute.Loaded)
                        {
                            attribute.Reload();
                        }
                        if (recursive)
                        {
                            if (!attribute.IsByReference)
                            {
                                object value = attribute.CachedValue;
                                if (value is IModelItemCollection)
                                {
                                    IModelItemCollection subCol = value as IModelItemCollection;
                                    foreach (
                                        IModelItem itemSubCol in subCol)
                                    {
                                        (itemSubCol as AbstractModelItem).ReadAttributeValuesFromSource(reload,
                                                                                                        recursive);
                                    }
                                }
                                else if (value is IModelItem)
                                {
                                    // The value must not be the parent, or we have infinite recursion.
                                    AbstractModelItem valueItem = value as AbstractModelItem;
                                    // A value that points back to this item is skipped, to avoid
                                    // endless recursion.
                                    if (valueItem != this)
                                        (value as AbstractModelItem).ReadAttributeValuesFromSource(reload, recursive);


                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write all attributes that have been loaded or changed before to the datasource.
        /// </summary>
        public virtual void WriteAttributeValuesToSource()
        {
            foreach (AbstractAttribute attribute in Attributes)
            {
                bool simpleValueAttribute = true;

                if (attribute.Type != null)
                    simpleValueAttribute = (attribute.Type.GetInterface("IModelItem") != typeof(IModelItem));

                bool multiValueOfReference = attribute.IsMultiValue && !simpleValueAttribute;
                if (!multiValueOfReference)
                {
                    if (attribute.IsPersistent)
                    {
                        if (!attribute.ReadOnly)
                        {
                            if (!attribute.IsByReference || attribute.IsModelItemAttribute)
                            {
                                // An attribute is written if it caches its value or differs from
                                // its initial value.
                                if (attribute.CacheValue || (!attribute.CompareValues(attribute.CachedValue, attribute.InitialValue)))
                                    WriteAttributeValueToSource(attribute, attribute.CachedValue);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IModelItemInternal Members


        public virtual void OrderSourceCollection(IModelItemCollection col)
        {
        }

        #endregion

        #region IValidatable Members

        public virtual ValidateError ValidateAttribute(string name, object value, bool isMandatory, ValidateHint validateHint)
        {
            ValidateError error = null;

            IModelItemAttribute attr = Attributes[name];

            if (attr != null && attr.Validator != null)
                error = attr.Validator.Validate(attr, value, validateHint);

            return error;
        }

        #endregion

        #region IModelItemInternal Members

        /// <summary>
        /// Normally overwritten to return true by every internal model item (i.e. not an EAPM model item class).
        /// </summary>
        public virtual bool IsSystemType
        {
            get { return false; }
        }

        #endregion

        #region IModelItem Members


        public virtual System.ComponentModel.PropertyDescriptor GetPropertyDescriptor()
        {
            return new ModelItemDescriptor(this);
        }

        #endregion

        #region IModelObject Members

        /// <summary>
        /// Returns whether the model item is of type type or a subclass of it.
        /// </summary>
        /// <param name="type">Type tested for compatibility</param>
        /// <returns>True if the model item is compatible with the type</returns>
        public virtual bool IsCompatible(Type type)
        {
            // Interfaces are matched by simple name only. An interface with the same name in
            // another namespace also counts as compatible.
            bool compatible = (GetType() == type) || (GetType().IsSubclassOf(type)) || (GetType().GetInterface(type.Name) != null);
            return compatible;
        }

        public static IModelItem GetParentItemOfType(IModelItem modelItem, Type type)
        {
            IModelItem result = modelItem;
            // This returns the item itself when it already matches the type. It returns null when
            // no ancestor matches.
            while (result != null)
            {
                if (type.IsInstanceOfType(result))
                    break;
                result = result.ParentItem;
            }
            return result;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            IModelItem other = obj as IModelItem;
            // Items are ordered by display identifier. A null argument, a non-item, or a null
            // identifier throws.
            return DisplayIdentifier.CompareTo(other.DisplayIdentifier);
        }

        #endregion

        #region IDictionary Members
        /// <summary>
        /// Does the same as GetAttributeValueBySourceName.
        /// </summary>
        /// <param name="name">Attribute source name</param>
        /// <returns>Attribute value or null</returns>
        public virtual object getProperty(string name)
        {
            return GetAttributeValueBySourceName(name);
        }

        /// <summary>
        /// Does nothing by default.
        /// </summary>
        /// <param name="name">Attribute source name</param>
        /// <param name="val">Attribute value</param>
        public virtual void setProperty(string name, object val)
        {
        }

        /// <summary>
        /// Just returns SourceAttributeNames.
        /// </summary>
        public virtual ICollection<string> PropertyKeys
        {
            get
            {
                ICollection<string> attributeSourceNames = new List<string>();

                foreach (IModelItemAttribute attribute in Attributes)
                {
                    if (attribute.Name != attribute.SourceName)
                    {
                        attributeSourceNames.Add(attribute.SourceName);
                    }
                }

                return attributeSourceNames;
            }
        }

        #endregion
    }
}
