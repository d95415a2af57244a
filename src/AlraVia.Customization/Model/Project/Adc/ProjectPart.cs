using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// base class for all project parts, which uses attribute sets to store arbitrary
	/// properties - the workspace project classes use document properties instead,
	/// since synchronization via LUDs is not supported yet.
	/// </summary>
	public abstract class ProjectPart : PropertyHandler, IPropertySetInternal, IProjectPart
	{ 
		// project that this part belongs to
		private ProjectInternal _Project;
		// project part type-specific info
		private ProjectObjectInfo _ProjectObjectInfo;
		// corresponding framework object - may be null
		private IBaseProjectObject _BaseProjectObject;

		/// <summary>
		/// generic method to build a property name the standard way: using the ADC IDO
		/// core namespace and the methods name.
		/// </summary>
		/// <param name="methodName"></param>
		/// <returns></returns>
		protected static string PropertyName(string methodName)
		{
			return ImplConstants.DmsNsNordazaCustomization+":"+methodName;
		}

		/// <summary>
		/// takes the property name in standard format and omits the namespaceuri prefix.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected static string MethodName(string propertyName)
		{
			// With no colon IndexOf returns -1, so the whole name is returned unchanged.
			return propertyName.Substring(propertyName.IndexOf(":")+1);
		}
		
		public static string IdString(object[] idValues)
		{
			if (idValues==null || idValues.Length < 1)
			{
				return null;
			}
			// Each non-null value is wrapped in double quotes and joined with "|", e.g. {"A", 5}
			// gives "\"A\"|\"5\"".
			return XmlUtil.MakePath(idValues,"|","\"","\"");
		}

		/// <summary>
		/// compares the all 'myValues'-elements with corresponding
		/// 'idValues'-elements using 'EqualsSave' to provide nullsave comparison with
		/// null values, returns true if ALL elements are equal<br>
		/// '(MyValues[i].equals(idValues[i])) for all 0<=i<myValues.length
		/// </summary>
		/// <param name="myValues"></param>
		/// <param name="idValues"></param>
		/// <returns></returns>
		public static bool Matches(object[] myValues, object[] idValues)
		{
			// The loop length comes from idValues, so myValues must have at least as many elements
			// or an IndexOutOfRangeException is thrown.
			for (int i = 0; i < idValues.Length; ++i)
			{
				if (!EqualsSave(myValues[i],idValues[i]))
				{
					return false;
				}
			}
			return true;
		}
		#region constructors
		protected ProjectPart() : base() {}

		public ProjectPart(ProjectInternal project, 
			ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject) : base()
		{
			_Project = project;
			_ProjectObjectInfo = projectObjectInfo;
			_BaseProjectObject = baseProjectObject;
			// The handler is registered against the project, so parts built through the
			// parameterless constructor have no project and register nothing.
			RegisterPropertyChangedHandler(ProjectChangedHandler,project);
		}
		#endregion
		#region Properties
		/// <summary>
		/// returns the obvious id attribute as object array, which is required for
		/// PropertyChangedHandler, IPropertySet and PropertyHandler.
		/// normally, the id values would get a uniform int id counter, but the
		/// ADC model does show a natural key well enough. so you can use the idValues
		/// to access parts of the project. see also 'Identifier' and 'SetKeyOrIdValues' 
		/// </summary>
		public virtual object[] IdValues
		{
			get
			{
				// retrieve the id names from the configuration
				string[] idNames = ProjectObjectInfo.IdNames;
				object[] idValues = null;
				if (idNames==null || idNames.Length<1)
				{
                    // With no configured id names the object type is the only identifying value,
                    // so all parts of that type share the same identity.
                    idValues = new object[] { this.ProjectObjectInfo.ObjectType };
				}
				else
				{
					idValues = new object[idNames.Length];
					for (int i = 0; i < idValues.Length; ++i)
					{
						idValues[i] = getProperty(idNames[i]);
					}
				}
				return idValues;
			}
			set 
			{
				// retrieve the id names from the configuration
				string[] idNames = ProjectObjectInfo.IdNames;
				object[] idValues = value;
				if (idValues==null || idValues.Length<1)
				{
					string causeMsg = String.Format("tried to set id values for {0}" +
						" to null or empty object array! this is not allowed!",
						ProjectObjectInfo.ObjectType);
					throw new ApplicationException(causeMsg);
				}
				if (idNames==null || idNames.Length<1)
				{
					string causeMsg = String.Format("tried to change id values for {0}"+
                        " to {1}, but identifying properties are not configured",
						ProjectObjectInfo.ObjectType,IdString(idValues));
					throw new ConfigurationErrorsException(causeMsg);
				}
				// The loop length comes from value; more values than configured names throws
				// IndexOutOfRangeException, and fewer leaves the trailing id properties unchanged.
				for (int i = 0; i < idValues.Length; ++i)
				{
					// Every setProperty call fires its own change events, so a multi-part id
					// changes and notifies one part at a time.
					setProperty(idNames[i], idValues[i]);
				}
			}
		}

		/// <summary>
		/// is not supported on this level: returns null, and setting a
		/// value has no effect.
		/// </summary>
		public virtual string Identifier
		{
			get { return null; }
			set {}
		}
		#endregion
		#region object methods
		/// <summary>
		/// returns the id string of this part, or the base implementation's
		/// result if there is no id string
		/// </summary>
		public override string ToString()
		{
			string idString = IdString(IdValues);
			if (idString!=null)
			{
				return idString;
			}
			return base.ToString();
		}
		#endregion
		#region getters for project, object info and base projectobject
		public ProjectInternal Project
		{
			get { return _Project; }
		}

		public ProjectObjectInfo ProjectObjectInfo
		{
			get { return _ProjectObjectInfo; }
		}

		public IBaseProjectObject BaseProjectObject
		{
			get { return _BaseProjectObject; }
		}
		#endregion

		#region support
		protected abstract void ProjectChangedHandler(
			IPropertySetInternal propertySet, string propName, object oldValue);
		#endregion
		#region first hack
		/// <summary>
		/// overrides PropertyHandler.FirePropertyChangeEvent: the baseclass
		/// implementation is always called; if this object is the source, the
		/// base project object (if not null) is notified as well via its
		/// 'NotifyObjectChange'-method with the source, name and oldval, so the
		/// relevant adapters can propagate the event to their framework clients.
		/// </summary>
		/// <param name="propObj"></param>
		/// <param name="propName"></param>
		/// <param name="oldVal"></param>
		protected override void FirePropertyChangedEvent(IPropertySetInternal propObj, 
			string propName, object oldVal)
		{
			base.FirePropertyChangedEvent(propObj,propName,oldVal);
			// Events passed on from other property sets go only to the base handler; the framework
			// object is notified only about changes to this part.
			if (propObj==this) // propagate events only for the object that has been changed.
			{
				NotifyBaseObject(this,propName,oldVal);
			}
		}
		#endregion

		protected virtual void NotifyBaseObject(IProjectPart projectObject, 
			string propName, object oldVal)
		{
			if (BaseProjectObject!=null)
			{
				BaseProjectObject.NotifyObjectChange(projectObject,propName,oldVal);
			}
		}
		
		#region IPropertySetInternal implementation
		/// <summary>
		/// the writeProperty method needs to be implemented by the subclasses,
		/// this method impl does check equality, uses rewrite/rollback semantics for
		/// the new property value and its dependants (id values) and fires the
		/// object changed event/notifies the CAFE layer of changes.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="val"></param>
		public virtual void setProperty(string name, object val)
		{
			object oldVal = getProperty(name);
			if (!EqualsSave(oldVal,val))
			{
				object[] oldIdVals = null;
				bool idpropertyisToBeChanged=false;
				// retrieve the id names from the configuration
				string[] idNames = ProjectObjectInfo.IdNames;
				if (idNames!=null && idNames.Length>0)
				{
					foreach (String idName in idNames)
					{ 
						if (name.Equals(idName))
						{ 
							// The old id values are captured before the write, so listeners get
							// the identity as it was before the change.
							oldIdVals = IdValues;
							idpropertyisToBeChanged = true;
							break;
						}
					}
				}
				// The value is written before the events fire so handlers see the new state; an
				// ArgumentException from a handler leads to the value being written back.
				WritePropertyData(name,val);
				IsModified=true;
				try 
				{
					if (idpropertyisToBeChanged)
					{
						FirePropertyChangedEvent(this,ImplConstants.PrjPtIdValues,oldIdVals);
					}
					FirePropertyChangedEvent(this,name,oldVal);
                }
				catch (ArgumentException argEx)
				{
					// The rollback restores only the stored value; IsModified stays true and
					// events that already fired are not undone.
					WritePropertyData(name,oldVal);
					// Rethrowing with "throw argEx" resets the exception's stack trace to this
					// point.
					throw argEx;
				}
			}
		}

		public virtual object getProperty(string name)
		{
			// The pseudo-property for the id values is computed from the id properties and is
			// never read from storage.
			if (ImplConstants.PrjPtIdValues.Equals(name))
			{
				return IdValues;
			}
			return ReadPropertyData(name);
		}
		#endregion
		
		#region IProjectPart impl
		/// <summary>
		/// is to be implemented by subclasses,
		/// reads/writes xml attribute value from/to a defined xml element attribute
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected abstract object ReadPropertyData(string propertyName);
		protected abstract void WritePropertyData(string propertyName, object propertyValue);		

		public abstract void dispose();

		public abstract bool IsNewlyCreated { get; set; }
		public abstract bool IsModified { get; set; }
		public abstract bool isDisposed();
		public abstract bool isMarkedForDisposal();
		#endregion
		
		public abstract ICollection<string> PropertyKeys { get; }
	} // class
}
