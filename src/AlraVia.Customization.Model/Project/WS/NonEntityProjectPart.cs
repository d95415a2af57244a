/*
 * Base for project model items that are not entities, giving each one a Project reference and an
 * identifier set at construction. The Project attribute is a dynamic reference: an explicitly set
 * value wins. Otherwise a parent item of type IProject, found by GetParentItemOfType, is used, so
 * a part placed under a project needs no explicit assignment.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;

namespace AlraVia.Customization.Model.Project.WS
{
    public class NonEntityProjectPart : AbstractModelItem
    {
		public NonEntityProjectPart() {
		}
		
		/// <summary>
		/// Each identifier constructor sets Identifier after the base constructor has run. The
		/// overloads differ only in what they pass to the base.
		/// </summary>
		public NonEntityProjectPart(System.String identifier) : 
				base(null, true) {
			Identifier = identifier;
		}
		
		public NonEntityProjectPart(System.String identifier, ModelItemState state) : 
				base(null, true, state) {
			Identifier = identifier;
		}
		
		public NonEntityProjectPart(System.String identifier, System.Object sourceObject) : 
				base(sourceObject) {
			Identifier = identifier;
		}
	
		protected override void OnInitAttributes(AttributeCollection attributeCollection) {
			base.OnInitAttributes(attributeCollection);
			AddDynamicReferenceAttribute(attributeCollection, "Project", typeof(IProject), false);
		}
		
        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            IModelItem retVal = null;

            switch(modelItemAttribute.Name)
            {
                case "Project" :
                    retVal = modelItemAttribute.ValueInternal as IModelItem;

                    // Searches parents only when no Project was set explicitly, so an assigned
                    // value overrides the search.
                    if(null == retVal)
                    {
                        // try to get from the parent object if one exists
                        retVal = GetParentItemOfType(this, typeof(IProject));
                    }

					break;

                default:
                    retVal = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
                    break;
            }

            return retVal;
        }

        // Properties ////////////////////

        public IProject Project
        {
            get
            {
                return GetAttributeValue("Project") as IProject;
            }

            set
            {
                SetAttributeValue("Project", value);
            }
        }

    }
}
