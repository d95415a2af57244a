/*
 * Holds a replaceable model item and a cancel flag, so a handler can swap the item or set Cancel
 * to veto the step.
 */
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Controllers
{
    public class BeforeChildControllerAddEventArgs
    {
        private IModelItem modelItem;
        /// <summary>
        /// Cancel starts false because the constructor sets only the model item.
        /// </summary>
        private bool cancel;

        public BeforeChildControllerAddEventArgs(IModelItem modelItem)
        {
            this.modelItem = modelItem;
        }

        public IModelItem ModelItem
        {
            get { return modelItem; }
            set { modelItem = value; }
        }

        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
