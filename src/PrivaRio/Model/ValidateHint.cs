/*
 * Carries the context for validating a model item: the parent item it is checked against, and
 * whether uniqueness is checked, which is true unless the two-argument constructor or the setter
 * turns it off.
 */
namespace AlraVia.Cafe.Model
{
    public class ValidateHint
    {
        private IModelItem parentModelItem = null;
        private bool checkUniqueness = true;

        public ValidateHint(IModelItem parentModelItem)
        {
            this.parentModelItem = parentModelItem;
        }

        public ValidateHint(IModelItem parentModelItem, bool checkUniqueness)
        {
            this.parentModelItem = parentModelItem;
            this.CheckUniqueness = checkUniqueness;
        }

        public IModelItem ParentModelItem
        {
            get
            {
                return parentModelItem;
            }
            set
            {
                parentModelItem = value;
            }
        }

        public bool CheckUniqueness
        {
            get
            {
                return checkUniqueness;
            }
            set
            {
                checkUniqueness = value;
            }
        }
    }
}
