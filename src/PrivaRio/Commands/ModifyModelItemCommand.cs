using System.Collections.Specialized;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command can change a bunch of property settings in the
	/// inherent BusinessObject instance, refer to the parameterized
	/// constructor and the AddPropertyModification() method for more
	///  information.
	/// </summary>
	public class ModifyModelItemCommand : AbstractCommand
	{
		private IModelItem modelItemOld;
		private IModelItem modelItemNew;
		private StringCollection removedItems;
		private StringCollection newItems;
		private ModelItemState modelItemState = ModelItemState.SavedAndLoaded;
		private CopyMode copyMode = CopyMode.Update;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="text"></param>
		/// <param name="creator"></param>
		/// <param name="modelItemOld"></param>
		/// <param name="modelItemNew"></param>
		public ModifyModelItemCommand(string text, IController creator, IModelItem modelItemOld, IModelItem modelItemNew)
			: base(creator)
		{
			this.text = text;
			Init(modelItemOld, modelItemNew);
		}

		/// <summary>
		/// Construcor, set old and new IModelItem
		/// </summary>
		/// <param name="creator"></param>
		/// <param name="modelItemOld"></param>
		/// <param name="modelItemNew"></param>
		protected ModifyModelItemCommand(IController creator, IModelItem modelItemOld, IModelItem modelItemNew) : base(creator)
		{
			Init(modelItemOld, modelItemNew);
		}

		private void Init(IModelItem modelItemOld, IModelItem modelItemNew)
		{
			this.modelItem = modelItemOld;
			// Reads modelItemNew's CloneType, so a non-null old item paired with a null new item
			// throws.
			if (modelItemOld != null)
				this.modelItemOld = modelItemOld.Clone(
					modelItemNew.CloneType, modelItemNew.ShallowCloneAttributeNames);
			if (modelItemNew != null)
				this.modelItemNew = modelItemNew.Clone();
			this.commandType = CommandType.Modify;
			if (this.modelItem is IModelItemCollection)
			{
				// The attribute should never be changed because it includes dual purpose (refresh detailsand also reset selections of details)
				this.UpdateHint = CommandUpdateHint.ModelItemModified | CommandUpdateHint.ModelItemsChanged | CommandUpdateHint.ActionPerformed;
			}
			else
			{
				// Sets the field directly, while the collection branch goes through the UpdateHint
				// property; both store the same value.
				this.updateHint = CommandUpdateHint.ModelItemModified | CommandUpdateHint.DetailsRefresh;                                                                 
			}

			this.removedItems = new StringCollection();
			this.newItems = new StringCollection();
		}

		/// <summary>
		/// Get the original object
		/// </summary>
		protected IModelItem ModelItemOld
		{
			get { return this.modelItemOld; }
		}

		/// <summary>
		/// Get the new object
		/// </summary>
		protected IModelItem ModelItemNew
		{
			get { return this.modelItemNew; }
		}

		/// <summary>
		/// Get or set the copyMode
		/// </summary>
		public CopyMode CopyMode
		{
			get { return this.copyMode; }
			set { this.copyMode = value; }
		}

		/// <summary>
		/// Copy the new object onto the old object
		/// </summary>
		public override void Execute()
		{
			// Protect from something stupid happening
			if (this.modelItem != null)
			{
				// The pre-change state is captured on every Execute, so a redo records the state
				// that was current at that time.
				this.modelItemState = this.modelItem.State;
				this.modelItem.UpdateFrom(this.modelItemNew, copyMode);
				this.modelItem.OnChanged();
				// Compares the cloned snapshots, not the live item. The old identifier is passed
				// so listeners can find the item under its previous key.
				if (this.modelItemOld.Identifier != this.modelItemNew.Identifier)
				{
					this.modelItem.OnIdentifierChanged(this.modelItemOld.Identifier);
				}
			}
		}

		/// <summary>
		/// Copy modelItemOld onto the modified object
		/// </summary>
		public override void Unexecute()
		{
			// Protect from something stupid happening
			if (this.modelItem != null)
			{
				// Restore order: content first, then the identifier notification, then the state,
				// then the parent collection refresh.
				this.modelItem.UpdateFrom(this.modelItemOld, copyMode);
				this.modelItem.OnChanged();
				if (this.modelItemOld.Identifier != this.modelItemNew.Identifier)
				{
					this.modelItem.OnIdentifierChanged(this.modelItemNew.Identifier);
				}

				// We need to recursively reset the parent state of all parents. When the collection is changed, this affects the state whether the collection is set to dirty
				this.modelItem.State = this.modelItemState;

				// Need to set Collection.State to force the refreshing of RefreshAll at a later stage
				if (this.modelItem.ParentItem != null && this.modelItem.ParentItem is IModelItemCollection)
				{
					(this.modelItem.ParentItem as IModelItemCollection).RefreshState();
				}
			}
		}

		/// <summary>
		/// Text
		/// </summary>
		public override string Description
		{
			get { return IXCafe.FormatString("ModifyModelItemCommand.Description", this.Text, this.modelItem.Identifier); }
		}
	}
}
