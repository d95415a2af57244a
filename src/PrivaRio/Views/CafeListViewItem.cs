using System;
using System.Windows.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Options;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// List view item that shows a controller's model item in a CafeListView.
	/// </summary>
	public class CafeListViewItem : ListViewItem, IView
	{
		/// <summary>
		/// <see cref="IView.DisplayChanged" />
		/// </summary>
		public event EventHandler DisplayChanged;

        /// <summary>
        /// <see cref="IView.TitleChanged" />
        /// </summary>
        public event EventHandler TitleChanged;

		// local cache of some icon indices
		int iconIndex = -1;
		/// <summary>
		/// -1 means no image list was available, so the overlay update leaves ImageIndex untouched
		/// for that state.
		/// </summary>
		int warningIconIndex = -1;
		int errorIconIndex = -1;
		int modifiedIconIndex = -1;

		// column layout, displayed model item and owning list view
		ColumnDescriptorCollection columnDescriptors;
		IModelItem modelItem;
		ModelItemChangedHandler modelItemChangedHandler;
		EvalModelItem evalModelItem;
		CafeListView cafeListView;

		/// <summary>
		/// Creates a new CafeListViewItem.
		/// </summary>
		public CafeListViewItem(IController controller, CafeListView cafeListView,
			ViewDescriptor viewDescriptor)
		{
			displayed = true;
			this.controller = controller;
			this.columnDescriptors = viewDescriptor.ColumnDescriptors;
			this.cafeListView = cafeListView;
			// get custom icon based on item type
			SetIconIndices(cafeListView);
			if (iconIndex != -1)
				ImageIndex = iconIndex;
			// attach change event handler so we can update the list item on change
			if (this.controller.ModelItem == null)
				this.modelItem = this.controller.Model;
			else
				this.modelItem = this.controller.ModelItem;
			// The handler is kept in a field so CleanUp can unsubscribe the same delegate and
			// release the model item.
			modelItemChangedHandler = new ModelItemChangedHandler(this.ModelItem_Changed);
			this.modelItem.Changed += modelItemChangedHandler;
			// set up evaluator
			evalModelItem = new EvalModelItem(this.modelItem);
			// set text in list item and subitems
			UpdateView(ViewUpdateMode.Full);
		}

		// retrieve all relevant indices: the default icon and all icons
        // associated with the special modes.
        // Overlay icons are not supported for icons in a context stacked
        // imagelist
		private void SetIconIndices(CafeListView cafeListView)
		{
            // Without the owning list view or its image list every index stays -1 and the item
            // keeps whatever ImageIndex it had.
            if (cafeListView != null && cafeListView.CafeImageList != null)
            {
                string smallIconName = null;
                string lowerOverlayIconName = null;
                if (controller != null)
                {
                    smallIconName = controller.IconName;
                    lowerOverlayIconName = controller.LowerOverlayIconName;
                }
                // A lower overlay takes priority: every state icon is built with the status
                // overlay plus the lower overlay, so both show together.
                if (lowerOverlayIconName != null &&
                    lowerOverlayIconName != "")
                {
                    iconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName, lowerOverlayIconName);
                    errorIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName, 
                        "AlraVia.Cafe.Icons.status_error_7x7_8bit",
                        lowerOverlayIconName);
                    warningIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName,
                        "AlraVia.Cafe.Icons.status_warning_7x7_8bit", 
                        lowerOverlayIconName);
                    modifiedIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName, 
                        "AlraVia.Cafe.Icons.status_unsaved_7x7_8bit",
                        lowerOverlayIconName);
                }
                else if (smallIconName != null && smallIconName != "")
                {
                    // No lower overlay, so each status icon is the small icon with just the status
                    // overlay applied.
                    iconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName);
                    errorIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName,
                        "AlraVia.Cafe.Icons.status_error_7x7_8bit");
                    warningIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName,
                        "AlraVia.Cafe.Icons.status_warning_7x7_8bit");
                    modifiedIconIndex = cafeListView.CafeImageList.
                        GetIconIndex(smallIconName,
                        "AlraVia.Cafe.Icons.status_unsaved_7x7_8bit");
                }
                else
                {
                    // No usable icon name, so the image list's default icon stands in, still
                    // combined with each status overlay.
                    iconIndex = cafeListView.CafeImageList.
                        GetDefaultIconIndex();
                    errorIconIndex = cafeListView.CafeImageList.
                        GetDefaultIconIndex("AlraVia.Cafe.Icons.status_error_7x7_8bit");
                    warningIconIndex = cafeListView.CafeImageList.
                        GetDefaultIconIndex("AlraVia.Cafe.Icons.status_warning_7x7_8bit");
                    modifiedIconIndex = cafeListView.CafeImageList.
                        GetDefaultIconIndex("AlraVia.Cafe.Icons.status_unsaved_7x7_8bit");
                }
            }
		}

		/// <summary>
		/// <see cref="IView.TextForFilter" />
		/// </summary>
		public string TextForFilter
		{
			get
			{
				string textToUse = Text;
				// With checkboxes the first column is left empty, so filtering falls back to the
				// first sub-item's text.
				if ((Text == "") && (SubItems.Count > 1))
					textToUse = SubItems[1].Text;
				// search through only the first portion of items so that name quals
				// are weeded out of found matches
				textToUse = textToUse.TrimStart(new char[] {'['} );
				return textToUse;
			}
		}

		/// <summary>
		/// CafeListViewItem does not support descriptors
		/// </summary>
		public ViewDescriptor Descriptor { get { return null; } }

        /// <summary>
        /// <see cref="IView.Title" />
        /// </summary>
        public string Title
        {
            get { return Text; }
            set
            {
                Text = value;
                if (TitleChanged != null)
                    TitleChanged(this, new EventArgs());
            }
        }

		/// <summary>
		/// <see cref="ICafeListViewItem.Controller" />
		/// </summary>
		public virtual AlraVia.Cafe.Controllers.IController Controller
		{
			get { return controller; }
			set { controller = value; }
		}

		IController controller;

		/// <summary>
		/// <see cref="IView.ParentView" />
		/// </summary>
		public virtual IView ParentView
		{
			// The parent is always derived from the owning ListView; the setter is ignored, so
			// CleanUp assigning null has no effect.
			get { return (ListView as IView); }
			set { }
		}

		/// <summary>
		/// <see cref="IView.Displayed" />
		/// </summary>
		public virtual bool Displayed
		{
			get { return displayed; }
			set
			{
				bool oldDisplayed = displayed;
				displayed = value;
				if ((oldDisplayed != displayed) && DisplayChanged != null)
					DisplayChanged(this, new EventArgs());
			}
		}

		bool displayed;

		/// <summary>
		/// <see cref="IView.Available" />
		/// </summary>
		public virtual bool Available { get { return true; } }

		/// <summary>
		/// <see cref="IView.Active" />
		/// </summary>
		public virtual bool Active
		{
			get { return active;  }
			set { active = value; }
		}

		bool active;

        /// <summary>
        /// <see cref="IView.Valid" />
        /// </summary>
        public virtual bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        bool valid;

		/// <summary>
		/// Always false; setting the value has no effect.
		/// </summary>
		public virtual bool ReadOnly
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// This view does not support multiple controllers
		/// </summary>
		public bool SupportsMultipleControllers { get { return false; } }


		/// <summary>
		/// <see cref="ICafeListViewItem.InsertOrder"/>
		/// </summary>
		public InsertOrder InsertOrder
		{
			get { return insertOrder; }
			set {insertOrder = value;}
		}

		InsertOrder insertOrder;

		/// <summary>
		/// <see cref="IView.GetActions" />
		/// </summary>
		public virtual ActionCollection GetActions(ActionType actionType, 
			ActionContext actionContext, object arg)
		{
			return null;
		}

		/// <summary>
		/// <see cref="IView.GetOptions" />
		/// </summary>
		public virtual OptionCollection GetOptions()
		{
			return null;
		}

		/// <summary>
		/// <see cref="IView.CleanUp" />
		/// Detaches ViewController and unregisters event-handler on the Model
		/// </summary>
		public virtual void CleanUp()
		{
			// detach change event handler
			if (modelItemChangedHandler != null)
			{
				// Must run before modelItem is cleared, otherwise the model would keep a reference
				// to this item and keep calling it.
				modelItem.Changed -= modelItemChangedHandler;
				modelItemChangedHandler = null;
			}
			modelItem = null;
			evalModelItem = null;
			// remove controller references
			ParentView = null;
			Controller = null;
		}

		/// <summary>
		/// Returns the value of the property that is mapped to a column descriptor
		/// </summary>
		/// <param name="column">Column index</param>
		public object GetModelItemValue(Int32 column)
		{
			object retValue = null;
			// The column index must be within columnDescriptors, which is assumed to be non-null
			// here.
			ColumnDescriptor columnDescriptor = columnDescriptors[column];
			// Check whether the column interface and the controller interface are the same
			// if they are the same, we need to get the original controller from the
			// GenericCafeListViewItemController and grab the property value
			// using reflection.
			if (Controller.GetType().GetInterface(columnDescriptor.InterfaceName) != null)
			{
				IController controllerOfInterest;
				// if the controller was a genericlistview item controller we need the original
				// controller to get to the property.
				if (Controller is GenericCafeListViewItemController)
					controllerOfInterest = (Controller as 
						GenericCafeListViewItemController).OriginalController;
				else
					controllerOfInterest = Controller;

				// The original controller is read by reflection because a generic wrapper
				// implements the column's interface without exposing its properties.
				retValue = EvalModelItem.GetObjectPropertyFromItem(controllerOfInterest,
					columnDescriptor.PropertyName);
			}
			else
			{
				// Otherwise the property path is evaluated against the model item instead of the
				// controller.
				retValue = evalModelItem.EvalPropertyAsObject(
					columnDescriptor.PropertyName);
			}

			return retValue;
		}

		/// <summary>
		/// Updates the overlay icon based on the state of the item.
		/// Sets the item to use errorIconIndex, warningIconIndex, modifiedIconIndex if the 
		/// controller is modified,has errors, has warning or is proper with no changes. If 
		/// the index values are not avaiable, no action can be taken with the item.
		/// </summary>
		public void UpdateOverlayIcon()
		{
			// Indices are recomputed on every call because the item may now belong to a different
			// list view or controller icon.
			SetIconIndices(ListView as CafeListView);
			if (Controller !=null)
			{
				// Warning is checked first because any other non-None error type is treated as an
				// error; modified only shows when validation is clean.
				if (Controller.ValidateErrorType == ValidateErrorType.Warning)
				{
					if (warningIconIndex !=-1)
						ImageIndex = warningIconIndex;
				}
				else if (Controller.ValidateErrorType != ValidateErrorType.None)
				{
					if (errorIconIndex !=-1)
						ImageIndex = errorIconIndex;
				}
				else if (controller.IsModified)
				{
					if (modifiedIconIndex !=-1)
						ImageIndex = modifiedIconIndex;
				}
				else
				{
					// The comparison avoids reassigning an unchanged index, so no redraw is
					// triggered when the state is already normal.
					if (iconIndex !=-1 && ImageIndex != iconIndex)
						ImageIndex = iconIndex;
				}
			}
		}

		string GetTextForListViewItem(ColumnDescriptor columnDescriptor)
		{
			string property = columnDescriptor.PropertyName;
			string text = "";

            // Check whether the column interface and the controller interface are 
            // the same. If they are the same, we need to get the original controller 
            // from the GenericCafeListViewItemController and grab the property value
            // using reflection.
            if (Controller.GetType().GetInterface(columnDescriptor.InterfaceName) != null)
			{
				IController controllerOfInterest;
				// if the controller was a genericlistview item controller we need the original
				// controller to get to the property.
				if (Controller is GenericCafeListViewItemController)
					controllerOfInterest = (Controller as 
						GenericCafeListViewItemController).OriginalController;
				else
					controllerOfInterest = Controller;

				object retVal = EvalModelItem.GetObjectPropertyFromItem(controllerOfInterest, 
					property);
				// ModelConvert.ToDisplayText is used for both paths so reflected and evaluated
				// values format the same.
				text = ModelConvert.ToDisplayText(retVal);
			}
			else
			{
				// A model item attribute takes precedence, showing its localized text instead of
				// the raw value.
				IModelItemAttribute modelItemAttr = evalModelItem.EvalPropertyAsModelItemAttribute(property);
				if (modelItemAttr!=null)
				{
					text = modelItemAttr.LocalizedText;
				}
				else
				{
					// Only interfaces the model item derives from are evaluated; others would not
					// contain the property.
					if (evalModelItem.IsDerivedFrom(columnDescriptor.InterfaceName))
					{
						object retVal = evalModelItem.EvalPropertyAsObject(property);						
						text = ModelConvert.ToDisplayText(retVal);
					}
					else
					{
						// Even though the property wasn't found in the modelItem we need to add something
						// to the list view item, or else the list view control will eventually throw an
						// index out of range exception;
						text = IXCafe.GetString("CafeListViewItem.NotFound");
					}
				}	
			}
			// remove any newlines
			text = text.Replace("\n", " ");
			return text;
		}

		/// <summary>
		/// UpdateView iterates the column descriptors and updates the list view item  and sub-items
		/// with the values from the model items
		/// </summary>
		public virtual void UpdateView(ViewUpdateMode updateMode)
		{
			if (cafeListView == null || controller==null)
				return;
			// insert text in each column (if there is more than one)
			// Traverse through the column descriptor collection and retrieve
			// the text for each column. Column zero uses the Text property of
			// ListViewItem class and the rest will use SubItems.Add method 
			// of ListViewSubItems
			bool textSet = true;
			
			// Clearing sub-items also resets the item's own text, so every column is rebuilt from
			// scratch in descriptor order.
			SubItems.Clear();

			// it seems odd that the first column should be set to empty, but the way
			// the ListView control works, that is the column that has a checkbox, so
			// it is empty for us
			if (cafeListView.CheckBoxes)
			{
				// The checkbox column takes column 0, so the first descriptor goes to a sub-item
				// instead of Text.
				textSet = false;
				Text = "";
			}
			
			if (columnDescriptors != null && columnDescriptors.Count > 0)
			{
				foreach (ColumnDescriptor columnDescriptor in columnDescriptors)
				{
					object retVal = null;
					retVal = this.GetTextForListViewItem(columnDescriptor);
					if (textSet)
					{
						// sets text in column 0
						textSet = false;
						// The first descriptor fills Text; every later one is appended, so
						// sub-item order matches descriptor order.
						this.Text = retVal as string;
					}
					else
					{					
						// Carriage returns are also replaced for sub-items; newlines were already
						// removed in GetTextForListViewItem.
						string subItemText = (retVal as string).Replace("\r"," ");
						SubItems.Add(subItemText);
					}
				}
			}
			else
			{
				// Use the default display name if no column descriptor is available
				// This is utilized by the toolbar listview
				// DisplayName doesn't seem to respect namequals
				TreeNodeDescriptor nodeDescriptor = controller.Descriptor.TreeNodeDescriptor;
				// If the property evaluates to null, Text is left unchanged and control falls
				// through to the common overlay update.
				if ((nodeDescriptor != null) && (nodeDescriptor.PropertyName !=null) && (nodeDescriptor.PropertyName !=""))
				{
					object retVal = null;
					retVal = evalModelItem.EvalPropertyAsObject(nodeDescriptor.PropertyName);
					if (retVal != null)
					{
						Text = retVal.ToString();
						UpdateOverlayIcon();
						// Returning early skips setting Valid, so this path leaves Valid as it
						// was.
						return;
					}
				}
				else
				{
					Text = controller.Descriptor.DisplayName;
				}
			}
			UpdateOverlayIcon();
			// Valid is only set after a full rebuild; it is never reset to false here.
			Valid = true;
		}

		// This event handler is called when the ModelItem changes
		private void ModelItem_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			// Only new or reloaded items trigger a rebuild; other change modes leave the row as
			// shown.
			if (changeMode == ChangeMode.NewItem || changeMode == ChangeMode.Reloaded)
				UpdateView(ViewUpdateMode.Full);
		}
	}
}
