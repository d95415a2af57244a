namespace AlraVia.Cafe.Controllers
{
	using System;
	using System.Reflection;
	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Events;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Views;

	public class GenericCafeListViewController : GenericModelItemCollectionController
	{
		private IModelItemCollection modelItemCollection = null;
		private GetModelItemIconProc getModelItemIcon = null;

		/// <summary>
		/// a delegate prototype for a method that will return the icon for the list item
		/// </summary>
		/// <returns>String representing a resource name of the icon (ex "IconName.gif")</returns>
		public delegate string GetModelItemIconProc(IModelItem modelItem);

		/// <summary>
		/// Constructs a new instance of the GenericCafeListViewController
		/// </summary>
		public GenericCafeListViewController(IController controller, IModelItemCollection modelItemCollection, GetModelItemIconProc getModelItemIcon)
			:
			base(controller.Model, modelItemCollection, controller.AppState, null, controller)
		{
			// The descriptor is built in code rather than taken from configuration, and it
			// declares the item controller as an embedded child.
			ControllerDescriptor controllerDescriptor = new ControllerDescriptor(
				typeof(GenericCafeListViewController).FullName,
				Assembly.GetExecutingAssembly().GetName().Name,
				ControllerViewType.Standard,
				ControllerDisplayType.None);

			ControllerDescriptor childControllerDescriptor = new ControllerDescriptor(
				typeof(GenericCafeListViewItemController).FullName,
				Assembly.GetExecutingAssembly().GetName().Name,
				ControllerViewType.Embedded,
				ControllerDisplayType.None);

			controllerDescriptor.Children.Add(childControllerDescriptor);
			descriptor = controllerDescriptor;

			// This reads the modelItem field that the base constructor set, not the parameter, so
			// the field is null when the base did not store an IModelItemCollection.
			this.modelItemCollection = modelItem as IModelItemCollection;
			this.getModelItemIcon = getModelItemIcon;
			// Changes in this list are not passed up to the parent's modified state.
			this.propagateSetModifiedState = false;
		}

		/// <summary>
		/// Provides a a model instance that can be changed without affecting the source model
		/// WorkingCopy usually provides the modelItem stored in the model or a clone of it 
		/// </summary>
		public override IModelItem ModelItemWorkingCopy
		{
			get
			{
				// No clone is made; edits through the working copy change the live model item.
				return ModelItem;
			}
		}

		/// <summary>
		/// provide read only access to the icon delegate
		/// </summary>
		public GetModelItemIconProc GetModelItemIcon
		{
			get
			{
				return this.getModelItemIcon;
			}
		}

		public override void CheckConsistency(bool propagate)
		{
			// Validation always passes: no errors are ever reported, and the propagate argument is
			// ignored.
			ValidateErrorType = ValidateErrorType.None;

			hasConsistencyChecked = true;
		}
	}
}
