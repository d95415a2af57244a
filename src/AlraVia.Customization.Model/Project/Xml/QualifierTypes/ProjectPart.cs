/*
 * Stores a project part's properties through the subclass hooks WritePropertyData and
 * ReadPropertyData, and takes the part's identity from the properties named in
 * ProjectObjectInfo.IdNames. setProperty does nothing when the new value equals the old one.
 * Otherwise it writes the value, sets IsModified and fires change events. When the property is
 * identifying, it first fires an event for the PrjPtIdValues pseudo-property carrying the old
 * identity array. Each event reaches the inherited subscribers and, when this part is the source,
 * BaseProjectObject. IdString, Matches and ToString work on the identity arrays that IdValues
 * produces.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using Object = System.Object;
using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    /// <summary>
    /// Virtual base class defines an interface for project parts (and parts thereof).
    /// </summary>
    public abstract class ProjectPart : PropertyHandler, AlraVia.Cafe.Model.IPropertySetInternal, IProjectPart
    {
        /// <summary>
        /// The public constructor assigns all three fields once and nothing in this class reassigns
        /// them.
        /// </summary>
        private IIdoModel idoModel;
        private ProjectObjectInfo _ProjectObjectInfo;
        private IBaseProjectObject _BaseProjectObject;

        /// <summary>
        /// Leaves the three fields null, so a subclass using it must not reach
        /// ProjectObjectInfo-dependent members such as IdValues or setProperty until it supplies
        /// that info itself.
        /// </summary>
        protected ProjectPart()
        {
        }

        public ProjectPart(
          IIdoModel idoModel, 
          ProjectObjectInfo projectObjectInfo, 
          IBaseProjectObject baseProjectObject) 
        {
            this.idoModel = idoModel;
            this._ProjectObjectInfo = projectObjectInfo;
            this._BaseProjectObject = baseProjectObject;
        }

        public virtual Object[] IdValues 
        {
            get 
            {
                string[] propKeys = ProjectObjectInfo.IdNames;
                //20151126: pkeys should be ident to PrjPtIdNames, however propKeys was
                //also changed to avoid a bug (if idNames elements are undefined: generate identity from elemType).

                object[] values = null;
                // With no configured id names, the identity falls back to a one-element array
                // holding the object type, so two such parts of the same type yield equal
                // identities.
                if (propKeys == null || propKeys.Length < 1)
                {
                    values = new object[] { ProjectObjectInfo.ObjectType };
                }
                else
                {
                    // One value per id name, read in IdNames order through getProperty, e.g.
                    // IdNames {"a","b"} gives [getProperty("a"), getProperty("b")].
                    values = new object[propKeys.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = getProperty(propKeys[i]);
                    }
                }

                return values;
            }
            set
            {
                string[] propKeys = ProjectObjectInfo.IdNames;
                //20151126: pkeys should be ident to PrjPtIdNames, however propKeys was
                //also changed to avoid a bug (if idNames elements are undefined: generate identity from elemType).
                object[] values = value;
                // The empty or null check runs before the configuration check, so an empty
                // assignment fails with ApplicationException even when id names are missing.
                if (values == null || values.Length < 1)
                {
                    String msg = String.Format("tried to set id values for {0} to null or empty object array! this is not allowed!", ProjectObjectInfo.ObjectType);
                    throw new ApplicationException(msg);
                }

                if (propKeys == null || propKeys.Length < 1)
                {
                    String msg = String.Format("tried to change id values for {0} to {1}, but identifying properties are not configured", ProjectObjectInfo.ObjectType, IdString(values));
                    throw new System.Configuration.ConfigurationErrorsException(msg);
                }


                // Each value goes through setProperty for the id name at the same position, so
                // every element fires its own change events and marks the part modified.
                for (int i = 0; i < values.Length; i++)
                {
                    setProperty(propKeys[i], values[i]);
                }
            }
        }

        /// <summary>
        /// PRJ_PT_IDENTIFIER in ModelWS. This should be the 'id namevalues' string, 
        /// but was given another meaning. Very confusing.
        /// </summary>
        public virtual String Identifier 
        {
            get 
            {
                // The base identifier is always null and the setter discards its value.
                return null;
            }
            set 
            {
            }
        }

        public static String IdString(object[] idValues)
        {
            // A null result here is what lets ToString fall back to the base representation.
            if (idValues == null || idValues.Length < 1) 
            {
                return null;
            }

            // The values are joined by XmlUtil.MakePath, with "|" passed as separator and a double
            // quote as each value's prefix and suffix.
            return XmlUtil.MakePath(idValues, "|", "\"", "\"");
        }

        public static Boolean Matches(object[] myValues, object[] idValues) 
        {
            // Only the first idValues.Length positions are compared with EqualsSave, so extra
            // entries in myValues are ignored and an empty idValues matches anything.
            for (int i = 0; i < idValues.Length; i++) 
            {
                if (!EqualsSave(myValues[i], idValues[i])) 
                {
                    return false;
                }
            }
            return true;
        }

        //IBaseProjectObject has to provide the implementation
        protected abstract void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue) ;

        //IBaseProjectObject has to provide the storage for this
        public abstract bool IsNewlyCreated { get; set; }
        public abstract bool IsModified { get; set; }

        public override String ToString() 
        {
            String str = IdString(IdValues);
            // The base IdValues getter always returns at least one element, so this fallback is
            // reached only when an override returns null or an empty array.
            if (str == null)
            {
                return base.ToString();
            }
            else 
            {
                return str;
            }
        }

        /// <summary>
        /// true if this part was disposed - it means it is already removed from project
        /// and protocol has been notified
        /// should always return false if BaseProjectObject.IsSaved() is false
        /// </summary>
        public abstract bool isDisposed();

        /// <summary>
        /// true if this part is marked to become disposed - it means it is marked for removal and
        /// project has not yet been notified and protocol has not yet been notified
        /// </summary>
        public abstract bool isMarkedForDisposal();

        //IBaseProjectObject has to provide the implementation
        public abstract void dispose();

        public IIdoModel IdoModel
        {
            get
            {
                return idoModel;
            }
        }

        protected static String PropertyName(String methodName)
        {
            // Prefixes the name with ImplConstants.DmsNsIxosCustomization and a colon, the inverse
            // of MethodName.
            return ImplConstants.DmsNsIxosCustomization + ":" + methodName;
        }

        protected static String MethodName(String propertyName)
        {
            // Strips everything up to the first colon, e.g. "p:Name" gives "Name". Without a
            // colon, IndexOf returns -1, so the whole string is returned.
            return propertyName.Substring(propertyName.IndexOf(":") + 1);
        }

        public ProjectObjectInfo ProjectObjectInfo
        {
            get
            {
                return this._ProjectObjectInfo;
            }
        }

        public IBaseProjectObject BaseProjectObject
        {
            get
            {
                return this._BaseProjectObject;
            }
        }

        protected override void FirePropertyChangedEvent(
          IPropertySetInternal propObj, string propName, Object oldVal) 
        {
            // Subscribers are notified first. The base object is told only when the change
            // originated on this part and not on a forwarded property set.
            base.FirePropertyChangedEvent(propObj, propName, oldVal);

            if (this == propObj)
            {
                NotifyBaseObject(this, propName, oldVal);
            }
        }

        protected virtual void NotifyBaseObject(IProjectPart projectObject, string propName, Object oldVal)
        {
            // A part without a base object still raises its own events but skips this
            // notification.
            if (BaseProjectObject != null)
            {
                BaseProjectObject.NotifyObjectChange(projectObject, propName, oldVal);
            }
        }


        public abstract System.Collections.Generic.ICollection<string> PropertyKeys
        { get; }

        protected abstract void WritePropertyData(String propertyName, Object propertyValue);
        protected abstract Object ReadPropertyData(String propertyName);

        public virtual void setProperty(String name, Object val)
        {
            // The old value is read through getProperty, so it also serves as the event's previous
            // value and as the rollback value.
            Object oldVal = getProperty(name);
            if (!EqualsSave(oldVal, val))
            {
                Object[] oldIdValues = null;
                bool firstArgIsIdentValue = false;
                //detect 'identifying properties':
                String[] idnames = this.ProjectObjectInfo.IdNames;
                // Checks whether name is an identifying property and captures the identity before
                // the write, so the id event can report the previous identity.
                if (idnames != null && idnames.Length > 0)
                {
                    foreach (String idname in idnames)
                    {
                        if (name.Equals(idname))
                        {
                            oldIdValues = IdValues;
                            firstArgIsIdentValue = true;
                            break;
                        }
                    }
                }

                // Writing before firing lets handlers observe the new value; IsModified is set
                // before any handler runs.
                WritePropertyData(name, val);
                IsModified = true;

                try
                {
                    if (firstArgIsIdentValue)
                    {
                        // The identity change event is fired before the ordinary property change
                        // event.
                        FirePropertyChangedEvent(this, ImplConstants.PrjPtIdValues, oldIdValues);
                    }
                    FirePropertyChangedEvent(this, name, oldVal);
                }
                catch (ArgumentException arge)
                {
                    // An ArgumentException from a handler restores the stored value and is
                    // rethrown; IsModified stays true.
                    WritePropertyData(name, oldVal);
                    throw arge;
                }
            }
        }

        public virtual Object getProperty(String name)
        {
            // PrjPtIdValues is a pseudo-property computed from IdValues and never read from
            // storage.
            if (ImplConstants.PrjPtIdValues.Equals(name))
            {
                return IdValues;
            }

            return ReadPropertyData(name);
        }
    }
}
