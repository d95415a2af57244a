/*
 * Keeps a collection's owning XmlModelItem in step with the collection's members. When an item is
 * added or removed, every current member is disconnected from the parent item and then connected
 * again.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Model.Xml;

namespace AlraVia.Cafe.Controllers
{
    public class GenericXmlModelItemCollectionController : GenericModelItemCollectionController
    {
        #region Construction

        public GenericXmlModelItemCollectionController(IModel model, IModelItem modelItem, AppState appState, ControllerDescriptor descriptor, IController parent)
            : base(model, modelItem, appState, descriptor, parent)
        {
            
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Only Added and Removed trigger the rebuild; any other change mode leaves the connections
        /// untouched.
        /// </summary>
        protected override void OnModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
        {
            // invoked when sub item is removed or added to the model item collection
            if (changeMode == ChangeMode.Removed || changeMode == ChangeMode.Added)
            {
                IModelItemCollection modelItemCollection = this.ModelItem as IModelItemCollection;
                XmlModelItem hiddenXmlModelItem = modelItemCollection.ParentItem as XmlModelItem;
                hiddenXmlModelItem.Clone();
                // All items are disconnected before any is reconnected, so each member ends up
                // connected exactly once, in the collection's current order.
                foreach (IModelItem itemToDisconnect in modelItemCollection)
                {
                    hiddenXmlModelItem.DisconnectSubItem(itemToDisconnect, true);
                }
                foreach (IModelItem itemToConnect in modelItemCollection)
                {
                    hiddenXmlModelItem.ConnectSubItem(itemToConnect);
                }
            }
        }

        #endregion
    }
}
