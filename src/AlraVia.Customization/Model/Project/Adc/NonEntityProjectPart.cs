/*
 * Tracks the lifecycle state of project parts that are not backed by entities: whether each is
 * newly created, modified or marked for disposal. Each flag is stored as the customization
 * context's change cycle object that was current when the flag was set. A flag reads true only
 * while that same cycle is still current, so all three lapse together once the context moves to a
 * new cycle. Setters raise property-changed events only on a real change, and disposal marked in
 * an earlier cycle becomes the disposed state.
 */
using System;
using System.Collections.Generic;

using AlraVia.Cafe.Lib.Abstraction;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Exceptions;
using AlraVia.Customization.Impl;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.Configuration;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.UI;
using AlraVia.Customization.Xml;
using AlraVia.Customization.Model.Resources;
using AlraVia.Customization.Model.Project;
using System.Resources;
using AlraVia.Customization.Model.Util;
using AlraVia.Cafe;


namespace AlraVia.Customization.Model.Project.Adc
{
    public abstract class NonEntityProjectPart : ProjectPart
    {
        /// <summary>
        /// Each field holds the ChangeCycle object from when its flag was set, or null when
        /// cleared. A non-null cycle never equals null, so a cleared flag reads false.
        /// </summary>
        private Object isNewlyCreatedCycle = null;
        private Object isModifiedCycle = null;
        private Object _DisposeCycle = null;
        private IPropertySetInternal _PropertySet = null;

        protected NonEntityProjectPart()
            : base()
        {
        }

        protected NonEntityProjectPart(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject)
            : base(project, projectObjectInfo, baseProjectObject)
        {
        }
        
        /// <summary>
        /// Creates a fresh part. The ID values are kept only when supplied; otherwise the base
        /// class value stands.
        /// </summary>
        internal NonEntityProjectPart(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, Object[] idValues)
            : base(project, projectObjectInfo, baseProjectObject)
        {
            if (idValues != null)
            {
                IdValues = idValues;
            }
            // Clears the modified cycle before marking creation. IsModified will still read true
            // afterwards, because it counts newly created parts.
            IsModified = false;
            IsNewlyCreated = true;
        }

        internal NonEntityProjectPart(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IPropertySetInternal propertySetInternal)
            : base(project, projectObjectInfo, baseProjectObject)
        {
            this._PropertySet = propertySetInternal;
        }

        internal NonEntityProjectPart(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IEntity entity)
            : base(project, projectObjectInfo, baseProjectObject)
        {
        }

        /// <summary>
        /// PropertyKeys reads through this virtual property, so a subclass that overrides it
        /// supplies the keys.
        /// </summary>
        protected virtual IPropertySetInternal PropertySet
        {
            get { return this._PropertySet; }
            set { this._PropertySet = value; }
        }

        public override ICollection<string> PropertyKeys
        {
            get { return this.PropertySet.PropertyKeys; }
        }
    
        public override bool IsNewlyCreated
        {
            get
            {
                return Project.CustomizationContext.ChangeCycle.Equals(isNewlyCreatedCycle);
            }
            set
            {
                // Compares against the computed state, so setting true again within the same cycle
                // fires no event, while setting true in a later cycle does.
                bool oldValue = this.IsNewlyCreated;

                if (oldValue != value)
                {
                    
                    if (value)
                    {
                        isNewlyCreatedCycle = Project.CustomizationContext.ChangeCycle;
                    }
                    else
                    {
                        isNewlyCreatedCycle = null;
                    }
                    
                    FirePropertyChangedEvent(this, ImplConstants.PrjPtCreated, oldValue);
                }
            }
        }

        public override bool IsModified
        {
            get
            {
                // Newly created parts and parts pending disposal count as modified even with no
                // modified cycle, so clearing IsModified on such a part leaves it reading true.
                if (Project.CustomizationContext.ChangeCycle.Equals(this.isModifiedCycle) ||
                   (this.IsNewlyCreated) || (this.isMarkedForDisposal()))
                {
                    return true;
                }
                return false;
            }
            set
            {
                bool oldValue = this.IsModified;

                if (oldValue != value)
                {
                    if (value)
                    {
                        this.isModifiedCycle = Project.CustomizationContext.ChangeCycle;
                    }
                    else
                    {
                        this.isModifiedCycle = null;
                    }

                    FirePropertyChangedEvent(this, ImplConstants.PrjPtModified, oldValue);
                }
            }
        }

        public override bool isMarkedForDisposal()
        {

            if (Project.CustomizationContext.ChangeCycle.Equals(this._DisposeCycle))
            {
                return true;
            }

            return false;
        }

        public override bool isDisposed()
        {
            // Disposal takes effect once the cycle ends. For example, a part marked in cycle A
            // reads false here during A, while isMarkedForDisposal is true, and reads true in any
            // later cycle.
            return ((this._DisposeCycle != null) && !(Project.CustomizationContext.ChangeCycle.Equals(this._DisposeCycle)));
        }

        protected virtual void setMarkedForDisposal(bool newValue)
        {
            if (newValue)
            {
                this._DisposeCycle = Project.CustomizationContext.ChangeCycle;
            }
            else
            {
                this._DisposeCycle = null;
            }
            // The previous value reported is the inverse of the new one, whatever the field held
            // before.
            FirePropertyChangedEvent(this, ImplConstants.PrjPtDisposed, !newValue);
        } 
    }
}
