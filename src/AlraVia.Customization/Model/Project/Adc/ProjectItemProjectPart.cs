using System;
using System.Reflection;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Services.Adc;

namespace AlraVia.Customization.Model.Project.Adc
{

	/// <summary>
	/// Summary description for ProjectItemProjectPart.
	/// </summary>
	public class ProjectItemProjectPart : NonEntityProjectPart, IProjectPart, IPropertyHandler
	{
		private object[] _IdValues;

		#region Constructor
		public ProjectItemProjectPart(
				ProjectInternal projectImpl,
				ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject baseProjectObject,
				IPropertySetInternal propertySetInternal
				)
				:
				base (
						projectImpl,
						projectObjectInfo,
						baseProjectObject,
						propertySetInternal
				)
		{
			// A fresh id is assigned up front so IdValues is never null for new items.
			this._IdValues = new object[] { CustomizationContextInternal.NewId() }; // initialize with a dummy value to 'force' use of auto id property set
		}
		#endregion Constructor

		#region Internal stuff
		internal IProjectItemInternal ProjectItem
		{
			get
			{
				// Requires the property set to be a ProjectItemPropertySet; any other type throws
				// an invalid cast.
				return((ProjectItemPropertySet)this.PropertySet).ProjectItem;
			}
			set
			{
				((ProjectItemPropertySet)this.PropertySet).ProjectItem = value;
			}
		}
		#endregion Internal stuff

		#region ProjectPart implementation

		public override void dispose()
		{
			// How can a Complex project object be disposed, Complex objects are not known to the project.
		}

		/// <summary>
		/// Overwritten empty method, because a ProjectItemProjectPart does not listen to the Project.
		/// </summary>
		/// <param name="propertySet"></param>
		/// <param name="propName"></param>
		/// <param name="oldValue"></param>
		protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
		{
		}


		protected override object ReadPropertyData(string propertyName)
		{
			// Property data is held by the property set, so direct reads and writes through the
			// part are rejected.
			string msg = string.Format("not allowed to call method {0} for {1}.", MethodBase.GetCurrentMethod().Name, this.ProjectObjectInfo.ObjectType);
			throw new NotImplementedException( msg );
		}
		protected override void WritePropertyData(string propertyName, object propertyValue)
		{
			string msg = string.Format("not allowed to call method {0} for {1}.", MethodBase.GetCurrentMethod().Name, this.ProjectObjectInfo.ObjectType);
			throw new NotImplementedException( msg );
		}
		#endregion
		
		#region ProjectPart overrides: Id
		public override object[] IdValues
		{
			get 
			{
				return _IdValues;
			}
			set
			{
				object[] oldValue = this._IdValues;
				this._IdValues = value;
				// The previous id array is passed as the old value so listeners can react to the
				// id change.
				FirePropertyChangedEvent(this, ImplConstants.PrjPtIdValues, oldValue);
			}
		}
		#endregion Project Part Id overrides

		#region ProjectPart overrides: Modified state
		/// <summary>
		/// Overwriting this property to use this property state of its ProjectItem, -modified, not modified, new, deleted.
		/// </summary>
		public override bool IsModified
		{
			get 
			{
				// Modified state comes only from the project item; the setter is ignored.
				return this.ProjectItem.IsModified;
			}
			set
			{
			}
		}
		#endregion ProjectPart overrides: Modified state

	}
}
