/*
 * Binds a controller to a model item that is itself a collection. The ModelItem setter moves the
 * Changed subscription from the old item to the new one, so only the current item notifies this
 * controller. ModelItemCollection exposes the same object through the collection interface.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;

namespace AlraVia.Cafe.Controllers
{
    public class GenericModelItemCollectionController : AbstractController
    {
        #region Attributes

        /// <summary>
        /// Keeps the delegate instance that was subscribed, so the same instance can later be
        /// removed from the old item's Changed event.
        /// </summary>
        protected ModelItemChangedHandler modelItemCollectionChangedHandler;

        #endregion

        #region Construction

        public GenericModelItemCollectionController(IModel model, IModelItem modelItem, AppState appState, ControllerDescriptor descriptor, IController parent)
            : base(model, modelItem, appState, descriptor, parent)
        {
        }

        #endregion

        #region Properties

        public override IModelItem ModelItem
        {
            get { return base.ModelItem; }
            set 
            {
                //if model item contained changed handler remove it first
                if (modelItemCollectionChangedHandler != null)
                {
                    // This has to run before the base setter, because this.ModelItem still returns
                    // the old item here. Once the new value is assigned, the old subscription can
                    // no longer be reached.
                    this.ModelItem.Changed -= modelItemCollectionChangedHandler;
                    modelItemCollectionChangedHandler = null;
                }
                // A null value leaves the handler null and no subscription in place, so the next
                // assignment skips the unsubscribe step.
                base.ModelItem = value;
                //connect to new model item collection
                if (value != null)
                {
                    IModelItemCollection modelItemCollection = this.ModelItem as IModelItemCollection;
                    // The handler is created once per assignment and stored in the field, which
                    // lets the next reassignment detach it.
                    modelItemCollectionChangedHandler = new ModelItemChangedHandler(this.ModelItemCollection_Changed);
                    this.ModelItem.Changed += modelItemCollectionChangedHandler;
                }
            }
        }

        public override IModelItemCollection ModelItemCollection
        {
            get
            {
                //in any case return model item as model item collection
                return this.ModelItem as IModelItemCollection;
            }
        }

        #endregion

    }
}
