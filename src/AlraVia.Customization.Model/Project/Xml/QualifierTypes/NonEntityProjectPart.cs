/*
 * Defines a base for project parts identified by a single value rather than an entity, whose
 * created and modified state is read from the IDO model item instead of being stored locally. Both
 * state getters cast IdoModel to IModelItem and map its State, and IsModified also counts a newly
 * created part or one marked for disposal as modified. Setting IsModified only raises a
 * property-changed event through the base class when the requested value differs from the computed
 * one. Property keys are read through an IPropertySetInternal supplied by one constructor or by
 * the PropertySet setter.
 */
namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes {
    using System.Collections;
    using System.Collections.Generic;
    using AlraVia.Customization.Model.Project;
    using AlraVia.Customization.Model.Project.Qualifiers;
    using AlraVia.Cafe.Model;

    /// <summary>
    ///       A project part that has a single value as an ID. This means that the qualifier 
    ///       itself is not an entity.
    /// </summary>
    public abstract class NonEntityProjectPart : ProjectPart {
        private object isNewlyCreatedCycle;
        private object isModifiedCycle;
        private object _DisposeCycle;
        // The underlying PropertySetInternal
        private AlraVia.Cafe.Model.IPropertySetInternal _PropertySet;

        protected NonEntityProjectPart() {
        }
        
        protected NonEntityProjectPart(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject)
            : base(idoModel, projectObjectInfo, baseProjectObject) {}
        
        internal NonEntityProjectPart(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, object[] idValues) 
                : base(idoModel, projectObjectInfo, baseProjectObject) {
            // A null array leaves IdValues as the base constructor left it.
            if (idValues != null) {
                this.IdValues = idValues;
            }
            // Because IsModified is computed, this compares false with the current model-item
            // state and raises PrjPtModified only if the item already reads as modified or
            // created.
            this.IsModified = false;
            this.IsNewlyCreated = true;
        }

        /// <summary>
        /// Only this constructor fills the property set that PropertyKeys reads through.
        /// </summary>
        internal NonEntityProjectPart(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IPropertySetInternal propertySetInternal) :  base (idoModel, projectObjectInfo, baseProjectObject) {
            _PropertySet = propertySetInternal;
        }

        internal NonEntityProjectPart(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, AlraVia.Customization.Model.DataDict.IEntity entity)
            : base(idoModel, projectObjectInfo, baseProjectObject) {}

        /// <summary>
        /// Gets and sets the <see cref="AlraVia.Cafe.Model.IPropertySetInternal"/> corresponding to this particular needy project part.
        /// </summary>
        protected virtual AlraVia.Cafe.Model.IPropertySetInternal PropertySet {
            get {
                return _PropertySet;
            }
            set {
                _PropertySet = value;
            }
        }

        /// <summary>
        /// The collection of keys that identify properties set against this needy project part.
        /// </summary>
        public override System.Collections.Generic.ICollection<string> PropertyKeys {
            get {
                //return the readonly property keys 
                return PropertySet.PropertyKeys;
            }
        }

        public override bool IsNewlyCreated {
            get {
                bool retValue = false;

                // An explicit cast, so an IdoModel that does not implement IModelItem throws
                // InvalidCastException here.
                AlraVia.Cafe.Model.IModelItem modelItem = (AlraVia.Cafe.Model.IModelItem)this.IdoModel;
                if (modelItem.State == AlraVia.Cafe.Model.ModelItemState.Created) {
                    retValue = true;
                }
                return retValue;
            }
            // The assigned value is ignored; the result always comes from the model item's State.
            set {
            }
        }

        public override bool IsModified {
            get {
                bool retValue = false;

                AlraVia.Cafe.Model.IModelItem modelItem = (AlraVia.Cafe.Model.IModelItem)this.IdoModel;
                // Checks run in order: Modified state, then Created through IsNewlyCreated, then
                // the disposal flag; for example, a Created item skips the first branch and
                // returns true from the second.
                if (modelItem.State == AlraVia.Cafe.Model.ModelItemState.Modified) {
                    retValue = true;
                } else if (this.IsNewlyCreated) {
                    retValue = true;
                } else {
                    if (this.isMarkedForDisposal())
                    {
                        retValue = true;
                    }
                }
                return retValue;
            }
            set {
                // The old value is the derived state, so setting it to what the model item already
                // implies raises no event.
                bool oldValue = this.IsModified;
                if (oldValue != value) {
                    if (value == false) {
                        // The cycle marker is cleared only when turning the flag off, never when
                        // turning it on.
                        isModifiedCycle = null;
                    }
                    base.FirePropertyChangedEvent(this, ImplConstants.PrjPtModified, oldValue);
                }
            }
        }

        public override bool isMarkedForDisposal() {
            // Always false here; an override feeds the third branch of IsModified.
            return false;
        }

        public override bool isDisposed() {
            return false;
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void setMarkedForDisposal(bool newValue) {
        }
    }
}
