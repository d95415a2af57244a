using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command can add BusinessOject instances to existing collections.
	/// </summary>
	public class CreateModelItemCommand : AbstractCommand
	{
		/// <summary>
		/// The collection the object is added to.
		/// </summary>
		private IModelItemCollection modelItemCollection;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="creator"></param>
		/// <param name="modelItemCollection"></param>
		/// <param name="modelItem"></param>
		public CreateModelItemCommand(IController creator, IModelItemCollection modelItemCollection,
			IModelItem modelItem) : base(creator)
		{
            this.modelItemCollection = modelItemCollection;
			this.modelItem = modelItem;
			this.commandType = CommandType.Create;
			this.updateHint = CommandUpdateHint.ModelItemCreated |
				CommandUpdateHint.ActionPerformed | CommandUpdateHint.ModelItemsChanged;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~CreateModelItemCommand()
		{
		}

		/// <summary>
		/// Add the object to the collection.
		/// </summary>
		public override void Execute()
		{
			// Add and then OnAdded; listeners are notified only after the item is in the
			// collection.
			modelItemCollection.Add(this.modelItem);
			// Raise immediate event
			modelItemCollection.OnAdded(this.modelItem);
		}

		/// <summary>
		/// Remove the object from the collection
		/// </summary>
		public override void Unexecute()
		{
			// RefreshState runs after removal so that the dirty flags of the collection and its
			// parent are computed again.
			modelItemCollection.Remove(this.modelItem);
			// We pass an identifier rather than an index, because insert passes back the dynamically
			// inserted IModelItem, as Collections are sorted dynamically.
			modelItemCollection.OnRemoved(this.modelItem);

			// We need to ensure that the collection, and possibly its parent are dirty-flagged correctly
			modelItemCollection.RefreshState();
		}

		/// <summary>
		/// Informative text
		/// </summary>
		public override string Description
		{
			get
			{
				return IXCafe.FormatString("CreateModelItemCommand.Description",
					this.Text, this.ModelItem.Identifier, this.modelItemCollection.ParentItem.TypeText,
					this.modelItemCollection.ParentItem.Identifier);
			}
		}
	}
}
